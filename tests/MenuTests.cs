/*
 * Drives the title, character-select and About scenes through frames, held keys and button clicks,
 * then checks the selected object, the level loaded, the log and shared statics such as
 * Menu.SelectedLevel and LevelManager.BoySelected. Each test sets a static before building its
 * scene so the test can see the scene overwrite it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Invokes the onClick listeners directly instead of simulating a pointer; GameObject.Find only
    /// returns active objects, so the button must be active.
    /// </summary>
    static void Click(string name) => GameObject.Find(name).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void KeySelectsStartReturnSubmitsItAndClicksCountAfterTheFirstSecond()
    {
        Menu.SelectedLevel = 3;
        Scenes.Title();
        Run(1);
        // Space moves the selection to Start. The Return and the About click that follow both fall
        // inside the first second, so neither requests a level.
        Run(1, KeyCode.Space);
        Assert.Same(GameObject.Find("Start"), EventSystem.currentSelectedGameObject);
        Run(1, KeyCode.Return);
        Click("About");
        Assert.False(Host.LevelRequested);
        // Past the one-second mark, Return on the still-selected Start loads level 2 and resets
        // SelectedLevel from 3 to 0; About then logs its event and loads level 3.
        Run(62);
        Run(1, KeyCode.Return);
        Assert.Equal(0, Menu.SelectedLevel);
        Assert.Equal(2, Application.loadedLevel);
        Click("About");
        Assert.Contains("Analytics: ClickedAbout", Log);
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void TitleMusicLoopsIn2DAndReplacesTheMusicBefore()
    {
        var before = new GameObject("OldMusic").AddComponent<AudioSource>();
        SoundManager.Instance.PlayBackgroundMusic(before);
        Scenes.Title();
        Run(1);
        var music = Object.FindObjectOfType<BackgroundMusic>().GetComponent<AudioSource>();
        Assert.Equal("TitleMusic", music.clip.name);
        // A spatialBlend of 0 is fully 2D in Unity.
        Assert.True(music.isPlaying && music.loop && music.spatialBlend == 0);
        Assert.False(before.isPlaying);
    }

    [Fact]
    public void ChoosingTheGirlLogsItAndFadesForASecondBeforeLevel1()
    {
        LevelManager.BoySelected = true;
        Scenes.CharSelect();
        Run(1);
        Click("Girl");
        Assert.Contains("Analytics: ChoseGender isBoy=False", Log);
        Assert.False(LevelManager.BoySelected);
        // Thirty frames into the one-second fade the text is half transparent; 61 frames in total
        // pass the second and load level 1.
        Run(30);
        Assert.Equal(0.5f, GameObject.Find("ChooseText").GetComponent<Text>().color.a, 2);
        Assert.False(Host.LevelRequested);
        Run(31);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void AboutWaitsHalfASecondAndForHeldKeysThenAPressLoadsTitle()
    {
        Scenes.About();
        Run(20);
        // Space is held through frames 21 to 40, so the half-second wait is over while a key is
        // still down; only the fresh press after one free frame requests level 0.
        Run(20, KeyCode.Space);
        Assert.False(Host.LevelRequested);
        Run(1);
        Run(1, KeyCode.Space);
        Assert.True(Host.LevelRequested);
        Assert.Equal(0, Application.loadedLevel);
    }
}
