using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Purpose             : We are creating this class for Exam Room which inherits from Room Class and has its own specific implementation
/// </summary>
public class ExamRoom : Room, IEventListener
{
    ExamsRoomInfo m_ptrIExamRoomInfo;


    /// <summary>
    /// Purpose: This the constructor of the ExamRoom class to cretae a new instance of the class.
    /// We are initiating the Room object with initial seetup and registering the Event.
    ///</summary>
    public ExamRoom(Tile tile, string id)
    {
        // The tile must be set before Init, because Init reads its room type and writes room data
        // onto it.
        this.m_ptrITile = tile;
        Init(id);
        RegisterEvents();
    }

    /// <summary>
    /// Parameters : room id
    /// Purpose    : Assigns the data to the tile as per the contents.
    /// </summary>
    public void Init(string id)
    {
        // Only exam-room tiles get room data, hotspots and a construction timer; any other type
        // leaves them untouched.
        if (this.m_ptrITile.GetRoomType() == Tile.ERoomType.ExamRoom)
        {
            // GetBaseRoom must yield an ExamsRoomInfo for this id, since the result is used
            // without a null check.
            this.m_ptrIExamRoomInfo = UIController.GetSharedInstance().GetBaseRoom(id) as ExamsRoomInfo;
            Init(this.m_ptrIExamRoomInfo);
            this.m_ptrITile.m_RoomData = this.m_ptrIExamRoomInfo;
            this.m_ptrITile.m_HotSpots = this.m_ptrIExamRoomInfo.hotspots;
            // The cost is looked up for the current HUD level, and its time becomes the
            // construction timer's duration.
            RoomCost tempCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(id, HUDdisplay.g_icurrentLevel);
            RoomConstruction(tempCost.cost.time);
        }
    }

    /// <summary>
    /// Purpose    : This will unregister the events of the Room.
    /// </summary>
    public override void Destroy()
    {
        // The constructor registered this object with the shared EventHandler, so Destroy must run
        // to drop those references.
        UnRegisterEvents();
    }

    /// <summary>
    /// Purpose    : This will update the ExamRoom class
    /// </summary>
    public override void Update()
    {
        UpdateTimerBar();

    }
    /// <summary>
    /// Parameters : float time
    /// Purpose    : This will do all the initial setup for the tile.
    /// </summary>
    private void RoomConstruction(float time)
    {
        // m_tileTimer is assigned before the base construction step is called.
        m_tileTimer = TimerController.SharedInstance().AddTimer(time, Const.NOTIFICATION_TYPE.ROOM_CONSTRUCTION, m_ptrITile);

        base.RoomConstruction(true);
    }
    /// <summary>
    /// Purpose    : This will update the timebar. Overriding the functionality of the Parent Class
    /// </summary>
    protected override void UpdateTimerBar()
    {
        base.UpdateTimerBar();
    }
    /// <summary>
    /// Usage       : Event handling
    /// Description : This will add the listeners associated with the event.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ROOMREPAIR, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP, this);

    }

    /// <summary>
    ///  Usage       : Event Handling
    ///  Description : This will remove listeners when else they can cause memory leaks.
    /// </summary>
    public void UnRegisterEvents()
    {


        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITATE_ROOMUPGRADE, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ROOMREPAIR, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP, this);

    }

    /// <summary>
    /// Usage       : Event Handling
    /// Description : This will handle the response which is recived from the Event Handler helps in perfomring the set of actions once the response is being received
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_TIMER_DESTROYED:

                // EVENT_TIMER_DESTROYED reaches every listener, so only this room's own timer is
                // acted on; the payload is cast to Timer, so the event must always carry a Timer.
                if (null != m_tileTimer && (Timer)data == m_tileTimer)
                {
                    // When automatic destruction is off, both the bar and the timer reference are
                    // kept.
                    if (m_bDestroyTimerBarAutomatically)
                    {
                        UnityEngine.Object.Destroy(m_ptrTimerBar);
                        m_tileTimer = null;
                    }
                }

                break;


            case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP:

                // Speed-up payloads are a Hashtable with a "tile" entry, and every room receives
                // them, so the tile reference decides which room responds.
                Hashtable tileDataConstruction = (Hashtable)data;
                Tile tileConstruction = tileDataConstruction["tile"] as Tile;

                if (tileConstruction == m_ptrITile)
                {
                    base.SpeedUp(tileConstruction);
                }
                break;

            case EventId.EVENT_INITATE_ROOMUPGRADE:
                break;

            case EventId.EVENT_ROOMUPGRADATION_SPEEDUP:

                Hashtable tileDataUpgrade1 = (Hashtable)data;
                Tile tileUpgrade1 = tileDataUpgrade1["tile"] as Tile;
                if (tileUpgrade1 == m_ptrITile)
                {
                    // The upgrade speed-up swaps m_tileTimer to the tile's upgrade timer, so a
                    // later EVENT_TIMER_DESTROYED for that timer matches this room.
                    m_tileTimer = tileUpgrade1.timeToupgrade;
                    m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
                }

                break;

            case EventId.EVENT_ROOMREPAIRING_SPEEDUP:

                Hashtable tileDataRepair = (Hashtable)data;
                Tile tileRepair = tileDataRepair["tile"] as Tile;

                if (tileRepair == m_ptrITile)
                {
                    m_tileTimer = tileRepair.timeTorepair;
                    m_tileTimer.SetRemainingTimetoCurrent(m_ptrITile);
                }
                break;

            case EventId.EVENT_INITIATE_ROOMREPAIR:
                break;
        }
    }
}
