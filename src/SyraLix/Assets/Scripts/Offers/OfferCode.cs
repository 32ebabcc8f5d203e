// The offer sub-types (Offer.m_offerSubType) that OfferManager treats apart.
public enum OfferCode
{
	POST_VICTORY_OFFER = 1
}
