/*
 * Drives the menu scenes through the fixture's Run command strings, then checks menu component
 * flags and Game state. Each string clicks a control by name, advances frames or returns the
 * listed gui lines. The helpers turn that gui listing into values: Control picks a control's "#n"
 * id from a matching line so sliders and repeated buttons can be addressed, and ScrollX reads the
 * guides strip offset. Menu fetches a component on the object named Menu. Each test first calls
 * Start or EnterLevel1, and most clicks are followed by frames so the next gui listing reflects
 * the change.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Debug level select and panel, settings, other menu, hiscores, guides, profiles, end comic and credits.
public class MenusTests : Fixture
{
    /// <summary>
    /// Looks up the object named Menu on every call, so it follows whichever scene is loaded; if no
    /// such object exists, GameObject.Find returns null and the GetComponent call throws a
    /// NullReferenceException.
    /// </summary>
    static T Menu<T>() where T : Component
    {
        return GameObject.Find("Menu").GetComponent<T>();
    }

    // The "#n" of the nth control (from 0) of the last frame whose gui line holds text.
    string Control(string text, int nth = 0)
    {
        // Takes a fresh gui listing on each call, keeps the lines containing text in listing order
        // and returns the first space-separated token of the chosen one. With two "Rename" lines
        // and nth = 1 it returns the second line's id; if fewer than nth + 1 lines match,
        // ElementAt throws ArgumentOutOfRangeException.
        return Run("gui").Split('\n').Where(l => l.Contains(text)).ElementAt(nth).Split(' ')[0];
    }

    float ScrollX()
    {
        // Parsing with the invariant culture keeps the result independent of the machine's decimal
        // separator.
        return float.Parse(Run("get Menu GuidesMenu.scrollPosition.x"), System.Globalization.CultureInfo.InvariantCulture);
    }

    void OpenOtherMenuItem(string button)
    {
        // Gives the other menu one frame to appear before its item is clicked, then two frames for
        // the chosen screen to take over.
        Run("click otherButton", "frames 1", "click " + button, "frames 2");
    }

    [Fact]
    public void DebugLevelSelectTogglesTheEggFormAndLoadsALevel()
    {
        Start("--debug");
        // The level list only shows after the two frames; entries are matched by their quoted
        // captions in the listing.
        string gui = Run("click Jump to level", "frames 2", "gui");
        Assert.Contains("\"Level1\"", gui);
        Assert.Contains("\"End Comic\"", gui);
        Run("click Egg form", "frames 1");
        Assert.True(Game.BallIsEgg);
        // Back from the level select re-enables the main menu and disables the level select, read
        // through the two Menu components.
        Run("click backButton", "frames 2");
        Assert.True(Menu<MainMenu>().enabled);
        Assert.False(Menu<LevelSelectingMenu>().enabled);

        // The egg form chosen earlier survives the round trip through the main menu, so the ball
        // loaded four frames later is the egg variant.
        Run("click Jump to level", "frames 2", "click Level1", "frames 1");
        // The loading screen is enabled one frame after the click, before
        // Application.loadedLevelName changes.
        Assert.True(LoadingScreen.Singleton.enabled);
        Run("frames 4");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.StartsWith("egg", Game.GetBall().name);
    }

    [Fact]
    public void DebugPanelSwitchesFpsStepsTheCameraModeAndSetsTheTilt()
    {
        Start("--debug");
        string gui = Run("set Main AdjustmentUI.shown true", "frames 1", "gui");
        Assert.Contains("Show FPS", gui);
        // Outside a level the panel lists Show FPS but has no Camera mode entry.
        Assert.DoesNotContain("Camera mode", gui);
        // Play with the panel shown offers the level select; a loaded level starts with the panel hidden.
        Run("click playButton", "frames 2");
        Assert.True(Menu<LevelSelectingMenu>().enabled);
        Run("click Level1", "frames 5");
        Assert.False(Game.GetComponent<AdjustmentUI>().shown);

        // Shows the panel, turns FPS on and clicks the SlantManualRotation button, which steps the
        // mode on to SlantAutomaticRotation. It then sets the tilt slider to 45; the twenty frames
        // give the FPS counter time to print a reading.
        Run("set Main AdjustmentUI.shown true", "frames 1", "click Show FPS", "click SlantManualRotation", "slide slider 45", "frames 20");
        Assert.True(Game.GetComponent<HUDFPS>().enabled);
        Assert.Contains("30.0 FPS", Run("gui"));
        Assert.Equal(MainCamera.Mode.SlantAutomaticRotation, Game.CurrentPlayer.cameraMode);
        Assert.Equal(45f, Game.CurrentPlayerTiltOffset);
        // Clicking the button for the current mode steps again, from SlantAutomaticRotation to
        // TopDown.
        Run("click SlantAutomaticRotation", "frames 1");
        Assert.Equal(MainCamera.Mode.TopDown, Game.CurrentPlayer.cameraMode);
    }

    [Fact]
    public void SettingsCycleCameraModesSensitivityAndSound()
    {
        Start();
        // The settings button toggles settingsOpen; the second click at the end closes it and
        // removes its controls from the listing.
        Run("click settingsButton", "frames 2");
        Assert.True(Game.GetComponent<SettingsMenu>().settingsOpen);
        // Each camera mode button is named after the current mode and steps to the next:
        // SlantManual to SlantAutomatic, SlantAutomatic to TopDown, TopDown back to SlantManual.
        Run("click slantManualCameraModeButton", "frames 1");
        Assert.Equal(MainCamera.Mode.SlantAutomaticRotation, Game.CurrentPlayer.cameraMode);
        Run("click slantAutoCameraModeButton", "frames 1", "click topdownCameraModeButton", "frames 1");
        Assert.Equal(MainCamera.Mode.SlantManualRotation, Game.CurrentPlayer.cameraMode);

        // Phone sets sensitivity to 3. After the tablet click a slider reads 1.5, and Control
        // finds it by that text so it can be dragged to 2.2. Other then sets 1.5.
        Run("click phoneSensitivityButton", "frames 1");
        Assert.Equal(3f, Game.controllerSensitivity);
        Run("click tabletSensitivityButton", "frames 1");
        Run("slide " + Control("[slider] 1.5") + " 2.2", "frames 1");
        Assert.Equal(2.2f, Game.controllerSensitivity);
        Run("click otherSensitivityButton", "frames 1");
        Assert.Equal(1.5f, Game.controllerSensitivity);

        // Each toggle flips between off and its on level: music between 0 and 0.5, and sound
        // through AudioListener.volume between 0 and 1. The game's own audio keeps playing
        // afterwards.
        Run("click musicToggle", "frames 1");
        Assert.Equal(0f, Game.musicVolume);
        Run("click musicToggle", "frames 1");
        Assert.Equal(0.5f, Game.musicVolume);
        Run("click soundToggle", "frames 1");
        Assert.Equal(0f, AudioListener.volume);
        Run("click soundToggle", "frames 1");
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(Game.audio.isPlaying);

        Run("click settingsButton", "frames 2");
        Assert.False(Game.GetComponent<SettingsMenu>().settingsOpen);
        Assert.DoesNotContain("musicToggle", Run("gui"));
    }

    [Fact]
    public void JoystickModeIsLeftForThePreviousCameraMode()
    {
        Start();
        // The manual click first moves the mode to SlantAutomaticRotation, which is the mode that
        // joystickButtonOn later restores.
        Run("click settingsButton", "frames 2", "click slantManualCameraModeButton", "frames 1", "click joystickButtonOff", "frames 2");
        Assert.Equal(MainCamera.Mode.VirtualJoystickControl, Game.CurrentPlayer.cameraMode);
        Assert.False(Game.FixedCameraRotation);
        string gui = Run("gui");
        // In joystick mode the sensitivity row is the joystick's, its slider reads 2.75 and
        // FixedCameraRotation is off.
        Assert.Contains("[joystickSensitivityButton]", gui);
        Assert.Contains("[slider] 2.75", gui);

        Run("click joystickButtonOn", "frames 2");
        Assert.Equal(MainCamera.Mode.SlantAutomaticRotation, Game.CurrentPlayer.cameraMode);
        Assert.True(Game.FixedCameraRotation);
        // Leaving joystick mode brings the phone sensitivity row back.
        Assert.Contains("[phoneSensitivityButton]", Run("gui"));
    }

    [Fact]
    public void PausedSettingsOfferTiltOnlyInSlantModesAndSetTheMusicVolume()
    {
        EnterLevel1();
        // Escape pauses the level and the settings button opens the paused settings. Of its two
        // sliders, tilt is found by its value 19 and music volume by 0.5.
        Run("key Escape", "frames 2", "click settingsButton", "frames 2");
        Run("slide " + Control("[slider] 19") + " 30", "slide " + Control("[slider] 0.5") + " 0.2", "frames 2");
        Assert.Equal(30f, Game.CurrentPlayerTiltOffset);
        // Compared to three decimals, read back from the music source.
        Assert.Equal(0.2f, MusicVolumeController.Current.audio.volume, 3);

        // Setting the mode in code and drawing one frame shows the tilt slider, now at 30, as
        // disabled in TopDown.
        Game.CurrentPlayer.cameraMode = MainCamera.Mode.TopDown;
        Assert.Contains("(disabled)", Run("frames 1", "gui").Split('\n').First(l => l.Contains("[slider] 30")));
    }

    [Fact]
    public void OtherMenuOpensEachOfItsScreensAndGoesBack()
    {
        Start();
        // Each sub-screen replaces the other menu, and Escape from it returns to the other menu
        // before the next button is clicked.
        string gui = Run("click otherButton", "frames 2", "gui");
        Assert.Contains("[guidesButton]", gui);
        Assert.Contains("[profilesButton]", gui);
        Assert.Contains("[everyplayButton]", gui);
        Run("click achievementsAndHiscoreButton", "frames 1");
        Assert.True(Menu<HiScoreList>().enabled);
        Assert.False(Menu<OtherMenu>().enabled);
        Run("key Escape", "frames 1", "click guidesButton", "frames 1");
        Assert.True(Menu<GuidesMenu>().enabled);
        Run("key Escape", "frames 1", "click profilesButton", "frames 1");
        Assert.True(Menu<Profiles>().enabled);
        Run("key Escape", "frames 1", "click backButton", "frames 1");
        Assert.True(Menu<MainMenu>().enabled);
        // Escape on the other menu itself also returns to the main menu, as its back button does.
        Run("click otherButton", "frames 1", "key Escape", "frames 1");
        Assert.True(Menu<MainMenu>().enabled);

        // Credits is its own scene, so three more frames let the load finish.
        OpenOtherMenuItem("creditsButton");
        Run("frames 3");
        Assert.Equal("Credits", Application.loadedLevelName);
    }

    [Fact]
    public void CalibrationIsOfferedOnlyOutsideJoystickMode()
    {
        Start();
        // The mode is forced before the other menu opens, so calibration is drawn disabled;
        // clicking it anyway leaves MainMenu loaded.
        Game.CurrentPlayer.cameraMode = MainCamera.Mode.VirtualJoystickControl;
        Assert.Contains("[calibrationButton] (disabled)", Run("click otherButton", "frames 2", "gui"));
        Run("click calibrationButton", "frames 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Run("click backButton", "frames 1");
        Assert.True(Menu<MainMenu>().enabled);
    }

    [Fact]
    public void ResetProgressAsksFirstThenClearsAllPlayersAndHiscores()
    {
        Start();
        // Anna plus the default player gives the count of 2 checked after cancelling, and the
        // finished level puts one entry on the hiscores.
        Game.CreateNewPlayer("Anna");
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        Assert.Contains("Really reset all progress?", Run("click otherButton", "frames 1", "click resetButton", "frames 2", "gui"));
        // Escape on the question does not close it; the cancel click that follows returns to the
        // other menu without resetting.
        Run("key Escape", "frames 1", "click cancelButton", "frames 1");
        Assert.True(Menu<OtherMenu>().enabled);
        Assert.Equal(2, Game.AllPlayers().Count);

        // Confirming leaves a single default player named Player 1 and no hiscores; a second
        // confirm dismisses the notice.
        Run("click resetButton", "frames 1", "click confirmButton", "frames 2");
        Assert.Contains("Progress has been reset.", Run("gui"));
        Assert.Equal(new[] { "Player 1" }, Game.AllPlayers().Keys.ToArray());
        Assert.Empty(Game.GetHiscores());
        Run("click confirmButton", "frames 1", "key Escape", "frames 1");
        Assert.True(Menu<MainMenu>().enabled);
    }

    [Fact]
    public void VideoLibraryOpensOnlyPastTheParentalGate()
    {
        Start();
        // Everyplay.calls records the requests made; it is cleared so the later checks see only
        // these calls.
        Everyplay.calls.Clear();
        Run("click otherButton", "frames 1", "click everyplayButton", "frames 2");
        // While the parental gate is up, the other menu's buttons, such as credits, are drawn
        // disabled; cancelling makes no call and re-enables them.
        Assert.Contains("[creditsButton] (disabled)", Run("gui"));
        Run("click cancelButton", "frames 2");
        Assert.Empty(Everyplay.calls);
        Assert.DoesNotContain("(disabled)", Run("gui"));

        Run("click everyplayButton", "frames 1");
        AnswerParentalGate();
        // Only a passed gate issues the single show video library request.
        Assert.Equal(new[] { "show video library" }, Everyplay.calls);
    }

    [Fact]
    public void HiscoresShowEachLevelsBestTimeAndExpandOnATap()
    {
        Start();
        // With no finished levels the list shows a placeholder; back returns to the other menu.
        Assert.Contains("No times yet", Run("click otherButton", "frames 1", "click achievementsAndHiscoreButton", "frames 2", "gui"));
        Run("click backButton", "frames 1");
        Assert.True(Menu<OtherMenu>().enabled);

        // Two Level1 times and one LevelSelection time. Collapsed rows show only each level's best
        // as minutes:seconds,hundredths, so 20.5 becomes 00:20,50 and 65 becomes 01:05,00.
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });
        Game.LevelFinished("Level1", new Game.LevelStats { time = 20.5f });
        Game.LevelFinished("LevelSelection", new Game.LevelStats { time = 65f });
        string gui = Run("click achievementsAndHiscoreButton", "frames 2", "gui");
        Assert.Contains("\"+ Level1\"", gui);
        Assert.Contains("\"1. 00:20,50\"", gui);
        Assert.Contains("\"+ LevelSelection\"", gui);
        Assert.Contains("\"1. 01:05,00\"", gui);
        Assert.DoesNotContain("2. ", gui);

        // Tapping the row header expands Level1, turning + into - and listing the slower 30 second
        // time as 2.; a second tap collapses it again.
        gui = Run("click scoreButtonStyle", "frames 2", "gui");
        Assert.Contains("\"- Level1\"", gui);
        Assert.Contains("\"2. 00:30,00\"", gui);
        Assert.DoesNotContain("No times yet", gui);
        Assert.DoesNotContain("2. ", Run("click scoreButtonStyle", "frames 2", "gui"));
    }

    [Fact]
    public void GuidesScrollWithADragAndSnapToTheNearestPicture()
    {
        Start();
        string gui = Run("click otherButton", "frames 1", "click guidesButton", "frames 2", "gui");
        Assert.Contains("guide1", gui);
        Assert.Contains("guide2", gui);
        Run("frames 30");
        // Thirty frames let the strip settle at its starting offset of 100.
        Assert.Equal(100f, ScrollX(), 1);

        // Dragged left past the middle between the pictures and held still: the strip follows, then snaps to the second.
        Run("mouse 700 240 down", "frames 1", "mouse 500 240 held", "frames 1", "mouse 300 240 held", "frames 1", "frames 2");
        // The strip follows the drag one for one: 700 to 300 is 400 pixels left, so 100 + 400 =
        // 500 while held. After release it snaps to the second picture at 740.
        Assert.Equal(500f, ScrollX(), 1);
        Run("mouse 300 240 up", "frames 30");
        Assert.Equal(740f, ScrollX(), 1);

        // A short drag snaps back.
        Run("mouse 300 240 down", "frames 1", "mouse 380 240 held", "frames 1", "frames 2", "mouse 380 240 up", "frames 30");
        // The 80 pixel drag right would leave 660, nearer 740 than 100, so the strip returns to
        // 740.
        Assert.Equal(740f, ScrollX(), 1);
        Run("click backButton", "frames 1");
        Assert.True(Menu<OtherMenu>().enabled);
    }

    [Fact]
    public void ProfilesCreateSelectRenameAndDeletePlayersAndBackSaves()
    {
        Start();
        OpenOtherMenuItem("profilesButton");
        // Two clicks add Player 2 and Player 3 beside the default; making Player 3 current in code
        // gives that player a Level1 time of 30.
        Run("click newButton", "frames 2", "click newButton", "frames 2");
        Assert.Equal(new[] { "Player 1", "Player 2", "Player 3" }, Game.AllPlayers().Keys.ToArray());
        Game.CurrentPlayer = Game.AllPlayers()["Player 3"];
        Game.LevelFinished("Level1", new Game.LevelStats { time = 30f });

        // The second Rename is Player 2's row: the first click opens a text field, typing fills it
        // and the second click commits. The renamed player keeps its place in the order.
        Run("click " + Control("Rename", 1), "frames 1", "type textStyle Anna", "frames 1", "click " + Control("Rename", 1), "frames 2");
        Assert.Equal(new[] { "Player 1", "Anna", "Player 3" }, Game.AllPlayers().Keys.ToArray());

        Run("click " + Control("[selectToggle]", 1), "frames 1");
        Assert.Equal("Anna", Game.CurrentPlayer.Name);
        // The third delete button removes Player 3, the player holding the Level1 time.
        Run("click " + Control("[deleteButton]", 2), "frames 2");
        Assert.Equal(new[] { "Player 1", "Anna" }, Game.AllPlayers().Keys.ToArray());

        Run("click backButton", "frames 1");
        Assert.True(Menu<OtherMenu>().enabled);
        // The deleted player's time stays on the board after a restart.
        Start();
        Assert.Equal(new[] { "Player 1", "Anna" }, Game.AllPlayers().Keys.ToArray());
        Assert.Equal(30f, Game.GetHiScoresForLevel("Level1").Single().time);
    }

    [Fact]
    public void ProfilesRefuseToDeleteTheCurrentPlayerOrRenameToATakenOrEmptyName()
    {
        Start();
        OpenOtherMenuItem("profilesButton");
        // The first delete button belongs to Player 1, the current player, so the list stays
        // unchanged.
        Run("click newButton", "frames 2", "click " + Control("[deleteButton]", 0), "frames 2");
        Assert.Equal(new[] { "Player 1", "Player 2" }, Game.AllPlayers().Keys.ToArray());

        // Renaming Player 2 to the taken name Player 1 and then to an empty name are both refused,
        // and the text field is closed afterwards.
        Run("click " + Control("Rename", 1), "frames 1", "type textStyle Player 1", "frames 1", "click " + Control("Rename", 1), "frames 2");
        Run("click " + Control("Rename", 1), "frames 1", "type textStyle", "frames 1", "click " + Control("Rename", 1), "frames 2");
        Assert.Equal(new[] { "Player 1", "Player 2" }, Game.AllPlayers().Keys.ToArray());
        Assert.DoesNotContain("TextField", Run("gui"));
    }

    [Fact]
    public void EveryProfileShowsItsOwnLatestLevelAfterARestart()
    {
        Start();
        // Anna's previous level is set directly and the current player's through
        // Game.PreviousLevelName; quitting and restarting checks that each was saved with its own
        // profile.
        Game.CreateNewPlayer("Anna");
        Game.AllPlayers()["Anna"].previousLevelName = "LevelSelection";
        Game.PreviousLevelName = "Level1";
        Run("quit");

        Start();
        Assert.Equal("LevelSelection", Game.AllPlayers()["Anna"].previousLevelName);
        OpenOtherMenuItem("profilesButton");
        // The profiles screen lists both players' latest levels.
        string gui = Run("gui");
        Assert.Contains("\"Level1\"", gui);
        Assert.Contains("\"LevelSelection\"", gui);
    }

    [Fact]
    public void EndComicSkipsToTheCreditsAndTheMainMenuMarksThePlayerFinished()
    {
        Start("--debug");
        // The debug level select loads the comic directly; Space skips to the Credits scene, whose
        // text starts as the Credits title.
        Run("click Jump to level", "frames 2", "click End Comic", "frames 5");
        Assert.Equal("End Comic", Application.loadedLevelName);
        Run("key Space", "frames 5");
        Assert.Equal("Credits", Application.loadedLevelName);
        Assert.Equal("Credits", Run("get Credits Text TextMesh.text").Trim());
        // SetNextLine is sent by name to advance the text one line.
        Run("send Credits SetNextLine", "frames 1");
        Assert.StartsWith("Game design", GameObject.Find("Credits Text").GetComponent<TextMesh>().text);

        // Leaving the credits loads MainMenu, marks the current player finished and clears
        // lastLevelWasGameEnd.
        Run("click backButton", "frames 5");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(Game.CurrentPlayer.hasFinishedGame);
        Assert.False(Game.lastLevelWasGameEnd);
    }

    [Fact]
    public void EndComicTapAndCreditsEscapeAndLastLineLoopsWithTheDj()
    {
        Start("--debug");
        // A tap on the comic's label also skips to the credits.
        Run("click Jump to level", "frames 2", "click End Comic", "frames 5", "click label", "frames 5");
        Assert.Equal("Credits", Application.loadedLevelName);
        // Six SetNextLine calls run past the last line: the text is back at the Credits title and
        // the credits_dj animation plays.
        for (int i = 0; i < 6; i++)
        {
            Run("send Credits SetNextLine");
        }
        Assert.Equal("Credits", GameObject.Find("Credits Text").GetComponent<TextMesh>().text);
        Assert.True(GameObject.Find("Credits").GetComponent<Animation>().IsPlaying("credits_dj"));
        Run("key Escape", "frames 5");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
