/*
 * Notification settings screen with three toggle buttons (tasks, healed, exploration), each saved
 * in PlayerPrefs as 1 or 0. Start fills any missing key with 1, copies the keys into the static
 * flags and paints each button. The toggles instead read and write flags on UIController, save the
 * new value to PlayerPrefs and repaint their button. Turning tasks off also cancels notifications
 * through Utility. Back returns to settings and destroys the screen, and OnDestroy then clears the
 * static flags.
 */
using UnityEngine;

public class NotificationsAction : MonoBehaviour {
    /// <summary>
    /// Texts written to each button's Text_StatusOn label.
    /// </summary>
    private const string ON_Status = "STATUS:ON";
    private const string OFF_Status = "STATUS:OFF";

    /// <summary>
    /// These statics are set from PlayerPrefs in Start and reset to false in OnDestroy, and the
    /// toggles below do not change them.
    /// </summary>
    public static bool g_bTaskStatus = true;
    public static bool g_bHealedStatus = true;
    public static bool g_bExplorationStatusOn = true;
    private GameObject m_ptrExplorationStatus = null;
    private GameObject m_ptrTaskStatus = null;
    private GameObject m_ptrHealedStatus = null;

    /// <summary>
    /// Sprite tint for a button that is on; m_UnlinkedColor is the grey tint for off.
    /// </summary>
    private Color32 m_LinkedColor = new Color32(221, 89, 64, 255);
    private Color32 m_UnlinkedColor = new Color32(104, 105, 106, 255);

    private void Start()
    {
        m_ptrTaskStatus = transform.FindChild("Menu_Center/Btn_StatusTask").gameObject;
        m_ptrHealedStatus = transform.FindChild("Menu_Center/Btn_StatusHealed").gameObject;
        m_ptrExplorationStatus = transform.FindChild("Menu_Center/Btn_StatusExploration").gameObject;

        // On a first run no keys exist, so every notification type defaults to on (1).
        if (!PlayerPrefs.HasKey("tasksNotifications"))
        {
            PlayerPrefs.SetInt("tasksNotifications", 1);
        }
        if (!PlayerPrefs.HasKey("allNotification"))
        {
            PlayerPrefs.SetInt("allNotification", 1);
        }
        if (!PlayerPrefs.HasKey("explorationNotifications"))
        {
            PlayerPrefs.SetInt("explorationNotifications", 1);
        }
        // Any stored value other than 1 reads as off.
        g_bTaskStatus = (PlayerPrefs.GetInt("tasksNotifications") == 1) ? true : false;
        g_bHealedStatus = (PlayerPrefs.GetInt("allNotification") == 1) ? true : false;
        g_bExplorationStatusOn = (PlayerPrefs.GetInt("explorationNotifications") == 1) ? true : false;

        SetStatusButton(g_bTaskStatus, m_ptrTaskStatus);
        SetStatusButton(g_bHealedStatus, m_ptrHealedStatus);
        SetStatusButton(g_bExplorationStatusOn, m_ptrExplorationStatus);
    }
    /// <summary>
    /// After the screen closes, code reading these statics sees every type off until Start runs
    /// again.
    /// </summary>
    private void OnDestroy()
    {
        g_bTaskStatus = false;
        g_bHealedStatus = false;
        g_bExplorationStatusOn = false;
    }
    public void OnClickBack()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SETTINGS_CLICK);
        // Destroying the screen object runs OnDestroy, which clears the static flags.
        Destroy(this.gameObject);
    }

    public void OnEnable()
    {
        EventDelegate NewEvent = new EventDelegate(this, "OnClickBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(NewEvent);
    }

    public void OnClickExploration()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 1);
        ExplorationOnOff();
    }

    public void OnClickTask()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 1);
        TaskOnOff();
    }

    public void OnClickHealed()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 1);
        HealedOnOff();
    }

    private void SetStatusButtonOnStart()
    {
        bool m_status = UIController.GetSharedInstance().g_bIsExplorationNotificationTypeStatus;
        SetStatusButton(m_status, m_ptrExplorationStatus);

        m_status = UIController.GetSharedInstance().g_bIsTasksNotificationTypeStatus;
        SetStatusButton(m_status, m_ptrTaskStatus);
        
        m_status = UIController.GetSharedInstance().g_bIsAllNotificationTypeStatus;
        SetStatusButton(m_status, m_ptrHealedStatus);
    }
    /// <summary>
    /// Each toggle flips its UIController flag, repaints the button and saves 1 or 0 under the key
    /// Start reads, so the choice lasts across restarts. Example: true becomes false, the label
    /// shows STATUS:OFF with the grey tint, and tasksNotifications is saved as 0.
    /// </summary>
    private void TaskOnOff()
    {
        bool m_status = UIController.GetSharedInstance().g_bIsTasksNotificationTypeStatus;
        if (m_status)
        {
            m_status = UIController.GetSharedInstance().g_bIsTasksNotificationTypeStatus = false;
            SetStatusButton(m_status, m_ptrTaskStatus);
            PlayerPrefs.SetInt("tasksNotifications", 0);

            // Only the tasks toggle cancels notifications when switched off; switching it back on
            // schedules nothing here.
            Utility.cancleAllNotification();
        }
        else
        {
            m_status = UIController.GetSharedInstance().g_bIsTasksNotificationTypeStatus = true;
            SetStatusButton(m_status, m_ptrTaskStatus);
            PlayerPrefs.SetInt("tasksNotifications", 1);
        }
    }
    /// <summary>
    /// The healed button maps to the allNotification key and to g_bIsAllNotificationTypeStatus.
    /// </summary>
    private void HealedOnOff()
    {
        bool m_status = UIController.GetSharedInstance().g_bIsAllNotificationTypeStatus;
        if (m_status)
        {
            m_status = UIController.GetSharedInstance().g_bIsAllNotificationTypeStatus = false;
            SetStatusButton(m_status, m_ptrHealedStatus);
            PlayerPrefs.SetInt("allNotification", 0);
        }
        else
        {
            m_status = UIController.GetSharedInstance().g_bIsAllNotificationTypeStatus = true;
            SetStatusButton(m_status, m_ptrHealedStatus);
            PlayerPrefs.SetInt("allNotification", 1);
        }

    }
    private void ExplorationOnOff()
    {
        bool m_status = UIController.GetSharedInstance().g_bIsExplorationNotificationTypeStatus;
        if (m_status)
        {
            m_status = UIController.GetSharedInstance().g_bIsExplorationNotificationTypeStatus = false;
            SetStatusButton(m_status, m_ptrExplorationStatus);
            PlayerPrefs.SetInt("explorationNotifications", 0);
        }
        else
        {
            m_status = UIController.GetSharedInstance().g_bIsExplorationNotificationTypeStatus = true;
            SetStatusButton(m_status, m_ptrExplorationStatus);
            PlayerPrefs.SetInt("explorationNotifications", 1);
        }
    }
    /// <summary>
    /// The button needs a Text_StatusOn child with a UILabel and its own UISprite; the same label
    /// shows both the ON and the OFF text.
    /// </summary>
    private void SetStatusButton(bool flag, GameObject button)
    {
        if(flag)
        {
            button.transform.FindChild("Text_StatusOn").GetComponent<UILabel>().text = ON_Status;
            button.GetComponent<UISprite>().color = m_LinkedColor;
        }
        else
        {
            button.transform.FindChild("Text_StatusOn").GetComponent<UILabel>().text = OFF_Status;
            button.GetComponent<UISprite>().color = m_UnlinkedColor;
        }
    }



}
