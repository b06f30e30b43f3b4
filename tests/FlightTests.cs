/*
 * Plays the flight scenes through Run frames, keys and a simulated pointer. It checks the intro,
 * climbing and banking, damage and fuel bars, height limits, and winning. It also checks losing
 * and restarting at the checkpoint behind the plane, the Catalina rescue count, factoid fading,
 * and the touch arrows. Panels are answered by invoking their button's onClick directly.
 */
using UnitySampleAssets.CrossPlatformInput;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlightTests : GameTest
{
    static FlightGameManager Game => FlightGameManager.Instance;

    /// <summary>
    /// Skips the intro: 40 frames, Space to start, then 30 frames of flight before the aircraft is
    /// returned.
    /// </summary>
    static FlightAircraft Begin(bool catalina)
    {
        Scenes.Flight(catalina);
        Run(40);
        Run(1, KeyCode.Space);
        Run(30);
        return FlightAircraft.Instance;
    }

    /// <summary>
    /// Puts the plane at height 10, so tests can jump straight to a point on the course.
    /// </summary>
    static void Place(float x) => FlightAircraft.Instance.transform.position = new Vector3(x, 10, 0);

    /// <summary>
    /// Invokes the first Button under the panel directly, without going through the event system's
    /// Return handling.
    /// </summary>
    static void Click(GameObject panel) => panel.GetComponentInChildren<Button>().onClick.Invoke();

    [Fact]
    public void GypsyMoth_OpensOnAKey_FliesThroughHazardsAndPickups_WinsAtTheRadome_AndGoesOn()
    {
        Scenes.Flight(false);
        var intro = GameObject.Find("IntroPanel").GetComponent<Image>();
        Run(40);
        Assert.Equal(1, intro.color.a);
        Assert.False(Game.IsPlaying);
        Run(1, KeyCode.Space);
        Assert.True(Game.IsPlaying);

        var fa = FlightAircraft.Instance;
        Run(60, KeyCode.RightArrow, KeyCode.UpArrow);
        Assert.False(intro.gameObject.activeSelf);
        // After 60 frames of Right and Up, the plane is at height 20, offset 10, banked 10
        // degrees, with pitch 1.5. The camera trails 15 behind.
        Assert.Equal(20, fa.transform.position.y, 1);
        Assert.Equal(10, fa.XOffset, 1);
        Assert.Equal(10, fa.transform.eulerAngles.z, 1);
        Assert.Equal(1.5f, fa.GetComponent<AudioSource>().pitch, 2);
        Assert.Equal(fa.transform.position.x - 15, Camera.main.transform.position.x, 2);
        Run(60, KeyCode.DownArrow);
        Assert.Equal(350, fa.transform.eulerAngles.z, 1);
        Assert.Equal(80, fa.Health);
        Assert.Contains("Sound: Crash", Log);

        Run(480, KeyCode.RightArrow);
        Assert.Equal(100, fa.Health);
        Assert.Equal(1, Game.Rescues);
        // The fuel bar width is fuel / 1500 x 200, so a full tank gives 200.
        Assert.Equal(fa.Fuel / 1500 * 200, Game.FuelBar.rectTransform.sizeDelta.x, 2);
        Assert.InRange(fa.Fuel, 1400, 1499);
        Run(900, KeyCode.RightArrow);
        Assert.Equal(40, fa.Health);
        // Health 40 gives a repair bar of 80, the same 200-wide scale (40 / 100 x 200).
        Assert.Equal(80, Game.RepairBar.rectTransform.sizeDelta.x, 2);
        Assert.True(fa.Fire.activeSelf);
        foreach (var sound in new[] { "Seagull", "Thunder", "Flak", "FlyBy" })
            Assert.Contains("Sound: " + sound, Log);
        Run(150, KeyCode.UpArrow);
        // Height is asserted at 25 after holding Up and at 1 after holding Down, and the wake
        // shows only at the low end.
        Assert.Equal(25, fa.transform.position.y);
        Assert.False(fa.Wake.enableEmission);
        Run(160, KeyCode.DownArrow);
        Assert.Equal(1, fa.transform.position.y);
        Assert.True(fa.Wake.enableEmission);

        Place(3451);
        Run(1);
        Assert.True(Game.WinPanel.activeSelf);
        Assert.False(Game.IsPlaying);
        Assert.Equal(256.66873f * 1280 / 720, Game.Brass.anchoredPosition.x, 2);
        Click(Game.WinPanel);
        Assert.Contains("Analytics: FinishLevel level=GypsyMoth", Log);
        Assert.Contains("LoadLevel 1", Log);
        Assert.Equal(5, Menu.SelectedLevel);
    }

    [Fact]
    public void Losing_NamesTheCheckpointBehind_AndPlayAgainRestartsThereRepairedAndRefuelled()
    {
        var fa = Begin(false);
        Place(1600);
        Run(1, KeyCode.Q);
        Run(1);
        Assert.Equal(0, fa.Health);
        Assert.True(fa.Chute.gameObject.activeSelf);
        Run(200);
        Assert.True(Game.LosePanel.activeSelf);
        Assert.StartsWith("Oh no, you've crashed the plane!", Game.LoseText.text);
        Assert.EndsWith("taken back to Norfolk Island for fuel and repairs.", Game.LoseText.text);
        Assert.Contains("Analytics: ShotDown x=160", Log);
        Assert.Contains("Sound: Fail", Log);

        Click(Game.LosePanel);
        Assert.True(Game.IsPlaying);
        Assert.False(Game.LosePanel.activeSelf || fa.Chute.gameObject.activeSelf);
        // Lost at x 1600 and restarted at 1500; lost later at 600 and restarted at 500, each time
        // the checkpoint behind the loss.
        Assert.Equal(1500, fa.transform.position.x, 0);
        Assert.Equal(100, fa.Health);
        Assert.Equal(1500, fa.Fuel);

        Place(600);
        fa.Fuel = 1;
        Run(300);
        Assert.StartsWith("Oh no, you've ran out of fuel!", Game.LoseText.text);
        Assert.EndsWith("Parengarenga Harbour for fuel and repairs.", Game.LoseText.text);
        Click(Game.LosePanel);
        Assert.Equal(500, fa.transform.position.x, 0);
    }

    [Fact]
    public void CatalinaFlight_CountsRescues_HasAHalfwayCheckpoint_AndWinsSoonerIntoTheRescueGame()
    {
        var fa = Begin(true);
        Place(100);
        Run(2);
        Assert.Equal("1 / 30", Game.RescueText.text);
        Place(1200);
        Run(1, KeyCode.Q);
        Run(200);
        Assert.EndsWith("taken back to the halfway point for repairs.", Game.LoseText.text);
        Click(Game.LosePanel);
        // Lost at x 1200 on the Catalina route and restarted at the halfway point, x 1000.
        Assert.Equal(1000, fa.transform.position.x, 0);

        Place(2051);
        Run(2);
        Assert.True(Game.WinPanel.activeSelf);
        Assert.Equal("You made it with 1 sailors rescued!", Game.WinText.text);
        Assert.Equal(2000, Camera.main.transform.position.x);
        Click(Game.WinPanel);
        Assert.Contains("Analytics: FinishLevel level=Catalina", Log);
        Assert.Contains("Analytics: RescuedSailors count=1", Log);
        Assert.Contains("LoadLevel 4", Log);
    }

    [Fact]
    public void Factoid_FadesInAndLogsPastNinetyPercentOfTheView_AndOutWhenItsFuelIsTaken()
    {
        Begin(false);
        var fuel = Object.FindObjectOfType<FlightGameDialoguePopUp>().LinkedObject;
        var text = GameObject.Find("FactoidText").GetComponent<Text>();
        Run(10);
        // Invisible at the start, opaque once the plane is placed at x 45, and faded again after
        // it reaches x 60, where the linked fuel pickup is off.
        Assert.Equal(0, text.color.a);
        Place(45);
        Run(15);
        Assert.Equal(1, text.color.a);
        Assert.Contains("Analytics: Factoid text=Fuel was scarce on the long Tasman crossing.", Log);
        Place(60);
        Run(15);
        Assert.False(fuel.activeSelf);
        Assert.Equal(0, text.color.a);
    }

    [Fact]
    public void TouchArrows_DriveTheVirtualAxesThatFlyThePlane()
    {
        var fa = Begin(false);
        Input.SetPointer(new Vector2(640, 360));
        Run(30);
        // A pointer at the screen centre (640, 360) gives no stick input; the other points map to
        // full diagonals, and releasing the pointer zeroes the horizontal axis.
        Assert.Equal(Vector2.zero, fa.Joystick);
        Input.SetPointer(new Vector2(300, 250));
        Run(30);
        Assert.Equal(new Vector2(1, 1), fa.Joystick);
        Assert.True(fa.XOffset > 0 && fa.transform.position.y > 10);
        Input.SetPointer(new Vector2(100, 50));
        Run(45);
        Assert.Equal(new Vector2(-1, -1), fa.Joystick);
        Input.SetPointer(null);
        Run(20);
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Horizontal"));
    }
}
