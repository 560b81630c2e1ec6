// The singletons' prefabs the game loads by their [Prefab] names, built as assets from the game's
// own components.
using UnityEngine;

namespace Play
{
	public static class Prefabs
	{
		public static void Register()
		{
			Host.RegisterPrefab("GameStateManager", GameStateManager);
			Host.RegisterPrefab("LocalSaveService", () => Build.Obj("LocalSaveService").AddComponent<LocalSaveService>().gameObject);
		}

		// VEHICLEPREFABS follow VehicleData's order; bikePaintMaterials follow PaintColor's.
		static GameObject GameStateManager()
		{
			GameObject go = Build.Obj("GameStateManager");
			Build.Add<GameStateManager>(go, gsm =>
			{
				gsm.VEHICLEPREFABS = new Transform[VehicleData.amountOfVehicles];
				for (int i = 0; i < gsm.VEHICLEPREFABS.Length; i++)
					gsm.VEHICLEPREFABS[i] = Host.Prefab(VehicleData.vehicles[i].id).transform;
				string[] colors = System.Enum.GetNames(typeof(PaintColor));
				gsm.bikePaintMaterials = new Material[colors.Length];
				for (int i = 0; i < colors.Length; i++)
					gsm.bikePaintMaterials[i] = new Material((Shader)null) { name = colors[i] };
			});
			return go;
		}
	}
}
