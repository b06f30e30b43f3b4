/*
 * Drives the Catalina rescue scene with held keys, frame by frame, through the GameTest Run
 * helper. It checks pickups, score and HUD text, submarine and gunboat kills, armour, the move to
 * the second level, and the level load logged after Escape once the mission is complete.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CatalinaTests : GameTest
{
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    [Fact]
    public void RescueMission_TakesMenOffRaftsToABase_TorpedoesTheSubmarine_ClearsBothLevels_AndEscapeReloads()
    {
        Scenes.Catalina();
        var c = CatalinaController.Instance;
        var game = CatalinaGameManager.Instance;
        Assert.Equal(new Vector3(40, 0, -2), game.LifeBoatManager.ActiveObjects[0].transform.position);
        var sub = game.SubmarineManager.ActiveObjects[0];
        Assert.Equal(new Vector3(70, 13.5f, 2), sub.transform.position);
        Assert.Equal(3, game.GuysLeft);

        Run(180, KeyCode.RightArrow);
        Assert.Equal(3, c.Guys);
        Assert.Equal(0, game.GuysLeft);
        Assert.Equal("000300", Text("Score"));
        Assert.Equal("DROP OFF", Text("Status"));
        Assert.Equal(270, GameObject.Find("Arrow").transform.eulerAngles.z, 1);
        Assert.Equal(new Vector3(c.transform.position.x + 10, 5, -30), Camera.main.transform.position);

        // One frame with Z, then 90 more frames, brings one submarine kill: the score goes from
        // 300 to 400 and armour drops one point to 99.
        Run(1, KeyCode.RightArrow, KeyCode.Z);
        Run(90, KeyCode.RightArrow);
        Assert.Equal(1, c.SubmarineKills);
        Assert.Equal(400, c.Score);
        Assert.Single(game.ExplosionManager.ActiveObjects);
        Assert.True(sub.transform.position.y < 13.5f);
        Assert.Equal(99, c.Health);
        Assert.Equal("Armour: 99%", Text("Armour"));

        Run(100, KeyCode.RightArrow);
        Assert.Equal(3, c.MenRescued);
        Assert.Equal(1, game.LevelID);
        Assert.Equal(6, game.GuysLeft);
        Assert.Equal(100, c.Health);
        Assert.Single(game.ZeroManager.ActiveObjects);

        Run(600, KeyCode.LeftArrow);
        Assert.Equal(9, c.MenRescued);
        Assert.True(game.isComplete);
        Assert.Equal("Congratulations! Rescue mission complete.", Text("Status"));
        Run(1, KeyCode.Escape);
        Run(1);
        Assert.Contains("LoadLevel 4", Log);
    }

    [Fact]
    public void BombsTakeOneHitEach_AndTheSunkShipCountsOnce()
    {
        Scenes.Catalina();
        var c = CatalinaController.Instance;
        var boat = CatalinaGameManager.Instance.GunBoatManager.ActiveObjects[0];
        c.transform.position = new Vector3(100, 3, 0);
        // Each round drops with X and then waits 45 frames. The kill count reads 0 after bombs one
        // and two, 1 after bomb three and still 1 after bomb four, so the 400 score counts the
        // sunk boat only once.
        for (int i = 0; i < 4; i++)
        {
            Run(1, KeyCode.X);
            Run(45);
            Assert.Equal(i < 2 ? 0 : 1, c.GunboatKills);
        }
        Assert.Equal(400, c.Score);
        Assert.True(boat.transform.position.y < 15);
    }
}
