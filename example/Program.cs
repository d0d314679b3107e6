// The start: the host program that plays the Unity editor/player's part (scenes built in code, see Scenes.cs).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Setup(args);
        StandIn.LoadLevel(Game.Singleton.mainMenuLevel);
        StandIn.Run(Console.In);
    }
}
