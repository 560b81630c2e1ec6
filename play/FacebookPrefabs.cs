// The FacebookManager prefab: the manager with its UI (fbUI), whose login button logs in (or out)
// and whose overlay says that logging in or out is going on.
using UnityEngine;
using static Play.Build;
using static Play.UIPrefabs;

namespace Play
{
	public static class FacebookPrefabs
	{
		public static void Register()
		{
			Host.RegisterPrefab("FacebookManager", FacebookManager);
		}

		// The overlay's fades wait, disabled, until the manager plays them (a second each).
		static GameObject FacebookManager()
		{
			GameObject go = Obj("FacebookManager");
			FacebookManager fb = Add<FacebookManager>(go);
			GameObject uiGo = Obj("FacebookManagerUI", go);
			Add<UICamera>(Child<Camera>(uiGo, "UICamera").gameObject);
			Button(uiGo, "LoginButton", fb, "LoginButtonClicked");
			GameObject root = Obj("UI Root", uiGo);
			UIPanel panel = Child<UIPanel>(root, "LoggingPanel");
			fb.fbUI = Add<FacebookManagerUI>(uiGo, ui =>
			{
				ui.uiRoot = root;
				ui.loggingPanel = panel;
				ui.fbLogLabel = Child<UILabel>(panel.gameObject, "Label");
				ui.showLoggingPanelTween = Add<TweenAlpha>(panel.gameObject, t => t.enabled = false);
				ui.hideLoggingPanelTween = Add<TweenAlpha>(panel.gameObject, t =>
				{
					t.enabled = false;
					t.to = 0f;
					t.onFinished.Add(new EventDelegate(ui, "OnHideLoggingUITweenFinished"));
				});
			});
			return go;
		}
	}
}
