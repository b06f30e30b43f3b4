/*
 * Drives the height density of the scene's GlobalFog from the nearest of all GlobalFogRadius
 * instances. Instances register in a shared static list while alive. Every frame Update clears a
 * shared flag, and the first LateUpdate to run does the work for all of them. Fog is densest
 * inside the nearest instance's inner radius and thinnest beyond its outer radius.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityStandardAssets.ImageEffects;

public class GlobalFogRadius : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; it makes the nearest-influence search run once per frame rather
    /// than once per instance.
    /// </summary>
    private static bool _updated = false;
    private static List<GlobalFogRadius> _radii = new List<GlobalFogRadius>();

    [Range(0.001f, 10f)]
    public float MinimumFogSetting;
    [Range(0.001f, 10f)]
    public float MaximumFogSetting;

    public float InnerRadius;
    public float OuterRadius;

    private GlobalFog GlobalFog;

    void OnDrawGizmosSelected ()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, InnerRadius);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, OuterRadius);
    }

    void Awake()
    {
        _radii.Add(this);

        GlobalFog = GameObject.FindObjectOfType<GlobalFog>();
    }

    void OnDestroy()
    {
        _radii.Remove(this);
    }

	void Update ()
    {
        // Update runs before any LateUpdate in a frame, so clearing the flag here re-arms exactly
        // one computation.
        _updated = false;
	}

    void LateUpdate()
    {
        if (_updated)
            return;

        _updated = true;

        float? minDistance = null;
        GlobalFogRadius nearestInfluence = null;

        foreach (GlobalFogRadius radius in _radii)
        {
            // Destroyed instances leave the static list in OnDestroy; one that compares equal to
            // null is skipped.
            if (radius == null)
                continue;

            Vector3 delta = radius.transform.position - GlobalFog.transform.position;
            // Depth is ignored, so distance is measured in the x/y plane only.
            delta.z = 0f;

            // minDistance is only read after nearestInfluence is set, so .Value never runs on a
            // null.
            if (nearestInfluence == null || delta.magnitude < minDistance.Value)
            {
                nearestInfluence = radius;
                minDistance = delta.magnitude;
            }
        }

        if (!nearestInfluence)
            return;

        // InverseLerp clamps to 0..1. For example, with inner 5, outer 15 and a distance of 10, t
        // is 0.5 and density lands midway between Maximum and Minimum. At a distance of 5 or less,
        // density stays at MaximumFogSetting.
        float t = Mathf.InverseLerp(nearestInfluence.InnerRadius, nearestInfluence.OuterRadius, minDistance.Value);
        GlobalFog.heightDensity = Mathf.Lerp(nearestInfluence.MaximumFogSetting, nearestInfluence.MinimumFogSetting, t);
    }
}
