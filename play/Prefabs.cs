// The singletons' prefabs the game loads by their [Prefab] names, built as assets from the game's
// own components.
using System.Reflection;
using UnityEngine;
using static Play.Build;

namespace Play
{
	public static class Prefabs
	{
		public static void Register()
		{
			Host.RegisterPrefab("GameStateManager", GameStateManager);
			Single<LocalSaveService>("LocalSaveService");
			Single<TimeManager>("TimeManager");
			Single<PoolManager>("PoolManager");
			Single<MicroTransactionManager>("MicroTransactionManager");
			Host.RegisterPrefab("AudioManager", AudioManager);
			Host.RegisterPrefab("UIWindowManager", UIWindowManager);
		}

		static void Single<T>(string name) where T : Component
		{
			Host.RegisterPrefab(name, () => Obj(name).AddComponent<T>().gameObject);
		}

		// VEHICLEPREFABS follow VehicleData's order; bikePaintMaterials follow PaintColor's, named
		// as BikeControl.SetMaterial finds the paint slots.
		static GameObject GameStateManager()
		{
			GameObject go = Obj("GameStateManager");
			Add<GameStateManager>(go, gsm =>
			{
				gsm.VEHICLEPREFABS = new Transform[VehicleData.amountOfVehicles];
				for (int i = 0; i < gsm.VEHICLEPREFABS.Length; i++)
					gsm.VEHICLEPREFABS[i] = Host.Prefab(VehicleData.vehicles[i].id).transform;
				string[] colors = System.Enum.GetNames(typeof(PaintColor));
				gsm.bikePaintMaterials = new Material[colors.Length];
				for (int i = 0; i < colors.Length; i++)
					gsm.bikePaintMaterials[i] = new Material((Shader)null) { name = "bikebodypaint_" + colors[i] };
			});
			return go;
		}

		// A blank placeholder for every clip, named after its field (and material index).
		static GameObject AudioManager()
		{
			GameObject go = Obj("AudioManager");
			Add<AudioManager>(go, a =>
			{
				foreach (FieldInfo f in typeof(AudioManager).GetFields())
					if (f.FieldType == typeof(AudioClip)) f.SetValue(a, Clip(f.Name));
				for (int i = 0; i < DestructibleMaterialInfo.materialCount; i++)
				{
					a.destructibleHitClips[i] = Clip("destructibleHitClips" + i);
					a.destructibleDieClips[i] = Clip("destructibleDieClips" + i);
				}
			});
			return go;
		}

		static GameObject UIWindowManager()
		{
			GameObject go = Obj("UIWindowManager");
			Add<UIWindowManager>(go, m =>
			{
				m.uiWindowCamera = Child<Camera>(go, "UIWindowCamera");
				m.notificationWindowPrefab = UIPrefabs.NotificationWindow();
				m.confirmationWindowPrefab = UIPrefabs.ConfirmationWindow();
			});
			return go;
		}
	}
}
