/*
 * Abort button for a no-officers screen. It raises the exit event and plays the close sound, and
 * OnEnable binds the device back button to the same abort.
 */
using UnityEngine;

public class NoOfficersMenuActions : MonoBehaviour {
    
    public void OnClickAbort()
    {
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_NOOFFICERS_EXIT);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 0);
    }
	public void OnEnable()
    {
        EventDelegate NewEvent = new EventDelegate(this, "OnClickAbort");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(NewEvent);
    }
	
}
