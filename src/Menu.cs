/*
 * Menu buttons store the chosen level in a static field that later scenes read, then load
 * character select or the about screen. Both handlers ignore clicks during the scene's first
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    private float thisTime = 0f;
    /// <summary>
    /// Static, so the value outlives this scene; TeleporterIn reads it after the scene loads.
    /// </summary>
    public static int SelectedLevel;

	void Start ()
    {
        Time.timeScale = 1f;
	}
	
    void Update()
    {
        thisTime += Time.deltaTime;
    }

    public void StartGame(int levelid)
    {
        // Clicks arriving within one second of scene start are dropped. Start resets timeScale
        // first so that this timer actually advances.
        if (thisTime < 1f)
            return;

        SelectedLevel = levelid;
        Application.LoadLevel((int)GameLevels.CharSelect);
    }

	public void About()
	{
        if (thisTime < 1f)
            return;

        AnalyticsManager.ClickedAbout();

        Application.LoadLevel((int)GameLevels.AboutScreen);
	}
}
