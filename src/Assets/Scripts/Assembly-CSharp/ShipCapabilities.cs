/*
 * Maps one capability record from a hashtable into typed fields. Every key except is_default and
 * images must be present, and numeric keys must hold whole integers.
 */
using System.Collections;
using UnityEngine;
public class ShipCapabilities
{
	public int earning;

	public bool is_default;

	public string type;

	public string ispercentage;

	public string earningType;

	public string requirement;

	public string categoryCode;

	public string label;

	public string code;

	public int powerIcon;

	public ArrayList images;
 
	public int duration;

	public string description;

	public int roomLevelRequirement;

	public ShipCapabilities(Hashtable loadData)
	{
		this.earning = int.Parse(loadData["earning"].ToString());
		// True only when the value parses to exactly 1; a missing or empty value gives false.
		this.is_default = (loadData["is_default"] != null && loadData["is_default"].ToString().Length > 0 && int.Parse(loadData["is_default"].ToString()) == 1);
		this.type = loadData["type"].ToString();
		this.ispercentage = loadData["ispercentage"].ToString();
		this.earningType = loadData["earningtype"].ToString();
		this.requirement = loadData["requirement"].ToString();
		this.categoryCode = loadData["categoryCode"].ToString();
		this.label = loadData["label"].ToString();
		this.code = loadData["code"].ToString();
		this.powerIcon = int.Parse(loadData["powerIcon"].ToString());
		// The as cast leaves images null, without throwing, when the value is missing or is not an
		// ArrayList.
		this.images = (loadData["images"] as ArrayList);
		this.duration = int.Parse(loadData["duration"].ToString());
		this.description = loadData["description"].ToString();
		this.roomLevelRequirement = int.Parse(loadData["roomLevelRequirement"].ToString());
	}
}
