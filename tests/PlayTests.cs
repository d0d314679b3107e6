/*
 * Plays Level1 and other scenes through the fixture's Run commands, which simulate contacts,
 * moves, taps, tilts and frame steps. Each test then checks Level, Game, Ball, physics gravity and
 * audio state. The helpers put state in a form the assertions can compare: Hud joins the HUD texts
 * into one string, Stars counts star labels, Flame reads a torch particle system and the Ball
 * property fetches the ball afresh. GoThroughExit is the shared way to finish a level, and several
 * tests then retry or restart to check what a later visit keeps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Playing a level, pickups, death and respawn, pause menu, finishing a level.
public class PlayTests : Fixture
{
    void GoThroughExit()
    {
        // Crosses the portal from its front: touch at z 19.5, leave at z 20.5, then forty frames
        // for the finish to register.
        Run("move ball 0 0.5 19.5", "contact ball Portal", "move ball 0 0.5 20.5", "separate ball Portal", "frames 40");
    }

    static string Hud()
    {
        // Reads GUI.ListControls, keeps the time, coin and rescued lines, takes each one's first
        // double-quoted text and drops repeats. The texts are joined with | in listing order, so
        // time 00:01,16, no coins and 0/0 rescued give 00:01,16|0|0/0.
        return string.Join("|", GUI.ListControls().Split('\n').Where(l => new[] { "[time", "[coin", "[rescued" }.Any(l.Contains)).Select(l => l.Split('"')[1]).Distinct());
    }

    static bool Flame(string colour)
    {
        // Finds the torch flame by colour prefix, such as blue flame or green flame, and reports
        // whether its particles are playing.
        return GameObject.Find(colour + " flame").GetComponent<ParticleSystem>().isPlaying;
    }

    static int Stars(string screen)
    {
        // Counts the lines ending in a star label, one per star shown.
        return screen.Split('\n').Count(l => l.EndsWith("[label] star"));
    }

    static Ball Ball
    {
        // Fetched on each access, so it follows the new ball after a level reload.
        get { return Game.GetBall(); }
    }

    [Fact]
    public void StartingLevelFliesTheCameraThenCountsDownThreeTwoOneGo()
    {
        EnterLevel1();
        // Entering the level starts the camera intro: ball hidden, level name shown, no timer in
        // the HUD, and after a frame the audio listener sits at the camera.
        Assert.Equal(Level.State.LevelIntro, Level.Current.state);
        Assert.False(Ball.meshObject.renderer.enabled);
        Assert.Equal("Level1", GameObject.Find("Level Name").GetComponentInChildren<TextMesh>().text);
        Assert.DoesNotContain("timeStyle", Run("gui"));
        Run("frames 1");
        Assert.Equal(Camera.main.transform.position, GameObject.Find("Audio Listener").transform.position);

        Run("key Space", "frames 1");
        Assert.Equal(Level.State.GameOn, Level.Current.state);
        Assert.True(Ball.meshObject.renderer.enabled);
        // Gravity stays off through 3, 2, 1 and turns on by Go!; each sound is a one-shot, listed
        // once after Distinct.
        Assert.Equal(new[] { "3", "2", "1" }, TextsShownIn(85));
        Assert.False(Level.Current.gravityController.enabled);
        Assert.Equal(new[] { "Go!" }, TextsShownIn(10));
        Assert.True(Level.Current.gravityController.enabled);
        Assert.Equal(new[] { "countdownSound", "goSound" }, AudioSource.OneShots.Distinct());
        Run("frames 30");
        // Thirty frames after Go! the HUD reads 00:01,16 with no coins and 0/0 rescued.
        Assert.Equal("00:01,16|0|0/0", Hud());
    }

    [Fact]
    public void CameraIntroEndsByATapOrByItsAnimationEventAndNotAfterARestart()
    {
        EnterLevel1();
        // A tap on the first control ends the intro at once.
        Run("click #0", "frames 1");
        Assert.Equal(Level.State.GameOn, Level.Current.state);

        EnterLevel1();
        // The AnimationStopped event does not end the intro in its own frame; sixty frames later
        // play has begun with the child camera 6 units from the ball.
        Run("send Camera AnimationStopped", "frames 1");
        Assert.Equal(Level.State.LevelIntro, Level.Current.state);
        Run("frames 60");
        Assert.Equal(Level.State.GameOn, Level.Current.state);
        Assert.Equal(6f, Vector3.Distance(Ball.transform.position, MainCamera.Singleton.ChildCamera.transform.position), 3);

        // After a restart the level is straight in GameOn with the fading level name inactive, so
        // the intro does not replay.
        Run("click pauseButton", "frames 1", "click restartButton", "frames 1", "click OK", "frames 3");
        Assert.Equal(Level.State.GameOn, Level.Current.state);
        Assert.False(MainCamera.Singleton.ChildCamera.gameObject.GetComponentsInChildren<FadingLevelName>(true).Single().gameObject.activeSelf);
    }

    [Fact]
    public void TiltJoystickAndMouseTurnGravityKeepingItsStrengthWithinMaxTilt()
    {
        PlayLevel1();
        float maxTilt = Level.Current.gravityController.maxTilt;
        // Held at the camera's slant (19 degrees), the device gives straight-down gravity.
        Run("tilt 0 -0.326 -0.946", "frames 30");
        Assert.InRange(Vector3.Angle(Physics.gravity, Vector3.down), 0f, 1f);
        // Tipping right adds positive x: the angle lands between 10 degrees and just under maxTilt
        // while the strength stays 9.81.
        Run("tilt 0.2 -0.326 -0.92", "frames 30");
        Assert.InRange(Vector3.Angle(Physics.gravity, Vector3.down), 10f, maxTilt - 1f);
        Assert.True(Physics.gravity.x > 0f);
        Assert.Equal(9.81f, Physics.gravity.magnitude, 3);
        // A full sideways tilt clamps the angle at maxTilt, with gravity leaning to negative x.
        Run("tilt -1 0 0", "frames 30");
        Assert.Equal(maxTilt, Vector3.Angle(Physics.gravity, Vector3.down), 1);
        Assert.True(Physics.gravity.x < 0f);
        Assert.Equal(9.81f, Physics.gravity.magnitude, 3);

        // PlayLevel1 runs the given action before the level starts; joystick mode shows the
        // on-screen stick.
        PlayLevel1(() => Game.CurrentPlayer.cameraMode = MainCamera.Mode.VirtualJoystickControl);
        Joystick stick = GameObject.Find("Single Joystick").GetComponent<Joystick>();
        Assert.True(stick.guiTexture.enabled);
        // A 64 pixel drag right pushes the stick to its x limit of 1 and gravity leans toward
        // positive x by at least 30 degrees. Releasing recentres the stick, and gravity returns to
        // straight down.
        Run("touch 120 96 began", "touch 184 96 moved", "frames 60");
        Assert.Equal(1f, stick.position.x, 3);
        Assert.True(Physics.gravity.x > 0f);
        Assert.InRange(Vector3.Angle(Physics.gravity, Vector3.down), 30f, maxTilt);
        Run("touch 184 96 ended", "frames 60");
        Assert.Equal(Vector2.zero, stick.position);
        Assert.InRange(Vector3.Angle(Physics.gravity, Vector3.down), 0f, 1f);

        // On a desktop platform gravity starts exactly straight down, and movement on Mouse X
        // tilts it.
        PlayLevel1(() => Application.platform = RuntimePlatform.WindowsPlayer);
        Assert.Equal(Vector3.down * 9.81f, Physics.gravity);
        Run("axis \"Mouse X\" 5", "frames 60");
        Assert.InRange(Vector3.Angle(Physics.gravity, Vector3.down), 30f, maxTilt);
        Assert.True(Physics.gravity.x > 0f);
        Assert.Equal(9.81f, Physics.gravity.magnitude, 3);
    }

    [Fact]
    public void CameraFollowsTheBallByModeAndTheListenerFollowsTheBall()
    {
        PlayLevel1();
        Transform view = MainCamera.Singleton.ChildCamera.transform;
        // Converts the player's tilt offset from degrees to radians for the expected camera
        // position.
        float tilt = Game.CurrentPlayerTiltOffset * Mathf.Deg2Rad;
        Run("move ball 4 0.5 7", "frames 90");
        Assert.Equal(MainCamera.Mode.SlantManualRotation, Game.CurrentPlayer.cameraMode);
        // In SlantManualRotation the camera sits 6 units from the ball along the tilt: with the
        // ball at (4, 0.5, 7), y rises by 6·cos(tilt) and z falls by 6·sin(tilt).
        Assert.Equal(new Vector3(4f, 0.5f + 6f * Mathf.Cos(tilt), 7f - 6f * Mathf.Sin(tilt)), view.position);
        Assert.Equal(Ball.transform.position, GameObject.Find("Audio Listener").transform.position);

        Game.CurrentPlayer.cameraMode = MainCamera.Mode.TopDown;
        Run("move ball 0 0.5 0", "frames 90");
        // TopDown places the camera 6 units straight above the ball: 0.5 + 6 = 6.5.
        Assert.Equal(new Vector3(0f, 6.5f, 0f), view.position);
        // Looking straight down, the view's right is world +x: tilting right turns gravity toward +x.
        Run("tilt 1 0 0", "frames 30");
        Assert.True(Physics.gravity.x > 5f);
        // Gravity gains no z component, compared to two decimals.
        Assert.Equal(0f, Physics.gravity.z, 2);
    }

    [Fact]
    public void CalibrationAndHubShowNoValidTimeAndCalibrationBackGoesStraightToTheMainMenu()
    {
        Start();
        Run("click otherButton", "frames 1", "click calibrationButton", "frames 3");
        // The calibration scene runs gravity but shows the time as --:--,-- with no rescued field
        // and no pause button; Escape goes straight back to MainMenu.
        Assert.Equal("calibration", Application.loadedLevelName);
        Assert.True(Level.Current.gravityController.enabled);
        Assert.Equal("--:--,--|0", Hud());
        Assert.DoesNotContain("pauseButton", Run("gui"));
        Run("key Escape", "frames 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);

        Start();
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        // With Level1 finished, play opens LevelSelection, whose HUD also starts with the blank
        // time.
        Run("click playButton", "frames 5");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        Assert.StartsWith("--:--,--|", Hud());
    }

    [Fact]
    public void CoinsAreCollectedOnceAndHiddenOnTheNextVisit()
    {
        PlayLevel1();
        // The second contact in the same run does not collect again, so the HUD coin count stays
        // 1.
        Run("contact ball \"Coin 1\"", "frames 1", "contact ball \"Coin 1\"", "frames 1");
        Assert.True(GameObject.Find("Coin 1").animation.IsPlaying("coin_collected"));
        Assert.True(GameObject.Find("Coin 1").GetComponentInChildren<AudioSource>().isPlaying);
        Assert.EndsWith("|1|0/0", Hud());
        // The finish event removes the coin object, and touching the name afterwards changes
        // nothing.
        Run("send \"Coin 1\" OnCollectedAnimationFinish");
        Assert.Null(GameObject.Find("Coin 1"));
        Run("frames 20", "contact ball \"Coin 1\"", "frames 1");
        Assert.EndsWith("|1|0/0", Hud());
        GoThroughExit();
        // Exiting banks the coin. On retry Coin 1 stays gone while Coin 2, never collected, is
        // present.
        Assert.Equal(1, Game.CurrentPlayerCoin);

        Run("click retryButtonStyle", "frames 1", "click OK", "frames 5");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Coin 1"));
        Assert.NotNull(GameObject.Find("Coin 2"));
    }

    [Fact]
    public void BottleGivesItsItemOnlyAfterItPoursAndStuffIsCountedByType()
    {
        PlayLevel1();
        Run("contact ball bottle", "frames 1");
        // The first contact sets the bottle pouring without giving a bottle, while the pumpkin is
        // taken at once with its text.
        Assert.Equal(0, Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Bottle));
        Run("contact ball Pumpkin");
        Assert.Equal(new[] { "A pumpkin!" }, TextsShownIn(1));
        Assert.Null(GameObject.Find("Pumpkin"));
        Assert.Equal(1, Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Pumpkin));
        Assert.True(GameObject.Find("bottle").audio.isPlaying);
        // A touch thirty frames in still gives nothing; only once the liquid object is active does
        // a contact yield the bottle.
        Run("frames 30", "contact ball bottle", "frames 1");
        Assert.Equal(0, Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Bottle));
        Run("frames 20");
        Assert.True(GameObject.Find("liquid").activeSelf);
        Run("contact ball bottle");
        Assert.Equal(new[] { "A bottle!" }, TextsShownIn(1));
        Assert.Equal(1, Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Bottle));
        Run("send Bottle OnCollectedAnimationFinish");
        Assert.Null(GameObject.Find("Bottle"));
        GoThroughExit();
        // Exiting adds one of each to the player's totals.
        Assert.Equal(1, Game.GetCurrentPlayerOtherStuffAmount(OtherStuff.Type.Bottle));
        Assert.Equal(1, Game.GetCurrentPlayerOtherStuffAmount(OtherStuff.Type.Pumpkin));
        // Collected once and for all: a second visit shows neither again.
        Run("click retryButtonStyle", "frames 1", "click OK", "frames 5");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Pumpkin"));
        Assert.Null(GameObject.Find("Bottle"));
        // Finishing again keeps what earlier visits collected.
        GoThroughExit();
        // The saved count stays 1 after a finish with nothing new picked up.
        Assert.Equal(1, Game.StatsByCurrentPlayer("Level1").otherStuffCollectedAmounts[OtherStuff.Type.Pumpkin]);
        Run("click retryButtonStyle", "frames 1", "click OK", "frames 5");
        Assert.Null(GameObject.Find("Pumpkin"));
        // A set amount counts the saved one: raised from 1 to 5, then lowered to 3 with 4 of them from this level.
        Level.Current.SetCurrentOtherStuffAmount(OtherStuff.Type.Pumpkin, 5);
        Assert.Equal(5, Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Pumpkin));
        Level.Current.SetCurrentOtherStuffAmount(OtherStuff.Type.Pumpkin, 3);
        Assert.Equal(3, Level.Current.GetCurrentOtherStuffAmount(OtherStuff.Type.Pumpkin));
    }

    [Fact]
    public void CheckpointShowsItsTextTurnsTheTorchGreenAndIsSetOnce()
    {
        PlayLevel1();
        // The torch starts blue; the first contact shows the text, switches the flames and stores
        // (0, 1.5, 10) as the respawn point.
        Assert.True(Flame("blue"));
        Assert.False(Flame("green"));
        Run("contact ball Checkpoint");
        Assert.Equal(new[] { "Checkpoint!" }, TextsShownIn(1));
        Assert.True(Flame("green"));
        Assert.False(Flame("blue"));
        Assert.Equal(new Vector3(0f, 1.5f, 10f), Ball.GetCheckpointPosition());
        // Leaving and touching again shows no text and plays no second sound.
        Run("separate ball Checkpoint", "contact ball Checkpoint");
        Assert.Empty(TextsShownIn(1));
        Assert.Equal(new[] { "sound" }, AudioSource.OneShots.Where(s => s == "sound"));
    }

    [Fact]
    public void SpikesKillTheBallAndATapPutsItBackAtTheLastCheckpoint()
    {
        PlayLevel1();
        // The ball dies on the spikes past the checkpoint and its mesh hides at once. The death
        // image, slowed time scale and stopped timer come only after sixty frames.
        Run("contact ball Checkpoint", "move ball 0 0.5 13", "contact ball Spikes", "frames 1");
        Assert.False(Ball.alive);
        Assert.False(Ball.meshObject.renderer.enabled);
        Assert.DoesNotContain("deathImage", Run("gui"));
        Run("frames 60");
        Assert.Equal(Ball.DeadTimeScale, Time.timeScale);
        Assert.True(Level.Current.timerStopped);
        Assert.Contains("deathImage", Run("gui"));

        // A tap on the death screen respawns the ball at the checkpoint, with normal time and the
        // timer running again.
        Run("click label", "frames 2");
        Assert.True(Ball.alive);
        Assert.True(Ball.meshObject.renderer.enabled);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new Vector3(0f, 1.5f, 10f), Ball.transform.position);
        Assert.False(Level.Current.timerStopped);
        Assert.DoesNotContain("deathImage", Run("gui"));
    }

    [Fact]
    public void FallingPastTheLimitSoundsOnceAndADeathZoneKillsAtOnce()
    {
        PlayLevel1();
        // At y = -11 the falling sound plays once and the ball is dead while time still runs at 1;
        // forty-five frames later the dead time scale is set.
        Run("move ball 0 -11 0", "frames 5");
        Assert.Equal(new[] { "fallingSound" }, AudioSource.OneShots.Where(s => s == "fallingSound"));
        Assert.False(Ball.alive);
        Assert.Equal(1f, Time.timeScale);
        Run("frames 45");
        Assert.Equal(Ball.DeadTimeScale, Time.timeScale);
        // Escape respawns the ball at the start, (0, 0.5, 0), kinematic for about thirty frames
        // before physics takes over.
        Run("key Escape", "frames 1");
        Assert.True(Ball.alive);
        Assert.Equal(new Vector3(0f, 0.5f, 0f), Ball.transform.position);
        Assert.True(Ball.rigidbody.isKinematic);
        Run("frames 31");
        Assert.False(Ball.rigidbody.isKinematic);

        // The death zone kills without the delay: time slows at once and the mesh stays visible.
        Run("contact ball \"Death Zone\"", "frames 1");
        Assert.False(Ball.alive);
        Assert.True(Ball.meshObject.renderer.enabled);
        Assert.Equal(Ball.DeadTimeScale, Time.timeScale);
    }

    [Fact]
    public void SpikesSpareAPoweredBallOnlyWhereSurvivable()
    {
        PlayLevel1();
        // With Fireball active the spikes spare the ball; turning off survivableWithPowerup on
        // those spikes and touching again kills it.
        Run("set ball Fireball.activated true", "contact ball Spikes", "frames 1");
        Assert.True(Ball.alive);
        Run("set Spikes DeadlyObject.survivableWithPowerup false", "separate ball Spikes", "contact ball Spikes", "frames 1");
        Assert.False(Ball.alive);
    }

    [Fact]
    public void PauseShowsSettingsAndPowerupsHidesTheJoystickAndContinueRestoresTime()
    {
        PlayLevel1(() => Game.CurrentPlayer.cameraMode = MainCamera.Mode.VirtualJoystickControl);
        GameObject stick = GameObject.Find("Single Joystick");
        Run("click pauseButton", "frames 2");
        // Pausing sets the pause time scale, enables settings, opens the powerup selection, pauses
        // audio and hides and disables the stick; continue reverses each.
        Assert.Equal(Game.pauseTimeScale, Time.timeScale);
        Assert.True(Game.GetComponent<SettingsMenu>().enabled);
        Assert.Contains("True", Run("get Main PowerupSystem.selectionMenu"));
        Assert.True(AudioListener.pause);
        Assert.False(stick.GetComponent<GUITexture>().enabled);
        Assert.False(stick.GetComponent<Joystick>().enabled);
        string menu = Run("gui");
        Assert.Contains("[playButton]", menu);
        Assert.Contains("[restartButton]", menu);

        Run("click playButton", "frames 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.GetComponent<SettingsMenu>().enabled);
        Assert.Contains("False", Run("get Main PowerupSystem.selectionMenu"));
        Assert.False(AudioListener.pause);
        Assert.True(GameObject.Find("Music").audio.isPlaying);
        Assert.True(stick.GetComponent<GUITexture>().enabled);
        Assert.True(stick.GetComponent<Joystick>().enabled);
    }

    [Fact]
    public void RestartAndBackAskFirstAndLeadWhereTheLevelBelongs()
    {
        PlayLevel1();
        // Escape pauses, and the restart question hides the settings; cancel brings them back
        // while still paused.
        Run("key Escape", "frames 1", "click restartButton", "frames 1");
        Assert.Contains("Restart level\\nfrom beginning?", Run("gui"));
        Assert.False(Game.GetComponent<SettingsMenu>().enabled);
        Run("click Cancel", "frames 2");
        Assert.True(Game.GetComponent<SettingsMenu>().enabled);
        Assert.Equal(Game.pauseTimeScale, Time.timeScale);
        Assert.DoesNotContain("(disabled)", Run("gui"));
        // Confirming restarts Level1 straight into GameOn.
        Run("click restartButton", "frames 1", "click OK", "frames 3");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(Level.State.GameOn, Level.Current.state);

        // The first Escape pauses and the second asks about going back to the main menu.
        Run("key Escape", "frames 1", "key Escape", "frames 1");
        Assert.Contains("Back to the main menu?", Run("gui"));
        Run("click OK", "frames 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);

        PlayLevel1();
        GoThroughExit();
        // After a finish and a retry, back from Level1 leads to LevelSelection; back from
        // LevelSelection asks about the main menu.
        Run("click retryButtonStyle", "frames 1", "click OK", "frames 3", "click pauseButton", "frames 1", "click backButton", "frames 1", "click OK", "frames 3");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        Run("click pauseButton", "frames 1", "click backButton", "frames 1");
        Assert.Contains("Back to the main menu?", Run("gui"));
        Run("click OK", "frames 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void FinishingBanksTheCoinsSavesTheLevelAndTheEndScreenCountsUp()
    {
        PlayLevel1();
        // Both coins are collected; exiting slows time to the end screen scale and banks them.
        Run("contact ball \"Coin 1\"", "send \"Coin 1\" OnCollectedAnimationFinish", "contact ball \"Coin 2\"", "send \"Coin 2\" OnCollectedAnimationFinish");
        GoThroughExit();
        Assert.Equal(Level.State.LevelFinished, Level.Current.state);
        Assert.Equal(LevelEndScreen.EndScreenTimeScale, Time.timeScale);
        Assert.Equal(2, Game.CurrentPlayerCoin);
        Game.LevelStats stats = Game.StatsByCurrentPlayer("Level1");
        string time = LevelEndScreen.TimeToString(stats.time);
        string screen = Run("gui");
        // The counters start at 0/2 and 00:00,00 while the best time already shows the saved time;
        // 150 frames later both have counted up.
        Assert.Contains("\"0/2\" [coinTextStyle]", screen);
        Assert.Contains("\"00:00,00\" [timeTextStyle]", screen);
        Assert.Contains("\"" + time + "\" [bestTimeTextStyle]", screen);
        Run("frames 150");
        screen = Run("gui");
        Assert.Contains("\"2/2\" [coinTextStyle]", screen);
        Assert.Contains("\"" + time + "\" [timeTextStyle]", screen);
        // A fast first run earns four stars, the excellent time image and a new record.
        Assert.Equal(4, Stars(screen));
        Assert.Contains("excellentTimeImage", screen);
        Assert.Contains("newRecordImage", screen);

        Run("click continueButtonStyle", "frames 3");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        // Start reloads saved stats, showing that time, stars, collected coin names and totals
        // were written.
        Start();
        stats = Game.StatsByCurrentPlayer("Level1");
        Assert.Equal(time, LevelEndScreen.TimeToString(stats.time));
        Assert.Equal(4, stats.stars);
        Assert.Equal(new[] { "Coin 1", "Coin 2" }, stats.coinsCollected.OrderBy(c => c));
        Assert.Equal(2, stats.totalCoinsInLevel);
        Assert.Equal(2, Game.CurrentPlayerCoin);
    }

    [Fact]
    public void StarsComeFromTheTimeAndTheBestTimeStarsAndCoinsAreKept()
    {
        PlayLevel1();
        // Waiting 1320 frames before exiting gives a slower time; after the mouse press the
        // listing shows three stars and the good time image.
        Run("contact ball \"Coin 1\"", "send \"Coin 1\" OnCollectedAnimationFinish", "frames 1320");
        GoThroughExit();
        Run("mouse 400 240 down", "frames 1");
        string screen = Run("gui");
        Assert.Contains("goodTimeImage", screen);
        Assert.Equal(3, Stars(screen));
        Assert.Equal(3, Game.StatsByCurrentPlayer("Level1").stars);

        // Escape on the end screen asks to restart; cancelling keeps the end screen so retry can
        // be clicked.
        Run("key Escape", "frames 1");
        Assert.Contains("Restart level\\nfrom beginning?", Run("gui"));
        Run("click Cancel", "frames 1", "click retryButtonStyle", "frames 1", "click OK", "frames 3");
        Assert.Equal(Level.State.GameOn, Level.Current.state);
        // A quick second run sets a new record and four stars.
        Run("frames 100");
        GoThroughExit();
        Assert.Contains("newRecordImage", Run("mouse 400 240 down", "frames 1", "gui"));
        float best = Game.StatsByCurrentPlayer("Level1").time;
        Assert.Equal(4, Game.StatsByCurrentPlayer("Level1").stars);

        // A third run of 1900 frames earns two stars and no time image. The saved stats keep the
        // best time, four stars and Coin 1, and the coin is not counted twice.
        Run("click retryButtonStyle", "frames 1", "click OK", "frames 3", "frames 1900");
        GoThroughExit();
        screen = Run("mouse 400 240 down", "frames 1", "gui");
        Assert.DoesNotContain("TimeImage", screen);
        Assert.DoesNotContain("newRecordImage", screen);
        Assert.Equal(2, Stars(screen));
        Game.LevelStats stats = Game.StatsByCurrentPlayer("Level1");
        Assert.Equal(best, stats.time);
        Assert.Equal(4, stats.stars);
        Assert.Equal(new[] { "Coin 1" }, stats.coinsCollected);
        Assert.Equal(1, Game.CurrentPlayerCoin);
        // Each finish adds a hiscore entry, three in all, with the best first.
        Assert.Equal(3, Game.GetHiScoresForLevel("Level1").Count);
        Assert.Equal(best, Game.GetHiScoresForLevel("Level1")[0].time);
    }

    [Fact]
    public void ExitPortalFinishesOnlyWhenTheBallGoesThroughFromTheFront()
    {
        PlayLevel1();
        // Touching and leaving on the front side does not finish.
        Run("move ball 0 0.5 19.5", "contact ball Portal", "separate ball Portal", "frames 40");
        Assert.Equal(Level.State.GameOn, Level.Current.state);
        // Entering from behind and leaving at the front does not finish either.
        Run("move ball 0 0.5 20.5", "contact ball Portal", "move ball 0 0.5 19.5", "separate ball Portal", "frames 40");
        Assert.Equal(Level.State.GameOn, Level.Current.state);
        // Moving across the portal frame by frame makes the ball kinematic, and forty frames later
        // the level is finished.
        Run("move ball 0 0.5 19", "frames 1", "move ball 0 0.5 21", "frames 1");
        Assert.True(Ball.rigidbody.isKinematic);
        Assert.Equal(Level.State.GameOn, Level.Current.state);
        Run("frames 40");
        Assert.Equal(Level.State.LevelFinished, Level.Current.state);
    }
}
