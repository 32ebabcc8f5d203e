/// <summary>
/// A touch's phase as TouchManager reports it; NONE means none.
/// </summary>
public enum TouchPhaseEnum
{
	NONE = -1,
	BEGAN,
	STATIONARY,
	MOVED,
	ENDED
}
