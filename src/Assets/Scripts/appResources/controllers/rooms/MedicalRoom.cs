/*
 * Manages one medical room on a tile. On creation it binds the room info and hotspots to the tile,
 * starts a construction timer from the current level's cost, and subscribes to timer and speed-up
 * events. Every medical room receives every such event, so each handler first matches the event
 * against this room's own tile or timer before acting.
 */
using System.Collections;
using System;

//Responsible for constructing, updating, and upgrading Medical rooms
public class MedicalRoom : Room, IEventListener
{
	private MedicalRoomInfo	m_ptrIMedicalRoomInfo;
	
	public MedicalRoom(Tile tile, string id)
	{
		m_ptrITile	=	tile;
		Init(id);
		RegisterEvents();
	}

	/// <summary>
	/// Acts only when the tile's room type is MedicalRoom; for any other type no room info is bound
	/// and no timer starts. The cost is looked up for this id at HUDdisplay.g_icurrentLevel, and
	/// its time becomes the construction duration.
	/// </summary>
	public void Init(string id)
	{
		if(m_ptrITile.GetRoomType() == Tile.ERoomType.MedicalRoom)
		{
			m_ptrIMedicalRoomInfo=UIController.GetSharedInstance().GetBaseRoom(id) as MedicalRoomInfo;
			m_ptrITile.m_RoomData=m_ptrIMedicalRoomInfo;
			m_ptrITile.m_HotSpots=m_ptrIMedicalRoomInfo.hotspots;
			RoomCost cost=RoomCostHelper.GetSharedInstance().GetBaseRoomCost(id,HUDdisplay.g_icurrentLevel);
			RoomConstruction(cost.cost.time);
		}
	}

	public override void Destroy()
	{
		UnRegisterEvents();
	}
	
	public override void Update()
	{
		UpdateTimerBar();
	}
	
	private void RoomConstruction( float time)
	{
		// The timer is stored before the base step runs, so that step and later timer-destroyed
		// events can find it.
		m_tileTimer = TimerController.SharedInstance().AddTimer(time, Const.NOTIFICATION_TYPE.ROOM_CONSTRUCTION, m_ptrITile);
		base.RoomConstruction(true);
	}
	
	/// <summary>
	/// The upgrade timer uses a fixed 180 rather than a value from the room cost.
	/// </summary>
	private void RoomUpgrading()
	{
		m_tileTimer = TimerController.SharedInstance().AddTimer(180f, Const.NOTIFICATION_TYPE.ROOM_UPGRADE, m_ptrITile);
		base.Upgrading();
	}
	
	protected override void UpdateTimerBar()
	{
		
		base.UpdateTimerBar();
	}

	public void RegisterEvents()
	{
		// Subscribes to five events; UnRegisterEvents removes the same five when Destroy is
		// called.
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITATE_ROOMUPGRADE,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ROOMREPAIR,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP,this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ROOMREPAIR,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP, this);
	}

	public void Event_Handler_Callback(EventId type, System.Object data)
	{
		switch(type)
		{
		case EventId.EVENT_TIMER_DESTROYED:
			// Compares against this room's own timer because every room receives every
			// timer-destroyed event. The bar is removed and the reference cleared only when
			// m_bDestroyTimerBarAutomatically is set.
			if(m_tileTimer != null && (Timer)data == m_tileTimer)
			{
				if(m_bDestroyTimerBarAutomatically)
				{
					UnityEngine.Object.Destroy(m_ptrTimerBar);
					m_tileTimer = null;
				}
			}
			break;
		// Upgrade and repair initiation events are subscribed to but take no action here.
		case EventId.EVENT_INITATE_ROOMUPGRADE:
			break;
		case EventId.EVENT_ROOMUPGRADATION_SPEEDUP:
			Hashtable upgradeSpeedUpdata=(Hashtable)data;
			Tile speedUpTileUpgrade=upgradeSpeedUpdata["tile"] as Tile;
			// Only the room on the tile named in the event adopts that tile's upgrade timer and
			// sets its remaining time to the current moment.
			if( speedUpTileUpgrade == m_ptrITile)
		{
			m_tileTimer=speedUpTileUpgrade.timeToupgrade;
			m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
		}
			break;
		case EventId.EVENT_ROOMREPAIRING_SPEEDUP:
			Hashtable repairSpeedupData=(Hashtable)data;
			Tile speedUpRroomRepairTile=repairSpeedupData["tile"] as Tile;
			// Repair speed-ups work the same way but use the tile's repair timer.
			if( speedUpRroomRepairTile == m_ptrITile)
			{
				m_tileTimer=speedUpRroomRepairTile.timeTorepair;
				m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
			}
			break;
		case EventId.EVENT_INITIATE_ROOMREPAIR:
			break;
		}
	}
}
