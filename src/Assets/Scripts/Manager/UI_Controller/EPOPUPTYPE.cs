public enum EPOPUPTYPE
{
	kTypeNone = -1,
	kTypeCharacterSelect,
	kTypeMission,
	kTypeFail
}
