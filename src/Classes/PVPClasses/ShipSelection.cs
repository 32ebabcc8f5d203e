/*
 * Manages the player's PvP fleet on the ship selection screen. It builds ShipsInfo objects from
 * the session's ship hashtable and creates one grid item per ship. It then keeps those items in
 * step as ships are added, removed, repaired, favourited or sorted. The static list m_AllShips
 * holds the ship data, and m_ship maps each grid GameObject to its ShipsInfo; methods find a
 * ship's item by scanning m_ship's values. One shared instance is built lazily, and its
 * constructor loads ships before locating the grids and listening for EVENT_FIRST, whose touches
 * are raycast and dispatched by collider tag or name. Sort choices persist in PlayerPrefs under
 * three keys and are re-read each time the grid is re-sorted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShipSelection : IEventListener
{
	/// <summary>
	/// Battle group filters numbered one to seven, with None as zero.
	/// </summary>
	public enum SortSubType
	{
		None,
		BattleGroup_1 = 1,
		BattleGroup_2,
		BattleGroup_3,
		BattleGroup_4,
		BattleGroup_5,
		BattleGroup_6,
		BattleGroup_7
	}

	/// <summary>
	/// Local sort categories; the sort state stored and read in this class is cast to
	/// PVP_UIController.SortType instead.
	/// </summary>
	public enum SortType
	{
		All,
		Favourites,
		BattleGroups
	}

	/// <summary>
	/// Sort actions identified by the number on a sort button's ActionType label. Numbering starts
	/// at 1, so SetSortType casts the parsed label text straight to this enum.
	/// </summary>
	public enum ActionType
	{
		All = 1,
		Favourites,
		DamagedShips,
		BattleGroups
	}

	/// <summary>
	/// Battle-group submenu panel made by CreateSubGroup; an earlier one is destroyed before a new
	/// one is made, so at most one is kept here.
	/// </summary>
	private GameObject _subGroupObj;

	/// <summary>
	/// Grid that parents every ship item; the constructor replaces any assigned value with the
	/// UIGrid child of the ship selection screen.
	/// </summary>
	public GameObject m_AllShipsGrid;

	public GameObject m_FavouriteShipsGrid;

	public GameObject m_BattleGroupShipsGrid;

	/// <summary>
	/// UIGrid under the my-fleet panel, located in the constructor.
	/// </summary>
	private GameObject m_ShipGrid;

	/// <summary>
	/// Maps each instantiated grid item to its ship. Going from ship to item means a linear scan of
	/// the values, and PopulateShipSelectionScreen uses ContainsValue to skip ships that already
	/// have an item.
	/// </summary>
	public Dictionary<GameObject, ShipsInfo> m_ship = new Dictionary<GameObject, ShipsInfo>();

	/// <summary>
	/// Shared instance returned by GetsharedInstance; Destory sets it back to null so the next call
	/// builds a fresh one from the session.
	/// </summary>
	public static ShipSelection instance;

	public Vector3 size = new Vector3(100f, 10f, 100f);

	private GameObject currentselectedship;

	/// <summary>
	/// Cleared by Destory together with the other collections.
	/// </summary>
	public List<string> StoredShips = new List<string>();

	/// <summary>
	/// Set when ShowShipDetails re-fires assignment events after a back click from officer
	/// selection; Destory resets it.
	/// </summary>
	public static bool isFromPvPCardsAssign = false;

	/// <summary>
	/// Screen that CloseButtonAction returns to. None means fall back to deck selection;
	/// InfoIconButtonAction sets it to the ship selection screen.
	/// </summary>
	public PVP_UIController.EUIState Previousstate;

	/// <summary>
	/// Order matters: m_AllShips must exist before LoadShipsFromSession appends to it. Officers and
	/// cards are attached only if OfficerSelection.m_allOfficers and the card selection's
	/// PurchasedCards already hold them when this runs, because the load matches them by code.
	/// </summary>
	public ShipSelection()
	{
		// Replaces the static list, so building another instance discards ships held by the
		// previous one.
		m_AllShips = new List<ShipsInfo>();
		Hashtable hashtable = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
		int num = 0;
		LoadShipsFromSession();
		// Both lookups end in .gameObject, so they throw unless the named UIGrid children already
		// exist on the PVP_UIController screens.
		m_AllShipsGrid = PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.transform.FindChild("UIGrid").gameObject;
		m_ShipGrid = PVP_UIController.GetSharedInstance().m_myfleet.transform.FindChild("UIGrid").gameObject;
		RegisterEvents();
		Previousstate = PVP_UIController.EUIState.None;
	}

	public static List<ShipsInfo> m_AllShips;

	/// <summary>
	/// Creates the instance on first use, which also runs the session load and event registration
	/// in the constructor.
	/// </summary>
	public static ShipSelection GetsharedInstance()
	{
		if (instance == null)
		{
			instance = new ShipSelection();
		}
		return instance;
	}

	/// <summary>
	/// Builds one ShipsInfo per entry in the session's ship table, whose keys are the ships' unique
	/// IDs, and appends each to m_AllShips. The list is not cleared first, so a second call adds
	/// every ship again. Each entry needs code, officersAssigned, hitPoints, TimeStamp and
	/// CardsAssigned, because their values are dereferenced or parsed without checks.
	/// </summary>
	public void LoadShipsFromSession()
	{
		// No ship table means no ships are added and m_AllShips stays as it is.
		if (SessionManager.SharedInstance().GetAllShips() == null)
		{
			return;
		}
		Hashtable hashtable = SessionManager.SharedInstance().GetAllShips();
		int num = 0;
		foreach (string key in hashtable.Keys)
		{
			Hashtable entityhashtable = hashtable[key] as Hashtable;
			Debug.Log("ShipCode: " + entityhashtable["code"].ToString());
			// Static ship data comes from the template hashtable found by the prefixed code; the
			// per-ship state from the session entry is layered on top below.
			ShipsInfo shipsInfo = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-" + entityhashtable["code"].ToString()), false);
			if (shipsInfo == null)
			{
				continue;
			}
			ArrayList officersList = entityhashtable["officersAssigned"] as ArrayList;
			shipsInfo.hitPoints = int.Parse(entityhashtable["hitPoints"].ToString());
			// Shield values are not read from the session; every loaded ship starts at full
			// shield.
			shipsInfo.shieldValue = shipsInfo.maxShieldValue;
			shipsInfo.Timestamp = int.Parse(entityhashtable["TimeStamp"].ToString());
			shipsInfo.totalofficers = officersList.Count;
			shipsInfo.uniqueID = key;
			// Only the exact string True counts. A missing key, an empty string or true in other
			// casing all give false, and the same rule applies to isfavourite.
			shipsInfo.inRepair = ((entityhashtable["inRepair"] != null && entityhashtable["inRepair"].ToString().Length > 0 && entityhashtable["inRepair"].ToString() == "True") ? true : false);
			shipsInfo.isFavourite = ((entityhashtable["isfavourite"] != null && entityhashtable["isfavourite"].ToString().Length > 0 && entityhashtable["isfavourite"].ToString() == "True") ? true : false);
			// Ships saved while repairing are passed to CheckShipHealth, which works from the hit
			// points and timestamp set above.
			if (shipsInfo.inRepair)
			{
				Debug.Log(string.Empty + shipsInfo.label + " In repair");
				shipsInfo.CheckShipHealth();
			}
			// Officers are matched by code against the global officer list. Codes with no match
			// are skipped, so the officer count set above can exceed the officers actually
			// assigned.
			for (int i = 0; i < officersList.Count; i++)
			{
				// The lambda reads i, which is fine because Find runs it at once inside this
				// iteration.
				OfficerInfo officerInfo = OfficerSelection.m_allOfficers.Find((OfficerInfo x) => x.code == officersList[i].ToString());
				if (officerInfo != null)
				{
					shipsInfo.AssignOfficer(officerInfo, true);
				}
			}
			// Null card entries are skipped. Each code takes the first purchased card with that
			// code, and AddCardtoship attaches it to this ship.
			ArrayList cardlist = entityhashtable["CardsAssigned"] as ArrayList;
			for (int j = 0; j < cardlist.Count; j++)
			{
				if (cardlist[j] == null)
				{
					continue;
				}
				CardsInfo cardsInfo = PVP_MainDriver.GetSharedInstance().m_cardSelection.PurchasedCards.Find((CardsInfo x) => x != null && x.code == cardlist[j].ToString());
				if (cardsInfo != null)
				{
					PVP_MainDriver.GetSharedInstance().m_cardSelection.AddCardtoship(cardsInfo, shipsInfo);
				}
			}
			// Ships are appended in the Hashtable's enumeration order, which is unspecified, so
			// order before sorting is arbitrary.
			m_AllShips.Add(shipsInfo);
		}
	}

	public void Destroy()
	{
		UnRegisterEvents();
	}

	/// <summary>
	/// Creates grid items for ships that do not have one yet, lays a repeating background strip
	/// behind them, and applies the saved sort. Grid sorting is off while items are added and set
	/// to Alphabetic at the end. Item names are the battle group number, so that sort orders items
	/// by the text of that number, where 10 comes before 2.
	/// </summary>
	public void PopulateShipSelectionScreen()
	{
		m_AllShipsGrid.GetComponent<UIGrid>().sorting = UIGrid.Sorting.None;
		int num = 0;
		string spriteName = "garage 2";
		// A BG holder is created under the selection screen on each call; AdjustShipsBackground
		// and CreateNewShip later find it by the name BG.
		GameObject gameObject = new GameObject("BG");
		gameObject.transform.parent = PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		int num2 = 0;
		for (int i = 0; i < m_AllShips.Count; i++)
		{
			// Ships that already have an item are skipped, so later calls only add items for ships
			// that are new to the map.
			if (m_ship.ContainsValue(m_AllShips[i]))
			{
				continue;
			}
			GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/ShipSelectionItem")) as GameObject;
			gameObject2.transform.parent = m_AllShipsGrid.transform;
			gameObject2.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			// At iPad resolution the item is squashed vertically, and the info icon and name are
			// moved to fit.
			if (ScreenResolution.g_bIsiPadResolution)
			{
				gameObject2.transform.localScale = new Vector3(0.75f, 0.6f, 0.75f);
				gameObject2.transform.FindChild("InfoIcon").transform.localPosition = new Vector3(207.9f, 165f, -2f);
				gameObject2.transform.FindChild("ShipName").transform.localPosition = new Vector3(15f, 165f, -2f);
			}
			// The image code is the image link code if one is set, else the ship code, plus _5
			// when hit points are above zero and _6 otherwise. A ship with code X and 0 hit points
			// gets X_6.
			if (m_AllShips[i].hitPoints > 0)
			{
				if (!string.IsNullOrEmpty(m_AllShips[i].imageLinkCode))
				{
					gameObject2.GetComponent<PVPMyShipsImageLoading>().code = m_AllShips[i].imageLinkCode + "_5";
					loadorUnloadShipImage(gameObject2, m_AllShips[i]);
				}
				else
				{
					gameObject2.GetComponent<PVPMyShipsImageLoading>().code = m_AllShips[i].code + "_5";
					loadorUnloadShipImage(gameObject2, m_AllShips[i]);
				}
			}
			else if (!string.IsNullOrEmpty(m_AllShips[i].imageLinkCode))
			{
				gameObject2.GetComponent<PVPMyShipsImageLoading>().code = m_AllShips[i].imageLinkCode + "_6";
				loadorUnloadShipImage(gameObject2, m_AllShips[i]);
			}
			else
			{
				gameObject2.GetComponent<PVPMyShipsImageLoading>().code = m_AllShips[i].code + "_6";
				loadorUnloadShipImage(gameObject2, m_AllShips[i]);
			}
			// Ships with a battle group number of 0 or less hide the battleGroup badge.
			if (m_AllShips[i].GuildNumber > 0)
			{
				gameObject2.transform.FindChild("battleGroup/level").GetComponent<UILabel>().text = m_AllShips[i].GuildNumber.ToString();
			}
			else
			{
				gameObject2.transform.FindChild("battleGroup").gameObject.SetActive(false);
			}
			gameObject2.GetComponent<PVPMyShipsImageLoading>().BundleID = BundleDownloader.BUNDLEID.PVP_SHIPSINFO;
			gameObject2.transform.FindChild("ShipName").GetComponent<UILabel>().text = m_AllShips[i].label;
			// The item's name doubles as its key for the Alphabetic grid sort.
			gameObject2.name = m_AllShips[i].GuildNumber.ToString();
			m_ship.Add(gameObject2, m_AllShips[i]);
			// Ships already in the deck list have the Arena marker hidden and are tinted grey.
			for (int j = 0; j < DeckCreationMenuAction.m_ShipsList.Count; j++)
			{
				if (DeckCreationMenuAction.m_ShipsList[j].uniqueID == m_AllShips[i].uniqueID)
				{
					gameObject2.transform.FindChild("Arena").gameObject.SetActive(false);
					gameObject2.GetComponent<UITexture>().color = new Color32(77, 77, 77, byte.MaxValue);
				}
			}
			// A ship still in repair gets the repair overlay and a repair-bot, is registered with
			// ShipRepair, and has its countdown label wired up. Its crew, cards and sell controls
			// stay hidden until ShipRepairCompleted shows them again.
			if (m_AllShips[i].inRepair)
			{
				gameObject2.transform.FindChild("Repair").gameObject.SetActive(true);
				GameObject gameObject3 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/repair-bot")) as GameObject;
				gameObject3.transform.parent = gameObject2.transform;
				gameObject3.transform.localScale = Vector3.one * 1.5f;
				gameObject3.transform.localPosition = new Vector3(210f, 75f, 0f);
				ShipRepair.ShipRepairInstance.ShipsUnderRepair.Add(m_AllShips[i]);
				m_AllShips[i].repairtimeText = gameObject2.transform.FindChild("Repair/Label").GetComponent<UILabel>();
				gameObject2.transform.FindChild("Crew").gameObject.SetActive(false);
				gameObject2.transform.FindChild("Cards").gameObject.SetActive(false);
				gameObject2.transform.FindChild("Sell").gameObject.SetActive(false);
			}
			// During the tutorial scrolling is locked, and only the first ship with at least four
			// card slots stays visible; num2 counts how many have been shown. Any later ship is
			// deactivated even if it would qualify.
			if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			{
				m_AllShipsGrid.transform.parent.GetComponent<UIScrollView>().enabled = false;
				if (m_AllShips[i].CardsSlotSize >= 4 && num2 == 0)
				{
					gameObject2.SetActive(true);
					num2++;
				}
				else
				{
					gameObject2.SetActive(false);
				}
			}
		}
		// The strip covers at least six slots, or one per ship if there are more, with one tile
		// for each even index. Six ships give three tiles at x = -255, 173 and 601; nine ships
		// give five tiles.
		int num3 = 6;
		if (m_AllShips.Count > num3)
		{
			num3 = m_AllShips.Count;
		}
		for (int k = 0; k < num3; k++)
		{
			if (k % 2 != 0)
			{
				continue;
			}
			GameObject gameObject4 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Sprite")) as GameObject;
			gameObject4.transform.parent = gameObject.transform;
			gameObject4.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject4.transform.localPosition = new Vector3(-255 + num, 2.24f, 150f);
			num += 428;
			UISprite component = gameObject4.GetComponent<UISprite>();
			component.spriteName = spriteName;
		}
		// The end cap is mirrored through an x scale of -1 and placed after the last tile. With
		// three tiles num is 1284, so x = -268 + 1284 - 180 = 836. It is named LAST so
		// AdjustShipsBackground keeps it when it rebuilds the tiles.
		GameObject gameObject5 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Sprite")) as GameObject;
		UISprite component2 = gameObject5.GetComponent<UISprite>();
		gameObject5.transform.parent = gameObject.transform;
		gameObject5.transform.localScale = new Vector3(-1f, 1f, 1f);
		gameObject5.transform.localPosition = new Vector3(-268 + num - 180, 2.24f, 150f);
		component2.spriteName = "garage 1";
		component2.width = 52;
		gameObject5.name = "LAST";
		// Reposition and the saved sort run first; hideInactive and Alphabetic sorting are set
		// afterwards, so they apply to later repositions.
		m_AllShipsGrid.GetComponent<UIGrid>().Reposition();
		PVP_UIController.GetSharedInstance().SortShipsOrCards(GetShipsSortingType(), GetShipsSubSortingType(), true, GetShipsSortingBattleGroupNumber());
		m_AllShipsGrid.GetComponent<UIGrid>().hideInactive = true;
		m_AllShipsGrid.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Alphabetic;
	}

	/// <summary>
	/// Shows or hides every child of the grid. SetSubSortType hides them all before applying a
	/// battle-group sort.
	/// </summary>
	public void EnableAllObjects(bool status)
	{
		for (int i = 0; i < m_AllShipsGrid.transform.childCount; i++)
		{
			m_AllShipsGrid.transform.GetChild(i).gameObject.SetActive(status);
		}
	}

	/// <summary>
	/// Adds one newly acquired ship. It builds the ShipsInfo from the template code and takes the
	/// unique ID from the session record for uniqueid, so that record must already exist. It then
	/// creates the item, records the ship in both m_ship and m_AllShips, and re-sorts. Unlike
	/// LoadShipsFromSession it restores no hit points, officers, cards or repair state, and the
	/// image always uses the _5 suffix.
	/// </summary>
	public void CreateNewShip(string code, string uniqueid)
	{
		ShipsInfo shipsInfo = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-" + code), false);
		Hashtable shipInfoFromSession = SessionManager.SharedInstance().GetShipInfoFromSession(uniqueid);
		shipsInfo.uniqueID = shipInfoFromSession["uniqueID"].ToString();
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/ShipSelectionItem")) as GameObject;
		gameObject.transform.parent = m_AllShipsGrid.transform;
		gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		if (ScreenResolution.g_bIsiPadResolution)
		{
			gameObject.transform.localScale = new Vector3(0.75f, 0.6f, 0.75f);
			gameObject.transform.FindChild("InfoIcon").transform.localPosition = new Vector3(207.9f, 165f, -2f);
			gameObject.transform.FindChild("ShipName").transform.localPosition = new Vector3(15f, 165f, -2f);
		}
		if (shipsInfo.GuildNumber > 0)
		{
			gameObject.transform.FindChild("battleGroup/level").GetComponent<UILabel>().text = shipsInfo.GuildNumber.ToString();
		}
		else
		{
			gameObject.transform.FindChild("battleGroup").gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(shipsInfo.imageLinkCode))
		{
			gameObject.GetComponent<PVPMyShipsImageLoading>().code = shipsInfo.imageLinkCode + "_5";
			loadorUnloadShipImage(gameObject, shipsInfo);
		}
		else
		{
			gameObject.GetComponent<PVPMyShipsImageLoading>().code = shipsInfo.code + "_5";
			loadorUnloadShipImage(gameObject, shipsInfo);
		}
		gameObject.GetComponent<PVPMyShipsImageLoading>().BundleID = BundleDownloader.BUNDLEID.PVP_SHIPSINFO;
		gameObject.GetComponent<PVPMyShipsImageLoading>().SetTexture();
		gameObject.transform.FindChild("ShipName").GetComponent<UILabel>().text = shipsInfo.label;
		gameObject.name = shipsInfo.GuildNumber.ToString();
		m_ship.Add(gameObject, shipsInfo);
		m_AllShips.Add(shipsInfo);
		int num = 0;
		string spriteName = "garage 2";
		GameObject gameObject2 = PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.transform.FindChild("BG").gameObject;
		// Background tiles are not rebuilt here; AdjustShipsBackground does that from a ship
		// count.
		m_AllShipsGrid.GetComponent<UIGrid>().Reposition();
		PVP_UIController.GetSharedInstance().SortShipsOrCards(GetShipsSortingType(), GetShipsSubSortingType(), true, GetShipsSortingBattleGroupNumber());
	}

	/// <summary>
	/// Rebuilds the background strip for shipsCount ships. It destroys every tile under BG except
	/// LAST and refreshes item labels through UpdateMyFleetShips. It then lays tiles with the same
	/// count and spacing as PopulateShipSelectionScreen and moves LAST after them. The scroll view
	/// is reset before and after, so the strip and items line up from the start.
	/// </summary>
	public void AdjustShipsBackground(int shipsCount)
	{
		int num = 0;
		string spriteName = "garage 2";
		GameObject gameObject = PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.transform.FindChild("BG").gameObject;
		PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.GetComponent<UIScrollView>().ResetPosition();
		// Object.Destroy takes effect at the end of the frame, so the children can be walked while
		// they are marked for destruction.
		foreach (Transform item in gameObject.transform)
		{
			if (item.name != "LAST")
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
		m_AllShipsGrid.GetComponent<UIGrid>().Reposition();
		UpdateMyFleetShips();
		int num2 = 6;
		if (shipsCount > num2)
		{
			num2 = shipsCount;
		}
		for (int i = 0; i < num2; i++)
		{
			if (i % 2 != 0)
			{
				continue;
			}
			GameObject gameObject2 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Sprite")) as GameObject;
			gameObject2.transform.parent = gameObject.transform;
			gameObject2.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject2.transform.localPosition = new Vector3(-255 + num, 2.24f, 150f);
			num += 428;
			UISprite component = gameObject2.GetComponent<UISprite>();
			component.spriteName = spriteName;
		}
		// LAST is moved only if present; it is created by PopulateShipSelectionScreen.
		if (PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.transform.FindChild("BG/LAST") != null)
		{
			PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.transform.FindChild("BG/LAST").transform.localPosition = new Vector3(-268 + num - 180, 2.24f, 150f);
		}
		PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Removes the grid item for DeckCreationMenuAction.CurrentSelectedShip if one exists. Only the
	/// m_ship entry and the item go; m_AllShips keeps the ship, and its count still sizes the
	/// background. The item is deactivated at once because Destroy only completes at the end of the
	/// frame.
	/// </summary>
	public void RemoveShip()
	{
		if (m_ship.ContainsValue(DeckCreationMenuAction.CurrentSelectedShip))
		{
			GameObject gameObject = m_ship.Where((KeyValuePair<GameObject, ShipsInfo> p) => p.Value == DeckCreationMenuAction.CurrentSelectedShip).Select((KeyValuePair<GameObject, ShipsInfo> p) => p.Key).FirstOrDefault();
			m_ship.Remove(gameObject);
			gameObject.SetActive(false);
			UnityEngine.Object.Destroy(gameObject.gameObject);
			m_AllShipsGrid.GetComponent<UIGrid>().Reposition();
			m_AllShipsGrid.GetComponent<UIGrid>().sorting = UIGrid.Sorting.Alphabetic;
			AdjustShipsBackground(m_AllShips.Count);
			SetShipSorting();
		}
	}

	/// <summary>
	/// Reapplies the saved sort, using All, None and group 0 for keys that are absent, the same
	/// defaults as the three getters below.
	/// </summary>
	public void SetShipSorting()
	{
		PVP_UIController.SortType sortType = PVP_UIController.SortType.All;
		PVP_UIController.SubSortType subSortType = PVP_UIController.SubSortType.None;
		int batteryGroupNo = 0;
		if (PlayerPrefs.HasKey("shipsSortType"))
		{
			sortType = (PVP_UIController.SortType)PlayerPrefs.GetInt("shipsSortType");
		}
		if (PlayerPrefs.HasKey("shipsSubSortType"))
		{
			subSortType = (PVP_UIController.SubSortType)PlayerPrefs.GetInt("shipsSubSortType");
		}
		if (PlayerPrefs.HasKey("battlegroupLevel"))
		{
			batteryGroupNo = PlayerPrefs.GetInt("battlegroupLevel");
		}
		PVP_UIController.GetSharedInstance().SortShipsOrCards(sortType, subSortType, true, batteryGroupNo);
	}

	/// <summary>
	/// Each getter casts the stored int straight to its enum without a range check, so a stored
	/// value outside the enum gives an unnamed enum value.
	/// </summary>
	public PVP_UIController.SortType GetShipsSortingType()
	{
		PVP_UIController.SortType result = PVP_UIController.SortType.All;
		if (PlayerPrefs.HasKey("shipsSortType"))
		{
			result = (PVP_UIController.SortType)PlayerPrefs.GetInt("shipsSortType");
		}
		return result;
	}

	public PVP_UIController.SubSortType GetShipsSubSortingType()
	{
		PVP_UIController.SubSortType result = PVP_UIController.SubSortType.None;
		if (PlayerPrefs.HasKey("shipsSubSortType"))
		{
			result = (PVP_UIController.SubSortType)PlayerPrefs.GetInt("shipsSubSortType");
		}
		return result;
	}

	public int GetShipsSortingBattleGroupNumber()
	{
		int result = 0;
		if (PlayerPrefs.HasKey("battlegroupLevel"))
		{
			result = PlayerPrefs.GetInt("battlegroupLevel");
		}
		return result;
	}

	/// <summary>
	/// The label text comes from PVP_UIController.GetSortTypeText rather than this class's
	/// GetSortTypeText.
	/// </summary>
	public string GetShipsSortingTypeText()
	{
		PVP_UIController.SortType sortType = PVP_UIController.SortType.All;
		PVP_UIController.SubSortType subSortType = PVP_UIController.SubSortType.None;
		int battlegroupLevel = 0;
		if (PlayerPrefs.HasKey("shipsSortType"))
		{
			sortType = (PVP_UIController.SortType)PlayerPrefs.GetInt("shipsSortType");
		}
		if (PlayerPrefs.HasKey("shipsSubSortType"))
		{
			subSortType = (PVP_UIController.SubSortType)PlayerPrefs.GetInt("shipsSubSortType");
		}
		if (PlayerPrefs.HasKey("battlegroupLevel"))
		{
			battlegroupLevel = PlayerPrefs.GetInt("battlegroupLevel");
		}
		return PVP_UIController.GetSharedInstance().GetSortTypeText(sortType, subSortType, battlegroupLevel);
	}

	/// <summary>
	/// Refreshes every existing item from its ship's current state. That covers card and crew
	/// counts shown as used/slots (such as 2/4), the favourite star, the damage alert and image
	/// suffix, and the deck tint. Ships without an item are skipped. It is the shared refresh used
	/// after the background is rebuilt or a repair completes.
	/// </summary>
	public void UpdateMyFleetShips()
	{
		Debug.Log("UpdateMyFleetShips...");
		for (int i = 0; i < m_AllShips.Count; i++)
		{
			// FirstOrDefault on the map yields a default pair with a null Key when no item holds
			// this ship, which the check below skips.
			GameObject gameObject = m_ship.FirstOrDefault((KeyValuePair<GameObject, ShipsInfo> x) => x.Value == m_AllShips[i]).Key;
			if (gameObject == null)
			{
				continue;
			}
			gameObject.transform.FindChild("Cards/lable").GetComponent<UILabel>().text = m_AllShips[i].selectedcards.Count + "/" + m_AllShips[i].CardsSlotSize;
			gameObject.transform.FindChild("Crew/lable").GetComponent<UILabel>().text = m_AllShips[i].assignedOfficers.Count + "/" + m_AllShips[i].MaxOfficersSlotSize;
			// Outside the tutorial every item is made visible; during it the visibility chosen
			// while populating is kept.
			if (!PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			{
				gameObject.SetActive(true);
			}
			if (m_AllShips[i].isFavourite)
			{
				gameObject.transform.FindChild("favourite").GetComponent<UISprite>().enabled = false;
				gameObject.transform.FindChild("favourite/favourite_selected").GetComponent<UISprite>().enabled = true;
			}
			else
			{
				gameObject.transform.FindChild("favourite").GetComponent<UISprite>().enabled = true;
				gameObject.transform.FindChild("favourite/favourite_selected").GetComponent<UISprite>().enabled = false;
			}
			// Ships below max hit points use the _6 image. Those not already repairing also show
			// the alert; the deck check at the end sets the final tint either way.
			if (m_AllShips[i].hitPoints < m_AllShips[i].maxHitPoints)
			{
				if (!m_AllShips[i].inRepair)
				{
					gameObject.transform.FindChild("Arena").gameObject.SetActive(false);
					gameObject.transform.FindChild("alert").gameObject.SetActive(true);
					gameObject.GetComponent<UITexture>().color = Color.white;
				}
				if (!string.IsNullOrEmpty(m_AllShips[i].imageLinkCode))
				{
					gameObject.GetComponent<PVPMyShipsImageLoading>().code = m_AllShips[i].imageLinkCode + "_6";
					loadorUnloadShipImage(gameObject, m_AllShips[i]);
				}
				else
				{
					gameObject.GetComponent<PVPMyShipsImageLoading>().code = m_AllShips[i].code + "_6";
					loadorUnloadShipImage(gameObject, m_AllShips[i]);
				}
				gameObject.GetComponent<PVPMyShipsImageLoading>().BundleID = BundleDownloader.BUNDLEID.PVP_SHIPSINFO;
			}
			else
			{
				gameObject.transform.FindChild("alert").gameObject.SetActive(false);
				if (!string.IsNullOrEmpty(m_AllShips[i].imageLinkCode))
				{
					gameObject.GetComponent<PVPMyShipsImageLoading>().code = m_AllShips[i].imageLinkCode + "_5";
					loadorUnloadShipImage(gameObject, m_AllShips[i]);
				}
				else
				{
					gameObject.GetComponent<PVPMyShipsImageLoading>().code = m_AllShips[i].code + "_5";
					loadorUnloadShipImage(gameObject, m_AllShips[i]);
				}
				gameObject.GetComponent<PVPMyShipsImageLoading>().BundleID = BundleDownloader.BUNDLEID.PVP_SHIPSINFO;
			}
			gameObject.GetComponent<PVPMyShipsImageLoading>().SetTexture();
			// The Arena marker is hidden in both branches. Ships in the deck are greyed to 77 per
			// channel, and all others are drawn at full white.
			if (DeckCreationMenuAction.m_ShipsList.Contains(m_AllShips[i]))
			{
				gameObject.transform.FindChild("Arena").gameObject.SetActive(false);
				gameObject.GetComponent<UITexture>().color = new Color32(77, 77, 77, byte.MaxValue);
			}
			else
			{
				gameObject.transform.FindChild("Arena").gameObject.SetActive(false);
				gameObject.GetComponent<UITexture>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			}
		}
		// repositionNow lets the grid lay itself out on its next update instead of immediately.
		m_AllShipsGrid.GetComponent<UIGrid>().repositionNow = true;
		if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			m_AllShipsGrid.transform.parent.GetComponent<UIScrollView>().enabled = false;
		}
		else
		{
			m_AllShipsGrid.transform.parent.GetComponent<UIScrollView>().enabled = true;
		}
	}

	/// <summary>
	/// Only EVENT_FIRST is subscribed; Event_Handler_Callback reads its data as the touched screen
	/// point.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
	}

	/// <summary>
	/// Fills the ship details panel for _ship and switches to it. It sets the image, name, battle
	/// group, hull and shield bars, and damage text. It also fills the first two officer and card
	/// slots and enables or disables the repair, remove and sell buttons. It sets
	/// PVP_MainDriver.selcetedship and DeckCreationMenuAction.CurrentSelectedShip, which later
	/// button actions read. Images come from bundles through getTextureFromBundle;
	/// InfoIconButtonAction waits for the card bundle before calling this.
	/// </summary>
	public void ShowShipDetails(ShipsInfo _ship)
	{
		if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
		}
		PVP_MainDriver.GetSharedInstance().selcetedship = _ship;
		GameObject m_shipdetails = PVP_UIController.GetSharedInstance().m_shipdetails;
		UITexture component = m_shipdetails.transform.FindChild("Ship").GetComponent<UITexture>();
		string code = _ship.code;
		if (!string.IsNullOrEmpty(_ship.imageLinkCode))
		{
			code = _ship.imageLinkCode;
		}
		component.mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, code + "_5");
		// The image is drawn at its size divided by 0.35, or by 0.3 when that width would be under
		// 160. A 50-pixel-wide texture gives 142, so it is drawn 166 wide instead.
		float num = 0.35f;
		int num2 = (int)((float)component.mainTexture.width / num);
		if (num2 < 160)
		{
			num = 0.3f;
		}
		component.width = (int)((float)component.mainTexture.width / num);
		component.height = (int)((float)component.mainTexture.height / num);
		m_shipdetails.transform.FindChild("ShipName").GetComponent<UILabel>().text = _ship.label;
		component.transform.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
		component.transform.localPosition = new Vector3(-94f, -525f, 0f);
		if (_ship.GuildNumber > 0)
		{
			m_shipdetails.transform.FindChild("shipLevel").gameObject.SetActive(true);
			m_shipdetails.transform.FindChild("shipLevel").GetComponent<UILabel>().text = "Battle Group: " + _ship.GuildNumber;
		}
		else
		{
			m_shipdetails.transform.FindChild("shipLevel").gameObject.SetActive(false);
		}
		GameObject gameObject = m_shipdetails.transform.FindChild("hitpoints").gameObject;
		GameObject gameObject2 = m_shipdetails.transform.FindChild("shield").gameObject;
		// fillAmount is the hit point ratio; 300 of 400 fills 0.75.
		gameObject.GetComponent<UISprite>().fillAmount = (float)_ship.hitPoints / (float)_ship.maxHitPoints;
		gameObject.transform.FindChild("value").GetComponent<UILabel>().text = string.Empty + _ship.hitPoints;
		// Damaged hulls enable the colour tween on the value and label; both colours are then
		// reset to white in either case.
		if (_ship.hitPoints < _ship.maxHitPoints)
		{
			gameObject.transform.FindChild("value").GetComponent<TweenColor>().enabled = true;
			gameObject.transform.FindChild("Label").GetComponent<TweenColor>().enabled = true;
		}
		else
		{
			gameObject.transform.FindChild("value").GetComponent<TweenColor>().enabled = false;
			gameObject.transform.FindChild("Label").GetComponent<TweenColor>().enabled = false;
		}
		gameObject.transform.FindChild("value").GetComponent<UILabel>().color = Color.white;
		gameObject.transform.FindChild("Label").GetComponent<UILabel>().color = Color.white;
		// Integer division truncates before subtracting: 300 of 400 gives 75, so 25% damage; 399
		// of 400 gives 99, so 1%. At full health the text is cleared.
		int num3 = _ship.hitPoints * 100 / _ship.maxHitPoints;
		num3 = 100 - num3;
		if (num3 > 0)
		{
			m_shipdetails.transform.FindChild("Damageamount").GetComponent<UILabel>().text = num3 + "% damage to HULL";
		}
		else
		{
			m_shipdetails.transform.FindChild("Damageamount").GetComponent<UILabel>().text = string.Empty;
		}
		gameObject2.GetComponent<UISprite>().fillAmount = (float)_ship.shieldValue / (float)_ship.maxShieldValue;
		gameObject2.transform.FindChild("value").GetComponent<UILabel>().text = string.Empty + _ship.shieldValue;
		GameObject gameObject3 = PVP_UIController.GetSharedInstance().m_shipdetails.transform.FindChild("EmptyCards").gameObject;
		GameObject gameObject4 = PVP_UIController.GetSharedInstance().m_shipdetails.transform.FindChild("EmptyCardsOfficers").gameObject;
		// Both slot panels share the iPad scale through the chained assignment.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			Transform transform = gameObject4.transform;
			Vector3 localScale = (gameObject3.transform.localScale = new Vector3(1f, 0.8f, 1f));
			transform.localScale = localScale;
		}
		// SetCardsData resets both panels to empty slots and sets their overflow labels before any
		// slot is filled.
		SetCardsData(gameObject3, _ship.CardsSlotSize, gameObject3.transform.FindChild("CardsSlotsCount").GetComponent<UILabel>());
		SetCardsData(gameObject4, _ship.MaxOfficersSlotSize, gameObject4.transform.FindChild("OfficersSlotsCount").GetComponent<UILabel>());
		int num4 = 0;
		// Only the first two officers are drawn here. Each slot first gets the ship's _1 image
		// from the ship bundle; LoadOfficerImage overwrites it once the officer bundle is ready.
		for (int i = 0; i < _ship.assignedOfficers.Count; i++)
		{
			if (i >= 2)
			{
				continue;
			}
			gameObject4.transform.GetChild(i).transform.FindChild("Cards").GetComponent<UITexture>().mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, _ship.code + "_1");
			gameObject4.transform.FindChild("OfficersCards/Label").gameObject.SetActive(false);
			UITexture component2 = gameObject4.transform.GetChild(i).GetComponent<UITexture>();
			gameObject4.transform.GetChild(i).transform.FindChild("BG").gameObject.SetActive(true);
			gameObject4.transform.GetChild(i).GetComponent<UISprite>().spriteName = "empty-card-slot";
			// After a back click from officer selection, each shown officer and card is
			// re-announced as an assignment event with isFromPvPCardsAssign set. isBackClicked is
			// cleared once both loops finish.
			if (OfficerSelection.isBackClicked)
			{
				isFromPvPCardsAssign = true;
				Hashtable hashtable = new Hashtable();
				hashtable.Add("code", _ship.assignedOfficers[i].code);
				hashtable.Add("assignType", AssignmentManager.ASSIGNMENT_TYPE.A_ASSIGN_OFFICER);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_PVPASSIGNMENT, hashtable);
			}
		}
		// The officer bundle is requested here, and the coroutine polls until it can be read.
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS);
		MainDriver.GetSharedInstance().StartExternalCoroutine(LoadOfficerImage(_ship, gameObject4));
		// Cards follow the same two-slot limit; each gets its image from the card bundle, its
		// label, its type text and its colour.
		for (int j = 0; j < _ship.selectedcards.Count; j++)
		{
			if (j >= 2)
			{
				continue;
			}
			UITexture component3 = gameObject3.transform.GetChild(j).transform.FindChild("Cards").GetComponent<UITexture>();
			component3.mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, _ship.selectedcards[j].code + "_1");
			gameObject3.transform.GetChild(j).transform.FindChild("Label").GetComponent<UILabel>().text = _ship.selectedcards[j].label;
			CardsSelection.SetcardtypeText(gameObject3.transform.GetChild(j).transform.FindChild("Label").gameObject, _ship.selectedcards[j]);
			PVP_MainDriver.GetSharedInstance().m_cardSelection.SetCardColor(gameObject3.transform.GetChild(j).gameObject, _ship.selectedcards[j]);
			if (OfficerSelection.isBackClicked)
			{
				isFromPvPCardsAssign = true;
				Hashtable hashtable2 = new Hashtable();
				hashtable2.Add("code", _ship.selectedcards[j].code);
				hashtable2.Add("assignType", AssignmentManager.ASSIGNMENT_TYPE.A_ASSIGN_CARD);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_PVPASSIGNMENT, hashtable2);
			}
		}
		OfficerSelection.isBackClicked = false;
		// Repair is greyed out and its collider disabled when the hull is full or a repair is
		// already running.
		if (_ship.hitPoints == _ship.maxHitPoints || _ship.inRepair)
		{
			GameObject gameObject5 = m_shipdetails.transform.FindChild("Anchor - Bottom/PanelStaticRooms/Repair").gameObject;
			gameObject5.GetComponent<BoxCollider>().enabled = false;
			gameObject5.GetComponent<UISprite>().color = new Color32(128, 128, 128, byte.MaxValue);
		}
		else
		{
			GameObject gameObject6 = m_shipdetails.transform.FindChild("Anchor - Bottom/PanelStaticRooms/Repair").gameObject;
			gameObject6.GetComponent<BoxCollider>().enabled = true;
			gameObject6.GetComponent<UISprite>().color = new Color32(194, 90, 156, byte.MaxValue);
		}
		// Remove is enabled only for ships in the deck list.
		if (!DeckCreationMenuAction.m_ShipsList.Contains(_ship))
		{
			GameObject gameObject7 = m_shipdetails.transform.FindChild("Anchor - Bottom/PanelStaticRooms/RemoveShip").gameObject;
			gameObject7.GetComponent<BoxCollider>().enabled = false;
			gameObject7.GetComponent<UISprite>().color = new Color32(128, 128, 128, byte.MaxValue);
		}
		else
		{
			GameObject gameObject8 = m_shipdetails.transform.FindChild("Anchor - Bottom/PanelStaticRooms/RemoveShip").gameObject;
			gameObject8.GetComponent<BoxCollider>().enabled = true;
			gameObject8.GetComponent<UISprite>().color = new Color32(184, 156, 186, byte.MaxValue);
		}
		DeckCreationMenuAction.CurrentSelectedShip = _ship;
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ShipDetails);
		// Sell is enabled only while hit points are above zero.
		if (_ship.hitPoints > 0)
		{
			GameObject gameObject9 = m_shipdetails.transform.FindChild("Anchor - Bottom/PanelStaticRooms/SellShip").gameObject;
			gameObject9.GetComponent<BoxCollider>().enabled = true;
			gameObject9.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			GameObject gameObject10 = m_shipdetails.transform.FindChild("Anchor - Bottom/PanelStaticRooms/SellShip").gameObject;
			gameObject10.GetComponent<BoxCollider>().enabled = false;
			gameObject10.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
		}
	}

	/// <summary>
	/// Resets every slot under Cards to empty, then sets the overflow label. Children with a
	/// UITexture get the empty card texture. Children with only a UISprite get the empty sprite and
	/// are shown only if they are among the first two; any other child is left as it is. The label
	/// counts slots beyond the two shown: 5 slots give +3 More Slot(s). With 2 or fewer the label
	/// is disabled, though its text is still set.
	/// </summary>
	private void SetCardsData(GameObject Cards, int _noOfSlots, UILabel _label)
	{
		for (int i = 0; i < Cards.transform.childCount; i++)
		{
			if (Cards.transform.GetChild(i).GetComponent<UITexture>() != null)
			{
				Cards.transform.GetChild(i).GetComponent<UITexture>().mainTexture = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "images/emptycard_1") as Texture;
				UITexture component = Cards.transform.GetChild(i).FindChild("Cards").GetComponent<UITexture>();
				component.mainTexture = null;
				Cards.transform.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = string.Empty;
				Cards.transform.GetChild(i).transform.FindChild("BG").gameObject.SetActive(false);
			}
			else
			{
				if (!(Cards.transform.GetChild(i).GetComponent<UISprite>() != null))
				{
					continue;
				}
				Cards.transform.GetChild(i).gameObject.SetActive(false);
				Cards.transform.GetChild(i).GetComponent<UISprite>().spriteName = "emptycard_1";
				UITexture component2 = Cards.transform.GetChild(i).FindChild("Cards").GetComponent<UITexture>();
				component2.mainTexture = null;
				Cards.transform.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = string.Empty;
				// The BG child is optional on sprite slots; the bool conversion of a Unity object
				// is false when it is null.
				if ((bool)Cards.transform.GetChild(i).transform.FindChild("BG"))
				{
					Cards.transform.GetChild(i).transform.FindChild("BG").gameObject.SetActive(false);
				}
				if (i < 2)
				{
					Cards.transform.GetChild(i).gameObject.SetActive(true);
				}
			}
		}
		if (_noOfSlots > 2)
		{
			_noOfSlots -= 2;
			_label.enabled = true;
		}
		else
		{
			_label.enabled = false;
		}
		_label.text = "+" + _noOfSlots + " More Slot(s)";
	}

	/// <summary>
	/// Coroutine started through MainDriver. It yields one frame at a time until the officer bundle
	/// exists, then sets each officer's image from that bundle. If the bundle never appears it
	/// keeps polling.
	/// </summary>
	public IEnumerator LoadOfficerImage(ShipsInfo _ship, GameObject OfficersCards)
	{
		while (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS) == null)
		{
			yield return null;
		}
		for (int i = 0; i < _ship.assignedOfficers.Count; i++)
		{
			// Only indices below childCount - 1 are filled, so the last child is never used for an
			// officer; with three children, officers 0 and 1 are drawn.
			if (i >= OfficersCards.transform.childCount - 1)
			{
				continue;
			}
			OfficersCards.transform.GetChild(i).transform.FindChild("Cards").GetComponent<UITexture>().mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS, _ship.assignedOfficers[i].code + "_1");
			OfficersCards.transform.FindChild("OfficersCards/Label").gameObject.SetActive(false);
			UITexture maintexure = OfficersCards.transform.GetChild(i).GetComponent<UITexture>();
			OfficersCards.transform.GetChild(i).transform.FindChild("BG").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Restores a repaired ship's item. It hides the repair overlay and destroys the repair-bot,
	/// and shows the info, crew, cards and sell controls again. It then switches to the _5 image,
	/// refreshes all items and re-sorts. Nothing happens if the ship has no item.
	/// </summary>
	public void ShipRepairCompleted(ShipsInfo _ship)
	{
		GameObject gameObject = m_ship.FirstOrDefault((KeyValuePair<GameObject, ShipsInfo> x) => x.Value == _ship).Key;
		if (gameObject != null)
		{
			gameObject.transform.FindChild("Repair").gameObject.SetActive(false);
			// Instantiate names a copy after its prefab plus (Clone), which is how the bot added
			// during repair is found.
			if (gameObject.transform.FindChild("repair-bot(Clone)") != null)
			{
				UnityEngine.Object.Destroy(gameObject.transform.FindChild("repair-bot(Clone)").gameObject);
			}
			gameObject.transform.FindChild("InfoIcon").gameObject.SetActive(true);
			gameObject.transform.FindChild("Crew").gameObject.SetActive(true);
			gameObject.transform.FindChild("Cards").gameObject.SetActive(true);
			gameObject.transform.FindChild("Sell").gameObject.SetActive(true);
			if (!string.IsNullOrEmpty(_ship.imageLinkCode))
			{
				gameObject.GetComponent<PVPMyShipsImageLoading>().code = _ship.imageLinkCode + "_5";
				loadorUnloadShipImage(gameObject, _ship);
			}
			else
			{
				gameObject.GetComponent<PVPMyShipsImageLoading>().code = _ship.code + "_5";
				loadorUnloadShipImage(gameObject, _ship);
			}
			gameObject.GetComponent<PVPMyShipsImageLoading>().BundleID = BundleDownloader.BUNDLEID.PVP_SHIPSINFO;
			gameObject.GetComponent<PVPMyShipsImageLoading>().SetTexture();
			UpdateMyFleetShips();
			PVP_UIController.GetSharedInstance().SortShipsOrCards(GetShipsSortingType(), GetShipsSubSortingType(), true, GetShipsSortingBattleGroupNumber());
		}
	}

	public void UpdateFleetSHhipDetails()
	{
		for (int i = 0; i < m_AllShips.Count; i++)
		{
			GameObject gameObject = m_ship.FirstOrDefault((KeyValuePair<GameObject, ShipsInfo> x) => x.Value == m_AllShips[i]).Key;
		}
	}

	/// <summary>
	/// Begins repairing DeckCreationMenuAction.CurrentSelectedShip, paid in fleet badges. The ship
	/// is removed from all decks before any check, so it is also out of the decks when the repair
	/// is refused for full health, too few badges or an ongoing repair.
	/// </summary>
	public void StartRepair()
	{
		SessionManager.m_Instance.Removeshipfromalldecks(DeckCreationMenuAction.CurrentSelectedShip);
		if (!DeckCreationMenuAction.CurrentSelectedShip.inRepair)
		{
			if (DeckCreationMenuAction.CurrentSelectedShip.hitPoints == DeckCreationMenuAction.CurrentSelectedShip.maxHitPoints)
			{
				EventDelegate eventDelegate = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
				PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "Warning", string.Empty, "Ship health is full", string.Empty, "OK", eventDelegate, null);
				UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eventDelegate);
				return;
			}
			// The cost is the damaged fraction of RepairCost, rounded up: 100 of 400 hit points
			// missing with RepairCost 10 gives ceil(2.5) = 3 badges.
			int num = Mathf.CeilToInt((float)(DeckCreationMenuAction.CurrentSelectedShip.maxHitPoints - DeckCreationMenuAction.CurrentSelectedShip.hitPoints) / (float)DeckCreationMenuAction.CurrentSelectedShip.maxHitPoints * DeckCreationMenuAction.CurrentSelectedShip.RepairCost);
			if (HUDdisplay.g_iFleetBadges >= num)
			{
				PVP_MainDriver.GetSharedInstance().ChangesCostValues(false, 0, 0, 0, 0, 0, num);
				// The ship is kept in a local because CurrentSelectedShip is set to null below
				// while the ship is still needed.
				ShipsInfo currentrship = DeckCreationMenuAction.CurrentSelectedShip;
				if (m_AllShips.Contains(DeckCreationMenuAction.CurrentSelectedShip))
				{
					Debug.Log("has ship");
				}
				else
				{
					Debug.Log("ship not found");
				}
				DeckCreationMenuAction.RemoveSelectedShip(false, true);
				if (PVP_MainDriver.ChallengeMode)
				{
					SessionManager.m_Instance.RemoveShip(DeckCreationMenuAction.CurrentSelectedShip);
				}
				DeckCreationMenuAction.CurrentSelectedShip = null;
				// The ship must have a grid item; its Repair/Label becomes the countdown label,
				// and the same repair time schedules the notification.
				KeyValuePair<GameObject, ShipsInfo> keyValuePair = m_ship.FirstOrDefault((KeyValuePair<GameObject, ShipsInfo> x) => x.Value == currentrship);
				GameObject key = keyValuePair.Key;
				currentrship.AddShiptorepair(PVP_MainDriver.GetSharedInstance().GetShipRepairtime(currentrship), key.transform.FindChild("Repair/Label").GetComponent<UILabel>());
				Utility.scheduleNotification(Const.NOTIFICATION_TYPE.PVP_SHIP_REPAIRED, PVP_MainDriver.GetSharedInstance().GetShipRepairtime(currentrship), currentrship.label, currentrship.code);
				ShipRepair.ShipRepairInstance.ShipsUnderRepair.Add(currentrship);
				if (!string.IsNullOrEmpty(currentrship.imageLinkCode))
				{
					key.GetComponent<PVPMyShipsImageLoading>().code = currentrship.imageLinkCode + "_6";
					loadorUnloadShipImage(key, currentrship);
				}
				else
				{
					key.GetComponent<PVPMyShipsImageLoading>().code = currentrship.code + "_6";
					loadorUnloadShipImage(key, currentrship);
				}
				key.GetComponent<PVPMyShipsImageLoading>().BundleID = BundleDownloader.BUNDLEID.PVP_SHIPSINFO;
				key.GetComponent<PVPMyShipsImageLoading>().SetTexture();
				key.transform.FindChild("Repair").gameObject.SetActive(true);
				key.transform.FindChild("Crew").gameObject.SetActive(false);
				key.transform.FindChild("Sell").gameObject.SetActive(false);
				key.transform.FindChild("Cards").gameObject.SetActive(false);
				key.transform.FindChild("alert").gameObject.SetActive(false);
				ShipRepair.ShipRepairInstance.SetShipStatus(currentrship);
				GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/repair-bot")) as GameObject;
				gameObject.transform.parent = key.transform;
				gameObject.transform.localScale = Vector3.one * 1.5f;
				gameObject.transform.localPosition = new Vector3(210f, 75f, 0f);
				PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ShipSelectionScreen);
				UIScrollView component = PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.GetComponent<UIScrollView>();
				UIPanel component2 = PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.GetComponent<UIPanel>();
				// With more than six sort objects the scroll view springs so the repaired item
				// stays in view.
				if (PVP_UIController.GetSharedInstance()._sortObjects != null && PVP_UIController.GetSharedInstance()._sortObjects.Count > 6)
				{
					Vector3 vector = component.transform.worldToLocalMatrix.MultiplyPoint3x4(key.transform.position);
					Vector3 pos = new Vector3(-52f, 0f, 0f);
					float num2 = (float)(m_AllShips.Count / 2) * 428f;
					float clipLimit = num2 - component2.baseClipRegion.z;
					Debug.Log("clipLimit: " + clipLimit + " pos1.x: " + pos.x);
					Vector3 localPosition = key.transform.localPosition;
					float num3 = 0f;
					// Items left of x = 603 target -52. Items further right shift left by how far
					// they are past 603, so an item at 1031 targets -428. The branches below keep
					// the lower of that and -52.
					num3 = ((localPosition.x < 603f) ? (-52f) : ((0f - (localPosition.x - 603f))));
					pos.y = (pos.z = 0f);
					if (pos.x >= -52f)
					{
						if (num3 <= pos.x)
						{
							pos.x = num3;
						}
						else
						{
							pos.x = -52f;
						}
					}
					else if (num3 >= pos.x)
					{
						pos.x = num3;
					}
					SpringPanel.Begin(component.gameObject, pos, 6f);
				}
				// User details are refreshed and the spend is logged, with the badge cost stored
				// under the Dilithium key.
				PVP_MainDriver.GetSharedInstance().UpdateUserDetails();
				Hashtable hashtable = new Hashtable();
				hashtable.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
				hashtable.Add("Guildname", MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label);
				hashtable.Add("Dilithium", num);
				hashtable.Add("FleetBadges", HUDdisplay.g_iFleetBadges.ToString());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "PvP_ShipRepair", hashtable);
				return;
			}
			// Too few badges shows a popup and charges nothing.
			Debug.Log("not enough badges");
			EventDelegate eventDelegate2 = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "Not enough badges", string.Empty, "Earn Some Badges to repair ship", string.Empty, "OK", eventDelegate2, null);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eventDelegate2);
			return;
		}
		// Reached only when the ship is already repairing.
		EventDelegate eventDelegate3 = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
		PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "Information", string.Empty, "Ship Already in Repair Process", "OK", string.Empty, eventDelegate3, null);
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eventDelegate3);
	}

	/// <summary>
	/// Sets the item loader's unload flag from the ship alone: true when it has no image link code,
	/// false when it has one.
	/// </summary>
	private void loadorUnloadShipImage(GameObject _ship, ShipsInfo _shipInfo)
	{
		if (string.IsNullOrEmpty(_shipInfo.imageLinkCode))
		{
			_ship.GetComponent<PVPMyShipsImageLoading>().unload = true;
		}
		else
		{
			_ship.GetComponent<PVPMyShipsImageLoading>().unload = false;
		}
	}

	/// <summary>
	/// Handles a tap on a ship item by its index in m_AllShips. A ship in repair offers the
	/// speed-up popup, or the dilithium-restricted popup when dilithium use is off, and returns.
	/// Otherwise the ship is added to the deck only while the selection screen is active and the
	/// deck has fewer than five ships.
	/// </summary>
	public void ShipSelected(int _selectedShip)
	{
		if (m_AllShips[_selectedShip].inRepair)
		{
			if (!UIController.GetSharedInstance().isDilithiumUsageOn)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
				return;
			}
			PVP_MainDriver.GetSharedInstance().selcetedship = m_AllShips[_selectedShip];
			EventDelegate onClickEvent = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "SpeedUpShipRepairProcess");
			EventDelegate eventDelegate = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
			DeckCreationMenuAction.CurrentSelectedShip = m_AllShips[_selectedShip];
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "Ship Speed Up Confirmation", string.Empty, "Do you want to speed up the ship repair process?", "NO", "YES", onClickEvent, eventDelegate, string.Empty + Mathf.CeilToInt(DeckCreationMenuAction.CurrentSelectedShip.Repairtimer.GetTimeRemaining() / 900000f).ToString());
			PVP_MainDriver.GetSharedInstance().Popup.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").GetComponent<UISprite>().spriteName = "TREXELS_UI_HUD+ROOMS-31-iPADhi";
			PVP_MainDriver.GetSharedInstance().Popup.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").GetComponent<UISprite>().color = new Color32(190, 90, 155, byte.MaxValue);
			PVP_MainDriver.GetSharedInstance().Popup.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").GetComponent<UISprite>().width = 32;
			PVP_MainDriver.GetSharedInstance().Popup.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").GetComponent<UISprite>().height = 51;
			PVP_MainDriver.GetSharedInstance().ChangesCostValues(false, 0, 0, 0, 0, PVP_MainDriver.GetSharedInstance().selcetedship.RepairCost, 0);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eventDelegate);
			return;
		}
		// At five ships the deck is full. The tapped ship still becomes CurrentSelectedShip, but
		// it is not added.
		if (DeckCreationMenuAction.m_ShipsList.Count >= 5)
		{
			EventDelegate eventDelegate2 = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
			DeckCreationMenuAction.CurrentSelectedShip = m_AllShips[_selectedShip];
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "ALERT", string.Empty, "Deck is full. Remove any ship to add new ship.", string.Empty, "OK", eventDelegate2, null);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eventDelegate2);
		}
		else if (PVP_UIController.GetSharedInstance().GetState() == PVP_UIController.EUIState.ShipSelectionScreen)
		{
			DeckCreationMenuAction.SetSelectedShip(m_AllShips[_selectedShip], true);
			if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
			}
		}
	}

	/// <summary>
	/// Returns to Previousstate once and clears it, or goes to deck selection if none was recorded.
	/// It then refreshes the deck display and releases the card bundle that InfoIconButtonAction
	/// loaded.
	/// </summary>
	public void CloseButtonAction()
	{
		if (Previousstate != PVP_UIController.EUIState.None)
		{
			PVP_UIController.GetSharedInstance().SetState(Previousstate);
			Previousstate = PVP_UIController.EUIState.None;
		}
		else
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
		}
		DeckCreationMenuAction.UpdateDeckShipDetails();
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO);
	}

	/// <summary>
	/// Opens the officer and card assignment panel for CurrentSelectedShip, rebuilding the officer
	/// list and the normal or tutorial card list first, then refreshing both views for that ship.
	/// </summary>
	public void AssignCardsButtonAction()
	{
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.OfficerSelectionPanel);
		// the officers and cards that the player may put on the ship (the tutorial's cards: each alone)
		PVP_MainDriver.GetSharedInstance().m_OfficerSelection.RemakeList();
		if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			PVP_MainDriver.GetSharedInstance().m_cardSelection.PopulateCardsSelectionListForTutorial();
		}
		else
		{
			PVP_MainDriver.GetSharedInstance().m_cardSelection.PopulateCardsSelectionList();
		}
		DeckCreationMenuAction.CurrentSelectedShip.openslots = DeckCreationMenuAction.CurrentSelectedShip.openslots;
		PVP_MainDriver.GetSharedInstance().m_OfficerSelection.UpdateOfficerSelectionListColors();
		PVP_MainDriver.GetSharedInstance().m_OfficerSelection.UpdateShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
		PVP_MainDriver.GetSharedInstance().m_cardSelection.UpdateShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
		PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject.SetActive(false);
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		// In the tutorial every card and officer slot, every card item except the first, the
		// scroll view, grid sorting and both tab buttons are disabled. The cards tab is then
		// forced and the tutorial advances.
		if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			int childCount = PVP_UIController.GetSharedInstance().m_CardSlots.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				PVP_UIController.GetSharedInstance().m_CardSlots.transform.GetChild(i).GetComponent<BoxCollider>().enabled = false;
			}
			childCount = PVP_UIController.GetSharedInstance().m_OfficerSlots.transform.childCount;
			for (int j = 0; j < childCount; j++)
			{
				PVP_UIController.GetSharedInstance().m_OfficerSlots.transform.GetChild(j).GetComponent<BoxCollider>().enabled = false;
			}
			Transform transform = PVP_UIController.GetSharedInstance().m_CardsScrollView.transform;
			for (int k = 0; k < transform.childCount; k++)
			{
				if (k != 0)
				{
					transform.GetChild(k).GetComponent<BoxCollider>().enabled = false;
				}
			}
			transform.parent.transform.GetComponent<UIScrollView>().enabled = false;
			transform.GetComponent<UIGrid>().sorting = UIGrid.Sorting.None;
			PVP_UIController.GetSharedInstance().m_SelectOfficersButton.GetComponent<BoxCollider>().enabled = false;
			PVP_UIController.GetSharedInstance().m_SelectCardsButton.GetComponent<BoxCollider>().enabled = false;
			PVP_MainDriver.GetSharedInstance().m_OfficerSelection.CardsTabButtonAction();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
		}
	}

	/// <summary>
	/// Redraws details for the current ship; ShowShipDetails re-fires assignment events if
	/// OfficerSelection.isBackClicked is set, then clears it.
	/// </summary>
	public void BackButtonAction()
	{
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ShipDetails);
		ShowShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
	}

	/// <summary>
	/// Opens the same assignment panel with the officers view shown and both card views hidden.
	/// </summary>
	public void OfficersCardsButtonAction()
	{
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.OfficerSelectionPanel);
		PVP_MainDriver.GetSharedInstance().m_OfficerSelection.UpdateShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
		PVP_MainDriver.GetSharedInstance().m_cardSelection.UpdateShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
		PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject.SetActive(false);
		PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsScrollView").gameObject.SetActive(false);
		PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsView").gameObject.SetActive(false);
		PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersScrollView").gameObject.SetActive(true);
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		PVP_MainDriver.GetSharedInstance().m_OfficerSelection.OfficersTabButtonAction();
	}

	public void MyCardsButtonAction()
	{
	}

	/// <summary>
	/// Opens the repair screen for the current ship.
	/// </summary>
	public void ShipsRepairScreenAction()
	{
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ShipRepairScreen);
		ShipRepair.ShipRepairInstance.SetShip(DeckCreationMenuAction.CurrentSelectedShip);
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
	}

	/// <summary>
	/// Fully repairs selcetedship, then redraws the item of CurrentSelectedShip with the _5 image.
	/// ShipSelected sets both to the same ship before offering the speed-up. The ship must have a
	/// grid item.
	/// </summary>
	public void SpeedUpButtonAction()
	{
		PVP_MainDriver.GetSharedInstance().selcetedship.RepairFullShip();
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		GameObject gameObject = m_ship.FirstOrDefault((KeyValuePair<GameObject, ShipsInfo> x) => x.Value == DeckCreationMenuAction.CurrentSelectedShip).Key;
		string code = DeckCreationMenuAction.CurrentSelectedShip.code;
		if (!string.IsNullOrEmpty(DeckCreationMenuAction.CurrentSelectedShip.imageLinkCode))
		{
			code = DeckCreationMenuAction.CurrentSelectedShip.imageLinkCode;
		}
		loadorUnloadShipImage(gameObject, DeckCreationMenuAction.CurrentSelectedShip);
		gameObject.GetComponent<PVPMyShipsImageLoading>().code = code + "_5";
		gameObject.GetComponent<PVPMyShipsImageLoading>().BundleID = BundleDownloader.BUNDLEID.PVP_SHIPSINFO;
		gameObject.GetComponent<PVPMyShipsImageLoading>().SetTexture();
	}

	public void RemoveShipButtonAction()
	{
		DeckCreationMenuAction.RemoveSelectedShip(true, true);
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("RemovingShip");
	}

	/// <summary>
	/// Asks the player to confirm a repair of selcetedship, which it also makes current. Full
	/// health gives a warning popup. Otherwise the badge cost, using the same formula as
	/// StartRepair, leads either to a YES/NO popup that calls StartShipRepairProcess or to a
	/// shortfall popup.
	/// </summary>
	public void RepairButtonAction()
	{
		DeckCreationMenuAction.CurrentSelectedShip = PVP_MainDriver.GetSharedInstance().selcetedship;
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		if (PVP_MainDriver.GetSharedInstance().selcetedship.hitPoints == PVP_MainDriver.GetSharedInstance().selcetedship.maxHitPoints)
		{
			EventDelegate eventDelegate = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "Warning", string.Empty, "Ship health is full", string.Empty, "OK", eventDelegate, null);
			// The device back button's first existing handler is kept in Backevent before the
			// popup's handler is added.
			if (UIController.GetSharedInstance().m_ptrdeviceBackbutton.GetComponent<UIButton>().onClick.Count > 0)
			{
				PVP_MainDriver.GetSharedInstance().Backevent = UIController.GetSharedInstance().m_ptrdeviceBackbutton.GetComponent<UIButton>().onClick[0];
			}
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eventDelegate);
			return;
		}
		// The comparison uses the unrounded cost. With 2.5 needed, 2 badges fail and 3 pass,
		// matching the rounded 3 shown and the ceiling check in StartRepair.
		float num = (float)(DeckCreationMenuAction.CurrentSelectedShip.maxHitPoints - DeckCreationMenuAction.CurrentSelectedShip.hitPoints) / (float)DeckCreationMenuAction.CurrentSelectedShip.maxHitPoints * DeckCreationMenuAction.CurrentSelectedShip.RepairCost;
		if ((float)HUDdisplay.g_iFleetBadges >= num)
		{
			EventDelegate onClickEvent = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "StartShipRepairProcess");
			EventDelegate eventDelegate2 = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "Repair Ship", string.Empty, "Do you want to repair the ship, " + DeckCreationMenuAction.CurrentSelectedShip.label + "?", "NO", "YES", onClickEvent, eventDelegate2, Mathf.CeilToInt(num).ToString());
			PVP_MainDriver.GetSharedInstance().Popup.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").GetComponent<UISprite>().spriteName = "fleet-badge-icon";
			PVP_MainDriver.GetSharedInstance().Popup.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").GetComponent<UISprite>().color = Const.colorOrange;
			PVP_MainDriver.GetSharedInstance().Popup.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").GetComponent<UISprite>().width = 32;
			PVP_MainDriver.GetSharedInstance().Popup.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").GetComponent<UISprite>().height = 51;
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eventDelegate2);
			return;
		}
		EventDelegate eventDelegate3 = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
		// The shortfall rounds the cost up first: 2.5 needed with 2 badges reports 1 more.
		int num2 = Mathf.CeilToInt(num) - HUDdisplay.g_iFleetBadges;
		PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "Not enough badges", string.Empty, "You need [FF9900]" + num2 + "[-] more badges to repair this ship.", string.Empty, "OK", eventDelegate3, null);
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eventDelegate3);
	}

	/// <summary>
	/// Only for ships above zero hit points: clears the selected slot, runs InstantDeckSetup, and
	/// redraws the details.
	/// </summary>
	public void RandomeCardsButtonAction()
	{
		if (DeckCreationMenuAction.CurrentSelectedShip.hitPoints > 0)
		{
			DeckCreationMenuAction.m_currentSelectedSlot = null;
			AISelectMenuAction.GetSharedInstance().InstantDeckSetup();
			ShowShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
			PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		}
	}

	/// <summary>
	/// Opens details from the selection grid. It records the ship, switches state and marks the
	/// selection screen as where Close returns. It loads the card bundle with loadShipDetais as
	/// callback, so ShowShipDetails runs once card images can be read.
	/// </summary>
	public void InfoIconButtonAction(ShipsInfo _selectedShip)
	{
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		DeckCreationMenuAction.CurrentSelectedShip = _selectedShip;
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ShipDetails);
		Previousstate = PVP_UIController.EUIState.ShipSelectionScreen;
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, loadShipDetais);
	}

	private void loadShipDetais()
	{
		ShowShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
	}

	/// <summary>
	/// Does nothing if already on the selection screen. Otherwise it resets the scroll, clears the
	/// selected deck slot and reapplies the saved sort.
	/// </summary>
	public void MyShipsButtonAction()
	{
		if (PVP_UIController.GetSharedInstance().GetState() != PVP_UIController.EUIState.ShipSelectionScreen)
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ShipSelectionScreen);
			PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.GetComponent<UIScrollView>().ResetPosition();
			PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
			DeckCreationMenuAction.m_currentSelectedSlot = null;
			SetShipSorting();
		}
	}

	/// <summary>
	/// Matches code against uniqueID. FindIndex returns -1 when nothing matches, and the index
	/// passes through PVP_MainDriver.ClampMinvalue before it is used.
	/// </summary>
	public ShipsInfo GetShipFromFleet(string code)
	{
		int index = m_AllShips.FindIndex((ShipsInfo x) => x.uniqueID == code);
		index = PVP_MainDriver.ClampMinvalue(index);
		return m_AllShips[index];
	}

	/// <summary>
	/// Touch dispatcher for EVENT_FIRST. It ignores touches while a popup is open or outside the
	/// listed screens, and removes a leftover tutorial popup once the tutorial is over. It raycasts
	/// up to 1000 units from the UI camera and acts on the collider hit. Sort buttons are matched
	/// by tag and everything else by collider name. Several name checks can fire for one hit unless
	/// an earlier branch breaks.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
		case EventId.EVENT_FIRST:
			// An open popup blocks all handling here.
			if (PVP_MainDriver.GetSharedInstance().Popup != null)
			{
				break;
			}
			if (!PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning() && PVPTutorialController.GetSharedInstance().g_ptrTutorialPopup != null)
			{
				PVPTutorialController.GetSharedInstance().DestroyTutorialPopUp();
			}
			// Only ship selection, deck selection, ship details, repair, guild and cards inventory
			// screens handle touches here.
			if (PVP_UIController.GetSharedInstance().GetState() != PVP_UIController.EUIState.ShipSelectionScreen && PVP_UIController.GetSharedInstance().GetState() != PVP_UIController.EUIState.DeckSelectionScreen && PVP_UIController.GetSharedInstance().GetState() != PVP_UIController.EUIState.ShipDetails && PVP_UIController.GetSharedInstance().GetState() != PVP_UIController.EUIState.ShipRepairScreen && PVP_UIController.GetSharedInstance().GetState() != PVP_UIController.EUIState.Guild && PVP_UIController.GetSharedInstance().GetState() != PVP_UIController.EUIState.CardsInventory)
			{
				break;
			}
			RaycastHit hit;
			// data is unboxed as a Vector2, so the event must carry one; any other type throws
			// InvalidCastException.
			Ray ray = PVP_UIController.m_ptrUICamera.ScreenPointToRay((Vector2)data);
			if (Physics.Raycast(ray, out hit, 1000f) && hit.collider != null)
			{
				if (hit.collider.tag == "ShipsSortType")
				{
					// The sort button's ActionType label text is parsed as an ActionType number;
					// int.Parse throws on text that is not a number.
					int index = int.Parse(hit.collider.transform.FindChild("ActionType").GetComponent<UILabel>().text);
					SetSortType(index, hit.collider.gameObject.transform.FindChild("SelectedBg").gameObject);
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);
					break;
				}
				if (hit.collider.tag == "ShipsSubSortType")
				{
					int level = int.Parse(hit.collider.transform.FindChild("Level").GetComponent<UILabel>().text);
					SetSubSortType(level);
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);
					break;
				}
				// Any other hit outside the cards inventory closes the sorting panel before the
				// item and button checks below.
				if (PVP_UIController.GetSharedInstance().GetState() != PVP_UIController.EUIState.CardsInventory)
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);
					PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
				}
				// A tap on a ship item finds its index by unique ID, and the range check skips the
				// -1 from FindIndex. A damaged ship that is not repairing opens the repair prompt
				// instead of being selected.
				if (m_ship.ContainsKey(hit.collider.gameObject))
				{
					int num = m_AllShips.FindIndex((ShipsInfo x) => x.uniqueID == m_ship[hit.collider.gameObject].uniqueID);
					if (num >= 0 && num < m_AllShips.Count)
					{
						if (!m_AllShips[num].inRepair && m_AllShips[num].hitPoints < m_AllShips[num].maxHitPoints)
						{
							PVP_MainDriver.GetSharedInstance().selcetedship = m_AllShips[num];
							RepairButtonAction();
							break;
						}
						ShipSelected(num);
					}
				}
				// During the tutorial only the Assigncards button passes this point.
				if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning() && hit.collider.name != "Assigncards")
				{
					break;
				}
				if (hit.collider.name == "Btn_back")
				{
					BackButtonAction();
				}
				// Assigncards opens the panel on the cards side. It hides the officers view and
				// ship details, shows both card views and recolours the two tab sprites.
				if (hit.collider.name == "Assigncards")
				{
					AssignCardsButtonAction();
					PVP_MainDriver.GetSharedInstance().m_cardSelection.UpdateShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject.SetActive(false);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersScrollView").gameObject.SetActive(false);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsView").gameObject.SetActive(true);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsScrollView").gameObject.SetActive(true);
					GameObject gameObject = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel").gameObject;
					gameObject.transform.FindChild("Shipdetails").gameObject.SetActive(false);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersTab").GetComponent<UISprite>().color = new Color32(60, 69, 88, 215);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsTab").GetComponent<UISprite>().color = new Color32(152, 182, 233, 215);
					PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
					break;
				}
				if (hit.collider.name == "OfficersCards")
				{
					OfficersCardsButtonAction();
				}
				// Mycards repeats that panel setup without the list rebuilding that
				// AssignCardsButtonAction does.
				if (hit.collider.name == "Mycards")
				{
					PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.OfficerSelectionPanel);
					PVP_MainDriver.GetSharedInstance().m_OfficerSelection.UpdateShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
					PVP_MainDriver.GetSharedInstance().m_cardSelection.UpdateShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject.SetActive(false);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersScrollView").gameObject.SetActive(false);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsView").gameObject.SetActive(true);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsScrollView").gameObject.SetActive(true);
					GameObject gameObject2 = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel").gameObject;
					gameObject2.transform.FindChild("Shipdetails").gameObject.SetActive(false);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersTab").GetComponent<UISprite>().color = new Color32(60, 69, 88, 215);
					PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsTab").GetComponent<UISprite>().color = new Color32(152, 182, 233, 215);
					PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
					break;
				}
				if (hit.collider.name == "SpeedUp")
				{
					SpeedUpButtonAction();
				}
				if (hit.collider.name == "RemoveShip")
				{
					RemoveShipButtonAction();
				}
				if (hit.collider.name == "Repair")
				{
					RepairButtonAction();
				}
				// Name checks are case-sensitive, so MyCards is a different button from Mycards
				// above. It loads the card bundle and builds the inventory in the callback.
				if (hit.collider.name == "MyCards")
				{
					BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, PVP_MainDriver.GetSharedInstance().m_cardSelection.CreateCardsInInventory);
					PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
					break;
				}
				if (hit.collider.name == "Randomcards")
				{
					RandomeCardsButtonAction();
					break;
				}
				// For per-item buttons the collider's parent is the ship item, which must be a key
				// of m_ship.
				if (hit.collider.name == "InfoIcon" && m_ship.ContainsKey(hit.collider.transform.parent.gameObject))
				{
					int index = m_AllShips.FindIndex((ShipsInfo x) => x.uniqueID == hit.collider.transform.parent.name);
					InfoIconButtonAction(m_ship[hit.collider.transform.parent.gameObject]);
					break;
				}
				if (hit.collider.name == "Myships")
				{
					MyShipsButtonAction();
					break;
				}
				if (hit.collider.name == "Sell" && m_ship.ContainsKey(hit.collider.transform.parent.gameObject))
				{
					DeckCreationMenuAction.CurrentSelectedShip = m_ship[hit.collider.transform.parent.gameObject];
					PVP_MainDriver.GetSharedInstance().ShipsellConfirmation();
					break;
				}
				// Toggles the favourite state and swaps the two star sprites, logging analytics
				// only when a ship is added. The change is saved through the session, and the
				// Favourites sort is reapplied if it is the active one.
				if (hit.collider.name == "favourite" && m_ship.ContainsKey(hit.collider.transform.parent.gameObject))
				{
					ShipsInfo shipsInfo = m_ship[hit.collider.transform.parent.gameObject];
					if (shipsInfo.isFavourite)
					{
						shipsInfo.isFavourite = false;
						hit.collider.GetComponent<UISprite>().enabled = true;
						hit.collider.transform.FindChild("favourite_selected").GetComponent<UISprite>().enabled = false;
					}
					else
					{
						shipsInfo.isFavourite = true;
						hit.collider.GetComponent<UISprite>().enabled = false;
						hit.collider.transform.FindChild("favourite_selected").GetComponent<UISprite>().enabled = true;
						Hashtable hashtable = new Hashtable();
						hashtable.Add("Username", DownloadContentManager.getInstance().getSKUserID());
						hashtable.Add("Current_level", HUDdisplay.g_icurrentLevel);
						hashtable.Add("Guildname", SessionManager.SharedInstance().GetCurrentGuild() + 1);
						hashtable.Add("RankPoints", SessionManager.SharedInstance().GetRank());
						hashtable.Add("Ship_Name", shipsInfo.label);
						hashtable.Add("Ship_Level", shipsInfo.GuildNumber);
						Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Favourite_Ships_Name", hashtable);
					}
					SessionManager.SharedInstance().SetShipAsFavourite(shipsInfo);
					if (GetShipsSortingType() == PVP_UIController.SortType.Favourites)
					{
						PVP_UIController.GetSharedInstance().SortShipsOrCards(PVP_UIController.SortType.Favourites, PVP_UIController.SubSortType.None, true, 0);
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Persists and applies a top-level sort. The stored numbers are 4 after All, 1 after
	/// Favourites, 5 after DamagedShips and 2 after a battle group choice. The getters read them
	/// back and cast them to PVP_UIController.SortType.
	/// </summary>
	private void SetSortType(int index, GameObject _selectedBg)
	{
		switch ((ActionType)index)
		{
		case ActionType.All:
			PlayerPrefs.SetInt("shipsSortType", 4);
			PlayerPrefs.SetInt("shipsSubSortType", 0);
			PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
			PVP_UIController.GetSharedInstance().SortShipsOrCards(PVP_UIController.SortType.All, PVP_UIController.SubSortType.None, true, 0);
			break;
		case ActionType.Favourites:
		{
			PlayerPrefs.SetInt("shipsSortType", 1);
			PlayerPrefs.SetInt("shipsSubSortType", 0);
			PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
			PVP_UIController.GetSharedInstance().SortShipsOrCards(PVP_UIController.SortType.Favourites, PVP_UIController.SubSortType.None, true, 0);
			break;
		}
		case ActionType.DamagedShips:
			PlayerPrefs.SetInt("shipsSortType", 5);
			PlayerPrefs.SetInt("shipsSubSortType", 0);
			PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
			PVP_UIController.GetSharedInstance().SortShipsOrCards(PVP_UIController.SortType.DamagedShips, PVP_UIController.SubSortType.None, true, 0);
			break;
		// BattleGroups stores nothing yet; it highlights the button and opens the submenu, and the
		// choice is saved later by SetSubSortType.
		case ActionType.BattleGroups:
			_selectedBg.SetActive(true);
			CreateSubGroup(_selectedBg.transform.parent.gameObject);
			break;
		}
	}

	/// <summary>
	/// Stores the battle-group sort and its level, hides all items, then sorts by BattleGroups with
	/// that level.
	/// </summary>
	private void SetSubSortType(int level)
	{
		PlayerPrefs.SetInt("shipsSortType", 2);
		PlayerPrefs.SetInt("shipsSubSortType", 0);
		PlayerPrefs.SetInt("battlegroupLevel", level);
		PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
		GetsharedInstance().EnableAllObjects(false);
		PVP_UIController.GetSharedInstance().SortShipsOrCards(PVP_UIController.SortType.BattleGroups, PVP_UIController.SubSortType.None, true, level);
	}

	/// <summary>
	/// Builds the battle-group submenu under the ships button from the SubCategory label of the
	/// tapped sort item. Each code's hashtable becomes a Sorting whose fields fill a new SortItem
	/// tagged ShipsSubSortType. Tapping one reaches SetSubSortType with its Level label.
	/// </summary>
	private void CreateSubGroup(GameObject _selectedObj = null)
	{
		if (_subGroupObj != null)
		{
			UnityEngine.Object.Destroy(_subGroupObj);
			_subGroupObj = null;
		}
		_subGroupObj = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/SubSortPanel")) as GameObject;
		_subGroupObj.name = "ShipsSubPanel";
		_subGroupObj.transform.parent = PVP_UIController.GetSharedInstance().m_shipsButton.transform;
		_subGroupObj.SetActive(true);
		_subGroupObj.transform.localScale = Vector3.one;
		_subGroupObj.transform.localPosition = new Vector3(155f, -154f, 0f);
		UIGrid component = _subGroupObj.transform.FindChild("UIGrid").GetComponent<UIGrid>();
		// Stops before filling if the new panel's grid already has children.
		if (component.transform.childCount > 0)
		{
			return;
		}
		// The label is a comma-separated list of codes, and empty entries are dropped, so "a,,b"
		// yields two items.
		string text = _selectedObj.transform.FindChild("SubCategory").GetComponent<UILabel>().text;
		char[] separator = new char[1] { ',' };
		string[] array = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
		UnityEngine.Object original = Resources.Load("UI/Prefabs/SortItem");
		for (int i = 0; i < array.Length; i++)
		{
			Sorting sorting = new Sorting(HashTableRetrieval.GetHashTableFromStringCode(array[i]));
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			gameObject.transform.parent = component.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.tag = "ShipsSubSortType";
			gameObject.transform.FindChild("Name").GetComponent<UILabel>().text = sorting.name;
			gameObject.transform.FindChild("ActionType").GetComponent<UILabel>().text = sorting.actionType;
			gameObject.transform.FindChild("Category").GetComponent<UILabel>().text = sorting.category;
			gameObject.transform.FindChild("Code").GetComponent<UILabel>().text = sorting.code;
			gameObject.transform.FindChild("SubCategory").GetComponent<UILabel>().text = sorting.subCategory;
			gameObject.transform.FindChild("GroupType").GetComponent<UILabel>().text = sorting.groupType;
			gameObject.transform.FindChild("Level").GetComponent<UILabel>().text = sorting.levelNumber.ToString();
			if (ScreenResolution.g_bIsiPadResolution)
			{
				gameObject.transform.localScale = new Vector3(1f, 0.8f, 1f);
				component.cellHeight = 26.5f;
			}
		}
		_subGroupObj.transform.FindChild("UIGrid").GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Repair time grows with missing hit points and is multiplied before the integer divide. 100
	/// missing, with Repairtime 60 and Repairvalue 25, gives 6000 / 25 = 240.
	/// </summary>
	public int GetShipRepairtime(int currentHipPoints, int Maxhitpoints)
	{
		int num = (Maxhitpoints - currentHipPoints) * PVP_MainDriver.GetSharedInstance().Repairtime;
		return num / PVP_MainDriver.GetSharedInstance().Repairvalue;
	}

	/// <summary>
	/// Detaches cards and officers from the ship. Each card loses its current ship, is added back
	/// to PurchasedCards and is updated in the card hashtable; each officer's assigned ship is
	/// cleared. The ship's own selectedcards and assignedOfficers lists are left as they are.
	/// </summary>
	public void RemoveCardsfromship(ShipsInfo _ship)
	{
		for (int i = 0; i < _ship.selectedcards.Count; i++)
		{
			_ship.selectedcards[i].currentship = null;
			PVP_MainDriver.GetSharedInstance().m_cardSelection.PurchasedCards.Add(_ship.selectedcards[i]);
			PVP_MainDriver.GetSharedInstance().m_cardSelection.UpdateCardsToPopulateHashtable(_ship.selectedcards[i], true);
		}
		for (int j = 0; j < _ship.assignedOfficers.Count; j++)
		{
			_ship.assignedOfficers[j].assignedShip = null;
		}
	}

	/// <summary>
	/// Full teardown: clears the static fleet list, the item map and StoredShips. It drops the
	/// shared instance so the next GetsharedInstance rebuilds from the session, and unregisters
	/// events. Grid GameObjects are left for DestroyAllShips.
	/// </summary>
	public void Destory()
	{
		isFromPvPCardsAssign = false;
		m_AllShips.Clear();
		m_ship.Clear();
		StoredShips.Clear();
		instance = null;
		UnRegisterEvents();
	}

	/// <summary>
	/// Destroys every item under the ship grid.
	/// </summary>
	public void DestroyAllShips()
	{
		int childCount = m_AllShipsGrid.transform.childCount;
		if (childCount <= 0)
		{
			return;
		}
		while (m_AllShipsGrid.transform.childCount > 0)
		{
			// Each child is unparented before Destroy, which only completes at frame end. Without
			// that, childCount would not drop and GetChild(0) would return the same child on every
			// pass.
			Transform child = m_AllShipsGrid.transform.GetChild(0);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Maps a sort choice to display text, defaulting to ALL for unlisted types. Class and
	/// CardsCategories share the same four card labels and keep ALL for other sub types.
	/// BattleGroups and CardLevels append the level, for example BATTLE GROUP 3.
	/// </summary>
	public string GetSortTypeText(PVP_UIController.SortType _sortType, PVP_UIController.SubSortType _subSortType, int _level)
	{
		string result = "ALL";
		switch (_sortType)
		{
		case PVP_UIController.SortType.All:
			result = "ALL";
			break;
		case PVP_UIController.SortType.Favourites:
			result = "FAVOURITES";
			break;
		case PVP_UIController.SortType.DamagedShips:
			result = "DAMAGED SHIPS";
			break;
		case PVP_UIController.SortType.BattleGroups:
			result = "BATTLE GROUP " + _level;
			break;
		case PVP_UIController.SortType.Class:
			switch (_subSortType)
			{
			case PVP_UIController.SubSortType.WeaponCards:
				result = "WEAPON CARDS";
				break;
			case PVP_UIController.SubSortType.RepairCards:
				result = "REPAIR CARDS";
				break;
			case PVP_UIController.SubSortType.DefenceCards:
				result = "DEFENCE CARDS";
				break;
			case PVP_UIController.SubSortType.RareCards:
				result = "RARE CARDS";
				break;
			}
			break;
		case PVP_UIController.SortType.CardsCategories:
			switch (_subSortType)
			{
			case PVP_UIController.SubSortType.WeaponCards:
				result = "WEAPON CARDS";
				break;
			case PVP_UIController.SubSortType.RepairCards:
				result = "REPAIR CARDS";
				break;
			case PVP_UIController.SubSortType.DefenceCards:
				result = "DEFENCE CARDS";
				break;
			case PVP_UIController.SubSortType.RareCards:
				result = "RARE CARDS";
				break;
			}
			break;
		case PVP_UIController.SortType.CardLevels:
			result = "LEVEL " + _level;
			break;
		}
		return result;
	}
}
