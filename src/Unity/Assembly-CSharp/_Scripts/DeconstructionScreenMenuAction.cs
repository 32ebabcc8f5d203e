/*
 * Runs the room deconstruction confirmation screen. Tile data comes from whichever room info
 * screen was open before this one. If the room is not available, the screen changes its heading
 * and disables the bottom line and the Deconstruct button. OnDisable restores the saved heading
 * and states. Confirming fires the room-destruction event with the tile data. Back reopens the
 * matching info screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class DeconstructionScreenMenuAction : MonoBehaviour 
{
    Hashtable dt;
    string roomCode;
    UILabel m_lblHeading;
    UILabel m_lblReason;
    UILabel m_lblBottomLine;
    UIButton m_btnDeconstruct;    
    /// <summary>
    /// Heading shown when the tile's room reports it is not available.
    /// </summary>
    string roomBusyHeading = "Room cannot be deconstructed";
    UIController.EUIState previousState;
    /// <summary>
    /// Set by SetValues so the label and button lookups run only once per component.
    /// </summary>
    bool valuesSetted = false;
    string tempHeading;
    string tempReason;
    bool tempBottomLineActiveState;
    bool tempDeconstructButtonActiveState;

    /// <summary>
    /// The bottom line label is optional, so every later use of m_lblBottomLine checks it for null.
    /// </summary>
    void SetValues()
    {
        if (valuesSetted)
            return;
        valuesSetted = true;
        m_lblHeading = transform.FindChild("CenterAnchor/Text-RoomCannotbedestroyed").GetComponent<UILabel>();
        if (transform.FindChild("BottomAnchor/Text-Line01") != null)
        {
            m_lblBottomLine = transform.FindChild("BottomAnchor/Text-Line01").GetComponent<UILabel>();
        }
        m_btnDeconstruct = transform.FindChild("BottomAnchor/BottomPanel09").GetComponent<UIButton>();
    }

    void OnEnable()
    {
        SetValues();
        // The tile data source depends on the previous UI state. If that state is neither info
        // screen, dt keeps whatever it held from an earlier call.
        if (UIController.GetSharedInstance().GetPreviousState() == UIController.EUIState.RoomScreenInfo)
        {
            dt = RoomScreenInfoMenuAction.GetTileDestruct();
        }

        if (UIController.GetSharedInstance().GetPreviousState() == UIController.EUIState.SpecialRoomScreenInfo)
        {
            dt = SpecialRoomScreenInfoAction.GetTileDestruct();
        }
       
        Tile tile = (Tile)dt["tile"];
        // Saves the current heading and enabled states before any change, so OnDisable can restore
        // them for the next time the screen opens.
        tempHeading = m_lblHeading.text;
        if (m_lblBottomLine != null)
        {
            tempBottomLineActiveState = m_lblBottomLine.enabled;
        }
        tempDeconstructButtonActiveState = m_btnDeconstruct.enabled;
        // Only an unavailable room changes the screen. An available room keeps the original
        // heading and an enabled button.
        if (!tile.m_ptrICurrentRoom.GetRoomAvailability())
        {
            m_lblHeading.text = roomBusyHeading;
            if (m_lblBottomLine != null)
            {
                m_lblBottomLine.enabled = false;
            }
            m_btnDeconstruct.enabled = false;
        }
        UIController.GetSharedInstance().SetHudColliders(false);

        EventDelegate OnClickStatsBackDelegate = new EventDelegate(this, "OnClickBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(OnClickStatsBackDelegate);
    }

    /// <summary>
    /// Puts back the values saved in OnEnable, undoing the busy-room changes.
    /// </summary>
    void OnDisable()
    {
        m_lblHeading.text = tempHeading;
        if (m_lblBottomLine != null)
        {
            m_lblBottomLine.enabled = tempBottomLineActiveState;
        }
        m_btnDeconstruct.enabled = tempDeconstructButtonActiveState;
    }
    
    /// <summary>
    /// Fetches the tile data again at click time, from the same source OnEnable used, and passes
    /// the whole table with EVENT_INITIATE_ROOMDESTRUCTION.
    /// </summary>
    public void OnClickDeconstruction()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Warning, 1f, false, 1, -1);

        if (UIController.GetSharedInstance().GetPreviousState() == UIController.EUIState.RoomScreenInfo)
        {
            dt = RoomScreenInfoMenuAction.GetTileDestruct();
        }

        if (UIController.GetSharedInstance().GetPreviousState() == UIController.EUIState.SpecialRoomScreenInfo)
        {
            dt = SpecialRoomScreenInfoAction.GetTileDestruct();
        }

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INITIATE_ROOMDESTRUCTION, (object)dt);
        UIController.GetSharedInstance().DisableCollidersforTiles(true);
    }

    /// <summary>
    /// From RoomScreenInfo, the info screen's data is rebuilt with isbuild and the three enable
    /// flags set to false. From SpecialRoomScreenInfo, only the show event is fired.
    /// </summary>
    public void OnClickBack()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1, -1);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
        if (UIController.GetSharedInstance().GetPreviousState() == UIController.EUIState.RoomScreenInfo)
        {
            Hashtable m_ptrRoomscreenData = new Hashtable();
            bool isbuild = false;
            dt = RoomScreenInfoMenuAction.GetTileDestruct();
            // The data from GetTileDestruct must hold "roomId" and "tile" entries.
            roomCode = dt["roomId"].ToString();
            m_ptrRoomscreenData.Add("roomCode", roomCode);
            m_ptrRoomscreenData.Add("isbuild", isbuild);
            m_ptrRoomscreenData.Add("tile", (Tile)dt["tile"]);
            m_ptrRoomscreenData.Add("itemenable", false);
            m_ptrRoomscreenData.Add("requireenable", false);
            m_ptrRoomscreenData.Add("maxlimitenable", false);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ROOMSCREENINFO, (object)m_ptrRoomscreenData);
        }

        if (UIController.GetSharedInstance().GetPreviousState() == UIController.EUIState.SpecialRoomScreenInfo)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_SPECIAL_ROOMSCREENINFO);
        }
        
        UIController.GetSharedInstance().DisableCollidersforTiles(true);
    }
}
