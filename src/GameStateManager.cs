/*
 * Holds the one persistent GameState and exposes it through properties and helpers for vehicles,
 * paint, upgrades, goals, map packs and levels. Initialize loads the state from LocalSaveService.
 * UpdateSaveGame then adds any vehicle definitions the save lacks, clamps each saved upgrade stage
 * to its definition's range and recomputes level unlocks, and the result is written back at once.
 * Most members read or write currentState directly, so they assume Initialize or Load has already
 * run. Changes are stored by Save, by SaveGame after a real-time delay, and when the application
 * pauses or quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Prefab]
public class GameStateManager : Singleton<GameStateManager>
{
    /// <summary>
    /// Its length is vehicleCount, which several index checks below use as the bound for indexes
    /// into the saved vehicle list, so the two lists are expected to line up one to one.
    /// </summary>
    public Transform[] VEHICLEPREFABS;
    /// <summary>
    /// Indexed by the integer value of a PaintColor in GetMaterial, so the array order has to
    /// follow the enum order.
    /// </summary>
    public Material[] bikePaintMaterials;
    /// <summary>
    /// Set by each accepted volume setter; nothing in this class clears it.
    /// </summary>
    public bool volumeChangedFlag = false; //To quickly determine if volume changing should be applied to AudioListener volumes etc.

    public Completedtype completedType = Completedtype.Neutral;


    public ISaveService saveService;
    public GameState currentState;

    public readonly GravityDirection DefaultGravity = GravityDirection.Down;
    /// <summary>
    /// GarageInit copies this value into GravityManager when the garage starts.
    /// </summary>
    public readonly float DefaultGravityMagnitude = 14.0f;

    #region private fields
    private string mLastUserId = string.Empty;
    #endregion
    #region properties
    /// <summary>
    /// Counts prefabs, not saved vehicles; IsOwnedVehicle(int), SetVehicleColor, GetVehicleColor
    /// and the wrap-around index helpers bound their indexes with it.
    /// </summary>
    public int vehicleCount { get { return VEHICLEPREFABS.Length; } }

    public string lastUserId
    {
        get { return mLastUserId; }
        set { mLastUserId = value; }
    }

    public bool isBigButtons
    {
        set { currentState.bigButtons = value; }
        get { return currentState.bigButtons; }
    }

    public int mapPackCount
    {
        get { return currentState.mapPacks.Count; }
    }

    public string currentVehicleId
    {
        set { currentState.currentVehicleId = value; }
        get { return currentState.currentVehicleId; }
    }

    public int currentVehicleIndex
    {
        get { return currentState.currentVehicleIndex; }
    }

    /// <summary>
    /// GameState resolves this from currentVehicleId each time it is read.
    /// </summary>
    public Vehicle currentVehicle
    {
        get { return currentState.getCurrentVehicle(); }
    }

    public float masterVolume
    {
        // Values outside 0..1 are dropped silently: setting 1.2 leaves the stored volume and
        // volumeChangedFlag untouched, while 0.5 is stored and raises the flag. The other three
        // volume setters follow the same rule.
        set { if (value >= 0.0f && value <= 1.0f) { currentState.masterVolume = value; volumeChangedFlag = true; } }
        get { return currentState.masterVolume; }
    }

    public float musicVolume
    {
        set { if (value >= 0.0f && value <= 1.0f) { currentState.musicVolume = value; volumeChangedFlag = true; } }
        get { return currentState.musicVolume; }
    }

    public float effectVolume
    {
        set { if (value >= 0.0f && value <= 1.0f) { currentState.effectVolume = value; volumeChangedFlag = true; } }
        get { return currentState.effectVolume; }
    }

    public float ambienceVolume
    {
        set { if (value >= 0.0f && value <= 1.0f) { currentState.ambienceVolume = value; volumeChangedFlag = true; } }
        get { return currentState.ambienceVolume; }
    }

    public int apples
    {
        set { currentState.apples = value; }
        get { return currentState.apples; }
    }

    public int goldenApples
    {
        set { currentState.goldenApples = value; }
        get { return currentState.goldenApples; }
    }

    /// <summary>
    /// Stored as an int inside GameState and cast back to the enum on read.
    /// </summary>
    public ControlScheme controlScheme
    {
        set { currentState.controlScheme = (int)value; }
        get { return (ControlScheme)currentState.controlScheme; }
    }

    public string currentMapPackId
    {
        set { currentState.currentMapPackId = value; }
        get {  return currentState.currentMapPackId; }
    }

    public MapPack currentMapPack
    {
        get { return currentState.getCurrentMapPack(); }
    }

    public string currentLevelId
    {
        set { currentState.currentLevelId = value; }
        get { return currentState.currentLevelId; }
    }

    public Level currentLevel
    {
        get { return currentState.getCurrentLevel(); }
    }

    public LevelState currentLevelState
    {
        // Both accessors go through getCurrentLevel, so currentLevelId must name a level in the
        // state.
        set { currentState.getCurrentLevel().state = value; }
        get { return currentState.getCurrentLevel().state; }
    }

    public float currentLevelBestTime
    {
        set
        {
            // With no current level the write is only logged, and the getter reports -1 instead of
            // a time.
            if (currentLevel != null)
            {
                currentLevel.allTime.time = value;
            }
            else
            {
                Debug.Log("Tried to assign current level best time, but current level was null");
            }
        }
        get
        {
            if (currentLevel != null)
            {
                return currentLevel.allTime.time;
            }
            else
            {
                return -1;
            }
        }

    }

    public int currentMapPackLength
    {
        get { return currentMapPack.levels.Count; }
    }

    public float[] currentMapPackBestTimes
    {
        get{
            if (currentState != null && currentState.mapPacks != null )
            {
                // Entry i is the all-time best of level i of the current pack, in the pack's
                // order.
                float[] bestTimes = new float[currentMapPack.levels.Count];
                for (int i = 0; i < currentMapPack.levels.Count; i++)
                {
                    bestTimes[i] = currentMapPack.levels[i].allTime.time;
                 }
                return bestTimes;
            }
            else
            {
                Debug.Log("mapPacks null");
                return null;
            }

        }
    }

    public int[] currentMapPackStars
    {
        get
        {
            if (currentMapPack != null)
            {
                // Entry i holds the stars of level i, in the same order as the other per-pack
                // arrays.
                int[] totalStars = new int[currentMapPack.levels.Count];
                for (int i = 0; i < currentMapPack.levels.Count; i++)
                {
                    totalStars[i] = currentMapPack.levels[i].stars;
                }
                return totalStars;
            }
            else
            {
                Debug.Log("mapPacks null");
                return null;
            }
        }
    }

    /// <summary>
    /// Returns null, after logging whether the state or the current pack was missing.
    /// </summary>
    public LevelState[] currentMapPackLevelStates{
	    get{
		    if(currentState!=null){
                if( currentMapPack != null )
                {
			        LevelState[] levelStates = new LevelState[currentMapPack.levels.Count];
			        for(int i=0; i<currentMapPack.levels.Count;i++)
                    {
				        levelStates[i] = currentMapPack.levels[i].state;
                    }
                return levelStates;
            }
			else  {
                Debug.Log("CurrentMapPack:null");
            }
		}
		else {
            Debug.Log("mapPacks null");
        }
		return null;
	    }
    }

    public string[] currentMapPackLevelNames
    {
        // Level names in pack order, or null when no current pack resolves.
        get { return currentMapPack != null ? currentMapPack.levels.Select(lvl => lvl.name).ToArray() : null; }
    }

    public bool showAds
    {
        get { return currentState.showAds; }
        set { currentState.showAds = value; }
    }

    public bool isMinimapVisible
    {
        get { return currentState.isMinimapVisible; }
        set { currentState.isMinimapVisible = value; }
    }

    #endregion

    /// <summary>
    /// Hands out the state's own list, so changes made through it change the saved state.
    /// </summary>
    public IList<Vehicle> vehicles
    {
        get { return currentState.vehicles; }
    }

    #region save & load

    /// <summary>
    /// The state is assigned before UpdateSaveGame because that method's unlock pass reads
    /// currentState, not its argument. The repaired state is then saved at once so the stored copy
    /// matches memory.
    /// </summary>
    public override void Initialize()
    {
        saveService = LocalSaveService.Instance;
        currentState = saveService.Load();
        UpdateSaveGame(currentState);
        saveService.Save(currentState);
    }

    /// <summary>
    /// Repairs a loaded state in place. It appends each vehicle definition from
    /// VehicleData.vehicles whose id has no match in sg.vehicles, clamps the fit and owned stages
    /// of all six parts of every matched vehicle into its definition's min..max range, and runs
    /// CheckLevelUnlocks for every level. The unlock pass walks currentState, so sg should already
    /// be currentState.
    /// </summary>
    public void UpdateSaveGame(GameState sg)
    {
        // Filter those vehicles model (and its upgrades, health, etc) that are not in the save file.
        IEnumerable<Vehicle> missingVehicles = VehicleData.vehicles.Where(t => sg.vehicles.FirstOrDefault(item => item.id == t.id) == null);
        foreach (Vehicle t in missingVehicles)
        {
            sg.vehicles.Add(t);
        }

        // Go through each vehicle in the given save Game. For each vehicle:  find how it differs from its model.  Bound it within the model's limits. If it has no corresponding model, it remains free.
        foreach (Vehicle sd in sg.vehicles)
        {
            // A local copy of the loop variable for the lambda to capture, so each lookup uses
            // this iteration's vehicle.
            Vehicle sd1 = sd;
            Vehicle s = VehicleData.vehicles.FirstOrDefault(item => item.id == sd1.id);
            if (s == null)
            {
                continue;
            }

            // Max is checked before min: with maxEngine 3, a saved fitEngine of 5 becomes 3, and
            // with minEngine 1, a saved 0 becomes 1.
            if (sd.fitEngine > s.maxEngine)
            {
                sd.fitEngine = s.maxEngine;
            }
            if (sd.fitEngine < s.minEngine)
            {
                sd.fitEngine = s.minEngine;
            }

            // Owned stages get the same bounds as fitted ones but are clamped separately, so a
            // fitted stage can still differ from the owned stage.
            if (sd.ownedEngine > s.maxEngine)
            {
                sd.ownedEngine = s.maxEngine;
            }
            if (sd.ownedEngine < s.minEngine)
            {
                sd.ownedEngine = s.minEngine;
            }

            if (sd.fitBrake > s.maxBrake)
            {
                sd.fitBrake = s.maxBrake;
            }
            if (sd.fitBrake < s.minBrake)
            {
                sd.fitBrake = s.minBrake;
            }

            if (sd.ownedBrake > s.maxBrake)
            {
                sd.ownedBrake = s.maxBrake;
            }
            if (sd.ownedBrake < s.minBrake)
            {
                sd.ownedBrake = s.minBrake;
            }

            if (sd.fitGear > s.maxGear)
            {
                sd.fitGear = s.maxGear;
            }
            if (sd.fitGear < s.minGear)
            {
                sd.fitGear = s.minGear;
            }

            if (sd.ownedGear > s.maxGear)
            {
                sd.ownedGear = s.maxGear;
            }
            if (sd.ownedGear < s.minGear)
            {
                sd.ownedGear = s.minGear;
            }

            if (sd.fitSpring > s.maxSpring)
            {
                sd.fitSpring = s.maxSpring;
            }
            if (sd.fitSpring < s.minSpring)
            {
                sd.fitSpring = s.minSpring;
            }

            if (sd.ownedSpring > s.maxSpring)
            {
                sd.ownedSpring = s.maxSpring;
            }
            if (sd.ownedSpring < s.minSpring)
            {
                sd.ownedSpring = s.minSpring;
            }

            if (sd.fitDamper > s.maxDamper)
            {
                sd.fitDamper = s.maxDamper;
            }
            if (sd.fitDamper < s.minDamper)
            {
                sd.fitDamper = s.minDamper;
            }

            if (sd.ownedDamper > s.maxDamper)
            {
                sd.ownedDamper = s.maxDamper;
            }
            if (sd.ownedDamper < s.minDamper)
            {
                sd.ownedDamper = s.minDamper;
            }

            if (sd.fitChassis > s.maxChassis)
            {
                sd.fitChassis = s.maxChassis;
            }
            if (sd.fitChassis < s.minChassis)
            {
                sd.fitChassis = s.minChassis;
            }

            if (sd.ownedChassis > s.maxChassis)
            {
                sd.ownedChassis = s.maxChassis;
            }
            if (sd.ownedChassis < s.minChassis)
            {
                sd.ownedChassis = s.minChassis;
            }
        }

        // Every level is checked, so any locked level whose prerequisite is already Passed or
        // Skipped in the save is unlocked on load.
        foreach (Level l in currentState.mapPacks.SelectMany(mp => mp.levels))
        {
            CheckLevelUnlocks(l.id);
        }
    }

    /// <summary>
    /// Acts only when levelId is Passed or Skipped. Every Locked level in any pack that lists
    /// levelId among its prerequisites then becomes Unlocked. One listed prerequisite is enough: a
    /// level that lists A and B unlocks as soon as A is passed. An unknown id returns with no
    /// change.
    /// </summary>
    public void CheckLevelUnlocks(string levelId)
    {
        Level level = currentState.getLevel(levelId);
        if (level == null || (level.state != LevelState.Passed && level.state != LevelState.Skipped)) { return; }

        foreach (Level l in currentState.mapPacks.SelectMany(mp => mp.levels))
        {
            if( l.state == LevelState.Locked && l.completedLevelPrerequisites.Contains( levelId ))
            {
                l.state = LevelState.Unlocked;
            }
        }
    }

    /// <summary>
    /// Replaces the state and runs the same repair and immediate save as Initialize.
    /// </summary>
    public void Load(GameState state)
    {
        currentState = state;
        UpdateSaveGame(state);
        saveService.Save(state);
    }

    public void Save()
    {
        saveService.Save(currentState);
    }

    /// <summary>
    /// Each call starts its own coroutine, so two calls in a row produce two saves. The coroutine
    /// is started by its name, so renaming SaveGameWithDelay means it is no longer found.
    /// </summary>
    public void SaveGame(float delay)
    {
        StartCoroutine("SaveGameWithDelay", delay);
    }

    private IEnumerator SaveGameWithDelay(float delay)
    {
        // Uses realtimeSinceStartup, so the delay runs in real seconds whatever Time.timeScale is.
        // A delay of 2 saves about two seconds later even at time scale 0.
        float saveTime = Time.realtimeSinceStartup + delay;
        while (saveTime > Time.realtimeSinceStartup)
        {
            yield return null;
        }
        Save();
    }

    /// <summary>
    /// Clears every PlayerPrefs key, not only the save data, then replaces the state with a fresh
    /// one from the save service and stores it. The fresh state does not go through UpdateSaveGame.
    /// </summary>
    public void EraseState()
    {
        PlayerPrefs.DeleteAll();

        currentState = saveService.GetNew();
        saveService.Save(currentState);
    }

    #endregion

    public Level GetLevel(string mapPackId, string levelId)
    {
        return currentState.getLevel( mapPackId, levelId);
    }

    /// <summary>
    /// A level that cannot be found reports Passed, as does the single-id overload when there is no
    /// state.
    /// </summary>
    public LevelState GetLevelState( string mapPackId, string levelId)
    {
        Level lvl = currentState.getLevel(mapPackId, levelId);
        if (lvl != null)
        { return lvl.state; }
        else
        { return LevelState.Passed; }
    }

    public LevelState GetLevelState(string levelId)
    {
        if( currentState != null )
        { return currentState.getLevelState(levelId); }
        else
        { return LevelState.Passed; }
    }

    /// <summary>
    /// The bound is vehicleCount (the prefab count), while the lookup is into the saved list. An
    /// out-of-range index or a missing state is logged and returns false.
    /// </summary>
    public bool IsOwnedVehicle(int vehicleIndex)
    {
        if( currentState != null)
        {
            if( vehicleIndex >= 0 && vehicleIndex < vehicleCount)
            {
                return currentState.vehicles[vehicleIndex].owned;
            }
            else 
            {
                Debug.Log("Vehicle index out of array bounds");
                return false;
            }

        }
        else
        {
            Debug.Log("Save  null");
            return false;
        }

    }

    /// <summary>
    /// Only an Unlocked level can be skipped. Skipping marks it Skipped and unlocks its dependants
    /// just as a pass does. Returns false for unknown ids and for levels that are not Unlocked.
    /// </summary>
    public bool SkipLevel(string levelId)
    {
        Level lvl = currentState.getLevel(levelId);
        if (lvl != null && IsLevelSkippable(levelId))
        {
            lvl.state = LevelState.Skipped;
            CheckLevelUnlocks(levelId);
            return true;
        }
        else
        {
            //fails silently, consistent with earlier behavior
            return false;
        }
    }

    /// <summary>
    /// Uses the same test as IsLevelUnlocked: a level is skippable exactly when it is currently
    /// Unlocked.
    /// </summary>
    public bool IsLevelSkippable(string levelId)
    {
        return IsLevelState(levelId, LevelState.Unlocked);
    }

    public bool IsCurrentLevelSkippable()
    {
        return IsLevelSkippable(currentLevelId);
    }

    public bool IsLevelUnlocked(string levelId)
    {
        return IsLevelState(levelId, LevelState.Unlocked);
    }

    /// <summary>
    /// Counts the levels in this state across all map packs.
    /// </summary>
    public int GetLevelCount(LevelState state)
    {
        int levelCount = 0;
        foreach (Level lvl in currentState.mapPacks.SelectMany(mp => mp.levels).Where(lvl => lvl.state == state))
        {
            levelCount += 1;
        }
        return levelCount;
    }

    private bool IsLevelState(string levelId, LevelState state)
    {
        Level lvl = currentState.getLevel(levelId);
        if (lvl != null && lvl.state == state)
        {
            return true;
        }
        return false;
    }

    public bool SkipCurrentLevel()
    {
        return SkipLevel( currentLevelId );
    }

    /// <summary>
    /// Helper for verifying whether certain level can be skipped. ("can't skip after almsot finishing")
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public List<string> GetLevelsIdsUnlockedByCompleting(string levelId)
    {
        //find levels opened &UNLOCKED by passing this level
        List<string> levelsToBeUnlocked = new List<string>();
        // Collects every level in every pack that lists levelId as a prerequisite, whatever its
        // current state, so dependants that are already unlocked or passed are included too.
        for (int i = 0; i < currentState.mapPacks.Count; i++)
        {
            for (int j = 0; j < currentState.mapPacks[i].levels.Count; j++)
            {
                Level l = currentState.mapPacks[i].levels[j];
                if (l.completedLevelPrerequisites.Contains(levelId))
                {
                    levelsToBeUnlocked.Add(l.id);
                }
            }
        }
        return levelsToBeUnlocked;
    }

    /// <summary>
    /// Marks the level Passed, records its goals, time and golden apple, unlocks each Locked level
    /// that lists it as a prerequisite, and schedules a save two real seconds later. levelId is
    /// expected to name a level in the state.
    /// </summary>
    public void OnLevelWasCompleted(string levelId, float completionTime, bool[] completedGoals, bool goldenAppleCollected)
    {
        Level completedLevel = currentState.getLevel(levelId);        
        completedLevel.state = LevelState.Passed;
        completedLevel.registerCompletedGoals(completedGoals);
        completedLevel.registerCompletionTime(completionTime);
        completedLevel.registerGoldenAppleCollection(goldenAppleCollected);

        //update level states
        for (int i = 0; i < currentState.mapPacks.Count; i++)
        { 
            for (int j = 0; j < currentState.mapPacks[i].levels.Count; j++)
            {
                Level lvl = currentState.mapPacks[i].levels[j];
                // The same unlock rule as CheckLevelUnlocks, written out inline for this overload.
                if (lvl.completedLevelPrerequisites.Contains(levelId) && lvl.state == LevelState.Locked)
                {
                    lvl.state = LevelState.Unlocked;
                }
            }
        }
        completedLevel.state = LevelState.Passed;
        Singleton<GameStateManager>.Instance.SaveGame(2.0f);
    }

    /// <summary>
    /// Does the same as the overload above, without tracking the golden apple. Unlocks go through
    /// CheckLevelUnlocks, which sees the level as Passed because its state is set first.
    /// </summary>
    public void OnLevelWasCompleted(string levelId, float completionTime, bool[] completedGoals) {
        Level completedLevel = currentState.getLevel(levelId);
        completedLevel.state = LevelState.Passed;
        completedLevel.registerCompletedGoals(completedGoals);
        completedLevel.registerCompletionTime(completionTime);
        CheckLevelUnlocks(levelId);
        completedLevel.state = LevelState.Passed;
        SaveGame(2.0f);
    }


    public bool HasEnoughApples(int normalApples, int goldenApples)
    {
        // The goldenApples parameter hides the property of the same name, so this.goldenApples
        // reads the stored count. Example: with 10 apples and 1 golden apple, asking for 5 and 2
        // returns false.
        if (apples >= normalApples && this.goldenApples >= goldenApples)
        {
            return true;
        }
        return false;
    }

    public bool IsOwnedVehicle(string vehicleId)
    {
        if (currentState != null)
        {
            return currentState.getVehicle( vehicleId).owned;   
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// An out-of-range index is ignored and the current vehicle stays the same. This check uses the
    /// saved vehicle count.
    /// </summary>
    public void SetCurrentVehicle(int index)
    {
        if (0 <= index && index < currentState.vehicleCount)
        {
            currentState.currentVehicleId = currentState.vehicles[index].id;
        }
    }

    #region paint&colors

    public void SetVehicleColor(PaintColor color)
    {
        currentVehicle.color = color;
    }
    public void SetVehicleColor(PaintColor color, int vehicleIndex)
    {
        if (currentState != null)
        {
            if (vehicleIndex >= 0 && vehicleIndex < vehicleCount)
            {
                currentState.vehicles[vehicleIndex].color = color;
            }
            else
            {
                Debug.Log("Vehicle index out of array bounds");
            }
        }
        else
        {
            Debug.Log("Save  null");
        }
    }

    public PaintColor GetVehicleColor(int vehicleIndex)
    {
        if (currentState != null)
        {
            if (vehicleIndex >= 0 && vehicleIndex < vehicleCount)
            {
                return currentState.vehicles[vehicleIndex].color;
            }
            else
            {
                Debug.Log("Vehicle index out of array bounds");
                return PaintColor.Gray;
            }
        }
        else
        {
            Debug.Log("Save  null");
            return PaintColor.Gray;
        }
    }

    public Material GetMaterial(PaintColor color)
    {
        // The enum's integer value is the array index, so every PaintColor needs a material at
        // that position.
        return bikePaintMaterials[(int)color];
    }

    /// <summary>
    /// An out-of-range index returns null instead of throwing.
    /// </summary>
    public Material GetMaterial(int i)
    {
        if (i < bikePaintMaterials.Length && i >= 0)
        {
            return bikePaintMaterials[i];
        }
        else
        {
            return null;
        }
    }

    public Material GetVehicleMaterial()
    {
        return GetMaterial(currentVehicle.color);
    }

    #endregion

    #region Upgrades

    public int GetFitPartStage(string vehicleId, UPGRADEPART part)
    {
        return currentState.getVehicle(vehicleId).GetFitStage(part);
    }

    public int GetFitPartStage(UPGRADEPART part)
    {
        return GetFitPartStage(currentVehicleId, part);
    }

    public void SetFitPartStage(UPGRADEPART part, int stage)
    {
        SetFitPartStage(currentVehicleId, part, stage);
    }

    public void SetFitPartStage(string vehicleId, UPGRADEPART part, int stage)
    {
        currentState.getVehicle(vehicleId).SetFitStage(part, stage);
    }

    public int GetMaxPartStage(string vehicleId, UPGRADEPART part)
    {
        return currentState.getVehicle(vehicleId).GetMaxStage(part);
    }

    public int GetMaxPartStage(UPGRADEPART part)
    {
        return currentState.getVehicle(currentVehicleId).GetMaxStage(part);
    }

    /// <summary>
    /// Buying a stage also fits it: the owned and fitted stages of the current vehicle are set to
    /// the same value.
    /// </summary>
    public void AddOwnedPartToVehicle(UPGRADEPART part, int stage)
    {
        Vehicle v = currentState.getCurrentVehicle();
        v.SetOwnedStage(part, stage);
        v.SetFitStage(part, stage);
    }

    public void AddOwnedPartToVehicle(string vehicleId, UPGRADEPART part, int stage)
    {
        Vehicle v = currentState.getVehicle(vehicleId);
        v.SetOwnedStage(part, stage);
        v.SetFitStage(part, stage);
    }

    public int GetOwnedPartStage(string vehicleId, UPGRADEPART part)
    {
        return currentState.getVehicle(vehicleId).GetOwnedStage(part);
    }

    public int GetOwnedPartStage(UPGRADEPART part)
    {
        return GetOwnedPartStage(currentVehicleId, part);
    }

    public Vehicle GetVehicle(int vehicleIndex )
    {
        if ( vehicleIndex >= 0 && vehicleIndex < currentState.vehicles.Count)
        {
            return currentState.vehicles[vehicleIndex];
        }
        else
        { 
            return null;
        }
    }

    public Vehicle GetVehicle(string vehicleId)
    {
        if (currentState != null)
        {
            return currentState.getVehicle(vehicleId);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Indexes the saved list directly, so the index must be in range.
    /// </summary>
    public string GetVehicleId(int vehicleIndex)
    {
        if (currentState != null)
        { return currentState.vehicles[vehicleIndex].id; }
        else
        { return null; }
    }

    /// <summary>
    /// Returns -1 when no state is loaded, so callers can test for it.
    /// </summary>
    public int GetVehicleIndex(string vehicleId)
    {
        if (currentState != null)
        {
            return currentState.getVehicleIndex(vehicleId);
        }
        else
        {
            //prevent NR, for caller to check
            return -1;
        }

    }
    #endregion
    #region Goals
    public Goal[] GetGoals()
    {
        return currentLevel.goals;
    }

    /// <summary>
    /// Both arguments are positions in the mapPacks and levels lists, not ids.
    /// </summary>
    public bool[] GetCompletedGoals(int mapPack, int level)
    {
        return currentState.mapPacks[mapPack].levels[level].getCompletedGoals();
    }

    public bool[] GetCompletedGoals()
    {
        return currentLevel.getCompletedGoals();
    }

    public void SetGoalCompleted(int mapPack, int level, int goalIndex)
    {
        currentState.mapPacks[mapPack].levels[level].setGoalCompleted(goalIndex);
    }

    public void SetGoalCompleted(int goalIndex)
    {
        currentState.getCurrentLevel().setGoalCompleted(goalIndex);
    }

    public void SetGoalsCompleted(int mapPack, int level)
    {
        currentState.mapPacks[mapPack].levels[level].setAllGoalsCompleted();
    }
    #endregion
    #region Levels

    /// <summary>
    /// A positional lookup that returns null when the state has no pack list.
    /// </summary>
    public Level GetLevel(int mp, int lvl)
    {
        if (currentState.mapPacks != null)
        {
            return currentState.mapPacks[mp].levels[lvl];
        }
        else
        {
            return null;
        }
    }

    public Level[] GetLevels(LevelState state)
    {
        return currentState.mapPacks.SelectMany(mp => mp.levels).Where(lvl => lvl.state == state).ToArray();
    }
    

    /// <summary>
    /// The level id doubles as the scene name. The scene must be in the build and the level must
    /// exist in the save. Only then are currentLevelId and currentMapPackId set, before the scene
    /// loads, so the new scene can read currentLevel. Either failure is logged and returns false.
    /// </summary>
    public bool LoadLevel(string mapPackId, string levelId)
    {
        if (Application.CanStreamedLevelBeLoaded(levelId))
        {
            if( currentState != null && currentState.getLevel( mapPackId, levelId) != null)
            {
                currentLevelId = levelId;
                currentMapPackId = mapPackId;
                SceneLoader.LoadScene(levelId, true );
                return true;
            }
            else
            {
                Debug.Log("Application tried to load level :" + mapPackId + levelId + " but level data didn't exist in save");
                return false;
            }
        }
        else
        {
            Debug.Log("Application tried to load level: " + levelId + " but scene didn't exist in build settings!");
            return false;
        }
    }

    public bool LoadLevel(Level level)
    {
        // Finds the owning pack by list membership of this level object, so the level should come
        // from currentState.
        MapPack mp = currentState.mapPacks.FirstOrDefault(mp1 => mp1.levels.Contains(level));
        return LoadLevel(mp.id, level.id);
    }

    public Level[] GetNextLevels(Level current)
    {
        // Returns every level in any pack that lists current as a prerequisite, whatever its
        // state.
        return currentState.mapPacks.SelectMany(mp => mp.levels).Where(lvl => lvl.completedLevelPrerequisites.Contains(current.id)).ToArray();
    }

    public Level[] GetNextLevels()
    {
        return currentState.mapPacks.SelectMany(mp => mp.levels).Where(lvl => lvl.completedLevelPrerequisites.Contains(Singleton<GameStateManager>.Instance.currentLevelId)).ToArray();
    }

    #endregion
    #region Garage

    public string GetPreviousVehicleId()
    {
        // If the current index is outside 0..vehicleCount-1, the result falls back to the first
        // vehicle. With four vehicles, index 0 wraps to index 3 and index 2 gives index 1.
        int currentVehicleIndex = currentState.currentVehicleIndex;
        int previousVehicleIndex = 0;
        if (0 <= currentVehicleIndex && currentVehicleIndex < currentState.vehicleCount)
        {
            if (currentVehicleIndex == 0)
            {
                previousVehicleIndex = currentState.vehicleCount - 1;
            }
            else
            {
                previousVehicleIndex = currentVehicleIndex - 1;
            }
        }
        return currentState.vehicles[previousVehicleIndex].id;
    }

    public string GetPreviousVehicleId(string id)
    {
        int currentVehicleIndex = currentState.getVehicleIndex(id);
        int previousVehicleIndex = 0;
        if (0 <= currentVehicleIndex && currentVehicleIndex < currentState.vehicleCount)
        {
            if (currentVehicleIndex == 0)
            {
                previousVehicleIndex = currentState.vehicleCount - 1;
            }
            else
            {
                previousVehicleIndex = currentVehicleIndex - 1;
            }
        }
        return currentState.vehicles[previousVehicleIndex].id;
    }

    public string GetNextVehicleId()
    {
        // Mirrors the previous-vehicle helpers: with four vehicles, index 3 wraps to 0, and an
        // invalid index also gives the first vehicle.
        int currentVehicleIndex = currentState.currentVehicleIndex;
        int nextVehicleIndex = 0;
        if (0 <= currentVehicleIndex && currentVehicleIndex < currentState.vehicleCount)
        {
            if (currentVehicleIndex == currentState.vehicleCount - 1)
            {
                nextVehicleIndex = 0;
            }
            else
            {
                nextVehicleIndex = currentVehicleIndex + 1;
            }
        }
        return currentState.vehicles[nextVehicleIndex].id;
    }

    public string GetNextVehicleId(string id)
    {
        int currentVehicleIndex = currentState.getVehicleIndex(id);
        int nextVehicleIndex = 0;
        if (0 <= currentVehicleIndex && currentVehicleIndex < currentState.vehicleCount)
        {
            if (currentVehicleIndex == currentState.vehicleCount - 1)
            {
                nextVehicleIndex = 0;
            }
            else
            {
                nextVehicleIndex = currentVehicleIndex + 1;
            }
        }
        return currentState.vehicles[nextVehicleIndex].id;
    }

    /// <summary>
    /// Wraps against the prefab count rather than the saved count, so index 0 gives vehicleCount-1.
    /// </summary>
    public int GetPreviousVehicleIndex()
    {
        if (currentState.currentVehicleIndex == 0)
        {
            return vehicleCount-1;
        }
        else
        {
            return currentState.currentVehicleIndex-1;
        }
    }

    public int GetNextVehicleIndex()
    {
        if (currentState.currentVehicleIndex < vehicleCount-1)
        {
            return currentState.currentVehicleIndex+1;
        }
        else
        {
            return 0;
        }
    }

    public int GetNextVehicleIndex(int vehicleIndex)
    {
        // Invalid input is logged and gives 0. With 4 prefabs, index 3 wraps to 0 and index 1
        // gives 2.
        if (0 > vehicleIndex || vehicleIndex >= vehicleCount)
        {
            Debug.Log("Can't determine next vehicle index, vehicleIndex out of range");
            return 0;
        }
        if (vehicleIndex < vehicleCount - 1)
        {
            return vehicleIndex + 1;
        }
        else
        {
            return 0;
        }
    }

    public int GetPreviousVehicleIndex(int vehicleIndex)
    {
        // Invalid input is logged and gives 0. With 4 prefabs, index 0 wraps to 3 and index 2
        // gives 1.
        if (0 > vehicleIndex || vehicleIndex >= vehicleCount)
        {
            Debug.Log("Can't determine next vehicle index, vehicleIndex out of range");
            return 0;
        }
        if (vehicleIndex == 0)
        {
            return vehicleCount - 1;
        }
        else
        {
            return vehicleIndex - 1;
        }
    }

    #endregion


    protected override void OnApplicationQuit()
    {
        // The state is saved after the base singleton's quit handling.
        base.OnApplicationQuit();
        Save();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Runs on both pause and resume, since pauseStatus is not read, so the state is saved each
        // time the app pauses or resumes.
        Save();
    }
}
