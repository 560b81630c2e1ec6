// The level scenes, one registered under every level id of LevelData: the spawnpoint, the level
// parent and LevelInit, which adds the spline, the current vehicle ("Bike root") and the
// "Managers&General" prefab. That prefab holds the level's managers, the gameplay camera, the
// collectables, PhysicsObjects (filled by LevelObjects) and the GameplayUI; then the background
// prefab (LevelComponents, which also fills the level parent).
using System.Linq;
using UnityEngine;
using static Play.Build;

namespace Play
{
	public static class LevelScene
	{
		public static void Register()
		{
			foreach (string id in LevelData.mapPacks.SelectMany(p => p.levels).Select(l => l.id).Distinct())
				Host.RegisterScene(id, Make);
			Host.RegisterPrefab("RageSpline", () => { GameObject go = Obj("RageSpline"); Add<BoxCollider>(Obj("Ground", go)); return go; });
			Host.RegisterPrefab("Managers&General", Managers);
		}

		static void Make()
		{
			_ = Singleton<OptionsMenu>.Instance; // there before the pause panel (Managers&General) wires to it
			Child<Spawnpoint>(null, "spawnpoint", s => s.facingRightAtStart = true);
			GameObject level = Obj("Level");
			Child<LevelInit>(null, "LevelInit", l =>
			{
				l.levelParent = level;
				l.rageSplinePrefab = Host.Prefab("RageSpline");
				l.managersAndGeneral = Host.Prefab("Managers&General").transform;
				l.background = Host.Prefab("Background");
			});
			LevelComponents.Make(level);
		}

		static GameObject Managers()
		{
			GameObject go = Obj("Managers&General");
			LevelManager lm = Child<LevelManager>(go, "Level Over Manager", l => l.starSystem = Add<ParticleSystem>(Obj("HeadHitStars")));
			lm.tag = "LevelManager";
			Child<GoalManager>(go, "GoalManager").tag = "GoalManager";
			Child<InputManager>(go, "InputManager");
			GameObject apples = Obj("Collectables", go);
			Add<Collectables>(apples);
			foreach (string name in new[] { "Apple1", "Apple2", "Apple3", "GoldenApple", "ExitPoint" })
			{
				GameObject a = Obj(name, apples);
				Add<SphereCollider>(a, c => c.isTrigger = true);
				Add<CollectableApple>(a, c => c.kind = name == "GoldenApple" ? CollectableApple.Kind.GoldenApple : name == "ExitPoint" ? CollectableApple.Kind.ExitPoint : CollectableApple.Kind.Apple);
			}
			LevelObjectsContent.GravityApple(apples);
			Child<Timer>(go, "Timer", t => t.enableTimer = true).tag = "Timer";
			GameObject cam = Obj("Camera", go);
			Camera camera = Add<Camera>(cam, c => c.orthographic = true);
			camera.tag = "MainCamera";
			Add<CameraMovement>(cam, m => { m.cameras = new[] { camera }; m.cameraTargetPoint = Child<MeshRenderer>(cam, "TargetPoint").transform; m.idleCameraSize = 20f; m.zoomOutLimit = 10f; m.moveToTargetTime = 1f; });
			LevelObjects(Child<LevelObjects>(go, "PhysicsObjects").gameObject);
			lm.ngui = GameplayUIPrefab.Make(go, lm);
			return go;
		}

		// The level objects (switches, TNT, destructibles, spikes, water...) go under PhysicsObjects,
		// which resets them on a restart (LevelObjectsContent).
		static void LevelObjects(GameObject physicsObjects)
		{
			LevelObjectsContent.Make(physicsObjects);
		}
	}
}
