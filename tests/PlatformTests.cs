/*
 * Builds small physics scenes by hand from boxes, edge colliders and gameplay components, places a
 * player and steps frames with held keys. The tests cover the plane exit, bounce pads, ladders,
 * bonus blocks, level exits, gravity zones, vehicles, slides, tilting spring platforms and springy
 * bridges. The static helpers make the shared pieces, and each test builds its scene between
 * Host.Hold and Host.Release. Each test then reads state from the controller, the character or the
 * component under test. Expected numbers are worked from a default gravity of 30 and frames of a
 * sixtieth of a second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlatformTests : GameTest
{
    /// <summary>
    /// A trigger box detects overlap without blocking movement, while a solid one is ground or a
    /// plank. The parent lets bridge planks sit under their PhysicsSpring.
    /// </summary>
    static GameObject Box(string name, Vector3 position, Vector2 size, bool trigger, Transform parent = null)
    {
        var go = Scenes.Make(name, parent, position);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// The component under test sits on a trigger box, so it gets trigger contacts rather than
    /// collisions.
    /// </summary>
    static T Zone<T>(string name, Vector3 position, Vector2 size) where T : Component
        => Box(name, position, size, true).AddComponent<T>();

    /// <summary>
    /// The box is 60 wide and 1 thick with its centre at −0.5, so its top surface is y = 0 and a
    /// standing player rests at y 0.
    /// </summary>
    static void Ground() => Box("Ground", new Vector3(0, -0.5f, 0), new Vector2(60, 1), false);

    /// <summary>
    /// Relies on Slide bringing its own EdgeCollider2D; the points, local to an object at the
    /// origin, are the slope itself.
    /// </summary>
    static Slide MakeSlide(params Vector2[] points)
    {
        var slide = Scenes.Make("Slide").AddComponent<Slide>();
        slide.GetComponent<EdgeCollider2D>().points = points;
        return slide;
    }

    /// <summary>
    /// A flat six-unit edge centred on the position; Mode chooses between tilting when stood on and
    /// tweening continuously.
    /// </summary>
    static ObjectTween Tilter(Vector3 position, ObjectTween.ObjectTweenModes mode)
    {
        var tween = Scenes.Make("Tilter", null, position).AddComponent<ObjectTween>();
        tween.GetComponent<EdgeCollider2D>().points = new[] { new Vector2(-3, 0), new Vector2(3, 0) };
        tween.Mode = mode;
        return tween;
    }

    /// <summary>
    /// Gives the manager its panels, an SFX source and a clip named Spring, which the tilt tests
    /// detect as "Sound: Spring" in the log.
    /// </summary>
    static void Central()
    {
        var manager = Scenes.Make("CentralGameManager").AddComponent<CentralGameManager>();
        manager.QuitPanel = Scenes.Make("QuitPanel");
        manager.PauseButton = Scenes.Make("PauseButton");
        manager.SFX = manager.gameObject.AddComponent<AudioSource>();
        manager.Spring = new AudioClip { name = "Spring" };
    }

    /// <summary>
    /// Compares x and y to three decimals and ignores z.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
    }

    [Fact]
    public void PlanePlatformCarriesTheHiddenPlayerOffAndFadesToLevel1()
    {
        Host.Hold();
        Ground();
        var fader = Scenes.Make("ScreenFader").AddComponent<RawImage>();
        fader.color = new Color(0, 0, 0, 0);
        var plane = Box("Plane", new Vector3(3, 1, 0), new Vector2(3, 3), false);
        plane.AddComponent<DialogueZone>();
        plane.AddComponent<DialogueZoneManager>();
        var script = plane.AddComponent<CatalinaPlatformGameScript>();
        var player = Scenes.Player(Vector3.zero);
        Host.Release();
        var state = player.GetComponent<CharacterBehavior>().BehaviorState;

        // Twelve frames of walking right reach the plane's solid box, whose script becomes the
        // usable dialogue. Pressing E boards it, parenting and hiding the player and clearing the
        // usable.
        Run(12, KeyCode.RightArrow);
        Assert.Same(script, state.CurrentDialogueUsable);
        Run(1, KeyCode.E);
        Assert.Same(plane.transform, player.transform.parent);
        Assert.False(player.activeSelf);
        Assert.Null(state.CurrentDialogueUsable);

        // After 60 frames the plane has moved up and to the right and the fader is 15% opaque. The
        // level is only requested once the flight ends, 345 frames later.
        Run(60);
        Near(new Vector3(3 + 1770 / 3600f, 1 + 885 / 3600f), plane.transform.position);
        Assert.Equal(0.15f, fader.color.a, 3);
        Assert.False(Host.LevelRequested);
        Run(345);
        Assert.Contains("LoadLevel 1", Log);
    }

    [Fact]
    public void BouncePadGivesTheSpeedThatRisesItsBoost()
    {
        Host.Hold();
        Ground();
        Zone<Jumper>("Jumper", new Vector3(0, 0.25f, 0), new Vector2(1, 0.5f)).JumpPlatformBoost = 5;
        var controller = Scenes.Player(Vector3.zero).GetComponent<CorgiController>();
        Host.Release();
        Run(1);
        // Boost 5 under gravity 30 gives sqrt(2·5·30) ≈ 17.32, the speed that rises 5 units. One
        // frame of gravity then takes off 30/60 = 0.5, leaving about 16.82.
        Assert.Equal(Mathf.Sqrt(2 * 5 * 30f) - 30 / 60f, controller.Speed.y, 3);
    }

    [Fact]
    public void LadderIsClimbedAtItsXOntoItsPlatformAndItsTopIsFlagged()
    {
        Host.Hold();
        Ground();
        // The ladder covers y 0 to 5 around x 2, and the platform's top is at 3.9 + 0.1 = 4.0,
        // where the climb ends. LadderTop covers y 4 to 5.
        var ladder = Zone<Ladder>("Ladder", new Vector3(2, 2.5f, 0), new Vector2(1, 5));
        ladder.ladderPlatform = Box("Platform", new Vector3(2, 3.9f, 0), new Vector2(3, 0.2f), false);
        Zone<LadderTop>("LadderTop", new Vector3(2, 4.5f, 0), Vector2.one);
        // At x 1.6 the player is already inside the ladder's 1.5–2.5 width, so the first frame
        // reports LadderColliding but not the top.
        var player = Scenes.Player(new Vector3(1.6f, 0, 0));
        var controller = player.GetComponent<CorgiController>();
        Host.Release();
        var state = player.GetComponent<CharacterBehavior>().BehaviorState;

        Run(1);
        Assert.True(state.LadderColliding);
        Assert.False(state.LadderTopColliding);
        // Climbing snaps the player to the ladder's x of 2.
        Run(60, KeyCode.UpArrow);
        Assert.True(state.LadderClimbing);
        Assert.Equal(2, player.transform.position.x);
        // Climbing stops on the platform at y 4, inside LadderTop's box. Walking right for 12
        // frames then clears both flags.
        Run(140, KeyCode.UpArrow);
        Assert.False(state.LadderClimbing);
        Assert.True(controller.State.IsCollidingBelow);
        Assert.Equal(4, player.transform.position.y, 3);
        Assert.True(state.LadderTopColliding);
        Run(12, KeyCode.RightArrow);
        Assert.False(state.LadderTopColliding);
        Assert.False(state.LadderColliding);
    }

    [Fact]
    public void BonusBlockHitFromBelowSpawnsItsObjectUntilUsedUp()
    {
        Host.Hold();
        Ground();
        // The block covers y 4 to 5, so only a jump reaches its underside.
        var block = Zone<BonusBlock>("Block", new Vector3(0, 4.5f, 0), Vector2.one);
        block.SpawnedObject = Host.Prefab(Scenes.Make("Coin"));
        block.NumberOfAllowedHits = 2;
        var animator = block.gameObject.AddComponent<Animator>();
        Scenes.Player(Vector3.zero);
        Host.Release();

        Run(1);
        // Thirteen frames of jumping hit the block from below: Hit is set for a single frame and a
        // coin appears at the block's centre.
        Run(13, KeyCode.Space);
        Assert.True(animator.GetBool("Hit"));
        var coin = GameObject.Find("Coin(Clone)").transform;
        Near(block.transform.position, coin.position);
        Run(1);
        Assert.False(animator.GetBool("Hit"));
        // Over 20 frames the coin rises one unit above the block. With one allowed hit left, the
        // block is not yet Off.
        Run(20);
        Near(new Vector3(0, 5.5f), coin.position);
        Assert.False(animator.GetBool("Off"));

        // The second hit uses up NumberOfAllowedHits = 2, leaving two coins and Off set.
        Run(60);
        Run(13, KeyCode.Space);
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Coin(Clone)"));
        Assert.True(animator.GetBool("Off"));
    }

    [Fact]
    public void BonusBlockIgnoresHitsFromAboveAndWhenItHasNoneLeft()
    {
        Host.Hold();
        Ground();
        var coin = Host.Prefab(Scenes.Make("Coin"));
        // The first player, dropped from y 2, passes down through this trigger at y 0–1, which
        // must not count as a hit. The second player stands under a block that has no hits
        // allowed.
        var above = Zone<BonusBlock>("Block", new Vector3(0, 0.5f, 0), Vector2.one);
        above.SpawnedObject = coin;
        var empty = Zone<BonusBlock>("Empty", new Vector3(4, 2.5f, 0), Vector2.one);
        empty.SpawnedObject = coin;
        empty.NumberOfAllowedHits = 0;
        var animator = empty.gameObject.AddComponent<Animator>();
        Scenes.Player(new Vector3(0, 2, 0));
        Scenes.Player(new Vector3(4, 0, 0));
        Host.Release();

        // The empty block shows Off within 30 frames, and neither block spawns a coin.
        Run(30);
        Assert.True(animator.GetBool("Off"));
        Assert.Null(GameObject.Find("Coin(Clone)"));
    }

    [Fact]
    public void LevelExitLoadsItsLevelWhenTheCharacterReachesIt()
    {
        Host.Hold();
        Ground();
        Scenes.Make("LevelManager").AddComponent<LevelManager>();
        Zone<FinishLevel>("Exit", new Vector3(3, 1, 0), new Vector2(1, 2)).LevelName = "Level2";
        // A plain trigger shares the exit's spot, so the test shows that only the character loads
        // the level, not any collider overlapping the exit.
        Box("Crate", new Vector3(3, 1, 0), Vector2.one, true);
        Scenes.Player(Vector3.zero);
        Host.Release();
        // Fifteen frames of walking right fall short of the exit's left edge at 2.5; ten more
        // reach it.
        Run(15, KeyCode.RightArrow);
        Assert.False(Host.LevelRequested);
        Run(10, KeyCode.RightArrow);
        Assert.Contains("LoadLevel Level2", Log);
    }

    [Fact]
    public void GravityZoneLendsItsParametersWhileInside()
    {
        Host.Hold();
        Ground();
        var zone = Zone<CorgiControllerPhysicsVolume2D>("LowGravity", new Vector3(0, 5, 0), new Vector2(4, 10));
        zone.ControllerParameters.Gravity = -10;
        Zone<Jumper>("Jumper", new Vector3(0, 0.25f, 0), new Vector2(1, 0.5f));
        var player = Scenes.Player(Vector3.zero);
        var controller = player.GetComponent<CorgiController>();
        var character = player.GetComponent<CharacterBehavior>();
        Host.Release();

        Run(1);
        // Inside the zone, which covers y 0 to 10, the Jumper launches with the zone's gravity of
        // 10: sqrt(2·40·10) ≈ 28.28 less 10/60 ≈ 28.12. The zone's BehaviorParameters also replace
        // the character's.
        Assert.Equal(Mathf.Sqrt(2 * 40 * 10f) - 10 / 60f, controller.Speed.y, 3);
        Assert.Same(zone.BehaviorParameters, character.BehaviorParameters);
        Run(60);
        // After a second the player is above the zone's top at 10. Leaving restores gravity −30
        // and the default behaviour parameters.
        Assert.True(player.transform.position.y > 11);
        Assert.Equal(-30, controller.Parameters.Gravity);
        Assert.Same(character.DefaultBehaviorParameters, character.BehaviorParameters);
    }

    [Fact]
    public void PlayerRidesAVehicleWithTheArrowsAndGetsOffWithSpace()
    {
        Host.Hold();
        Ground();
        var car = Zone<Vehicle>("Car", new Vector3(3, 1, 0), new Vector2(2, 2));
        car.VehicleSpeed = 2;
        car.SittingPosition = Scenes.Make("Seat", car.transform, new Vector3(0, 0.5f, 0)).transform;
        var player = Scenes.Player(Vector3.zero);
        var use = player.GetComponent<CharacterUseVehicle>();
        var controller = player.GetComponent<CorgiController>();
        Host.Release();

        // Walking into the car's trigger boards it. While boarded, the CorgiController stays
        // disabled.
        Run(16, KeyCode.RightArrow);
        Assert.Same(car, use.Vehicle);
        Assert.False(controller.enabled);
        var start = car.transform.position;
        // Right plus up for 30 frames at VehicleSpeed 2 moves the car 2 × 30/60 = 1 unit along
        // each axis, with the player held at the seat.
        Run(30, KeyCode.RightArrow, KeyCode.UpArrow);
        Near(start + new Vector3(1, 1), car.transform.position);
        Near(car.SittingPosition.position, player.transform.position);
        float angle = car.transform.eulerAngles.y;
        // Thirty frames of left turn the car 90 degrees about y.
        Run(30, KeyCode.LeftArrow);
        Assert.Equal(angle + 90, car.transform.eulerAngles.y, 2);
        // Space leaves the vehicle; one more frame clears Vehicle and re-enables the controller.
        Run(1, KeyCode.Space);
        Run(1);
        Assert.Null(use.Vehicle);
        Assert.True(controller.enabled);
    }

    [Fact]
    public void SlideCarriesTheCharacterDownAndHandsOverItsSpeedOnTheFloorAtItsEnd()
    {
        Host.Hold();
        // Points on this slope satisfy y = 5 − (x + 5)/2. The floor spans x 5 to 25 with its top
        // at 0, continuing from the slide's low end.
        var slide = MakeSlide(new Vector2(-5, 5), new Vector2(5, 0));
        Box("Floor", new Vector3(15, -0.5f, 0), new Vector2(20, 1), false);
        var player = Scenes.Player(new Vector3(-3, 5, 0));
        var character = player.GetComponent<CharacterBehavior>();
        Host.Release();

        // At x −3 the slide is at y 4, so the player drops one unit. By frame 16 it has landed,
        // the slide has taken over and the controller is off.
        Run(16);
        Assert.Same(slide, character.Slide);
        Assert.False(character._controller.enabled);
        Run(30);
        // Thirty frames later, x = −3 + 0.25·465/60 ≈ −1.06, and the matching point on the line
        // has y ≈ 3.03.
        float x = -3 + 0.25f * 465 / 60;
        Near(new Vector3(x, 5 - (x + 5) / 2), player.transform.position);
        // By frame 86 the character has left the slide's end and the controller is back.
        // SlideForce holds a horizontal speed of about 4, which carries it more than half a unit
        // along the floor.
        Run(40);
        Assert.Null(character.Slide);
        Assert.True(character._controller.enabled);
        Assert.InRange(character._controller.SlideForce.x, 3.5f, 4.5f);
        float released = player.transform.position.x;
        Run(30);
        Assert.True(character._controller.State.IsCollidingBelow);
        Assert.Equal(0, player.transform.position.y, 3);
        Assert.True(player.transform.position.x > released + 0.5f);
    }

    [Fact]
    public void SlideKeepsTheSpeedTheCharacterLandsWith()
    {
        Host.Hold();
        var slide = MakeSlide(new Vector2(-5, 5), new Vector2(5, 0));
        var player = Scenes.Player(new Vector3(-4, 5.5f, 0));
        var character = player.GetComponent<CharacterBehavior>();
        Host.Release();

        // Walking right until the slide catches the character, for at most 60 frames, makes it
        // land with walking speed.
        for (int i = 0; i < 60 && character.Slide == null; i++)
            Run(1, KeyCode.RightArrow);
        Assert.Same(slide, character.Slide);
        float landed = player.transform.position.x;
        Run(10);
        // The slide must keep that speed: over 10 frames it covers more than WalkSpeed × 10/60.
        Assert.True(player.transform.position.x - landed > character.BehaviorParameters.WalkSpeed * 10 / 60f);
    }

    [Fact]
    public void SlideValleyTurnsTheCharacterAndFrictionStopsIt()
    {
        Host.Hold();
        var slide = MakeSlide(new Vector2(-5, 5), Vector2.zero, new Vector2(5, 5));
        slide.Friction = 0.1f;
        // Starting at (−3, 3) on the left slope, the character slides into the valley and up the
        // right side, turning to face left. With Friction 0.1 it comes to rest near x 0.
        var character = Scenes.Player(new Vector3(-3, 3, 0)).GetComponent<CharacterBehavior>();
        Host.Release();

        Run(60);
        Assert.Same(slide, character.Slide);
        Assert.False(character._isFacingRight);
        Run(40);
        Assert.Null(character.Slide);
        Assert.True(character._controller.enabled);
        Assert.Equal(0, character._controller.SlideForce.x);
        Assert.InRange(character.transform.position.x, -0.1f, 0.1f);
        Run(30);
        // Once off the slide, the character stands on the slide's own collider at y ≈ 0.
        Assert.Same(slide.gameObject, character._controller.StandingOn);
        Assert.InRange(character.transform.position.y, 0, 0.1f);
    }

    [Fact]
    public void SpringPlatformTiltsByTheImpactThenLaunchesThePlayer()
    {
        Host.Hold();
        Central();
        var tween = Tilter(Vector3.zero, ObjectTween.ObjectTweenModes.TweenOnStand);
        tween.TweeningDurationForward = 2;
        var character = Scenes.Player(new Vector3(1.5f, 3, 0)).GetComponent<CharacterBehavior>();
        Host.Release();

        // Dropped from y 3 onto the tilter 1.5 right of centre, the player lands with
        // collisionForce −13.5. This starts the forward tween, but the spring sound has not played
        // yet.
        Run(27);
        Assert.Same(character, tween._player);
        Assert.Equal(-13.5f, tween.collisionForce, 3);
        Assert.True(tween.CurrentlyTweeningForward);
        Assert.DoesNotContain("Sound: Spring", Log);
        // After 55 more frames the tilt is 20.25/30 × 100 = 67.5 degrees and the player is
        // launched upward at 18.75. The spring sound has played and the forward tween is over.
        Run(55);
        Assert.Equal(20.25f / 30 * 100, tween.transform.eulerAngles.z, 2);
        Assert.Equal(18.75f, character._controller.Speed.y, 3);
        Assert.Contains("Sound: Spring", Log);
        Assert.False(tween.CurrentlyTweeningForward);
        // The platform returns flat. The player's next landing, 25 frames later, gives a force of
        // −30/1.5 = −20.
        Run(60);
        Assert.Equal(0, tween.transform.eulerAngles.z, 3);
        Run(25);
        Assert.Equal(-30 / 1.5f, tween.collisionForce, 3);
    }

    [Fact]
    public void SoftLandingDoesNotTiltLeavingTurnsItBackAndAlwaysTweeningFlips()
    {
        Host.Hold();
        Central();
        var soft = Tilter(Vector3.zero, ObjectTween.ObjectTweenModes.TweenOnStand);
        soft.TweeningDurationForward = 10;
        var always = Tilter(new Vector3(10, 0, 0), ObjectTween.ObjectTweenModes.AlwaysTweening);
        var character = Scenes.Player(new Vector3(0, 0.1f, 0)).GetComponent<CharacterBehavior>();
        Host.Release();

        // A drop of only 0.1 gives a landing force of 0, yet standing still starts the forward
        // tween.
        Run(5);
        Assert.Same(character, soft._player);
        Assert.Equal(0, soft.collisionForce);
        Assert.True(soft.CurrentlyTweeningForward);
        // Jumping off clears _player and stops the forward tween.
        Run(1, KeyCode.Space);
        Run(20);
        Assert.Null(soft._player);
        Assert.False(soft.CurrentlyTweeningForward);
        // The AlwaysTweening tilter, with nobody on it, is tweening forward at frame 65 and has
        // reversed 60 frames later.
        Run(39);
        Assert.True(always.CurrentlyTweeningForward);
        Run(60);
        Assert.False(always.CurrentlyTweeningForward);
    }

    [Fact]
    public void SpringyBodyUnderThePlayerIsPushedDownUntilATenthAfterItLeaves()
    {
        Host.Hold();
        var bridge = Scenes.Make("Bridge").AddComponent<PhysicsSpring>();
        // The player stands on Plank1 only; Plank2 serves as the reference.
        var under = Box("Plank1", new Vector3(0, -0.5f, 0), new Vector2(2, 1), false, bridge.transform).AddComponent<Rigidbody2D>();
        var other = Box("Plank2", new Vector3(2, -0.5f, 0), new Vector2(2, 1), false, bridge.transform).AddComponent<Rigidbody2D>();
        Scenes.Player(Vector3.zero);
        Host.Release();

        Run(10);
        // The multiplier of 250 in the under-plank's downward term grows by one per frame: 9 after
        // 10 frames and 16 seven frames later. It then stops, a tenth of a second after the jump,
        // while both planks keep the same upward term.
        Assert.Equal((100 - 9 * 250) / 60f, under.velocity.y, 3);
        Assert.Equal(100 / 60f, other.velocity.y, 3);
        Run(1, KeyCode.Space);
        Run(6);
        Assert.Equal((100 - 16 * 250) / 60f, under.velocity.y, 3);
        Assert.Equal(100 / 60f, other.velocity.y, 3);
        Run(1);
        Assert.Equal((200 - 16 * 250) / 60f, under.velocity.y, 3);
        Assert.Equal(200 / 60f, other.velocity.y, 3);
    }

    [Fact]
    public void OnlyThePlayerBoardsAndKeepsItsFirstVehicle()
    {
        Host.Hold();
        // The Car and the Boat overlap at the start point, and both players start inside them.
        var first = Zone<Vehicle>("Car", Vector3.zero, new Vector2(2, 2));
        first.SittingPosition = first.transform;
        Zone<Vehicle>("Boat", new Vector3(0.5f, 0, 0), new Vector2(2, 2)).SittingPosition = first.transform;
        var use = Scenes.Player(Vector3.zero).GetComponent<CharacterUseVehicle>();
        var other = Scenes.Player(Vector3.zero);
        // The second player is untagged, so it must not board, and its controller stays enabled.
        other.tag = "Untagged";
        Host.Release();

        Run(1);
        Assert.Same(first, use.Vehicle);
        Assert.Null(other.GetComponent<CharacterUseVehicle>().Vehicle);
        Assert.True(other.GetComponent<CorgiController>().enabled);
    }
}
