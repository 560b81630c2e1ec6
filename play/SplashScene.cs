// The first scene, "splash": the intro and the managers placed in it that nothing else creates.
using UnityEngine;

namespace Play
{
	public static class SplashScene
	{
		public static void Register()
		{
			Host.RegisterScene("splash", Build);
		}

		static void Build()
		{
			GameObject managers = Play.Build.Obj("Managers");
			Play.Build.Child<AdManager>(managers, "AdManager");
		}
	}
}
