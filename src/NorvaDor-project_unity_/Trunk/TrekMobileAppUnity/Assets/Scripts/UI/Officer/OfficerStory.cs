/*
 * Runs one officer story: an ordered list of entities in m_OfficerStoryInfo.entities, worked
 * through one at a time with m_iStoryCount as the cursor. When the cursor reaches entities.Count,
 * every entity is done and the reward is waiting. A new story comes from the first constructor,
 * which opens the info popup at once. A saved story is rebuilt by the second constructor from the
 * hashtable that GetCurrentStoryDetails produces and SessionManager stores. Room entities send the
 * officer walking to a room, Update then drives LoadTimerRing to start m_StoryTimer and fill the
 * loader ring, and the EVENT_TIMER_DESTROYED callback advances the cursor; oc12, oc11 and oc13
 * entities are handed to the red alert, episode and away mission controllers and resume through
 * their completion events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficerStory : IEventListener
{
    /// <summary>
    /// Story definition supplied by the caller. Its entities list is indexed by m_iStoryCount
    /// throughout, and its code, costs, labels and officer fields feed both the popups and the
    /// saved session.
    /// </summary>
    public OfficerStoryInfo m_OfficerStoryInfo = null;
    
    /// <summary>
    /// Passed on to RedAlertControl when an oc12 entity starts; nothing else here reads it.
    /// </summary>
    QuadrantSystemInfo m_QuadrantSystemInfo = null;
    /// <summary>
    /// Exploration map whose status and timers mirror the story. It may be null, and every use
    /// below checks for that first.
    /// </summary>
    ExplorationMapMenuAction m_ExplorationMap = null;
    
    /// <summary>
    /// Officer carrying out the story. The restore constructor sets it from the saved session.
    /// OnClickEngage and SetOfficerImageInPopUp may replace it when an officer code or rank
    /// resolves to another avatar or a newly created one.
    /// </summary>
    public Avatar m_officerAvatar = null;

    /// <summary>
    /// Seconds between colour toggles of the red warning label. Each expiry of m_labelTimer flips
    /// the colour and re-arms the timer with this value, so one full blink takes a second.
    /// </summary>
    const float m_blinkTime = 0.5f;

    /// <summary>
    /// Info or rewards popup built by CreateInfoPopUp and destroyed by OnClickEngage and
    /// OnClickDelay. The EVENT_OFFICER_STORY_SELECT_BACK handler finds it again by name under the
    /// UI object.
    /// </summary>
    public GameObject m_StoryInfoPopUp = null;
    /// <summary>
    /// Loader ring above the avatar while a room task runs; it is the object stored on the avatar
    /// through SetLoaderRing.
    /// </summary>
    public GameObject m_LoadingIcon = null;
    /// <summary>
    /// Icon shown above the idle officer when the next entity or the reward is ready. Its collider
    /// is one of the touch targets in the EVENT_FIRST handler.
    /// </summary>
    public GameObject m_NotificationIcon = null;

    /// <summary>
    /// Index of the current entity. Values below entities.Count select a task; a value equal to
    /// entities.Count means all tasks are finished, so the rewards popup and the reward branch of
    /// OnClickEngage apply. The event callbacks raise it by one per completed task, the restore
    /// constructor sets it directly and Destroy resets it to 0.
    /// </summary>
    public int m_iStoryCount = 0;
    
    /// <summary>
    /// Tile the officer is walking to or working in. GetCurrentStoryDetails saves its grid code as
    /// LowestPoint, and the restore constructor rebuilds the tile from that code.
    /// </summary>
    public Tile m_DestinationRoom = null;
    /// <summary>
    /// Tile the officer came from, saved as SourcePoint. OnClickEngage copies the old destination
    /// here before it sets a new one.
    /// </summary>
    public Tile m_PreviousRoom = null;
    /// <summary>
    /// Set when the loader ring of a room task reaches its end.
    /// </summary>
    public bool m_bLoaderCompleted = false;
    /// <summary>
    /// True once every entity is done or the story is destroyed. OnClickEngage resets it to false
    /// when a task starts.
    /// </summary>
    public bool m_IsStoryComplete = false;
    /// <summary>
    /// While this is set, Update skips the ring and the EVENT_FIRST handler ignores touches on the
    /// avatar.
    /// </summary>
    private bool m_bIsPaused = false;
    /// <summary>
    /// Popup labels, looked up by child path each time a popup is instantiated. They are
    /// reassigned, not cleared, when the popup is destroyed.
    /// </summary>
    private UILabel m_StoryInfoDescription = null;
    private UILabel m_StoryInfoOfficerName = null;
    private UILabel m_StoryInfoRoomName = null;
    private UILabel m_StoryInfoTitle = null;
    private UILabel m_StoryInfoTime = null;
    private UILabel m_StoryInfoItemDescription = null;
    private UILabel m_StoryInfoTextRequirements = null;
    private UILabel m_StoryinfoEngageText = null;

    /// <summary>
    /// Cost labels filled by displayHudCostDetails, which blinks any cost the player cannot cover.
    /// </summary>
    private UILabel m_StoryInfoCommand = null;
    private UILabel m_StoryInfoResearch = null;
    private UILabel m_StoryInfoPower = null;

    /// <summary>
    /// Colliders compared by reference with raycast hits in the EVENT_FIRST handler. Disabling the
    /// engage collider is how a blocked task stops that button from reacting.
    /// </summary>
    private BoxCollider m_StoryInfoEngageButtonCollider = null;
    private BoxCollider m_StoryInfoDelayButtonCollider = null;
    private BoxCollider m_NotificationIconCollider = null;

    /// <summary>
    /// External task started by CreateInfoPopUp for an oc12, oc11 or oc13 entity. Completion events
    /// are matched against it by reference, and it returns to null once its event arrives.
    /// </summary>
    private RedAlertInfo m_RedAlertTask = null;
    private EpisodesInfo m_EpisodeTask = null;
    private AwayMissionInfo m_AwayMissionTask = null;

    /// <summary>
    /// Timer of the current room task. While it is non-null, a tap on the avatar opens the speed-up
    /// panel instead of the info popup. It returns to null when the EVENT_TIMER_DESTROYED callback
    /// consumes it.
    /// </summary>
    Timer m_StoryTimer = null;
    /// <summary>
    /// Blink timer for the warning label, restarted every m_blinkTime. CreateInfoPopUp destroys any
    /// earlier one before it builds a room-task popup.
    /// </summary>
    Timer m_labelTimer = null;
    /// <summary>
    /// One-second timer started by the first constructor. When it expires, m_bIsStartTouch becomes
    /// true and the popup buttons start accepting touches.
    /// </summary>
    Timer m_RegisterEventTimer = null;
    /// <summary>
    /// One-second timer started when the speed-up panel closes on touch end. Its expiry turns
    /// officer touches and EVENT_FIRST listening back on.
    /// </summary>
    Timer m_RegisterTouchTimer = null;
    /// <summary>
    /// Session hashtable returned by GetCurrentStoryDetails. Its entities list holds one task
    /// hashtable, which is rewritten on every call while entities remain.
    /// </summary>
    System.Collections.Hashtable m_CurrentStoryDetails = null;
    /// <summary>
    /// Room tile for the current entity, found by "catCode-code". A null value makes
    /// EngageButtonActive ask the player to build the room.
    /// </summary>
    Tile m_Tile = null;

    /// <summary>
    /// True only inside the restore constructor. LoadTimerRing and LoadNotificationIcon check it to
    /// skip their session save and the idle-officer hint.
    /// </summary>
    private bool m_bIsLoading;

    /// <summary>
    /// One speed-up progress sprite shared by all stories. Only the first instance looks it up, and
    /// LoadTimerRing writes its fill only for the story selected in OfficerStoryControl.
    /// </summary>
    private static UISprite m_bSpeedUpProgressBar = null;

    /// <summary>
    /// Becomes true once the officer has been dispatched to a room or the story has been restored.
    /// Destroy reports completion only when it is set, and OnClickDelay stops a story when it is
    /// not.
    /// </summary>
    private bool m_bIsStoryStarted = false;
    /// <summary>
    /// Gate for the popup buttons. The first constructor clears it and the expiry of
    /// m_RegisterEventTimer sets it again.
    /// </summary>
    private bool m_bIsStartTouch = true;
    /// <summary>
    /// UI state recorded when a popup opens. ExplorationMap, None and RoomMoveMenu are kept as
    /// found; any other state is stored as ExplorationMap.
    /// </summary>
    private UIController.EUIState m_prevState = UIController.EUIState.Hide;

    /// <summary>
    /// Saved as TaskCompleted. OnClickEngage clears it and the story-timer branch of
    /// EVENT_TIMER_DESTROYED sets it, so a restore can see that the saved timer had already
    /// finished.
    /// </summary>
    bool m_taskCompleted = false;

    /// <summary>
    /// Starts a new story at entity 0 and builds its popup immediately. m_officerAvatar is still
    /// null here, so for a room-task or rewards popup SetOfficerImageInPopUp resolves the officer
    /// from the story data and stores it.
    /// </summary>
    public OfficerStory(OfficerStoryInfo _Info, 
        QuadrantSystemInfo _QuadrantSystemInfo, 
        ExplorationMapMenuAction _ExplorationMap)
    {
        m_OfficerStoryInfo = _Info;
        m_QuadrantSystemInfo = _QuadrantSystemInfo;
        m_ExplorationMap = _ExplorationMap;

        CreateInfoPopUp();
        m_bIsLoading = false;
        m_bIsStoryStarted = false;
        m_bIsPaused = false;

        // Only the first story created looks up the shared speed-up sprite; later instances reuse
        // the static reference.
        if (m_bSpeedUpProgressBar == null)
        {
            GameObject OfficerSpeedUpBar = UIController.GetSharedInstance().m_ptrMainMenu.transform.FindChild("Anchor - Bottom/PanelOfficerStorySpeedUp/Panel/SpeedUpBar").gameObject;
            m_bSpeedUpProgressBar = OfficerSpeedUpBar.GetComponent<UISprite>();
        }

        // The popup buttons ignore touches until m_RegisterEventTimer expires one second later,
        // which the EVENT_TIMER_DESTROYED callback handles.
        m_bIsStartTouch = false;
        m_RegisterEventTimer = TimerController.SharedInstance().AddTimer(1.0f, Const.NOTIFICATION_TYPE.NONE, null);
        // The listeners must be in place before that timer expires, or m_bIsStartTouch would not
        // be set again.
        RegisterEvents();
    }

    /// <summary>
    /// Rebuilds a story from a saved session. _StoryStatus["Status"] holds "CollectReward" or
    /// "InProgress", and _StoryStatus["Story"] holds the table written by GetCurrentStoryDetails,
    /// whose first entities element carries the task data. m_bIsLoading stays true until the end,
    /// so LoadTimerRing and LoadNotificationIcon skip their save and hint during the rebuild.
    /// </summary>
    public OfficerStory(OfficerStoryInfo _Info,
        QuadrantSystemInfo _QuadrantSystemInfo,
        ExplorationMapMenuAction _ExplorationMap,
        Hashtable _StoryStatus)
    {
        // Registered first, so an EVENT_TIMER_DESTROYED raised further down reaches this instance.
        RegisterEvents();
        m_bIsLoading = true;
        m_bIsStoryStarted = true;
        m_OfficerStoryInfo = _Info;
        m_QuadrantSystemInfo = _QuadrantSystemInfo;
        m_ExplorationMap = _ExplorationMap;
        string storyStatus = _StoryStatus["Status"].ToString();
        // From here on, _StoryStatus refers to the inner story table, not to the status wrapper.
        _StoryStatus = _StoryStatus["Story"] as Hashtable;
        Debug.Log(_Info.code);
        // A specific officer code is preferred. Without one, the officer currently assigned at the
        // saved category's rank is used.
        if (_StoryStatus.ContainsKey("officerCode"))
        {
            m_officerAvatar = Avatar.GetAvatarByOfficerCode(_StoryStatus["officerCode"].ToString());
        }
        else
        {
            m_officerAvatar = Avatar.GetAssignedOfficerAtRank(_StoryStatus["officerCategory"].ToString());
        }
        m_bIsPaused = false;

        if (m_bSpeedUpProgressBar == null)
        {
            GameObject OfficerSpeedUpBar = UIController.GetSharedInstance().m_ptrMainMenu.transform.FindChild("Anchor - Bottom/PanelOfficerStorySpeedUp/Panel/SpeedUpBar").gameObject;
            m_bSpeedUpProgressBar = OfficerSpeedUpBar.GetComponent<UISprite>();
        }
        // When no avatar matches, a new one is created from the saved officer code with the
        // "oc110-" prefix.
        if (m_officerAvatar == null)
        {
            m_officerAvatar = CharacterControl.SharedInstance().InitAvatar("oc110-" + _StoryStatus["officerCode"].ToString(), true);
        }
        // The story is finished: the cursor is set past the last entity, so the next popup is the
        // rewards screen.
        if (storyStatus == "CollectReward")
        {
            m_iStoryCount = m_OfficerStoryInfo.entities.Count;
            Hashtable taskData = (_StoryStatus["entities"] as ArrayList)[0] as Hashtable;
            // For oc11, oc12 and oc13 tasks, the officer is placed at the saved LowestPoint, shown
            // with a notification icon and marked loaded, so LoadTimerRing does nothing. For room
            // tasks, only the two tiles are resolved.
            if ((taskData["catCode"].ToString() == "oc11") || (taskData["catCode"].ToString() == "oc12") || (taskData["catCode"].ToString() == "oc13"))
            {
                // GetCurrentStoryDetails strips the "grid " prefix from saved codes, so it is
                // added back before the grid entry is parsed.
                GridInfo lastLocation = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid "+taskData["LowestPoint"].ToString()));
                m_DestinationRoom = Tile.getTilePtr(lastLocation.row, lastLocation.col);
                // Without a SourcePoint, the officer's origin tile is used as the previous room.
                string prevLocation = taskData["SourcePoint"] != null ? "grid " + taskData["SourcePoint"].ToString() : "grid" + GridInfo.GetGridInfoFromTile(m_officerAvatar.GetOriginTile()).code;
                GridInfo GridInfoPrevLocation = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode(prevLocation));
                m_PreviousRoom = Tile.getTilePtr(GridInfoPrevLocation.row, GridInfoPrevLocation.col);
                m_officerAvatar.SetCurrentTile(m_DestinationRoom, true);
                // The avatar is parented under the room's "Room" child only when that child
                // exists.
                if (m_DestinationRoom.m_pGameObjectPtr.transform.FindChild("Room") != null)
                {
                    m_officerAvatar.GetAvatarGameObject().transform.parent = m_DestinationRoom.m_pGameObjectPtr.transform.FindChild("Room").transform;
                }
                m_officerAvatar.GetAvatarGameObject().SetActive(true);
                LoadNotificationIcon();
                // Marking loading as complete keeps LoadTimerRing from starting a new timer for a
                // task that is already over.
                m_officerAvatar.SetIsLoadingCompleted(true);
            }
            else
            {
                GridInfo lastLocation = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid " + taskData["LowestPoint"].ToString()));
                m_DestinationRoom = Tile.getTilePtr(lastLocation.row, lastLocation.col);
                string prevLocation = taskData["SourcePoint"] != null ? "grid " + taskData["SourcePoint"].ToString() : GridInfo.GetGridInfoFromTile(m_officerAvatar.GetOriginTile()).code;
                GridInfo GridInfoPrevLocation = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode(prevLocation));
                m_PreviousRoom = Tile.getTilePtr(GridInfoPrevLocation.row, GridInfoPrevLocation.col);
            }
            if (m_ExplorationMap != null)
            {
                m_ExplorationMap.SetSystemStatus(ESystemStatus.COLLECT_REWARDS);
            }
        }
        else if (storyStatus == "InProgress")
        {
            // Resumes a task in progress. The index starts at 0 and the loop below moves it to the
            // saved entity.
            m_iStoryCount = 0;
            var taskData = (_StoryStatus["entities"] as ArrayList)[0] as Hashtable;
            // The destination falls back to SourcePoint when the saved task has no LowestPoint.
            string destination = taskData.ContainsKey("LowestPoint") ? taskData["LowestPoint"].ToString() : taskData["SourcePoint"].ToString();
            GridInfo lastLocation = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid " + destination));
            m_DestinationRoom = Tile.getTilePtr(lastLocation.row, lastLocation.col);
            GridInfo GridInfoPrevLocation = null;
            // Without a saved SourcePoint, the previous room is the lowest point of the room
            // behind the officer's rank hotspot. Medical and static rooms expose that point under
            // different field names.
            if (taskData.ContainsKey("SourcePoint"))
            {
                string prevLocation = "grid " + taskData["SourcePoint"].ToString() ;
                GridInfoPrevLocation = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode(prevLocation));
            }
            else
                if (OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_officerAvatar.GetOfficerRank()].room.GetType() == typeof(MedicalRoomInfo))
                {
                    GridInfoPrevLocation = ((MedicalRoomInfo)OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_officerAvatar.GetOfficerRank()].room).lowestpoint;
                }
                else
                {
                    GridInfoPrevLocation = ((StaticRoomInfo)OfficerRoomHotSpots.GetAllOfficersHotSpots()[m_officerAvatar.GetOfficerRank()].room).lowestPoint;
                }
            m_PreviousRoom = Tile.getTilePtr(GridInfoPrevLocation.row, GridInfoPrevLocation.col);

            // Picks the entity whose catCode and code match the saved task. Each match overwrites
            // the index, and the loop stops at the first match whose instruction also matches.
            // Example: two entities share catCode and code, and only entry 1 has the saved
            // instruction. Entry 0 sets the index to 0 and the loop goes on; entry 1 sets it to 1
            // and stops the loop. With no match, the index stays 0.
            for (int i = 0; i < m_OfficerStoryInfo.entities.Count; ++i)
            {
                if (taskData["catCode"].ToString() == m_OfficerStoryInfo.entities[i].catCode) 
                {
                    if (taskData["code"].ToString() == m_OfficerStoryInfo.entities[i].code)
                    {
                        m_iStoryCount = i;

                        if (taskData["instruction"].ToString() == m_OfficerStoryInfo.entities[i].instruction)
                        {
                            break;
                        }
                    }
                }   
            }
            m_officerAvatar.SetCurrentTile(m_DestinationRoom, true);
            m_officerAvatar.GetAvatarGameObject().SetActive(true);
            if (m_DestinationRoom.m_pGameObjectPtr.transform.FindChild("Room") != null)
            {
                m_officerAvatar.GetAvatarGameObject().transform.parent = m_DestinationRoom.m_pGameObjectPtr.transform.FindChild("Room").transform;
            }

            // External tasks resume as ready: the officer stands at the destination with a
            // notification icon, and the map shows MISSION_READY.
            if ((m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc11") || (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc12") || (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc13"))
            {
                m_officerAvatar.SetIsLoadingCompleted(true);
                LoadNotificationIcon();
                if (m_ExplorationMap != null)
                {
                    m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_READY);
                }
            }
            else
            {
                // When the saved tile has no room data, the room is looked up again by the entity
                // code.
                if (m_DestinationRoom == null || m_DestinationRoom.m_RoomData == null)
                {
                    m_DestinationRoom = QuickTask.GetRoom(m_OfficerStoryInfo.entities[m_iStoryCount].code);
                }

                // A running room task is restored only when the destination is the entity's own
                // room. Otherwise the officer is treated as idle at the destination.
                if (m_OfficerStoryInfo.entities[m_iStoryCount].code == m_DestinationRoom.m_RoomData.roomCode)
                {
                    // Called while m_bIsLoading is true, so any timer and ring it starts are not
                    // saved. When a CompletedDate exists, the next lines assign m_StoryTimer again
                    // from the saved timestamp.
                    LoadTimerRing();
                    if (taskData.ContainsKey("CompletedDate"))
                    {
                        // Restarts the task timer from the saved timestamp with a duration
                        // argument of cost.time / 60; for cost.time 3600 that argument is 60.
                        m_StoryTimer = TimerController.SharedInstance().StartTimerFromTimeStamp((int)float.Parse(taskData["CompletedDate"].ToString()), m_OfficerStoryInfo.entities[m_iStoryCount].cost.time / 60);
                        // A second timer, built from the same timestamp, drives the avatar's ring
                        // separately from m_StoryTimer.
                        Timer task = TimerController.SharedInstance().StartTimerFromTimeStamp((int)float.Parse(taskData["CompletedDate"].ToString()), m_OfficerStoryInfo.entities[m_iStoryCount].cost.time / 60);

                        m_officerAvatar.SetQuickTaskRingTimer(task);
                        if (m_StoryTimer != null)
                        {
                            // If the saved task had already finished, raising
                            // EVENT_TIMER_DESTROYED with m_StoryTimer sends it through this
                            // instance's completion handling, which advances m_iStoryCount.
                            if (taskData.ContainsKey("TaskCompleted") && bool.Parse(taskData["TaskCompleted"].ToString()))
                            {
                                //task completed.
                                //need to destroy the story timer
                                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, m_StoryTimer);
                            }
                        }
                    }
                    else
                    {
                        // No timestamp was saved, so the session is written now with the restored
                        // tiles.
                        SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                    }
                    if (m_ExplorationMap != null)
                    {
                        m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_ACTIVE);
                        // SetStoryTimerText gets the duration times 1000; cost.time 3600 gives
                        // 60000.
                        m_ExplorationMap.SetStoryTimerText(m_OfficerStoryInfo.entities[m_iStoryCount].cost.time / 60 * 1000, m_StoryTimer);
                    }
                }
                else
                {
                    m_officerAvatar.SetIsLoadingCompleted(true);
                    LoadNotificationIcon();
                    if (m_ExplorationMap != null)
                    {
                        m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_READY);
                    }
                }
            }
        }
        // Loading is over; from now on, later calls save sessions and show hints normally.
        m_bIsLoading = false;
    }

    /// <summary>
    /// Shared by every story. The EVENT_TOUCH_END handler clears it, and m_RegisterTouchTimer sets
    /// it again a second later; while it is false, map touches on any story's officer are dropped.
    /// </summary>
    public static bool m_bCanOfficerTakeTouch = true;

    /// <summary>
    /// Freezes both timers. The flag also stops Update and the avatar-touch handling until
    /// ResumeStory runs.
    /// </summary>
    public void PauseStory()
    {
        if(m_StoryTimer != null)
        {
            m_StoryTimer.PauseTimer();
        }

        if(m_labelTimer != null)
        {
            m_labelTimer.PauseTimer();
        }
        m_bIsPaused = true;
    }

    public void ResumeStory()
    {
        if(m_StoryTimer != null)
        {
            m_StoryTimer.ResumeTimer(false);
        }
        
        if(m_labelTimer != null)
        {
            m_labelTimer.ResumeTimer(false);
        }
        
        m_bIsPaused = false;
    }

    /// <summary>
    /// Ends the story. EVENT_OFFICER_STORY_COMPLETED is raised only when the officer was dispatched
    /// or the story was restored. Listeners are removed in every case, so no further callbacks
    /// reach this instance.
    /// </summary>
    public void Destroy()
    {
        if(m_bIsStoryStarted)
        {
            m_IsStoryComplete = true;
            if(m_NotificationIcon != null)
            {
                GameObject.Destroy(m_NotificationIcon);
            }

            // The cursor is reset to 0 after the story has been marked complete.
            m_iStoryCount = 0;
            if (m_ExplorationMap != null)
            {
                m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_READY);
            }
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_STORY_COMPLETED, m_OfficerStoryInfo);
        }

        UnRegisterEvents();
    }

    /// <summary>
    /// Each call advances the ring and detects arrival or completion, unless the story is paused.
    /// </summary>
    public void Update()
    {
        if (!m_bIsPaused)
        {
            LoadTimerRing();
        }
    }

    /// <summary>
    /// Returns the hashtable SessionManager stores for this story. A stored session, looked up by
    /// the story code with 's' trimmed from both ends, replaces the cache; otherwise a table of
    /// story-level fields is built once. Then the single task entry is cleared and rewritten for
    /// the current entity. Once the cursor has passed the last entity, the entry is left as it was.
    /// </summary>
    public System.Collections.Hashtable GetCurrentStoryDetails()
    {
        Hashtable storyStatus = SessionManager.SharedInstance().GetStorySession(m_OfficerStoryInfo.code.Trim('s'));
        if (storyStatus != null) 
        {
            m_CurrentStoryDetails = storyStatus["Story"] as Hashtable;
        }

        if (m_CurrentStoryDetails == null)
        {
            m_CurrentStoryDetails = new Hashtable();

            string roomcodes = string.Empty;
            // Joins the associated room codes with commas and drops the trailing one: ["a","b"]
            // gives "a,b", and an empty list gives an empty string.
            for (int i = 0; i < m_OfficerStoryInfo.associatedRooms.Count; ++i)
            {
                roomcodes = roomcodes + m_OfficerStoryInfo.associatedRooms[i] + ",";
            }

            if (roomcodes.EndsWith(","))
            {
                roomcodes = roomcodes.TrimEnd(',');
            }

            m_CurrentStoryDetails.Add("associatedRooms", roomcodes);
            // Here every 's' is removed from the code, whereas the session lookup above only trims
            // it from the ends.
            m_CurrentStoryDetails.Add("code", m_OfficerStoryInfo.code.Replace("s", string.Empty));
            m_CurrentStoryDetails.Add("cost", new Hashtable());
            (m_CurrentStoryDetails["cost"] as Hashtable).Add("cost", m_OfficerStoryInfo.cost.GetHashtable());
            (m_CurrentStoryDetails["cost"] as Hashtable).Add("income", m_OfficerStoryInfo.cost.GetHashtable());
            (m_CurrentStoryDetails["cost"] as Hashtable).Add("penalty", m_OfficerStoryInfo.cost.GetHashtable());
            m_CurrentStoryDetails.Add("description", m_OfficerStoryInfo.description);
            m_CurrentStoryDetails.Add("duration", m_OfficerStoryInfo.duration.ToString());
            m_CurrentStoryDetails.Add("label", m_OfficerStoryInfo.label);
            m_CurrentStoryDetails.Add("label_en", m_OfficerStoryInfo.label_en);
            m_CurrentStoryDetails.Add("level_id", m_OfficerStoryInfo.level_id.ToString());
            m_CurrentStoryDetails.Add("max_level", m_OfficerStoryInfo.max_level.ToString());
            m_CurrentStoryDetails.Add("officer", m_OfficerStoryInfo.officer);
            m_CurrentStoryDetails.Add("officerCategory", m_OfficerStoryInfo.officerCategoryString);
            m_CurrentStoryDetails.Add("officerCode", m_officerAvatar.GetOfficerInfo().code);
            m_CurrentStoryDetails.Add("officerType", m_OfficerStoryInfo.officerType);
            // The parent is the parent code without its leading 's', or "0" when the story has no
            // parent code.
            m_CurrentStoryDetails.Add("parent", ((m_OfficerStoryInfo.parentCode.ToString().Length > 0) ? m_OfficerStoryInfo.parentCode.TrimStart('s') : "0"));
            m_CurrentStoryDetails.Add("parentCode", m_OfficerStoryInfo.parentCode);
            m_CurrentStoryDetails.Add("reward_description", m_OfficerStoryInfo.reward_description);
            m_CurrentStoryDetails.Add("spriteImages", m_OfficerStoryInfo.spriteImages);
            m_CurrentStoryDetails.Add("sprites", m_OfficerStoryInfo.sprites);
            m_CurrentStoryDetails.Add("status", m_OfficerStoryInfo.status.ToString());
            m_CurrentStoryDetails.Add("entities", new ArrayList());
            (m_CurrentStoryDetails["entities"] as ArrayList).Add(new Hashtable());
        }
        // The task slot is read and rewritten in place, so m_CurrentStoryDetails carries the new
        // values.
        Hashtable taskData = (m_CurrentStoryDetails["entities"] as ArrayList)[0] as Hashtable;

        if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
        {
            taskData.Clear();
            // Room tasks save tiles, timer state and officer flags. oc11, oc12 and oc13 save only
            // their destination, their action type and the entity fields.
            if ((m_OfficerStoryInfo.entities[m_iStoryCount].catCode != "oc11") && (m_OfficerStoryInfo.entities[m_iStoryCount].catCode != "oc12") && (m_OfficerStoryInfo.entities[m_iStoryCount].catCode != "oc13"))
            {
                // Grid codes are saved without the "grid " prefix, and the restore constructor
                // adds it back.
                taskData.Add("LowestPoint", GridInfo.GetGridInfoFromTile(m_DestinationRoom).code.Replace("grid ", string.Empty));
                // SourcePoint is written only when the previous room resolves to grid info.
                // Otherwise the restore constructor falls back to the rank hotspot room.
                if (GridInfo.GetGridInfoFromTile(m_PreviousRoom) != null)
                {
                    taskData.Add("SourcePoint", GridInfo.GetGridInfoFromTile(m_PreviousRoom).code.Replace("grid ", string.Empty));
                }
                
                // With a running timer, the current timestamp and the elapsed time are saved; the
                // restore constructor rebuilds the timer from CompletedDate.
                if (m_StoryTimer != null)
                {
                    taskData.Add("CompletedDate", TimerController.SharedInstance().GetTimeStamp().ToString());
                    taskData.Add("CompletedTime", m_StoryTimer.GetCurrentTime().ToString());
                }
                else
                {
                    taskData.Remove("CompletedDate");
                    taskData.Remove("CompletedTime");
                }
                taskData.Add("TaskCompleted", m_taskCompleted.ToString());
                // "True" only when the officer is walking at the moment the session is written.
                taskData.Add("MovingTowardRoom", (m_officerAvatar.GetState() == E_AVATAR_STATES.STATE_WALK ? "True" : "False"));
                taskData.Add("ReachedRoom", m_officerAvatar.GetOfficerInfo().code);
                taskData.Add("actionType", "4");
                taskData.Add("catCode", m_OfficerStoryInfo.entities[m_iStoryCount].catCode);
                taskData.Add("code", m_OfficerStoryInfo.entities[m_iStoryCount].code);
                taskData.Add("cost", m_OfficerStoryInfo.entities[m_iStoryCount].cost.GetHashtable());
                taskData.Add("count", m_OfficerStoryInfo.entities[m_iStoryCount].count.ToString());
                taskData.Add("description", m_OfficerStoryInfo.entities[m_iStoryCount].description);
                taskData.Add("income", m_OfficerStoryInfo.entities[m_iStoryCount].income.GetHashtable());
                taskData.Add("instruction", m_OfficerStoryInfo.entities[m_iStoryCount].instruction);
                taskData.Add("label", m_OfficerStoryInfo.entities[m_iStoryCount].label);
            }
            else
            {
                // For external tasks, source and destination are the same tile, so a restore
                // places the officer where the task started.
                taskData.Add("LowestPoint", GridInfo.GetGridInfoFromTile(m_DestinationRoom).code.Replace("grid ", string.Empty));
                taskData.Add("SourcePoint", GridInfo.GetGridInfoFromTile(m_DestinationRoom).code.Replace("grid ", string.Empty));
                
                taskData.Add("catCode", m_OfficerStoryInfo.entities[m_iStoryCount].catCode);
                taskData.Add("code", m_OfficerStoryInfo.entities[m_iStoryCount].code);
                // The action type depends only on the catCode, and the three codes listed cover
                // every case that reaches this branch.
                switch (taskData["catCode"].ToString())
                {
                    case "oc11": taskData.Add("actionType", "17"); break;
                    case "oc12": taskData.Add("actionType", "8"); break;
                    case "oc13": taskData.Add("actionType", "10"); break;
                    default: break;
                }
                taskData.Add("cost", m_OfficerStoryInfo.entities[m_iStoryCount].cost.GetHashtable());
                taskData.Add("count", m_OfficerStoryInfo.entities[m_iStoryCount].count.ToString());
                taskData.Add("description", m_OfficerStoryInfo.entities[m_iStoryCount].description);
                taskData.Add("income", m_OfficerStoryInfo.entities[m_iStoryCount].income.GetHashtable());
                taskData.Add("instruction", m_OfficerStoryInfo.entities[m_iStoryCount].instruction);
                taskData.Add("label", m_OfficerStoryInfo.entities[m_iStoryCount].label);
            }
        }
        return m_CurrentStoryDetails;
    }

    /// <summary>
    /// Cost of the entity shown in the most recent info popup, shared across all stories. The
    /// EVENT_OFFICER_STORY_SELECT_BACK handler recolours the engage button from it.
    /// </summary>
    public static Cost officerStoryCost;
    static Dictionary<string, int> ats;

    public Cost getOfficerStoryCostDetails()
    {
        return officerStoryCost;
    }

    /// <summary>
    /// Opens the UI for the current entity. Room-task categories get the info popup with engage
    /// checks. oc12, oc11 and oc13 save the session and start the matching controller without a
    /// popup. A cursor past the last entity shows the rewards popup. The scene UI is hidden first
    /// in every case, and the crew assignment buttons are disabled last.
    /// </summary>
    public void CreateInfoPopUp()
    {
        //bring back to default
        if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationMap ||
            UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None ||
            UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.RoomMoveMenu)
        {
            m_prevState = UIController.GetSharedInstance().GetCurrentUIState();
        }
        else
        {
            m_prevState = UIController.EUIState.ExplorationMap;
        }

        // The camera and UI are reset before any branch, including those that show no popup.
        MainDriver.GetSharedInstance().SetCameraToCurrentState();
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);

        if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
        {
            // These eight categories run as room tasks: the officer walks to a room and waits on a
            // timer there.
            if ( (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc112") || 
                 (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc113") || 
                 (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc114") || 
                 (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc115") ||
                 (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc116") || 
                 (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc118") ||
                 (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc119") ||
                 (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc135"))
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_STORY_INFO_UI);

                // The device back button calls OnClickOfficerStoryBack on DeviceBackbutton,
                // resolved by method name, for this story.
                DeviceBackbutton.Instance.m_SelectedOfficerStory = this;
                EventDelegate del  = new EventDelegate(DeviceBackbutton.Instance,"OnClickOfficerStoryBack");
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(del);

                // The popup goes under the first child of the NGUI camera at 0.8 scale. Each label
                // is found by child path, so renaming a child in the prefab makes that lookup
                // return null and the GetComponent call throw.
                m_StoryInfoPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/StoryInfoPopUp");
                m_StoryInfoPopUp.name = "OfficerStory";
                m_StoryInfoPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
                m_StoryInfoPopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                m_StoryInfoPopUp.transform.localPosition = Vector3.zero;
                m_StoryInfoOfficerName = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/Text_OfficerName").GetComponent<UILabel>();
                m_StoryInfoRoomName = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/Text_RoomName").GetComponent<UILabel>();
                m_StoryInfoDescription = m_StoryInfoPopUp.transform.FindChild("Description/DraggablePanel/Text_Description").GetComponent<UILabel>();
                m_StoryInfoTitle = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/Text_Title").GetComponent<UILabel>();
                m_StoryInfoTime = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel03/Text_Time").GetComponent<UILabel>();
                m_StoryInfoItemDescription = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/Text_Item_Description").GetComponent<UILabel>();
                m_StoryInfoTextRequirements = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/Text_Requirement").GetComponent<UILabel>();
                m_StoryinfoEngageText = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02/Text_Engage").GetComponent<UILabel>();
                m_StoryInfoCommand = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel07/Text_Command").GetComponent<UILabel>();
                m_StoryInfoPower = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel05/Text_Power").GetComponent<UILabel>();
                m_StoryInfoResearch = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel06/Text_Research").GetComponent<UILabel>();
                m_StoryInfoEngageButtonCollider = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02").GetComponent<BoxCollider>();
                m_StoryInfoDelayButtonCollider = m_StoryInfoPopUp.transform.FindChild("BottomRightAnchor/BottomPanel01").GetComponent<BoxCollider>();

                // The name comes from the story's fixed officer code when one is set, otherwise
                // from the officer assigned at the story's rank.
                OfficerInfo officer = null;
                if( m_OfficerStoryInfo.officerCode.Length > 0)
                {
                    officer = new OfficerInfo( HashTableRetrieval.GetHashTableFromStringCode(m_OfficerStoryInfo.officerCode) );           
                }
                else
                {
                    officer = Avatar.GetAssignedOfficerAtRank(m_OfficerStoryInfo.officerCategory).GetOfficerInfo();
                }
                
                m_StoryInfoOfficerName.text = officer.label;
                m_StoryInfoTitle.text = m_OfficerStoryInfo.label;
                m_StoryInfoDescription.text = m_OfficerStoryInfo.entities[m_iStoryCount].instruction;
                // Room tile for this entity, keyed "catCode-code". EngageButtonActive uses it to
                // report a missing or busy room.
                m_Tile = QuickTask.GetRoom(m_OfficerStoryInfo.entities[m_iStoryCount].catCode + "-" + m_OfficerStoryInfo.entities[m_iStoryCount].code);

                // Draws the portrait. When m_officerAvatar is still null, this call also resolves
                // and stores the officer, which the checks below need.
                SetOfficerImageInPopUp(m_officerAvatar);
                Avatar officerAvatar = m_officerAvatar;

                // Any blink timer from an earlier popup is destroyed before a new one may start.
                if (m_labelTimer != null)
                {
                    m_labelTimer.Destroy();
                }

                // The officer counts as engaged when any mission lists it among its assigned
                // officers, or when another story in OfficerStoryControl uses the same avatar
                // object.
                bool officerEngaged = false;
                for (int m = 0; m < MissionControl.SharedInstance().m_pszMissionList.Count; ++m)
                {
                    for (int o = 0; o < MissionControl.SharedInstance().m_pszMissionList[m].GetAssignedOfficers().Count; ++o)
                    {
                        if (MissionControl.SharedInstance().m_pszMissionList[m].GetAssignedOfficers()[o].code == officerAvatar.GetOfficerInfo().code)
                        {
                            officerEngaged = true;
                            break;
                        }
                    }
                    if (officerEngaged)
                    {
                        break;
                    }
                }

                for (int m = 0; m < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; ++m)
                {
                    if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[m] == this)
                    {
                        continue;
                    }

                    if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[m].m_officerAvatar == m_officerAvatar)
                    {
                        officerEngaged = true;
                        break;
                    }
                }

                // A VIP officer whose code is not in the session's OwnedVIPCodes is locked: engage
                // is disabled and the label blinks. Owned VIPs and regular officers go through
                // EngageButtonActive.
                Hashtable BoughtVount = SessionManager.SharedInstance().GetOfficerDetailsSession();
                Hashtable OwnedVIP = BoughtVount["OwnedVIPCodes"] as Hashtable;
                if(m_officerAvatar.GetVip())
                {
                    if(OwnedVIP == null || !OwnedVIP.Contains(m_officerAvatar.GetOfficerInfo().code))    
                    {
                        m_StoryInfoRoomName.text = "VIP is locked.";
                        m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
                        m_StoryInfoEngageButtonCollider.enabled = false;
                        m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);
                    }
                    else
                    {
                        EngageButtonActive(officerAvatar, officerEngaged);
                    }
                }
                else
                {
                    EngageButtonActive(officerAvatar, officerEngaged);
                }

                // The time label is cost.time / 60 / 60; 7200 shows 2.
                m_StoryInfoTime.text = (m_OfficerStoryInfo.entities[m_iStoryCount].cost.time / 60 / 60).ToString();
                m_StoryInfoItemDescription.text = m_OfficerStoryInfo.entities[m_iStoryCount].description;

                
                Cost cost = m_OfficerStoryInfo.entities[m_iStoryCount].cost;
                // Kept in the static field for the back-navigation handler.
                officerStoryCost = cost;

                // An unaffordable cost only greys the engage sprite. The collider stays enabled,
                // and OnClickEngage checks the cost again before doing anything.
                if (!HUDdisplay.CheckCostValues(cost.command, cost.research, cost.power, cost.badges, 0))
                {
                    m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02").GetComponent<UISprite>().color = Color.gray;
                }

                displayHudCostDetails(cost, m_StoryInfoCommand, m_StoryInfoResearch, m_StoryInfoPower, null);
            }
            else if (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc12")
            {
                // The session is saved as InProgress before the controller starts, so a restore
                // finds this entity and resumes it as ready.
                SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                m_RedAlertTask = new RedAlertInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerStoryInfo.entities[m_iStoryCount].catCode + "-" + m_OfficerStoryInfo.entities[m_iStoryCount].code));
                RedAlertControl.SharedInstance().StartRedAlert(m_RedAlertTask, m_QuadrantSystemInfo, string.Empty, string.Empty, m_OfficerStoryInfo.officerCode);
            }
            else if (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc11")
            {
                SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                m_EpisodeTask = new EpisodesInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerStoryInfo.entities[m_iStoryCount].catCode + "-" + m_OfficerStoryInfo.entities[m_iStoryCount].code));
                EpisodeControl.SharedInstance().StartEpisode(m_EpisodeTask, null, string.Empty, string.Empty, m_OfficerStoryInfo.officerCode);
            }
            else if (m_OfficerStoryInfo.entities[m_iStoryCount].catCode == "oc13")
            {
                SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                m_AwayMissionTask = new AwayMissionInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerStoryInfo.entities[m_iStoryCount].catCode + "-" + m_OfficerStoryInfo.entities[m_iStoryCount].code));
                AwayMissionControl.SharedInstance().StartAwayMission(m_AwayMissionTask, null, string.Empty, string.Empty, m_OfficerStoryInfo.officerCode);
            }

            // Main menu colliders are switched off in every in-progress branch, including the
            // external tasks.
            UIController.GetSharedInstance().SetMainMenuColliders(false);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_CDRP_BUTTONS);
        }
        else
        {
            // rewards screen
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_STORY_INFO_UI);

            // Rewards screen. The same prefab is reused: the engage button is relabelled REWARDS,
            // the cost, time and delay parts are hidden and the delay collider is off, so the only
            // action left is the reward branch of OnClickEngage. The back button calls
            // OnClickOfficerStoryRewards.
            DeviceBackbutton.Instance.m_SelectedOfficerStory = this;
            EventDelegate del = new EventDelegate(DeviceBackbutton.Instance, "OnClickOfficerStoryRewards");
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(del);

            m_StoryInfoPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/StoryInfoPopUp");
            m_StoryInfoPopUp.name = "OfficerStory";
            m_StoryInfoPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
            m_StoryInfoPopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            m_StoryInfoPopUp.transform.localPosition = Vector3.zero;
            m_StoryInfoOfficerName = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/Text_OfficerName").GetComponent<UILabel>();
            m_StoryInfoRoomName = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/Text_RoomName").GetComponent<UILabel>();
            m_StoryInfoDescription = m_StoryInfoPopUp.transform.FindChild("Description/DraggablePanel/Text_Description").GetComponent<UILabel>();
            m_StoryInfoTitle = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/Text_Title").GetComponent<UILabel>();
            m_StoryInfoTime = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel03/Text_Time").GetComponent<UILabel>();
            m_StoryInfoItemDescription = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/Text_Item_Description").GetComponent<UILabel>();
            m_StoryInfoTextRequirements = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/Text_Requirement").GetComponent<UILabel>();
            m_StoryinfoEngageText = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02/Text_Engage").GetComponent<UILabel>();
            m_StoryInfoCommand = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel07/Text_Command").GetComponent<UILabel>();
            m_StoryInfoPower = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel05/Text_Power").GetComponent<UILabel>();
            m_StoryInfoResearch = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel06/Text_Research").GetComponent<UILabel>();
            m_StoryInfoEngageButtonCollider = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02").GetComponent<BoxCollider>();
            m_StoryInfoDelayButtonCollider = m_StoryInfoPopUp.transform.FindChild("BottomRightAnchor/BottomPanel01").GetComponent<BoxCollider>();

            OfficerInfo officer = null;
            if (m_OfficerStoryInfo.officerCode.Length > 0)
            {
                officer = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerStoryInfo.officerCode));
            }
            else
            {
                officer = Avatar.GetAssignedOfficerAtRank(m_OfficerStoryInfo.officerCategory).GetOfficerInfo();
            }
            
            m_StoryInfoOfficerName.text = officer.label;
            m_StoryInfoTitle.text = m_OfficerStoryInfo.label;
            m_StoryInfoDescription.text = m_OfficerStoryInfo.reward_description;
            m_StoryInfoTextRequirements.text = "REWARDS";
            m_StoryInfoItemDescription.text = "STORY REWARD";
            m_StoryinfoEngageText.text = "REWARDS";
            m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02").GetComponent<UISprite>().color = Color.white;
            // Shows the story's income points as "+N XP"; 250 points gives "+250 XP".
            m_StoryInfoRoomName.text = "+" + m_OfficerStoryInfo.income.points + " XP";
            m_StoryInfoRoomName.color = new Color32(56, 193, 255, 255);
            m_StoryInfoRoomName.fontSize = 60;
            m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel04/Text_Cost").GetComponent<UILabel>().enabled = false;
            m_StoryInfoCommand.enabled = false;
            m_StoryInfoPower.enabled = false;
            m_StoryInfoResearch.enabled = false;
            m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel03/Text_Minutes").GetComponent<UILabel>().enabled = false;
            m_StoryInfoTime.enabled = false;
            m_StoryInfoPopUp.transform.FindChild("BottomRightAnchor/BottomPanel01/Text_Delay").GetComponent<UILabel>().enabled = false;
            m_StoryInfoDelayButtonCollider.enabled = false;

            SetOfficerImageInPopUp(m_officerAvatar);

            UIController.GetSharedInstance().SetMainMenuColliders(false);
        }

        // Runs after every branch.
        UIController.GetSharedInstance().EnableExplorationFreeCrewAssignmentsButtons(false);
    }

    //Method checks whether is qualified and engage button access.
    private void EngageButtonActive(Avatar officerAvatar, bool officerEngaged)
    {
        if (Map.GetSharedInstance().IsOfficerUnderTraining(officerAvatar))
        {
            m_StoryInfoRoomName.text = "Under Training.";
            m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
            m_StoryInfoEngageButtonCollider.enabled = false;
            m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);

        }
        else if (officerAvatar.GetAvatarIsSick())
        {
            m_StoryInfoRoomName.text = "Officer is Sick.";
            m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
            m_StoryInfoEngageButtonCollider.enabled = false;
            m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);

        }
        else if (officerEngaged)
        {
            m_StoryInfoRoomName.text = "Busy in mission.";
            m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
            m_StoryInfoEngageButtonCollider.enabled = false;
            m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);

        }
        else if (officerAvatar.GetQuickTask() != null)
        {
            m_StoryInfoRoomName.text = "Fulfill need.";
            m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
            m_StoryInfoEngageButtonCollider.enabled = false;
            m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);
        }
        else if (m_Tile != null)
        {
            // Reached only when the officer is free. The tile's state chooses between four blocked
            // messages and the ready case.
            if (m_Tile.getTileState() == Tile.ETileState.Constructing)
            {
                m_StoryInfoRoomName.text = m_OfficerStoryInfo.entities[m_iStoryCount].label + " under construction";
                m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
                m_StoryInfoEngageButtonCollider.enabled = false;
                m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);
            }
            else if (m_Tile.getTileState() == Tile.ETileState.Damaged)
            {
                m_StoryInfoRoomName.text = m_OfficerStoryInfo.entities[m_iStoryCount].label + " damaged";
                m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
                m_StoryInfoEngageButtonCollider.enabled = false;
                m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);
            }
            else if (m_Tile.getTileState() == Tile.ETileState.Repairing)
            {
                m_StoryInfoRoomName.text = m_OfficerStoryInfo.entities[m_iStoryCount].label + " under repair";
                m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
                m_StoryInfoEngageButtonCollider.enabled = false;
                m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);
            }
            else if (m_Tile.getTileState() == Tile.ETileState.Upgrading)
            {
                m_StoryInfoRoomName.text = m_OfficerStoryInfo.entities[m_iStoryCount].label + " under upgrade";
                m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
                m_StoryInfoEngageButtonCollider.enabled = false;
                m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);
            }
            else
            {
                m_StoryInfoRoomName.text = m_OfficerStoryInfo.entities[m_iStoryCount].label;
                m_StoryInfoRoomName.color = new Color32(56, 193, 255, 255);

                m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02").GetComponent<UISprite>().color = Color.white;
            }

        }
        else
        {
            // No room exists for this entity yet, so the player is asked to build it.
            m_StoryInfoRoomName.text = "Build " + m_OfficerStoryInfo.entities[m_iStoryCount].label;
            m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
            m_StoryInfoEngageButtonCollider.enabled = false;
            m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);
        }
    }

    /// <summary>
    /// Handles the engage button. For an unfinished story, it charges the entity's cost, closes the
    /// popup and sends the officer to the entity's room, and it does nothing if the cost can't be
    /// covered. Past the last entity, it pays out the reward and stops the story.
    /// </summary>
    public void OnClickEngage() 
    {
        if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
        {
            // Costs are checked against current resources before anything changes, so an
            // unaffordable press leaves the popup open.
            if (HUDdisplay.CheckCostValues(m_OfficerStoryInfo.entities[m_iStoryCount].cost.command, m_OfficerStoryInfo.entities[m_iStoryCount].cost.research, m_OfficerStoryInfo.entities[m_iStoryCount].cost.power, m_OfficerStoryInfo.entities[m_iStoryCount].cost.badges, 0))
            {
                m_taskCompleted = false;
                UIController.GetSharedInstance().SetMainMenuColliders(true);

                // Deducts the command, research, power and badges for this entity.
                HUDdisplay.ChangeCostValues(false, m_OfficerStoryInfo.entities[m_iStoryCount].cost.command, m_OfficerStoryInfo.entities[m_iStoryCount].cost.research, m_OfficerStoryInfo.entities[m_iStoryCount].cost.power, m_OfficerStoryInfo.entities[m_iStoryCount].cost.badges, 0, 0);

                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);

                GameObject.Destroy(m_StoryInfoPopUp);
                GameObject.Destroy(m_NotificationIcon);

                HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.IDLE_OFFICER);
                HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.NEW_MISSION);

                m_IsStoryComplete = false;
                if (m_ExplorationMap != null)
                {
                    m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_ACTIVE);
                    // The idle timer gets cost.time / 60 * 1000; 3600 gives 60000.
                    m_ExplorationMap.SetIdleTimer(m_OfficerStoryInfo.entities[m_iStoryCount].cost.time / 60 * 1000);
                }
                // Analytics are logged for the story's first entity only.
                if (m_iStoryCount == 0)
                {
                    Hashtable tracker = new Hashtable();
                    tracker.Add("Officer_code", m_officerAvatar.GetOfficerInfo().code);
                    tracker.Add("Officer_name", m_officerAvatar.GetOfficerInfo().label);
                    tracker.Add("Officer_type", m_officerAvatar.GetOfficerInfo().officerClass.ToString());
                    tracker.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Officerstory_Engage", tracker);
                }
                Hashtable lData = new Hashtable();
                string tilecode = m_OfficerStoryInfo.entities[m_iStoryCount].catCode + "-" + m_OfficerStoryInfo.entities[m_iStoryCount].code;
                // When no room matches, the officer is not moved and m_DestinationRoom keeps its
                // old value, though the session is still saved below.
                if (QuickTask.GetRoom(tilecode) != null)
                {
                    m_bIsStoryStarted = true;
                    lData.Add("target", QuickTask.GetRoom(tilecode));
                    // Without a fixed officer code, the rank's assigned officer walks from its
                    // origin tile for the first entity, or from wherever it stands for later ones.
                    if (m_OfficerStoryInfo.officerCode.Trim().Length == 0)
                    {
                        m_officerAvatar = Avatar.GetAssignedOfficerAtRank(m_OfficerStoryInfo.officerCategory);
                        if (m_officerAvatar != null)
                        {
                            m_officerAvatar.GetAvatarGameObject().SetActive(true);
                            if (m_iStoryCount == 0)
                            {
                                lData.Add("source", m_officerAvatar.GetOriginTile());
                            }
                            else
                            {
                                lData.Add("source", m_officerAvatar.GetCurrentOccupiedTile());
                            }
                            MainDriver.GetSharedInstance().StartExternalCoroutine(StartMovingOfficer(lData["target"] as Tile));
                        }
                    }
                    else
                    {
                        // The avatar code is the part after the first '-': "ab-cd" gives "cd".
                        m_officerAvatar = Avatar.GetAvatarByOfficerCode(m_OfficerStoryInfo.officerCode.Substring(m_OfficerStoryInfo.officerCode.IndexOf('-') + 1));
                        if (m_officerAvatar != null)
                        {
                            m_officerAvatar.GetAvatarGameObject().SetActive(true);
                            // A VIP officer, or one that is not the rank's assigned officer,
                            // starts its first entity on the tile at row 31, column 3. It is
                            // placed at m_TransporterPadPosition there in STATE_BEAM_ANIM, and the
                            // EVENT_AVATAR_BEAMED_IN handler later also sends it to the
                            // destination.
                            if (m_officerAvatar.GetVip() || Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) != m_officerAvatar)
                            {
                                if (m_iStoryCount == 0)
                                {
                                    m_officerAvatar.SetCurrentTile(Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)], true);
                                    lData.Add("source", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                                    MainDriver.GetSharedInstance().StartExternalCoroutine(StartMovingOfficer(lData["target"] as Tile));
                                    Vector3 premapPosition = Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)].getHotSpotToTilePosition(UIController.GetSharedInstance().m_TransporterPadPosition);
                                    m_officerAvatar.GetAvatarGameObject().transform.position = premapPosition;
                                    m_officerAvatar.SetState(E_AVATAR_STATES.STATE_BEAM_ANIM);
                                }
                                else
                                {
                                    lData.Add("source", m_officerAvatar.GetCurrentOccupiedTile());
                                    MainDriver.GetSharedInstance().StartExternalCoroutine(StartMovingOfficer(lData["target"] as Tile));
                                }
                            }
                            else
                            {
                                lData.Add("source", m_officerAvatar.GetCurrentOccupiedTile());
                                MainDriver.GetSharedInstance().StartExternalCoroutine(StartMovingOfficer(lData["target"] as Tile));
                            }
                        }
                        else
                        {
                            // No avatar exists for the code, so one is created on that same fixed
                            // tile and started toward the room.
                            m_officerAvatar = CharacterControl.SharedInstance().InitAvatar(Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)], EAvatarRole.OFFICER, m_OfficerStoryInfo.officerCode.Split('-')[1], true);
                            lData.Add("source", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                            m_officerAvatar.SetCurrentTile(Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)], true);
                            MainDriver.GetSharedInstance().StartExternalCoroutine(StartMovingOfficer(lData["target"] as Tile));
                            m_officerAvatar.GetAvatarGameObject().SetActive(true);
                        }
                    }

                    // The old destination becomes the previous room. On a story's first move, the
                    // previous room is the assigned officer's origin or the fixed tile.
                    if (m_DestinationRoom != null)
                    {
                        m_PreviousRoom = m_DestinationRoom;
                    }
                    else
                    {
                        if (m_officerAvatar == Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()))
                        {
                            m_PreviousRoom = m_officerAvatar.GetOriginTile();
                        }
                        else
                        {
                            m_PreviousRoom = Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)];
                        }
                    }
                    // Must be set before the one-second delay in StartMovingOfficer ends, because
                    // the coroutine walks toward m_DestinationRoom.
                    m_DestinationRoom = lData["target"] as Tile;

                    // Clearing the flag lets LoadTimerRing start the timer once the officer
                    // reaches the room.
                    m_officerAvatar.SetIsLoadingCompleted(false);

                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_MOVE_BUTTON, lData);
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ZOOM_ROOM_TO_ROOM, lData);
                }
                // Saved whether or not a room was found.
                SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                m_officerAvatar.GetAvatarGameObject().transform.parent = m_DestinationRoom.m_pGameObjectPtr.transform.FindChild("Room");
            }
        }
        else
        {
            // Reward branch. The story is stopped and saved as Completed before the
            // congratulations screen receives the story's income.
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Officer_Skill_Reward, 1, false, 1, -1);
            GameObject.Destroy(m_StoryInfoPopUp);
            GameObject.Destroy(m_NotificationIcon);
            UIController.GetSharedInstance().SetMainMenuColliders(true);
            OfficerStoryControl.SharedInstance().StopOfficerStory(this);
            SessionManager.SharedInstance().SaveStorySession(this, "Completed");
            LevelManager.SharedInstance().PlayCongratulations(m_OfficerStoryInfo.income, null, null, null, string.Empty, true);
            // An officer still standing in the last room is sent back: to its origin if it is the
            // rank's assigned officer, otherwise to the fixed tile. It is then reparented under
            // the map's "Avatars" object.
            if (m_officerAvatar.GetCurrentOccupiedTile() == m_DestinationRoom)
                    {
                Hashtable lData = new Hashtable();
                if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                        {
                            lData.Add("tile", m_officerAvatar.GetOriginTile());
                        }
                        else
                        {
                            lData.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                        }
                m_officerAvatar.SetTargetTile(lData["tile"] as Tile, false, true);
                m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
            }
        }
    }
        
    /// <summary>
    /// Waits one second, then walks the officer toward m_DestinationRoom, which OnClickEngage has
    /// already set to the same target.
    /// </summary>
    public IEnumerator StartMovingOfficer(Tile target)
    {
        yield return new WaitForSeconds(1.0f);
        m_officerAvatar.SetTargetTile(m_DestinationRoom, false, true);
    }

    /// <summary>
    /// Closes the popup without starting the task and returns to the exploration panel or the main
    /// menu, depending on UIController.m_bIsFromShipView. Any loader or notification icon is shown
    /// again. A story that never dispatched its officer is removed from OfficerStoryControl, and a
    /// VIP officer's story flag is cleared.
    /// </summary>
    public void OnClickDelay() 
    {
        GameObject.Destroy(m_StoryInfoPopUp);
        UIController.GetSharedInstance().SetMainMenuColliders(true);
        if (!UIController.m_bIsFromShipView)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
        }
        else
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
        }

        MainDriver.GetSharedInstance().ResetCameraToPreviousState();

        if(m_LoadingIcon != null)
        {
            m_LoadingIcon.SetActive(true);
        }
        if(m_NotificationIcon != null)
        {
           m_NotificationIcon.SetActive(true);
        }

        if (!m_bIsStoryStarted)
        {
            OfficerStoryControl.SharedInstance().StopOfficerStory(this);

            if (m_officerAvatar.GetVip())
            {
                m_officerAvatar.SetIsVIPStoryRunning(false);
            }
        }
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 1, -1);
    }

    public void LoadNotificationIcon()
    {
        // Creates a notification icon as a child of the avatar, 40 units above it; its collider
        // becomes a tap target that reopens the popup.
        m_NotificationIcon = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Loader/NotificationIcon");
        m_NotificationIcon.name = "NotificationIcon";
        m_NotificationIcon.transform.parent = m_officerAvatar.GetAvatarGameObject().transform;
        m_NotificationIconCollider = m_NotificationIcon.GetComponent<BoxCollider>();
        Vector3 avatarGoPos = m_officerAvatar.GetAvatarGameObject().transform.position;
        m_NotificationIcon.transform.position = new Vector3(avatarGoPos.x, avatarGoPos.y + 40.0f, avatarGoPos.z);
        // The idle-officer hint is shown only outside a restore and while entities remain.
        if (!m_bIsLoading && m_iStoryCount < m_OfficerStoryInfo.entities.Count)
        {
            HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.IDLE_OFFICER);
        }
    }

    public void LoadTimerRing()
    {
        // Per-frame work for room tasks, active only while the officer stands on m_DestinationRoom
        // and the avatar is not marked loaded. On first arrival there is no ring yet, so this
        // raises EVENT_CREW_REACHED_DESTINATION, starts m_StoryTimer and creates the ring. Later
        // calls fill the ring from the avatar's ring timer. Once that timer is gone, they mark
        // loading complete, show the notification icon and remove the ring.
        if (m_officerAvatar != null && m_officerAvatar.GetCurrentOccupiedTile() == m_DestinationRoom)
        {
			if(m_officerAvatar.GetIsLoadingCompleted())
			{
				return;
			}
			
            m_LoadingIcon = m_officerAvatar.GetLoaderRing();
            if(m_LoadingIcon == null)
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_REACHED_DESTINATION, m_DestinationRoom);
                // No timer is started once the cursor has passed the last entity.
                if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
                {
                    // The duration argument is cost.time / 60, so 1800 gives 30. The OFFICER_STORY
                    // notification type is tied to this avatar.
                    m_StoryTimer = TimerController.SharedInstance().AddTimer(m_OfficerStoryInfo.entities[m_iStoryCount].cost.time / 60, Const.NOTIFICATION_TYPE.OFFICER_STORY, m_officerAvatar);
                    if (m_ExplorationMap != null && m_StoryTimer != null)
                    {
                        m_ExplorationMap.SetStoryTimerText(m_OfficerStoryInfo.entities[m_iStoryCount].cost.time / 60 * 1000, m_StoryTimer);
                    }
                    m_officerAvatar.SetQuickTaskRingTimer(m_StoryTimer);
                    m_LoadingIcon = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Loader/QuickTaskLoader");
                    m_LoadingIcon.name = "QuickTaskLoader";
                    m_LoadingIcon.transform.parent = m_officerAvatar.GetAvatarGameObject().transform;
                    Vector3 avatarGoPos = m_officerAvatar.GetAvatarGameObject().transform.position;
                    m_LoadingIcon.transform.position = new Vector3(avatarGoPos.x, avatarGoPos.y + 40.0f, avatarGoPos.z);
                    m_LoadingIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    m_officerAvatar.SetLoaderRing(m_LoadingIcon);
                    // Outside a restore, the new timer is saved at once.
                    if (!m_bIsLoading)
                    {
                        SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                    }
                }
            }
            else
            {
                // A null ring timer means the task has finished.
                if(m_officerAvatar.GetQuickTaskRingTimer() == null)
                {
                    m_bLoaderCompleted = true;
                    m_officerAvatar.SetIsLoadingCompleted(true);
                    m_LoadingIcon.transform.GetChild(0).GetComponent<OTCircleSprite>().fillFactor = 1.0f;
                    LoadNotificationIcon();
                    GameObject.Destroy(m_LoadingIcon);
                }
                else
                {
                    // The fill is elapsed time over total time: 30 of 120 gives 0.25.
                    float fRatio = m_officerAvatar.GetQuickTaskRingTimer().GetCurrentTime() / m_officerAvatar.GetQuickTaskRingTimer().GetDuration();
                    m_LoadingIcon.transform.GetChild(0).GetComponent<OTCircleSprite>().fillFactor = fRatio;
                    // The shared speed-up bar follows only the story selected in
                    // OfficerStoryControl.
                    if(OfficerStoryControl.SharedInstance().m_SelectedOfficerStory == this)
                    {
                        m_bSpeedUpProgressBar.fillAmount = fRatio;
                    }
                }
            }

        }
    }

    public Timer GetStoryTimer()
    {
        return m_StoryTimer;
    }

    public ExplorationMapMenuAction GetExplorationMap()
    {
        return m_ExplorationMap;
    }

    /// <summary>
    /// Writes the command, research and power costs into their labels. A cost above the player's
    /// HUD amount gets the blink animation at font size 40 with the cost text. An affordable cost
    /// stops the blinking and shows the number.
    /// </summary>
    public void displayHudCostDetails(Cost _cost,UILabel commandLabel, UILabel researchLabel, UILabel powerLabel, UILabel dilithiumLabel)
    {
        string cmdCost = _cost.command.ToString();
        string resCost = _cost.research.ToString();
        string powCost = _cost.power.ToString();

        // TextBlink is one shared helper. Its parent is set to the label before the comparison and
        // removed when the cost is affordable.
        TextBlink.getSharedInstance().setParentObject(commandLabel.transform);
        // For example, holding 50 command against a cost of 80 makes the label blink.
        if(HUDdisplay.g_iCommand < int.Parse(cmdCost))
        { 
            TextBlink.getSharedInstance().playBlinkAnimationWithFontSize(40, cmdCost,commandLabel);
        }
        else
        {
            TextBlink.getSharedInstance().removeParentObject();
            if(int.Parse(cmdCost) == 0)
            {
                commandLabel.text = "0";
            }
            else
            {
                commandLabel.text = cmdCost;
            }
        }

        TextBlink.getSharedInstance().setParentObject(researchLabel.transform);
        if(HUDdisplay.g_iResearch < int.Parse(resCost))
        { 
            TextBlink.getSharedInstance().playBlinkAnimationWithFontSize(40, resCost,researchLabel);
        }
        else
        {
            TextBlink.getSharedInstance().removeParentObject();
            if(int.Parse(resCost) == 0)
            {
                researchLabel.text = "0";
            }
            else
            {
                researchLabel.text = resCost;
            }
        }

        TextBlink.getSharedInstance().setParentObject(powerLabel.transform);
        if(HUDdisplay.g_iPower < int.Parse(powCost))
        {
            TextBlink.getSharedInstance().playBlinkAnimationWithFontSize(40, powCost,powerLabel);
        }
        else
        {
            TextBlink.getSharedInstance().removeParentObject();
            if(int.Parse(powCost) == 0)
            {
                powerLabel.text = "0";
            }
            else
            {
                powerLabel.text = powCost;
            }
        }
    }

    public void HideSpeedupBar()
    {
        // Closes the speed-up panel if it is shown. When the close animation call returns true,
        // the HUD colliders come back and listening swaps from EVENT_TOUCH_END back to
        // EVENT_FIRST, undoing the swap made when the panel opened.
        if(UIController.GetSharedInstance().isOfficerStorySpeedPanelDisplayed)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
            if(UIController.GetSharedInstance().OfficerStorySpeedUpPanelAnim(true,true))
            {
                UIController.GetSharedInstance().SetHudColliders(true);
                EventHandler.SharedInstance().RemoveListener (EventId.EVENT_TOUCH_END, this);
                EventHandler.SharedInstance().AddListener (EventId.EVENT_FIRST, this);
            }
        }
    }

    //Event Handlers
    public void RegisterEvents()
    {
        // Seven events are listened to for the story's lifetime. EVENT_TOUCH_END is added and
        // removed separately, only while the speed-up panel is open.
        EventHandler.SharedInstance().AddListener (EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().AddListener (EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener (EventId.EVENT_REDALERT_COMPLETED, this);
        EventHandler.SharedInstance().AddListener (EventId.EVENT_EPISODE_COMPLETED, this);
        EventHandler.SharedInstance().AddListener (EventId.EVENT_AWAY_MISSION_COMPLETED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICER_STORY_SELECT_BACK, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_AVATAR_BEAMED_IN, this);
    }

    public void UnRegisterEvents()
    {
        // Removes the same seven listeners; Destroy calls this.
        EventHandler.SharedInstance().RemoveListener (EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().RemoveListener (EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener (EventId.EVENT_REDALERT_COMPLETED, this);
        EventHandler.SharedInstance().RemoveListener (EventId.EVENT_EPISODE_COMPLETED, this);
        EventHandler.SharedInstance().RemoveListener (EventId.EVENT_AWAY_MISSION_COMPLETED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICER_STORY_SELECT_BACK, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_AVATAR_BEAMED_IN, this);
    }

    public void Event_Handler_Callback(EventId type, object data)
    {
        // Single entry point for every subscribed event. Each case identifies its payload by type
        // and, for timers and external tasks, by reference to this story's own objects.
        switch (type)
        {
            case EventId.EVENT_AVATAR_BEAMED_IN:
            {
                // Officers that beamed in on the fixed tile walk on to m_DestinationRoom, unless a
                // challenge story is playing.
                if (ChallengeStory.m_bIsStoryPlaying == false)
                {
   
                    Avatar _avatar = (data as Avatar);
                    if (m_officerAvatar == _avatar)
                    {
                        m_officerAvatar.SetTargetTile(m_DestinationRoom, false, true);
                    }
                }
                break;
            }

            case EventId.EVENT_FIRST:
            {
                // The data is the touch's screen position. Two raycasts follow: one through the
                // NGUI camera for the popup buttons, and one through the main camera for the
                // avatar and its icon.
                Vector2 screenPos = (Vector2)data;
                RaycastHit p31Hit;
                Vector3 rayCamera = UIController.camera_nui.ScreenToWorldPoint(screenPos);
                // The ray starts 0.5 units back along z and is cast along +z, so it hits colliders
                // at the touch depth.
                rayCamera.z -= 0.5f;
                // Button hits count only after the one-second start delay has set m_bIsStartTouch.
                if (Physics.Raycast(rayCamera, Vector3.forward, out p31Hit) && m_bIsStartTouch)
                {
                    if (p31Hit.collider == m_StoryInfoEngageButtonCollider)
                    {
                        OnClickEngage();
                    }
                    else if (p31Hit.collider == m_StoryInfoDelayButtonCollider)
                    {
                        OnClickDelay();
                    }
                }

                // Avatar taps are ignored when the UI is in any state other than None, MainMenu,
                // RoomMoveMenu, ConstructRoomMenu or StaticRoomsMenu. They are also ignored while
                // a popup, a video ad popup or the rate screen is showing.
                if (((UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.None) && (UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.MainMenu) && 
                    (UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.RoomMoveMenu) && 
                    (UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.ConstructRoomMenu) && 
                    (UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.StaticRoomsMenu)) ||
                    (PopUp.g_PopupExists || AdQueueController.SharedInstance().m_bVideoAdPopUpActive || UIController.GetSharedInstance().m_bIsRateTheAppScreen))
                {
                    return;
                }
                if (m_officerAvatar != null &&
                    m_officerAvatar.GetState() != E_AVATAR_STATES.STATE_WALK &&
                    !m_bIsPaused)
                {
                    RaycastHit hit;
                    Vector2 positionOfTouch = (Vector2)data;
                    Vector3 rayCameraMap = UIController.camera_main.ScreenToWorldPoint(positionOfTouch);
                    rayCameraMap.z -= 0.5f;

                    // Taps are also ignored while a red alert, away mission, episode or challenge
                    // is running, or while rooms are being moved.
                    if (Physics.Raycast(rayCameraMap, Vector3.forward, out hit) && RedAlertControl.SharedInstance().GetCurrentRedAlert() == null && AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null && EpisodeControl.SharedInstance().GetCurrentEpisode() == null && ChallengeControl.SharedInstance().GetCurrentChallenge() == null && !Map.g_benableRoomMove)
                    {
                        if (!m_bCanOfficerTakeTouch)
                        {
                            // break leaves the switch, so the touch is dropped.
                            break;
                        }

                        // With no running timer, a tap on the icon or on the officer reopens the
                        // popup for the current entity.
                        if (hit.collider == m_NotificationIconCollider || hit.collider == m_officerAvatar.GetAvatarGameObject().collider)
                        {
                            if (m_StoryTimer == null)
                            {
                                CreateInfoPopUp();
                                break;
                            }
                        }

                        // With a running timer, a tap on the officer selects this story and opens
                        // the speed-up panel. When the open animation call returns true, touch and
                        // HUD colliders are disabled, and the story waits for EVENT_TOUCH_END
                        // instead of EVENT_FIRST.
                        if (hit.collider == m_officerAvatar.GetAvatarGameObject().collider)
                        {
                            if(m_StoryTimer != null)
                            {
                                OfficerStoryControl.SharedInstance().m_SelectedOfficerStory = this;
                                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
                                if(UIController.GetSharedInstance().OfficerStorySpeedUpPanelAnim(false,false))
                                {
                                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_TOUCH);
                                    UIController.GetSharedInstance().SetHudColliders(false);
                                    EventHandler.SharedInstance().AddListener (EventId.EVENT_TOUCH_END, this);
                                    EventHandler.SharedInstance().RemoveListener (EventId.EVENT_FIRST, this);
                                }
                            }
                        }
                    }
                }
                break;
            }
            case EventId.EVENT_TOUCH_END:
            {
                // The touch that opened the speed-up panel has ended. If the animation call
                // returns true, officer touches are blocked for all stories for one second through
                // m_RegisterTouchTimer.
                if(UIController.GetSharedInstance().OfficerStorySpeedUpPanelAnim(true,false))
                {
                    m_bCanOfficerTakeTouch = false;
                    EventHandler.SharedInstance().RemoveListener (EventId.EVENT_TOUCH_END, this);
                    m_RegisterTouchTimer = TimerController.SharedInstance().AddTimer(1.0f, Const.NOTIFICATION_TYPE.NONE, null);
                }
                break;
            }
            case EventId.EVENT_OFFICER_STORY_SELECT_BACK:
            {
                // The UI state is reset to the info screen, and the existing popup object under
                // the UI root is shown again. Its engage colour and cost labels are refreshed from
                // the static officerStoryCost.
                UIController.GetSharedInstance().SetState(UIController.EUIState.Hide);
                UIController.GetSharedInstance().SetState(UIController.EUIState.OfficerStoryInfoScreen);
                UIController.GetSharedInstance().SetMainMenuColliders(false);
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_CDRP_BUTTONS);

                GameObject selectedMission = UIController.GetSharedInstance().ptrUIGameObject;

                // Only a popup object named "OfficerStory" under "Camera/Anchor" is restored;
                // CreateInfoPopUp gives the popup that name.
                if (selectedMission.transform.FindChild("Camera/Anchor/OfficerStory") != null)
                {
                    m_StoryInfoPopUp = selectedMission.transform.FindChild("Camera/Anchor/OfficerStory").gameObject;

                    if (m_StoryInfoPopUp != null)
                    {
                        m_StoryInfoPopUp.SetActive(true);

                        Cost cost = officerStoryCost;

                        if (!HUDdisplay.CheckCostValues(cost.command, cost.research, cost.power, cost.badges, 0))
                        {
                            m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02").GetComponent<UISprite>().color = Color.gray;
                        }
                        else if (m_StoryInfoEngageButtonCollider != null && m_StoryInfoEngageButtonCollider.enabled)
                        {
                            // The button turns white only when the cost is affordable and the
                            // engage collider is still enabled, so a blocked task stays as
                            // EngageButtonActive left it.
                            m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel02").GetComponent<UISprite>().color = Color.white;
                        }

                        m_StoryInfoCommand = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel07/Text_Command").GetComponent<UILabel>();
                        m_StoryInfoPower = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel05/Text_Power").GetComponent<UILabel>();
                        m_StoryInfoResearch = m_StoryInfoPopUp.transform.FindChild("BottomAnchor/BottomPanel06/Text_Research").GetComponent<UILabel>();
                        displayHudCostDetails(cost, m_StoryInfoCommand, m_StoryInfoResearch, m_StoryInfoPower, null);
                    }
                }
                break;
            }
            case EventId.EVENT_TIMER_DESTROYED:
            {
                // The task timer has finished, and the cursor advances. Either the next entity is
                // announced, or after the last one the story is saved as CollectReward and the
                // officer walks home. At the end, the officer's local notification is cancelled
                // and m_StoryTimer is cleared. The blink, start-delay and touch-block timers are
                // handled in the branches below.
                if (m_StoryTimer != null && (Timer)data == m_StoryTimer)
                {
                    m_taskCompleted = true;
                    HideSpeedupBar();
                    if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
                    {
                        m_iStoryCount += 1;
                        if (m_ExplorationMap != null)
                        {
                            // The ring is still present: it is filled, destroyed and the avatar
                            // marked loaded before the next step is decided.
                            if (m_officerAvatar.GetLoaderRing() != null)
                            {
                                m_bLoaderCompleted = true;
                                m_officerAvatar.SetIsLoadingCompleted(true);
                                m_LoadingIcon.transform.GetChild(0).GetComponent<OTCircleSprite>().fillFactor = 1.0f;
                                GameObject.Destroy(m_LoadingIcon);
                                // More entities remain: the session is saved, the icon is shown
                                // and the map is set to ready.
                                if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
                                {
                                    SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                                    LoadNotificationIcon();
                                    m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_READY);
                                }
                                else
                                {
                                    // The timer ended with time left, so the rewards popup opens
                                    // at once instead of the zoom to the room.
                                    if (m_StoryTimer.GetTimeRemaining() > 0)
                                    {
                                        m_IsStoryComplete = true;
                                        SessionManager.SharedInstance().SaveStorySession(this, "CollectReward");
                                        CreateInfoPopUp();
                                        Hashtable lData = new Hashtable();
                                        // Home is the origin tile for the rank's assigned officer,
                                        // and the fixed tile at row 31, column 3 for any other
                                        // officer.
                                        if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                                        {
                                            lData.Add("tile", m_officerAvatar.GetOriginTile());
                                        }
                                        else
                                        {
                                            lData.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                                        }
                                        m_officerAvatar.SetTargetTile(lData["tile"] as Tile, false, true);
                                        m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
                                    }
                                    else
                                    {
                                        m_IsStoryComplete = true;
                                        SessionManager.SharedInstance().SaveStorySession(this, "CollectReward");
                                        Hashtable lData = new Hashtable();
                                        if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                                        {
                                            lData.Add("tile", m_officerAvatar.GetOriginTile());
                                        }
                                        else
                                        {
                                            lData.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                                        }
                                        // The camera zooms only when no menu is open.
                                        if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None)
                                        {
                                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ZOOM_ON_ROOM, lData);
                                        }
                                        m_officerAvatar.SetTargetTile(lData["tile"] as Tile, false, true);
                                        m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
                                        m_ExplorationMap.SetSystemStatus(ESystemStatus.COLLECT_REWARDS);
                                    }
                                }
                            }
                            else
                            {
                                // No ring on the avatar: the same outcomes as above, without the
                                // ring or notification icon handling.
                                m_bLoaderCompleted = true;
                                m_officerAvatar.SetIsLoadingCompleted(true);
                                if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
                                {
                                    SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                                    m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_READY);
                                }
                                else
                                {
                                    if (m_StoryTimer.GetTimeRemaining() > 0)
                                    {
                                        m_IsStoryComplete = true;
                                        SessionManager.SharedInstance().SaveStorySession(this, "CollectReward");
                                        CreateInfoPopUp();
                                        Hashtable lData = new Hashtable();
                                        if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                                        {
                                            lData.Add("tile", m_officerAvatar.GetOriginTile());
                                        }
                                        else
                                        {
                                            lData.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                                        }
                                        m_officerAvatar.SetTargetTile(lData["tile"] as Tile, false, true);
                                        m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
                                    }
                                    else
                                    {
                                        m_IsStoryComplete = true;
                                        SessionManager.SharedInstance().SaveStorySession(this, "CollectReward");
                                        Hashtable lData = new Hashtable();
                                        if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                                        {
                                            lData.Add("tile", m_officerAvatar.GetOriginTile());
                                        }
                                        else
                                        {
                                            lData.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                                        }
                                        if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None)
                                        {
                                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ZOOM_ON_ROOM, lData);
                                        }
                                        m_officerAvatar.SetTargetTile(lData["tile"] as Tile, false, true);
                                        m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
                                        m_ExplorationMap.SetSystemStatus(ESystemStatus.COLLECT_REWARDS);
                                    }
                                }
                            }
                        }
                        else if (m_officerAvatar.GetLoaderRing() != null)
                        {
                            // Without an exploration map, only the ring path runs. A story timer
                            // that ends with no ring leaves just the cursor advanced and the flags
                            // set.
                            m_bLoaderCompleted = true;
                            m_officerAvatar.SetIsLoadingCompleted(true);
                            m_LoadingIcon.transform.GetChild(0).GetComponent<OTCircleSprite>().fillFactor = 1.0f;
                            GameObject.Destroy(m_LoadingIcon);
                            if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
                            {
                                SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                                LoadNotificationIcon();
                            }
                            else
                            {
                                m_IsStoryComplete = true;
                                SessionManager.SharedInstance().SaveStorySession(this, "CollectReward");
                                Hashtable lData = new Hashtable();
                                if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                                {
                                    lData.Add("tile", m_officerAvatar.GetOriginTile());
                                }
                                else
                                {
                                    lData.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                                }
                                if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None)
                                {
                                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ZOOM_ON_ROOM, lData);
                                }
                                m_officerAvatar.SetTargetTile(lData["tile"] as Tile, false, true);
                                m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
                            }
                        }
                    }
                    if (m_officerAvatar != null && m_officerAvatar.GetOfficerInfo() != null)
                    {
                        // Cancels the local notification keyed by the officer's code.
                        Utility.cancleNotification(m_officerAvatar.GetOfficerInfo().code);
                    }
                    // Cleared, so avatar taps open the popup again rather than the speed-up panel.
                    m_StoryTimer = null;
                }
                else if (m_labelTimer != null && (Timer)data == m_labelTimer)
                {
                    // Blink step: the label toggles between white and the warning red, and the
                    // timer is re-armed for another m_blinkTime.
                    if (m_labelTimer != null)
                    {
                        m_labelTimer.Destroy();
                    }
                    if (m_StoryInfoRoomName.color == Color.white)
                    {
                        m_StoryInfoRoomName.color = new Color32(222, 46, 48, 255);
                    }
                    else
                    {
                        m_StoryInfoRoomName.color = Color.white;
                    }
                    m_labelTimer = TimerController.SharedInstance().AddTimer(m_blinkTime, Const.NOTIFICATION_TYPE.NONE, null);
                }
                else if (m_RegisterEventTimer != null && (Timer)data == m_RegisterEventTimer)
                {
                    // The start delay is over, so the popup buttons now accept touches.
                    if (m_RegisterEventTimer != null)
                    {
                        m_RegisterEventTimer = null;
                        m_bIsStartTouch = true;
                    }
                }
                else if (m_RegisterTouchTimer != null && (Timer)data == m_RegisterTouchTimer)
                {
                    // The touch block is over: officer touches, HUD colliders and touch input come
                    // back, and EVENT_FIRST is listened to again.
                    if (m_RegisterTouchTimer != null)
                    {
                        m_bCanOfficerTakeTouch = true;
                        m_RegisterTouchTimer = null;
                        UIController.GetSharedInstance().SetHudColliders(true);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_TOUCH);
                        EventHandler.SharedInstance().AddListener (EventId.EVENT_FIRST, this);
                    }
                }
                break;
            }
            case EventId.EVENT_REDALERT_COMPLETED:
            {
                // Red alert result for this story's task. On success the cursor advances: after
                // the last entity the rewards popup opens and the officer goes home; otherwise the
                // exploration panel returns and the session is saved as InProgress with the idle
                // hint. On failure the cursor stays, so the next CreateInfoPopUp starts the same
                // red alert again. The task reference is cleared either way.
                Hashtable lData = data as Hashtable;
                if ((RedAlertInfo)lData["RedAlert"] == m_RedAlertTask)
                {
                    if ((bool)lData["Success"])
                    {
                        m_iStoryCount += 1;
                        // A cursor equal to or past the count means every entity is done.
                        if (m_iStoryCount >= m_OfficerStoryInfo.entities.Count)
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
                            CreateInfoPopUp();
                            Hashtable lData2 = new Hashtable();
                            if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                            {
                                lData2.Add("tile", m_officerAvatar.GetOriginTile());
                            }
                            else
                            {
                                lData2.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                            }
                            if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None)
                            {
                                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ZOOM_ON_ROOM, lData2);
                            }
                            m_officerAvatar.SetTargetTile(lData2["tile"] as Tile, false, true);
                            m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
                        }
                        else
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
                        }
                        if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
                        {
                            SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                            HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.IDLE_OFFICER);
                        }
                        else
                        {
                            SessionManager.SharedInstance().SaveStorySession(this, "CollectReward");
                        }
                    }
                    m_RedAlertTask = null;
                }
                break;
            }
            case EventId.EVENT_EPISODE_COMPLETED:
            {
                // Same flow as the red alert case, for episodes started from oc11 entities.
                Hashtable lData = data as Hashtable;
                if ((EpisodesInfo)lData["Episode"] == m_EpisodeTask)
                {
                    if ((bool)lData["Success"])
                    {
                        m_iStoryCount += 1;
                        if (m_iStoryCount >= m_OfficerStoryInfo.entities.Count)
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
                            CreateInfoPopUp();
                            Hashtable lData2 = new Hashtable();
                            if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                            {
                                lData2.Add("tile", m_officerAvatar.GetOriginTile());
                            }
                            else
                            {
                                lData2.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                            }
                            if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None)
                            {
                                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ZOOM_ON_ROOM, lData2);
                            }
                            m_officerAvatar.SetTargetTile(lData2["tile"] as Tile, false, true);
                            m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
                        }
                        else
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
                        }
                        if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
                        {
                            SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                            HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.IDLE_OFFICER);
                        }
                        else
                        {
                            SessionManager.SharedInstance().SaveStorySession(this, "CollectReward");
                        }
                    }
                    m_EpisodeTask = null;
                }
                break;
            }
            case EventId.EVENT_AWAY_MISSION_COMPLETED:
            {
                // Same flow again, for away missions started from oc13 entities.
                Hashtable lData = data as Hashtable;
                if ((AwayMissionInfo)lData["AwayMission"] == m_AwayMissionTask)
                {
                    if ((bool)lData["Success"])
                    {
                        m_iStoryCount += 1;
                        if (m_iStoryCount >= m_OfficerStoryInfo.entities.Count)
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
                            CreateInfoPopUp();
                            Hashtable lData2 = new Hashtable();
                            if (Avatar.GetAssignedOfficerAtRank(m_officerAvatar.GetOfficerRank()) == m_officerAvatar)
                            {
                                lData2.Add("tile", m_officerAvatar.GetOriginTile());
                            }
                            else
                            {
                                lData2.Add("tile", Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)]);
                            }
                            if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.None)
                            {
                                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ZOOM_ON_ROOM, lData2);
                            }
                            m_officerAvatar.SetTargetTile(lData2["tile"] as Tile, false, true);
                            m_officerAvatar.GetAvatarGameObject().transform.parent = UIController.GetSharedInstance().GetMaprootObject().transform.FindChild("Avatars");
                        }
                        else
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
                        }
                        if (m_iStoryCount < m_OfficerStoryInfo.entities.Count)
                        {
                            SessionManager.SharedInstance().SaveStorySession(this, "InProgress");
                            HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.IDLE_OFFICER);
                        }
                        else
                        {
                            SessionManager.SharedInstance().SaveStorySession(this, "CollectReward");
                        }
                    }
                    m_AwayMissionTask = null;
                }
                break;
            }
        }
    }

    public void SetOfficerImageInPopUp(Avatar _officer)
    {
        // Places the officer's portrait in the popup at the OfficerIcon position and hides that
        // icon sprite. A null argument is first resolved from the story's officer code or rank,
        // creating the avatar on the fixed tile if needed, and stored in m_officerAvatar. Human
        // avatars get a standing figure with a head frame and a generation uniform; others get a
        // VIP standing sprite.
        Avatar _avatar = _officer;
        if (_avatar == null)
        {
            if (m_OfficerStoryInfo.officerCode.Trim().Length == 0)
            {
                _avatar = Avatar.GetAssignedOfficerAtRank(m_OfficerStoryInfo.officerCategory);
            }
            else
            {
                _avatar = Avatar.GetAvatarByOfficerCode(m_OfficerStoryInfo.officerCode.Substring(m_OfficerStoryInfo.officerCode.IndexOf('-') + 1));
                if (_avatar == null)
                {
                    _avatar = CharacterControl.SharedInstance().InitAvatar(Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)], EAvatarRole.OFFICER, m_OfficerStoryInfo.officerCode.Split('-')[1], true);
                }
            }
            m_officerAvatar = _avatar;
        }

        Debug.Log("Is VIP : " + _avatar.GetVip() + ", " + _avatar.GetOfficerInfo().avatarInfo.GetType());
        // Human avatars use the OfficerMaleStand prefab, with a head frame named after the avatar
        // code plus "_1".
        if (_avatar.GetOfficerInfo().avatarInfo.GetType() == typeof(AvatarHumanInfo))
        {
            GameObject AvatarImage = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/OfficerMaleStand")) as GameObject;
            AvatarImage.name = "AvatarImage";
            AvatarImage.transform.parent = m_StoryInfoPopUp.transform.FindChild("CenterAnchor").transform;
            
            AvatarImage.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = _avatar.GetOfficerInfo().avatarInfo.code + "_1";
            AvatarImage.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();
            Vector3 localPos = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/OfficerIcon").transform.localPosition;
            localPos.z = -50.0f;
            AvatarImage.transform.localPosition = localPos;
            // Scale is 3.5, flattened to 3.25 on the y axis when
            // ScreenResolution.g_bIsiPadResolution is set.
            AvatarImage.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
			if(ScreenResolution.g_bIsiPadResolution)
			{
				AvatarImage.transform.localScale = new Vector3(3.5f, 3.25f, 3.5f);
			}
            AvatarImage.SetActive(true);
            
            m_StoryInfoPopUp.transform.FindChild("CenterAnchor/OfficerIcon").GetComponent<UISprite>().enabled = false;

            Hashtable profilevalues = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
            ArrayList genCodes = profilevalues["GenerationCodes"] as ArrayList;
            // The generation is the officer's own, or the session's officersDressCode when that is
            // empty; its entry is read from the "oc89" entity group.
            string avatarGener = (_avatar.GetOfficerInfo().officerGeneration == string.Empty) ? SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString() : _avatar.GetOfficerInfo().officerGeneration;
            Hashtable hashGeneration = ((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc89"])["entities"])[avatarGener] as Hashtable;

            string code = hashGeneration["code"].ToString();

            Generation gene = new Generation(hashGeneration);
            string codeF = code;
            // The generation code selects, by gender, the sprite name sets passed to
            // SetUniformColour. A code not listed here gets no SetUniformColour call.
            switch (codeF)
            {
                case "o882":
                    {
                        OfficerPanelInfo.SetUniformColour(gene, AvatarImage, _avatar.GetOfficerInfo(), _avatar.GetOfficerInfo().gender == OfficerAttributeType.OFFICER_GENDER_TYPE_1 ? "officer" : "femaleofficer",
                            _avatar.GetOfficerInfo().gender == OfficerAttributeType.OFFICER_GENDER_TYPE_1 ? "officer_body" : "femaleofficer_body", true, false);
                        break;
                    }
                case "o932":
                    {
                        OfficerPanelInfo.SetUniformColour(gene, AvatarImage, _avatar.GetOfficerInfo(), _avatar.GetOfficerInfo().gender == OfficerAttributeType.OFFICER_GENDER_TYPE_1 ? "TNG_male" : "TNG_female",
                            _avatar.GetOfficerInfo().gender == OfficerAttributeType.OFFICER_GENDER_TYPE_1 ? "TNG_Male" : "TNG_Female", false, false);
                        break;
                    }
                case "o1826":
                    {
                        OfficerPanelInfo.SetUniformColour(gene, AvatarImage, _avatar.GetOfficerInfo(), _avatar.GetOfficerInfo().gender == OfficerAttributeType.OFFICER_GENDER_TYPE_1 ? "WOK_male" : "WOK_female",
                            _avatar.GetOfficerInfo().gender == OfficerAttributeType.OFFICER_GENDER_TYPE_1 ? "WOK_Male" : "WOK_Female", false, false);
                        break;
                    }
                // Both codes share one sprite set.
                case "o3187":
                case "o3925":
                    {
                        OfficerPanelInfo.SetUniformColour(gene, AvatarImage, _avatar.GetOfficerInfo(), _avatar.GetOfficerInfo().gender == OfficerAttributeType.OFFICER_GENDER_TYPE_1 ? "VOY_male" : "VOY_female",
                            _avatar.GetOfficerInfo().gender == OfficerAttributeType.OFFICER_GENDER_TYPE_1 ? "VOY_Male" : "VOY_Female", false, true);
                        break;
                    }
            }
        }
        else
        {
            // Non-human avatars: the avatar's ring on the map and the notification icon are hidden
            // while the popup is shown.
            if (_avatar.GetLoaderRing() != null)
            {
                GameObject loader = _avatar.GetLoaderRing();
                loader.SetActive(false);
            }
            if (m_NotificationIcon != null)
            {
                m_NotificationIcon.SetActive(false);
            }
            Debug.Log("Boogie");

            // The VIPStand atlas container is created once, with runtime creation mode switched
            // on, and found again by name afterwards.
            OT.RuntimeCreationMode(true);
            OTSpriteAtlasCocos2D container = null;
            if (OT.ContainerByName("VIPStand") == null)
            {
                GameObject Container = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Exploration/Prefabs/VIPStand")) as GameObject;
                container = Container.GetComponent<OTSpriteAtlasCocos2D>();
                Debug.Log("Woogie");
            }
            else
            {
                container = OT.ContainerByName("VIPStand") as OTSpriteAtlasCocos2D;
                Debug.Log("Woo");
            }
            container.name = "VIPStand";
            OT.RuntimeCreationMode(false);

            GameObject AvatarImage = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/VIPStand")) as GameObject;
            AvatarImage.name = "AvatarImage";
            AvatarImage.transform.parent = m_StoryInfoPopUp.transform.FindChild("CenterAnchor").transform;

            // The frame is named from the avatar info code plus "_o637_0" when the atlas has that
            // frame, otherwise from the officer code with the same suffix.
            if (_avatar.GetOfficerInfo().avatarInfo != null && OT.ContainerByName("VIPStand").GetFrameIndex(_avatar.GetOfficerInfo().avatarInfo.code + "_o637_0") != -1)
            {
                AvatarImage.transform.GetChild(0).GetComponent<OTSprite>().frameName = _avatar.GetOfficerInfo().avatarInfo.code + "_o637_0";
            }
            else
            {
                AvatarImage.transform.GetChild(0).GetComponent<OTSprite>().frameName = _avatar.GetOfficerInfo().code + "_o637_0";
            }

            // Put on the NGUI layer, the same layer as the popup.
            AvatarImage.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("NGUI");
            // Scale is 1.35, with y at 1.1 when ScreenResolution.g_bIsiPadResolution is set.
            AvatarImage.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
			if(ScreenResolution.g_bIsiPadResolution)
			{
				AvatarImage.transform.localScale = new Vector3(1.35f, 1.1f, 1.35f);
			}
            AvatarImage.transform.localPosition = m_StoryInfoPopUp.transform.FindChild("CenterAnchor/OfficerIcon").transform.localPosition;
            m_StoryInfoPopUp.transform.FindChild("CenterAnchor/OfficerIcon").GetComponent<UISprite>().enabled = false;
        }
    }
}
