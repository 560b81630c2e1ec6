// The OptionsMenu prefab: its own UI root (hidden until show) with a camera, a tab button a
// sub-menu, the close button (hide) and the audio, controls and gameplay sub-menus.
using System;
using UnityEngine;
using static Play.Build;
using static Play.UIPrefabs;

namespace Play
{
	public static class OptionsMenuPrefab
	{
		public static void Register()
		{
			Host.RegisterPrefab("OptionsMenu", Make);
		}

		static GameObject Make()
		{
			GameObject go = Obj("OptionsMenu");
			// The menu's UIRoot is the prefab's own top object, so the whole prefab is the root
			// the menu shows and hides.
			OptionsMenu menu = Add<OptionsMenu>(go, m => m.UIRoot = go);
			Add<UICamera>(Child<Camera>(go, "UICamera").gameObject);
			// The cast below gives tab i the OptionsSubMenuType value i, so this order decides
			// which sub-menu type each tab button carries.
			string[] tabs = { "AudioTab", "ControlsTab", "GameplayTab" };
			menu.optionsSubMenuButtons = new OptionsSubMenuButton[tabs.Length];
			for (int i = 0; i < tabs.Length; i++)
			{
				// Every tab calls the same handler on the menu; the OptionsSubMenuButton added to
				// it holds the type that tells the tabs apart.
				GameObject tab = Button(go, tabs[i], menu, "OnOptionsSubMenuButtonClicked").gameObject;
				Add<UISprite>(tab);
				menu.optionsSubMenuButtons[i] = Add<OptionsSubMenuButton>(tab, b => b.type = (OptionsSubMenuType)i);
			}
			Button(go, "CloseButton", menu, "hide");

			OptionsAudioSubMenu audio = Child<OptionsAudioSubMenu>(go, "AudioMenu", s => s.type = OptionsSubMenuType.AudioMenu);
			audio.masterSlider = Slider(audio, "Master", "masterVolumeChanged", out audio.masterPercentageLabel);
			audio.musicSlider = Slider(audio, "Music", "musicVolumeChanged", out audio.musicPercentageLabel);
			audio.effectSlider = Slider(audio, "Effects", "effectVolumeChanged", out audio.effectPercentageLabel);

			OptionsControlsSubMenu controls = Child<OptionsControlsSubMenu>(go, "ControlsMenu", s => s.type = OptionsSubMenuType.ControlsMenu);
			// One button per ControlScheme value, in the enum's value order and named after the
			// value, so a new scheme gets a button here with no other change.
			Array schemes = Enum.GetValues(typeof(ControlScheme));
			controls.selectControlButtons = new SelectControlSchemeButton[schemes.Length];
			for (int i = 0; i < schemes.Length; i++)
			{
				ControlScheme scheme = (ControlScheme)schemes.GetValue(i);
				UIButton b = Button(controls.gameObject, scheme.ToString(), controls, "OnSelectControlSchemeButtonClicked");
				Add<UISprite>(b.gameObject);
				// Both scheme and b are declared inside the loop body, so each lambda captures
				// that iteration's own values.
				controls.selectControlButtons[i] = Add<SelectControlSchemeButton>(b.gameObject, s => { s.scheme = scheme; s.uiButton = b; });
			}
			controls.bigButtonsToggle = Toggle(controls, "BigButtons", "OnBigButtonsToggleValueChanged");

			GameplaySettingsSubMenu gameplay = Child<GameplaySettingsSubMenu>(go, "GameplayMenu", s => s.type = OptionsSubMenuType.GameplaySettingsMenu);
			gameplay.minimapToggle = Toggle(gameplay, "Minimap", "OnMinimapToggleValueChanged");
			// Each sub-menu's type was set when it was created.
			menu.optionsSubMenus = new OptionsSubMenu[] { audio, controls, gameplay };
			return go;
		}

		/// <summary>
		/// Builds a named slider under the sub-menu, wires its change event to the named method on
		/// that sub-menu, and hands back through label a UILabel made under the slider.
		/// </summary>
		static UISlider Slider(OptionsSubMenu menu, string name, string method, out UILabel label)
		{
			UISlider s = Child<UISlider>(menu.gameObject, name, x => x.onChange.Add(new EventDelegate(menu, method)));
			label = Child<UILabel>(s.gameObject, "Label");
			return s;
		}

		/// <summary>
		/// The same wiring as Slider, for a toggle with no label.
		/// </summary>
		static UIToggle Toggle(OptionsSubMenu menu, string name, string method)
		{
			return Child<UIToggle>(menu.gameObject, name, t => t.onChange.Add(new EventDelegate(menu, method)));
		}
	}
}
