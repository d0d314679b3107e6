/*
 * Checks start-up and saved progress: how players, stats, hiscores and gained powerup types are
 * written and read back across restarts, the conversion of an older save file, and the expiry
 * check for development copies. Further tests follow the main menu through the loading screen and
 * the intro comic into the first level, and cover the settings, the ad behind the parental gate
 * and the quit key. Each test calls Start, optionally with a prefs file written first, and reads
 * results from Game, PlayerPrefs, the GUI text or the recorded quit and opened URLs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Start and saved progress, expiry, main menu, loading screen, intro comic.
public class StartTests : Fixture
{
    [Fact]
    public void NewInstallGetsPlayer1AndQuitSavesItForTheNextStart()
    {
        Start();
        // A new install starts with exactly one player. Players are listed in creation order, and
        // quitting writes them and the coins so that the next Start reads both back.
        Assert.Equal(new[] { "Player 1" }, Game.AllPlayers().Keys.ToArray());
        Game.CurrentPlayerCoin = 7;
        Game.CreateNewPlayer("Anna");
        Run("quit");
        Assert.True(StandIn.HasQuit);

        Start();
        Assert.Equal(new[] { "Player 1", "Anna" }, Game.AllPlayers().Keys.ToArray());
        Assert.Equal(7, Game.CurrentPlayerCoin);
    }

    [Fact]
    public void FinishedLevelIsSavedAndLoadedBackWithItsHiscore()
    {
        Start();
        Game.LevelStats stats = new Game.LevelStats { time = 12.5f, stars = 2, totalCoinsInLevel = 5 };
        stats.coinsCollected.Add("Coin 1");
        stats.rescuedFriendlies.Add("Friend 1");
        Game.LevelFinished("Level1", stats);
        Game.PowerupTypeGainedByCurrentPlayer(PowerupSystem.PowerupType.PUT_BigJump);
        // SaveState writes the progress without quitting. The second Start must return every field
        // of the stats, the gained BigJump type but not Fireball, and a single hiscore owned by
        // the current player.
        Game.SaveState();

        Start();
        Game.LevelStats loaded = Game.StatsByCurrentPlayer("Level1");
        Assert.Equal(12.5f, loaded.time);
        Assert.Equal(2, loaded.stars);
        Assert.Equal(5, loaded.totalCoinsInLevel);
        Assert.Equal(new[] { "Coin 1" }, loaded.coinsCollected);
        Assert.Equal(new[] { "Friend 1" }, loaded.rescuedFriendlies);
        Assert.True(Game.HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType.PUT_BigJump));
        Assert.False(Game.HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType.PUT_Fireball));
        Assert.Equal("Player 1", Game.GetHiScoresForLevel("Level1").Single().player.Name);
    }

    [Fact]
    public void SaveFromAnOlderVersionHasItsCollectedPowerupTypesConverted()
    {
        // The tab-separated prefs file is written before Start, so the older save is what gets
        // loaded and converted on start-up.
        File.WriteAllLines(prefsFile, new[]
        {
            "string\tversion\t1.0.900",
            "int\tplayercount\t1",
            "string\tplayer0\tOld Timer",
            "string\tplayer0.ball\tball",
            "string\tplayer0.collectedPowerupTypesEver\t\u0005\u0001",
        });
        Start();
        Assert.Equal("Old Timer", Game.CurrentPlayer.Name);
        // One byte a character before, two now.
        Assert.Equal("\u0105", PlayerPrefs.GetString("player0.collectedPowerupTypesEver"));
        Assert.True(Game.HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType.PUT_Fireball));
        Assert.False(Game.HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType.PUT_Spikeball));
        Assert.True(Game.HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType.PUT_BigJump));
    }

    [Fact]
    public void HiscoreListKeepsTheTenBestTimesInOrder()
    {
        Start();
        // Twelve finishes with times of 120 down to 10 leave the ten best, 10 through 100.
        for (int i = 12; i >= 1; i--)
        {
            Game.LevelFinished("Level1", new Game.LevelStats { time = i * 10f });
        }
        // A time of 500 does not place, so the result is -1. A time of 5 takes rank 0 and pushes
        // 100 out, which leaves 5 through 90. The player's own stats now hold the best time, 5.
        Assert.Equal(-1, Game.LevelFinished("Level1", new Game.LevelStats { time = 500f }));
        Assert.Equal(0, Game.LevelFinished("Level1", new Game.LevelStats { time = 5f }));
        Assert.Equal(new float[] { 5, 10, 20, 30, 40, 50, 60, 70, 80, 90 }, Game.GetHiScoresForLevel("Level1").Select(h => h.time));
        Assert.Equal(5f, Game.StatsByCurrentPlayer("Level1").time);
    }

    [Fact]
    public void ExpiredDevelopmentCopyShowsTheNoticeAndQuits()
    {
        // An expiry date in the past shows the notice and quits within 100 frames.
        Start("--expires", "2020-01-01");
        Assert.Contains("has expired", Run("gui"));
        Run("frames 100");
        Assert.True(StandIn.HasQuit);
    }

    [Fact]
    public void DevelopmentCopyBeforeItsDateRunsAndNamesTheDate()
    {
        // A date 30 days ahead keeps the copy running and names the date in the GUI.
        Start("--expires", DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd"));
        Run("frames 100");
        Assert.False(StandIn.HasQuit);
        Assert.Contains("will expire on", Run("gui"));
    }

    [Fact]
    public void MainMenuPlayTakesANewPlayerThroughLoadingToTheIntroComic()
    {
        Start();
        Run("click playButton", "frames 1");
        // For the frame spent loading, the screen is enabled and all audio is muted. Once the
        // comic has loaded, the screen is disabled and the volume is back to 1.
        Assert.True(LoadingScreen.Singleton.enabled);
        Assert.Equal(0f, AudioListener.volume);
        Run("frames 1");
        Assert.Equal("IntroComic", Application.loadedLevelName);
        Assert.False(LoadingScreen.Singleton.enabled);
        Assert.Equal(1f, AudioListener.volume);

        // On to the starting level: the sound, its music and the camera's fly-by wait until it has loaded.
        Run("key Space", "frames 1");
        AudioSource music = MusicVolumeController.Current.audio;
        Animation flyBy = MainCamera.Singleton.ChildCamera.animation;
        Assert.False(music.isPlaying);
        Assert.False(flyBy.isPlaying);
        Assert.Equal(0f, AudioListener.volume);
        Run("frames 1");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.True(music.isPlaying);
        Assert.True(flyBy.isPlaying);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void MainMenuShowsTheVersionWithSettingsOpenAndEscapeQuits()
    {
        Start();
        // The version text appears only after settings is opened, and Escape in the main menu
        // quits.
        Assert.Contains("Mazement v1.2.0", Run("click settingsButton", "frames 2", "gui"));
        Run("key Escape", "frames 1");
        Assert.True(StandIn.HasQuit);
    }

    [Fact]
    public void MainMenuAdOpensItsLinkOnlyPastTheParentalGate()
    {
        Start();
        Run("click label", "frames 2");
        // After an answer given with the argument 1, no link opens and no okButton is shown. After
        // the plain answer, exactly one link opens: the menu's own URL.
        AnswerParentalGate(1);
        Assert.Empty(StandIn.OpenedUrls);
        Assert.DoesNotContain("okButton", Run("gui"));
        Run("click label", "frames 1");
        AnswerParentalGate();
        Assert.Equal(new[] { GameObject.Find("Menu").GetComponent<MainMenu>().djMazementUrl }, StandIn.OpenedUrls);
    }

    [Fact]
    public void IntroComicGoesBackToTheMainMenuWithEscapeAndSkipsOnlyOnANewTouch()
    {
        Start();
        Run("click playButton", "frames 5", "key Escape", "frames 5");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // A finger already resting on the screen does not skip it; a new touch does, once.
        Run("touch 400 240 began", "click playButton", "frames 5");
        Assert.Equal("IntroComic", Application.loadedLevelName);
        // Ending the old touch and beginning a new one skips to Level1, and the output holds
        // exactly one skip line, so the skip ran once.
        string shown = Run("touch 400 240 ended", "frames 1", "touch 400 240 began", "frames 5");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Single(shown.Split('\n'), l => l.Contains("Intro skips"));
    }
}
