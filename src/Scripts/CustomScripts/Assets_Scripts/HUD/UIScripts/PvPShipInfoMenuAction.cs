/*
 * Handles the buttons of a PvP store ship entry and its info panel. Purchase forwards the ship
 * name shown on the panel to the PvP store's purchase handler, and info opens the info screen for
 * this entry. Back closes the info screen and returns either to the store list or to a ship
 * details screen. Both back and info split a dash-separated code label into a category part and an
 * item part; for example, "A-7" gives categoryCode "A" and code "7".
 */
using UnityEngine;
using System.Collections;
using System;


public class PvPShipInfoMenuAction : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        
    }

    public void OnClickPurchasePvPStoreItem()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f, false, 1, -1);
        // The purchase is keyed on the ship's display name as read from its label.
        string name = transform.FindChild("ShipName").GetComponent<UILabel>().text;
        Debug.Log("Name: " + name);

        UIController.GetSharedInstance().m_ptrEmptyRoomClickMenu_PVP.GetComponent<PVPStoreAction>().OnClickPurchase(name);

    }

    public void OnClickPvPStoreInfoBack()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        UIController.GetSharedInstance().destroyInfoScreenObj();

        // The code is read from the ships screen's details label, not from this panel. Empty
        // entries are dropped, so "A-" yields one part and takes the early return.
        string code = UIController.GetSharedInstance().m_ptrPvPStoreShipsScreen.transform.FindChild("Details/code").GetComponent<UILabel>().text;
        char[] separators = new char[] { '-' };
        string[] subcodes = code.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
        // Reached from the store's list (a ship's info, then its back), with no ticket screen behind it: back to the list.
        if (subcodes.Length < 2)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK_PVP);
            return;
        }

        Hashtable param = new Hashtable();
        param.Add("code", subcodes[1]);
        param.Add("categoryCode", subcodes[0]);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_PVP_STORE_SHIPS_SCREEN_DETAILS, param);

    }

    public void OnClickShipInfo()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_InfoTap, 1.0f, false, 1, -1);

        UIController.GetSharedInstance().destroyInfoScreenObj();


        // Expects the code label to hold at least two non-empty dash-separated parts, category
        // first.
        string code = transform.FindChild("code").GetComponent<UILabel>().text;
        char[] separators = new char[] { '-' };
        string[] subcodes = code.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
        Hashtable param = new Hashtable();
        param.Add("code", subcodes[1]);
        param.Add("categoryCode", subcodes[0]);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_PVP_STORE_INFO, param);
    }
}
