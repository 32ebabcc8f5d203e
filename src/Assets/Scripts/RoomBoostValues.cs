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
		RoomCostHelper.g_SboostMinperDC_Exploration = Utility.GetString(masterValues, "boostMinperDC_Exploration", RoomCostHelper.g_SboostMinperDC_Exploration);
		RoomCostHelper.g_SboostMinperDC_InjuredOfficer = Utility.GetString(masterValues, "boostMinperDC_InjuredOfficer", RoomCostHelper.g_SboostMinperDC_InjuredOfficer);
		RoomCostHelper.g_SboostMinperDC_Mission = Utility.GetString(masterValues, "boostMinperDC_Mission", RoomCostHelper.g_SboostMinperDC_Mission);
		RoomCostHelper.g_SboostMinperDC_Repair = Utility.GetString(masterValues, "boostMinperDC_Repair", RoomCostHelper.g_SboostMinperDC_Repair);
		RoomCostHelper.g_SboostMinperDC_Upgrade = Utility.GetString(masterValues, "boostMinperDC_Upgrade", RoomCostHelper.g_SboostMinperDC_Upgrade);
		RoomCostHelper.g_SboostMinperDC_Build = Utility.GetString(masterValues, "boostMinperDC_Build", RoomCostHelper.g_SboostMinperDC_Build);
		RoomCostHelper.g_SboostMinperDC_SickCrew = Utility.GetString(masterValues, "boostMinperDC_SickCrew", RoomCostHelper.g_SboostMinperDC_SickCrew);
		RoomCostHelper.g_SboostMinperDC_Story = Utility.GetString(masterValues, "boostMinperDC_Story", RoomCostHelper.g_SboostMinperDC_Story);
		RoomCostHelper.g_SboostMinperDC_OfficerTraining = Utility.GetString(masterValues, "boostMinperDC_OfficerTraining", RoomCostHelper.g_SboostMinperDC_OfficerTraining);
		RoomCostHelper.g_SboostMinperDC_HolodeckUnlockCost = Utility.GetString(masterValues, "boostMinperDC_HolodeckUnlockCost", RoomCostHelper.g_SboostMinperDC_HolodeckUnlockCost);
	}
}
