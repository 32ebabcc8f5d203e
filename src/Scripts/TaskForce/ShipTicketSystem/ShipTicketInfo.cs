/*
 * Builds a ship ticket record from a Hashtable of loaded data, parsing counts with int.Parse and
 * reading cost from a nested list.
 */
using UnityEngine;
using System.Collections;

public struct ShipTicketInfo 
{
	public string categoryCode;
	public string code;
	public string label;
	public string ticketLabel;
	public string linkedToGuild;
	public string ticketDescription;
	public int noOfShips;
	public int chanceOfGettingRareShips;
	public Cost cost;
	public string imageLink;

    public ShipTicketInfo(Hashtable _loadData)
    {
        categoryCode = _loadData["categoryCode"].ToString();
        code = _loadData["code"].ToString();
        chanceOfGettingRareShips = int.Parse(_loadData["chanceOfGettingRareShips"].ToString());
        label = _loadData["label"].ToString();
        ticketLabel = _loadData["ticketLabel"].ToString();
        linkedToGuild = _loadData["linkedToGuild"].ToString();
        noOfShips = int.Parse(_loadData["noOfShips"].ToString());
        ticketDescription = _loadData["ticketDescription"].ToString();
        // Cost comes from the first element of the cost ArrayList, whose own cost entry is a
        // Hashtable; without the key Cost.zero is used.
        cost = _loadData.Contains("cost") ? new Cost(((Hashtable)((ArrayList)_loadData["cost"])[0])["cost"] as Hashtable) : Cost.zero;

        // Both start empty, so imageLink stays empty when the key is missing or has no hyphen.
        string imageLinkString = imageLink = string.Empty;
        if (_loadData.Contains("imageLink"))
            imageLinkString = _loadData["imageLink"].ToString();

        // Only the part after the first hyphen and before any second is kept: a-b-c gives b.
        string[] splitWord = imageLinkString.Split(new char[] { '-' });

            if (splitWord != null && splitWord.Length > 1)
                imageLink = splitWord[1];
    }
}
