// The eight ranks in the order of their codes oc66 to oc73.
public enum EOfficerRank
{
	captain = 0,
	firstofficer = 1,
	helmsman = 2,
	comm = 3,
	medical = 4,
	engineer = 5,
	counselor = 6,
	security = 7,
	commanded = 8,
	MAX_RANKS = 9,
	crew = 10,
	NONE = 11,
	none = 11
}
