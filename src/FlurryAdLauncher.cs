/*
 * Tracks banner ad spaces for the Flurry Android plugin and shows them once they are fetched.
 * AddAd records an ad and fetches it. The plugin's spaceDidReceiveAdEvent marks it ready and
 * displays it if LaunchNow is set, while LaunchAd displays a ready ad or fetches it again with
 * LaunchNow forced on. DeleteAd takes the ad off the screen and out of the list, while RemoveAd
 * only takes it off the screen. TopAdVisible follows the last top banner shown or removed. Every
 * call does nothing unless AdsEnabled holds for the current lite or premium build.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryAdLauncher : MonoBehaviour
{
	public bool AdsEnabled 
	{
		get
		{
			// Lite builds read liteInitializeAds; all other builds read premiumInitializeAds.
			return (Game.Singleton.lite && Game.Singleton.liteInitializeAds || !Game.Singleton.lite && Game.Singleton.premiumInitializeAds);
        }
    }
    public static FlurryAdLauncher Singleton
    {
        get;
        private set;
    }
    private class FlurryMazementAd
    {
        public FlurryMazementAd(string adSpace, int adPlacement, bool launchNow, long timeOut)
        {
            // Placement codes are 1 for a top banner, 2 for a bottom banner and 3 for expanded;
            // any other value leaves the enum's default.
            switch(adPlacement)
            {
            case 1:
                AdPlacement = FlurryAdPlacement.BannerTop;
                break;
            case 2:
                AdPlacement = FlurryAdPlacement.BannerBottom;
                break;
            case 3:
                AdPlacement = FlurryAdPlacement.Expanded;
                break;
            }
            AdSpace = adSpace;
            TimeOut = timeOut;
            LaunchNow = launchNow;
            ReadyToLaunch = false;
        }

        public string AdSpace
        {
            get;
            set;
        }

        public FlurryAdPlacement AdPlacement
        {
            get;
            set;
        }

        public long TimeOut
        {
            get;
            set;
        }

        public bool LaunchNow
        {
            get;
            set;
        }

        public bool ReadyToLaunch
        {
            get;
            set;
        }
    }

    private List<FlurryMazementAd> adList
    {
        get;
        set;
    }

    void Awake()
	{
	    // The last Awake takes the singleton slot, and OnDestroy clears it.
	    Singleton = this;
        TopAdVisible = false;
        adList = new List<FlurryMazementAd>();
    }

    void OnDestroy()
	{
	    Singleton = null;
	}

    // Use this for initialization
    void Start ()
	{
	    if(AdsEnabled)
        {
            // The handler is subscribed only if ads are enabled at Start.
            FlurryAndroidManager.spaceDidReceiveAdEvent += adAvaibleForSpaceEvent;
        }
	}

    public void AddAd(string adSpace, int adPlacement, bool launchNow = true, long timeOut = 1000)
    {
        if(AdsEnabled)
        {
            FlurryMazementAd ad = new FlurryMazementAd(adSpace, adPlacement, launchNow, timeOut);
            // Duplicate ad space names are allowed. LaunchAd then acts on every match, while
            // DeleteAd, RemoveAd and the ready event act only on the first.
            adList.Add(ad);
        
            FlurryAndroid.fetchAdsForSpace(ad.AdSpace, ad.AdPlacement);
        }
    }

    public void LaunchAd(string adSpace)
    {
        if(AdsEnabled)
        {
            foreach(var ad in adList)
            {
                if(adSpace.Equals(ad.AdSpace))
                {
                    // A ready ad is shown at once; otherwise LaunchNow makes the next completed
                    // fetch show it.
                    if(ad.ReadyToLaunch)
                    {
                        FlurryAndroid.displayAd(ad.AdSpace, ad.AdPlacement, ad.TimeOut);
                        if(ad.AdPlacement == FlurryAdPlacement.BannerTop)
                        {
                            TopAdVisible = true;
                        }
                    }
                    else
                    {
                        ad.LaunchNow = true;
                        FlurryAndroid.fetchAdsForSpace(ad.AdSpace, ad.AdPlacement);
                    }
                }
            }
        }
    }

    public void DeleteAd(string adSpace)
    {
        if(AdsEnabled)
        {
            foreach(var ad in adList)
            {
                if(adSpace.Equals(ad.AdSpace))
                {
                    FlurryAndroid.removeAd(adSpace);
                    if(ad.AdPlacement == FlurryAdPlacement.BannerTop)
                    {
                        TopAdVisible = false;
                    }
                    // Removing inside foreach works only because break follows at once, before the
                    // enumerator moves on.
                    adList.Remove(ad);
                    break;
                }
            }
        }
    }

    public void RemoveAd(string adSpace)
    {
        if(AdsEnabled)
        {
            var ad = adList.Find(ads =>
                                 {
                return ads.AdSpace == adSpace;
            }
            );
            // The ad stays in the list, so LaunchAd can show it again later.
            if(ad != null && ad.AdPlacement == FlurryAdPlacement.BannerTop)
            {
                TopAdVisible = false;
            }
            FlurryAndroid.removeAd(adSpace);
        }
    }
	
	private void adAvaibleForSpaceEvent(string adSpace)
    {
        if(AdsEnabled)
        {
            foreach(var ad in adList)
            {
                if(adSpace.Equals(ad.AdSpace))
                {
                    ad.ReadyToLaunch = true;
                    if(ad.LaunchNow)
                    {
                        FlurryAndroid.displayAd(ad.AdSpace, ad.AdPlacement, ad.TimeOut);
                        if(ad.AdPlacement == FlurryAdPlacement.BannerTop)
                        {
                            TopAdVisible = true;
                        }
                    }
                    break;
                }
            }
        }
    }

    public bool TopAdVisible
    {
        get;
        private set;
    }
}
