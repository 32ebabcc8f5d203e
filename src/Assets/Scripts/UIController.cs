/*
 * Serves a partial UI controller in three ways: lookups by code over cached lists of officer
 * training info, base rooms and ship capabilities; configuring the room-upgrade button and the
 * officer-story speed-up panel from costs, dilithium, free crew and player level; and replaying
 * stored failed in-app purchases into the shared MainDriver purchase table. SetRoomInfoDisplayData
 * leaves its decision in the fields _isRoomCanUpgrade, isCostDetails and isFromRoomUpgradeSpeedUp
 * for other code to read. The remaining methods enable or disable colliders on HUD buttons and
 * scroll-list items to block or allow touches while panels are open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public partial class UIController
	: IEventListener
{
	/// <summary>
	/// Linear search returning the first entry whose code matches. With no match it returns a
	/// freshly constructed OfficerTrainingInfo rather than null, so callers always get an object;
	/// tempInfo is a field and is overwritten on every call.
	/// </summary>
	public OfficerTrainingInfo GetOfficerTrainingInfo(string code)
	{
		tempInfo = new OfficerTrainingInfo();
		for(int i =0;i<m_pszOfficerTrainingInfos.Count;i++)
		{
			if(m_pszOfficerTrainingInfos[i].code.Equals(code))
			{
				tempInfo = m_pszOfficerTrainingInfos[i];
				return tempInfo;
			}
		}
		return tempInfo;
	}
	
	/// <summary>
	/// Only entries whose exact runtime type is ResourceRoomInfo are checked, because GetType() is
	/// compared with ==, so subclasses of it do not match; the comparison uses the ResourceRoomInfo
	/// code field, not roomCode.
	/// </summary>
	public bool checkisResourceRoom(string code)
	{
		for(int i=0;i<m_pszBaseRooms.Count;i++)
		{
			if(m_pszBaseRooms[i].GetType() == typeof(ResourceRoomInfo))
			{
				if(((ResourceRoomInfo)m_pszBaseRooms[i]).code.Equals(code))
					return true;
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Returns the runtime type of the first room whose roomCode equals code (value comparison of
	/// strings), or null when none matches.
	/// </summary>
	public System.Type GetRoomType(string code)
	{
		System.Type temp = null;
		for(int i=0; i < m_pszBaseRooms.Count;i++)
		{
			if(m_pszBaseRooms[i].roomCode == code)
			{
				temp = m_pszBaseRooms[i].GetType();
				break;
			}
		}
		return temp;
	}
	
	
	/// <summary>
	/// Returns the first capability whose code matches, or null, so callers must check the result.
	/// </summary>
	public ShipCapabilities GetCurrentShipCapability(string code)
	{
		for(int i=0; i<m_pszShipCapabilites.Count; i++)
		{
			if(m_pszShipCapabilites[i].code.Equals(code))
			{
				return m_pszShipCapabilites[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Opens or closes the officer-story speed-up panel by playing one clip forward or backward. It
	/// returns false and does nothing else when the clip is already playing and forceDown is not
	/// set; otherwise it refreshes the cost and button text and returns true.
	/// </summary>
	public bool OfficerStorySpeedUpPanelAnim(bool playInverse,bool forceDown = false)
	{						
		// Cost falls back to 1 when no story is selected or it has no timer; otherwise it comes
		// from the remaining story time.
		int reqDilithium = 1;  
		if ( OfficerStoryControl.SharedInstance().m_SelectedOfficerStory != null && OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.GetStoryTimer() != null )
		{			
			reqDilithium = RoomCostHelper.GetSharedInstance().GetRequiredDilithium( (int) OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.GetStoryTimer().GetTimeRemaining(), Const.k_Dilithium_Type.kStory );			
		}
	
		// The flag is set before the early return below, so it changes even when the call returns
		// false.
		isOfficerStorySpeedPanelDisplayed = !playInverse;
		int dir = playInverse ? -1 : 1;		
			
		if( m_ptrOfficerStorySpeedupPanel.animation.IsPlaying( "OfficerStorySpeedUp") && !forceDown   )
		{
			return false;
		}
		
		// For a reverse play the clip starts at its end so that speed -1 runs it back to the
		// start.
		if( playInverse )
		{			
			m_ptrOfficerStorySpeedupPanel.animation[ "OfficerStorySpeedUp" ].time = 
			m_ptrOfficerStorySpeedupPanel.animation[ "OfficerStorySpeedUp" ].length; 
		}
		
		
		m_ptrOfficerStorySpeedupPanel.transform.FindChild("SpeedUpBar/SpeedUpText").GetComponent<UILabel>().text 
		= reqDilithium+" DILITHIUM TO SPEED UP";
		
		
		// Example: 5 required with 3 held shows INSUFFICIENT DILITHIUM and disables the button; 5
		// held enables SPEED UP.
		if( HUDdisplay.g_iDilithium < reqDilithium )
		{			
			m_ptrOfficerStorySpeedupPanel.transform.FindChild("SpeedUp/SpeedUpText").GetComponent<UILabel>().text 
				= "INSUFFICIENT DILITHIUM";
			m_ptrOfficerStorySpeedupPanel.transform.FindChild("SpeedUp").GetComponent<UIButton>().enabled = false;
		}
		else
		{
			m_ptrOfficerStorySpeedupPanel.transform.FindChild("SpeedUp/SpeedUpText").GetComponent<UILabel>().text 
				= "SPEED UP";
			m_ptrOfficerStorySpeedupPanel.transform.FindChild("SpeedUp").GetComponent<UIButton>().enabled = true;
		}
		
		
		// Once plus the sign of speed decides the direction; the clip stops at the far end instead
		// of looping.
		m_ptrOfficerStorySpeedupPanel.animation["OfficerStorySpeedUp"].wrapMode = WrapMode.Once;
		m_ptrOfficerStorySpeedupPanel.animation[ "OfficerStorySpeedUp" ].speed = dir;	
		m_ptrOfficerStorySpeedupPanel.animation.Play( "OfficerStorySpeedUp" );
		
		return true;
	}
	
	
	
	/// <summary>
	/// Sets the upgrade button's label, tint, enabled state and three flags from a priority chain:
	/// no upgrade levels, no free crew, player level too low, resources short or already upgrading,
	/// resource assignment with crew still walking, else upgrade allowed. A final check then
	/// overrides everything with FULLY UPGRADED at the cap. Sets m_bIsRoomPlaced first.
	/// </summary>
	private void SetRoomInfoDisplayData(string roomCode, Tile tile, GameObject _infoUpgradeButton  )
	{
		m_bIsRoomPlaced = true;
		
		List<int >upgradeUpList = new List<int>();		 
		BaseRoom temRoom = tile.m_ptrICurrentRoom.m_ptrIRoomInfo;
				
		
		 upgradeUpList =  temRoom.upgradeUnlocklevel;
		int upgradeListCount = 0;
		Map.GetSharedInstance().CanUpgradetoNextlevel(roomCode,tile);
		int currentUpgradeLevel = tile.getUpgradeLevel();
		
		int limitLevel = Map.GetSharedInstance().GetnextUpgradeLevel();
		
		if(null!=upgradeUpList)
		{
			 upgradeListCount = upgradeUpList.Count;
		}
		// Free crew is counted once here and used only by the second test of the chain.
		int FreeAgentsCount = CharacterControl.SharedInstance().GetFreeCrewAvatarList().Count;
						
		
		// Caps the stored level at one past the last unlock level and writes it back to the tile.
		// Example: 3 unlock levels and tile level 5 give 4, which the final check shows as FULLY
		// UPGRADED.
		if(currentUpgradeLevel > upgradeListCount)
		{
			currentUpgradeLevel = upgradeListCount+1;
			tile.setUpgradeLevel(currentUpgradeLevel);
		}
		// The cost is looked up with the capped level.
		Cost upgradecost = RoomCostHelper.GetSharedInstance().GetCurrentUpgradeCost(roomCode,currentUpgradeLevel);
		Transform label = _infoUpgradeButton.transform.FindChild("Text_Upgrade");
		UILabel upgradeCostLabel = label.GetComponent<UILabel>();
		// Label and tint are reset to defaults before the chain so each branch starts from the
		// same state.
		upgradeCostLabel.text = "UPGRADE";
		_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=new Color32(255,255,255,255);
		// A room without unlock levels stays grey with the UPGRADE text, and the early return
		// skips the FULLY UPGRADED check.
		if(null==upgradeUpList || upgradeListCount == 0  )
		{			
			isCostDetails = false;
			isFromRoomUpgradeSpeedUp = false;
			_isRoomCanUpgrade = false;
			_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled = false;
			_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=Color.gray;
			return;
			}
		
		else if( FreeAgentsCount == 0 && tile.getTileState() != Tile.ETileState.Upgrading && tile.getTileState() != Tile.ETileState.ResourceAssign)
		{
			// Reached only when no crew is free and the tile is neither upgrading nor assigning
			// resources; those two states keep going down the chain.
			upgradeCostLabel.text = "FREE CREW REQUIRED";
			_isRoomCanUpgrade = false;
			isCostDetails = false;
			isFromRoomUpgradeSpeedUp = false;
			_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled = false;
			_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=Color.gray;
		}
		else if( limitLevel > HUDdisplay.g_icurrentLevel)
		{
			// The next upgrade level from Map is compared with the player's current level.
			isFromRoomUpgradeSpeedUp = false;
			_isRoomCanUpgrade = false;
			isCostDetails = false;
			upgradeCostLabel.text =  "REQUIRES LEVEL " + limitLevel;
			_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled = false;
			_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=Color.gray;
		}		
		else if(( false == HUDdisplay.CheckCostValuesFor3Resources(upgradecost.command,upgradecost.research,upgradecost.power,0) ) || ( tile.getTileState()== Tile.ETileState.Upgrading ) )
		{
			// Upgrading takes precedence over a resource shortage; this branch leaves
			// _isRoomCanUpgrade unchanged.
			if(tile.getTileState() == Tile.ETileState.Upgrading)
			{
				// The dilithium price comes from the m_ptrItimer field's remaining time, not from
				// the tile itself.
				upgradeCostLabel.text = "SPEED UP\n"+
					RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)m_ptrItimer.GetTimeRemaining(),Const.k_Dilithium_Type.kUpgrade ).ToString()
					+" DILITHIUM";
				isCostDetails = false;
				// While crew are still walking to the tile the speed-up button is shown darkened
				// and disabled.
				if(tile.m_AvatarsWalkingList.Count > 0)
				{
					_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled = false;
					_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=new Color32(128,128,128,255);
				}
				else
				{
					// isFromRoomUpgradeSpeedUp marks that pressing the button means speed-up, and
					// the purple tint sets it apart from a plain upgrade.
					isFromRoomUpgradeSpeedUp = true;
					_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled = true;
					_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=new Color32(163,81,138,255);
				}
			}
			else if(  false == HUDdisplay.CheckCostValuesFor3Resources(upgradecost.command,upgradecost.research,upgradecost.power,0))
			{
				// This is the only branch that sets isCostDetails to true.
				isFromRoomUpgradeSpeedUp = false;
				_isRoomCanUpgrade = false;
				isCostDetails=true;
				upgradeCostLabel.text ="INSUFFICIENT RESOURCES";
				_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled = false;
				_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=Color.gray;
			}
		}		
		else if (  ( tile.getTileState() == Tile.ETileState.ResourceAssign ) && ( tile.m_AvatarsWalkingList.Count > 0 )  )
		{
				// Crew still walking to a resource assignment block the upgrade; isCostDetails is
				// left as it was.
				isFromRoomUpgradeSpeedUp = false;
				_isRoomCanUpgrade = false;
				upgradeCostLabel.text = "UPGRADE";
				_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled = false;
				_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=Color.gray;
		}
		else
		{
			// All checks passed, so the button is white, enabled and flagged as able to upgrade.
			isFromRoomUpgradeSpeedUp = false;
			_isRoomCanUpgrade = true;
			upgradeCostLabel.text = "UPGRADE";
			_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled =true;
			_infoUpgradeButton.gameObject.GetComponent<UISprite>().color = Color.white;
		}
		
		// Runs after every branch above except the early return, so a capped room always ends
		// disabled with this text.
		if(currentUpgradeLevel > upgradeListCount)
		{
			upgradeCostLabel.text = "FULLY UPGRADED";
			isCostDetails = false;	
			_isRoomCanUpgrade = false;
			isFromRoomUpgradeSpeedUp = false;
			_infoUpgradeButton.gameObject.GetComponent<UIButton>().enabled = false;
			_infoUpgradeButton.gameObject.GetComponent<UISprite>().color=Color.gray;
		}
	}
	
	/// <summary>
	/// Returns the first room whose roomCode equals code, or null.
	/// </summary>
	public BaseRoom GetBaseRoom(string code)
	{
		for(int i=0;i<m_pszBaseRooms.Count;i++)
		{
			if(m_pszBaseRooms[i].roomCode.Equals(code))
			{
				return m_pszBaseRooms[i];
			}
		}
		return null;
	}
	
	public void InitMaprootObject()
	{
		// GameObject.Find searches active objects by name; GetMaprootObject returns this cached
		// field, so this must run first.
		m_ptrMaprootObject = GameObject.Find("MapRootObject").gameObject;
	}
	
	/// <summary>
	/// Changes only the local z of the selected ship and keeps x and y; nothing happens when no
	/// ship is set.
	/// </summary>
	public void SetHullShip1Zorder(float size)
	{
		GameObject hull = ShipSelectionManager.GetSharedInstance().m_ptrShip;
		if (hull!= null)
		{
			hull.transform.localPosition = new Vector3 (hull.transform.localPosition.x,hull.transform.localPosition.y,size);
		}
	}

	public GameObject GetMaprootObject()
	{
		return m_ptrMaprootObject;
	}

	/// <summary>
	/// Replays stored failed purchases: for each one the productId is mapped to its
	/// developerPayload in g_hashCurrentIAPDetails, then purchaseSucceededEvent is invoked with
	/// that transaction. Afterwards the list is cleared and set to null, so a second call finds
	/// nothing to replay.
	/// </summary>
	public void UpdateFailedIAPTransaction()
	{
		IAPEvents_Callbacks iapCallback = GameObject.Find("MainDriver").GetComponent<IAPEvents_Callbacks>();
		int transactionCount = 0;
		if (null != MainDriver.GetSharedInstance().g_FailedTransactionsList)
		{
			transactionCount = MainDriver.GetSharedInstance().g_FailedTransactionsList.Count;
		}

		if(null!= MainDriver.GetSharedInstance().g_FailedTransactionsList
		   && transactionCount>0)
		{
			for(int i=0;i<transactionCount;i++)
			{
				// Remove before Add because Hashtable.Add throws on an existing key; this replaces
				// any earlier value for the product.
				if(MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Contains(MainDriver.GetSharedInstance().g_FailedTransactionsList[i].productId) == true)
				{
					MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Remove(MainDriver.GetSharedInstance().g_FailedTransactionsList[i].productId);
					MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Add(MainDriver.GetSharedInstance().g_FailedTransactionsList[i].productId
					                                                           ,MainDriver.GetSharedInstance().g_FailedTransactionsList[i].developerPayload);
				}
				else 
				{
					MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Add(MainDriver.GetSharedInstance().g_FailedTransactionsList[i].productId
					                                                           ,MainDriver.GetSharedInstance().g_FailedTransactionsList[i].developerPayload);
				}
				iapCallback.purchaseSucceededEvent(MainDriver.GetSharedInstance().g_FailedTransactionsList[i]);
			}
		
			// Clearing and nulling the list after the loop stops the same transactions from being
			// replayed on a later call.
			MainDriver.GetSharedInstance().g_FailedTransactionsList.Clear();
			MainDriver.GetSharedInstance().g_FailedTransactionsList = null;
		}
	}

	/// <summary>
	/// Resolves the purchase code for a store identifier and stores it in g_hashCurrentIAPDetails
	/// under that identifier. A value saved in PlayerPrefs is used first.
	/// </summary>
	private void setObjectCodeForIdentifier(string identifier)
	{
		string iapCode = string.Empty;
		if(PlayerPrefs.HasKey(identifier) == true)
		{
			iapCode = PlayerPrefs.GetString(identifier);
		}

		// Without a saved code the dilithium, ship pack and generation tables are searched in that
		// order; a later match overwrites an earlier one, so the last matching table wins. Codes
		// are built as category code, a hyphen, then the item code.
		if(iapCode.Length <=0)
		{
			for(int i=0;i<MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo.Count;i++)
			{
				if(identifier.Trim().Equals(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[i].iapidentifier) )
				{
					iapCode = Const.DILITHIUM_PURCHASE_CATEGORY_CODE+"-"+MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[i].code;
				}
			}

			Hashtable HudDetailsTable = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
			// Ship and generation packs whose codes already appear in the purchased lists of the
			// HUD details are skipped and do not set a code.
			ArrayList purchasedshipPackCodes = HudDetailsTable["PurchasedPacks"] as ArrayList;
			for(int i=0;i<MainDriver.GetSharedInstance().g_shipPackPurchaseInfo.Count;i++)
			{
				if(identifier.Trim().Equals(MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[i].iapidentifier) )
				{
					if(!purchasedshipPackCodes.Contains(MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[i].code))
					{
						iapCode = Const.SERIES_PACKS_CATEGORY_CODE+"-"+MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[i].code;
					}
				}
			}

			ArrayList generationcodes = HudDetailsTable["GenerationCodes"] as ArrayList;
			for(int i=0;i<MainDriver.GetSharedInstance().g_generationPurchaseInfo.Count;i++)
			{
				if(identifier.Trim().Equals(MainDriver.GetSharedInstance().g_generationPurchaseInfo[i].iapidentifier) )
				{
					if(!generationcodes.Contains(MainDriver.GetSharedInstance().g_generationPurchaseInfo[i].code))
					{
						iapCode = Const.GENERATION_UNIFORM_PACKS_CATEGORY_CODE+"-"+MainDriver.GetSharedInstance().g_generationPurchaseInfo[i].code;
					}
				}
			}
		}


		// Replaced by Remove then Add for the same Hashtable duplicate-key reason; when nothing
		// matched, the empty string is stored.
		if(MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Contains(identifier) == true)
		{
			MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Remove(identifier);
			MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Add(identifier,iapCode);
		}
		else 
		{
			MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Add(identifier,iapCode);
		}
		
		Debug.Log("iapCode"+iapCode);
		
	}

	/// <summary>
	/// Only clears the four screen references.
	/// </summary>
	public void destroyInfoScreenObj()
	{
		if(null!=m_ptrIScreenInfo)
		{
			m_ptrIScreenInfo = null;
		}
		
		if(null!=m_ptrISpecialScreenInfo)
		{
			m_ptrISpecialScreenInfo = null;
		}		

		if(null!=m_ptrIPvPShipInfo)
		{
			m_ptrIPvPShipInfo = null;
		}

		if(null!=m_ptrIPvPShipsScreen)
		{
			m_ptrIPvPShipsScreen = null;
		}
	}
	
	/// <summary>
	/// The exit collider is touched only while the empty-room menu is active.
	/// </summary>
	public void EnableExitButton(bool enable)
	{
		if(m_ptrEmptyRoomClickMenu.activeSelf)
		{
			m_ptrEmptyRoomClickMenu.transform.FindChild("Anchor - Bottom/Panel/btn_exit").collider.enabled = enable;
		}

	}
	
	/// <summary>
	/// Handles only the first active list, checked in the order Operations, Personnel, Science,
	/// Security, and toggles each item's Exclamation child collider.
	/// </summary>
	private void EnableCollidersforExclamation(bool enable)
	{
		if(m_ptrScrollviewforOperations.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforOperations.transform.FindChild("UIGrid").transform)
			{
				itr.transform.FindChild("Exclamation").collider.enabled = enable;
			}
		}
		else if(m_ptrScrollviewforPersonnel.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforPersonnel.transform.FindChild("UIGrid").transform)
			{
				itr.transform.FindChild("Exclamation").collider.enabled = enable;
			}
		}
		else if(m_ptrScrollviewforScience.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforScience.transform.FindChild("UIGrid").transform)
			{
				itr.transform.FindChild("Exclamation").collider.enabled = enable;
			}
		}
		else if(m_ptrScrollviewforSecurity.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforSecurity.transform.FindChild("UIGrid").transform)
			{
				itr.transform.FindChild("Exclamation").collider.enabled = enable;
			}
		}
	}
	
	
	
	/// <summary>
	/// Static, so it reads the same scroll-view fields without an instance; unlike the method above
	/// it toggles each item's own collider.
	/// </summary>
	public static void EnableScrollColliders(bool enable)
	{
		if(m_ptrScrollviewforOperations.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforOperations.transform.FindChild("UIGrid").transform)
			{
				itr.collider.enabled = enable;
			}
		}
		else if(m_ptrScrollviewforPersonnel.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforPersonnel.transform.FindChild("UIGrid").transform)
			{
				itr.collider.enabled = enable;
			}
		}
		else if(m_ptrScrollviewforScience.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforScience.transform.FindChild("UIGrid").transform)
			{
				itr.collider.enabled = enable;
			}
		}
		else if(m_ptrScrollviewforSecurity.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforSecurity.transform.FindChild("UIGrid").transform)
			{
				itr.collider.enabled = enable;
			}
		}
	}

	/// <summary>
	/// Cards are checked before ships, so only one list changes.
	/// </summary>
	public void EnableScrollCollidersPVP(bool enable)
	{
		if(m_ptrScrollviewforCards.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforCards.transform.FindChild("UIGrid").transform)
			{
				itr.collider.enabled = enable;
			}
		}
		else if(m_ptrScrollviewforShips.activeSelf)
		{
			foreach( Transform itr in m_ptrScrollviewforShips.transform.FindChild("UIGrid").transform)
			{
				itr.collider.enabled = enable;
			}
		}
	}
	
	/// <summary>
	/// Toggles the colliders of the direct children of the map's grid view, only while the
	/// exploration menu is active.
	/// </summary>
	public void SetExplorationMapColliders(bool enable)
	{
		if(m_ptrExplorationMapMenu.activeSelf)
		{
			GameObject gridview = m_ptrExplorationMapMenu.transform.FindChild("Anchor - BottomLeft/DraggablePanel/GridView").gameObject;
			foreach( Transform itr in gridview.transform)			
			{
				itr.collider.enabled = enable;
			}
		} 		
	}
	
	/// <summary>
	/// Toggles the main HUD button colliders; the video-ad collider is touched only when that
	/// button is activated. Button colours and the sick-crew highlights are then refreshed.
	/// </summary>
	public void SetMainMenuColliders(bool enable)
	{
		m_ptrcommandbtn.collider.enabled = enable;
		m_ptrresearchbtn.collider.enabled = enable;
		m_ptrdilithiumbtn.collider.enabled = enable;
		m_ptrpowerbtn.collider.enabled = enable;
		m_ptrfleetbadgebtn.collider.enabled = enable;
		m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").collider.enabled = enable;
		m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07a").collider.enabled = enable;
		m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_08").collider.enabled = enable;
		
		m_ptrmenubtn.collider.enabled = enable;
		m_ptrStorebtn.collider.enabled = enable;
		m_ptrOfficersbtn.collider.enabled = enable;
		m_ptrbtnAssignment.collider.enabled = enable;
		m_ptrBtnXpCount.collider.enabled = enable;
		m_ptrBtnActiveCrew.collider.enabled = enable;
		if(MainMenuAction.isVideoAdsButtonActivated())
		{
			m_ptrvideoAd.collider.enabled = enable;
		}
		m_ptrArenaButton.collider.enabled = enable;
		m_ptrChallengeButton.collider.enabled = enable;
		m_ptrExplorationbtn.collider.enabled = enable;
		m_ptrFreeDilithiumBtn.collider.enabled = enable;
		UpdateHudButtonsColors(enable);
		
		
		// With none of these six panels open the HUD colours are reset to enabled even after
		// disabling; otherwise the exploration and free-crew assignment buttons are turned off.
		if (false == GetSharedInstance().m_ptrNextGenerationShipInfo.activeSelf &&
		    false == GetSharedInstance().m_ptrEmptyRoomClickMenu.activeSelf && 
		    false == GetSharedInstance().m_ptrShipseriesScreen.activeSelf && 
		    false == GetSharedInstance().m_ptrShipPanel.activeSelf && 
		    false == GetSharedInstance().m_ptrOfficersInfoPanel.activeSelf &&
		    false == GetSharedInstance().m_ptrVIPofficersPanel.activeSelf )
		{
			this.UpdateHudButtonsColors(true);
		}
		else
		{
			this.EnableExplorationFreeCrewAssignmentsButtons(false);
		}
		
		
		// Outside the ship tutorial the officers and crew buttons turn green when any officer or
		// crew member is sick.
		if (false == MainDriver.g_bIsShipTutorialRunning)
		{
			if (0 == Avatar.GetAllSickOfficers().Count)
			{
				GetSharedInstance().ChangeOfficersColorToGreen(false, GetSharedInstance().m_ptrOfficersbtn);
			}
			else
			{
				GetSharedInstance().ChangeOfficersColorToGreen(true, GetSharedInstance().m_ptrOfficersbtn);
			}
			
			if (0 == Avatar.GetSickCrewList().Count)
			{
				GetSharedInstance().ChangeCrewBtnColorToGreen(false, GetSharedInstance().m_ptrActivecrewbtn);
			}
			else
			{
				GetSharedInstance().ChangeCrewBtnColorToGreen(true, GetSharedInstance().m_ptrActivecrewbtn);
			}
		}
	}
	
	/// <summary>
	/// Shows or hides the black background behind the bottom-right main menu area.
	/// </summary>
	public void EnableGos(bool flag)
	{
		m_ptrMainMenuBottomRightBlackBg.SetActive(flag);
	}
	
	/// <summary>
	/// Works like SetMainMenuColliders but also covers the mini-game and camera buttons and extra
	/// HUD shapes. It has no open-panel check, and it also toggles the video-ad collider during the
	/// ship tutorial.
	/// </summary>
	public void SetHudColliders(bool enable)
	{
		m_ptrcommandbtn.collider.enabled = enable;
		m_ptrresearchbtn.collider.enabled = enable;
		m_ptrdilithiumbtn.collider.enabled = enable;
		m_ptrpowerbtn.collider.enabled = enable;		
		m_ptrfleetbadgebtn.collider.enabled = enable;
		m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").collider.enabled = enable;
		m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_08").collider.enabled = enable;
		m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_05a").collider.enabled = enable;
		m_ptrMainMenu.transform.FindChild("Anchor - Bottom/HudBottomPanel/BottomRight/HudBottomShape_07").collider.enabled = enable;
		m_ptrmenubtn.collider.enabled = enable;
		m_ptrStorebtn.collider.enabled = enable;
		m_ptrOfficersbtn.collider.enabled = enable;
		m_ptrbtnAssignment.collider.enabled = enable;
		m_ptrBtnXpCount.collider.enabled = enable;
		m_ptrBtnActiveCrew.collider.enabled = enable;
		m_ptrMiniGamePlaybtn.collider.enabled = enable;
		m_ptrBtnCamera.collider.enabled = enable;
		m_ptrFreeDilithiumBtn.collider.enabled = enable;
		m_ptrArenaButton.collider.enabled = enable;
		m_ptrChallengeButton.collider.enabled = enable;
		// This shape is disabled on every call, whatever enable is.
		m_ptrMainMenu.transform.FindChild("Anchor - Bottom/HudBottomPanel/BottomRight/HudBottomShape_05").collider.enabled = false;
		m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07a").collider.enabled = enable;
		

		if(MainMenuAction.isVideoAdsButtonActivated() || MainDriver.g_bIsShipTutorialRunning)
		{
			m_ptrvideoAd.collider.enabled = enable;
		}
		
		UpdateHudButtonsColors(enable);
		
		
		if (false == MainDriver.g_bIsShipTutorialRunning)
		{
			if (0 == Avatar.GetAllSickOfficers().Count)
			{
				GetSharedInstance().ChangeOfficersColorToGreen(false, GetSharedInstance().m_ptrOfficersbtn);
			}
			else
			{
				GetSharedInstance().ChangeOfficersColorToGreen(true, GetSharedInstance().m_ptrOfficersbtn);
			}
			
			if (0 == Avatar.GetSickCrewList().Count)
			{
				GetSharedInstance().ChangeCrewBtnColorToGreen(false, GetSharedInstance().m_ptrActivecrewbtn);
			}
			else
			{
				GetSharedInstance().ChangeCrewBtnColorToGreen(true, GetSharedInstance().m_ptrActivecrewbtn);
			}
		}
	}
}
