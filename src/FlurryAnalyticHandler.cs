using UnityEngine;
using System.Collections.Generic;

public class FlurryAnalyticHandler : MonoBehaviour
{
	public static FlurryAnalyticHandler Singleton
	{
		get;
		set;
	}
	
	void Awake()
	{
		Singleton = this;
	}
	
	void OnDestroy()
	{
		Singleton = null;
	}

    public void StartSession()
    {
#if UNITY_ANDROID
        if(Game.Singleton.flurryAnalyticsToDev)
        {
            if(Game.Singleton.lite)
            {
                FlurryAndroid.onStartSession(Game.Singleton.flurryMazementAndroidDevApiKey, Game.Singleton.liteInitializeAds, Game.Singleton.liteEnableTestAds);
            }
            else
            {
                FlurryAndroid.onStartSession(Game.Singleton.flurryMazementAndroidDevApiKey, Game.Singleton.premiumInitializeAds, Game.Singleton.premiumEnableTestAds);
            }
        }
        else
        {
            if(Game.Singleton.lite)
            {
                FlurryAndroid.onStartSession(Game.Singleton.flurryMazementAndroidLiteApiKey, Game.Singleton.liteInitializeAds, Game.Singleton.liteEnableTestAds);
            }
            else
            {
                FlurryAndroid.onStartSession(Game.Singleton.flurryMazementAndroidPremiumApiKey, Game.Singleton.premiumInitializeAds, Game.Singleton.premiumEnableTestAds);
            }
        }

        FlurryAndroid.setLogEnabled(true);
#endif
    }

    public void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool isTimed = false)
    {
#if UNITY_ANDROID
        if(parameters == null)
            FlurryAndroid.logEvent(eventName, isTimed);
        else
            FlurryAndroid.logEvent(eventName, parameters, isTimed);
#endif
    }

    public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
    {
#if UNITY_ANDROID
        FlurryAndroid.endTimedEvent(eventName);
#endif
    }

    public void EndSessionOnAndroid()
    {
    }
}
