/*
 * Draws a 3×3 immediate-mode grid of buttons 1 to 9 while guiActive is set. Pressing a button puts
 * the matching texture on the object named numpaper and clears guiActive. Layout values are in a
 * 1920×1200 reference space that GUI.matrix scales to the real screen. Visibility is set from
 * outside through numpadActive, which GarageNumber calls every frame with its own flag.
 */
using UnityEngine;

public class GarageNumGUI : MonoBehaviour {
	
	/// <summary>
	/// Textures for digits 1 to 9, shown on the paper when the matching button is pressed.
	/// </summary>
	public Texture numpaper1;
	public Texture numpaper2;
	public Texture numpaper3;
	public Texture numpaper4;
	public Texture numpaper5;
	public Texture numpaper6;
	public Texture numpaper7;
	public Texture numpaper8;
	public Texture numpaper9;
	
	
	
	private bool guiActive;
	
	
	public GUIStyle style;
	public Texture buttonBackground;
	
	private float horizRatio;
	
	private float vertRatio;
	
	/// <summary>
	/// Spacing values multiply the button size: with a button width of 100 and horizontalSpacing
	/// 1.2, columns start 120 units apart.
	/// </summary>
	public float verticalSpacing;
	
	public float horizontalSpacing;
	
	public float verticalOffset;
	
	public float horizontalOffset;
	
	public float buttonVerticalSize;
	
	public float buttonHorizontalSize;
	
	
	private GameObject paper;
	
	private SaveBikeChanges saveBikeChanges;
	
	
	// Use this for initialization
	void Start () {
		
		// Ratios of the screen to the 1920×1200 layout, computed once here; on a 960×600 screen
		// both are 0.5, halving every Rect.
		horizRatio = (float)Screen.width / 1920.0f;
		vertRatio = (float)Screen.height / 1200.0f;
		
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0),Quaternion.identity,
			new Vector3(horizRatio, vertRatio, 1));
		
		// Looked up by name once; every button writes to this object's renderer material.
		paper = GameObject.Find("numpaper");
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		
		
		
		
	}
	
	void OnGUI()
	{

		if(guiActive){
			
		// Applied before the buttons so their Rects are scaled from reference units to screen
		// pixels.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0),Quaternion.identity,
			new Vector3(horizRatio, vertRatio, 1));
		
		
		// The leading factors are column and row: button 1 is column 0, row 0; with offset 50,
		// size 100 and spacing 1.2, button 3 starts at x = 50 + 2 × 100 × 1.2 = 290.
		if(GUI.Button (new Rect(horizontalOffset+0*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			0*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"1", style)){
			
				paper.renderer.material.mainTexture = numpaper1;
				// Each button repeats this pair: set the chosen texture, then clear guiActive.
				numpadActive(false);
			}
			
			
		if(GUI.Button (new Rect(horizontalOffset+1*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			0*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"2", style)){
			
				paper.renderer.material.mainTexture = numpaper2;
				numpadActive(false);
			}
		
		if(GUI.Button (new Rect(horizontalOffset+2*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			0*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"3", style)){
			
				paper.renderer.material.mainTexture = numpaper3;
				numpadActive(false);
			}
		
			
		
			
		// Second row, 4 to 6: the row factor becomes 1, moving down by buttonVerticalSize ×
		// verticalSpacing.
		if(GUI.Button (new Rect(horizontalOffset+0*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			1*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"4", style)){
			
				paper.renderer.material.mainTexture = numpaper4;
				numpadActive(false);
			}
		
			
		if(GUI.Button (new Rect(horizontalOffset+1*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			1*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"5", style)){
			
				paper.renderer.material.mainTexture = numpaper5;
				numpadActive(false);
			}
			
		if(GUI.Button (new Rect(horizontalOffset+2*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			1*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"6", style)){
			
				paper.renderer.material.mainTexture = numpaper6;
				numpadActive(false);
			}
		
			
		
			
		// Third row, 7 to 9, with row factor 2.
		if(GUI.Button (new Rect(horizontalOffset+0*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			2*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"7", style)){
			
				paper.renderer.material.mainTexture = numpaper7;
				numpadActive(false);
			}
			
		if(GUI.Button (new Rect(horizontalOffset+1*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			2*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"8", style)){
				paper.renderer.material.mainTexture = numpaper8;
				numpadActive(false);
			}
		
		if(GUI.Button (new Rect(horizontalOffset+2*buttonHorizontalSize*horizontalSpacing,verticalOffset+
			2*buttonVerticalSize*verticalSpacing,buttonHorizontalSize,buttonVerticalSize),"9", style)){
			
				paper.renderer.material.mainTexture = numpaper9;
				numpadActive(false);
			}
		
			
		}
	}
	
	public void numpadActive(bool b){
						
		guiActive = b;
	}

		public bool isActive(){
		
		return guiActive;
	}
	
}
