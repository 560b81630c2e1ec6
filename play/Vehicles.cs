// The vehicle prefabs, one per VehicleData vehicle, registered under the vehicle's id.
using UnityEngine;

namespace Play
{
	public static class Vehicles
	{
		public static void Register()
		{
			foreach (Vehicle v in VehicleData.vehicles)
			{
				string id = v.id;
				Host.RegisterPrefab(id, () => Build.Obj(id));
			}
		}
	}
}
