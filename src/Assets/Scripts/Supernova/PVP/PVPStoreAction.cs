/*
 * Runs a PvP store screen. Button handlers play sounds and fire events. The shared EVENT_FIRST
 * event is treated as a tap: it raycasts under the pointer, and a tagged store item's "code" label
 * is split into category and item codes kept in fields. Ship tickets and card packs pass
 * guild-lock and cost checks before a yes/no popup. AcceptClick then charges the cost through
 * HUDdisplay and records the purchase in SessionManager. For packs it builds a shuffled card list,
 * starts a pack animation, and shows the cards in pages of up to six until ClosebuttonAction tears
 * everything down. The tap must set the code fields before OnClickPurchase, AcceptClick or the
 * reveal read them.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 
/// Class: PVPStoreAction
/// 
/// Description: Extends the MonoBehaviour Class
/// 
/// </summary>
public class PVPStoreAction : MonoBehaviour, IEventListener
{	
    /// <summary>
    /// Static flag that other code can read. ClosebuttonAction sets it to true after a card reveal,
    /// and OnClickExit and OnDestroy set it back to false.
    /// </summary>
    public static bool isFromPvPStore = false;
    /// <summary>
    /// 1-based position in the pack's cardsPerPurchase cycle for the current purchase. It wraps
    /// back to 1 once it passes the last entry.
    /// </summary>
    private int purchasedCount = 1;
    /// <summary>
    /// Purchases of the same pack, counting the current one. It is compared against MAX_PERCENTAGE
    /// / probabilityPercentage for the special card, and it stretches the delay before the close
    /// button appears.
    /// </summary>
    private int noOfTimesPurchased = 1;
    /// <summary>
    /// Shuffled cards for the current pack purchase. Only the first _cardsToGive entries are saved
    /// and shown. ClosebuttonAction clears the list.
    /// </summary>
    List<CardsInfo> _cards = new List<CardsInfo>();
    /// <summary>
    /// Number of cards the current pack gives. It is parsed from cardsPerPurchase, then capped at
    /// the number of cards actually drawn. If a pack has no cardsPerPurchase entries, the previous
    /// value is kept.
    /// </summary>
    int _cardsToGive = 1;
    /// <summary>
    /// Cast to int, SIX gives 6, the largest number of cards laid out on one page of the reveal
    /// panel.
    /// </summary>
    enum CARDS_COUNT
    {
        ZERO=0,
        ONE,
        TWO,
        THREE,
        FOUR,
        FIVE,
        SIX
    }
    private int cardsToCreate = 6;
    /// <summary>
    /// Full code text read from the tapped item's "code" label. OnClickPurchase passes it unchanged
    /// to HashTableRetrieval.
    /// </summary>
    private string storeItemCode = string.Empty;
    /// <summary>
    /// Second non-empty part of storeItemCode after splitting on '-'. It is used as the key into
    /// the category's "entities" table and to name the pack animation prefab.
    /// </summary>
    private string _itemCode = string.Empty;
    /// <summary>
    /// First part of storeItemCode. AcceptClick and the tap handler switch on it to choose the
    /// ship, ship-ticket or card-pack path.
    /// </summary>
    private string _categoryCode = string.Empty;
    /// <summary>
    /// A collider must carry one of these two tags for GetStoreItemButtonObject to return it.
    /// </summary>
    private const string ITEM_TAG = "PvPStoreItem";
    private const string ITEM_INFO_TAG = "PvPStoreItemInfo";
    /// <summary>
    /// Divided by a pack's probabilityPercentage to get how many purchases earn a special card; for
    /// example, 25 gives 100 / 25 = 4.
    /// </summary>
    private int MAX_PERCENTAGE = 100;
    /// <summary>
	/// The gameCamera variable
	/// </summary>
	private Camera gameCamera;
    private Timer m_ptrTimer;
    private Timer m_ptrCardsShownTimer;
    private GameObject storeItem;
    /// <summary>
    /// Card reveal panel instance. ShowCardsPanel builds it only while it is null, and
    /// ClosebuttonAction destroys it and sets it back to null, so each purchase gets a fresh panel.
    /// </summary>
    public GameObject cardsPanel;
    /// <summary>
    /// Seconds between successive cards appearing, and the duration of each card's position and
    /// scale tween.
    /// </summary>
    private float ANIM_TIME = 0.25f;
    /// <summary>
    /// Pack-opening animation object. OnClickOK creates it only when it is null; ClosebuttonAction
    /// destroys it and clears the reference.
    /// </summary>
    public GameObject cardsAnimation;
    /// <summary>
    /// Grid that holds the card objects inside cardsPanel. It is set in ShowCardsPanel and must
    /// exist before DestroyCards or CreateCards run.
    /// </summary>
    private GameObject scrollViewGridObject;
    private int specialCardIndextoAdd;
    /// <summary>
    /// Per-type random subsets drawn in AcceptClick. Each can be null, which the count checks treat
    /// as zero cards.
    /// </summary>
    private List<CardsInfo> _randomeAttackCards;
    private List<CardsInfo> _randomeRepairCards;
    private List<CardsInfo> _randomeManeuverCards;
    /// <summary>
    /// Number of cards beyond six that go on the second page. It stays unchanged when a pack gives
    /// six or fewer, and ClosebuttonAction resets it to 0.
    /// </summary>
    int cardsToShow;
    /// <summary>
    /// Card count of the page being laid out. CreateCards passes it to SetCardPosition to choose
    /// the layout.
    /// </summary>
    int noOfCardsToSetPosition;
    int count;

	/* * *
	 * METHODS
	 * * */
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () 
	{  
		// The raycasts in GetStoreItemButtonObject and in the EVENT_FIRST handler need this
		// camera. Listeners are registered only after it is found, so no tap event can arrive
		// while it is still null.
		gameCamera = GameObject.Find ("GameUI/Camera").camera;
		RegisterEvents();
	}

    private void Update()
    {
    }

	/// <summary>
	/// Plays the prompt and window-open sounds, then asks the event system to show the main store.
	/// </summary>
	public void OnClickFederationExchange()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_STORE);
	}
	public void OnEnable()
	{
		// Runs each time the object is enabled and makes the device back button act like
		// OnClickExit. The delegate is bound by method name, so renaming OnClickExit breaks it.
		// OnClickOK and the reveal coroutines later replace this back-button delegate.
		EventDelegate del = new EventDelegate(this, "OnClickExit");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(del);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_CDRP_BUTTONS);
	}
	public void OnClickExit()
	{
        // In PvP mode this returns the UI to the PvP battle state and re-applies the PvP
        // controller's current state. It refreshes deck ship details and rebuilds the card
        // inventory lists when that screen is current. Outside PvP it fires the empty-room exit
        // event instead.
        isFromPvPStore = false;
        if (MainDriver.m_bisPVP)
		{
            UIController.GetSharedInstance().SetState(UIController.EUIState.PVPBattle);
            PVP_UIController.GetSharedInstance().SetState(PVP_UIController.GetSharedInstance().GetState());
            DeckCreationMenuAction.UpdateDeckShipDetails();
            if (PVP_UIController.GetSharedInstance().GetState() == PVP_UIController.EUIState.CardsInventory)
            {
                PVP_MainDriver.GetSharedInstance().m_cardSelection.CreateCardsInInventory();
                PVP_MainDriver.GetSharedInstance().m_cardSelection.PopulateCardsSelectionList();
            }
            PVP_UIController.GetSharedInstance().Resetbackevent();
        }
        else
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMPANEL_EXIT);
        }
        // The two PvP bundles are released only outside PvP mode. OnClickOK loads the pack
        // animation from the PVP_CARDSINFO bundle.
        if (!MainDriver.m_bisPVP)
        {
            BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, false);
            BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, false);
        }
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
	}
	/// <summary>
	/// Ships and Cards tabs only play a sound and fire their own empty-room events; the listeners
	/// of those events decide what changes.
	/// </summary>
	public void OnClickShips()
	{        
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK_PVP_SHIPS);
	}
	public void OnClickCards()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK_PVP_CARDS);
	}
    public void OnClickInfo()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        // Expects the pointer to be over a tagged collider. The hit object's parent is taken as
        // the item root, because it holds the "code" child read by SetStoreItemCodeAndCategory.
        storeItem = GetStoreItemButtonObject(Input.mousePosition).transform.parent.gameObject;
        Debug.Log("InfoClick: " + storeItem.name);
        SetStoreItemCodeAndCategory(storeItem);
        Hashtable hash = new Hashtable();
        hash.Add("code", _itemCode);
        hash.Add("categoryCode", _categoryCode);
        // Ship tickets have their own info screen; every other category uses the general store
        // info event. Both receive the item code and category code.
        if (_categoryCode == Const.PVP_SHIP_TICKET_CATEGORY_CODE)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_PVP_STORE_SHIPS_TICKET_INFO, hash);
        }
        else
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_PVP_STORE_INFO, hash);
        }        
    }
    /// <summary>
    /// Looks up the ticket by "category-item". It takes the part after the first '-' in
    /// linkedToGuild and finds that code's index in MainDriver's Guild list. The ticket is locked
    /// when the current guild is below that index and the guild code is not in the reached list.
    /// Example: current guild 1 and required index 3 gives 2 &lt; 4, so the popup says battle group
    /// 4. If the code is not found, FindIndex returns -1 and the test is 2 &lt; 0, so the ticket is
    /// not locked.
    /// </summary>
    private void OnClickShipTicket()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
        Hashtable hash = new Hashtable();
        hash.Add("code", _itemCode);
        hash.Add("categoryCode", _categoryCode);
        ShipTicketInfo tempShipTicketInfo = new ShipTicketInfo(HashTableRetrieval.GetHashTableFromStringCode(_categoryCode + "-" + _itemCode));
        Cost yetToPurchaseCost = tempShipTicketInfo.cost;
        string guildReq = tempShipTicketInfo.linkedToGuild;
        int guildIndex = MainDriver.GetSharedInstance().Guild.FindIndex(x => x.code == guildReq.Split('-')[1]);

        int nextGuild = SessionManager.SharedInstance().GetCurrentGuild();
        nextGuild++;
        if (nextGuild < guildIndex + 1 && !SessionManager.SharedInstance().GetGuildsReachedData().Contains(guildReq.Split('-')[1]))
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
            UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("ITEM LOCKED", "You must reach battle group " + (guildIndex + 1) + " to unlock this item.", "OK");
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning);
            return;
        }
        // The ticket is unlocked, so the ship details screen opens with the same code and category
        // hash.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_PVP_STORE_SHIPS_SCREEN_DETAILS, hash);
    }
    /// <summary>
    /// Splits the label text on '-' with empty entries removed. For example, "A-B" and "A--B" both
    /// give category "A" and item "B". The label must hold at least two non-empty parts for index 1
    /// to exist.
    /// </summary>
    private void SetStoreItemCodeAndCategory(GameObject _storeItem)
    {
        char[] splitChar = new char[] { '-' };
        storeItemCode = _storeItem.transform.FindChild("code").GetComponent<UILabel>().text;
        _categoryCode = GetSplitString(storeItemCode, splitChar)[0];
        _itemCode = GetSplitString(storeItemCode, splitChar)[1];        
    }
	/// <summary>
	/// Registers the events.
	/// </summary>
	public void RegisterEvents()
	{
		// Start calls this and OnDestroy calls UnRegisterEvents. The two lists must name the same
		// three events so no listener outlives the component.
		EventHandler.SharedInstance().AddListener( EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener( EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_CARDS_PACK_ANIMITION_COMPLETED, this);
	}
	
	/// <summary>
	/// Un-registers the events.
	/// </summary>
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CARDS_PACK_ANIMITION_COMPLETED, this);
	}
	
	/// <summary>
	/// Event_s the handler_ callback.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="data">Data.</param> 
    public void Event_Handler_Callback(EventId type, System.Object data)
	{
		// EVENT_FIRST is handled as a tap on this screen; the other two events come from timers
		// and the pack animation.
		switch(type)
		{
            case EventId.EVENT_FIRST:
                // Only ship tickets and card packs react to a store item tap. A pack passes its
                // "itemName" label text into the confirmation message. A tap on an item of any
                // other category does nothing here.
                storeItem = GetStoreItemButtonObject(Input.mousePosition);
                if (storeItem != null)
                {
                    SetStoreItemCodeAndCategory(storeItem);
                    if (_categoryCode == Const.PVP_SHIP_TICKET_CATEGORY_CODE)
                    {
                        OnClickShipTicket();
                    }
                    else if (_categoryCode == Const.PVP_CARDSPACK_CATEGORY_CODE)
                    {
                        OnClickPurchase(storeItem.transform.FindChild("itemName").GetComponent<UILabel>().text);
                    }
                }
                // This second raycast runs whether or not a store item was hit. It looks for the
                // reveal panel's Left and Right arrows. Left restarts the first page and Right
                // shows the overflow page, both as coroutines run by MainDriver.
                Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    if (hit.collider)
                    {
                        if (hit.collider.name == "Left")
                        {
                            MainDriver.GetSharedInstance().StartExternalCoroutine(ShowCards());

                        }
                        else if (hit.collider.name == "Right")
                        {
                            MainDriver.GetSharedInstance().StartExternalCoroutine(ShowRemainingCards());

                        }
                    }
                }
                break;
            // No action is taken for timer destruction; the case only keeps the event from falling
            // through to other handling.
            case EventId.EVENT_TIMER_DESTROYED:				

			    break;
            // When the pack animation finishes, the card reveal panel is built.
            case EventId.EVENT_CARDS_PACK_ANIMITION_COMPLETED:
                ShowCardsPanel();
                break;
		}
	}
    /// <summary>
    /// Only the nearest collider along the ray is checked. An untagged collider in front of a store
    /// item therefore returns null, just as a miss does.
    /// </summary>
    public GameObject GetStoreItemButtonObject(Vector2 touchPos)
    {
        Ray ray = gameCamera.ScreenPointToRay(touchPos);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            if (hit.collider)
            {
                if (hit.collider.tag == ITEM_TAG || hit.collider.tag == ITEM_INFO_TAG)
                {
                    Debug.Log(" <hit> " + hit.collider.gameObject.name);
                    return hit.collider.gameObject;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Builds a ShipsInfo for every entry of the PvP ships entity group and keeps those whose
    /// belongsToGuild string equals the ticket's linkedToGuild exactly. The result follows
    /// Hashtable key order, which is not sorted.
    /// </summary>
    private List<ShipsInfo> GetShipsBasedOnGuild(string _ticketCode)
    {
        ShipTicketInfo st = new ShipTicketInfo(HashTableRetrieval.GetHashTableFromStringCode(_ticketCode));
        Hashtable shipsList = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
        List<ShipsInfo> _shipDatas = new List<ShipsInfo>();

        foreach (string shipCode in shipsList.Keys)
        {
            ShipsInfo shipinfo = new ShipsInfo(shipsList[shipCode] as Hashtable);

            if (shipinfo.belongsToGuild == st.linkedToGuild)
            {
                _shipDatas.Add(shipinfo);
            }
        }
        return _shipDatas;
    }
    /// <summary>
    /// Reads the cost from the first element of the item's "cost" list, using the inner "cost"
    /// table, or Cost.zero when the key is absent. storeItemCode must already hold the tapped
    /// item's code. The popup is prepared first so that every branch below can show a message.
    /// </summary>
    public void OnClickPurchase(string itemName)
    {
        UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
        UIController.GetSharedInstance().GetPopupSharedInstance().Init();
        Cost yetToPurchaseCost;
        Hashtable categoryTypesHash = HashTableRetrieval.GetHashTableFromStringCode(storeItemCode);
        yetToPurchaseCost = categoryTypesHash.Contains("cost") ? new Cost(((Hashtable)((ArrayList)categoryTypesHash["cost"])[0])["cost"] as Hashtable) : Cost.zero;

        // Ship checks run in this order: a dilithium cost (badges) while dilithium use is off
        // shows the restricted popup; no positive cost shows "Coming Soon"; then the guild lock;
        // then whether the ship is already owned. Each failure returns before the confirmation.
        if (categoryTypesHash != null && categoryTypesHash["categoryCode"].ToString() == Const.PVP_SHIPS_CATEGORY_CODE)
        {
            if (yetToPurchaseCost.badges > 0 && !UIController.GetSharedInstance().isDilithiumUsageOn)
            {   
                UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
                return;
            }
            if (yetToPurchaseCost.fleetBadges <= 0 && yetToPurchaseCost.badges <= 0)
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("ITEM LOCKED", "Coming Soon.", "OK");
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning);
                return;
            }
            
            // Same guild lock as OnClickShipTicket, but read from the item's belongsToGuild value.
            string guildReq = categoryTypesHash["belongsToGuild"].ToString();
            int guildIndex = MainDriver.GetSharedInstance().Guild.FindIndex(x => x.code == guildReq.Split('-')[1]);

            int nextGuild = SessionManager.SharedInstance().GetCurrentGuild();
            nextGuild++;
            if (nextGuild < guildIndex + 1 && !SessionManager.SharedInstance().GetGuildsReachedData().Contains(guildReq.Split('-')[1]))
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("ITEM LOCKED", "You must reach battle group " + (guildIndex + 1) + " to unlock this item.", "OK");
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning);
                return;
            }

            // Ships can be owned only once, so an owned ship code stops the purchase here.
            if (SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode(_itemCode))
            {                
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("PURCHASED", "You have purchased already.", "OK");                
                return;
            }
            

        }
        else if (categoryTypesHash != null && categoryTypesHash["categoryCode"].ToString() == Const.PVP_CARDSPACK_CATEGORY_CODE)
        {
            // Card packs get the same dilithium and zero-cost checks but no ownership check, so
            // they can be bought repeatedly. The guild lock applies only when the pack's table has
            // a "belongsToGuild" key.
            if (yetToPurchaseCost.badges > 0 && !UIController.GetSharedInstance().isDilithiumUsageOn)
            {    
                UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
                return;
            }
            if (yetToPurchaseCost.fleetBadges <= 0 && yetToPurchaseCost.badges <= 0)
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("ITEM LOCKED", "Coming Soon.", "OK");
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning);
                return;
            }
            if (categoryTypesHash.Contains("belongsToGuild"))
            {
                string guildReq = categoryTypesHash["belongsToGuild"].ToString();
                int guildIndex = MainDriver.GetSharedInstance().Guild.FindIndex(x => x.code == guildReq.Split('-')[1]);
                int nextGuild = SessionManager.SharedInstance().GetCurrentGuild();
                nextGuild++;
                if (nextGuild < guildIndex + 1 && !SessionManager.SharedInstance().GetGuildsReachedData().Contains(guildReq.Split('-')[1]))
                {
                    UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("ITEM LOCKED", "You must reach battle group " + (guildIndex + 1) + " to unlock this item.", "OK");
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning);
                    return;
                }
                
            }
        }
        // Applies the master-values discount percentage to the price shown in the message.
        // Example: 50 at 10% gives RoundToInt(45.0) = 45, and 25 at 10% gives 22.5, which Unity
        // rounds to the even value 22. A result of 0, such as 1 at 60%, is raised to 1.
        float discountPercentage = MasterValuesController.GetSharedInstance().GetCardsPackPurchaseDiscountPercentageFromMasterValues();
        string message = String.Empty;
        // Dilithium (badges) takes precedence. The fleet-badge price appears only when the item
        // has no dilithium cost.
        if (yetToPurchaseCost.badges > 0)
        {
            int total = yetToPurchaseCost.badges;
            float number = yetToPurchaseCost.badges;
            if (discountPercentage > 0)
            {
                total = Mathf.RoundToInt(number * (1f - (discountPercentage / 100f)));
                if (total <= 0) total = 1;
            }
            message = "Are you sure you want to purchase " + itemName + " for " + total + " dilithium?";
        }
        else if (yetToPurchaseCost.fleetBadges > 0)
        {
            int total = yetToPurchaseCost.fleetBadges;
            float number = yetToPurchaseCost.fleetBadges;
            if (discountPercentage > 0)
            {
                total = Mathf.RoundToInt(number * (1f - (discountPercentage / 100f)));
                if (total <= 0) total = 1;
            }
            message = "Are you sure you want to purchase " + itemName + " for " + total + " badges?";
        }
            // YES calls AcceptClick and NO calls CancelClick. For a category other than the two
            // checked above with no positive cost, the message stays empty.
            EventDelegate accept = new EventDelegate(new EventDelegate.Callback(AcceptClick));
            EventDelegate cancel = new EventDelegate(new EventDelegate.Callback(CancelClick));

            UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("PURCHASE CONFIRMATION", message, accept, cancel, "YES", "NO");
        
    }
    /// <summary>
    /// Only dismisses the popup; no store state changes.
    /// </summary>
    public void CancelClick()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
    }
    /// <summary>
    /// Dismisses the confirmation first, then branches on _categoryCode, which still holds the
    /// value from the tap that opened it.
    /// </summary>
    public void AcceptClick()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
        switch (_categoryCode)
        {
            case Const.PVP_SHIPS_CATEGORY_CODE:
                // Re-reads the cost from the PvP ships entity group keyed by _itemCode, falling
                // back to Cost.zero when the item is missing or has no cost. This check uses no
                // discount.
                Hashtable eBundleDetailsHash0 = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
                Cost yetToPurchaseCost = Cost.zero;
                if (eBundleDetailsHash0.Contains(_itemCode))
                {
                    yetToPurchaseCost = ((Hashtable)eBundleDetailsHash0[_itemCode]).Contains("cost") ? new Cost(((Hashtable)((ArrayList)((Hashtable)eBundleDetailsHash0[_itemCode])["cost"])[0])["cost"] as Hashtable) : Cost.zero;
                }
                ShipsInfo purchasedShip = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode(_categoryCode + "-" + _itemCode));

                if (IsCostSufficient(yetToPurchaseCost))
                {
                    // Charges the cost: the command, research, power, dilithium and fleet-badge
                    // parts of the cost are passed to the HUD.
                    HUDdisplay.ChangeCostValues(false, yetToPurchaseCost.command, yetToPurchaseCost.research, yetToPurchaseCost.power, yetToPurchaseCost.badges, 0, yetToPurchaseCost.fleetBadges);
                    // Adds the ship to the session. In PvP mode it also creates the ship in the
                    // ship selection so it can be picked at once.
                    SessionManager.SharedInstance().AddSelectedship(purchasedShip);
                    CreatePurchaseSuccessfullPopUp("Congratulations! " + purchasedShip.label + " has been added to your fleet.");
                    if (MainDriver.m_bisPVP)
                    {
                        PVP_MainDriver.GetSharedInstance().m_ShipSelection.CreateNewShip(purchasedShip.code,purchasedShip.uniqueID);
                    }

                    // Refreshes every store item's cost display, then marks the bought item and
                    // updates the bottom bars of the room info and ship info panels, found by
                    // fixed child paths.
                    UnlockPVPStoreItem.GetSharedInstance().UpdatePvPStoreItemsCostDetails();
                    UnlockPVPStoreItem.GetSharedInstance().SetItemDataAfterPurchased(storeItem, new PVPStoreItemData((Hashtable)eBundleDetailsHash0[_itemCode]));
                    GameObject bg = UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_06").gameObject;
                    GameObject bg1 = UIController.GetSharedInstance().m_ptrPvPStoreShipInfo.transform.FindChild("LabBottom/BottomPannel_03").gameObject;
                    UIController.GetSharedInstance().SetPvPStoreInfoDataAfterPurchased((Hashtable)eBundleDetailsHash0[_itemCode], bg, yetToPurchaseCost);
                    UIController.GetSharedInstance().SetPvPStoreShipInfoDataAfterPurchased((Hashtable)eBundleDetailsHash0[_itemCode], bg1, yetToPurchaseCost);
                    // The analytics record holds the ship, its dilithium cost, the current guild
                    // label, the user id and the level.
                    Hashtable ht = new Hashtable();
                    ht.Add("Item_name", purchasedShip.label);
                    ht.Add("Item_code", purchasedShip.code);
                    ht.Add("Category", purchasedShip.categoryCode);
                    ht.Add("Dilithiumcost", yetToPurchaseCost.badges.ToString());
                    ht.Add("Guildname", (MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetCurrentGuildIndex()].label));
                    ht.Add("Username", DownloadContentManager.getInstance().getSKUserID());
                    ht.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "PVPShip_Purchase", ht);
                }
                else
                {
                    // The failure title and message depend on which currency the item costs. With
                    // no positive cost it is reported as locked.
                    string message = string.Empty;
                    string title = "NOT ENOUGH RESOURCES";
                    if (yetToPurchaseCost.badges > 0)
                    {
                        message = "Please acquire more Dilithium to purchase this ship.";
                    }
                    else if (yetToPurchaseCost.fleetBadges > 0)
                    {
                        message = "Please acquire more Badges to purchase this ship.";
                    }
                    else if (yetToPurchaseCost.fleetBadges <= 0 && yetToPurchaseCost.badges <= 0)
                    {
                        title = "ITEM LOCKED";
                        message = "Coming Soon.";
                    }

                    CreatePurchaseFailedPopUp(title, message);
                }
                break;

            case Const.PVP_CARDSPACK_CATEGORY_CODE:
                // Same cost lookup as the ship case, but from the card-pack entity group. The
                // discount is applied both to the funds check and to the amount charged.
                Hashtable eBundleDetailsHash = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_CARDSPACK_CATEGORY_CODE])["entities"];
                Cost yetToPurchaseCost1 = Cost.zero;
                if (eBundleDetailsHash.Contains(_itemCode))
                {
                    yetToPurchaseCost1 = ((Hashtable)eBundleDetailsHash[_itemCode]).Contains("cost") ? new Cost(((Hashtable)((ArrayList)((Hashtable)eBundleDetailsHash[_itemCode])["cost"])[0])["cost"] as Hashtable) : Cost.zero;
                }
                CardsPackInfo purchasedPack = new CardsPackInfo(HashTableRetrieval.GetHashTableFromStringCode(_categoryCode + "-" + _itemCode));
                float discountValue = MasterValuesController.GetSharedInstance().GetCardsPackPurchaseDiscountPercentageFromMasterValues();
                if (IsCostSufficient(yetToPurchaseCost1, discountValue))
                {
                    // Only one currency is charged, and the other is passed as 0. Example: 30
                    // dilithium at 20% gives RoundToInt(24.0) = 24 charged.
                    int discountApplied = 0;
                    int fleetBadgeDiscountApplied = 0;
                    if (yetToPurchaseCost1.badges > 0)
                    {
                        discountApplied = yetToPurchaseCost1.badges;
                        float number = yetToPurchaseCost1.badges;
                        if (discountValue > 0)
                        {
                            discountApplied = Mathf.RoundToInt(number * (1f - (discountValue / 100f)));
                        }
                    }
                    else if (yetToPurchaseCost1.fleetBadges > 0)
                    {
                        fleetBadgeDiscountApplied = yetToPurchaseCost1.fleetBadges;
                        float number = yetToPurchaseCost1.fleetBadges;
                        if (discountValue > 0)
                        {
                            fleetBadgeDiscountApplied = Mathf.RoundToInt(number * (1f - (discountValue / 100f)));
                        }
                    }
                    HUDdisplay.ChangeCostValues(false, yetToPurchaseCost1.command, yetToPurchaseCost1.research, yetToPurchaseCost1.power, discountApplied, 0, fleetBadgeDiscountApplied);

                    // Both counters are read from the session and increased by one for this
                    // purchase. Example: with cardsPerPurchase ["3","5"] and a stored count of 2,
                    // purchasedCount becomes 3, which exceeds the length 2 and wraps to 1, so 3
                    // cards are given.
                    noOfTimesPurchased = SessionManager.SharedInstance().GetNumberOfTimesPurchasedSameCardsPack(purchasedPack.code);
                    noOfTimesPurchased++;
                    purchasedCount = SessionManager.SharedInstance().GetSameCardsPackPurchasedCount(purchasedPack.code);
                    purchasedCount++;
                    if (purchasedPack.cardsPerPurchase != null)
                    {
                        if (purchasedPack.cardsPerPurchase.Length < purchasedCount)
                        {
                            purchasedCount = 1;
                        }
                    }

                    if (purchasedPack.cardsPerPurchase != null && purchasedPack.cardsPerPurchase.Length > 0)
                    {
                        // Index purchasedCount - 1 picks this purchase's entry. Each entry must
                        // parse as an int.
                        _cardsToGive = int.Parse(purchasedPack.cardsPerPurchase[purchasedCount - 1]);
                    }
                    Debug.Log("Before _cardsToGive: " + _cardsToGive);

                    // The counters are saved before the cards are drawn. The special-card branch
                    // below may save them again with the purchase count reset to 0.
                    SessionManager.SharedInstance().AddCardsPack(purchasedPack.code, noOfTimesPurchased, purchasedCount);

                    // Candidates are the cards at the pack's levels, split by type with rare cards
                    // excluded. The Defense type supplies the maneuver share.
                    List<CardsInfo> purchasedCards = MainDriver.GetSharedInstance().GetCardsBasedOnCardsLevels(purchasedPack.cardLevels);
                    List<CardsInfo> _attackCards = GetCardsBasedOnType(purchasedCards, CardsInfo.CardType.Attack);
                    List<CardsInfo> _repairCards = GetCardsBasedOnType(purchasedCards, CardsInfo.CardType.Repair);
                    List<CardsInfo> _maneuverCards = GetCardsBasedOnType(purchasedCards, CardsInfo.CardType.Defense);
                   
                    // Each type gets a random subset whose size is its percentage of _cardsToGive,
                    // so _cardsToGive must be set before these calls.
                    _randomeAttackCards = GetRandomeCardsBasedOnPercentage(purchasedPack.attackCardsPercentage, _attackCards);
                    _randomeRepairCards = GetRandomeCardsBasedOnPercentage(purchasedPack.repairCardsPercentage, _repairCards);
                    _randomeManeuverCards = GetRandomeCardsBasedOnPercentage(purchasedPack.maneuverCardsPercentage, _maneuverCards);
                    int attackCardsCount = 0;
                    int repairCardsCount = 0;
                    int maneuverCardsCount = 0;
                    if (_randomeAttackCards != null)
                    {
                        attackCardsCount = _randomeAttackCards.Count;
                    }
                    if (_randomeRepairCards != null)
                    {
                        repairCardsCount = _randomeRepairCards.Count;
                    }
                    if (_randomeManeuverCards != null)
                    {
                        maneuverCardsCount = _randomeManeuverCards.Count;
                    }
                    // Caps the card count at what was drawn. Example: 5 cards at 10/10/80 gives
                    // 0.5, 0.5 and 4.0. Each 0.5 is at most 0.6 and drops to 0, so the draw is 0 +
                    // 0 + 4 and _cardsToGive becomes 4.
                    if (_cardsToGive > (attackCardsCount+ repairCardsCount+ maneuverCardsCount))
                    {
                        _cardsToGive = attackCardsCount + repairCardsCount + maneuverCardsCount;
                    }
                    Debug.Log("After _cardsToGive: " + _cardsToGive);
                    // Clears the cards from any earlier purchase before this one's are added.
                    if (_cards.Count > 0)
                    {
                        _cards.Clear();
                    }
                    for (int i = 0; i < attackCardsCount; i++)
                    {
                        _cards.Add(_randomeAttackCards[i]);
                    }
                    for (int i = 0; i < repairCardsCount; i++)
                    {
                        _cards.Add(_randomeRepairCards[i]);
                    }
                    for (int i = 0; i < maneuverCardsCount; i++)
                    {
                        _cards.Add(_randomeManeuverCards[i]);
                    }
                    // Sorting by a fresh random Guid shuffles the list, so cards are not grouped
                    // by type when the first _cardsToGive are taken.
                    _cards = _cards.OrderBy(x => Guid.NewGuid()).ToList();

                    // A special card is added once the purchase count reaches 100 /
                    // probabilityPercentage. Example: 25% gives 4, so the 4th purchase qualifies,
                    // and the count is saved as 0 so the cycle starts again.
                    if (purchasedPack.probabilityPercentage > 0)
                    {
                        
                            if ((MAX_PERCENTAGE / purchasedPack.probabilityPercentage) <= noOfTimesPurchased)
                            {
                                Debug.Log("Number of Times Purchsed: " + noOfTimesPurchased);
                                SessionManager.SharedInstance().AddCardsPack(purchasedPack.code, 0, purchasedCount);
                                int specialPackCount = purchasedPack.specialCards.Count;
                                // The integer form of Random.Range excludes its upper bound, so
                                // any index from 0 to specialPackCount - 1 can be chosen.
                                specialCardIndextoAdd = UnityEngine.Random.Range(0, specialPackCount);
                                if (purchasedPack.specialCards[specialCardIndextoAdd] != null && purchasedPack.specialCards[specialCardIndextoAdd].code.Length > 0)
                                {
                                    if (_cards.Count > 0)
                                    {
                                        // One random card is removed to make room. The upper bound
                                        // is Count - 1 and is excluded, so the last card is never
                                        // the one removed. The special card is then added at the
                                        // end of the list.
                                        _cards.RemoveAt(UnityEngine.Random.Range(0, _cards.Count - 1));
                                    }
                                    _cards.Add(purchasedPack.specialCards[specialCardIndextoAdd]);
                                }
                            }
                        
                    }

                    // Saves up to _cardsToGive cards from the front of the shuffled list.
                    SaveCards(_cards);
                    Debug.Log("Number of Times Purchsed: " + SessionManager.SharedInstance().GetNumberOfTimesPurchasedSameCardsPack(purchasedPack.code));
                    

                    // OK on this popup starts the pack animation through OnClickOK.
                    CreatePurchaseSuccessfullPopUpForCards("Congratulations! " + purchasedPack.label + " has been added to your deck.");

                    UnlockPVPStoreItem.GetSharedInstance().UpdatePvPStoreItemsCostDetails();
                    UnlockPVPStoreItem.GetSharedInstance().SetItemDataAfterPurchased(storeItem, new PVPStoreItemData((Hashtable)eBundleDetailsHash[_itemCode]));
                    // Clears associatedCards on the local pack object built from the lookup.
                    purchasedPack.associatedCards.Clear();
                    GameObject bg = UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_06").gameObject;
                    UIController.GetSharedInstance().SetPvPStoreInfoDataAfterPurchased((Hashtable)eBundleDetailsHash[_itemCode], bg, yetToPurchaseCost1);                    
                    Hashtable ht = new Hashtable();
                    ht.Add("Item_name", purchasedPack.label);
                    ht.Add("Item_code", purchasedPack.code);
                    ht.Add("Category", purchasedPack.categoryCode);
                    // Only the currency that was actually charged is logged, with its discounted
                    // amount.
                    if (discountApplied > 0)
                    {
                        ht.Add("Dilithiumcost", discountApplied.ToString());
                    }
                    else if (fleetBadgeDiscountApplied > 0)
                    {
                        ht.Add("FleetBadges", fleetBadgeDiscountApplied.ToString());
                    }
                    ht.Add("Guildname", (MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetCurrentGuildIndex()].label));
                    ht.Add("Username", DownloadContentManager.getInstance().getSKUserID());
                    ht.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "PvPCardPack_Purchase", ht);
                }
                else
                {
                    string message = string.Empty;
                    string title = "NOT ENOUGH RESOURCES";
                    if (yetToPurchaseCost1.badges > 0)
                    {
                        message = "Please acquire more Dilithium to purchase this cards pack.";
                    }
                    else if (yetToPurchaseCost1.fleetBadges > 0)
                    {
                        message = "Please acquire more Badges to purchase this cards pack.";
                    }
                    else if (yetToPurchaseCost1.fleetBadges <= 0 && yetToPurchaseCost1.badges <= 0)
                    {
                        title = "ITEM LOCKED";
                        message = "Coming Soon.";
                    }
                    CreatePurchaseFailedPopUp(title, message);
                }
                break;

            default:
                break;

        }
    }

    /// <summary>
    /// A ship purchase gets a single OK button. Its delegate only dismisses the popup, and the
    /// second button has no delegate.
    /// </summary>
    private void CreatePurchaseSuccessfullPopUp(string description)
    {
        UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
        UIController.GetSharedInstance().GetPopupSharedInstance().Init();
        EventDelegate okDelegate = new EventDelegate(new EventDelegate.Callback(OnClickPurchaseSuccessfulOk));
        UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("PURCHASE SUCCESSFUL", description, okDelegate, null, "OK", string.Empty);
    }

    public void OnClickPurchaseSuccessfulOk()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
    }

    /// <summary>
    /// Prepares the shared popup, shows a single-button message and plays the warning sound.
    /// </summary>
    private void CreatePurchaseFailedPopUp(string title, string description)
    {
        UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
        UIController.GetSharedInstance().GetPopupSharedInstance().Init();
        UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(title, description, "OK");
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning);
    }

    /// <summary>
    /// The card-pack version sends OK to OnClickOK, which starts the reveal. The second button gets
    /// the no-op OnClickEmpty and an empty label.
    /// </summary>
    private void CreatePurchaseSuccessfullPopUpForCards(string description)
    {
        UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
        UIController.GetSharedInstance().GetPopupSharedInstance().Init();
        EventDelegate okDelegate = new EventDelegate(new EventDelegate.Callback(OnClickOK));
        EventDelegate emptyDelegate = new EventDelegate(new EventDelegate.Callback(OnClickEmpty));
        UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("PURCHASE SUCCESSFUL", description, okDelegate, emptyDelegate, "OK", string.Empty);
    }
    /// <summary>
    /// Checks dilithium when the item has a dilithium cost, otherwise fleet badges, and returns
    /// false when neither is positive. Example: 40 dilithium with a 25% discount gives 30, so the
    /// check passes when HUDdisplay.g_iDilithium is at least 30.
    /// </summary>
    private bool IsCostSufficient(Cost itemCost, float discountValue = 0)
    {
        int total = 0;
        if (itemCost.badges > 0)
        {
            total = itemCost.badges;
            float number = itemCost.badges;
            if (discountValue > 0)
            {
                total = Mathf.RoundToInt(number * (1f - (discountValue / 100f)));
            }
            if (HUDdisplay.g_iDilithium >= total)
            {
                return true;
            }
        }
        else if (itemCost.fleetBadges > 0)
        {
            total = itemCost.fleetBadges;
            float number = itemCost.fleetBadges;
            if (discountValue > 0)
            {
                total = Mathf.RoundToInt(number * (1f - (discountValue / 100f)));
            }
            if (HUDdisplay.g_iFleetBadges >= total)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Dismisses the popup, hides the UI and game, and clears the back-button delegate so back does
    /// nothing until ShowCards installs ClosebuttonAction.
    /// </summary>
    private void OnClickOK()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(null);
        if (cardsAnimation == null)
        {
            // Loads the animation prefab named after the item code plus "_2". If the bundle
            // returns null, it uses a fixed prefab name instead.
            cardsAnimation = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, _itemCode+ "_2");
            if (cardsAnimation == null)
            {
                cardsAnimation = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, "o3698_2");
            }
            cardsAnimation.name = "CardsPackAnimation";
            // Parents the animation under the first child of the UI camera, scaling it and placing
            // it in front of the store at z -150.
            cardsAnimation.transform.parent = UIController.camera_nui.transform.GetChild(0);
            cardsAnimation.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            cardsAnimation.transform.localPosition = new Vector3(3, 0, -150);
            cardsAnimation.GetComponent<Animator>().enabled = true;
            // The CardsPackAnimation component is added only when the prefab lacks one, so it is
            // never added twice.
            if (cardsAnimation.GetComponent<CardsPackAnimation>() == null)
            {
                cardsAnimation.AddComponent<CardsPackAnimation>();
            }

            // On iPad resolution the vertical scale is reduced from 1.5 to 1.2.
            if (ScreenResolution.g_bIsiPadResolution)
            {
                cardsAnimation.transform.localScale = new Vector3(1.5f, 1.2f, 1.5f);
            }
        }
        // Set on every call, so a reused animation object still shows the sprite sheet of the
        // current item.
        cardsAnimation.GetComponent<CardsPackAnimation>().spriteSheetCode = _itemCode;
        // Hides the cards scroll view and turns off the PvP scroll colliders while the reveal
        // runs. ClosebuttonAction turns both back on.
        this.transform.FindChild("Anchor - Center/Panel/ScrollViewForCards").gameObject.SetActive(false);
        UIController.GetSharedInstance().EnableScrollCollidersPVP(false);
    }

    /// <summary>
    /// Builds the reveal panel from a Resources prefab only when none exists, then starts the first
    /// page.
    /// </summary>
    public void ShowCardsPanel()
    {
        CardsPackInfo purchasedPack = new CardsPackInfo(HashTableRetrieval.GetHashTableFromStringCode(_categoryCode + "-" + _itemCode));
        if (cardsPanel == null)
        {
                       
            cardsPanel = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/ShowCardsInCardPack")) as GameObject;
            cardsPanel.name = "ShowCardsInCardPack";
            cardsPanel.transform.parent = UIController.camera_nui.transform.GetChild(0);
            cardsPanel.transform.localScale = Vector3.one;
            cardsPanel.transform.localPosition = new Vector3(250f, 0f, 0f);
            cardsPanel.transform.FindChild("Sprite_DownBg").localPosition = new Vector3(-200f, 0, 0);
            cardsPanel.transform.FindChild("Sprite_DownBg").localScale = Vector3.one;
            // The BoxPanel child is hidden and the background is shifted and scaled for iPad. The
            // close button is kept hidden until ShowCards finishes its timed delay.
            cardsPanel.transform.FindChild("Anchor - Center/Panel/BoxPanel").gameObject.SetActive(false);
            cardsPanel.transform.FindChild("Anchor - Center/Panel/Bg").localPosition = new Vector3(80, 0f, -10);
            
            if (ScreenResolution.g_bIsiPadResolution)
            {
                cardsPanel.transform.FindChild("Anchor - Center/Panel/Bg").localScale = new Vector3(1.65f, 1.25f, 1.65f);
                cardsPanel.transform.FindChild("Anchor - Center/Panel/CloseButton").localScale = new Vector3(1f, 0.8f, 1f);
            }
            cardsPanel.transform.FindChild("Anchor - Center/Panel/CloseButton").gameObject.SetActive(false);
            // scrollViewGridObject must be assigned before ShowCards starts, because DestroyCards
            // and CreateCards both use it.
            scrollViewGridObject = cardsPanel.transform.FindChild("Anchor - Center/Panel/CardsPanel").gameObject;
            Debug.Log("Percentage: "+ purchasedPack.probabilityPercentage);
                
            MainDriver.GetSharedInstance().StartExternalCoroutine(ShowCards());
            
            // The close button is bound by method name, so ClosebuttonAction must keep that name.
            EventDelegate closebutton = new EventDelegate(this, "ClosebuttonAction");
            cardsPanel.transform.FindChild("Anchor - Center/Panel/CloseButton").GetComponent<UIButton>().onClick.Add(closebutton);
        }
    }

    /// <summary>
    /// Shows the first page. cardsToShow is the overflow beyond six, and this page holds
    /// _cardsToGive - cardsToShow cards. Example: 8 cards give an overflow of 2 and 6 on this page.
    /// Each card appears after a 0.25 s wait, so six take 1.5 s.
    /// </summary>
    private IEnumerator ShowCards()
    {
        DestroyCards();
        UnityEngine.Object card = Resources.Load("PVP/Prefabs/CardDetails");
        if (_cardsToGive > (int)CARDS_COUNT.SIX)
        {
            cardsToShow = _cardsToGive - (int)CARDS_COUNT.SIX;
        }
        // Left is hidden on the first page, since there is nothing before it.
        cardsPanel.transform.FindChild("Anchor - Center/Panel/Left").gameObject.SetActive(false);
        noOfCardsToSetPosition = _cardsToGive - cardsToShow;
        for (int i = 0; i < noOfCardsToSetPosition; i++)
        {
            yield return new WaitForSeconds(ANIM_TIME);
            CardsInfo cardsInfo = _cards[i];
            CreateCards(cardsInfo, card, i);
        }
        cardsPanel.transform.FindChild("Anchor - Center/Panel/CloseButton").gameObject.SetActive(false);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(null);
        // The close button and back button stay off for noOfTimesPurchased × 0.25 s. For example,
        // a third purchase adds 0.75 s before closing is allowed.
        yield return new WaitForSeconds(noOfTimesPurchased * ANIM_TIME);
        cardsPanel.transform.FindChild("Anchor - Center/Panel/CloseButton").gameObject.SetActive(true);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(new EventDelegate(new EventDelegate.Callback(ClosebuttonAction)));
        // The Right arrow appears only when the pack gives more than six cards.
        if (_cardsToGive > (int)CARDS_COUNT.SIX)
        {
            EnableArrow(true);
        }
    }
    /// <summary>
    /// Shows the overflow page, starting at index _cardsToGive - cardsToShow. For example, with 8
    /// cards, indices 6 and 7 are laid out as a two-card page at positions 0 and 1. It ends by
    /// showing Left so the first page can be shown again.
    /// </summary>
    private IEnumerator ShowRemainingCards()
    {
        DestroyCards();
        UnityEngine.Object card = Resources.Load("PVP/Prefabs/CardDetails");
        cardsPanel.transform.FindChild("Anchor - Center/Panel/Right").gameObject.SetActive(false);
        noOfCardsToSetPosition = cardsToShow;
        for (int i = 0; i < noOfCardsToSetPosition; i++)
        {
            yield return new WaitForSeconds(ANIM_TIME);
            CardsInfo cardsInfo = _cards[(_cardsToGive - cardsToShow) + i];
            CreateCards(cardsInfo, card, i);
        }
        cardsPanel.transform.FindChild("Anchor - Center/Panel/CloseButton").gameObject.SetActive(false);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(null);
        yield return new WaitForSeconds(noOfTimesPurchased * ANIM_TIME);
        cardsPanel.transform.FindChild("Anchor - Center/Panel/CloseButton").gameObject.SetActive(true);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(new EventDelegate(new EventDelegate.Callback(ClosebuttonAction)));
        EnableArrow(false);
    }
    /// <summary>
    /// Keeps exactly one paging arrow visible: Right after the first page, Left after the second.
    /// </summary>
    private void EnableArrow(bool isRight)
    {
        if (isRight)
        {
            cardsPanel.transform.FindChild("Anchor - Center/Panel/Right").gameObject.SetActive(true);
            cardsPanel.transform.FindChild("Anchor - Center/Panel/Left").gameObject.SetActive(false);
        }
        else
        {
            cardsPanel.transform.FindChild("Anchor - Center/Panel/Left").gameObject.SetActive(true);
            cardsPanel.transform.FindChild("Anchor - Center/Panel/Right").gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so childCount stays fixed during this
    /// loop and every child is visited.
    /// </summary>
    private void DestroyCards()
    {
        if (scrollViewGridObject.transform.childCount > 0)
        {
            for (int i = 0; i < scrollViewGridObject.transform.childCount; i++)
            {
                UnityEngine.Object.Destroy(scrollViewGridObject.transform.GetChild(i).gameObject);
            }
        }
    }
    /// <summary>
    /// Each card starts at scale zero near the centre, and the tweens in SetCardPosition grow it
    /// into place. UIDragScrollView lets drags on the card move the scroll view.
    /// </summary>
    private void CreateCards(CardsInfo cardsInfo, UnityEngine.Object card, int index)
    {
        GameObject cardRef = UnityEngine.Object.Instantiate(card) as GameObject;
        cardRef.transform.parent = scrollViewGridObject.transform;
        cardRef.AddComponent<UIDragScrollView>();
        cardRef.transform.localPosition = new Vector3(-21f, -12f, 0);
        cardRef.transform.localScale = Vector3.zero;

        UILabel name = cardRef.transform.FindChild("Name").GetComponent<UILabel>();
        UILabel description = cardRef.transform.FindChild("Details").GetComponent<UILabel>();
        UITexture sp1 = cardRef.transform.FindChild("card").GetComponent<UITexture>();
        Animator anim = cardRef.transform.FindChild("Anim").GetComponent<Animator>();

        UITexture boxCollider = cardRef.GetComponent<UITexture>();

        anim.transform.localScale = Vector3.one;
        anim.transform.localPosition = new Vector3(-2f, 24f, -200f);
        cardRef.name = cardsInfo.label;
        // Repair and Defense cards take their animator from "PVP/Animation/" plus CardProperty,
        // chosen by target attribute. Attack cards add cardLevel to that path. The Name text set
        // in these cases is replaced below with the card's own label.
        if (cardsInfo.cardAttacktype == CardsInfo.CardType.Repair || cardsInfo.cardAttacktype == CardsInfo.CardType.Defense)
        {
            switch (cardsInfo.targetAttribute)
            {
                case CardsInfo.TargetAttribute.Shields:
                    anim.enabled = true;
                    RuntimeAnimatorController c = Resources.Load("PVP/Animation/" + cardsInfo.CardProperty) as RuntimeAnimatorController;
                    anim.runtimeAnimatorController = c;
                    cardRef.transform.FindChild("Name").GetComponent<UILabel>().text = "Sheild";
                    break;
                case CardsInfo.TargetAttribute.HitPoints:
                    anim.enabled = true;
                    RuntimeAnimatorController c0 = Resources.Load("PVP/Animation/" + cardsInfo.CardProperty) as RuntimeAnimatorController;
                    anim.runtimeAnimatorController = c0;
                    cardRef.transform.FindChild("Name").GetComponent<UILabel>().text = "Hit Points";
                    break;
                case CardsInfo.TargetAttribute.All:
                    anim.enabled = true;
                    RuntimeAnimatorController c1 = Resources.Load("PVP/Animation/" + cardsInfo.CardProperty) as RuntimeAnimatorController;
                    anim.runtimeAnimatorController = c1;
                    cardRef.transform.FindChild("Name").GetComponent<UILabel>().text = "Repair All";
                    break;
                default:
                    break;
            }
        }
        else
            if (cardsInfo.cardAttacktype == CardsInfo.CardType.Attack)
            {
                Debug.Log("Name: " + cardsInfo.label + "CardProperty: " + cardsInfo.CardProperty + " cardLevel: "+ cardsInfo.cardLevel);
                anim.enabled = true;
                RuntimeAnimatorController c2 = Resources.Load("PVP/Animation/" + cardsInfo.CardProperty + cardsInfo.cardLevel) as RuntimeAnimatorController;
                anim.runtimeAnimatorController = c2;
                cardRef.transform.FindChild("Name").GetComponent<UILabel>().text = "Weapon";
            }
        // Colours the card for its type before the text and sizes are applied.
        CardsSelection.SetLargeCardColor(cardRef, cardsInfo);
        name.text = cardsInfo.label;
        name.overflowMethod = UILabel.Overflow.ShrinkContent;
        name.pivot = UIWidget.Pivot.Center;
        name.transform.localPosition = new Vector3(-1f, 125.8f, 0);
        name.transform.localScale = Vector3.one;
        name.SetDimensions(166, 30);

        description.text = cardsInfo.Description;
        description.overflowMethod = UILabel.Overflow.ShrinkContent;
        description.pivot = UIWidget.Pivot.Center;
        description.transform.localPosition = new Vector3(-1f, -100f, 0);
        description.transform.localScale = Vector3.one;
        description.SetDimensions(188, 72);
        // The root UITexture is resized to 220 × 320 and its collider is fitted to match.
        boxCollider.SetDimensions(220, 320);
        boxCollider.ResizeCollider();
        sp1.SetDimensions(176, 122);
        sp1.transform.localPosition = new Vector3(-88f, 86f, 0f);
        // The layout uses the page's card count rather than the card's index alone, so the same
        // index lands in different places on pages of different sizes.
        SetCardPosition(cardRef, index, noOfCardsToSetPosition);
        // On iPad the whole grid is squashed vertically to 0.8 each time a card is created.
        if (ScreenResolution.g_bIsiPadResolution)
        {
            scrollViewGridObject.transform.localScale = new Vector3(1f, 0.8f, 1f);
        }
    }
    /// <summary>
    /// Lays out one card for a page of the given size. 1 card: centred at scale 1.5 with no
    /// position tween. 2 cards: x ±190 at scale 1.5. 3–4 cards: two rows at x ±140 with y 165 and
    /// -190, and the third of three centred. 5–6 cards: top row at x -280, 0 and 280; bottom row at
    /// ±140 for five, or the same three x values for six. Any other count leaves the card at scale
    /// zero.
    /// </summary>
    private void SetCardPosition(GameObject _card, int index, int _totalNoOfCards=2)
    {
        if (_totalNoOfCards == 1)
        {
            _card.transform.localPosition = Vector3.zero;
            TweenScale.Begin(_card, ANIM_TIME, Vector3.one * 1.5f);
        }
        else
            if (_totalNoOfCards == 2)
        {
            Vector3 position;
            if (index == 0)
            {
                position = new Vector3(-190, -12, 0);
            }
            else
            {
                position = new Vector3(190, -12, 0);
            }
            TweenPosition.Begin(_card, ANIM_TIME, position);
            TweenScale.Begin(_card, ANIM_TIME, Vector3.one * 1.5f);
        }
        else
            if (_totalNoOfCards <= 4)
        {
            Vector3 position;
            int xValue = 140;
            if (index < 2)
            {
                // With xValue 140, index 0 gives -140 + 0 = -140 and index 1 gives -140 + 280 =
                // 140.
                position = new Vector3(-xValue + (index * xValue * 2), 165, 0);
            }
            else
            {
                if (_totalNoOfCards == 3)
                {
                    position = new Vector3(0,-190, 0);
                }
                else
                {
                    position = new Vector3(-xValue + ((index-2) * xValue * 2), -190, 0);
                }                
            }
            TweenPosition.Begin(_card, ANIM_TIME, position);
            TweenScale.Begin(_card, ANIM_TIME, Vector3.one);
        }
        else
            if (_totalNoOfCards <= 6)
        {
            Vector3 position;
            int xValue = 280;
            int yValue = 165;
            if (index < 3)
            {
                position = new Vector3(-xValue + (index * xValue), 165, 0);
            }
            else
            {
                if (_totalNoOfCards == 5)
                {
                    // For five cards the bottom pair is shifted half a step: index 3 is at -140
                    // and index 4 at 140.
                    position = new Vector3(-(xValue/2) + ((index-3) * xValue), -190, 0);
                }
                else
                {
                    position = new Vector3(-xValue + ((index - 3) * xValue), -190, 0);
                }
            }
            TweenPosition.Begin(_card, ANIM_TIME, position);
            TweenScale.Begin(_card, ANIM_TIME, Vector3.one);
        }
    }
    /// <summary>
    /// Applies text, overflow, pivot, position, scale and size to a label in one call, the same
    /// steps CreateCards performs inline for the name and description.
    /// </summary>
    private void SetLabel(UILabel _label, string _text, UILabel.Overflow _textOverflowType, UIWidget.Pivot _pivot, Vector3 _position, Vector3 _scale, int _width, int _height)
    {
        _label.text = _text;
        _label.overflowMethod = _textOverflowType;
        _label.pivot = _pivot;
        _label.transform.localPosition = _position;
        _label.transform.localScale = _scale;
        _label.SetDimensions(_width, _height);
    }
    /// <summary>
    /// No-op handler for the second button of the card purchase success popup.
    /// </summary>
    void OnClickEmpty()
    { }
    /// <summary>
    /// Empty parts are removed, so repeated or leading separators do not shift the indices that
    /// callers read.
    /// </summary>
    private string[] GetSplitString(string _str, char[] _char)
    {
        string[] splitStr = _str.Split(_char, StringSplitOptions.RemoveEmptyEntries);
        return splitStr;
    }
    /// <summary>
    /// Resets the reveal counters and card list, then restores the previous UI state through an
    /// event. It switches the store to the cards scroll view and turns the scroll colliders back
    /// on.
    /// </summary>
    public void ClosebuttonAction()
    { 
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AssignmentClose);
        count = 0;
        cardsToShow = 0;
        _cards.Clear();
        

        isFromPvPStore = true;
        Hashtable hash = new Hashtable();
        hash.Add("state", UIController.GetSharedInstance().GetPreviousState());
        Debug.Log(UIController.GetSharedInstance().GetPreviousState().ToString());
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SET_UI_PREVIOUSSTATE, hash);
        this.transform.FindChild("Anchor - Center/Panel/ScrollViewForShips").gameObject.SetActive(false);
        this.transform.FindChild("Anchor - Center/Panel/ScrollViewForCards").gameObject.SetActive(true);
        UIController.GetSharedInstance().EnableScrollCollidersPVP(true);
        // Both objects are destroyed and set to null so the next purchase rebuilds them in
        // OnClickOK and ShowCardsPanel.
        if (cardsAnimation != null)
        {
            UnityEngine.Object.Destroy(cardsAnimation);
            cardsAnimation = null;
        }
        if (cardsPanel != null)
        {
            UnityEngine.Object.Destroy(cardsPanel);
            cardsPanel = null;
        }

        // Runs after the destroys so the prefabs and animation assets loaded for this reveal can
        // be freed.
        Resources.UnloadUnusedAssets();
        
        
        // Reports a PvP purchase assignment for the bought item code. Outside PvP mode it also
        // sets the ship-view flag.
        Hashtable ht = new Hashtable();
        ht.Add("code", _itemCode);
        ht.Add("assignType", AssignmentManager.ASSIGNMENT_TYPE.A_PURCHASE_PVP);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_PVPASSIGNMENT, ht);

        if (!MainDriver.m_bisPVP)
            MainDriver.m_bisShipView = true;
    }
    /// <summary>
    /// Returns null for a null list, which callers count as zero cards. The size is _cardsToGive ×
    /// percentage / 100, set to 0 when it is at most 0.6, and otherwise rounded. Example: 3 cards
    /// at 30% gives 0.9 and then 1, and 2 at 30% gives 0.6 and then 0. The list is shuffled and
    /// taken from the front, so a shorter list yields fewer cards. The parameter hides the _cards
    /// field.
    /// </summary>
    public List<CardsInfo> GetRandomeCardsBasedOnPercentage(float _percentage, List<CardsInfo> _cards)
    {
        if (_cards == null)
        {
            return null;
        }
        float noOfCards = ((float)(_cardsToGive) / 100.0f) * _percentage;
        if (noOfCards <= 0.6f)
        {
            noOfCards = 0;
        }
        Debug.Log("noOfCards: " + noOfCards);
        Debug.Log("_cardsToGive: " + _cardsToGive);
        Debug.Log("_percentage: " + _percentage);
        Debug.Log("RoundToInt: " + Mathf.RoundToInt(noOfCards));        
        return Enumerable.ToList(Enumerable.Take(_cards.OrderBy(x => Guid.NewGuid()), Mathf.RoundToInt(noOfCards)));
    }
    /// <summary>
    /// Keeps cards of the given type that are not rare. A null input gives an empty list, never
    /// null.
    /// </summary>
    public List<CardsInfo> GetCardsBasedOnType(List<CardsInfo> _allCards, CardsInfo.CardType _cardType)
    {
        List<CardsInfo> _cardsList = new List<CardsInfo>();
        if (_allCards != null)
        {
            for (int i = 0; i < _allCards.Count; i++)
            {
                CardsInfo cardInfo = _allCards[i];

                if (cardInfo.cardAttacktype == _cardType && !cardInfo.isRare)
                {
                    _cardsList.Add(cardInfo);
                }
            }
        }
        return _cardsList;
    }

    /// <summary>
    /// Keeps Attack or Repair cards whose CardProperty is exactly "Maneuver".
    /// </summary>
    public List<CardsInfo> GetCardsBasedOnTypeAndProperty(List<CardsInfo> _allCards)
    {
        List<CardsInfo> _cardsList = new List<CardsInfo>();
        if (_allCards != null)
        {
            for (int i = 0; i < _allCards.Count; i++)
            {
                CardsInfo cardInfo = _allCards[i];

                if (cardInfo.cardAttacktype == CardsInfo.CardType.Attack || cardInfo.cardAttacktype == CardsInfo.CardType.Repair)
                {
                    if (cardInfo.CardProperty == "Maneuver")
                    {
                        _cardsList.Add(cardInfo);
                    }
                }                
            }
        }
        return _cardsList;
    }
    /// <summary>
    /// Pairs an entity's hashtable with its cost and required guild level, so entries can be sorted
    /// by cost and grouped by guild.
    /// </summary>
    internal struct ShipCostHolder
    {
        public Hashtable data;
        public Cost cost;
        public int guildLevel;
        public ShipCostHolder(Hashtable _data, Cost _cost, int _guildLevel = 0)
        {
            cost = _cost;
            data = _data;
            guildLevel = _guildLevel;
        }
    }
    /// <summary>
    /// Pairs an entity's hashtable with a guild level.
    /// </summary>
    private struct ShipGuildHolder
    {
        public Hashtable data;
        public int guildLevel;
        public ShipGuildHolder(Hashtable _data, int _guildLevel)
        {
            guildLevel = _guildLevel;
            data = _data;
        }
    }
    /// <summary>
    /// Saves at most _cardsToGive cards from the front of the list, skipping null entries and
    /// entries with an empty code. In PvP mode each saved card is also added to the live card
    /// selection deck.
    /// </summary>
    private void SaveCards(List<CardsInfo> _allCards)
    {
        if (_allCards == null) return;
        Debug.Log("Cards count to save: " + _allCards.Count);
        int count = _allCards.Count;
        if (count > _cardsToGive)
        {
            count = _cardsToGive;
        }
        for (int i = 0; i < count; i++)
        {
            if (_allCards[i] != null && _allCards[i].code.Length > 0)
            {
                SessionManager.SharedInstance().AddCardToDeck(_allCards[i]);
                if (MainDriver.m_bisPVP)
                {
                    PVP_MainDriver.GetSharedInstance().m_cardSelection.AddNewPurchasedCardsToDeck(_allCards[i]);                    
                }
                
            }
        }
    }

    /// <summary>
    /// Splits the category's entities into dilithium-priced and fleet-badge-priced lists, leaving
    /// out those with neither cost, and sorts each by ascending cost. List.Sort is not stable, so
    /// entries with equal costs can come out in any order.
    /// </summary>
    private List<Hashtable> SortBasedOnGuildAndCost(string categoryCode)
    {
        Hashtable eBundleShipDetailsHash = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[categoryCode])["entities"];

        List<ShipCostHolder> shipCostListDilithiumPerGuild = new List<ShipCostHolder>();
        List<ShipCostHolder> shipCostListFleetBadgesPerGuild = new List<ShipCostHolder>();
        foreach (string key in eBundleShipDetailsHash.Keys)
        {
            PVPStoreItemData tempItemData = new PVPStoreItemData(eBundleShipDetailsHash[key] as Hashtable);

            if (tempItemData.itemCost.badges > 0)
            {
                shipCostListDilithiumPerGuild.Add(new ShipCostHolder(eBundleShipDetailsHash[key] as Hashtable, tempItemData.itemCost, tempItemData.requiredGuildLevel));
            }
            else if (tempItemData.itemCost.fleetBadges > 0)
            {
                shipCostListFleetBadgesPerGuild.Add(new ShipCostHolder(eBundleShipDetailsHash[key] as Hashtable, tempItemData.itemCost, tempItemData.requiredGuildLevel));
            }
        }
        List<Hashtable> tempShips = new List<Hashtable>();
        shipCostListDilithiumPerGuild.Sort(delegate(ShipCostHolder x, ShipCostHolder y) { return x.cost.badges.CompareTo(y.cost.badges); });
        shipCostListFleetBadgesPerGuild.Sort(delegate(ShipCostHolder x, ShipCostHolder y) { return x.cost.fleetBadges.CompareTo(y.cost.fleetBadges); });
        int guild = 0;

        // Walks guild levels from 0 upward, adding each level's fleet-badge items and then its
        // dilithium items. It stops once no item has a level at or above the current one. Example:
        // levels {0, 2} add level 0, pass over empty level 1, add level 2, then stop at 3. Items
        // with negative levels are never added.
        while (true)
        {
            List<ShipCostHolder> tempListFleetBadges = shipCostListFleetBadgesPerGuild.FindAll(x => x.guildLevel == guild);
            List<ShipCostHolder> tempListDiliPerGuild = shipCostListDilithiumPerGuild.FindAll(x => x.guildLevel == guild);
            if (!shipCostListFleetBadgesPerGuild.Exists(x => x.guildLevel >= guild) && !shipCostListDilithiumPerGuild.Exists(x => x.guildLevel >= guild))
            {
                break;
            }
            for (int i = 0; i < tempListFleetBadges.Count; i++)
            {
                tempShips.Add(tempListFleetBadges[i].data);
            }
            for (int i = 0; i < tempListDiliPerGuild.Count; i++)
            {
                tempShips.Add(tempListDiliPerGuild[i].data);
            }
            guild++;
        }
        // Wrapping the tables in holders and copying them back keeps the order built by the loop
        // above.
        List<ShipCostHolder> shipCostList = new List<ShipCostHolder>();

        for (int i = 0; i < tempShips.Count; i++)
        {
            PVPStoreItemData tempItemData = new PVPStoreItemData(tempShips[i] as Hashtable);
            shipCostList.Add(new ShipCostHolder(tempShips[i] as Hashtable, tempItemData.itemCost, tempItemData.requiredGuildLevel));
        }
        tempShips.Clear();
        for (int i = 0; i < shipCostList.Count; i++)
        {
            tempShips.Add(shipCostList[i].data);
        }
        return tempShips;
    }
    /// <summary>
    /// Raises the destroy event.
    /// </summary>

    void OnDestroy()
    {
        // Clears the shared store flag and removes all three listeners, so the event system does
        // not call back into a destroyed component.
        isFromPvPStore = false;
        UnRegisterEvents();
    }
}
