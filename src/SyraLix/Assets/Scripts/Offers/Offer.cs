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
		m_offerId = ReadString(offerInfo, "offerId", "id");
		m_offerSubType = ReadInt(offerInfo, "offerSubType", "subType", 0);
		m_alertType = ReadInt(offerInfo, "alertType", "type", 0);
		m_offerTitle = ReadString(offerInfo, "title", "offerTitle");
		m_offerDescription = ReadString(offerInfo, "description", "offerDescription");
		m_ipadImageURL = ReadString(offerInfo, "ipadImageURL", "imageURL");
		string free = ReadString(offerInfo, "isFreeReward", "freeReward");
		m_isFreeReward = free == "1" || free.Equals("true", StringComparison.OrdinalIgnoreCase);
		m_incomeDetail = offerInfo["income"] as Hashtable;
		if (m_incomeDetail == null)
		{
			m_incomeDetail = offerInfo["incomeDetail"] as Hashtable;
		}
		if (m_incomeDetail == null)
		{
			m_incomeDetail = new Hashtable();
		}
	}

	private static string ReadString(Hashtable info, string key, string otherKey)
	{
		object value = info.ContainsKey(key) ? info[key] : info[otherKey];
		return value == null ? string.Empty : value.ToString();
	}

	private static int ReadInt(Hashtable info, string key, string otherKey, int missing)
	{
		int value;
		return int.TryParse(ReadString(info, key, otherKey), out value) ? value : missing;
	}
}
