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

	// The PvP store's items: one for each ship and ship ticket (under the ships' grid) and each cards pack (under the cards' grid)
	// that the data sells (that has a cost), in the order of their codes.
	void BuildPvPStoreItems()
	{
		if (m_pszStoreItemsDict.Count > 0)
			return;
		Object prefab = Resources.Load("UI/Prefabs/PVPStoreItem");
		string[] categories = { Const.PVP_SHIPS_CATEGORY_CODE, Const.PVP_SHIP_TICKET_CATEGORY_CODE, Const.PVP_CARDSPACK_CATEGORY_CODE };
		GameObject[] grids = { m_ptrGridShips, m_ptrGridShips, m_ptrGridCards };
		int index = 0;
		for (int i = 0; i < categories.Length; i++)
		{
			if (grids[i] == null || prefab == null)
				continue;
			if (i > 0 && grids[i] != grids[i - 1])
				index = 0;
			foreach (Hashtable entity in MainDriver.EntitiesOf(categories[i]))
			{
				if (!entity.ContainsKey("cost"))
					continue;
				PVPStoreItem item = new PVPStoreItem(grids[i], new Vector3(index * 250f, 0f, 0f), entity, prefab);
				m_pszStoreItemsDict[item] = new PVPStoreItemData(entity);
				index++;
			}
		}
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
