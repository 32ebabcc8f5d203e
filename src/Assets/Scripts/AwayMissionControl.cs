/*
 * Holds at most one running away mission and its info. StartAwayMission creates the mission,
 * Update drives it each call, and StopAwayMission destroys it and marks the current challenge
 * mission completed. The shared instance is created on first request.
 */
using UnityEngine;

public class AwayMissionControl
{
	//********
	//* Vars *
	private AwayMission m_CurrentAwayMission = null;
	private AwayMissionInfo m_CurrentAwayMissionInfo = null;

	//********
	//* Singleton

	private static AwayMissionControl m_instance = null;
	public AwayMissionControl() {}
	
	public static AwayMissionControl SharedInstance()
	{
		if(m_instance == null)
		{
			m_instance = new AwayMissionControl();
		}
		
		return m_instance;
	}

	//********
	//* Public

	public void StartAwayMission(AwayMissionInfo _Info, QuadrantSystemInfo _QuadrantSystemInfo, string _QuadrantLabel, string _QuadrantCode, string _OfficerName)
	{
		HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.NEW_MISSION);

		m_CurrentAwayMissionInfo = _Info;
		// Starting again replaces the current mission without calling its Destroy.
		m_CurrentAwayMission = new AwayMission(_Info, _QuadrantSystemInfo, _QuadrantLabel, _QuadrantCode, _OfficerName);
	}
	public void StopAwayMission()
	{
		// This throws if no mission is running, so call it only after StartAwayMission.
		m_CurrentAwayMission.Destroy();
		m_CurrentAwayMission = null;
		m_CurrentAwayMissionInfo = null;
		ChallengeControl.SharedInstance().setCurrentMissionCompleted();
	}

	public AwayMission GetCurrentAwayMission()
	{
		return m_CurrentAwayMission;
	}
	public AwayMissionInfo GetCurrentAwayMissionInfo()
	{
		return m_CurrentAwayMissionInfo;
	}

	public void Update()
	{
		// The mission is null between missions, so Update does nothing then.
		if(m_CurrentAwayMission != null)
		{
			m_CurrentAwayMission.Update();
		}
	}
}
