using UnityEngine;
using System;
using System.Collections;

// One announcement or offer of the server's announcement list, as OfferManager keeps and shows it.
// A struct: OfferManager writes into its never-assigned default one (m_alertType = -1 means "no offer").
public struct Offer
{
	public string m_offerId;
	public int m_offerSubType;
	public int m_alertType;
	public string m_offerTitle;
	public string m_offerDescription;
	public string m_ipadImageURL;
	public bool m_isFreeReward;
	public Hashtable m_incomeDetail;

	// Fills the offer from one entry of the server's "offers" list.
	public void updateOfferDetailsWithInfo(Hashtable offerInfo)
	{
		m_offerId = Utility.GetString(offerInfo, "offerId");
		m_offerSubType = Utility.GetInt(offerInfo, "offerSubType", 0);
		m_alertType = Utility.GetInt(offerInfo, "alertType", 0);
		m_offerTitle = Utility.GetString(offerInfo, "title");
		m_offerDescription = Utility.GetString(offerInfo, "description");
		m_ipadImageURL = Utility.GetString(offerInfo, "ipadImageURL");
		m_isFreeReward = Utility.BoolOf(offerInfo["isFreeReward"]);
		m_incomeDetail = offerInfo["income"] as Hashtable ?? new Hashtable();
	}
}
