/*
 * Back and buy buttons for a series pack screen. Back returns to one of two places. If the screen
 * was reached from an offer, it goes to the ship series screen and main menu. Otherwise it goes to
 * the series pack screen. Buy reads the pack name from a label and raises a series pack purchase
 * with it.
 */
using UnityEngine;
using System.Collections;

public class NextGenerationScreenMenuAction : MonoBehaviour {
    public void OnClickBack()
	{
        // The offer path switches state, shows the main menu, closes the offer and clears
        // m_isFromOffer so a later back press takes the else path.
        if (MainDriver.GetSharedInstance().m_isFromOffer)
        {
            UIController.GetSharedInstance().SetState(UIController.EUIState.ShipSeriesScreen);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFER_PACK_EXIT);
            MainDriver.GetSharedInstance().m_isFromOffer = false;
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL);
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 1);
        }
        else
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 1);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SERIESPACKSCREEN_ENABLE);
        }
	}
	public void OnEnable()
	{

        // The delegate names OnClickBack by string, so the device back button follows the same two
        // paths.
        EventDelegate NewEvent = new EventDelegate(this, "OnClickBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate( NewEvent );
	}

    public void OnClickBuy()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1);
        // Whatever text this label shows is sent as the purchase code.
        GameObject lblPackInfo = UIController.camera_nui.transform.GetChild(0).FindChild("NextGenerationPackScreen/Label").gameObject;
        string strPackName = lblPackInfo.GetComponent<UILabel>().text;

        Hashtable purchase = new Hashtable();
        purchase.Add("code", strPackName);
        
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REAL_PURCHASE_SERIES_PACK, purchase);
    }
}
