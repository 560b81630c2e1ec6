/*
 * Keeps one main TextMesh and optional shadow and outline copies in step. Each property setter
 * stores its value in a serialized backing field and then pushes it to every mesh that is present,
 * skipping null ones. The effect setter switches only the shadow and outline renderers, while
 * hide, show and reset switch all of them. The outline copies sit at mirrored diagonal offsets
 * around the main text and the shadow at a single offset, each at a fixed local z.
 */
using UnityEngine;

public class DynamicText : MonoBehaviour {

	// text shown in the foreground mesh
	[SerializeField]
	private TextMesh mMainText;

	// directions to be offset from the main text
	public TextMesh[] outlineTexts;

	// text mesh used to generate a shadow under the main text 
	public TextMesh shadowText;
	
	// (private/hidden) backing variable for the effect property 
	private DYNAMICTEXTEFFECT mEffect ;

	/// <summary>
	/// These stored values reach the meshes only through the property setters below; this class
	/// applies nothing on its own.
	/// </summary>
	[SerializeField]
	private string mText = string.Empty;

	[SerializeField]
	private int mFontSize = 50;

	[SerializeField]
	private float mCharSize = 0.1f;

	[SerializeField]
	private Vector2 mShadowOffset = new Vector2(0.03f,0.03f);

	[SerializeField]
	private Vector2 mOutlineOffset = new Vector2(0.1f,-0.1f);

	/// <summary>
	/// These are readonly instance fields, not constants: the shadow goes to local z 0.2 and the
	/// outlines to 0.1.
	/// </summary>
	public readonly float SHADOWZPOS = 0.2f;
	public readonly float OUTLINEZPOS = 0.1f;


	/// <summary>
	/// Leaves mainText alone; for example, shadow enables the shadow renderer and disables every
	/// outline renderer. Unlike the set methods below, this setter does not check outlineTexts or
	/// shadowText for null.
	/// </summary>
	public DYNAMICTEXTEFFECT effect {
		get {
			return mEffect;
		}
		set { 
			mEffect = value;

			switch(mEffect)
			{
			case DYNAMICTEXTEFFECT.none:
				foreach (TextMesh outlineText in outlineTexts) {
					outlineText.renderer.enabled = false;
				}
				shadowText.renderer.enabled = false;
				break;
			case DYNAMICTEXTEFFECT.shadow:
				foreach (TextMesh outlineText in outlineTexts) {
					outlineText.renderer.enabled = false;
				}
				shadowText.renderer.enabled = true;
				break;
			case DYNAMICTEXTEFFECT.outline:
				foreach (TextMesh outlineText in outlineTexts) {
					outlineText.renderer.enabled = true;
				}
				shadowText.renderer.enabled = false;
				break;
			case DYNAMICTEXTEFFECT.shadowAndOutline:
				foreach (TextMesh outlineText in outlineTexts) {
					outlineText.renderer.enabled = true;
				}
				shadowText.renderer.enabled = true;
				break;
			}
		}
	}



	/// <summary>
	/// The getter returns the stored string, not what the meshes currently show.
	/// </summary>
	public string text{
		get { 
			return mText; 
		}
		set { 
			mText = value; 
			setText(value); 
		}
	}

	public int fontSize{
		get { 
			return mFontSize; 
		}
		set { 
			mFontSize=value; 
			setFontSize(value); 
		}
	}

	public float charSize{
		get { 
			return mCharSize; 
		}
		set { 
			mCharSize=value; 
			setCharacterSize(value); 
		}
	}

	public Vector2 shadowOffset
	{
		get
		{ 
			return mShadowOffset; 
		}
		set{ 
			mShadowOffset = value;
			setShadowOffset(value);
		}
	}

	public Vector2 outlineOffset
	{
		get { 
			return mOutlineOffset; 
		}
		set{
			mOutlineOffset = value;
			setOutlineOffset(value);
		}
	}

	public TextMesh mainText
	{
		get { 
			return mMainText; 
		}
		set {
			mMainText = value;
		}
	}

	/// <summary>
	/// Logs when the main mesh is missing but still updates the outline and shadow meshes.
	/// </summary>
	public void setText(string text)
	{
		if (mainText != null) {
			mainText.text = text;
		} else {
			Debug.Log("MainText null!");
		}

		if(outlineTexts != null){ 
			foreach (TextMesh outlineText in outlineTexts) {
				outlineText.text = text;
			}
		}

			if (shadowText != null) {
				shadowText.text = text;
			}
		
	}

	public void setFontSize(int size)
	{
		if (mainText != null) {
			mainText.fontSize = size;
		}

		if (outlineTexts != null) { 
			foreach (TextMesh outlineText in outlineTexts) {
				outlineText.fontSize = size;
			}
		}

			if (shadowText != null) {
				shadowText.fontSize = size;
			}
		
	}

	public void setCharacterSize(float f)
	{
		if (mainText != null) {
			mainText.characterSize = f;
		}

		if(outlineTexts != null){ 
			foreach (TextMesh outlineText in outlineTexts) {
				outlineText.characterSize = f;
			}
		}

		if (shadowText != null) {
			shadowText.characterSize = f;
		}
	}

	/// <summary>
	/// Sets the TextMesh offsetZ render property, which is separate from the transform depth that
	/// setOutlineTransformZOffset changes.
	/// </summary>
	public void setOutlineZOffset(float f)
	{
		if (outlineTexts != null) {
			foreach (TextMesh outlineText in outlineTexts) {
				outlineText.offsetZ = f;
			}
		} 
	}

	/// <summary>
	/// Needs at least four outline meshes. With offset (0.1, -0.1) they land at (0.1, -0.1), (-0.1,
	/// 0.1), (0.1, 0.1) and (-0.1, -0.1), one on each diagonal. Each is reset to z OUTLINEZPOS,
	/// which replaces any earlier setOutlineTransformZOffset depth.
	/// </summary>
	public void setOutlineOffset(Vector2 v)
	{
		if (outlineTexts != null) { 
			outlineTexts [0].transform.localPosition = new Vector3 (v.x, v.y, OUTLINEZPOS);
			outlineTexts [1].transform.localPosition = new Vector3 (-v.x, -v.y, OUTLINEZPOS);
			outlineTexts [2].transform.localPosition = new Vector3 (v.x, -v.y, OUTLINEZPOS);
			outlineTexts [3].transform.localPosition = new Vector3 (-v.x, v.y, OUTLINEZPOS);
		}
	}

	/// <summary>
	/// Takes the first outline's local x as the offset, or returns -1 when there is no outline
	/// array.
	/// </summary>
	float getOutLineOffset()
	{
		if (outlineTexts != null) {
			return outlineTexts [0].transform.localPosition.x;
		}
		return -1f;
	}

	public void setOutlineTransformZOffset(float f)
	{
		if (outlineTexts != null) {
			foreach (TextMesh outlineText in outlineTexts) {
				Transform t = outlineText.transform;
				t.localPosition = new Vector3 (t.localPosition.x, t.localPosition.y, f);
			}
		}
	}

	public void setShadowZOffset(float f)
	{
		if (shadowText != null) {
				shadowText.offsetZ = f;
		}
	}

	/// <summary>
	/// Also resets the depth to SHADOWZPOS, replacing any earlier setShadowTransformZOffset value.
	/// </summary>
	public void setShadowOffset(Vector2 v)
	{
		if(shadowText != null){
				shadowText.transform.localPosition = new Vector3 (v.x, v.y, SHADOWZPOS);
		}
	}

	/// <summary>
	/// Returns (-1, -1) when there is no shadow mesh.
	/// </summary>
	Vector2 getShadowOffset()
	{
		if (shadowText != null) {

				return new Vector2(shadowText.transform.localPosition.x,shadowText.transform.localPosition.y);

		}
		return -Vector2.one;
	}

	public void setShadowTransformZOffset(float f)
	{
		if (shadowText != null) {

			Transform t = shadowText.transform;
			shadowText.transform.localPosition = new Vector3 (t.localPosition.x, t.localPosition.y, f);
		}
	}

	/// <summary>
	/// Same as hide: disables every renderer but keeps the stored text, sizes and effect.
	/// </summary>
	public void reset()
	{
		disableTextRenderers ();
	}

	public void hide()
	{
		disableTextRenderers ();
	}

	public void show()
	{
		enableTextRenderers ();
	}

	
	private void disableTextRenderers()
	{
		if (mainText != null) {
						mainText.renderer.enabled = false;
				}
		
		
		if (shadowText != null) {
						shadowText.renderer.enabled = false;
				}
		
		
		if (outlineTexts != null) {
						foreach (TextMesh outlineText in outlineTexts) {
								outlineText.renderer.enabled = false;
						}
				}
	}

	/// <summary>
	/// Enables the shadow and outline renderers even when effect is none; setting effect again
	/// restores the chosen combination.
	/// </summary>
	private void enableTextRenderers()
	{
		if (mainText != null) {
						mainText.renderer.enabled = true;
				}
		
		
		if (shadowText != null) {
						shadowText.renderer.enabled = true;
				}
		
		
		if (outlineTexts != null) {
						foreach (TextMesh outlineText in outlineTexts) {
								outlineText.renderer.enabled = true;
						}
				}
	}


}
