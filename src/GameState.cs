/*
 * Stores player progress and settings as Parse fields, each read and written through
 * GetProperty/SetProperty under a string key. Id-based lookups use LINQ over the vehicles and
 * mapPacks lists. When nothing matches, they return null, -1 or LevelState.Locked rather than
 * throwing. mergeTo walks this state's vehicles, packs and levels and folds them into another
 * GameState. Matching entries are updated in place, and missing ones are added by reference.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Parse;

/// <summary>
/// The whole player state, stored as a Parse object for the cloud save and written field by field
/// to PlayerPrefs by LocalSaveService.
/// </summary>
[ParseClassName("GameState")]
public class GameState : ParseObject {

	/// <summary>
	/// Each attribute name must equal the key string used in that property's
	/// GetProperty/SetProperty calls; if they differ, the property reads and writes a field other
	/// than the one Parse maps.
	/// </summary>
	[ParseFieldName("id")]
	public string id{
		get{return GetProperty<string> ("id");}
		set{SetProperty<string> (value,"id");}
	}
	[ParseFieldName("user")]
	public ParseUser user{
		get{return GetProperty<ParseUser> ("user");}
		set{SetProperty<ParseUser> (value,"user");}
	}
	[ParseFieldName("lastDevice")]
	public string lastDevice{
		get{return GetProperty<string> ("lastDevice");}
		set{SetProperty<string> (value,"lastDevice");}
	}
	[ParseFieldName("version")]
	public string version{
		get{return GetProperty<string> ("version");}
		set{SetProperty<string> (value,"version");}
	}
	[ParseFieldName("vehicles")]
	public List<Vehicle> vehicles{
		get{return GetProperty<List<Vehicle>> ("vehicles");}
		set{SetProperty<List<Vehicle>> (value,"vehicles");}
	}
	[ParseFieldName("mapPacks")]
	public List<MapPack> mapPacks{
		get{return GetProperty<List<MapPack>> ("mapPacks");}
		set{SetProperty<List<MapPack>> (value,"mapPacks");}
	}
	/// <summary>
	/// Holds a ControlScheme value as its int number, 1 or 2.
	/// </summary>
	[ParseFieldName("controlScheme")]
	public int controlScheme{
		get{return GetProperty<int> ("controlScheme");}
		set{SetProperty<int> (value,"controlScheme");}
	}
	[ParseFieldName("bigButtons")]
	public bool bigButtons{
		get{return GetProperty<bool> ("bigButtons");}
		set{SetProperty<bool> (value,"bigButtons");}
	}
	[ParseFieldName("masterVolume")]
	public float masterVolume{
		get{return GetProperty<float> ("masterVolume");}
		set{SetProperty<float> (value,"masterVolume");}
	}
	[ParseFieldName("musicVolume")]
	public float musicVolume{
		get{return GetProperty<float> ("musicVolume");}
		set{SetProperty<float> (value,"musicVolume");}
	}
	[ParseFieldName("effectVolume")]
	public float effectVolume{
		get{return GetProperty<float> ("effectVolume");}
		set{SetProperty<float> (value,"effectVolume");}
	}
	[ParseFieldName("ambienceVolume")]
	public float ambienceVolume{
		get{return GetProperty<float> ("ambienceVolume");}
		set{SetProperty<float> (value,"ambienceVolume");}
	}
	[ParseFieldName("apples")]
	public int apples{
		get{return GetProperty<int> ("apples");}
		set{SetProperty<int> (value,"apples");}
	}
	[ParseFieldName("goldenApples")]
	public int goldenApples{
		get{return GetProperty<int> ("goldenApples");}
		set{SetProperty<int> (value,"goldenApples");}
	}
	[ParseFieldName("currentMapPackId")]
	public string currentMapPackId{
		get{return GetProperty<string> ("currentMapPackId");}
		set{SetProperty<string> (value,"currentMapPackId");}
	}
	[ParseFieldName("currentLevelId")]
	public string currentLevelId{
		get{return GetProperty<string> ("currentLevelId");}
		set{SetProperty<string> (value,"currentLevelId");}
	}
	[ParseFieldName("currentVehicleId")]
	public string currentVehicleId{
		get{return GetProperty<string> ("currentVehicleId");}
		set{SetProperty<string> (value,"currentVehicleId");}
	}
	[ParseFieldName("showAds")]
	public bool showAds{
		get{return GetProperty<bool> ("showAds");}
		set{SetProperty<bool> (value,"showAds");}
	}
	[ParseFieldName("isMinimapVisible")]
	public bool isMinimapVisible{
		get{return GetProperty<bool> ("isMinimapVisible");}
		set{SetProperty<bool> (value,"isMinimapVisible");}
	}

	/// <summary>
	/// A null vehicle list counts as zero here, while the lookups below require the list to be set.
	/// </summary>
	public int vehicleCount{
		get{return vehicles == null ? 0 : vehicles.Count;}
	}

	/// <summary>
	/// -1 when the current vehicle id matches no vehicle.
	/// </summary>
	public int currentVehicleIndex{
		// FindIndex gives -1 for an id that matches no vehicle, including a null current id when
		// no vehicle has a null id.
		get{return getVehicleIndex(currentVehicleId);}
	}

	/// <summary>
	/// Every new state starts at version "1.0.0"; mergeTo overwrites the other state's version with
	/// this one's.
	/// </summary>
	public GameState(){
		version = "1.0.0";
	}

	/// <summary>
	/// Requires vehicles to be non-null; when ids repeat, the first vehicle with that id is
	/// returned.
	/// </summary>
	public Vehicle getVehicle(string vehicleId){
		return vehicles.FirstOrDefault(v => v.id == vehicleId);
	}

	public int getVehicleIndex(string vehicleId){
		return vehicles.FindIndex(v => v.id == vehicleId);
	}

	public Vehicle getCurrentVehicle(){
		return getVehicle(currentVehicleId);
	}

	public MapPack getMapPack(string mapPackId){
		return mapPacks.FirstOrDefault(mp => mp.id == mapPackId);
	}

	public MapPack getCurrentMapPack(){
		return getMapPack(currentMapPackId);
	}

	/// <summary>
	/// Level ids are unique across packs, so the first match is the level.
	/// </summary>
	public Level getLevel(string levelId){
		// SelectMany flattens the levels of every pack in pack order, so both mapPacks and each
		// pack's levels must be non-null.
		return mapPacks.SelectMany(mp => mp.levels).FirstOrDefault(lvl => lvl.id == levelId);
	}

	public Level getLevel(string mapPackId, string levelId){
		MapPack mp = getMapPack(mapPackId);
		// Null both when the pack id is unknown and when the level is not in that pack.
		return mp == null ? null : mp.levels.FirstOrDefault(lvl => lvl.id == levelId);
	}

	public Level getCurrentLevel(){
		return getLevel(currentMapPackId, currentLevelId);
	}

	public LevelState getLevelState(string levelId){
		Level lvl = getLevel(levelId);
		// An unknown level id reads as LevelState.Locked instead of null.
		return lvl == null ? LevelState.Locked : lvl.state;
	}

	/// <summary>
	/// Merges this state into other, keeping the best progress of both: the larger apple counts,
	/// every ownership and the higher owned stages, the further level states, the better times,
	/// goals and golden apples. This device's settings, fitted stages and colours win. Ads stay
	/// off if either state bought them away. Vehicles and levels missing from other are added.
	/// </summary>
	public void mergeTo(GameState other){
		// Merging into null or into itself returns at once.
		if(other == null || other == this){
			return;
		}
		// For example, 120 apples here and 300 there leaves 300, and showAds true here with false
		// there gives false.
		other.apples = Mathf.Max(apples, other.apples);
		other.goldenApples = Mathf.Max(goldenApples, other.goldenApples);
		other.showAds = showAds && other.showAds;
		other.controlScheme = controlScheme;
		other.bigButtons = bigButtons;
		other.masterVolume = masterVolume;
		other.musicVolume = musicVolume;
		other.effectVolume = effectVolume;
		other.ambienceVolume = ambienceVolume;
		other.isMinimapVisible = isMinimapVisible;
		other.currentMapPackId = currentMapPackId;
		other.currentLevelId = currentLevelId;
		other.currentVehicleId = currentVehicleId;
		other.version = version;

		// Missing lists on the other state are created so the adds below have somewhere to go.
		if(other.vehicles == null){
			other.vehicles = new List<Vehicle>();
		}
		foreach(Vehicle mine in vehicles){
			Vehicle theirs = other.getVehicle(mine.id);
			if(theirs == null){
				// The Vehicle object itself is added, so both states then hold the same instance.
				other.vehicles.Add(mine);
				continue;
			}
			theirs.owned = theirs.owned || mine.owned;
			theirs.color = mine.color;
			// This list holds every UPGRADEPART except NULL.
			foreach(UPGRADEPART part in new UPGRADEPART[]{UPGRADEPART.ENGINE, UPGRADEPART.GEARS, UPGRADEPART.BRAKES, UPGRADEPART.SPRING, UPGRADEPART.DAMPER, UPGRADEPART.CHASSIS}){
				// Owned stage 2 here and 4 there stays 4, while the fitted stage is always
				// replaced by this state's.
				theirs.SetOwnedStage(part, Mathf.Max(mine.GetOwnedStage(part), theirs.GetOwnedStage(part)));
				theirs.SetFitStage(part, mine.GetFitStage(part));
			}
		}

		if(other.mapPacks == null){
			other.mapPacks = new List<MapPack>();
		}
		foreach(MapPack myPack in mapPacks){
			MapPack theirPack = other.getMapPack(myPack.id);
			if(theirPack == null){
				other.mapPacks.Add(myPack);
				continue;
			}
			// Unlocking only spreads: a locked pack here never relocks an unlocked pack there.
			if(myPack.state == MapPackState.Unlocked){
				theirPack.state = MapPackState.Unlocked;
			}
			foreach(Level mine in myPack.levels){
				Level theirs = theirPack.levels.FirstOrDefault(lvl => lvl.id == mine.id);
				if(theirs == null){
					theirPack.levels.Add(mine);
					continue;
				}
				// LevelState members are compared by their numbers, so the later member in the
				// enum wins.
				if(mine.state > theirs.state){
					theirs.state = mine.state;
				}
				// Only a positive all-time time is passed on; zero or less is skipped.
				if(mine.allTime.time > 0f){
					theirs.registerCompletionTime(mine.allTime.time);
				}
				theirs.registerCompletedGoals(mine.getCompletedGoals());
				// isGoldenAppleCollected is a number here, and any non-zero value counts as
				// collected.
				theirs.registerGoldenAppleCollection(mine.isGoldenAppleCollected != 0);
			}
		}
	}
}
