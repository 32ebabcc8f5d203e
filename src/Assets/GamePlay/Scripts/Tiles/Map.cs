using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The ship grid: the Tiles made from the grid data, the rooms placed on them and the answers about both.
public class Map : IEventListener
{
	public enum MMState
	{
		NONE = 0,
		MAP_NORMAL,
		MAP_ZOOMOUT,
	}

	public static int                   ROOM_IDENTIFIER        = 0;
	/// <summary>
	/// Tile key (GetTileKey) to the tile's index in m_pszTileArray.
	/// </summary>
	public static Dictionary<int, int>  m_tileIndexDictionary  = new Dictionary<int, int>();
	public static List<Tile>            m_pszTileArray         = new List<Tile>();
	public static Hashtable             m_pszRoomcount         = new Hashtable();   // room code -> count of that room on the ship
	public static GameObject            g_sMapRootObject       = null;
	public static bool                  g_benableRoomMove      = false;

	// The room code that the next generated room is built from, the tiles the player picked.
	private static string               s_szRoomId             = string.Empty;
	private static Tile                 s_ptrClickedTile       = null;
	private static Tile                 s_ptrTileforRoomPlace  = null;
	private static Tile                 s_ptrTiletoMove        = null;

	private static Map                  s_sharedInstance       = null;

	public MMState                      m_state                = MMState.NONE;
	public List<ShipCapabilities>       m_pszCurrentShipCapabilities = new List<ShipCapabilities>();

	private bool                        m_bIsLoading           = false;
	private int                         m_iNextUpgradeLevel    = 0;
	private bool                        m_bMovingTileClicked   = false;
	private Dictionary<string, Hashtable> m_hashAvatarTrainingInfo = new Dictionary<string, Hashtable>();

	public const int ROW_OF_LIFT_LOBBY = 31;

	/// <summary>
	/// Made on first use; its events are registered once, when it is made.
	/// </summary>
	public static Map GetSharedInstance()
	{
		if (s_sharedInstance == null)
		{
			s_sharedInstance = new Map();
			s_sharedInstance.RegisterEvents();
		}
		return s_sharedInstance;
	}

	#region Life
	// Makes the ship's grid from the grid cells the game data holds ("grid R,C" in MainDriver's g_hashGridInfo)
	// under the scene's MapRootObject, then tells the game the map is made and ready.
	public void Init()
	{
		// Once tiles exist, Init does nothing; Destroy empties the list so the map can be made
		// again.
		if (m_pszTileArray.Count > 0)
		{
			return;
		}
		// The root already set is used first, then the scene's MapRootObject, and a new one only
		// if neither exists.
		GameObject root = g_sMapRootObject != null ? g_sMapRootObject : GameObject.Find("MapRootObject");
		if (root == null)
		{
			root = new GameObject("MapRootObject");
		}
		// The ship's expansions bought so far (the session's ExpansionCount, 1 for a new ship).
		object expansions = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["ExpansionCount"];
		// A session without ExpansionCount counts as 1.
		MapExpansions.GetSharedInstance().ExpansionCount = expansions != null ? System.Convert.ToInt32(expansions) : 1;
		MapExpansions.GetSharedInstance().LoadExpansionLevelData(MapExpansions.GetSharedInstance().ExpansionCount);
		List<GridInfo> cells = new List<GridInfo>();
		foreach (object cell in MainDriver.GetSharedInstance().g_hashGridInfo.Values)
		{
			// Entries that are not Hashtables are skipped.
			if (cell is Hashtable)
			{
				cells.Add(new GridInfo((Hashtable)cell));
			}
		}
		// Cells are sorted by row, then column, so tile indexes follow reading order: (0,0), (0,1)
		// … then (1,0).
		cells.Sort((a, b) => a.row != b.row ? a.row.CompareTo(b.row) : a.col.CompareTo(b.col));
		CreateMap(cells, root);
		// Both events fire only after every tile and path link exists.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MAP_CREATED);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MAP_READY);
	}

	// Each frame every tile updates its room (timers bars, collections), and the room counts follow the placed rooms.
	public void Update()
	{
		for (int i = 0; i < m_pszTileArray.Count; i++)
		{
			if (m_pszTileArray[i] != null)
			{
				m_pszTileArray[i].Update();
			}
		}
		// Counts are rebuilt every frame, after the tiles update.
		RecountRooms();
	}

	// m_pszRoomcount: how many rooms of each code the ship has placed; the ship's capabilities follow them.
	public void RecountRooms()
	{
		// The table is cleared and rebuilt, so a count never carries over from a room that has
		// gone.
		m_pszRoomcount.Clear();
		foreach (Tile tile in m_pszTileArray)
		{
			// Only tiles with a room type and a non-empty code count.
			if (tile != null && tile.GetRoomType() != Tile.ERoomType.None && tile.m_RoomData != null && !string.IsNullOrEmpty(tile.m_RoomData.roomCode))
			{
				AddRoomCount(tile.m_RoomData.roomCode, 1);
			}
		}
		UpdateShipCapabilities();
	}

	// The ship's capabilities in effect: of the game's capabilities, those whose requirement is met — none named,
	// the player's ship, or a room of that code on the ship at the required level.
	public void UpdateShipCapabilities()
	{
		List<ShipCapabilities> all = UIController.GetSharedInstance().m_pszShipCapabilites;
		List<ShipCapabilities> current = new List<ShipCapabilities>();
		string shipCode = null;
		Hashtable hud = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
		if (hud != null && hud["shipCode"] != null)
		{
			shipCode = hud["shipCode"].ToString();
		}
		foreach (ShipCapabilities capability in all)
		{
			string requirement = capability.requirement != null ? capability.requirement.Trim() : string.Empty;
			// If the HUD has no shipCode, shipCode stays null and only the other two tests can
			// pass.
			if (requirement.Length == 0 || requirement == shipCode || RoomAtLevel(requirement, capability.roomLevelRequirement))
			{
				current.Add(capability);
			}
		}
		// The same list object is kept: it is refilled only when the count or any entry in order
		// differs, so holders of the list see the new contents.
		bool changed = current.Count != m_pszCurrentShipCapabilities.Count;
		for (int i = 0; !changed && i < current.Count; i++)
		{
			changed = current[i] != m_pszCurrentShipCapabilities[i];
		}
		if (changed)
		{
			m_pszCurrentShipCapabilities.Clear();
			m_pszCurrentShipCapabilities.AddRange(current);
		}
	}

	private bool RoomAtLevel(string roomCode, int level)
	{
		// A code with no count can't have a room at any level.
		if (!m_pszRoomcount.ContainsKey(roomCode))
		{
			return false;
		}
		foreach (Tile tile in m_pszTileArray)
		{
			// Rooms still under construction don't satisfy a level requirement.
			if (tile != null && tile.m_RoomData != null && tile.m_RoomData.roomCode == roomCode
			    && tile.getTileState() != Tile.ETileState.Constructing && tile.getUpgradeLevel() >= level)
			{
				return true;
			}
		}
		return false;
	}

	public void Destroy()
	{
		foreach (Tile tile in m_pszTileArray)
		{
			if (tile != null)
			{
				tile.Destroy();
			}
		}
		m_pszTileArray.Clear();
		m_tileIndexDictionary.Clear();
		m_pszRoomcount.Clear();
		m_hashAvatarTrainingInfo.Clear();
		s_ptrClickedTile = null;
		s_ptrTileforRoomPlace = null;
		s_ptrTiletoMove = null;
		m_state = MMState.NONE;
		g_benableRoomMove = false;
	}
	#endregion

	#region Grid
	// The key of a tile in m_tileIndexDictionary: the row and the column written with two digits each
	// (a neighbour's column or row of -1 gives a key no tile has).
	public static int GetTileKey(int row, int col)
	{
		// Keys stay unique only while columns are within 0..99: row 3, column 12 gives 312, but
		// (1, 100) and (2, 0) would both give 200.
		return row * 100 + col;
	}

	public static int getIndexfromRowandColumn(int row, int col)
	{
		int key = GetTileKey(row, col);
		if (m_tileIndexDictionary.ContainsKey(key))
		{
			return m_tileIndexDictionary[key];
		}
		// -1 means no tile at that cell.
		return -1;
	}

	// Makes the tiles of the grid (one GridInfo per cell) under the map root, and links the walkable ones for the path finder.
	public void CreateMap(List<GridInfo> gridData, GameObject mapRoot)
	{
		// Loading stays true for the whole build.
		m_bIsLoading = true;
		g_sMapRootObject = mapRoot;
		// Tiles go under a "Tiles" child when the root has one, else straight under the root.
		Transform tilesRoot = mapRoot.transform.FindChild("Tiles");
		GameObject tilesRootObject = tilesRoot != null ? tilesRoot.gameObject : mapRoot;

		// Sizes not set yet default to 125 by 110.
		if (Tile.g_fTileWidth <= 0)
		{
			Tile.g_fTileWidth = 125f;
		}
		if (Tile.g_fTileHeight <= 0)
		{
			Tile.g_fTileHeight = 110f;
		}

		foreach (GridInfo cell in gridData)
		{
			// Rows run downward: row 2, column 3 sits at (375, -220, 0).
			Vector3 pos = new Vector3(cell.col * Tile.g_fTileWidth, -cell.row * Tile.g_fTileHeight, 0f);
			// A cell of an expansion not bought yet is an Expand tile.
			int type = cell.ExpansionLevel > MapExpansions.GetSharedInstance().Expansionlevel ? (int)Tile.ETileType.Expand : cell.TypeofRoom;
			AddTile(new Tile(cell.row, cell.col, type, tilesRootObject, pos), type);
		}
		// Links are made after all tiles exist, since neighbours are found by key.
		LinkPathNodes();
		SetViewDragBounds();
		m_bIsLoading = false;
	}

	// The ship view's drag pans no further than the map's outer tiles (the top, bottom, left and right ones).
	private void SetViewDragBounds()
	{
		foreach (Tile tile in m_pszTileArray)
		{
			// Boundary tiles and tiles without an object don't set the pan limits.
			if (tile == null || tile.getTileGameObject() == null || tile.getTileType() == Tile.ETileType.Boundary)
			{
				continue;
			}
			Vector3 pos = tile.getPosition();
			if (ViewDrag.m_TileTop == null || pos.y > ViewDrag.m_TileTop.getPosition().y) ViewDrag.m_TileTop = tile;
			if (ViewDrag.m_TileBot == null || pos.y < ViewDrag.m_TileBot.getPosition().y) ViewDrag.m_TileBot = tile;
			if (ViewDrag.m_TileLeft == null || pos.x < ViewDrag.m_TileLeft.getPosition().x) ViewDrag.m_TileLeft = tile;
			if (ViewDrag.m_TileRight == null || pos.x > ViewDrag.m_TileRight.getPosition().x) ViewDrag.m_TileRight = tile;
		}
	}

	public void AddTile(Tile tile, int tileType)
	{
		int key = GetTileKey(tile.getRow(), tile.getCol());
		tile.setTileType((Tile.ETileType)tileType);
		// A tile with an object that is still Invalid becomes Walkable.
		if (tile.getTileGameObject() != null && tile.getTileState() == Tile.ETileState.Invalid)
		{
			tile.setTileStateafterMove(Tile.ETileState.Walkable);
		}
		// Lift tiles get no door.
		if (tile.getTileGameObject() != null && tileType != (int)Tile.ETileType.Lift)
		{
			// The tile's door stands at its left wall; crew walking through it open it (Avatar.CheckAndPlayNextDoorAnim).
			GameObject door = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/Door1");
			door.transform.parent = tile.getTileGameObject().transform;
			door.transform.localPosition = new Vector3(-Tile.g_fTileWidth / 2f, 0f, 0f);
			// The door is 20 wide and one tile high.
			door.transform.localScale = new Vector3(20f, Tile.g_fTileHeight, 1f);
			tile.SetDoor(door);
		}
		// A tile's index is its place in the list. A second tile at the same row and column takes
		// over the key, but both stay in the list.
		tile.setIndex(m_pszTileArray.Count);
		m_tileIndexDictionary[key] = m_pszTileArray.Count;
		m_pszTileArray.Add(tile);
	}

	// Each tile with an object gets a PathNode; neighbours are the tiles beside it in its row,
	// and the lifts above and below a lift.
	public void LinkPathNodes()
	{
		foreach (Tile tile in m_pszTileArray)
		{
			if (tile == null || tile.getTileGameObject() == null)
			{
				continue;
			}
			PathNode node = tile.getPathNode();
			if (node == null)
			{
				node = tile.getTileGameObject().GetComponent<PathNode>();
				if (node == null)
				{
					node = tile.getTileGameObject().AddComponent<PathNode>();
				}
				node.tile = tile;
				tile.setPathNode(node);
			}
			// Neighbours are cleared first, so relinking after an expansion adds no duplicates.
			node.neighbours.Clear();
		}
		foreach (Tile tile in m_pszTileArray)
		{
			if (tile == null || tile.getPathNode() == null)
			{
				continue;
			}
			// Left and right link between any tiles with nodes; up and down link only lift to
			// lift. Each tile adds only its own outgoing links.
			Link(tile, tile.getRow(), tile.getCol() - 1, false);
			Link(tile, tile.getRow(), tile.getCol() + 1, false);
			Link(tile, tile.getRow() - 1, tile.getCol(), true);
			Link(tile, tile.getRow() + 1, tile.getCol(), true);
		}
	}

	private void Link(Tile tile, int row, int col, bool vertical)
	{
		int index = getIndexfromRowandColumn(row, col);
		if (index < 0)
		{
			return;
		}
		Tile other = m_pszTileArray[index];
		// Tiles without an object have no path node and are never neighbours.
		if (other == null || other.getPathNode() == null)
		{
			return;
		}
		if (vertical && (tile.getTileType() != Tile.ETileType.Lift || other.getTileType() != Tile.ETileType.Lift))
		{
			return;
		}
		tile.getPathNode().neighbours.Add(other.getPathNode());
	}

	public bool GetLoading()
	{
		return m_bIsLoading;
	}

	public void SetLoading(bool isLoading)
	{
		m_bIsLoading = isLoading;
	}
	#endregion

	#region Picked tiles
	public static string GetRoomId()
	{
		return s_szRoomId;
	}

	public static void SetRoomId(string roomCode)
	{
		s_szRoomId = roomCode;
	}

	public static Tile GetClickedTile()
	{
		return s_ptrClickedTile;
	}

	public static void SetClickedTile(Tile tile)
	{
		s_ptrClickedTile = tile;
	}

	public static Tile GetTileforRoomPlace()
	{
		return s_ptrTileforRoomPlace;
	}

	public static void SetTileforRoomPlace(Tile tile)
	{
		s_ptrTileforRoomPlace = tile;
	}

	public static Tile GetTiletoMove()
	{
		return s_ptrTiletoMove;
	}

	public static void SetTiletoMove(Tile tile)
	{
		s_ptrTiletoMove = tile;
	}

	// The tile under a screen point: the one whose collider the ray from the main camera hits first on the tile layers.
	public static Tile GetTilePtrForTouch(Vector3 screenPos)
	{
		if (Camera.main == null)
		{
			return null;
		}
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		RaycastHit hit;
		// No hit gives null. A hit that matches no tile also gives null, and the clicked tile is
		// set only on a match.
		if (!Physics.Raycast(ray, out hit, Mathf.Infinity, Tile.TileLayerMask()) || hit.collider == null)
		{
			return null;
		}
		foreach (Tile tile in m_pszTileArray)
		{
			if (tile != null && tile.getTileGameObject() != null && tile.IsTouched(hit.collider))
			{
				s_ptrClickedTile = tile;
				return tile;
			}
		}
		return null;
	}

	// The moving tile was tapped: the next tap places it, and room moves stop until then.
	public void SetMovingTileClick()
	{
		// This toggles. It has effect only while the tile to move is Moving; otherwise both flags
		// go off.
		m_bMovingTileClicked = !m_bMovingTileClicked;
		if (s_ptrTiletoMove != null && s_ptrTiletoMove.getTileState() == Tile.ETileState.Moving)
		{
			g_benableRoomMove = m_bMovingTileClicked;
		}
		else
		{
			g_benableRoomMove = false;
			m_bMovingTileClicked = false;
		}
	}

	// The room code of a tile: its room's code, else the name of the frame its room sprite shows ("o1922" or "o1922_...").
	public static string GetRoomCodefromOTFrameName(Tile tile)
	{
		if (tile == null)
		{
			return string.Empty;
		}
		if (tile.m_RoomData != null && !string.IsNullOrEmpty(tile.m_RoomData.roomCode))
		{
			return tile.m_RoomData.roomCode;
		}
		GameObject room = tile.GetRoomGameObject();
		if (room != null && room.GetComponent<OTSprite>() != null)
		{
			string frameName = room.GetComponent<OTSprite>().frameName;
			if (!string.IsNullOrEmpty(frameName))
			{
				// The code ends at the first '_', '.' or ' ': "o1922_a" gives "o1922". A name that
				// starts with one of these stays whole.
				int cut = frameName.IndexOfAny(new char[] { '_', '.', ' ' });
				return cut > 0 ? frameName.Substring(0, cut) : frameName;
			}
		}
		return string.Empty;
	}
	#endregion

	#region Placing and moving rooms
	// The kind of room (the Room class Tile.GenerateRoom makes) that a room's data stands for.
	public static Tile.ERoomType RoomTypeOf(BaseRoom info)
	{
		// Tests run in this order and the first match wins.
		if (info is ResourceRoomInfo) return Tile.ERoomType.ResourceRoom;
		if (info is CrewRoomInfo) return Tile.ERoomType.CrewRoom;
		if (info is TrainingRoomInfo) return Tile.ERoomType.TrainingRoom;
		if (info is TraitRoomInfo) return Tile.ERoomType.TraitRoom;
		if (info is BoostRoomInfo) return Tile.ERoomType.BoostRoom;
		if (info is MedicalRoomInfo) return Tile.ERoomType.MedicalRoom;
		if (info is ExamsRoomInfo) return Tile.ERoomType.ExamRoom;
		if (info is StarBaseRoomInfo) return Tile.ERoomType.StarBaseRoom;
		if (info is VIPRoomInfo) return Tile.ERoomType.VIPRoom;
		return Tile.ERoomType.None;
	}

	// The room's picture on the tile: a sprite named "Room" showing the room code's frame.
	private static GameObject CreateRoomObject(Tile tile, string roomCode)
	{
		GameObject room = OT.CreateObject(OTObjectType.Sprite);
		room.name = "Room";
		OTSprite sprite = room.GetComponent<OTSprite>();
		// The room uses the tile's sprite container when the tile has one.
		if (tile.getTileOTSprite() != null)
		{
			sprite.spriteContainer = tile.getTileOTSprite().spriteContainer;
		}
		sprite.frameName = roomCode;
		room.layer = tile.getTileGameObject().layer;
		tile.SetRoomGameObject(room);
		// Position and scale are set after the room is given to the tile.
		room.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		room.transform.localScale = Vector3.one;
		// A lifted room (draggable) is dragged by the touch: the ship view stays still meanwhile.
		sprite.onDragStart = delegate { EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_DRAGANDZOOM); };
		// Drag start turns the ship view's drag and zoom off; DropRoom always turns them back on.
		sprite.onDragEnd = DropRoom;
		return room;
	}

	// The dragged room let go: an empty tile under the touch takes it as a tap would; else it goes back onto its tile.
	private static void DropRoom(OTObject room)
	{
		// Uses the touch point where the room is let go.
		Tile tile = GetTilePtrForTouch(Input.mousePosition);
		if (tile != null && tile.getTileState() == Tile.ETileState.Walkable && tile.getTileType() == Tile.ETileType.Empty)
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SWAPTILE_AFTER_EMPTYTILE_CLICK, tile);
		}
		// The room snaps back to the spot on whichever tile holds it after the event.
		room.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
	}

	// Places a room of that code on the tile and starts building it (or, restoring a saved room, puts it in the saved state).
	public bool PlaceRoom(Tile tile, string roomCode, Tile.ETileState state = Tile.ETileState.Constructing)
	{
		BaseRoom info = UIController.GetSharedInstance().GetBaseRoom(roomCode);
		// A null tile, an unknown code or a tile without an object returns false with nothing
		// changed.
		if (tile == null || info == null || tile.getTileGameObject() == null)
		{
			return false;
		}
		Tile.ERoomType roomType = RoomTypeOf(info);
		if (roomType == Tile.ERoomType.None)
		{
			return false;
		}
		SetRoomId(roomCode);
		CreateRoomObject(tile, roomCode);
		tile.SetRoomType(roomType);
		// Every placed room kind gets tile type ResourceRoom; the room type tells them apart.
		tile.setTileType(Tile.ETileType.ResourceRoom);
		tile.setTileState(state);
		s_ptrClickedTile = tile;
		// Counts and capabilities follow the new room at once.
		RecountRooms();
		return true;
	}

	// Moves the room of one tile onto an empty tile: its picture, data, room, timers, crew and state go over,
	// and the tile it leaves is empty and walkable again.
	public bool MoveRoom(Tile from, Tile to)
	{
		// The move is refused for the same tile, a tile without a room, or a target that is not
		// Empty.
		if (from == null || to == null || from == to || from.m_ptrICurrentRoom == null || to.getTileType() != Tile.ETileType.Empty)
		{
			return false;
		}
		// A lifted room returns to the state it had before lifting; otherwise it keeps its own
		// state.
		Tile.ETileState state = from.getTileState() == Tile.ETileState.Moving ? m_eStateBeforeMove : from.getTileState();

		GameObject room = from.GetRoomGameObject();
		if (room != null)
		{
			to.SetRoomGameObject(room);
			to.SetTileasDrag(false);
			room.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			// The old tile no longer holds the room's picture.
			from.m_ptrRoomPlaced = null;
		}
		to.m_RoomData = from.m_RoomData;
		to.m_HotSpots = from.m_HotSpots;
		to.m_ptrICurrentRoom = from.m_ptrICurrentRoom;
		// The room's own back reference follows it to the new tile.
		to.m_ptrICurrentRoom.m_ptrITile = to;
		to.timeToconstruct = from.timeToconstruct;
		to.timeToupgrade = from.timeToupgrade;
		to.timeTorepair = from.timeTorepair;
		to.timeTotrain = from.timeTotrain;
		to.m_ptrboosttimer = from.m_ptrboosttimer;
		to.setUpgradeLevel(from.getUpgradeLevel());
		to.SetRoomType(from.GetRoomType());
		to.setTileType(from.getTileType());
		Avatar crew = from.getAssignedAvatar();
		to.setAssignedCrew(crew);
		to.setTileStateafterMove(state);

		// The old tile is cleared only after everything has been copied to the new one.
		from.m_RoomData = null;
		from.m_HotSpots = null;
		from.m_ptrICurrentRoom = null;
		from.timeToconstruct = null;
		from.timeToupgrade = null;
		from.timeTorepair = null;
		from.timeTotrain = null;
		from.m_ptrboosttimer = null;
		from.setAssignedCrew(null);
		from.SetRoomType(Tile.ERoomType.None);
		from.setTileType(Tile.ETileType.Empty);
		from.setTileStateafterMove(Tile.ETileState.Walkable);
		from.m_bIsMovable = false;

		s_ptrTiletoMove = to;
		s_ptrClickedTile = to;
		ChangeDoorStripCode(to.getTileGameObject().transform.FindChild("Door1(Clone)"), to, true);
		SetSortingLayer(false);
		// Both tiles are saved: the emptied one and the one that now holds the room.
		SessionManager.SharedInstance().AddPlacedObject(from);
		SessionManager.SharedInstance().AddPlacedObject(to);
		// Training entries that point at the old tile are moved to the new one.
		foreach (Hashtable info in m_hashAvatarTrainingInfo.Values)
		{
			if (info["tile"] as Tile == from)
			{
				info["tile"] = to;
			}
		}
		RecountRooms();
		return true;
	}

	/// <summary>
	/// Used when a Moving tile's state was never saved by EVENT_ROOMMOVE_START.
	/// </summary>
	private Tile.ETileState m_eStateBeforeMove = Tile.ETileState.Occupied;

	// The room place popup: the room's name and what building it costs, with YES (EVENT_ROOMPLACEPOPUPPANEL_CLICKYES) and NO.
	private void AskToPlaceRoom(string roomCode)
	{
		BaseRoom info = UIController.GetSharedInstance().GetBaseRoom(roomCode);
		if (info == null)
		{
			return;
		}
		Cost cost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(roomCode, HUDdisplay.GetCurrentLevel()).cost;
		// A room the player can't afford is refused with the game's own popup.
		if (!HUDdisplay.CheckCostValues(cost.command, cost.research, cost.power, cost.badges, cost.fleetBadges))
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(30);
			return;
		}
		// A room but crew quarters (which build themselves) needs a free crew member to build it.
		if (roomCode != "o1922" && CharacterControl.SharedInstance().GetFreeCrewAvatarList().Count == 0)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(10);
			return;
		}
		string price = string.Empty;
		// Only non-zero amounts are listed: 500 command and 20 badges give "500 command 20
		// dilithium".
		if (cost.command > 0) price += cost.command + " command ";
		if (cost.research > 0) price += cost.research + " research ";
		if (cost.power > 0) price += cost.power + " power ";
		if (cost.badges > 0) price += cost.badges + " dilithium ";
		UIController.GetSharedInstance().GetPopupSharedInstance().CreateRoomPlacePopup("Build " + info.roomLabel + " here?", price.Trim(), info.roomLabel, roomCode);
	}

	// The price the open speed-up popup quoted (its data's "dil"): what its YES pays, once the speed-up has ended the timer.
	public static string g_sQuotedSpeedUpPrice = "0";

	// A room's speed-up button (id 0: its construction, 2: its upgrade): the popup asks whether to finish it now for the dilithium
	// its remaining time costs; YES calls the speed-up answer of that id. A player without that dilithium is refused.
	private void AskToSpeedUpRoom(Hashtable values)
	{
		// id and dil must be present and parse as ints, or this throws. Ids other than 0 and 2 are
		// ignored.
		int id = int.Parse(values["id"].ToString());
		if (id != 0 && id != 2)
		{
			return;
		}
		if (int.Parse(values["dil"].ToString()) > HUDdisplay.g_iDilithium)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Please purchase more Dilithium to proceed further.");
			return;
		}
		// Without roomId, the code comes from the tile's room frame.
		string roomCode = values["roomId"] != null ? values["roomId"].ToString() : GetRoomCodefromOTFrameName((Tile)values["tile"]);
		BaseRoom info = UIController.GetSharedInstance().GetBaseRoom(roomCode);
		string roomName = info != null ? info.roomLabel : roomCode;
		string what = id == 0 ? "building" : "upgrading";
		// Stored before the popup opens, so YES pays the price that was shown.
		g_sQuotedSpeedUpPrice = values["dil"].ToString();
		UIController.GetSharedInstance().GetPopupSharedInstance().CreateRoomConstructionSpeedUpPopup("Finish " + what + " " + roomName + " now?", values["dil"] + " dilithium", roomName, roomCode, id);
	}

	// The player said yes: the room's cost is paid, the room goes on the tile under construction, and the free crew
	// member nearest to it walks there to build it (crew quarters build themselves).
	public bool BuildRoom(Tile tile, string roomCode)
	{
		// The cost is read before placing, and charged only if placing succeeds.
		Cost cost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(roomCode, HUDdisplay.GetCurrentLevel()).cost;
		if (!PlaceRoom(tile, roomCode))
		{
			return false;
		}
		HUDdisplay.ChangeCostValues(false, cost.command, cost.research, cost.power, cost.badges, 0, cost.fleetBadges);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCORE_UPDATE, tile);
		// o1922 gets no builder.
		if (roomCode != "o1922")
		{
			Avatar builder = CharacterControl.SharedInstance().SetClosestFreeCrewMemberOnPath(tile);
			if (builder != null)
			{
				tile.setAssignedCrew(builder);
			}
		}
		SessionManager.SharedInstance().AddPlacedObject(tile);
		return true;
	}

	// A room's construction timer ended with its builder there: the room is ready, its builder goes home,
	// and crew quarters bring the crew they house aboard.
	private void RoomBuilt(Tile tile)
	{
		RemoveRoomBit(tile, "Construct");
		tile.setTileState(Tile.ETileState.Occupied);
		Avatar builder = tile.getAssignedAvatar();
		// The builder is released only if it is still busy.
		if (builder != null && CharacterControl.SharedInstance().CheckisCrewbusy(builder))
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_UNASSIGNED, builder);
		}
		CrewRoomInfo quarters = tile.m_RoomData as CrewRoomInfo;
		if (quarters != null)
		{
			// One new crew member per populationadded, at this tile.
			for (int i = 0; i < quarters.populationadded; i++)
			{
				CharacterControl.SharedInstance().InitAvatar(tile, EAvatarRole.CREW, "default");
			}
		}
		RecountRooms();
	}

	// The upgrade button was paid: the room's upgrade timer of its next level starts and a free crew member walks there.
	public void StartRoomUpgrade(Tile tile)
	{
		if (tile.m_ptrICurrentRoom == null)
		{
			return;
		}
		Cost next = RoomCostHelper.GetSharedInstance().GetCurrentUpgradeCost(GetRoomCodefromOTFrameName(tile), tile.getUpgradeLevel());
		// The timer takes the time of the upgrade cost for the room's current level.
		tile.m_ptrICurrentRoom.RoomUpgrading(next.time);
		tile.setTileState(Tile.ETileState.Upgrading);
		Avatar worker = CharacterControl.SharedInstance().SetClosestFreeCrewMemberOnPath(tile);
		if (worker != null)
		{
			tile.setAssignedCrew(worker);
		}
	}

	// The upgrade timer ended: the room is one level up and its worker goes home.
	private void RoomUpgraded(Tile tile)
	{
		RemoveRoomBit(tile, "Upgrade");
		// The level goes up only when the timer ends.
		tile.setUpgradeLevel(tile.getUpgradeLevel() + 1);
		tile.setTileState(Tile.ETileState.Occupied);
		Avatar worker = tile.getAssignedAvatar();
		if (worker != null && CharacterControl.SharedInstance().CheckisCrewbusy(worker))
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_UNASSIGNED, worker);
		}
	}

	/// <summary>
	/// A tile without a Room child, or a room without that bit, is left as it is.
	/// </summary>
	private static void RemoveRoomBit(Tile tile, string bitName)
	{
		Transform room = tile.getTileGameObject().transform.FindChild("Room");
		Transform bit = room != null ? room.FindChild(bitName) : null;
		if (bit != null)
		{
			Object.Destroy(bit.gameObject);
		}
	}

	/// <summary>
	/// Keep this list and UnRegisterEvents' list the same.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_EMPTYROOMCLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ENABLE_ROOMMOVE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMMOVE_START, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SWAPTILE_AFTER_EMPTYTILE_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMMOVE_CLOSE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_COLLECT_RESOURCES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERTRAINING_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_PERSONNELROOMSCROLL_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMCONSTRUCTION_COMPLETE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMUPGRADATION_COMPLETE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOM_ASSIGN_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_CONSTRUCTIONPANEL, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ROOMDESTRUCTION, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_EXPAND, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EMPTYROOMCLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ENABLE_ROOMMOVE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMMOVE_START, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SWAPTILE_AFTER_EMPTYTILE_CLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMMOVE_CLOSE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_COLLECT_RESOURCES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERTRAINING_CLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PERSONNELROOMSCROLL_CLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMCONSTRUCTION_COMPLETE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMUPGRADATION_COMPLETE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOM_ASSIGN_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_CONSTRUCTIONPANEL, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ROOMDESTRUCTION, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_EXPAND, this);
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
		case EventId.EVENT_EMPTYROOMCLICK:
			// An empty tile was tapped: the room the player picks next goes there.
			if (data is Tile)
			{
				s_ptrTileforRoomPlace = (Tile)data;
				s_ptrClickedTile = (Tile)data;
			}
			break;
		case EventId.EVENT_PERSONNELROOMSCROLL_CLICK:
		{
			// A room picked in the room store: the player is asked to build it on the empty tile tapped before.
			Hashtable values = data as Hashtable;
			// Needs an empty tile tapped before that is still empty. The store's flags are strings
			// compared exactly: "True", "False".
			if (values != null && values["roomId"] != null && s_ptrTileforRoomPlace != null
			    && s_ptrTileforRoomPlace.getTileType() == Tile.ETileType.Empty)
			{
				// The item's lock state as the store shows it: the holodeck, locked until the game's Facebook page is liked
				// or it is unlocked with dilithium, asks with its popup; a room over its limit, or of a level not reached, is refused.
				if ("o1925".Equals(values["roomId"]) && RoomScreenInfo.g_bisdisplayLike)
				{
					UIController.GetSharedInstance().GetPopupSharedInstance().CreateHolodeckPopup();
				}
				else if ("True".Equals(values["maxlimitenable"]))
				{
					UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(11);
				}
				else if ("False".Equals(values["itemenable"]))
				{
					UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(15, UnlockingScrollItems.GetUnlockLevelforScrollItems(values["roomId"].ToString()));
				}
				else
				{
					AskToPlaceRoom(values["roomId"].ToString());
				}
			}
			break;
		}
		case EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES:
		{
			Hashtable values = data as Hashtable;
			if (values != null && values["roomId"] != null && s_ptrTileforRoomPlace != null
			    && s_ptrTileforRoomPlace.getTileType() == Tile.ETileType.Empty)
			{
				// The ship tutorial's room-building step ends when the room is placed.
				if (BuildRoom(s_ptrTileforRoomPlace, values["roomId"].ToString()) && MainDriver.g_bIsShipTutorialRunning)
				{
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
				}
			}
			break;
		}
		case EventId.EVENT_ROOMCONSTRUCTION_COMPLETE:
			if (data is Hashtable && ((Hashtable)data)["tile"] is Tile)
			{
				RoomBuilt((Tile)((Hashtable)data)["tile"]);
			}
			break;
		case EventId.EVENT_INITATE_ROOMUPGRADE:
			if (data is Hashtable && ((Hashtable)data)["tile"] is Tile)
			{
				StartRoomUpgrade((Tile)((Hashtable)data)["tile"]);
			}
			break;
		case EventId.EVENT_ROOMUPGRADATION_COMPLETE:
			if (data is Hashtable && ((Hashtable)data)["tile"] is Tile)
			{
				RoomUpgraded((Tile)((Hashtable)data)["tile"]);
			}
			break;
		case EventId.EVENT_ROOM_ASSIGN_YES:
			// The move menu's assign button: the clicked idle resource room gets a crew member to work it.
			if (s_ptrClickedTile != null && s_ptrClickedTile.m_ptrICurrentRoom is ResourceRoom && s_ptrClickedTile.getTileState() == Tile.ETileState.Occupied)
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGN_ROOM, s_ptrClickedTile);
			}
			break;
		case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP:
			if (data is Hashtable && ((Hashtable)data)["tile"] is Tile)
			{
				AskToSpeedUpRoom((Hashtable)data);
			}
			break;
		case EventId.EVENT_ENABLE_ROOMMOVE:
		// Both make the tile the clicked tile, the tile to move and the place target.
		case EventId.EVENT_COLLECT_RESOURCES:
			if (data is Tile)
			{
				s_ptrClickedTile = (Tile)data;
				s_ptrTiletoMove = (Tile)data;
				s_ptrTileforRoomPlace = (Tile)data;
			}
			break;
		case EventId.EVENT_ASSIGNMENT_ACTIONTYPE_EXPAND:
			// An expansion bought: the Expand tiles of the cells up to its level open as their grid data has them.
			foreach (object cell in MainDriver.GetSharedInstance().g_hashGridInfo.Values)
			{
				// Unlike Init, every entry here is cast to Hashtable, and expansionLevel must be a
				// boxed int.
				GridInfo grid = new GridInfo((Hashtable)cell);
				Tile tile = Tile.getTilePtr(grid.row, grid.col);
				if (tile != null && tile.getTileType() == Tile.ETileType.Expand && grid.ExpansionLevel <= (int)((Hashtable)data)["expansionLevel"])
				{
					tile.setTileType((Tile.ETileType)grid.TypeofRoom);
				}
			}
			// Relinked so opened tiles join the paths.
			LinkPathNodes();
			break;
		case EventId.EVENT_INITIATE_ROOMDESTRUCTION:
			// The deconstruction screen's yes: the room goes, its tile is free, and the counts and the session follow.
			if (data is Hashtable && ((Hashtable)data)["tile"] is Tile)
			{
				Tile tile = (Tile)((Hashtable)data)["tile"];
				tile.DestroyRoom();
				SessionManager.SharedInstance().AddPlacedObject(tile);
				RecountRooms();
			}
			break;
		case EventId.EVENT_SHOW_CONSTRUCTIONPANEL:
		case EventId.EVENT_OFFICERTRAINING_CLICK:
			if (data is Hashtable && ((Hashtable)data)["tile"] is Tile)
			{
				s_ptrClickedTile = (Tile)((Hashtable)data)["tile"];
				s_ptrTileforRoomPlace = s_ptrClickedTile;
			}
			break;
		case EventId.EVENT_ROOMMOVE_START:
			// The room lifts off its tile; the next empty tile tapped, or that it is dragged onto, takes it.
			if (data is Tile && ((Tile)data).getTileState() != Tile.ETileState.Moving)
			{
				// A tile already Moving is not lifted again, so its saved state is not overwritten
				// with Moving.
				s_ptrTiletoMove = (Tile)data;
				m_eStateBeforeMove = s_ptrTiletoMove.getTileState();
				s_ptrTiletoMove.setTileState(Tile.ETileState.Moving);
				g_benableRoomMove = true;
				m_bMovingTileClicked = true;
			}
			break;
		case EventId.EVENT_SWAPTILE_AFTER_EMPTYTILE_CLICK:
			// Only while moving is on; a successful move closes move mode.
			if (g_benableRoomMove && data is Tile && MoveRoom(s_ptrTiletoMove, (Tile)data))
			{
				g_benableRoomMove = false;
				m_bMovingTileClicked = false;
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMMOVE_CLOSE);
			}
			break;
		case EventId.EVENT_ROOMMOVE_CLOSE:
			// Moving ends; a room still lifted goes back down where it was.
			if (s_ptrTiletoMove != null && s_ptrTiletoMove.getTileState() == Tile.ETileState.Moving)
			{
				// Reached only for a room that was never moved.
				s_ptrTiletoMove.m_bIsMovable = false;
				s_ptrTiletoMove.SetTileasDrag(false);
				s_ptrTiletoMove.setTileStateafterMove(m_eStateBeforeMove);
				ChangeDoorStripCode(s_ptrTiletoMove.getTileGameObject().transform.FindChild("Door1(Clone)"), s_ptrTiletoMove, true);
				SetSortingLayer(false);
			}
			// Move mode ends whether or not a room was lifted.
			g_benableRoomMove = false;
			m_bMovingTileClicked = false;
			break;
		}
	}
	#endregion

	#region Rooms
	public void AddRoomCount(string roomCode, int delta)
	{
		// A count at zero or below removes the code, so ContainsKey means at least one.
		int count = m_pszRoomcount.ContainsKey(roomCode) ? (int)m_pszRoomcount[roomCode] : 0;
		count += delta;
		if (count > 0)
		{
			m_pszRoomcount[roomCode] = count;
		}
		else
		{
			m_pszRoomcount.Remove(roomCode);
		}
	}

	public List<Tile> GetTilesWithRoom()
	{
		return m_pszTileArray.FindAll(t => t != null && t.m_RoomData != null);
	}

	// The door strip of a tile follows the tile: in front of the rooms while it moves, back with them when placed.
	public void ChangeDoorStripCode(Transform door, Tile tile, bool isPlaced)
	{
		if (door == null)
		{
			return;
		}
		// The door shows when placed or while its tile moves.
		door.gameObject.SetActive(isPlaced || tile.getTileState() == Tile.ETileState.Moving);
		Vector3 local = door.localPosition;
		// z is 0 when placed and -0.2 otherwise.
		local.z = isPlaced ? 0f : -0.2f;
		door.localPosition = local;
	}

	// The door patches of the tile's room are drawn above the room (a room being built or moved) or with it.
	public void SetDoorPatchSortingLayer(bool isBehind, Tile tile)
	{
		if (tile == null || tile.getTileGameObject() == null)
		{
			return;
		}
		GameObject door = tile.GetDoor();
		if (door != null && door.GetComponent<Renderer>() != null)
		{
			door.GetComponent<Renderer>().sortingOrder = isBehind ? -1 : 1;
		}
	}

	// While a room moves, every room is drawn in the moving layer order so the moving one shows above them.
	public void SetSortingLayer(bool isMoving)
	{
		foreach (Tile tile in GetTilesWithRoom())
		{
			GameObject room = tile.GetRoomGameObject();
			if (room != null && room.GetComponent<Renderer>() != null)
			{
				// 10 only for the moving tile while isMoving; every other room gets 0.
				room.GetComponent<Renderer>().sortingOrder = (isMoving && tile.getTileState() == Tile.ETileState.Moving) ? 10 : 0;
			}
		}
	}

	private static readonly string[] BOOST_ROOMS = { "o1916", "o1917", "o1918", "o1919", "o1920", "o1881" };

	public static bool IsBoostRoomCode(string roomCode)
	{
		return System.Array.IndexOf(BOOST_ROOMS, roomCode) >= 0;
	}

	// The finished boost rooms beside the tile (left and right in its row).
	public List<Tile> GetBoostAroundTiles(Tile tile)
	{
		List<Tile> result = new List<Tile>();
		if (tile == null)
		{
			return result;
		}
		// Only the same row counts; tiles above and below are not checked.
		int[] cols = { tile.getCol() - 1, tile.getCol() + 1 };
		foreach (int col in cols)
		{
			int index = getIndexfromRowandColumn(tile.getRow(), col);
			if (index < 0)
			{
				continue;
			}
			Tile other = m_pszTileArray[index];
			// Rooms under construction or damaged don't boost.
			if (other != null && other.GetRoomType() == Tile.ERoomType.BoostRoom && other.getTileState() != Tile.ETileState.Constructing
			    && other.getTileState() != Tile.ETileState.Damaged)
			{
				result.Add(other);
			}
		}
		return result;
	}

	// Whether a boost room beside the tile boosts the resource that the tile's room makes.
	public bool isBesideBoostRoom(Tile tile)
	{
		// A room that isn't a resource room counts as boosted by any boost room beside it.
		if (!(tile.m_ptrICurrentRoom is ResourceRoom))
		{
			return GetBoostAroundTiles(tile).Count > 0;
		}
		RESOURCETYPE resource = ((ResourceRoom)tile.m_ptrICurrentRoom).getResourcetype();
		foreach (Tile boostTile in GetBoostAroundTiles(tile))
		{
			BoostRoom boost = boostTile.m_ptrICurrentRoom as BoostRoom;
			if (boost == null)
			{
				continue;
			}
			switch (boost.GetBoostType())
			{
			case BOOSTTYPE.COMMAND:
				if (resource == RESOURCETYPE.COMMAND) return true;
				break;
			case BOOSTTYPE.RESEARCH:
				if (resource == RESOURCETYPE.RESEARCH) return true;
				break;
			case BOOSTTYPE.POWER:
				if (resource == RESOURCETYPE.POWER) return true;
				break;
			case BOOSTTYPE.RESEARCHANDPOWER:
				if (resource == RESOURCETYPE.RESEARCH || resource == RESOURCETYPE.POWER) return true;
				break;
			case BOOSTTYPE.COMMANDANDPOWER:
				if (resource == RESOURCETYPE.COMMAND || resource == RESOURCETYPE.POWER) return true;
				break;
			case BOOSTTYPE.COMMANDANDRESEARCH:
				if (resource == RESOURCETYPE.COMMAND || resource == RESOURCETYPE.RESEARCH) return true;
				break;
			}
		}
		return false;
	}

	// A room can go up one level when the player's level reaches the level that the room's next upgrade needs;
	// that level is kept for GetnextUpgradeLevel.
	public bool CanUpgradetoNextlevel(string roomCode, Tile tile)
	{
		BaseRoom room = (tile != null && tile.m_ptrICurrentRoom != null) ? tile.m_ptrICurrentRoom.m_ptrIRoomInfo : null;
		if (room == null)
		{
			room = UIController.GetSharedInstance().GetBaseRoom(roomCode);
		}
		if (room == null || room.upgradeUnlocklevel == null || tile == null)
		{
			m_iNextUpgradeLevel = 0;
			return false;
		}
		// Upgrade unlock levels are indexed by level minus 1, so level 1 reads entry 0. Out of
		// range gives false and a next level of 0.
		int index = tile.getUpgradeLevel() - 1;
		if (index < 0 || index >= room.upgradeUnlocklevel.Count)
		{
			m_iNextUpgradeLevel = 0;
			return false;
		}
		m_iNextUpgradeLevel = room.upgradeUnlocklevel[index];
		return HUDdisplay.GetCurrentLevel() >= m_iNextUpgradeLevel;
	}

	public int GetnextUpgradeLevel()
	{
		return m_iNextUpgradeLevel;
	}

	// Whether an officer's story or an avatar's quick task is using the tile's room now.
	public bool CheckWhetherOfficerStoryorQuicktaskRunning(Tile tile)
	{
		foreach (Avatar avatar in CharacterControl.SharedInstance().m_pszAvatarList)
		{
			if (avatar == null)
			{
				continue;
			}
			if (avatar.GetQuickTaskTile() == tile && avatar.GetQuickTaskTimer() != null)
			{
				return true;
			}
			if (avatar.GetIsVIPStoryRunning() && (avatar.GetTargetTile() == tile || avatar.GetCurrentOccupiedTile() == tile))
			{
				return true;
			}
		}
		return false;
	}

	// Whether a finished quick task in the tile's room still waits for its rewards to be collected.
	public bool CheckQuicktaskRewards(Tile tile)
	{
		foreach (Avatar avatar in CharacterControl.SharedInstance().m_pszAvatarList)
		{
			if (avatar != null && avatar.GetQuickTaskTile() == tile && avatar.GetRewards() != null)
			{
				return true;
			}
		}
		return false;
	}

	// Training: the training room tile and timer of the officer with that code.
	public void AddAvatarTrainingInfo(string officerCode, Tile tile)
	{
		Hashtable info = new Hashtable();
		info.Add("tile", tile);
		info.Add("OfficerId", officerCode);
		info.Add("timer", tile.timeTotrain);
		m_hashAvatarTrainingInfo[officerCode] = info;
	}

	public Hashtable GetAvatarTrainingInfo(string officerCode)
	{
		if (!m_hashAvatarTrainingInfo.ContainsKey(officerCode))
		{
			// Without an entry, the tiles are searched and the first match is cached.
			foreach (Tile tile in m_pszTileArray)
			{
				if (tile != null && tile.getAssignedAvatar() != null && tile.getAssignedAvatar().GetOfficerInfo() != null
				    && tile.getAssignedAvatar().GetOfficerInfo().code == officerCode
				    && (tile.getTileState() == Tile.ETileState.UnderTraining || tile.getTileState() == Tile.ETileState.TrainingCompleted))
				{
					AddAvatarTrainingInfo(officerCode, tile);
					break;
				}
			}
		}
		// Gives an empty Hashtable, never null, so a lookup of "tile" gives null.
		return m_hashAvatarTrainingInfo.ContainsKey(officerCode) ? m_hashAvatarTrainingInfo[officerCode] : new Hashtable();
	}

	public void RemoveAvatrTrainingInfo(string officerCode)
	{
		m_hashAvatarTrainingInfo.Remove(officerCode);
	}

	public bool IsOfficerUnderTraining(Avatar officer)
	{
		if (officer == null || officer.GetOfficerInfo() == null)
		{
			return false;
		}
		Hashtable info = GetAvatarTrainingInfo(officer.GetOfficerInfo().code);
		Tile tile = info["tile"] as Tile;
		return tile != null && tile.getTileState() == Tile.ETileState.UnderTraining;
	}

	// "TRAIN" when the ship has a finished Starfleet Academy (o1921 or o1875) with no officer in it, else why not.
	public string SearchforStarfleetAcademy()
	{
		bool found = false;
		foreach (Tile tile in m_pszTileArray)
		{
			string code = GetRoomCodefromOTFrameName(tile);
			if (code != "o1921" && code != "o1875")
			{
				continue;
			}
			found = true;
			// Any academy in none of these states is free. The others only mark one as found.
			if (tile.getTileState() != Tile.ETileState.Constructing && tile.getTileState() != Tile.ETileState.Damaged
			    && tile.getTileState() != Tile.ETileState.Repairing && tile.getTileState() != Tile.ETileState.UnderTraining
			    && tile.getTileState() != Tile.ETileState.TrainingCompleted && tile.getTileState() != Tile.ETileState.Upgrading)
			{
				return "TRAIN";
			}
		}
		return found ? "STARFLEET ACADEMY BUSY" : "NO STARFLEET ACADEMY";
	}

	// A red alert damages rooms: up to hp finished rooms become damaged; the answer is how many were.
	public int getAvailabelDamageRoomsCount(int hp)
	{
		int damaged = 0;
		foreach (Tile tile in m_pszTileArray)
		{
			// Stops at hp damaged rooms; an hp of 0 or below damages none. Tiles are taken in list
			// order.
			if (damaged >= hp)
			{
				break;
			}
			// Only resource rooms in Normal or Occupied can be damaged.
			if (tile != null && tile.m_RoomData != null && tile.GetRoomType() == Tile.ERoomType.ResourceRoom
			    && (tile.getTileState() == Tile.ETileState.Normal || tile.getTileState() == Tile.ETileState.Occupied))
			{
				tile.setTileState(Tile.ETileState.Damaged);
				damaged++;
			}
		}
		return damaged;
	}
	#endregion
}
