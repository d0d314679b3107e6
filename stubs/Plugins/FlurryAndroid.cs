// Stand-in of the Flurry Android plugin for this project, not the real plugin: it prints what is asked.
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
    static void Print(string line)
    {
        StandIn.Print("[flurry] " + line);
    }

    public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
    {
        Print("session " + apiKey + " ads=" + initializeAds + " testAds=" + enableTestAds);
    }

    public static void setLogEnabled(bool enable)
    {
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        Print("event " + eventName + (isTimed ? " (timed)" : ""));
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        List<string> p = new List<string>();
        foreach (KeyValuePair<string, string> kv in parameters)
        {
            p.Add(kv.Key + "=" + kv.Value);
        }
        Print("event " + eventName + " {" + string.Join(", ", p) + "}" + (isTimed ? " (timed)" : ""));
    }

    public static void endTimedEvent(string eventName)
    {
        Print("end " + eventName);
    }

    public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement placement)
    {
        Print("fetch " + adSpace + " " + placement);
        // The ad is reported as received at once, inside the fetch call, and never as failed. The
        // real plugin answers later, after a network request, and can fail.
        FlurryAndroidManager.ReceiveAd(adSpace);
    }

    public static void displayAd(string adSpace, FlurryAdPlacement placement, long timeout)
    {
        Print("show " + adSpace + " " + placement);
    }

    public static void removeAd(string adSpace)
    {
        Print("remove " + adSpace);
    }
}
