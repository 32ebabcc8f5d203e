/*
 * Holds server offers in a static Hashtable keyed by sub-type string, where each value is a
 * List<Offer> with unique ids; used offer ids live in SessionManager's offer details under
 * "offersUsed". RefineOfferList keeps entries whose date window covers today and adds them unless
 * they are used or repeated. isTextAnnouncemnt picks this launch's offer into m_offerToDisplay.
 * When game state allows, ShowAnnouncement shows it as an image banner, an offer pack screen or a
 * text announcement with an optional badges reward. The PlayerPrefs key "packCode" keeps a
 * comma-separated pack code list whose order steers which pack offer is picked.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class OfferManager : MonoBehaviour, IEventListener 
{
	/// <summary>
	/// Static, so collected offers are shared by every instance; it stays null until Initialize
	/// creates it, and adding or picking offers needs it created first.
	/// </summary>
	private static Hashtable m_offersList;
	public static bool m_IsDiscountOfferAvailable = false;
	/// <summary>
	/// Returned by PickRandomOfferToShowOnLaunch when no unused offer exists; Initialize sets its
	/// m_alertType to -1, which ShowAnnouncementAfterDelay treats as nothing to show.
	/// </summary>
	private Offer defaultOffer;
    private static OfferManager m_ptrOfferManager = null;

    public static GameObject m_ptrTextAnnouncement;
    public static GameObject m_ptrImageAnnouncement;
    private static Offer m_offerToDisplay;
    /// <summary>
    /// Static guard that lets ShowAnnouncement display something at most once while this static
    /// state lasts.
    /// </summary>
    private static bool m_isOfferDisplayed = false;
    public bool isDiscountAnnouncement = false;
    /// <summary>
    /// Lazily creates a GameObject named "OfferManager" carrying this component; it does not call
    /// Initialize, so callers must do that before using the offer table or the announcement
    /// objects.
    /// </summary>
    public static OfferManager GetSharedInstance()
    {
        if (m_ptrOfferManager == null)
        {
            m_ptrOfferManager = new GameObject("OfferManager").AddComponent<OfferManager>();
        }
        return m_ptrOfferManager;
    }

	public void Initialize()
	{
		defaultOffer.m_alertType = -1;
		// The table is created only when missing, so calling Initialize again keeps the offers
		// already collected.
		if (m_offersList == null)
		{
			m_offersList = new Hashtable();
		}

        // Both announcement roots are looked up under the "GameUI" object, which must exist when
        // Initialize runs. They are stored in statics that OnContinueClick and OnCloseClick later
        // destroy.
        m_ptrTextAnnouncement =  GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/Announcement").gameObject;

        m_ptrImageAnnouncement = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/ImageAnnouncement").gameObject;

		RegisterEvents();
	}
	
	public void GetOfferListFromServer()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DOWNLOAD_ANNOUNCEMENT_DATA, null);
	}

	public List<Offer> GetListOfOfferForSubType(int offerSubType)
	{
		// Returns null when no offer of that sub-type is stored; otherwise it returns the stored
		// list itself, so changes to it change the table.
		return m_offersList[offerSubType.ToString()] as List<Offer>;
	}

	public void AddOfferToOffersList(Offer anOffer)
	{
		// if the offer is already used, dont add it to the list
		if (IsOfferUsed(anOffer.m_offerId))
		{
			return;
		}

		int offerSubType = anOffer.m_offerSubType;
		string key = offerSubType.ToString();
		
		List<Offer> offersListForSpecificSubtype = m_offersList[key] as List<Offer>;
		if (offersListForSpecificSubtype == null)
		{
			offersListForSpecificSubtype = new List<Offer>();
			offersListForSpecificSubtype.Add(anOffer);
		}
		else 
		{
			int flag = 0;
			foreach (Offer aOffer in offersListForSpecificSubtype)
			{
				// Within a sub-type list, offers are unique by m_offerId; a repeated id leaves the
				// list unchanged.
				if (aOffer.m_offerId.Equals(anOffer.m_offerId))
				{
					flag = 1;
					break;
				}
			}
			
			if (flag == 0)
			{
				offersListForSpecificSubtype.Add(anOffer);
			}
		}
		
		// Hashtable.Add throws when the key already exists, so the key is removed first; Remove on
		// a missing key does nothing.
		m_offersList.Remove(key);
		m_offersList.Add(key, offersListForSpecificSubtype);
	}

	public void RemoveOfferFromOffersList(Offer anOffer)
	{
		string key = anOffer.m_offerSubType.ToString();

		if (m_offersList != null)
		{
			List<Offer> currentFilteredOffers = m_offersList[key] as List<Offer>;
			if (currentFilteredOffers != null)
			{
				// The id is marked used whenever a list exists for the sub-type, even if this
				// offer is not in it; nothing is marked when the sub-type has no list.
				MarkOfferAsUsed(anOffer.m_offerId);
				if (currentFilteredOffers.Contains(anOffer))
				{				
					currentFilteredOffers.Remove(anOffer);
					// An emptied list is dropped, so GetListOfOfferForSubType returns null for
					// that sub-type rather than an empty list.
					if (currentFilteredOffers.Count < 1)
					{
						m_offersList.Remove(key);
					}
					else 
					{			
						m_offersList.Remove(key);
						m_offersList.Add(key, currentFilteredOffers);
					}
				}
			}
		}
	}

	public void AddOffersToListWithInfo(Hashtable offerInfo)
	{
		Offer aOffer;
		aOffer = new Offer();
		aOffer.updateOfferDetailsWithInfo(offerInfo);
		AddOfferToOffersList(aOffer);
	}

	public void RefineOfferList(List<Hashtable> offerList)
	{
		// An empty download clears the saved pack code order and still reports the announcement
		// data as downloaded.
		if (offerList.Count < 1)
		{
			PlayerPrefs.DeleteKey("packCode");
			MainDriver.g_bIsAnnouncementDownloaded = true;
			return;
		}

		for (int i = 0; i < offerList.Count; i++)
		{
			Hashtable packedOffers = offerList[i];
			// Each element wraps its offers in an "offers" list of Hashtables, each carrying
			// "fromDate" and "toDate" strings.
			List<Hashtable> offers = packedOffers["offers"] as List<Hashtable>;
			for (int j = 0; j < offers.Count; j++)
			{
				Hashtable offerInfo = offers[j];
				
				string offerFromDate = offerInfo["fromDate"].ToString();
				string offerToDate = offerInfo["toDate"].ToString();

				// DateTime.Parse throws on a string it cannot read, which ends the whole
				// refinement before the downloaded flag below is set.
				DateTime fromDate = DateTime.Parse(offerFromDate);
				DateTime toDate = DateTime.Parse(offerToDate);
				DateTime todaysDate = DateTime.Today;
				
				int compareResult1 = todaysDate.CompareTo(fromDate);
				int compareResult2 = todaysDate.CompareTo(toDate);
				
				// An offer is kept only when fromDate <= today <= toDate, inclusive at both ends.
				// Today is DateTime.Today at midnight, so a toDate at midnight of the current day
				// still passes. A fromDate later on the current day is skipped.
				if (compareResult1 < 0)
				{
					continue;
				}
				
				if (compareResult2 > 0)
				{
					continue;
				}
				
				AddOffersToListWithInfo(offerInfo);
			}		
		}
		MainDriver.g_bIsAnnouncementDownloaded = true;
	}
	
	public String ObjectToStr(List<string> packCodesStr)
	{	
		string packCodesString = string.Empty;
		if (packCodesStr.Count > 0)
		{		
			for (int i = 0; i < packCodesStr.Count; i++)
			{
				// Joins the codes with commas and no trailing separator: ["B","C"] gives "B,C",
				// and an empty list gives an empty string.
				if (packCodesString.Length <= 0)
				{
					packCodesString = packCodesStr[i];
				}
				else 
				{
					packCodesString = packCodesString + "," + packCodesStr[i];
				}
			}			
		}
		
		return packCodesString;
		
	}
	
	public List<string> StrToObject(String packCodes)
	{
		// Split always yields at least one item, since "" gives a single empty string, so callers
		// check the saved string's length first.
		string[] packCodeList = packCodes.Split(',');
		return packCodeList.ToList<String>();
	}
	
	public void syncSavedOffersWithNewOffers(List<Offer> offers)
	{
		List<string> packCodes = null;
		if (PlayerPrefs.GetString("packCode").Length > 0)
		{
			packCodes = StrToObject(PlayerPrefs.GetString("packCode"));
		}
		
		if (packCodes == null)
		{
			packCodes = new List<string>();
		}
		
		// Pack codes from "oc128-<code>" descriptions are appended only when more than one offer
		// is passed; with a single offer, the saved list is only filtered.
		if (offers.Count > 1)
		{
			for (int i = 0; i < offers.Count; i++)
			{				
				Offer offerInfo = offers[i];
				
				string offerCodes = offerInfo.m_offerDescription;
				if (offerCodes != null)
				{
					string[] OfferCodeList = offerCodes.Split(new char[]{'-'});
					int Count = OfferCodeList.Length;
					if (Count >= 2 && OfferCodeList[0].CompareTo("oc128") == 0)
					{
						if (!packCodes.Contains(OfferCodeList[1]))
						{
							packCodes.Add(OfferCodeList[1]);
						}
					}
				}
			}
		}
		
		// Keeps only the saved codes that still match a current "oc128" offer, in saved order.
		// Example: saved "A,B" with offers "oc128-B" and "oc128-C" appends C, then drops A, and
		// stores "B,C".
		List<string> offersDisplayed = new List<string>();
		for (int j=0; j<packCodes.Count; j++)
		{
			bool bIsFound = false;
			string code = string.Empty;
			
			for (int i = 0; i < offers.Count; i++)
			{				
				Offer offerInfo = offers[i];
				
				string offerCodes = offerInfo.m_offerDescription;
				if (offerCodes != null)
				{
					string[] OfferCodeList = offerCodes.Split(new char[]{'-'});
					int Count = OfferCodeList.Length;
					if (Count >= 2 && OfferCodeList[0].CompareTo("oc128") == 0)
					{
						if (packCodes[j].CompareTo(OfferCodeList[1]) == 0)
						{
							code =  OfferCodeList[1];
							bIsFound = true;
						}
					}
				}
			}
			
			if (bIsFound)
			{
				offersDisplayed.Add(code);
			}
		}
		
		// When nothing matches, the previously saved value is left in place rather than cleared.
		if (offersDisplayed.Count > 0)
		{
			PlayerPrefs.SetString("packCode", ObjectToStr(offersDisplayed));
		}
	}

    public Offer PickRandomOfferToShowOnLaunch()
    {
        if (m_offersList.Count > 0)
        {
            List<Offer> offersNeedToDisplay = new List<Offer>();
            // Gathers every unused offer across sub-types. Hashtable key order is not defined, but
            // a free-reward POST_VICTORY_OFFER is moved to the front, which makes it the fallback
            // choice at the end.
            foreach (string key in m_offersList.Keys)
            {
                List<Offer> anOfferList = m_offersList[key] as List<Offer>;
                for (int i = 0; i < anOfferList.Count; i++)
                {
                    Offer anOffer = anOfferList[i];
                    string offerId = anOffer.m_offerId;
                    if (!IsOfferUsed(offerId))
                    {
                        if (anOffer.m_offerSubType == (int)OfferCode.POST_VICTORY_OFFER && anOffer.m_isFreeReward)
                        {
                            offersNeedToDisplay.Insert(0, anOffer);
                        }
                        else
                        {
                            offersNeedToDisplay.Add(anOffer);
                        }    
                    }
                }
            }

            if (offersNeedToDisplay.Count > 0)
            {
                // Reloads the saved pack code order after syncing, since the sync may have
                // rewritten PlayerPrefs.
                syncSavedOffersWithNewOffers(offersNeedToDisplay);
				List<string> packCodes = null;
				if (PlayerPrefs.GetString("packCode").Length > 0)
				{
					packCodes = StrToObject(PlayerPrefs.GetString("packCode"));
				}
				
				if (packCodes == null)
				{
					packCodes = new List<string>();
				}

                int indexToDisplay = -1;
                // The outer loop walks the saved codes in order, so the earliest code that names
                // an unpurchased "oc128" offer wins. ShowAnnouncementAfterDelay moves a shown code
                // to the end, so the next launch prefers a different pack. With no saved codes,
                // the loops do nothing and offersNeedToDisplay[0] is returned.
                if (packCodes.Count > 0 || offersNeedToDisplay.Count > 1)
                {
                    for (int i = 0; i < packCodes.Count; i++)
                    {
                        for (int j = 0; j < offersNeedToDisplay.Count; j++)
                        {
                            Offer offerInfo = offersNeedToDisplay[j];
                            string offerCodes = offerInfo.m_offerDescription;
                            string packCodeToDisplay = string.Empty;
                            if (offerCodes != null)
                            {
                                string[] OfferCodeList = offerCodes.Split(new char[] { '-' });
                                int Count = OfferCodeList.Length;
                                if (Count >= 2)
                                {
                                    if (OfferCodeList[0].CompareTo("oc128") == 0)
                                    {
                                        Hashtable HUDInfo = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
                                        ArrayList PurchasedPacks = HUDInfo["PurchasedPacks"] as ArrayList;

                                        if (!PurchasedPacks.Contains(OfferCodeList[1]))
                                        {
                                            packCodeToDisplay = OfferCodeList[1];
                                        }
                                    }
                                }
                                else
                                {
                                    // A description without a '-' returns that offer at once,
                                    // ahead of any pack match, whenever the scan reaches it.
                                    return offerInfo;
                                }
                            }

                            // Once a match is found, the remaining offers are still scanned, but
                            // only for the early return above.
                            if (indexToDisplay != -1)
                            {
                                continue;
                            }

                            if (packCodeToDisplay.Length > 0 && packCodes[i].CompareTo(packCodeToDisplay) == 0)
                            {
                                indexToDisplay = j;
                            }
                        }
                    }
                }
                
                if (indexToDisplay != -1)
                {
                    return offersNeedToDisplay[indexToDisplay];
                }
                else
                {
                    // With no pack match, the first collected offer is used.
                    return offersNeedToDisplay[0];
                }
            }

            // not found any offer
            return defaultOffer;
        }

        // no more offers
        return defaultOffer;
    }

    public void MarkOfferAsUsed(string offerID)
    {
        Hashtable offerDetailTable;
        offerDetailTable = SessionManager.SharedInstance().GetOfferDetail();
        // With existing details, the id is appended to the saved "offersUsed" list and the table
        // is written back; otherwise a new table holding only this id is saved. Ids are not
        // de-duplicated, so marking an offer twice stores its id twice.
        if (offerDetailTable != null && offerDetailTable.Count > 0)
        {
            ArrayList savedOfferInfo = offerDetailTable["offersUsed"] as ArrayList;
            savedOfferInfo.Add(offerID);
            offerDetailTable.Remove("offersUsed");
            offerDetailTable.Add("offersUsed", savedOfferInfo);
            SessionManager.SharedInstance().AddOfferDetails(offerDetailTable);
            
        }
        else
        {
            offerDetailTable = new Hashtable();
            ArrayList savedOfferInfo = new ArrayList();
            savedOfferInfo.Add(offerID);
            offerDetailTable.Add("offersUsed", savedOfferInfo);
            SessionManager.SharedInstance().AddOfferDetails(offerDetailTable);
        }
    }

    public bool IsOfferUsed(string offerID)
    {
        Hashtable offerDetailTable;
        offerDetailTable = SessionManager.SharedInstance().GetOfferDetail();
        // Missing or empty offer details mean no offer counts as used.
        if (offerDetailTable != null && offerDetailTable.Count > 0)
        {
            ArrayList savedOfferInfo = offerDetailTable["offersUsed"] as ArrayList;
            if (savedOfferInfo.Contains(offerID))
            {
                return true;
            }
            return false;
        }
        return false;        
    }

    public void callRoutineToDownLoadImage(string url)
    {
        StartCoroutine(LoadImageInBackground(url));
    }

    private IEnumerator LoadImageInBackground(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        // The texture is read before Dispose releases the download.
        showFullScreenBanner(www.texture);
        www.Dispose();
    }

    // This method will check if this is text annouocemnet.
    public bool isTextAnnouncemnt()
    {
        m_offerToDisplay = PickRandomOfferToShowOnLaunch();
        // Returns false only for an image alert; the default offer and every other alert type
        // count as text.
        if (m_offerToDisplay.m_alertType != -1 && m_offerToDisplay.m_alertType == (int)OfferType.ANNOUNCEMENT_IMAGEALERT)
        {
            return false;
        }

        return true;
    }

    // The offer that isTextAnnouncemnt picked (m_alertType -1: none to show).
    public Offer GetOfferToDisplay()
    {
        return m_offerToDisplay;
    }

    public void ShowAnnouncementAfterDelay()
    {
        // With nothing to show, control goes straight to the daily bonus and assignment check at
        // the end.
        if (m_offerToDisplay.m_alertType != -1)
        {
            if (m_offerToDisplay.m_alertType == (int)OfferType.ANNOUNCEMENT_IMAGEALERT)
            {
                // The image announcement opens with its black overlay, close button and banner
                // hidden; showFullScreenBanner reveals them once the texture from m_ipadImageURL
                // arrives.
                m_ptrImageAnnouncement.SetActive(true);

                m_ptrImageAnnouncement.transform.FindChild("Black").GetComponent<UISprite>().enabled = false;
                m_ptrImageAnnouncement.transform.FindChild("Close").gameObject.SetActive(false);
                m_ptrImageAnnouncement.transform.FindChild("Background").gameObject.SetActive(false);
                callRoutineToDownLoadImage(m_offerToDisplay.m_ipadImageURL);
            }
            else
            {
                // Text is the default. Only a description shaped "oc128-<code>" clears this flag
                // and takes the pack path, and then no text is shown even when the pack is unknown
                // or already bought.
                isDiscountAnnouncement = true;
                string offercodes = m_offerToDisplay.m_offerDescription;
                if (offercodes != null)
                {
                    string[] OfferCodeList = offercodes.Split(new char[] { '-' });
                    int Count = OfferCodeList.Length;
                    if (Count >= 2)
                    {
                        if (OfferCodeList[0].CompareTo("oc128") == 0)
                        {
                            string code = OfferCodeList[1];
                            if (code != null)
                            {
                                isDiscountAnnouncement = false;

                                // Pack details come from
                                // MainDriver.g_hashEntityGroups["oc128"]["entities"][code]; a code
                                // with no entry, or one already in PurchasedPacks, shows nothing
                                // here.
                                Hashtable hashSubGroup = MainDriver.g_hashEntityGroups["oc128"] as Hashtable;
                                Hashtable ptrhashEntityEntities = hashSubGroup["entities"] as Hashtable;


                                Hashtable EliteSeriesInfo = ptrhashEntityEntities[code] as Hashtable;
                                Hashtable HUDInfo = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
                                ArrayList PurchasedPacks = HUDInfo["PurchasedPacks"] as ArrayList;
                                

                                if (EliteSeriesInfo != null && !PurchasedPacks.Contains(code))
                                {
                                    List<string> offersDisplayed = null;
                                    if (PlayerPrefs.GetString("packCode").Length > 0)
                                    {
                                        offersDisplayed = StrToObject(PlayerPrefs.GetString("packCode"));
                                    }

                                    // The shown code is moved to, or added at, the end of the
                                    // saved order. For example, "B,C" after showing B becomes
                                    // "C,B", so PickRandomOfferToShowOnLaunch prefers C next time.
                                    if (offersDisplayed != null && offersDisplayed.Count > 0)
                                    {
                                        if (offersDisplayed.Contains(code))
                                        {
                                            offersDisplayed.Remove(code);
                                            offersDisplayed.Add(code);
                                        }
                                        else
                                        {
                                            offersDisplayed.Add(code);
                                        }
                                    }
                                    
                                    if (offersDisplayed == null)
                                    {
                                        offersDisplayed = new List<string>();
                                        offersDisplayed.Add(code);
                                    }

                                    if (offersDisplayed.Count > 0)
                                    {
                                        PlayerPrefs.SetString("packCode", ObjectToStr(offersDisplayed));
                                    }								
                                    

                                    // Fills SeriesPackManager with the pack before the UI switches
                                    // to OfferPackScreen. It then records the offer id, pack name,
                                    // code and m_isFromOffer on MainDriver; OnBuyClick later
                                    // resets the id, title and code.
                                    SeriesPackManager.GetSharedInstance().SetPackInfoValues(EliteSeriesInfo);
                                    
                                    UIController.GetSharedInstance().SetState(UIController.EUIState.MainMenu);
                                    UIController.GetSharedInstance().SetState(UIController.EUIState.OfferPackScreen);		
                                    
                                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFER_PACK_ENTER,null);
                                    
                                    MainDriver.GetSharedInstance().m_OfferID = m_offerToDisplay.m_offerId;
                                    MainDriver.GetSharedInstance().m_OfferTitle = EliteSeriesInfo["packName"].ToString();	
                                    MainDriver.GetSharedInstance().m_OfferCode = code;
                                    MainDriver.GetSharedInstance().m_isFromOffer = true;
                                    
                                }
                            }
                        }
                    }
                }

                if (isDiscountAnnouncement)
                {
                    string description = m_offerToDisplay.m_offerDescription;
                    string title = m_offerToDisplay.m_offerTitle;
                    int dilithium = 0;
                    if (m_offerToDisplay.m_incomeDetail != null && m_offerToDisplay.m_incomeDetail.ContainsKey("badges") && m_offerToDisplay.m_incomeDetail["badges"].ToString() != string.Empty)
                    {
                        // The "badges" value must be an integer string; an empty value counts as
                        // 0, which hides the reward icon in
                        // showBonusScreenWithTitleAndDescription.
                        dilithium = System.Int32.Parse(m_offerToDisplay.m_incomeDetail["badges"].ToString());
                    }
                    showBonusScreenWithTitleAndDescription(title, description, dilithium);
                }
                else if(!MainDriver.GetSharedInstance().m_isFromOffer)
                {
                    // When the pack path showed nothing, the same daily bonus and assignment check
                    // as the no-offer case runs.
                    if (!DailyBonusManager.GetSharedInstance().m_CanShowDailyBonus || DailyBonusManager.m_bonusInfoList.Count == 0)
                    {
                        // anyway show assignment popup
                        if (AssignmentManager.GetSharedInstance().GetAssignmentstoTriggerlist().Count > 0)
                        {
                            AssignmentManager.GetSharedInstance().TriggerAssignmentsPanelatStart();
                        }
                        else
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL, null);
                        }
                    }
                }
            }
        }
        else
        {
            // The daily bonus takes precedence. Assignments appear only when it cannot show or has
            // no entries: pending assignments if there are any, otherwise
            // EVENT_SHOW_ASSIGNMENTPANEL.
            if (!DailyBonusManager.GetSharedInstance().m_CanShowDailyBonus || DailyBonusManager.m_bonusInfoList.Count == 0)
            {
                // anyway show assignment popup
                if (AssignmentManager.GetSharedInstance().GetAssignmentstoTriggerlist().Count > 0)
                {
                    AssignmentManager.GetSharedInstance().TriggerAssignmentsPanelatStart();
                }
                else
                {
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL, null);
                }
            }
        }
        
    }

    public void ShowAnnouncement()
    {
        // Needs m_offerToDisplay from isTextAnnouncemnt. Each early return leaves
        // m_isOfferDisplayed false, so a later call can still show the announcement.
        if (m_isOfferDisplayed)
        {
            return;
        }

        if (!MainDriver.g_bIsIntroMissionFinished)
        {
            return;
        }

        if (MainDriver.g_bIsShipTutorialRunning)
        {
            return;
        }

        // check if the new assignment rewards pending popup is showing
        if ((UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrInitiateAssignmentPopup != null && UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrInitiateAssignmentPopup.activeSelf)
            || (LevelManager.SharedInstance().m_bIsCongratulationScreen || LevelManager.SharedInstance().GetCongratulationsList().Count>0))
        {
            Debug.Log("Assignments rewards popup enable");
            return;
        }
        
        if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.MainMenu
           || UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationMap)
        {
            // The flag is set before showing, so no second attempt happens even when
            // ShowAnnouncementAfterDelay ends up showing nothing.
            m_isOfferDisplayed = true;
            MainDriver.g_bIsAnnouncementShown = true;
            ShowAnnouncementAfterDelay();
        }
    }

    public void showBonusScreenWithTitleAndDescription(string title, string description, int dilithium)
    {
        UIController.GetSharedInstance().SetState(UIController.EUIState.AnnouncementShow);
        
        m_ptrTextAnnouncement.transform.FindChild("Title").GetComponent<UILabel>().text = title;
        m_ptrTextAnnouncement.transform.FindChild("TextScroll/Description").GetComponent<UILabel>().text= description;
		m_ptrTextAnnouncement.transform.FindChild("RateTheAppBg/BlackBg").GetComponent<UISprite>().alpha = 0.8f;
        m_ptrTextAnnouncement.transform.FindChild("Dilithium").GetComponent<UILabel>().text = string.Empty;

        // The reward label starts empty; with no badges, the icon is hidden as well.
        if (dilithium > 0)
        {
            m_ptrTextAnnouncement.transform.FindChild("Dilithium").GetComponent<UILabel>().text = dilithium.ToString();
        }
        else
        {
            m_ptrTextAnnouncement.transform.FindChild("Sprite").GetComponent<UISprite>().enabled = false;
        }
        m_ptrTextAnnouncement.SetActive(true);

        if (ScreenResolution.g_bIsiPadResolution)
        {
            m_ptrTextAnnouncement.transform.FindChild("Logo").localScale = new Vector3(1.0f, 0.8f, 1.0f);
        }

        // Routes the device back button to DeviceBackbutton's OnClickContinueOnAnnouncement, with
        // this manager set on it for that handler.
        DeviceBackbutton.Instance.m_offerManagerInstance = this;
		EventDelegate OfferCallback = new EventDelegate( DeviceBackbutton.Instance, "OnClickContinueOnAnnouncement");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(OfferCallback);
    }

    public void showFullScreenBanner(Texture2D textureSaved)
    {
        UIController.GetSharedInstance().SetState(UIController.EUIState.AnnouncementShow);

        GameObject bannerObject = m_ptrImageAnnouncement.transform.FindChild("Background").gameObject;
        bannerObject.SetActive(true);
        m_ptrImageAnnouncement.transform.FindChild("Close").gameObject.SetActive(true);
        m_ptrImageAnnouncement.transform.FindChild("Black").GetComponent<UISprite>().enabled = true;
        bannerObject.GetComponent<UITexture>().mainTexture = textureSaved;
        // The banner is shown first, and SaveImage writes the same texture as a PNG at the end of
        // the frame.
        StartCoroutine(SaveImage(textureSaved));

        DeviceBackbutton.Instance.m_offerManagerInstance = this;
		EventDelegate OfferCallback = new EventDelegate( DeviceBackbutton.Instance, "OnClickCloseOnAnnouncement");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(OfferCallback);
    }

    private IEnumerator SaveImage(Texture2D _texture)
    {
        // Bumps SocialConnect's screenshot id before building the name, so each save gets a new
        // file; for example, id 3 becomes 4 and writes SavedScreen4.png.
        yield return new WaitForEndOfFrame();
        SocialConnect.SharedInstance().m_iScreenShot_Id++;

      
        string imageSavePath = Utility.getDataPath() + "/ScreenShots/SavedScreen" + SocialConnect.SharedInstance().m_iScreenShot_Id + ".png";

        byte[] image = _texture.EncodeToPNG();

        // File.WriteAllBytes needs the ScreenShots folder under Utility.getDataPath() to exist
        // already, and it overwrites a file with the same name.
        System.IO.File.WriteAllBytes(imageSavePath , image);
        
        image = null;
    }

    public void OnContinueClick()
    {
        Debug.Log("OnContinueClick");

        UIController.GetSharedInstance().SetState(UIController.EUIState.AnnouncementExit);
        // Badges are paid, and the offer is marked used and removed, only when m_incomeDetail is
        // present; without it, the offer stays available.
        if (m_offerToDisplay.m_incomeDetail != null)
        {
            int dilithium = 0;
            if (m_offerToDisplay.m_incomeDetail.ContainsKey("badges") && m_offerToDisplay.m_incomeDetail["badges"].ToString() != string.Empty)
            {
                dilithium = System.Int32.Parse(m_offerToDisplay.m_incomeDetail["badges"].ToString());
            }

            if (dilithium > 0)
            {
                HUDdisplay.ChangeCostValues(true,0,0,0,dilithium,0,0);
            }
            RemoveOfferFromOffersList(m_offerToDisplay);
        }
       
        // The text announcement is destroyed rather than hidden, so the static
        // m_ptrTextAnnouncement afterwards refers to a destroyed object.
        Destroy(m_ptrTextAnnouncement);

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL, null);
    }

    public void OnCloseClick()
    {
        Debug.Log("OnCloseClick");
        UIController.GetSharedInstance().SetState(UIController.EUIState.AnnouncementExit);

        // Closing an image banner always marks the offer used and removes it, with no reward paid.
        RemoveOfferFromOffersList(m_offerToDisplay);
        
        Destroy(m_ptrImageAnnouncement);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL, null);
    }

    public void OnShareClick()
    {
        Debug.Log("OnShareClick");
    }

    public void OnBuyClick()
    {
        // Undoes the offer id, title and code recorded by ShowAnnouncementAfterDelay;
        // m_isFromOffer is left as it is.
        MainDriver.GetSharedInstance().m_OfferID = "-1";
        MainDriver.GetSharedInstance().m_OfferTitle = string.Empty;
        MainDriver.GetSharedInstance().m_OfferCode = string.Empty;
    }

	// Register for any events here.
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_START,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_END,this);
	}
	
	// Unregister for the events here.
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_START,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_END,this);
	}
	
	// Handle the callback events here.
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch(type)
		{
		case EventId.EVENT_TOUCH_START:
		{
			break;
		}
		case EventId.EVENT_TOUCH_END:
		{
			break;
		}
		}
	}
}
