// Stand-in of the Flurry Android plugin's event manager for this project, not the real plugin.
using System;

public static class FlurryAndroidManager
{
    public static event Action<string> spaceDidReceiveAdEvent;
    public static event Action<string> spaceDidFailToReceiveAdEvent;
    public static event Action<string> onAdClosedEvent;

    internal static void ReceiveAd(string adSpace)
    {
        if (spaceDidReceiveAdEvent != null)
        {
            spaceDidReceiveAdEvent(adSpace);
        }
    }
}
