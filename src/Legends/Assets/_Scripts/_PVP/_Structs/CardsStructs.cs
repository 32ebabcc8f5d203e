using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

///<summary>
/// Provide a template for a card. New cards are loaded into this structure.
///</summary>
[Serializable]
public class CardsInfo {

	/// <summary>
	/// Parsed by name from "classification", and Enum.Parse is case-sensitive here, so the data
	/// must spell a member exactly.
	/// </summary>
	public enum CardType{
		Attack,
		Repair,
		Defense,
		AllDefence,
		All,
		None,
	}
	
	/// <summary>
	/// Parsed from a number: 0 HitPoints, 1 Shields, 2 All. A cast from int does not check the
	/// range.
	/// </summary>
	public enum TargetAttribute{
		HitPoints,
		Shields,
		All,
	}

	//DataBase properties
	public string code;
	public string label;
	public string categoryCode;
	public CardType cardAttacktype;    //defines the  whether the card is a attack card, repair card, defense card or alldefence card
	public TargetAttribute targetAttribute; 
	[System.NonSerialized]
	public ShipsInfo currentship = null;
	public int BaseDamage;		// Amount of damage that are going to be applied to the opposite card
	public string uniqueID;
	public int BaseRepair;// Amount of points that might repair to friendly ship
	public string lives;			// No. of times the card can be damaged before destroys.
	public int currentlife;
	public int secondaryDamage;
	public int OfficersBonus;
	public int cardLevel;
	public bool IsRepeatable; // can the card usage multipled more than time the time.
	public bool AllShips;
	public bool IncreaseOrDecreasevalue;
	public string Description;
	public int Percentange;		 // used to static amount of damage to a targeted opposite card
	public bool IsBeam;
	public int CardSlotLevelInShip;
	
	public int temp_Basedamage;
	public int temp_BaseRepair;
	public int temp_secondaryDamage;
	public int temp_Percentange;
	private int temp_life;
	
	public int secondaryAbilitityProbability;
	public int secondaryAbilityValue;
	public List<CardAbilities> secondaryAbilityProperty;
	public int secondaryAbilitynoOfTurns;
	public TargetAttribute secondaryAbilityTargetAttribute;
	public string CardColor;
	public string CardProperty;
	public bool isRare;
	public bool isFavourite;
	/// <summary>
	/// True while no officers bonus is on the live values. ApplyOfficersBonus and
	/// RemoveOfficersBonus each run only from the matching state.
	/// </summary>
	private bool AppliedOfficersBonus = true;
	public delegate void callback(params object[] args);

	//OutPut Related
	public bool CardAvailable = true; // To check whether the card is wiated for cooldowns.
	public int numberofturns = 2; //no of turns the card needs to wait until playing this card again(based on Officers bonus)
	public bool UnlimitedCard = true;
	
	/// <summary>
	/// Loads the card from the database.
	/// </summary>
	/// <param name="loadData">Load data.</param>
	public CardsInfo(Hashtable loadData)
	{
		// A null table leaves a blank card: the initializers stand (numberofturns 2, UnlimitedCard
		// true) and secondaryAbilityProperty stays null.
		if (loadData == null) 
		{
			return;
		}
		// Keys read without ContainsKey must be present, and the numeric ones must parse as int,
		// or the constructor throws.
		code = loadData["code"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		label = loadData["label"].ToString();
		cardAttacktype = (CardType)Enum.Parse(typeof(CardType), loadData["classification"].ToString());
		targetAttribute = (TargetAttribute) int.Parse(loadData["targetattribute"].ToString());
		currentship = null;
		BaseDamage = int.Parse(loadData["baseDamage"].ToString());
		BaseRepair = int.Parse(loadData["baseRepair"].ToString());
		// Every load gets a new GUID, so two cards from the same row are told apart. The copy
		// constructor keeps the source's ID.
		uniqueID = System.Guid.NewGuid().ToString();
		secondaryDamage = int.Parse(loadData["secondaryDamage"].ToString());
		cardLevel = int.Parse(loadData["cardLevel"].ToString());
		cardLevel = PVP_MainDriver.ClampMinvalue(cardLevel,1);
		IsRepeatable = loadData["isRepeatable"].ToString() == "1" ? true : false; 
		IncreaseOrDecreasevalue = loadData["increasePointsOrDecreaseDamage"].ToString() == "1" ? true : false; 
		AllShips = loadData["allShips"].ToString() == "1" ? true : false; 
		Description = loadData["description"].ToString(); 
		Percentange = int.Parse(loadData["percentageValue"].ToString());
		IsBeam = loadData["isBeam"].ToString() == "1"? true: false;

		// The temp_ fields hold the base values. Bonuses are added as percentages of them, and
		// resets go back to them.
		temp_Basedamage = BaseDamage;
		temp_BaseRepair = BaseRepair;
		temp_Percentange = Percentange;
		temp_secondaryDamage = secondaryDamage;
		
		temp_BaseRepair = BaseRepair;
		secondaryAbilitityProbability = int.Parse(loadData["secondaryPercentageProbability"].ToString());
		secondaryAbilityValue = int.Parse(loadData["damageHealValue"].ToString());
		secondaryAbilityProperty = new List<CardAbilities>();
		// A comma list of ability codes. Empty pieces, from an empty string or a trailing comma,
		// are skipped.
		string[] secondaryCode = loadData["secondaryProperty"].ToString().Split(',');
		for (int i = 0; i < secondaryCode.Length; i++) 
		{
			if(secondaryCode[i].Length>0)
			{
				secondaryAbilityProperty.Add(new CardAbilities(HashTableRetrieval.GetHashTableFromStringCode(secondaryCode[i])));
			}
		}
		
		numberofturns = int.Parse(loadData["noOfTurns"].ToString());
		secondaryAbilitynoOfTurns = int.Parse(loadData["secondaryTurnsNo"].ToString());
		secondaryAbilityTargetAttribute = (TargetAttribute) int.Parse(loadData["secondaryTargetAttribute"].ToString());
		CardColor = loadData["color"].ToString();
		CardProperty = loadData["property"].ToString();
		CardProperty.Trim();
		CardProperty.Replace("  ",string.Empty);
		
		// An attack card whose data gives 0 turns waits 100 turns instead.
		if(this.numberofturns == 0 && this.cardAttacktype == CardType.Attack)
		{
			this.numberofturns = 100;
		}
		
		// Optional keys: without israre the card is not rare, and without maxNoOfUsage currentlife
		// is 0.
		if(loadData.ContainsKey("israre"))
			isRare = loadData["israre"].ToString() == "1";
		
		if(loadData.ContainsKey("maxNoOfUsage"))
			currentlife =  int.Parse(loadData["maxNoOfUsage"].ToString());
		// 0 usages means no limit. temp_life keeps the starting count for CardReset.
		UnlimitedCard = currentlife == 0? true : false;
		temp_life =  currentlife;
	}
	
	/// <summary>
	/// Loads the card info from the provided CardsInfo struct.
	/// </summary>
	/// <param name="_struct">_struct.</param>
	public CardsInfo(CardsInfo _struct)
	{
		
		// The ability list and currentship are shared with the source, not copied. temp_ bases
		// come from the source's current values. OfficersBonus, isFavourite and CardAvailable
		// start at their defaults.
		code = _struct.code;
		categoryCode = _struct.categoryCode;
		label = _struct.label;
		cardAttacktype = _struct.cardAttacktype;
		targetAttribute = _struct.targetAttribute;
		currentship = _struct.currentship;
		BaseDamage = _struct.BaseDamage;
		BaseRepair = _struct.BaseRepair;
		uniqueID = _struct.uniqueID;
		lives = _struct.lives;
		secondaryDamage = _struct.secondaryDamage;
		cardLevel = _struct.cardLevel;
		IsRepeatable = _struct.IsRepeatable;
		Description = _struct.Description;
		Percentange = _struct.Percentange;
		AllShips = _struct.AllShips;
		IncreaseOrDecreasevalue = _struct.IncreaseOrDecreasevalue;
		IsBeam = _struct.IsBeam;
		CardSlotLevelInShip = _struct.CardSlotLevelInShip;

		temp_Basedamage = BaseDamage;
		temp_BaseRepair = BaseRepair;
		temp_Percentange = Percentange;
		temp_secondaryDamage = secondaryDamage;
		
		secondaryAbilitityProbability = _struct.secondaryAbilitityProbability;
		secondaryAbilityValue = _struct.secondaryAbilityValue;
		secondaryAbilityProperty = _struct.secondaryAbilityProperty;
		secondaryAbilitynoOfTurns = _struct.secondaryAbilitynoOfTurns;
		secondaryAbilityTargetAttribute = _struct.secondaryAbilityTargetAttribute;
		CardColor = _struct.CardColor;
		CardProperty = _struct.CardProperty;
		isRare = _struct.isRare;
		numberofturns = _struct.numberofturns;
		currentlife = _struct.currentlife;
		temp_life = _struct.temp_life;
		UnlimitedCard = _struct.UnlimitedCard;
	}
	
	
	/// <summary>
	/// Applies the per turn officers bonus.
	/// </summary>
	public void ApplyOfficersBonus()
	{
		if(AppliedOfficersBonus)
		{
			// Integer percent of the base, truncated. With OfficersBonus 15 and base damage 40 the
			// result is 40 + 600/100 = 46; with a base of 7 it adds 105/100 = 1.
			BaseRepair += (OfficersBonus * temp_BaseRepair / 100);
			BaseDamage += (OfficersBonus * temp_Basedamage / 100);
			secondaryDamage += (OfficersBonus * temp_secondaryDamage / 100);
			AppliedOfficersBonus = false;
		}
	}
	
	/// <summary>
	/// Removes the officers bonus of the current turn.
	/// </summary>
	public void RemoveOfficersBonus()
	{
		if(!AppliedOfficersBonus)
		{
			// Values go back to the temp_ bases, so anything else added since, such as a ship
			// bonus, is dropped as well.
			BaseRepair = temp_BaseRepair;
			BaseDamage = temp_Basedamage;
			secondaryDamage = temp_secondaryDamage;
			AppliedOfficersBonus = true;
		}
	}
	
	/// <summary>
	/// Empty function.This function was used in earlier stage of development but not in use right now
	/// </summary>
	public void AddCardAbility()
	{
	}
	
	/// <summary>
	/// Empty function.This function was used in earlier stage of development but not in use right now
	/// </summary>
	public void RemoveCardAbility()
	{
	}
	
	/// <summary>
	/// Resets the properties of the current card.
	/// </summary>
	public void CardReset()
	{
		// This leaves AppliedOfficersBonus as it is. If it is false, ApplyOfficersBonus does
		// nothing until RemoveOfficersBonus has run.
		BaseDamage = temp_Basedamage;
		secondaryDamage = temp_secondaryDamage;
		Percentange = temp_Percentange;
		BaseRepair = temp_BaseRepair;
		currentlife =  temp_life;
	}
	
	/// <summary>
	/// Adds the ship bonus.Please make sure the Ship bonus are only applied to the card at the start of the game.
	/// The Ship Passive bonus should be applied to the card only once.
	/// </summary>
	/// <param name="ship">Ship.</param>
    public void AddShipBonus(ShipsInfo ship)
	{
		// Attack cards take PassiveAttack on damage; every other type takes PassiveHealth on
		// repair. Each call adds again: PassiveAttack 20 on base 50 adds 10 each time.
		if(cardAttacktype == CardType.Attack)
		{
			BaseDamage += (ship.PassiveAttack * temp_Basedamage) / 100;
			secondaryDamage += (ship.PassiveAttack * temp_secondaryDamage) / 100;
		}

        else
        {
            BaseRepair += (ship.PassiveHealth * temp_BaseRepair) / 100;
        }
	}
}
