// Stand-in of the Flurry Android plugin for this project, not the real plugin: it records and prints what is asked.
using System.Collections.Generic;
using UnityEngine;

public enum FlurryAdPlacement
{
    BannerTop,
    BannerBottom,
    Expanded
}

public static class FlurryAndroid
{
    public static readonly List<string> sessions = new List<string>();
    public static readonly List<string> events = new List<string>();
    public static readonly List<string> endedEvents = new List<string>();
    public static readonly List<string> fetchedAds = new List<string>();
    public static readonly List<string> shownAds = new List<string>();
    public static readonly List<string> removedAds = new List<string>();

    static void Record(List<string> list, string line)
    {
        list.Add(line);
        StandIn.Print("[flurry] " + line);
    }

    public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
    {
        Record(sessions, "session " + apiKey + " ads=" + initializeAds + " testAds=" + enableTestAds);
    }

    public static void setLogEnabled(bool enable)
    {
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        Record(events, "event " + eventName + (isTimed ? " (timed)" : ""));
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        List<string> p = new List<string>();
        foreach (KeyValuePair<string, string> kv in parameters)
        {
            p.Add(kv.Key + "=" + kv.Value);
        }
        Record(events, "event " + eventName + " {" + string.Join(", ", p) + "}" + (isTimed ? " (timed)" : ""));
    }

    public static void endTimedEvent(string eventName)
    {
        Record(endedEvents, "end " + eventName);
    }

    public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
    {
        Record(fetchedAds, "fetch " + adSpace + " " + placement);
        FlurryAndroidManager.ReceiveAd(adSpace);
    }

    public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout)
    {
        Record(shownAds, "show " + adSpace + " " + placement);
    }

    public static void removeAd(string adSpace)
    {
        Record(removedAds, "remove " + adSpace);
    }
}
