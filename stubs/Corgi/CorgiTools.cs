// Stands in for the Corgi Engine (which is not rebuilt here): the helpers the game's scripts call,
// an animator bool setter and coroutines that move an object or fade a UI graphic.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class CorgiTools
{
    /// <summary>
    /// Sets the animator's bool parameter; does nothing without an animator.
    /// </summary>
    public static void UpdateAnimatorBool(Animator animator, string parameterName, bool value)
    {
        if (animator != null)
        {
            animator.SetBool(parameterName, value);
        }
    }

    /// <summary>
    /// Moves the object from pointA to pointB over duration seconds, ending exactly at pointB.
    /// </summary>
    public static IEnumerator MoveFromTo(GameObject movingObject, Vector3 pointA, Vector3 pointB, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            if (movingObject == null)
            {
                yield break;
            }
            movingObject.transform.position = Vector3.Lerp(pointA, pointB, elapsed / duration);
            yield return null;
            elapsed += Time.deltaTime;
        }
        if (movingObject != null)
        {
            movingObject.transform.position = pointB;
        }
    }

    public static IEnumerator FadeImage(Image target, float duration, Color color)
    {
        return FadeGraphic(target, duration, color);
    }

    public static IEnumerator FadeText(Text target, float duration, Color color)
    {
        return FadeGraphic(target, duration, color);
    }

    /// <summary>
    /// Eases the graphic's colour from its current value to the given one over duration seconds,
    /// ending exactly at it.
    /// </summary>
    static IEnumerator FadeGraphic(Graphic target, float duration, Color color)
    {
        if (target == null)
        {
            yield break;
        }
        Color start = target.color;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            target.color = Color.Lerp(start, color, elapsed / duration);
            yield return null;
            if (target == null)
            {
                yield break;
            }
            elapsed += Time.deltaTime;
        }
        target.color = color;
    }
}
