/*
 * Holds the fixed tuning tables for six upgradeable parts across 20 stages. For each stage there
 * is a numeric value, a display name, an apple price and a golden-apple price, plus one color per
 * stage. The numeric arrays and the colors are filled by the static constructor, which runs before
 * any member is first used; the names and prices come from array initializers. Each getter takes
 * an UPGRADEPART and a stage index, uses a switch to pick the matching array and returns its
 * entry, with -1 or null standing for no value. All per-stage tables share one indexing, so stage
 * i of every table describes the same level.
 */
using UnityEngine;

public static class UpgradePartData 
{

    #region Setters

    /// <summary>
    /// getPartName casts an UPGRADEPART to int and indexes this array directly, so the entry order
    /// has to follow the enum's numeric values, with slot 0 kept for the NULL part.
    /// </summary>
    public static readonly string[] UPGRADEPARTNAMES = new string[] { "NULL", "Engine", "Gears", "Brakes", "Spring", "Damper", "Agility" };

    /// <summary>
    /// Amount of levels
    /// </summary>
    public static readonly int AMOUNTOFSTAGES = 20;

    /// <summary>
    /// This is essentially the used gear ratio for each level of the ENGINE!!! upgrade, as float. 
    /// Every i+1 is better than i. From original values, this should probably be [3,5.2]
    /// </summary>
    public static readonly float[] ENGINESTAGE = new float[AMOUNTOFSTAGES];

    /// <summary>
    /// Essentially these are the rear wheel torques for each level of the BRAKES ugrade.
    /// Every i+1 level is better than i, from original 2 to 3.9
    /// </summary>
    public static readonly float[] BRAKESTAGE = new float[AMOUNTOFSTAGES];

    /// <summary>
    /// These are the gear ratios in the Agility's differential. Should probably be [27,47]
    /// </summary>
    public static readonly float[] GEARSTAGE = new float[AMOUNTOFSTAGES];

    /// <summary>
    /// Spring strength stage. Should be, [15,23], from original.
    /// </summary>
    public static readonly float[] SUSPENSIONSPRINGSTAGE = new float[AMOUNTOFSTAGES];

    /// <summary>
    /// Spring damping stage. Should probably be, [1,2.5], from original.
    /// </summary>
    public static readonly float[] SUSPENSIONDAMPINGSTAGE = new float[AMOUNTOFSTAGES];

    /// <summary>
    /// This is the mass stage for each level of the CHASSIS upgrade.
    /// should probably be [8,15]
    /// </summary>
    public static readonly float[] AGILITYSTAGE = new float[AMOUNTOFSTAGES];

    /// <summary>
    /// These 0-255 component values are replaced with 0-1 values in the static constructor before
    /// STAGECOLORS is built, so palette changes belong in the constructor.
    /// </summary>
    static Color FIRSTCOLOR = new Color(165, 79, 0, 255);
    static Color MIDDLECOLOR = new Color(200, 200, 200, 255);
    static Color FINALCOLOR = new Color(255, 216, 0, 255);

    static Color[] mStageColors;
    /// <summary>
    /// One color per stage, indexed 0 to AMOUNTOFSTAGES-1; UpgradePartWindow tints a part's name
    /// label with the entry for the stage it shows. Only the static constructor assigns it, through
    /// the private setter.
    /// </summary>
    public static Color[] STAGECOLORS
    {
        get
        {
            return mStageColors;
        }
        private set 
        {
            mStageColors = value;
        }
    }
    public static readonly string[] ENGINESTAGENAMES = 
    {
		"50cc engine",
        "55cc engine",
		"60cc engine",
		"65cc engine",
		"70cc engine",
		"80cc engine",
		"85cc engine",
		"90cc engine",
		"95cc engine",
		"100cc engine",
		"105cc engine",
		"110cc engine",
		"115cc engine",
		"120cc engine",
		"125cc engine",
		"130cc engine",
		"140cc engine",
		"150cc engine",
		"160cc engine",
		"180cc engine"
	};

	/// <summary>
	/// Apple cost of each engine stage, indexed in step with ENGINESTAGENAMES and read by
	/// getApplePrice for UPGRADEPART.ENGINE. Every other part's apple table holds the same 20
	/// numbers, so editing only this one makes engine stages cost differently from the rest.
	/// </summary>
	public static readonly int[] ENGINESTAGEAPPLEPRICES = 
		{
			20,//50cc
			24,//55cc
			26,//60cc
			29,//65cc
			32,//70cc
			36,//80cc
			41,//85cc
			47,//90cc
			54,//95cc
			62,//100cc
			72,//105cc
			84,//110cc
			99,//115cc
			116,//120cc
			139,//125cc
			169,//130cc
			207,//140cc
			256,//150cc
			318,//160cc
			400//180cc

		};

    /// <summary>
    /// Golden-apple cost per engine stage, read by getGoldenApplePrice; it climbs from 1 at stage 0
    /// to 7 at stage 19, and the other parts' golden tables repeat these values.
    /// </summary>
    public static readonly int[] ENGINESTAGEGOLDENAPPLEPRICES = {
        1,
        1,
        1,
        1,
        1,
        2,
        2,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        4,
        4,
        5,
        5,
        6,
        7
    };

    public static readonly string[] BRAKESTAGENAMES = 
	{
		"Rusty brakes",
		"Inferior brakes",
		"Flawed brakes",
		"Battered brakes",
		"Greasy brakes",
		"Cheap brakes",
		"Training brakes",
		"Beginner brakes",
		"Decent brakes",
		"Solid brakes",
		"Quality brakes",
		"Sport brakes",
		"Racing brakes",
		"High Quality brakes",
		"Professional brakes",
		"Super Sport brakes",
		"Super Racing brakes",
		"Awesome brakes",
		"State-of-the-art brakes",
		"Supreme brakes"
	};

    /// <summary>
    /// Read by getApplePrice for UPGRADEPART.BRAKES, with the same index as BRAKESTAGENAMES.
    /// </summary>
    public static readonly int[] BRAKESTAGEAPPLEPRICES =
        {
        20,//Rusty brakes
        24,// Inferior brakes
        26,// Flawed brakes
        29,// Battered brakes
        32,// Greasy brakes
        36,// Cheap brakes
        41,// Training brakes
        47,// Beginner brakes
        54,// Decent brakes
        62,// Solid brakes
        72,// Quality brakes
        84,// Sport brakes
        99,// Racing brakes
        116,// High Quality brakes
        139,// Professional brakes
        169,// Super Sport brakes
        207,// Super Racing brakes
        256,// Awesome brakes
        318,// State-of-the-art brakes
        400// Supreme brakes

    };

    public static readonly int[] BRAKESTAGEGOLDENAPPLEPRICES = {
        1,
        1,
        1,
        1,
        1,
        2,
        2,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        4,
        4,
        5,
        5,
        6,
        7
    };

    public static readonly string[] GEARSTAGENAMES = 
	{
		"Rusty gears",
		"Inferior gears",
		"Flawed gears",
		"Battered gears",
		"Greasy gears",
		"Cheap gears",
		"Training gears",
		"Beginner gears",
		"Decent gears",
		"Solid metal gears",
		"Quality gears",
		"Sport gears",
		"Racing gears",
		"High Quality gears",
		"Professional gears",
		"Super Sport gears",
		"Super Racing gears",
		"Awesome gears",
		"State-of-the-art gears",
		"Supreme gears"
	};

    /// <summary>
    /// Read by getApplePrice for UPGRADEPART.GEARS.
    /// </summary>
    public static readonly int[] GEARSTAGEAPPLEPRICES = 
		{
			20,
			24,
			26,
			29,
			32,
			36,
			41,
			47,
			54,
			62,
			72,
			84,
			99,
			116,
			139,
			169,
			207,
			256,
			318,
			400

		};
    public static readonly int[] GEARSTAGEGOLDENAPPLEPRICES = {
        1,
        1,
        1,
        1,
        1,
        2,
        2,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        4,
        4,
        5,
        5,
        6,
        7
    };

    public static readonly string[] SUSPENSIONSPRINGSTAGENAMES = 
	{
		"Rusty springs",
		"Inferior springs",
		"Flawed springs",
		"Battered springs",
		"Greasy springs",
		"Cheap springs",
		"Training springs",
		"Beginner springs",
		"Decent springs",
		"Solid springs",
		"Quality springs",
		"Sport springs",
		"Racing springs",
		"High Quality springs",
		"Professional springs",
		"Super Sport springs",
		"Super Racing springs",
		"Awesome springs",
		"State-of-the-art springs",
		"Supreme springs"
	};

    public static readonly int[] SUSPENSIONSPRINGSTAGEAPPLEPRICES = 
		{
        20,
        24,
        26,
        29,
        32,
        36,
        41,
        47,
        54,
        62,
        72,
        84,
        99,
        116,
        139,
        169,
        207,
        256,
        318,
        400
		};

    public static readonly int[] SUSPENSIONSPRINGSTAGEGOLDENAPPLEPRICES = {
        1,
        1,
        1,
        1,
        1,
        2,
        2,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        4,
        4,
        5,
        5,
        6,
        7
    };

    public static readonly string[] SUSPENSIONDAMPINGSTAGENAMES = 
	{
		"Rusty dampers",
		"Inferior dampers",
		"Flawed dampers",
		"Battered dampers",
		"Greasy dampers",
		"Cheap dampers",
		"Training dampers",
		"Beginner dampers",
		"Decent dampers",
		"Solid dampers",
		"Quality dampers",
		"Sport dampers",
		"Racing dampers",
		"High Quality dampers",
		"Professional dampers",
		"Super Sport dampers",
		"Super Racing dampers",
		"Awesome dampers",
		"State-of-the-art dampers",
		"Supreme dampers"
	};

    public static readonly int[] SUSPENSIONDAMPINGSTAGEAPPLEPRICES = 
		{
        20,
        24,
        26,
        29,
        32,
        36,
        41,
        47,
        54,
        62,
        72,
        84,
        99,
        116,
        139,
        169,
        207,
        256,
        318,
        400
		};

    public static readonly int[] SUSPENSIONDAMPINGSTAGEGOLDENAPPLEPRICES = {
        1,
        1,
        1,
        1,
        1,
        2,
        2,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        4,
        4,
        5,
        5,
        6,
        7
    };
    /// <summary>
    /// These names, like the other AGILITY-prefixed tables, are what the getters return for
    /// UPGRADEPART.CHASSIS.
    /// </summary>
    public static readonly string[] AGILITYSTAGENAMES = 
	{
		"Rusty chassis",
		"Inferior chassis",
		"Flawed chassis",
		"Battered chassis",
		"Greasy chassis",
		"Cheap chassis",
		"Training chassis",
		"Beginner chassis",
		"Decent chassis",
		"Solid chassis",
		"Quality chassis",
		"Sport chassis",
		"Racing chassis",
		"High Quality chassis",
		"Professional chassis",
		"Super Sport chassis",
		"Super Racing chassis",
		"Awesome chassis",
		"State-of-the-art chassis",
		"Supreme chassis"
	};

    public static readonly int[] AGILITYSTAGEAPPLEPRICES = 
		{
        20,
        24,
        26,
        29,
        32,
        36,
        41,
        47,
        54,
        62,
        72,
        84,
        99,
        116,
        139,
        169,
        207,
        256,
        318,
        400
		};

    public static readonly int[] AGILITYSTAGEGOLDENAPPLEPRICES = {
        1,
        1,
        1,
        1,
        1,
        2,
        2,
        2,
        2,
        2,
        2,
        3,
        3,
        3,
        4,
        4,
        5,
        5,
        6,
        7
    };



    /// <summary>
    /// Runs once, before the first access to any static member, so the colors and value tables are
    /// complete by the time a getter or STAGECOLORS is read. Stages 0 to middle get colors blended
    /// between FIRSTCOLOR and MIDDLECOLOR, and the remaining stages get colors blended between
    /// MIDDLECOLOR and FINALCOLOR.
    /// </summary>
    static UpgradePartData()
    {
        int middle = 10;
        FIRSTCOLOR = new Color(206f / 255f,   107f / 255f, 0 , 1);
        MIDDLECOLOR = new Color(220f / 255f, 220f / 255f, 250f/ 255f, 1);
        FINALCOLOR = new Color(1, 216f/ 255f, 0, 1);
        STAGECOLORS = new Color[AMOUNTOFSTAGES];
        // The weight t passed to Blend falls from 1 at i = 0, through 0.5 at i = 5, to 0 at i =
        // 10, which gives eleven colors from the first pair.
        for(int i = 0; i <= middle; i++)
        {
            float t = 1.0f - (float)i/middle;
            STAGECOLORS[i] = MelledorUtilities.MelledorOtherUtilities.Blend(FIRSTCOLOR, MIDDLECOLOR, t);
        }
        // Starting at middle+1 keeps index 10 from being written twice. Since
        // AMOUNTOFSTAGES-middle is 10, i = 11 gives t = 0.9 and i = 19 gives t = 0.1. Changing
        // AMOUNTOFSTAGES reshapes this half of the gradient, while middle stays fixed at 10.
        for(int i = middle+1 /* skip middle value */; i < UpgradePartData.AMOUNTOFSTAGES; i++)
        {
            float t = 1.0f - (float)(i-middle)/(float)(UpgradePartData.AMOUNTOFSTAGES-middle);
            STAGECOLORS[i] = MelledorUtilities.MelledorOtherUtilities.Blend(MIDDLECOLOR, FINALCOLOR, t);
        }



        // Engine, brake and gear values rise by equal steps from stage 0 to stage 19, rounded to
        // two decimals. Engine goes from 3 to 5.2 in steps of 2.2/19 ≈ 0.116 (3.116 gives 3.12),
        // brakes from 2 to 4 in steps of about 0.105, and gears from 27 to 47 in steps of about
        // 1.053. Each index is set by hand, so extra stages need extra lines here.
        ENGINESTAGE[0] = 3f;
        BRAKESTAGE[0] = 2f;
        GEARSTAGE[0] = 27f;

        ENGINESTAGE[1] = 3.12f;
        BRAKESTAGE[1] = 2.11f;
        GEARSTAGE[1] = 28.05f;

        ENGINESTAGE[2] = 3.23f;
        BRAKESTAGE[2] = 2.21f;
        GEARSTAGE[2] = 29.11f;

        ENGINESTAGE[3] = 3.35f;
        BRAKESTAGE[3] = 2.32f;
        GEARSTAGE[3] = 30.16f;

        ENGINESTAGE[4] = 3.46f;
        BRAKESTAGE[4] = 2.42f;
        GEARSTAGE[4] = 31.21f;

        ENGINESTAGE[5] = 3.58f;
        BRAKESTAGE[5] = 2.53f;
        GEARSTAGE[5] = 32.26f;

        ENGINESTAGE[6] = 3.69f;
        BRAKESTAGE[6] = 2.63f;
        GEARSTAGE[6] = 33.32f;

        ENGINESTAGE[7] = 3.81f;
        BRAKESTAGE[7] = 2.74f;
        GEARSTAGE[7] = 34.37f;

        ENGINESTAGE[8] = 3.93f;
        BRAKESTAGE[8] = 2.84f;
        GEARSTAGE[8] = 35.42f;

        ENGINESTAGE[9] = 4.04f;
        BRAKESTAGE[9] = 2.95f;
        GEARSTAGE[9] = 36.47f;

        ENGINESTAGE[10] = 4.16f;
        BRAKESTAGE[10] = 3.05f;
        GEARSTAGE[10] = 37.53f;

        ENGINESTAGE[11] = 4.27f;
        BRAKESTAGE[11] = 3.16f;
        GEARSTAGE[11] = 38.58f;

        ENGINESTAGE[12] = 4.39f;
        BRAKESTAGE[12] = 3.26f;
        GEARSTAGE[12] = 39.63f;

        ENGINESTAGE[13] = 4.51f;
        BRAKESTAGE[13] = 3.37f;
        GEARSTAGE[13] = 40.68f;

        ENGINESTAGE[14] = 4.62f;
        BRAKESTAGE[14] = 3.47f;
        GEARSTAGE[14] = 41.74f;

        ENGINESTAGE[15] = 4.74f;
        BRAKESTAGE[15] = 3.58f;
        GEARSTAGE[15] = 42.79f;

        ENGINESTAGE[16] = 4.85f;
        BRAKESTAGE[16] = 3.68f;
        GEARSTAGE[16] = 43.84f;

        ENGINESTAGE[17] = 4.97f;
        BRAKESTAGE[17] = 3.79f;
        GEARSTAGE[17] = 44.89f;

        ENGINESTAGE[18] = 5.08f;
        BRAKESTAGE[18] = 3.89f;
        GEARSTAGE[18] = 45.95f;

        ENGINESTAGE[19] = 5.2f;
        BRAKESTAGE[19] = 4f;
        GEARSTAGE[19] = 47f;

        //SUSPENSION

        SUSPENSIONSPRINGSTAGE[0] = 15f;
        // Together with the spring line above, the suspension and chassis values also rise evenly
        // to stage 19. Spring goes from 15 to 23 in steps of 8/19 ≈ 0.421, damping from 1 to 2.5
        // in steps of about 0.079, and AGILITYSTAGE from 8 to 15 in steps of 7/19 ≈ 0.368 (8.368
        // gives 8.37).
        SUSPENSIONDAMPINGSTAGE[0] = 1f;
        AGILITYSTAGE[0] = 8f;

        SUSPENSIONSPRINGSTAGE[1] = 15.42f;
        SUSPENSIONDAMPINGSTAGE[1] = 1.08f;
        AGILITYSTAGE[1] = 8.37f;

        SUSPENSIONSPRINGSTAGE[2] = 15.84f;
        SUSPENSIONDAMPINGSTAGE[2] = 1.16f;
        AGILITYSTAGE[2] = 8.74f;

        SUSPENSIONSPRINGSTAGE[3] = 16.26f;
        SUSPENSIONDAMPINGSTAGE[3] = 1.24f;
        AGILITYSTAGE[3] = 9.11f;

        SUSPENSIONSPRINGSTAGE[4] = 16.68f;
        SUSPENSIONDAMPINGSTAGE[4] = 1.32f;
        AGILITYSTAGE[4] = 9.47f;

        SUSPENSIONSPRINGSTAGE[5] = 17.11f;
        SUSPENSIONDAMPINGSTAGE[5] = 1.39f;
        AGILITYSTAGE[5] = 9.84f;

        SUSPENSIONSPRINGSTAGE[6] = 17.53f;
        SUSPENSIONDAMPINGSTAGE[6] = 1.47f;
        AGILITYSTAGE[6] = 10.21f;

        SUSPENSIONSPRINGSTAGE[7] = 17.95f;
        SUSPENSIONDAMPINGSTAGE[7] = 1.55f;
        AGILITYSTAGE[7] = 10.58f;

        SUSPENSIONSPRINGSTAGE[8] = 18.37f;
        SUSPENSIONDAMPINGSTAGE[8] = 1.63f;
        AGILITYSTAGE[8] = 10.95f;

        SUSPENSIONSPRINGSTAGE[9] = 18.79f;
        SUSPENSIONDAMPINGSTAGE[9] = 1.71f;
        AGILITYSTAGE[9] = 11.32f;

        SUSPENSIONSPRINGSTAGE[10] = 19.21f;
        SUSPENSIONDAMPINGSTAGE[10] = 1.79f;
        AGILITYSTAGE[10] = 11.68f;

        SUSPENSIONSPRINGSTAGE[11] = 19.63f;
        SUSPENSIONDAMPINGSTAGE[11] = 1.87f;
        AGILITYSTAGE[11] = 12.05f;

        SUSPENSIONSPRINGSTAGE[12] = 20.05f;
        SUSPENSIONDAMPINGSTAGE[12] = 1.95f;
        AGILITYSTAGE[12] = 12.42f;

        SUSPENSIONSPRINGSTAGE[13] = 20.47f;
        SUSPENSIONDAMPINGSTAGE[13] = 2.03f;
        AGILITYSTAGE[13] = 12.79f;

        SUSPENSIONSPRINGSTAGE[14] = 20.89f;
        SUSPENSIONDAMPINGSTAGE[14] = 2.11f;
        AGILITYSTAGE[14] = 13.16f;

        SUSPENSIONSPRINGSTAGE[15] = 21.32f;
        SUSPENSIONDAMPINGSTAGE[15] = 2.18f;
        AGILITYSTAGE[15] = 13.53f;

        SUSPENSIONSPRINGSTAGE[16] = 21.74f;
        SUSPENSIONDAMPINGSTAGE[16] = 2.26f;
        AGILITYSTAGE[16] = 13.89f;

        SUSPENSIONSPRINGSTAGE[17] = 22.16f;
        SUSPENSIONDAMPINGSTAGE[17] = 2.34f;
        AGILITYSTAGE[17] = 14.26f;

        SUSPENSIONSPRINGSTAGE[18] = 22.58f;
        SUSPENSIONDAMPINGSTAGE[18] = 2.42f;
        AGILITYSTAGE[18] = 14.63f;

        SUSPENSIONSPRINGSTAGE[19] = 23f;
        SUSPENSIONDAMPINGSTAGE[19] = 2.50f;
        AGILITYSTAGE[19] = 15f;


    }
    #endregion



    #region Basic Actions

    /// <summary>
    /// Returns the apple cost of buying a stage of a part, or -1 when the stage is past the last
    /// one or the part is NULL or matches no case. Only the upper bound is checked, so callers must
    /// pass stage &gt;= 0; a negative index throws IndexOutOfRangeException at the array access.
    /// Example: ENGINE at stage 5 returns 36.
    /// </summary>
    public static int getApplePrice(UPGRADEPART part, int stage)
    {
        if (stage >= AMOUNTOFSTAGES)
        {
            return -1;
        }
        switch (part)
        {
            case UPGRADEPART.ENGINE:
                return ENGINESTAGEAPPLEPRICES[stage];
            case UPGRADEPART.BRAKES:
                return BRAKESTAGEAPPLEPRICES[stage];
            case UPGRADEPART.GEARS:
                return GEARSTAGEAPPLEPRICES[stage];
            case UPGRADEPART.CHASSIS:
                return AGILITYSTAGEAPPLEPRICES[stage];
            case UPGRADEPART.SPRING:
                return SUSPENSIONSPRINGSTAGEAPPLEPRICES[stage];
            case UPGRADEPART.DAMPER:
                return SUSPENSIONDAMPINGSTAGEAPPLEPRICES[stage];
            case UPGRADEPART.NULL:
                return -1;
        }
        // Reached for any UPGRADEPART value that no case above matches.
        return -1;
    }

    /// <summary>
    /// Follows the same bounds and -1 rules as getApplePrice but reads the golden-apple tables;
    /// ENGINE at stage 5 returns 2.
    /// </summary>
    public static int getGoldenApplePrice(UPGRADEPART part, int stage)
    {
        if (stage >= AMOUNTOFSTAGES)
        {
            return -1;
        }
        switch (part)
        {
            case UPGRADEPART.ENGINE:
                return ENGINESTAGEGOLDENAPPLEPRICES[stage];
            case UPGRADEPART.BRAKES:
                return BRAKESTAGEGOLDENAPPLEPRICES[stage];
            case UPGRADEPART.GEARS:
                return GEARSTAGEGOLDENAPPLEPRICES[stage];
            case UPGRADEPART.CHASSIS:
                return AGILITYSTAGEGOLDENAPPLEPRICES[stage];
            case UPGRADEPART.SPRING:
                return SUSPENSIONSPRINGSTAGEGOLDENAPPLEPRICES[stage];
            case UPGRADEPART.DAMPER:
                return SUSPENSIONDAMPINGSTAGEGOLDENAPPLEPRICES[stage];
            case UPGRADEPART.NULL:
                return -1;
        }
        return -1;
    }

    /// <summary>
    /// Display name of a stage, or null for a stage past the last one or for a part with no table;
    /// UpgradePartWindow writes the result straight into its name label.
    /// </summary>
    public static string getName(UPGRADEPART part, int stage)
    {
        if (stage >= AMOUNTOFSTAGES)
        {
            return null;
        }
        switch (part)
        {
            case UPGRADEPART.ENGINE:
                return ENGINESTAGENAMES[stage];
            case UPGRADEPART.BRAKES:
                return BRAKESTAGENAMES[stage];
            case UPGRADEPART.GEARS:
                return GEARSTAGENAMES[stage];
            case UPGRADEPART.CHASSIS:
                return AGILITYSTAGENAMES[stage];
            case UPGRADEPART.SPRING:
                return SUSPENSIONSPRINGSTAGENAMES[stage];
            case UPGRADEPART.DAMPER:
                return SUSPENSIONDAMPINGSTAGENAMES[stage];
            case UPGRADEPART.NULL:
                return null;
        }
        return null;
    }

    /// <summary>
    /// Returns the tuning value the static constructor stored for that stage, for example 47 for
    /// GEARS at stage 19 and 8 for CHASSIS at stage 0. Here the -1 no-value result is a float.
    /// </summary>
    public static float getValue(UPGRADEPART part, int stage)
    {
        if (stage >= AMOUNTOFSTAGES)
        {
            return -1;
        }
        switch (part)
        {
            case UPGRADEPART.ENGINE:
                return ENGINESTAGE[stage];
            case UPGRADEPART.BRAKES:
                return BRAKESTAGE[stage];
            case UPGRADEPART.GEARS:
                return GEARSTAGE[stage];
            case UPGRADEPART.CHASSIS:
                return (AGILITYSTAGE[stage]);
            case UPGRADEPART.SPRING:
                return SUSPENSIONSPRINGSTAGE[stage];
            case UPGRADEPART.DAMPER:
                return SUSPENSIONDAMPINGSTAGE[stage];
            case UPGRADEPART.NULL:
                return -1;
        }
        return -1;
    }

    /// <summary>
    /// Name of the part itself rather than of one of its stages; an enum value at or past the array
    /// length yields null.
    /// </summary>
    public static string getPartName(UPGRADEPART part)
    {
        int partNumber = (int)part;
        if (partNumber >= UpgradePartData.UPGRADEPARTNAMES.Length)
        {
            return null;
        }
        return UPGRADEPARTNAMES[partNumber];
    }


    #endregion
}
