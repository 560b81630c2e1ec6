/*
 * Describes a purchasable vehicle as a Parse object with stored ownership, type and paint color.
 * For each of six upgrade parts it stores a fitted stage and an owned stage. Plain fields hold the
 * name, description, prices, default color and each part's min and max stage. Getters and setters
 * keyed by UPGRADEPART route one part's value to the matching member so callers can handle parts
 * generically, and IsUpgradePartMaxed builds on them. copyValuesFrom moves only the stored values
 * over from another instance.
 */
using UnityEngine;
using MelledorUtilities;
using Parse;

[ParseClassName("Vehicle")]
public class Vehicle : ParseObject {
	
	[ParseFieldName("id")]
	public string id{
		get{return GetProperty<string> ("id");}
		set{SetProperty<string> (value,"id");}
	}
	/// <summary>
	/// Stored as an int; owned reads any nonzero value as true and writes 1 or 0.
	/// </summary>
	[ParseFieldName("owned")]
	public int m_owned{
		get{return GetProperty<int> ("m_owned");}
		set{SetProperty<int> (value,"m_owned");}
	}
	public bool owned{
		get{return m_owned == 0 ? false:true;}
		set{m_owned = value ? 1:0;}
	}
	
	/// <summary>
	/// type converts between VEHICLETYPE and this stored int by casting.
	/// </summary>
	[ParseFieldName("type")]
	public int m_type{
		get{return GetProperty<int> ("m_type");}
		set{SetProperty<int> (value,"m_type");}
	}
	
	public VEHICLETYPE type{
		get{return (VEHICLETYPE)m_type;}
		set{m_type = (int)value;}
	}

	/// <summary>
	/// The min and max stages are plain fields, set only by the constructor or by SetMinStage and
	/// SetMaxStage.
	/// </summary>
	public int minEngine,maxEngine;
	
	/// <summary>
	/// Each part's fit and owned stages are stored properties; the constructor starts both at that
	/// part's minimum.
	/// </summary>
	[ParseFieldName("fitEngine")]
	public int fitEngine{
		get{return GetProperty<int> ("fitEngine");}
		set{SetProperty<int> (value,"fitEngine");}
	}
	
	[ParseFieldName("ownedEngine")]
	public int ownedEngine{
		get{return GetProperty<int> ("ownedEngine");}
		set{SetProperty<int> (value,"ownedEngine");}
	}
	
	public int minBrake,maxBrake;
	
	[ParseFieldName("fitBrake")]
	public int fitBrake{
		get{return GetProperty<int> ("fitBrake");}
		set{SetProperty<int> (value,"fitBrake");}
	}
	
	[ParseFieldName("ownedBrake")]
	public int ownedBrake{
		get{return GetProperty<int> ("ownedBrake");}
		set{SetProperty<int> (value,"ownedBrake");}
	}
	
	public int minGear,maxGear;
	
	[ParseFieldName("fitGear")]
	public int fitGear{
		get{return GetProperty<int> ("fitGear");}
		set{SetProperty<int> (value,"fitGear");}
	}
	
	[ParseFieldName("ownedGear")]
	public int ownedGear{
		get{return GetProperty<int> ("ownedGear");}
		set{SetProperty<int> (value,"ownedGear");}
	}
	
	public int minSpring,maxSpring;
	
	[ParseFieldName("fitSpring")]
	public int fitSpring{
		get{return GetProperty<int> ("fitSpring");}
		set{SetProperty<int> (value,"fitSpring");}
	}
	
	[ParseFieldName("ownedSpring")]
	public int ownedSpring{
		get{return GetProperty<int> ("ownedSpring");}
		set{SetProperty<int> (value,"ownedSpring");}
	}
	
	public int minDamper,maxDamper;
	
	[ParseFieldName("fitDamper")]
	public int fitDamper{
		get{return GetProperty<int> ("fitDamper");}
		set{SetProperty<int> (value,"fitDamper");}
	}
	
	[ParseFieldName("ownedDamper")]
	public int ownedDamper{
		get{return GetProperty<int> ("ownedDamper");}
		set{SetProperty<int> (value,"ownedDamper");}
	}
	
	public int minChassis,maxChassis;
	
	[ParseFieldName("fitChassis")]
	public int fitChassis{
		get{return GetProperty<int> ("fitChassis");}
		set{SetProperty<int> (value,"fitChassis");}
	}
	
	[ParseFieldName("ownedChassis")]
	public int ownedChassis{
		get{return GetProperty<int> ("ownedChassis");}
		set{SetProperty<int> (value,"ownedChassis");}
	}
	
	/// <summary>
	/// color casts PaintColor to and from this stored int; defaultColor, name, description and the
	/// prices below are plain fields.
	/// </summary>
	[ParseFieldName("color")]
	public int m_color{
		get{return GetProperty<int> ("m_color");}
		set{SetProperty<int> (value,"m_color");}
	}
	public PaintColor color{
		get{return (PaintColor)m_color;}
		set{m_color = (int)value;}
	}
	public PaintColor defaultColor;
	public string name;
	public string description;
	public int applePrice;
	public int goldenApplePrice;
	
	public Vehicle(){}
	/// <summary>
	/// Mind the parameter order: the chassis bounds come before spring and damper, unlike the field
	/// order of the class. Fit and owned stages both start at each part's minimum, and color starts
	/// at defaultColor.
	/// </summary>
	public Vehicle(string id, string name, string description, VEHICLETYPE type,
	               PaintColor defaultColor,int applePrice, int goldenApplePrice,
	               int minEngine, int maxEngine,
	               int minBrake, int maxBrake,
	               int minGear, int maxGear,
	               int minChassis, int maxChassis,
	               int minSpring, int maxSpring,
	               int minDamper, int maxDamper){
		this.id = id;
		this.name = name;
		this.description = description;
		this.type = type;
		this.defaultColor = defaultColor;
		color = defaultColor;
		this.applePrice = applePrice;
		this.goldenApplePrice = goldenApplePrice;
		this.minEngine = minEngine;
		this.maxEngine = maxEngine;
		this.minBrake = minBrake;
		this.maxBrake = maxBrake;
		this.minGear = minGear;
		this.maxGear = maxGear;
		this.minChassis = minChassis;
		this.maxChassis = maxChassis;
		this.minSpring = minSpring;
		this.maxSpring = maxSpring;
		this.minDamper = minDamper;
		this.maxDamper=maxDamper;
		fitEngine = minEngine;
		ownedEngine = minEngine;
		fitBrake = minBrake;
		ownedBrake = minBrake;
		fitGear = minGear;
		ownedGear = minGear;
		fitChassis = minChassis;
		ownedChassis = minChassis;
		fitSpring = minSpring;
		ownedSpring = minSpring;
		fitDamper = minDamper;
		ownedDamper = minDamper;
	}
	
	/// <summary>
	/// Each getter maps the six parts to their members and returns -1 for any other value, so -1
	/// means the part was not handled.
	/// </summary>
	public int GetMinStage(UPGRADEPART p){
		switch (p) {
		case UPGRADEPART.BRAKES:
			return minBrake;
		case UPGRADEPART.CHASSIS:
			return minChassis;
		case UPGRADEPART.DAMPER:
			return minDamper;
		case UPGRADEPART.ENGINE:
			return minEngine;
		case UPGRADEPART.GEARS:
			return minGear;
		case UPGRADEPART.SPRING:
			return minSpring;
		default:
			return -1;
		}
	}
	public int GetMaxStage(UPGRADEPART p){
		switch (p) {
		case UPGRADEPART.BRAKES:
			return maxBrake;
		case UPGRADEPART.CHASSIS:
			return maxChassis;
		case UPGRADEPART.DAMPER:
			return maxDamper;
		case UPGRADEPART.ENGINE:
			return maxEngine;
		case UPGRADEPART.GEARS:
			return maxGear;
		case UPGRADEPART.SPRING:
			return maxSpring;
		default:
			return -1;
		}
	}
	public int GetFitStage(UPGRADEPART p){
		switch (p) {
		case UPGRADEPART.BRAKES:
			return fitBrake;
		case UPGRADEPART.CHASSIS:
			return fitChassis;
		case UPGRADEPART.DAMPER:
			return fitDamper;
		case UPGRADEPART.ENGINE:
			return fitEngine;
		case UPGRADEPART.GEARS:
			return fitGear;
		case UPGRADEPART.SPRING:
			return fitSpring;
		default:
			return -1;
		}
	}
	
	public int GetOwnedStage(UPGRADEPART p){
		switch (p) {
		case UPGRADEPART.BRAKES:
			return ownedBrake;
		case UPGRADEPART.CHASSIS:
			return ownedChassis;
		case UPGRADEPART.DAMPER:
			return ownedDamper;
		case UPGRADEPART.ENGINE:
			return ownedEngine;
		case UPGRADEPART.GEARS:
			return ownedGear;
		case UPGRADEPART.SPRING:
			return ownedSpring;
		default:
			return -1;
		}
	}

	
	/// <summary>
	/// Each setter writes the member for the given part and silently ignores any part not listed.
	/// No bounds are checked, so a stage outside min..max is accepted.
	/// </summary>
	public void SetMinStage(UPGRADEPART p, int stage){
		switch (p) {
		case UPGRADEPART.BRAKES:
			minBrake =  stage;
			break;
		case UPGRADEPART.CHASSIS:
			minChassis = stage;
			break;
		case UPGRADEPART.DAMPER:
			minDamper = stage;
			break;
		case UPGRADEPART.ENGINE:
			minEngine = stage;
			break;
		case UPGRADEPART.GEARS:
			minGear = stage;
			break;
		case UPGRADEPART.SPRING:
			minSpring =  stage;
			break;
		}
	}
	public void SetMaxStage(UPGRADEPART p, int stage){
		switch (p) {
		case UPGRADEPART.BRAKES:
			maxBrake = stage;
			break;
		case UPGRADEPART.CHASSIS:
			maxChassis = stage;
			break;
		case UPGRADEPART.DAMPER:
			maxDamper = stage;
			break;
		case UPGRADEPART.ENGINE:
			maxEngine = stage;
			break;
		case UPGRADEPART.GEARS:
			maxGear =  stage;
			break;
		case UPGRADEPART.SPRING:
			maxSpring = stage;
			break;
		}
	}
	public void SetFitStage(UPGRADEPART p, int stage){
		switch (p) {
		case UPGRADEPART.BRAKES:
			fitBrake = stage;
			break;
		case UPGRADEPART.CHASSIS:
			fitChassis = stage;
			break;
		case UPGRADEPART.DAMPER:
			fitDamper = stage;
			break;
		case UPGRADEPART.ENGINE:
			fitEngine = stage;
			break;
		case UPGRADEPART.GEARS:
			fitGear = stage;
			break;
		case UPGRADEPART.SPRING:
			fitSpring = stage;
			break;
		}
	}
	
	public void SetOwnedStage(UPGRADEPART p, int stage){
		switch (p) {
		case UPGRADEPART.BRAKES:
			ownedBrake = stage;
			break;
		case UPGRADEPART.CHASSIS:
			ownedChassis = stage;
			break;
		case UPGRADEPART.DAMPER:
			ownedDamper = stage;
			break;
		case UPGRADEPART.ENGINE:
			ownedEngine = stage;
			break;
		case UPGRADEPART.GEARS:
			ownedGear = stage;
			break;
		case UPGRADEPART.SPRING:
			ownedSpring = stage;
			break;
		}
	}

	/// <summary>
	/// Uses equality, not &gt;=, so an owned stage above the max reads as not maxed. For a part
	/// missing from the switches, both getters return -1, so the result is true.
	/// </summary>
	public bool IsUpgradePartMaxed(UPGRADEPART p){
		return GetOwnedStage(p) ==GetMaxStage(p) ;
	}

	/// <summary>
	/// A null other leaves this vehicle unchanged. Only the stored values are copied: ownership,
	/// type, fit and owned stages, and color. Min and max bounds, prices and texts stay as they
	/// are.
	/// </summary>
	public void copyValuesFrom(Vehicle other){
		if(other == null){
			return;
		}
		owned = other.owned;
		type =other.type;
		fitEngine = other.fitEngine;
		ownedEngine = other.ownedEngine;
		fitBrake = other.fitBrake;
		ownedBrake = other.ownedBrake;
		fitGear = other.fitGear;
		ownedGear = other.ownedGear;
		fitSpring = other.fitSpring;
		ownedSpring = other.ownedSpring;
		fitDamper = other.fitDamper;
		ownedDamper = other.ownedDamper;
		fitChassis = other.fitChassis;
		ownedChassis = other.ownedChassis;
		color = other.color;
	}
}
