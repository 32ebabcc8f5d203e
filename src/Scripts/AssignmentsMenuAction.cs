/*
 * Controls the assignments panel. Disabling it plays a close sound. Both exit handlers raise an
 * exit event and re-enable the collider on the HUD's bottom curve background. The main exit also
 * asks the UI controller to update failed in-app purchase transactions. On the first main exit for
 * each instance, it may try a Google Play sign-in. A PlayerPrefs counter limits these attempts to
 * three across sessions.
 */
using UnityEngine;


public class AssignmentsMenuAction : MonoBehaviour
{
    /// <summary>
    /// Per-instance flag that allows at most one sign-in attempt per panel object, however many
    /// times the player exits.
    /// </summary>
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
            // The counter increases even when there is no internet and no login is attempted, so
            // offline exits use up attempts. Example: a stored 2 passes the check, a login may
            // run, and 3 is saved; every later check then fails.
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
    // The panel opens with an item for each assignment open at the player's level (made again each time); a tap on
    // one opens its initiate popup, whose accept takes it on.
    void OnEnable()
    {
        // Returns before touching the grid if either shared instance is not yet available, leaving
        // whatever items were there before.
        if (UIController.GetSharedInstance() == null || HUDdisplay.GetSharedInstance() == null)
            return;
        Transform grid = transform.FindChild("Center Anchor/Grid");
        foreach (Transform item in grid)
            Destroy(item.gameObject);
        Object prefab = Resources.Load("UI/Prefabs/AssignmentItem");
        Assignments items = new Assignments();
        int count = 0;
        foreach (AssignmentsStructData data in AssignmentManager.GetSharedInstance().GetCurrentLevelAssignments(HUDdisplay.GetCurrentLevel()))
        {
            // Each item sits 75 units below the previous one: count 0 at y 0, 1 at -75, 2 at -150,
            // all at z -5. The old items are destroyed only at the end of the frame, so for that
            // frame they coexist with the new ones.
            items.CreateAssignmentsItem(grid.gameObject, new Vector3(0, -75 * count, -5), new Assignment(data), prefab);
            count++;
        }
    }
}
