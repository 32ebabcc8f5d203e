/*
 * Wraps Unity Ads for one zone behind the Ads interface. Initialize starts the SDK with the game
 * id, readiness is asked of Advertisement.isReady for the zone, and Show runs with a result
 * callback. Only a Finished result counts the play and broadcasts EVENT_VIDEO_ADS_FULLY_SHOWN with
 * EAdType.UnityAds; skipped and failed results only log.
 */
using UnityEngine;
using System;

public class UnityAdsHelper : Ads , IEventListener
{
	private const EAdType adType = EAdType.UnityAds;
	
	private readonly string m_strVersion;
	
	string m_strAppId;
	string m_strZoneId;
	
	int m_iNoOfAdsShown = 0;
	
	Timer m_ptrITimer;

	
	public UnityAdsHelper(string appId,string zoneId)
	{
		m_strAppId = appId;
		m_strZoneId = zoneId;
	}
	
	public EAdType m_eAdType
	{
		get { return EAdType.UnityAds; }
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
		UnityEngine.Advertisements.Advertisement.Initialize (m_strAppId);
		RegisterEvents();
	}
	

	public bool CanPlayCurrentAd()
	{
		return UnityEngine.Advertisements.Advertisement.isReady(m_strZoneId);
	}
	
	public void PlayVideoAd()
	{
		PlayAVideo();
	}
	
	public void VideoFullyPlayed()
	{
		Debug.Log("unityads Video Fully Played");
		m_iNoOfAdsShown++;
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIDEO_ADS_FULLY_SHOWN,m_eAdType);
	}

	
	void OnVideoStarted()
	{
		Debug.Log("unityads OnVideoStarted");
    }
    void OnVideoFinished(bool adWasShown)
    {
            VideoFullyPlayed();
    }
	

	public void PlayAVideo()
    {
		UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions ();
		// Asks Unity Ads to pause the game while the ad plays.
		options.pause = true;
		// Routes the outcome to HandleShowResult, the only path to a reward for this vendor.
		options.resultCallback = HandleShowResult;
		Debug.Log("UNITY Ad Played>>>>>>>>>>>>>>>>");
		
		UnityEngine.Advertisements.Advertisement.Show(m_strZoneId,options);
    }

	public void HandleShowResult (UnityEngine.Advertisements.ShowResult result)
	{
		switch (result)
		{
		case UnityEngine.Advertisements.ShowResult.Finished:
			OnVideoFinished(true);
			Debug.Log ("UnityAds: The ad Finished.");
			break;
		// Skipped or failed ads raise no event, so the queue grants nothing and its counters stay
		// as they are.
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.Log ("UnityAds: The ad was skipped before reaching the end.");
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.LogError ("UnityAds: The ad failed to be shown.");
			break;
		}
	}
	
	public void Destroy()
	{
		UnRegisterEvents();
	}
	
	public void RegisterEvents()
	{	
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
