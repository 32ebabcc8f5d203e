using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// One officer row of the mission popup: the item made from the MissionOfficerItem prefab under the popup's officer grid,
// the officer it shows, whether it can be picked (not busy, sick or training) and what picking it adds to the mission's chances.
public class MissionOfficers
{
	public GameObject infoItem;
	public Collider m_InfoButtonCollider;
	public bool m_bSelected = false;
	public bool m_CanSelect = true;
	public int _successChance;
	public int _dangerChance;

	private OfficerInfo m_OfficerInfo;
	private MissionInfo m_MissionInfo;

	public MissionOfficers(MissionInfo missionInfo, GameObject panelMissionInfo, Vector3 position, OfficerInfo officer, Object itemPrefab,
	                       bool isBusy = false, bool isSick = false, bool isInTraining = false)
	{
		m_MissionInfo = missionInfo;
		m_OfficerInfo = officer;
		m_CanSelect = !isBusy && !isSick && !isInTraining;

		infoItem = itemPrefab != null ? (GameObject)Object.Instantiate(itemPrefab) : new GameObject("MissionOfficerItem");
		infoItem.name = officer.code;
		Transform grid = panelMissionInfo.transform.FindChild("OfficersGrid");
		infoItem.transform.parent = grid != null ? grid : panelMissionInfo.transform;
		infoItem.transform.localPosition = position;
		infoItem.transform.localScale = Vector3.one;

		SetLabel(infoItem.transform, "Text_Name", officer.label);
		SetLabel(infoItem.transform, "Text_Rank", officer.GetOfficerRankString());
		Transform selection = infoItem.transform.FindChild("Selection_Enable");
		if (selection != null)
		{
			selection.GetComponent<UISprite>().enabled = false;
		}
		string state = isBusy ? "ON MISSION" : (isSick ? "SICK" : (isInTraining ? "IN TRAINING" : "UNASSIGNED"));
		SetLabel(infoItem.transform, "Text_Selection", state);
		Transform infoButton = infoItem.transform.FindChild("Button_Info");
		m_InfoButtonCollider = infoButton != null ? infoButton.GetComponent<Collider>() : null;

		_successChance = SkillFor(officer, missionInfo.skillType) * 100 / Mathf.Max(1, missionInfo.successSkillThreshold)
		               + TraitBonus(officer, missionInfo.successChanceModifierTrait);
		_dangerChance = -TraitBonus(officer, missionInfo.dangerChanceModifierTrait);
		SetLabel(infoItem.transform, "Text_Success", "+" + _successChance + "%");
	}

	// Sets the text of the named child label, if the item has that child.
	private static void SetLabel(Transform root, string childName, string text)
	{
		Transform child = root.FindChild(childName);
		if (child != null)
		{
			child.GetComponent<UILabel>().text = text;
		}
	}

	public OfficerInfo GetAvatar()
	{
		return m_OfficerInfo;
	}

	public MissionInfo GetMissionInfo()
	{
		return m_MissionInfo;
	}

	// The officer's points in the mission's skill.
	public static int SkillFor(OfficerInfo officer, string skillType)
	{
		switch (skillType)
		{
		case "Science":
			return officer.Science;
		case "Engineering":
			return officer.Engineering;
		case "Combat":
			return officer.Combat;
		case "Diplomacy":
			return officer.Diplomacy;
		}
		return 0;
	}

	// The earning of each of the officer's traits that the mission lists as a modifier.
	public static int TraitBonus(OfficerInfo officer, List<OfficerTraits> modifiers)
	{
		int bonus = 0;
		if (officer.officerTraits == null || modifiers == null)
		{
			return bonus;
		}
		foreach (OfficerTraits trait in officer.officerTraits)
		{
			foreach (OfficerTraits modifier in modifiers)
			{
				if (trait.code == modifier.code)
				{
					bonus += modifier.earning;
				}
			}
		}
		return bonus;
	}
}
