/*
 * On Start, finds every TextureBlurTarget and walks each one's transform tree, blurring every
 * object by its z distance from the camera. Objects nearer than the focus band get the foreground
 * settings, scaled up as they approach the camera. Objects farther than the band get the
 * background settings, scaled up toward BackgroundDistance.
 */
using UnityEngine;

/// <summary>
/// 
/// Recursively loops through all children of every blur target and blurs them all based on their distance from the camera
/// 
/// </summary>
public class TextureBlurCamera : MonoBehaviour {

    public int FocusDistance;

    [Header("Foreground")]
    [Range(1, 10)]
    public int ForegroundIterations;

    [Range(1, 50)]
    public int ForegroundRadius;

    [Header("Background")]
    public int BackgroundDistance;

    [Range(1, 10)]
    public int BackgroundIterations;

    [Range(1, 50)]
    public int BackgroundRadius;

    /// <summary>
    /// Half-width of the unblurred band around FocusDistance; with FocusDistance 10, objects at z
    /// distance 9 to 11 stay sharp.
    /// </summary>
    private int FocusGrace = 1;

    void BlurRecursively(Transform target)
    {
        float dist = target.transform.position.z - transform.position.z;
        if (dist < FocusDistance - FocusGrace)
        {
            // t is clamped and rises from 0 at the focus distance to 1 at the camera; with
            // FocusDistance 10 and dist 2, t = 0.8, so 5 foreground iterations become 4.
            float t = 1 - Mathf.InverseLerp(0, FocusDistance, dist);
            TextureBlur.BlurObject(target.gameObject, Mathf.CeilToInt(t * ForegroundIterations), Mathf.CeilToInt(t * ForegroundRadius));
        }
        else if (dist > FocusDistance + FocusGrace)
        {
            // A t of 0 rounds to 0, and BlurObject then does nothing; any t above 0 rounds up to
            // at least one pass.
            float t = Mathf.InverseLerp(FocusDistance, BackgroundDistance, dist);
            TextureBlur.BlurObject(target.gameObject, Mathf.CeilToInt(t * BackgroundIterations), Mathf.CeilToInt(t * BackgroundRadius));
        }

        // Children are visited whether or not this object was blurred.
        foreach (Transform child in target)
        {
            BlurRecursively(child);
        }
    }

	void Start()
    {
        TextureBlurTarget[] blurTargets = FindObjectsOfType<TextureBlurTarget>();

        foreach(TextureBlurTarget target in blurTargets)
        {
            BlurRecursively(target.transform);
        }
	}
}
