// The "WorldMap" prefab (Singleton<WorldMap>): the map camera, the scrolled map with one
// SelectLevelButton per level of LevelData under its pack, the centring, the pinch and tap gestures,
// and the exit and garage buttons.
using UnityEngine;
using static Play.Build;
using static Play.UIPrefabs;

namespace Play
{
	public static class WorldMapPrefab
	{
		public static void Register()
		{
			Host.RegisterPrefab("WorldMap", Make);
		}

		static GameObject Make()
		{
			GameObject go = Obj("WorldMap");
			WorldMap map = Add<WorldMap>(go);
			map.mapCam = Child<Camera>(go, "MapCamera", c => { c.orthographic = true; c.orthographicSize = 2f; });
			Add<UICamera>(map.mapCam.gameObject);
			GameObject view = Obj("Map", go);
			Add<UIPanel>(view);
			map.mapScrollView = Add<UIScrollView>(view);
			map.backgroundColliderGo = Obj("Background", view);
			Add<BoxCollider>(map.backgroundColliderGo);
			GameObject levels = Obj("Levels", view);
			map.centerOnChild = Add<UICenterOnChild>(levels);
			GameObject button = LevelButton();
			foreach (MapPack pack in LevelData.mapPacks)
			{
				GameObject packGo = Obj(pack.id, levels);
				foreach (Level level in pack.levels)
					Add<SelectLevelButton>(Button(packGo, level.id, map, "OnSelectLevelButtonClicked").gameObject,
						s => { s.selectLevelButtonPrefab = button; s.mapPackId = pack.id; s.levelId = level.id; });
			}
			map.scaleGesture = Add<TouchScript.Gestures.Simple.SimpleScaleGesture>(go);
			map.tapGesture = Add<TouchScript.Gestures.TapGesture>(go);
			Button(go, "ExitButton", map, "OnExitButtonClicked");
			Button(go, "GarageButton", map, "OnGarageButtonClicked");
			Clipping(go, map);
			return go;
		}

		// The map is its own UI root: the scroll view's clip region follows the map camera's size,
		// and the overlay panel's is the screen's aspect at the root's height.
		static void Clipping(GameObject go, WorldMap map)
		{
			UIRoot root = Add<UIRoot>(go, r => r.manualHeight = 640);
			Add<StretchPanelOnSizeChange>(map.mapScrollView.gameObject, s => { s.camera = map.mapCam; s.scrollView = map.mapScrollView; s.uiRoot = root; });
			GameObject overlay = Obj("Overlay", go);
			Add<UIPanel>(overlay, p => p.clipping = UIDrawCall.Clipping.SoftClip);
			Add<UIStretchClipping>(overlay, u => u.UIRoot = root);
		}

		// What SelectLevelButton instantiates under itself and finds by name; the golden apple shows
		// once collected.
		static GameObject LevelButton()
		{
			GameObject go = Obj("LevelButton");
			Child<UISprite>(go, "background");
			Child<UILabel>(go, "levelNameLabel");
			Child<UILabel>(go, "bestTimeLabel");
			Child<UISprite>(go, "goldenApple", s => s.enabled = false);
			GameObject stars = Obj("stars", go);
			for (int i = 1; i <= 3; i++) Child<UISprite>(stars, "star" + i);
			return go;
		}
	}
}
