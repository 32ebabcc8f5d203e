/// <summary>
/// Officer classifications, numbered 0 (none) to 6 (EliteVIP) in declaration order.
/// </summary>
public enum EOfficerClassification
{
	none,
	basic,
	medium,
	rare,
	NormalVIP,
	PremiumVIP,
	EliteVIP
}
