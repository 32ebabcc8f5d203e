/*
 * Wraps the NativeX SDK for one placement behind the Ads interface. Initialize subscribes to
 * NativeXHandler's static events and starts the SDK with the same app id for Android and iOS.
 * Readiness is cached rather than queried: a successful SDK start fetches an ad, OnDidAdLoad sets
 * the cached flag, and both expiry and a completed video fetch again. Completion raises the vendor
 * count and broadcasts EVENT_VIDEO_ADS_FULLY_SHOWN with EAdType.NativeX.
 */
using UnityEngine;
using System;

public class NativeXHelper : Ads , IEventListener
{
	private const EAdType adType = EAdType.NativeX;
	
	private readonly string m_strVersion;
	
	string m_strAppId;
	string m_strAdPlacement;
	string m_strZoneId;
	
	int m_iNoOfAdsShown = 0;
	
	Timer m_ptrITimer;

	/// <summary>
	/// Readiness reported to the queue; only OnDidAdLoad changes it.
	/// </summary>
	bool m_bAdLoaded = false;
	
	public NativeXHelper(string appId,string adPlacementStr)
	{
		m_strAppId = appId;
		m_strAdPlacement = adPlacementStr;
	}
	
	public EAdType m_eAdType
	{
		get { return EAdType.NativeX; }
	}
	
	public int noOfAdsShown
	{
		get
		{
			return m_iNoOfAdsShown;
		}
		
		set
		{
			m_iNoOfAdsShown = value;
		}
	}
	
	public void Initialize()
	{
		// Handlers are attached before the SDK starts, so the initialization callback that
		// triggers the first fetch is not missed.
		RegisterEvents();
		
		string appIdForAndroidApplication =  m_strAppId;
		string appIdForiosApplication = m_strAppId;
		string androidMarketURL = null;
		string iosMarketURL =null;
		NativeXAndroid nAndroid = new NativeXAndroid(appIdForAndroidApplication,androidMarketURL);
		NativeXiOS nZiOs = new NativeXiOS(appIdForiosApplication,iosMarketURL);
		NativeXCore.initialization(nAndroid,nZiOs); 
		int ofsetVal =  int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["nativeXadsOffset"].ToString());
	}

	public bool CanPlayCurrentAd()
	{
		return m_bAdLoaded;
	}
	
	void FetchNativeXAd()
	{
		NativeXCore.fetchAd(m_strAdPlacement);
	}
	
	void OnSDKInitialization(bool success)
	{
		if (success)
		{
			// The first fetch happens only after a successful start; a failed start leaves the
			// vendor never ready.
			FetchNativeXAd();
			Debug.Log("Wahoo! Now I'm ready to show an ad.");
		}
		else
		{
			Debug.Log("Oh no! Something isn't setup correctly - re-read the documentation or ask customer support for some help - https://selfservice.nativex.com/Help");
		}
	}
	
	void onAdDidFailed(string adName)
	{
		
	}
	
	void onAdDidExpired(string adName)
	{
		// Refetching on expiry lets the vendor become ready again without a play.
		FetchNativeXAd();
	}
	
	private void OnDidAdLoad(string adName)
	{
		// Any load callback marks an ad ready, except the NO_AD_LOADED name, which clears the flag
		// again.
		m_bAdLoaded = true;
		if(adName == "NAME_UNDEFINED")
		{
			Debug.Log("NativeX adLoaded : " + adName);
		}
		else if(adName == "NO_AD_LOADED")
		{
			m_bAdLoaded = false;
			Debug.Log("NativeX ad not Loaded : ");
		}
		else
		{
			Debug.Log("NativeX custom adLoaded : " + adName);
		}
		Debug.Log("native x OnDidAdLoad: " + adName);
	}
	
	void OnVideoStarted()
	{
		
	}
	
	private void OnVideoFinished(string adName)
	{
		VideoFullyPlayed();
	}
	
	public void VideoFullyPlayed()
	{
		Debug.Log("nativex VideoFullyPlayed");
		m_iNoOfAdsShown++;
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIDEO_ADS_FULLY_SHOWN,m_eAdType);
		// Fetches the next ad right after completion so another video can be prepared.
		FetchNativeXAd();
	}
	
	public void PlayVideoAd()
	{
		PlayAVideo();
	}

	public void PlayAVideo()
	{
		Debug.Log("Nativex Ad Played>>>>>>>>>>>>>>>>");
		NativeXCore.showAd(m_strAdPlacement);
	}
	
	public void Destroy()
	{
		NativeXHandler.e_didSDKinitialize	-=	 OnSDKInitialization;
		NativeXHandler.e_didAdLoad			-=	 OnDidAdLoad;
		NativeXHandler.e_actionCompleted	-=	 OnVideoFinished;
		NativeXHandler.e_adDidExpire		-=	 onAdDidExpired;
		NativeXHandler.e_actionFailed		-=	 onAdDidFailed;
		UnRegisterEvents();
	}
	
	public void RegisterEvents()
	{
		NativeXHandler.e_didSDKinitialize	+=	 OnSDKInitialization;
		NativeXHandler.e_didAdLoad			+=	 OnDidAdLoad;
		NativeXHandler.e_actionCompleted	+=	 OnVideoFinished;
		NativeXHandler.e_actionFailed		+=	 onAdDidFailed;
		NativeXHandler.e_adDidExpire		+=	 onAdDidExpired;
		
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED,this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED,this);
	}
	
	public void Event_Handler_Callback(EventId type, object data)
	{
	}
}
