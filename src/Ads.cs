/// <summary>
/// Contract for a video ad source: set up, play when ready, tear down.
/// </summary>
public interface Ads
{
	EAdType m_eAdType { get; }
	int noOfAdsShown { get; set; }
	void Initialize();
	bool CanPlayCurrentAd();
	void PlayVideoAd();
	void Destroy();
}
