/*
 * Wraps the Vungle ad SDK as an Ads implementation. Initialize subscribes OnAdFinished and starts
 * the SDK, CanPlayCurrentAd and PlayVideoAd check for and show an ad, and each completed view
 * counts toward noOfAdsShown and raises EVENT_VIDEO_ADS_FULLY_SHOWN. Destroy removes the handler
 * that Initialize added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VungleHelper : Ads
{
	private const EAdType adType = EAdType.Vungle;

	string m_strAppId;
	string m_strZoneId;

	/// <summary>
	/// Counts only completed views; the public setter can reset it.
	/// </summary>
	int m_iNoOfAdsShown = 0;

	public VungleHelper(string appId,string zoneId)
	{
		m_strAppId = appId;
		m_strZoneId = zoneId;
	}

	public EAdType m_eAdType
	{
		get { return EAdType.Vungle; }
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
		Vungle.onAdFinishedEvent += OnAdFinished;
		Vungle.init(m_strAppId, m_strAppId, m_strAppId);
	}

	public bool CanPlayCurrentAd()
	{
		return Vungle.isAdvertAvailable();
	}

	public void PlayVideoAd()
	{
		Debug.Log("Vungle Ad Played, zone " + m_strZoneId);
		Vungle.playAd();
	}

	/// <summary>
	/// A skipped view is only logged: it neither counts nor raises the event.
	/// </summary>
	void OnAdFinished(AdFinishedEventArgs args)
	{
		if (args.IsCompletedView)
		{
			VideoFullyPlayed();
		}
		else
		{
			Debug.Log("Vungle: the ad was skipped before reaching the end.");
		}
	}

	public void VideoFullyPlayed()
	{
		Debug.Log("Vungle Video Fully Played");
		m_iNoOfAdsShown++;
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIDEO_ADS_FULLY_SHOWN,m_eAdType);
	}

	public void Destroy()
	{
		Vungle.onAdFinishedEvent -= OnAdFinished;
	}
}
