/*
 * Handles the buttons on a room or store-item info screen. It reads the current selection from
 * RoomScreenInfo's static fields, Map's clicked tile and this screen's labels, and packs that data
 * into Hashtables. It then fires EventHandler events to open the next panel, usually finishing by
 * asking UIController to destroy the info screen. The deconstruction handler also leaves its
 * parameters in a static table for later retrieval through GetTileDestruct. EnableAllButtons
 * toggles the two bottom-panel buttons and the HUD colliders together, and OnEnable turns them all
 * back on.
 */
using UnityEngine;
using System.Collections;

public class RoomScreenInfoMenuAction : MonoBehaviour 
{
	//Declarations
	private string m_sroomName;
	PlayerPrefs m_prefsroomScreenpreviousState;
	/// <summary>
	/// Time.time of the last accepted OnClickBackBuild click, used to drop repeat clicks.
	/// </summary>
	private float lastClicked;
	/// <summary>
	/// Static, so it is shared by all instances and outlives the info screen that set it.
	/// </summary>
	static Hashtable tiledestruct;

	/// <summary>
	/// Leaves the info screen. It reopens the room info panel for a resource room whose item scroll
	/// is enabled, and otherwise treats the action as a click on an empty room tile.
	/// </summary>
	public void OnClickBackBuild()
	{
		// Clicks less than one second after the last accepted click are ignored. The timestamp is
		// only updated when a click is accepted.
		if (Time.time - lastClicked < 1.0f)
		{  //disable click event to avoid multiple click error
			return;
		}
		else
		{
			lastClicked = Time.time;
		}
		TextBlink.getSharedInstance().DestroyBlinkingAnimations();

		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		UIController.GetSharedInstance().isRoomInfo = false;
		// Both conditions must hold. A resource room with m_bscrollEnable false falls through to
		// the empty-room event.
		if(UIController.GetSharedInstance().checkisResourceRoom(RoomScreenInfo.m_SroomCode)&&RoomScreenInfo.m_bscrollEnable)
		{
			Hashtable param=new Hashtable();
			string roomid = RoomScreenInfo.m_SroomCode;
			bool isbuild=true;
			param.Add("roomCode", roomid);
			param.Add("isbuild", isbuild);
			param.Add("tile", Map.GetClickedTile());
			// The current RoomScreenInfo flags are passed through so the reopened panel keeps the
			// same item, requirement and limit states.
			param.Add("itemenable", RoomScreenInfo.m_bscrollEnable);
			param.Add("requireenable", RoomScreenInfo.m_brequireEnable);
			param.Add("maxlimitenable", RoomScreenInfo.m_bmaxrequireEnable);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ROOMSCREENINFO,param);
		}
		else
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK,Map.GetTileforRoomPlace());
		}
		UIController.GetSharedInstance().destroyInfoScreenObj();
	}

	public void OnEnable()
	{
		EnableAllButtons(true);
	}

	/// <summary>
	/// Like OnClickBackBuild, but with no click debounce. It reopens resource rooms with isbuild
	/// and all three flags false, and sends any other room to the main menu.
	/// </summary>
	public void OnClickBackUpgrade()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		UIController.GetSharedInstance().isRoomInfo = false;
		if(UIController.GetSharedInstance().checkisResourceRoom(RoomScreenInfo.m_SroomCode))
		{
			Hashtable param=new Hashtable();
			string roomid = RoomScreenInfo.m_SroomCode;
			bool isbuild = false;
			param.Add("roomCode", roomid);
			param.Add("isbuild", isbuild);
			param.Add("tile", Map.GetClickedTile());
			param.Add("itemenable", false);
			param.Add("requireenable", false);
			param.Add("maxlimitenable", false);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ROOMSCREENINFO,param);
		}
		else
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
		}
		UIController.GetSharedInstance().destroyInfoScreenObj();
	}
	/// <summary>
	/// Forwards the selected room's name, code and the three flags to the personnel room scroll.
	/// The flags are sent as strings ("True"/"False"), unlike the bools used in the back handlers.
	/// </summary>
	public void OnClickBuild()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		Hashtable param=new Hashtable();
		string roomname = RoomScreenInfo.m_SroomName;
		string roomid = RoomScreenInfo.m_SroomCode;
		bool itemenable = RoomScreenInfo.m_bscrollEnable;
		bool requireenable = RoomScreenInfo.m_brequireEnable;
		bool maxlimitenable = RoomScreenInfo.m_bmaxrequireEnable;
		param.Add("roomName", roomname);
		param.Add("roomId", roomid);
		param.Add("itemenable", itemenable.ToString());
		param.Add("requireenable", requireenable.ToString());
		param.Add("maxlimitenable", maxlimitenable.ToString());

		// Only this one room code sets isRoomInfo before the event fires; every other room leaves
		// it unchanged.
		if(roomid.Equals("o1925"))
			UIController.GetSharedInstance().isRoomInfo=true;

		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PERSONNELROOMSCROLL_CLICK,param);
		UIController.GetSharedInstance().destroyInfoScreenObj();
	}

	/// <summary>
	/// Chooses among three routes. A pending speed-up opens the construction speed-up popup. A tile
	/// in ResourceAssign state opens the exchange popup. Any other tile is charged the upgrade cost
	/// and starts upgrading, or shows the level-not-reached popup.
	/// </summary>
	public void OnClickUpgrade()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		// The speed-up route returns early, so the info screen is left in place instead of being
		// destroyed at the end.
		if(UIController.GetSharedInstance().isFromRoomUpgradeSpeedUp)
		{
			Hashtable param = new Hashtable();
			Tile clickedTile = Map.GetClickedTile();
			param.Add ("tile", clickedTile);
			param.Add ("roomId", Map.GetRoomCodefromOTFrameName(clickedTile));
			param.Add("dil",UIController.GetSharedInstance().GetDilithiumCntforUpgrade());
			param.Add("id",2);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, param);
			return;
		}
		else
		{
			if(Map.GetTileforRoomPlace().getTileState() == Tile.ETileState.ResourceAssign)
			{
				Tile roomTile=Map.GetTileforRoomPlace();
				string roomCodeId = Map.GetRoomCodefromOTFrameName(Map.GetClickedTile());
				// If the room cannot be upgraded here, no popup is shown, but the info screen is
				// still destroyed below.
				if(Map.GetSharedInstance().CanUpgradetoNextlevel(roomCodeId,roomTile))
				{
					Hashtable param = new Hashtable();
					param.Add("id",(int)GlobalConstants.ESOSPOPUPSTATES.EXCHANGE_POPUP_UPGRADE);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PURCHASEPOPUPS_ENABLE, param);
				}
			}
			else 
			{
				Hashtable param=new Hashtable();
				
				Tile roomTile=Map.GetTileforRoomPlace();
				string roomCodeId = Map.GetRoomCodefromOTFrameName(Map.GetClickedTile());
				param.Add("roomId",roomCodeId);
				param.Add("tile",roomTile);

				RoomCost roomcost=RoomCostHelper.GetSharedInstance().GetBaseRoomCost(roomCodeId,HUDdisplay.GetCurrentLevel());
				// The cost is looked up by the tile's current upgrade level before the upgrade
				// check, so UpgradeC needs an entry at that index.
				Cost Upgradecost = roomcost.UpgradeC[roomTile.getUpgradeLevel()];

				if(Map.GetSharedInstance().CanUpgradetoNextlevel(roomCodeId,roomTile))
				{
					// The cost is applied before EVENT_INITATE_ROOMUPGRADE fires, and the
					// analytics event records a dilithium cost of "0".
					HUDdisplay.ChangeCostValues (false, Upgradecost.command, Upgradecost.research, Upgradecost.power, 0);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INITATE_ROOMUPGRADE,param);

					Hashtable param1=new Hashtable();
					param1.Add("Item_code",Map.GetRoomCodefromOTFrameName(roomTile));
					param1.Add("Item_name",UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(roomTile)).roomLabel);
					param1.Add("Current_level", HUDdisplay.GetCurrentLevel());
					param1.Add("Dilithiumcost","0");
					param1.Add("Room_level",roomTile.getUpgradeLevel());
					param1.Add("Category",UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(roomTile)).roomCategoryCode);
					Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Room_Upgrade",param1);
					param1.Clear();
				}
				else
				{
					// The level-not-reached popup gets the same roomId and tile as the upgrade
					// path, plus the next upgrade level from Map.
					param.Add("nextUpgrade",Map.GetSharedInstance().GetnextUpgradeLevel());
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_LEVEL_NOTREACHED_POPUP,param);
				}
			}
		}
		UIController.GetSharedInstance().destroyInfoScreenObj();
	}
	
	/// <summary>
	/// Opens a deconstruction panel that matches the tile's situation. The parameters are stored in
	/// tiledestruct first, so whichever panel opens can read them through GetTileDestruct.
	/// </summary>
	public void OnClickRoomDestruct()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		Hashtable param=new Hashtable();
		Tile roomTile=Map.GetClickedTile();
		string roomCodeId = Map.GetRoomCodefromOTFrameName(Map.GetClickedTile());
		m_sroomName = transform.FindChild("Pannel/LabCenter/Text_Name").GetComponent<UILabel>().text;
		param.Add("roomId",roomCodeId);
		param.Add("tile",roomTile);
		param.Add("roomname",m_sroomName);
		
		tiledestruct=param;

		// Busy tiles go to the work-schedule panel first: those assigning resources, upgrading or
		// repairing, or running an officer story or quick task, or holding quick-task rewards.
		// This check wins over the crew-room checks below.
		if (roomTile.getTileState()==Tile.ETileState.ResourceAssign || roomTile.getTileState()==Tile.ETileState.Upgrading ||roomTile.getTileState()==Tile.ETileState.Repairing ||Map.GetSharedInstance().CheckWhetherOfficerStoryorQuicktaskRunning(roomTile)||Map.GetSharedInstance().CheckQuicktaskRewards(roomTile))
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DECONSTRUCTIONFORWORSKSCHEDULE_PANEL,param);
		} else if (roomTile.GetRoomType()==Tile.ERoomType.CrewRoom && !roomCodeId.Equals("o1922"))
		{
			// Crew rooms other than o1922 always get the crew panel.
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DECONSTRUCTIONFORCREW_PANEL,param);
		} else if (roomTile.GetRoomType()==Tile.ERoomType.CrewRoom && (roomCodeId.Equals("o1922")) )
		{
			// For o1922 with no avatar, no event fires at all, but the info screen is still
			// destroyed.
			if(((CrewRoom)(roomTile.m_ptrICurrentRoom)).m_ptrAvatar != null)
			{
				// The plain deconstruction panel is used only when the avatar stands on this tile
				// and is not walking. Otherwise the crew panel is shown.
				if(((CrewRoom)(roomTile.m_ptrICurrentRoom)).m_ptrAvatar.GetCurrentOccupiedTile()==roomTile && ((CrewRoom)(roomTile.m_ptrICurrentRoom)).m_ptrAvatar.GetState()!=E_AVATAR_STATES.STATE_WALK)
				{
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DECONSTRUCTION_PANEL,param);
				} else
				{
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DECONSTRUCTIONFORCREW_PANEL,param);
				}
			}
		} else
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DECONSTRUCTION_PANEL,param);
		}
		UIController.GetSharedInstance().destroyInfoScreenObj();
	}

	/// <summary>
	/// Returns the table from the most recent OnClickRoomDestruct, or null if none has run yet.
	/// </summary>
	public static Hashtable GetTileDestruct()
	{
		return tiledestruct;
	}

	/// <summary>
	/// The _name argument is overwritten from the screen's name label before use, so the value
	/// passed in has no effect.
	/// </summary>
	public void OnClickPurchasePvPStoreItem(string _name = "")
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false);
		_name = transform.FindChild("Pannel/LabCenter/Text_Name").GetComponent<UILabel>().text;
		Debug.Log("Name: "+_name);
		UIController.GetSharedInstance().m_ptrEmptyRoomClickMenu_PVP.GetComponent<PVPStoreAction>().OnClickPurchase(_name);
	}

	/// <summary>
	/// Copies this screen's name and code into the ships screen's Details labels before calling its
	/// purchase method. That method presumably reads them from there.
	/// </summary>
	public void OnClickPurchasePvPShipsTicket()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false);
		string _name = transform.FindChild("Pannel/LabCenter/Text_Name").GetComponent<UILabel>().text;
		string _code = transform.FindChild("code").GetComponent<UILabel>().text;
		UIController.GetSharedInstance().m_ptrPvPStoreShipsScreen.transform.FindChild("Details/code").GetComponent<UILabel>().text = _code;
		UIController.GetSharedInstance().m_ptrPvPStoreShipsScreen.transform.FindChild("Details/ShipName").GetComponent<UILabel>().text = _name;
		Debug.Log("Name: "+_name);
		// Flags the purchase as coming from the ticket info screen; this class never clears the
		// flag.
		RoomScreenInfo.isFromShipTicketInfo = true;
		UIController.GetSharedInstance().m_ptrPvPStoreShipsScreen.GetComponent<PvPShipScreenMenuAction>().OnClickPurchase();
	}

	/// <summary>
	/// Reads the "code" label as "category-code". For example, "A-7" gives categoryCode "A" and
	/// code "7". The label must split into at least two non-empty parts, or SplitCode[1] throws.
	/// </summary>
	public void OnClickPvPStoreInfoBack()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false);
		UIController.GetSharedInstance().destroyInfoScreenObj();

		string _code = transform.FindChild("code").GetComponent<UILabel>().text;
		char[] delimeter = new char[] { '-' };
		string[] SplitCode = _code.Split(delimeter, System.StringSplitOptions.RemoveEmptyEntries);

		Hashtable shipParam = new Hashtable();
		shipParam.Add("code",SplitCode[1]);
		shipParam.Add("categoryCode",SplitCode[0]);

		// Returning to ship details takes precedence over the category checks, and the flag is
		// reset so it applies only once.
		if(PvPShipScreenMenuAction.isFromShipPurchaseInfo)
		{
			PvPShipScreenMenuAction.isFromShipPurchaseInfo = false;
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_PVP_STORE_SHIPS_SCREEN_DETAILS, shipParam);
		}
		else if(SplitCode[0] == Const.PVP_SHIPS_CATEGORY_CODE)
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_PVP_STORE_SHIP_INFO, shipParam);
		}
		else if(SplitCode[0] == Const.PVP_CARDSPACK_CATEGORY_CODE || SplitCode[0] == Const.PVP_SHIP_TICKET_CATEGORY_CODE)
		{
			// Card packs and ship tickets both go back to the PvP empty-room view. Other
			// categories fire no event.
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK_PVP);
		}
	}

	/// <summary>
	/// Enables or disables the two bottom-panel buttons and the HUD colliders together. The button
	/// state is set alongside each collider so the button looks disabled when it cannot be clicked.
	/// </summary>
	public void EnableAllButtons(bool status)
	{
		transform.FindChild("Pannel/LabBottom/BottomPannel_07").GetComponent<BoxCollider> ().enabled = status;
		transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<BoxCollider> ().enabled = status;
		UIController.GetSharedInstance().SetHudColliders(status);
		if(status)
		{
			transform.FindChild("Pannel/LabBottom/BottomPannel_07").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal,status);
			transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal,status);
		}
		else
		{
			transform.FindChild("Pannel/LabBottom/BottomPannel_07").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,status);
			transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,status);
		}
	}
}
