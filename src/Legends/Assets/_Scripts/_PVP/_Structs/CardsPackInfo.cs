/*
 * Builds a card pack definition from one data row. The keys label, code, categoryCode,
 * addCardsProbabilityPercent and associatedCards are required, and the other keys only override
 * defaults. Comma-separated lists are split, and each card code is resolved through
 * HashTableRetrieval into a CardsInfo. Codes that do not resolve are logged and skipped, and the
 * percentages are assigned by position to attack, repair and maneuver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Package of cards that should be grabbed when win a battle.
/// </summary>
public class CardsPackInfo {
	
	/// <summary>
	/// Stays 1 when the row has no noOfCards key.
	/// </summary>
	public int noOfCards = 1;
	public string label;
	public string code;
	public string categoryCode;
	public string description;
	public List<CardsInfo> associatedCards;
	public List<CardsInfo> specialCards;
	public string[] Cards;
	public string[] specialCardsCodes;
	public int probabilityPercentage;
	public string[] cardsPerPurchase;
	public string[] cardLevels;
	public string[] cardsPercentages;
	public int attackCardsPercentage;
	public int repairCardsPercentage;
	public int maneuverCardsPercentage;

	public CardsPackInfo(Hashtable loadData)
	{
		char[] delimiter = { ',' };
		
		label = loadData["label"].ToString();
		code = loadData["code"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		// A missing required key makes the Hashtable indexer return null, so ToString throws, and
		// a non-integer value makes int.Parse throw.
		probabilityPercentage = int.Parse(loadData["addCardsProbabilityPercent"].ToString());
		
		if (loadData.Contains("noOfCards"))
		{
			noOfCards = int.Parse(loadData["noOfCards"].ToString());
		}
		
		if (loadData.Contains("description"))
		{
			description = loadData["description"].ToString();
		}
		if (loadData.Contains("cardsPerPurchase"))
		{
			cardsPerPurchase = loadData["cardsPerPurchase"].ToString().Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
		}
		
		if (loadData.Contains("cardLevels"))
        {
            cardLevels = loadData["cardLevels"].ToString().Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
        }
        if (loadData.Contains("cardsPercentage"))
        {
            cardsPercentages = loadData["cardsPercentage"].ToString().Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
        }
        // For example, "30,50" gives attack 30, repair 50 and maneuver 0. Values after the third
        // are ignored, and unset percentages stay 0.
        if (cardsPercentages != null)
        {
            if (cardsPercentages.Length == 1)
            {
                attackCardsPercentage = int.Parse(cardsPercentages[0]);
            }
            else if (cardsPercentages.Length == 2)
            {
                attackCardsPercentage = int.Parse(cardsPercentages[0]);
                repairCardsPercentage = int.Parse(cardsPercentages[1]);
            }
            else if (cardsPercentages.Length >= 3)
            {
                attackCardsPercentage = int.Parse(cardsPercentages[0]);
                repairCardsPercentage = int.Parse(cardsPercentages[1]);
                maneuverCardsPercentage = int.Parse(cardsPercentages[2]);
            }
        }
		
		associatedCards = new List<CardsInfo>();
		// RemoveEmptyEntries drops blanks, so "a,,b" yields two codes. Cards keeps every raw code,
		// including those that later fail to resolve.
		Cards = loadData["associatedCards"].ToString().Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
		for (int j = 0; j < Cards.Length; j++) 
		{
			Hashtable h1 = HashTableRetrieval.GetHashTableFromStringCode(Cards[j]);
			if(h1 != null)
			{
				associatedCards.Add(new CardsInfo(h1));
			}
			else
			{
				Debug.Log("Not avaiable card = " + Cards[j]);
			}
		}

		specialCards = new List<CardsInfo>();
		if(loadData.Contains("additionalCards"))
		{
			// This split keeps empty entries, so a trailing comma passes an empty code to the
			// lookup.
			specialCardsCodes = loadData["additionalCards"].ToString().Split(new char[]{','});
		}

		// Without an additionalCards key, the codes stay null and specialCards stays an empty
		// list.
		if(specialCardsCodes != null)
		{
			for (int j = 0; j < specialCardsCodes.Length; j++) 
			{
				Hashtable h1 = HashTableRetrieval.GetHashTableFromStringCode(specialCardsCodes[j]);
				if(h1 != null)
				{
					specialCards.Add(new CardsInfo(h1));
				}
				else
				{
					Debug.Log("Special card Not avaiable = " + specialCardsCodes[j]);
				}
			}
		}
	}
}
