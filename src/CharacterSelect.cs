/*
 * Resets time, waits for a character choice, and records it in analytics and LevelManager. It then
 * fades every listed graphic out over one second and loads Level1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    public Graphic[] FadeGraphics;

    private bool isFadingOut = false;
    private float fadeoutTime = 0f;

    // Use this for initialization
	void Start ()
    {
        // Time.deltaTime scales with timeScale, so the fade below would stall if a paused time
        // scale carried over into this scene.
        Time.timeScale = 1f;
	}
	
	void Update ()
    {
        if (isFadingOut)
        {
            fadeoutTime += Time.deltaTime;

            foreach (Graphic g in FadeGraphics)
            {
                Color c = g.color;
                // Alpha falls linearly from 1 to 0 over one second; for example, at 0.25 s the
                // alpha is 0.75.
                c.a = 1f - fadeoutTime;
                g.color = c;
            }

            // The load is only requested once the full second has passed, so the fade is never cut
            // short.
            if (fadeoutTime > 1f)
            {
                Application.LoadLevel((int)GameLevels.Level1);
            }
        }
	}

    /// <summary>
    /// Public so a UI button can call it; isBoy is passed to both analytics and LevelManager.
    /// </summary>
    public void ChosenCharacter(bool isBoy)
    {
        AnalyticsManager.ChoseGender(isBoy);

        LevelManager.BoySelected = isBoy;

        isFadingOut = true;
    }
}
