using System;
using System.IO;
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
