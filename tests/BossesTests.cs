/*
 * Drives the boss, comic and witch levels through text commands and checks the objects,
 * animations, GUI dump, sounds and music that result. Each test enters its level with Play, which
 * restarts the whole world from the main menu and jumps there from the debug level list, so
 * calling Play again inside a test throws away everything the first run built. Animation events
 * such as Jump, Die, JumpDone or ComicFinished are mostly sent by hand with the send command, so a
 * test fixes when each step happens instead of waiting for a clip. Use, Collect and PyramidJump
 * bundle repeated command sequences, while Find, Ball and Playing read the scene again on every
 * call.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Bosses (jailer, cube guards, pyramid, boss comics) and the witch and the egg.
public class BossesTests : Fixture
{
    // Goes to a level through the debug "Jump to level" list, optionally in egg form.
    void Play(string level, bool egg = false)
    {
        // Start resets the world, sets the scenes up with these arguments, loads the main menu and
        // runs two frames, so nothing from an earlier Play in the same test survives.
        Start("--debug");
        // Frames are run between clicks so each screen is up before its button is clicked by name.
        Run("click settingsButton", "frames 2", "click Jump to level", "frames 2");
        // Egg form is picked before the level, so the level loads with the ball already an egg;
        // callers then name it egg in contact commands, and the witch level shows its fallen
        // cauldron at once.
        if (egg)
        {
            Run("click Egg form", "frames 1");
        }
        // The entry clicked by this text must load the scene of the same name, which is checked
        // after six frames.
        Run("click " + level, "frames 6");
        Assert.Equal(level, Application.loadedLevelName);
    }

    // Gets a powerup and uses it as the player would (after the countdown).
    void Use(PowerupSystem.PowerupType type)
    {
        // The powerup is granted directly, then the Use Powerup axis is held for one frame and
        // released so that a single use is seen; in the same step the ball is set moving at 3
        // along z.
        PowerupSystem.Singleton.AddPowerup(type);
        Run("set ball Rigidbody.velocity 0 0 3", "axis \"Use Powerup\" 1", "frames 1", "axis \"Use Powerup\" 0");
    }

    static GameObject Find(string name)
    {
        // Gives null when no object has the name, which is how the tests check that something was
        // destroyed; Playing throws on a missing name.
        return GameObject.Find(name);
    }

    static Ball Ball
    {
        // Read anew on each use, since the witch tests replace the ball object while a test runs
        // (egg(Clone) becomes ball(Clone)).
        get { return Game.GetBall(); }
    }

    static bool Playing(string name, string clip)
    {
        // Checks one named clip, unlike animation.isPlaying, which is true for any clip.
        return Find(name).animation.IsPlaying(clip);
    }

    [Fact]
    public void ThreeFireballHitsKillTheJailerWhoseDeathFreesTheFriendsOpensTheDoorAndFadesToBlack()
    {
        Play("JailerBoss");
        // Space skips the level intro and 100 frames run past the countdown, as in the fixture's
        // PlayLevel1; the ball is placed at z 8.
        Run("key Space", "move ball 0 0.5 8", "frames 100");
        Jailer jailer = Find("Jailer").GetComponent<Jailer>();
        Assert.True(Playing("Jailer", "jailer"));
        // Each pass grants a fireball, touches the jailer and checks the hurt texture,
        // jailer_hurt1, 2 and 3 in turn; ReturnToNormal is sent by hand before the next hit.
        for (int hit = 1; hit <= 3; hit++)
        {
            Use(PowerupSystem.PowerupType.PUT_Fireball);
            Assert.True(Ball.GetComponent<Fireball>().activated);
            Run("contact ball Jailer", "frames 20");
            Assert.Equal("jailer_hurt" + hit, jailer.body.material.mainTexture.name);
            Run("send Jailer ReturnToNormal", "frames 1");
        }
        // After the third hit the death clip plays while the friends counter in the GUI dump still
        // reads 0/2; it reads 2/2 once Die is sent.
        Assert.Equal(1f, jailer.health);
        Assert.NotNull(Find("jailer hit effect(Clone)"));
        Assert.True(Playing("Jailer", "jailer_death"));
        Assert.Contains("\"0/2\"", Run("gui"));

        Run("send Jailer Die", "frames 1");
        Assert.Contains("\"2/2\"", Run("gui"));
        Assert.True(Playing("Exit Door", "exit_door_move"));
        Assert.Null(Find("Cage"));
        Assert.True(Find("black").animation.isPlaying);
        Assert.True(Ball.alive);
    }

    [Fact]
    public void JailerTurnsToWhereTheBallWillBeAndJumpsThereButNotIntoANoJumpArea()
    {
        Play("JailerBoss");
        Run("key Space", "set ball Rigidbody.velocity 4 0 0", "frames 110");
        // Headings are yaw in degrees from +z towards +x: from (0, 10) to (4.93, 2) this is
        // atan2(4.93, −8) ≈ 180° − 31.6° = 148.4°, checked within 1°.
        Transform jailer = Find("Jailer").transform;
        // The ball at (0, 2) rolls 4 a second: in 1.23 s it is at (4.93, 2), seen from (0, 10).
        Assert.Equal(148.35f, jailer.eulerAngles.y, 1f);
        // The shadow, lying flat, keeps the body's heading.
        Assert.InRange(Quaternion.Angle(Find("Jailer Shadow").transform.rotation, Quaternion.Euler(90f, jailer.eulerAngles.y, 0f)), 0f, 1f);
        Assert.True(Playing("Jailer", "jailer_jump"));
        // Jump and StopJump are sent by hand 37 frames apart, and the landing spot is checked to
        // within 0.2 of (4.2, 1, 3.19).
        Run("send Jailer Jump", "frames 37", "send Jailer StopJump", "frames 5");
        Assert.True((jailer.position - new Vector3(4.2f, 1f, 3.19f)).magnitude < 0.2f);

        // With the ball stopped at (10, 0), the jailer stays where it landed and only turns: from
        // (4.2, 3.19) the heading is atan2(5.8, −3.19) ≈ 180° − 61.2° = 118.8°, checked as 119
        // within 2°.
        Run("set ball Rigidbody.velocity 0 0 0", "move ball 10 0.5 0", "send Jailer ReturnToNormal", "frames 60");
        Assert.False(Find("Jailer").animation.isPlaying);
        Assert.True((jailer.position - new Vector3(4.2f, 1f, 3.19f)).magnitude < 0.2f);
        Assert.Equal(119f, jailer.eulerAngles.y, 2f);
    }

    [Fact]
    public void JailerSpinsNearTheBallFollowingItWithItsMaceThatBreaksWallsAndKillsThenIsStunned()
    {
        Play("JailerBoss");
        // The ball is put at z 7.5, and 30 frames later the jailer has moved to between 8.7 and
        // 9.1 along z, staying close to it.
        Run("key Space", "move ball 0 0.5 7.5", "frames 2");
        Transform jailer = Find("Jailer").transform;
        Assert.True(Playing("Jailer", "jailer"));
        Run("frames 30");
        Assert.InRange(jailer.position.z, 8.7f, 9.1f);

        // A mace contact removes the object named Wall and spawns its broken version within one
        // frame.
        Run("contact Mace Wall", "frames 1");
        Assert.Null(Find("Wall"));
        Assert.NotNull(Find("broken wall(Clone)"));
        // The mace is harmless until SetMaceDeadly is sent with 1; after that, the same contact
        // kills the ball.
        Run("contact ball Mace");
        Assert.True(Ball.alive);
        Run("send Jailer SetMaceDeadly 1", "contact ball Mace");
        Assert.False(Ball.alive);

        // Once the jailer is stunned, its z is compared exactly across 30 frames, so any movement
        // while stunned fails the test.
        Run("send Jailer Stun", "frames 30");
        Assert.True(Playing("Jailer", "jailer_stunned"));
        float z = jailer.position.z;
        Run("frames 30");
        Assert.Equal(z, jailer.position.z);
    }

    [Fact]
    public void BallWithoutSpikesDiesTouchingTheJailerButNotWhileItWaitsOrWithSpikes()
    {
        Play("JailerBoss");
        // At 130 frames the jailer is in its jump clip, and touching it does not hurt the ball.
        Run("key Space", "frames 130");
        Assert.True(Playing("Jailer", "jailer_jump"));
        Run("contact ball Jailer");
        Assert.True(Ball.alive);

        // Stunned and with the spike powerup, the jailer can be touched safely; 310 frames later
        // the same contact kills the ball, and 61 frames after that the level reports the ball
        // ready to be reset.
        Run("send Jailer Stun");
        Use(PowerupSystem.PowerupType.PUT_Spikeball);
        Run("contact ball Jailer");
        Assert.True(Ball.alive);
        Run("frames 310", "contact ball Jailer", "frames 61");
        Assert.False(Ball.alive);
        Assert.True(Level.Current.ballIsReadyToReset);
    }

    [Fact]
    public void JailerIntroHidesTheHudBehindBlackBarsUntilATapThenPutsTheBallAtItsEndPosition()
    {
        Play("JailerBoss");
        // AnimationStart is sent by hand so the intro starts at once.
        Run("send \"Jailer Intro\" AnimationStart", "frames 1");
        Assert.False(Level.Current.showStats);
        Assert.False(Level.Current.gravityController.enabled);
        Assert.False(Game.GetComponent<PauseMenu>().showPauseButton);
        // The intro narrows the camera to 640 of the 800 pixels, leaving bars of (800 − 640) / 2 =
        // 80 on each side.
        Assert.Equal(new Rect(80, 0, 640, 480), Camera.main.pixelRect);
        Assert.Equal("music", Find("Music").audio.clip.name);

        // Clicking the label ends the intro: its object is removed, the ball is placed at (0, 0.5,
        // 2), the full width returns and the intro music gives way to level_music.
        Run("click label", "frames 1");
        Assert.Null(Find("Jailer Intro"));
        Assert.Equal(new Vector3(0f, 0.5f, 2f), Ball.transform.position);
        Assert.True(Level.Current.showStats);
        Assert.True(Level.Current.gravityController.enabled);
        Assert.True(Game.GetComponent<PauseMenu>().showPauseButton);
        Assert.Equal(new Rect(0, 0, 800, 480), Camera.main.pixelRect);
        Assert.Equal("level_music", Find("Music").audio.clip.name);
    }

    [Fact]
    public void PoweredBallKillsACubeguardThatAttacksAndKillsAnUnpoweredOneAhead()
    {
        Play("CubeguardLevel");
        // stay keeps the ball inside the second guard's attack zone, so the guard switches to
        // Attacking; touching its body then kills the unpowered ball within 61 frames, and the
        // guard survives.
        Run("frames 100", "stay ball \"Cubeguard 2 attack zone\"");
        Assert.True(Playing("Cubeguard 2", "cubeguard_attack"));
        Assert.Equal(Cubeguard.State.Attacking, Find("Cubeguard 2").GetComponent<Cubeguard>().currentState);
        Run("contact ball \"Cubeguard 2 body\"", "frames 61");
        Assert.False(Ball.alive);
        Assert.NotNull(Find("Cubeguard 2"));

        // Play reloads the level for the second case; with spikes, the same contact removes the
        // guard within one frame and leaves a death effect.
        Play("CubeguardLevel");
        Run("frames 100");
        Use(PowerupSystem.PowerupType.PUT_Spikeball);
        Run("contact ball \"Cubeguard 2 body\"", "frames 1");
        Assert.Null(Find("Cubeguard 2"));
        Assert.NotNull(Find("cubeguard death effect(Clone)"));
        Assert.True(Ball.alive);
    }

    [Fact]
    public void CubeguardPatrolsBetweenItsWaypointsByHopsTurningOnTheSpot()
    {
        Play("CubeguardLevel");
        Cubeguard guard = Find("Cubeguard").GetComponent<Cubeguard>();
        Assert.Equal(Cubeguard.State.Patrol, guard.currentState);
        Assert.True(Playing("Cubeguard", "cubeguard_hop"));
        // Expected z and yaw after each of five hops: two hops forward to z 9, two turns of 90° on
        // the spot at z 9, then a hop to z 7 facing 180°, with currentWaypoint at 1 afterwards.
        float[] z = { 8f, 9f, 9f, 9f, 7f };
        float[] yaw = { 0f, 0f, 90f, 180f, 180f };
        for (int hop = 0; hop < 5; hop++)
        {
            // MoveMe and StopMe bracket each hop by hand, 22 frames apart; z is compared to one
            // decimal place and yaw to whole degrees.
            Run("send Cubeguard MoveMe", "frames 22", "send Cubeguard StopMe");
            Assert.Equal(z[hop], guard.transform.position.z, 1);
            Assert.Equal(yaw[hop], guard.transform.eulerAngles.y, 0);
        }
        Assert.Equal(1, guard.currentWaypoint);
    }

    [Fact]
    public void CubeguardDiesTouchingAnotherEnemyAndFallsOffAnEdgeToBeRemovedBelowItsDepth()
    {
        Play("CubeguardLevel");
        // Two guards touching each other are both removed within one frame.
        Run("contact \"Cubeguard body\" \"Cubeguard 2 body\"", "frames 1");
        Assert.Null(Find("Cubeguard"));
        Assert.Null(Find("Cubeguard 2"));

        Play("CubeguardLevel");
        // CheckFloor is sent by hand: on the floor the guard stays kinematic, and once moved to x
        // 30 it stops being kinematic and stops its animation.
        Run("send Cubeguard CheckFloor");
        Assert.True(Find("Cubeguard").rigidbody.isKinematic);
        Run("move Cubeguard 30 0.5 0", "send Cubeguard CheckFloor");
        Assert.False(Find("Cubeguard").rigidbody.isKinematic);
        Assert.False(Find("Cubeguard").animation.isPlaying);
        // The removal depth lies between −99 and −101: at y −99 the guard is still there after a
        // frame, and at −101 it is gone.
        Run("move Cubeguard 30 -99 0", "frames 1");
        Assert.NotNull(Find("Cubeguard"));
        Run("move Cubeguard 30 -101 0", "frames 1");
        Assert.Null(Find("Cubeguard"));
    }

    // The pyramid's jump: up, onto the ball (unless in a no-jump zone), down on the floor.
    void PyramidJump()
    {
        // The events follow the order of one jump: JumpDone after a frame, then CheckFloors, then
        // FallDone.
        Run("frames 1", "send Pyramid JumpDone", "send Pyramid CheckFloors", "send Pyramid FallDone");
    }

    [Fact]
    public void PyramidJumpingOnItsBreakingFloorThreeTimesFallsThroughToTheEndComic()
    {
        Play("PyramidBoss");
        // The ball is placed at (4, 0.5, 6) before the attack trigger is touched, and SetIdle is
        // sent by hand.
        Run("key Space", "frames 100", "move ball 4 0.5 6", "contact ball \"Attack Trigger\"", "send Pyramid SetIdle");
        PyramidJump();
        // The first full jump leaves a cracked floor.
        Assert.NotNull(Find("floor cracked(Clone)"));
        // This jump sends JumpDone and FallDone but no CheckFloors, and no crumbling floor
        // appears; the next two full jumps take the floor to crumbling and then break it.
        Run("frames 1", "send Pyramid SetIdle", "frames 1", "send Pyramid JumpDone", "send Pyramid FallDone", "send Pyramid SetIdle");
        Assert.Null(Find("floor crumbling(Clone)"));
        PyramidJump();
        Assert.NotNull(Find("floor crumbling(Clone)"));
        PyramidJump();
        Assert.Null(Find("Breaking Floor"));
        Assert.NotNull(Find("floor parts(Clone)"));
        // With the floor gone the pyramid is no longer kinematic and plays a sound; 92 frames
        // later the endblack fade runs, and 50 frames after that End Comic is loaded.
        Assert.False(Find("Pyramid").rigidbody.isKinematic);
        Assert.True(Find("Pyramid").audio.isPlaying);
        Run("frames 92");
        Assert.True(Find("endblack").animation.isPlaying);
        Run("frames 50");
        Assert.Equal("End Comic", Application.loadedLevelName);
        Assert.NotNull(Find("End Comic").GetComponent<EndComic>());
    }

    [Fact]
    public void PyramidAttackedByTheTriggerJumpsOnTheBallThenChargesAtItAndCrushesIt()
    {
        Play("PyramidBoss");
        // The first trigger contact only angers the pyramid; after SetIdle, a second contact
        // starts the jump.
        Run("key Space", "frames 100", "contact ball \"Attack Trigger\"");
        Assert.True(Playing("Pyramid", "pyramid_angry"));
        Run("send Pyramid SetIdle", "frames 1", "contact ball \"Attack Trigger\"");
        Assert.True(Playing("Pyramid", "pyramid_jump"));
        // JumpDone puts the pyramid above the ball's x and z at height 1, here (3, 1, 2), and the
        // floor hit effect sends the ball upwards.
        Run("move ball 3 0.5 2", "frames 1", "send Pyramid JumpDone");
        Transform pyramid = Find("Pyramid").transform;
        Assert.Equal(new Vector3(3f, 1f, 2f), pyramid.position);
        Assert.True(Playing("Pyramid", "pyramid_fall"));
        Run("send Pyramid SpawnFloorHitEffect");
        Assert.NotNull(Find("floor hit effect(Clone)"));
        Assert.True(Ball.rigidbody.velocity.y > 0f);

        // With the ball waiting at (3, −2), Track turns the pyramid to atan2(0, −4) = 180° and
        // charges it towards negative z, and touching it kills the ball.
        Run("set ball Rigidbody.velocity 0 0 0", "move ball 3 0.5 -2", "send Pyramid FallDone", "frames 1");
        Assert.True(Playing("Pyramid", "pyramid_angry"));
        Run("send Pyramid Track", "frames 60");
        Assert.True(Playing("Pyramid", "pyramid_charge"));
        Assert.Equal(180f, pyramid.eulerAngles.y, 1f);
        Assert.True(pyramid.position.z < -1f);
        Run("contact ball Pyramid");
        Assert.False(Ball.alive);
    }

    [Fact]
    public void PyramidAttacksFromARandomPlatformWhenTheBallHidesInANoJumpZoneSettingOffSpikeWallsAndCorners()
    {
        Play("PyramidBoss");
        // The ball at (−8, 0.5, 0) makes the pyramid jump to a platform rather than onto the ball;
        // the platform is at x 8 or −8, so x is compared by its absolute value.
        Run("key Space", "frames 100", "move ball -8 0.5 0", "contact ball \"Attack Trigger\"", "send Pyramid SetIdle", "frames 2");
        Assert.True(Playing("Pyramid", "pyramid_jump"));
        Run("send Pyramid JumpDone");
        Vector3 at = Find("Pyramid").transform.position;
        Assert.Equal(new Vector3(Mathf.Abs(at.x), at.y, at.z), new Vector3(8f, 2f, 12f));
        Run("send Pyramid FallDone");
        Assert.True(Playing("Pyramid", "pyramid_floorattack"));

        // The spike wall, corner and face events are sent by hand; exactly one of the two
        // LeftRight movers starts, and which one is chosen at run time, so the test records it to
        // check the second trigger against.
        Run("send Pyramid TriggerSpikewall 1", "send Pyramid TriggerCorners", "send Pyramid SwitchFace 1", "frames 1");
        Assert.True(Playing("Topdown Spike Wall", "topdown_spike_wall_move"));
        Assert.True(Playing("Spike Corner", "spike_corner_move"));
        Assert.Equal(1, new[] { "LeftRight Mover 1", "LeftRight Mover 2" }.Count(m => Find(m).animation.isPlaying));
        Assert.False(Find("LeftRight Spike Wall").animation.isPlaying);
        Assert.Equal("pyramid_angry", Find("pyramid face").renderer.material.mainTexture.name);
        string first = Find("LeftRight Mover 1").animation.isPlaying ? "LeftRight Mover 1" : "LeftRight Mover 2";
        // TriggerSpikewall 2 stops the first mover while one of the pair still plays, so the other
        // has started; it also starts the LeftRight spike wall and one Topdown mover.
        Run("frames 30", "send Pyramid TriggerSpikewall 2", "frames 1");
        Assert.False(Find(first).animation.isPlaying);
        Assert.Equal(1, new[] { "LeftRight Mover 1", "LeftRight Mover 2" }.Count(m => Find(m).animation.isPlaying));
        Assert.True(Find("LeftRight Spike Wall").animation.isPlaying);
        Assert.Equal(1, new[] { "Topdown Mover 1", "Topdown Mover 2" }.Count(m => Find(m).animation.isPlaying));
    }

    [Fact]
    public void PyramidComicFreezesTheBallAndHidesTheHudBehindBlackBarsUntilATap()
    {
        Play("PyramidBoss");
        // The comic is kept in a variable here, before it is removed, so that a copy can be made
        // later.
        GameObject comic = Find("Pyramid Comic");
        // On load the comic freezes the ball and the timer, hides the stats and the pause button,
        // and leaves 80-pixel bars; 100 frames later gravity control is still off, unlike Level1,
        // where the fixture's PlayLevel1 finds it on after the same 100 frames.
        Assert.True(Ball.rigidbody.isKinematic);
        Assert.False(Level.Current.showStats);
        Assert.True(Level.Current.timerStopped);
        Assert.False(Game.GetComponent<PauseMenu>().showPauseButton);
        Assert.Equal(new Rect(80, 0, 640, 480), Camera.main.pixelRect);
        Assert.Equal("music", Find("Music").audio.clip.name);
        Run("frames 100");
        Assert.False(Level.Current.gravityController.enabled);

        Run("click label", "frames 1");
        Assert.Null(Find("Pyramid Comic"));
        Assert.False(Ball.rigidbody.isKinematic);
        Assert.True(Level.Current.showStats);
        Assert.False(Level.Current.timerStopped);
        Assert.True(Game.GetComponent<PauseMenu>().showPauseButton);
        Assert.Equal(new Rect(0, 0, 800, 480), Camera.main.pixelRect);
        Assert.Equal("level_music", Find("Music").audio.clip.name);

        // A comic shown after the countdown gives gravity control back when it ends.
        Run("frames 150");
        // After 150 more frames gravity control is on; an active copy of the comic takes it away
        // within a frame, and Space, like the label click, ends the copy and gives it back.
        Assert.True(Level.Current.gravityController.enabled);
        ((GameObject)Object.Instantiate(comic)).SetActive(true);
        Run("frames 1");
        Assert.False(Level.Current.gravityController.enabled);
        Run("key Space", "frames 1");
        Assert.True(Level.Current.gravityController.enabled);
    }

    // Collects the witch's items by their names, as the ball or egg touches them.
    void Collect(string who, params OtherStuff.Type[] items)
    {
        // Each item is touched through an object named after its enum value, with one frame run
        // per item.
        foreach (OtherStuff.Type item in items)
        {
            Run("contact " + who + " " + item, "frames 1");
        }
    }

    static int Collected(OtherStuff.Type item)
    {
        // The level's count of an item, which the witch tests read to see whether she used the
        // items up.
        return Level.Current.GetCurrentOtherStuffAmount(item);
    }

    [Fact]
    public void CauldronComicTurnsTheBallIntoAnEggThatTheWitchTurnsBackWithTheSixItems()
    {
        Play("WitchLevel");
        Run("frames 100");
        Assert.False(Level.Current.gravityController.enabled);
        Run("contact ball Cauldron", "frames 1");
        Assert.True(Find("Witch Comic").animation.isPlaying);
        Assert.True(Ball.rigidbody.isKinematic);
        Assert.False(Find("Bats").particleSystem.isPlaying);
        // OneShots records the names of one-shot sounds; the last three must be these, in this
        // order.
        Assert.Equal(new[] { "cauldron_hit", "cauldron_bubble", "witch_laugh" }, AudioSource.OneShots.TakeLast(3));
        Assert.Equal("music", Find("Music").audio.clip.name);

        // Space ends the comic and swaps the ball for an egg object, replaces the cauldron with
        // its fallen copy, and restarts the bats and the level music.
        Run("key Space", "frames 1");
        Assert.True(Game.BallIsEgg);
        Assert.Equal("egg(Clone)", Ball.name);
        Assert.False(Ball.rigidbody.isKinematic);
        Assert.Null(Find("Cauldron"));
        Assert.NotNull(Find("Fallen Cauldron(Clone)"));
        Assert.True(Find("Bats").particleSystem.isPlaying);
        Assert.Equal("level_music", Find("Music").audio.clip.name);
        // The GUI dump has one line per item icon: all six are disabled before anything is
        // collected, and after collecting they end in Icon with no disabled mark.
        Assert.Equal(6, Run("gui").Split('\n').Count(l => l.Contains("Icon (disabled)")));

        Collect("egg", OtherStuff.Type.BatWings, OtherStuff.Type.Bones, OtherStuff.Type.Bottle,
            OtherStuff.Type.Pumpkin, OtherStuff.Type.Diamond, OtherStuff.Type.Worm);
        Assert.Equal(6, Run("gui").Split('\n').Count(l => l.EndsWith("Icon")));
        Assert.True(Level.Current.gravityController.enabled);
        // The egg is moved to z 13 and checked, then touches the witch, who uses the items up
        // (worm count 0), plays her sound, switches to backToBallMusic and pushes the egg back
        // along −z and up, while her Magic object points at it within 1°.
        Run("move egg 0 0.5 13", "frames 1");
        Assert.Equal(13f, Ball.transform.position.z);
        Run("contact egg Witch", "frames 1");
        Assert.Equal(0, Collected(OtherStuff.Type.Worm));
        Assert.True(Find("Witch").audio.isPlaying);
        Assert.Equal("backToBallMusic", Find("Music").audio.clip.name);
        Assert.True(Ball.rigidbody.velocity.z < 0f && Ball.rigidbody.velocity.y > 0f);
        Transform magic = Find("Magic").transform;
        Assert.True(Vector3.Angle(magic.forward, Ball.transform.position - magic.position) < 1f);

        // The egg turns back into a ball between 140 and 160 frames after touching the witch;
        // BallWasEgg is then true and the music returns to level_music.
        Run("frames 140");
        Assert.True(Game.BallIsEgg);
        Run("frames 20");
        Assert.False(Game.BallIsEgg);
        Assert.True(Game.BallWasEgg);
        Assert.Equal("ball(Clone)", Ball.name);
        Assert.NotNull(Find("egg open effect(Clone)"));
        Assert.Null(Find("Transform Effect"));
        Assert.Equal("level_music", Find("Music").audio.clip.name);
    }

    [Fact]
    public void WitchComicEndsOnItsEventWithItsSubtitlesAndLaterVisitsShowTheFallenCauldronAtOnce()
    {
        Play("WitchLevel");
        // The cauldron contact starts the comic, and ChangeAspect and SetText 1 are sent by hand
        // so that subtitle 1 and the narrowed camera can be checked without waiting for the clip.
        Run("frames 100", "contact ball Cauldron", "send \"Witch Comic\" ChangeAspect", "send \"Witch Comic\" SetText 1", "frames 1");
        Assert.Equal("...and out rolls an egg!", Find("Witch Comic Text").GetComponent<TextMesh>().text);
        Assert.Equal(new Rect(80, 0, 640, 480), Camera.main.pixelRect);
        // Sending ComicFinished ends the comic: the ball is an egg, gravity control is back, and
        // ResetAspect has restored the full 800-pixel width.
        Run("send \"Witch Comic\" ResetAspect", "send \"Witch Comic\" ComicFinished", "frames 1");
        Assert.True(Game.BallIsEgg);
        Assert.True(Level.Current.gravityController.enabled);
        Assert.Equal(new Rect(0, 0, 800, 480), Camera.main.pixelRect);

        // Reloading while still an egg shows the fallen cauldron at once and keeps the egg, since
        // Game.BallIsEgg outlasts the level load.
        LoadingScreen.LoadLevel("WitchLevel");
        Run("frames 3");
        Assert.Null(Find("Cauldron"));
        Assert.NotNull(Find("Fallen Cauldron(Clone)"));
        Assert.Equal("egg(Clone)", Ball.name);

        // Once the egg has turned back (BallIsEgg false, BallWasEgg true), a reload shows neither
        // cauldron.
        Game.BallIsEgg = false;
        Game.BallWasEgg = true;
        LoadingScreen.LoadLevel("WitchLevel");
        Run("frames 3");
        Assert.Null(Find("Cauldron"));
        Assert.Null(Find("Fallen Cauldron(Clone)"));
    }

    [Fact]
    public void WitchIgnoresAnEggMissingAnItemUnlessSheDisregardsThem()
    {
        // Entering in egg form creates the fallen cauldron straight away.
        Play("WitchLevel", egg: true);
        Assert.NotNull(Find("Fallen Cauldron(Clone)"));
        Run("frames 100");
        Collect("egg", OtherStuff.Type.BatWings, OtherStuff.Type.Bones, OtherStuff.Type.Bottle, OtherStuff.Type.Pumpkin, OtherStuff.Type.Diamond);
        // Single fails unless exactly one disabled icon is left, and that icon must be the worm's.
        Assert.EndsWith("wormIcon (disabled)", Run("gui").Split('\n').Single(l => l.Contains("Icon (disabled)")));
        // Without the sixth item the witch stays silent and the items are kept, so the bones count
        // is still 1.
        Run("contact egg Witch", "frames 1");
        Assert.False(Find("Witch").audio.isPlaying);
        Assert.Equal(1, Collected(OtherStuff.Type.Bones));

        // Setting disregardCollectedItems with the set command lets the same contact start the
        // turn back and use the items up.
        Run("set Witch Witch.disregardCollectedItems true", "contact egg Witch", "frames 1");
        Assert.True(Find("Witch").GetComponent<Witch>().transformingBallBack);
        Assert.Equal(0, Collected(OtherStuff.Type.Bones));
    }

    [Fact]
    public void WitchGateIsUpAndTheSpeechBubbleFadesInOnlyForTheEgg()
    {
        Play("WitchLevel");
        // The material is read per Play; the second Play rebuilds the level, so the material is
        // read again.
        Material bubble = Find("Speech Bubble").renderer.material;
        // For the ball, the gate stays down at y −1, and the bubble stays clear and silent even
        // after 50 frames in the zone.
        Run("frames 1", "contact ball \"Speech Zone\"", "frames 50");
        Assert.Equal(-1f, Find("Witch Gate").transform.position.y);
        Assert.Equal(0f, bubble.color.a);
        Assert.False(Find("Speech Zone").audio.isPlaying);

        Play("WitchLevel", egg: true);
        bubble = Find("Speech Bubble").renderer.material;
        // For the egg, the gate is up at y 1 and the bubble fades in: about half alpha after 23
        // frames and full alpha 30 frames later.
        Run("frames 1", "contact egg \"Speech Zone\"", "frames 23");
        Assert.Equal(1f, Find("Witch Gate").transform.position.y);
        Assert.Equal(0.5f, bubble.color.a, 1);
        Assert.True(Find("Speech Zone").audio.isPlaying);
        Run("frames 30");
        Assert.Equal(1f, bubble.color.a);
        // Leaving the zone fades the bubble back to 0 within 50 frames.
        Run("separate egg \"Speech Zone\"", "frames 50");
        Assert.Equal(0f, bubble.color.a);
        // Back in while it fades out, it turns back from there and stays shown.
        Run("contact egg \"Speech Zone\"", "frames 50", "separate egg \"Speech Zone\"", "frames 15");
        // The alpha read 15 frames into the fade-out, against which the next frame is compared.
        float fading = bubble.color.a;
        Run("contact egg \"Speech Zone\"", "frames 1");
        Assert.True(bubble.color.a > fading);
        Run("frames 100");
        Assert.Equal(1f, bubble.color.a);
    }
}
