/*
 * Converts between premium and normal currency at a fixed ratio of 40 normal per premium. The
 * Approx versions round to the nearest int, and the array versions convert element by element.
 */
using UnityEngine;
using System;

public static class CurrencyUtil
{
	private static float PremiumToNormalCurrencyRatio = 40;
	
	public static int PremiumToNormalApprox(float premium)
	{
		// Example: 2.5 premium gives 100 normal; 0.01 premium gives 0.4, which rounds to 0.
		return Mathf.RoundToInt(premium * PremiumToNormalCurrencyRatio);
	}

	public static int[] PremiumToNormalApprox(float[] premium)
	{
		// One result per input element; a null array makes Array.ConvertAll throw.
		return Array.ConvertAll(premium, PremiumToNormalApprox);
	}

	public static int PremiumToNormalApprox(int premium)
	{
		return PremiumToNormalApprox((float)premium);
	}

	public static int[] PremiumToNormalApprox(int[] premium)
	{
		return Array.ConvertAll(premium, PremiumToNormalApprox);
	}
	
	public static float PremiumToNormal(float premium)
	{
		return premium * PremiumToNormalCurrencyRatio;
	}
	
	public static float PremiumToNormal(int premium)
	{
		return PremiumToNormal((float)premium);
	}
	
	public static int NormalToPremiumApprox(float normal)
	{
		// Mathf.RoundToInt rounds halves to even: 60 normal gives 1.5, which becomes 2, but 100
		// gives 2.5, which becomes 2.
		return Mathf.RoundToInt(normal / PremiumToNormalCurrencyRatio);
	}

	public static int[] NormalToPremiumApprox(float[] normals)
	{
		return Array.ConvertAll(normals, NormalToPremiumApprox);
	}

	public static int NormalToPremiumApprox(int normal)
	{
		return NormalToPremiumApprox((float)normal);
	}

	public static int[] NormalToPremiumApprox(int[] normals)
	{
		return Array.ConvertAll(normals, NormalToPremiumApprox);
	}

	public static float NormalToPremium(float normal)
	{
		return normal / PremiumToNormalCurrencyRatio;
	}

	public static float NormalToPremium(int normal)
	{
		return NormalToPremium((float)normal);
	}

	/// <summary>
	/// Zero counts as a valid price. NaN fails because every comparison with NaN is false.
	/// </summary>
	public static bool IsValidPrice(double price)
	{
		return price >= 0;
	}
	
	public static bool IsValidPrice(float price)
	{
		return price >= 0;
	}
	
	public static bool IsValidPrice(int price)
	{
		return price >= 0;
	}
}
