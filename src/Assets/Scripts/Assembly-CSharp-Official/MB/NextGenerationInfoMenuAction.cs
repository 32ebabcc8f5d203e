/*
 * Handles the back and buy buttons of a ship info screen. The ship code is read from a label on
 * the screen. If the player already owns that ship, it is selected and the ship view is reopened.
 * Otherwise the purchase must first pass two gates: dilithium use must be allowed, and the player
 * must have enough dilithium for the ship's iapCost. Only then is a purchase popup raised with the
 * ship's data. OnEnable registers OnClickBack as the device back-button handler each time the
 * screen is enabled.
 */
using System;
using UnityEngine;
using System.Collections;

public class NextGenerationInfoMenuAction : MonoBehaviour {
	
	public void OnClickBack()
	{
		// Both the close and the open sound play, then EVENT_SHIP_CLICK is raised with no payload
		// to return to the ship view.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close,1,false,1);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open,1,false,1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_CLICK);
	}
	public void OnEnable()
	{

        // The delegate names its method by string, so renaming OnClickBack breaks the device back
        // button without a compile error.
        EventDelegate NewEvent = new EventDelegate(this, "OnClickBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(NewEvent);
	}

    public void OnClickBuy()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1);
        // The code comes from the label text, found by a fixed path under the first child of the
        // NGUI camera, so the path must match the screen hierarchy.
        GameObject lblShipCode = UIController.camera_nui.transform.GetChild(0).FindChild("NextGenerationInfoScreen/Anchor_Center/lblShipCode").gameObject;
        string strShipCode = lblShipCode.GetComponent<UILabel>().text;
        Hashtable shipSelection = new Hashtable();
        shipSelection.Add("code", strShipCode);
        Hashtable purchasedShipCodes = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
        ArrayList shipCodes = purchasedShipCodes["PurchasedShipCodes"] as ArrayList;
        // A ship already in PurchasedShipCodes skips every cost check and goes straight to
        // selection in the else branch.
        if (!shipCodes.Contains(strShipCode))
        {
            // Gate one: when dilithium use is switched off, a restriction popup is shown and
            // nothing else happens.
            if (!UIController.GetSharedInstance().isDilithiumUsageOn)
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
                return;
            }

            // Ship data is looked up in entity group oc129 under entities, keyed by the same ship
            // code, and its iapCost is read as text and parsed to an int.
            Hashtable entityGroup = MainDriver.g_hashEntityGroups["oc129"] as Hashtable;
            Hashtable ships = entityGroup["entities"] as Hashtable;
            Hashtable shipInfo = ships[strShipCode] as Hashtable;
            string iapCost = shipInfo["iapCost"].ToString();

            // Gate two: for example, iapCost "500" calls DilithiumAvailable(500), and a false
            // result shows the insufficient-dilithium OK popup instead of buying.
            if (!HUDdisplay.DilithiumAvailable(int.Parse(iapCost)))
            {

                // The popup instance is pointed at the UI root and initialised before the OK popup
                // is created.
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups((int)GlobalConstants.ESHOWOKPOPUP.INSUFFICIENT_DILITHIUM_POPUP, (int)GlobalConstants.EENSUREOKPOPUP.NONE);
                return;
            }
            // for Series Packs : save the current ship infor
            SeriesPackManager.GetSharedInstance().SetNextGenShipInfoValues(strShipCode);
            // The purchase popup payload holds id 6 and the whole shipInfo hashtable.
            Hashtable purchasedValues = new Hashtable();
            purchasedValues.Add("id", 6);
            purchasedValues.Add("shipInfo", shipInfo);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PURCHASEPOPUPS_ENABLE, purchasedValues);
        }
        else
        {
            // The selection payload carries only the code, then the ship view is reopened.
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_SELECTION, shipSelection);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_CLICK);
        }
    }
}
