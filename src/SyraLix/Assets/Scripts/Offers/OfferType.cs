// The alert types of an announcement (Offer.m_alertType); any other type is shown as a text announcement.
public enum OfferType
{
	ANNOUNCEMENT_IMAGEALERT = 1
}
