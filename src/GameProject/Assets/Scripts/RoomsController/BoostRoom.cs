/*
 * A room on a tile that also carries a boost type chosen from its id. The constructor binds the
 * tile, loads the base data and starts a construction timer through Init, then maps the id to a
 * boost type and subscribes to timer, speed-up, upgrade and repair events. Event_Handler_Callback
 * acts only on events naming this room's tile or its current timer. When an upgrade or repair is
 * sped up, it switches m_tileTimer to the tile's matching timer.
 */
using UnityEngine;
using System.Collections;

public class BoostRoom : Room, IEventListener
{
	private BoostRoomInfo m_ptrIBoostRoomInfo;
	private BOOSTTYPE m_eboostType;
	
	#region Default
	/// <summary>
	/// m_ptrITile must be set before Init, which reads the tile's room type and writes room data
	/// back onto the tile.
	/// </summary>
	public BoostRoom (Tile tile, string id)
	{
		m_ptrITile = tile;
		
		Init (id);
		SetBoostType (id);
		RegisterEvents ();
	}
	#endregion
	
	#region Public
	
	public void Init (string id)
	{
		// Only tiles reporting type BoostRoom are set up. For any other type, m_ptrIBoostRoomInfo
		// stays null and no construction timer starts.
		if (m_ptrITile.GetRoomType () == Tile.ERoomType.BoostRoom) {
			m_ptrIBoostRoomInfo = UIController.GetSharedInstance ().GetBaseRoom (id) as BoostRoomInfo;
			Init (m_ptrIBoostRoomInfo);
			
			m_ptrITile.m_RoomData = m_ptrIBoostRoomInfo;
			m_ptrITile.m_HotSpots = m_ptrIBoostRoomInfo.hotspots;
			
			// Construction time comes from the cost table for this id at the player's current
			// level.
			RoomCost roomCost = RoomCostHelper.GetSharedInstance ().GetBaseRoomCost (id, HUDdisplay.g_icurrentLevel);
			
			RoomConstruction (roomCost.cost.time);
		}
	}
	
	void SetBoostType (string id)
	{
		// An id not listed here leaves m_eboostType at the enum's default value.
		if (id.Equals ("o1919")) {
			m_eboostType = BOOSTTYPE.POWER;
		}
		else if (id.Equals ("o1881")) {
			m_eboostType = BOOSTTYPE.COMMANDANDRESEARCH;
		}
		else if (id.Equals ("o1916")) {
			m_eboostType = BOOSTTYPE.COMMAND;
		}	
		else if (id.Equals ("o1917")) {
			m_eboostType = BOOSTTYPE.RESEARCH;
		} 
		else if (id.Equals ("o1918")) {
			m_eboostType = BOOSTTYPE.RESEARCHANDPOWER;
		}
		else if (id.Equals ("o1920")) {
			m_eboostType = BOOSTTYPE.COMMANDANDPOWER;
		}
	}
	
	public	BOOSTTYPE GetBoostType ()
	{
		return m_eboostType;
	}
	
	
	public override void Destroy ()
	{
		UnRegisterEvents ();
	}
	
	public override void Update ()
	{
		UpdateTimerBar ();
	}
	
	#endregion
	
	#region Private
	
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
		
		EventHandler.SharedInstance ().AddListener (EventId.EVENT_INITIATE_ROOMREPAIR, this);
		EventHandler.SharedInstance ().AddListener (EventId.EVENT_ROOMREPAIRING_SPEEDUP, this);
	}
	
	public	void UnRegisterEvents ()
	{
		EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_TIMER_DESTROYED, this);
		
		EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
		
		EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_INITATE_ROOMUPGRADE, this);
		EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
		
		EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_INITIATE_ROOMREPAIR, this);
		EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_ROOMREPAIRING_SPEEDUP, this);
	}
	
	public void Event_Handler_Callback (EventId type, object data)
	{
		switch (type) {
			
		case EventId.EVENT_TIMER_DESTROYED:
			// The timer bar is destroyed only for this room's own timer and only when
			// m_bDestroyTimerBarAutomatically is set; events for other timers pass through.
			if (m_tileTimer != null && (Timer)data == m_tileTimer && m_bDestroyTimerBarAutomatically) {
				MonoBehaviour.Destroy (m_ptrTimerBar);
				m_tileTimer = null;
			}
			break;
		case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP:
			Hashtable _table = (Hashtable)data;
			Tile rctile = _table ["tile"] as Tile;
			if (rctile == m_ptrITile) {
				base.SpeedUp (rctile);
			}
			break;
		// Upgrade and repair initiation events are received but change nothing here.
		case EventId.EVENT_INITATE_ROOMUPGRADE:    
			break;
			
		case EventId.EVENT_ROOMUPGRADATION_SPEEDUP:
			Hashtable _table1 = (Hashtable)data;
			Tile rupt_tile = _table1 ["tile"] as Tile;
			
			if (rupt_tile == m_ptrITile) {
				// Points the tracked timer at the tile's upgrade timer before calling
				// SetRemainingTimetoCurrent. A later EVENT_TIMER_DESTROYED is then matched against
				// that timer; repair below works the same way.
				m_tileTimer = rupt_tile.timeToupgrade;
				m_tileTimer.SetRemainingTimetoCurrent (m_ptrITile);
			}
			break;
			
		case EventId.EVENT_ROOMREPAIRING_SPEEDUP:
			Hashtable _table2 = (Hashtable)data;
			Tile rrpt_tile = _table2 ["tile"] as Tile;
			if (rrpt_tile == m_ptrITile) {
				m_tileTimer = rrpt_tile.timeTorepair;
				m_tileTimer.SetRemainingTimetoCurrent (m_ptrITile);
			}
			break;
			
		case EventId.EVENT_INITIATE_ROOMREPAIR:    
			break;
		}
	}
	
	#endregion
}
