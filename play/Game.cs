// What the player's build settings and Resources folder would hold: the game's scenes and prefabs.
using UnityEngine;

namespace Play
{
	public static class Game
	{
		public const string FirstScene = "splash";

		public static void Register()
		{
			Prefabs.Register();
			LoadingScreenPrefab.Register();
			OptionsMenuPrefab.Register();
			FacebookPrefabs.Register();
			Vehicles.Register();
			SplashScene.Register();
			GarageScene.Register();
			WorldMapPrefab.Register();
			LevelScene.Register();
			LevelObjectsContent.Register();
			LevelComponents.Register();
		}
	}
}
