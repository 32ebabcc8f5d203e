/*
 * A room on a tile that loads its info on creation and points the tile's room data and hot spots
 * at it. It then starts a construction timer whose length comes from the room's cost at the
 * current HUD level. For its whole lifetime it listens to app-wide events and acts only on those
 * carrying its own tile: it swaps m_tileTimer on upgrade and repair speed-ups and removes the
 * timer bar when that timer ends. Destroy unregisters the listeners that the constructor added.
 */
using UnityEngine;
using System.Collections;

public class VIPRoom : Room, IEventListener
{
    /// <summary>
    /// Set only by Init(string), and stays null when the tile's room type is not VIPRoom.
    /// </summary>
    public VIPRoomInfo 	m_ptrIVIPRoomInfo;

    // Use this for initialization
    public VIPRoom (Tile tile, string id)
    {
        // The tile must be assigned before Init, which reads its room type and writes its data.
        m_ptrITile = tile;
        Init(id);
        RegisterEvents();
    }
    #region Init
    public void Init (string id)
    {
        // For any other room type no room data, hot spots or construction timer are set here.
        if( m_ptrITile.GetRoomType()== Tile.ERoomType.VIPRoom)
        {
            // The as cast gives null when the stored base room for this id is not a VIPRoomInfo.
            m_ptrIVIPRoomInfo = UIController.GetSharedInstance().GetBaseRoom(id) as VIPRoomInfo;
            Init(m_ptrIVIPRoomInfo);
            m_ptrITile.m_RoomData = m_ptrIVIPRoomInfo;
            // The m_HotSpots alias the same memory in m_ptrIVIPRoomInfo
            m_ptrITile.m_HotSpots = m_ptrIVIPRoomInfo.hotspots;
            // Only the time part of the level's cost is used here, as the construction timer
            // length.
            RoomCost room_cost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(id,HUDdisplay.g_icurrentLevel);
            RoomConstruction(room_cost.cost.time);
        }
    }

    // The rooms built as a VIP room is, from their own info (StarBaseRoom, TrainingRoom, TraitRoom)
    protected void Init (BaseRoom info, System.Collections.Generic.List<HotSpots> hotspots, string id)
    {
        // Unlike Init(string), this path checks no room type and takes hot spots from the caller.
        Init(info);
        m_ptrITile.m_RoomData = info;
        m_ptrITile.m_HotSpots = hotspots;
        RoomCost room_cost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(id,HUDdisplay.g_icurrentLevel);
        RoomConstruction(room_cost.cost.time);
    }

    public override void Destroy ()
    {
        UnRegisterEvents();
    }
    #endregion

	public override void Update()
	{
		UpdateTimerBar();	
	}

    #region Room Construction
    void RoomConstruction(float time)
    {
        // The timer is kept in m_tileTimer so that EVENT_TIMER_DESTROYED can later be matched
        // against it.
        m_tileTimer = TimerController.SharedInstance ().AddTimer (time, Const.NOTIFICATION_TYPE.ROOM_CONSTRUCTION, m_ptrITile);
        base .RoomConstruction(true);
    }
    #endregion

    #region TimerBar
    protected override void UpdateTimerBar ()
    {
        base.UpdateTimerBar();
    }
    #endregion

    #region AppEventHandler
    public void RegisterEvents()
    {
        // Each listener added here has a matching removal in UnRegisterEvents, so the two lists
        // must change together.
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ROOMREPAIR, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP, this);
    }
    
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ROOMREPAIR, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP, this);
    }

    #region Event_Handler_Callback
    public void Event_Handler_Callback(EventId type, object data)
    {
        switch (type)
        {
            case EventId.EVENT_TIMER_DESTROYED:
            {
                // Every room gets this event for every timer; only this room's own timer removes
                // its bar, and only while automatic removal is enabled.
                if ( (m_tileTimer != null) && (data as Timer) == m_tileTimer  && m_bDestroyTimerBarAutomatically)
                {
                    GameObject.Destroy ( m_ptrTimerBar);
                    m_tileTimer = null;
                }
            }
            break;
            case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP:
            {
                // The payload must be a Hashtable holding the tile under "tile"; any other object
                // makes this cast throw.
                Hashtable tiledata = (Hashtable)data;
                Tile tile = tiledata["tile"] as Tile;
                // A reference comparison, so rooms on other tiles ignore the speed-up.
                if (tile == m_ptrITile)
                {
		                base .SpeedUpforSettimeRemain(tile);
                }
            }
            break;
            // Upgrade and repair initiation are listened for but cause no action here.
            case EventId.EVENT_INITATE_ROOMUPGRADE:
            break;
            case EventId.EVENT_ROOMUPGRADATION_SPEEDUP:
            {
                Hashtable tiledata = (Hashtable)data;
                Tile tile = tiledata["tile"] as Tile;
                if (tile == m_ptrITile)
                {
                    // Switching to the upgrade timer lets its later destruction event match and
                    // remove the bar.
                    m_tileTimer = tile.timeToupgrade;
                    m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
                }
            }
            break;
            case EventId.EVENT_ROOMREPAIRING_SPEEDUP:
                {
                    Hashtable tiledata = (Hashtable)data;
                    Tile tile = tiledata["tile"] as Tile;
                    if (tile == m_ptrITile)
                    {
                        // Repair speed-ups follow the same pattern, using the tile's repair timer.
                        m_tileTimer = tile.timeTorepair;
                        m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
                    }
                }
                break;
            case EventId.EVENT_INITIATE_ROOMREPAIR:
                break;
        }
    }
    #endregion
    #endregion

}
