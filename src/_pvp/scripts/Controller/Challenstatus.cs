/// <summary>
/// The status of a PvP event (Challenge).
/// </summary>
public enum Challenstatus
{
	Startsin,
	Started,
	Expired,
	Completed,
	CommingSoon,
	Default,
}
