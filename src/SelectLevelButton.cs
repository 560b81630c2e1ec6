/*
 * Builds one level-selection button at runtime. Awake instantiates a prefab under this object,
 * finds its background, name label, best-time label, golden-apple sprite and star sprites by child
 * name, and stores them in the public fields. After that, isInitialized is true. Callers then fill
 * the button through the levelName, levelTime, levelStars and goldenAppleCollected properties, and
 * each setter updates its widget at once. Setting these properties before Awake has filled the
 * widget references would reach null fields. SetButtonColor tints the button, and AddUITweeners
 * and DestroyUITweeners start and remove a looping grow-and-lift animation.
 */
using UnityEngine;
using TouchScript.Gestures;
using System.Linq;

public class SelectLevelButton : MonoBehaviour
{
    #region Custom variables
		/// <summary>
		/// These are child names that Awake looks up in the instantiated prefab. If a child is
		/// renamed in the prefab without changing the matching string here, that lookup fails.
		/// </summary>
		private readonly string BACKGROUNDSPRITE = "background";
		private readonly string LEVELNAMELABEL = "levelNameLabel";
		private readonly string BESTTIMELABEL = "bestTimeLabel";
		private readonly string STARSPRITES = "stars";
		private readonly string GOLDENAPPLE = "goldenApple"; 	
	#endregion
		
		#region Public variables
			public GameObject selectLevelButtonPrefab = null;
			public string mapPackId = string.Empty;
			public string levelId = string.Empty;
			
			public UIButton uiButton = null;
			public UILabel levelNameLabel = null;
			private string mLevelName = string.Empty;
			public string levelName
			{
			    get { return mLevelName; }
			    set { 
			        mLevelName = value; 
			        levelNameLabel.text = value;
			    }
			}
			
			public UILabel levelTimeLabel = null;
			/// <summary>
			/// Stays -1 until the setter runs. Only the setter enables the time label, so the label
			/// keeps the prefab's enabled state until a time is assigned.
			/// </summary>
			private float mLevelTime = -1f;
			public float levelTime
			{
			    get { return mLevelTime; }
			    set { 
			        mLevelTime = value; 
			        levelTimeLabel.text = Timer.floatToTimeString(value, false, TIMESTRINGFORMAT.FRACTION);
			        levelTimeLabel.enabled = true;
			    }
			}
			
			/// <summary>
			/// Awake replaces this array with the sprites found under the stars child, so its
			/// length is whatever the prefab holds. levelStars indexes up to 2, so it assumes at
			/// least three sprites.
			/// </summary>
			public UISprite[] starSprites = new UISprite[3];     
			private int mLevelStars = 0;
			public int levelStars
			{
			    get { return mLevelStars; }
			    set 
			    { 
			        // Out-of-range values are logged and ignored, which leaves the stored count
			        // and every sprite color unchanged.
			        if (value < 0 || value > 3)
          			{
              			Debug.Log("Amount of stars have to be between 0 and 3");
              			return;
          			}
			        
			        mLevelStars = value;
			        // Stars 0 to value-1 turn white and the rest turn black. For value 2, lastLit
			        // ends at 2, so sprites 0 and 1 are white and sprite 2 is black. For value 0
			        // the first loop is skipped and all three go black.
			        int lastLit = 0;
					for (int i = 0; i < value; i++)
					{
						lastLit = i+1;
						starSprites[i].color = Color.white;
					}
					for (int i = lastLit; i < 3; i++)
					{
						starSprites[i].color = Color.black;
					}
			        
			    }
			}
			
			public UISprite lockSprite = null;
			
			private bool mLevelLocked = false;
			/// <summary>
			/// Only stores the flag. lockSprite is not touched here.
			/// </summary>
			public bool levelLocked 
			{ 
			    get { return mLevelLocked; }
			    set 
			    {
			        mLevelLocked = value;
			    }
			}
			
			
			
			private bool m_initialized = false;
			public UISprite goldenAppleSprite = null;
			private bool mGoldenAppleCollected = false;
			#endregion
		
		#region Private & cached refs
			private GameObject m_instantiatedButton = null;
		#endregion // Cached refs
		
		#region Unity lifecycle methods
			/// <summary>
			/// Default, hover and pressed get the same color, so the button keeps it in every
			/// state. The tween target's UISprite is then tinted if it has one. This reads the
			/// tweenTarget that Awake sets, so call it after Awake.
			/// </summary>
			public void SetButtonColor(Color c)
		    {
		    	uiButton.defaultColor = c;
		    	uiButton.hover = c;
		    	uiButton.pressed = c;
		    	
		    	var sprite = uiButton.tweenTarget.GetComponent<UISprite>();
		    	if( sprite )
		    	{
		    		sprite.color = c;
		    	}
		    }
			
			
			// Use this for monobehaviour initialization
			void Awake() 
			{
				m_cachedTransform = transform;
				
				// The prefab copy becomes the visual child of this object. Below, the UIButton on
				// this object is pointed at the copy's background as its tween target.
				m_instantiatedButton = Instantiate(selectLevelButtonPrefab) as GameObject;
				Transform buttonTransform = m_instantiatedButton.transform;
				buttonTransform.parent = m_cachedTransform;
				
				uiButton = gameObject.GetComponent<UIButton>();
				
				GameObject background = m_instantiatedButton.GetChildByName(BACKGROUNDSPRITE);
				uiButton.tweenTarget = background;
				
				levelNameLabel = m_instantiatedButton.GetChildByName(LEVELNAMELABEL).GetComponent<UILabel>();
				levelTimeLabel = m_instantiatedButton.GetChildByName(BESTTIMELABEL).GetComponent<UILabel>();
				goldenAppleSprite = m_instantiatedButton.GetChildByName(GOLDENAPPLE).GetComponent<UISprite>();
				
				GameObject stars = m_instantiatedButton.GetChildByName(STARSPRITES);
				starSprites = stars.GetComponentsInChildren<UISprite>();
				
				// Have to order the sprites by name.
				// This will put stars in the correct order when displaying them.
				starSprites = starSprites.OrderBy(sprite => sprite.name).ToArray();
				
				// Assigning transform.parent keeps the world pose, so the local values are reset
				// afterwards. This puts the copy exactly on this object at unit scale, whatever
				// transform the prefab carried.
				buttonTransform.localScale = Vector3.one;
				buttonTransform.localPosition = Vector3.zero;
				
				m_initialized = true;
			}
			#endregion
			
			#region UI Tweens
				
				// Initial size of tween
				public static readonly Vector3 UnlockedLevelButtonTweenSizeFrom = Vector3.one;
				// Final size of tween
				public static readonly Vector3 UnlockedLevelButtonTweenSizeTo = new Vector3(1.1f, 1.1f, 1.1f);
				
				// Initial position for tween
				public static readonly Vector3 UnlockedLevelButtonTweenPosFrom = Vector3.zero;
				// Final position for tween
				public static readonly Vector3 UnlockedLevelButtonTweenPosTo = new Vector3(0, 20, 0);
			
				// References to the added tweeners
				private UITweener[] m_uiTweeners = null;
				
				/// <summary>
				/// Gets or adds a TweenScale and a TweenPosition on the first child of this
				/// transform. Both ping-pong on unscaled time, so the button loops between scale 1
				/// and 1.1 and between y 0 and 20 even when timeScale is 0. It returns the two
				/// tweeners and also keeps them for DestroyUITweeners.
				/// </summary>
				public UITweener[] AddUITweeners()
				{
				    // 0th child has the sprite
				    TweenScale tweenScale = m_cachedTransform.GetChild(0).GetOrAddComponent<TweenScale>();
				    tweenScale.style = UITweener.Style.PingPong;
				    tweenScale.ignoreTimeScale = true;
				    tweenScale.from = UnlockedLevelButtonTweenSizeFrom;
				    tweenScale.to = UnlockedLevelButtonTweenSizeTo;
				    tweenScale.PlayForward();
				    
				    // 0th child has the sprite
				    TweenPosition tweenPosition = m_cachedTransform.GetChild(0).GetOrAddComponent<TweenPosition>();
				    tweenPosition.style = UITweener.Style.PingPong;
				    tweenPosition.ignoreTimeScale = true;
				    tweenPosition.from = UnlockedLevelButtonTweenPosFrom;
				    tweenPosition.to = UnlockedLevelButtonTweenPosTo;
				    tweenPosition.PlayForward();
				    
				    m_uiTweeners = new UITweener[2] { tweenScale, tweenPosition };
				    
				    return m_uiTweeners;
				}
				
				public void DestroyUITweeners()
				{
				    // Does nothing if AddUITweeners has never run.
				    if (m_uiTweeners == null) return;
				    
				    foreach(UITweener tweener in m_uiTweeners)
				    {
				        // DestroyImmediate removes each component at once rather than at the end
				        // of the frame.
				        DestroyImmediate(tweener);
				    }
				}
	    	#endregion

        public bool isInitialized { get { return m_initialized; } }
        
        public bool goldenAppleCollected
    	{
    	    get { return mGoldenAppleCollected; }
    	    set
    	    {
    	        // The sprite is only changed when the value actually changes. Because the field
    	        // starts false, assigning false first leaves the sprite as the prefab set it.
    	        if (mGoldenAppleCollected != value)
    	        {
                    mGoldenAppleCollected = value;
                    goldenAppleSprite.enabled = value;
    	        }
    	    }
    	}
    	
    	/// <summary>
    	/// Set in Awake and read by AddUITweeners, so tweeners can only be added after Awake.
    	/// </summary>
    	private Transform m_cachedTransform = null;
        public Transform cachedTransform { get { return m_cachedTransform; } }
}
