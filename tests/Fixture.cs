using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world with its own PlayerPrefs file, sets the scenes up as the start does,
// loads the main menu and drives the stand-in player with its commands.
public abstract class Fixture : IDisposable
{
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    protected StringWriter output;

    protected Fixture()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
    }

    protected void Start(params string[] args)
    {
        StandIn.Reset();
        output = new StringWriter();
        StandIn.Output = output;
        Scenes.Setup(args);
        StandIn.LoadLevel(Game.Singleton.mainMenuLevel);
        Run("frames 2");
    }

    // Runs player commands and returns what they printed.
    protected string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            StandIn.Execute(command);
        }
        return output.ToString().Substring(from);
    }

    // A new player (set up as given) goes from the main menu through the intro comic into Level1's camera intro.
    protected void EnterLevel1(Action setup = null)
    {
        Start();
        setup?.Invoke();
        Run("click playButton", "frames 5", "key Space", "frames 5");
        Assert.Equal("Level1", Application.loadedLevelName);
    }

    // Then skips the intro and runs past the countdown, whose texts it reads.
    protected void PlayLevel1(Action setup = null)
    {
        EnterLevel1(setup);
        Run("key Space", "frames 100");
        FloatingTexts();
        Assert.True(Level.Current.gravityController.enabled);
    }

    // Answers the parental gate shown on screen with the product it asks for, plus wrongBy.
    protected void AnswerParentalGate(int wrongBy = 0)
    {
        Match m = Regex.Match(Run("gui"), @"What is (\d+) x (\d+)\?");
        Run("type answerField " + (int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value) + wrongBy), "frames 1", "click okButton", "frames 2");
    }

    // Runs frames and returns the floating texts shown since the last call and floating when read, in order.
    protected List<FloatingText> FloatingTexts(int frames = 0)
    {
        List<FloatingText> texts = new List<FloatingText>();
        for (int i = 0; i <= frames; i++)
        {
            for (GameObject go; (go = GameObject.Find("FloatingText(Clone)")) != null; go.name = "read")
            {
                if (go.animation.isPlaying)
                {
                    texts.Add(go.GetComponent<FloatingText>());
                }
            }
            if (i < frames)
            {
                Run("frames 1");
            }
        }
        return texts;
    }

    // The words of those texts.
    protected List<string> TextsShownIn(int frames)
    {
        return FloatingTexts(frames).Select(t => t.GetComponentInChildren<TextMesh>().text).ToList();
    }

    protected static Game Game
    {
        get { return Game.Singleton; }
    }

    public void Dispose()
    {
        StandIn.Output = Console.Out;
        File.Delete(prefsFile);
    }
}
