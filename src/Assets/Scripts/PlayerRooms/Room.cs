using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class Room
{
    public static Dictionary<int, Room> g_RoomMap = new Dictionary<int, Room>();
    public Room()
    {
        // Identifiers come from one shared counter, so each room gets a new value. Dictionary.Add
        // throws if the key is already present. Nothing shown removes rooms from this map, so it
        // keeps every constructed room reachable.
        m_iUniqueIdentifier = ++Map.ROOM_IDENTIFIER;
        g_RoomMap.Add(m_iUniqueIdentifier, this);

    }
    public Tile m_ptrITile;
    private bool m_bIsRoomAvailable = true;
    private Vector3 m_v3TimeBarSize = new Vector3(0.0064f, 0.0064f, 0.01f);
    private Vector2 m_v2TimerBarSizeOffset = new Vector2(0.975f, 0.07f);
    private Vector2 m_v2TimerBarPosOffset = new Vector2(0f, 0f);

    public Timer GetTileTimer()
    {
        return m_tileTimer;
    }
    public GameObject GetTimerBarObject()
    {
        return m_ptrTimerBar;
    }
    

    public void ResetBlockNo()
    {
        // The next timer's bar then restarts from the first step (0.053). Before this is first
        // called, blockNo is 0, so the first step is 0.020.
        blockNo = 1;
    }

    protected Color timerBarCommandColor = new Color32(255, 255, 0, 255);
    protected Color timerBarResearchColor = new Color32(0, 116, 179, 255);
    protected Color timerBarPowerColor = new Color32(225, 32, 55, 255);
    protected Color timerBarDilithiumColor = new Color32(193, 90, 54, 255);
    protected Color timerBarFleetBadgeColor = new Color32(241, 139, 0, 255);

    protected Color timerBarColor= new Color32(255, 255, 0, 255);
    protected Color timerBarBlue= new Color32(55, 147, 169, 255);
    protected Color resourceTextColor= new Color32(255, 255, 0, 255);

    protected GameObject m_ptrTimerBar = null;
    protected Timer m_tileTimer = null;

    protected bool m_bDestroyTimerBarAutomatically = false;
    private ERoomState m_eRoomState;

	protected Int32 m_iUpgradeCount = 0;

    public BaseRoom m_ptrIRoomInfo;
    private Int32 m_iUniqueIdentifier;
    Int32 blockNo;
    private Int32 m_iSpeedUpCost;

    public int GetIdentifier()
    {
        return m_iUniqueIdentifier;
    }
    protected void Init(BaseRoom roomInfo)
    {
        m_ptrIRoomInfo = roomInfo;
    }
    public virtual void Update()
    {
    }
    protected virtual void SpeedUp(Tile _tile)
    {
        m_tileTimer = _tile.timeToconstruct;
        // The timer is read from the tile rather than from this room, so the event reports the
        // tile's construction timer.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, m_tileTimer);
        // Notifications are cancelled by the current room's identifier as a string.
        Utility.cancleNotification(_tile.m_ptrICurrentRoom.GetIdentifier().ToString());
    }
    protected virtual void SpeedUpforSettimeRemain(Tile _tile)
    {
        m_tileTimer = _tile.timeToconstruct;
        // Unlike SpeedUp, this fires no timer-destroyed event and only sets the remaining time.
        m_tileTimer.SetRemainingTimetoCurrent(_tile);
        Utility.cancleNotification(_tile.m_ptrICurrentRoom.GetIdentifier().ToString());
    }
    public void SetRoomAvailability(bool isAvailable)
    {
        m_bIsRoomAvailable = isAvailable;
    }
    public bool GetRoomAvailability()
    {
        return m_bIsRoomAvailable;
    }
    protected void InstantiateItems()
    {
        m_ptrTimerBar = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/TimerObject");                                                                                          //instansiate timerbar
        // Throws InvalidCastException unless the tile's current room is a ResourceRoom.
        m_ptrTimerBar.transform.GetChild(0).GetComponent<OTClipSprite>().tintColor = ((ResourceRoom)m_ptrITile.m_ptrICurrentRoom).GetPowerColor();
        // Subtracting 155 from z puts the bar in front of the tile.
        m_ptrTimerBar.GetComponent<OTSprite>().depth = (int)(m_ptrITile.getTileGameObject().transform.position.z - 155);                                                                              // Create the TimerBar Object in front of the tile
        m_ptrTimerBar.GetComponent<OTSprite>().size = new Vector2(m_v3TimeBarSize.x, m_v3TimeBarSize.y) + m_v2TimerBarSizeOffset;                                                                     // Determine the size of the TimerBar relative to Tile
        // Subtracting half of lossyScale.y puts the bar at the tile's bottom edge, and size.y * 50
        // lifts it from there. With the default fields the size is (0.9814, 0.0764), so the lift
        // is 3.82.
        m_ptrTimerBar.GetComponent<OTSprite>().position = new Vector2(m_ptrITile.getTileGameObject().transform.position.x, (m_ptrITile.getTileGameObject().transform.position.y - m_ptrITile.getTileGameObject().transform.lossyScale.y / 2.0f) + m_ptrTimerBar.GetComponent<OTSprite>().size.y * 50) + m_v2TimerBarPosOffset;           // Position of the Timer bar relative to Tile.
        m_ptrTimerBar.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room");                                                                                                   // Asign TimerBar as a child of Tile
    }
    protected virtual void RoomConstruction(bool destroy = true)
    {
        m_bDestroyTimerBarAutomatically = destroy;
        // The tile gets the timer even during the ship tutorial. Only the bar is skipped, so
        // m_ptrTimerBar keeps its previous value and may be null.
        m_ptrITile.timeToconstruct = m_tileTimer;

        if (!MainDriver.g_bIsShipTutorialRunning)
        {

            m_ptrTimerBar = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/TimerObject");                                                                                          //instansiate timerbar
            m_ptrTimerBar.transform.GetChild(0).GetComponent<OTClipSprite>().tintColor = timerBarCommandColor;
            m_ptrTimerBar.GetComponent<OTSprite>().depth = (int)(m_ptrITile.getTileGameObject().transform.position.z - 155);                                                                              // Create the TimerBar Object in front of the tile
            m_ptrTimerBar.GetComponent<OTSprite>().size = new Vector2(m_v3TimeBarSize.x, m_v3TimeBarSize.y) + m_v2TimerBarSizeOffset;                                                                     // Determine the size of the TimerBar relative to Tile
            m_ptrTimerBar.GetComponent<OTSprite>().position = new Vector2(m_ptrITile.getTileGameObject().transform.position.x, (m_ptrITile.getTileGameObject().transform.position.y - m_ptrITile.getTileGameObject().transform.lossyScale.y / 2.0f) + m_ptrTimerBar.GetComponent<OTSprite>().size.y * 50) + m_v2TimerBarPosOffset;           // Position of the Timer bar relative to Tile.
            m_ptrTimerBar.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room");                                                                                                   // Asign TimerBar as a child of Tile
        }

    }
    public virtual void Destroy()
    {

    }


    protected virtual void UpdateTimerBar()
    {
        // These checks cover a missing timer or bar, which happens when construction ran during
        // the ship tutorial.
        if (m_tileTimer != null && m_tileTimer.GetTimeRemaining() >= 0 && m_ptrTimerBar != null && !m_tileTimer.GetTimerStatus())
        {
            float min = 0.020f;
            float offset = 0.033f;
            float normalizedTime = m_tileTimer.GetCurrentTime() / m_tileTimer.GetDuration();
            // The bar only redraws when progress passes the next step of 0.033 above 0.020, so it
            // fills in blocks. With blockNo 1 the step is 0.053 and with blockNo 2 it is 0.086.
            // blockNo advances by one per call, so after a jump (say straight to 0.5) the bar
            // redraws on every call until the steps catch up.
            float clipStep = (blockNo * offset) + min;
            // Below 0.020 the bar always redraws but blockNo does not move.
            if (normalizedTime > clipStep || normalizedTime < min)
            {
                m_ptrTimerBar.transform.GetChild(0).GetComponent<OTClipSprite>().clipFactor = normalizedTime;
                if (normalizedTime > min)
                    blockNo++;
            }
        }
    }
    protected int GetRequiredCostDataIndex()
    {
        // Picks the entry with the highest levelId not above the current level. Ties go to the
        // later entry. If the list is empty or every levelId is above the level, this returns 0.
        // For example, at level 7 with levelIds 1, 5 and 10 it returns index 1, a difference of 2.
        int currentLevel = HUDdisplay.GetCurrentLevel();
        int dataDifference = int.MaxValue;
        int index = 0;

        for (int i = 0; i < m_ptrIRoomInfo.roomcost.Count; i++)
        {
            RoomCost roomCost = m_ptrIRoomInfo.roomcost[i];
            if (currentLevel >= roomCost.levelId)
            {
                if ((currentLevel - roomCost.levelId) <= dataDifference)
                {
                    index = i;
                    dataDifference = currentLevel - roomCost.levelId;
                }
                else
                    continue;
            }
            else
                continue;

        }
        return index;
    }

    protected virtual void Resourcebarfortutorial()
    {
        float currentFillAmount = 0.4835f;
        // Sets a fixed fill for the tutorial. It needs a timer bar to exist already.
        m_ptrTimerBar.transform.GetChild(0).GetComponent<OTClipSprite>().clipFactor = currentFillAmount;
    }
    #region ROOM_UPGRADE

    public void RoomUpgrading(float timevalue)
    {
        // The timer must exist before Upgrading runs, because Upgrading copies m_tileTimer onto
        // the tile.
        m_tileTimer = TimerController.SharedInstance().AddTimer(timevalue, Const.NOTIFICATION_TYPE.ROOM_UPGRADE, m_ptrITile);
        Upgrading();
    }

    public virtual void Upgrading()
    {
        m_bDestroyTimerBarAutomatically = true;                                                     			// This method should always destroy timer bar as there are no upgrade timer dialogs and speedups associated with Bar
        m_ptrITile.timeToupgrade = m_tileTimer;                                                     			// Set current tile timer to this new timer

        m_ptrTimerBar = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/TimerObject");    	// Create a new timer bar object return reference to new timer bar GameObject
        m_ptrTimerBar.transform.GetChild(0).GetComponent<OTClipSprite>().tintColor = timerBarResearchColor;
        m_ptrTimerBar.GetComponent<OTSprite>().depth = (int)(m_ptrITile.getTileGameObject().transform.position.z - 155); 	// Create the TimerBar Object in front of the tile
        m_ptrTimerBar.GetComponent<OTSprite>().size = new Vector2(m_v3TimeBarSize.x, m_v3TimeBarSize.y) + m_v2TimerBarSizeOffset;
        m_ptrTimerBar.GetComponent<OTSprite>().position = new Vector2(m_ptrITile.getTileGameObject().transform.position.x, m_ptrITile.getTileGameObject().transform.position.y - m_ptrITile.getTileGameObject().transform.lossyScale.y / 2.0f + m_ptrTimerBar.GetComponent<OTSprite>().size.y * 50) + m_v2TimerBarPosOffset;
        m_ptrTimerBar.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room");            	// Asign TimerBar as a child of Tile
        // This changes only the stored colour. The bar created above keeps the research tint.
        timerBarColor = timerBarBlue; 
    
    }
    #endregion
    #region ROOM_TRAIN

    public virtual void Training()
    {
        m_bDestroyTimerBarAutomatically = true;                                                     			// This method should always destroy timer bar as there are no upgrade timer dialogs and speedups associated with Bar
        // Copies whatever m_tileTimer holds, so the caller has to set the timer first, for example
        // through SetTimer.
        m_ptrITile.timeTotrain = m_tileTimer;                                                     			// Set current tile timer to this new timer

        m_ptrTimerBar = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/TimerObject");    	// Create a new timer bar object return reference to new timer bar GameObject
        m_ptrTimerBar.transform.GetChild(0).GetComponent<OTClipSprite>().tintColor = timerBarCommandColor;
        m_ptrTimerBar.GetComponent<OTSprite>().depth = (int)(m_ptrITile.getTileGameObject().transform.position.z - 155); 	// Create the TimerBar Object in front of the tile
        m_ptrTimerBar.GetComponent<OTSprite>().size = new Vector2(m_v3TimeBarSize.x, m_v3TimeBarSize.y) + m_v2TimerBarSizeOffset;
        m_ptrTimerBar.GetComponent<OTSprite>().position = new Vector2(m_ptrITile.getTileGameObject().transform.position.x, m_ptrITile.getTileGameObject().transform.position.y - m_ptrITile.getTileGameObject().transform.lossyScale.y / 2.0f + m_ptrTimerBar.GetComponent<OTSprite>().size.y * 50) + m_v2TimerBarPosOffset;
        m_ptrTimerBar.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room");            	// Asign TimerBar as a child of Tile
    }
    #endregion
    #region ROOM_REPAIR

    public void Repair(float time)
    {
        // Created before Repairing for the same reason: Repairing copies m_tileTimer onto the
        // tile.
        m_tileTimer = TimerController.SharedInstance().AddTimer(time, Const.NOTIFICATION_TYPE.ROOM_REPAIR, m_ptrITile);
        Repairing();
    }

    public virtual void Repairing()
    {
      m_bDestroyTimerBarAutomatically = true;                                                     		// This method should always destroy timer bar as there are no upgrade timer dialogs and speedups associated with Bar
      m_ptrITile.timeTorepair = m_tileTimer;                                                     		// Set current tile timer to this new timer
    
      m_ptrTimerBar = Utility.instantiateGameObjectFormBundle(null, "GamePlay/Prefabs/Tiles/TimerObject");    // Create a new timer bar object return reference to new timer bar GameObject
      m_ptrTimerBar.transform.GetChild(0).GetComponent<OTClipSprite>().tintColor = timerBarPowerColor;
      m_ptrTimerBar.GetComponent<OTSprite>().depth = (int)(m_ptrITile.getTileGameObject().transform.position.z - 155); // Create the TimerBar Object in front of the tile
      m_ptrTimerBar.GetComponent<OTSprite>().size = new Vector2(m_v3TimeBarSize.x, m_v3TimeBarSize.y) + m_v2TimerBarSizeOffset;
      m_ptrTimerBar.GetComponent<OTSprite>().position = new Vector2(m_ptrITile.getTileGameObject().transform.position.x, m_ptrITile.getTileGameObject().transform.position.y - m_ptrITile.getTileGameObject().transform.lossyScale.y / 2.0f + m_ptrTimerBar.GetComponent<OTSprite>().size.y * 50) + m_v2TimerBarPosOffset;
      m_ptrTimerBar.transform.parent = m_ptrITile.getTileGameObject().transform.FindChild("Room");            // Asign TimerBar as a child of Tile
    }
    #endregion

    public void SetRoomState(ERoomState state)
    {
        m_eRoomState = state;
    }
    public ERoomState GetRoomState()
    {
        return m_eRoomState;
    }

    public void SetTimer(Timer timer)
    {
        m_tileTimer = timer;
    }

}
