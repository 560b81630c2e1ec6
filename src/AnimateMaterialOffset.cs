using UnityEngine;

/// <summary>
/// Animates offset of a (main) texture
/// </summary>
[RequireComponent(typeof(Renderer))]
public class AnimateMaterialOffset : MonoBehaviour 
{
	/// <summary>
	/// Cached material for performance
	/// </summary>
	private Material m_cachedMaterial;
	
	/// <summary>
	/// The direction the texture should move to.
	/// If x is 0, the main texture is not moved horizontally. 
	/// Similarly, if y is 0, the main texture is not moved vertically
	/// </summary>
	public Vector2 direction = Vector2.one;
	
	/// <summary>
	/// The speed that the texture is moved towards $direction
	/// </summary>
	public Vector2 speed = Vector2.one;
	
	/// <summary>
	/// Texture property name to manipulate
	/// </summary>
	public string texturePropertyName = "_MainTex";
	
	void Start () 
	{
		m_cachedMaterial = gameObject.renderer.material;
	}
	
	void Update () 
	{
		var prevOffset = m_cachedMaterial.GetTextureOffset(texturePropertyName);
		var deltaX = direction.x * speed.x * Time.deltaTime;
		var deltaY = direction.y * speed.y * Time.deltaTime;
		// Offsets wrap to 0 before the sum could pass float.MaxValue; only growth is guarded,
		// since a negative direction or speed never reaches this bound.
		var newOffsetX = (prevOffset.x >= float.MaxValue - deltaX ? 
			0 : prevOffset.x + deltaX);
		var newOffsetY = (prevOffset.y >= float.MaxValue - deltaY ? 
			0 : prevOffset.y + deltaY);
		m_cachedMaterial.SetTextureOffset(texturePropertyName, new Vector2(newOffsetX, newOffsetY));
	}
}
