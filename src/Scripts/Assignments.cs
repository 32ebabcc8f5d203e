using UnityEngine;
using System.Collections;

// The assignments list of the assignments panel: one item per assignment, and the code of the one the player opened.
public class Assignments
{
	private static string s_szCodeAccepted = string.Empty;

	public static string Getcodeaccepted()
	{
		return s_szCodeAccepted;
	}

	public static void Setcodeaccepted(string code)
	{
		s_szCodeAccepted = code;
	}

	// An item under the parent at the position, showing the assignment; a tap on it opens the assignment's initiate popup.
	public GameObject CreateAssignmentsItem(GameObject parent, Vector3 position, Assignment assignment, Object prefab)
	{
		AssignmentsStructData data = assignment.data;
		GameObject item = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject("AssignmentItem");
		item.name = data.code;
		item.transform.parent = parent.transform;
		item.transform.localPosition = position;
		item.transform.localScale = Vector3.one;

		Transform label = item.transform.FindChild("Text_Objective");
		if (label != null && label.GetComponent<UILabel>() != null)
		{
			label.GetComponent<UILabel>().text = data.objective;
		}
		Transform done = item.transform.FindChild("Completed");
		if (done != null)
		{
			done.gameObject.SetActive(assignment.isCompleted || data.isCompleted || AssignmentManager.GetSharedInstance().m_pszCompletedAssignments.Contains(data.code));
		}

		UIButton button = item.GetComponent<UIButton>();
		if (button != null)
		{
			string code = data.code;
			button.onClick.Add(new EventDelegate(() => OnClickAssignment(code)));
		}
		return item;
	}

	public static void OnClickAssignment(string code)
	{
		s_szCodeAccepted = code;
		Hashtable values = new Hashtable();
		values.Add("code", code);
		values.Add("isCompleted", AssignmentManager.GetSharedInstance().m_pszCompletedAssignments.Contains(code));
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_INITIATE_PANEL_ENABLE, values);
	}
}
