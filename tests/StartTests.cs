using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J1 start and saved progress, J2 expiry, J3 main menu, J10 loading screen, J11 intro comic.
public class StartTests : Fixture
{
    // Answers the parental gate shown on screen with the product it asks for.
    protected void AnswerParentalGate()
    {
        Match m = Regex.Match(Run("gui"), @"What is (\d+) x (\d+)\?");
        Run("type answerField " + int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value), "frames 1", "click okButton", "frames 2");
    }

    [Fact]
    public void NewInstallGetsPlayer1AndQuitSavesItForTheNextStart()
    {
        Start();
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
        File.WriteAllLines(prefsFile, new[]
        {
            "string\tversion\t1.0.900",
            "int\tplayercount\t1",
            "string\tplayer0\tOld Timer",
            "string\tplayer0.ball\tball",
            "string\tplayer0.collectedPowerupTypesEver\t\u0005",
        });
        Start();
        Assert.Equal("Old Timer", Game.CurrentPlayer.Name);
        Assert.True(Game.HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType.PUT_Fireball));
        Assert.False(Game.HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType.PUT_Spikeball));
        Assert.True(Game.HasPowerupTypeBeenCollectedEverByCurrentPlayer(PowerupSystem.PowerupType.PUT_BigJump));
    }

    [Fact]
    public void HiscoreListKeepsTheTenBestTimesInOrder()
    {
        Start();
        for (int i = 12; i >= 1; i--)
        {
            Game.LevelFinished("Level1", new Game.LevelStats { time = i * 10f });
        }
        Assert.Equal(-1, Game.LevelFinished("Level1", new Game.LevelStats { time = 500f }));
        Assert.Equal(0, Game.LevelFinished("Level1", new Game.LevelStats { time = 5f }));
        Assert.Equal(new float[] { 5, 10, 20, 30, 40, 50, 60, 70, 80, 90 }, Game.GetHiScoresForLevel("Level1").Select(h => h.time));
        Assert.Equal(5f, Game.StatsByCurrentPlayer("Level1").time);
    }

    [Fact]
    public void ExpiredDevelopmentCopyShowsTheNoticeAndQuits()
    {
        Start("--expires", "2020-01-01");
        Assert.Contains("has expired", Run("gui"));
        Run("frames 100");
        Assert.True(StandIn.HasQuit);
    }

    [Fact]
    public void DevelopmentCopyBeforeItsDateRunsAndNamesTheDate()
    {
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
        Assert.True(LoadingScreen.Singleton.enabled);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Contains("loading", Run("frames 1", "gui").ToLower());
        Run("frames 3");
        Assert.Equal("IntroComic", Application.loadedLevelName);
        Assert.False(LoadingScreen.Singleton.enabled);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void MainMenuOtherSettingsDebugAndEscape()
    {
        Start("--debug");
        Assert.Contains("Mazement v1.2.0", Run("click settingsButton", "frames 2", "gui"));
        Run("click Jump to level", "frames 1");
        GameObject menu = GameObject.Find("Menu");
        Assert.True(menu.GetComponent<LevelSelectingMenu>().enabled);
        Assert.False(menu.GetComponent<MainMenu>().enabled);

        Start();
        Run("click otherButton", "frames 1");
        Assert.True(GameObject.Find("Menu").GetComponent<OtherMenu>().enabled);

        Start();
        Run("key Escape", "frames 1");
        Assert.True(StandIn.HasQuit);
    }

    [Fact]
    public void MainMenuAdOpensItsLinkOnlyPastTheParentalGate()
    {
        Start();
        Run("click label", "frames 1", "click cancelButton", "frames 2");
        Assert.Empty(StandIn.OpenedUrls);
        Run("click label", "frames 1");
        AnswerParentalGate();
        Assert.Equal(new[] { GameObject.Find("Menu").GetComponent<MainMenu>().djMazementUrl }, StandIn.OpenedUrls);
    }

    [Fact]
    public void IntroComicGoesOnWithSpaceOrBackWithEscape()
    {
        Start();
        Run("click playButton", "frames 5", "key Space", "frames 5");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.NotNull(Level.Current);

        Start();
        Run("click playButton", "frames 5", "key Escape", "frames 5");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
