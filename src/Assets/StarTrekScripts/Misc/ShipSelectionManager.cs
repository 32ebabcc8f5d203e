/*
 * Drives the ship-selection screen and the ship hull shown on the map, as a lazily created
 * singleton that listens to game events. Ship data comes from entity group "oc129", while
 * ownership and the equipped code come from the SessionManager HUD details table.
 * SetValuesToScreen turns these into names, sprites and price, EQUIP or ACTIVE buttons on three
 * fixed tabs. Event_Handler_Callback handles selection, purchase confirmation and returns to the
 * main menu, then refreshes the screen unless it left early. Selecting an owned ship saves it as
 * equipped, and OnClickShip swaps the hull prefab under the map root, with UnloadShipHull freeing
 * the old one's textures first.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Not a MonoBehaviour: it is built in code, and its constructor needs UIController.camera_nui to
/// exist already because it looks up the ShipsScreen panel there.
/// </summary>
public class ShipSelectionManager : IEventListener
{
	private static ShipSelectionManager m_Instance;
	/// <summary>
	/// Static, so every construction overwrites it; SetValuesToScreen reads all of its widgets from
	/// this panel.
	/// </summary>
	private static GameObject m_shipSelectionPanel;
	/// <summary>
	/// Hull currently instantiated on the map; LoadShipHull only starts a load while this is null.
	/// </summary>
	public GameObject m_ptrShip;
	/// <summary>
	/// Compared with the requested code in OnClickShip and reset to empty by UnloadShipHull.
	/// </summary>
	public string currentEquippedSkin = string.Empty;
	
	public ShipSelectionManager()
	{
		// Listeners are added before the panel lookup, so the instance is subscribed as soon as it
		// is constructed.
		RegisterEvents();
		m_shipSelectionPanel = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsScreen").gameObject;
	}
	
	/// <summary>
	/// Creates the instance on the first call and returns that same object on every later call.
	/// </summary>
	public static ShipSelectionManager GetSharedInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new ShipSelectionManager();
		}
		return m_Instance;
	}
	
	/// <summary>
	/// Rebuilds the three ship tabs from current data. It runs after most handled events, so it has
	/// to cope with repeated calls, which is why old blink clones are removed before new ones are
	/// added.
	/// </summary>
	public void SetValuesToScreen()
	{		
		GameObject  ShipName1 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_02/Text_the orignal").gameObject;
		GameObject  ShipName2 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_03/Text_Warth").gameObject;
		GameObject  ShipName3 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_04/Text_Next Gen").gameObject;
		
		GameObject lblEquipOrDilithium1 = m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Text_Active").gameObject;
		GameObject lblEquipOrDilithium2 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Text_$9.99").gameObject;
		GameObject lblEquipOrDilithium3 = m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Text_Equip").gameObject;
		
		GameObject shipCode1 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Label_ShipCode").gameObject;
		GameObject shipCode2 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Label_ShipCode").gameObject;
		GameObject shipCode3 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Label_ShipCode").gameObject;
		
		GameObject shipImage1 = m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Character_02").gameObject;
		GameObject shipImage2 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Character_02").gameObject;
		GameObject shipImage3 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Character_02").gameObject;
		
		GameObject diliteImg1 = m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Dil_Sprite").gameObject;
		GameObject diliteImg2 = m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Dil_Sprite").gameObject;
		GameObject diliteImg3 =  m_shipSelectionPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Dil_Sprite").gameObject;
		
		// The code labels are filled in below but stay hidden.
		shipCode1.GetComponent<UILabel>().enabled = false;
		shipCode2.GetComponent<UILabel>().enabled = false;
		shipCode3.GetComponent<UILabel>().enabled = false;
		
		// On iPad resolution the names, price labels and dilithium icons are squashed to 80%
		// height.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			ShipName1.transform.localScale = new Vector3(1,0.8f,1);
			ShipName2.transform.localScale = new Vector3(1,0.8f,1);
			ShipName3.transform.localScale = new Vector3(1,0.8f,1);
			
			lblEquipOrDilithium1.transform.localScale = new Vector3(1,0.8f,1);
			lblEquipOrDilithium2.transform.localScale = new Vector3(1,0.8f,1);
			lblEquipOrDilithium3.transform.localScale = new Vector3(1,0.8f,1);
			
			diliteImg1.transform.localScale = new Vector3(1,0.8f,1);
			diliteImg2.transform.localScale = new Vector3(1,0.8f,1);
			diliteImg3.transform.localScale = new Vector3(1,0.8f,1);
		}
		
		// Tabs are filled in Hashtable key enumeration order, which is neither insertion nor
		// sorted order; only the first three entries are shown and any further ones are skipped.
		// Example: the first enumerated entry goes to FirstTab, and its sprite name becomes its
		// code followed by "_1".
		Hashtable shipGrp = MainDriver.g_hashEntityGroups["oc129"] as Hashtable;
		Hashtable shipTable = shipGrp["entities"] as Hashtable;
		int indexValue = 0;
		
		string _code1 = string.Empty;
		string _code2 = string.Empty;
		string _code3 = string.Empty;
		
		foreach(string key in shipTable.Keys)
		{
			Hashtable shipInfo = shipTable[key] as Hashtable;
			indexValue++;
			if(indexValue == 1)
			{
				ShipName1.GetComponent<UILabel>().text = shipInfo["shipName"].ToString();
				shipCode1.GetComponent<UILabel>().text = shipInfo["code"].ToString();
				_code1 = shipInfo["code"].ToString();
				shipImage1.GetComponent<UISprite>().spriteName = _code1 + "_1";
			}
			else if(indexValue == 2)
			{
				ShipName2.GetComponent<UILabel>().text = shipInfo["shipName"].ToString();
				shipCode2.GetComponent<UILabel>().text = shipInfo["code"].ToString();
				_code2 = shipInfo["code"].ToString();
				shipImage2.GetComponent<UISprite>().spriteName = _code2 + "_1";
			}
			else if (indexValue == 3)
			{
				ShipName3.GetComponent<UILabel>().text = shipInfo["shipName"].ToString();
				shipCode3.GetComponent<UILabel>().text = shipInfo["code"].ToString();
				_code3 = shipInfo["code"].ToString();
				shipImage3.GetComponent<UISprite>().spriteName = _code3 + "_1";
			}
		}
		
		// Clears the animations held by TextBlink; DestroyBlinkingAnimation then removes any
		// leftover clone child under each price label.
		TextBlink.getSharedInstance().DestroyBlinkingAnimations();
		
		// PurchasedShipCodes may be null, in which case every ship below is treated as unowned.
		ArrayList shipSkinArray = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["PurchasedShipCodes"] as ArrayList;
		string equippedShipCode = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["shipCode"].ToString();
		
		DestroyBlinkingAnimation(lblEquipOrDilithium1);
		DestroyBlinkingAnimation(lblEquipOrDilithium2);
		DestroyBlinkingAnimation(lblEquipOrDilithium3);
		
		// Owned ship: the button reads EQUIP, is centred, hides the dilithium icon and gets a
		// colour chosen for this tab. Each tab has its own owned colour, while unowned buttons all
		// share one tint.
		if(shipSkinArray != null && shipSkinArray.Contains(_code1))
		{
			lblEquipOrDilithium1.GetComponent<UILabel>().text = "EQUIP";
			lblEquipOrDilithium1.GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
			lblEquipOrDilithium1.GetComponent<UILabel>().transform.localPosition = new Vector3(0,-2,0);
			diliteImg1.SetActive(false);
			lblEquipOrDilithium1.transform.parent.GetComponent<UISprite>().color = new Color32(86,94,125,255);
		}
		else
		{
			
			// The price is read from the ship's iapCost. If the player holds less dilithium than
			// that, the price is shown through a TextBlink clone parented to the label, and the
			// label is shifted to x = -17; otherwise the label simply shows the number. Example: a
			// price of 500 with 300 dilithium blinks "500".
			int dilPriceValue = int.Parse((shipTable[_code1] as Hashtable)["iapCost"].ToString());
			lblEquipOrDilithium1.transform.parent.GetComponent<UISprite>().color = new Color32(190,90,154,255);
			lblEquipOrDilithium1.transform.localPosition = new Vector3(0,-2,0);
			
			if(HUDdisplay.g_iDilithium < dilPriceValue) 
			{
				TextBlink.getSharedInstance().setParentObject(lblEquipOrDilithium1.transform);
				TextBlink.getSharedInstance().playBlinkAnimation(dilPriceValue.ToString(), lblEquipOrDilithium1.GetComponent<UILabel>());
				lblEquipOrDilithium1.transform.localScale = Vector3.one;
				lblEquipOrDilithium1.transform.FindChild("Text Blink(Clone)/Text").transform.localPosition = new Vector3(0,-2,0);
				lblEquipOrDilithium1.transform.localPosition = new Vector3(-17,0,0);
				
			}
			else
			{
				lblEquipOrDilithium1.GetComponent<UILabel>().text =  dilPriceValue.ToString();
			}
		}
		
		if(shipSkinArray != null && shipSkinArray.Contains(_code2))
		{
			lblEquipOrDilithium2.GetComponent<UILabel>().text = "EQUIP";
			lblEquipOrDilithium2.GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
			lblEquipOrDilithium2.GetComponent<UILabel>().transform.localPosition = Vector3.zero; 
			diliteImg2.SetActive(false);
			lblEquipOrDilithium2.transform.parent.GetComponent<UISprite>().color = new Color32(178,135,175,255);
		}
		else
		{
			int dilPriceValue = int.Parse((shipTable[_code2] as Hashtable)["iapCost"].ToString());
			lblEquipOrDilithium2.transform.parent.GetComponent<UISprite>().color = new Color32(190,90,154,255);
			lblEquipOrDilithium2.transform.localPosition = new Vector3(0,-2,0); 
			
			if(HUDdisplay.g_iDilithium < dilPriceValue) 
			{
				TextBlink.getSharedInstance().setParentObject(lblEquipOrDilithium2.transform);
				TextBlink.getSharedInstance().playBlinkAnimation(dilPriceValue.ToString(), lblEquipOrDilithium2.GetComponent<UILabel>());
				lblEquipOrDilithium2.transform.localScale = Vector3.one;
				lblEquipOrDilithium2.transform.FindChild("Text Blink(Clone)/Text").transform.localPosition = new Vector3(0,-2,0);
				lblEquipOrDilithium2.transform.localPosition = new Vector3(-17,0,0);
			}
			else
			{
				lblEquipOrDilithium2.GetComponent<UILabel>().text =  dilPriceValue.ToString();
			}
		}
		
		if(shipSkinArray != null && shipSkinArray.Contains(_code3))
		{
			lblEquipOrDilithium3.GetComponent<UILabel>().text = "EQUIP";
			lblEquipOrDilithium3.GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
			lblEquipOrDilithium3.GetComponent<UILabel>().transform.localPosition = Vector3.zero;
			diliteImg3.SetActive(false);
			lblEquipOrDilithium3.transform.parent.GetComponent<UISprite>().color = new Color32(247,133,21,255);
		}
		else
		{
			int dilPriceValue = int.Parse((shipTable[_code3] as Hashtable)["iapCost"].ToString());
			lblEquipOrDilithium3.transform.parent.GetComponent<UISprite>().color = new Color32(190,90,154,255);
			lblEquipOrDilithium3.transform.localPosition = new Vector3(0,-2,0);
			if(HUDdisplay.g_iDilithium < dilPriceValue) 
			{
				TextBlink.getSharedInstance().setParentObject(lblEquipOrDilithium3.transform);
				TextBlink.getSharedInstance().playBlinkAnimation(dilPriceValue.ToString(), lblEquipOrDilithium3.GetComponent<UILabel>());
				lblEquipOrDilithium3.transform.localScale = Vector3.one;
				lblEquipOrDilithium3.transform.FindChild("Text Blink(Clone)/Text").transform.localPosition = new Vector3(0,-2,0);
				lblEquipOrDilithium3.transform.localPosition = new Vector3(-17,0,0);
			}
			else
			{
				lblEquipOrDilithium3.GetComponent<UILabel>().text =  dilPriceValue.ToString();
			}
		}
		
		// ACTIVE replaces the label text set above on at most one tab; the first tab whose code
		// matches the equipped code wins.
		if(equippedShipCode.CompareTo(_code1) == 0)
		{
			lblEquipOrDilithium1.GetComponent<UILabel>().text = "ACTIVE";
		}
		else if(equippedShipCode.CompareTo(_code2) == 0)
		{
			lblEquipOrDilithium2.GetComponent<UILabel>().text = "ACTIVE";
		}
		else if(equippedShipCode.CompareTo(_code3) == 0)
		{
			lblEquipOrDilithium3.GetComponent<UILabel>().text = "ACTIVE";
		}
		
	}
	
	/// <summary>
	/// Destroys the TextBlink clone under a label if there is one; Unity carries out the removal at
	/// the end of the frame.
	/// </summary>
	private void DestroyBlinkingAnimation(GameObject _label)
	{
		if(_label.transform.FindChild("Text Blink(Clone)") != null)
		{
			GameObject _text = _label.transform.FindChild("Text Blink(Clone)").gameObject;
			GameObject.Destroy(_text);
		}
	}
	
	/// <summary>
	/// Only removes the event listeners; m_Instance still refers to this object, and any loaded
	/// hull stays in the scene.
	/// </summary>
	public void Destroy()
	{
		UnRegisterEvents();
	}
	
	/// <summary>
	/// EVENT_SHIP_SELECTION_NEXT_GENERATION and EVENT_SHIP_SELECTION_ORIGINAL reach the default
	/// case of the callback and only cause a screen refresh.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SHIP_SELECTION_NEXT_GENERATION, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SHIP_SELECTION_ORIGINAL, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKYES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SHIP_SELECTION, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_MAINMENU, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_EXPLORATIONEXIT_CLICK, this);
	}
	
	/// <summary>
	/// Mirrors RegisterEvents event for event, so Destroy leaves no listener behind.
	/// </summary>
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHIP_SELECTION_NEXT_GENERATION, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHIP_SELECTION_ORIGINAL, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKYES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHIP_SELECTION, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_MAINMENU, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EXPLORATIONEXIT_CLICK, this);
	}
	
	public void Event_Handler_Callback(EventId type, object data)
	{
		// The HUD details table and its purchased-code list are edited in place below, then
		// persisted through SessionManager save calls.
		Hashtable shipHashTable = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
		ArrayList purchasedShipCodes = shipHashTable["PurchasedShipCodes"] as ArrayList;
		
		switch(type)
		{
		// Owned ship: its code replaces the equipped shipCode (removed, then re-added), is saved,
		// and its hull is loaded. Unowned ship: nothing is bought here; after the dilithium-usage
		// and balance checks, a purchase popup with id 6 and the ship info is requested.
		case EventId.EVENT_SHIP_SELECTION:
			Hashtable curShipInfo = data as Hashtable;
			string shipCode = curShipInfo["code"].ToString();
			if(purchasedShipCodes.Contains(shipCode))
			{
				shipHashTable.Remove("shipCode");
				shipHashTable.Add("shipCode",shipCode);			
				SessionManager.SharedInstance().SaveAchievementDetailsDic();
				OnClickShip(shipCode);
			}
			else
			{
				// Both early returns in this case skip the SetValuesToScreen refresh at the end.
				if(!UIController.GetSharedInstance().isDilithiumUsageOn)
				{
					UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
					return;
				}
				if(!purchasedShipCodes.Contains(shipCode))
				{
					Hashtable shipGrp = MainDriver.g_hashEntityGroups["oc129"] as Hashtable;
					Hashtable shipTable = shipGrp["entities"] as Hashtable;
					Hashtable shipInfo = shipTable[shipCode] as Hashtable;
					string iapCost = shipInfo["iapCost"].ToString();
					
					if(!HUDdisplay.DilithiumAvailable(int.Parse(iapCost)))
					{
						UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
						UIController.GetSharedInstance().GetPopupSharedInstance().Init();
						UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups((int)GlobalConstants.ESHOWOKPOPUP.INSUFFICIENT_DILITHIUM_POPUP, (int)GlobalConstants.EENSUREOKPOPUP.NONE);
						return;
					}	
					
					// Stores the chosen ship with SeriesPackManager before the popup is raised.
					SeriesPackManager.GetSharedInstance().SetNextGenShipInfoValues(shipCode);

					Hashtable popupInfoData = new Hashtable();
					popupInfoData.Add("id",6);
					popupInfoData.Add("shipInfo",shipInfo);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PURCHASEPOPUPS_ENABLE, popupInfoData);
				}
			}
			break;
		// Confirmed purchase: the ownership check stops a second confirmation for the same ship
		// from charging again. The cost goes to ChangeCostValues as its fifth argument, an
		// analytics event is logged, and the code is appended to the list and saved.
		// EVENT_SHIP_CLICK fires whether or not anything was bought.
		case EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKYES:
			Hashtable curShipInfoHash = data as Hashtable;
			string shipCodeInfo = curShipInfoHash["code"].ToString();
			if(!purchasedShipCodes.Contains(shipCodeInfo))
			{
				Hashtable shipGrp = MainDriver.g_hashEntityGroups["oc129"] as Hashtable;
				Hashtable shipTable = shipGrp["entities"] as Hashtable;
				Hashtable shipInfo = shipTable[shipCodeInfo] as Hashtable;
				string iapCost = shipInfo["iapCost"].ToString();
				
				HUDdisplay.ChangeCostValues(false, 0, 0, 0, int.Parse(iapCost), 0, 0);   
				
				Hashtable trackEventsInfo = new Hashtable();
				trackEventsInfo.Add("Ship_id",shipInfo["code"].ToString()); 
				trackEventsInfo.Add("Ship_name",shipInfo["shipName"].ToString()); 
				trackEventsInfo.Add("Dilithiumcost",iapCost);
				trackEventsInfo.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
				trackEventsInfo.Add("username", DownloadContentManager.getInstance().getSKUserID());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Purchase_ship",trackEventsInfo);
				
				
				
				purchasedShipCodes.Add(shipCodeInfo); 
				SessionManager.SharedInstance().SavePurchasedShipSkins(purchasedShipCodes);
			}
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_CLICK);
			break;
		// Returning to the main menu or leaving exploration frees the planet atlas and restores
		// the hull, but only once the game has fully loaded.
		case EventId.EVENT_SHOW_MAINMENU:
		case EventId.EVENT_EXPLORATIONEXIT_CLICK:
			if(MainDriver.GetSharedInstance()._gameLoadedCompletely)
			{
				ExplorationControl.SharedInstance().UnloadPlanetAtlas();
				LoadShipHull();
			}
			break;
		default:
			break;
		}
		
		// Runs after every case that did not return early, including events that have no case of
		// their own.
		SetValuesToScreen();
	}
	
	/// <summary>
	/// Does nothing until the game is fully loaded, or while a hull exists. Otherwise it raises
	/// EVENT_SHIP_SELECTION with the equipped code, so that the callback above equips it and calls
	/// OnClickShip, and then shows the map root.
	/// </summary>
	public void LoadShipHull()
	{
		if(!MainDriver.GetSharedInstance()._gameLoadedCompletely)
			return;
		if(m_ptrShip == null)
		{
			// This local is separate from the currentEquippedSkin field, which is not changed
			// here.
			var currentEquippedSkin = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["shipCode"].ToString();
			
			Hashtable shipInfoHashTable = new Hashtable();
			shipInfoHashTable.Add("code", currentEquippedSkin);
			EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_SHIP_SELECTION,shipInfoHashTable);
			Map.g_sMapRootObject.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Frees the current hull: it clears currentEquippedSkin, unloads the textures used by the
	/// hull's SpriteRenderers, destroys the object and hides the map root.
	/// </summary>
	public void UnloadShipHull()
	{
		if(m_ptrShip != null)
		{
			currentEquippedSkin = string.Empty;
			SpriteRenderer[] shipSpriteRenderers = m_ptrShip.transform.GetComponentsInChildren<SpriteRenderer>();
			System.Collections.Generic.List<string> textureNameTracker = new System.Collections.Generic.List<string>();
			// Textures are tracked by name, so a texture shared by several renderers is unloaded
			// only once. Example: five renderers drawing from two textures give two UnloadAsset
			// calls.
			for(int i = 0; i< shipSpriteRenderers.Length; i++)
			{
				if(!textureNameTracker.Contains(shipSpriteRenderers[i].sprite.texture.name))
				{
					textureNameTracker.Add(shipSpriteRenderers[i].sprite.texture.name);
					Resources.UnloadAsset(shipSpriteRenderers[i].sprite.texture);
				}
			}
			
			GameObject.Destroy(m_ptrShip);
			textureNameTracker.Clear();
			textureNameTracker = null;
			Map.g_sMapRootObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Swaps the map hull for one of three known ship codes. Any other code still plays the
	/// selection sound but leaves the current hull in place.
	/// </summary>
	public void OnClickShip(string currentShipCode)
	{
		if(currentShipCode == currentEquippedSkin)
			return;
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_UniformSelectionSound, 1f);	
		if(currentShipCode.Equals(Const.SHIP_TOS_CODE))
		{
			// Each branch unloads the old hull first, loads its prefab from Resources, parents it
			// under CompleteShip_New on the map root with a fixed position and a 0.978 scale, and
			// then sets the zoom limits. For this ship the pinch limit is 1000 above
			// MAX_ORTHO_SIZE: 4500/5500 on iPad and 3600/4600 otherwise.
			UnloadShipHull();
			m_ptrShip = GameObject.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ShipSkins/Ship_TOS_EXT")) as GameObject;
			m_ptrShip.transform.parent = Map.g_sMapRootObject.transform.FindChild("CompleteShip_New");
			m_ptrShip.transform.localPosition = new Vector3(-1106.72f, -101.5f, -250);
			m_ptrShip.transform.localScale = new Vector3(0.978f,0.978f,1f);
			if(ScreenResolution.g_bIsiPadResolution)
			{
				Const.MAX_ORTHO_SIZE = 4500f;
				Const.MAX_ORTHO_SIZE_FOR_PINCH = 5500f;
			}
			else
			{
				Const.MAX_ORTHO_SIZE = 3600f;
				Const.MAX_ORTHO_SIZE_FOR_PINCH = 4600f;
			}
			Map.g_sMapRootObject.SetActive(true);
		}	
		else if(currentShipCode.Equals(Const.SHIP_TNG_CODE))
		{
			// Same scale and zoom limits as the TOS hull; only the x position differs slightly.
			UnloadShipHull();
			m_ptrShip = GameObject.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ShipSkins/Ship_TNG_EXT")) as GameObject;
			m_ptrShip.transform.parent = Map.g_sMapRootObject.transform.FindChild("CompleteShip_New");
			m_ptrShip.transform.localPosition = new Vector3(-1100.2f, -101.5f, -250);
			m_ptrShip.transform.localScale = new Vector3(0.978f,0.978f,1f);
			if(ScreenResolution.g_bIsiPadResolution)
			{
				Const.MAX_ORTHO_SIZE = 4500f;
				Const.MAX_ORTHO_SIZE_FOR_PINCH = 5500f;
			}
			else
			{
				Const.MAX_ORTHO_SIZE = 3600f;
				Const.MAX_ORTHO_SIZE_FOR_PINCH = 4600f;
			}
			Map.g_sMapRootObject.SetActive(true);
		}
		else if(currentShipCode.Equals(Const.SHIP_USS_CODE))
		{
			// This hull sits much further right and allows a wider zoom: 4800/6000 on iPad and
			// 3900/5000 otherwise.
			UnloadShipHull();
			m_ptrShip = GameObject.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ShipSkins/Ship_VOYAGER_EXT")) as GameObject;
			m_ptrShip.transform.parent = Map.g_sMapRootObject.transform.FindChild("CompleteShip_New");
			m_ptrShip.transform.localPosition = new Vector3(-425.6f, -96, -250);
			m_ptrShip.transform.localScale = new Vector3(0.978f,0.978f,1f);
			if(ScreenResolution.g_bIsiPadResolution)
			{
				Const.MAX_ORTHO_SIZE = 4800f;
				Const.MAX_ORTHO_SIZE_FOR_PINCH = 6000f;
			}
			else
			{
				Const.MAX_ORTHO_SIZE = 3900f;
				Const.MAX_ORTHO_SIZE_FOR_PINCH = 5000f;
			}
			Map.g_sMapRootObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Unity does not call this, since the class is not a MonoBehaviour, and it does nothing.
	/// </summary>
	public void Update()
	{
	}
	
}
