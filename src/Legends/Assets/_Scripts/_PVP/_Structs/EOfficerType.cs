// A PvP officer card's type, parsed by name from the table's "type" key.
public enum EOfficerType
{
	/// <summary>
	/// Renaming a member breaks data that names it, and the lower case is part of the name.
	/// </summary>
	officer,
	crew,
	vip,
	alien
}
