/*
 * Part of the Avatar class that drives a ship avatar's animation state, its walking targets, its
 * sickness bookkeeping and its idle wandering between hotspots inside a room. SetState turns an
 * animation code into an E_AVATAR_STATES value and reports it through OnStateChange. SetTargetTile
 * hands route requests to the pathfinding side by firing EVENT_SET_END_TARGET, and it keeps each
 * tile's list of avatars walking to it up to date. The sickness setters keep CharacterControl's
 * shared sick and free lists, the HUD button colours and the saved session in step. MoveInRoom is
 * a state machine advanced by currentMoveTypeState; it scales movement by Time.deltaTime, so it
 * expects one call per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public partial class Avatar : IEventListener
{
	public void SetState(STAnimation animationState)
	{
		
		// Each known animation code picks one avatar state, and two codes share
		// STATE_ACTIVITY_FROM_BEHIND. Any other code, including an empty one, sets NONE.
		// OnStateChange runs in every case, even when the state has not changed.
		switch (animationState.code) {
		case "o133":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SHAKE_FIST;
			break;

		case "o134":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_GESTURE;
			break;

		case "o135":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_WALK;
			break;
		case "o638":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_USE_CONSOLE;
			break;
		case "o639":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_KNEEL_AND_FIRE_PHASER;
			break;
		case "o640":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_KNEEL_AND_USE_TOOL;
			break;
	
		case "o641":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_SCRATCH_HEAD;
			break;

		case "o642":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_THROW_GRENADE;
			break;
		case "o643":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_EXTENDED_GESTURES;
			break;

		case "o644":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_BEAM_ANIM;
			break;

		case "o646":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIT_AND_MAKE_COMMAND_GESTURE;
			break;

		case "o647":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIT_AND_USE_CONSOLE;
			break;

		case "o648":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_SCAN_WITH_TRICORDER;
			break;

		case "o649":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_WITH_ARMS_CROSSED;
			break;

		case "o651":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIT;
			break;

		case "o652":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIT_AND_POUND_TABLE;
			break;

		case "o653":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIT_WITH_ARMS_CROSSED;
			break;

		case "o654":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_FIRE_PHASER;
			break;

		case "o656":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_THROW_HANDS_UP_IN_A_EUREKA_MOMENT;
			break;

		case "o831":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIT_AND_HEAD_TURN;
			break;

		case "o833":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_HEAD_TURN;
			break;

		case "o862":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIDE_SIT;
			break;

		case "o863":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIDE_SIT_RIGHT_COMMAND;
			break;

		case "o864":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIDE_SIT_USE_CONSOLE;
			break;

		case "o866":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIDE_SIT_TURN_HEAD;
			break;

		case "o867":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIDE_SIT_GESTURE;
			break;

		case "o835":
		case "o1283":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_ACTIVITY_FROM_BEHIND;
			break;
		

		case "o1284":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIT_AND_TURN_HEAD;
			break;
				
		case "o1285":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_USE_WALL_MOUNTED_CONSOLE;
			break;
				
		case "o1286":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_TURN_HEAD;
			break;
				
		case "o1348":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIDE_SIT_LEFT_COMMAND;
			break;
			
		case "o865":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIDE_SIT_TURNED_TALK;
				break;


		case "o645":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_FADE_IN;
			break;

		case "o650":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_FALL_DOWN;
			break;

		case "o827":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_DISINTEGRATE_ONE;
			break;

		case "o828":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_DISINTEGRATE_TWO;
			break;

		case "o829":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SICK_OR_DYING_BED;
			break;

		case "o832":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SIT_AND_RAISE_ARM;
			break;

		case "o834":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_AND_RAISE_ARM;
			break;

		case "o837":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_WITH_HANDS_ON_HIPS;
			break;

		case "o851":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_STAND_FACING_AWAY;
			break;

		case "o855":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_SICK_OR_DYING_GROUND;
			break;

		case "o857":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_GET_UP_GROUND;
			break;

		case "o858":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_GET_UP_BED;
			break;
		case "o1510":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_ANGRY_POSE;
			break;
		case "o1626":
			m_eCurrentAvatarState = E_AVATAR_STATES.STATE_EMERGE_FROM_GROUND;
			break;
		default:
			m_eCurrentAvatarState = E_AVATAR_STATES.NONE;
			break;
		}
		
		OnStateChange (m_eCurrentAvatarState);
	}

	public E_AVATAR_STATES GetState()
	{
		return m_eCurrentAvatarState;
	}
	
	//this function sets the direction of movement
	public void SetDirection (int direction)
	{
		m_currentDirection = direction;
	}

	public int GetDirection ()
	{
		return m_currentDirection;
	}
	
	/// <summary>
	/// Does nothing unless the tile belongs to a room or ignoreRoomExistence is set. Callers that
	/// route to a bare corridor tile must pass true, or the request is silently dropped.
	/// </summary>
	public void SetTargetTile(Tile targetTile, bool ignoreRoomExistence = false, bool addToTileWalkingList = true)
	{
		if (targetTile.m_RoomData != null || ignoreRoomExistence) {

			m_bAvatarMovingToTargetTile = true;


			SetState(E_AVATAR_STATES.STATE_WALK);
			

			//set the target room and tile (a crew member sent elsewhere on the way no longer walks to the old one)
			if(m_ptrTargetTile != null)
				m_ptrTargetTile.m_AvatarsWalkingList.Remove(this);
			m_ptrTargetTile = targetTile;
			
			// An avatar already standing on the target is not listed as walking to it, so tile
			// walking lists only count avatars still on their way.
			if(addToTileWalkingList) 
			{
				if(m_ptrCurrentOccupiedTile != targetTile) 
				{	
					m_ptrTargetTile.m_AvatarsWalkingList.Add(this);
				}
			}

			UIController.GetSharedInstance().SetHullShip1Zorder(-160f);
			
			// The event payload always carries "Avatar" and "Target". "Start" is normally the
			// occupied tile's object, but see the raycast branch below, where it can be left out.
			Hashtable ht = new Hashtable();
			ht.Add("Avatar", GetAvatarGameObject());
			
			if(m_IsAssigned)
			{
				// An assigned avatar still at its engineering room or shuttle bay origin takes its
				// start tile from what lies under it on screen. A forward ray from its position
				// hits the tile layer, and every tile in the map is checked against the hit
				// collider. If several tiles match, the last one wins. If the ray hits nothing, no
				// "Start" key is added.
				if(m_ptrOriginTile.getTileType() == Tile.ETileType.EngineeringRoom || m_ptrOriginTile.getTileType() == Tile.ETileType.ShuttleBay)
				{
					if(GetCurrentOccupiedTile() == m_ptrOriginTile)
					{
						RaycastHit hit;
						if (Physics.Raycast(m_ptrGameObject.transform.position, Vector3.forward, out hit, 1000f, Tile.TileLayerMask())) 
						{
	                       if (hit.collider)
	                       {
								foreach(Tile tile in Map.m_pszTileArray)
								{
									if (tile == null) continue;
									
									if(tile.IsTouched(hit.collider))
									{
										
										ht["Start"] = tile.getTileGameObject();
									}
								}

	 							
	 						}
						}
					}
					else
					{
						ht.Add ("Start", GetCurrentOccupiedTile().getTileGameObject());
					}
				}
				else
				{
					ht.Add ("Start", GetCurrentOccupiedTile().getTileGameObject());
				}
			}
			else
			{
				ht.Add ("Start", GetCurrentOccupiedTile().getTileGameObject());
			}
			
			ht.Add ("Target", targetTile.getTileGameObject());
			EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_SET_END_TARGET ,ht );
			
			// Targeting the tile the avatar already stands on finishes the move at once. The
			// target is cleared, and the removal from the walking list is harmless because the
			// avatar was never added.
			if(GetCurrentOccupiedTile() == GetTargetTile())
			{
				SetCurrentTile(GetTargetTile(), false );
				m_ptrTargetTile.m_AvatarsWalkingList.Remove(this);
		
				m_ptrTargetTile = null;
			}
			
			// Sending an avatar anywhere other than its origin ends its posting there. The
			// origin's assigned crew is cleared, its quick task is withdrawn, and any running
			// quick-task timer is removed and forgotten.
			if(targetTile != GetOriginTile())
			{
				GetOriginTile().setAssignedCrew(null);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REMOVE_AVATAR_FROM_QUICKTASK, this);
				if(m_ptrIAvatarTimer != null)
				{
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REMOVE_TIMER, m_ptrIAvatarTimer);
					m_ptrIAvatarTimer = null;
					
				}
			}
		}
	}
	
	/// <summary>
	/// Looks the identifier up in Room.g_RoomMap and targets that room's tile, with the room check
	/// and walking-list entry left on. An unknown identifier is ignored.
	/// </summary>
	public void SetTargetTile(int identifier)
	{
		if (Room.g_RoomMap.ContainsKey(identifier))
		{
			SetTargetTile(Room.g_RoomMap[identifier].m_ptrITile, false, true);
		}
	}

	public void SetActive(bool _isActive)
	{
		m_IsActive = _isActive;
	}

	public void SetPreoccupiedtileb4sick(Tile tile){
		// Stores the tile the avatar occupied before falling sick, read back by
		// GetPreoccupiedTileb4sick.
		if (tile != m_ptrPreoccupiedtile) {
			m_ptrPreoccupiedtile = tile;
		}
	}

	public Tile GetPreoccupiedTileb4sick(){
		return m_ptrPreoccupiedtile;

	}	
	public Tile GetTargetTile()
	{
		return m_ptrTargetTile;
	}

	public OfficerInfo GetOfficerInfo()
	{
		return m_OfficerInfo;
	}
	
	public AvatarInfo GetAvatarInfo()
	{
		return m_AvatarInfo;
	}
	
	public EOfficerRank GetOfficerRank()
	{

		// Officer info takes priority over crew info. An avatar with neither counts as NONE.
		if ( m_OfficerInfo != null)
		{

			return m_OfficerInfo.officerClass;
					
		}else if (m_CrewInfo != null)
		
		{
			
			
			return EOfficerRank.crew;
			
		}


		return EOfficerRank.NONE;
	}
	public string GetOfficerRankString()
	{

		if ( m_OfficerInfo != null)
		{
				
			// An officer whose class has no case here also reaches the final return and gets
			// "ALIEN".
			switch (m_OfficerInfo.officerClass)
			{
			case EOfficerRank.captain:
				return "CAPTAIN";
		
			case EOfficerRank.firstofficer:
				return "1ST OFFICER";
			
			case EOfficerRank.medical:
				return "MEDICAL";
					
			case EOfficerRank.engineer:
				return "ENGINEER";
			
			case EOfficerRank.helmsman:
				return "HELMSMAN";
					
			case EOfficerRank.security:
				return "SECURITY";
					
			case EOfficerRank.comm:
				return "COMM";
			
			case EOfficerRank.counselor:
				return "COUNSELOR";
			}
			
			
					
		}else if (m_CrewInfo != null)
		
		{
			
			
			return "CREW";
			
		}


		return "ALIEN";
	}
	
	public Tile GetOriginTile()
	{
		// A nonzero stored room identifier overrides the origin tile field. The tile is then read
		// from Room.g_RoomMap with no ContainsKey check, unlike SetTargetTile(int).
		if (this.m_OriginTileUniqueIdentifier != 0)
			return Room.g_RoomMap[this.m_OriginTileUniqueIdentifier].m_ptrITile;
		return this.m_ptrOriginTile;
	}
	
	public void SetOriginTile(Tile _tile)
	{
		this.m_ptrOriginTile = _tile;
	}
	
	public Tile GetCurrentOccupiedTile()
	{
		return m_ptrCurrentOccupiedTile;
	}

	public GameObject GetAvatarGameObject()
	{
		return m_ptrGameObject;
	}
	
	public PathFinder GetAvatarPathFinder ()
	{
		return this.m_ptrPathFinder;
	}
	
	public void SetAvatarAsSick(bool _isSick)
	{
		m_IsSick = _isSick;

		// Non-officers move between the shared sick list and free list. A move out of the free
		// list fires EVENT_CREW_ASSIGNED, and a move out of the sick list fires
		// EVENT_CREW_UNASSIGNED, so the HUD crew count follows. The Contains check stops a second
		// sick call from adding the avatar twice.
		if(m_OfficerInfo == null)
		{
			if(m_IsSick)
			{
				UIController.GetSharedInstance().ChangeCrewBtnColorToGreen(true, UIController.GetSharedInstance().m_ptrActivecrewbtn);
				
				if(CharacterControl.SharedInstance().m_pszSickAvatarList.Contains(this) == false)
				{
					CharacterControl.SharedInstance().m_pszSickAvatarList.Add(this);
					// A free crew member made sick is no longer free on the HUD's crew count.
					if(CharacterControl.SharedInstance().m_pszFreeCrewAvatarList.Remove(this))
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_ASSIGNED);
				}
			}
			else
			{
				// A sick crew member made well is free again on the HUD's crew count.
				if(CharacterControl.SharedInstance().m_pszSickAvatarList.Remove(this))
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_UNASSIGNED, null);
				CharacterControl.SharedInstance().m_pszFreeCrewAvatarList.Add(this);

				// The crew button loses its green highlight only once no crew entry in the sick
				// list is still flagged sick.
				if(GetSickCrewList().Count == 0)
					UIController.GetSharedInstance().ChangeCrewBtnColorToGreen(false, UIController.GetSharedInstance().m_ptrActivecrewbtn);

			}
		}

		// Officers use their own sick list and button, and their sick state is saved through
		// SessionManager. UpdateHUDDetailsKey then runs for every avatar, officer or not.
		if(m_OfficerInfo != null)
		{
			
			if(_isSick)
			{
				UIController.GetSharedInstance().ChangeOfficersColorToGreen(true, UIController.GetSharedInstance().m_ptrOfficersbtn);
				
				if(CharacterControl.SharedInstance().m_pszSickOfficerList.Contains(this) == false)
				{
					CharacterControl.SharedInstance().m_pszSickOfficerList.Add(this);
				}
			}
			else
			{
				CharacterControl.SharedInstance().m_pszSickOfficerList.Remove(this);

				if(GetAllSickOfficers().Count == 0)
				UIController.GetSharedInstance().ChangeOfficersColorToGreen(false, UIController.GetSharedInstance().m_ptrOfficersbtn);

			}
			
			SessionManager.SharedInstance().SaveSickOfficers(this, !m_IsSick);
		}
		SessionManager.SharedInstance().UpdateHUDDetailsKey();
	}
	
	/// <summary>
	/// Restores an officer's sickness from the saved end time in currentProcessTime, given as a
	/// timestamp. For example, an end of 1000 with the timer clock at 940 starts a 60-second
	/// OFFICER_HEALING timer. An end already reached cures the officer through
	/// SetAvatarAsSick(false) instead. currentProcessTime must parse as an int, and officer info
	/// must be present.
	/// </summary>
	public void SetAvatarAsSick()
	{
		int 	processEndtimeInSeconds = int.Parse(this.GetOfficerInfo().currentProcessTime);
		
		int	processTimeLeft = processEndtimeInSeconds - TimerController.SharedInstance().GetTimeStamp();
		
		if (processTimeLeft <= 0)
		{
			this.SetAvatarAsSick(false);
			return;
		}
		
		this.m_ptrOfficerHealtimer = TimerController.SharedInstance().AddTimer(processTimeLeft,  Const.NOTIFICATION_TYPE.OFFICER_HEALING, m_AvatarInfo.code);
		m_IsSick = true;
		UIController.GetSharedInstance().ChangeOfficersColorToGreen(true, UIController.GetSharedInstance().m_ptrOfficersbtn);
		UIController.GetSharedInstance().ChangeCrewBtnColorToGreen(true, UIController.GetSharedInstance().m_ptrActivecrewbtn);
	}
	
	public bool GetAvatarIsSick()
	{
		return m_IsSick;
	}
	
	public static List<Avatar> GetSickAvatarList()
	{
		return CharacterControl.SharedInstance().m_pszSickAvatarList;
	}

	public static List<Avatar> GetSickCrewList()
	{

		// Filters the shared sick list down to crew entries whose flag is still set.
		return CharacterControl.SharedInstance().m_pszSickAvatarList.FindAll(_avatar => { return (_avatar.m_CrewInfo != null && _avatar.m_IsSick == true); });
	}

	public static List<Avatar> GetSickOfficerList()
	{
		return CharacterControl.SharedInstance().m_pszSickOfficerList;
	}
	
	public void UpdateHotspotPosition(bool isTileMoving)
	{

		// Recomputes the destination from the current tile's hotspot position, but only while
		// walking between hotspots. In any other move state the stored destination is left alone.
		if( currentMoveTypeState == EMoveType.MOVE_BETWEEN_HOTSPOT_IN_ROOM)
		{
			m_v2RoomHotspotDestination = m_ptrCurrentOccupiedTile.getHotSpotToTilePosition(m_CurrentTargetHotspot);
		}
	}
	
	void startQuickTaskTimer ()
	{
		
		// quickTaskNeedTime is scaled by 60 before the timer is added, so 2.5 gives 150. Only crew
		// members or assigned avatars get the timer, and the returned timer replaces
		// m_ptrIAvatarTimer.
		int	timeRequired = 60;
		float tempTime = quickTaskNeedTime * timeRequired;
		
		if (m_CrewInfo != null || m_IsAssigned)
		{
			m_ptrIAvatarTimer = TimerController.SharedInstance().AddTimer(tempTime, Const.NOTIFICATION_TYPE.NONE, null);
		}
	}
	
	public void SetCurrentMoveTypeState(EMoveType type) {
		currentMoveTypeState = type;
	}
	void MoveInRoom()
	{
		// ENTERED_ROOM picks a first hotspot and switches to MOVE_BETWEEN_HOTSPOT_IN_ROOM.
		// Reaching the hotspot leads to STAY_IN_ROOM, which starts the hotspot timer and moves to
		// ACTION_AT_HOTSPOT. APPROACHING_ROOM and LEAVE_ROOM do nothing here.
		switch (currentMoveTypeState) 
		{
		case EMoveType.APPROACHING_ROOM:

			break;
			
		case EMoveType.ENTERED_ROOM:

			// An assigned officer in a room tile without its own hotspots picks at random from its
			// officer class's hotspot table. Those positions are measured from the origin tile.
			if(m_OfficerInfo != null && m_IsAssigned && m_ptrCurrentOccupiedTile.m_HotSpots == null)
			{
				
				
				int rnd = UnityEngine.Random.Range(0, OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots.Count);
						
				m_CurrentTargetHotspot = OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots[rnd];
				
				m_v2RoomHotspotDestination = m_ptrOriginTile.getHotSpotToTilePosition(m_CurrentTargetHotspot);
				currentMoveTypeState = EMoveType.MOVE_BETWEEN_HOTSPOT_IN_ROOM;
				
				startQuickTaskTimer();
				
			}else if(m_ptrCurrentOccupiedTile.m_HotSpots != null){

				// Tiles with their own hotspots pick one at random. The quick-task timer starts
				// only at the avatar's origin and only for crew or officer roles. Clearing
				// m_bAvatarMovingToTargetTile marks the walk as over.
				int rnd = UnityEngine.Random.Range(0, m_ptrCurrentOccupiedTile.m_HotSpots.Count);
					
				m_CurrentTargetHotspot = m_ptrCurrentOccupiedTile.m_HotSpots[rnd];

				m_v2RoomHotspotDestination = m_ptrCurrentOccupiedTile.getHotSpotToTilePosition(m_CurrentTargetHotspot);
				currentMoveTypeState = EMoveType.MOVE_BETWEEN_HOTSPOT_IN_ROOM;
				
				
				
				
				if(m_ptrCurrentOccupiedTile == m_ptrOriginTile )
				{
					if(m_eAvatarRole == EAvatarRole.CREW || m_eAvatarRole == EAvatarRole.OFFICER)
					{
						startQuickTaskTimer();
					}


				}
				
				m_bAvatarMovingToTargetTile = false;
			}
			// On the tile at row 31, column 3, the hotspot chosen above is replaced by the UI
			// controller's transporter pad position.
			if(m_ptrCurrentOccupiedTile == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31,3)])
			{
				m_CurrentTargetHotspot = UIController.GetSharedInstance().m_TransporterPadPosition;
				
				m_v2RoomHotspotDestination = m_ptrCurrentOccupiedTile.getHotSpotToTilePosition(m_CurrentTargetHotspot);
				currentMoveTypeState = EMoveType.MOVE_BETWEEN_HOTSPOT_IN_ROOM;
			}
			break;
			
		case EMoveType.MOVE_BETWEEN_HOTSPOT_IN_ROOM:
			if (m_ptrCurrentOccupiedTile.m_RoomData != null && m_ptrCurrentOccupiedTile.m_RoomData.roomLabel.ToLower().Contains("ward")) 
			{
				Debug.Log (m_CurrentTargetHotspot.code);
			}
			UpdateHotspotPosition(true);
			
			// A mirrored avatar is turned back to positive x scale while walking. Its speech
			// bubble is flipped with it so the two stay matched.
			if(this.m_ptrGameObject.transform.localScale.x < 0 )
			{
				Vector3 flipLocalScale = this.m_ptrGameObject.transform.localScale;
				flipLocalScale.x *= -1;
				this.m_ptrGameObject.transform.localScale = flipLocalScale;
				
				if(m_ptrISpeechBubble != null)
				{
					Vector3 flipSpeechLocalScale = m_ptrISpeechBubble.transform.localScale;
					flipSpeechLocalScale.x *= -1;
					m_ptrISpeechBubble.transform.localScale = flipSpeechLocalScale;
				}
				
			}
			
			Vector2 currentPosition = new Vector2(this.m_ptrGameObject.transform.position.x, this.m_ptrGameObject.transform.position.y);
			// Moves at half the avatar speed. With m_currentSpeed 4 and a deltaTime of 0.02, that
			// is 0.04 units this frame, and it never overshoots the destination.
			currentPosition = Vector2.MoveTowards(this.m_ptrGameObject.transform.position, m_v2RoomHotspotDestination, (m_currentSpeed/2) * Time.deltaTime);
			
			m_ptrGameObject.transform.position = new Vector3(currentPosition.x, currentPosition.y, m_ptrGameObject.transform.position.z);
			
			float dis = (m_v2RoomHotspotDestination - (Vector2)m_ptrGameObject.transform.position).magnitude;
			
			// Within 0.1 units counts as arrival. The recursive call runs STAY_IN_ROOM in the same
			// frame, so the hotspot timer starts without a frame's delay.
			if(dis < 0.1f)
			{
				SetState(E_AVATAR_STATES.NONE);
				currentMoveTypeState = EMoveType.STAY_IN_ROOM;
				
				MoveInRoom();
				
			}else{
				
				// Any animation left playing is reset to NONE, and this case runs once more.
				// Because the state is now NONE, that second pass cannot recurse again.
				if(m_eCurrentAvatarState != E_AVATAR_STATES.NONE)
				{
					SetState(E_AVATAR_STATES.NONE);
					
					MoveInRoom();
				}
			}
			break;
			
		case EMoveType.STAY_IN_ROOM:
			
			// Waits for the hotspot's time before ACTION_AT_HOTSPOT acts.
			m_HotSpotTimer =  TimerController.SharedInstance().AddTimer(m_CurrentTargetHotspot.time, Const.NOTIFICATION_TYPE.NONE, null);
			currentMoveTypeState = EMoveType.ACTION_AT_HOTSPOT;
			
			break;
		case EMoveType.LEAVE_ROOM:
			
			break;
			
		case EMoveType.ACTION_AT_HOTSPOT:
			
			// Acts only while the state is NONE, so an animation already playing at the hotspot is
			// not restarted.
			if(m_eCurrentAvatarState == E_AVATAR_STATES.NONE)
			{
				int rnd = 0;
				
				if(m_ptrCurrentOccupiedTile == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31,3)]){
					
					// On the transporter pad tile the avatar fades out instead of animating.
					SetState(E_AVATAR_STATES.STATE_FADE_OUT);
					
				}else if(m_CurrentTargetHotspot.animations !=null){

					if(m_ptrCurrentOccupiedTile == m_ptrOriginTile )
					{
					
						// A quick-task timer is started here only if none exists, so returning to
						// a hotspot at the origin does not stack timers.
						if(m_ptrIAvatarTimer == null)
						{
							if(m_eAvatarRole == EAvatarRole.CREW || m_eAvatarRole == EAvatarRole.OFFICER)
							{
								startQuickTaskTimer();
							}
							
						}
					
					}

					// Turns the avatar, and its speech bubble if any, to face the way the
					// hotspot's isFlipped flag asks.
					if ((m_CurrentTargetHotspot.isFlipped && this.m_ptrGameObject.transform.localScale.x > 0) ||
						(!m_CurrentTargetHotspot.isFlipped && this.m_ptrGameObject.transform.localScale.x < 0))
					{
						Vector3 flipLocalScale = this.m_ptrGameObject.transform.localScale;
						flipLocalScale.x *= -1;
						this.m_ptrGameObject.transform.localScale = flipLocalScale;
						
						if(m_ptrISpeechBubble != null)
						{
							Vector3 flipSpeechLocalScale = m_ptrISpeechBubble.transform.localScale;
							flipSpeechLocalScale.x *= -1;
							m_ptrISpeechBubble.transform.localScale = flipSpeechLocalScale;
						}
					}
					
					SetState(m_CurrentTargetHotspot.animations);
					
					// The next hotspot is picked now, from the same source as on entry. The loop
					// rerolls until its code differs from the current one, so the avatar never
					// picks the same hotspot twice in a row. A list with a single entry skips the
					// reroll and keeps that entry.
					if(m_OfficerInfo != null && m_IsAssigned && m_ptrCurrentOccupiedTile.m_HotSpots == null)
					{
						string currentHotspotCode;
						
						do
						{
							rnd = UnityEngine.Random.Range(0, OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots.Count);
							
							currentHotspotCode = m_CurrentTargetHotspot.code;
						} while (OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots.Count > 1 && currentHotspotCode == 
							OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots[rnd].code);

						m_CurrentTargetHotspot = OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_OfficerInfo.officerClass].roomHotSpots[rnd];
						
						m_v2RoomHotspotDestination = m_ptrOriginTile.getHotSpotToTilePosition(m_CurrentTargetHotspot);
						
					}else if(m_ptrCurrentOccupiedTile.m_HotSpots != null){
						string currentHotspotCode;
						do
						{
							rnd = UnityEngine.Random.Range(0, m_ptrCurrentOccupiedTile.m_HotSpots.Count);

							currentHotspotCode = m_CurrentTargetHotspot.code;
						} while (m_ptrCurrentOccupiedTile.m_HotSpots.Count > 1 && currentHotspotCode ==
							m_ptrCurrentOccupiedTile.m_HotSpots[rnd].code);
						
						m_CurrentTargetHotspot = m_ptrCurrentOccupiedTile.m_HotSpots[rnd];

						m_v2RoomHotspotDestination = m_ptrCurrentOccupiedTile.getHotSpotToTilePosition(m_CurrentTargetHotspot);
						
					}
					
				}
				
			}
			
			break;
		}
		
	}
	

	public Timer GetQuickTaskTimer()
	{
		return m_ptrIAvatarTimer;
	}
	
	/// <summary>
	/// Pauses rather than discards the hotspot timer, so ResumeTimer can carry on from where it
	/// stopped.
	/// </summary>
	public void ClearTimer()
	{
		if(m_HotSpotTimer != null)
		{
			m_HotSpotTimer.PauseTimer();
		}
	}
	
	public void ResumeTimer()
	{
		if(m_HotSpotTimer != null)
		{
			m_HotSpotTimer.ResumeTimer(true);
		}
	}
	
}
