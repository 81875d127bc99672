// Stand-in for the MoPub SDK: no ad network is reached. A request raises the matching loaded event, a show raises
// shown then closed, and banners are created, shown and hidden by their ad unit; each step is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MoPubAdPosition { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

public class MoPubMediationSetting : Dictionary<string, object>
{
    public MoPubMediationSetting(string adVendor) { this["adVendor"] = adVendor; }
}

public static class MoPubManager
{
    public class RewardedVideoData { public string adUnitId, currencyType; public float amount; }

    public static Action<string> onRewardedVideoLoadedEvent, onRewardedVideoShownEvent, onRewardedVideoExpiredEvent,
        onRewardedVideoFailedToPlayEvent, onRewardedVideoFailedEvent, onRewardedVideoClosedEvent, onRewardedVideoClickedEvent,
        onInterstitialLoadedEvent, onInterstitialFailedEvent, onInterstitialExpiredEvent, onInterstitialShownEvent,
        onInterstitialClickedEvent, onInterstitialDismissedEvent, onAdClickedEvent;
}

public static class MoPub
{
    static readonly Dictionary<string, bool> banners = new Dictionary<string, bool>();

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnits) => Debug.Log("MoPub: rewarded video ad units " + string.Join(", ", adUnits));
    public static void loadInterstitialPluginsForAdUnits(string[] adUnits) => Debug.Log("MoPub: interstitial ad units " + string.Join(", ", adUnits));
    public static void loadBannerPluginsForAdUnits(string[] adUnits) => Debug.Log("MoPub: banner ad units " + string.Join(", ", adUnits));
    public static void initializeRewardedVideo() => Debug.Log("MoPub: rewarded video initialized");

    public static void requestRewardedVideo(string adUnitId, List<MoPubMediationSetting> mediationSettings, string keywords, double latitude, double longitude, string customerId)
    {
        Debug.Log("MoPub: rewarded video loaded for " + adUnitId);
        // The load succeeds at once and raises the loaded event inside this call, unlike MoPub,
        // which loads over the network and reports success or failure later.
        MoPubManager.onRewardedVideoLoadedEvent?.Invoke(adUnitId);
    }

    public static void showRewardedVideo(string adUnitId)
    {
        Debug.Log("MoPub: rewarded video " + adUnitId + " plays");
        // Shown and closed fire together inside this call; MoPub raises them later, as the ad
        // plays and is dismissed.
        MoPubManager.onRewardedVideoShownEvent?.Invoke(adUnitId);
        MoPubManager.onRewardedVideoClosedEvent?.Invoke(adUnitId);
    }

    public static void requestInterstitialAd(string adUnitId)
    {
        Debug.Log("MoPub: interstitial loaded for " + adUnitId);
        MoPubManager.onInterstitialLoadedEvent?.Invoke(adUnitId);
    }

    public static void createBanner(string adUnitId, MoPubAdPosition position)
    {
        banners[adUnitId] = true;
        Debug.Log("MoPub: banner " + adUnitId + " created at " + position + " and shown");
    }

    public static void showBanner(string adUnitId, bool shouldShow)
    {
        if (!banners.ContainsKey(adUnitId)) { Debug.Log("MoPub: no banner " + adUnitId); return; }
        banners[adUnitId] = shouldShow;
        Debug.Log("MoPub: banner " + adUnitId + (shouldShow ? " shown" : " hidden"));
    }
}
