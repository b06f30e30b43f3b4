/*
 * Loads the full world scene and checks pause, sound throttling, the subtitle fade, teleporters,
 * item collection into slots, and the NPC's dialogue, trading and teleport rules. World caches the
 * player, inventory and NPC and takes the shell, feather and key from the NPC's own lists, so
 * every test compares against the scene's item instances. Talk returns only the log text produced
 * by one E press. Slots renders each inventory slot as its x position and count.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : GameTest
{
    GameObject player;
    InventoryManager inv;
    DialogueZoneManager npc;
    InventoryObject shell, feather, key;

    /// <summary>
    /// Runs the given number of frames after caching; 0 leaves the scene before its first frame.
    /// </summary>
    void World(int frames = 200)
    {
        Scenes.World();
        player = GameObject.Find("Player");
        inv = InventoryManager.Instance;
        npc = Object.FindObjectOfType<DialogueZoneManager>();
        shell = npc.IWant[0];
        feather = npc.IWant[1];
        key = npc.IWillGiveThese[0];
        Run(frames);
    }

    /// <summary>
    /// Places the player directly rather than walking it. One frame lets trigger zones register the
    /// enter or exit.
    /// </summary>
    void MovePlayer(float x)
    {
        player.transform.position = new Vector3(x, 1, 0);
        Run(1);
    }

    /// <summary>
    /// Everything after the recorded log length is what this E press produced.
    /// </summary>
    string Talk()
    {
        int n = Log.Length;
        Run(1, KeyCode.E);
        return Log.Substring(n);
    }

    /// <summary>
    /// Split gives one more piece than there are matches: "a x a" split on "a" gives 3 pieces, so
    /// 2.
    /// </summary>
    int Count(string s) => Log.Split(s).Length - 1;

    /// <summary>
    /// Each Text's parent is a slot, so "32:2 96:1" means two of one item in the slot at x 32 and
    /// one in the slot at x 96. An empty inventory gives "".
    /// </summary>
    string Slots() => string.Join(" ", inv.GetComponentsInChildren<Text>().Select(t => t.transform.parent.localPosition.x + ":" + t.text));

    static void Click(string name) => GameObject.Find(name).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void EscapePausesNOrUnPauseResumesYOrQuitToMenuQuits()
    {
        World(1);
        var cgm = CentralGameManager.Instance;
        Assert.Contains("Sound: WorldMusic", Log);
        // Escape opens the quit panel with timeScale 0 and N closes it; the pause button and
        // UnPause do the same by click. Y on the panel and the QuitToMenu button each quit, giving
        // two "quit=True" and two "LoadLevel 0".
        Run(1, KeyCode.Escape);
        Run(1);
        Assert.Equal(0, Time.timeScale);
        Assert.True(cgm.QuitPanel.activeSelf && !cgm.PauseButton.activeSelf);
        Run(1, KeyCode.N);
        Run(2);
        Assert.Equal(1, Time.timeScale);
        Assert.True(!cgm.QuitPanel.activeSelf && cgm.PauseButton.activeSelf);
        Click("PauseButton");
        Run(1);
        Assert.Equal(0, Time.timeScale);
        Click("UnPause");
        Run(1);
        Assert.Equal(1, Time.timeScale);
        Run(1, KeyCode.Escape);
        Run(1);
        Run(1, KeyCode.Y);
        Run(1);
        Click("QuitToMenu");
        Assert.Equal(2, Count("quit=True"));
        Assert.Equal(2, Count("LoadLevel 0"));
    }

    [Fact]
    public void SubtitleFadesInHoldsAndFadesOutOverSixSeconds()
    {
        // Alpha is 0 at frame 30, half at 90, full by 180 and half again at 330, and the subtitle
        // is off by 361: a fade in, hold and fade out of about six seconds.
        World(30);
        var sub = CentralGameManager.Instance.Subtitle;
        Assert.Equal(0, sub.color.a);
        Run(60);
        Assert.Equal(0.5f, sub.color.a, 2);
        Run(90);
        Assert.Equal(Color.white, sub.color);
        Run(150);
        Assert.Equal(0.5f, sub.color.a, 2);
        Run(31);
        Assert.False(sub.gameObject.activeSelf);
    }

    [Fact]
    public void FlakAndSpringAreThrottledSeagullAndFlyByDelayed()
    {
        World(61);
        var cgm = CentralGameManager.Instance;
        // PlaySpring is not public, so reflection calls it.
        Action spring = () => typeof(CentralGameManager).GetMethod("PlaySpring", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cgm, null);
        cgm.PlayFlak();
        cgm.PlayFlak();
        spring();
        spring();
        cgm.PlaySeagull();
        cgm.PlayFlyBy();
        // In the same frame the second Flak and second Spring are dropped. Twenty-five frames
        // later a third Flak plays, but Spring is still blocked.
        Run(25);
        cgm.PlayFlak();
        spring();
        Assert.Equal(2, Count("Sound: Flak"));
        Assert.Equal(1, Count("Sound: Spring"));
        // Seagull and FlyBy are delayed. FlyBy plays within the next 66 frames, when Spring is
        // allowed again, and Seagull only after 120 more.
        Run(30);
        Assert.Equal(0, Count("Sound: Seagull") + Count("Sound: FlyBy"));
        Run(36);
        spring();
        Assert.Equal(2, Count("Sound: Spring"));
        Assert.Equal(1, Count("Sound: FlyBy"));
        Run(120);
        Assert.Equal(1, Count("Sound: Seagull"));
    }

    [Fact]
    public void StartingTeleporterStartsTheLevelAndBringsThePlayerOutWithAJump()
    {
        World(0);
        var tp = GameObject.Find("TeleporterIn").GetComponent<TeleporterIn>();
        var cam = Object.FindObjectOfType<CameraController>();
        inv.Add(shell, Vector3.zero);
        GameObject on = Scenes.Make("On"), off = Scenes.Make("Off");
        on.SetActive(false);
        tp.EnableThese = new[] { on };
        tp.DisableThese = new[] { off };
        tp.FinishTheseDialogues = new[] { npc };
        // The fields are set before the first frame, so the starting teleporter uses them. It
        // clears the inventory, starts level 1, toggles the objects and empties the NPC's wants
        // and rewards.
        Run(1);
        Assert.Equal("", Slots());
        Assert.Contains("Sound: Teleport", Log);
        Assert.Contains("Analytics: StartLevel level=1 miniGame=False", Log);
        Assert.Contains("Sound: Level1Music", Log);
        Assert.Equal("Find the shell and the feather", CentralGameManager.Instance.Subtitle.text);
        Assert.True(on.activeSelf && !off.activeSelf);
        Assert.Empty(npc.IWant);
        Assert.Empty(npc.IWillGiveThese);
        on.SetActive(false);
        off.SetActive(true);
        // Restart reapplies the toggles, hides the player, shrinks the teleporter to zero and
        // takes over the camera.
        tp.Restart();
        Assert.True(!on.activeSelf && off.activeSelf);
        Assert.False(player.activeSelf);
        Assert.Equal(Vector3.zero, tp.transform.localScale);
        Assert.True(cam.OverrideCamera);
        // The peak height over 200 frames shows the player jumping out to about y 3. The camera is
        // released and the teleporter is at full scale; 75 frames later it has shrunk away and is
        // no longer the starter.
        float top = 0;
        for (int i = 0; i < 200; i++)
        {
            Run(1);
            top = Mathf.Max(top, player.transform.position.y);
        }
        Assert.InRange(top, 2.8f, 3.2f);
        Assert.False(cam.OverrideCamera);
        Assert.Equal(Vector3.one, tp.transform.localScale);
        Run(75);
        Assert.Equal(Vector3.zero, tp.transform.localScale);
        Assert.False(tp.Starter);
    }

    [Fact]
    public void WalkingOverItemsCollectsThemIntoSlotsCountingRepeats()
    {
        World();
        var item = GameObject.Find("Shell");
        // The shell copy at x 9 plus the scene's shell and feather make three pickups, the two
        // shells sharing the slot at x 32.
        Object.Instantiate(item, new Vector3(9, 0.5f, 0), Quaternion.identity);
        GameObject on = Scenes.Make("On"), off = Scenes.Make("Off");
        on.SetActive(false);
        var c = item.GetComponent<Collectable>();
        c.EnableTheseOnCollection = new[] { on };
        c.DisableTheseOnCollection = new[] { off };
        item.transform.SetParent(npc.transform);
        // Collecting the original shell, now a child of the NPC, must toggle its objects and set
        // the NPC zone's DontReactivate.
        Run(140, KeyCode.RightArrow);
        Assert.Equal(3, Count("Sound: Collect"));
        Assert.Equal("32:2 96:1", Slots());
        Assert.Equal(new Vector3(12, 1, 0), inv.Pickup_Effect.transform.position);
        Assert.True(inv.Pickup_Effect.isPlaying);
        Assert.True(on.activeSelf && !off.activeSelf);
        Assert.True(npc.GetComponent<DialogueZone>().DontReactivate);
        Assert.True(!item && !GameObject.Find("Feather"));
    }

    [Fact]
    public void RemoveCountOfAndClearKeepIconsInTheirSlots()
    {
        World(1);
        // Two shells and a feather; one removal only lowers the shell count, so both slots stay.
        inv.Add(shell, Vector3.zero);
        inv.Add(shell, Vector3.zero);
        inv.Add(feather, Vector3.zero);
        inv.Remove(shell);
        Assert.Equal(1, inv.CountOf(shell));
        Assert.Equal("32:1 96:1", Slots());
        // The third removal finds no shell left. A frame runs before Slots whenever a slot is
        // expected to go, and the remaining feather then shows as the single slot at x 32.
        inv.Remove(shell);
        inv.Remove(shell);
        Run(1);
        Assert.Equal(0, inv.CountOf(shell));
        Assert.False(inv.Contains(shell));
        Assert.Equal("32:1", Slots());
        inv.Clear();
        Run(1);
        Assert.Equal("", Slots());
        Assert.Equal(0, inv.CountOf(feather));
    }

    [Fact]
    public void NpcAlternatesLinesTakesWantedItemsRewardsThenThanks()
    {
        World();
        // At x 18 the player is inside the NPC's zone.
        MovePlayer(18);
        var state = player.GetComponent<CharacterBehavior>().BehaviorState;
        Assert.Same(npc, state.CurrentDialogueUsable);
        // Without the wanted items, the NPC alternates its request with another line.
        Assert.Contains("Dialogue: Bring me a shell and a feather.", Talk());
        Assert.Contains("Dialogue: The sea is rough today.", Talk());
        Assert.Contains("Dialogue: Bring me", Talk());
        // Each talk takes any wanted item held. With one still missing the NPC says so; with both
        // given it hands over the key, and after that it only gives directions.
        inv.Add(shell, Vector3.zero);
        Assert.Contains("Dialogue: Thanks, I still need one more.", Talk());
        Assert.False(inv.Contains(shell));
        inv.Add(feather, Vector3.zero);
        Assert.Contains("Dialogue: Thank you! Take this key.", Talk());
        Assert.True(inv.Contains(key) && !inv.Contains(feather));
        Assert.Contains("Dialogue: The teleporter is to the east.", Talk());
        MovePlayer(10);
        Assert.Null(state.CurrentDialogueUsable);
    }

    [Fact]
    public void FirstTimeLinesPlayOnceAndTwoLeftReplyCountsTheRest()
    {
        World();
        MovePlayer(18);
        // First-time lines play only on the first talk.
        npc.FirstTimeDialogue = new[] { "Welcome, traveller." };
        npc.PlayerHasInventoryObject2Left = new[] { "Two more, please." };
        // A third wanted item that is never held means holding the shell still leaves two wanted,
        // which picks the two-left reply.
        npc.IWant.Add(ScriptableObject.CreateInstance<InventoryObject>());
        Assert.Contains("Welcome, traveller.", Talk());
        Assert.DoesNotContain("Welcome", Talk());
        inv.Add(shell, Vector3.zero);
        Assert.Contains("Two more, please.", Talk());
    }

    [Fact]
    public void ShopTradesNOfOneItemForAnotherOnce()
    {
        World();
        MovePlayer(18);
        // With wants and rewards cleared, the NPC trades instead. Two shells are not enough; four
        // buy the key for three, leaving one, and later talks get the sold-out line.
        npc.IWant.Clear();
        npc.IWillGiveThese.Clear();
        npc.PreSaleDialogue = new[] { "Three shells buy a key." };
        npc.OnSaleDialogue = new[] { "Here is your key." };
        npc.PostSaleDialogue = new[] { "Sold out." };
        npc.IWillBuy = shell;
        npc.IWillBuyThisManyItems = 3;
        npc.IWillSell = key;
        inv.Add(shell, Vector3.zero);
        inv.Add(shell, Vector3.zero);
        Assert.Contains("Three shells buy a key.", Talk());
        inv.Add(shell, Vector3.zero);
        inv.Add(shell, Vector3.zero);
        Assert.Contains("Here is your key.", Talk());
        Assert.Equal(1, inv.CountOf(shell));
        Assert.True(inv.Contains(key));
        Assert.Contains("Sold out.", Talk());
    }

    [Fact]
    public void NpcTeleportsOnlyWhenNothingIsWantedAndLoadingALevelComesFirst()
    {
        World();
        MovePlayer(18);
        npc.TeleportTo = Scenes.Make("Dock", null, new Vector3(30, 1, 0)).transform;
        // TeleportTo is ignored while IWant has items. Once it is empty, the player is moved to x
        // 30 and leaves the dialogue zone.
        Talk();
        Assert.Equal(18, player.transform.position.x);
        npc.IWant.Clear();
        Talk();
        Assert.Equal(30, player.transform.position.x);
        Assert.Null(player.GetComponent<CharacterBehavior>().BehaviorState.CurrentDialogueUsable);
        MovePlayer(18);
        // A LoadLevelID wins over TeleportTo: the player stays at 18, level 4 loads and the quit
        // flag is False.
        npc.LoadLevelID = 4;
        Talk();
        Assert.Equal(18, player.transform.position.x);
        Assert.Equal(4, Application.loadedLevel);
        Assert.Contains("quit=False", Log);
    }

    [Fact]
    public void TrimTextTrimsZoneAndManagerLines()
    {
        World(1);
        var zone = npc.GetComponent<DialogueZone>();
        // TrimText trims the zone's lines and the manager's arrays in place. The log shows the
        // line before trimming, hence the two spaces in "Trimming:  Hi".
        zone.Dialogue[0] = " Hi\n";
        npc.PostSaleDialogue = new[] { "\tBye " };
        npc.TrimText();
        Assert.Equal("Hi", zone.Dialogue[0]);
        Assert.Equal("Bye", npc.PostSaleDialogue[0]);
        Assert.Contains("Trimming:  Hi", Log);
    }

    [Fact]
    public void ExitAppearsWithItsItemAndThePlayerTouchingItStartsTheNextLevel()
    {
        World();
        var exit = Object.FindObjectOfType<TeleporterOut>();
        // The exit stays at zero scale until the key is held, then reaches full size within 61
        // frames.
        Assert.Equal(Vector3.zero, exit.transform.localScale);
        inv.Add(key, Vector3.zero);
        Run(61);
        Assert.Equal(Vector3.one, exit.transform.localScale);
        // Touching the exit at x 26 finishes level 1, starts level 2 and takes the key. It also
        // hides the player and moves the camera to x 40 at once; the exit shrinks next frame, and
        // the player is at x 40 after 140 frames.
        MovePlayer(26);
        Assert.Contains("Analytics: FinishLevel level=1", Log);
        Assert.Contains("Analytics: StartLevel level=2", Log);
        Assert.False(inv.Contains(key));
        Assert.False(player.activeSelf);
        Assert.Equal(40, Camera.main.transform.position.x);
        Run(1);
        Assert.Equal(Vector3.zero, exit.transform.localScale);
        Run(140);
        Assert.Equal(40, player.transform.position.x);
    }

    [Fact]
    public void ExitTakesOneItemPerTouchOnlyFromThePlayerHoldingIt()
    {
        World();
        // With no next teleporter, the only visible effects are the log line and the key count.
        Object.FindObjectOfType<TeleporterOut>().NextTeleporter = null;
        MovePlayer(26);
        // Stepping back to x 22 leaves the exit between touches, so every return is a fresh touch.
        // The first touch has no key, the untagged player is ignored, and only the tagged player's
        // touch takes one of the two keys.
        MovePlayer(22);
        inv.Add(key, Vector3.zero);
        inv.Add(key, Vector3.zero);
        player.tag = "Untagged";
        MovePlayer(26);
        MovePlayer(22);
        player.tag = "Player";
        MovePlayer(26);
        Assert.Equal(1, Count("FinishLevel"));
        Assert.Equal(1, inv.CountOf(key));
    }
}
