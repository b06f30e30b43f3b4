using UnityEngine;
using System.Globalization;

/// <summary>
/// The game's analytics events. The analytics service is not here, so each event is written to
/// the log as one line: "Analytics: <event> <name>=<value> ...".
/// </summary>
public static class AnalyticsManager
{
    static string levelName;
    static float levelStartTime;

    /// <summary>
    /// Remembers the level and the time it began, for FinishLevel.
    /// </summary>
    public static void StartLevel(string levelName, bool isMiniGame = false)
    {
        AnalyticsManager.levelName = levelName;
        levelStartTime = Time.time;
        Log("StartLevel level=" + levelName + " miniGame=" + isMiniGame);
    }

    /// <summary>
    /// Names the level that StartLevel began and the seconds since (rounded to hundredths).
    /// </summary>
    public static void FinishLevel(bool quit = false)
    {
        float seconds = (float)System.Math.Round((Time.time - levelStartTime) * 100f) / 100f;
        Log("FinishLevel level=" + levelName + " seconds=" + seconds.ToString(CultureInfo.InvariantCulture) + " quit=" + quit);
    }

    public static void ChoseGender(bool isBoy)
    {
        Log("ChoseGender isBoy=" + isBoy);
    }

    public static void ClickedAbout()
    {
        Log("ClickedAbout");
    }

    public static void Factoid(string text)
    {
        Log("Factoid text=" + text);
    }

    public static void RescuedSailors(int count)
    {
        Log("RescuedSailors count=" + count);
    }

    public static void ShotDown(int x)
    {
        Log("ShotDown x=" + x);
    }

    static void Log(string line)
    {
        Debug.Log("Analytics: " + line);
    }
}
