/*
 * Singleton options window that switches between submenus by type, highlights the matching button,
 * and saves game state on close if any submenu reported a change. Awake hides the window and
 * subscribes OnSubMenuValueChanged to every submenu. Start shows only the initial submenu and
 * selects it. show and hide switch UIRoot on and off and run onOpened or onClosed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[PrefabAttribute]
public class OptionsMenu : Singleton<OptionsMenu>
{
	public OptionsSubMenuType initialMenu;

	public OptionsSubMenuButton[] optionsSubMenuButtons;
	public OptionsSubMenu[] optionsSubMenus;
	OptionsSubMenu m_currentSubMenu;

	public GameObject UIRoot;

	/// <summary>
	/// These delegates run from show and hide. OnLevelWasLoaded removes null entries from both
	/// lists.
	/// </summary>
	public List<EventDelegate> onClosed = new List<EventDelegate>();
	public List<EventDelegate> onOpened = new List<EventDelegate>();

	/// <summary>
	/// Dirty flag: any submenu's change sets it, and hide clears it after saving.
	/// </summary>
	bool mValueChanged;

	public Color activeMenuButtonColor = Color.green;
	public Color hoverMenuButtonColor = Color.green;
	public Color inActiveMenuButtonColor = Color.gray;
	public Color pressedMenuButtonColor = Color.green;

	public bool valueChanged
	{
		get
		{
			return mValueChanged;
		}
	}

	void Awake()
	{
		base.Awake();

		// initialize calls hide here, so onClosed already runs once at startup. No save happens
		// because the flag starts false.
		initialize();
	}

	// Use this for initialization
	void Start()
	{
		foreach (OptionsSubMenu menu in optionsSubMenus)
		{
			menu.Show(menu.type == initialMenu);
		}

		// Every button is drawn inactive first, and SetActiveSubMenu then highlights the initial
		// one.
		foreach(OptionsSubMenuButton omb in optionsSubMenuButtons)
		{
			omb.SetColor(false, activeMenuButtonColor, inActiveMenuButtonColor, hoverMenuButtonColor, pressedMenuButtonColor);
		}

		SetActiveSubMenu(initialMenu);
	}

	void initialize()
	{
		hide();

		//add on value changed callback to each submenu
		EventDelegate callback = new EventDelegate(OnSubMenuValueChanged);
		for (int i = 0; i < optionsSubMenus.Length;  ++i)
		{
			optionsSubMenus[i].AddOnValueChanged(callback);
		}
    }


	public void OnSubMenuValueChanged()
	{
		mValueChanged = true;
	}

	//this is called when a button is clicked
	public void OnOptionsSubMenuButtonClicked()
	{
		GameObject selectedGameObject = UICamera.selectedObject;

        OptionsSubMenuButton menuButton = selectedGameObject.GetComponent<OptionsSubMenuButton>();

        if (menuButton != null)
        {
            SetActiveSubMenu(menuButton.type);
            AudioManager.Instance.playButtonClickEnabled();
        }
	}

	void SetActiveSubMenu(OptionsSubMenuType menuType)
	{
		OptionsSubMenu nextSubMenu = GetOptionsSubMenu(menuType);

		// Choosing the current submenu again does nothing. If no submenu has this type, next is
		// null, so the current submenu is hidden and none is shown.
		if(m_currentSubMenu != nextSubMenu)
		{
			OptionsSubMenuButton currentSubMenuButton = (m_currentSubMenu != null) ? GetOptionsSubMenuButton(m_currentSubMenu.type) : null;
			OptionsSubMenuButton nextSubMenuButton = (nextSubMenu != null) ? GetOptionsSubMenuButton(menuType) : null;

			//change newtral button color
			if(currentSubMenuButton)
				currentSubMenuButton.SetColor(false, activeMenuButtonColor, inActiveMenuButtonColor, hoverMenuButtonColor, pressedMenuButtonColor);

			//change active button color
			if(nextSubMenuButton)
				nextSubMenuButton.SetColor(true, activeMenuButtonColor, inActiveMenuButtonColor, hoverMenuButtonColor, pressedMenuButtonColor);


			//Hide current submenu
			if (m_currentSubMenu)
				m_currentSubMenu.Show(false);

			//Show the new one
			if (nextSubMenu)
				nextSubMenu.Show(true);
		}
		
		m_currentSubMenu = nextSubMenu;

    }

    OptionsSubMenu GetOptionsSubMenu(OptionsSubMenuType t)
	{
		// Returns the first submenu of type t; any later duplicates are ignored.
		return optionsSubMenus.FirstOrDefault(menu => menu.type == t);
	}

	OptionsSubMenuButton GetOptionsSubMenuButton(OptionsSubMenuType t)
	{
		return optionsSubMenuButtons.FirstOrDefault(button => button.type == t);
	}

	public void hide()
	{
		UIRoot.SetActive(false);

		EventDelegate.Execute(onClosed);

		//save if necessary
		if (mValueChanged)
		{
			GameStateManager.Instance.Save();
			mValueChanged = false;
		}
	}

	public void show()
	{
        UIRoot.SetActive(true);

		EventDelegate.Execute(onOpened);
	}



	void OnLevelWasLoaded(int i)
	{
		// Each list is rebuilt with only its non-null delegates, keeping their order.
		List<EventDelegate> nonNullDelegates = new List<EventDelegate>();

		foreach (EventDelegate d in onOpened)
		{
			if (d != null)
				nonNullDelegates.Add(d);
		}
		onOpened = nonNullDelegates;
		nonNullDelegates = new List<EventDelegate>();

		foreach (EventDelegate d in onClosed)
		{
			if (d != null)
				nonNullDelegates.Add(d);
		}
		onClosed = nonNullDelegates;
	}
}
