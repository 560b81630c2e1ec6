/*
 * Holds a fixed table of map packs written in code, each with an ordered list of levels. Every
 * level has three goals: reach the exit, collect one golden apple, and a time value. All but two
 * levels also name the level ids that must be completed before them, and these links can cross
 * packs. For example, mp01lvl01 needs mp00lvl08, and mp03lvl01 needs mp01lvl08. The table is
 * private, and callers reach it only through two static properties. mapPacks rebuilds a fresh
 * nested copy on every read, while mapPackCount reads the table's size directly without copying
 * anything.
 */
using System.Collections.Generic;

/// <summary>
/// Contains info about all levels.
/// </summary>
public static class LevelData
{
    #region Definitions
    #region Level Pack variables

    /// <summary>
    /// The full collection of map pack data.
    /// </summary>
    private static readonly List<MapPack> m_mapPackData = new List<MapPack>()
    {
        new MapPack("mappack0000", "Boogie Basics", MapPackState.Unlocked, new List<Level>()
        {
        new Level("mp00lvl01", "Warming Up", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 8), }),
        new Level("mp00lvl02", "Up the Wall", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 18), }, new List<string>() { "mp00lvl01" }),
        new Level("mp00lvl03", "Stairway To...", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 26), }, new List<string>() { "mp00lvl02" }),
        new Level("mp00lvl04", "The Way Is Shut", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 34), }, new List<string>() { "mp00lvl03" }),
        new Level("mp00lvl05", "Which Way Up?", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 32), }, new List<string>() { "mp00lvl04" }),
        new Level("mp00lvl06", "Railroad", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 34), }, new List<string>() { "mp00lvl05" }),
        new Level("mp00lvl07", "Big Air", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 30), }, new List<string>() { "mp00lvl06" }),
        new Level("mp00lvl08", "All Over", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 30), }, new List<string>() { "mp00lvl07" }),
        }),
        new MapPack("mappack0001", "Grand Grasslands", MapPackState.Unlocked, new List<Level>()
        {
        new Level("mp01lvl01", "Uphill fight", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 29), }, new List<string>() { "mp00lvl08" }),
        new Level("mp01lvl02", "Two directions", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 38), }, new List<string>() { "mp01lvl01" }),
        new Level("mp01lvl03", "Illusion of choice", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 40), }, new List<string>() { "mp01lvl02" }),
        new Level("mp01lvl04", "Topsy Turvy", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 24), }, new List<string>() { "mp01lvl03" }),
        new Level("mp01lvl05", "Going down?", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 25), }, new List<string>() { "mp01lvl04" }),
        new Level("mp01lvl06", "Story Cave", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 30), }, new List<string>() { "mp01lvl05" }),
        new Level("mp01lvl07", "Tumbling down", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 32), }, new List<string>() { "mp01lvl06" }),
        new Level("mp01lvl08", "Adventurous", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 35), }, new List<string>() { "mp01lvl07" }),
        new Level("mp01lvl09", "Islands in the sky", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 22), }, new List<string>() { "mp01lvl08" }),
        new Level("mp01lvl10", "Spikes in the sky", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 31), }, new List<string>() { "mp01lvl09" }),
        new Level("mp01lvl11", "Reality of choice", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 23), }, new List<string>() { "mp01lvl10" }),
        new Level("mp01lvl12", "Tricktown", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 20), }, new List<string>() { "mp01lvl11" }),
        new Level("mp01lvl13", "Horseshoe", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 45), }, new List<string>() { "mp01lvl12" }),
        }),
        new MapPack("mappack0002", "Explosive Esplanade", MapPackState.Unlocked, new List<Level>()
        {
        new Level("mp02lvl01", "Uphill fight", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }),
        new Level("mp02lvl02", "Two directions", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl01" }),
        new Level("mp02lvl03", "Illusion of choice", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl02" }),
        new Level("mp02lvl04", "Topsy Turvy", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl03" }),
        new Level("mp02lvl05", "Going down?", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl04" }),
        new Level("mp02lvl06", "Story Cave", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl05" }),
        new Level("mp02lvl07", "Tumbling down", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl06" }),
        new Level("mp02lvl08", "Adventurous", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl07" }),
        new Level("mp02lvl09", "Islands in the sky", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl08" }),
        new Level("mp02lvl10", "Spikes in the sky", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl09" }),
        new Level("mp02lvl11", "Reality of choice", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl10" }),
        new Level("mp02lvl12", "Tricktown", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp02lvl11" }),
        }),
        new MapPack("mappack0003", "Crystal Caves", MapPackState.Unlocked, new List<Level>()
        {
        new Level("mp03lvl01", "Ascension", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 35), }, new List<string>() { "mp01lvl08" }),
        new Level("mp03lvl02", "Cave Entrance", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 30), }, new List<string>() { "mp03lvl01" }),
        new Level("mp03lvl03", "Rolling Rocks", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 27), }, new List<string>() { "mp03lvl02" }),
        new Level("mp03lvl04", "Bouncy Bridges", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 41), }, new List<string>() { "mp03lvl03" }),
        new Level("mp03lvl05", "Don't Stop", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 41), }, new List<string>() { "mp03lvl04" }),
        new Level("mp03lvl06", "The Friendly Boulder", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 48), }, new List<string>() { "mp03lvl05" }),
        new Level("mp03lvl07", "The Roundabout", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 31), }, new List<string>() { "mp03lvl06" }),
        new Level("mp03lvl08", "Metal Rain", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 48), }, new List<string>() { "mp03lvl07" }),
        new Level("mp03lvl09", "Mind Your Head", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 18), }, new List<string>() { "mp03lvl08" }),
        new Level("mp03lvl10", "The Spiral", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 34), }, new List<string>() { "mp03lvl09" }),
        new Level("mp03lvl11", "Eruption", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 42), }, new List<string>() { "mp03lvl10" }),
        new Level("mp03lvl12", "All Downhill", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 42), }, new List<string>() { "mp03lvl11" }),
        }),
        new MapPack("mappack0004", "Spelunkers' Sorrow", MapPackState.Unlocked, new List<Level>()
        {
        new Level("mp04lvl01", "Uphill fight", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp05lvl00" }),
        new Level("mp04lvl02", "Two directions", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl01" }),
        new Level("mp04lvl03", "Illusion of choice", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl02" }),
        new Level("mp04lvl04", "Topsy Turvy", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl03" }),
        new Level("mp04lvl05", "Going down?", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl04" }),
        new Level("mp04lvl06", "Story Cave", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl05" }),
        new Level("mp04lvl07", "Tumbling down", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl06" }),
        new Level("mp04lvl08", "Adventurous", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl07" }),
        new Level("mp04lvl09", "Islands in the sky", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl08" }),
        new Level("mp04lvl10", "Spikes in the sky", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl09" }),
        new Level("mp04lvl11", "Reality of choice", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl10" }),
        new Level("mp04lvl12", "Tricktown", "1.00", new Goal[] {new Goal(LevelGoal.HitExitPoint), new Goal(LevelGoal.CollectGoldenApple, 1), new Goal(LevelGoal.Time, 1), }, new List<string>() { "mp04lvl11" }),
        }),
    };

    /// <summary>
    /// Gets a copy of the full collection of map pack data.
    /// </summary>
    public static List<MapPack> mapPacks
    {
        // Each read allocates a new list, a new MapPack for every pack, a new Level for every
        // level and a new goal array, so the cost grows with the total level count. Code that
        // reads the property inside a loop pays that cost on every iteration, so it is cheaper to
        // read it once into a local.
        get
        {
            // The copy is only built when the table exists. Otherwise the getter falls through and
            // returns null, not an empty list, so callers that handle a missing table must check
            // for null.
            if (m_mapPackData != null)
            {
                // This outer list receives one copy per pack, in the same order as the table, so
                // index 0 is always the copy of the first entry, mappack0000.
                List<MapPack> mapPackData = new List<MapPack>();

                // Packs are copied one at a time. Each copy is only added to the result after all
                // of its levels have been copied into it.
                foreach (MapPack mapPack in m_mapPackData)
                {
                    // The levels list starts empty and is filled by the loop below. It is created
                    // before the pack copy so that it can be handed to the constructor up front.
                    List<Level> levels = new List<Level>();
                    // The copy takes id, name and state straight from the source pack. Its level
                    // contents depend on MapPack keeping this same list instance, because the
                    // levels are added to the list after the constructor has already run.
                    MapPack cloneMapPack = new MapPack(mapPack.id, mapPack.name, mapPack.state, levels);

                    // A source pack with null levels still yields a copy whose level list is empty
                    // rather than null, because the list above is always created before this
                    // check.
                    if (mapPack.levels != null)
                    {
                        // Levels are copied in table order. That order matches the prerequisite
                        // chain inside each pack, where each level names the one just before it,
                        // such as mp03lvl05 naming mp03lvl04.
                        foreach (Level level in mapPack.levels)
                        {
                            // Clone the goals.
                            Goal[] goals = new Goal[level.goals.Length];
                            // The array has the same length as the source goals, so a level with
                            // three goals gets three slots, filled by index 0 to 2 in the same
                            // order.
                            for (int i = 0; i < goals.Length; i++)
                            {
                                // Each goal is replaced by its own Clone result. Because the array
                                // is new, putting a different Goal into a slot of the returned
                                // array leaves the static table's array unchanged.
                                goals[i] = level.goals[i].Clone();
                            }

                            // Clone the level.
                            Level cloneLevel = new Level(level.id, level.name, level.version, goals, level.completedLevelPrerequisites);
                            // The goals passed here are the fresh array built above. The
                            // prerequisite list, by contrast, is passed as the table's own list
                            // reference without a copy, so whether the copy shares it depends on
                            // the Level constructor.
                            levels.Add(cloneLevel);
                        }
                    }

                    // The pack copy is added only after its level loop has finished. Its levels
                    // list is therefore complete by the time a caller can reach it.
                    mapPackData.Add(cloneMapPack);
                }

                // The returned structure is owned by the caller. Adding, removing or reordering
                // packs in it does not change the static table or what later reads of mapPacks
                // return.
                return mapPackData;
            }

            // Reached only when the table reference is null. This mirrors the zero count that
            // mapPackCount returns in the same situation.
            return null;
        }
    }

    /// <summary>
    /// Gets the total amount of map packs.
    /// </summary>
    public static int mapPackCount
    {
        // Unlike mapPacks, this getter builds nothing and does not touch levels or goals, so it is
        // cheap to call repeatedly, for example as a loop bound.
        get
        {
            // This uses the same null check as mapPacks, so the two properties stay consistent:
            // either both describe the table, or mapPacks gives null and this gives zero.
            if (m_mapPackData != null)
            {
                // The value is the number of pack entries in the table, which is currently five
                // (mappack0000 through mappack0004). It does not count levels, so the twelve
                // levels in mappack0003 still add only one here.
                return m_mapPackData.Count;
            }

            // A missing table reports zero packs. A loop from 0 to this count therefore runs no
            // iterations, even though mapPacks would return null in that case.
            return 0;
        }
    }

    #endregion
    #endregion
}
