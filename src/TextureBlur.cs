/*
 * Blurs the texture of a sprite or other renderer with a repeated box blur and swaps in the
 * blurred copy. BlurObject picks either the sprite texture or the material's main texture and
 * passes it to BlurTexture. BlurTexture copies that texture through a RenderTexture into an RGBA32
 * texture, runs fastblur on its pixel array the given number of times, and uploads the result.
 * Results are stored in and reused from TextureBlurCache, keyed by texture name, iteration count
 * and radius. The component blurs its own object once, in Start, with its inspector values.
 */
using System.IO;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class TextureBlur : MonoBehaviour
{
    static int maxWidth;
    static int maxHeight;

    /// <summary>
    /// Number of times fastblur runs over the pixels; each pass blurs the previous result further.
    /// </summary>
    [Range(1, 10)]
    public int Iterations = 1;

    /// <summary>
    /// Half-width in pixels of the box window; the window spans 2 * Radius + 1 pixels.
    /// </summary>
    [Range(1, 100)]
    public int Radius = 1;

    // Use this for initialization
    void Start() 
    {
        // Runs once when the component starts, so later changes to Iterations or Radius have no
        // effect until BlurObject is called again.
        BlurObject(gameObject, Iterations, Radius);
    }

    private static T[] ExpandArray<T>(T[] source, int minLength)
    {
        if (source != null && source.Length >= minLength)
            return source;
        else
            return new T[minLength];
    }
    
	/// <summary>
	/// Blurs pix in place with a separable box blur. A horizontal pass writes per-channel averages
	/// into four int arrays, then a vertical pass over those arrays writes back into pix. Each pass
	/// keeps running sums and, at each step, adds the pixel entering the window and subtracts the
	/// one leaving, so the cost per pixel does not grow with radius. Indices past an edge are
	/// clamped, which repeats the border pixel. pix must hold w * h pixels in row order.
	/// </summary>
	public static void fastblur (Color32[] pix, int w, int h, int radius)
	{
	    // A radius of 0 or less leaves pix untouched.
	    if (radius < 1)
	    {
	        return;
	    }
	    var wh = w * h;

        var reds = new int[wh];
        var greens = new int[wh];
        var blues = new int[wh];
        var alphas = new int[wh];

        var entering = new int[Mathf.Max(w, h)];
        var leaving = new int[Mathf.Max(w, h)];
        
        var wm1 = w - 1;
        var hm1 = h - 1;
        // Window size; for example, radius 2 gives 5 pixels.
        var div = radius + radius + 1;

        Color32 p1, p2;
        int sumR, sumG, sumB, sumA, i, y, yp, yi, yw, x, ri, gi;
        // dv[s] = s / div is a lookup for the average of a window sum. A sum is at most 255 * div,
        // so 256 * div entries cover it; with div 5, a sum of 1275 maps to 255.
        byte[] dv = new byte[256 * div];

        for (i = 0; i < 256 * div; i++)
                dv[i] = (byte)(i / div);

        yw = yi = 0;
        for (y = 0; y < h; y++) {
                sumB = sumG = sumR = sumA = 0;
                // Seeds the window for x = 0. Indices below 0 clamp to the first pixel, so with
                // radius 2, pixel 0 is counted three times.
                for (i = -radius; i <= radius; i++) {
                        p1 = pix[yi + Mathf.Min (wm1, Mathf.Max (i, 0))];
                        sumR += p1.r;
                        sumG += p1.g;
                        sumB += p1.b;
                        sumA += p1.a;
                }
                for (x = 0; x < w; x++) {
                        reds[yi] = dv [sumR];
                        greens[yi] = dv [sumG];
                        blues[yi] = dv [sumB];
                        alphas[yi] = dv [sumA];

                        // The indices of the pixel entering and the pixel leaving the window are
                        // the same for every row. They are filled on the first row, just before
                        // they are read in the same step.
                        if (y == 0) {
                                entering [x] = Mathf.Min (x + radius + 1, wm1);
                                leaving [x] = Mathf.Max (x - radius, 0);
                        }

                        // Slides the window for the next x: adds the pixel at x + radius + 1 and
                        // drops the one at x - radius, both clamped to the row.
                        p1 = pix [yw + entering [x]];
                        p2 = pix [yw + leaving [x]];

                        sumR += p1.r - p2.r;
                        sumG += p1.g - p2.g;
                        sumB += p1.b - p2.b;
                        sumA += p1.a - p2.a;
                        yi++;
                }
                // yw is the index of the next row's first pixel; yi has already advanced by w
                // inside the loop.
                yw += w;
        }

        for (x = 0; x < w; x++) {
                sumB = sumG = sumR = sumA = 0;
                // yp starts radius rows above the top; clamping it to 0..hm1 * w repeats the top
                // and bottom rows.
                yp = -radius * w;
                for (i = -radius; i <= radius; i++) {
                        yi = Mathf.Min (hm1 * w, Mathf.Max (0, yp)) + x;
                        sumR += reds [yi];
                        sumG += greens [yi];
                        sumB += blues [yi];
                        sumA += alphas [yi];
                        yp += w;
                }
                yi = x;
                for (y = 0; y < h; y++) {
                        // The horizontal results are read only from the int arrays, so overwriting
                        // pix here does not disturb later columns.
                        pix [yi] = new Color32 (dv [sumR], dv [sumG], dv [sumB], dv [sumA]);
                        if (x == 0) {
                                // The same two arrays are reused for rows, stored as row offsets
                                // (times w). Their length of Max(w, h) covers both passes.
                                entering [y] = Mathf.Min (y + radius + 1, hm1) * w;
                                leaving [y] = Mathf.Max (y - radius, 0) * w;
                        }

                        ri = x + entering [y];
                        gi = x + leaving [y];

                        sumR += reds [ri] - reds [gi];
                        sumG += greens [ri] - greens [gi];
                        sumB += blues [ri] - blues [gi];
                        sumA += alphas [ri] - alphas [gi];
                        yi += w;
                }
        }
	}

    /// <summary>
    /// Does nothing unless iterations and radius are both positive. A SpriteRenderer with a sprite
    /// takes precedence. Otherwise the main texture of the Renderer's material is replaced, and a
    /// null main texture leaves the object unchanged.
    /// </summary>
    public static void BlurObject(GameObject gameObject, int iterations, int radius)
    {
        if (iterations <= 0 || radius <= 0)
        {
            return;
        }

        SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null && spriteRenderer.sprite != null)
        {
            Texture2D blurTexture = BlurTexture(spriteRenderer.sprite.texture, iterations, radius);
            // Sprite.Create takes the pivot as a fraction, so the pixel pivot is divided by the
            // sprite's rect size.
            Vector2 pivot = new Vector2(spriteRenderer.sprite.pivot.x / spriteRenderer.sprite.rect.width, spriteRenderer.sprite.pivot.y / spriteRenderer.sprite.rect.height);
            // The new sprite keeps the old rect and pixels per unit; for example, a pivot of (32,
            // 16) in a 64 x 32 rect becomes (0.5, 0.5).
            Sprite newSprite = Sprite.Create(blurTexture, spriteRenderer.sprite.rect, pivot, spriteRenderer.sprite.pixelsPerUnit);
            spriteRenderer.sprite = newSprite;
        }
        else
        {
            Material mat = gameObject.GetComponent<Renderer>().material;
            if (mat.mainTexture == null)
            {
                return;
            }
            mat.mainTexture = BlurTexture((Texture2D)mat.mainTexture, iterations, radius);
        }
    }

    /// <summary>
    /// Returns the cached texture for this name, blurs and radius if one exists; otherwise it
    /// builds, caches and returns a new one. The source is drawn into a temporary RenderTexture
    /// with Graphics.Blit and read back with ReadPixels, which reads from the active RenderTexture,
    /// so the pixels come from the GPU copy rather than from the source texture's own data.
    /// </summary>
    public static Texture2D BlurTexture(Texture2D sourceTexture, int blurs, int radius)
    {
        Texture2D cachedResult = TextureBlurCache.Fetch(sourceTexture.name, blurs, radius);
        if (cachedResult != null)
        {
            return cachedResult;
        }

        print(string.Format("Bluring texture {0} with {1} blurs at {2} radius", sourceTexture.name, blurs, radius));

        Texture2D result = new Texture2D (sourceTexture.width, sourceTexture.height, TextureFormat.RGBA32, false);
        RenderTexture rTex = new RenderTexture (sourceTexture.width, sourceTexture.height, 24);
        Graphics.Blit (sourceTexture, rTex);
        RenderTexture.active = rTex;
        result.ReadPixels (new Rect (0, 0, sourceTexture.width, sourceTexture.height), 0, 0);
        // Restores the default render target before the temporary one is destroyed.
        RenderTexture.active = null;
        Object.DestroyImmediate (rTex);

        Color32[] pix = result.GetPixels32();

        // Each pass blurs the output of the previous one in place.
        for (int i = 0; i < blurs; i++)
        {
            fastblur(pix, sourceTexture.width, sourceTexture.height, radius);
        }

        result.SetPixels32(pix);
        // Uploads the changed pixels to the GPU; false skips mipmap generation.
        result.Apply(false);

        // The key is the source texture's name, so any later request for a texture with that name
        // and the same settings gets this result.
        TextureBlurCache.Add(sourceTexture.name, blurs, radius, result);

        return result;
    }
}
