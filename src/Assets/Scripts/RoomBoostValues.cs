using UnityEngine;
using System.Collections;

// RoomCostHelper's speed-up prices (minutes of waiting that one dilithium buys, per kind of wait) come from the master
// values, under the keys named after RoomCostHelper's fields without "g_S": boostMinperDC_Exploration, ..._HolodeckUnlockCost.
public static class RoomBoostValues
{
	// Sets every price the master values name; an absent key leaves its price as it was.
	public static void LoadFromMasterValues(Hashtable masterValues)
	{
		if (masterValues == null)
		{
			return;
		}
		RoomCostHelper.g_SboostMinperDC_Exploration = Read(masterValues, "boostMinperDC_Exploration", RoomCostHelper.g_SboostMinperDC_Exploration);
		RoomCostHelper.g_SboostMinperDC_InjuredOfficer = Read(masterValues, "boostMinperDC_InjuredOfficer", RoomCostHelper.g_SboostMinperDC_InjuredOfficer);
		RoomCostHelper.g_SboostMinperDC_Mission = Read(masterValues, "boostMinperDC_Mission", RoomCostHelper.g_SboostMinperDC_Mission);
		RoomCostHelper.g_SboostMinperDC_Repair = Read(masterValues, "boostMinperDC_Repair", RoomCostHelper.g_SboostMinperDC_Repair);
		RoomCostHelper.g_SboostMinperDC_Upgrade = Read(masterValues, "boostMinperDC_Upgrade", RoomCostHelper.g_SboostMinperDC_Upgrade);
		RoomCostHelper.g_SboostMinperDC_Build = Read(masterValues, "boostMinperDC_Build", RoomCostHelper.g_SboostMinperDC_Build);
		RoomCostHelper.g_SboostMinperDC_SickCrew = Read(masterValues, "boostMinperDC_SickCrew", RoomCostHelper.g_SboostMinperDC_SickCrew);
		RoomCostHelper.g_SboostMinperDC_Story = Read(masterValues, "boostMinperDC_Story", RoomCostHelper.g_SboostMinperDC_Story);
		RoomCostHelper.g_SboostMinperDC_OfficerTraining = Read(masterValues, "boostMinperDC_OfficerTraining", RoomCostHelper.g_SboostMinperDC_OfficerTraining);
		RoomCostHelper.g_SboostMinperDC_HolodeckUnlockCost = Read(masterValues, "boostMinperDC_HolodeckUnlockCost", RoomCostHelper.g_SboostMinperDC_HolodeckUnlockCost);
	}

	private static string Read(Hashtable masterValues, string key, string current)
	{
		return masterValues.ContainsKey(key) && masterValues[key] != null ? masterValues[key].ToString().Trim() : current;
	}
}
