/*
 * Sends the console to a per-test buffer so game log lines can be counted, then drives Sessions
 * through the options menu, exit dialog, loading screen, audio, Facebook login, ads and analytics.
 * Each fact checks what is shown, what lands in the text save, what is logged and the state of
 * singletons such as AudioManager, LoadingScreen and FacebookManager. The last two facts set
 * GameStateManager and AdManager state directly and check volume clamping and the ad gap. xUnit
 * builds a new instance for each fact, so the constructor and Dispose wrap each one.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
	// The options, exit dialog, loading screen, audio, Facebook, ads and analytics jobs, run with
	// the start's commands (README, "Jobs: options, exit dialog, loading screen, audio, Facebook,
	// ads"), and the rules they rest on. What the game and the stand-ins log (Debug.Log) is read
	// from the console.
	public class ServicesTests : IDisposable
	{
		/// <summary>
		/// Each ad request that gets through logs this line, so counting it counts the ads asked
		/// for.
		/// </summary>
		const string NoAd = "Unity Ads: no ad shown";
		/// <summary>
		/// Kept so Dispose can give the real console back after the test.
		/// </summary>
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public ServicesTests() { Console.SetOut(m_log); }
		public void Dispose() { Console.SetOut(m_console); }

		string Log { get { return m_log.ToString(); } }
		/// <summary>
		/// Escaping makes the text match literally; matches do not overlap.
		/// </summary>
		int Count(string text) { return Regex.Matches(Log, Regex.Escape(text)).Count; }
		/// <summary>
		/// Returned in component order; index 0 is the source whose volume follows master times
		/// music below, and index 1 collects played effect clips.
		/// </summary>
		static AudioSource[] Sources { get { return Singleton<AudioManager>.Instance.GetComponents<AudioSource>(); } }

		[Fact]
		public void OptionsSetVolumesControlsAndTogglesAndSaveOnHide()
		{
			Session s = new Session();
			// The options menu can only be opened after the 101 frames that bring up the garage.
			Assert.Contains("AudioMenu/Music/Label: 50%", s.Run("frames 101", "click OptionsButton", "show"));
			Assert.Contains("AudioMenu/Master/Label: 87%", s.Run("click Master", "key LeftArrow", "show"));
			// The source volume is master times music: 0.875 times 0.5.
			Assert.Equal(0.875f * 0.5f, Sources[0].volume);
			s.Run("click ControlsTab", "click FourButtons", "click BigButtons", "click GameplayTab", "click Minimap");
			Assert.Equal(Color.green, Find<UISprite>("FourButtons").color);
			Assert.Equal(Color.gray, Find<UISprite>("FiveButtons").color);
			Assert.Contains("GA design event: Options:ControlsSchemeSet:FourButtons", Log);
			// Changes stay in memory until the menu is hidden.
			Assert.DoesNotContain("masterVolume\t0.875", s.Save);
			s.Run("click CloseButton");
			Assert.False(Host.Find("OptionsMenu(Clone)").activeSelf);
			// Closing writes each changed option; the scheme is saved as an int and the master
			// volume as a float.
			foreach (string saved in new[] { "f\tmasterVolume\t0.875", "i\tcontrolScheme\t1", "i\tbig_buttons\t0", "i\tminimap_visible\t1" })
				Assert.Contains(saved + "\n", s.Save);
			Session.State.apples = 7;
			// Hiding the options writes only the options, so the apples set above do not reach the
			// save.
			s.Run("click OptionsButton", "click CloseButton");
			Assert.DoesNotContain("i\tapples\t7\n", s.Save);
			// A level shows the scheme, the minimap as set; its pause panel opens the options too.
			s.Run("scene mp00lvl01", "frames 1");
			// The level builds the small four-button layout, not the large one or the five-button
			// set.
			Assert.True(Host.Find("FourButtonsLeftSmall").activeSelf && Host.Find("MiniMap").activeSelf);
			Assert.False(Host.Find("FiveButtonsLeftSmall").activeSelf || Host.Find("FourButtonsLeft").activeSelf);
			s.Run("click PauseButton", "click Pause/Options", "click GameplayTab", "click Minimap", "click CloseButton", "click Pause/Continue");
			Assert.False(Host.Find("MiniMap").activeSelf);
			Assert.Contains("i\tminimap_visible\t0\n", s.Save);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void EscapeAsksToExitNoKeepsPlayingYesQuitsAndSaves()
		{
			Session s = new Session();
			Assert.Contains("ConfirmationWindow(Clone)/Title: Exit game?", s.Run("frames 101", "key Escape", "show"));
			s.Run("click NoButton");
			Assert.False(Host.Find("ConfirmationWindow(Clone)").activeSelf);
			// In a level Escape pauses it and No continues it; a level paused before stays paused.
			s.Run("scene mp00lvl01", "frames 1", "tap TapToStart", "key Escape");
			Assert.Equal(0f, Time.timeScale);
			s.Run("click NoButton");
			Assert.Equal(1.2f, Time.timeScale);
			// Escape while already paused leaves time stopped after No.
			s.Run("click PauseButton", "key Escape", "click NoButton");
			Assert.Equal(0f, Time.timeScale);
			Session.State.apples = 42;
			s.Run("key Escape", "click YesButton");
			// Yes does not quit at once.
			Assert.False(Host.HasQuit);
			// The Facebook manager holds the quit back for its cloud save, then quits.
			s.Run("frames 10");
			Assert.True(Host.HasQuit);
			Assert.Contains("i\tapples\t42\n", s.Save);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void AMapToLevelLoadShowsTheLoadingScreenWithATipUntilTheLevelIsLoaded()
		{
			Session s = new Session();
			s.Run("scene mp00lvl01", "frames 1", "click PauseButton", "click Pause/Map");
			LevelManager before = Find<LevelManager>("Level Over Manager");
			LoadingScreen screen = Singleton<LoadingScreen>.Instance;
			string tip = null;
			// Records the tip only if the loading screen is up when the scene load event fires, so
			// a null tip means it was not shown in time.
			EventHandler<SceneLoadEventArgs> seen = (o, e) => tip = screen.uiRootGo.activeSelf ? screen.tipLabel.text : null;
			SceneLoader.onSceneLoad += seen;
			Session.State.apples = 9;
			// The handler is removed in finally because the event is static and would otherwise
			// outlive this test.
			try { s.Run("click mp00lvl01"); }
			finally { SceneLoader.onSceneLoad -= seen; }
			Assert.False(string.IsNullOrEmpty(tip));
			Assert.Contains("i\tapples\t9\n", s.Save);
			Assert.False(screen.uiRootGo.activeSelf);
			// A destroyed Unity object compares false, which shows the old level's manager was
			// removed by the load.
			Assert.False(before);
			Assert.NotNull(Find<LevelManager>("Level Over Manager"));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void EveryPlayCallPlaysItsClipAtItsKindsVolume()
		{
			Session s = new Session();
			s.Run("frames 101");
			// The splash plays these three effect clips in this order during the first 101 frames.
			Assert.Equal(new[] { "frozenWindPlayer", "blinkPlayer", "titlePlayer" }, Sources[1].playedClips.Select(c => c.name).Distinct());
			Assert.True(Sources[0].isPlaying);
			// With these levels, master 0.5 times effect 0.6 gives 0.3 and master 0.5 times music
			// 0.4 gives 0.2, the two volumes checked below.
			Session.State.masterVolume = 0.5f; Session.State.musicVolume = 0.4f; Session.State.effectVolume = 0.6f;
			s.Run("frames 1");
			Sources[0].Stop();
			// Picks every public AudioManager method whose name starts with play or level and
			// calls each one alone, with the played lists cleared first.
			foreach (MethodInfo m in typeof(AudioManager).GetMethods().Where(m => m.Name.StartsWith("play") || m.Name.StartsWith("level")))
			{
				foreach (AudioSource source in Sources) source.playedClips.Clear();
				// Methods that take an argument get 1.
				m.Invoke(Singleton<AudioManager>.Instance, m.GetParameters().Length == 0 ? null : new object[] { 1 });
				// Exactly one source may have played a clip, and its single clip's name must
				// contain the method name minus play.
				AudioSource played = Sources.Single(x => x.playedClips.Count > 0);
				Assert.Contains(m.Name.Replace("play", "").ToLower(), played.playedClips.Single().name.ToLower());
				Assert.Equal(m.Name == "playGarageMusic" ? 0.2f : 0.3f, played.volume, 4);
			}
			// An AudioClipPlayer built at runtime plays its clip when a collider enters its
			// trigger, which the Ball below does.
			AudioClipPlayer bell = Play.Build.Add<AudioClipPlayer>(new GameObject("Bell"), p => { p.audioClips.Add(Play.Build.Clip("bell")); p.playTrigger = AudioClipPlayTrigger.OnTriggerEnter; });
			bell.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			new GameObject("Ball").AddComponent<SphereCollider>();
			s.Run("trigger Bell Ball");
			Assert.Equal("bell", Sources[1].playedClips.Last().name);
			// A finished level's stars play their AudioClipPlayers' clip as effects.
			s.Run("scene mp00lvl01", "frames 1", "tap TapToStart", "trigger RightWheel ExitPoint", "frames 140");
			Assert.True(Sources[1].playedClips.Count(c => c.name == "starClip") > 0);
			Assert.Equal(0.3f, Sources[1].volume, 4);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void FacebookLoginFailsWithoutAnAccountAndTheOverlayHides()
		{
			Session s = new Session();
			s.Run("frames 101");
			Assert.Equal("garage", Application.loadedLevelName);
			FacebookManager fb = Singleton<FacebookManager>.Instance;
			s.Run("click LoginButton");
			Assert.Contains("FB Login button clicked", Log);
			Assert.Equal("Logging in, wait a moment", fb.fbUI.fbLogLabel.text);
			// The logout's overlay cuts the failed login's hide fade short; its own fade takes a second.
			s.Run("frames 60");
			Assert.Contains("FB.Login(email,publish_actions): No Facebook account", Log);
			Assert.Contains("Login failed, try again?", Log);
			Assert.Contains("Logged out from FB and parse", Log);
			Assert.False(fb.fbUI.uiRoot.activeSelf);
			Assert.False(fb.isLoggedIn);
			// A level's top list (filled once the pause panel has faded in) stays empty.
			s.Run("scene mp00lvl01", "frames 1", "click PauseButton", "frames 51");
			Assert.Contains("Updating top list", Log);
			Assert.All(Find<GameplayUI>("GameplayUI").topListItems, i => Assert.False(i.gameObject.activeSelf));
			Assert.Null(fb.getTopList(Session.State.currentLevel));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void AfterTwoPassedLevelsEverySecondSceneLoadAsksForAnAdButNotAfterAPurchase()
		{
			// The splash and the two levels are loads 1 to 3; the garage after them is the fourth.
			Session s = new Session();
			// One level run: start, reach the exit and wait for the completion panel.
			string[] finish = { "frames 1", "tap TapToStart", "trigger RightWheel ExitPoint", "frames 51" };
			s.Run(new[] { "scene mp00lvl01" }.Concat(finish).Concat(new[] { "click Completed/Next" }).Concat(finish).ToArray());
			Assert.Equal(2, Session.State.GetLevelCount(LevelState.Passed));
			Assert.Equal(0, Count(NoAd));
			// The fourth load, the first after two passed levels, asks for an ad.
			s.Run("click Completed/Garage");
			Assert.Equal(1, Count(NoAd));
			// The fifth load, even after a long wait, does not ask.
			s.Run("frames 3000", "scene garage");
			Assert.Equal(1, Count(NoAd));
			// The sixth load asks again.
			s.Run("scene garage");
			Assert.Equal(2, Count(NoAd));
			UICamera[] cameras = UnityEngine.Object.FindObjectsOfType<UICamera>();
			Assert.True(cameras.Length > 0 && cameras.All(c => c.enabled));
			// A completed purchase should remove the ad manager; the asserts below check it is
			// gone and the purchase is logged.
			OpenIAB.TestCompletePurchase(new OnePF.Purchase { Sku = "normaltiny", DeveloperPayload = "" }, new OnePF.SkuDetails { Price = "1EUR" });
			s.Run("frames 1");
			Assert.Null(Host.Find("AdManager"));
			Assert.Contains("GA business event: PurchaseSuccess:normaltiny 100 EUR", Log);
			// Starting a new Session on the same data path reloads the save, and the ad manager
			// stays gone with no new ad request.
			new Session(s.DataPath);
			Assert.Null(Host.Find("AdManager"));
			Assert.Equal(2, Count(NoAd));
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void AnalyticsEventsOfTheGarageAreLogged()
		{
			Session s = new Session();
			s.Run("frames 101", "click UpgradeButton", "click BuyButton", "click BuyVehicleDialog/NormalBuy", "click SelectBrakes", "frames 30", "click BuyPartDialog/NormalBuy");
			Assert.Contains("GA keys set: ANDROID_GAME_KEY_PLACEHOLDER", Log);
			Assert.Contains("GA design event: InAppItemBought:Vehiclevehicle0003", Log);
			Assert.Contains("GA design event: InAppItemBought:UpgradePart:BRAKES 6", Log);
			Assert.Equal(0, Host.ExceptionCount);
		}

		[Fact]
		public void VolumesOutsideZeroToOneAreDropped()
		{
			new Session();
			GameStateManager gsm = Session.State;
			foreach (PropertyInfo p in new[] { "masterVolume", "musicVolume", "effectVolume", "ambienceVolume" }.Select(n => typeof(GameStateManager).GetProperty(n)))
			{
				// 0 and 1 are taken; -0.01 and 1.01 then leave the 1 and the flag as they are.
				foreach (float v in new[] { 0f, 1f, -0.01f, 1.01f })
				{
					// Cleared before each set so the flag shows whether that one value was taken.
					gsm.volumeChangedFlag = false;
					p.SetValue(gsm, v);
					// Out-of-range values leave the previous value, which by then is 1.
					Assert.Equal(v == 0f ? 0f : 1f, (float)p.GetValue(gsm));
					Assert.Equal(v == 0f || v == 1f, gsm.volumeChangedFlag);
				}
			}
		}

		[Fact]
		public void AnAdNeedsTwoPassedLevelsAndAMinuteSinceTheLastOne()
		{
			new Session();
			AdManager ads = Find<AdManager>("AdManager");
			Level[] levels = Session.State.currentState.mapPacks.SelectMany(p => p.levels).ToArray();
			levels[0].state = LevelState.Passed;
			// With one passed level no ad is asked for.
			ads.ShowAds();
			Assert.Equal(0, Count(NoAd));
			levels[1].state = LevelState.Passed;
			// Two passed levels let this request through.
			ads.ShowAds();
			// 2990 frames are too few for the gap between ads, so this request is dropped.
			Host.Frames(2990);
			ads.ShowAds();
			Assert.Equal(1, Count(NoAd));
			// Twenty more frames pass the gap and the next request goes through.
			Host.Frames(20);
			ads.ShowAds();
			Assert.Equal(2, Count(NoAd));
		}
	}
}
