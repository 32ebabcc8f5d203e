/*
 * Shows PvP store items' prices, discount tags and lock states, using discount percentages from
 * master values and the player's dilithium and fleet-badge totals in HUDdisplay. UnlockItem
 * prepares one item's lock state, discount tag and cost. DisplayCostDetails writes the cost label,
 * or starts a blink animation when the player cannot afford the item. SetItemDataAfterPurchased
 * and UpdatePvPStoreItemsCostDetails redraw items after purchases. A lazily created shared
 * instance is used, and its listener is registered only when RegisterEvents is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnlockPVPStoreItem : IEventListener
{
	/// <summary>
	/// Store data last fetched from UIController by UpdatePvPStoreItemsCostDetails, mapping each
	/// item's widgets to its data.
	/// </summary>
	private Dictionary<PVPStoreItem,PVPStoreItemData> m_pszStoreData;

	public UnlockPVPStoreItem ()
	{
	}

	private static UnlockPVPStoreItem m_sharedInstance = null;
	
	/// <summary>
	/// Lazily creates the instance; construction registers no listener.
	/// </summary>
	public static UnlockPVPStoreItem GetSharedInstance()
	{
		if(m_sharedInstance == null)
		{
			m_sharedInstance = new UnlockPVPStoreItem();
		}
		return m_sharedInstance;
	}
	
	public void Init()
	{
		
	}

	#region Event handling
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener (EventId.EVENT_UNLOCK_PVPSTORE_ITEM, this);
	}
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_UNLOCK_PVPSTORE_ITEM, this);
	}
	/// <summary>
	/// The one subscribed event is accepted, but no action is taken for it.
	/// </summary>
	public void Event_Handler_Callback(EventId type, System.Object data)
	{
		switch(type)
		{
		case EventId.EVENT_UNLOCK_PVPSTORE_ITEM:
			break;
		}
	}
	#endregion

	/// <summary>
	/// Ship tickets and cards packs get a discount tag and a cost; other categories keep their cost
	/// label unchanged. The guild lock and "Coming Soon" checks then apply to every category, and
	/// "Coming Soon" overrides the lock text when both apply.
	/// </summary>
	public void UnlockItem(PVPStoreItem storeItem, PVPStoreItemData itemData)
	{
		if (itemData.categoryCode == Const.PVP_SHIP_TICKET_CATEGORY_CODE) {
			float percentageValue = MasterValuesController.GetSharedInstance().GetShipTicketPurchaseDiscountPercentageFromMasterValues();
			// A positive discount adds an AddInGameOffer component and shows its tag at a fixed
			// offset. Zero or a negative value shows no tag.
			if (percentageValue > 0) {
				Vector3 percentagePosition = new Vector3 (-55f, -225f, 0f);
				storeItem.storeItemObj.AddComponent<AddInGameOffer>();
				storeItem.storeItemObj.GetComponent<AddInGameOffer>().CreateOfferTag(false, false, percentagePosition, percentageValue, Vector3.one);
				storeItem.storeItemObj.GetComponent<AddInGameOffer>().discountTag.SetActive(true);
			}
			storeItem.maxLimitReachedGameobject.SetActive (false);
			storeItem.resourceSymbol.enabled = true;
			DisplayCostDetails (storeItem.lbl_cost, itemData.itemCost, percentageValue);
		} else if (itemData.categoryCode == Const.PVP_CARDSPACK_CATEGORY_CODE) {
			float percentageValue = MasterValuesController.GetSharedInstance().GetCardsPackPurchaseDiscountPercentageFromMasterValues();
			if (percentageValue > 0) {
				Vector3 percentagePosition = new Vector3 (-55f, -225f, 0f);
				storeItem.storeItemObj.AddComponent<AddInGameOffer>();
				storeItem.storeItemObj.GetComponent<AddInGameOffer>().CreateOfferTag(false, false, percentagePosition, percentageValue, Vector3.one);
				storeItem.storeItemObj.GetComponent<AddInGameOffer>().discountTag.SetActive(true);
			}
			storeItem.maxLimitReachedGameobject.SetActive (false);
			storeItem.resourceSymbol.enabled = true;
			DisplayCostDetails (storeItem.lbl_cost, itemData.itemCost, percentageValue);
		}
		// The current guild is raised by one before the comparison. Example: current guild 2 and
		// required 4 give 3 < 4, so the item is locked unless its guild code is already in the
		// reached list. With required 3, 3 < 3 is false and the item is unlocked.
		int tempGuildLevel = SessionManager.SharedInstance ().GetCurrentGuild ();
		tempGuildLevel++;
		if (tempGuildLevel < itemData.requiredGuildLevel && !(SessionManager.SharedInstance ().GetGuildsReachedData ().Contains(itemData.guildCode))) {
			storeItem.unlockBasedOnGuildGameobject.SetActive (true);
			storeItem.unlockBasedOnGuildGameobject.transform.FindChild("lbl_RoomsRequired").GetComponent<UILabel>().text = "BATTLE GROUP: " + itemData.requiredGuildLevel;
			storeItem.image.color = Color.gray;
			// A locked item hides any discount tag added above.
			if (storeItem.storeItemObj.GetComponent<AddInGameOffer>() != null) {
				storeItem.storeItemObj.GetComponent<AddInGameOffer>().discountTag.SetActive(false);
			}
		} else {
			storeItem.image.color = Color.white;
			storeItem.unlockBasedOnGuildGameobject.SetActive(false);
		}
		// Items with no positive badge or fleet-badge cost read "Coming Soon", are greyed out and
		// show no resource symbol.
		if (itemData.itemCost.fleetBadges <= 0 && itemData.itemCost.badges <= 0) {
			storeItem.unlockBasedOnGuildGameobject.SetActive (true);
			storeItem.unlockBasedOnGuildGameobject.transform.FindChild("lbl_RoomsRequired").GetComponent<UILabel>().text = "Coming Soon";
			storeItem.image.color = Color.gray;
			storeItem.resourceSymbol.enabled = false;
		}
	}

	/// <summary>
	/// The badge cost, compared against dilithium, is checked first. Fleet badges are used only
	/// when the badge cost is zero or less.
	/// </summary>
	public void DisplayCostDetails(UILabel costLabel, Cost itemCost, float discountValue = 0)
	{
		// Parents the shared TextBlink to this label before deciding; the affordable branches
		// detach it again.
		TextBlink.getSharedInstance ().setParentObject(costLabel.transform);
        if (itemCost.badges > 0)
        {
			int finalDilithiumCost = itemCost.badges;
			float itemCostDilithium = itemCost.badges;
			if (discountValue > 0) {
				// The discount only affects the affordability check; the label and the blink show
				// the undiscounted figure. Example: cost 50 with discount 20 gives RoundToInt(50 ×
				// 0.8) = 40, so 45 dilithium counts as enough and the label reads "50". The result
				// is clamped to at least 1, so a 100% discount still needs one unit.
				finalDilithiumCost = Mathf.RoundToInt(itemCostDilithium * (1 - (discountValue/100)));
				if (finalDilithiumCost <= 0) {
					finalDilithiumCost = 1;
				}
			}
			if (HUDdisplay.g_iDilithium < finalDilithiumCost) {
				TextBlink.getSharedInstance().playBlinkAnimation(itemCost.badges.ToString(), costLabel);
			}
			else
			{
				TextBlink.getSharedInstance().removeParentObject();
				if (itemCost.badges == 0)
				{
					costLabel.text = string.Empty;
				}
				else
				{
					costLabel.text = itemCost.badges.ToString();
				}
			}
        }
        else if(itemCost.fleetBadges > 0)
        {
			int finalFleetBadgeCost = itemCost.fleetBadges;
			float itemCostFleetBadge = itemCost.fleetBadges;
			if (discountValue > 0) {
				finalFleetBadgeCost = Mathf.RoundToInt(itemCostFleetBadge * (1 - (discountValue/100)));
				if (finalFleetBadgeCost <= 0) {
					finalFleetBadgeCost = 1;
				}
			}
			if (HUDdisplay.g_iFleetBadges < finalFleetBadgeCost) {
						TextBlink.getSharedInstance().playBlinkAnimation(itemCost.fleetBadges.ToString(), costLabel);
			}
			else
			{
				TextBlink.getSharedInstance().removeParentObject();
				if (itemCost.fleetBadges == 0)
				{
					costLabel.text = string.Empty;
				}
				else
				{
					costLabel.text = itemCost.fleetBadges.ToString();
				}
			}
		}
		// Moves the blink clone, if one exists under the label, to a fixed offset.
		if (costLabel.transform.FindChild("Text Blink(Clone)") != null) {
			costLabel.transform.FindChild("Text Blink(Clone)").transform.localPosition = new Vector3(0,2.5f,0);
		}
		// Zero or negative costs in both currencies override the label with "Coming Soon".
		if (itemCost.fleetBadges <= 0 && itemCost.badges <= 0) {
			TextBlink.getSharedInstance().removeParentObject();
			costLabel.text = "Coming Soon";
		}
	}

	/// <summary>
	/// Items with a badge cost need at least that much dilithium. Otherwise the command, research,
	/// power and fleet-badge check in HUDdisplay decides.
	/// </summary>
	private bool IsCostSufficient(Cost itemCost)
	{
        if (itemCost.badges > 0)
        {
			if(HUDdisplay.g_iDilithium >= itemCost.badges)
            {
                return true;
            }
        }
		else if(HUDdisplay.CheckCostValuesFor3Resources(itemCost.command, itemCost.research, itemCost.power, itemCost.fleetBadges) == true)
        {	
            return true;
        }
		return false;
	}

	/// <summary>
	/// True only for a positive badge cost.
	/// </summary>
	private bool CheckForDilithium(Cost itemCost)
	{
		if(itemCost.badges > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Refreshes one item's widgets after a purchase, finding them by fixed child paths. A null
	/// object is ignored.
	/// </summary>
	public void SetItemDataAfterPurchased (GameObject storeItem, PVPStoreItemData itemData)
	{
		if (storeItem == null) {
			return;
		}
		UILabel costLabel = storeItem.transform.FindChild("UIenable/UICostSprite/lbl_dilithiumcost").GetComponent<UILabel> ();
		UISprite resourceSymbol = storeItem.transform.FindChild("UIenable/UICostSprite/resourceSymbol").GetComponent<UISprite> ();
		UITexture image = storeItem.transform.FindChild("image").GetComponent<UITexture> ();
		// An owned ship drops any blink clone, reads "OWNED", hides its resource symbol and takes
		// a fixed tint. An unowned ship shows its cost with no discount applied.
		if (itemData.categoryCode == Const.PVP_SHIPS_CATEGORY_CODE) {
			if (SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode(itemData.code)) {
				if (costLabel.transform.FindChild("Text Blink(Clone)") != null) {
					UnityEngine.Object.Destroy (costLabel.transform.FindChild("Text Blink(Clone)").gameObject);
				}
				costLabel.text = "OWNED";
				costLabel.transform.localPosition = new Vector3 (0, -2f, 0);
				resourceSymbol.enabled = false;
				image.color = new Color32 (180, 155, 155, 255);
			} else {
				resourceSymbol.enabled = true;
				image.color = Color.white;
			}
			float percentageValue = MasterValuesController.GetSharedInstance().GetShipTicketPurchaseDiscountPercentageFromMasterValues();
			if (!SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode(itemData.code)) {
				DisplayCostDetails(costLabel, itemData.itemCost, 0);	
			}
		}
		else if (itemData.categoryCode == Const.PVP_CARDSPACK_CATEGORY_CODE) {
			// Cards packs always show the resource symbol and a white image, and use the
			// discounted affordability check.
			resourceSymbol.enabled = true;
			image.color = Color.white;
			float percentageValue = MasterValuesController.GetSharedInstance().GetCardsPackPurchaseDiscountPercentageFromMasterValues();
			DisplayCostDetails(costLabel, itemData.itemCost, percentageValue);	
		}
	}

	/// <summary>
	/// Re-fetches the store data and redraws costs for unowned ships, with no discount, and for
	/// cards packs, with the discount. Owned ships and other categories are left as they are.
	/// </summary>
	public void UpdatePvPStoreItemsCostDetails()
	{
		m_pszStoreData = UIController.GetSharedInstance ().GetPVPStoreInfo ();
		foreach (PVPStoreItem storeItem in m_pszStoreData.Keys) {
			if (storeItem.itemCategory == Const.PVP_SHIPS_CATEGORY_CODE && !(SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode(storeItem.itemCode))) {
				DisplayCostDetails(storeItem.lbl_cost, storeItem.itemCost, 0);
			} else if	(storeItem.itemCategory == Const.PVP_CARDSPACK_CATEGORY_CODE) {
				float percentageValue = MasterValuesController.GetSharedInstance().GetCardsPackPurchaseDiscountPercentageFromMasterValues();
				DisplayCostDetails(storeItem.lbl_cost, storeItem.itemCost, percentageValue);
			}
		}
	}

	/// <summary>
	/// Only unregisters the listener; the shared instance stays set.
	/// </summary>
	public void OnDestroy()
	{
		UnRegisterEvents ();
	}	
}
