/// <summary>
/// kTypeNone is -1, so kTypeMission, the first real type, is zero.
/// </summary>
public enum EPOPUPTYPE
{
	kTypeNone = -1,
	kTypeMission,
	kTypeCharacterSelect,
	kTypeFail
}
