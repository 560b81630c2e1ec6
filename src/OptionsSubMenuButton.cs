using UnityEngine;

public class OptionsSubMenuButton : MonoBehaviour {
	
	private UIButton m_cachedUIButton;
	
	public OptionsSubMenuType type;
	
	public UIButton uiButton
	{
		get
		{
			return m_cachedUIButton;
		}
	}
	
	void Awake()
	{
		m_cachedUIButton = gameObject.GetComponent<UIButton>();
	}

	/// <summary>
	/// Returns false when no UIButton was found in Awake, leaving colors unchanged.
	/// </summary>
	public bool SetColor(bool isActiveButton , Color activeColor, Color inactiveColor, Color hoverColor, Color pressedColor)
	{
		if (m_cachedUIButton != null)
		{
			Color c = isActiveButton ? activeColor : inactiveColor;
			
			m_cachedUIButton.defaultColor = c;
			m_cachedUIButton.pressed = pressedColor;
			m_cachedUIButton.hover = hoverColor;

			//NGUI hackage to force the color change to occur
			UISprite sprite = m_cachedUIButton.tweenTarget.GetComponent<UISprite>();
			if (sprite)
			{
				sprite.color = c;
				// Marks the sprite dirty so the new color is redrawn at once.
				sprite.MarkAsChanged();
				
				//disable the tween color from now on so it won't overwrite the pressed/hover colors.
				TweenColor tc = sprite.GetComponent<TweenColor>(); 
				if (tc != null)
					tc.enabled = false;
			}
			
			return true;
		}
		else
			return false;
	}
}
