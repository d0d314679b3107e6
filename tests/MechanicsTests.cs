/*
 * Drives the Mechanics level of a running game through text commands and checks what each mechanic
 * leaves in the scene. Every test starts with EnterMechanics. It then sends contacts, separations,
 * velocities, messages and frame counts through Run, and reads the results back from scene
 * objects, animations, one-shot sounds and the gui text that Run returns. Get, Find, Anim and
 * FloatSpeed are small readers over that state. Many tests place one check just before a frame
 * boundary and one just after it, so changing a delay or duration in the level shifts which of the
 * two checks holds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Rescues, switches and moving parts, guidance, secret areas, look and feel: the "Mechanics" level.
public class MechanicsTests : Fixture
{
    // Starts with the debug features, jumps to the Mechanics level and waits out its 3-2-1 countdown, whose texts it reads.
    void EnterMechanics()
    {
        Start("--debug");
        Run("click settingsButton", "frames 2", "click Jump to level", "frames 1", "click Mechanics", "frames 100");
        FloatingTexts();
    }

    string Get(string what)
    {
        // Trimming matters because callers compare the whole reply exactly, for example "Door
        // Door.open" must read "True" or "False" with no surrounding whitespace.
        return Run("get " + what).Trim();
    }

    static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    static Animation Anim(string name)
    {
        // GameObject.Find returns null for an absent name, so this throws rather than returning
        // null when the object is gone.
        return GameObject.Find(name).animation;
    }

    static float FloatSpeed(FloatingText text)
    {
        // The speed of this clip tells the float direction: 1 means the text is rising or held up,
        // and -1 means the clip runs backwards and the text sinks.
        return text.animation["guidance_text_notvanish"].speed;
    }

    [Fact]
    public void FastBallBreaksTheCageAndItsTwoFriendsAreCountedAndSaved()
    {
        EnterMechanics();
        // The friend counter shows in the gui reply as a quoted string, so "0/2" means none of the
        // two caged friends are saved yet.
        Assert.Contains("\"0/2\"", Run("gui"));
        // A z speed of 3 is fast enough to break the cage, while the next test shows 0.5 is not;
        // the break also reports a vibration.
        Assert.Contains("[vibrate]", Run("set ball Rigidbody.velocity 0 0 3", "contact ball Cage", "frames 1"));
        Assert.Contains("\"2/2\"", Run("gui"));
        Assert.False(Find("Cage").collider.enabled);
        Assert.True(Find("Cage").audio.isPlaying);
        Assert.NotNull(Find("Cage Burst(Clone)"));
        // One thanks sound plays per freed friend, so two friends give exactly two.
        Assert.Equal(2, AudioSource.OneShots.Count(s => s == "friend_thanks"));
        // Friend#2 is already gone after one frame, while Friend#1 is still playing its animation.
        Assert.Null(Find("Friend#2"));
        Assert.True(Anim("Friend#1").isPlaying);
        // These messages take the place of the animation's own events, so that Friend#1 teleports
        // away and is deactivated without waiting for the clip to finish.
        Run("send Friend#1 TeleportEffect", "send Friend#1 DeactivateForAnimation", "frames 1");
        Assert.Null(Find("Friend#1"));
        Assert.NotNull(Find("Friend Teleport(Clone)"));
        // Reaching the exit records the rescues, and the ordering makes the check independent of
        // the order in which friends were added.
        Level.Current.ExitReached();
        Assert.Equal(new[] { "Friend#1", "Friend#2" }, Game.StatsByCurrentPlayer("Mechanics").rescuedFriendlies.OrderBy(f => f));
    }

    [Fact]
    public void OnlyAFastBallOrABreakerBreaksTheCageAndOnlyTheBallCrushesAProp()
    {
        EnterMechanics();
        // At a z speed of 0.5 the ball only bumps the cage: the collider stays on and the counter
        // stays at 0/2.
        Run("set ball Rigidbody.velocity 0 0 0.5", "contact ball Cage", "frames 1");
        Assert.True(Find("Cage").collider.enabled);
        Assert.Contains("\"0/2\"", Run("gui"));
        // The Boulder breaks the cage even though no speed is set for it, so a breaker needs no
        // minimum speed.
        Run("contact Boulder Cage", "frames 1");
        Assert.Contains("\"2/2\"", Run("gui"));

        // The prop ignores the Boulder; only the ball's contact below removes it and spawns the
        // crush effect.
        Run("contact Boulder \"Flower Pot\"", "frames 1");
        Assert.NotNull(Find("Flower Pot"));
        Run("contact ball \"Flower Pot\"", "frames 1");
        Assert.Null(Find("Flower Pot"));
        Assert.NotNull(Find("Pot Crush(Clone)"));
    }

    [Fact]
    public void LooseBarsSoundOnHardHitsAndShatterOnTheBallOrBelowTheLowLimit()
    {
        EnterMechanics();
        GameObject bar = Find("Cage Bar 1");
        // Hitting a bar that is still attached to the cage at speed 2 leaves it in place.
        Run("set ball Rigidbody.velocity 0 0 2", "contact ball \"Cage Bar 1\"", "frames 1");
        Assert.True(bar);
        // Breaking the cage frees its bars: each is unparented and becomes a non-kinematic body
        // with gravity.
        Run("set ball Rigidbody.velocity 0 0 3", "contact ball Cage", "frames 20");
        Assert.Null(bar.transform.parent);
        Assert.False(bar.rigidbody.isKinematic);
        Assert.True(bar.rigidbody.useGravity);

        // A loose bar hitting another bar makes no sound, while the same fall speed against the
        // Door plays its sound.
        Run("set \"Cage Bar 1\" Rigidbody.velocity 0 -2 0", "contact \"Cage Bar 1\" \"Cage Bar 2\"");
        Assert.False(bar.audio.isPlaying);
        Run("set \"Cage Bar 1\" Rigidbody.velocity 0 -2 0", "contact \"Cage Bar 1\" Door");
        Assert.True(bar.audio.isPlaying);

        // Once the bar is loose, the same speed of 2 that left it whole before now shatters it.
        Run("set ball Rigidbody.velocity 0 0 2", "contact ball \"Cage Bar 1\"", "frames 1");
        Assert.False(bar);
        Assert.NotNull(Find("Bar Shatter(Clone)"));
        // The ball keeps 80% of its speed through the shatter: 2 becomes 1.6, checked to 3
        // decimals.
        Assert.Equal(1.6f, Game.GetBall().rigidbody.velocity.z, 3);
        // At -19 the bar survives and at -21 it is destroyed, so the low limit lies between those
        // two heights.
        Run("move \"Cage Bar 2\" 0 -19 0", "frames 1");
        Assert.NotNull(Find("Cage Bar 2"));
        Run("move \"Cage Bar 2\" 0 -21 0", "frames 1");
        Assert.Null(Find("Cage Bar 2"));
    }

    [Fact]
    public void PressingTheFloorButtonOpensTheDoorWithAnIndicatorAndReleasingItClosesTheDoor()
    {
        EnterMechanics();
        // Contact only starts the press animation and its sound; the door opens when the
        // ButtonDown message arrives.
        Run("contact ball \"Floor Button Top\"", "frames 10");
        Assert.True(Anim("Floor Button").isPlaying);
        Assert.Contains("pressSound", AudioSource.OneShots);
        Assert.Equal("False", Get("Door Door.open"));
        Run("send \"Floor Button\" ButtonDown", "frames 1");
        Assert.Equal("True", Get("Door Door.open"));
        Assert.True(Anim("Door").isPlaying);
        Assert.Contains("openSound", AudioSource.OneShots);
        // An open door adds an arrow indicator to the gui.
        Assert.Contains("arrowTexture", Run("gui"));

        // The ball leaves, and ButtonUp then closes the door and plays the close sound.
        Run("frames 30", "separate ball \"Floor Button Top\"", "frames 15", "send \"Floor Button\" ButtonUp", "frames 1");
        Assert.Equal("False", Get("Door Door.open"));
        Assert.True(Anim("Door").isPlaying);
        Assert.Contains("closeSound", AudioSource.OneShots);
        // After 80 more frames the indicator has gone from the gui.
        Run("frames 80");
        Assert.DoesNotContain("arrowTexture", Run("gui"));
    }

    [Fact]
    public void TimedButtonStaysPressedCountsDownAndThenLetsItsTargetsGo()
    {
        EnterMechanics();
        // The ball leaves right after ButtonDown, yet the lift and spinner keep running because
        // the timed button holds itself pressed.
        Run("contact ball \"Timed Button Top\"", "frames 10", "send \"Timed Button\" ButtonDown", "separate ball \"Timed Button Top\"", "frames 1");
        Assert.True(Anim("Lift").isPlaying);
        Assert.True(Anim("Spinner").IsPlaying("spin_left"));
        string gui = Run("gui");
        // Exactly one arrow shows, together with a countdown that starts at 4.
        Assert.Single(Regex.Matches(gui, "arrowTexture"));
        Assert.Contains("\"4\" [countdownStyle]", gui);

        // After 80 frames the button rests; by 95 frames it plays again with negative speed,
        // meaning it is rising back.
        Run("frames 80");
        Assert.False(Anim("Timed Button").isPlaying);
        Run("frames 15");
        Assert.True(Anim("Timed Button").isPlaying);
        Assert.True(Anim("Timed Button")["button_push"].speed < 0f);
        // ButtonUp releases the targets: the lift plays lift_up in reverse and the spinner stops.
        Run("frames 15", "send \"Timed Button\" ButtonUp", "frames 1");
        Assert.True(Anim("Lift").isPlaying);
        Assert.Equal(-1f, Anim("Lift")["lift_up"].speed);
        Assert.False(Anim("Spinner").isPlaying);
    }

    [Fact]
    public void TriggeredAnimationsPingPongAfterTheRunningOneCycleAndPlayOnceOrAfterADelay()
    {
        EnterMechanics();
        // A quick down then up does not reverse the lift at once; the current cycle keeps speed 1.
        Run("send Lift OnTriggerDown", "frames 1", "send Lift OnTriggerUp", "frames 1");
        Assert.Equal(1f, Anim("Lift")["lift_up"].speed);
        // After the running cycle ends, the lift is playing lift_up backwards, at speed -1.
        Run("frames 60");
        Assert.True(Anim("Lift").isPlaying);
        Assert.Equal(-1f, Anim("Lift")["lift_up"].speed);

        // Each OnTriggerDown switches the spinner's direction: two presses end on spin_right and a
        // third returns to spin_left.
        Run("send Spinner OnTriggerDown", "send Spinner OnTriggerDown");
        Assert.True(Anim("Spinner").IsPlaying("spin_right"));
        Run("send Spinner OnTriggerDown");
        Assert.True(Anim("Spinner").IsPlaying("spin_left"));

        // With a delay of 2, the drawbridge is still at 55 frames and playing at 65 frames, which
        // fits 60 frames at the 1/30 timestep asserted in the last test.
        Run("send Drawbridge DelayedTriggerDown 2", "frames 55");
        Assert.False(Anim("Drawbridge").isPlaying);
        Run("frames 10");
        Assert.True(Anim("Drawbridge").isPlaying);
    }

    [Fact]
    public void AreaTriggersFireOnceOrEachTimeTheBallEntersAndTheRandomizerMovesTheirSpot()
    {
        EnterMechanics();
        Assert.Equal("True", Get("\"Side Door\" Door.open"));
        // The Boulder entering the trigger changes nothing: the side door stays open and the
        // trigger stays at its start spot.
        Run("contact Boulder \"Area Trigger\"", "frames 1");
        Assert.Equal("True", Get("\"Side Door\" Door.open"));
        Assert.Equal(new Vector3(0f, 0.5f, -8f), Find("Area Trigger").transform.position);

        // The ball fires the trigger, which closes the side door, starts the drawbridge and moves
        // the trigger to Spot A or Spot B.
        Run("contact ball \"Area Trigger\"", "frames 1");
        Assert.Equal("False", Get("\"Side Door\" Door.open"));
        Assert.True(Anim("Drawbridge").isPlaying);
        Assert.Contains(Find("Area Trigger").transform.position, new[] { Find("Spot A").transform.position, Find("Spot B").transform.position });
        // Leaving and entering again fires the trigger once more, and this time the side door
        // opens.
        Run("separate ball \"Area Trigger\"", "frames 40", "contact ball \"Area Trigger\"", "frames 1");
        Assert.Equal("True", Get("\"Side Door\" Door.open"));
    }

    [Fact]
    public void BatFliesOneStretchOfWaypointsPerTriggerAndHoversBetween()
    {
        EnterMechanics();
        Transform bat = Find("Bat").transform;
        // Each trigger starts one stretch of the flight; when the stretch ends the bat hovers near
        // its last waypoint, within 0.2.
        Run("contact ball \"Bat Trigger 1\"", "frames 1");
        Assert.True(Anim("Bat").IsPlaying("batjar_fly"));
        Run("frames 90");
        Assert.True(Anim("Bat").IsPlaying("batjar_hover"));
        Assert.True(Vector3.Distance(bat.position, Find("Bat Waypoint 3").transform.position) < 0.2f);
        // Touching the first trigger again does not start another flight; only the second trigger
        // sends the bat on to waypoint 5.
        Run("contact ball \"Bat Trigger 1\"", "frames 30");
        Assert.True(Anim("Bat").IsPlaying("batjar_hover"));
        Run("contact ball \"Bat Trigger 2\"", "frames 90");
        Assert.True(Anim("Bat").IsPlaying("batjar_hover"));
        Assert.True(Vector3.Distance(bat.position, Find("Bat Waypoint 5").transform.position) < 0.2f);
    }

    [Fact]
    public void ForceZonesPullOrPushTheBallAndTheBouncerTileThrowsItUp()
    {
        EnterMechanics();
        Rigidbody ball = Game.GetBall().rigidbody;
        // From its start spot the ball is pulled toward negative x.
        Run("stay ball Magnet");
        Assert.True(ball.velocity.x < 0f);
        // Placed at -4 -1 0, the ball gets no pull and its velocity stays zero.
        Run("set ball Rigidbody.velocity 0 0 0", "move ball -4 -1 0", "stay ball Magnet");
        Assert.Equal(Vector3.zero, ball.velocity);
        // The fan pushes toward +x and -z.
        Run("stay ball Fan");
        Assert.True(ball.velocity.x > 0f && ball.velocity.z < 0f);

        // Starting from rest, the bouncer gives the ball upward speed and plays its animation and
        // sound.
        Run("set ball Rigidbody.velocity 0 0 0", "contact ball \"Bouncer Tile\"", "frames 1");
        Assert.True(ball.velocity.y > 0f);
        Assert.True(Anim("Bouncer Tile").isPlaying);
        Assert.True(Find("Bouncer Tile").audio.isPlaying);
    }

    [Fact]
    public void TrapFloorGivesWayUnderTheBallAndLetsOutTheBatsWithTheirSound()
    {
        EnterMechanics();
        // The Boulder does not set off the trap; only the ball does, with a vibration.
        Run("contact Boulder \"Trap Floor\"", "frames 1");
        Assert.False(Anim("Trap Floor").isPlaying);
        Assert.Contains("[vibrate]", Run("contact ball \"Trap Floor\"", "frames 1"));
        Assert.True(Anim("Trap Floor").isPlaying);
        Assert.True(Find("Trap Floor").audio.isPlaying);
        GameObject bats = Find("Bat Swarm");
        Assert.True(bats.particleSystem.isPlaying);
        Assert.True(bats.audio.isPlaying);
        // The bats' sound is still playing at 60 frames and has stopped by 90.
        Run("frames 60");
        Assert.True(bats.audio.isPlaying);
        Run("frames 30");
        Assert.False(bats.audio.isPlaying);
    }

    [Fact]
    public void TippedFloorIsSprungBackAndCreaksWhileItTurns()
    {
        EnterMechanics();
        Rigidbody floor = Find("Tipping Floor").rigidbody;
        AudioSource creak = floor.audio;
        // A 4-degree tilt gets no spring-back and no creak, so small tilts are left alone.
        Run("set \"Tipping Floor\" Transform.eulerAngles 4 0 0", "frames 10");
        Assert.Equal(Vector3.zero, floor.angularVelocity);
        Assert.False(creak.isPlaying);
        // At 30 degrees the floor turns back toward level with negative x spin, and the creak
        // volume equals the spin magnitude, checked to 3 decimals.
        Run("set \"Tipping Floor\" Transform.eulerAngles 30 0 0", "frames 10");
        Assert.True(floor.angularVelocity.x < 0f);
        Assert.True(creak.isPlaying);
        Assert.Equal(floor.angularVelocity.magnitude, creak.volume, 3);
        // The opposite tilt turns the other way; one frame after it, the expected volume is 0.3.
        Run("set \"Tipping Floor\" Rigidbody.angularVelocity 0 0 0", "set \"Tipping Floor\" Transform.eulerAngles -30 0 0", "frames 1");
        Assert.True(floor.angularVelocity.x > 0f);
        Assert.Equal(0.3f, creak.volume);
        // Once the floor is level and not spinning, the creak stops.
        Run("set \"Tipping Floor\" Rigidbody.angularVelocity 0 0 0", "set \"Tipping Floor\" Transform.eulerAngles 0 0 0", "frames 1");
        Assert.False(creak.isPlaying);
    }

    [Fact]
    public void WormComesUpOnlyAtHolesAwayFromTheBall()
    {
        EnterMechanics();
        // With the ball at x 10, the hole there is ruled out, and over 30 picks the worm uses only
        // the holes at 8 and 12.
        Run("move ball 10 0.5 0");
        HashSet<float> holes = new HashSet<float>();
        for (int i = 0; i < 30; i++)
        {
            Run("send Worm NextHole");
            Vector3 worm = Find("Worm").transform.position;
            Assert.Equal(-0.2f, worm.y, 3);
            holes.Add(worm.x);
        }
        Assert.Equal(new float[] { 8f, 12f }, holes.OrderBy(x => x));
        // Its only hole by the ball, the worm still comes up there and the game goes on.
        Find("Worm").GetComponent<Worm>().holes = new[] { Find("Worm Hole 2").transform };
        // Wait returns false if the pick has not finished within 5 seconds, so a search that never
        // ends fails this assertion instead of blocking the test run.
        Assert.True(System.Threading.Tasks.Task.Run(() => Run("send Worm NextHole")).Wait(5000));
        Assert.Equal(10f, Find("Worm").transform.position.x);
    }

    [Fact]
    public void GuidanceTextFloatsUpOnContactAndDownASecondAfterTheBallLeaves()
    {
        EnterMechanics();
        Run("contact ball \"Guidance Tilt\"", "frames 1");
        // Single() fails if the contact produced anything other than exactly one new text.
        FloatingText text = FloatingTexts().Single();
        Assert.Equal("Tilt to roll the ball", text.GetComponentInChildren<TextMesh>().text);
        Assert.True(text.animation.IsPlaying("guidance_text_notvanish"));
        Assert.Equal(1f, FloatSpeed(text));
        // The text stays up at 25 frames after the ball leaves and is sinking by 35, which fits
        // one second at 30 frames.
        Run("separate ball \"Guidance Tilt\"", "frames 25");
        Assert.Equal(1f, FloatSpeed(text));
        Run("frames 10");
        Assert.Equal(-1f, FloatSpeed(text));

        // Coming back while the text sinks turns the same text upward again and creates no new
        // one.
        Run("contact ball \"Guidance Tilt\"", "frames 1");
        Assert.Equal(1f, FloatSpeed(text));
        Assert.Empty(FloatingTexts());
    }

    [Fact]
    public void GuidanceTextCanFollowTheBallLightTheJumpButtonAndGoAtOnceOrEvenWhileInside()
    {
        EnterMechanics();
        Run("contact ball \"Guidance Jump\"", "frames 1");
        FloatingText text = FloatingTexts().Single();
        Assert.True(PowerupSystem.Singleton.HilightJumpButton);
        // The text follows the ball to its new position.
        Run("move ball 2 0.5 1", "frames 1");
        Assert.Equal(new Vector3(2f, 0.5f, 1f), text.transform.position);
        // Leaving this guide turns the jump highlight off, and the text sinks at once.
        Run("separate ball \"Guidance Jump\"", "frames 1");
        Assert.False(PowerupSystem.Singleton.HilightJumpButton);
        Assert.Equal(-1f, FloatSpeed(text));

        // With stayUpWhileInside off, the text sinks after about a second even though the ball
        // stays inside.
        Run("set \"Guidance Tilt\" GuidanceText.stayUpWhileInside false", "contact ball \"Guidance Tilt\"", "frames 25");
        FloatingText tilt = FloatingTexts().Single();
        Assert.Equal(1f, FloatSpeed(tilt));
        Run("frames 10");
        Assert.Equal(-1f, FloatSpeed(tilt));
    }

    [Fact]
    public void GuidancePictureHoldsTheBallAndTimerUntilTappedAndShowsOnlyOnce()
    {
        EnterMechanics();
        Ball ball = Game.GetBall();
        // The picture does not show one frame after contact; after a second contact and 20 frames
        // it does.
        Run("contact ball \"Guidance Picture\"", "frames 1");
        Assert.DoesNotContain("guidance_picture", Run("gui"));
        Run("separate ball \"Guidance Picture\"", "contact ball \"Guidance Picture\"", "frames 20");
        Assert.Contains("guidance_picture", Run("gui"));
        // While the picture shows, the ball is held kinematic, gravity control is off and the
        // level timer is stopped.
        Assert.True(ball.rigidbody.isKinematic);
        Assert.False(GravityController.Current.enabled);
        Assert.True(Level.Current.timerStopped);

        // Clicking the picture hides it and restores all three of those states.
        Run("click guidance_picture", "frames 2");
        Assert.DoesNotContain("guidance_picture", Run("gui"));
        Assert.False(ball.rigidbody.isKinematic);
        Assert.True(GravityController.Current.enabled);
        Assert.False(Level.Current.timerStopped);

        // A second visit shows nothing, unless showMoreThanOnce is set.
        Run("separate ball \"Guidance Picture\"", "contact ball \"Guidance Picture\"", "frames 1");
        Assert.DoesNotContain("guidance_picture", Run("gui"));
        Run("set \"Guidance Picture\" GuidanceGraphic.showMoreThanOnce true", "separate ball \"Guidance Picture\"",
            "contact ball \"Guidance Picture\"", "frames 1");
        Assert.Contains("guidance_picture", Run("gui"));
    }

    [Fact]
    public void SecretAreaIsFoundOnceCountedAndRememberedAfterARestart()
    {
        EnterMechanics();
        // The first discovery shows the counter in the reply, a floating message and the discovery
        // sound.
        Assert.Contains("Secrets found: 1", Run("contact ball \"Secret Area\"", "frames 1"));
        Assert.Equal(new[] { "Secret area found!" }, TextsShownIn(0));
        Assert.Contains("discoverySound", AudioSource.OneShots);
        Run("quit");

        // After quitting and entering again, the area is in the player's found list, so no counter
        // or text appears, but the secret exit still opens.
        EnterMechanics();
        Assert.Equal(new[] { "Secret Area" }, Game.CurrentPlayer.SecretAreaFoundList);
        Assert.DoesNotContain("Secrets found", Run("contact ball \"Secret Area\"", "frames 1"));
        Assert.Empty(FloatingTexts());
        Assert.True(Anim("Secret Exit").IsPlaying("open"));
    }

    [Fact]
    public void SecretAreaFadesTheRoofAndOpensTheExitOnlyWhileTheBallIsInside()
    {
        EnterMechanics();
        Renderer roof = Find("Secret Roof").renderer;
        Animation exit = Anim("Secret Exit");
        // Entering swaps the roof to a transparent shader, and after 15 frames it is about half
        // faded.
        Run("contact ball \"Secret Area\"", "frames 15");
        Assert.Equal("Transparent/Diffuse", roof.material.shader.name);
        Assert.InRange(roof.material.color.a, 0.4f, 0.6f);
        Assert.True(exit.IsPlaying("open"));
        // Once the exit reports Opened, the roof is fully clear and the exit holds its beopen
        // clip.
        Run("frames 20", "send \"Secret Exit\" Opened", "frames 1");
        Assert.Equal(0f, roof.material.color.a);
        Assert.True(exit.IsPlaying("beopen"));

        // Leaving does not close the exit at once; within 30 frames it is closing, and the roof is
        // back to opaque Diffuse.
        Run("separate ball \"Secret Area\"", "frames 1");
        Assert.True(exit.IsPlaying("beopen"));
        Run("frames 30");
        Assert.True(exit.IsPlaying("close"));
        Assert.Equal("Diffuse", roof.material.shader.name);
        Assert.Equal(1f, roof.material.color.a);
        // The found count is also kept under this PlayerPrefs key.
        Assert.Equal(1, PlayerPrefs.GetInt("achievements.secretsfound"));

        // Back in while the roof fades in, it fades out and stays so; an exit without an animation opens without a fault.
        Object.DestroyImmediate(exit);
        string shown = Run("contact ball \"Secret Area\"", "frames 40", "separate ball \"Secret Area\"", "frames 10",
            "contact ball \"Secret Area\"", "frames 60");
        Assert.Equal(0f, roof.material.color.a);
        Assert.DoesNotContain("Exception", shown);
    }

    [Fact]
    public void BallFaceShowsFallThenSpeedThenCollisionThenBrakeOrElseNormal()
    {
        EnterMechanics();
        Renderer face = Game.GetBall().meshObject.renderer;
        Assert.Equal("face_normal", face.material.mainTexture.name);
        // Falling wins over speed: this velocity has a z part of 2.5 but still shows the fall
        // face.
        Run("set ball Rigidbody.velocity 0 -2.5 2.5", "frames 1");
        Assert.Equal("fallTexture", face.material.mainTexture.name);
        Run("set ball Rigidbody.velocity 0 0 3", "frames 1");
        Assert.Equal("speedTexture", face.material.mainTexture.name);
        // A hard hit shows the collision face even though the ball is then stopped, and the face
        // returns to normal after 31 frames.
        Run("set ball Rigidbody.velocity 0 0 5", "contact ball Door", "set ball Rigidbody.velocity 0 0 0", "frames 1");
        Assert.Equal("collisionTexture", face.material.mainTexture.name);
        Run("frames 31");
        Assert.Equal("face_normal", face.material.mainTexture.name);
        // With the board tilted toward +z while the ball rolls toward -z, the brake face shows.
        Run("tilt 0 0.5 -0.8", "frames 10", "set ball Rigidbody.velocity 0 0 -2", "frames 1");
        Assert.Equal("brakeTexture", face.material.mainTexture.name);
    }

    [Fact]
    public void ShadowsAndLocksFollowTheirObjectsEachFrame()
    {
        EnterMechanics();
        Transform title = Find("Level Title").transform;
        // The title turns to match the camera's rotation.
        Assert.Equal(Camera.main.transform.rotation, title.rotation);
        GameObject shadow = Find("Level Title(Clone)");
        Assert.Equal("GUI/3DText above shadow", title.renderer.material.shader.name);
        Assert.Equal(Color.black, shadow.renderer.material.color);
        // The shadow clone copies the title's text, its alpha and whether it is shown; turning the
        // Shadow3DText component off deactivates the shadow.
        Run("set \"Level Title\" TextMesh.text Well done", "set \"Level Title\" Renderer.material.color.a 0.5", "frames 1");
        Assert.Equal("Well done", shadow.GetComponent<TextMesh>().text);
        Assert.Equal(0.5f, shadow.renderer.material.color.a);
        Run("set \"Level Title\" Renderer.enabled false", "frames 1");
        Assert.False(shadow.renderer.enabled);
        Run("set \"Level Title\" Shadow3DText.enabled false");
        Assert.False(shadow.activeSelf);

        // Unity's == on Vector3 is an approximate comparison, so these checks tolerate small float
        // error in the angles.
        Run("set \"Tipping Floor\" Transform.eulerAngles 30 0 0", "set Bat Transform.eulerAngles 0 45 0", "move Background 3 3 3", "frames 1");
        // The floor's shadow keeps its own (90, 0, 0) angles despite the floor's tilt, the bat's
        // shadow takes the bat's 45-degree turn, and the Background stays at the origin.
        Assert.True(new Vector3(90f, 0f, 0f) == Find("Tipping Floor Shadow").transform.eulerAngles);
        Assert.True(new Vector3(0f, 45f, 0f) == Find("Bat Shadow").transform.eulerAngles);
        Assert.Equal(Vector3.zero, Find("Background").transform.position);
    }

    [Fact]
    public void ColourLightParticleSleepTimestepIdAndBuildHelpersDoTheirOneThing()
    {
        EnterMechanics();
        Run("set \"Glow Text\" MaterialColorAnim.color.g 0.25", "frames 1");
        Assert.Equal(0.25f, Find("Glow Text").renderer.material.color.g);
        // The fixed step is 1/30 s and the largest step is 2/30 s, checked to 4 decimals.
        Assert.Equal(new Color(0.3f, 0.3f, 0.4f), RenderSettings.ambientLight);
        Assert.Equal(new Color(1f, 0.95f, 0.8f), Find("Sun").GetComponent<Light>().color);
        Assert.Equal(TransparencySortMode.Orthographic, Find("Background Camera").camera.transparencySortMode);
        Assert.Equal(1f / 30, Time.fixedDeltaTime, 4);
        Assert.Equal(2f / 30, Time.maximumDeltaTime, 4);

        GameObject first = Find("Friend#1"), second = Find("Friend#2");
        // After the reset, numbers go out in call order, so the second friend, asked first,
        // becomes Friend#1.
        Identifier.Reset();
        second.SendMessage("GenerateIdToName");
        first.SendMessage("GenerateIdToName");
        Assert.Equal(new[] { "Friend#2", "Friend#1" }, new[] { first.name, second.name });

        ParticleSystem spray = Find("Spray").particleSystem;
        // The spray stops while the waterfall is out of view and resumes when it is back in view.
        Run("send Waterfall OnBecameInvisible");
        Assert.False(spray.isPlaying);
        Run("send Waterfall OnBecameVisible");
        Assert.True(spray.isPlaying);
        Run("set ball Rigidbody.velocity 0 0 3", "contact ball Cage", "frames 20");
        Assert.NotNull(Find("Cage Burst(Clone)"));
        // The burst effect is still there at 20 frames and gone by 40.
        Run("frames 20");
        Assert.Null(Find("Cage Burst(Clone)"));
        Rigidbody floor = Find("Tipping Floor").rigidbody;
        // A sleeping floor body is woken again within one frame.
        floor.Sleep();
        Run("frames 1");
        Assert.False(floor.IsSleeping());

        Assert.Same(Find("Build Settings").GetComponent<MazementBuilder>(), MazementBuilder.Instance);
        // Loading another level clears the builder's Instance.
        StandIn.LoadLevel("Level1");
        Assert.Null(MazementBuilder.Instance);
    }
}
