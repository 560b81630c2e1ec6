// The LoadingScreen prefab: its UI root (hidden until a scene load), progress bar and tip label.
using UnityEngine;

namespace Play
{
	public static class LoadingScreenPrefab
	{
		public static void Register()
		{
			Host.RegisterPrefab("LoadingScreen", Build);
		}

		static GameObject Build()
		{
			GameObject go = Play.Build.Obj("LoadingScreen");
			GameObject root = Play.Build.Obj("UI Root", go);
			root.SetActive(false);
			UISlider bar = Play.Build.Child<UISlider>(root, "ProgressBar");
			UILabel tip = Play.Build.Child<UILabel>(root, "TipLabel");
			Play.Build.Add<LoadingScreen>(go, l => { l.uiRootGo = root; l.progressBarGo = bar.gameObject; l.progressBar = bar; l.tipLabel = tip; });
			return go;
		}
	}
}
