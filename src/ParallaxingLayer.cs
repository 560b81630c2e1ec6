/*
 * Moves one layer by a scaled share of a camera delta. Per axis, it either shifts the layer's
 * local position within a clamp or scrolls its main texture offset. Awake caches the transform
 * and, when a renderer exists, its material. After that, updateParallaxing is called with each
 * camera movement.
 */
using UnityEngine;

/// <summary>
/// Class that handles parallax scrolling in the menu panel.
/// </summary>
public class ParallaxingLayer : MonoBehaviour {

    public enum ParallaxStyle { materialOffset = 0, positionOffset = 1 };

    public Vector2 parallaxingAmount = Vector2.zero;
    public Vector2 maxParallaxOffset = Vector2.zero;
    public ParallaxStyle xParallaxStyle;
    public ParallaxStyle yParallaxStyle = ParallaxStyle.positionOffset;

    public Material cachedMaterial;
    private Transform cachedTransform;

    void Awake() {
        cachedTransform = transform;
        if (gameObject.renderer) {
            cachedMaterial = gameObject.renderer.material;
        }
    }

    public void updateParallaxing(Vector2 camDelta) {
        // Each axis is scaled separately: camDelta (2, 1) with parallaxingAmount (0.5, 0) gives
        // delta (1, 0), so only x moves.
        Vector2 delta = new Vector2(camDelta.x * parallaxingAmount.x, camDelta.y * parallaxingAmount.y);
        Vector3 newPos = new Vector3(cachedTransform.localPosition.x + delta.x, cachedTransform.localPosition.y + delta.y, cachedTransform.localPosition.z);
        Vector2 materialOffset = Vector2.zero;

        // With no material, or one without _MainTex, materialOffset stays zero.
        if (cachedMaterial != null && cachedMaterial.HasProperty("_MainTex")) {
            materialOffset = cachedMaterial.GetTextureOffset("_MainTex") + delta;
        }
        switch (xParallaxStyle) {
            case ParallaxStyle.positionOffset:
                // The clamp is symmetric around the parent's origin: with maxParallaxOffset.x at
                // 3, a newPos.x of -4.2 becomes -3.
                if (Mathf.Abs(newPos.x) > maxParallaxOffset.x) {
                    newPos.x = (newPos.x > 0) ? maxParallaxOffset.x : -maxParallaxOffset.x;
                }
                // Only x is written here, so the y switch below can apply its own style
                // independently.
                cachedTransform.localPosition = new Vector3(newPos.x, cachedTransform.localPosition.y, cachedTransform.localPosition.z);
                break;
            case ParallaxStyle.materialOffset:
                cachedMaterial.SetTextureOffset("_MainTex", new Vector2(materialOffset.x, cachedMaterial.mainTextureOffset.y));
                break;
        }

        switch (yParallaxStyle) {
            case ParallaxStyle.positionOffset:
                if (Mathf.Abs(newPos.y) > maxParallaxOffset.y) {
                    newPos.y = (newPos.y > 0) ? maxParallaxOffset.y : -maxParallaxOffset.y;
                }
                cachedTransform.localPosition = new Vector3(cachedTransform.localPosition.x, newPos.y, cachedTransform.localPosition.z);
                break;
            case ParallaxStyle.materialOffset:
                cachedMaterial.SetTextureOffset("_MainTex", new Vector2(cachedMaterial.mainTextureOffset.x, materialOffset.y));
                break;
        }
    }
}
