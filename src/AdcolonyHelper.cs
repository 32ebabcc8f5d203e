/*
 * Wraps the AdColony SDK for one zone behind the Ads interface. Initialize attaches handlers to
 * AdColony's static events, then configures the SDK with the version, app id and zone.
 * Availability is asked of the SDK on each check. A finished video that was actually shown raises
 * the play count and broadcasts EVENT_VIDEO_ADS_FULLY_SHOWN with EAdType.AdColony, which the queue
 * turns into a reward.
 */
using UnityEngine;
using System;

public class AdcolonyHelper : Ads , IEventListener
{
	private const EAdType adType = EAdType.AdColony;
	private readonly string m_strVersion;
	string m_strAppId;
	string m_strZoneId;
	
	/// <summary>
	/// Per-vendor play count; the queue may overwrite it at startup with the saved priority count.
	/// </summary>
	int m_iNoOfAdsShown = 0;
	Timer m_ptrITimer;
	public AdcolonyHelper(string appId,string zoneId,string appVersion)
	{
		m_strAppId = appId;
		m_strZoneId = zoneId;
		m_strVersion = appVersion;
	}
	
	public EAdType m_eAdType
	{
		get { return EAdType.AdColony; }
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
		RegisterEvents();
		
		AdColony.Configure
		(
			m_strVersion,
			m_strAppId,
			new string[] { m_strZoneId }
		);
	}
	
	void OnAdAvailabilityChange(bool available, string zone_id)
	{
	}

	public bool CanPlayCurrentAd()
	{
		return AdColony.IsVideoAvailable(m_strZoneId);
	}
	
	public void PlayVideoAd()
	{
		PlayAVideo(m_strZoneId);
	}
	
	public void VideoFullyPlayed()
	{
		m_iNoOfAdsShown++;
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIDEO_ADS_FULLY_SHOWN,m_eAdType);
		Debug.Log("adcolony VideoFullyPlayed");
	}
	
	public void VideoNotAvailable()
	{
		Debug.Log("ADCOLONY video unavailable");
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIDEO_NOT_AVAILABLE);
	}
	
	//////// Event Handlers Start ///// 
	
	void OnVideoStarted()
	{
        Debug.Log("adcolony OnVideoStarted");
    }
    void OnVideoFinished(bool adWasShown)
    {
		// A false adWasShown raises no event, so no reward is granted.
		if(adWasShown)
		{
			VideoFullyPlayed();
		}
    }
	
	public void PlayAVideo(string _zoneID)
    {
		Debug.Log("AdColony Ad Played>>>>>>>>>>>>>>>>");
		AdColony.ShowVideoAd(_zoneID);
    }

	//////// Event Handlers End /////
	
	public void Destroy()
	{
		AdColony.OnVideoStarted -=            OnVideoStarted;
        AdColony.OnVideoFinished -=           OnVideoFinished;
		UnRegisterEvents();
	}
	
	public void RegisterEvents()
	{	
		AdColony.OnVideoStarted +=            OnVideoStarted;
        AdColony.OnVideoFinished +=           OnVideoFinished;
        AdColony.OnAdAvailabilityChange	+=    OnAdAvailabilityChange;
	}
	
	public void UnRegisterEvents()
	{
	}
	
	public void Event_Handler_Callback(EventId type, object data)
	{
	}
	
}
