/*
 * Shows the PvP assignments that are not completed and closes that list. Awake registers for
 * EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK and builds one item per uncompleted assignment. The static
 * UpdateAssignmentsasComplete sets those completed flags and the AssignmentManager lists from
 * session data, so it must run before Awake to hide completed items. Accepting an assignment ends
 * up in OnClickExit, which tears the panel down and re-enables the PvP controls.
 */
using UnityEngine;
using System;
using System.Collections;

public class PVPAssignmentsAction : MonoBehaviour,IEventListener
{

#region [assignment variable]
private Assignments m_AssignmentsHandler;
public bool isFirstWinAvailable = true;
public static bool isPvPAssignment = false;
#endregion
	
#region [Inherited Methods]
public void Awake()
{
	RegisterEvents();	
	m_AssignmentsHandler = new Assignments();
	UnityEngine.Object temp = Resources.Load("UI/Prefabs/AssignmentItem");
	int count=0;
	for(int loop=0;loop < PVP_MainDriver.m_pszPvPAssignments.Count;loop++)
	{
		if(PVP_MainDriver.m_pszPvPAssignments[loop].isCompleted==true)
			continue;
		
		// Rows step down 75 units (60 on iPad) per shown item, and skipped items do not advance
		// count, so there are no gaps. For example, the third shown item sits at y -150, or -120
		// on iPad.
		int yaxis=-75 * count;
		if(ScreenResolution.g_bIsiPadResolution)
			yaxis=-60 * count;
		
		m_AssignmentsHandler.CreateAssignmentsItem(gameObject,new Vector3(0,yaxis,-5),PVP_MainDriver.m_pszPvPAssignments[loop],temp);
		count++;
	}
}
public static void UpdateAssignmentsasComplete()
{
	System.Collections.ArrayList playerAssignments=SessionManager.SharedInstance().GetPendingAssignments();
	System.Collections.Hashtable completedAssignments=SessionManager.SharedInstance().GetCompletedAssignments();
	
	// For each PvP assignment, a code found in the pending session list is appended to the
	// accepted list. A key in the completed table marks the assignment completed and is appended
	// to the completed list.
	for(int loop=0;loop < PVP_MainDriver.m_pszPvPAssignments.Count;loop++)
	{
		for(int loop2=0;loop2 < playerAssignments.Count;loop2++)
		{	
			if(PVP_MainDriver.m_pszPvPAssignments[loop].code==((System.Collections.Hashtable)playerAssignments[loop2])["code"].ToString())
			{
				AssignmentManager.GetSharedInstance().m_pszAcceptedAssignments.Add(PVP_MainDriver.m_pszPvPAssignments[loop].code);
			}					
		}
		
		foreach (string key in completedAssignments.Keys)        
		{
			if(PVP_MainDriver.m_pszPvPAssignments[loop].code==key)
			{
				PVP_MainDriver.m_pszPvPAssignments[loop].isCompleted=true;			
				AssignmentManager.GetSharedInstance().m_pszCompletedAssignments.Add(key);
			}
		}			
	}
}

public void OnDisable()
{
	SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AssignmentClose,1,false,1,-1);	
}
#endregion
	
#region [Event mathods]
public void OnClickExit ()
{
	// Listeners are removed before the panel object is destroyed. The device back button is
	// pointed at ReturnToMainGame, and the menu colliders, ship slots and find-match controls are
	// re-enabled.
	UnRegisterEvents();
	PVP_UIController.GetSharedInstance().SetMenuColliders(true);
	PVP_UIController.GetSharedInstance().EnableShipSlots(true);
	PVP_UIController.GetSharedInstance().EnableFindMatch(true);
	UIController.GetSharedInstance().AddDeviceBackbuttondelegate(
		new EventDelegate( new EventDelegate.Callback(PVP_MainDriver.GetSharedInstance().ReturnToMainGame) ) );
	Destroy(gameObject);
	
	// The instant repair button's label and collider are enabled only when the arena has at least
	// one damaged ship.
	if(PVP_MainDriver.GetSharedInstance().GetDamagedShipsCountInArena() <= 0)
	{
		PVP_UIController.GetSharedInstance().m_instantRepairButton.transform.FindChild("Label").gameObject.SetActive(false);
		PVP_UIController.GetSharedInstance().m_instantRepairButton.GetComponent<BoxCollider> ().enabled = false;
	}
	else
	{
		PVP_UIController.GetSharedInstance().m_instantRepairButton.transform.FindChild("Label").gameObject.SetActive(true);
		PVP_UIController.GetSharedInstance().m_instantRepairButton.GetComponent<BoxCollider> ().enabled = true;
	}	
}
#endregion
	
#region [Get Message]
public void RegisterEvents()
{
	EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK,this);
}
	
public void UnRegisterEvents()
{
	EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK,this);
}
	
public void Event_Handler_Callback(EventId type,object data)
{
	
	switch (type)
	{
	case EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK:
	{
		OnClickExit();
		
	}
		break;
	}
}
#endregion
	

}
