// male is 0 and female 1: the saved data and the code compare gender with 0; the code writes the names three ways.
public enum EAvatarGender
{
	male = 0,
	female = 1,
	MALE = 0,
	FEMALE = 1,
	Male = 0,
	FeMale = 1,
	NONE = 2
}
