/*
 * Holds one level's record as a Parse object: its id, owner, version, goal completion,
 * golden-apple flag and state, plus four BestTime records for all-time, monthly, weekly and daily
 * times. Name, goals and a few other members are plain fields beside them. The id, user and
 * version setters push the new value into whichever of the four BestTime objects already exist, so
 * those records stay tagged with this level. The register and set methods record play results.
 * getCompletedGoals and stars read goal progress back from a three-entry int list in which nonzero
 * means done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using MelledorUtilities;

[ParseClassName("Level")]
public class Level : ParseObject{

	/// <summary>
	/// The value reaches only the BestTime objects that already exist. The constructors set id
	/// before creating them, which is why BestTime also receives id and version through its own
	/// constructor.
	/// </summary>
	[ParseFieldName("id")]
	public string id{
		get{return GetProperty<string> ("id");}
		set{SetProperty<string> (value,"id");
			if(allTime != null)
				allTime.levelId=value;
			if(monthly != null)
				monthly.levelId=value;
			if(weekly != null)
				weekly.levelId=value;
			if(daily != null)
				daily.levelId=value;}
	}
	[ParseFieldName("user")]
	public ParseUser user{
		get{return GetProperty<ParseUser> ("user");}
		set{SetProperty<ParseUser> (value,"user");
			if(allTime != null)
				allTime.user=value;
			if(monthly != null)
				monthly.user=value;
			if(weekly != null)
				weekly.user=value;
			if(daily != null)
				daily.user=value;}
	}
	[ParseFieldName("version")]
	public string version{
		get{return GetProperty<string> ("version");}
		set{SetProperty<string> (value,"version");
			if(allTime != null)
				allTime.levelVersion=value;
			if(monthly != null)
				monthly.levelVersion=value;
			if(weekly != null)
				weekly.levelVersion=value;
			if(daily != null)
				daily.levelVersion=value;}
	}

	/// <summary>
	/// name, mapPackNumber, levelNumber, goals and completedLevelPrerequisites are plain fields,
	/// not read or written through GetProperty/SetProperty like the members above.
	/// </summary>
	public string name;
	public int mapPackNumber;
	public int levelNumber;

	/// <summary>
	/// Holds one int per goal and is expected to have exactly three entries; 0 means not completed
	/// and any other value means completed.
	/// </summary>
	[ParseFieldName("completedGoals")]
	public IList<int> completedGoals{
		get{return GetProperty<IList<int>> ("completedGoals");}
		set{SetProperty<IList<int>> (value,"completedGoals");}
	}
	
	/// <summary>
	/// Kept as an int flag, not a bool; registerGoldenAppleCollection stops it from being cleared
	/// once it has been set.
	/// </summary>
	[ParseFieldName("goldenAppleCollected")]
	public int isGoldenAppleCollected{
		get{return GetProperty<int> ("isGoldenAppleCollected");}
		set{SetProperty<int> (value,"isGoldenAppleCollected");}
	}
	[ParseFieldName("allTime")]
	public BestTime allTime{
		get{return GetProperty<BestTime> ("allTime");}
		set{SetProperty<BestTime> (value,"allTime");}
	}
	[ParseFieldName("daily")]
	public BestTime daily{
		get{return GetProperty<BestTime> ("daily");}
		set{SetProperty<BestTime> (value,"daily");}
	}
	[ParseFieldName("weekly")]
	public BestTime weekly{
		get{return GetProperty<BestTime> ("weekly");}
		set{SetProperty<BestTime> (value,"weekly");}
	}
	[ParseFieldName("monthly")]
	public BestTime monthly{
		get{return GetProperty<BestTime> ("monthly");}
		set{SetProperty<BestTime> (value,"monthly");}
	}
	public Goal[] goals;
	/// <summary>
	/// Stores the LevelState enum as its int value, and state below casts in both directions.
	/// </summary>
	[ParseFieldName("state")]
	public int m_state{
		get{return GetProperty<int> ("m_state");}
		set{SetProperty<int> (value,"m_state");}
	}
	
	public LevelState state{
		get{return (LevelState)m_state;}
		set{m_state = (int)value;}
	}
	
	public List<string> completedLevelPrerequisites;
	
	public Level(){}
	/// <summary>
	/// Sets id and version before creating the four BestTime records with the same id and version,
	/// then starts completedGoals as three zeros.
	/// </summary>
	public Level(string id, string name, string version, Goal[] goals){
		this.id = id;
		this.name = name;
		this.version = version;
		this.goals = goals;
		allTime = new BestTime (BestTimeType.AllTime, id, version);
		monthly = new BestTime (BestTimeType.Monthly, id, version);
		weekly = new BestTime (BestTimeType.Weekly, id, version);
		daily = new BestTime (BestTimeType.Daily, id, version);
		completedGoals = new List<int>(new int[3]);
		completedLevelPrerequisites = new List<string>();
		isGoldenAppleCollected = 0;
	}
	
	/// <summary>
	/// Same as the constructor above, except that the prerequisites reference passed in is stored,
	/// so the caller's later changes to that list show up here.
	/// </summary>
	public Level(string id, string name, string version, Goal[] goals, List<string> prerequisites){
		this.id = id;
		this.name = name;
		this.version = version;
		this.goals = goals;
		allTime = new BestTime (BestTimeType.AllTime, id, version);
		monthly = new BestTime (BestTimeType.Monthly, id, version);
		weekly = new BestTime (BestTimeType.Weekly, id, version);
		daily = new BestTime (BestTimeType.Daily, id, version);
		completedGoals = new List<int>(new int[3]);
		completedLevelPrerequisites = prerequisites;
		isGoldenAppleCollected = 0;
	}
	
	/// <summary>
	/// Copies progress from other: id and version (which also retag this level's BestTime records),
	/// completedGoals, state, and each period's record through BestTime.copyValuesFrom. Name,
	/// goals, user, golden apple and prerequisites stay unchanged.
	/// </summary>
	public void copyValuesFrom(Level other){
		id = other.id;
		version = other.version;
		completedGoals = other.completedGoals;
		state = other.state;
		if (allTime != null)
			allTime.copyValuesFrom (other.allTime);
		if (monthly != null)
			monthly.copyValuesFrom (other.monthly);
		if (weekly != null)
			weekly.copyValuesFrom (other.weekly);
		if (daily != null)
			daily.copyValuesFrom (other.daily);
	}
	
	/// <summary>
	/// Any type value not listed falls back to allTime.
	/// </summary>
	public BestTime getBestTime(BestTimeType type){
		switch (type) {
		case BestTimeType.AllTime:
			return allTime;
		case BestTimeType.Daily:
			return daily;
		case BestTimeType.Monthly:
			return monthly;
		case BestTimeType.Weekly:
			return weekly;
		default:
			return allTime;
		}
	}
	
	//blank level for sets missing levels
	public void init(){
		// Builds each BestTime with the parameterless constructor and sets only its type and a
		// zero time; id and version are not given to these records here. goals becomes three
		// default Goal objects.
		allTime = new BestTime ();
		allTime.type = (int)BestTimeType.AllTime;
		allTime.time = 0.0f;
		monthly = new BestTime ();
		monthly.type = (int)BestTimeType.Monthly;
		monthly.time = 0.0f;
		weekly = new BestTime ();
		weekly.type = (int)BestTimeType.Weekly;
		weekly.time = 0.0f;
		daily = new BestTime ();
		daily.type = (int)BestTimeType.Daily;
		daily.time = 0.0f;
		completedGoals = new List<int>(new int[3]);
		goals = new Goal[]{new Goal(),new Goal(),new Goal()};
	}
	//returns completed goals as bool array
	public bool[] getCompletedGoals(){
		// Stays all false unless completedGoals has exactly three entries; for example [1,0,2]
		// yields [true,false,true].
		bool[] completed = new bool[3];
		if(completedGoals!=null && completedGoals.Count == 3){
			for(int i=0;i<completedGoals.Count;i++){
				completed[i] = completedGoals[i] == 0 ? false : true;
			}
		}
		return completed;
	}
	
	/// <summary>
	/// A stored time of 0.0 means nothing is recorded yet, so a period's first completion always
	/// sets it; after that, only a strictly smaller time replaces it. Example: with allTime 12.5
	/// and daily 0.0, a time of 14.0 leaves allTime at 12.5 and sets daily to 14.0. All four
	/// records must be non-null.
	/// </summary>
	public void registerCompletionTime(float time){
		if(time < allTime.time || allTime.time == 0.0f)
			allTime.time = time;
		if(time < monthly.time || monthly.time == 0.0f)
			monthly.time = time;
		if(time < weekly.time || weekly.time == 0.0f)
			weekly.time = time;
		if(time < daily.time || daily.time == 0.0f)
			daily.time = time;
	}
	
	/// <summary>
	/// Only true entries are written, so a later false never resets a goal already marked done. If
	/// the array is null or its length differs from completedGoals.Count, nothing changes and a
	/// message is logged.
	/// </summary>
	public void registerCompletedGoals(bool[] completed){
		if(completed != null && completed.Length == completedGoals.Count){
			for(int i=0;i<completed.Length;i++){
				if(completed[i])
					completedGoals[i]=completed[i].ToInt();
			}
		}else{
			Debug.Log("Invalid argument");
		}
	}
	
	public void registerGoldenAppleCollection(bool collected){
		// Once the flag reads true, later calls leave it unchanged, so a collection is never
		// undone.
		if(!isGoldenAppleCollected.ToBool()){
			isGoldenAppleCollected = collected.ToInt();
		}
	}

	public int stars {
		get{
			// Counts the true entries from getCompletedGoals, giving 0 to 3; for example
			// [true,false,true] gives 2.
			bool[] completed = getCompletedGoals();
			if(completed != null && completed.Length==3){
				int starsAmount = 0;
				foreach( bool goalCompleted in completed){
					if(goalCompleted)
						starsAmount++;
				}
				return starsAmount;
			}else{
				return 0;
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless the list has exactly three entries. goalIndex must then be 0, 1 or 2,
	/// because List indexing outside that range throws.
	/// </summary>
	public void setGoalCompleted(int goalIndex){
		if(completedGoals!=null && completedGoals.Count == 3){
			completedGoals[goalIndex] = 1;
		}
	}
	
	public void setAllGoalsCompleted(){
		setGoalCompleted(0);
		setGoalCompleted(1);
		setGoalCompleted(2);
	}
}
