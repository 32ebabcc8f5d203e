// A planet's state on the exploration map.
public enum ESystemStatus
{
	NONE,
	PROBING_SYSTEM,
	MISSION_READY,
	MISSION_ACTIVE,
	REPORT_READY,
	COLLECT_REWARDS
}
