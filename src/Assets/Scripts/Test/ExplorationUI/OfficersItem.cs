using UnityEngine;

/// <summary>
/// Reads the officer assigned to each rank once, in the constructor. SetOfficersItem shows only
/// those stored values, so a later reassignment needs a new instance.
/// </summary>
public class OfficersItem 
{
	private UILabel lbl_CaptainName;
	private UILabel lbl_CommunicationName;
	private UILabel lbl_CouncelorName;
	private UILabel lbl_enginerName;
	private UILabel lbl_HelsmanName;
	private UILabel lbl_MedicalName;
	private UILabel lbl_ScienceName;
	private UILabel lbl_SecurityName;
	private UILabel lbl_FirstOfficersName;
	
	private Avatar captain;
	private Avatar communication;
	private Avatar counselor;
	private Avatar engineer;
	private Avatar helsman;
	private Avatar medical;

	private Avatar firstmate;
	private Avatar security;
	
	
	/// <summary>
	/// Any rank may have no officer, which is why every lookup is checked for null. Nothing in this
	/// class turns the disabled colliders back on.
	/// </summary>
	public OfficersItem ()
	{
		
		captain = Avatar.GetAssignedOfficerAtRank (EOfficerRank.captain);
		//This is necessary for the Officer as it has collider on its child.
		if(captain != null)
		{
			captain.GetAvatarGameObject().collider.enabled=false;
		}
		
		communication = Avatar.GetAssignedOfficerAtRank(EOfficerRank.comm);
		//This is necessary for the Officer as it has collider on its child.
		if(communication != null)
		{
			communication.GetAvatarGameObject().collider.enabled=false;
		}
		
		counselor = Avatar.GetAssignedOfficerAtRank(EOfficerRank.counselor);
		//This is necessary for Officer as it has collider on its Child.
		if(counselor != null)
		{
			counselor.GetAvatarGameObject().collider.enabled=false;
		}
		
		engineer = Avatar.GetAssignedOfficerAtRank(EOfficerRank.engineer);
		//This is necessary for Officer as it has collider on its Child.
		if(engineer != null)
		{
			engineer.GetAvatarGameObject().collider.enabled=false;
		}
		
		helsman = Avatar.GetAssignedOfficerAtRank(EOfficerRank.helmsman);
		//This is necessary for the Officer as it has collider on its child.
		if(helsman != null)
		{
			helsman.GetAvatarGameObject().collider.enabled=false;
		}
		
		medical = Avatar.GetAssignedOfficerAtRank(EOfficerRank.medical);
		//This is necessary for the Officer as it has collider on its child.
		if(medical != null)
		{
			medical.GetAvatarGameObject().collider.enabled=false;
		}

		firstmate = Avatar.GetAssignedOfficerAtRank(EOfficerRank.firstofficer);
		//This is necessary for the Officer as it has collider on its child.
		if(firstmate != null)
		{
			firstmate.GetAvatarGameObject().collider.enabled=false;
		}

		security = Avatar.GetAssignedOfficerAtRank(EOfficerRank.security);
		//This is necessary for the Officer as it has collider on its child.
		if(security != null)
		{
			security.GetAvatarGameObject().collider.enabled=false;
		}
	}
	
	/// <summary>
	/// officerPanel must contain all eight AvatarTopShape paths, each with a UILabel, or the lookup
	/// throws. Names must match exactly, including the space in "Text_1st Officers" and the
	/// spelling "Text_Cousellor".
	/// </summary>
	public void SetOfficersItem (Transform officerPanel)
	{
		lbl_CaptainName = officerPanel.transform.FindChild ("AvatarTopShape_01/Text_Captain").GetComponent<UILabel>();

		// Only captain, comm and counselor fall back to "SELECT" when empty. The other five labels
		// keep whatever text they already had.
		if(captain != null)
		{
			// The label shows the avatar object's name after Avatar.trimOfficerName.
			lbl_CaptainName.text = Avatar.trimOfficerName(captain.GetAvatarGameObject().name);
		}
		else
		{
			lbl_CaptainName.text = "SELECT";
		}
		#region first officer

		lbl_FirstOfficersName = officerPanel.transform.FindChild ("AvatarTopShape_02/Text_1st Officers").GetComponent<UILabel>();
		
		if(firstmate != null)
		{
			lbl_FirstOfficersName.text = Avatar.trimOfficerName(firstmate.GetAvatarGameObject().name);
		}

		#endregion

		#region medical

		lbl_MedicalName = officerPanel.transform.FindChild ("AvatarTopShape_03/Text_Medical").GetComponent<UILabel>();
		
		if(medical != null)
		{
			lbl_MedicalName.text = Avatar.trimOfficerName(medical.GetAvatarGameObject().name);
		}

		#endregion

		#region Engineer
		
		lbl_enginerName = officerPanel.transform.FindChild ("AvatarTopShape_04/Text_Engineer").GetComponent<UILabel>();
		
		if(engineer != null)
		{
			lbl_enginerName.text = Avatar.trimOfficerName(engineer.GetAvatarGameObject().name);
		}

		#endregion

		#region helsman

		lbl_HelsmanName = officerPanel.transform.FindChild ("AvatarTopShape_05/Text_Helmsman").GetComponent<UILabel>();
		
		if(helsman != null)
		{
			lbl_HelsmanName.text = Avatar.trimOfficerName(helsman.GetAvatarGameObject().name);
		}

		#endregion

		#region security

		lbl_SecurityName = officerPanel.transform.FindChild ("AvatarTopShape_06/Text_Security").GetComponent<UILabel>();
		
		if(security != null)
		{
			lbl_SecurityName.text = Avatar.trimOfficerName(security.GetAvatarGameObject().name);
		}

		#endregion

		#region communiation

		lbl_CommunicationName = officerPanel.transform.FindChild ("AvatarTopShape_07/Text_Comm").GetComponent<UILabel>();
		
		if(communication != null)
		{
			lbl_CommunicationName.text = Avatar.trimOfficerName(communication.GetAvatarGameObject().name);
		}
		else
		{
			lbl_CommunicationName.text = "SELECT";
		}

		#endregion

		#region councellor
		
		lbl_CouncelorName = officerPanel.transform.FindChild ("AvatarTopShape_08/Text_Cousellor").GetComponent<UILabel>();
		
		if(counselor != null)
		{
			lbl_CouncelorName.text = Avatar.trimOfficerName(counselor.GetAvatarGameObject().name);
		}
		else
		{
			lbl_CouncelorName.text = "SELECT";
		}

		#endregion


	}
}
