/*
 * Builds a deck from a data row. Ship codes come from associatedShips, split on commas, and
 * associatedCards is split on colons into one group per ship position. For example, "S1,S2" with
 * "c1,c2:c3" gives S1 the cards c1 and c2, and S2 the card c3. DeckName and m_Aidiffculty keep
 * their defaults and are not read from the row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Store the information about the deck.
/// </summary>
public class DecksInfo {
	public string code;
	public string categoryCode;
	public string label;
	public List<ShipsInfo> assignedShips;
	public int numberofships;
	public List<CardsInfo> associatedCards = new List<CardsInfo>();
	
	public string DeckName = "Bot";
	public AiLevel m_Aidiffculty = AiLevel.Medium;
	
	public DecksInfo(Hashtable loadData)
	{
		code = loadData["code"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		label = loadData["label"].ToString();
		assignedShips = new List<ShipsInfo>();
		string[] codes = loadData["associatedShips"].ToString().Split(new char[]{','});
		string[] cards = loadData["associatedCards"].ToString().Split(new char[]{':'});
		for (int i = 0; i < codes.Length; i++) 
		{
			if(codes[i].Length>0)
			{
				ShipsInfo ship = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode(codes[i]));
				assignedShips.Add(ship);
				// Counts only non-empty ship codes. An empty code still takes up its card group,
				// because the group is chosen by position i.
				numberofships++;
				if(i < cards.Length)
				{
					string[] cardcodes = cards[i].Split(new char[]{','});
					for (int j = 0; j < cardcodes.Length; j++) 
					{
						CardsInfo card = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode(cardcodes[j]));
						ship.associatedCard.Add(card);
					}
				}

			}
		}
	}
}
