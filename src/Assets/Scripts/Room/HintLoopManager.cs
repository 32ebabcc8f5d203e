/*
 * Loads every hint-loop definition once, keeps a queue of hints waiting to be shown, and plays
 * them one at a time through an Animator on the on-screen hint panel. Other code calls
 * ShowHintType or RemoveHintType to change the queue, and Update, called once per frame, runs a
 * small state machine that tries to show the queue head only while idle. Nothing is shown until a
 * startup timer has sent its destroyed event and the game-state checks in checkCanShowHintLoops
 * pass. The animation-completed event clears m_bIsHintLoopRunning, which lets the state machine go
 * back to idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HintLoopManager : IEventListener
{
    static HintLoopManager m_Instance;
    /// <summary>
    /// Every hint definition loaded in the constructor; lookups by type string search this list.
    /// </summary>
    List<HintLoops> m_pszHintLoopList = new List<HintLoops>(); 

    GameObject m_ptrHintLoop;

    Animator anim;
    public bool m_bIsHintLoopRunning;

    /// <summary>
    /// Hints waiting to be shown, with the head at index 0; ShowHintType keeps at most one entry
    /// per hint type.
    /// </summary>
    List<HintLoops> m_pszHintLoopToBeShownQueue = new List<HintLoops>();

    Timer m_startTimer;
    /// <summary>
    /// Set only when m_startTimer's destroyed event arrives; until then checkCanShowHintLoops
    /// returns false.
    /// </summary>
    bool m_toStart;


    /// <summary>
    /// Queue length as it was when ShowHintLoopQueue last passed its UI-state check, read before
    /// that call removes or rotates anything.
    /// </summary>
    public int m_iHintLoopToBeShownCount;

    EHintLoop m_eCurHintLoopState = EHintLoop.None;
    

    

    public HintLoopManager()
    {
        // If the GameUI object is absent, the panel, animator and hint list stay empty and no
        // timer or listeners are set up, so m_toStart never becomes true and ShowHintLoopQueue
        // always returns at its first check.
        if (GameObject.Find("GameUI") == null)
        {
            return;
        }
        m_ptrHintLoop = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/HintLoop").gameObject;
        anim = m_ptrHintLoop.GetComponent<Animator>();
        if (ScreenResolution.g_bIsiPadResolution)
        {
            // On iPad resolutions the panel is squashed to 0.8 of its height.
            m_ptrHintLoop.transform.localScale = new Vector3(1, 0.8f, 1);
        }

        Hashtable hashEntityGroup = MainDriver.g_hashEntityGroups["oc121"] as Hashtable;
        Hashtable hashEntities = hashEntityGroup["entities"] as Hashtable;

        // Each entity key in the group is used to fetch its own hashtable, built by joining the
        // group code, a dash and the key; entries are added in Hashtable enumeration order, which
        // is not defined.
        foreach (string key in hashEntities.Keys)
        {
            Hashtable hashData = HashTableRetrieval.GetHashTableFromStringCode("oc121" + "-" + key);
          HintLoops hint = new HintLoops(hashData); 
          m_pszHintLoopList.Add(hint); 

        }

        // Showing is held back until this timer of 10.0 is destroyed; see the
        // EVENT_TIMER_DESTROYED case below.
        m_startTimer = TimerController.SharedInstance().AddTimer(10.0f, Const.NOTIFICATION_TYPE.NONE, null);

        RegisterEvents();
    }

    public static HintLoopManager GetSharedInstance()
    {
        // Created lazily on first call, so GameUI must already exist then; the instance is never
        // recreated afterwards.
        if (m_Instance == null)
        {
            m_Instance = new HintLoopManager();
        }
        return m_Instance;
    }

    string GetHintTypeForEnum(EHintLoopType hintLoopType)
    {
        // The returned strings must equal the hintType values in the loaded data;
        // ShowHintLoopQueue also compares against the literals "PendingAssignmen" and
        // "NewAssignment", so those must match these cases. None and any unlisted value map to
        // "None".
        switch (hintLoopType)
        {
            case EHintLoopType.PENDING_ASSIGNMENT: return "PendingAssignmen";
            case EHintLoopType.NEW_ASSIGNMENT: return "NewAssignment";
            case EHintLoopType.ASSIGN_CREW: return "AssignCrew";
            case EHintLoopType.LAUNCH_PROBE: return "LaunchProbe";
            case EHintLoopType.NEW_PROBE: return "NewProbe";
            case EHintLoopType.SICK_CREW: return "SickCrew";
            case EHintLoopType.SICK_OFFICER: return "SickOfficer";
            case EHintLoopType.NEW_MISSION: return "NewMission";
            case EHintLoopType.TRAIN_OFFICER: return "TrainOfficer";
            case EHintLoopType.IDLE_OFFICER: return "IdleOfficer";
            case EHintLoopType.UPGRADE_ROOMS: return "UpgradeRooms";
            case EHintLoopType.VIP_UNLOCK: return "VIPUnlock";

            //new pvp hint loop items.
            case EHintLoopType.BUY_NEW_SHIPS: return "BuyShips";
            case EHintLoopType.BUY_NEW_CARD_PACK: return "BuyCardPacks";
            case EHintLoopType.START_A_BATTLE: return "StartBattle";
            case EHintLoopType.REPAIR_SHIPS: return "RepairShips";
            case EHintLoopType.None:
            default: return "None";
        }
    }

    /// <summary>
    /// Return the hint loop from list matching the hint type passed.
    /// </summary>
    public HintLoops GetHintLoopForHintType(EHintLoopType hintLoopType)
    {
        string type = GetHintTypeForEnum(hintLoopType);

        foreach (HintLoops hint in m_pszHintLoopList)
        {
            if (type.CompareTo(hint.hintType) == 0)
            {
                return hint;
            }
        }
        // When no loaded hint has this type, the default value of HintLoops is returned.
        return default(HintLoops);
    }

    /// <summary>
    /// gets the HintLoops from the list and queues it to be shown.
    /// </summary>
    public void  ShowHintType(EHintLoopType hintLoopType)
    {
        string type = GetHintTypeForEnum(hintLoopType);

        //if hintloop with same type is already in queue then return. As thier not to shown.
        foreach (HintLoops hint in m_pszHintLoopToBeShownQueue)
        {
            if (type.CompareTo(hint.hintType) == 0)
            {
                return;
            }
        }

        HintLoops hintLoop = GetHintLoopForHintType(hintLoopType);

        // These two types jump to the front of the queue; all others wait at the back.
        if ( (EHintLoopType.TRAIN_OFFICER == hintLoopType) ||
            (EHintLoopType.VIP_UNLOCK == hintLoopType))
        {
            m_pszHintLoopToBeShownQueue.Insert(0,hintLoop);
        }
        else
        {
            m_pszHintLoopToBeShownQueue.Add(hintLoop);
        }

    }




    public void  RemoveHintType(EHintLoopType hintLoopType)
    {
        string type = GetHintTypeForEnum(hintLoopType);

        //if hintloop with same type is in queue then remove it.
        foreach (HintLoops hint in m_pszHintLoopToBeShownQueue)
        {
            if (type.CompareTo(hint.hintType) == 0)
            {
                // Returning right after the removal stops the foreach from continuing over a list
                // that has just changed.
                m_pszHintLoopToBeShownQueue.Remove(hint);
                return;
            }
        }        
    }

    /// <summary>
    /// Shows the Hint loop with the given description.
    /// </summary>
    public void ShowHintLoop(string title, string description)
    {
        GameObject lblDescription =  m_ptrHintLoop.transform.FindChild("Lbl_HintText").gameObject as GameObject;
        lblDescription.GetComponent<UILabel>().text = description;

        m_eCurHintLoopState = EHintLoop.Started;
        // The Animator's "Show" flag starts the panel animation; Update moves the state on from
        // Started on its next call.
        anim.SetBool("Show", true);
    }

    public void ShowHintLoopQueue()
    {
        if (!checkCanShowHintLoops()) return;

        // In non-PvP mode hints show only on the player screen or exploration map; in any other
        // screen the method falls through to the PvP block, which does nothing while m_bisPVP is
        // false.
        if (!MainDriver.m_bisPVP)
        {
            if (UIController.GetSharedInstance().GetCurrentUIState().Equals(UIController.EUIState.PlayerScreen) || UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationMap)
            {
                m_iHintLoopToBeShownCount = m_pszHintLoopToBeShownQueue.Count;


                if (m_pszHintLoopToBeShownQueue.Count > 0)
                {
                    HintLoops showHintLoop = m_pszHintLoopToBeShownQueue[0];

                    string title = showHintLoop.hintType;
                    // A PvP hint at the head is moved to the back, so one call shows nothing and
                    // the next call looks at the following entry.
                    if (isPvPHintLoop(title))
                    {
                        // cycle it to the back of the queue.
                        m_pszHintLoopToBeShownQueue.Remove(showHintLoop);
                        m_pszHintLoopToBeShownQueue.Add(showHintLoop);
                        return;
                    }

                    // check for no pending assignment as the m_pszAssignmentsData.Length is 6.
                    if (title.CompareTo("PendingAssignmen") == 0 && UIController.GetSharedInstance().m_pszAssignmentsData.Count < 7)
                    {
                        m_pszHintLoopToBeShownQueue.Remove(showHintLoop);
                        return;
                    }
                    if (title.CompareTo("NewAssignment") == 0)//"Start An Assignment"
                    {
                        // check for pending assignment as the m_pszAssignmentsData.Length is 6 and Accepted assignments = 1
                        int pendingAssignStates = UIController.GetSharedInstance().m_pszAssignmentsData.Count - AssignmentManager.GetSharedInstance().m_pszAcceptedAssignments.Count;
                        // For example, with 6 assignment entries and 6 accepted, 6 - 6 = 0, so the
                        // hint is dropped; with 1 accepted, 5 remain and the hint is shown.
                        if (pendingAssignStates < 1)
                        {
                            m_pszHintLoopToBeShownQueue.Remove(showHintLoop);
                            return;
                        }
                    }

                    // The flag is set before showing so that Update stays in Running until the
                    // animation-completed event clears it.
                    m_bIsHintLoopRunning = true;
                    m_pszHintLoopToBeShownQueue.Remove(showHintLoop);
                    ShowHintLoop(showHintLoop.title, showHintLoop.description);
                }
                return;
            }

        }
        if (MainDriver.m_bisPVP)
        {
            if (UIController.GetSharedInstance().GetCurrentUIState().Equals(UIController.EUIState.PVPBattle) || PVP_UIController.GetSharedInstance().GetState().Equals(PVP_UIController.EUIState.DeckSelectionScreen))
            {
                // Hints wait while the PvP assignments screen object is present.
                if (GameObject.Find("GameUI/Camera/Root/PvPAssignmentsScreen(Clone)") == null && m_pszHintLoopToBeShownQueue.Count > 0)
                {
                    HintLoops showHintLoop = m_pszHintLoopToBeShownQueue[0];
                    
                    string title = showHintLoop.hintType;
                    // Non-PvP hints are rotated to the back here, the mirror of the non-PvP
                    // branch.
                    if(!isPvPHintLoop(title))
                    {
                        // cycle it to the back of the queue.
                        m_pszHintLoopToBeShownQueue.Remove(showHintLoop);
                        m_pszHintLoopToBeShownQueue.Add(showHintLoop);                        
                        return;
                    }

                    m_bIsHintLoopRunning = true;
                    m_pszHintLoopToBeShownQueue.Remove(showHintLoop);
                    ShowHintLoop(showHintLoop.title, showHintLoop.description);
                }
            }
        }
    }

    /// <summary>
    /// Every listed condition must hold: startup timer done, intro mission finished, neither the
    /// ship nor the PvP tutorial running, and no announcement on screen.
    /// </summary>
    bool checkCanShowHintLoops()
    {

        if (!m_toStart)
            return false;
        if (!MainDriver.g_bIsIntroMissionFinished)
            return false;
        if (MainDriver.g_bIsShipTutorialRunning)
            return false;
        if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
            return false;
        if (UIController.GetSharedInstance().GetCurrentUIState().Equals(UIController.EUIState.AnnouncementShow))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only for the four hint types shown in PvP mode.
    /// </summary>
    bool isPvPHintLoop(string _hintLoopType)
    {
        if (_hintLoopType.CompareTo(GetHintTypeForEnum(EHintLoopType.BUY_NEW_SHIPS)) == 0 ||
            _hintLoopType.CompareTo(GetHintTypeForEnum(EHintLoopType.BUY_NEW_CARD_PACK)) == 0 ||
            _hintLoopType.CompareTo(GetHintTypeForEnum(EHintLoopType.START_A_BATTLE)) == 0 ||
            _hintLoopType.CompareTo(GetHintTypeForEnum(EHintLoopType.REPAIR_SHIPS)) == 0)
        {
            return true;
        }

        return false;
    }

    public void Update()
    {
        // Each pass moves one step at most: None tries the queue, Started becomes Running on the
        // next frame, Running waits for the animation to finish, and Completed returns to None one
        // frame later, so there is at least one frame between hints.
        switch (m_eCurHintLoopState)
        {
            case EHintLoop.None:
                ShowHintLoopQueue();
                break;

            case EHintLoop.Started:
                m_eCurHintLoopState = EHintLoop.Running;
                break;

            case EHintLoop.Running:
                if (!m_bIsHintLoopRunning)
                {
                    m_eCurHintLoopState = EHintLoop.Completed;
                }
                break;

            case EHintLoop.Completed:
                m_eCurHintLoopState = EHintLoop.None;
                break;
        }
        
    }

    /// <summary>
    /// Removes the event listeners; the shared instance itself is kept.
    /// </summary>
    public void Destroy()
    {
        UnRegisterEvents();
    }

    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_HINTLOOP_ANIMATION_COMPLETED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);

    }
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HINTLOOP_ANIMATION_COMPLETED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
    }


    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_HINTLOOP_ANIMATION_COMPLETED:
                    m_bIsHintLoopRunning = false;
                break;

            case EventId.EVENT_TIMER_DESTROYED:
                // Only the destroy event of this manager's own start timer opens the gate; destroy
                // events of other timers are ignored.
                if (m_startTimer != null && (Timer)data == m_startTimer)
                {
                    if (m_startTimer != null)
                    {
                        m_startTimer.Destroy();
                    }
                    m_toStart = true;
                }
                break;

        }
    }
}
