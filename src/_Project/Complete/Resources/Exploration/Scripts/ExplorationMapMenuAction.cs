using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A planet (quadrant system) button on the exploration map, or the star base: its system, its state on the map,
// the tasks left to do there, the timer that runs for it, and what a tap on it opens.
public class ExplorationMapMenuAction : MonoBehaviour, IEventListener
{
	public static ExplorationMapMenuAction g_ptrClickedPlanet = null;

	private QuadrantSystemInfo m_QuadrantSystemInfo = null;
	private bool m_bIsStarBase = false;
	private ESystemStatus m_eSystemStatus = ESystemStatus.NONE;
	private List<BaseTasks> m_pszRemainingTasks = new List<BaseTasks>();
	private BaseTasks m_CurrentTask = null;
	private Timer m_SystemTimer = null;
	private Timer m_StoryTimer = null;

	void Awake()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ONCLICKENGAGE_EXPLORATION, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_AWAY_MISSION_COMPLETED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_EPISODE_COMPLETED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REDALERT_COMPLETED, this);
	}

	void OnDestroy()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ONCLICKENGAGE_EXPLORATION, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_AWAY_MISSION_COMPLETED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EPISODE_COMPLETED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REDALERT_COMPLETED, this);
		if (g_ptrClickedPlanet == this)
		{
			g_ptrClickedPlanet = null;
		}
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
		case EventId.EVENT_ONCLICKENGAGE_EXPLORATION:
			// A probe was sent to the clicked planet: it is probed for its exploration time.
			if (g_ptrClickedPlanet == this && m_QuadrantSystemInfo != null && m_eSystemStatus == ESystemStatus.NONE)
			{
				SessionManager.SharedInstance().SaveQuadrantSystemStatus(this, "statusExploring");
				m_SystemTimer = TimerController.SharedInstance().AddTimer(m_QuadrantSystemInfo.explorationDuration, Const.NOTIFICATION_TYPE.EXPLORATION_SECTOR, this);
				m_eSystemStatus = ESystemStatus.PROBING_SYSTEM;
				Hashtable values = new Hashtable();
				values.Add("code", m_QuadrantSystemInfo.code);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_SYSTEM_EXPLORE, values);
			}
			break;
		case EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_YES:
			if (g_ptrClickedPlanet == this && m_SystemTimer != null && m_eSystemStatus == ESystemStatus.PROBING_SYSTEM)
			{
				m_SystemTimer.SetRemainingTimetoCurrent(null);
			}
			break;
		case EventId.EVENT_TIMER_DESTROYED:
			// The probe is back: the system's report is ready.
			if (m_SystemTimer != null && data as Timer == m_SystemTimer && m_eSystemStatus == ESystemStatus.PROBING_SYSTEM)
			{
				m_SystemTimer = null;
				m_eSystemStatus = ESystemStatus.REPORT_READY;
				ExplorationControl.SharedInstance().ReturnProbe();
			}
			break;
		case EventId.EVENT_AWAY_MISSION_COMPLETED:
		case EventId.EVENT_EPISODE_COMPLETED:
		case EventId.EVENT_REDALERT_COMPLETED:
			// The away mission, episode or red alert started here is won: the task is done, an away mission's officers learn
			// from it, and its reward (with what its planet map's nodes or behaviours added) is paid.
			Hashtable result = data as Hashtable;
			if (result != null && m_CurrentTask != null && (result["AwayMission"] ?? result["Episode"] ?? result["RedAlert"]) == m_CurrentTask && (bool)result["Success"])
			{
				m_pszRemainingTasks.Remove(m_CurrentTask);
				SetSystemStatus(m_pszRemainingTasks.Count > 0 ? ESystemStatus.MISSION_READY : ESystemStatus.COLLECT_REWARDS);
				SessionManager.SharedInstance().SaveQuadrantSystemStatus(this, "statusExplored");
				if (m_CurrentTask is EpisodesInfo)
				{
					LevelManager.SharedInstance().PlayCongratulations(((EpisodesInfo)m_CurrentTask).income, result["Reward"] as Avatar);
					break;
				}
				if (m_CurrentTask is RedAlertInfo)
				{
					LevelManager.SharedInstance().PlayCongratulations(((RedAlertInfo)m_CurrentTask).income, result["Reward"] as Avatar);
					break;
				}
				AwayMissionInfo info = (AwayMissionInfo)m_CurrentTask;
				List<Avatar> officers = result["Officers"] as List<Avatar>;
				if (officers != null)
				{
					foreach (Avatar officer in officers)
					{
						OfficerInfo officerInfo = officer.GetOfficerInfo();
						officerInfo.Combat = Mathf.Clamp(officerInfo.Combat + info.combatSkillReward, 0, 300);
						officerInfo.Diplomacy = Mathf.Clamp(officerInfo.Diplomacy + info.diplomacySkillReward, 0, 300);
						officerInfo.Engineering = Mathf.Clamp(officerInfo.Engineering + info.engineeringSkillReward, 0, 300);
						officerInfo.Science = Mathf.Clamp(officerInfo.Science + info.scienceSkillReward, 0, 300);
						SessionManager.SharedInstance().SaveOfficerDetails(officerInfo);
					}
				}
				LevelManager.SharedInstance().PlayCongratulations(info.income, result["Reward"] as Avatar);
			}
			break;
		}
	}

	// The system explored popup was accepted: the system is explored and its first task is ready.
	public void OnClickAccept()
	{
		if (m_QuadrantSystemInfo != null && m_eSystemStatus == ESystemStatus.REPORT_READY)
		{
			SessionManager.SharedInstance().SaveQuadrantSystemStatus(this, "statusExplored");
			m_eSystemStatus = m_pszRemainingTasks.Count > 0 ? ESystemStatus.MISSION_READY : ESystemStatus.COLLECT_REWARDS;
		}
		UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMap);
	}

	public void SetQuadrantSystem(ExplorationInfo exploration, QuadrantSystemInfo system)
	{
		m_QuadrantSystemInfo = system;
		m_bIsStarBase = false;
		m_pszRemainingTasks = system.tasks != null ? new List<BaseTasks>(system.tasks) : new List<BaseTasks>();
		m_CurrentTask = null;
		RestoreFromSession();
	}

	// A system saved in the session goes on where it was: probed until its saved end, or explored with the
	// tasks done left out and a mission running there restored (its officers and times) by MissionControl.
	private void RestoreFromSession()
	{
		Hashtable saved = SessionManager.SharedInstance().GetQuadrantSystemStatus(m_QuadrantSystemInfo.code);
		if (saved == null || saved["Status"] == null)
		{
			return;
		}
		string status = saved["Status"].ToString();
		if (status == "statusExploring" && saved.ContainsKey("ExplorationStartSeconds") && saved.ContainsKey("ExplorationEndSeconds"))
		{
			int start = (int)double.Parse(saved["ExplorationStartSeconds"].ToString());
			int end = (int)double.Parse(saved["ExplorationEndSeconds"].ToString());
			m_SystemTimer = TimerController.SharedInstance().StartTimerFromTimeStamp(start, end - start, Const.NOTIFICATION_TYPE.EXPLORATION_SECTOR, this);
			m_eSystemStatus = ESystemStatus.PROBING_SYSTEM;
			ExplorationControl.SharedInstance().SendProbe();
		}
		else if (status == "statusExplored")
		{
			ArrayList done = saved["systemCompletedTasksString"] as ArrayList;
			if (done != null)
			{
				m_pszRemainingTasks.RemoveAll(task => done.Contains(task.categoryCode == null ? task.code : task.categoryCode + "-" + task.code));
			}
			m_eSystemStatus = m_pszRemainingTasks.Count > 0 ? ESystemStatus.MISSION_READY : ESystemStatus.COLLECT_REWARDS;
			if (m_pszRemainingTasks.Count > 0 && m_pszRemainingTasks[0] is MissionInfo
			    && MissionControl.SharedInstance().RestoreMission((MissionInfo)m_pszRemainingTasks[0], m_QuadrantSystemInfo, this) != null)
			{
				m_CurrentTask = m_pszRemainingTasks[0];
			}
		}
	}

	public void SetStarBase()
	{
		m_bIsStarBase = true;
		m_QuadrantSystemInfo = null;
		m_pszRemainingTasks.Clear();
		m_CurrentTask = null;
	}

	public bool GetIsStarBase()
	{
		return m_bIsStarBase;
	}

	public QuadrantSystemInfo GetQuadrantSystemInfo()
	{
		return m_QuadrantSystemInfo;
	}

	public void SetSystemStatus(ESystemStatus status)
	{
		m_eSystemStatus = status;
		if (status == ESystemStatus.MISSION_READY || status == ESystemStatus.COLLECT_REWARDS)
		{
			m_StoryTimer = null;
		}
		if (m_QuadrantSystemInfo != null)
		{
			SetTimerLabel(string.Empty);
		}
	}

	public ESystemStatus GetSystemStatus()
	{
		return m_eSystemStatus;
	}

	// The tasks of the system not yet done, in order; the first is the one running or next.
	public List<BaseTasks> GetRemainingTasks()
	{
		return m_pszRemainingTasks;
	}

	// The task last started here (it stays the current one after it is removed from the remaining tasks);
	// before any started, the next one.
	public BaseTasks GetCurrentTask()
	{
		if (m_CurrentTask == null && m_pszRemainingTasks.Count > 0)
		{
			return m_pszRemainingTasks[0];
		}
		return m_CurrentTask;
	}

	// The timer of what runs at this system now: the probe, or a mission.
	public Timer GetSystemTimer()
	{
		return m_SystemTimer != null ? m_SystemTimer : m_StoryTimer;
	}

	public void SetSystemTimer(Timer timer)
	{
		m_SystemTimer = timer;
	}

	public void SetMissionActiveTimer(Timer timer)
	{
		m_SystemTimer = timer;
		m_eSystemStatus = ESystemStatus.MISSION_ACTIVE;
		if (timer != null)
		{
			SetTimerLabel(timer.GetFormattedTimeRemaining().formattedTime);
		}
	}

	// An officer story runs here: its timer, and its length in milliseconds for the label.
	public void SetStoryTimerText(int milliseconds, Timer timer)
	{
		m_StoryTimer = timer;
		m_eSystemStatus = ESystemStatus.MISSION_ACTIVE;
		SetTimerLabel(new Time_HHMMSS(timer != null ? timer.GetTimeRemaining() : milliseconds).formattedTime);
	}

	// The system waits (no timer yet) for a task of that length in milliseconds.
	public void SetIdleTimer(int milliseconds)
	{
		SetTimerLabel(new Time_HHMMSS(milliseconds).formattedTime);
	}

	void Update()
	{
		Timer timer = GetSystemTimer();
		if (timer != null && !timer.IsDestroyed() && m_eSystemStatus == ESystemStatus.MISSION_ACTIVE)
		{
			SetTimerLabel(timer.GetFormattedTimeRemaining().formattedTime);
		}
	}

	private void SetTimerLabel(string text)
	{
		Transform label = transform.FindChild("Text_Timer");
		if (label != null && label.GetComponent<UILabel>() != null)
		{
			label.GetComponent<UILabel>().text = text;
		}
	}

	// A tap on the planet: it becomes the clicked one and the map shows the panel for its state.
	public void OnPlanetClicked()
	{
		g_ptrClickedPlanet = this;
		if (m_bIsStarBase)
		{
			UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMap);
			return;
		}
		switch (m_eSystemStatus)
		{
		case ESystemStatus.NONE:
			UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationProbe);
			break;
		case ESystemStatus.PROBING_SYSTEM:
			UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationStartexplored);
			break;
		case ESystemStatus.REPORT_READY:
		case ESystemStatus.COLLECT_REWARDS:
			UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationSystemCompleted);
			break;
		case ESystemStatus.MISSION_READY:
			// A won mission's Accept takes its task off after setting the system ready: with none left it is completed.
			if (m_pszRemainingTasks.Count == 0)
			{
				SetSystemStatus(ESystemStatus.COLLECT_REWARDS);
				goto case ESystemStatus.COLLECT_REWARDS;
			}
			UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMissionReady);
			StartCurrentTask();
			break;
		default:
			UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMissionReady);
			break;
		}
	}

	// The system's next task starts: a mission opens its popup, the other kinds start in their controls.
	public void StartCurrentTask()
	{
		if (m_pszRemainingTasks.Count == 0 || m_QuadrantSystemInfo == null)
		{
			return;
		}
		BaseTasks task = m_pszRemainingTasks[0];
		m_CurrentTask = task;
		string label = m_QuadrantSystemInfo.label;
		string code = m_QuadrantSystemInfo.code;
		if (task is MissionInfo)
		{
			foreach (Mission open in MissionControl.SharedInstance().m_pszMissionList)
			{
				if (open.GetMissionInfo() == task)
				{
					return;
				}
			}
			MissionControl.SharedInstance().StartMission((MissionInfo)task, m_QuadrantSystemInfo, this);
		}
		else if (task is OfficerStoryInfo)
		{
			OfficerStoryControl.SharedInstance().StartOfficerStory((OfficerStoryInfo)task, m_QuadrantSystemInfo, this);
		}
		else if (task is EpisodesInfo)
		{
			EpisodeControl.SharedInstance().StartEpisode((EpisodesInfo)task, m_QuadrantSystemInfo, label, code, string.Empty);
		}
		else if (task is AwayMissionInfo)
		{
			AwayMissionControl.SharedInstance().StartAwayMission((AwayMissionInfo)task, m_QuadrantSystemInfo, label, code, string.Empty);
		}
		else if (task is RedAlertInfo)
		{
			RedAlertControl.SharedInstance().StartRedAlert((RedAlertInfo)task, m_QuadrantSystemInfo, label, code, string.Empty);
		}
	}
}
