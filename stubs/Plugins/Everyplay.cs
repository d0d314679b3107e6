// Stand-in of the Everyplay SDK for this project, not the real SDK: it records and prints what is asked.
using System.Collections.Generic;
using UnityEngine;

public class Everyplay
{
    public static readonly Everyplay SharedInstance = new Everyplay();
    public static readonly List<string> calls = new List<string>();

    static void Record(string call)
    {
        calls.Add(call);
        StandIn.Print("[everyplay] " + call);
    }

    public void PlayLastRecording()
    {
        Record("play last recording");
    }

    public void Show()
    {
        Record("show video library");
    }
}
