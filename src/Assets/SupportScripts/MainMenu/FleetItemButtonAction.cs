/*
 * Toggles one fleet list entry in or out of the shared invite selection,
 * FleetScreenAction.userFBIdIndexes, keyed by index.
 */
using UnityEngine;

public class FleetItemButtonAction : MonoBehaviour {

	public string id;
	public int index;

	public void OnClickInviteButton()
	{
		// The first click adds the index and colors the button green. A second click removes it
		// and restores white.
		if(FleetScreenAction.userFBIdIndexes.Contains(index) == false)
		{
			FleetScreenAction.userFBIdIndexes.Add(index);
			this.transform.FindChild("InviteButton").GetComponent<UIButton>().defaultColor = Color.green;
			this.transform.FindChild("InviteButton").GetComponent<UIButton>().UpdateColor(true);
			Debug.Log("Add User Index: , instance id : " + FleetScreenAction.getSharedInstance().GetInstanceID() + 
			          ", " + index + " Count: " + FleetScreenAction.userFBIdIndexes.Count + " Id: " + id);
		}
		else
		{
			FleetScreenAction.userFBIdIndexes.Remove(index);
			this.transform.FindChild("InviteButton").GetComponent<UIButton>().defaultColor = Color.white;
			this.transform.FindChild("InviteButton").GetComponent<UIButton>().UpdateColor(true);
			Debug.Log("Remove User Index: " + index + " Id: " + id);
		}
	}
}
