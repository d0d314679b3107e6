/*
 * Checks the level-selection hub, the rate dialog, the lite build with its ads and buy offers, the
 * analytics log lines and replay sharing, by driving the game with text commands and reading what
 * they print. Saves are set up by calling Game.LevelFinished directly instead of playing levels.
 * The PlayerPrefs file belongs to the test object, so a later Start in the same test restarts the
 * world but keeps that save, which several tests rely on. ToHub goes from the main menu to the
 * hub, EnterDungeons rolls through its gate and past the countdown, and Pass crosses a portal and
 * returns the output this causes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Hub, rate dialog, lite build and ads, analytics, sharing a replay.
public class HubTests : Fixture
{
    // Rolls the ball through the portal standing at (x, 0.5, z) from behind and waits for what that starts.
    string Pass(string portal, int x, int z)
    {
        // The ball is put one unit before the portal, touches it, is put one unit past it and then
        // leaves it; for example, Pass("Portal Dungeons", 6, 8) uses (6, 0.5, 7) and then (6, 0.5,
        // 9). The output of the 40 frames that follow is returned.
        return Run("move ball " + x + " 0.5 " + (z - 1), "contact ball \"" + portal + "\"",
            "move ball " + x + " 0.5 " + (z + 1), "separate ball \"" + portal + "\"", "frames 40");
    }

    // From the main menu to the hub, the starting level done.
    void ToHub()
    {
        // With Level1 recorded as finished, Play leads to the hub rather than into Level1's intro,
        // where the fixture shows a new player going.
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        Run("click playButton", "frames 5");
    }

    // From the hub through Dungeons' gate, past its countdown.
    void EnterDungeons()
    {
        Pass("Portal Dungeons", 6, 8);
        Assert.Equal("Dungeons", Application.loadedLevelName);
        // 100 frames run past the level's countdown.
        Run("frames 100");
    }

    static GateStatsDisplay Gate(string level)
    {
        // Throws if the hub has no stats object for the level.
        return GameObject.Find("Stats " + level).GetComponent<GateStatsDisplay>();
    }

    [Fact]
    public void HubGatesShowTheSaveAndTheGateOpenedByTheFinishedLevelRollsOpen()
    {
        Start();
        // The rate dialog is kept off here, since after this first Dungeons finish it would
        // otherwise open at the hub.
        Game.dontInvokeRateDialog = true;
        ToHub();
        EnterDungeons();
        // The portal at (0, 6) ends Dungeons, and continue on the end screen returns to the hub.
        Pass("Portal", 0, 6);
        Run("click continueButtonStyle", "frames 5");
        Assert.Equal("LevelSelection", Application.loadedLevelName);

        Ball ball = Game.GetBall();
        // Back at the hub, the ball is held at the Dungeons gate, (6, 0.5, 8), kinematic and
        // without a collider until the next gate rolls.
        Assert.Equal(new Vector3(6f, 0.5f, 8f), ball.transform.position);
        Assert.True(ball.rigidbody.isKinematic);
        Assert.False(ball.collider.enabled);
        GateStatsDisplay done = Gate("Dungeons");
        // The gate shows the saved stats: the time as LevelEndScreen formats it, 0/0 coins, as
        // many active star objects as saved stars, and the done twirl.
        Game.LevelStats saved = Game.StatsByCurrentPlayer("Dungeons");
        Assert.Equal("Dungeons", done.nameText.text);
        Assert.Equal(LevelEndScreen.TimeToString(saved.time), done.timeText.text);
        Assert.Equal("0/0", done.coinsText.text);
        Assert.Equal(saved.stars, done.stars.Count(s => s.activeSelf));
        Assert.Equal("twirl_done", done.twirl.renderer.material.name);

        // The newly opened Mechanics gate shows its twirl only after 20 frames, when gate_open
        // plays and the event indicator sits on the twirl.
        GateStatsDisplay next = Gate("Mechanics");
        Assert.False(next.twirl.activeSelf);
        Run("frames 20");
        Assert.True(next.twirl.activeSelf);
        Assert.True(next.transform.parent.animation.IsPlaying("gate_open"));
        Assert.Equal(next.twirl.transform.position, GameObject.Find("Event Indicator").transform.position);
        // StartRoll is sent by hand; with gateroll playing, the ball is released and rolls at −4
        // along z, compared to three decimal places.
        Run("send \"Gate Mechanics\" StartRoll", "frames 10");
        Assert.True(next.transform.parent.animation.IsPlaying("gateroll"));
        Assert.False(ball.rigidbody.isKinematic);
        Assert.True(ball.collider.enabled);
        Assert.Equal(-4f, ball.rigidbody.velocity.z, 3);
    }

    [Fact]
    public void LockedGatesStayClosedAndLiteOpensOnlyGatesAndDoorsAllowedInLite()
    {
        // In lite, Mechanics stays locked even with Dungeons finished: it has no pass trigger and
        // no twirl, its name is shown and its time hidden, and the hub door plays openSound.
        Start("--lite");
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        Game.LevelFinished("Dungeons", new Game.LevelStats { time = 20f });
        Run("click playButton", "frames 5");
        Assert.True(Gate("Dungeons").passTrigger.enabled);
        GateStatsDisplay locked = Gate("Mechanics");
        Assert.False(locked.passTrigger.enabled);
        Assert.False(locked.twirl.activeSelf);
        Assert.True(locked.nameText.gameObject.activeSelf);
        Assert.False(locked.timeText.gameObject.activeSelf);
        Run("send \"Hub Door\" OnTriggerDown", "frames 1");
        Assert.Equal("openSound", AudioSource.OneShots.Last());

        // Start without --lite reuses the same save: Mechanics is open with twirl_open but no time
        // yet, and the door plays closeSound.
        Start();
        Run("click playButton", "frames 5");
        GateStatsDisplay open = Gate("Mechanics");
        Assert.True(open.passTrigger.enabled);
        Assert.Equal("twirl_open", open.twirl.renderer.material.name);
        Assert.False(open.timeText.gameObject.activeSelf);
        Run("send \"Hub Door\" OnTriggerDown", "frames 1");
        Assert.Equal("closeSound", AudioSource.OneShots.Last());
    }

    [Fact]
    public void TollboothLetsPassAndTheExitOpensWithItsLevelsToChangeLevel()
    {
        Start();
        ToHub();
        // Before Dungeons is done, the sign asks for it, the barrier stays still, and the exit has
        // neither a pass trigger nor a twirl.
        Assert.Contains("Finish Dungeons to pass", Run("contact ball \"Tollbooth Sign\"", "frames 1"));
        Assert.False(GameObject.Find("Barrier").animation.isPlaying);
        LevelSelectorExit exit = GameObject.Find("Hub Exit").GetComponent<LevelSelectorExit>();
        Assert.False(exit.passTrigger.enabled);
        Assert.False(exit.twirl.activeSelf);

        // The save gains Dungeons and Mechanics and the world restarts, so the exit component has
        // to be found again on the new objects.
        Game.LevelFinished("Dungeons", new Game.LevelStats { time = 20f });
        Game.LevelFinished("Mechanics", new Game.LevelStats { time = 20f });
        Start();
        Run("click playButton", "frames 5");
        Assert.Contains("You may pass now.", Run("contact ball \"Tollbooth Sign\"", "frames 1"));
        Assert.True(GameObject.Find("Barrier").animation.IsPlaying("barrier_up"));
        exit = GameObject.Find("Hub Exit").GetComponent<LevelSelectorExit>();
        Assert.True(exit.passTrigger.enabled);
        Assert.True(exit.twirl.activeSelf);
        // Entering the exit trigger loads Credits and records the hub as the previous level.
        Run("contact ball \"Exit Trigger\"", "frames 3");
        Assert.Equal("Credits", Application.loadedLevelName);
        Assert.Equal("LevelSelection", Game.PreviousLevelName);
    }

    [Fact]
    public void RateDialogComesAtTheHubAfterTheAlwaysLevelAndRateNowOpensTheStoreForGood()
    {
        Start();
        ToHub();
        EnterDungeons();
        Pass("Portal", 0, 6);
        // After the first Dungeons finish, the dialog is up 20 frames after continue, with the
        // time scale near 0 so the game stands still.
        Run("click continueButtonStyle", "frames 20");
        RateThisAppDialog rate = RateThisAppDialog.Singleton;
        Assert.True(rate.isOn);
        Assert.True(Time.timeScale < 0.001f);
        Assert.Contains("Do you like the game?", Run("gui"));
        // Rate now opens the full-version store address, closes the dialog and restores a time
        // scale of 1.
        Run("click RatenowButtonStyle", "frames 1");
        Assert.Equal(new[] { rate.andFullUrl }, StandIn.OpenedUrls);
        Assert.False(rate.isOn);
        Assert.Equal(1f, Time.timeScale);

        // A second Dungeons finish does not bring the dialog back.
        Run("frames 30");
        EnterDungeons();
        Pass("Portal", 0, 6);
        Run("click continueButtonStyle", "frames 20");
        Assert.False(rate.isOn);
        // On an iPhone it opens the iOS store.
        Application.platform = RuntimePlatform.IPhonePlayer;
        rate.iosFullUrl = "itms-apps://example/maze";
        rate.Launch();
        Run("frames 1", "click RatenowButtonStyle", "frames 1");
        Assert.Equal(new[] { rate.andFullUrl, rate.iosFullUrl }, StandIn.OpenedUrls);
    }

    [Fact]
    public void RateDialogLaterAsksAgainEscapeClosesAndNeverIsKeptWithTheSave()
    {
        Start();
        Game.invokeRateDialogAtTheNextHub = true;
        ToHub();
        Run("frames 20");
        Assert.True(RateThisAppDialog.Singleton.isOn);
        // Later closes the dialog without setting dontInvokeRateDialog, so the dialog may come
        // again.
        Run("click LaterButtonStyle", "frames 1");
        Assert.False(RateThisAppDialog.Singleton.isOn);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.dontInvokeRateDialog);

        // With these two settings changed, the dialog opens again at the end of Dungeons, and
        // Escape closes it and restores time.
        RateThisAppDialog.Singleton.launchInFullAlwaysAtEndOfLevel = "none";
        RateThisAppDialog.Singleton.dialogPropability = 10;
        EnterDungeons();
        Pass("Portal", 0, 6);
        Run("click continueButtonStyle", "frames 20");
        Assert.True(RateThisAppDialog.Singleton.isOn);
        Run("key Escape", "frames 1");
        Assert.False(RateThisAppDialog.Singleton.isOn);
        Assert.Equal(1f, Time.timeScale);

        Game.invokeRateDialogAtTheNextHub = true;
        // No never opens no address, and after quit and a restart the flag reads true from the
        // save.
        Run("frames 1", "click NoneverButtonStyle", "frames 1", "quit");
        Assert.Empty(StandIn.OpenedUrls);

        Start();
        Assert.True(Game.dontInvokeRateDialog);
    }

    [Fact]
    public void LiteAsksToRateAtTheStartOfItsLevelAndEndsAfterItsLastLevelInTheCredits()
    {
        Start("--lite");
        ToHub();
        EnterDungeons();
        // In lite, the dialog is up once Dungeons' countdown is past, and Rate now opens the lite
        // address.
        Assert.True(RateThisAppDialog.Singleton.isOn);
        Run("click RatenowButtonStyle", "frames 1");
        Assert.Equal(new[] { RateThisAppDialog.Singleton.andLiteUrl }, StandIn.OpenedUrls);
        // In lite, continue after Dungeons leads to Credits and logs the Lite finished event;
        // leaving the credits with Escape marks the game finished and clears the hub rate request.
        string shown = Pass("Portal", 0, 6) + Run("click continueButtonStyle", "frames 5");
        Assert.Equal("Credits", Application.loadedLevelName);
        Assert.Contains("[flurry] event Lite finished", shown);
        Run("key Escape", "frames 5");
        Assert.True(Game.CurrentPlayer.hasFinishedGame);
        Assert.False(Game.invokeRateDialogAtTheNextHub);
    }

    [Fact]
    public void LiteBuyButtonAsksTheParentalGateThenOffersTheFullGame()
    {
        Start("--lite");
        MainMenu menu = GameObject.Find("Menu").GetComponent<MainMenu>();
        // Cancelling the parental gate leaves the menu active with no offer; a correct answer
        // disables the menu and shows the offer on the next frame, and Close brings the menu back
        // without opening any address.
        Run("click buyMenuButton", "frames 1", "click cancelButton", "frames 2");
        Assert.True(menu.enabled);
        Assert.DoesNotContain("full game", Run("gui"));

        Run("click buyMenuButton", "frames 1");
        AnswerParentalGate();
        Assert.False(menu.enabled);
        Assert.Contains("Get the full game", Run("frames 1", "gui"));
        Run("click Close", "frames 1");
        Assert.True(menu.enabled);
        Assert.Empty(StandIn.OpenedUrls);
    }

    [Fact]
    public void LiteEndingOffersTheFullGameOnContactOnceItsLevelIsDone()
    {
        Start("--lite");
        ToHub();
        // Before Dungeons is finished, touching the lite ending shows no buy menu.
        Run("contact ball \"Lite Ending\"", "frames 1");
        Assert.False(Game.GetComponent<PauseMenu>().buyMenuOn);

        Game.LevelFinished("Dungeons", new Game.LevelStats { time = 20f });
        // After the save changes, the ball leaves and touches the lite ending again; the buy menu
        // pauses the game, and Buy opens the store address and restores time.
        Run("separate ball \"Lite Ending\"", "contact ball \"Lite Ending\"", "frames 1");
        Assert.True(Game.GetComponent<PauseMenu>().buyMenuOn);
        Assert.True(Time.timeScale < 0.001f);
        Run("click Buy", "frames 1");
        Assert.Equal(new[] { "market://details?id=com.example.maze" }, StandIn.OpenedUrls);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LiteBannerIsFetchedShownRemovedAndDeletedAndLowersTheGui()
    {
        Start("--lite");
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        FlurryAdLauncher ads = FlurryAdLauncher.Singleton;
        // Entering the hub in lite fetches and shows the top banner, and while it is visible the
        // GUI matrix is shifted by a positive m13.
        string log = Run("click playButton", "frames 5");
        Assert.Contains("[flurry] fetch mainmenuad BannerTop", log);
        Assert.Contains("[flurry] show mainmenuad BannerTop", log);
        Assert.True(ads.TopAdVisible);
        Assert.True(Game.GUIMatrix.m13 > 0f);

        // RemoveAd hides the banner and resets the shift; LaunchAd then shows it again without a
        // second fetch.
        Assert.Contains("[flurry] remove mainmenuad", Run("send Main RemoveAd mainmenuad", "frames 1"));
        Assert.False(ads.TopAdVisible);
        Assert.Equal(0f, Game.GUIMatrix.m13);
        log = Run("send Main LaunchAd mainmenuad");
        Assert.DoesNotContain("fetch", log);
        Assert.Contains("[flurry] show mainmenuad BannerTop", log);
        Assert.True(ads.TopAdVisible);
        // After DeleteAd, launching and deleting again print nothing.
        Assert.Contains("[flurry] remove mainmenuad", Run("send Main DeleteAd mainmenuad"));
        Assert.False(ads.TopAdVisible);
        Assert.Equal("", Run("send Main LaunchAd mainmenuad", "send Main DeleteAd mainmenuad"));

        // The full build prints nothing about the banner.
        Start();
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        Assert.DoesNotContain("mainmenuad", Run("click playButton", "frames 5", "send Main LaunchAd mainmenuad"));
    }

    [Fact]
    public void AnalyticsSessionAndTheEventsOfAShortPlayReachFlurry()
    {
        Start();
        // Reads all output so far, since Start discards what its own frames printed.
        string log = output.ToString();
        Assert.Contains("[flurry] session " + Game.flurryMazementAndroidPremiumApiKey + " ads=False", log);
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        // Leaving the main menu ends its timed event; crossing into Dungeons logs the hub's
        // average fps and starts the timed Level time event, with the level's start frame between
        // the frame counts before and after.
        log = Run("click playButton", "frames 5");
        Assert.Contains("[flurry] end Time spent in Main menu", log);
        int before = Time.frameCount;
        log = Pass("Portal Dungeons", 6, 8);
        Assert.Contains("[flurry] event Average fps during level {level=LevelSelection, fps=30}", log);
        Assert.Contains("[flurry] event Level time {level=Dungeons} (timed)", log);
        Assert.InRange(AnalyticCounters.Singleton.framesAtLevelStart, before, Time.frameCount);
        Run("frames 100");
        // Escape pauses and logs a pause; the play button resumes, and the ball, moved to y −20,
        // dies within 60 frames.
        Assert.Contains("[flurry] event Pauses {level=Dungeons}", Run("key Escape", "frames 1"));
        Run("click playButton", "frames 1", "move ball 0 -20 0", "frames 60");
        Assert.Equal(1, AnalyticCounters.Singleton.deathsBeforeQuit);
        // Going to the background logs the deaths counted so far and a pause event; resuming
        // resets the count, so quit logs deaths=0 and ends Level time.
        log = Run("pause");
        Assert.Contains("[flurry] event Total deaths before quit (or pause to background) {deaths=1}", log);
        Assert.Contains("[flurry] event Application pauses (to background) {level=Dungeons}", log);
        Run("resume");
        Assert.Equal(0, AnalyticCounters.Singleton.deathsBeforeQuit);
        log = Run("quit");
        Assert.Contains("[flurry] end Level time", log);
        Assert.Contains("{deaths=0}", log);

        // The lite build opens its session with its own key and ads on; with the developer flag
        // set on Game, a new session uses the developer key.
        Start("--lite");
        Assert.Contains("[flurry] session " + Game.flurryMazementAndroidLiteApiKey + " ads=True", output.ToString());
        Game.flurryAnalyticsToDev = true;
        FlurryAnalyticHandler.Singleton.StartSession();
        Assert.Contains("[flurry] session " + Game.flurryMazementAndroidDevApiKey + " ads=True", output.ToString());
    }

    [Fact]
    public void EndScreenShareAsksTheParentalGateThenPlaysTheLastRecording()
    {
        Start();
        ToHub();
        EnterDungeons();
        Pass("Portal", 0, 6);
        // While the share gate is up, the continue button is listed as disabled; cancel removes
        // every disabled mark.
        Run("click shareButtonStyle", "frames 2");
        Assert.Contains("[continueButtonStyle] (disabled)", Run("gui"));
        Run("click cancelButton", "frames 2");
        Assert.DoesNotContain("(disabled)", Run("gui"));

        Run("click shareButtonStyle", "frames 2");
        // A correct answer plays the last recording within 12 frames, muting the game's audio and
        // stopping the music; continue still returns to the hub.
        AnswerParentalGate();
        Assert.Contains("[everyplay] play last recording", Run("frames 12"));
        Assert.Equal(0f, Game.audio.volume);
        Assert.False(GameObject.Find("Music").audio.isPlaying);
        Run("click continueButtonStyle", "frames 5");
        Assert.Equal("LevelSelection", Application.loadedLevelName);
    }
}
