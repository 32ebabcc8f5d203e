/// <summary>
/// Ad sources named here; None means no source.
/// </summary>
public enum EAdType
{
	None,
	AdColony,
	NativeX,
	UnityAds,
	Vungle
}
