/*
 * Holds fixed tuning values for each material: base health, damage threshold, physics material
 * name and lowercase name. Parallel switch statements map MATERIAL values to these entries. For
 * any value a switch does not list, each lookup falls back to the default entry. That entry shares
 * wood's ID and names but has its own threshold of 5.
 */
using UnityEngine;

public abstract class DestructibleMaterialInfo {

	/// <summary>
	/// Matches the five distinct IDs 0 to 4 below; the default entry reuses ID 0 rather than adding
	/// a sixth.
	/// </summary>
	public const int materialCount = 5;

	// GLASS
	private  static float glassHealth = 2f;
	/// <summary>
	/// Destructible.Damage subtracts health only for a single hit at or above the threshold, so
	/// glass reacts to hits of 1.5 while metal ignores anything below 100.
	/// </summary>
	private static float glassThreshold = 1.5f;
	private static string glassMaterial = "Glass";
	private const string glassName = "glass";
	private const int glassID = 3;
	public static int GLASS {
		get { return glassID; }
	}

	// ICE
	private static float iceHealth = 10f;
	private static float iceThreshold = 8f;
	private static string iceMaterial = "Ice";
	private const string iceName = "ice";
	private const int iceID = 4;
	public static int ICE {
		get { return iceID; }
	}

	// METAL
	private static float metalHealth = 10000f;
	/// <summary>
	/// With sizeFactor 16, Destructible scales health by the square root and the threshold by the
	/// fourth root, so metal gets 10000 × 4 = 40000 health and a threshold of 100 × 2 = 200.
	/// </summary>
	private static float metalThreshold = 100f;
	private static string metalMaterial = "Metal";
	private const string metalName = "metal";
	private const int metalID = 1;
	public static int METAL {
		get { return metalID; }
	}


	// STONE
	private static float stoneHealth = 20f;
	private static float stoneThreshold = 6f;
	private static string stoneMaterial = "Stone";
	private const string stoneName = "stone";
	private const int stoneID =  2;
	public static int STONE {
		get { return stoneID; }
	}

	
	// WOOD
	private static float woodHealth = 10f;
	private static float woodThreshold = 4f;
	private static string woodMaterial = "Wood";
	private const string woodName = "wood";
	private const int woodID = 0;
	public static int WOOD {
		get { return woodID; }
	}


	// DEFAULT
	private static float defaultHealth = 10f;
	private static float defaultThreshold = 5f;
	private static string defaultMaterial = "Wood";
	private const string defaultName = "wood";
	private const int defaultID = 0;
	public static int DEFAULT {
		get { return defaultID; }
	}



	/// <summary>
	/// An unlisted enum value yields 0, the same ID as wood.
	/// </summary>
	public static int ID(MATERIAL material) 
	{
		switch (material) 
		{
		case MATERIAL.GLASS:
			return GLASS;
		case MATERIAL.ICE:
			return ICE;
		case MATERIAL.METAL:
			return METAL;
		case MATERIAL.STONE:
			return STONE;
		case MATERIAL.WOOD:
			return WOOD;
		default:
			return DEFAULT;
		}
	}

	/// <summary>
	/// Returns the lowercase name; the default case yields wood's name.
	/// </summary>
	public static string NAME(MATERIAL material) 
	{
		switch (material) 
		{
		case MATERIAL.GLASS:
			return glassName;
		case MATERIAL.ICE:
			return iceName;
		case MATERIAL.METAL:
			return metalName;
		case MATERIAL.STONE:
			return stoneName;
		case MATERIAL.WOOD:
			return woodName;
		default:
			return defaultName;
		}
	}
	/// <summary>
	/// Returns base health before Destructible scales it; for example, stone with sizeFactor 4 gets
	/// 20 × 2 = 40.
	/// </summary>
	public static float HEALTH(MATERIAL material) 
	{
		switch (material) 
		{
		case MATERIAL.GLASS:
			return glassHealth;
		case MATERIAL.ICE:
			return iceHealth;
		case MATERIAL.METAL:
			return metalHealth;
		case MATERIAL.STONE:
			return stoneHealth;
		case MATERIAL.WOOD:
			return woodHealth;
		default:
			return defaultHealth;
		}
	}
	/// <summary>
	/// Returns the base threshold before scaling; stone with sizeFactor 16 gets 6 × 2 = 12.
	/// </summary>
	public static float THRESHOLD(MATERIAL material) 
	{
		switch (material) 
		{
		case MATERIAL.GLASS:
			return glassThreshold;
		case MATERIAL.ICE:
			return iceThreshold;
		case MATERIAL.METAL:
			return metalThreshold;
		case MATERIAL.STONE:
			return stoneThreshold;
		case MATERIAL.WOOD:
			return woodThreshold;
		default:
			return defaultThreshold;
		}
	}

	/// <summary>
	/// Returns the capitalized physics material name; the default case returns wood's.
	/// </summary>
	public static string PHYSICSMATERIAL(MATERIAL material) 
	{
		switch (material) 
		{
		case MATERIAL.GLASS:
			return glassMaterial;
		case MATERIAL.ICE:
			return iceMaterial;
		case MATERIAL.METAL:
			return metalMaterial;
		case MATERIAL.STONE:
			return stoneMaterial;
		case MATERIAL.WOOD:
			return woodMaterial;
		default:
			return defaultMaterial;
		}
	}
}
