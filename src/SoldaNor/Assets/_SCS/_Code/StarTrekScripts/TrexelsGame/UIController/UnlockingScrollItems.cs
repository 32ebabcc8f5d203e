/*
 * Keeps the room-store scroll list in step with the player's level, expansion and holodeck state.
 * Each of three events re-reads the ScrollItem to BaseRoom map from UIController and either
 * re-runs setUnlockItems on every entry or only refreshes the cost labels through displayCost.
 * setUnlockItems chooses between an available view, an "unlocks in next expansion" view and a
 * locked "LEVEL n REQUIRED" view, and writes the level shown into a static table that
 * GetUnlockLevelforScrollItems serves to other code. displayHudCostDetails turns a RoomCost into
 * the four resource labels and makes them blink when the player cannot afford the discounted
 * amount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UnlockingScrollItems : IEventListener {
    /// <summary>
    /// Subscribing happens in the constructor, so each instance receives the three events as soon
    /// as it exists and keeps receiving them until Destroy is called.
    /// </summary>
    public UnlockingScrollItems() {
        RegisterEvents();
    }

    /// <summary>
    /// Static, so every instance reads and writes the same room-code-to-level table; it is filled
    /// only by SetUnlocklevelsforScrollItems and read through GetUnlockLevelforScrollItems.
    /// </summary>
    private static Dictionary<string, int> m_pszScrollItemsUnlockLevels = new Dictionary<string, int>();
    private int nextunlock;
    private RoomExpansion roomExpansion;
    /// <summary>
    /// Reloaded from UIController at the start of every handled event, so it always holds the
    /// scroll items of the most recent event rather than a cached list.
    /// </summary>
    private Dictionary<ScrollItem, BaseRoom> m_pszRoomsScroll;
    private bool isSetunlock = false;
    #region RegisterEvents
    //---------------------------------
    /* Registers the corresponding events
	* Variables modified : None
	* Return Value : void 
	*/
    //---------------------------------
    public void RegisterEvents() {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCK_SCROLLITEMS, this);//Register for events subscribed
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCKHOLODECK_AFTERCOSTCHECK, this);//Register for events subscribed
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UPDATE_ROOM_COST, this);//Register for events subscribed
    }
    #endregion

    #region Un_RegisterEvents
    //---------------------------------
    /* UN_Registers the corresponding events
	* Variables modified : None
	* Return Value : void 
	*/
    //---------------------------------
    public void UnRegisterEvents() {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCK_SCROLLITEMS, this);//UN_Register for events subscribed
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCKHOLODECK_AFTERCOSTCHECK, this);//UN_Register for events subscribed
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UPDATE_ROOM_COST, this);
    }
    #endregion

    #region Handles the corresponding events
    //---------------------------------
    /* Handles the corresponding events
                                        * Variables modified : None
                                        * Return Value : void 
                                        */
    //---------------------------------
    public void Event_Handler_Callback(EventId type, System.Object data) {
        // Events with any other id fall through the switch and do nothing.
        switch (type) {
            // Full refresh: every scroll item goes through setUnlockItems, which decides lock
            // state, cost, offer tag and sprite.
            case EventId.EVENT_UNLOCK_SCROLLITEMS:
                m_pszRoomsScroll = UIController.GetSharedInstance().GetRoomScrollInfo();//Get the scroll items
                foreach (ScrollItem scrollItem in m_pszRoomsScroll.Keys) {
                    setUnlockItems(m_pszRoomsScroll[scrollItem], scrollItem);//Based on roomcode Set unlock Level for scroll items
                }
                break;
            case EventId.EVENT_UNLOCKHOLODECK_AFTERCOSTCHECK:
                // The HUD cost is updated before the scroll items are reprocessed.
                updateDilithiumCostToUnlockHolodeck();//Updates Dilithium Cost to unlock holodeck
                m_pszRoomsScroll = UIController.GetSharedInstance().GetRoomScrollInfo();
                foreach (ScrollItem scrollItem in m_pszRoomsScroll.Keys) {
                    BaseRoom m_pszBaseRoomData = m_pszRoomsScroll[scrollItem];
                    // The unlock flag and the session status are set before setUnlockItems runs
                    // for this same item, so the exam-room branch there sees isHolodeckUnlock as
                    // true and draws the item as available.
                    if (m_pszBaseRoomData.GetType() == typeof(ExamsRoomInfo)) {
                        if (m_pszBaseRoomData.roomCode == "o1925") {
                            UIController.GetSharedInstance().isHolodeckUnlock = true;
                            SessionManager.SharedInstance().SetHolodeckunlockStatus(true);
                            // Runs only when isRoomInfo is set; afterwards isRoomStore and
                            // isRoomInfo both read false.
                            if (UIController.GetSharedInstance().isRoomInfo) {
                                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK);
                                UIController.GetSharedInstance().isRoomStore = false;
                                UIController.GetSharedInstance().isRoomInfo = false;
                            }
                        }
                    }
                    setUnlockItems(m_pszBaseRoomData, scrollItem);//Based on roomcode Set unlock Level for scroll items
                }
                break;
            // Lighter refresh: only the cost labels are redrawn, and lock state, offer tags and
            // sprites are left as they were.
            case EventId.EVENT_UPDATE_ROOM_COST:
                m_pszRoomsScroll = UIController.GetSharedInstance().GetRoomScrollInfo();
                foreach (ScrollItem scrollItem in m_pszRoomsScroll.Keys) {
                    string m_psRoomCode = string.Empty;
                    m_psRoomCode = m_pszRoomsScroll[scrollItem].roomCode;
                    displayCost(scrollItem, m_psRoomCode);
                }
                break;
        }
    }
    #endregion

    #region updateDilithiumCostToUnlockHolodeck
    //---------------------------------
    /* Updates Dilithium Cost to unlock holodeck
	* Variables modified : None
	* Return Value : void 
	*/
    //---------------------------------
    public void updateDilithiumCostToUnlockHolodeck() {
        // The unlock cost goes through ToString and int.Parse and comes back as the same integer;
        // it is passed as the fifth numeric argument with every other numeric argument zero and
        // the flag false.
        int Cost = int.Parse(RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost().ToString());
        HUDdisplay.ChangeCostValues(false, 0, 0, 0, Cost, 0, 0);
    }
    #endregion

    #region SetUnlockSpritesforScrollItems
    //---------------------------------
    /* Sets the unlock level for a room code.
	* Variables modified : None
	* Return Value : void 
	*/
    //---------------------------------
    void SetUnlocklevelsforScrollItems(string code, int unlock) {
        // Insert-or-overwrite: a second call for the same code replaces the earlier level, so the
        // table holds the last level written by any instance.
        if (m_pszScrollItemsUnlockLevels.ContainsKey(code))
            m_pszScrollItemsUnlockLevels[code] = unlock;
        else m_pszScrollItemsUnlockLevels.Add(code, unlock);

    }
    #endregion

    #region GetUnlockSpritesforScrollItems
    //---------------------------------
    /* Gets the unlock level for a room code.
	* Variables modified : None
	* Return Value : int (-1 if unknown)
	*/
    //---------------------------------
    public static int GetUnlockLevelforScrollItems(string code) {
        // Codes that no branch of setUnlockItems has recorded yet return the -1 sentinel instead
        // of throwing on the lookup.
        if (m_pszScrollItemsUnlockLevels.ContainsKey(code))
            return m_pszScrollItemsUnlockLevels[code];

        return -1;
    }
    #endregion

    #region DisplayLevelrequired
    //---------------------------------
    /* Display level required
	* Variables modified : None
	* Return Value : void 
	*/
    //---------------------------------
    void DisplayLevelrequired(ScrollItem scrollItem, int unlock) {
        // Builds the locked caption; for example an unlock of 12 gives "LEVEL 12 REQUIRED".
        scrollItem.m_ptrDisable.text = "LEVEL " + unlock + " REQUIRED";
    }
    #endregion

    #region DisplayHolodeckLevelrequired
    //---------------------------------
    /* Display level required for Holodeck
	* Variables modified : None
	* Return Value : void 
	*/
    //---------------------------------
    void DisplayHolodeckLevelrequired(ScrollItem scrollItem, string text) {
        // Only the y value of each label moves (to -150 and -218.6); x and z keep their current
        // values. The caption is drawn at font size 34.
        scrollItem.m_ptrDisable.transform.localPosition = new Vector3(scrollItem.m_ptrDisable.transform.localPosition.x, -150f, scrollItem.m_ptrDisable.transform.localPosition.z);
        scrollItem.m_ptrDisable.text = text;
        scrollItem.m_ptrDisable.fontSize = 34;
        scrollItem.m_ptrUIlabelPowerdesc.transform.localPosition = new Vector3(scrollItem.m_ptrUIlabelPowerdesc.transform.localPosition.x, -218.6f, scrollItem.m_ptrUIlabelPowerdesc.transform.localPosition.z);
    }
    #endregion

    #region displayCost
    //---------------------------------
    /* Display cost based on room code and unlock level
	* Variables modified : None
	* Return Value : void 
	*/
    //---------------------------------
    void displayCost(ScrollItem scrollItem, string code) {
        // The base cost is always fetched for the player's current level,
        // HUDdisplay.g_icurrentLevel.
        RoomCost roomCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(code, HUDdisplay.g_icurrentLevel);
        // While the holodeck is still locked and the dilithium-only setting is "1", the cost is
        // replaced by the zero cost with only badges set to the holodeck unlock cost, so that item
        // shows a dilithium price.
        if (code.Equals("o1925") && !UIController.GetSharedInstance().isHolodeckUnlock && UIController.GetSharedInstance().m_sUnlockHolodeckOnlyWithDilithium.Equals("1")) {
            roomCost.cost = Cost.zero;
            roomCost.cost.badges = RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost();
        }
        // CheckResourcesZero ignores badges, so a cost paid only in dilithium, including the
        // holodeck override above, takes the premium-room discount percentage.
        float percentage = 0;
        //get the right percentage
        if (CheckResourcesZero(roomCost)) {
            //premium room
            percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForPremiumRoomsFromMasterValues();
        } else {
            //non premium room
            percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForNonPremiumRoomsFromMasterValues();
        }
        // The percentage travels with the cost so displayHudCostDetails can check affordability
        // against the discounted amount.
        displayHudCostDetails(roomCost, scrollItem, percentage);
    }
    #endregion

    #region Set_Unlocks
    //---------------------------------
    /* sets level and cost based on room code and unlock level
	* Variables modified : None
	* Return Value : void 
	*/
    //---------------------------------
    public void setUnlockItems(BaseRoom m_baseRoomData, ScrollItem scrollItem) {
        if(m_baseRoomData.roomCode == "o1925" || m_baseRoomData.roomCode == "o1926")
        {
            Debug.Log("Boo");
        }
        // The room atlas is loaded once, on first need, and stored on MainDriver; both images of
        // every later item reuse that atlas.
        if (MainDriver.GetSharedInstance().roomAtlases == null) {
            MainDriver.GetSharedInstance().roomAtlases = Utility.instantiateAtlasFromBundle(BundleDownloader.BUNDLEID.NONE, "GamePlay/Prefabs/RoomImages");
        }
        // Default state (available panel shown, locked panel hidden) set before the branches; some
        // paths below flip it again.
        scrollItem.m_ptrGameObjenable.SetActive(true);
        scrollItem.m_ptrGameObjdisable.SetActive(false);
        scrollItem.m_ptrLockedImage.atlas = MainDriver.GetSharedInstance().roomAtlases;
        scrollItem.m_ptrImage.atlas = MainDriver.GetSharedInstance().roomAtlases;
        RoomExpansion roomExpansion = null;
        // Expansion-limited rooms compare the room's own unlocklevel with the player's level; all
        // other rooms take their unlock level from a RoomExpansion entry.
        if (m_baseRoomData.isExpansionBasedLimit) {
            // In this branch the expansion lookup uses the map's expansion level rather than the
            // player's level.
            roomExpansion = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(m_baseRoomData.roomCode, MapExpansions.GetSharedInstance().Expansionlevel);
            RoomCost roomCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(m_baseRoomData.roomCode, HUDdisplay.g_icurrentLevel);
            // Example: unlocklevel 5 with the player at level 5 takes this branch; at level 4 it
            // goes to the locked view.
            if (m_baseRoomData.unlocklevel <= HUDdisplay.g_icurrentLevel) {
                // This branch passes 1 as the last argument to the ScrollItem checks, where the
                // level-based branch passes 0.
                if (scrollItem.checkMaxLimitReached(m_baseRoomData.roomCode, 1)) {
                    scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 1);
                    scrollItem.m_ptrGameObjenable.SetActive(true);
                    scrollItem.m_ptrGameObjdisable.SetActive(false);
                    if (scrollItem.checkRequiresRoomsExist(m_baseRoomData.roomCode)) {
                        scrollItem.enableRequiresRooms(true);
                    } else {
                        scrollItem.enableRequiresRooms(false);
                    }
                    // Offer tag uses the premium percentage when the cost has no command, power or
                    // research; CreateOfferTag adds nothing when the percentage is 0 or less.
                    if (CheckResourcesZero(roomCost)) {
                        Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
                        float percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForPremiumRoomsFromMasterValues();
                        CreateOfferTag(percentage, scrollItem.m_ptrGameObjenable.transform.parent.gameObject);
                    } else {
                        Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
                        float percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForNonPremiumRoomsFromMasterValues();
                        CreateOfferTag(percentage, scrollItem.m_ptrGameObjenable.transform.parent.gameObject);
                    }
                } else {
                    scrollItem.enableRequiresRooms(false);
                    // The next-expansion hint is shown only when checkForEntityLockStatus returns
                    // false.
                    if (!scrollItem.checkForEntityLockStatus(m_baseRoomData.roomCode, 1)) {
                        scrollItem.enableUnlocksinNextexpansion(true, m_baseRoomData.roomCode, 1);
                    }
                    // A cost with command, power or research hides the dilithium cost object; a
                    // dilithium-only cost shows it.
                    if (!CheckResourcesZero(roomCost)) {
                        scrollItem.m_ptrdilithiumCost.gameObject.SetActive(false);
                    } else {
                        scrollItem.m_ptrdilithiumCost.gameObject.SetActive(true);
                        scrollItem.disableResourceText(false);
                    }

                }
                // Cost labels and the room sprite are refreshed for both outcomes of the limit
                // check.
                displayCost(scrollItem, m_baseRoomData.roomCode);
                scrollItem.m_ptrImage.spriteName = m_baseRoomData.roomCode;

            } else {
                // Player level too low: every hint is hidden, the locked panel is shown and the
                // required level is written on it.
                scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 1);
                scrollItem.enableRequiresRooms(false);
                scrollItem.m_ptrGameObjenable.SetActive(false);
                scrollItem.m_ptrGameObjdisable.SetActive(true);
                DisplayLevelrequired(scrollItem, m_baseRoomData.unlocklevel);

            }
            // In the expansion-limited branch the room's unlocklevel is recorded whether or not
            // the item is unlocked.
            SetUnlocklevelsforScrollItems(m_baseRoomData.roomCode, m_baseRoomData.unlocklevel);
        } else {
            // The level-based expansion entry is looked up for the player's current level and
            // supplies unlockAtLevel, nextUnlockLevel and maxObjectsCount.
            roomExpansion = RoomCostHelper.GetSharedInstance().GetCurrentRoomExpansion(m_baseRoomData.roomCode, HUDdisplay.g_icurrentLevel);
            int unlocklevel = roomExpansion.unlockAtLevel;
            if (HUDdisplay.g_icurrentLevel >= unlocklevel) {
                // Exam-room items take the holodeck paths; every other room type goes to the
                // generic path further down.
                if (m_baseRoomData.GetType() == typeof(ExamsRoomInfo)) {
                    // The dilithium-only setting is compared as the string "1"; any other value
                    // allows unlocking through the Facebook like as well.
                    if (!UIController.GetSharedInstance().m_sUnlockHolodeckOnlyWithDilithium.Equals("1")) {
                        // The item counts as unlocked when its expansion allows zero objects, the
                        // holodeck flag is already set, or CheckLike returns true.
                        if (roomExpansion.maxObjectsCount == 0 || UIController.GetSharedInstance().isHolodeckUnlock || ST_FB.getInstance().CheckLike()) {
                            RoomCost roomCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(m_baseRoomData.roomCode, HUDdisplay.g_icurrentLevel);
                            // Cleared so RoomScreenInfo stops treating the item as waiting for a
                            // like or a purchase.
                            RoomScreenInfo.g_bisdisplayLike = false;
                            displayCost(scrollItem, m_baseRoomData.roomCode);
                            if (scrollItem.checkMaxLimitReached(m_baseRoomData.roomCode, 0)) {
                                scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                                scrollItem.m_ptrGameObjenable.SetActive(true);
                                scrollItem.m_ptrGameObjenable.GetComponent<UISprite>().enabled = true;
                                scrollItem.m_ptrGameObjdisable.SetActive(false);
                                // Both unlock routes log their own analytics event and then store
                                // the unlock in UIController and in the session, so later
                                // refreshes take the unlocked path.
                                if (UIController.GetSharedInstance().isHolodeckUnlock) {
                                    Hashtable ht = new Hashtable();
                                    ht.Add("Crrent_Level", HUDdisplay.g_icurrentLevel);
                                    ht.Add("UserName", DownloadContentManager.getInstance().getSKUserID());
                                    ht.Add("DilithiumCost", RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost().ToString());
                                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Holodeck_Unlock_With_Dilithium", ht);
                                    UIController.GetSharedInstance().isHolodeckUnlock = true;
                                    SessionManager.SharedInstance().SetHolodeckunlockStatus(true);
                                }
                                if (ST_FB.getInstance().CheckLike()) {
                                    Hashtable ht = new Hashtable();
                                    ht.Add("Crrent_Level", HUDdisplay.g_icurrentLevel);
                                    ht.Add("UserName", DownloadContentManager.getInstance().getSKUserID());
                                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Holodeck_Unlock_With_FBLike", ht);
                                    UIController.GetSharedInstance().isHolodeckUnlock = true;
                                    SessionManager.SharedInstance().SetHolodeckunlockStatus(true);
                                }
                                if (CheckResourcesZero(roomCost)) {
                                    Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
                                    float percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForPremiumRoomsFromMasterValues();
                                    CreateOfferTag(percentage, scrollItem.m_ptrGameObjenable.transform.parent.gameObject);
                                } else {
                                    Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
                                    float percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForNonPremiumRoomsFromMasterValues();
                                    CreateOfferTag(percentage, scrollItem.m_ptrGameObjenable.transform.parent.gameObject);
                                }
                            } else {
                                // When the limit check fails the dilithium cost object is toggled
                                // by cost type, and the item is locked only when
                                // checkForLimitCompletion also returns false.
                                if (!CheckResourcesZero(roomCost)) {
                                    scrollItem.m_ptrdilithiumCost.gameObject.SetActive(false);
                                } else {
                                    scrollItem.m_ptrdilithiumCost.gameObject.SetActive(true);
                                    scrollItem.disableResourceText(false);
                                }
                                if (!scrollItem.checkForLimitCompletion(m_baseRoomData.roomCode, 0)) {
                                    scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                                    scrollItem.m_ptrGameObjenable.SetActive(false);
                                    scrollItem.m_ptrGameObjdisable.SetActive(true);
                                    DisplayLevelrequired(scrollItem, roomExpansion.nextUnlockLevel);
                                    // The next unlock level is recorded so
                                    // GetUnlockLevelforScrollItems reports the level that appears
                                    // on the caption.
                                    SetUnlocklevelsforScrollItems(m_baseRoomData.roomCode, roomExpansion.nextUnlockLevel);
                                }
                            }
                            scrollItem.m_ptrImage.spriteName = m_baseRoomData.roomCode;
                        } else {
                            // Still locked: the normal caption is emptied and a two-line offer is
                            // shown instead; with an unlock cost of 50 the second line reads "OR
                            // UNLOCK WITH 50 DILITHIUM".
                            int HolodeckUnlockCost = RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost();
                            scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                            scrollItem.m_ptrGameObjenable.SetActive(false);
                            scrollItem.m_ptrGameObjdisable.SetActive(true);
                            scrollItem.m_ptrGameObjdisable.transform.FindChild("lbl_locked").GetComponent<UILabel>().text = string.Empty;
                            RoomScreenInfo.g_bisdisplayLike = true;
                            string text = "'LIKE' TREXELS FACEBOOK PAGE" + "\n" + "OR UNLOCK WITH " + HolodeckUnlockCost + " DILITHIUM";
                            DisplayHolodeckLevelrequired(scrollItem, text);
                        }
                    } else if (UIController.GetSharedInstance().m_sUnlockHolodeckOnlyWithDilithium.Equals("1")) {
                        // Same as the path above without the Facebook-like route: only a zero
                        // object limit or an earlier unlock counts.
                        if (roomExpansion.maxObjectsCount == 0 || UIController.GetSharedInstance().isHolodeckUnlock) {
                            RoomCost roomCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(m_baseRoomData.roomCode, HUDdisplay.g_icurrentLevel);
                            RoomScreenInfo.g_bisdisplayLike = false;
                            if (scrollItem.checkMaxLimitReached(m_baseRoomData.roomCode, 0)) {
                                scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                                scrollItem.m_ptrGameObjenable.SetActive(true);
                                scrollItem.m_ptrGameObjenable.GetComponent<UISprite>().enabled = true;
                                scrollItem.m_ptrGameObjdisable.SetActive(false);
                                displayCost(scrollItem, m_baseRoomData.roomCode);
                                // isHolodeckUnlock is already true here (it is part of the outer
                                // condition), so this block only stores the session status and
                                // logs the dilithium unlock event.
                                if (UIController.GetSharedInstance().isHolodeckUnlock) {
                                    SessionManager.SharedInstance().SetHolodeckunlockStatus(true);
                                    Hashtable ht = new Hashtable();
                                    ht.Add("Crrent_Level", HUDdisplay.g_icurrentLevel);
                                    ht.Add("UserName", DownloadContentManager.getInstance().getSKUserID());
                                    ht.Add("DilithiumCost", RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost().ToString());
                                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Holodeck_Unlock_With_Dilithium", ht);
                                }
                                if (CheckResourcesZero(roomCost)) {
                                    Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
                                    float percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForPremiumRoomsFromMasterValues();
                                    CreateOfferTag(percentage, scrollItem.m_ptrGameObjenable.transform.parent.gameObject);
                                } else {
                                    Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
                                    float percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForNonPremiumRoomsFromMasterValues();
                                    CreateOfferTag(percentage, scrollItem.m_ptrGameObjenable.transform.parent.gameObject);
                                }
                            } else {
                                if (!CheckResourcesZero(roomCost)) {
                                    scrollItem.m_ptrdilithiumCost.gameObject.SetActive(false);
                                } else {
                                    scrollItem.m_ptrdilithiumCost.gameObject.SetActive(true);
                                    scrollItem.disableResourceText(false);
                                }
                                if (!scrollItem.checkForLimitCompletion(m_baseRoomData.roomCode, 0)) {
                                    scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                                    scrollItem.m_ptrGameObjenable.SetActive(false);
                                    scrollItem.m_ptrGameObjdisable.SetActive(true);
                                    DisplayLevelrequired(scrollItem, roomExpansion.nextUnlockLevel);
                                    SetUnlocklevelsforScrollItems(m_baseRoomData.roomCode, roomExpansion.nextUnlockLevel);
                                }
                            }
                            scrollItem.m_ptrImage.spriteName = m_baseRoomData.roomCode;
                        } else {
                            // Locked but for sale: the price is shown as dilithium only, with the
                            // holodeck unlock cost as badges.
                            scrollItem.m_ptrdilithiumCost.gameObject.SetActive(true);
                            RoomScreenInfo.g_bisdisplayLike = true;
                            RoomCost roomCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(m_baseRoomData.roomCode, HUDdisplay.g_icurrentLevel);
                            roomCost.cost = Cost.zero;
                            roomCost.cost.badges = RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost();
                            // No percentage is passed, so the default 0 applies and no discount
                            // enters the affordability check.
                            displayHudCostDetails(roomCost, scrollItem);
                            // Both panels stay active together: the locked panel with its captions
                            // emptied or disabled, and the available panel with its own UISprite
                            // hidden.
                            scrollItem.m_ptrGameObjdisable.SetActive(true);
                            scrollItem.m_ptrGameObjdisable.transform.FindChild("lbl_locked").GetComponent<UILabel>().text = string.Empty;
                            scrollItem.m_ptrGameObjdisable.transform.FindChild("lbl_level").GetComponent<UILabel>().enabled = false;
                            scrollItem.m_ptrGameObjenable.SetActive(true);
                            scrollItem.m_ptrGameObjenable.GetComponent<UISprite>().enabled = false;
                            scrollItem.alphaChanged(false);
                        }
                    }
                } else {
                    // Generic rooms follow the same pattern as the expansion-limited branch but
                    // pass 0 to the ScrollItem checks and use the RoomExpansion levels.
                    RoomCost roomCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(m_baseRoomData.roomCode, HUDdisplay.g_icurrentLevel);
                    if (scrollItem.checkMaxLimitReached(m_baseRoomData.roomCode, 0)) {
                        scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                        scrollItem.m_ptrGameObjenable.SetActive(true);
                        scrollItem.m_ptrGameObjdisable.SetActive(false);
                        if (scrollItem.checkRequiresRoomsExist(m_baseRoomData.roomCode)) {
                            scrollItem.enableRequiresRooms(true);
                        } else {
                            scrollItem.enableRequiresRooms(false);
                        }
                        displayCost(scrollItem, m_baseRoomData.roomCode);
                        if (CheckResourcesZero(roomCost)) {
                            Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
                            float percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForPremiumRoomsFromMasterValues();
                            CreateOfferTag(percentage, scrollItem.m_ptrGameObjenable.transform.parent.gameObject);
                        } else {
                            Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
                            float percentage = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForNonPremiumRoomsFromMasterValues();
                            CreateOfferTag(percentage, scrollItem.m_ptrGameObjenable.transform.parent.gameObject);
                        }
                    } else {
                        scrollItem.enableRequiresRooms(false);
                        if (!CheckResourcesZero(roomCost)) {
                            scrollItem.m_ptrdilithiumCost.gameObject.SetActive(false);
                        } else {
                            scrollItem.m_ptrdilithiumCost.gameObject.SetActive(true);
                            scrollItem.disableResourceText(false);
                        }
                        if (!scrollItem.checkForLimitCompletion(m_baseRoomData.roomCode, 0)) {
                            // A positive object limit with the player still below nextUnlockLevel
                            // gives the next-expansion hint on the available panel; otherwise the
                            // item is locked with nextUnlockLevel on the caption.
                            if (roomExpansion.maxObjectsCount > 0) {
                                if (HUDdisplay.g_icurrentLevel < roomExpansion.nextUnlockLevel) {
                                    // This call passes an extra fourth argument, false, which no
                                    // other call in this method passes.
                                    scrollItem.enableUnlocksinNextexpansion(true, m_baseRoomData.roomCode, 0, false);
                                    scrollItem.m_ptrGameObjenable.SetActive(true);
                                    scrollItem.m_ptrGameObjdisable.SetActive(false);
                                } else {
                                    scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                                    scrollItem.m_ptrGameObjenable.SetActive(false);
                                    scrollItem.m_ptrGameObjdisable.SetActive(true);
                                    DisplayLevelrequired(scrollItem, roomExpansion.nextUnlockLevel);
                                }

                            } else {
                                scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                                scrollItem.m_ptrGameObjenable.SetActive(false);
                                scrollItem.m_ptrGameObjdisable.SetActive(true);
                                DisplayLevelrequired(scrollItem, roomExpansion.nextUnlockLevel);
                            }
                            // Either outcome of the maxObjectsCount test records nextUnlockLevel
                            // for the room code.
                            SetUnlocklevelsforScrollItems(m_baseRoomData.roomCode, roomExpansion.nextUnlockLevel);
                        }
                        // Costs are redrawn even when the item was just locked, so the labels
                        // match the current level.
                        displayCost(scrollItem, m_baseRoomData.roomCode);
                    }
                    scrollItem.m_ptrImage.spriteName = m_baseRoomData.roomCode;
                }

            } else {
                // Player below unlockAtLevel: the item is locked with that level on the caption
                // and the same level is recorded.
                Debug.Log(m_baseRoomData.roomCode);
                scrollItem.enableUnlocksinNextexpansion(false, m_baseRoomData.roomCode, 0);
                scrollItem.enableRequiresRooms(false);
                scrollItem.m_ptrGameObjenable.SetActive(false);
                scrollItem.m_ptrGameObjdisable.SetActive(true);
                DisplayLevelrequired(scrollItem, unlocklevel);
                SetUnlocklevelsforScrollItems(m_baseRoomData.roomCode, unlocklevel);
                // Map.m_pszRoomcount is checked with Contains before the cast, so a missing code
                // skips this block; a count of 1 or more for the holodeck code changes the alpha
                // and hides the requires-rooms object.
                if (m_baseRoomData.roomCode == "o1925" && Map.m_pszRoomcount.Contains(m_baseRoomData.roomCode)) {
                    int roomcount = (int)Map.m_pszRoomcount[m_baseRoomData.roomCode];
                    if (roomcount >= 1) {
                        scrollItem.alphaChanged(true);
                        scrollItem.m_ptrRequiresRooms.gameObject.SetActive(false);
                    }
                }

            }
        }
    }
    #endregion

    /// <summary>
    /// Removes this listener from the shared EventHandler; until it is called, the handler keeps
    /// calling this instance's callback.
    /// </summary>
    public void Destroy() {
        UnRegisterEvents();//UN_Register for events subscribed
    }

    /// <summary>
    /// Only command, power and research are tested; badges (dilithium) are ignored, so a
    /// dilithium-only cost returns true.
    /// </summary>
    bool CheckResourcesZero(RoomCost roomcost) {
        if (roomcost.cost.command == 0 && roomcost.cost.power == 0 && roomcost.cost.research == 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds a new AddInGameOffer component to the given object on every call with a positive
    /// percentage and sets its tag at (-70, -138, 0) with scale 0.8.
    /// </summary>
    void CreateOfferTag(float percentage, GameObject _scrollItem) {
        if (percentage > 0) {
            Vector3 OfferPosition = new Vector3(-70f, -138f, 0f);
            _scrollItem.AddComponent<AddInGameOffer>();
            _scrollItem.GetComponent<AddInGameOffer>().CreateOfferTag(false, false, OfferPosition, percentage, Vector3.one * 0.8f);
        }
    }

    /// <summary>
    /// Each of the four resources follows the same steps: set the blink parent to its label,
    /// compute the discounted cost, compare it with the player's stock, then either blink or write
    /// the label.
    /// </summary>
    public void displayHudCostDetails(RoomCost _roomCost, ScrollItem scrollItem, float _percentage = 0) {
        UILabel command = scrollItem.m_ptrUIlabelCommandNo;
        UILabel research = scrollItem.m_ptrUIlabelResearchNo;
        UILabel power = scrollItem.m_ptrUIlabelPowerNo;
        UILabel Dilithium = scrollItem.m_ptrDilithiumLabel;
        GameObject dilithiumCost = scrollItem.m_ptrdilithiumCost;
        // Resource costs show the resource text and hide the dilithium object; dilithium-only
        // costs do the reverse.
        if (!CheckResourcesZero(_roomCost)) {
            dilithiumCost.gameObject.SetActive(false);
            scrollItem.disableResourceText(true);
        } else {
            dilithiumCost.gameObject.SetActive(true);
            scrollItem.disableResourceText(false);
        }
        var cost = _roomCost.cost;
        string Scmd = cost.command.ToString();
        string Sresearch = cost.research.ToString();
        string Spower = cost.power.ToString();
        string SDilithium = cost.badges.ToString();
        // The blink parent is set to this label before the check, and removed again in the
        // affordable case.
        TextBlink.getSharedInstance().setParentObject(command.transform);
        int Cost = int.Parse(Scmd);
        // Example: command 200 at 25 percent gives RoundToInt(200 * 0.75) = 150; negative results
        // are raised to 0.
        float costFloat = float.Parse(Scmd);
        if (_percentage > 0) {
            Cost = Mathf.RoundToInt(costFloat * (1 - (_percentage / 100)));
            if (Cost <= 0) {
                Cost = 0;
            }
        }
        // Only the affordability check uses the discounted value. With 160 command against the 150
        // above, the label is written as "200", the undiscounted string.
        if (HUDdisplay.g_iCommand < Cost) {
            // When the player cannot afford the cost, the label is handed to the blink animation
            // along with the undiscounted cost string.
            TextBlink.getSharedInstance().playBlinkAnimationForRoomStore(Scmd, command);
        } else {
            TextBlink.getSharedInstance().removeParentObject();
            // A zero cost leaves the label empty instead of showing "0".
            if (int.Parse(Scmd) == 0) {
                command.text = string.Empty;
            } else {
                command.text = Scmd;
               
            }
        }
        // Research repeats the command steps against HUDdisplay.g_iResearch.
        TextBlink.getSharedInstance().setParentObject(research.transform);
        Cost = int.Parse(Sresearch);
        costFloat = float.Parse(Sresearch);
        if (_percentage > 0) {
            Cost = Mathf.RoundToInt(costFloat * (1 - (_percentage / 100)));
            if (Cost <= 0) {
                Cost = 0;
            }
        }
        if (HUDdisplay.g_iResearch < Cost) {
            TextBlink.getSharedInstance().playBlinkAnimationForRoomStore(Sresearch, research);
        } else {
            TextBlink.getSharedInstance().removeParentObject();
            if (int.Parse(Sresearch) == 0) {
                research.text = string.Empty;
            } else {
                research.text = Sresearch;
              
            }
        }
        // Power repeats the same steps against HUDdisplay.g_iPower.
        TextBlink.getSharedInstance().setParentObject(power.transform);
        Cost = int.Parse(Spower);
        costFloat = float.Parse(Spower);
        if (_percentage > 0) {
            Cost = Mathf.RoundToInt(costFloat * (1 - (_percentage / 100)));
            if (Cost <= 0) {
                Cost = 0;
            }
        }
        if (HUDdisplay.g_iPower < Cost) {
            TextBlink.getSharedInstance().playBlinkAnimationForRoomStore(Spower, power);
        } else {
            TextBlink.getSharedInstance().removeParentObject();
            if (int.Parse(Spower) == 0) {
                power.text = string.Empty;
            } else {
                power.text = Spower;
                
                
            }
        }
        // Dilithium repeats the steps against HUDdisplay.g_iDilithium, except for the lower bound
        // on the discounted value.
        TextBlink.getSharedInstance().setParentObject(Dilithium.transform);
        Cost = int.Parse(SDilithium);
        costFloat = float.Parse(SDilithium);
        if (_percentage > 0) {
            Cost = Mathf.RoundToInt(costFloat * (1 - (_percentage / 100)));
            if (Cost <= 0) {
                // Unlike the other resources, a discounted dilithium cost never drops below 1: a
                // badge cost of 1 at 60 percent rounds to 0 and is raised to 1.
                Cost = 1;
            }
        }
        // With no percentage, a badge cost of 0 blinks only if the player's dilithium is negative;
        // otherwise the label is left empty.
        if (HUDdisplay.g_iDilithium < Cost) {
            TextBlink.getSharedInstance().playBlinkAnimationForRoomStore(SDilithium, Dilithium);
        } else {
            TextBlink.getSharedInstance().removeParentObject();
            if (int.Parse(SDilithium) == 0) {
                Dilithium.text = string.Empty;
            } else {
                Dilithium.text = SDilithium;
                
                
            }
        }
    }


}
