/*
 * Stores and restores the game state in PlayerPrefs as flat keys, each built by joining a prefix,
 * an id and a field name. Save writes general settings, then every vehicle, then every map pack
 * and level, and flushes once at the end. Load starts from GetNew's defaults and returns them
 * unchanged unless the marker key from an earlier Save exists. If it does, Load overlays the
 * stored values; missing keys fall back to defaults or, for vehicles, to the value already held.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using MelledorUtilities;

[Prefab("LocalSaveService")]
public class LocalSaveService : Singleton<LocalSaveService>, ISaveService
{
	#region Constants

	/// <summary>
	/// Marker key: Save stores its own name under it and Load only tests whether it exists.
	/// </summary>
	private const string localSaveKey = "local_save";
	private const string lastUserIdKey = "lastUserId";
	private const string firstLaunchKey = "firstLaunch";
	private const string controlSchemeKey = "controlScheme";
 	private const string controlSchemeBigButtonsKey = "big_buttons";
	private const string masterVolumeKey = "masterVolume";
	private const string musicVolumeKey = "musicVolume";
	private const string effectVolumeKey = "effectVolume";
	private const string ambienceVolumeKey = "ambienceVolume";
	private const string buildVersionKey = "buildVersion";
	private const string appleQuantityKey = "apples";
	private const string goldenAppleQuantityKey = "goldenApples";
	private const string currentMapPackIdKey = "currentMapPackId";
	private const string currentLevelIdKey = "currentLevelId";
	private const string currentVehicleIdKey = "currentVehicleId";
	private const string showAdsKey = "showAds";
	private const string minimapVisibleKey = "minimap_visible";

	/// <summary>
	/// Vehicle keys join prefix, vehicle id and field, e.g. vehicle + vehicle0003 + owned gives
	/// vehiclevehicle0003owned.
	/// </summary>
	private const string vehicleKey = "vehicle";
	private const string typeKey = "type";
	private const string ownedKey = "owned";
	private const string fitKey = "fit";
	private const string engineKey = "engine";
	private const string brakeKey = "brake";
	private const string gearKey = "gear";
	private const string chassisKey = "agility";
	private const string springKey = "spring";
	private const string damperKey = "damper";
	private const string colorKey = "color";

	/// <summary>
	/// Level keys nest the map pack: mappack + mappack0000 + level + mp00lvl01 + state gives
	/// mappackmappack0000levelmp00lvl01state; goal keys add goal and the index.
	/// </summary>
	private const string mapPackKey = "mappack";
	private const string levelKey = "level";
	private const string stateKey = "state";
	private const string timeKey = "time";
	private const string goalKey = "goal";
	private const string goldenAppleCollectedKey = "golden_collected";

	/// <summary>
	/// Defaults used by GetNew and again as fallbacks in LoadGeneralData.
	/// </summary>
	private const int defaultControlScheme = 2;
	private const float defaultMasterVolume = 1.0f;
	private const float defaultEffectVolume = 0.8f;
	private const float defaultMusicVolume = 0.5f;
	private const float defaultAmbienceVolume = 0.3f;
	private const int defaultAppleQuantity = 600;
	private const int defaultGoldenAppleQuantity = 5;
	private const string defaultMapPackId = "mappack0000";
	private const string defaultLevelId = "mp00lvl01";
	private const string defaultVehicleId = "vehicle0003";

	public readonly string version = "1.0.0";
	#endregion
	
	#region ISaveService implementation.
	/// <summary>
	/// Stores GameState to local save.
	/// </summary>
	public void Save(GameState state)
	{
		SaveGeneralData(state);
		SaveVehicleData(state);
		SaveLevelData(state);
		
		// Commits the values to storage now instead of leaving them until the application quits.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Loads player data from local save.
	/// </summary>
	public GameState Load()
	{
		GameState state = GetNew();
		// Without the marker no earlier Save has run, so the fresh defaults are the result.
		if (!PlayerPrefs.HasKey(localSaveKey))
		{
			return state;
		}

		// The vehicle and level loaders fill in the objects GetNew placed in the state, so
		// VehicleData and LevelData decide which vehicles and levels are read, not the stored
		// keys.
		LoadGeneralData(state);
		LoadVehicleData(state);
		LoadLevelData(state);

		return state;
	}
	
	/// <summary>
	/// Returns new GameState.
	/// </summary>
	public GameState GetNew()
	{
		// bigButtons and isMinimapVisible depend on DeviceInfo.isTablet: a tablet starts with the
		// minimap shown and big buttons off.
		GameState state = new GameState
		{
			vehicles = VehicleData.vehicles,
			mapPacks = LevelData.mapPacks,
			controlScheme = defaultControlScheme,
			masterVolume = defaultMasterVolume,
			musicVolume = defaultMusicVolume,
			effectVolume = defaultEffectVolume,
			ambienceVolume = defaultAmbienceVolume,
			apples = defaultAppleQuantity,
			goldenApples = defaultGoldenAppleQuantity,
			currentMapPackId = defaultMapPackId,
			currentLevelId = defaultLevelId,
			currentVehicleId = defaultVehicleId,
			bigButtons = !DeviceInfo.isTablet,
			isMinimapVisible = DeviceInfo.isTablet,
			showAds = true,
		};
		
		//Set current level to unlocked (needed for first time level enter, there's no way unlock levels if settings are delete).
		int indexMapPack = state.mapPacks.FindIndex(mp => mp.id == state.currentMapPackId);
		// FindIndex gives -1 when an id is absent; the unlock happens only when both the map pack
		// and the level are found.
		int indexLevel = -1;
		if (indexMapPack != -1)
		{
			indexLevel = state.mapPacks[indexMapPack].levels.FindIndex(lvl => lvl.id == state.currentLevelId);
		}
		if (indexMapPack != -1 && indexLevel != -1)
		{
			state.mapPacks[indexMapPack].state = MapPackState.Unlocked;
			state.mapPacks[indexMapPack].levels[indexLevel].state = LevelState.Unlocked;
		}
		
		// The id is the text of this state object's hash code.
		state.id = state.GetHashCode().ToString();
		
		return state;
	}
	

	private static void SaveLevelData(GameState state)
	{
		// Each map pack and level present at save time is written, whatever its state, so each has
		// a key on the next load.
		foreach (MapPack mapPack in state.mapPacks)
		{
			PlayerPrefs.SetInt(mapPackKey + mapPack.id + stateKey, (int)mapPack.state);

			foreach (Level level in mapPack.levels)
			{
				PlayerPrefs.SetInt(mapPackKey + mapPack.id + levelKey + level.id + stateKey, (int)level.state);
				PlayerPrefs.SetFloat(mapPackKey + mapPack.id + levelKey + level.id + timeKey, level.allTime.time);
				// The golden-apple flag and goals are stored as ints; goals get one key each,
				// suffixed goal0, goal1 and so on.
				PlayerPrefs.SetInt(mapPackKey + mapPack.id + levelKey + level.id + goldenAppleCollectedKey, level.isGoldenAppleCollected);

				for (int i = 0; i < level.completedGoals.Count; ++i)
				{
					PlayerPrefs.SetInt(mapPackKey + mapPack.id + levelKey + level.id + goalKey + i, level.completedGoals[i]);
				}
			}
		}
	}
	
	private static void SaveVehicleData(GameState state)
	{
		// A null vehicle list or entry is logged and skipped, and Save still goes on to write the
		// level data.
		if (state.vehicles == null)
		{
			Debug.LogWarning("GameState vehicles null when saving to player prefs");
			return;
		}
		
		foreach (Vehicle vehicle in state.vehicles)
		{
			if (vehicle == null)
			{
				Debug.LogWarning("Null vehicle in GameState when saving to player prefs");
				continue;
			}
			
			// Booleans go through ToInt; enums are stored as their int values.
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + ownedKey, vehicle.owned.ToInt());
			
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + typeKey, (int)vehicle.type);

			// Each part keeps two values, fit and owned, under literal suffixes that
			// LoadVehicleData must spell exactly the same way.
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "fitengine", vehicle.fitEngine);
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "ownedengine", vehicle.ownedEngine);
			
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "fitbrake", vehicle.fitBrake);
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "ownedbrake", vehicle.ownedBrake);
			
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "fitgear", vehicle.fitGear);
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "ownedgear", vehicle.ownedGear);
			
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "fitspring", vehicle.fitSpring);
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "ownedspring", vehicle.ownedSpring);
			
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "fitdamper", vehicle.fitDamper);
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "owneddamper", vehicle.ownedDamper);
			
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "fitagility", vehicle.fitChassis);
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + "ownedagility", vehicle.ownedChassis);
			
			PlayerPrefs.SetInt(vehicleKey + vehicle.id + colorKey, (int)vehicle.color);
		}
	}
	
	private static void SaveGeneralData(GameState state)
	{
		PlayerPrefs.SetString(localSaveKey, localSaveKey);
		// With no user the empty string is stored.
		string lastUserId = state.user != null ? state.user.ObjectId : string.Empty;
		PlayerPrefs.SetString(lastUserIdKey, lastUserId);
		// lastUserId, firstLaunch and the build version are only written here; Load does not read
		// them back.
		PlayerPrefs.SetInt(firstLaunchKey, 1);

		PlayerPrefs.SetInt(controlSchemeKey, state.controlScheme);

		PlayerPrefs.SetFloat(masterVolumeKey, state.masterVolume);

		PlayerPrefs.SetFloat(musicVolumeKey, state.musicVolume);

		PlayerPrefs.SetFloat(effectVolumeKey, state.effectVolume);

		PlayerPrefs.SetFloat(ambienceVolumeKey, state.ambienceVolume);

		PlayerPrefs.SetString(buildVersionKey, state.version);

		PlayerPrefs.SetInt(appleQuantityKey, state.apples);

		PlayerPrefs.SetInt(goldenAppleQuantityKey, state.goldenApples);

		PlayerPrefs.SetString(currentMapPackIdKey, state.currentMapPackId);

		PlayerPrefs.SetString(currentLevelIdKey, state.currentLevelId);

		PlayerPrefs.SetString(currentVehicleIdKey, state.currentVehicleId);

		PlayerPrefs.SetInt(controlSchemeBigButtonsKey, state.bigButtons.ToInt());

		PlayerPrefs.SetInt(showAdsKey, state.showAds.ToInt());
		PlayerPrefs.SetInt(minimapVisibleKey, state.isMinimapVisible.ToInt());
	}

	private static void LoadGeneralData(GameState state)
	{
		// Control scheme, volumes, apple counts and ids fall back to the same constants GetNew
		// uses.
		state.controlScheme = PlayerPrefs.GetInt(controlSchemeKey, defaultControlScheme);
		state.masterVolume = PlayerPrefs.GetFloat(masterVolumeKey, defaultMasterVolume);
		state.musicVolume = PlayerPrefs.GetFloat(musicVolumeKey, defaultMusicVolume);
		state.effectVolume = PlayerPrefs.GetFloat(effectVolumeKey, defaultEffectVolume);
		state.ambienceVolume = PlayerPrefs.GetFloat(ambienceVolumeKey, defaultAmbienceVolume);
		state.apples = PlayerPrefs.GetInt(appleQuantityKey, defaultAppleQuantity);
		state.goldenApples = PlayerPrefs.GetInt(goldenAppleQuantityKey, defaultGoldenAppleQuantity);
		state.currentMapPackId = PlayerPrefs.GetString(currentMapPackIdKey, defaultMapPackId);
		state.currentLevelId = PlayerPrefs.GetString(currentLevelIdKey, defaultLevelId);
		state.currentVehicleId = PlayerPrefs.GetString(currentVehicleIdKey, defaultVehicleId);
		state.bigButtons = PlayerPrefs.GetInt(controlSchemeBigButtonsKey, (!DeviceInfo.isTablet).ToInt()).ToBool();
		// Only a stored 1 means true; any other stored number reads as false.
		state.showAds = PlayerPrefs.GetInt(showAdsKey, 1) == 1;
		// A missing key reads as visible, whatever the device type.
		state.isMinimapVisible = PlayerPrefs.GetInt(minimapVisibleKey, 1).ToBool();
	}

	private static void LoadLevelData(GameState state)
	{
		foreach (MapPack mapPack in state.mapPacks)
		{
			// A missing key yields state value 1 for a map pack and 0 for a level; a stored value
			// replaces whatever GetNew set.
			mapPack.state = (MapPackState)PlayerPrefs.GetInt(mapPackKey + mapPack.id + stateKey, 1);

			foreach (Level level in mapPack.levels)
			{
				level.state = (LevelState)PlayerPrefs.GetInt(mapPackKey + mapPack.id + levelKey + level.id + stateKey, 0);

				level.allTime.time = PlayerPrefs.GetFloat(mapPackKey + mapPack.id + levelKey + level.id + timeKey, 0f);
				level.isGoldenAppleCollected = PlayerPrefs.GetInt(mapPackKey + mapPack.id + levelKey + level.id + goldenAppleCollectedKey, 0);

				// Reads exactly three goals into existing slots, so completedGoals must already
				// hold at least three entries.
				for (int i = 0; i < 3; ++i)
				{
					level.completedGoals[i] = PlayerPrefs.GetInt(mapPackKey + mapPack.id + levelKey + level.id + goalKey + i, 0);
				}
			}
		}
	}

	private static void LoadVehicleData(GameState state)
	{
		// Each fallback is the vehicle's current value, so a vehicle with no stored keys keeps
		// what VehicleData gave it.
		foreach (Vehicle vehicle in state.vehicles)
		{
			vehicle.owned = PlayerPrefs.GetInt(vehicleKey + vehicle.id + ownedKey, vehicle.owned.ToInt()).ToBool();
			vehicle.type = (VEHICLETYPE)PlayerPrefs.GetInt(vehicleKey + vehicle.id + typeKey, (int)vehicle.type);

			vehicle.fitEngine = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "fitengine", vehicle.fitEngine);
			vehicle.ownedEngine = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "ownedengine", vehicle.ownedEngine);

			vehicle.fitBrake = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "fitbrake", vehicle.fitBrake);
			vehicle.ownedBrake = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "ownedbrake", vehicle.ownedBrake);

			vehicle.fitGear = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "fitgear", vehicle.fitGear);
			vehicle.ownedGear = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "ownedgear", vehicle.ownedGear);

			vehicle.fitSpring = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "fitspring", vehicle.fitSpring);
			vehicle.ownedSpring = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "ownedspring", vehicle.ownedSpring);

			vehicle.fitDamper = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "fitdamper", vehicle.fitDamper);
			vehicle.ownedDamper = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "owneddamper", vehicle.ownedDamper);

			vehicle.fitChassis = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "fitagility", vehicle.fitChassis);
			vehicle.ownedChassis = PlayerPrefs.GetInt(vehicleKey + vehicle.id + "ownedagility", vehicle.ownedChassis);
			
			vehicle.color = (PaintColor)PlayerPrefs.GetInt(vehicleKey + vehicle.id + colorKey, (int)vehicle.color);
		}
	}
	#endregion

}
