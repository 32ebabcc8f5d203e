/*
 * The shared instance is built on first use. Its constructor listens for the accept click and for
 * every action event in ACTION_EVENTS, and LoadFromSession then fills the completed list and
 * accepts each pending code again. Accepting creates a running Assignment that starts from its
 * saved progress. Each action event maps to an ASSIGNMENT_TYPE, and OnAction raises and saves the
 * progress of the matching accepted assignments. An assignment that reaches its required count is
 * queued, TriggerAssignmentsPanelatStart shows the queue one entry at a time, and
 * UpdateAssignmentsasComplete moves the assignment to the completed list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The player's assignments: which are accepted and completed, the progress of the accepted ones as the game reports
// their actions (the EVENT_ASSIGNMENT_ACTIONTYPE_* events), and the completed ones waiting to be shown.
public class AssignmentManager : IEventListener
{
	// The actions an assignment can ask for; the data names them by number, in this order.
	public enum ASSIGNMENT_TYPE
	{
		/// <summary>
		/// A_BUILD is 0 and A_ADVANCE_GUILD is 21; adding a member anywhere but the end renumbers
		/// every member after it.
		/// </summary>
		A_BUILD = 0,
		A_COLLECT,
		A_UPGRADE,
		A_EXPAND,
		A_OFFICERTRAINING,
		A_SYSTEM_EXPLORE,
		A_SECTOR_EXPLORE,
		A_SYSTEM_COMPLETE,
		A_SECTOR_COMPLETE,
		A_COMPLETE_VIP,
		A_REDALERT,
		A_OFFICERSELECTION,
		A_EPISODE,
		A_AWAYMISSION,
		A_CHALLANGES,
		A_REPLAYCHALLENGE,
		A_FB_LIKE_AND_INVITE_FRIENDS,
		A_INVITE_FRIEND,
		A_PURCHASE_PVP,
		A_ASSIGN_OFFICER,
		A_ASSIGN_CARD,
		A_ADVANCE_GUILD,
	}

	private static AssignmentManager s_sharedInstance = null;

	/// <summary>
	/// Codes accepted but not yet completed for good; OnAction walks a copy of this list.
	/// </summary>
	public List<string> m_pszAcceptedAssignments = new List<string>();
	/// <summary>
	/// AcceptAssignment refuses any code on this list.
	/// </summary>
	public List<string> m_pszCompletedAssignments = new List<string>();

	/// <summary>
	/// Maps a code to its live Assignment; an entry exists only for codes whose data was found when
	/// they were accepted.
	/// </summary>
	private Dictionary<string, Assignment> m_pszRunningAssignments = new Dictionary<string, Assignment>();
	/// <summary>
	/// An assignment joins this queue when its progress reaches its count, and leaves it when it is
	/// shown or completed for good.
	/// </summary>
	private List<Assignment> m_pszAssignmentsToTrigger = new List<Assignment>();

	/// <summary>
	/// The PvP event's action can be replaced by the "assignType" in its data; in this class, that
	/// is the only way to reach the ASSIGNMENT_TYPE values that have no entry here.
	/// </summary>
	private static readonly Dictionary<EventId, ASSIGNMENT_TYPE> ACTION_EVENTS = new Dictionary<EventId, ASSIGNMENT_TYPE>
	{
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_BUILD, ASSIGNMENT_TYPE.A_BUILD },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_COLLECT, ASSIGNMENT_TYPE.A_COLLECT },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_UPGRADE, ASSIGNMENT_TYPE.A_UPGRADE },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_EXPAND, ASSIGNMENT_TYPE.A_EXPAND },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_OFFICERTRAINING, ASSIGNMENT_TYPE.A_OFFICERTRAINING },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_SYSTEM_EXPLORE, ASSIGNMENT_TYPE.A_SYSTEM_EXPLORE },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_SECTOR_EXPLORE, ASSIGNMENT_TYPE.A_SECTOR_EXPLORE },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_SYSTEM_COMPLETE, ASSIGNMENT_TYPE.A_SYSTEM_COMPLETE },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_SECTOR_COMPLETE, ASSIGNMENT_TYPE.A_SECTOR_COMPLETE },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_VIP_STORY_COMPLETE, ASSIGNMENT_TYPE.A_COMPLETE_VIP },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_RED_ALERT, ASSIGNMENT_TYPE.A_REDALERT },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_OFFICERSELECTION, ASSIGNMENT_TYPE.A_OFFICERSELECTION },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_EPISODE, ASSIGNMENT_TYPE.A_EPISODE },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_AWAYMISSION, ASSIGNMENT_TYPE.A_AWAYMISSION },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_CHALLENGES, ASSIGNMENT_TYPE.A_CHALLANGES },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_REPLAY_CHALLENGES, ASSIGNMENT_TYPE.A_REPLAYCHALLENGE },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_FB_LIKE_AND_INVITE_FRIENDS, ASSIGNMENT_TYPE.A_FB_LIKE_AND_INVITE_FRIENDS },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_INVITE_FRIEND, ASSIGNMENT_TYPE.A_INVITE_FRIEND },
		{ EventId.EVENT_ASSIGNMENT_ACTIONTYPE_PVPASSIGNMENT, ASSIGNMENT_TYPE.A_PURCHASE_PVP },
	};

	public static AssignmentManager GetSharedInstance()
	{
		if (s_sharedInstance == null)
		{
			s_sharedInstance = new AssignmentManager();
			// The session is read only once, on first access.
			s_sharedInstance.LoadFromSession();
		}
		return s_sharedInstance;
	}

	private AssignmentManager()
	{
		RegisterEvents();
	}

	// The saved game's completed and accepted (pending) assignments.
	private void LoadFromSession()
	{
		foreach (object code in SessionManager.SharedInstance().GetCompletedAssignments().Keys)
		{
			m_pszCompletedAssignments.Add(code.ToString());
		}
		foreach (object pending in SessionManager.SharedInstance().GetPendingAssignments())
		{
			Hashtable entry = pending as Hashtable;
			// Entries that are not hashtables or have no code are skipped, and a code repeated in
			// the pending list is taken once.
			if (entry != null && entry["code"] != null && !m_pszAcceptedAssignments.Contains(entry["code"].ToString()))
			{
				// The code is listed before AcceptAssignment runs, so AcceptAssignment does not
				// add the pending assignment to the session again.
				m_pszAcceptedAssignments.Add(entry["code"].ToString());
				AcceptAssignment(entry["code"].ToString());
			}
		}
	}

	#region Data
	// The assignment with that code, among the game's and the PvP assignments.
	public AssignmentsStructData GetAssignmentData(string code)
	{
		foreach (AssignmentsStructData data in AllAssignments())
		{
			if (data.code == code)
			{
				return data;
			}
		}
		return null;
	}

	private List<AssignmentsStructData> AllAssignments()
	{
		// A new list each call, so adding PvP data leaves UIController's list unchanged; game
		// assignments come first, so a code found in both lists resolves to the game's.
		List<AssignmentsStructData> all = new List<AssignmentsStructData>(UIController.GetSharedInstance().m_pszAssignmentsData);
		if (PVP_MainDriver.m_pszPvPAssignments != null)
		{
			foreach (Assignment pvpAssignment in PVP_MainDriver.m_pszPvPAssignments)
			{
				all.Add(pvpAssignment.data);
			}
		}
		return all;
	}

	// The assignments open at the player's level: unlocked by then and not completed.
	public List<AssignmentsStructData> GetCurrentLevelAssignments(int level)
	{
		List<AssignmentsStructData> result = new List<AssignmentsStructData>();
		foreach (AssignmentsStructData data in UIController.GetSharedInstance().m_pszAssignmentsData)
		{
			int unlockLevel;
			if (!int.TryParse(data.level_id, out unlockLevel))
			{
				// A level_id that does not parse counts as 0, open from the start.
				unlockLevel = 0;
			}
			if (unlockLevel <= level && !data.isCompleted && !m_pszCompletedAssignments.Contains(data.code) && !data.isPvPAssignment)
			{
				result.Add(data);
			}
		}
		return result;
	}

	// The completed assignments whose completion the player has not seen yet.
	public List<Assignment> GetAssignmentstoTriggerlist()
	{
		// Returns the live queue, not a copy, so removing an entry also drops it from what
		// TriggerAssignmentsPanelatStart will show.
		return m_pszAssignmentsToTrigger;
	}

	// Shows the first completed assignment waiting (its initiate panel, completed); with none, the assignments panel.
	public void TriggerAssignmentsPanelatStart()
	{
		if (m_pszAssignmentsToTrigger.Count == 0)
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL);
			return;
		}
		Assignment assignment = m_pszAssignmentsToTrigger[0];
		// The oldest entry is dequeued before the panel event is raised, so each completion is
		// shown once.
		m_pszAssignmentsToTrigger.RemoveAt(0);
		Assignments.Setcodeaccepted(assignment.code);
		Hashtable values = new Hashtable();
		values.Add("code", assignment.code);
		values.Add("isCompleted", true);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_INITIATE_PANEL_ENABLE, values);
	}

	public void AcceptAssignment(string code)
	{
		if (string.IsNullOrEmpty(code) || m_pszCompletedAssignments.Contains(code))
		{
			return;
		}
		AssignmentsStructData data = GetAssignmentData(code);
		// The session list gets the data only on first acceptance and only when the data is found;
		// a code with no data stays accepted without running.
		if (!m_pszAcceptedAssignments.Contains(code))
		{
			m_pszAcceptedAssignments.Add(code);
			if (data != null)
			{
				SessionManager.SharedInstance().AddAssignmentToList(data);
			}
		}
		if (data != null && !m_pszRunningAssignments.ContainsKey(code))
		{
			// the progress saved with it; one already done waits to be shown again
			Assignment assignment = new Assignment(data);
			assignment.progress = SessionManager.SharedInstance().GetAssignmentProgress(code);
			m_pszRunningAssignments.Add(code, assignment);
			// Saved progress at or past the count, for example 3 of 3, queues the assignment to be
			// shown at once.
			if (assignment.progress >= assignment.GetRequiredCount())
			{
				assignment.isCompleted = true;
				m_pszAssignmentsToTrigger.Add(assignment);
			}
		}
	}

	// The player took the rewards: the assignment is completed for good.
	public void UpdateAssignmentsasComplete(AssignmentsStructData data)
	{
		if (data == null)
		{
			return;
		}
		data.isCompleted = true;
		m_pszAcceptedAssignments.Remove(data.code);
		m_pszRunningAssignments.Remove(data.code);
		// After these removals, no later action event can advance the assignment, and
		// AcceptAssignment will refuse it.
		m_pszAssignmentsToTrigger.RemoveAll(a => a.code == data.code);
		if (!m_pszCompletedAssignments.Contains(data.code))
		{
			m_pszCompletedAssignments.Add(data.code);
		}
		// Refreshes the count of open assignments at the current level.
		UIController.GetSharedInstance().SetAssignmentcount(GetCurrentLevelAssignments(HUDdisplay.GetCurrentLevel()).Count);
	}
	#endregion

	#region Progress
	// One action of that kind was done; every accepted assignment asking for it (for that object, if it names one) moves on.
	private void OnAction(ASSIGNMENT_TYPE type, Hashtable data)
	{
		// An assignment named in the data limits the update to that code alone.
		AssignmentsStructData named = data != null ? data["Assignment"] as AssignmentsStructData : null;
		string objectCode = null;
		if (data != null)
		{
			// Otherwise the object acted on is the data's code or, failing that, the room code of
			// its tile.
			if (data["code"] != null)
			{
				objectCode = data["code"].ToString();
			}
			else if (data["tile"] is Tile)
			{
				objectCode = Map.GetRoomCodefromOTFrameName((Tile)data["tile"]);
			}
		}

		// A copy is walked, so the list can change during the loop without breaking the
		// enumeration.
		foreach (string code in new List<string>(m_pszAcceptedAssignments))
		{
			// Codes whose data was missing when they were accepted get another try here.
			if (!m_pszRunningAssignments.ContainsKey(code))
			{
				AcceptAssignment(code);
			}
			if (!m_pszRunningAssignments.ContainsKey(code))
			{
				continue;
			}
			Assignment assignment = m_pszRunningAssignments[code];
			if (assignment.isCompleted || assignment.data.entities.actionType != type)
			{
				continue;
			}
			if (named != null && named.code != code)
			{
				continue;
			}
			// Codes match when either ends with the other, so "oc114-o1921" matches "o1921"; an
			// assignment with no entity code, or an action with no object, always matches.
			if (named == null && objectCode != null && !string.IsNullOrEmpty(assignment.data.entities.code)
			    && !objectCode.EndsWith(assignment.data.entities.code) && !assignment.data.entities.code.EndsWith(objectCode))
			{
				continue;
			}
			assignment.progress++;
			// Progress is saved after each step, so a restart resumes from the stored count.
			SessionManager.SharedInstance().SaveAssignmentProgress(code, assignment.progress);
			// With a count of 3, the third matching event completes the assignment, and later
			// events skip it.
			if (assignment.progress >= assignment.GetRequiredCount())
			{
				assignment.isCompleted = true;
				m_pszAssignmentsToTrigger.Add(assignment);
				// The assignment is shown at once only when the game is fully loaded and no popup
				// is open; otherwise it waits in the queue.
				if (MainDriver.GetSharedInstance()._gameLoadedCompletely && !PopUp.g_PopupExists)
				{
					TriggerAssignmentsPanelatStart();
				}
			}
		}
	}
	#endregion

	#region Events
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK, this);
		foreach (EventId id in ACTION_EVENTS.Keys)
		{
			EventHandler.SharedInstance().AddListener(id, this);
		}
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK, this);
		foreach (EventId id in ACTION_EVENTS.Keys)
		{
			EventHandler.SharedInstance().RemoveListener(id, this);
		}
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		// Data that is not a Hashtable becomes null, so OnAction then counts the action for every
		// accepted assignment of that type.
		Hashtable values = data as Hashtable;
		if (type == EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK)
		{
			if (values != null && values["code"] != null)
			{
				AcceptAssignment(values["code"].ToString());
			}
			return;
		}
		if (!ACTION_EVENTS.ContainsKey(type))
		{
			return;
		}
		ASSIGNMENT_TYPE action = ACTION_EVENTS[type];
		// For the PvP event, an ASSIGNMENT_TYPE under "assignType" replaces the mapped
		// A_PURCHASE_PVP.
		if (type == EventId.EVENT_ASSIGNMENT_ACTIONTYPE_PVPASSIGNMENT && values != null && values["assignType"] is ASSIGNMENT_TYPE)
		{
			action = (ASSIGNMENT_TYPE)values["assignType"];
		}
		OnAction(action, values);
	}
	#endregion
}
