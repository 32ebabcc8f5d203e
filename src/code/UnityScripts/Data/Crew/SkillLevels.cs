/*
 * Loads a skill-level entity's four integer skill scores and identifying fields from a Hashtable.
 */
using UnityEngine;
using System.Collections;

public struct SkillLevels
{
	public int Combat;
	public int Diplomacy;
	public int Engineering;
	public int Science;
	public string categoryCode;
	public string code;
	public string label;
	public ArrayList images;

	public SkillLevels(Hashtable loadData)
	{
		// All eight keys are read without a presence check. Skill values must be integer strings.
		Combat = int.Parse(loadData["Combat"].ToString());
		Diplomacy = int.Parse(loadData["Diplomacy"].ToString());
		Engineering = int.Parse(loadData["Engineering"].ToString());
		Science = int.Parse(loadData["Science"].ToString());
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		label = loadData["label"].ToString();
		images = (ArrayList)loadData["images"];
	}
}
