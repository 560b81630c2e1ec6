// The first scene, "splash": the intro, the managers placed in it that nothing else creates and
// the FacebookManager prefab (with its UI) that the splash checks for a login.
// The logo tween ends in the title tween, and the title's end loads the garage.
using UnityEngine;
using static Play.Build;

namespace Play
{
	public static class SplashScene
	{
		public static void Register()
		{
			Host.RegisterScene("splash", Make);
		}

		static void Make()
		{
			GameObject managers = Obj("Managers");
			Child<AdManager>(managers, "AdManager");
			Child<ExitGameManager>(managers, "ExitGameManager");
			Child<MicroTransactionManager>(managers, "MicroTransactionManager");
			Child<OpenIABEventManager>(managers, "OpenIABEventManager");
			Child<GA_Key_Changer>(managers, "GA_Key_Changer");
			Object.Instantiate(Host.Prefab("FacebookManager"));

			GameObject go = Obj("SplashScreen");
			SplashScreen splash = Add<SplashScreen>(go, s =>
			{
				s.nextSceneName = "garage";
				s.frozenWindPlayer = Sound(go, "frozenWindPlayer");
				s.blinkPlayer = Sound(go, "blinkPlayer");
				s.titlePlayer = Sound(go, "titlePlayer");
				s.firstBlinkDelay = 0.2f;
				s.secondBlinkDelay = 0.5f;
				s.thirdBlinkDelay = 0.8f;
			});
			GameObject logo = Obj("KuuttiLogo", go);
			// The blink's frames are placeholders; the splash starts the animation for each blink.
			Add<UISprite>(logo, s => s.atlas = Add<UIAtlas>(logo, a => a.spriteNames.AddRange(new[] { "blink0", "blink1", "blink2", "blink3" })));
			splash.blinkAnimation = Add<UISpriteAnimation>(logo, a => { a.loop = false; a.enabled = false; });
			// The logo fades in 0.9 s and the title in 1 s; the controller, polling every 0.1 s, then
			// loads the garage at 2 s.
			Add<TweenAlpha>(logo, t => { t.duration = 0.9f; t.onFinished.Add(new EventDelegate(splash, "OnKuuttiLogoTweenFinished")); });
			GameObject title = Obj("GameTitle", go);
			Add<TweenScale>(title, t => t.enabled = false);
			splash.gameTitlePlayer = Add<UIPlayTween>(go, p =>
			{
				p.tweenTarget = title;
				p.onFinished.Add(new EventDelegate(splash, "OnGameTitleTweenFinished"));
			});
			Add<SplashScreenController>(go, c =>
			{
				c.splashScreen = splash;
				c.progressSlider = Child<UISlider>(go, "ProgressBar");
				c.labelAnimation = Child<UILabelChange>(go, "Status");
			});
		}

		static AudioClipPlayer Sound(GameObject parent, string name)
		{
			return Child<AudioClipPlayer>(parent, name, p => p.audioClips.Add(Clip(name)));
		}
	}
}
