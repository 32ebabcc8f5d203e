/*
 * Models one cell of the ship grid and keeps its sprite, room and timers in step. The constructor
 * builds a sprite object with two child overlay sprites and sets frame, scale and layer by tile
 * type. It also subscribes the tile to timer and speed-up events. setTileType attaches room info
 * shared through the global StaticRoomInfo.g_StaticRooms cache. setTileState builds room logic on
 * demand, adds overlay prefabs under the tile's "Room" child, and registers the tile with
 * SessionManager. When a timer this tile holds is destroyed, Event_Handler_Callback finishes that
 * construction, upgrade, training, repair or boost, and Destroy undoes the event subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IEventListener so EventHandler can deliver the two events subscribed in
/// RegisterEvents to Event_Handler_Callback; it is a plain class, so Unity calls none of its
/// methods by itself.
/// </summary>
public class Tile : IEventListener
{
	
	/// <summary>
	/// setTileState reads the state to decide what to build, and TileStateToTaskNameCode and
	/// TaskNameCodeToTileState map it to and from task codes.
	/// </summary>
	public enum ETileState
	{
		Invalid = 0,
		Normal,
		Occupied,
		Selected,
		Constructing,
		UnderTraining,
		TrainingCompleted,
		Upgrading,
		Walkable,
		Repairing,
		Damaged,
		Wall,
		Moving,
		ResourceAssign,
		
		TileState_MAX
	};
	
	/// <summary>
	/// The constructor casts its int tileType argument to this enum, so stored type codes must keep
	/// these positions.
	/// </summary>
	public enum ETileType
	{
		Invalid = 0,
		Boundary,
		BridgeRoom,
		Normal,
		EngineeringRoom,
		ConferenceRoom,
		Lift,
		ShuttleBay,
		Expand,
		SickBay,
		Teleporting,
		Blocked,
		Empty,
		Someting,
		AnotherSomething,
		CrewQuarter,
		ResourceRoom,
		UnAssigned,
		
		TileType_MAX
	};
	
	/// <summary>
	/// None is -1, so ResourceRoom starts at 0 and Count equals the nine room kinds; GenerateRoom
	/// builds a room object for each kind except None and Count.
	/// </summary>
	public enum ERoomType
	{
		None = -1,
		ResourceRoom = 0,
		CrewRoom,
		TrainingRoom,
		TraitRoom,
		BoostRoom,
		MedicalRoom,
		ExamRoom,
		StarBaseRoom,
		VIPRoom,
		
		Count
	}
	
	/// <summary>
	/// Order is right, left, top, bottom; NeighbourTile_MAX equals the count, 4.
	/// </summary>
	public enum ENeighbourTile
	{
		NeighbourTile_right = 0,		
		NeighbourTile_left,
		NeighbourTile_top,
		NeighbourTile_bottom,
		
		NeighbourTile_MAX,
	}
	
	/// <summary>
	/// None is 0, so LevelOne to LevelFour equal 1 to 4, matching the cap in setUpgradeLevel and
	/// the LevelOne reset in DestroyRoom.
	/// </summary>
	public enum ETileUpgradeLevel
	{
		None = 0,
		LevelOne,
		LevelTwo,
		LevelThree,
		LevelFour,
	}
	
	private int 				   m_index;
	public static float            g_fTileHeight          = 0;
	public static float            g_fTileWidth           = 0;
	
	/// <summary>
	/// Written by setTileState, which also runs side effects, and by setTileStateafterMove, which
	/// only stores the value; isTileBlocked reads it directly.
	/// </summary>
	public ETileState              m_eTileState;
	
	private ETileType              m_eTileType;
	private OTSprite               m_IOTsprite            = null;
	/// <summary>
	/// An instance field that starts null, so every constructed tile does its own GameObject.Find
	/// for the container.
	/// </summary>
	private OTSpriteAtlasCocos2D   m_pOTContainer         = null;

	public GameObject              m_pGameObjectPtr;
	
	private PathNode               m_PathNodePtr;
	
	/// <summary>
	/// Stay -1 only until the constructor stores the grid position; setRow and setColumn can change
	/// them later.
	/// </summary>
	private int                    m_iRow                 = -1;
	private int                    m_iCol                 = -1;
	
	/// <summary>
	/// Set through setAssignedCrew and its two variants, which also reparent the avatar's game
	/// object.
	/// </summary>
	private Avatar                 m_ptrAssignedCrew      = null;
	
	public  bool                   m_bIsMovable;
	public List<Avatar>            m_AvatarsWalkingList = new List<Avatar>();
	public bool                    m_bIsAvatarWalking = false;
	
	/// <summary>
	/// Read by setTileState when it calls GenerateRoom, so it must be set before a state that
	/// builds a room.
	/// </summary>
	private ERoomType              m_eRoomType            = ERoomType.None;
	/// <summary>
	/// For bridge, conference, engineering, shuttle bay, teleporting and sick bay tiles,
	/// setTileType points this at the shared cached entry. Any non-null value makes setTileState
	/// skip GenerateRoom.
	/// </summary>
	public BaseRoom                m_RoomData             = null;
	public List<HotSpots>		   m_HotSpots;
	
	/// <summary>
	/// Event_Handler_Callback matches a destroyed timer against these by reference and sets the
	/// matching field back to null once it is handled.
	/// </summary>
	public Timer                   timeToconstruct        = null;
	public Timer                   timeToupgrade          = null;
	public Timer                   timeTorepair           = null;
	public Timer                   timeTotrain            = null;
	/// <summary>
	/// Starts at 1; setUpgradeLevel caps it at 4, and DestroyRoom resets it to 1.
	/// </summary>
	private int					   upgradeLevel			  = 1;
	
	/// <summary>
	/// Receives Update calls forwarded by RoomTypeUpdate and is replaced whenever GenerateRoom
	/// matches a room type.
	/// </summary>
	public Room                    m_ptrICurrentRoom      = null;
	/// <summary>
	/// Set by SetRoomGameObject, which also parents it under the tile; DestroyRoom destroys it and
	/// clears the field.
	/// </summary>
	public GameObject              m_ptrRoomPlaced        = null;
	private GameObject             m_ptrDoor              = null;
	
	/// <summary>
	/// Both reset when the boost timer ends: the first to 1 and the second to 2.
	/// </summary>
	public int					   m_bboost6Henable = 1;
	public int					   m_boost6hResourceAssignBeforeComplete6h = 1;
	public Timer				   m_ptrboosttimer		  = null;
	
	public Vector3 m_initialPosition;
	/// <summary>
	/// Event_Handler_Callback sets this to true and nothing in this class clears it, so after the
	/// first timer completion every later setTileState call on this tile also registers with
	/// SessionManager.
	/// </summary>
	public bool isFromTimerUpdate = false;
	/// <summary>
	/// Builds the tile's sprite object at tilePos under tilesRoot. It always stores row and col,
	/// even for tiles that get no object.
	/// </summary>
	public Tile(int row, int col, int tileType, GameObject tilesRoot, Vector3 tilePos)
	{
		m_iRow = row;
		m_iCol = col;
		// Invalid and Boundary tiles return here with no game object or sprite and without
		// RegisterEvents. Methods that touch m_pGameObjectPtr or m_IOTsprite, such as getPosition
		// or setPosition, need a tile that went past this point.
		if (tileType == (int)ETileType.Invalid || tileType == (int)ETileType.Boundary)
			return;
		
		if (m_pOTContainer == null)
		{
			m_pOTContainer = GameObject.Find("OT/Containers/ShipRooms").GetComponent<OTSpriteAtlasCocos2D>();
		}
		
		// The main tile sprite plus two child sprites. Later steps give the children frames 4 and
		// 5 on their own layers.
		m_pGameObjectPtr = OT.CreateObject(OTObjectType.Sprite);
		
		GameObject point1 = OT.CreateObject( OTObjectType.Sprite );
		GameObject point2 = OT.CreateObject( OTObjectType.Sprite );
		
		point1.transform.parent = m_pGameObjectPtr.transform;
		point2.transform.parent = m_pGameObjectPtr.transform;
		
		m_IOTsprite = m_pGameObjectPtr.GetComponent<OTSprite>();
		
		m_IOTsprite.collidable = true;
		m_IOTsprite.position = tilePos;
		
		// setPosition re-applies this same depth of -3 every time it moves the tile.
		m_IOTsprite.depth = -3;
		
		m_pGameObjectPtr.transform.position = tilePos;
		point1.GetComponent<OTSprite>().position = Vector2.zero;
		point1.GetComponent<OTSprite>().depth = 2;
		point1.transform.localPosition = Vector3.zero;
		point1.transform.localScale = Vector3.one;
		point2.GetComponent<OTSprite>().position = Vector2.zero;
		point2.GetComponent<OTSprite>().depth = 2;
		point2.transform.localPosition = Vector3.zero;
		
		// Tiles in rows 16 and 27 are fully transparent but stay collidable, so IsTouched can
		// still hit them.
		if (row == 16 || row == 27)
		{
			m_IOTsprite.alpha = 0.0f;
		}
		
		m_initialPosition = tilePos;
		
		// Subscribes before the type is known, so every tile that gets past the early return
		// listens. Destroy must run to remove the subscription.
		RegisterEvents();
		
		//set the type of the tile
		ETileType tt = (ETileType)tileType; //cast tileType to E_tileType.
		
		// These six special room types keep no child overlays. Object.Destroy only takes effect at
		// the end of the frame, so the later property writes on point1 and point2 still run
		// without error.
		if (tt == ETileType.ConferenceRoom ||
		    tt == ETileType.BridgeRoom ||
		    tt == ETileType.Teleporting ||
		    tt == ETileType.SickBay ||
		    tt == ETileType.ShuttleBay ||
		    tt == ETileType.EngineeringRoom)
		{
			Object.Destroy( (Object)point1 );
			Object.Destroy( (Object)point2 );
		}
		
		// Lift tiles use their own scale and, like the special rooms, drop both child sprites.
		if(tt != ETileType.Lift)
		{
			m_pGameObjectPtr.transform.localScale = Const.v3TileScale;
		}
		else
		{
			m_pGameObjectPtr.transform.localScale = Const.v3LiftTileScale;
			
			Object.Destroy( (Object)point1 );
			Object.Destroy( (Object)point2 );
		}
		
		m_pGameObjectPtr.layer = LayerMask.NameToLayer("TileLayer");

		m_IOTsprite.spriteContainer = m_pOTContainer;
		point1.GetComponent<OTSprite>().spriteContainer = m_pOTContainer;
		point2.GetComponent<OTSprite>().spriteContainer = m_pOTContainer;
		// getFrameIndex returns 3 only for Blocked, so blocked tiles move to TileBGLayer.
		m_IOTsprite.frameIndex = getFrameIndex( tileType );
		if (getFrameIndex( tileType ) == 3)
		{
			m_pGameObjectPtr.layer = LayerMask.NameToLayer("TileBGLayer");
		}

		// Frames 4 and 5 are fixed for every tile type. Their layers are two of the four that
		// TileLayerMask combines.
		point1.GetComponent<OTSprite>().frameIndex = 4;
		point1.layer = LayerMask.NameToLayer("TileBGLayer2");
		point2.GetComponent<OTSprite>().frameIndex = 5;
		point2.layer = LayerMask.NameToLayer("TileBGLayer3");

		point1.GetComponent<OTSprite>().size = Vector2.one;
		point2.GetComponent<OTSprite>().size = Vector2.one;
		
		point1.transform.localScale = Vector3.one;
		point2.transform.localScale = Vector3.one;
		
		m_bIsMovable = false;
		
		//set the name of the tileobject
		m_pGameObjectPtr.name = "TileR" + row + "C" + col;
		
		m_pGameObjectPtr.SetActive(true);
		
		//set the parent of this tile
		m_pGameObjectPtr.transform.parent = tilesRoot.transform;
	}
	
	// set Tile Upgrade Level
	public void setUpgradeLevel(int level)
	{
		if (level > 4)
		{
			level = 4;
		}
		upgradeLevel = level;
	}

	public int getUpgradeLevel()
	{
		return upgradeLevel;
	}

	//sets frame index for given name from atlas
	public int setFrameIndex(string roomid)
	{
		return m_pOTContainer.GetFrameIndex(roomid);
	}
	
	public void setOTFrameIndex(int index)
	{
		getTileGameObject().GetComponent<OTSprite>().frameIndex = index;
	}
	
	/// <summary>
	/// Works on the placed room object rather than the tile, so SetRoomGameObject must have run and
	/// that object needs an OTSprite.
	/// </summary>
	public void SetTileasDrag( bool isDrag )
	{
		GetRoomGameObject().GetComponent<OTSprite>().draggable = isDrag;
	}
	
	//Defines the tile Layer Mask
	public static int TileLayerMask()
	{
		return (1 << LayerMask.NameToLayer( "TileLayer" ) |
		        1 << LayerMask.NameToLayer( "TileBGLayer" ) |
		        1 << LayerMask.NameToLayer( "TileBGLayer2" ) |
		        1 << LayerMask.NameToLayer( "TileBGLayer3" ));
	}
	
	//Defines which frame index should be used for a given tiletype
	public int getFrameIndex( int type  )
	{
		int fonctionResult = 1;
		
		ETileType tt = (ETileType)type;
		
		switch( tt )
		{
			case (ETileType.ResourceRoom):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.Empty ):
			{
				fonctionResult = 0;
				break;
			}
			case ( ETileType.Expand ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.Normal ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.BridgeRoom ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.ConferenceRoom ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.Lift ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.EngineeringRoom ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.ShuttleBay ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.Teleporting ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.SickBay ):
			{
				fonctionResult = 1;
				break;
			}
			case ( ETileType.Blocked ):
			{
				fonctionResult = 3;
				break;
			}
			default:
			{
				fonctionResult = 1;
				break;
			}
		}
		return fonctionResult;
	}
	
	//Return the name of an animation clip based on the tiletype
	public string getTileAnimation( int type )
	{
		string fonctionResult = "Invalid";
		
		ETileType tt = (ETileType)type;
		
		switch( tt )
		{
			case (ETileType.Blocked):
			{
				fonctionResult = "TileBlocked";
				break;
			}
			case ( ETileType.Boundary ):
			{
				fonctionResult = "TileBoundary";
				break;
			}
			case ( ETileType.BridgeRoom ):
			{
				fonctionResult = "TileBridgeRoom";
				break;
			}
			case ( ETileType.ConferenceRoom ):
			{
				fonctionResult = "TileConferenceRoom";
				break;
			}
			case ( ETileType.Empty ):
			{
				fonctionResult = "TileEmpty";
				break;
			}
			case ( ETileType.EngineeringRoom ):
			{
				fonctionResult = "TileEngineeringRoom";
				break;
			}
			case ( ETileType.Expand ):
			{
				fonctionResult = "TileExpand";
				break;
			}
			case ( ETileType.Lift ):
			{
				fonctionResult = "TileLift";
				break;
			}
			case ( ETileType.Normal ):
			{
				fonctionResult = "TileNormal";
				break;
			}
			case ( ETileType.SickBay ):
			{
				fonctionResult = "TileSickBay";
				break;
			}
			case ( ETileType.ShuttleBay ):
			{
				fonctionResult = "TileShuttleBay";
				break;
			}
			case ( ETileType.Teleporting ):
			{
				fonctionResult = "TileTeleporting";
				break;
			}
			default:
			{
				break;
			}
		}
		
		return fonctionResult;
	}
	
	//Check if we can move an tile
	public bool canMoveTile()
	{
		if (m_eTileType == ETileType.Blocked ||
		    m_eTileType == ETileType.BridgeRoom ||
		    m_eTileType == ETileType.ConferenceRoom ||
		    m_eTileType == ETileType.Empty ||
		    m_eTileType == ETileType.EngineeringRoom ||
		    m_eTileType == ETileType.SickBay ||
		    m_eTileType == ETileType.ShuttleBay ||
		    m_eTileType == ETileType.Invalid ||
		    m_eTileType == ETileType.Lift ||
		    m_eTileType == ETileType.Teleporting ||
		    m_eTileType == ETileType.Normal)
		{
			return false;
		}
		
		return true;
	}
	
	//Reset the tilestate
	public void reset()
	{
		Object.DestroyObject(m_pGameObjectPtr);
	}
	
	//Get the row of the tile
	public int getRow()
	{
		return m_iRow;
	}
	
	//Get the column of the tile
	public int getCol()
	{
		return m_iCol;
	}
	
	//Get the tiletype of the tile
	public ETileType getTileType()
	{
		return m_eTileType;
	}	
	
	//Get The Type Of Room
	public ERoomType GetRoomType()
	{
		return m_eRoomType;
	}
	
	//Set The Type Of Room
	public void SetRoomType( ERoomType roomType )
	{
		m_eRoomType = roomType;
	}
	
	//Gets called from Map CLass When The tile is create first time...
	//Set tile type with frame index for on tile
	public void setTileType(ETileType tileType)
	{		
		m_eTileType = tileType;
		switch (m_eTileType)
		{
			case ETileType.Boundary:
				m_eTileType = ETileType.Boundary;
				
			break;
			case ETileType.Blocked:
				m_eTileType = ETileType.Blocked;
				break;
			case ETileType.Invalid:
				m_eTileType = ETileType.Invalid;
				break;
			case ETileType.BridgeRoom:
				m_eTileType = ETileType.BridgeRoom;
				if (!StaticRoomInfo.g_StaticRooms.ContainsKey(ETileType.BridgeRoom))
					StaticRoomInfo.g_StaticRooms.Add(ETileType.BridgeRoom, new StaticRoomInfo(HashTableRetrieval.GetHashTableFromStringCode("oc3-o210")));
				m_RoomData = StaticRoomInfo.g_StaticRooms[ETileType.BridgeRoom];
				break;
			case ETileType.ConferenceRoom:
				m_eTileType = ETileType.ConferenceRoom;
				if (!StaticRoomInfo.g_StaticRooms.ContainsKey(ETileType.ConferenceRoom))
					StaticRoomInfo.g_StaticRooms.Add(ETileType.ConferenceRoom, new StaticRoomInfo(HashTableRetrieval.GetHashTableFromStringCode("oc3-o214")));
				m_RoomData = StaticRoomInfo.g_StaticRooms[ETileType.ConferenceRoom];
				break;
			case ETileType.EngineeringRoom:
				m_eTileType = ETileType.EngineeringRoom;
				if (!StaticRoomInfo.g_StaticRooms.ContainsKey(ETileType.EngineeringRoom))
					StaticRoomInfo.g_StaticRooms.Add(ETileType.EngineeringRoom, new StaticRoomInfo(HashTableRetrieval.GetHashTableFromStringCode("oc3-o215")));
				m_RoomData = StaticRoomInfo.g_StaticRooms[ETileType.EngineeringRoom];
				break;
			case ETileType.Lift:
				m_eTileType = ETileType.Lift;
				break;
			case ETileType.Normal:
				m_eTileType = ETileType.Normal;
				break;
			case ETileType.ShuttleBay:
				m_eTileType = ETileType.ShuttleBay;
				if (!StaticRoomInfo.g_StaticRooms.ContainsKey(ETileType.ShuttleBay))
					StaticRoomInfo.g_StaticRooms.Add(ETileType.ShuttleBay, new StaticRoomInfo(HashTableRetrieval.GetHashTableFromStringCode("oc3-o212")));
				m_RoomData = StaticRoomInfo.g_StaticRooms[ETileType.ShuttleBay];
				break;
			case ETileType.Teleporting:
				m_eTileType = ETileType.Teleporting;
				if (!StaticRoomInfo.g_StaticRooms.ContainsKey(ETileType.Teleporting))
					StaticRoomInfo.g_StaticRooms.Add(ETileType.Teleporting, new StaticRoomInfo(HashTableRetrieval.GetHashTableFromStringCode("oc3-o213")));
				m_RoomData = StaticRoomInfo.g_StaticRooms[ETileType.Teleporting];
				break;
			case ETileType.Empty:
				m_eTileType = ETileType.Empty;
				break;
			case ETileType.ResourceRoom:
				m_eTileType = ETileType.ResourceRoom;
				break;
			case ETileType.Expand:
				m_eTileType = ETileType.Expand;
				break;
			case ETileType.SickBay:
				m_eTileType = ETileType.SickBay;
				if (!StaticRoomInfo.g_StaticRooms.ContainsKey(ETileType.SickBay))
					StaticRoomInfo.g_StaticRooms.Add(ETileType.SickBay, new MedicalRoomInfo(HashTableRetrieval.GetHashTableFromStringCode("oc118-o1882")));
				m_RoomData = StaticRoomInfo.g_StaticRooms[ETileType.SickBay];
				break;
			default:
				m_eTileType = ETileType.Normal;
				break;
		}
	}
	
	//Convert the tilestate a taskname as defined in the DB
	public int TileStateToTaskNameCode()
	{
		switch (m_eTileState)
		{
		case ETileState.Constructing: return (int)Const.TaskName.TaskName_Construction;
		case ETileState.Damaged:      return (int)Const.TaskName.TaskName_StationDamage;
		case ETileState.Repairing:    return (int)Const.TaskName.TaskName_RepairStation;
		case ETileState.Normal:       return (int)Const.TaskName.TaskName_Reward;
		case ETileState.Upgrading:    return (int)Const.TaskName.TaskName_Upgrade;
		case ETileState.UnderTraining: return (int)Const.TaskName.TaskName_TrainCrew;
		case ETileState.TrainingCompleted: return (int)Const.TaskName.TaskName_TrainCrewComplete;
		case ETileState.Occupied : return (int)Const.TaskName.TaskName_Reward;
		case ETileState.ResourceAssign : return (int)Const.TaskName.TaskName_EmergencyPanel;
		default:                      return (int)Const.TaskName.TaskName_Reward;
		}
	}
	
	//Convert a database taskname to a tilestate
	public ETileState TaskNameCodeToTileState(int taskNameCode)
	{
		switch (taskNameCode)
		{
		case (int)Const.TaskName.TaskName_Construction:   return ETileState.Constructing;
		case (int)Const.TaskName.TaskName_Reward:         return ETileState.Occupied;
		case (int)Const.TaskName.TaskName_Upgrade:        return ETileState.Upgrading;
		case (int)Const.TaskName.TaskName_StationDamage:  return ETileState.Damaged;		
		case (int)Const.TaskName.TaskName_RepairStation:  return ETileState.Repairing;
		case (int)Const.TaskName.TaskName_EmergencyPanel : return ETileState.ResourceAssign;

		case (int)Const.TaskName.TaskName_TrainCrew :     return ETileState.UnderTraining;
		case (int)Const.TaskName.TaskName_TrainCrewComplete : return ETileState.TrainingCompleted;
		default:                                          return ETileState.Occupied;
		}
	}

	//Set the assigned crew avatar
	/// <summary>
	/// Sets the assigned crew and spawn its gameobject onto tile in the given state
	/// </summary>
	/// <param name="_crewAvatar">
	/// A <see cref="Avatar"/>
	/// </param>
	public void setAssignedCrew(Avatar _crewAvatar)
	{
		m_ptrAssignedCrew = _crewAvatar;		
		if(_crewAvatar != null)
		{// Now we know avatar is there so disable Hint Loop of ASSIGN_CREW 
			HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.ASSIGN_CREW);
			
			GameObject roomObject = GetRoomGameObject();
			if(roomObject != null)
			{
				m_ptrAssignedCrew.GetAvatarGameObject().transform.parent = roomObject.transform;
			}
		}
	}
	
	//Assigned avatar for sickbay
	public void setAssignedCrewforSickBay(Avatar _crewAvatar)
	{
		m_ptrAssignedCrew = _crewAvatar;		
		if(_crewAvatar != null)
		{
			m_ptrAssignedCrew.GetAvatarGameObject().transform.parent = getTileGameObject().transform;
		}
	}
	
	//Assigned avatar after construction
	public void setAssignedCrewAfterConstr(Avatar _crewAvatar)
	{
		m_ptrAssignedCrew = _crewAvatar;		
		if(_crewAvatar != null)
		{
			m_ptrAssignedCrew.GetAvatarGameObject().transform.parent = GetRoomGameObject().transform;
		}
	}	

	//Set the position of the tile
	public void setPosition(float x, float y, float z)
	{
		 setPosition(new Vector3(x, y, z));
	}

	/// <summary>
	/// Moves both the sprite's world position and the transform, and re-applies depth -3.
	/// </summary>
	public void setPosition( Vector3 pos )
	{
		m_IOTsprite.worldPosition = pos;
		m_IOTsprite.depth = -3;
            
		m_pGameObjectPtr.transform.position = pos;
	}

	//Set te row of the tile
	public void setRow (int row)
	{
		m_iRow = row;
	}
	
	//Set the colum of the tile
	public void setColumn (int column)
	{
		m_iCol = column;
	}

	//gets the assigned avatar
	public Avatar getAssignedAvatar()
	{
		return m_ptrAssignedCrew;
	}

	//gets the tile position
	public Vector3 getPosition()
	{
		return m_pGameObjectPtr.transform.position;
	}

	public void setIndex(int id)
	{
		m_index = id;
	}
	
	public int getIndex()
	{
		return m_index;
	}
	
	//Get a ptr from a tile with a given u, v coordinants
	public static Tile getTilePtr(int u, int v)
	{
		int tileKey = int.Parse(u.ToString("00") + v.ToString("00"));
		
		if (Map.m_tileIndexDictionary.ContainsKey(tileKey))
		{
			Tile _tile = Map.m_pszTileArray[Map.m_tileIndexDictionary[tileKey]];

			if (_tile != null)
			{
				return _tile;
			}
			else
			{
				// SHOULD NEVER HAPPEN
				return Map.m_pszTileArray[0];
			}
		}
		
		return null;
	}
	
	//Get the TileObject
	public GameObject getTileGameObject()
	{
		if (m_pGameObjectPtr != null)
		{
			return m_pGameObjectPtr;
		}
		
		return null;
	}
	
	//Get the TileSprite
	public OTSprite getTileOTSprite()
	{
		if (m_IOTsprite != null)
		{
			return m_IOTsprite;
		}
		
		return null;
	}
	
	//Get the TileState
	public ETileState getTileState()
	{
		return m_eTileState;
	}
	
	/// <summary>
	/// Converts a hotspot offset into a world position for an avatar. It starts from the placed
	/// room object if there is one, otherwise from the tile. For example, a room at (500,300) and a
	/// hotspot at (138,65) give x=500-90+138/1.38=510, y=300-60+65/1.3=290 and z=-5.
	/// </summary>
	public Vector3 getHotSpotToTilePosition(HotSpots _hotSpot)
	{
		HotSpots hotspot = _hotSpot;
		Vector3 roomPlacedPos;
		if(m_ptrRoomPlaced == null)
		{
			roomPlacedPos = m_pGameObjectPtr.transform.position;
		}
		else
		{
			roomPlacedPos = m_ptrRoomPlaced.transform.position;
		}
		roomPlacedPos.x -= 90f;
		roomPlacedPos.y -= 60f;
		roomPlacedPos.z = -3f;
		Vector3 pos_avatar = roomPlacedPos;
		pos_avatar.x += hotspot.position.x/1.38f;
		pos_avatar.z = -5f;
		// Tiles are compared by reference with array entries. The (5,18) and (1,17) branch
		// computes the same y as the final else.
		if(this == Map.m_pszTileArray[Map.getIndexfromRowandColumn(5, 18)] ||
		   this == Map.m_pszTileArray[Map.getIndexfromRowandColumn(1, 17)])
		{
				pos_avatar.y += hotspot.position.y/1.3f;
		}
		else if(this == Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)])
		{
			// Only the tile at (31,3) uses its own divisors of 2.25 and 5.5 and a depth of -80.
			pos_avatar = roomPlacedPos;
			pos_avatar.x += hotspot.position.x/2.25f;
			pos_avatar.y += hotspot.position.y/5.5f;
			pos_avatar.z = -80f;
		}
		else
		{
			pos_avatar.y += hotspot.position.y/1.3f;
		}
		
		
		return pos_avatar;
	}
	
	//Set the Door Array, used for for openen/closing doors for cleanliness
	public void SetDoor( GameObject door )
	{
		m_ptrDoor = door;
	}
	
	//Get the door based on a givin door position
	public GameObject GetDoor()
	{
		return m_ptrDoor;
	}
	
	//Set the pathnode for a given tile
	public void setPathNode ( PathNode pathNode )
	{
		m_PathNodePtr = pathNode;
	}
	
	//Get the pathnode for a given tile
	public PathNode getPathNode ()
	{
		return m_PathNodePtr;
	}
	
	//Check if a room is selected
	//We will not push a message, tile will be pushed via OT
	//OT should call onTouch when the mouse no longer drags and 
	//no longer has any velocity. Once this is done, the mouse
	//should push out an event which get this tile pushed onto the list
	public ETileType isSpecialRoomSelected(Vector2 pos)
	{
		return ETileType.Invalid;
	}
	
	//check if a tile is special room
	public ETileType isSpecialRoomSelected( int u, int v )
	{
		Tile _tile = getTilePtr(u, v);
		return _tile.m_eTileType;
	}	
	
	//Check if a given tile is blocked
	public static bool isTileBlocked ( int u, int v )
	{		
		Tile _tile = getTilePtr(u, v);
		
		if (_tile.m_eTileState == ETileState.Occupied ||
		    _tile.m_eTileState == ETileState.Wall)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Determine whether this Tile has been touched
	/// </summary>
	/// <param name="screenPos">
	/// A <see cref="Vector2"/>
	/// </param>
	public bool IsTouched( Vector2 screenPos )
	{
		bool isTouched = false;
		// first check if touchePos is intersected by Tile's collider
		Ray ray = Camera.main.ScreenPointToRay( screenPos );
		RaycastHit hit;
		int layerMask = TileLayerMask();
		GameObject gameCamera = CameraManager.SharedInstance().GetGameCamera();
		if ( Physics.Raycast( ray, out hit, gameCamera.camera.farClipPlane, layerMask ))
		{	
			if( hit.collider && hit.collider == m_pGameObjectPtr.collider )//if touched collider is this Tile's collider
			{
				isTouched = true;
			}
		}

		return isTouched;
	}

	/// <summary>
	/// Determine whether this Tile has been touched
	/// </summary>
	/// <param name="touchedCollider">
	/// A <see cref="Collider"/>
	/// </param>
	public bool IsTouched( Collider touchedCollider )
	{
		return (touchedCollider == m_pGameObjectPtr.collider);//if touched collider is this Tile's collider
	}
	
	//called each frame
	public void Update()
	{
		RoomTypeUpdate();
	}
	
	//Update the tile state, not used anymore.
	//Kept in the code for documentation purpose...
	private void TileStateUpdate()
	{
		switch (m_eTileState)
		{
		case ETileState.Constructing:
			break;
		case ETileState.Moving:
			break;
		case ETileState.Normal:
			break;
		case ETileState.Occupied:
			break;
		case ETileState.Selected:
			break;
		case ETileState.Upgrading:
			break;
		}
	}
	
	//if possible call the room update....
	private void RoomTypeUpdate()
	{
		if (m_ptrICurrentRoom != null)
		{
			m_ptrICurrentRoom.Update();
		}
	}
	
	//Destroy the tile when needed
	public void Destroy()
	{
		DestroyRoom();
		UnRegisterEvents();
	}
	
	//Destroy the room when needed
	public void DestroyRoom()
	{
		if (m_ptrICurrentRoom != null)
			m_ptrICurrentRoom.Destroy();
		if (m_ptrRoomPlaced != null)
			UnityEngine.Object.Destroy(m_ptrRoomPlaced);
		m_ptrRoomPlaced = null;
		m_ptrICurrentRoom = null;
		m_RoomData = null;
		m_HotSpots = null;
		timeToconstruct = timeToupgrade = timeTorepair = timeTotrain = null;
		m_ptrboosttimer = null;
		setAssignedCrew(null);
		setUpgradeLevel((int)ETileUpgradeLevel.LevelOne);
		SetRoomType(ERoomType.None);
		setTileType(ETileType.Empty);
		setTileStateafterMove(ETileState.Walkable);
	}
	
	//Set the roomobject, which means somethings been dropped on this tile
	public void SetRoomGameObject( GameObject _roomObject )
	{
		m_ptrRoomPlaced = _roomObject;
		m_ptrRoomPlaced.transform.parent = m_pGameObjectPtr.transform;
	}
	
	//Get the roomgameobject from a tile
	public GameObject GetRoomGameObject()
	{
		return m_ptrRoomPlaced;		
	}
	
	/// <summary>
	/// Each room gets a new id from Map.GetRoomId. None and Count match no case and leave
	/// m_ptrICurrentRoom as it was.
	/// </summary>
	public void GenerateRoom( ERoomType roomType )
	{
		switch ( roomType )
		{
		case ( ERoomType.BoostRoom ):
		{
			m_ptrICurrentRoom = new BoostRoom(this, Map.GetRoomId());
			break;
		}
		case ( ERoomType.CrewRoom ):
			{
				m_ptrICurrentRoom = new CrewRoom(this, Map.GetRoomId());
				break;
			}
			case ( ERoomType.ExamRoom ):
			{
				m_ptrICurrentRoom = new ExamRoom(this, Map.GetRoomId());
				break;
			}
		case ( ERoomType.MedicalRoom ):
			{
				m_ptrICurrentRoom = new MedicalRoom(this, Map.GetRoomId());
				break;
			}
			case ( ERoomType.ResourceRoom ):
			{
				m_ptrICurrentRoom = new ResourceRoom(this, Map.GetRoomId());
				break;
			}
			case ( ERoomType.StarBaseRoom ):
			{
				m_ptrICurrentRoom = new StarBaseRoom(this, Map.GetRoomId());
				break;
			}
		case ( ERoomType.TrainingRoom ):
			{
				m_ptrICurrentRoom = new TrainingRoom(this, Map.GetRoomId());
				break;
			}
		case ( ERoomType.TraitRoom ):
			{
				m_ptrICurrentRoom = new TraitRoom(this, Map.GetRoomId());
				break;
			}
		case ( ERoomType.VIPRoom ):
			{
				m_ptrICurrentRoom = new VIPRoom(this, Map.GetRoomId());
				break;
			}
		}
	}
	
	//Set Only the tilestate variable for deserialized tiles
	public void setTileStateafterMove(ETileState tileState)
	{
		m_eTileState = tileState;
	}
	
	//Update the tile statem this should be greatly refactored!
	//Right now it has very low cohesion level. A implementation without setTileState with a tilestate like
	//wall, empty does not need to do all the things a tile normally will do...
	public void setTileState (ETileState tileState)
	{
		m_eTileState = tileState;
		
		switch (m_eTileState)
		{
		case ETileState.Constructing:
		{
			// if deserializedata  does not exist then create here
			if (m_RoomData == null)
			{
				Debug.Log(GetRoomType());
				GenerateRoom(GetRoomType());
			}
			
			// The overlay is parented to the tile's "Room" child and named "Construct", the name
			// CheckStateTile looks for. This case does not call CheckStateTile before adding it.
			GameObject constructionBit = Utility.instantiateGameObjectFormBundle(null,"GamePlay/Prefabs/Tiles/Construction_OT");
			constructionBit.layer = LayerMask.NameToLayer("TileLayer");
			
			constructionBit.transform.parent = getTileGameObject().transform.FindChild("Room");
			constructionBit.transform.localPosition = new Vector3(0.002f, 0.030f, -28.0f);
			constructionBit.transform.localScale= new Vector3(0.975f, 0.9f, 1.0f);
			
			constructionBit.GetComponent<OTSprite>().depth = -260;
			constructionBit.GetComponent<OTSprite>().size = new Vector3(0.975f, 0.9f, 1.0f);
			
			constructionBit.transform.name = "Construct";
			
			Map.GetSharedInstance().SetDoorPatchSortingLayer( false, this );
			// During loading, tiles are added to SessionManager only if the game has fully loaded
			// or the call came from a timer completion.
			if (MainDriver.GetSharedInstance()._gameLoadedCompletely || isFromTimerUpdate)
			{
				SessionManager.SharedInstance().AddPlacedObject(this);
			}
			break;
		}
		// Makes the placed room draggable, pulls the tile to z -3 and the Room child slightly
		// forward, and updates the door strip and sorting layer. The placed room object must exist
		// for the drag flag to be set.
		case ETileState.Moving:
			m_bIsMovable = true;
			SetTileasDrag(m_bIsMovable);
			getTileGameObject().transform.position = new Vector3(getTileGameObject().transform.position.x, getTileGameObject().transform.position.y, 
					-3f);
			if(getTileGameObject().transform.FindChild("Room") != null)
				getTileGameObject().transform.FindChild("Room").transform.localPosition = new Vector3(0,0,-0.1f);
				
			Map.GetSharedInstance().ChangeDoorStripCode( m_pGameObjectPtr.transform.FindChild("Door1(Clone)"), this, false );
			Map.GetSharedInstance().SetSortingLayer(true);
			break;
		case ETileState.Normal:
			if (m_RoomData == null)
			{
				GenerateRoom(GetRoomType());
				
			}
			if(MainDriver.GetSharedInstance()._gameLoadedCompletely || isFromTimerUpdate)
			{
				SessionManager.SharedInstance().AddPlacedObject(this);
			}
			break;
		case ETileState.Selected:
			break;
		case ETileState.Invalid:
			break;
		case ETileState.Occupied:
			{

				if (m_RoomData == null)
				{
					GenerateRoom(GetRoomType());
				}
				if (MainDriver.GetSharedInstance()._gameLoadedCompletely || isFromTimerUpdate)
				{
					SessionManager.SharedInstance().AddPlacedObject(this);
				}
			}
			break;
		case ETileState.Walkable:
			break;
		case ETileState.Upgrading:
			{
				// if deserializedata  does not exist then create here
				if (m_RoomData == null)
				{
					GenerateRoom(GetRoomType());
				}
				
				// CheckStateTile is true when an "Upgrade" overlay already exists, so calling this
				// again on the same tile does not stack overlays.
				if (!CheckStateTile(this))
				{
					GameObject upgradeBit = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/Upgrade_OT");
					upgradeBit.layer = LayerMask.NameToLayer("TileLayer");
					
					upgradeBit.transform.parent = getTileGameObject().transform.FindChild("Room");
					Vector3 position = new Vector3(0.002f, 0.030f, -28.0f);
					upgradeBit.transform.localPosition = position;
					
					upgradeBit.transform.localScale= new Vector3(0.975f, 0.9f, 1.0f);
					
					upgradeBit.GetComponent<OTSprite>().depth = -260;
					upgradeBit.GetComponent<OTSprite>().size = new Vector3(0.975f, 0.9f, 1.0f);
					
					upgradeBit.transform.name = "Upgrade";
					Map.GetSharedInstance().SetDoorPatchSortingLayer( false, this );
					if (MainDriver.GetSharedInstance()._gameLoadedCompletely || isFromTimerUpdate)
					{
						SessionManager.SharedInstance().AddPlacedObject(this);
					}
				}
			}
			
			break;
		case ETileState.Damaged:
			{
				// if deserializedata  does not exist then create here
				if (m_RoomData == null)
				{
					GenerateRoom(GetRoomType());
				}
				
				if (!CheckStateTile(this))
				{
					GameObject damageBit = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/Damaged_OT");
					damageBit.layer = LayerMask.NameToLayer("TileLayer");
					
					damageBit.transform.parent = getTileGameObject().transform.FindChild("Room");
					Vector3 position = new Vector3(0.002f, 0.030f, -28.0f);
					damageBit.transform.localPosition = position;
					
					damageBit.transform.localScale= new Vector3(0.975f, 0.9f, 1.0f);
					
					damageBit.GetComponent<OTSprite>().depth = -260;
					
					damageBit.GetComponent<OTSprite>().size = new Vector3(0.975f, 0.9f, 1.0f);
					
					damageBit.transform.name = "Damage";
					Map.GetSharedInstance().SetDoorPatchSortingLayer( false, this );
					// Counts a damaged room only when a new Damage overlay is created, so calling
					// this again does not count the same room twice.
					MainDriver.g_iDamagedRoomsCount++;
					
					if (MainDriver.GetSharedInstance()._gameLoadedCompletely || isFromTimerUpdate)
					{
						SessionManager.SharedInstance().AddPlacedObject(this);
					}
				}
			}
			break;
		case ETileState.Repairing:
			{
				// if deserializedata  does not exist then create here
				if (m_RoomData == null)
				{
					GenerateRoom(GetRoomType());
				}
				
				if (!CheckStateTile(this))
				{
					// Removes the Damage overlay before adding the Repair one. Destruction is
					// deferred to the end of the frame.
					if(getTileGameObject().transform.FindChild("Room")!=null)
					{
						Transform damageBit = getTileGameObject().transform.FindChild("Room").transform.FindChild("Damage");
						if(damageBit != null)
							Object.Destroy(damageBit.gameObject);

					}
					GameObject repairBit = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/Repair_OT");
					repairBit.layer = LayerMask.NameToLayer("TileLayer");
					
					repairBit.transform.parent = getTileGameObject().transform.FindChild("Room");
					Vector3 position = new Vector3(0.002f, 0.030f, -28.0f);
					repairBit.transform.localPosition = position;
					
					repairBit.transform.localScale= new Vector3(0.975f, 0.9f, 1.0f);
					
					repairBit.GetComponent<OTSprite>().depth = -260;
					
					repairBit.GetComponent<OTSprite>().size = new Vector3(0.975f, 0.9f, 1.0f);
					
					repairBit.transform.name = "Repair";
					Map.GetSharedInstance().SetDoorPatchSortingLayer( false, this );
					if (MainDriver.GetSharedInstance()._gameLoadedCompletely || isFromTimerUpdate)
					{
						SessionManager.SharedInstance().AddPlacedObject(this);
					}
				}
			}
			
			break;
		case ETileState.ResourceAssign:
			{
				// if deserializedata  does not exist then create here   
				if (m_RoomData == null)
				{
					GenerateRoom(GetRoomType());
				}
				if (MainDriver.GetSharedInstance()._gameLoadedCompletely || isFromTimerUpdate)
				{
					SessionManager.SharedInstance().AddPlacedObject(this);
				}
			}
			break;
		// Training states only make sure room logic exists; they add no overlay and do not touch
		// SessionManager.
		case ETileState.UnderTraining: 
			
			// if deserializedata  does not exist then create here
			if (m_RoomData == null)
			{
				GenerateRoom(GetRoomType());
				
			}
			
			break;
		case ETileState.TrainingCompleted:
			
			// if deserializedata  does not exist then create here
			if (m_RoomData == null)
			{
				GenerateRoom(GetRoomType());
				
			}
			break;
		}
	}
	
	/// <summary>
	/// Maps the tile's current state to the overlay child name that setTileState creates:
	/// Constructing to "Construct", Upgrading to "Upgrade", Repairing to "Repair" and Damaged to
	/// "Damage". Any other state, or a missing "Room" child, gives false.
	/// </summary>
	private bool CheckStateTile(Tile tileptr)
	{
		Transform room = tileptr.m_pGameObjectPtr.transform.FindChild("Room");
		if (tileptr.getTileState() == ETileState.Constructing )
		{
			if (room != null && room.transform.FindChild("Construct") != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else if (tileptr.getTileState() == ETileState.Upgrading )
		{
			if (room != null && room.transform.FindChild("Upgrade") != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else if (tileptr.getTileState() == ETileState.Repairing )
		{
			if (room != null && room.transform.FindChild("Repair") != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else if (tileptr.getTileState() == ETileState.Damaged )
		{
			if (room != null && room.transform.FindChild("Damage") != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		return false;
	}
	
	//Register to the events
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP,this);
	}
	
	//unregister the events
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP,this);
	}

	//when events caught by the tile, we use this function
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch ( type )
		{
		case EventId.EVENT_TIMER_DESTROYED:
			{
				if ( timeToconstruct != null && (Timer)data == timeToconstruct  )
				{
					// Construction completes only with a crew member assigned or when the room
					// code from Map equals "o1922". Otherwise timeToconstruct stays set and
					// nothing happens.
					if (this.m_ptrAssignedCrew != null || Map.GetRoomCodefromOTFrameName(this).Equals("o1922"))
					{
						isFromTimerUpdate = true;
						Hashtable param = new Hashtable();
						param.Add("tile", this);
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_COMPLETE, param);
						// The panel closes only when no episode, away mission, red alert or
						// challenge is active.
						if(EpisodeControl.SharedInstance().GetCurrentEpisode() == null && AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null 
							&& RedAlertControl.SharedInstance().GetCurrentRedAlert() == null && ChallengeControl.SharedInstance().GetCurrentChallenge() == null )
						{
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CONSTRUCTIONPANEL_CLOSE); 
						}
					
						timeToconstruct = null;
					}
				}
				
				if ( timeToupgrade != null && (Timer)data == timeToupgrade  )
				{
					isFromTimerUpdate = true;
					Hashtable param = new Hashtable();

					param.Add("tile", this);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMUPGRADATION_COMPLETE, param);
					// Same conditions as the construction case, and also not while a mini game is
					// running.
					if(EpisodeControl.SharedInstance().GetCurrentEpisode() == null && AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null 
						&& RedAlertControl.SharedInstance().GetCurrentRedAlert() == null && ChallengeControl.SharedInstance().GetCurrentChallenge() == null
							&& !MainDriver.m_bisMiniGame)
					{
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UPGRADEPANEL_CLOSE);
					}
					
					timeToupgrade = null;
				}
				
				if ( timeTotrain != null && (Timer)data == timeTotrain  )
				{
					isFromTimerUpdate = true;
					// Moves to TrainingCompleted through setTileState, which runs its room check,
					// then places the training icon on the room.
					setTileState(ETileState.TrainingCompleted);
					SpawnTrainingIcon(this);
					
					if(EpisodeControl.SharedInstance().GetCurrentEpisode() == null && AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null 
						&& RedAlertControl.SharedInstance().GetCurrentRedAlert() == null && ChallengeControl.SharedInstance().GetCurrentChallenge() == null )
					{
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TRAININGPANEL_CLOSE);
					}
					
					timeTotrain = null;

				}
				
				if ( timeTorepair != null && (Timer)data == timeTorepair  )
				{
					isFromTimerUpdate = true;
					Hashtable param = new Hashtable();
					param.Add("tile", this);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INITIATE_ROOMREPAIRING_COMPLETE, param);
					if(EpisodeControl.SharedInstance().GetCurrentEpisode() == null && AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null 
						&& RedAlertControl.SharedInstance().GetCurrentRedAlert() == null && ChallengeControl.SharedInstance().GetCurrentChallenge() == null )
					{
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REPAIRINGPANEL_CLOSE);
					}
					
					timeTorepair = null;
				}
				if(this.m_ptrboosttimer != null && (Timer)data == this.m_ptrboosttimer)
				{
					this.m_bboost6Henable = 1;
					this.m_boost6hResourceAssignBeforeComplete6h = 2;
					this.m_ptrboosttimer = null;
					// Re-enables the boost button only for resource rooms, using the time
					// remaining on the room's own tile timer.
					ResourceRoom __roomptr = (this.m_ptrICurrentRoom as ResourceRoom);
					if(__roomptr != null)
					{
						float timeRemaining = __roomptr.GetTileTimer().GetTimeRemaining();
						UIController.GetSharedInstance().setBoostRoomButtonEnable(true, timeRemaining);
						
					}
				}
				break;
			}
			// Subscribed in RegisterEvents, but this case does nothing.
			case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP:
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// The icon is parented under the "Room" child when one exists. If there is none, the icon
	/// stays unparented and its local position and scale apply in world space.
	/// </summary>
	private void SpawnTrainingIcon(Tile tileptr)
	{
		GameObject gameobj = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/Powers/TrainingIcon");
		
		if (tileptr.m_pGameObjectPtr.transform.FindChild("Room") != null)
		{
			gameobj.transform.parent = tileptr.m_pGameObjectPtr.transform.FindChild("Room").transform;
		}
		
		gameobj.transform.localPosition = new Vector3(0.34f, .27f, -1.0f);  
		gameobj.transform.localScale = new Vector3(.2f, .3f, 1.0f);
		
	}
	
}
