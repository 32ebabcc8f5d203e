using UnityEngine;


public class AssignmentsMenuAction : MonoBehaviour
{
    bool loginGPServiceCallInitialy = false;


    void OnDisable()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AssignmentClose, 1f, false, 1, -1);  
    }
    public void OnClickExit()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENTSPANEL_EXIT);
        UIController.GetSharedInstance().m_ptrHudBottomCurveBg.GetComponent<BoxCollider>().enabled = true;

        //update failed IAP transaction
        UIController.GetSharedInstance().UpdateFailedIAPTransaction();

        if (!loginGPServiceCallInitialy)
        {
            int loginCount = PlayerPrefs.GetInt("GP_LOGIN_COUNT", 0);
            if (loginCount < 3)
            {
                loginGPServiceCallInitialy = true;
                if (Utility.isInternetAvailable())
                {
                    ST_GPAchievements.getInstance().loginGPServices();
                }
                loginCount++;
                PlayerPrefs.SetInt("GP_LOGIN_COUNT", loginCount);
            }
        }

    }

    public void OnClickExitExploration()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENTSPANEL_EXIT_EXPLORATION);
        UIController.GetSharedInstance().m_ptrHudBottomCurveBg.GetComponent<BoxCollider>().enabled = true;
    }
    void OnEnable()
    {
    }
}
