// Officer attribute values as the data stores them: gender type 1 is male, 0.
public static class OfficerAttributeType
{
	/// <summary>
	/// A stored gender value of 1 is read as the male avatar gender.
	/// </summary>
	public const EAvatarGender OFFICER_GENDER_TYPE_1 = EAvatarGender.male;
}
