/*
 * Handles button presses on the special-room info screen. Each click handler plays a confirm
 * sound, reads context from SpecialRoomScreen's static fields or from the map's clicked or
 * placement tile, and fires an EventHandler event with a Hashtable payload. Most handlers then
 * close the screen through destroyInfoScreenObj. The static m_bdestructbtnShow flag chooses
 * between build and upgrade in OnClickRoomInfo, and the static tiledestruct table keeps the last
 * deconstruct request for GetTileDestruct.
 */
using UnityEngine;
using System.Collections;
using System;
public class SpecialRoomScreenInfoAction : MonoBehaviour {

	/// <summary>
	/// The room name is read from the screen's name label during OnClickDeconstruct.
	/// </summary>
	string m_sroomName;
	public static bool m_bdestructbtnShow = false; // flag to check whether destruct button is show or not. to decide whether to display build or upgrade button
	
	public void OnClickRoomInfo(){
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Button_Confirm,1f,false,1,-1 );

		Hashtable values = new Hashtable ();
		String roomCode = SpecialRoomScreen.m_SroomCode;
		bool itemenable = SpecialRoomScreen.m_BitemEnable;
		bool requireenable = SpecialRoomScreen.m_BrequireEnable;
		bool maxlimitenable = SpecialRoomScreen.m_BmaxrequireEnable;
		// The action counts as a build whenever the destruct button is not shown.
		bool isbuildAction = !m_bdestructbtnShow;

		values.Add ("roomCode", roomCode);
		values.Add ("isbuild", isbuildAction);
		values.Add ("itemenable", itemenable);
		values.Add ("requireenable", requireenable);
		values.Add ("maxlimitenable", maxlimitenable);
		values.Add ("tile", Map.GetClickedTile ());
		EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_SHOW_ROOMSCREENINFO_FORRESOURCE, values);
		UIController.GetSharedInstance ().destroyInfoScreenObj ();
	}
	public void OnEnable (){
	}

	public void OnClickBackBuild (){
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Display_Initialization,1f,false,1,-1 );
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Button_Confirm,1f,false,1,-1 );

		// Blinking hints are cleared only on the build back path; the back event carries the
		// placement tile.
		TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_SHOW_SPECIAL_ROOMSCREENINFO_BACKCLICK,Map.GetTileforRoomPlace());
		UIController.GetSharedInstance ().destroyInfoScreenObj ();
	}
	public void OnClickBackUpgrade (){
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Display_Initialization,1f,false,1,-1 );
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Button_Confirm,1f,false,1,-1 );

		EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_SHOW_MAINMENU);
		UIController.GetSharedInstance ().destroyInfoScreenObj ();
	}
	/// <summary>
	/// Takes one of three paths. If a room-upgrade speed-up is pending, it opens the dilithium
	/// speed-up popup with id 2 and returns without closing the screen. If the placement tile is in
	/// ResourceAssign state, it opens the exchange upgrade popup, but only when the room can reach
	/// its next level. Otherwise it either pays for and starts the upgrade, or shows a
	/// level-not-reached popup with the next required level.
	/// </summary>
	public void OnClickUpgrade()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Button_Confirm,1f,false,1,-1 );
		if(UIController.GetSharedInstance ().isFromRoomUpgradeSpeedUp)
		{
			Hashtable values = new Hashtable();
			Tile tile = Map.GetClickedTile();
			values.Add("tile",tile);
			values.Add("roomId",Map.GetRoomCodefromOTFrameName(tile));
			values.Add("dil",UIController.GetSharedInstance().GetDilithiumCntforUpgrade());
			values.Add("id",2);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, values);
			return;
		}
		else if(Map.GetTileforRoomPlace ().getTileState () == Tile.ETileState.ResourceAssign)
		{	Tile p_tile = Map.GetTileforRoomPlace ();
			string roomCode = Map.GetRoomCodefromOTFrameName (Map.GetClickedTile ());
			if(Map.GetSharedInstance().CanUpgradetoNextlevel (roomCode, p_tile))
			{
				Hashtable values = new Hashtable();
				values.Add("id",(int)GlobalConstants.ESOSPOPUPSTATES.EXCHANGE_POPUP_UPGRADE);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PURCHASEPOPUPS_ENABLE,values);
			}
		}
		else{
		Hashtable values = new Hashtable ();
		Tile p_tile = Map.GetTileforRoomPlace ();
		String roomCode = Map.GetRoomCodefromOTFrameName (Map.GetClickedTile ());
		values.Add ("roomId", roomCode);
		values.Add ("tile", p_tile);

		RoomCost rcost = RoomCostHelper.GetSharedInstance ().GetBaseRoomCost (roomCode, HUDdisplay.GetCurrentLevel ());
		// UpgradeC is indexed by the tile's current upgrade level, and it is read before the level
		// check. The level must therefore be a valid index even when the upgrade is then refused.
		Cost cost = rcost.UpgradeC [p_tile.getUpgradeLevel ()];
		
		if (Map.GetSharedInstance().CanUpgradetoNextlevel (roomCode, p_tile)) {
				// Only the first three amounts are set here; the fifth slot, which HealAllOfficers
				// uses for dilithium, stays 0.
				HUDdisplay.ChangeCostValues (false, cost.command, cost.research, cost.power, 0, 0, 0);
				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_INITATE_ROOMUPGRADE, values);
				// Analytics Room upgrade -> Logevents
				Hashtable KeyValuesForAnalytics=new Hashtable();
				KeyValuesForAnalytics.Add("Item_code",Map.GetRoomCodefromOTFrameName (p_tile));
				KeyValuesForAnalytics.Add("Item_name",UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName (p_tile)).roomLabel);
				KeyValuesForAnalytics.Add("Current_level",HUDdisplay.GetCurrentLevel());
				KeyValuesForAnalytics.Add("Dilithiumcost","0");
				KeyValuesForAnalytics.Add("Room_level",p_tile.getUpgradeLevel());
				KeyValuesForAnalytics.Add("Category",UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName (p_tile)).roomCategoryCode);
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Room_Upgrade",KeyValuesForAnalytics);
				KeyValuesForAnalytics.Clear();
				}
		else{
			values.Add("nextUpgrade",Map.GetSharedInstance().GetnextUpgradeLevel());
			EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_LEVEL_NOTREACHED_POPUP,values);

		}

				}
		UIController.GetSharedInstance ().destroyInfoScreenObj ();
	}
	
	/// <summary>
	/// Forwards the room chosen on SpecialRoomScreen to the build scroll event. The three flags are
	/// sent as the strings "True" or "False", whereas OnClickRoomInfo sends them as bools.
	/// </summary>
	public void OnClickBuild(){
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Button_Confirm,1f,false,1,-1 );

		Hashtable values = new Hashtable ();
		string roomName = SpecialRoomScreen.m_SroomName;
		string roomCode = SpecialRoomScreen.m_SroomCode;
		bool itemenable = SpecialRoomScreen.m_BitemEnable;
		bool requireenable = SpecialRoomScreen.m_BrequireEnable;
		bool maxlimitenable = SpecialRoomScreen.m_BmaxrequireEnable;
		
		values.Add ("roomName", roomName);
		values.Add ("roomId", roomCode);
		values.Add ("itemenable", itemenable.ToString());
		values.Add ("requireenable", requireenable.ToString());
		values.Add ("maxlimitenable", maxlimitenable.ToString());	
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_PERSONNELROOMSCROLL_CLICK, values);
		UIController.GetSharedInstance ().destroyInfoScreenObj ();
	}

	/// <summary>
	/// Holds the last deconstruct payload in a static field so GetTileDestruct can return it later;
	/// it is null until the first deconstruct click.
	/// </summary>
	static Hashtable tiledestruct;
	public void OnClickDeconstruct(){
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Display_Initialization,1f,false,1,-1 );
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Button_Confirm,1f,false,1,-1 );

		Hashtable resource_table = new Hashtable();
		Tile tile = Map.GetClickedTile ();
		string roomcode = Map.GetRoomCodefromOTFrameName (Map.GetClickedTile());
		m_sroomName = transform.FindChild ("Pannel/UpgradeDetail_Left/Text_Name").GetComponent<UILabel>().text;
		resource_table.Add("roomId",roomcode);
		resource_table.Add("tile",tile);
		resource_table.Add("roomname",m_sroomName);
		tiledestruct = resource_table;

		// A room that is resource-assigned, upgrading or repairing, or that has a running officer
		// story, quicktask or quicktask rewards, gets the work-schedule deconstruct panel. Crew
		// rooms get their own panel, and all others get the plain one. The order matters, because
		// a crew room in one of the first states takes the first branch.
		if(tile.getTileState()== Tile.ETileState.ResourceAssign||
		   tile.getTileState()== Tile.ETileState.Upgrading||
		   tile.getTileState()== Tile.ETileState.Repairing||
		   	Map.GetSharedInstance().CheckWhetherOfficerStoryorQuicktaskRunning(tile)||
		   	Map.GetSharedInstance().CheckQuicktaskRewards(tile))
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DECONSTRUCTIONFORWORSKSCHEDULE_PANEL,resource_table);
			
		}
		else if(tile.GetRoomType () == Tile.ERoomType.CrewRoom)
		{
			EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_DECONSTRUCTIONFORCREW_PANEL,resource_table);
		}
		else
		{
			EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_DECONSTRUCTION_PANEL, resource_table);
		}
		UIController.GetSharedInstance ().DisableCollidersforTiles (false);
		UIController.GetSharedInstance ().destroyInfoScreenObj ();
	}
	public static Hashtable GetTileDestruct()
	{
		return tiledestruct;
	}

}
