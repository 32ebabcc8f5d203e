/// <summary>
/// Video offer states for free and premium users; None means none.
/// </summary>
public enum EVidStatus
{
	None,
	FreeUser_PlayVideo,
	FreeUser_VideoNotAvailable,
	PremiumUser_ShowClaim,
	PremiumUser_PlayVideoOnceInLifeTime,
	VideoLimitCrossed
}
