using UnityEngine;
using System.Collections.Generic;

public class AdManager : BaseGameManager<AdManager> {
	
	//Singleton
	public static AdManager instance;
	
	// Types of ads shown
	private string[] allRewardedVideoAdUnits;
	private string[] allInterstitialAdUnits;
	private string[] allBannerAdUnits;
	
	// If our banner ad is created yet or not
	bool bannerCreated;
	
	// The adUnits we're using for now
	private string bannerAdUnit;
	private string rewardedVideoAdUnit;
	private string interstitialAdUnit;
	
	// Successfully loaded multiple currently available rewarded video ad units if any, may be expired
	private List<string> rewardedVideoAdUnitsLoaded = new List<string>();
	private List<string> interstitialAdUnitsLoaded = new List<string>();
	
	public bool sandbox = true;
	public string androidRewardedVideoAdUnit="**";
	public string androidRewardedVideoAdUnitSandbox="YOUR_ANDROID_REWARDED_VIDEO_SANDBOX_AD_UNIT_ID";
	
	public string androidInterstitialAdUnit="**";
	public string androidInterstitialAdUnitSandbox="YOUR_ANDROID_INTERSTITIAL_SANDBOX_AD_UNIT_ID";
	
	public string androidBannerAdUnit="**";
	public string androidBannerAdUnitSandbox="YOUR_ANDROID_BANNER_SANDBOX_AD_UNIT_ID";

	public string iOSRewardedVideoAdUnit="**";
	public string iOSRewardedVideoAdUnitSandbox="YOUR_IOS_REWARDED_VIDEO_SANDBOX_AD_UNIT_ID";

	public string iOSInterstitialAdUnit="**";
	public string iOSInterstitialAdUnitSandbox="YOUR_IOS_INTERSTITIAL_SANDBOX_AD_UNIT_ID";
	
	public string iOSBannerAdUnit="**";
	public string iOSBannerAdUnitSandbox="YOUR_IOS_BANNER_SANDBOX_AD_UNIT_ID";
	
	
	void OnEnable()
	{
		MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
		MoPubManager.onRewardedVideoShownEvent += onRewardedVideoSucceed;
		MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpired;
		MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlay;
		
		MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
		MoPubManager.onRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
		MoPubManager.onRewardedVideoClickedEvent += onRewardedVideoClickedEvent;
		
		
		MoPubManager.onInterstitialLoadedEvent += onInterstitialLoaded;
		MoPubManager.onInterstitialFailedEvent += onInterstitialFailed;
		MoPubManager.onInterstitialExpiredEvent += onInterstitialExpired;
		MoPubManager.onInterstitialShownEvent += onInterstitialShown;
		MoPubManager.onInterstitialClickedEvent += onInterstitialClicked;
		MoPubManager.onInterstitialDismissedEvent += onInterstitialDismissed;
	
		MoPubManager.onAdClickedEvent += onAdClicked;
		
#if UNITY_IOS		
		// MoPub Reward events
		MoPubManager.onRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;		
#endif
	}
	
	void OnDisable()
	{
		MoPubManager.onRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
		MoPubManager.onRewardedVideoShownEvent -= onRewardedVideoSucceed;
		MoPubManager.onRewardedVideoExpiredEvent -= onRewardedVideoExpired;
		MoPubManager.onRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlay;
		MoPubManager.onRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;
		MoPubManager.onRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
		MoPubManager.onRewardedVideoClickedEvent -= onRewardedVideoClickedEvent;
		
		
		MoPubManager.onInterstitialLoadedEvent -= onInterstitialLoaded;
		MoPubManager.onInterstitialFailedEvent -= onInterstitialFailed;
		MoPubManager.onInterstitialExpiredEvent -= onInterstitialExpired;
		MoPubManager.onInterstitialShownEvent -= onInterstitialShown;
		MoPubManager.onInterstitialClickedEvent -= onInterstitialClicked;
		MoPubManager.onInterstitialDismissedEvent -= onInterstitialDismissed;
		
		MoPubManager.onAdClickedEvent -= onAdClicked;
		
#if UNITY_IOS
		// MoPub Reward events
		MoPubManager.onRewardedVideoReceivedRewardEvent -= onRewardedVideoReceivedRewardEvent;		
#endif
	}

	private List<MoPubMediationSetting> mediationSettings = new List<MoPubMediationSetting>();
	
	void Awake()
	{
		instance = this;
		
		if (sandbox){
#if UNITY_IOS
			bannerAdUnit = iOSBannerAdUnitSandbox;
			rewardedVideoAdUnit = iOSRewardedVideoAdUnitSandbox;
			interstitialAdUnit = iOSInterstitialAdUnitSandbox;
#else
			bannerAdUnit = androidBannerAdUnitSandbox;
			rewardedVideoAdUnit = androidRewardedVideoAdUnitSandbox;
			interstitialAdUnit = androidInterstitialAdUnitSandbox;
#endif
		}
		else{
#if UNITY_IOS
			bannerAdUnit = iOSBannerAdUnit;
			rewardedVideoAdUnit = iOSRewardedVideoAdUnit;
			interstitialAdUnit = iOSInterstitialAdUnit;
#else
			bannerAdUnit = androidBannerAdUnit;
			rewardedVideoAdUnit = androidRewardedVideoAdUnit;
			interstitialAdUnit = androidInterstitialAdUnit;
#endif
		}

		// First we create our ad units report
		allRewardedVideoAdUnits = new string[]{ rewardedVideoAdUnit };
		allInterstitialAdUnits = new string[]{ interstitialAdUnit };
		allBannerAdUnits = new string[]{bannerAdUnit};
		
		MoPub.loadRewardedVideoPluginsForAdUnits(allRewardedVideoAdUnits);
		MoPub.loadInterstitialPluginsForAdUnits(allInterstitialAdUnits);
		MoPub.loadBannerPluginsForAdUnits(allBannerAdUnits);

		SetMediationSettings();
		
		if (!IsAdUnitArrayNullOrEmpty(allRewardedVideoAdUnits))
		{
			MoPub.initializeRewardedVideo();
		}
	}

	// The first rewarded video is fetched once the ad units are set up and the callbacks subscribed.
	void Start()
	{
		FetchVideos();
	}
	
	
	//Mediation Network Set Up 
	private void SetMediationSettings()
	{
		
		MoPubMediationSetting chartboostMediationSetting = new MoPubMediationSetting("Chartboost");
		chartboostMediationSetting.Add("customId", "the-user-id");
		// Add as many settings object as you want. That is, you can mix and match any mediated networks in your app
		// For eg, if your app uses 4 mediated ad networks, you can add 4 objects below
		
		MoPubMediationSetting vungleMediationSetting = new MoPubMediationSetting("Vungle");
		vungleMediationSetting.Add("userId", "the-user-id");
		vungleMediationSetting.Add("cancelDialogBody",       "Cancel Body");
		vungleMediationSetting.Add("cancelDialogCloseButton","Shut it Down");
		vungleMediationSetting.Add("cancelDialogKeepWatchingButton",    "Watch On");
		vungleMediationSetting.Add("cancelDialogTitle",    "Cancel Title");
		
		mediationSettings.Add(chartboostMediationSetting);
		mediationSettings.Add(vungleMediationSetting);
	}

	// These are the ad callbacks
	//--------------------------------------------------------
	public bool HasRewardedVideoReady()
	{
		if(Application.isEditor) return true;
		return rewardedVideoAdUnitsLoaded.Count > 0;
	}
	
	public bool HasIntersitialReady()
	{
		return (interstitialAdUnitsLoaded.Count > 0);
	}
	
	public bool ShowRewardedVideo() {
		Debug.Log ("xxz, AdManager.ShowRewardedVideo() : Boolean");
		
		if (Application.isEditor) { onRewardedVideoSucceed( "1" ); return true; }
		if (HasRewardedVideoReady())
		{
			string mAdUnit = rewardedVideoAdUnitsLoaded[0];
			rewardedVideoAdUnitsLoaded.Clear();
			MoPub.showRewardedVideo(mAdUnit);
			return true;
		}
		return false;
	}

    public void ShowInterstitial()
    {
		Debug.Log ("xxz, AdManager.ShowInterstitial()");
    }

	public void FetchVideos()
	{
		if(Application.isEditor) return;
		Debug.Log ( "FetchVideos" );
		rewardedVideoAdUnitsLoaded = new List<string>();
		foreach(string rewardedVideoAdUnit in allRewardedVideoAdUnits)
		{				
			MoPub.requestRewardedVideo(rewardedVideoAdUnit, mediationSettings, null, 99999, 99999, null);
		}
		
	}
	
	public void FetchInterstitials()
	{
		Debug.Log ( "FetchInterstitials" );
		interstitialAdUnitsLoaded = new List<string>();
		foreach(string interstitialAdUnit in allInterstitialAdUnits)
		{				
			MoPub.requestInterstitialAd(interstitialAdUnit);
		}
		
	}
	
	public void FetchBanners()
	{
		
		Debug.Log ("xxz, AdManager.FetchBanners()");
#if UNITY_ANDROID		
		bannerAdUnit = sandbox ? androidBannerAdUnitSandbox : androidBannerAdUnit;
#endif

#if UNITY_IOS		
		bannerAdUnit = sandbox ? iOSBannerAdUnitSandbox : iOSBannerAdUnit;
#endif
		
		
		if(bannerAdUnit.Length == 0)return;
		
		string[] allBannerAdUnits = new string[]{ bannerAdUnit };
				
		if (!IsAdUnitArrayNullOrEmpty(allBannerAdUnits))
		{
			foreach(string bannerAdUnit in allBannerAdUnits)
			{				
				if(bannerAdUnit.Equals(string.Empty))
					continue;
				MoPub.createBanner(bannerAdUnit, MoPubAdPosition.TopCenter);
			}
		}		
		bannerCreated = true;
	}
	
	
	//This function will check if the array of ad units is null or empty
	// NOTE: this could be put in a separate helper class
	private static bool IsAdUnitArrayNullOrEmpty(string[] adUnitArray)
	{
		return adUnitArray == null || adUnitArray.Length == 0;
	}
	
	#region USER BUTTONS
	//Banner Buttons
	public void ShowBanner()
	{	
		Debug.Log("xxz, AdManager.ShowBanner() : Void");
		if(!bannerCreated) {
			FetchBanners();
		}
		else MoPub.showBanner(bannerAdUnit,true);
	}
	
	public void HideBanner()
	{
		MoPub.showBanner(bannerAdUnit, false);
	}
	
	#endregion

	#region MOPUB REWARDED VIDEO CALLBACKS
	// Sent when a rewarded video has been loaded and is ready to be shown.
	void onRewardedVideoLoadedEvent(string adUnitId)
	{
		rewardedVideoAdUnitsLoaded.Add(adUnitId);
	}
	
	// Sent when a rewarded video has been shown.
	public void onRewardedVideoSucceed(string adUnitId)
	{
		Debug.Log ( "onRewardedVideoSucceed " + adUnitId );
	}
	
	// Sent when a rewarded video has been shown and the user has watched enough to receive the corresponding reward.
	public void onRewardedVideoReceivedRewardEvent(MoPubManager.RewardedVideoData adUnitId)
	{
		Debug.Log ( "onRewardedVideoReceivedRewardEvent " + adUnitId );
	}
	
	public void onRewardedVideoExpired(string adUnitId)
	{
		Debug.Log ( "onRewardedVideoExpired" );
		FetchVideos();
	}
	
	public void onRewardedVideoFailedToPlay(string adUnitId)
	{
		Debug.Log ( "onRewardedVideoFailedToPlay" );
		FetchVideos();
	}
	
	public void onRewardedVideoFailed(string error)
	{
		Debug.Log ( "onRewardedVideoFailed" );
		FetchVideos();
	}
	
   	void onRewardedVideoClickedEvent(string str)
	{
		Debug.Log("onRewardedVideoClickedEvent");
	}
	
	void onRewardedVideoClosedEvent(string str)
	{
		Debug.Log("onRewardedVideoClosedEvent");
		FetchVideos();
	}
	
 	void onRewardedVideoFailedEvent(string errorMsg)
	{
		Debug.Log("onRewardedVideoFailedEvent");
	}
	
	#endregion
	
   //MOPUB INTERSITIAL CALLBACKS
	//A new ad has loaded
	void onInterstitialLoaded(string adUnitId)
	{
		Debug.Log ( "onInterstitialLoaded : " + adUnitId );
		interstitialAdUnitsLoaded.Add(adUnitId);
	}
	
	void onInterstitialFailed(string errorMsg)
	{
		Debug.Log(  "onInterstitialFailed : " + errorMsg );
	}
	
	void onInterstitialExpired(string adUnitId)
	{
		Debug.Log ( "onInterstitialExpired" );
		FetchInterstitials();
	}

	void onInterstitialShown(string adUnitId)
	{
		Debug.Log ( "onInterstitialShown" );
	}
	
	void onInterstitialClicked(string adUnitId)
	{
		Debug.Log ( "onInterstitialClicked" );
	}
	
	void onInterstitialDismissed(string adUnitId)
	{
		Debug.Log ( "onInterstitialDismissed" );
	}
	
	void onAdClicked(string adUnitId)
	{
		Debug.Log ( "onAdClicked" );
	}
	
}
