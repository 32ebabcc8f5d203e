/*
 * A crew room built on a tile. The constructor stores the tile, loads the room's base data, starts
 * its construction timer and subscribes to timer-destroyed, construction speed-up and upgrade
 * events. Update only advances the base class's timer bar. The event callback acts only on events
 * for this room's tile or its own timer, and an upgrade speed-up switches m_tileTimer to the
 * tile's upgrade timer.
 */
using UnityEngine;
using System.Collections;

public class CrewRoom : Room, IEventListener {

    #region Local Data
    private CrewRoomInfo m_ptrICrewRoom;
    public Avatar m_ptrAvatar = null;
    #endregion

    #region Default
    public CrewRoom (Tile tile, string id) 
    {
        m_ptrITile = tile;

        Init (id);
        RegisterEvents ();
    }
    #endregion

    #region Public
	
    public void Init (string id)
    {
        // Setup runs only when the tile reports type CrewRoom; otherwise no data is attached and
        // no timer starts.
        if (m_ptrITile.GetRoomType () == Tile.ERoomType.CrewRoom) {
			
            m_ptrICrewRoom = UIController.GetSharedInstance ().GetBaseRoom (id) as CrewRoomInfo;
            Init (m_ptrICrewRoom);
			
            m_ptrITile.m_RoomData = m_ptrICrewRoom;
            m_ptrITile.m_HotSpots = m_ptrICrewRoom.hotspots;
			
            RoomCost roomCost = RoomCostHelper.GetSharedInstance ().GetBaseRoomCost (id, HUDdisplay.g_icurrentLevel);
            
            // Id "o1922" gets a fixed 1-second construction timer; every other id uses the
            // level-based time from the cost table.
            if (id != "o1922") {
                RoomConstruction (roomCost.cost.time);
            } else {
                RoomConstruction (1.0f);
            }
        }
    }

    #endregion

    #region Private
    public override void Destroy ()
    {
        UnRegisterEvents ();
    }
	
    public override void Update ()
    {
        UpdateTimerBar ();
    }

    /// <summary>
    /// Stores the new timer in m_tileTimer before base.RoomConstruction(true) runs, so
    /// EVENT_TIMER_DESTROYED can later be matched against it.
    /// </summary>
    private void RoomConstruction (float timevalue)
    {
        //create the timer
        m_tileTimer = TimerController.SharedInstance ().AddTimer (timevalue, Const.NOTIFICATION_TYPE.ROOM_CONSTRUCTION, m_ptrITile);

        base.RoomConstruction (true);
    }

    protected override void UpdateTimerBar ()
    {
        base.UpdateTimerBar ();
    }
    #endregion
	
    #region EventHandlers
	
    public	void RegisterEvents ()
    {
        EventHandler.SharedInstance ().AddListener (EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance ().AddListener (EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
		
        EventHandler.SharedInstance ().AddListener (EventId.EVENT_INITATE_ROOMUPGRADE, this);
        EventHandler.SharedInstance ().AddListener (EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
    }
    public	void UnRegisterEvents ()
    {
        EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
		
        EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_INITATE_ROOMUPGRADE, this);
        EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
    }
	
    public void Event_Handler_Callback (EventId type, object data)
    {
        switch (type) {
			
        case EventId.EVENT_TIMER_DESTROYED:
            // The bar is removed only for this room's own timer, and only when automatic removal
            // is enabled.
            if (m_tileTimer != null && (Timer)data == m_tileTimer && m_bDestroyTimerBarAutomatically) {
                Object.Destroy (m_ptrTimerBar);
                m_tileTimer = null;
            }
            break;
			
        case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP:
            Hashtable _table = (Hashtable)data;
            Tile rctile = _table ["tile"] as Tile;
            // Construction speed-up is delegated to the base class only when the event's "tile"
            // entry is this room's tile.
            if (rctile == m_ptrITile) {
                base.SpeedUp (rctile);
            }
            break;
			
        case EventId.EVENT_INITATE_ROOMUPGRADE:
            break;
			
        case EventId.EVENT_ROOMUPGRADATION_SPEEDUP:
            Hashtable _table1 = (Hashtable)data;
            Tile rupt_tile = _table1 ["tile"] as Tile;
			
            if (rupt_tile == m_ptrITile) {
				
                // Switches tracking to the tile's upgrade timer and calls
                // SetRemainingTimetoCurrent on it. Later timer-destroyed events are compared
                // against this timer.
                m_tileTimer = rupt_tile.timeToupgrade;
                m_tileTimer.SetRemainingTimetoCurrent (m_ptrITile);
            }
            break;
        }
    }
    #endregion
	
}
