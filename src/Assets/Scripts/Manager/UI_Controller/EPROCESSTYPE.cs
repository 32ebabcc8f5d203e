// What an officer is busy with (OfficerInfo.currentProcessType).
public enum EPROCESSTYPE
{
	kNone = 0,
	kStarFleetAcademy,
	kHealing,
	kMission,
	kAssignment
}
