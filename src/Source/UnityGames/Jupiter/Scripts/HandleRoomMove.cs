/*
 * Turns clicks on a room's action panel into game events for speed-up, move, info and close. Each
 * handler reads the clicked tile from Map, packs what a listener needs into a Hashtable or passes
 * the tile directly, and raises an event through the shared EventHandler instead of acting itself.
 * Move is the only handler that can refuse, showing an OK popup while avatars are still walking on
 * the room.
 */
using UnityEngine;
using System.Collections;

public class HandleRoomMove : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// The three speed-up handlers raise the same popup event with the same keys. Only the
	/// dilithium cost source and the "id" value differ: 1 here, 2 for upgrade and 4 for repair. A
	/// listener tells the actions apart by "id".
	/// </summary>
	public void OnClickTrainSpeedUp()
	{
		Hashtable hashtable = new Hashtable();
		Tile tile = Map.GetClickedTile();
		hashtable.Add("tile", tile);
		hashtable.Add("roomId", Map.GetRoomCodefromOTFrameName(tile));
		hashtable.Add("dil", UIController.GetSharedInstance().GetDilithiumCntforTraining());
		hashtable.Add("id", 1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, hashtable);
	}

	public void OnClickUpgradeSpeedUp()
	{
		Hashtable hashtable = new Hashtable();
		Tile tile = Map.GetClickedTile();
		hashtable.Add("tile", tile);
		hashtable.Add("roomId", Map.GetRoomCodefromOTFrameName(tile));
		hashtable.Add("dil", UIController.GetSharedInstance().GetDilithiumCntforUpgrade());
		hashtable.Add("id", 2);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, hashtable);
	}

	public void OnClickRepairSpeeUp()
	{
		Hashtable hashtable = new Hashtable();
		Tile tile = Map.GetClickedTile();
		hashtable.Add("tile", tile);
		hashtable.Add("roomId", Map.GetRoomCodefromOTFrameName(tile));
		hashtable.Add("dil", UIController.GetSharedInstance().GetDilithiumCntforRepair());
		hashtable.Add("id", 4);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, hashtable);
	}

	public void OnClickMove()
	{

		// Room moving is disabled while the ship tutorial runs, and this early return also skips
		// the sound at the end.
		if (MainDriver.g_bIsShipTutorialRunning) {
			return;
		}

		string strRoomCode;
		strRoomCode = Map.GetRoomCodefromOTFrameName (Map.GetClickedTile());
		// The room code comes from the clicked tile, but the walking checks below read the tile
		// from GetTiletoMove. These two room codes skip the crew-avatar check and test only the
		// walking list.
		if (strRoomCode != "o1875" && strRoomCode != "o1921")
								{
				bool bSafeState = true;
				// This is an exact type comparison, so a subclass of CrewRoom would not take this
				// branch.
				if (Map.GetTiletoMove().m_ptrICurrentRoom.GetType() == typeof(CrewRoom))
				{
					CrewRoom ptrCrewRoom;
					ptrCrewRoom = (CrewRoom)Map.GetTiletoMove().m_ptrICurrentRoom;
					if ((ptrCrewRoom.m_ptrAvatar != null) && (ptrCrewRoom.m_ptrAvatar.GetState() == E_AVATAR_STATES.STATE_WALK))
					{
						bSafeState = false;
					}
				}
				if ((Map.GetTiletoMove().m_AvatarsWalkingList.Count > 0) || (!bSafeState))
				{
					// The popup needs its parent object set and Init called before CreateOKpopups
					// builds the message.
					UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
					UIController.GetSharedInstance().GetPopupSharedInstance().Init();
					UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(33, 0);
				}else
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMMOVE_START, Map.GetTiletoMove());		

				}
		else {
				if(Map.GetTiletoMove().m_AvatarsWalkingList.Count>0){
					UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject; 
					UIController.GetSharedInstance().GetPopupSharedInstance().Init();
					UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups( 33, 0 );	
				}else
						EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_ROOMMOVE_START, Map.GetTiletoMove ());				
		
			
				}
SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1, -1);
	}

	public void OnClickInfo()
	{
		Hashtable tempTable = new Hashtable();
		string strRoomCode;
		strRoomCode = Map.GetRoomCodefromOTFrameName(Map.GetClickedTile());
		bool bIsBuild = false;
		// The info screen opens in view mode, with isbuild and the three enable flags all false.
		tempTable.Add("roomCode", strRoomCode);
		tempTable.Add("isbuild", bIsBuild);	
		tempTable.Add("tile" , Map.GetClickedTile());
		tempTable.Add("itemenable", false);
		tempTable.Add("requireenable", false);
		tempTable.Add("maxlimitenable", false);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ROOMSCREENINFO, tempTable);
	}

	public void OnClickClose()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UPGRADEPANEL_CLOSE);
SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
	}
}
