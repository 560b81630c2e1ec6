/*
 * Groups levels into a stored map pack with an id, a state enum kept as an int, and a stored list
 * of Level objects. copyValuesFrom moves the state and each level's progress over from another
 * pack that has the same number of levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using MelledorUtilities;

[ParseClassName("MapPack")]
public class MapPack : ParseObject{

	[ParseFieldName("id")]
	public string id{
		get{return GetProperty<string> ("id");}
		set{SetProperty<string> (value,"id");}
	}

	[ParseFieldName("levels")]
	public IList<Level> levels{
		get{return GetProperty<IList<Level>> ("levels");}
		set{SetProperty<IList<Level>> (value,"levels");}
	}
	
	public string name;
	
	/// <summary>
	/// A separate plain list, independent of the stored levels property above.
	/// </summary>
	public IList<Level> m_levels = new List<Level>();
	
	[ParseFieldName("state")]
	public int m_state{
		get{return GetProperty<int> ("m_state");}
		set{SetProperty<int> (value,"m_state");}
	}
	
	public MapPackState state{
		get{return (MapPackState)m_state;}
		set{m_state = (int)value;}
	}
	
	public MapPack(){}
	
	public MapPack(string id, string name, MapPackState state, IList<Level> levels){
		this.id = id;
		this.name = name;
		this.state = state;
		this.levels = levels;
	}
	
	/// <summary>
	/// state is copied before the count check, so it changes even when the counts differ. Levels
	/// are paired by index, so both packs must list them in the same order, and both lists must be
	/// non-null.
	/// </summary>
	public void copyValuesFrom(MapPack other){
		state = other.state;
		if(levels.Count == other.levels.Count){
			for(int i=0;i<levels.Count;i++)
				levels[i].copyValuesFrom(other.levels[i]);
		}else{
			Debug.Log("Can't copy level values from other map pack. Different amount of levels in map packs");
		}
	}
}
