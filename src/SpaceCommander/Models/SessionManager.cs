/*
 * Keeps the session state for quadrant system exploration, assignments, officer stories and a new
 * player's default fleet. Callers pass in exploration results, assignment objects and story
 * objects. The methods turn them into nested Hashtables and ArrayLists held in the session fields.
 * Assignment changes are written to PlayerPrefs at once as strings made by
 * PListManager.SaveHashToString. Exploration changes end with SaveAchievementDetailsDic instead.
 * Story states move between an in-progress list, a collect-reward table and a completed list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;

public partial class SessionManager { 	
	/// <summary>
	/// Records exploring or explored status for one quadrant system, keyed by the system's code,
	/// inside "systemExplorationStatus".
	/// </summary>
	public void SaveQuadrantSystemStatus(ExplorationMapMenuAction _System, string _Status)
    {
		// Changes are recorded only at tutorial step 4 or 5, or when the ship tutorial is not
		// running. Otherwise nothing is recorded or saved.
		if(TutorialController.getSharedInstance().getCurrentTutorialStepCount() == 4 || TutorialController.getSharedInstance().getCurrentTutorialStepCount() == 5 || !MainDriver.g_bIsShipTutorialRunning){
			// The status table is created on first use so that the lookup below never returns
			// null.
			if(!m_hashExplorationSession.ContainsKey("systemExplorationStatus")){
				SafeAdd(ref m_hashExplorationSession, "systemExplorationStatus", new Hashtable());	
			}
			
			Hashtable hashSystemStatusDict = m_hashExplorationSession["systemExplorationStatus"] as Hashtable ;
			
			// The end time is the current timestamp plus the exploration duration. For example,
			// timestamp 1000 and duration 300 give an end of 1300.
			if(_Status == "statusExploring"){
                Hashtable hashSystemDetailsDict = new Hashtable();	
				
				SafeAdd(ref hashSystemDetailsDict, "Status", _Status);
				SafeAdd(ref hashSystemDetailsDict, "ExplorationStartSeconds", (TimerController.SharedInstance().GetTimeStamp()).ToString());
                SafeAdd(ref hashSystemDetailsDict, "ExplorationEndSeconds", (TimerController.SharedInstance().GetTimeStamp() + _System.GetQuadrantSystemInfo().explorationDuration).ToString());
				
                SafeAdd(ref hashSystemStatusDict, _System.GetQuadrantSystemInfo().code, hashSystemDetailsDict);	
			}else if(_Status == "statusExplored"){
				
				// If a system is marked explored without an exploring entry, one is seeded first
				// so that the lookup below finds a details table.
				if(!hashSystemStatusDict.ContainsKey(_System.GetQuadrantSystemInfo().code)){
	                Hashtable hashNewSystemDetailsDict = new Hashtable();	
					
					SafeAdd(ref hashNewSystemDetailsDict, "Status", "statusExploring");
					SafeAdd(ref hashNewSystemDetailsDict, "ExplorationStartSeconds", (TimerController.SharedInstance().GetTimeStamp()).ToString());
	                SafeAdd(ref hashNewSystemDetailsDict, "ExplorationEndSeconds", (TimerController.SharedInstance().GetTimeStamp() + _System.GetQuadrantSystemInfo().explorationDuration).ToString());
					
	                SafeAdd(ref hashSystemStatusDict, _System.GetQuadrantSystemInfo().code, hashNewSystemDetailsDict);
				}
			
				
				Hashtable hashSystemDetailsDict = hashSystemStatusDict[_System.GetQuadrantSystemInfo().code] as Hashtable;
                SafeAdd(ref hashSystemDetailsDict, "Status", _Status);
				
				// Timing keys are dropped once exploration ends, which leaves only status and task
				// data.
				hashSystemDetailsDict.Remove("ExplorationStartSeconds");
                hashSystemDetailsDict.Remove("ExplorationEndSeconds");
				
				// The full task list is built once per system. Each task is written as
				// "category-code", or just the code when the category is null. For example,
				// category "A" and code "7" give "A-7".
				if(!hashSystemDetailsDict.ContainsKey("systemTasksString")){
					ArrayList hashCompletedTasksList = new ArrayList();
					for(int iSystemTask = 0; iSystemTask < _System.GetQuadrantSystemInfo().tasks.Count; iSystemTask++){
						if(_System.GetQuadrantSystemInfo().tasks[iSystemTask].categoryCode == null){
							SafeAdd(ref hashCompletedTasksList, _System.GetQuadrantSystemInfo().tasks[iSystemTask].code);
						}else{
							SafeAdd(ref hashCompletedTasksList, _System.GetQuadrantSystemInfo().tasks[iSystemTask].categoryCode + "-" + _System.GetQuadrantSystemInfo().tasks[iSystemTask].code);
						}	  
					}
				    SafeAdd(ref hashSystemDetailsDict, "systemTasksString", hashCompletedTasksList);
				}
				
				if(!hashSystemDetailsDict.ContainsKey("systemCompletedTasksString")){
					// The completed list is started only when fewer tasks remain than the system
					// has in total. It begins with the current task's identifier.
					if(_System.GetRemainingTasks().Count < (hashSystemDetailsDict["systemTasksString"] as ArrayList).Count){
					   ArrayList hashCompletedTasksList = new ArrayList();
						if(_System.GetCurrentTask().categoryCode == null){
							SafeAdd(ref hashCompletedTasksList, _System.GetCurrentTask().code);
						}else{
							SafeAdd(ref hashCompletedTasksList, _System.GetCurrentTask().categoryCode + "-" + _System.GetCurrentTask().code);
						}
						
		                SafeAdd(ref hashSystemDetailsDict, "systemCompletedTasksString", hashCompletedTasksList);
					}
				}else{
					// Later explored updates append the current task's identifier to the existing
					// completed list.
					ArrayList hashCompletedTasksList = hashSystemDetailsDict["systemCompletedTasksString"] as ArrayList;
					if(_System.GetCurrentTask().categoryCode == null){
						SafeAdd(ref hashCompletedTasksList, _System.GetCurrentTask().code);
					}else{
						SafeAdd(ref hashCompletedTasksList, _System.GetCurrentTask().categoryCode + "-" + _System.GetCurrentTask().code);
					}	
				}
				
				// The next remaining task becomes the current one. When that task has no category,
				// its code is used for both keys.
				if(_System.GetRemainingTasks().Count > 0){
					if(_System.GetRemainingTasks()[0].categoryCode == null){
						SafeAdd(ref hashSystemDetailsDict, "systemCurrentCatTaskCode", _System.GetRemainingTasks()[0].code);
					    SafeAdd(ref hashSystemDetailsDict, "systemCurrentTaskCode",  _System.GetRemainingTasks()[0].code);
					}else{
						SafeAdd(ref hashSystemDetailsDict, "systemCurrentCatTaskCode", _System.GetRemainingTasks()[0].categoryCode);
					    SafeAdd(ref hashSystemDetailsDict, "systemCurrentTaskCode",  _System.GetRemainingTasks()[0].code);
					}
				}
				
			}			
			
			// The save runs for any status value that passes the tutorial check, including values
			// other than the two handled above.
			SaveAchievementDetailsDic();
		}
	}
	
	public Hashtable GetOfficerDetailsSession(){
		return m_hashOfficerDetailsKey;
	}
	
	public Hashtable GetCompletedAssignments()
    {
		return m_hashCompletedAssignment;
    }
	
    /// <summary>
    /// Saves one completed assignment to three tables. The completed table stores its code and
    /// income under that code. The assignment table holds only this assignment's raw data. The
    /// first pending entry with the same code is removed.
    /// </summary>
    public void SaveCompletedAssignment(AssignmentsStructData _Assignment)
    {
		Hashtable hashAssignmentDets = new Hashtable();
		
		SafeAdd(ref hashAssignmentDets, "ObjectCode", _Assignment.code);
		SafeAdd(ref hashAssignmentDets, "Rewards", _Assignment.assignmentCost.income.GetHashtable());
		SafeAdd(ref m_hashCompletedAssignment, _Assignment.code, hashAssignmentDets);

        // The assignment table is cleared first, so it only ever holds the latest completed
        // assignment.
        if(m_hashAssignment.Count > 0)
        {
            m_hashAssignment.Clear();
        }
        
        SafeAdd(ref m_hashAssignment, _Assignment.code, _Assignment.assignmentData);
	    
		// "PendingList" must exist, or the Count access throws. Each pending entry needs a "code"
		// value.
		ArrayList hashList = m_hashAssignmentAddedToList["PendingList"] as ArrayList;
		for(int i=0; i<hashList.Count; i++)
		{
			if(((Hashtable)hashList[i])["code"].ToString() == _Assignment.code)
			{
				hashList.RemoveAt(i);
				break;
			}
		}

		// All three tables are serialized and written to PlayerPrefs right away.
		PlayerPrefs.SetString( "Assignment", PListManager.SaveHashToString( m_hashAssignment ) );
		PlayerPrefs.SetString( "CompletedAssignment", PListManager.SaveHashToString( m_hashCompletedAssignment ) );
		PlayerPrefs.SetString( "AssignmentAddedToList", PListManager.SaveHashToString( m_hashAssignmentAddedToList ) );
    }
	
	/// <summary>
	/// Adds an assignment's own data table to the pending list and persists that list.
	/// </summary>
	public void AddAssignmentToList(AssignmentsStructData _Assignment){
		Hashtable hashAssignment = _Assignment.assignmentData;
		ArrayList hashList = m_hashAssignmentAddedToList["PendingList"] as ArrayList;
        // Hashtable does not override Equals, so Contains compares references. The same table is
        // not added twice, but a different table with the same code would be.
        if( !hashList.Contains( hashAssignment ) )
		{
			// The added table is marked with "Flash" set to "1" before it joins the pending list.
			SafeAdd(ref hashAssignment, "Flash", "1");
			hashList.Add(hashAssignment);
			
            PlayerPrefs.SetString( "AssignmentAddedToList", PListManager.SaveHashToString( m_hashAssignmentAddedToList ) );
		}
	}

    public ArrayList GetPendingAssignments()
    {
        // Returns null when the pending table itself is null. If the table exists, "as" still
        // yields null when "PendingList" is missing.
        if(m_hashAssignmentAddedToList != null)
        {
			return m_hashAssignmentAddedToList["PendingList"] as ArrayList;
        }

        return null;
    }
	
	/// <summary>
	/// Looks up a story's state by code. An in-progress story takes precedence over a
	/// collect-reward entry, and null means neither holds it.
	/// </summary>
	public Hashtable GetStorySession(string code){
		for( int i = 0; i < m_hashStoryInProgress.Count; i++){
			if(((Hashtable)m_hashStoryInProgress[i])["code"].ToString() == code){
				Hashtable StoryInProgress = new Hashtable();
				SafeAdd(ref StoryInProgress, "Status", "InProgress");
				SafeAdd(ref StoryInProgress, "Story", m_hashStoryInProgress[i]);
				
				return StoryInProgress;
			}
		}
		
		
		foreach(string key in m_hashStoryCollectReward.Keys){
			if(key == code){
				Hashtable StoryInProgress = new Hashtable();
				SafeAdd(ref StoryInProgress, "Status", "CollectReward");
	        	// For a collect-reward story, the stored "popupdict" is returned as the story, not
	        	// the outer entry.
	        	SafeAdd(ref StoryInProgress, "Story", ((Hashtable)m_hashStoryCollectReward[key])["popupdict"]);
				return StoryInProgress;
			}
		}
		return null;
	}
		
	/// <summary>
	/// Moves a story between states. "InProgress" replaces a matching entry or appends a new one.
	/// Any other state removes a matching in-progress entry. "CollectReward" then files it with its
	/// officer code, and other states add it to the completed list.
	/// </summary>
	public void SaveStorySession(OfficerStory _Story, string _State)
    {
		Hashtable hashStoryDictionary = _Story.GetCurrentStoryDetails();
		bool foundStory = false;
		for( int i = 0; i < m_hashStoryInProgress.Count; i++){
			if(((Hashtable)m_hashStoryInProgress[i])["code"].ToString() == hashStoryDictionary["code"].ToString()){
				foundStory = true;
				if(_State == "InProgress"){
					m_hashStoryInProgress[i] = hashStoryDictionary;
					break;
				}else{
					m_hashStoryInProgress.RemoveAt(i);
					if(_State == "CollectReward"){
						if( !m_hashStoryCollectReward.ContainsKey( hashStoryDictionary["code"].ToString() ) ){
							SafeAdd(ref m_hashStoryCollectReward, hashStoryDictionary["code"].ToString(), new Hashtable());	
						}
						
						Hashtable hashStoryDict = (Hashtable)m_hashStoryCollectReward[hashStoryDictionary["code"].ToString()];	
				    	SafeAdd(ref hashStoryDict, "OfficerCode", hashStoryDictionary["officerCode"].ToString());
				    	SafeAdd(ref hashStoryDict, "popupdict", hashStoryDictionary);
						
					}else{
						m_hashStoryCompleted.Add(hashStoryDictionary); 
					}
					
                }				
			}
		}
		
		// For "Completed", any collect-reward entry for the story is also removed.
		if(_State == "Completed"){	
			if(m_hashStoryCollectReward.ContainsKey(hashStoryDictionary["code"].ToString())){
				m_hashStoryCollectReward.Remove(hashStoryDictionary["code"].ToString());	
			}
			
			m_hashStoryCompleted.Add(hashStoryDictionary); 	
		}
		
		if(_State == "InProgress" && foundStory == false){
			m_hashStoryInProgress.Add(hashStoryDictionary); 	
		}
		// Only the "StoryPendingList" table is written to PlayerPrefs here.
		PlayerPrefs.SetString( "StoryPendingList", PListManager.SaveHashToString( m_hashStoryPendingList ) );
		
    }


	// A new player's fleet before the arena's first entry: the ships and cards that the master values name.
	public void SaveDefaultShipsToSession(){
		// Nothing is added once the user has entered the arena, already owns any ship, or has a
		// PvP tutorial status of -1.
		if (IsUserEnteredIntoArena() || GetAllShips().Count > 0 || GetCurrentPVPTutorialStatus() == -1)
			return;
		// The master value is split on commas with empty entries removed, and each code is trimmed
		// before lookup. For example, "s1, s2," gives "s1" and "s2".
		foreach (string code in Utility.GetString(MainDriver.GetSharedInstance().g_hashMasterValue, "Default ships").Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
			AddSelectedship(new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode(code.Trim())));
		foreach (string code in Utility.GetString(MainDriver.GetSharedInstance().g_hashMasterValue, "Default cards").Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
			AddCardToDeck(new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode(code.Trim())));
	}
}
