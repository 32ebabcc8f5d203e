using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The exploration missions: the Missions running or open now, restored from the session at load; when a mission's
// timer ends it shows that mission's success or failure popup, and a stopped mission (a failure's or an accepted
// success's) leaves the list.
public class MissionControl : IEventListener
{
	private static MissionControl s_sharedInstance = null;

	public List<Mission> m_pszMissionList = new List<Mission>();

	public static MissionControl SharedInstance()
	{
		if (s_sharedInstance == null)
		{
			s_sharedInstance = new MissionControl();
		}
		return s_sharedInstance;
	}

	private MissionControl()
	{
		RegisterEvents();
	}

	// Opens the mission popup of a planet's mission.
	public Mission StartMission(MissionInfo missionInfo, QuadrantSystemInfo system, ExplorationMapMenuAction explorationMap)
	{
		Mission mission = new Mission(missionInfo, system, explorationMap);
		m_pszMissionList.Add(mission);
		return mission;
	}

	// A mission that the session saved as running goes on from its saved times; the answer is null when none was saved.
	public Mission RestoreMission(MissionInfo missionInfo, QuadrantSystemInfo system, ExplorationMapMenuAction explorationMap)
	{
		Hashtable status = SessionManager.SharedInstance().GetExplorationMissionStatus(missionInfo.code);
		if (status == null || !status.ContainsKey("ExplorationStartSeconds") || !status.ContainsKey("officers"))
		{
			return null;
		}
		foreach (Mission running in m_pszMissionList)
		{
			if (running.GetMissionInfo().code == missionInfo.code)
			{
				return running;
			}
		}
		Mission mission = new Mission(missionInfo, system, explorationMap, status);
		m_pszMissionList.Add(mission);
		return mission;
	}

	public void StopMission(Mission mission)
	{
		if (mission == null)
		{
			return;
		}
		m_pszMissionList.Remove(mission);
		// A mission that ran is over: the session keeps its failures, no longer its run.
		Hashtable status = SessionManager.SharedInstance().GetExplorationMissionStatus(mission.GetMissionInfo().code);
		if (status != null && status.ContainsKey("ExplorationStartSeconds"))
		{
			QuadrantSystemInfo system = mission.GetExplorationMap() != null ? mission.GetExplorationMap().GetQuadrantSystemInfo() : null;
			SessionManager.SharedInstance().SaveExplorationMissionStatus(mission.GetMissionInfo(), system, "Completed", null);
		}
		mission.Destroy();
	}

	public Mission GetMissionForTimer(Timer timer)
	{
		foreach (Mission mission in m_pszMissionList)
		{
			if (timer.GetData() == mission.GetMissionInfo())
			{
				return mission;
			}
			if (mission.GetExplorationMap() != null && mission.GetExplorationMap().GetSystemTimer() == timer)
			{
				return mission;
			}
		}
		return null;
	}

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MISSION_ACCEPT_CLICK, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MISSION_ACCEPT_CLICK, this);
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		// A success's popup accepted: the mission is over, its officers back.
		if (type == EventId.EVENT_MISSION_ACCEPT_CLICK && data is Hashtable)
		{
			StopMission(((Hashtable)data)["mission"] as Mission);
			return;
		}
		if (type != EventId.EVENT_TIMER_DESTROYED)
		{
			return;
		}
		Timer timer = data as Timer;
		if (timer == null)
		{
			return;
		}
		Mission mission = GetMissionForTimer(timer);
		if (mission == null)
		{
			return;
		}
		if (mission.GetExplorationMap() != null)
		{
			mission.GetExplorationMap().SetSystemTimer(null);
		}
		if (mission.GetMissionInfo().isSuccess)
		{
			mission.CreateMissionSuccessPopUp();
		}
		else
		{
			mission.CreateMissionFailurePopUp();
		}
	}
}
