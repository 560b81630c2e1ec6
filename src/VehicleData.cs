/*
 * Holds a fixed catalogue of four vehicles. Each entry has an id, a display name, description
 * text, a type, a default paint colour, two prices from CurrencyData, and a min/max stage pair for
 * each of six upgrade parts. Each read of the vehicles property builds a new list of new Vehicle
 * instances from the stored entries' fields. amountOfVehicles reports the catalogue size without
 * building anything.
 */
using UnityEngine;
using System.Collections.Generic;

public static class VehicleData
{
	/// <summary>
	/// After the two prices, the arguments run minEngine, maxEngine, minBrake, maxBrake, minGear,
	/// maxGear, minChassis, maxChassis, minSpring, maxSpring, minDamper, maxDamper, the same
	/// positions the copy in vehicles passes back. For example, the first entry allows engine
	/// stages 6 to 16 and chassis stages 4 to 14.
	/// </summary>
	private static readonly List<Vehicle> m_vehicleData = new List<Vehicle>
	{
		new Vehicle("vehicle0001", "Puzuki S-Model", "All-around crossbike with fairly big wheels and good upgradeability! High from the ground so your head is safe unless you're in a cave.\n\nComes with quite big stock engine which should get you going immediately. Able to pull off a wheelie and stoppie without any tuning parts!\n\nS-model was made in 80's by Puzuki and is still one of the most appreciated mopeds of all times due to it's incredible durability and powerful 2-stroke engine.\n\nOne of the first enduro mopeds ever created is still widely used by teenagers to rule the roads. This is truely an ageless classic!", VEHICLETYPE.enduro, PaintColor.Green, CurrencyData.enduroNormalPrice, CurrencyData.enduroPremiumPrice,
		             /*ENGINE*/6, 16,
		             /*BRAKES*/6, 16,
		             /*GEAR*/5, 13,
		             /*CHASSIS*/4, 14,
		             /*SPRING*/4, 13,
		             /*DAMPER*/4, 13),
		new Vehicle("vehicle0002", "Monda Chimp", "The Monda Chimp might look small but it really packs a punch! It's super agile and accelerates fast. Pulling a wheelie is a easy task for this beast as it's equipped with powerful 4-stroke engine. \n\nDue to its small size it fits through those tight spots that leave no room for bigger mopeds. \n\nChimp originates from the \"Land of The Rising Apple\" and it shows in its superior quality and durability. Chimps main competition in market was its 2-stroke counterpart Puzuki CV which eventually couldnt match Chimps superiority. \n\nIt is also rumoured that some circus bears prefer Monda Chimp to unicycles.", VEHICLETYPE.chimp, PaintColor.Orange, CurrencyData.chimpNormalPrice, CurrencyData.chimpPremiumPrice,
		             /*ENGINE*/4, 14,
		             /*BRAKES*/5, 15,
		             /*GEAR*/4, 14,
		             /*CHASSIS*/2, 12,
		             /*SPRING*/6, 16,
		             /*DAMPER*/7, 17),
		new Vehicle("vehicle0003", "Runturi Grandpa", "Oldie is goldie or a rust bucket! This classic may be a bit aged but with little tuning it will be a beast! \n\nDespite of it's rough outlook and wobbly wheels this moped is a good choice for anyone looking for a good investment! \n\nWhat comes to driveability it's very easy to manouver and the stock suspension gives you a smooth ride. Rear rack comes handy if you need to move something or... someone around. \n\nGranpa is manufactured in Winland where the moped has aquired a cult reputation. In Winland Granpa is also widely used to escape polar bears.", VEHICLETYPE.grandpa, PaintColor.Yellow, CurrencyData.grandpaNormalPrice, CurrencyData.grandpaPremiumPrice,
		             /*ENGINE*/5, 11,
		             /*BRAKES*/5, 10,
		             /*GEAR*/6, 13,
		             /*CHASSIS*/2, 8,
		             /*SPRING*/3, 14,
		             /*DAMPER*/7, 16),
		new Vehicle("vehicle0004", "Wasp Rilia", "The Wasp Rilia scooter accelerates like lightning, but unfortunately it's max speed is limited due to safety regulations.\n\nTechnical drivers love this classic scooter especially in tight quarters like caves. Be wary though because the Wasps' heavy frame makes it a bit difficult to pull of a wheelie.\n\nThis scooter is hand made in Litaly where it's very popular as a summer moped. Speeding down the boulevard with the Wasp Rilia in a sunny summer day is something everyone should try!", VEHICLETYPE.scooter, PaintColor.Pink, CurrencyData.scooterNormalPrice, CurrencyData.scooterPremiumPrice,
		             /*ENGINE*/9, 17,
		             /*BRAKES*/6, 15,
		             /*GEAR*/1, 8,
		             /*CHASSIS*/0, 9,
		             /*SPRING*/7, 17,
		             /*DAMPER*/7, 17)
	};

	/// <summary>
	/// Each stored Vehicle is rebuilt through the same constructor, passing its fields back in the
	/// same order. A field on Vehicle that is not passed here does not reach the returned copies.
	/// </summary>
	public static List<Vehicle> vehicles
	{
		get {
			if(m_vehicleData != null) {
				var returnList = new List<Vehicle>();
				foreach(Vehicle v in m_vehicleData) {
					// The copy is a separate Vehicle instance, so assigning to its fields leaves
					// the catalogue entry unchanged.
					var _v = new Vehicle(v.id, v.name, v.description,
					                     v.type, v.defaultColor, v.applePrice, v.goldenApplePrice, v.minEngine,
					                     v.maxEngine, v.minBrake, v.maxBrake, v.minGear, v.maxGear,
					                     v.minChassis, v.maxChassis, v.minSpring, v.maxSpring,
					                     v.minDamper, v.maxDamper);
					returnList.Add(_v);
				}
				return returnList;
			}
				return null;
		}
	}

	/// <summary>
	/// Counts the stored entries directly, with no copying, so it equals the Count of the list
	/// returned by vehicles (four here).
	/// </summary>
	public static int amountOfVehicles
	{
		get {
			if(m_vehicleData != null)
				return m_vehicleData.Count;
			else
				return 0;
        }
	}
}
