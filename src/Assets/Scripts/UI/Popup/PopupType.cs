/// <summary>
/// Popup kinds: NONE is -1, so MissionStart counts from 0, MissionSuccess 1, MissionFailure 2.
/// </summary>
public enum PopupType
{
	NONE = -1,
	MissionStart,
	MissionSuccess,
	MissionFailure
}
