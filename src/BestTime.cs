/*
 * Maps a Parse record class named BestTime onto typed properties. Each property reads and writes
 * the Parse field of the same name through GetProperty and SetProperty, so the values live in the
 * object's field store rather than in C# fields.
 */
using UnityEngine;

using Parse;

[ParseClassName("BestTime")]
public class BestTime : ParseObject {

	public BestTime(){
	}

	/// <summary>
	/// The enum is stored as its underlying integer value, because the type field holds an int.
	/// </summary>
	public BestTime(BestTimeType type, string levelId, string levelVersion){
		this.type = (int)type;
		this.levelId = levelId;
		this.levelVersion = levelVersion;
	}

	[ParseFieldName("levelId")]
	public string levelId {
		get{ return GetProperty<string>("levelId"); }
		set{ SetProperty(value, "levelId"); }
	}

	[ParseFieldName("levelVersion")]
	public string levelVersion {
		get{ return GetProperty<string>("levelVersion"); }
		set{ SetProperty(value, "levelVersion"); }
	}

	[ParseFieldName("user")]
	public ParseUser user {
		get{ return GetProperty<ParseUser>("user"); }
		set{ SetProperty(value, "user"); }
	}

	[ParseFieldName("time")]
	public float time {
		get{ return GetProperty<float>("time"); }
		set{ SetProperty(value, "time"); }
	}

	[ParseFieldName("type")]
	public int type {
		get{ return GetProperty<int>("type"); }
		set{ SetProperty(value, "type"); }
	}

	[ParseFieldName("device")]
	public string device {
		get{ return GetProperty<string>("device"); }
		set{ SetProperty(value, "device"); }
	}

	/// <summary>
	/// Copies the level, time, type and device fields but leaves user as it was.
	/// </summary>
	public void copyValuesFrom(BestTime other){
		levelId = other.levelId;
		levelVersion = other.levelVersion;
		time = other.time;
		type = other.type;
		device = other.device;
	}

	public void copyBetterValuesFrom(BestTime other){
	}
}
