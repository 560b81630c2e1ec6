/*
 * Recolours the texture shown by its GameObject's renderer by rewriting the hue of every pixel
 * that is neither fully transparent nor pure black. UpdateTexture, run from Awake or on demand,
 * grabs the material's main texture once and copies it into a private Texture2D. It converts each
 * pixel to integer HSL with getHSL, then either replaces the hue with hue or shifts it by tilthue.
 * It converts back with getColorFromHSLArray and assigns the copy to the material. The pass runs
 * only when one of the four apply flags is set, and pixels are rewritten only when applyHue is
 * set. Because the copy is kept and edited in place, repeated calls start from the last result,
 * not from the original.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureHue : MonoBehaviour
{
    [SerializeField]
    public int hue = 0;
    [SerializeField]
    public int tilthue = 0;
    [SerializeField]
    public int saturation;
    [SerializeField]
    public int lightness;
    [SerializeField]
    public int aplha;
    [SerializeField]
    public bool monoChromeEnabled = true;

    [SerializeField]
    public bool applyHue = false;
    [SerializeField]
    public bool applySaturation = false;
    [SerializeField]
    public bool applyLightness = false;
    [SerializeField]
    public bool applyLAlpha = false;

    /// <summary>
    /// Source texture, fetched once from the material and only read from.
    /// </summary>
    private Texture2D textureOriginal = null;
    /// <summary>
    /// Working copy that is edited and assigned to the material; it is created on the first pass
    /// and reused afterwards.
    /// </summary>
    private Texture2D texture2D = null;

    /// <summary>
    /// Scale of the integer saturation and lightness values in getHSL and getColorFromHSLArray: 0
    /// to 255.
    /// </summary>
    private int maxLightness = 255;

    /// <summary>
    /// The edited copy, or null until a pass with an apply flag has run.
    /// </summary>
    public Texture texture
    {
        get
        {
            return texture2D;
        }
    }

    void Awake()
    {
        UpdateTexture();
    }

    /// <summary>
    /// The whole pass holds a lock on this component, and any exception inside it is logged rather
    /// than thrown.
    /// </summary>
    public void UpdateTexture()
    {
        lock (this)
        {
            if (applyHue || applySaturation || applyLightness || applyLAlpha)
            {
                try
                {
                    // Both lookups run, and when the second succeeds it overwrites what the
                    // SpriteRenderer gave. If neither succeeds, textureOriginal stays null and the
                    // GetPixels call below throws into the outer catch.
                    if (textureOriginal == null)
                    {
                        try
                        {
                            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
                            textureOriginal = (Texture2D)spriteRenderer.material.mainTexture;
                        }
                        catch (Exception ex)
                        {
                            Debug.Log("TextureHue: SpriteRenderer material exception: " + ex);
                        }
                        try
                        {
                            textureOriginal = (Texture2D)gameObject.renderer.material.mainTexture;
                        }
                        catch (Exception ex)
                        {
                            Debug.Log("TextureHue: Renderer material exception: " + ex);
                        }
                    }

                    // The copy keeps the original size and pixels and is made only once, so later
                    // calls edit the previous result.
                    if (texture2D == null)
                    {
                        Color[] originalPixels = textureOriginal.GetPixels();
                        texture2D = new Texture2D(textureOriginal.width, textureOriginal.height);
                        texture2D.SetPixels(textureOriginal.GetPixels());
                    }
                    Color[] pixels = texture2D.GetPixels();
                    for (int i = 0; i < pixels.Length; i++)
                    {
                        // Fully transparent pixels and pure black pixels are left unchanged.
                        if (pixels[i].a > 0)
                        {
                            if (pixels[i].r != 0 || pixels[i].g != 0 || pixels[i].b != 0)
                            {
                                bool debugPixel = false;
                                // Every 10000th pixel index is logged before and after editing.
                                if (i % 10000 == 0)
                                {
                                    if (pixels[i].r != 0 || pixels[i].g != 0 || pixels[i].b != 0)
                                    {
                                        debugPixel = true;
                                        Debug.Log("TextureHue: original pixel " + i + " => red=" + pixels[i].r + ", green=" + pixels[i].g + ", blue=" + pixels[i].b + ".");
                                    }
                                }
                                int[] hsl = getHSL(pixels[i]);
                                // getHSL returns a negative hue for reds whose blue exceeds green,
                                // for example -30 for (0.5, 0, 0.25); with tilthue 0 the wrap
                                // below turns that into 330.
                                if (monoChromeEnabled)
                                {
                                    hsl[0] = hue;
                                }
                                else
                                {
                                    hsl[0] += tilthue;
                                    // Example: hue 350 plus tilthue 30 gives 380, which wraps to
                                    // 20.
                                    while(hsl[0] < 0)
                                    {
                                        hsl[0] += 360;
                                    }
                                    while (hsl[0] > 359)
                                    {
                                        hsl[0] -= 360;
                                    }
                                }
                                if (applyHue)
                                {
                                    // hsl[1] and hsl[2] pass through unchanged, so only the hue of
                                    // the pixel changes, apart from rounding on the 0..255 scale.
                                    pixels[i] = getColorFromHSLArray(hsl);
                                }
                                if (applySaturation)
                                { }
                                if (applyLightness)
                                { }
                                if (applyLAlpha)
                                { }
                                if (i % 10000 == 0 && debugPixel)
                                {
                                    Debug.Log("TextureHue: edited pixel " + i + " => red=" + pixels[i].r + ", green=" + pixels[i].g + ", blue=" + pixels[i].b + ".");
                                }
                            }
                        }
                    }

                    // Apply uploads the edited pixels; without it the material would keep showing
                    // the earlier GPU copy.
                    texture2D.SetPixels(pixels);
                    texture2D.Apply();
                    try
                    {
                        // The copy is assigned to both the SpriteRenderer material and the
                        // renderer material, and each failure is logged separately so one does not
                        // block the other.
                        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
                        spriteRenderer.material.mainTexture = texture2D;
                    }
                    catch (Exception ex)
                    {
                        Debug.Log("TextureHue: SpriteRenderer material exception: " + ex);
                    }
                    try
                    {
                        gameObject.renderer.material.mainTexture = texture2D;
                    }
                    catch (Exception ex)
                    {
                        Debug.Log("TextureHue: Renderer material exception: " + ex);
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log("TextureHue: Could not apply texture color changes. Exception: " + ex);
                }
            }
        }
    }

    /// <summary>
    /// Converts a colour to {hue, saturation, lightness}, with hue in degrees and the other two on
    /// the 0..maxLightness scale. The branches pick the largest channel (red wins ties, then green)
    /// and the smallest. Hue is 60 times the difference of the other two channels over (max - min),
    /// plus 0, 120 or 240. It is not wrapped, so reds with blue above green come out negative.
    /// Lightness is (max + min) / 2 scaled to 255.
    /// </summary>
    public int[] getHSL(Color color)
    {
        int[] hsl = new int[3] { 0, 0, 0 };
        if (color.r >= color.g && color.r >= color.b)
        {
            if (color.g < color.b)
            {
                hsl[0] = (int)Mathf.Round(60f * (color.g - color.b) / (color.r - color.g));
            }
            // A grey (all channels equal) keeps hue 0 rather than dividing zero by zero.
            else if (color.r > color.b)
            {
                hsl[0] = (int)Mathf.Round(60f * (color.g - color.b) / (color.r - color.b));
            }
        }
        else if (color.g >= color.b)
        {
            if (color.r < color.b)
            {
                hsl[0] = (int)Mathf.Round(60f * (color.b - color.r) / (color.g - color.r)) + 120;
            }
            else
            {
                hsl[0] = (int)Mathf.Round(60f * (color.b - color.r) / (color.g - color.b)) + 120;
            }
        }
        else if (color.r < color.g)
        {
            hsl[0] = (int)Mathf.Round(60f * (color.r - color.g) / (color.b - color.r)) + 240;
        }
        else
        {
            hsl[0] = (int)Mathf.Round(60f * (color.r - color.g) / (color.b - color.g)) + 240;
        }
        // Example: (0.5, 0, 0.25) has max 0.5 and min 0, so lightness is round(127.5 / 2) =
        // round(63.75) = 64.
        if (color.r >= color.g && color.r >= color.b)
        {
            if (color.g < color.b)
            {
                hsl[2] = (int)Mathf.Round((maxLightness * color.r + maxLightness * color.g) / 2);
            }
            else
            {
                hsl[2] = (int)Mathf.Round((maxLightness * color.r + maxLightness * color.b) / 2);
            }
        }
        else if (color.g >= color.b)
        {
            if (color.r < color.b)
            {
                hsl[2] = (int)Mathf.Round((maxLightness * color.g + maxLightness * color.r) / 2);
            }
            else
            {
                hsl[2] = (int)Mathf.Round((maxLightness * color.g + maxLightness * color.b) / 2);
            }
        }
        else if (color.r < color.g)
        {
            hsl[2] = (int)Mathf.Round((maxLightness * color.b + maxLightness * color.r) / 2);
        }
        else
        {
            hsl[2] = (int)Mathf.Round((maxLightness * color.b + maxLightness * color.g) / 2);
        }

        // Saturation divides 255 * (max - min) by 2L/255 up to half lightness and by 2 - 2L/255
        // above it. maxLightness / 2 is integer division, 127, so lightness 128 and above take the
        // second divisor. Example: (0.5, 0, 0) has lightness 64, giving 127.5 / (128 / 255) = 254.
        if (color.r >= color.g && color.r >= color.b)
        {
            if (color.g < color.b)
            {
                if (hsl[2] <= maxLightness / 2)
                {
                    hsl[1] = (int)Mathf.Round((maxLightness * color.r - maxLightness * color.g) / (2f * hsl[2] / (maxLightness)));
                }
                else
                {
                    hsl[1] = (int)Mathf.Round((maxLightness * color.r - maxLightness * color.g) / (2f - 2f * hsl[2] / (maxLightness)));
                }
            }
            // A grey keeps saturation 0; for white the divisor below would be zero.
            else if (color.r > color.b)
            {
                if (hsl[2] <= maxLightness / 2)
                {
                    hsl[1] = (Int32)Mathf.Round((maxLightness * color.r - maxLightness * color.b) / (2f * hsl[2] / (maxLightness)));
                }
                else
                {
                    hsl[1] = (Int32)Mathf.Round((maxLightness * color.r - maxLightness * color.b) / (2f - 2f * hsl[2] / (maxLightness)));
                }
            }
        }
        else if (color.g >= color.b)
        {
            if (color.r < color.b)
            {
                if (hsl[2] <= maxLightness / 2)
                {
                    hsl[1] = (Int32)Mathf.Round((maxLightness * color.g - maxLightness * color.r) / (2f * hsl[2] / (maxLightness)));
                }
                else
                {
                    hsl[1] = (Int32)Mathf.Round((maxLightness * color.g - maxLightness * color.r) / (2f - 2f * hsl[2] / (maxLightness)));
                }
            }
            else
            {
                if (hsl[2] <= maxLightness / 2)
                {
                    hsl[1] = (Int32)Mathf.Round((maxLightness * color.g - maxLightness * color.b) / (2f * hsl[2] / (maxLightness)));
                }
                else
                {
                    hsl[1] = (Int32)Mathf.Round((maxLightness * color.g - maxLightness * color.b) / (2f - 2f * hsl[2] / (maxLightness)));
                }
            }
        }
        else if (color.r < color.g)
        {
            if (hsl[2] <= maxLightness / 2)
            {
                hsl[1] = (Int32)Mathf.Round((maxLightness * color.b - maxLightness * color.r) / (2f * hsl[2] / (maxLightness)));
            }
            else
            {
                hsl[1] = (Int32)Mathf.Round((maxLightness * color.b - maxLightness * color.r) / (2f - 2f * hsl[2] / (maxLightness)));
            }
        }
        else
        {
            if (hsl[2] <= maxLightness / 2)
            {
                hsl[1] = (Int32)Mathf.Round((maxLightness * color.b - maxLightness * color.g) / (2f * hsl[2] / (maxLightness)));
            }
            else
            {
                hsl[1] = (Int32)Mathf.Round((maxLightness * color.b - maxLightness * color.g) / (2f - 2f * hsl[2] / (maxLightness)));
            }
        }

        return hsl;
    }

    /// <summary>
    /// Reverses getHSL on the same 0..255 scale. It computes chroma C = (1 - |2L/255 - 1|) * S, X =
    /// C * (1 - |(H/60) mod 2 - 1|) and m = L - C/2. The hue's 60-degree sector decides which
    /// channel gets C, X or 0, then m is added and the result is divided by 255. Example: hue 0,
    /// saturation 254, lightness 64 gives C = 127, X = 0, m = 0, so the colour is (127/255, 0, 0).
    /// </summary>
    public Color getColorFromHSLArray(int[] hsl)
    {
        int chromaValue = (int)Mathf.Round((1 - Mathf.Abs(2f * hsl[2] / maxLightness - 1)) * hsl[1]);
        int xValue = (int)Mathf.Round(chromaValue * (1 - Mathf.Abs((hsl[0] / 60f) % 2 - 1)));
        int matchValue = (int)Mathf.Round(hsl[2] - chromaValue / 2f);
        try
        {
            int[] rgb;
            // Sector upper bounds are inclusive, so hue 360 still falls in the last sector and
            // anything above 360 throws.
            if (hsl[0] <= 60)
            {
                rgb = new int[3] { (chromaValue + matchValue), (xValue + matchValue), (0 + matchValue) };
            }
            else if (hsl[0] <= 120)
            {
                rgb = new int[3] { (xValue + matchValue), (chromaValue + matchValue), (0 + matchValue) };
            }
            else if (hsl[0] <= 180)
            {
                rgb = new int[3] { (0 + matchValue), (chromaValue + matchValue), (xValue + matchValue) };
            }
            else if (hsl[0] <= 240)
            {
                rgb = new int[3] { (0 + matchValue), (xValue + matchValue), (chromaValue + matchValue) };
            }
            else if (hsl[0] <= 300)
            {
                rgb = new int[3] { (xValue + matchValue), (0 + matchValue), (chromaValue + matchValue) };
            }
            else if (hsl[0] <= 360)
            {
                rgb = new int[3] { (chromaValue + matchValue), (0 + matchValue), (xValue + matchValue) };
            }
            else
            {
                throw new Exception("TextureHue.hue is out of range [0,359]");
            }
            // Channel values are on 0..255 and are scaled to Unity's 0..1 range.
            return new Color((rgb[0] / 255f), (rgb[1] / 255f), (rgb[2] / 255f));
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
