/*
 * Builds one of the game's scenes entirely in code and then drives it from text commands read on
 * standard input. Each Scenes method creates its objects between Host.Hold and Host.Release, so
 * every field below is wired before any script gets Awake or OnEnable, and the build index handed
 * to Release is what scripts later read as Application.loadedLevel. Main picks the scene from its
 * first argument. For each input line it holds the given keys and pointer, may click a named
 * button, and runs up to the given number of 60 Hz frames. It then prints every Text and the
 * position of the player, aircraft or Catalina, and exits once a script asks for a level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using L = CatalinaGameLevel.LevelObjects;

/// <summary>Builds each scene's objects as its scene file would hold them, then releases them as a scene load
/// of its build index: title 0, world 1, charselect 2, about 3 (GameLevels), catalina 4, flight 5, catalina-flight 6.</summary>
public static class Scenes
{
    /// <summary>
    /// SetParent with worldPositionStays false keeps the given position local to the parent. With
    /// no parent, the local position is the world position.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Returns the new component, not its object, so callers can set its fields in one expression.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component
        => Make(name, parent, position).AddComponent<T>();

    /// <summary>
    /// One shared 4 x 4 sprite with a centred pivot, created on first use and kept for the life of
    /// the process, so every renderer and image in every scene shares the same instance.
    /// </summary>
    static Sprite blank;
    static Sprite Blank => blank ?? (blank = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));

    /// <summary>
    /// Clips here carry only a name, which is all the scene wiring needs to tell them apart.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// A size left at default (0, 0) becomes 100 x 30. For example, every Label and every Btn
    /// without a size gets a 100 x 30 rect at its parent's origin.
    /// </summary>
    static RectTransform Rect(string name, Transform parent, Vector2 position = default, Vector2 size = default)
    {
        var rt = Make(name, parent).AddComponent<RectTransform>();
        rt.localPosition = position;
        rt.sizeDelta = size == default ? new Vector2(100, 30) : size;
        return rt;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var t = Rect(name, parent).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent, Vector2 position = default, Vector2 size = default)
    {
        var i = Rect(name, parent, position, size).gameObject.AddComponent<Image>();
        i.sprite = Blank;
        return i;
    }

    /// <summary>
    /// The button sits on a blank Image and has a child label whose object is named name + "Label".
    /// The button object keeps the plain name, so "click=Start" in Main finds the button and not
    /// its label.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var b = Img(name, parent).gameObject.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        Label(name + "Label", b.transform, name);
        return b;
    }

    /// <summary>
    /// Only a root RectTransform named Canvas, sized to Screen (1280 x 720 in this build). UI
    /// pieces are parented to it.
    /// </summary>
    static Transform Canvas() => Rect("Canvas", null, default, new Vector2(Screen.width, Screen.height));

    /// <summary>
    /// The MainCamera tag is what Camera.main looks for.
    /// </summary>
    static Camera MainCamera(Vector3 position)
    {
        var cam = Add<Camera>("Main Camera", null, position);
        cam.gameObject.tag = "MainCamera";
        return cam;
    }

    static ParticleSystem Particles(string name, Transform parent, Vector3 position = default)
        => Add<ParticleSystem>(name, parent, position);

    /// <summary>
    /// For boxes, size is the full width and height. For circles, only size.x is used, as a
    /// diameter: Vector2.one gives radius 0.5 and Vector2.one * 2 gives radius 1.
    /// </summary>
    static T Collider<T>(GameObject go, bool trigger, Vector2 size) where T : Collider2D
    {
        var c = go.AddComponent<T>();
        c.isTrigger = trigger;
        if (c is BoxCollider2D b) b.size = size;
        if (c is CircleCollider2D r) r.radius = size.x / 2;
        return c;
    }

    public static void Title()
    {
        // Hold comes first so that nothing made below is woken while its fields, such as
        // SoundClip, are still unset.
        Host.Hold();
        MainCamera(new Vector3(0, 0, -10));
        var canvas = Canvas();
        var menu = Add<Menu>("Menu");
        // The lambda captures the Menu made just above; StartGame is called with 0 when the button
        // is clicked.
        var start = Btn("Start", canvas, () => menu.StartGame(0));
        start.gameObject.AddComponent<DefaultSelection>();
        start.gameObject.AddComponent<AutoSubmitTrigger>();
        Btn("About", canvas, menu.About);
        Add<BackgroundMusic>("BackgroundMusic").SoundClip = Clip("TitleMusic");
        // Release sets loadedLevel to 0 and only then awakens every active behaviour created since
        // Hold.
        Host.Release(0);
    }

    public static void CharSelect()
    {
        Host.Hold();
        MainCamera(new Vector3(0, 0, -10));
        var canvas = Canvas();
        var select = Add<CharacterSelect>("CharacterSelect");
        select.FadeGraphics = new Graphic[] { Label("ChooseText", canvas, "Choose your character") };
        // The Boy button passes true and the Girl button passes false to ChosenCharacter.
        Btn("Boy", canvas, () => select.ChosenCharacter(true));
        Btn("Girl", canvas, () => select.ChosenCharacter(false));
        Host.Release(2);
    }

    public static void About()
    {
        Host.Hold();
        MainCamera(new Vector3(0, 0, -10));
        Label("AboutText", Canvas(), "About this game. Press any key.");
        Add<StaticScreen>("AboutScreen");
        Host.Release(3);
    }

    /// <summary>
    /// Shared by World and Flight. It builds the pause and quit UI, with the quit and unpause
    /// buttons as children of QuitPanel, adds two child AudioSources for music and effects, and
    /// sets named clips. The music argument only names DefaultMusic.
    /// </summary>
    static CentralGameManager Central(Transform canvas, string music)
    {
        var cgm = Add<CentralGameManager>("CentralGameManager");
        cgm.QuitPanel = Img("QuitPanel", canvas).gameObject;
        Label("QuitText", cgm.QuitPanel.transform, "Quit to menu? Y/N");
        Btn("QuitToMenu", cgm.QuitPanel.transform, cgm.QuitToMenu);
        Btn("UnPause", cgm.QuitPanel.transform, cgm.UnPause);
        cgm.PauseButton = Btn("PauseButton", canvas, cgm.Pause).gameObject;
        cgm.Subtitle = Label("Subtitle", canvas, "");
        cgm.Music = Add<AudioSource>("Music", cgm.transform);
        cgm.SFX = Add<AudioSource>("SFX", cgm.transform);
        cgm.Collect = Clip("Collect"); cgm.Teleport = Clip("Teleport"); cgm.Fail = Clip("Fail");
        cgm.Spring = Clip("Spring"); cgm.Dialogue = Clip("Dialogue"); cgm.Crash = Clip("Crash");
        cgm.Seagull = Clip("Seagull"); cgm.Thunder = Clip("Thunder"); cgm.FlyBy = Clip("FlyBy");
        cgm.Flak = Clip("Flak"); cgm.DefaultMusic = Clip(music);
        return cgm;
    }

    /// <summary>
    /// Each call makes a new ScriptableObject, so two items are the same only if they are the same
    /// instance.
    /// </summary>
    static InventoryObject Item(string name)
    {
        var item = ScriptableObject.CreateInstance<InventoryObject>();
        item.name = name;
        item.Icon = Blank;
        return item;
    }

    static Collectable Pickup(string name, InventoryObject item, float x)
    {
        // A trigger circle of radius 0.5 centred at y 0.5 rests on the ground's top at y 0.
        var go = Make(name, null, new Vector3(x, 0.5f, 0));
        Collider<CircleCollider2D>(go, true, Vector2.one);
        go.AddComponent<SpriteRenderer>().sprite = Blank;
        var c = go.AddComponent<Collectable>();
        c.InventoryObject = item;
        c.EffectOffset = 0.5f;
        return c;
    }

    /// <summary>The platformer's player, tagged Player: controller, behaviour, vehicle use, a 1 x 2 box above its pivot (its feet, as the game's characters have it) and an animator.</summary>
    public static GameObject Player(Vector3 position)
    {
        var player = Make("Player", null, position);
        player.tag = "Player";
        player.AddComponent<SpriteRenderer>().sprite = Blank;
        // The 1 x 2 box offset up by one spans y 0 to 2 above the pivot, so a player placed at y 0
        // stands on the ground's top.
        Collider<BoxCollider2D>(player, false, new Vector2(1, 2)).offset = Vector2.up;
        player.AddComponent<CorgiController>();
        player.AddComponent<CharacterBehavior>();
        player.AddComponent<CharacterUseVehicle>();
        player.AddComponent<Animator>();
        return player;
    }

    /// <summary>World: player at the starting teleporter (x 0); walking right meets Shell (x 6), Feather (x 12), the NPC (x 18), the TeleporterOut (x 26).</summary>
    public static void World()
    {
        Host.Hold();
        // A static field, set before Release so it already holds 0 when the world's scripts wake.
        Menu.SelectedLevel = 0;
        var canvas = Canvas();
        Central(canvas, "WorldMusic");
        var ground = Make("Ground", null, new Vector3(20, -0.5f, 0));
        // Centred at x 20 and 100 wide, the ground spans x -30 to 70, with its top at y 0.
        Collider<BoxCollider2D>(ground, false, new Vector2(100, 1));

        // Anchored at (-600, 320) on the canvas, a 400 x 64 strip. Template (64 x 64, with an Icon
        // image and a Count text) is the layout for each held item.
        var inventory = Rect("InventoryManager", canvas, new Vector2(-600, 320), new Vector2(400, 64)).gameObject.AddComponent<InventoryManager>();
        inventory.Template = Rect("Template", inventory.transform, default, new Vector2(64, 64));
        Img("Icon", inventory.Template);
        Label("Count", inventory.Template, "1");
        inventory.Pickup_Effect = Particles("PickupEffect", null);

        Add<LevelManager>("LevelManager");
        MainCamera(new Vector3(0, 2, -10)).gameObject.AddComponent<CameraController>();

        Player(Vector3.zero);

        // The starting teleporter shares the player's position (0, 0). Main's comment relies on it
        // hiding the player before the first frame.
        var start = Add<TeleporterIn>("TeleporterIn", null, Vector3.zero);
        start.Starter = true;
        start.LevelID = 1;
        start.Music = Clip("Level1Music");
        start.SubtitleText = "Find the shell and the feather";
        // Reached only through exit.NextTeleporter below; it sits at x 40, past the exit.
        var next = Add<TeleporterIn>("TeleporterIn2", null, new Vector3(40, 0, 0));
        next.LevelID = 2;
        next.SubtitleText = "Level 2";

        // These instances are shared: the same Shell and Feather are the pickups and the NPC's
        // wants, and the same Key is the NPC's gift and the exit's WantedItem.
        InventoryObject shell = Item("Shell"), feather = Item("Feather"), key = Item("Key");
        Pickup("Shell", shell, 6);
        Pickup("Feather", feather, 12);

        var npc = Make("NPC", null, new Vector3(18, 1, 0));
        npc.AddComponent<SpriteRenderer>().sprite = Blank;
        // Centred at (18, 1), the 3 x 3 trigger spans x 16.5 to 19.5 and y -0.5 to 2.5, so the
        // player's 1 x 2 box overlaps it when walking past x 18.
        Collider<BoxCollider2D>(npc, true, new Vector2(3, 3));
        npc.AddComponent<DialogueZone>().Dialogue = new[] { "Bring me a shell and a feather." };
        var dzm = npc.AddComponent<DialogueZoneManager>();
        dzm.IWant = new List<InventoryObject> { shell, feather };
        dzm.IWillGiveThese = new List<InventoryObject> { key };
        // The dialogue arrays that follow are the lines for each case their field names give.
        // IWant holds two items, which is where a "one left" case can arise.
        dzm.LevelID = 1;
        dzm.AlternativeDialogue = new[] { "The sea is rough today." };
        dzm.PlayerHasInventoryObject = new[] { "Thank you! Take this key." };
        dzm.PlayerHasInventoryObject1Left = new[] { "Thanks, I still need one more." };
        dzm.PlayerHasGivenInventoryObject = new[] { "The teleporter is to the east." };

        var exit = Add<TeleporterOut>("TeleporterOut", null, new Vector3(26, 1, 0));
        // A 2 x 2 trigger at (26, 1) spans y 0 to 2 and covers the player's box.
        Collider<BoxCollider2D>(exit.gameObject, true, new Vector2(2, 2));
        exit.WantedItem = key;
        exit.NextTeleporter = next;
        Host.Release(1);
    }

    /// <summary>
    /// Overload for flight pickups: a name, a sprite and a 2 x 2 trigger box, with no script of its
    /// own.
    /// </summary>
    static GameObject Pickup(string name, float x, float y)
    {
        var go = Make(name, null, new Vector3(x, y, 0));
        go.AddComponent<SpriteRenderer>().sprite = Blank;
        Collider<BoxCollider2D>(go, true, new Vector2(2, 2));
        return go;
    }

    /// <summary>
    /// zero chooses the IsZero mode of BirdStrike. Both the healthy and the hit sprite are the
    /// shared blank, and the trigger circle has radius 1.
    /// </summary>
    static BirdStrike Bird(string name, Transform parent, Vector3 position, bool zero)
    {
        var go = Make(name, parent, position);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<ParticleSystem>();
        Collider<CircleCollider2D>(go, true, Vector2.one * 2);
        var b = go.AddComponent<BirdStrike>();
        b.IsZero = zero;
        b.HealthyBird = b.HitBird = Blank;
        return b;
    }

    /// <summary>Flight (Gypsy Moth), or its Catalina variant. Aircraft at (0, 10); on its line: Bird x 30, Factoid x 55, Fuel x 60, Spanner x 80, LifeRaft x 100, BlackCloud x 130, Submarine x 180 (flak above it), Zeros x 260, Fuel at 1000, 2000, 3000.</summary>
    public static void Flight(bool catalina)
    {
        Host.Hold();
        var canvas = Canvas();
        Central(canvas, catalina ? "CatalinaFlightMusic" : "FlightMusic");
        MainCamera(new Vector3(0, 15, -30));

        var fgm = Add<FlightGameManager>("FlightGameManager");
        fgm.IsCatalinaGame = catalina;
        fgm.X = 5;
        fgm.FuelBar = Img("FuelBar", canvas, new Vector2(-500, 300), new Vector2(200, 20));
        fgm.RepairBar = Img("RepairBar", canvas, new Vector2(-500, 270), new Vector2(200, 20));
        // Only the Brass image's RectTransform is handed over.
        fgm.Brass = Img("Brass", canvas, new Vector2(0, 320), new Vector2(20, 20)).rectTransform;
        // RescueText exists only in the Catalina variant and starts at "0 / 30". Without catalina
        // the field stays unset.
        if (catalina) fgm.RescueText = Label("RescueText", canvas, "0 / 30");
        fgm.WinPanel = Img("WinPanel", canvas).gameObject;
        // The Catalina win text keeps a literal {0} placeholder.
        fgm.WinText = Label("WinText", fgm.WinPanel.transform, catalina ? "You made it with {0} sailors rescued!" : "You made it to the radome!");
        Btn("Continue", fgm.WinPanel.transform, fgm.Finished);
        fgm.LosePanel = Img("LosePanel", canvas).gameObject;
        fgm.LoseText = Label("LoseText", fgm.LosePanel.transform, "");
        Btn("PlayAgain", fgm.LosePanel.transform, fgm.PlayAgain);
        // The panels are hidden only after their buttons are built inside them. Release wakes only
        // objects active in the hierarchy, so the Continue and PlayAgain buttons stay unawoken
        // until a panel is shown.
        fgm.WinPanel.SetActive(false);
        fgm.LosePanel.SetActive(false);

        var plane = Make("Aircraft", null, new Vector3(0, 10, 0));
        plane.AddComponent<SpriteRenderer>().sprite = Blank;
        plane.AddComponent<Rigidbody2D>();
        Collider<BoxCollider2D>(plane, false, new Vector2(3, 1));
        var engine = plane.AddComponent<AudioSource>();
        engine.clip = Clip("Engine");
        engine.loop = true;
        var fa = plane.AddComponent<FlightAircraft>();
        // The smoke emission rate is set to 20.
        fa.Smoke = Particles("Smoke", plane.transform);
        fa.Smoke.emissionRate = 20;
        fa.Wake = Particles("Wake", plane.transform);
        fa.Chute = Particles("Chute", plane.transform);
        fa.Fire = Make("Fire", plane.transform);
        fa.Mirror = Make("Mirror", plane.transform);

        var intro = Img("IntroPanel", canvas).gameObject.AddComponent<FlightGameDialoguePanel>();
        intro.Panel = intro.GetComponent<Image>();
        intro.Text = Label("IntroText", intro.transform, catalina ? "Fly the Catalina and pick up the sailors. Press any key." : "Fly the Gypsy Moth to the radome. Press any key.");
        // StartGame is wired only to the intro panel's OnClose, so the flight does not start until
        // the panel is closed.
        intro.OnClose.AddListener(fgm.StartGame);

        Bird("Bird", null, new Vector3(30, 10, 0), false);
        var fuel = Pickup("Fuel", 60, 10);
        // The popup at (55, 14) sits just before the fuel pickup at x 60 and is linked to that
        // exact object.
        var popup = Make("Factoid", null, new Vector3(55, 14, 0)).AddComponent<FlightGameDialoguePopUp>();
        popup.Panels = new[] { Img("FactoidPanel", canvas) };
        popup.Text = Label("FactoidText", popup.Panels[0].transform, "Fuel was scarce on the long Tasman crossing.");
        popup.LinkedObject = fuel;
        Pickup("Spanner", 80, 10);
        Pickup("LifeRaft", 100, 10);

        var cloud = Make("BlackCloud", null, new Vector3(130, 12, 0));
        Collider<BoxCollider2D>(cloud, true, new Vector2(6, 3));
        // Offset -3 from the cloud at y 12, the lightning sits at world y 9, and its 1 x 4 box
        // spans y 7 to 11, across the aircraft's y 10 line. The cloud's own 6 x 3 box spans y 10.5
        // to 13.5.
        var lightning = Make("Lightning", cloud.transform, new Vector3(0, -3, 0));
        lightning.AddComponent<SpriteRenderer>().sprite = Blank;
        Collider<BoxCollider2D>(lightning, true, new Vector2(1, 4));
        cloud.AddComponent<BlackCloud>().TimerOffset = 1.5f;

        var sub = Make("Submarine", null, new Vector3(180, 0, 0));
        Collider<BoxCollider2D>(sub, true, new Vector2(8, 2));
        var subm = sub.AddComponent<Submarine>();
        // Five flak bursts at local x -8, -4, 0, 4 and 8 (world x 172 to 188), 10 up at the
        // aircraft's altitude. Flak and FlakTimerOffsets are filled by index, so Submarine must
        // already hold arrays of at least five entries.
        for (int i = 0; i < 5; i++)
        {
            var flak = Particles("Flak" + i, sub.transform, new Vector3(i * 4 - 8, 10, 0));
            Collider<BoxCollider2D>(flak.gameObject, true, new Vector2(3, 3));
            var burst = Particles("Burst", flak.transform);
            Particles("Smoke", burst.transform);
            subm.Flak[i] = flak.gameObject;
            // Offsets are 2.2, 2.6, 3.0, 3.4 and 3.8.
            subm.FlakTimerOffsets[i] = 2.2f + i * 0.4f; // bursts as a plane at full speed passes over
        }

        var zeros = Make("Zeros", null, new Vector3(260, 0, 0));
        // Zero1 is at world (260, 10) and Zero2 at (266, 14).
        Bird("Zero1", zeros.transform, new Vector3(0, 10, 0), true).ZeroTimerOffset = 2.7f; // level with a plane at full speed when they meet
        Bird("Zero2", zeros.transform, new Vector3(6, 14, 0), true).ZeroTimerOffset = 1;
        foreach (var x in new[] { 1000, 2000, 3000 }) Pickup("Fuel", x, 10);

        // The arrow pad has the default 100 x 30 rect at the canvas origin, and its four 100 x 100
        // images form a cross around (200, 150).
        var arrows = Rect("TouchArrows", canvas).gameObject.AddComponent<MultiTouchArrows>();
        var size = new Vector2(100, 100);
        arrows.Left = Img("Left", arrows.transform, new Vector2(100, 150), size).rectTransform;
        arrows.Right = Img("Right", arrows.transform, new Vector2(300, 150), size).rectTransform;
        arrows.Up = Img("Up", arrows.transform, new Vector2(200, 250), size).rectTransform;
        arrows.Down = Img("Down", arrows.transform, new Vector2(200, 50), size).rectTransform;
        // Build index 6 for the Catalina variant and 5 for the Gypsy Moth.
        Host.Release(catalina ? 6 : 5);
    }

    /// <summary>A prefab's root (marked by Pool or Host.Prefab): blank sprite, optional trigger box.</summary>
    static GameObject Prefab(string name, Vector2 collider)
    {
        // A collider of default (0, 0) means no box at all; callers then add their own circle or
        // offset box.
        var go = Make(name);
        go.AddComponent<SpriteRenderer>().sprite = Blank;
        if (collider != default) Collider<BoxCollider2D>(go, true, collider);
        return go;
    }

    /// <summary>
    /// Host.Prefab marks the prefab's root as held outside the scene, so the template itself gets
    /// no messages. The active and inactive lists start empty.
    /// </summary>
    static PoolManager Pool(GameObject prefab, int size)
        => new PoolManager { Prefab = Host.Prefab(prefab), poolSize = size, ActiveObjects = new List<GameObject>(), InactiveObjects = new List<GameObject>() };

    /// <summary>Catalina rescue: base at x 0 to 15 (Catalina starts at (5, 1)), raft at x 40, submarine at 70, gunboat at 100 (level 2: raft at 40, Zero at 70, raft at 100).</summary>
    public static void Catalina()
    {
        Host.Hold();
        var canvas = Canvas();
        MainCamera(new Vector3(10, 5, -30));
        var config = ScriptableObject.CreateInstance<CatalinaGameConfiguration>();
        // Each level lists three objects. With FirstObjectDistance 40 and ObjectSeparation 30,
        // they fall at x 40, 70 and 100, as the summary gives.
        config.Levels = new List<CatalinaGameLevel> {
            new CatalinaGameLevel { Level = new[] { L.LifeRaft, L.Submarine, L.Gunboat } },
            new CatalinaGameLevel { Level = new[] { L.LifeRaft, L.Zero, L.LifeRaft } },
        };
        config.FirstObjectDistance = 40; config.ObjectSeparation = 30;
        config.CatalinaSettings = new CatalinaAircraftConfiguration { MinAltitude = 1, MaxAltitude = 20, MinSpeed = 5, Acceleration = 10, Health = 100, MinAltitudeAtBase = 1 };
        config.ZeroSettings = new CatalinaAircraftConfiguration { MinAltitude = 3, MaxAltitude = 20, MinSpeed = 6, Acceleration = 12, Health = 3, MinAltitudeAtBase = 3 };
        config.CatalinaStartingPosition = new Vector3(5, 1, 0);
        config.CameraDistance = 30; config.MinimumCameraAltitude = 5; config.MaximumCameraAltitude = 15; config.MinimumCameraX = 10;
        config.CameraBox = new Rect(10, 5, 20, 10); config.CameraSensitivity = Vector2.one;
        config.MaxBaseX = 15; config.LevelWidth = 130;
        config.Gravity = 10; config.WaterBounceFactor = 0.3f; config.WaterSinkSpeed = 1; config.ProjectileDrag = 0.01f;
        config.EnemyProjectileSpeed = 10; config.EnemyGunRange = 25; config.EnemyGunReloadTime = 2;
        config.EnemySubmarineHits = 2; config.EnemyGunboatHits = 3;
        config.TorpedoKey = KeyCode.Z; config.TorpedoDepth = -0.5f; config.TorpedoWaterSpeed = 20; config.TorpedoWaterAcceleration = 10;
        config.TorpedoReloadTime = 1; config.TorpedoRange = 100; config.BombReloadTime = 0.5f; config.BombKey = KeyCode.X;

        var catalina = Prefab("Catalina", new Vector2(4, 1));
        catalina.AddComponent<ParticleSystem>().emissionRate = 20;
        catalina.AddComponent<CatalinaController>();
        // The Catalina is not pooled, so it is marked as a prefab here directly. Pool marks the
        // others below.
        config.CatalinaPrefab = Host.Prefab(catalina);

        var raft = Prefab("LifeRaft", new Vector2(6, 4));
        raft.AddComponent<Liferaft>();
        // Three crew children at local x -1, 0 and 1, all 0.5 above the raft's root.
        for (int i = 0; i < 3; i++) Make("Man" + (i + 1), raft.transform, new Vector3(i - 1, 0.5f, 0)).AddComponent<SpriteRenderer>().sprite = Blank;

        // Ships spawn at y 13.5 / 15 (as the game places them), so their hull, collider and gun sit that far below the root.
        var sub = Prefab("Submarine", default);
        var box = Collider<BoxCollider2D>(sub, true, new Vector2(8, 3));
        // A submarine rooted at y 13.5 has its box centred at y 0 and its gun at y 1.
        box.offset = new Vector2(0, -13.5f);
        sub.AddComponent<EnemyShip>().IsSubmarine = true;
        Make("SubGun", sub.transform, new Vector3(0, -12.5f, 0)).AddComponent<EnemyGun>();

        var boat = Prefab("Gunboat", default);
        box = Collider<BoxCollider2D>(boat, true, new Vector2(8, 3));
        // A gunboat rooted at y 15 has its box centred at y 0 and its gun at y 1.5.
        box.offset = new Vector2(0, -15f);
        boat.AddComponent<EnemyShip>();
        Make("BoatGun", boat.transform, new Vector3(0, -13.5f, 0)).AddComponent<CatalinaGun>();

        var zero = Prefab("Zero", new Vector2(3, 1));
        zero.AddComponent<ParticleSystem>().emissionRate = 20;
        zero.AddComponent<ZeroController>();

        var torpedo = Prefab("Torpedo", default);
        // Bombs and torpedoes get radius 0.5, and enemy fire below gets radius 0.25.
        Collider<CircleCollider2D>(torpedo, true, Vector2.one);
        torpedo.AddComponent<CatalinaProjectile>().IsTorpedo = true;
        var bomb = Prefab("Bomb", default);
        Collider<CircleCollider2D>(bomb, true, Vector2.one);
        bomb.AddComponent<CatalinaProjectile>();
        var explosion = Make("Explosion");
        explosion.AddComponent<ParticleSystem>();
        // The explosion and the torpedo go into config before Pool marks them as prefabs at 413
        // and 415; they are the same instances.
        config.ExplosionPrefab = explosion;
        config.TorpedoPrefab = torpedo;
        var fire = Prefab("EnemyFire", default);
        Collider<CircleCollider2D>(fire, true, Vector2.one * 0.5f);
        fire.AddComponent<EnemyFire>();
        var guy = Prefab("Guy", default);
        guy.AddComponent<Guy>();

        var cgm = Add<CatalinaGameManager>("CatalinaGameManager");
        // GameConfiguration is a non-public instance field, so it is set by reflection. If no
        // field of that exact name exists, GetField returns null and SetValue throws.
        typeof(CatalinaGameManager).GetField("GameConfiguration", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cgm, config);
        cgm.LifeBoatManager = Pool(raft, 3);
        cgm.SubmarineManager = Pool(sub, 2);
        cgm.GunBoatManager = Pool(boat, 2);
        cgm.ZeroManager = Pool(zero, 2);
        cgm.TorpedoManager = Pool(torpedo, 3);
        cgm.BombManager = Pool(bomb, 5);
        cgm.ExplosionManager = Pool(explosion, 5);
        cgm.EnemyFireManager = Pool(fire, 20);
        cgm.GuyManager = Pool(guy, 10);

        // The allied base gun stands at the Catalina's starting position, (5, 1).
        Add<CatalinaGun>("BaseGun", null, new Vector3(5, 1, 0)).isAlliedGun = true;

        var ui = Add<CatalinaUI>("CatalinaUI", canvas);
        ui.Armour = Label("Armour", ui.transform, "");
        ui.Score = Label("Score", ui.transform, "");
        ui.Status = Label("Status", ui.transform, "");
        ui.Arrow = Img("Arrow", ui.transform);
        Host.Release(4);
    }
}

public static class Program
{
    /// <summary>
    /// The invariant culture is used for both parsing touch coordinates and printing numbers, so a
    /// dot is the decimal mark whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static int Main(string[] args)
    {
        // With no argument, scene is "", which falls to the usage message and exit code 2.
        string scene = args.Length > 0 ? args[0] : "";
        switch (scene)
        {
            case "title": Scenes.Title(); break;
            case "charselect": Scenes.CharSelect(); break;
            case "about": Scenes.About(); break;
            case "world": Scenes.World(); break;
            case "flight": Scenes.Flight(false); break;
            case "catalina-flight": Scenes.Flight(true); break;
            case "catalina": Scenes.Catalina(); break;
            default:
                Console.Error.WriteLine("usage: dotnet run --project example -- title|charselect|about|world|flight|catalina-flight|catalina");
                return 2;
        }
        // Found before the first frame: the starting teleporter hides the player at once.
        var player = Object.FindObjectOfType<CharacterBehavior>();

        string line;
        // Reads one command per line until end of input; reaching the end returns 0. For example,
        // "30 RightArrow click=Start" holds RightArrow, clicks Start, then runs 30 frames.
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line, or one whose first word is not an integer, prints the input format and
            // is skipped.
            if (words.Length == 0 || !int.TryParse(words[0], out int frames))
            {
                Console.Error.WriteLine("input: FRAMES [KEY ...] [click=OBJECT] [touch=X,Y]");
                continue;
            }
            var keys = new List<KeyCode>();
            Vector2? touch = null;
            string click = null;
            for (int i = 1; i < words.Length; i++)
            {
                var w = words[i];
                // Both "click=" and "touch=" are six characters, so Substring(6) keeps only the
                // value.
                if (w.StartsWith("click=")) click = w.Substring(6);
                else if (w.StartsWith("touch="))
                {
                    var xy = w.Substring(6).Split(',');
                    // Expects "touch=X,Y", for example touch=100,150.
                    touch = new Vector2(float.Parse(xy[0], Inv), float.Parse(xy[1], Inv));
                }
                else if (Enum.TryParse(w, true, out KeyCode k)) keys.Add(k);
                else Console.Error.WriteLine("unknown key " + w);
            }
            Input.SetKeys(keys.ToArray());
            Input.SetPointer(touch);
            if (click != null)
            {
                var go = GameObject.Find(click);
                var button = go != null ? go.GetComponent<Button>() : null;
                // Clicking invokes the button's onClick directly, once, before any frame runs,
                // with no pointer or selection involved.
                if (button != null) button.onClick.Invoke();
                else Console.Error.WriteLine("no button " + click);
            }
            // Each frame advances 1/60 s. The run stops early after the frame in which a script
            // asks for a level.
            for (int f = 0; f < frames && !Host.LevelRequested; f++) Host.Frame(1f / 60f);
            // Keys and pointer are let go after the run, so nothing stays held into the next line.
            Input.SetKeys();
            Input.SetPointer(null);

            // Prints every Text as "name: text", empty ones included.
            foreach (var t in Object.FindObjectsOfType<Text>()) Console.WriteLine(t.gameObject.name + ": " + t.text);
            // Only one subject is printed: the platformer player if the scene had one, otherwise
            // the flight aircraft, otherwise the Catalina. Health and fuel are rounded to whole
            // numbers.
            if (player != null) Print("Player", player.transform, player.gameObject.activeInHierarchy ? "" : " (hidden)");
            else if (FlightAircraft.Instance != null)
                Print("Aircraft", FlightAircraft.Instance.transform, string.Format(Inv, ", health {0:F0}, fuel {1:F0}", FlightAircraft.Instance.Health, FlightAircraft.Instance.Fuel));
            else if (CatalinaController.Instance != null) Print("Catalina", CatalinaController.Instance.transform, "");

            if (Host.LevelRequested)
            {
                // The state above is printed first, then the requested level's name. A level
                // loaded by index is reported as its number.
                Console.WriteLine("Level requested: " + Application.loadedLevelName);
                return 0;
            }
        }
        return 0;
    }

    static void Print(string who, Transform t, string note)
        => Console.WriteLine(string.Format(Inv, "{0} at ({1:F2}, {2:F2}){3}", who, t.position.x, t.position.y, note));
}
