/*
 * Handles the daily bonus Continue action, which the device back button also triggers. It plays a
 * confirm sound and fires the animation-completed event. Then, unless the next generation screen
 * is showing, it either triggers pending assignments or asks for the assignment panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class DailyBonusAction : MonoBehaviour {
    
    public void ContinueClick () 
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DAILY_BONUS_ANIMATION_COMPLETED);
        // Assignment handling is skipped while the next generation screen exists and is active.
        if (UIController.GetSharedInstance().m_ptrNextGenerationScreen == null || !UIController.GetSharedInstance().m_ptrNextGenerationScreen.activeSelf)
        {
            List<Assignment> assignmentslist = AssignmentManager.GetSharedInstance().GetAssignmentstoTriggerlist();
            // If assignments are waiting, they are triggered through AssignmentManager instead of
            // the plain show-panel event.
            if (assignmentslist.Count > 0)
            {
                AssignmentManager.GetSharedInstance().TriggerAssignmentsPanelatStart();
            }
            else
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL);
            }
        }
    }

    public void OnEnable()
    {
        EventDelegate OnClickDailyBonusBackDelegate = new EventDelegate(this, "ContinueClick");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(OnClickDailyBonusBackDelegate);
    }
}
