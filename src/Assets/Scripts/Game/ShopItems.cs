/*
 * Builds shop sorting records from a Hashtable of loaded data and defines a serializable card slot
 * holder. Sorting calls ToString on the required keys, so a missing key throws; sorttype and level
 * fall back to 0 when absent.
 */
using System.Collections; 
using System;
using UnityEngine;


public struct Sorting
{
	public string categoryCode;
	public string code;
	public string label;
	public string name;
	public string actionType;
	public string groupType;
	public string category;
	public string subCategory;
	public int sortType;
	public int levelNumber;


    public Sorting(Hashtable _loadData)
    {
        categoryCode = _loadData["categoryCode"].ToString();
        code = _loadData["code"].ToString();
        label = _loadData["label"].ToString();
        name = _loadData["name"].ToString();
        actionType = _loadData["actionType"].ToString();
        groupType = _loadData["groupType"].ToString();
        category = _loadData["category"].ToString();
        // Reads the lowercase key subcategory, unlike the camel-case keys above.
        subCategory = _loadData["subcategory"].ToString();
		sortType = 0;
		if(_loadData.Contains("sorttype")){
			// int.Parse throws on non-numeric text, so a present but malformed sorttype stops
			// construction.
			sortType = int.Parse(_loadData["sorttype"].ToString());
		}
		
		//optional paramter
		levelNumber = 0;
		if(_loadData.Contains("level")){
			levelNumber = int.Parse(_loadData["level"].ToString());
		}
    }
}

[Serializable]
public class CardsSlots
{
    public CardsInfo.CardType cardtype;
    public int cardlevel;
    public GameObject card;
    public CardsInfo CardsInfo;
    /// <summary>
    /// The true initializer applies only outside this constructor, which always sets the flag from
    /// its argument.
    /// </summary>
    public bool Isempty = true;
    public CardsSlots(CardsInfo.CardType _type, int _level, bool _isempty)
    {
        cardtype = _type;
        cardlevel = _level;
        Isempty = _isempty;
    }
}
