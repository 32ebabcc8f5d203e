/*
 * Drives the PvP store screen that sells ship tickets (packs of ships tied to one guild). When the
 * screen is enabled it looks up its widgets and registers for events, CreateShipItems fills a
 * scrolling grid with the ships that the ticket shown in "Details/code" can give, and
 * DestroyShipItems empties it again. Buying runs OnClickPurchase for checks and a yes/no popup,
 * then OnClickYes, which charges the cost, draws the ships from per-ticket purchase counters kept
 * in SessionManager, grants them and logs the purchase. A tap on a grid item's "Exclamation" child
 * arrives through the EVENT_FIRST callback and opens that ship's info screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PvPShipScreenMenuAction :  MonoBehaviour, IEventListener
{
		/// <summary>
		/// Tag put on each grid item's "Exclamation" child; the raycast in GetStoreItemButtonObject
		/// accepts only colliders that carry it.
		/// </summary>
		private const string SHIP_INFO_TAG = "StoreShipInfo";
		string _shipItemCode= string.Empty ;
		/// <summary>
		/// Used to turn the rare-ship chance into a purchase count: with a chance of 25, 100 / 25
		/// gives 4 purchases.
		/// </summary>
		private const int  MAX_PERCENTAGE=100;
		/// <summary>
		/// Ticket code the grid was last built for; CreateShipItems skips a rebuild when it
		/// matches, and DestroyShipItems clears it so the next build always runs.
		/// </summary>
		string previousTicketCode = string.Empty;
		Camera gameCamera;
        GameObject shipItemInfoObject;
		
		/// <summary>
		/// The UIGrid under "ShipsScrollView"; its parent carries the clipping UIPanel.
		/// </summary>
		private GameObject m_ptrGridObject = null;
		/// <summary>
		/// Item and category parts of the tapped grid item's code, set by
		/// SetStoreItemCodeAndCategory and sent by OnClickShipInfo and OnClickPurchaseSuccessfulOk.
		/// </summary>
		string _itemCode=string.Empty;
		string _categoryCode = string.Empty;

		/// <summary>
		/// Working copies of counters that OnClickYes reads from SessionManager, increments and
		/// writes back; the per-guild counts also go into AddShipsPack.
		/// </summary>
		private int noOfTimesPurchased = 0;
		private int purchasedAllShipsCount = 0;
		private int purchasedAllRareShipsCount = 0;
        private int purchasedCountForeEveryShipInGuild = 0;
        private int purchasedCountForeEveryRareShipInGuild = 0;
		private int tempCountForNormalShips = 0;
		private int tempCountForRareShips = 0;
		/// <summary>
		/// Static flags that OnClickInfo and OnClickYes set to true so code outside this class can
		/// tell where the next screen was opened from; nothing here resets them.
		/// </summary>
		public static bool isFromShipPurchaseInfo=false;
		public static bool isFromShipPackPurchase=false;
		private UILabel m_lblCode = null;
        void Start(){

        }
		
     /// <summary>
     /// Widgets are looked up on every enable, so the grid, code label and camera must exist under
     /// these paths before the screen is shown.
     /// </summary>
     void OnEnable () {
		 gameCamera = GameObject.Find( "GameUI/Camera").camera;
		m_ptrGridObject = transform.FindChild("ShipsScrollView/UIGrid").gameObject;
		 m_lblCode = transform.FindChild("Details/code").GetComponent<UILabel>();
		EnableAllButtons (true);

		RegisterEvents ();
	}

	/// <summary>
	/// Coroutine that fills the grid with one store item per ship of the ticket's guild, yielding
	/// after each so the work is spread over frames. It reads the ticket from the "Details/code"
	/// label, which must hold at least two '-'-separated parts or codeArray[1] throws.
	/// </summary>
	public IEnumerator CreateShipItems() 
    {
		UIGrid grid = m_ptrGridObject.GetComponent<UIGrid>();
		grid.cellWidth = 250;

		{
			// Resets the grid and clip panel to their starting position and clip region before
			// filling, the same values DestroyShipItems restores.
			m_ptrGridObject.transform.localPosition = new Vector3(-425f,-70f,0);
			m_ptrGridObject.transform.parent.localPosition = new Vector3(265f,-585f,0f);
			m_ptrGridObject.transform.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;

			m_ptrGridObject.transform.parent.GetComponent<UIPanel>().baseClipRegion = new Vector4 (0,0,1000,250);

			// iPad resolutions get the grid raised and squashed to 0.75 height.
			if (ScreenResolution.g_bIsiPadResolution)
			{
				m_ptrGridObject.transform.localPosition = new Vector3(-425f,-40f,0);
				m_ptrGridObject.transform.localScale = new Vector3(1f,0.75f,1f);
			
			}
		}


		// Runs after the layout reset, so asking again for the same ticket still resets the layout
		// but keeps the items already built.
		string codeStr = m_lblCode.text;
		if ( previousTicketCode == codeStr )
        {
			
			yield break;
		}
		previousTicketCode = codeStr;
		char[] splitChar = new char[1];
		splitChar[0] = '-';
		// RemoveEmptyEntries drops empty pieces, so "A--B" splits into ["A", "B"]; only the first
		// two parts are rejoined, e.g. "A-B-C" looks up ticket "A-B".
		string[] codeArray = codeStr.Split(splitChar,StringSplitOptions.RemoveEmptyEntries);

		UnityEngine.Object scrollItemObj =  Resources.Load("UI/Prefabs/PVPStoreItem");
        // Lists every non-reward ship of the ticket's guild, rare ones included, without the
        // purchase-count filter used when granting.
        List<ShipsInfo> shipsBelongsToGuild = GetShipsBasedOnGuildToShowInStore(codeArray[0]+"-"+codeArray[1], 1);
        for (int i = 0; i < shipsBelongsToGuild.Count; i++)
        {
			GameObject _shipItem = Instantiate(scrollItemObj) as GameObject;
			_shipItem.transform.parent = m_ptrGridObject.transform;
			_shipItem.transform.localScale = Vector3.one * 0.75f;
			_shipItem.transform.FindChild("UIenable").gameObject.SetActive(false);
			string shipCode = shipsBelongsToGuild[i].code;
			string imageLinkCode = string.Empty;
			if (!string.IsNullOrEmpty(shipsBelongsToGuild[i].imageLinkCode))
			{
				imageLinkCode = shipsBelongsToGuild[i].imageLinkCode;
			}
			// The item's hidden "code" label holds "category-shipcode";
			// SetStoreItemCodeAndCategory splits it back apart when the item is tapped.
			_shipItem.transform.FindChild("code").GetComponent<UILabel>().text = shipsBelongsToGuild[i].categoryCode+"-"+ shipCode;
			if (!string.IsNullOrEmpty(shipsBelongsToGuild[i].imageLinkCode))
			{
				_shipItem.transform.FindChild("imageLinkCode").GetComponent<UILabel>().text = shipsBelongsToGuild[i].categoryCode+"-"+ imageLinkCode;
			}
			else
			{
				_shipItem.transform.FindChild("imageLinkCode").GetComponent<UILabel>().text = string.Empty;
			}
            _shipItem.transform.FindChild("itemName").GetComponent<UILabel>().text = shipsBelongsToGuild[i].label;
            // The info button works by raycast, not as a UIButton: the tag marks it for
            // GetStoreItemButtonObject and the collider stays on while the button component is
            // off.
            _shipItem.transform.FindChild("Exclamation").tag = SHIP_INFO_TAG;
            _shipItem.transform.FindChild("Exclamation").GetComponent<UIButton>().enabled = false;
            _shipItem.transform.FindChild("Exclamation").GetComponent<BoxCollider>().enabled = true;
            _shipItem.transform.FindChild("UIenable").gameObject.SetActive(false);
            _shipItem.transform.FindChild("levelText").gameObject.SetActive(false);
            // Widens the whole item's collider to cover its card area.
            _shipItem.GetComponent<BoxCollider>().center = new Vector3(70,30,0);
            _shipItem.GetComponent<BoxCollider>().size = new Vector3(330, 240,0);
            // Rare ships are marked by a " (Rare)" suffix and a blue name; all others are white.
            if (shipsBelongsToGuild[i].isRare)
            {
                _shipItem.transform.FindChild("itemName").GetComponent<UILabel>().text = shipsBelongsToGuild[i].label + " (Rare)";
                _shipItem.transform.FindChild("itemName").GetComponent<UILabel>().color = new Color32(0, 116, 179, 255);
            }
            else
            {
                _shipItem.transform.FindChild("itemName").GetComponent<UILabel>().color = Color.white;
            }
            _shipItem.name = shipsBelongsToGuild[i].label;
            // Repositions after each item so the grid stays laid out while items arrive one frame
            // at a time.
            m_ptrGridObject.GetComponent<UIGrid>().Reposition();
            yield return null;

        }

    }

	/// <summary>
	/// Turns the given button's collider back on after 0.3 seconds.
	/// </summary>
	IEnumerator EnableInfoButton(GameObject infoBbutton)
	{
		yield return new WaitForSeconds(0.3f);
		infoBbutton.GetComponent<BoxCollider>().enabled = true;
		
	}

    /// <summary>
    /// Leaves the screen: stops any grid build still running, empties the grid and raises
    /// EVENT_EMPTYROOMCLICK_PVP.
    /// </summary>
    public void OnClickBack()
    {
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1);
		// StopCoroutine with a string stops only a run that was started with the same method name
		// as a string.
		StopCoroutine("CreateShipItems");
		DestroyShipItems();

		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_ptrGridObject.transform.localPosition = new Vector3(-425.0f,-40.0f, 0.0f);
			m_ptrGridObject.transform.localScale = new Vector3(1f,0.75f,1f);
		}

		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_EMPTYROOMCLICK_PVP);

    }

    /// <summary>
    /// Opens the ticket info screen for the ticket in "Details/code"; part 0 of the code is sent as
    /// the category and part 1 as the code.
    /// </summary>
    public void OnClickInfo()
    {
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3, 1);
		string code = transform.FindChild("Details/code").GetComponent<UILabel>().text;
		char[] splitChar = new char[1];
		splitChar[0] = '-';
		string[] codeArray = code.Split(splitChar,StringSplitOptions.RemoveEmptyEntries);
		Hashtable hash = new Hashtable();
		hash.Add("code",codeArray[1]);
		hash.Add("categoryCode",codeArray[0]);
		isFromShipPurchaseInfo=true;
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_SHOW_PVP_STORE_SHIPS_TICKET_INFO, hash);
    }

    /// <summary>
    /// First step of a purchase: it checks that the ticket can be bought and asks for confirmation.
    /// The actual purchase happens in OnClickYes, or the buttons are freed again in OnClickNo.
    /// </summary>
    public void OnClickPurchase()
    {
		// Buttons here and in the room screen are disabled first to block repeated taps; every
		// early return below enables them again.
		EnableAllButtons (false);
		UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>().EnableAllButtons(false);
		
		UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject  = UIController.GetSharedInstance().ptrUIGameObject ;
		UIController.GetSharedInstance().GetPopupSharedInstance().Init();
		
		string code = transform.FindChild("Details/code").GetComponent<UILabel>().text;
		string shipName = transform.FindChild("Details/ShipName").GetComponent<UILabel>().text;
		// The ticket's data is looked up from the same code string each time, here and again in
		// OnClickYes.
		ShipTicketInfo ship = new ShipTicketInfo(HashTableRetrieval.GetHashTableFromStringCode(code));
		Cost shipPackCost = ship.cost;
		// Dilithium (badges) prices are refused while dilithium use is switched off; a ticket with
		// neither a dilithium nor a badge price is shown as coming soon.
		if (shipPackCost.badges > 0 && !UIController.GetSharedInstance().isDilithiumUsageOn)
		{
			EnableAllButtons (true);
			UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>().EnableAllButtons(true);
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}
		
		else if (shipPackCost.fleetBadges <= 0 && shipPackCost.badges <= 0)
		{
			//	should come soon popup
			EnableAllButtons (true);
			UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>().EnableAllButtons(true);
			UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("ITEM LOCKED", "Coming Soon.", "OK","");
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning, 1);
			return;
		}
        string guildReq = ship.linkedToGuild;
        // The ticket's linked guild code is split on '-', and part 1 is looked up in the guild
        // list to get the guild's index.
        int reqGuildIndex = MainDriver.GetSharedInstance().Guild.FindIndex(x => x.code == guildReq.Split(new char[] { '-' })[1]);
		int currentGuildIndex = SessionManager.SharedInstance().GetCurrentGuild();
		// Moves the current guild index to a 1-based number. Example: required index 2 and current
		// index 0 gives 1 < 3, so unless that guild is in the reached list the item is locked with
		// "battle group 3".
		currentGuildIndex++;
		if(currentGuildIndex < (reqGuildIndex + 1) && !SessionManager.SharedInstance().GetGuildsReachedData().Contains (guildReq.Split(new char[] { '-' })[1]))
		{
			EnableAllButtons (true);
			UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>().EnableAllButtons(true);
			UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("ITEM LOCKED", "You must reach battle group " + (reqGuildIndex + 1) + " to unlock this item." , "OK","");
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning, 1);
			return;
		}

		// calculte  discount
		float shipPackDiscountValue = MasterValuesController.GetSharedInstance().GetShipTicketPurchaseDiscountPercentageFromMasterValues();
		string description = string.Empty;
		if (shipPackCost.badges > 0)
		{
			int costValue = shipPackCost.badges;
			float costValueFloat = shipPackCost.badges;

			if (shipPackDiscountValue > 0)
				costValue = Mathf.RoundToInt(costValueFloat * (1f - (shipPackDiscountValue / 100)));
				
			if (costValue <= 0)
				costValue = 1;
			description = "Are you sure you want to purchase " + shipName + " for " + costValue + " dilithium?";
			
		}
		else if (shipPackCost.fleetBadges > 0)
		{

			int costValue = shipPackCost.fleetBadges;
			float costValueFloat = shipPackCost.fleetBadges;
			if (shipPackDiscountValue > 0)
				costValue = Mathf.RoundToInt(costValueFloat * (1f - (shipPackDiscountValue / 100)));

			if (costValue <= 0)
				costValue = 1;
			description = "Are you sure you want to purchase " + shipName + " for " + costValue + " badges?";
			
		}

		// Only the popup's YES or NO callback continues the flow; the buttons stay disabled until
		// then.
		EventDelegate yes = new EventDelegate(new EventDelegate.Callback(OnClickYes));
		EventDelegate No = new EventDelegate(new EventDelegate.Callback(OnClickNo));
		UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("PURCHASE CONFIRMATION", description, yes, No, "YES", "NO");
	
	}

	/// <summary>
	/// Completes a purchase. It checks funds, charges the discounted cost, picks the ships and adds
	/// them to the session, plays the reward sequence and raises the assignment and analytics
	/// events. If funds are short it shows a failure popup.
	/// </summary>
	void OnClickYes()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
		string code = transform.FindChild("Details/code").GetComponent<UILabel>().text;
		ShipTicketInfo shipInfo = new ShipTicketInfo(HashTableRetrieval.GetHashTableFromStringCode(code));
		Cost shipPackCost = shipInfo.cost;
		// Discount here comes from the card-pack master value, and the same value is used for the
		// funds check and the charge.
		float shipPacksDiscountValue = MasterValuesController.GetSharedInstance().GetCardsPackPurchaseDiscountPercentageFromMasterValues();



		// IsCostSufficient applies the same rounding as the charge below, so the amount checked
		// equals the amount taken.
		if (IsCostSufficient(shipPackCost, shipPacksDiscountValue))
		{
			////////////////////////////////  calculating discount
			int discountedDilithiumValue = 0;
			int discountedBadgesValue = 0;
			if (shipPackCost.badges > 0)
			{
				discountedDilithiumValue = shipPackCost.badges;
				float shipCostValueFloat = shipPackCost.badges;
				if (shipPacksDiscountValue > 0)
					discountedDilithiumValue = Mathf.RoundToInt(shipCostValueFloat * (1f - (shipPacksDiscountValue / 100)));
			}
			else if (shipPackCost.fleetBadges > 0)
			{
				discountedBadgesValue = shipPackCost.fleetBadges;
				float shipCostValueFloat = shipPackCost.fleetBadges;
				if (shipPacksDiscountValue > 0)
					discountedBadgesValue = Mathf.RoundToInt(shipCostValueFloat * (1f - (shipPacksDiscountValue / 100)));
			}


			////////////////////////////////
			
			HUDdisplay.ChangeCostValues(false, shipPackCost.command, shipPackCost.research, shipPackCost.power, discountedDilithiumValue, 0, discountedBadgesValue);
					
			// Ships to give come from the guild's normal ships whose own purchase count still
			// equals the ticket's round counter, i.e. those not yet handed out in this round.
			int noOfShips = shipInfo.noOfShips;
            List<ShipsInfo> shipsToGive = GetShipsBasedOnGuild(shipInfo.linkedToGuild, shipInfo.code, 1);
					

			// No ship is left in this round, so the ticket's round counter and the global counters
			// are incremented and saved, and the whole shuffled normal list of the guild is used.
			if (shipsToGive.Count <= 0)
			{
				
				purchasedCountForeEveryShipInGuild = SessionManager.SharedInstance().GetAllNormalShipsPurchasedCount(shipInfo.code);
				purchasedCountForeEveryShipInGuild++;
				SessionManager.SharedInstance().SaveNormalShipsPurchased(shipInfo.code, purchasedCountForeEveryShipInGuild);
						
				purchasedAllShipsCount = SessionManager.SharedInstance().GetNoOfTimesPurchasedEveryShip();
				purchasedAllShipsCount++;
				SessionManager.SharedInstance().SetNoOfTimesPurchasedEveryShip(purchasedAllShipsCount);
						
				tempCountForNormalShips = SessionManager.SharedInstance().GetPurchasedCountToGiveNormalShips();
				tempCountForNormalShips++;
				SessionManager.SharedInstance().SetPurchasedCountToGiveNormalShips(tempCountForNormalShips);
						
				shipsToGive = GetShipsBasedOnGuildAfterPurchasedAll(shipInfo.linkedToGuild, 1);
                        
			}
					
			// Shuffling by a new Guid per item and taking noOfShips picks distinct ships at
			// random.
			List<ShipsInfo> randomShipToGive= shipsToGive.OrderBy(x=>Guid.NewGuid()).Take(noOfShips).ToList();
			// Tops up when the round had too few ships left. Example: noOfShips 3 with one ship
			// left takes 2 more from the guild's full list after removing any code already chosen.
			if (randomShipToGive.Count < noOfShips)
			{
				//get more ships

				List<ShipsInfo> shipsBasedOnGuild = GetShipsBasedOnGuildAfterPurchasedAll(shipInfo.linkedToGuild, 1);
				//remove ships already given
				for (int i = 0; i < randomShipToGive.Count; i++)
				{
					ShipsInfo shipSelected = shipsBasedOnGuild.Find(x=>x.code == randomShipToGive[i].code);
					if (shipSelected != null)
						shipsBasedOnGuild.Remove(shipSelected);
				}
				shipsBasedOnGuild = shipsBasedOnGuild.OrderBy(x=>Guid.NewGuid()).Take(noOfShips - randomShipToGive.Count).ToList();
				//add remaining to list
				for (int i = 0; i < shipsBasedOnGuild.Count; i++)
				{
					randomShipToGive.Add(shipsBasedOnGuild[i]);
				}
			}

			// Counts this purchase of the same ticket; the count decides when a rare ship is due.
			noOfTimesPurchased = SessionManager.SharedInstance().GetNumberOfTimesPurchasedSameShipPack(shipInfo.code);
			noOfTimesPurchased++;
			SessionManager.SharedInstance().AddShipsPack(shipInfo.code, noOfTimesPurchased,purchasedCountForeEveryShipInGuild,purchasedCountForeEveryRareShipInGuild);
						
            if (shipInfo.chanceOfGettingRareShips > 0)
            {
                // A rare ship is due once the purchase count reaches 100 / chance; with a chance
                // of 25 that is the 4th purchase.
                if ((MAX_PERCENTAGE / shipInfo.chanceOfGettingRareShips) <= noOfTimesPurchased)
                {
                    List<ShipsInfo> rareGuildShipsToGive = GetRareShipsBasedOnGuild(shipInfo.linkedToGuild, shipInfo.code, 1);
                    // Same round scheme as for normal ships: when every rare ship of the ticket's
                    // round has been given, the counters advance and the full rare list is used.
                    if (rareGuildShipsToGive.Count <= 0)
                    {
                        purchasedCountForeEveryRareShipInGuild = SessionManager.SharedInstance().GetAllNormalShipsPurchasedCount(shipInfo.code);
                        purchasedCountForeEveryRareShipInGuild++;
                        SessionManager.SharedInstance().SaveNormalShipsPurchased(shipInfo.code, purchasedCountForeEveryRareShipInGuild);

                        purchasedAllRareShipsCount = SessionManager.SharedInstance().GetNoOfTimesPurchasedEveryRareShip();
                        purchasedAllRareShipsCount++;
                        SessionManager.SharedInstance().SetNoOfTimesPurchasedEveryRareShip(purchasedAllRareShipsCount);

                        tempCountForRareShips = SessionManager.SharedInstance().GetPurchasedCountToGiveRareShips();
                        tempCountForRareShips++;
                        SessionManager.SharedInstance().SetPurchasedCountToGiveRareShips(tempCountForRareShips);

                        rareGuildShipsToGive = GetRareShipsBasedOnGuildAfterPurchasedAll(shipInfo.linkedToGuild, 1);
                    }
                    SessionManager.SharedInstance().AddShipsPack(shipInfo.code, 0, purchasedCountForeEveryShipInGuild, purchasedCountForeEveryRareShipInGuild);

                    // Random.Range with ints excludes the upper bound, so the index is valid
                    // whenever the list is non-empty; it is used only inside that check.
                    int randomIndex = UnityEngine.Random.Range(0, rareGuildShipsToGive.Count);
                    if (rareGuildShipsToGive.Count > 0)
                    {
						// A random normal ship is swapped for the rare one, so the pack size stays
						// noOfShips.
						if (randomShipToGive.Count>0)
						{
							randomShipToGive.RemoveAt(UnityEngine.Random.Range(0,randomShipToGive.Count));
						}
                        randomShipToGive.Add(rareGuildShipsToGive[randomIndex]);

                    }

                }


            }


            // Each chosen ship is added to the session's selected ships and owned ships, and in
            // PvP mode a ship object is also created.
            for (int i = 0; i < randomShipToGive.Count; i++)
            {
                SessionManager.SharedInstance().AddSelectedship(randomShipToGive[i]);
                if (MainDriver.m_bisPVP)
                {
                    PVP_MainDriver.GetSharedInstance().m_ShipSelection.CreateNewShip(randomShipToGive[i].code, randomShipToGive[i].uniqueID);
                }
                SessionManager.SharedInstance().AddShipAfterPurchase(randomShipToGive[i], shipInfo.code);
            }

            // Buttons are left disabled after a purchase, and the static flag marks that the next
            // screen comes from a ship-pack purchase.
            isFromShipPackPurchase=true;
            EnableAllButtons(false);
            UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>().EnableAllButtons(false);
                    
					
            int guildIndex = PVP_MainDriver.GetCurrentGuildIndex();
            // The reward sequence receives the chosen ships and a zero cost.
            LevelManager.SharedInstance().PlayCongratulations(Cost.zero, null, null, randomShipToGive, string.Empty, true);
            Hashtable statsData = new Hashtable();
            statsData.Add("code", shipInfo.code);
            statsData.Add("assignType", AssignmentManager.ASSIGNMENT_TYPE.A_PURCHASE_PVP);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_PVPASSIGNMENT, statsData);

			// Analytics record the amount actually charged: the dilithium value if one was
			// charged, else the badge value.
			Hashtable contentShipData = new Hashtable();
			contentShipData.Add("Item_name", shipInfo.ticketLabel);
			contentShipData.Add("Item_code", shipInfo.code);
			contentShipData.Add("Category", shipInfo.categoryCode);
			if (discountedDilithiumValue > 0)
				contentShipData.Add("Dilithium", discountedDilithiumValue.ToString ());
			else if(discountedBadgesValue > 0)
				contentShipData.Add("FleetBadges", discountedBadgesValue.ToString ());
			contentShipData.Add("Guildname", MainDriver.GetSharedInstance ().Guild[guildIndex].label);
			contentShipData.Add("Username", DownloadContentManager.getInstance().getSKUserID());
			contentShipData.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString ());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "PvPShipPack_Purchase", contentShipData);
			
		}
		else
		{
			// The failure text depends on which currency the ticket is priced in; a ticket with no
			// price gets the "Coming Soon" lock text.
			string popUpDescription = string.Empty;
			string title = "NOT ENOUGH RESOURCES";
			if (shipPackCost.badges > 0)
			{
				popUpDescription = "Please acquire more Dilithium to purchase this " + shipInfo.ticketLabel + " ticket.";
			}
			else if (shipPackCost.fleetBadges > 0)
				popUpDescription = "Please acquire more Badges to purchase this " + shipInfo.ticketLabel + " ticket.";
			else if (shipPackCost.fleetBadges <= 0 && shipPackCost.badges <= 0)
			{
				//	should come soon popup
				title = "ITEM LOCKED";
				popUpDescription = "Coming Soon.";
			}
			// The failure popup also enables the buttons again.
			CreatePurchaseFailedPopUp(title, popUpDescription);
		}
			
	}

    //function when user clicks on the 'No' Button
    void OnClickNo()
    {
		// Closes the confirmation popup and enables the buttons disabled in OnClickPurchase.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
		EnableAllButtons (true);
		UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>().EnableAllButtons(true);
    }

	//function to create a purchase successful pop up
	void CreatePurchaseSuccessfullPopUp(string description)
	{
		// Shows a one-button popup whose OK runs OnClickPurchaseSuccessfulOk.
		UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject  = UIController.GetSharedInstance().ptrUIGameObject ;
		UIController.GetSharedInstance().GetPopupSharedInstance().Init();
		EventDelegate ok = new EventDelegate(new EventDelegate.Callback(OnClickPurchaseSuccessfulOk));
		UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("PURCHASE SUCCESSFUL", description, ok, null, "OK", string.Empty);
	}
		
    //function when user press ok on the above pop up
	public void OnClickPurchaseSuccessfulOk()
	{		
		// Closes the popup and raises the PvP purchase assignment event for the item last tapped
		// in the grid.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
        PVPStoreAction.isFromPvPStore = true;
		Hashtable hash = new Hashtable();
		hash.Add("code",_itemCode);
		hash.Add("assignType", AssignmentManager.ASSIGNMENT_TYPE.A_PURCHASE_PVP);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_PVPASSIGNMENT, hash);
    }
		
	/// <summary>
	/// Shows an OK-only warning popup with a warning sound, then enables the buttons here and in
	/// the room screen.
	/// </summary>
	void CreatePurchaseFailedPopUp(string title,string description)
	{
		UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject  = UIController.GetSharedInstance().ptrUIGameObject ;
		UIController.GetSharedInstance().GetPopupSharedInstance().Init();
		UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(title , description, "OK","");
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning, 1);
		EnableAllButtons (true);
		UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>().EnableAllButtons(true);
	}

    

	/// <summary>
	/// RegisterEvents runs on each enable and UnRegisterEvents only on destroy, so disabling and
	/// enabling the screen again calls AddListener again for the same listener.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CARDS_PACK_ANIMITION_COMPLETED, this);
		
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CARDS_PACK_ANIMITION_COMPLETED, this);
	}
	/// <summary>
	/// Only EVENT_FIRST is acted on; the other registered events reach this switch and are ignored.
	/// </summary>
	public void Event_Handler_Callback(EventId type, System.Object data)
	{
		switch (type)
		{
		case EventId.EVENT_FIRST:
		{
			// The mouse position is used as the tap point; a hit on an info button reads the code
			// from the button's parent item and opens its info screen.
			shipItemInfoObject = GetStoreItemButtonObject(Input.mousePosition);
			if (shipItemInfoObject != null) {
				SetStoreItemCodeAndCategory(shipItemInfoObject.transform.parent.gameObject);
			OnClickShipInfo();
			}
		}
		break;
		}
	}

	/// <summary>
	/// Casts a ray from the UI camera through the screen point and returns the hit object only if
	/// it carries the info tag and its parent has a visible "image" child, so items scrolled out of
	/// view are ignored; otherwise it returns null.
	/// </summary>
	public GameObject GetStoreItemButtonObject(Vector2 touchPos)
	{
		Ray ray = gameCamera.ScreenPointToRay(touchPos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			if ((hit.collider) && hit.collider.tag == SHIP_INFO_TAG && hit.collider.gameObject.transform.parent.FindChild("image")!= null && hit.collider.gameObject.transform.parent.FindChild("image").renderer.isVisible)
			{
				Debug.Log(" <hit> " + hit.collider.gameObject.name);
				return hit.collider.gameObject;
			}
		}
		return null;
	}

    /// <summary>
    /// Splits the item's "category-code" label on '-'; part 0 becomes the category and part 1 the
    /// item code.
    /// </summary>
    private void SetStoreItemCodeAndCategory(GameObject _storeItem)
    {
		char[] splitChar = new char[1];
		splitChar[0] = '-';

		_shipItemCode =  _storeItem.transform.FindChild("code").GetComponent<UILabel>().text;
		_categoryCode = GetSplitString(_shipItemCode,splitChar)[0];
		_itemCode = GetSplitString(_shipItemCode,splitChar)[1];
    }

	 private string[] GetSplitString(string _str,char[] _char)
	{
		string[] allString=_str.Split(_char,StringSplitOptions.RemoveEmptyEntries);
		return allString;
	}
    /// <summary>
    /// Opens the ship info screen for the last item stored by SetStoreItemCodeAndCategory.
    /// </summary>
    private void OnClickShipInfo()
    {
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3, 1);
		Hashtable hash = new Hashtable();
		hash.Add("code",_itemCode);
		hash.Add("categoryCode",_categoryCode);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_SHOW_PVP_STORE_SHIP_INFO, hash);
    }

    /// <summary>
    /// Lists the non-reward ships, rare ones included, whose guild equals the guild linked to the
    /// given ticket code; the ship-count parameter is ignored.
    /// </summary>
    List<ShipsInfo> GetShipsBasedOnGuildToShowInStore(string _ticketCode, int _noOfShips = 1)
    {

        // All PvP ship definitions sit in the "entities" table of the PvP ships entity group,
        // keyed by ship code.
        Hashtable allShipsHash = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
        ShipTicketInfo ship = new ShipTicketInfo(HashTableRetrieval.GetHashTableFromStringCode(_ticketCode));
        List<ShipsInfo> shipsBasedOnGuild = new List<ShipsInfo>();

        foreach (string _shipCode in allShipsHash.Keys)
        {
            ShipsInfo _shipInfo = new ShipsInfo(allShipsHash[_shipCode] as Hashtable);
            if (_shipInfo.belongsToGuild == ship.linkedToGuild && !_shipInfo.isReward)
            {
                shipsBasedOnGuild.Add(_shipInfo);
            }
        }
        return shipsBasedOnGuild;
    }
    /// <summary>
    /// Lists the guild's normal non-reward ships whose own purchase count equals the ticket's round
    /// counter. Example: counter 2, a ship bought twice is listed, and a ship bought three times is
    /// not.
    /// </summary>
    List<ShipsInfo> GetShipsBasedOnGuild(string _guildCode, string _ticketCode, int _noOfShips = 1)
    {


		Hashtable allShipsHash =(Hashtable)( (Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
        List<ShipsInfo> shipsBasedOnGuild = new List<ShipsInfo>();

        foreach (string _shipCode in allShipsHash.Keys)
        {

            ShipsInfo _shipInfo = new ShipsInfo(allShipsHash[_shipCode] as Hashtable);
			
			// The round counter does not change within the loop, yet it is read again for each
			// ship.
			int normalShipspurchasedCount = SessionManager.SharedInstance().GetAllNormalShipsPurchasedCount(_ticketCode);
			int normalShipsbPurchasedCount = SessionManager.SharedInstance().CheckShipPurchasedCount(_shipInfo.code);
            if (_shipInfo.belongsToGuild == _guildCode && normalShipspurchasedCount == normalShipsbPurchasedCount && !_shipInfo.isRare && !_shipInfo.isReward)
            {
                shipsBasedOnGuild.Add(_shipInfo);
            }
        }
        return shipsBasedOnGuild;
    }
    /// <summary>
    /// Lists every normal non-reward ship of the guild in random order, with no purchase-count
    /// filter.
    /// </summary>
    List<ShipsInfo> GetShipsBasedOnGuildAfterPurchasedAll(string _guildCode, int _noOfShips = 1)
    {


		Hashtable allShipsHash =(Hashtable)( (Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
        List<ShipsInfo> shipsBasedOnGuild = new List<ShipsInfo>();

        foreach (string _shipCode in allShipsHash.Keys)
        {
            ShipsInfo _shipInfo = new ShipsInfo(allShipsHash[_shipCode] as Hashtable);

            if (_shipInfo.belongsToGuild == _guildCode && !_shipInfo.isRare && !_shipInfo.isReward)
            {
                shipsBasedOnGuild.Add(_shipInfo);
            }
        }
        List<ShipsInfo> shipsToBeAddedRandomly = shipsBasedOnGuild.OrderBy(x => Guid.NewGuid()).ToList();
        return shipsToBeAddedRandomly;
    }
    /// <summary>
    /// Same as GetShipsBasedOnGuild for rare ships: the guild's rare non-reward ships whose
    /// purchase count equals the ticket's rare round counter.
    /// </summary>
    List<ShipsInfo> GetRareShipsBasedOnGuild(string _guildCode, string _ticketCode, int _noOfShips = 1)
    {


		Hashtable allShipsHash =(Hashtable)( (Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
        List<ShipsInfo> shipsBasedOnGuild = new List<ShipsInfo>();

        foreach (string _shipCode in allShipsHash.Keys)
        {
            ShipsInfo _shipInfo = new ShipsInfo(allShipsHash[_shipCode] as Hashtable);

			int rareShipspurchasedCount = SessionManager.SharedInstance().GetAllRareShipsPurchasedCount(_ticketCode);
			int rareShipsPurchasedCount = SessionManager.SharedInstance().CheckShipPurchasedCount(_shipInfo.code);

            if (_shipInfo.belongsToGuild == _guildCode && _shipInfo.isRare && rareShipspurchasedCount == rareShipsPurchasedCount && !_shipInfo.isReward)
            {
                shipsBasedOnGuild.Add(_shipInfo);
            }
        }
        return shipsBasedOnGuild;
    }
    /// <summary>
    /// Lists every rare non-reward ship of the guild in random order, with no purchase-count
    /// filter.
    /// </summary>
    List<ShipsInfo> GetRareShipsBasedOnGuildAfterPurchasedAll(string _guildCode, int _noOfShips = 1)
    {


		Hashtable allShipsHash =(Hashtable)( (Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
        List<ShipsInfo> shipsBasedOnGuild = new List<ShipsInfo>();

        foreach (string _shipCode in allShipsHash.Keys)
        {
            ShipsInfo _shipInfo = new ShipsInfo(allShipsHash[_shipCode] as Hashtable);

            if (_shipInfo.belongsToGuild == _guildCode && _shipInfo.isRare && !_shipInfo.isReward)
            {
                shipsBasedOnGuild.Add(_shipInfo);
            }
        }
        List<ShipsInfo> shipsToBeAddedRandomly = shipsBasedOnGuild.OrderBy(x => Guid.NewGuid()).ToList();
        return shipsToBeAddedRandomly;
    }



	/// <summary>
	/// Works out the discounted price the same way as OnClickYes and compares it with the player's
	/// dilithium or badges. It returns false when the cost has neither currency above zero.
	/// </summary>
	private bool IsCostSufficient(Cost itemCost, float discountValue = 0)
	{
		int price = 0;
		if (itemCost.badges > 0)
		{
			price = itemCost.badges;
			float shipCostValueFloat = itemCost.badges;

			if (discountValue > 0)
				price = Mathf.RoundToInt(shipCostValueFloat * (1f - (discountValue / 100)));

			if (HUDdisplay.g_iDilithium >= price)
				return true;
			
		}
		else if (itemCost.fleetBadges > 0)
		{
			price = itemCost.fleetBadges;
			float shipCostValueFloat = itemCost.fleetBadges;
			if (discountValue > 0)
				price = Mathf.RoundToInt(shipCostValueFloat * (1f - (discountValue / 100)));

			if (HUDdisplay.g_iFleetBadges >= price)
				return true;
		}

		return false;
	}

  
    /// <summary>
    /// Counts the owned ships that belong to the given guild; it returns 0 if the session has no
    /// ship table.
    /// </summary>
    int GetTotalShipsOwnedBasedOnGuild(string _guild)
    {
        int _shipsCount = 0;
        Hashtable _hashShipsOwned = SessionManager.SharedInstance().GetAllShips();
        if (_hashShipsOwned == null)
            return _shipsCount;
        foreach (string _shipCode in _hashShipsOwned.Keys)
        {
            ShipsInfo _shipInfo = new ShipsInfo(_hashShipsOwned[_shipCode] as Hashtable);
            if (_shipInfo.belongsToGuild == _guild)
            {
                _shipsCount++;
            }
        }
        return _shipsCount;
    }

	/// <summary>
	/// Empties the grid and restores its layout. It clears previousTicketCode so the next
	/// CreateShipItems builds again, and it returns early if OnEnable has not yet found the grid.
	/// </summary>
	public void DestroyShipItems()
    {
		previousTicketCode = string.Empty;
		if (m_ptrGridObject == null)
			return;
		
		{
			m_ptrGridObject.transform.localPosition = new Vector3(-425f,-70f,0);
			m_ptrGridObject.transform.parent.localPosition = new Vector3(265f,-585f,0f);
			m_ptrGridObject.transform.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;
			m_ptrGridObject.transform.parent.GetComponent<UIPanel>().baseClipRegion = new Vector4 (0,0,1000,250);
			if (ScreenResolution.g_bIsiPadResolution)
			{
				m_ptrGridObject.transform.localPosition = new Vector3(-425.0f,-40.0f, 0.0f);
				m_ptrGridObject.transform.localScale = new Vector3(1f,0.75f,1f);
			}
		}



        // Destroy only takes effect at the end of the frame, so each child is detached first;
        // without this childCount would not drop and the loop would not end.
        while(m_ptrGridObject.transform.childCount > 0)
        {
            Debug.Log("Child Count: " + m_ptrGridObject.transform.childCount);
			Transform childTransform = m_ptrGridObject.transform.GetChild(0);
            childTransform.parent = null;
			// Each item must have an "image" child with a UITexture; its texture is unloaded
			// before the item is destroyed.
			UITexture texture = childTransform.transform.FindChild("image").GetComponent<UITexture>();
			if (texture.mainTexture != null)
			{
			Resources.UnloadAsset(texture.mainTexture);
			}
			texture = null;
			Destroy(childTransform.gameObject);

            Debug.Log("Bhooooom...............:");
        }
    }
		/// <summary>
		/// Turns the colliders of the two bottom buttons and the info panel, and the HUD colliders,
		/// on or off, and sets the buttons to the matching Normal or Disabled look.
		/// </summary>
		public void EnableAllButtons(bool status)
		{
			transform.FindChild("LabBottom/BottomPannel_03").GetComponent<BoxCollider>().enabled = status;
			transform.FindChild("LabBottom/BottomPannel_04").GetComponent<BoxCollider>().enabled = status;
			transform.FindChild("Info_Pannel").GetComponent<BoxCollider>().enabled = status;
			UIController.GetSharedInstance().SetHudColliders(status);
			if (status)
			{
				transform.FindChild("LabBottom/BottomPannel_03").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, status);
				transform.FindChild("LabBottom/BottomPannel_04").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, status);
				transform.FindChild("Info_Pannel").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, status);
			}
			else
			{
				transform.FindChild("LabBottom/BottomPannel_03").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, status);
				transform.FindChild("LabBottom/BottomPannel_04").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, status);
				transform.FindChild("Info_Pannel").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, status);
			}
		}
	public void OnDisable()
	{
	}
	/// <summary>
	/// Listeners are removed only when the object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		UnRegisterEvents ();
	}

    }
