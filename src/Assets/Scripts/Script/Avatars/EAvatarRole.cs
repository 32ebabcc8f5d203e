// What an avatar is; it decides which entity group Avatar's constructor reads (OFFICER oc110, CREW oc24, ALIEN, INDIVIDUAL_AVATAR oc90).
// The AVATAR_* names are the ones the code-string constructor picks from a code's group: the same roles under other names.
public enum EAvatarRole
{
	OFFICER = 0,
	CREW = 1,
	VIP = 2,
	INDIVIDUAL_AVATAR = 3,
	ALIEN = 4,
	NONE = 5,
	AVATAR_OFFICER_MALE = OFFICER,
	AVATAR_OFFICER_24 = CREW,
	AVATAR_OFFICE_ALIEN = ALIEN,
	AVATAR_OFFICER_FEMALE = INDIVIDUAL_AVATAR,
}
