/*
 * Drives the ship info screen's buttons, and OnEnable makes the device back button act like
 * OnClickBack. Back fires EVENT_SHIP_CLICK, and activating fires EVENT_SHIP_SELECTION with the
 * shown ship code and then EVENT_SHIP_CLICK.
 */
using UnityEngine;
using System.Collections;

public class OriginalSeriesInfoAction : MonoBehaviour {
	
	public void OnClickBack()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close,1,false,1,-1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_CLICK);
	}
	
	public void OnEnable()
	{
		EventDelegate exit_object=new EventDelegate(this,"OnClickBack");	
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(exit_object);
	}
	
	
	public void OnClickActive()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1,false,1,-1);
		// The ship code is the text of the screen's lblShipCode label, sent under the key "code".
		GameObject tran=UIController.camera_nui.transform.GetChild(0).FindChild("OriginalSeriesInfoScreen/Anchor_Center/lblShipCode").gameObject;
		string tranCode=tran.GetComponent<UILabel>().text;
		
		System.Collections.Hashtable data=new System.Collections.Hashtable();
		data.Add("code",tranCode);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_SELECTION, data);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_CLICK);
	}
}
