/*
 * Runs the series pack screen, starts store purchases for packs, and grants pack contents to the
 * player's session. A lazily created singleton registers with EventHandler, finds its panel under
 * UIController.camera_nui and fills three pack tabs from the pack entity table.
 * Event_Handler_Callback receives purchase, info, grant and timer events. The purchase cases call
 * ST_GPIAP and then redraw. The grant case runs UnlockPackDetails and SetPackInfoValues, then
 * starts a short timer whose destruction event opens a congratulations popup. The methods share
 * the session's HUD details table (PurchasedPacks and related lists) and an optional
 * "LocalisedCurrency" JSON string in PlayerPrefs that maps IAP identifiers to store prices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IEventListener so EventHandler can deliver the seven ids added in RegisterEvents to
/// Event_Handler_Callback.
/// </summary>
public class SeriesPackManager : IEventListener
{
	/* Instance members */
	private static SeriesPackManager m_Instance;
	/// <summary>
	/// Static, so it is shared across instances; every screen method below finds its child objects
	/// by path from this panel.
	/// </summary>
	private static GameObject m_seriesPackSelectionPanel;
	/// <summary>
	/// Set only in the grant case; EVENT_TIMER_DESTROYED is compared against it so that only this
	/// timer opens the congratulations popup.
	/// </summary>
	private Timer m_ptrTimer;
	/// <summary>
	/// Pack name saved at grant time so the later timer callback can put it into the
	/// congratulations message.
	/// </summary>
	private string purchasedPackName;
	private string code;
	/// <summary>
	/// Slot fields for order 1, 2 and other. Event_Handler_Callback overwrites them on every event
	/// and again in the matching purchase case.
	/// </summary>
	private string code1;
	private string code2;
	private string code3;

	private string iapIdentifier;
	private string iapIdentifier1;
	private string iapIdentifier2;
	private string iapIdentifier3;

	/// <summary>
	/// Prefix of the series-pack payload: category "A" with code "B" gives "A-B".
	/// </summary>
	private string categoryCode;
		
	/* Constructor */
	public SeriesPackManager ()
	{
		// Listeners go in first, so events can reach the object from construction onward.
		RegisterEvents();

		// Walks the first child of UIController.camera_nui to the ShipsSeriesScreen object. This
		// throws if either is absent, so that UI must exist before the first GetSharedInstance
		// call.
		m_seriesPackSelectionPanel = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsSeriesScreen").gameObject;

		// Fills the tabs at once, so the pack entity table and the session HUD details must
		// already be loaded.
		SetValuesToScreen();
	}

	/* Function to get shared instance */
	public static SeriesPackManager GetSharedInstance ()
	{
		// The first call runs the constructor, which both registers events and draws the screen.
		// Later calls return the same object, even after Destroy.
		if (m_Instance == null)
		{
			m_Instance = new SeriesPackManager();
		}
		
		return m_Instance;
	}

	/// <summary>
	/// Redraws the three pack tabs. Each pack that passes the status and platform filter takes the
	/// next tab: name, hidden code, art, and either OWNED or its price. Packs past the third are
	/// not drawn. Tabs that no pack reaches are not turned off here.
	/// </summary>
	public void SetValuesToScreen()
	{
		GameObject textNoPack = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/Text_No_Pack").gameObject;
		GameObject firstTab = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_02").gameObject;
		GameObject secondTab = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_03").gameObject;
		GameObject thirdTab = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_04").gameObject;
		
		GameObject bg1 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09").gameObject;
		GameObject bg2 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010").gameObject;
		GameObject bg3 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011").gameObject;

		// These locals shadow the code1..code3 string fields; inside this method the names mean
		// the label objects.
		GameObject code1 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Label_Code").gameObject;
		GameObject code2 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Label_Code").gameObject;
		GameObject code3 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Label_Code").gameObject;

		GameObject character1 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Character_02").gameObject;
		GameObject character2 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Character_02").gameObject;
		GameObject character3 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Character_02").gameObject;

		// The code labels are disabled; the code text is still written into them below, but it is
		// not displayed.
		code1.GetComponent<UILabel>().enabled = false;
		code2.GetComponent<UILabel>().enabled = false;
		code3.GetComponent<UILabel>().enabled = false;

		// Pack entities keyed by table key. Each value is a Hashtable with order, packName,
		// iapidentifier, iapCost, code, status and an optional platform.
		Hashtable dataHashTable = ((MainDriver.g_hashEntityGroups["oc128"] as Hashtable)["entities"]) as Hashtable;

		// Ownership below is tested with the table key (tab1Code), so entries in this list must
		// match those keys.
		ArrayList purchasedPacksCodes = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["PurchasedPacks"] as ArrayList;

		// A non-empty table hides the no-pack text and the six placeholders. Appending i from 0 to
		// 5 to "Centerpannel_2" gives Centerpannel_20 to Centerpannel_25.
		if (dataHashTable.Count > 0)
		{
			textNoPack.SetActive(false);

			for (int i = 0; i < 6; i++)
			{
				m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/Centerpannel_2" + i).gameObject.SetActive(false);
			}
		}

		int count = 0;

		Hashtable localisedCurrency = new Hashtable();

		// When no localised prices are stored, the map stays empty and every tab falls back to
		// iapCost.
		if (PlayerPrefs.HasKey("LocalisedCurrency"))
		{
			PListManager.ParseJSONText(PlayerPrefs.GetString("LocalisedCurrency"), ref localisedCurrency);
		}
		
		// .NET does not define Hashtable enumeration order, so which pack lands on which tab
		// follows that order and not the order field.
		foreach (string tab1Code in dataHashTable.Keys)
		{
			Hashtable detailsHash = dataHashTable[tab1Code] as Hashtable;
			
			// int.Parse throws on a missing or non-numeric order and stops the whole redraw, even
			// though the value is not used for tab placement.
			int order = int.Parse(detailsHash["order"].ToString());
			string packName = detailsHash["packName"].ToString();
			// The price is the localised string for this IAP identifier if one is stored, else the
			// raw iapCost. For example, with no entry and an iapCost of "1.99", the tab shows
			// 1.99.
			string tabCost = localisedCurrency.ContainsKey(detailsHash["iapidentifier"].ToString()) ? localisedCurrency[detailsHash["iapidentifier"].ToString()].ToString() : detailsHash["iapCost"].ToString();
			string tab1SeriesCode = detailsHash["code"].ToString();
			string status = detailsHash["status"].ToString();

			// A missing platform key gives null, and the pack is skipped below. An empty value
			// becomes "Both", which passes the platform tests.
			string platformStr = detailsHash.ContainsKey("platform") ? detailsHash["platform"].ToString() : null;

			if (platformStr == string.Empty)
			{
				platformStr = "Both";
			}

			// Skips packs with status "0", iOS-only packs on Android and Android-only packs on
			// iPhone. Any other platform text, such as "Both", shows on every platform.
			if (status.Equals("0") || platformStr == null || platformStr == string.Empty || 
			    (platformStr.ToLower() == "ios" && Application.platform == RuntimePlatform.Android) ||
			    (platformStr.ToLower() == "android" && Application.platform == RuntimePlatform.IPhonePlayer))
			{
				continue;
			}
			else
			{
				// count numbers only the packs that passed the filter, so skipped packs leave no
				// gap. The third visible pack fills tab three even if twenty entries precede it.
				count++;

				if (count == 1)
				{
					GameObject centerPannel = firstTab.transform.FindChild("Label").gameObject;
					centerPannel.GetComponent<UILabel>().text = packName;
					centerPannel.SetActive(true);
					
					GameObject bottomPanel = bg1.transform.FindChild("Label").gameObject;
					bottomPanel.SetActive(true);
					
					code1.GetComponent<UILabel>().text = tab1SeriesCode;
					
					// An owned pack shows OWNED in place of any price.
					if (purchasedPacksCodes.Contains(tab1Code))
					{
						bottomPanel.GetComponent<UILabel>().text = "OWNED";
					}
					else
					{
						bottomPanel.GetComponent<UILabel>().text = tabCost;
					}
					
					character1.SetActive(true);
					character1.GetComponent<UISprite>().atlas = MainDriver.packsAtlas;
					character1.GetComponent<UISprite>().spriteName = tab1SeriesCode + "_1";
					
					// With one pack, all four of the first tab's decoration panels 22 to 25 are
					// on; the later branches switch some of them off again.
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab").gameObject.SetActive(true);
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_22").gameObject.SetActive(true);
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_23").gameObject.SetActive(true);
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_24").gameObject.SetActive(true);
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_25").gameObject.SetActive(true);
				}
				else if (count == 2)
				{
					GameObject centerPannel = secondTab.transform.FindChild("Label").gameObject;
					centerPannel.GetComponent<UILabel>().text = packName;
					centerPannel.SetActive(true);
					
					GameObject bottomPanel = bg2.transform.FindChild("Label").gameObject;
					bottomPanel.SetActive(true);
					
					code2.GetComponent<UILabel>().text = tab1SeriesCode;
					
					if (purchasedPacksCodes.Contains(tab1Code))
					{
						bottomPanel.GetComponent<UILabel>().text = "OWNED";
					}
					else
					{
						bottomPanel.GetComponent<UILabel>().text = tabCost;
					}
					
					character2.SetActive(true);
					character2.GetComponent<UISprite>().atlas = MainDriver.packsAtlas;
					character2.GetComponent<UISprite>().spriteName = tab1SeriesCode + "_1";
					
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab").gameObject.SetActive(true);
					// A second visible pack turns off panels 22 and 23 of the first tab and keeps
					// 24 and 25 on.
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_22").gameObject.SetActive(false);
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_23").gameObject.SetActive(false);
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_24").gameObject.SetActive(true);
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_25").gameObject.SetActive(true);
				}
				else if (count == 3)
				{
					GameObject centerPannel = thirdTab.transform.FindChild("Label").gameObject;
					centerPannel.GetComponent<UILabel>().text = packName;
					centerPannel.SetActive(true);
					
					GameObject bottomPanel = bg3.transform.FindChild("Label").gameObject;
					bottomPanel.SetActive(true);
					
					code3.GetComponent<UILabel>().text = tab1SeriesCode;

					if (purchasedPacksCodes.Contains(tab1Code))
					{
						bottomPanel.GetComponent<UILabel>().text = "OWNED";
					}
					else
					{
						bottomPanel.GetComponent<UILabel>().text = tabCost;
					}
					
					character3.SetActive(true);
					character3.GetComponent<UISprite>().atlas = MainDriver.packsAtlas;
					character3.GetComponent<UISprite>().spriteName = tab1SeriesCode + "_1";
					
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab").gameObject.SetActive(true);
					// A third visible pack also turns off 24 and 25, so with three packs all four
					// decoration panels are off.
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_24").gameObject.SetActive(false);
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_25").gameObject.SetActive(false);
				}
			}
		}
		
		// This runs when no pack passes the filter, including an empty table: the no-pack text and
		// all six placeholders return.
		if (count == 0)
		{
			textNoPack.SetActive(true);

			for (int i = 0; i < 6; i++)
			{
				m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/Centerpannel_2" + i).gameObject.SetActive(true);
			}
		}

		// At iPad resolution, all six tab labels are scaled to 80 percent height, whether or not
		// their tabs were filled.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			firstTab.transform.FindChild("Label").transform.localScale = new Vector3(1, 0.8f, 1);
			bg1.transform.FindChild("Label").transform.localScale = new Vector3(1, 0.8f, 1);
			
			secondTab.transform.FindChild("Label").transform.localScale = new Vector3(1, 0.8f, 1);
			bg2.transform.FindChild("Label").transform.localScale = new Vector3(1, 0.8f, 1);
			
			thirdTab.transform.FindChild("Label").transform.localScale = new Vector3(1, 0.8f, 1);
			bg3.transform.FindChild("Label").transform.localScale = new Vector3(1, 0.8f, 1);
		}
	}

	/// <summary>
	/// Refreshes only the price or OWNED labels and the tab and decoration visibility, using stored
	/// localised prices. Names, codes and art stay as SetValuesToScreen left them. Without a
	/// LocalisedCurrency entry it does nothing.
	/// </summary>
	public void UpdateLocalisedCost()
	{
		if (PlayerPrefs.HasKey("LocalisedCurrency"))
		{
			GameObject textNoPack = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/Text_No_Pack").gameObject;
			GameObject bg1 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09").gameObject;
			GameObject bg2 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010").gameObject;
			GameObject bg3 = m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011").gameObject;

			Hashtable dataHashTable = ((MainDriver.g_hashEntityGroups["oc128"] as Hashtable)["entities"]) as Hashtable;
			
			ArrayList purchasedPacksCodes = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["PurchasedPacks"] as ArrayList;

			Hashtable localisedCurrency = new Hashtable();
			
			PListManager.ParseJSONText(PlayerPrefs.GetString("LocalisedCurrency"), ref localisedCurrency);

			int count = 0;
			
			// Uses the same filter and counting as SetValuesToScreen, so with the same enumeration
			// order each pack maps to the same tab.
			foreach (string tab1Code in dataHashTable.Keys)
			{
				Hashtable detailsHash = dataHashTable[tab1Code] as Hashtable;

				string iapIdentifier = detailsHash["iapidentifier"].ToString();
				string status = detailsHash["status"].ToString();
				string tab1SeriesCode = detailsHash["code"].ToString();

				string platform = detailsHash.ContainsKey("platform") ? detailsHash["platform"].ToString() : null;
		
				if (platform == string.Empty)
				{
					platform = "Both";
				}
		
				if (status.Equals("0") || platform == null || platform == string.Empty || 
				    (platform.ToLower() == "ios" && Application.platform == RuntimePlatform.Android) ||
				    (platform.ToLower() == "android" && Application.platform == RuntimePlatform.IPhonePlayer))
				{
					continue;
				}
				else
				{
					count++;

					if (count == 1)
					{
						GameObject bottomPanel = bg1.transform.FindChild("Label").gameObject;
						bottomPanel.SetActive(true);

						if (purchasedPacksCodes.Contains(tab1Code))
						{
							bottomPanel.GetComponent<UILabel>().text = "OWNED";
						}
						else
						{
							// The localised lookup runs only for unowned packs, with the same
							// fallback to iapCost.
							string tabCost = localisedCurrency.ContainsKey(iapIdentifier) ? localisedCurrency[iapIdentifier].ToString() : detailsHash["iapCost"].ToString();
							bottomPanel.GetComponent<UILabel>().text = tabCost;
						}
						
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab").gameObject.SetActive(true);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_22").gameObject.SetActive(true);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_23").gameObject.SetActive(true);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_24").gameObject.SetActive(true);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_25").gameObject.SetActive(true);
					}
					else if (count == 2)
					{
						GameObject bottomPanel = bg2.transform.FindChild("Label").gameObject;
						bottomPanel.SetActive(true);

						if (purchasedPacksCodes.Contains(tab1Code))
						{
							bottomPanel.GetComponent<UILabel>().text = "OWNED";
						}
						else
						{
							string tabCost = localisedCurrency.ContainsKey(iapIdentifier) ? localisedCurrency[iapIdentifier].ToString() : detailsHash["iapCost"].ToString();
							bottomPanel.GetComponent<UILabel>().text = tabCost;
						}
						
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab").gameObject.SetActive(true);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_22").gameObject.SetActive(false);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_23").gameObject.SetActive(false);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_24").gameObject.SetActive(true);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_25").gameObject.SetActive(true);
					}
					else if (count == 3)
					{
						GameObject bottomPanel = bg3.transform.FindChild("Label").gameObject;
						bottomPanel.SetActive(true);
						
						if (purchasedPacksCodes.Contains(tab1Code))
						{
							bottomPanel.GetComponent<UILabel>().text = "OWNED";
						}
						else
						{
							string tabCost = localisedCurrency.ContainsKey(iapIdentifier) ? localisedCurrency[iapIdentifier].ToString() : detailsHash["iapCost"].ToString();
							bottomPanel.GetComponent<UILabel>().text = tabCost;
						}

						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab").gameObject.SetActive(true);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_24").gameObject.SetActive(false);
						m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_25").gameObject.SetActive(false);
					}
				}
			}
			
			// This only shows the no-pack text and placeholders when nothing passes; it never
			// hides them when packs exist.
			if (count == 0)
			{
				textNoPack.SetActive(true);

				for (int i = 0; i < 6; i++)
				{
					m_seriesPackSelectionPanel.transform.FindChild("Pannel/CenterPannel/Centerpannel_2" + i).gameObject.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Only removes the listeners. m_Instance stays set, so GetSharedInstance keeps returning this
	/// object.
	/// </summary>
	public void Destroy()
	{
		UnRegisterEvents();
	}
	
	/// <summary>
	/// Adds the same seven ids that UnRegisterEvents removes and Event_Handler_Callback handles.
	/// </summary>
	public void RegisterEvents ()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REAL_PURCHASE_SERIES_PACK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REAL_PURCHASE_FIRST_PACK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REAL_PURCHASE_SECOND_PACK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REAL_PURCHASE_THIRD_PACK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_PACK_PURCHASE_POPUPCLICKYES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SERIES_PACK_INFO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
	}
	
	public void UnRegisterEvents ()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REAL_PURCHASE_SERIES_PACK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REAL_PURCHASE_FIRST_PACK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REAL_PURCHASE_SECOND_PACK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REAL_PURCHASE_THIRD_PACK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PACK_PURCHASE_POPUPCLICKYES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SERIES_PACK_INFO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
	}	
	
	/// <summary>
	/// Every event first rescans the pack table into the slot fields, then acts by id. Each
	/// purchase or info case ends with a full SetValuesToScreen redraw.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		Hashtable sessionHashTable = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
		
		ArrayList purchasedPacksCodes = sessionHashTable["PurchasedPacks"] as ArrayList;
		
		Hashtable dataHashTable = ((MainDriver.g_hashEntityGroups["oc128"] as Hashtable)["entities"]) as Hashtable;
		
		// The slot tables start empty, so a slot with no matching pack holds an empty table rather
		// than null.
		Hashtable seriesPackDetails = new Hashtable();
		Hashtable seriesPackDetails1 = new Hashtable();
		Hashtable seriesPackDetails2 = new Hashtable();
		Hashtable seriesPackDetails3 = new Hashtable();

		// Order 1 and 2 fill their own slots, and any other order value goes to slot 3. If several
		// packs share a slot, the last one enumerated wins.
		foreach (string tab1Code in dataHashTable.Keys)
		{
			Hashtable detailsHash = dataHashTable[tab1Code] as Hashtable;
			
			// A non-numeric order throws here, before any event is handled.
			int order = int.Parse(detailsHash["order"].ToString());
			
			if (order == 1)
			{
				code1 = detailsHash["code"].ToString();
				iapIdentifier1 = detailsHash["iapidentifier"].ToString();
				seriesPackDetails1 = detailsHash;
			}
			else if (order == 2)
			{
				code2 = detailsHash["code"].ToString();
				iapIdentifier2 = detailsHash["iapidentifier"].ToString();
				seriesPackDetails2 = detailsHash;
			}
			else
			{
				code3 = detailsHash["code"].ToString();
				iapIdentifier3 = detailsHash["iapidentifier"].ToString();
				seriesPackDetails3 = detailsHash;
			}
		}
		
		switch (type)
		{
			case EventId.EVENT_REAL_PURCHASE_SERIES_PACK:	
				// data must be a Hashtable whose code entry is a key of the pack table; otherwise
				// the lookup gives null and the field reads throw.
				Hashtable data_hash = data as Hashtable;
				Hashtable seriesPackDetail = dataHashTable[data_hash["code"]] as Hashtable;
				code = seriesPackDetail["code"].ToString();
				categoryCode = seriesPackDetail["categoryCode"].ToString();
				seriesPackDetails = seriesPackDetail;

				// An owned pack skips the store call but still triggers the redraw below.
				if (!purchasedPacksCodes.Contains(code))
				{
					iapIdentifier = seriesPackDetail["iapidentifier"].ToString();

					// The store payload is the category code, a dash, then the pack code.
					string identifier = categoryCode + "-" + code;
					
					// The loading flag is cleared and the processing bar hidden before handing
					// over to the store purchase flow.
					MainDriver.GetSharedInstance().g_isIAPLoading = false;
					
					UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
					
					// Starts the store purchase for this product identifier, carrying the payload
					// built above.
					ST_GPIAP.getInstance().purchase(iapIdentifier, identifier);
				}
			
				SetValuesToScreen();
				break;
			
			// The first, second and third pack cases differ from the series case only in which
			// slot they overwrite and in passing the bare pack code as payload, without the
			// category prefix.
			case EventId.EVENT_REAL_PURCHASE_FIRST_PACK:
				Hashtable data_hash_1 = data as Hashtable;
				Hashtable seriesPackDetail1 = dataHashTable[data_hash_1["code"]] as Hashtable;
				code1 = seriesPackDetail1["code"].ToString();
				iapIdentifier1 = seriesPackDetail1["iapidentifier"].ToString(); 
				seriesPackDetails1 = seriesPackDetail1;
				
				// The owned check here uses the pack's code field, while the screen uses the table
				// key.
				if (!purchasedPacksCodes.Contains(code1))
				{
					ST_GPIAP.getInstance().purchase(iapIdentifier1,code1);
				}
				
				SetValuesToScreen ();
				break;
			
			case EventId.EVENT_REAL_PURCHASE_SECOND_PACK:
				Hashtable data_hash_2 = data as Hashtable;
				Hashtable seriesPackDetail2 = dataHashTable[data_hash_2["code"]] as Hashtable;
				code2 = seriesPackDetail2["code"].ToString();
				iapIdentifier2 = seriesPackDetail2["iapidentifier"].ToString(); 
				seriesPackDetails2 = seriesPackDetail2;
				
				if (!purchasedPacksCodes.Contains(code2))
				{
					ST_GPIAP.getInstance().purchase(iapIdentifier2,code2);
				}
				
				SetValuesToScreen ();
				break;
			
			case EventId.EVENT_REAL_PURCHASE_THIRD_PACK:
				Hashtable data_hash_3 = data as Hashtable;
				Hashtable seriesPackDetail3 = dataHashTable[data_hash_3["code"]] as Hashtable;
				code3 = seriesPackDetail3["code"].ToString();
				iapIdentifier3 = seriesPackDetail3["iapidentifier"].ToString(); 
				seriesPackDetails3 = seriesPackDetail3;
				
				if (!purchasedPacksCodes.Contains(code3))
				{
					ST_GPIAP.getInstance().purchase(iapIdentifier3,code3);
				}
				
				SetValuesToScreen ();
				break;

			// Grants a pack: runs the offer buy handler, unlocks the contents, fills the pack info
			// screen, then starts a 0.3 second timer whose destruction event opens the popup.
			case EventId.EVENT_PACK_PURCHASE_POPUPCLICKYES:
				// Takes the first OfferManager under the camera's first child, inactive ones
				// included; this throws if there is none.
				UIController.camera_nui.transform.GetChild(0).GetComponentsInChildren<OfferManager>(true)[0].OnBuyClick();

				Hashtable data1_hash_2 = data as Hashtable;
				Hashtable packInfo = dataHashTable[data1_hash_2["code"]] as Hashtable;
				code1 = packInfo["code"].ToString();
				iapIdentifier1 = packInfo["iapidentifier"].ToString(); 
				seriesPackDetails1 = packInfo;
				purchasedPackName = packInfo["packName"].ToString();

				// UnlockPackDetails returns early for an owned pack, so repeating this event
				// grants nothing twice.
				UnlockPackDetails(seriesPackDetails1);
				GetSharedInstance().SetPackInfoValues(seriesPackDetails1);

				// The timer is kept in m_ptrTimer so the EVENT_TIMER_DESTROYED case can recognise
				// it. The popup waits for that event instead of showing here.
				m_ptrTimer = TimerController.SharedInstance().AddTimer(0.3f, Const.NOTIFICATION_TYPE.NONE, null); 
				SetValuesToScreen();
				break;

			case EventId.EVENT_SERIES_PACK_INFO:
				Hashtable data_hash_4 = data as Hashtable;
				Hashtable seriesPackInfo = dataHashTable[data_hash_4["code"]] as Hashtable;
				seriesPackDetails = seriesPackInfo;

				// Only fills the pack info screen; no purchase starts here.
				GetSharedInstance().SetPackInfoValues(seriesPackDetails);
				SetValuesToScreen();
				break;

			case EventId.EVENT_TIMER_DESTROYED:
				// Other timers pass through. While m_ptrTimer is set, the cast throws if data is
				// not a Timer.
				if (m_ptrTimer != null && (Timer)data == m_ptrTimer)
				{
					// The popup is attached to the main UI object and re-initialised before the
					// native OK popup opens.
					UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
					
					UIController.GetSharedInstance().GetPopupSharedInstance().Init();
					
					UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Congratulations", "You have successfully purchased " + purchasedPackName + ".", "Ok", string.Empty);
				}
				break;
		}
	}

	/// <summary>
	/// Unlocks the pack details.
	/// </summary>
	/// <param name="packInfo">Pack info.</param>
	public void UnlockPackDetails(Hashtable packInfo)
	{
		// Gives a pack's contents once, in this order: officers, ships, uniforms, resources, PvP
		// ships, then PvP cards. It then records the pack code and calls UpdateHUDDetailsKey.
		Hashtable sessionHashTable = SessionManager.SharedInstance().RetrieveHUDDetailsValue();

		ArrayList purchasedpackCodes = sessionHashTable["PurchasedPacks"] as ArrayList;

		ArrayList purchasedShipCodes = sessionHashTable["PurchasedShipCodes"] as ArrayList;

		ArrayList purchasedUniformCodes = sessionHashTable["GenerationCodes"] as ArrayList;

		string packCode = packInfo["code"].ToString();

		// This is the guard against duplicates: an owned pack returns before anything is parsed or
		// granted.
		if (purchasedpackCodes.Contains(packCode))
		{
			return;
		}

		// The entries ships, uniform, officers, command, research, power, dilithium, pvpShips and
		// pvpCards must exist, because ToString on a missing entry throws. Only fleetBadge is
		// optional.
		string shipCodes = packInfo["ships"].ToString();

		string uniformCodes = packInfo["uniform"].ToString();

		string officerCodes = packInfo["officers"].ToString();

		string pvpShipsCodes = string.Empty;

		string pvpCardCodes = string.Empty;

		int commandResource = 0;

		int researchResource = 0;

		int powerResource = 0;

		int badgeResource = 0;
		
		int dilithiumResource = 0;
		
		// An empty resource string counts as zero. Non-numeric text makes int.Parse throw here,
		// before anything is granted.
		if (!string.IsNullOrEmpty(packInfo["command"].ToString()))
		{
			commandResource = int.Parse(packInfo["command"].ToString());
		}
		
		if (!string.IsNullOrEmpty(packInfo["research"].ToString()))
		{
			researchResource = int.Parse(packInfo["research"].ToString());
		}
		
		if (!string.IsNullOrEmpty(packInfo["power"].ToString()))
		{
			powerResource = int.Parse(packInfo["power"].ToString());
		}
		
		if (packInfo.Contains("fleetBadge") && !string.IsNullOrEmpty(packInfo["fleetBadge"].ToString()))
		{
			badgeResource = int.Parse(packInfo["fleetBadge"].ToString());
		}
		
		if (!string.IsNullOrEmpty(packInfo["dilithium"].ToString()))
		{
			dilithiumResource = int.Parse(packInfo["dilithium"].ToString());
		}

		if (!string.IsNullOrEmpty(packInfo["pvpShips"].ToString()))
		{
			pvpShipsCodes = packInfo["pvpShips"].ToString();
		}
		
		if (!string.IsNullOrEmpty(packInfo["pvpCards"].ToString()))
		{
			pvpCardCodes = packInfo["pvpCards"].ToString();
		}
		
		// Officer codes are comma-separated "x-y" pairs. The part after the dash is the blueprint
		// key in the officer entity table.
		if (officerCodes.Length != 0)
		{
			string[] officers = officerCodes.Split(new char[] { ',' });

			foreach (string officerCode in officers)
			{
				// An officer that already has an avatar is skipped, so a pack never creates a
				// second one.
				if (Avatar.GetAvatarByOfficerCode(officerCode) != null)
				{
					continue;
				}

				Avatar avtr = CharacterControl.SharedInstance().InitAvatar(officerCode,true);
				CharacterControl.SharedInstance().m_pszOfficerAvatarList.Add(avtr);
				// Split('-')[1] throws if a code has no dash.
				string officerBlueprintCode = officerCode.Split('-')[1];
				// Sets the badge cost of the blueprint's first cost entry to "0". The Hashtable is
				// edited in place inside g_hashEntityGroups, so every later read of that blueprint
				// sees zero.
				Hashtable dataHashTable = ((MainDriver.g_hashEntityGroups["oc110"] as Hashtable)["entities"]) as Hashtable;
				Hashtable officerDetails = dataHashTable[officerBlueprintCode] as Hashtable;
				ArrayList purchaseDetails = officerDetails["cost"] as ArrayList;
				Hashtable cost = purchaseDetails[0] as Hashtable;
				Hashtable amount = cost["cost"] as Hashtable;
				amount.Remove("badges");
				amount.Add("badges", "0");
				
				// The officer is stored as purchased and reserved, then taken off the recruit list
				// if it is listed there.
				SessionManager.SharedInstance().AddPurchasedOfficers(avtr);
				SessionManager.SharedInstance().SaveReservedOfficer(avtr);

				if (RecruitPanelInfo.lst_RecruitOfficers != null && RecruitPanelInfo.lst_RecruitOfficers.Contains(officerCode))
				{
					RecruitPanelInfo.lst_RecruitOfficers.Remove(officerCode);
				}
			}
		}

		if (shipCodes.Length != 0)
		{
			string[] ships = shipCodes.Split(new char[] { ',' });
			
			foreach (string shipCode in ships)
			{
				// Keeps the part after the dash: "s-123" adds "123". The list is not checked for
				// duplicates.
				string str = shipCode.Split('-')[1];
				// Add for the ship selection screen
				purchasedShipCodes.Add(str);
			}

			// The ship selection screen is redrawn only when the pack lists ships.
			ShipSelectionManager.GetSharedInstance().SetValuesToScreen();
		}
		
		if (uniformCodes.Length != 0)
		{
			string[] uniforms = uniformCodes.Split(new char[] { ',' });
			
			foreach (string uniformCode in uniforms)
			{
				// Same dash rule as ships: "u-7" adds "7" to GenerationCodes.
				string str = uniformCode.Split('-')[1];
				purchasedUniformCodes.Add(str);
			}

			UniformSelectionManager.GetSharedInstance().SetValuesToScreen();
		}
		
		// Each positive resource gets its own ChangeCostValues call, and its argument position
		// picks the resource. For example, research 50 goes in the second position. The fifth
		// position is never used here.
		if (commandResource > 0)
		{
			HUDdisplay.ChangeCostValues(true, commandResource, 0, 0, 0, 0, 0);
		}
		
		if (researchResource > 0)
		{
			HUDdisplay.ChangeCostValues(true, 0, researchResource, 0, 0, 0, 0);
		}
		
		if (powerResource > 0)
		{
			HUDdisplay.ChangeCostValues(true, 0, 0, powerResource, 0, 0, 0);
		}
		
		if (dilithiumResource > 0)
		{
			HUDdisplay.ChangeCostValues(true, 0, 0, 0, dilithiumResource, 0, 0);
		}
		
		if (badgeResource > 0)
		{
			HUDdisplay.ChangeCostValues(true, 0, 0, 0, 0, 0, badgeResource);
		}

		char[] comma = new char[] { ',' };

		string[] arr = null;

		// RemoveEmptyEntries drops blanks, so "a,,b" yields two codes. Each becomes a ShipsInfo
		// added to the session.
		if (pvpShipsCodes != String.Empty)
		{
			arr = pvpShipsCodes.Split(comma, System.StringSplitOptions.RemoveEmptyEntries);
			
			if ((arr != null) && (arr.Length > 0))
			{
				for (int i = 0; i < arr.Length; ++i)
				{
					ShipsInfo ptrShipsInfo = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode(arr[i]), false, null);
					SessionManager.SharedInstance().AddSelectedship(ptrShipsInfo);
				}
			}
			
			arr = null;
		}
		
		if (pvpCardCodes != String.Empty)
		{
			// Same splitting for cards; each code becomes a CardsInfo added to the deck.
			arr = pvpCardCodes.Split(comma, System.StringSplitOptions.RemoveEmptyEntries);
			
			if ((arr != null) && (arr.Length > 0))
			{
				for (int i = 0; i < arr.Length; ++i)
				{
					CardsInfo ptrCardsInfo = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode(arr[i]));
					SessionManager.SharedInstance().AddCardToDeck(ptrCardsInfo);
				}
			}
			
			arr = null;
		}

		// The pack code is recorded last. If any step above throws, the pack stays unowned and a
		// later call tries again, but contents granted before the throw remain.
		purchasedpackCodes.Add(packCode);
		SessionManager.SharedInstance().UpdateHUDDetailsKey();
	}

	/// <summary>
	/// Fills the next-generation ship info panel for one key of the ship entity table: name,
	/// description, code, art, price, and a BUY, EQUIP or ACTIVE button.
	/// </summary>
	public void SetNextGenShipInfoValues(string shipCode)
	{
		GameObject ptrTextNextGenerationPack = UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Center/Text_Next Generation Pack").gameObject;
		GameObject ptrTextMessage = UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Center/DraggablePanel/Text_Message").gameObject;
		GameObject ptrButtonLabelEquip = UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Bottom/BottomPanel_04/Text_Buy").gameObject;
		GameObject ptrTextPrice = UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Bottom/BottomPanel_02/Text_price").gameObject;
		GameObject priceLabelBuy = UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Bottom/BottomPanel_01/Text_Buy").gameObject;
		GameObject ptrNumeric199 = UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Bottom/BottomPanel_02/Dil_Sprite").gameObject;
		GameObject ptrTextShip = UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Center/ship").gameObject;
		GameObject ptrShipCode = UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Center/lblShipCode").gameObject;

		Hashtable dataHashTable = ((MainDriver.g_hashEntityGroups["oc129"] as Hashtable) ["entities"]) as Hashtable;
		// shipCode must be a key of that table; otherwise the reads below throw.
		Hashtable detailsHashTable = dataHashTable[shipCode] as Hashtable;

		ptrTextNextGenerationPack.GetComponent<UILabel>().text = detailsHashTable["shipName"].ToString();
		
		ptrTextMessage.GetComponent<UILabel>().text = detailsHashTable["description"].ToString();
		
		ptrShipCode.GetComponent<UILabel>().text = shipCode;
		
		// Display DIL
		TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
		
		// Existing blink animations are cleared first. If the player holds less dilithium than
		// iapCost, the price blinks rather than being set: holding 100 with a cost of 150 blinks
		// "150".
		if (HUDdisplay.g_iDilithium < int.Parse(detailsHashTable["iapCost"].ToString()))
		{
			TextBlink.getSharedInstance().setParentObject(ptrTextPrice.transform);
			TextBlink.getSharedInstance().playBlinkAnimation(detailsHashTable["iapCost"].ToString(), ptrTextPrice.GetComponent<UILabel>());
		}
		else
		{
			ptrTextPrice.GetComponent<UILabel>().text = detailsHashTable["iapCost"].ToString();
		}

		if (ScreenResolution.g_bIsiPadResolution)
		{
			ptrTextNextGenerationPack.transform.localScale = new Vector3(1, 0.8f, 1);
			ptrTextMessage.transform.localScale = new Vector3(1, 0.8f, 1);
			ptrTextShip.transform.localScale = new Vector3(1, 0.8f, 1);
			UIController.GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Center/Text_Description").transform.localScale = new Vector3(1, 0.8f, 1);		
		}

		ArrayList purchasedShipCodes = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["PurchasedShipCodes"] as ArrayList;

		string activeShip = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["shipCode"].ToString();

		ptrTextShip.GetComponent<UISprite>().spriteName = shipCode + "_1";
		
		// An owned ship shows EQUIP with the price parts hidden; an unowned ship shows BUY with
		// them visible.
		if (purchasedShipCodes != null && purchasedShipCodes.Contains(shipCode))
		{
			ptrButtonLabelEquip.GetComponent<UILabel>().text = "EQUIP";
			
			ptrTextPrice.SetActive(false);
			
			priceLabelBuy.SetActive(false);
			
			ptrNumeric199.SetActive(false);
		}
		else
		{
			ptrButtonLabelEquip.GetComponent<UILabel>().text = "BUY";
			
			ptrTextPrice.SetActive(true);
			
			priceLabelBuy.SetActive(true);

			ptrNumeric199.SetActive(true);
		}
		
		// The active-ship test runs last, so the ship in use shows ACTIVE even though it is also
		// owned.
		if (activeShip.CompareTo(shipCode) == 0)
		{
			ptrButtonLabelEquip.GetComponent<UILabel>().text = "ACTIVE";
			
			ptrTextPrice.SetActive(false);
			
			priceLabelBuy.SetActive(false);
			
			ptrNumeric199.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the pack info screen from one pack table entry: name, description, expiry date,
	/// localised price or OWNED, code and art.
	/// </summary>
	public void SetPackInfoValues(Hashtable packInfo)
	{
		GameObject ptrTextNextGenerationPack = UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/Text_Next Generation Pack").gameObject;
		GameObject ptrTextMessage = UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/Text_Message").gameObject;
		GameObject expiryTimeLabel = UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Bottom/Numeric_Date").gameObject;

		GameObject ptrButtonLabelEquip = UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Bottom/BottomPanel_04/Text_Buy").gameObject;
		GameObject ptrTextPrice = UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Bottom/BottomPanel_02/Numeric_1.99").gameObject;
		GameObject ptrDil = UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Bottom/BottomPanel_01/Text_Cost").gameObject;
		GameObject ptrExpiresKeyLabel = UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Bottom/Text_Expires").gameObject;
		GameObject ptrShipCode = UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Label").gameObject;
		
		ptrTextNextGenerationPack.GetComponent<UILabel>().text = packInfo["packName"].ToString();
		
		ptrTextMessage.GetComponent<UILabel>().text = packInfo["description"].ToString();

		string packCode = packInfo["code"].ToString();

		// endDate must be present. An empty value hides both expiry labels, and this method never
		// turns them back on, so a later pack that has a date still finds them hidden.
		string expiryDate = packInfo["endDate"].ToString();
		
		if(expiryDate != null && expiryDate != string.Empty)
		{
			expiryTimeLabel.GetComponent<UILabel>().text = expiryDate;
		}
		else
		{
			expiryTimeLabel.SetActive(false);
			ptrExpiresKeyLabel.SetActive(false);
		}
		
		ArrayList purchasedPacksCodes = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["PurchasedPacks"] as ArrayList;
		
		string iapCost = packInfo["iapCost"].ToString();

		// The localised price replaces iapCost only when the stored map has this pack's
		// identifier.
		if (PlayerPrefs.HasKey("LocalisedCurrency"))
		{
			Hashtable localisedCurrency = new Hashtable();
			
			PListManager.ParseJSONText(PlayerPrefs.GetString("LocalisedCurrency"), ref localisedCurrency);
		
			if (localisedCurrency.ContainsKey(packInfo["iapidentifier"].ToString()))
			{
				iapCost = localisedCurrency[packInfo["iapidentifier"].ToString()].ToString();
			}
		}

		// Price labels come on and the button is reset to BUY before the ownership test, so a
		// screen reused from an owned pack does not keep showing OWNED.
		ptrDil.SetActive(true);
		ptrTextPrice.SetActive(true);
		ptrTextPrice.GetComponent<UILabel>().text = iapCost;
		
		ptrButtonLabelEquip.GetComponent<UILabel>().text = "BUY";

		if (purchasedPacksCodes.Contains(packCode))
		{
			ptrButtonLabelEquip.GetComponent<UILabel>().text = "OWNED";
			ptrDil.SetActive(false);	
			ptrTextPrice.SetActive(false);
		}

		ptrShipCode.GetComponent<UILabel>().text = packCode;

		UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/ship").GetComponent<UISprite>().atlas = MainDriver.packsAtlas;
		UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/ship").GetComponent<UISprite>().spriteName = packCode + "_1";

		// At iPad resolution, the text is scaled to 80 percent height and the pack sprite is set
		// to 1.6 by 1.25.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			ptrTextNextGenerationPack.transform.localScale = new Vector3(1, 0.8f, 1);
			ptrTextMessage.transform.localScale = new Vector3(1, 0.8f, 1);
			ptrTextPrice.transform.localScale = new Vector3(1, 0.8f, 1);
			expiryTimeLabel.transform.localScale = new Vector3(1, 0.8f, 1);
			UIController.GetSharedInstance().m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/ship").GetComponent<UISprite>().transform.localScale = new Vector3(1.6f, 1.25f, 1.6f);		
		}
	}
}
