using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The PvP store's part of UIController: its items, and their info screens brought up to date after a purchase.
public partial class UIController
{
	public Dictionary<PVPStoreItem, PVPStoreItemData> GetPVPStoreInfo()
	{
		return m_pszStoreItemsDict;
	}

	// The item's info screen (RoomScreenInfo) shows it owned, or its cost again.
	public void SetPvPStoreInfoDataAfterPurchased(Hashtable data, GameObject purchaseButton, Cost itemCost)
	{
		if (m_ptrIScreenInfo != null)
		{
			m_ptrIScreenInfo.SetPvPStoreInfoDataAfterPurchased(data, purchaseButton, itemCost);
		}
	}

	// The same for the ship's info screen (PvPStoreShipInfo).
	public void SetPvPStoreShipInfoDataAfterPurchased(Hashtable data, GameObject purchaseButton, Cost itemCost)
	{
		if (m_ptrIPvPShipInfo != null)
		{
			m_ptrIPvPShipInfo.SetPvPStoreInfoDataAfterPurchased(data["code"].ToString(), purchaseButton, itemCost);
		}
	}
}
