// The mission popups by the names the research screen gives them: the same values as Mission.PopUpType
// (the available missions popup is the mission start popup).
public static class E_MISSION_INFO_POPUP_TYPE
{
	public const Mission.PopUpType NONE = Mission.PopUpType.NONE;
	public const Mission.PopUpType CHARACTER_SELECT_POPUP = Mission.PopUpType.Mission_CharacterSelect;
	public const Mission.PopUpType AVAILABLE_MISSIONS_POPUP = Mission.PopUpType.Mission_Start;
	public const Mission.PopUpType MISSION_FAIL_POPUP = Mission.PopUpType.Mission_Fail;
}
