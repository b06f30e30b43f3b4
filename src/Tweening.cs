using UnityEngine;

/// <summary>
/// Easing equations (Robert Penner's): t is the time so far, b the start value, c the change and
/// d the duration.
/// </summary>
public static class Tweening
{
    public enum Equations
    {
        Linear,
        ElasticEaseOut,
    }

    public static float Tween(Equations equation, float t, float b, float c, float d)
    {
        switch (equation)
        {
            case Equations.ElasticEaseOut:
                return ElasticEaseOut(t, b, c, d);
            default:
                return Linear(t, b, c, d);
        }
    }

    static float Linear(float t, float b, float c, float d)
    {
        return c * t / d + b;
    }

    /// <summary>
    /// Overshoots the end and settles on it in decaying waves, period 0.3 of the duration.
    /// </summary>
    static float ElasticEaseOut(float t, float b, float c, float d)
    {
        if (t <= 0f)
            return b;
        t /= d;
        if (t >= 1f)
            return b + c;

        float p = d * 0.3f;
        float s = p / 4f;
        return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
    }
}
