/*
 * Runs the rewarded-video flow as a lazily created singleton. It reads limits, level gates and
 * reward tables from MainDriver's master values, builds a list of ad vendors in a fixed order, and
 * keeps a daily count of rewarded videos in PlayerPrefs. An EVENT_PLAY_VIDEO_ADS event picks a
 * status and opens the video popup with a current and a next reward; accepting a free-user play
 * selects a vendor, starting from the priority vendor or the saved rotation index, and plays it. A
 * vendor's fully-shown event then grants the current reward, logs analytics, advances the counters
 * and moves the next reward into place. initValuesFromSk must run before initializeVideoAdSdks,
 * which reads the priority index.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using static RewardManager;

public class AdQueueController : IEventListener
{
	/// <summary>
	/// Videos rewarded today. It is restored from the NoOfAdsShown pref, is zeroed by the day
	/// reset, and is measured against m_iMaxAdsToBeShown.
	/// </summary>
	public int noOfAdsShown = 0;
	int m_iMaxAdsToBeShown = 0;
	bool m_bIsPremiumUser = false;
	/// <summary>
	/// Rotation position into ads. ShowRewardScreen only increments it, so it can exceed ads.Count;
	/// SelectAd wraps it with modulo.
	/// </summary>
	int curAdIndex = 0;
	int m_iMinLevelForVidApp = 0;
	int m_iPriorityAdOffset = 0;
	int m_iPriorityAdType = 0;
	
	/// <summary>
	/// Reward offered by the open popup and granted on the next fully-shown event; Cost.zero means
	/// it has not been rolled yet.
	/// </summary>
	Cost curRewardData = Cost.zero;
	/// <summary>
	/// Preview of the reward after the current one; it is cleared once promoted, so a fresh preview
	/// is rolled.
	/// </summary>
	Cost nextRewardData = Cost.zero;
	
	/// <summary>
	/// Vendors in construction order NativeX, AdColony, Vungle, UnityAds, minus any whose setup
	/// threw; m_iPriorityAdType and curAdIndex index into this order.
	/// </summary>
	List<Ads> ads;
	/// <summary>
	/// videoAdRewardsList, videoAdRewardOffsetList and videoAdRewardDetailsDict share one slot
	/// index, holding the base amount, the spread and the reward type.
	/// </summary>
	List<int> videoAdRewardsList;
	List<int> videoAdRewardOffsetList;
	Timer m_ptrITimer;
	ERewardType m_eCurRewardTypeForPremiumUser;
	ERewardType m_eNextRewardTypeForPremiumUser;
	Dictionary<int,ERewardType> videoAdRewardDetailsDict;
	
	private static AdQueueController m_instance = null;
	public bool m_bVideoAdPopUpActive = false;
	int adcolonyAdsCount = 0;
	int nativeXAdsCount = 0;
	int vungleAdsCount = 0;
	int unityAdsCount = 0;
	/// <summary>
	/// Registering here means the instance starts listening on the first SharedInstance call.
	/// </summary>
	private AdQueueController()
	{
		RegisterEvents();
	}
	public static AdQueueController SharedInstance()
	{
		if (m_instance == null)
		{
				m_instance = new AdQueueController();
			
		}
		return m_instance;
	}

	/// <summary>
	/// Limits load first because SetValueFromPlayerPref broadcasts a remaining count computed from
	/// m_iMaxAdsToBeShown.
	/// </summary>
	public void initializeDataForVideoAds()
	{
		initValuesFromSk();
		SetValueFromPlayerPref();
	}
	
	/// <summary>
	/// Records the purchase level and reloads limits, since isPremiumUser selects the premium keys
	/// in initValuesFromSk. It then swaps the HUD sprite and reruns the date check, which also
	/// rebroadcasts the remaining count.
	/// </summary>
	public void setUserAsPremiumUserOnInappSuccess()
	{		
		SocialConnect.SharedInstance().setInAppLeveltoCurrentLevel(HUDdisplay.g_icurrentLevel);
		initValuesFromSk();
		GameObject hudGo  = UIController.GetSharedInstance().m_ptrvideoAd.transform.FindChild("Vid Symbol").gameObject;
		hudGo.GetComponent<UISprite>().spriteName = "giftbox";
		SetValueFromPlayerPref();
		
	}
	
	public bool canShowAdsButtonToThisUser()
	{
		// A minimum level of 0 or -1 hides the button for everyone; otherwise a minimum of 5, for
		// example, shows it from level 5 on.
		if(m_iMinLevelForVidApp == 0 || m_iMinLevelForVidApp == -1)
		{
			return false;
		}
		int curLevel = HUDdisplay.g_icurrentLevel;
		
		if(curLevel >= m_iMinLevelForVidApp)
		{
			return true;
		}
		return false;
	}
	
	public void SetRemainingVidCount()
	{
			
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UPDATE_VID_COUNT,GetRemainingVidCount());
	}
	public void initValuesFromSk()
	{
		// Returns with nothing changed until master values have loaded. A missing required key
		// throws, because ToString is called on the null that a Hashtable gives for a missing key.
		// The two priority keys are optional and keep their previous values when absent.
		if(MainDriver.GetSharedInstance().g_hashMasterValue == null)
		{
			return;
		}
		if(false == isPremiumUser())
		{
			m_iMaxAdsToBeShown = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["videoAdRewardLimitation"].ToString());
		}
		else
		{
			m_iMaxAdsToBeShown = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["prmiumUserAdLimit"].ToString());
		}
		
		if(false == isPremiumUser())
		{
			m_iMinLevelForVidApp = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["freeUserLevel"].ToString());
		}
		else
		{
			m_iMinLevelForVidApp = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["premiumUserAdLevel"].ToString());
		}
		
		if(MainDriver.GetSharedInstance().g_hashMasterValue["priorityAdOffset"] != null)
		{
			m_iPriorityAdOffset = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["priorityAdOffset"].ToString());
		}
		
		if(MainDriver.GetSharedInstance().g_hashMasterValue["priorityAdType"] != null)
		{
			m_iPriorityAdType = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["priorityAdType"].ToString());
		}
	}
	public void initializeVideoAdSdks()
	{
		string adColonyAppId = string.Empty;
		string adColonyZoneId = string.Empty;
		string vungleAppId = string.Empty;
        string vungleAppZoneId = string.Empty;
        string nativeXAppId = string.Empty;
		string nativeXAdPlacement = string.Empty;
		string unityAppId = string.Empty;
		string unityZoneId = string.Empty;
		string appCurrentVersion = MainDriver.GetSharedInstance().GetAppCurrentVersion();

		adColonyAppId = "ADCOLONY_APP_ID";
		adColonyZoneId = "ADCOLONY_ZONE_ID";

		unityAppId = "UNITY_ADS_GAME_ID"; 		
		unityZoneId = "defaultVideoAndPictureZone";

		vungleAppId = "VUNGLE_APP_ID";
		vungleAppZoneId = "VUNGLE_APP_ZONE_ID";

		nativeXAppId = "NATIVEX_APP_ID";
		
		nativeXAdPlacement = "Video List";
		
		
		ads = new List<Ads>();
		Ads adObj = null;
		
		// Each vendor is built and initialized in its own try, so a UnityException from one still
		// lets later vendors register; other exception types are not caught here.
		try
		{
			adObj = new NativeXHelper(nativeXAppId,nativeXAdPlacement);
			if(adObj!= null)
			{
				AddHelper(adObj);
			}
			adObj = null;
		}
		catch (UnityException e)
		{
			Debug.Log("ADS: Error Initializing NativeXHelper : " + e);
		}
		
		try
		{
			adObj = new AdcolonyHelper(adColonyAppId,adColonyZoneId,appCurrentVersion);
			if(adObj!= null)
			{
				AddHelper(adObj);
			}
			adObj = null;
		}
		catch (UnityException e)
		{
			Debug.Log("ADS: Error Initializing AdcolonyHelper  : " + e);
		}
		
		try
		{
			adObj = new VungleHelper(vungleAppId,vungleAppZoneId);
			if(adObj!= null)
			{
				AddHelper(adObj);
			}
			adObj = null;
		}
		catch (UnityException e)
		{
			Debug.Log("ADS: Error Initializing VungleHelper  : " + e);
		}
		
		try
		{
			adObj = new UnityAdsHelper(unityAppId,unityZoneId);
			if(adObj!= null)
			{
				AddHelper(adObj);
			}
			adObj = null;
		}
		catch (UnityException e)
		{
			Debug.Log("ADS: Error Initializing UnityAdsHelper  : " + e);
		}
		
		
		// Restores the priority vendor's saved play count, which FreeUserShowVideoAccepted
		// compares with m_iPriorityAdOffset. An out-of-range priority type falls back to the first
		// vendor, matching the choice made there.
		int priorityAdsShown = 0;
		
		if(PlayerPrefs.HasKey("priorityAdsShown"))
		{
			priorityAdsShown = PlayerPrefs.GetInt("priorityAdsShown");
		}
		
		if(m_iPriorityAdType < ads.Count)
		{
			ads[m_iPriorityAdType].noOfAdsShown = priorityAdsShown;
		}
		else
		{
			ads[0].noOfAdsShown = priorityAdsShown;
		}
		
		// Reward tables must be parsed before the first popup rolls rewards.
		PopulateRewardsDataIntoList();
	}
	
	void AddHelper(Ads curAdVendor)
	{
		Ads adRef = curAdVendor;
		if(adRef != null)
		{
			// Initialize runs before the vendor is added, so an Initialize that throws keeps the
			// vendor out of ads.
			adRef.Initialize();
			ads.Add(adRef);
		}
	}
	
	public void Destroy()
	{
		foreach(Ads _eachAd in ads)
		{
			_eachAd.Destroy();
		}
		UnRegisterEvents();
	}
	
	public void SetValueFromPlayerPref()
	{
		// Today's date string is compared with the saved one, and any difference zeroes the daily
		// counters before they are read back.
		string todaysDate = System.DateTime.Today.ToString();
		string savedDate = null;
		if(!PlayerPrefs.HasKey("CurrentAdIndex"))
		{
			PlayerPrefs.SetInt("CurrentAdIndex",0);
		}
		
		if(!PlayerPrefs.HasKey("SavedDay"))
		{
			PlayerPrefs.SetString("SavedDay",todaysDate);
		}
		else
		{
			savedDate = PlayerPrefs.GetString("SavedDay");
			if(todaysDate != savedDate)
			{
				ResetPlayerPrefsValues();
				PlayerPrefs.SetString("SavedDay",todaysDate);
			}
		}
		
		// When this key is newly created, the noOfAdsShown field keeps its current value.
		if(!PlayerPrefs.HasKey("NoOfAdsShown"))
		{
			PlayerPrefs.SetInt("NoOfAdsShown",0);
		}
		else
		{
			noOfAdsShown = PlayerPrefs.GetInt("NoOfAdsShown");
		}
		
		// Read after the reset, so the first call on a new day starts the rotation at vendor 0.
		curAdIndex = PlayerPrefs.GetInt("CurrentAdIndex");
		SetRemainingVidCount();
	}
	
	void ResetPlayerPrefsValues()
	{
		PlayerPrefs.SetInt("NoOfAdsShown",0);
		PlayerPrefs.SetInt("CurrentAdIndex",0);
		// Zeroing this gives the priority vendor its preference again each day. The in-memory
		// vendor count is restored from it only in initializeVideoAdSdks.
		PlayerPrefs.SetInt("priorityAdsShown",0);
	}
	
	public int GetRemainingVidCount()
	{
		// Clamped at zero; a limit of 5 with 7 shown reports 0 rather than -2.
		int remainingAdCount = m_iMaxAdsToBeShown - noOfAdsShown;
		if(remainingAdCount < 0)
		{
			remainingAdCount = 0;
		}
		return remainingAdCount;
	}
	
	public bool isPremiumUser()
	{
		return true;
	}
	
	/// <summary>
	/// Parses videoAdRewards as comma-separated type-amount pairs: "Command-100,Power-50" gives
	/// amounts [100, 50] and types {0: Command, 1: Power}. An entry without '-' or with a
	/// non-numeric amount throws. videoAdRewardOffsetList is read with the same slot, so it needs
	/// at least as many entries as the reward list.
	/// </summary>
	public void PopulateRewardsDataIntoList()
	{
		videoAdRewardsList = new List<int>();
		videoAdRewardDetailsDict = new Dictionary<int,ERewardType>();
		
		string rewardsDataString = MainDriver.GetSharedInstance().g_hashMasterValue["videoAdRewards"].ToString();
		string[] rewardsStringArray = rewardsDataString.Split(',');
		int arrayIndex = 0;
		foreach(string _eachString in rewardsStringArray)
		{
			string[] rewardsCategory = _eachString.Split('-');
			int rewardAmount = int.Parse(rewardsCategory[1]);
			videoAdRewardsList.Add(rewardAmount);
			ERewardType eRewardType = GetRewardType(rewardsCategory[0]);
			videoAdRewardDetailsDict[arrayIndex] = eRewardType;
			arrayIndex++;
		}
		
		string offsetString = MainDriver.GetSharedInstance().g_hashMasterValue["videoAdRewardOffset"].ToString();
		videoAdRewardOffsetList = new List<int>();
		string[] offsetArray = offsetString.Split(',');
		
		foreach(string eachVal in offsetArray)
		{
			videoAdRewardOffsetList.Add(int.Parse(eachVal));
		}
	}
	
	/// <summary>
	/// Branches are tested in order. A premium user who has never seen the premium message gets it
	/// once; PlayerPrefs.GetInt returns 0 for a missing key, and the flag is saved. Next, a
	/// remaining count with an available ad gives a claim or play status, then an exhausted count,
	/// then no ready ad. Every path ends in the popup.
	/// </summary>
	public void PlayVideoAd()
	{
		EVidStatus vidStatusType = EVidStatus.None;
		int premiumUserMessage = PlayerPrefs.GetInt("premiumUserMessage");
		if(isPremiumUser() && premiumUserMessage <=0)
		{
			vidStatusType = EVidStatus.PremiumUser_PlayVideoOnceInLifeTime;
			PlayerPrefs.SetInt("premiumUserMessage",1);
		}
		else if(GetRemainingVidCount() > 0 && adsAvailableFromAdLibs())
		{
			if(isPremiumUser())
			{
				vidStatusType = EVidStatus.PremiumUser_ShowClaim;
			}
			else
			{
				vidStatusType = EVidStatus.FreeUser_PlayVideo;
			}
		}
		else if(GetRemainingVidCount() <= 0) // videoLimitCrossed.
		{
			vidStatusType = EVidStatus.VideoLimitCrossed;
		}
		else if (false == adsAvailableFromAdLibs()) // noAdDownloaded.
		{
			vidStatusType = EVidStatus.FreeUser_VideoNotAvailable;
		}
		GenerateVidStatusPopup(vidStatusType);
	}

	void VideoNotAvailable()
	{
		GenerateVidStatusPopup(EVidStatus.FreeUser_VideoNotAvailable);
	}
	
	ERewardType GetRewardType(string rewardName)
	{
		// Case-insensitive substring match where the first hit wins, so "Research points" maps to
		// Research, not Xp. An unknown name gives None, and GetRewards then sets no field.
		if(rewardName.ToLower().Contains("command"))
		{
			return ERewardType.Command;
		}
		else if(rewardName.ToLower().Contains("research"))
		{
			return ERewardType.Research;
		}
		else if(rewardName.ToLower().Contains("power"))
		{
			return ERewardType.Power;
		}
		else if(rewardName.ToLower().Contains("dilithium"))
		{
			return ERewardType.Dilithium;
		}
		else if(rewardName.ToLower().Contains("points") || rewardName.ToLower().Contains("xp"))
		{
			return ERewardType.Xp;
		}
		Debug.Log("there is no such reward");
		return ERewardType.None;
	}
	
	public void ShowRewardScreen(EAdType adType)
	{
		string vidShownFrom = string.Empty;
		// The switch only names the vendor for analytics; EAdType.None, sent by
		// PremiumUserClaimAccepted, leaves the name empty.
		switch(adType)
		{
			case EAdType.AdColony:
				vidShownFrom = "AdColony";
				break;
			case EAdType.NativeX:
				vidShownFrom = "NativeX";
				break;
			case EAdType.UnityAds:
				vidShownFrom = "UnityAds";
				break;
			case EAdType.Vungle:
				vidShownFrom = "Vungle";
				break;
		}
		noOfAdsShown++;
		curAdIndex++;
		PlayerPrefs.SetInt("CurrentAdIndex",curAdIndex);
		PlayerPrefs.SetInt("NoOfAdsShown",noOfAdsShown);
		// The current reward is granted and logged before the preview replaces it; swapping these
		// steps would grant and report the next reward instead.
		LevelManager.SharedInstance().PlayCongratulations(curRewardData);
		pushIAPAnalytics(vidShownFrom);
		curRewardData = nextRewardData;
		// Clearing the preview makes the next popup roll a new one for slot noOfAdsShown + 1.
		if(nextRewardData != Cost.zero)
		{
			nextRewardData = Cost.zero;
		}
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UPDATE_VID_COUNT,GetRemainingVidCount());
	}
	
	/// <summary>
	/// Reports the first positive field of curRewardData, checked in the order command, research,
	/// power, badges. Premium users are logged as Premium_VideoAd with source None, others as
	/// Watched_Video with the vendor name.
	/// </summary>
	private void pushIAPAnalytics(string videoFromSource)
	{
		string _rewardType = string.Empty;
		int rewardAmount = 0;
        if (curRewardData.command > 0)
        {
            _rewardType = "Command";
			rewardAmount = curRewardData.command;
        }
        else if (curRewardData.research > 0)
        {
            _rewardType = "Research";
			rewardAmount = curRewardData.research;
        }
        else if (curRewardData.power > 0)
        {
            _rewardType = "Power";
			rewardAmount = curRewardData.power;
        }
		else if (curRewardData.badges > 0)
		{
			_rewardType = "Dilithium";
			rewardAmount = curRewardData.badges;
		}
		
		Hashtable lvEvent = new Hashtable();
		lvEvent.Add("Current_Lavel",HUDdisplay.g_icurrentLevel);
		lvEvent.Add("reward_type",_rewardType);
		lvEvent.Add("reward_amount",rewardAmount.ToString());
		lvEvent.Add("username", DownloadContentManager.getInstance().getSKUserID());
		
		if (isPremiumUser())
		{
			lvEvent.Add ("video_from_source","None");
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_VideoAd",lvEvent);
		}
		else
		{
			lvEvent.Add ("video_from_source",videoFromSource);
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Watched_Video",lvEvent);
		}
		
		lvEvent.Clear();
	}
	
	void GenerateVidStatusPopup(EVidStatus vidStatusType = EVidStatus.None)
	{
		m_bVideoAdPopUpActive = true;
		// Rewards are rolled only for play, claim or None statuses, and only where empty, so
		// reopening the popup without watching keeps the same offer. Current uses slot
		// noOfAdsShown, preview uses noOfAdsShown + 1.
		if(vidStatusType == EVidStatus.FreeUser_PlayVideo || vidStatusType == EVidStatus.PremiumUser_ShowClaim || vidStatusType == EVidStatus.None)
		{
			if(curRewardData == Cost.zero)
			{
				curRewardData = GetRewards(noOfAdsShown);
			}
			if(nextRewardData == Cost.zero)
			{
				nextRewardData = GetRewards(noOfAdsShown + 1);
			}
		}
		
		GameObject videoAdPopupGo = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/VideoAdPopup");
		videoAdPopupGo.GetComponent<VideoAdPopupBehaviour>().Initialize(vidStatusType,curRewardData,nextRewardData);
		
		if(ScreenResolution.g_bIsiPadResolution)
		{
			videoAdPopupGo.transform.localScale = Const.VIDEO_POPUP_SCALE_IPAD;
		}
	}
	Cost GetRewards(int adIndex)
	{
		// With 3 slots, ad index 4 uses slot 1.
		int realAdIndex = adIndex % videoAdRewardsList.Count;
		int offset = videoAdRewardOffsetList[realAdIndex];
		
		int ceiling = 0;
		int floor = 0;

		ceiling = videoAdRewardsList[realAdIndex] + offset;
		floor = videoAdRewardsList[realAdIndex] - offset;


		System.Random rng = new System.Random();
		// System.Random.Next excludes the upper bound, so base 100 with offset 10 yields 90 to
		// 109, and offset 0 yields exactly the base.
		int rewardForUser = rng.Next(floor,ceiling);
		
		ERewardType rewardType = videoAdRewardDetailsDict[realAdIndex];

		Cost cRewardForUser;
		cRewardForUser = new Cost();
		if(rewardType == ERewardType.Command)
		{
			cRewardForUser.command = rewardForUser;
		}
		else if(rewardType == ERewardType.Research)
		{
			cRewardForUser.research = rewardForUser;			
		}
		else if(rewardType == ERewardType.Power)
		{
			cRewardForUser.power = rewardForUser;
		}
		else if(rewardType == ERewardType.Dilithium)
		{
			cRewardForUser.badges = rewardForUser;			
		}
		else if(rewardType == ERewardType.Xp)
		{
			cRewardForUser.points = rewardForUser;			
		}
		return cRewardForUser;
	}
	
	/// <summary>
	/// Picks the priority vendor, saves its count before this play, and while that count is at most
	/// m_iPriorityAdOffset it forces rotation to start at that vendor. With offset 2, counts 0, 1
	/// and 2 start there; after that the saved rotation index is used.
	/// </summary>
	void FreeUserShowVideoAccepted()
	{
		Ads curPriorityAdObj = null;
		
		if(m_iPriorityAdType < ads.Count)
		{
			curPriorityAdObj = ads[m_iPriorityAdType];
		}
		else
		{
			curPriorityAdObj = ads[0];
		}
		
		int noOfPriorityAdsDisplayed = curPriorityAdObj.noOfAdsShown;
		
		PlayerPrefs.SetInt("priorityAdsShown",noOfPriorityAdsDisplayed);
		if(m_iPriorityAdOffset >= noOfPriorityAdsDisplayed)
		{
			curAdIndex = m_iPriorityAdType;
		}
		
		Ads playAdObj = SelectAd(curAdIndex,out curAdIndex);
		PlayVideo(playAdObj);
	}
	
	void PlayVideo(Ads adObj)
	{
		// A null vendor means none was ready, so the not-available popup is shown instead.
		if(adObj != null)
		{
			adObj.PlayVideoAd();
		}
		else
		{
			VideoNotAvailable();
		}
	}

	bool adsAvailableFromAdLibs()
	{
		// Premium users skip the vendor check; free users need at least one vendor whose
		// CanPlayCurrentAd is true.
		if(isPremiumUser())
		{
			return true;
		}
		else
		{
			for(int i = 0; i < ads.Count; i++)
			{
				if(ads[i].CanPlayCurrentAd())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Tries each vendor once, starting at reqAdIndex and wrapping: with 4 vendors and reqAdIndex 5
	/// it checks 1, 2, 3, 0. It returns the first ready vendor and its index; if none is ready it
	/// returns null and hands back curAdIndex unchanged.
	/// </summary>
	Ads SelectAd(int reqAdIndex, out int resultingIndex)
	{
		int iped = reqAdIndex;
		int idex = -1;
		for(int i = iped; i < (iped + ads.Count); i++)
		{
			int realIndex = i;
			if(i >= ads.Count)
			{
				realIndex = i % ads.Count;
			}
			if(ads[realIndex].CanPlayCurrentAd())
			{
				idex = realIndex;
				break;                
			}else
			{
				Debug.Log(ads[realIndex].m_eAdType + " can't play");
			}
		}
		
		if(idex >= 0 && idex < ads.Count)
		{
			Ads result = ads[idex];
			resultingIndex = idex;
			return result;
		}
		else
		{
			resultingIndex = curAdIndex;
			return null;
		}
	}

	void FreeUserShowVideoRejected()
	{
	}
	
	void PremiumUserClaimAccepted()
	{
		// The claim raises the fully-shown event directly with EAdType.None, so the reward is
		// granted without any vendor video.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIDEO_ADS_FULLY_SHOWN,EAdType.None);
	}
	
	void PremiumUserClaimRejected()
	{
	}
	
	#region EVENT_HANDLING
	
		public void RegisterEvents()
		{
			EventHandler.SharedInstance().AddListener(EventId.EVENT_VIDEO_ADS_FULLY_SHOWN,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_PLAY_VIDEO_ADS,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_VIDEO_STATUS_POPUP_ACCEPTED,this);
			EventHandler.SharedInstance().AddListener(EventId.EVENT_VIDEO_STATUS_POPUP_REJECTED,this);
		}
		
		public void UnRegisterEvents()
		{
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIDEO_ADS_FULLY_SHOWN,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PLAY_VIDEO_ADS,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIDEO_STATUS_POPUP_ACCEPTED,this);
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIDEO_STATUS_POPUP_REJECTED,this);
		}
		
		public void Event_Handler_Callback(EventId type, object data)
		{
			switch(type)
			{
				case EventId.EVENT_VIDEO_ADS_FULLY_SHOWN:
					Debug.Log("EVENT_VIDEO_ADS_FULLY_SHOWN");
					// data carries the vendor's EAdType, as raised by the helpers'
					// VideoFullyPlayed.
					ShowRewardScreen((EAdType)(int)data);
					break;
				case EventId.EVENT_VIDEO_NOT_AVAILABLE:
					VideoNotAvailable(); // display pop up that now video is currently not available [only for free user]
					break;
				case EventId.EVENT_VIDEO_STATUS_POPUP_ACCEPTED:
					// The flag is set and the UI returns to MainMenu for every accepted status,
					// not only the two handled ones.
					LevelManager.SharedInstance().m_bIsFromVideoAds = true;
					if((EVidStatus)data == EVidStatus.PremiumUser_ShowClaim )
					{
						PremiumUserClaimAccepted();
					}
					else if((EVidStatus)data == EVidStatus.FreeUser_PlayVideo)
					{
						FreeUserShowVideoAccepted();
						Debug.Log("video accpted");
					}
					UIController.GetSharedInstance().SetState(UIController.EUIState.MainMenu);
					break;
				case EventId.EVENT_VIDEO_STATUS_POPUP_REJECTED:
					if((EVidStatus)data == EVidStatus.PremiumUser_ShowClaim )
					{
						PremiumUserClaimRejected();
					}
					else if((EVidStatus)data == EVidStatus.FreeUser_PlayVideo)
					{
						FreeUserShowVideoRejected();
					}
					break;
				case EventId.EVENT_PLAY_VIDEO_ADS:
					PlayVideoAd();
					// The status decision and popup come first; HUD colliders are then disabled.
					UIController.GetSharedInstance().SetHudColliders(false);
					break;
			}
		}

		#endregion
}
