// The level's GameplayUI (part of "Managers&General"): its UI camera, the tap-to-start, title and
// timer labels, the goal icons between their anchors, the pause and restart buttons, the apple
// counters, the minimap, the control buttons of both schemes under the InputUIManager, and the
// pause, completion and skip panels with their stars, time labels and friends' top list (filled
// when the background has faded in). The pause panel's Options button shows the OptionsMenu
// singleton, which the level scene makes before this prefab is built.
using System;
using UnityEngine;
using static Play.Build;
using static Play.UIPrefabs;

namespace Play
{
	public static class GameplayUIPrefab
	{
		/// <summary>
		/// Builds the whole GameplayUI tree under parent and returns its component. Each field is
		/// assigned as soon as its object exists, and the order matters where one piece reads
		/// another: Goals before the buttons, the background tween before the top list hooks onto
		/// it, and the Times group before both panel sets take it.
		/// </summary>
		public static GameplayUI Make(GameObject parent, LevelManager lm)
		{
			GameObject go = Obj("GameplayUI", parent);
			// Only the level manager goes through the setup. Every later field is assigned after
			// Add has returned the component.
			GameplayUI ui = Add<GameplayUI>(go, u => u.lvlMgr = lm);
			ui.uiCamera = Child<Camera>(go, "UICamera");
			Add<UICamera>(ui.uiCamera.gameObject);
			ui.tapToStart = Label(go, "TapToStart", "Tap to start");
			ui.levelTitleLabel = Label(go, "LevelTitle");
			ui.timerTextLabel = Label(go, "TimeLabel");
			ui.goalBackground = Child<UISprite>(go, "GoalBackground");
			ui.backgroundCollider = Add<BoxCollider>(ui.goalBackground.gameObject);
			Goals(ui, go);
			ui.pauseButton = Button(go, "PauseButton", ui, "OnGamePlayPauseButtonClicked");
			ui.restartButton = Button(go, "RestartButton", ui, "OnGameplayRestartButtonClicked");
			ui.restartButtonMessage = Add<UIButtonMessage>(ui.restartButton.gameObject);
			ui.apples = AppleLabel(go, "Apples", AppleType.Normal);
			ui.goldenApples = AppleLabel(go, "GoldenApples", AppleType.GoldenApple);
			Obj("MiniMap", go).tag = "MiniMap";
			ui.minimapBorder = Obj("MiniMapBorder", go);
			GameObject controls = Obj("Controls", go);
			// Each of the nine names gets a normal button and a "Small" one, so Controls holds
			// eighteen buttons before the InputUIManager is added to it.
			foreach (string name in new[] { "FiveButtonsAccelerate", "FiveButtonsBrake", "FiveButtonsLeft", "FiveButtonsRight", "FiveButtonsTurn",
				"FourButtonsLeft", "FourButtonsRight", "FourButtonsAccelerateRight", "FourButtonsAccelerateLeft" })
			{
				Child<UIButton>(controls, name);
				Child<UIButton>(controls, name + "Small");
			}
			ui.inputUIManager = Add<InputUIManager>(controls);

			ui.background = Obj("Background", go);
			Add<UISprite>(ui.background);
			// Starts fully transparent and stays disabled until something plays it. Its onFinished
			// list is filled further down.
			ui.backgroundTween = Add<TweenAlpha>(ui.background, t => { t.from = 0f; t.enabled = false; });
			ui.emptyStars = Obj("EmptyStars", go);
			Stars(ui, go);
			GameObject times = Obj("Times", go);
			ui.levelCompletedTimeLabel = Label(times, "Time");
			ui.timeDifferenceLabel = Label(times, "Difference");
			GameObject top = Obj("TopList", times);
			// Friend1 to Friend3 go into topListItems in that order. Each gets a name label, a
			// time label and a picture, and each starts inactive.
			for (int i = 1; i <= 3; i++)
				ui.topListItems.Add(Child<TopListItem>(top, "Friend" + i, t => { t.nameLabel = Label(t.gameObject, "Name");
					t.timeLabel = Label(t.gameObject, "Time"); t.picture = Child<UITexture>(t.gameObject, "Picture"); t.gameObject.SetActive(false); }));
			ui.backgroundTween.onFinished.Add(new EventDelegate(ui, "updateTopList"));
			GameObject pause = Obj("Pause", go);
			Button(pause, "Continue", ui, "OnContinueButtonClicked");
			Button(pause, "Restart", ui, "OnRestartButtonClicked");
			Button(pause, "Garage", ui, "OnGarageButtonClicked");
			Button(pause, "Map", ui, "OnLevelSelectButtonClicked");
			Button(pause, "Options", Singleton<OptionsMenu>.Instance, "show");
			// The Times group belongs to both the pause set and the completion set, so it shows
			// with either one.
			ui.pauseMenuGos = new[] { pause, times };
			GameObject done = Obj("Completed", go);
			Button(done, "Next", ui, "OnNextLevelButtonClicked");
			Button(done, "Restart", ui, "OnRestartButtonClicked");
			Button(done, "Garage", ui, "OnLevelCompletedGarageButtonClicked");
			Button(done, "Map", ui, "OnLevelSelectButtonClicked");
			ui.levelCompletedGos = new[] { done, times };
			ui.newRecordGO = Label(go, "NewRecord", "New record!").gameObject;
			ui.skipLevelGO = Obj("SkipLevel", go);
			Button(ui.skipLevelGO, "Skip", ui, "OnSkipLevelButtonClicked");
			// The price text is read once, when the prefab is built, from the normal skip price.
			ui.skipLevelPriceLabel = Label(ui.skipLevelGO, "Price", CurrencyData.skipLevelNormalPrice.ToString());
			return ui;
		}

		/// <summary>
		/// With no text given the label is set to an empty string.
		/// </summary>
		static UILabel Label(GameObject parent, string name, string text = "")
		{
			return Child<UILabel>(parent, name, l => l.text = text);
		}

		/// <summary>
		/// Calls make with 0, 1 and 2 in that order. A lambda that reads an earlier array by index,
		/// such as goalTransform[i], needs that array to be assigned first.
		/// </summary>
		static T[] Three<T>(Func<int, T> make)
		{
			return new[] { make(0), make(1), make(2) };
		}

		static GameObject AppleLabel(GameObject parent, string name, AppleType type)
		{
			GameObject go = Obj(name, parent);
			UILabel label = Add<UILabel>(go);
			// The bump starts at 1.2 times the size on x and y and leaves z at 1.
			TweenScale bump = Add<TweenScale>(go, t => t.from = new Vector3(1.2f, 1.2f, 1f));
			Add<UpdateAppleLabel>(go, u => { u.valueLabel = label; u.type = type; u.updateAnimationTweener = bump; });
			return go;
		}

		// Three goal icons, under the center anchor until the ride moves them to the left one.
		static void Goals(GameplayUI ui, GameObject parent)
		{
			// Only the left anchor gets a side. The center anchor keeps its default.
			ui.leftAnchor = Child<UIAnchor>(parent, "LeftAnchor", a => a.side = UIAnchor.Side.Left);
			ui.centerAnchor = Child<UIAnchor>(parent, "CenterAnchor");
			ui.goalLeftPositions = Three(i => Obj("Left" + i, ui.leftAnchor.gameObject).transform);
			ui.goalCenterPositions = Three(i => Obj("Center" + i, ui.centerAnchor.gameObject).transform);
			// The goals start under the center anchor. The Left and Center objects are empty
			// transforms that only mark positions.
			ui.goalTransform = Three(i => Obj("Goal" + i, ui.centerAnchor.gameObject).transform);
			// Runs after goalTransform is assigned, because each tween goes on goalTransform[i].
			// The same holds for the components added after it.
			ui.goalTweenPos = Three(i => Add<TweenPosition>(ui.goalTransform[i].gameObject, t => t.enabled = false));
			ui.goalTweenScale = Three(i => Add<TweenScale>(ui.goalTransform[i].gameObject, t => t.enabled = false));
			ui.goalIconSprites = Three(i => Child<UISprite>(ui.goalTransform[i].gameObject, "Icon"));
			ui.goalCompletedSprites = Three(i => Child<UISprite>(ui.goalTransform[i].gameObject, "Done"));
			ui.goalTextLabels = Three(i => Child<UILabel>(ui.goalTransform[i].gameObject, "Value"));
			ui.goalDontDoSprites = Three(i => Child<UISprite>(ui.goalTransform[i].gameObject, "DontDo"));
		}

		// The filled stars fade in one after another, each with its sound.
		static void Stars(GameplayUI ui, GameObject parent)
		{
			GameObject stars = Obj("Stars", parent);
			// Sprites are named from 1, so index 0 is "Star1".
			ui.filledStarSprites = Three(i => Child<UISprite>(stars, "Star" + (i + 1)));
			// Each controller gets a single disabled alpha tween on its own star, fading from 0.
			UIStarController[] c = Three(i => Add<UIStarController>(ui.filledStarSprites[i].gameObject,
				s => s.appearAnimationTweens = new UITweener[] { Add<TweenAlpha>(s.gameObject, t => { t.from = 0f; t.enabled = false; }) }));
			// Each star has its own player, holding one clip named "starClip".
			AudioClipPlayer[] p = Three(i => Add<AudioClipPlayer>(ui.filledStarSprites[i].gameObject, a => a.audioClips.Add(Clip("starClip"))));
			ui.firstStarController = c[0]; ui.secondStarController = c[1]; ui.thirdStarController = c[2];
			ui.firstStarACPlayer = p[0]; ui.secondStarACPlayer = p[1]; ui.thirdStarACPlayer = p[2];
		}
	}
}
