/*
 * Holds officer data loaded from data rows. PvP_OfficerInfo parses numeric stats and the type from
 * its row, always sets classification to rare regardless of the row, and parses Ability only when
 * the "ability" text is not blank. Otherwise Ability keeps the enum's default value. assignedShip
 * starts null and is excluded from serialization. OfficerClassification parses its classification
 * from the lowercased label and adds a copy of itself to a shared static list on every
 * construction, so building the same row twice adds two entries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Officer informationr template.
/// </summary>
[Serializable]
public class PvP_OfficerInfo  {

	public string code;
	public string label;
	public string categoryCode;
	public int combatValue;
	public int diplomacyValue;
	public int scienceValue;
	public int engineeringValue;
	public EOfficerClassification classification;
	public EOfficerType type;
	[System.NonSerialized]
	public ShipsInfo assignedShip;
	public EOfficerAbility Ability;
	public int PassiveBonus;
	public string AbilityCode;
	public string AbiltyDescription;
	
	public PvP_OfficerInfo(Hashtable loadData)
	{
		code = loadData["code"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		label = loadData["label"].ToString();
		combatValue = int.Parse(loadData["combatValue"].ToString());
		diplomacyValue = int.Parse(loadData["diplomacyValue"].ToString());
		scienceValue = int.Parse(loadData["scienceValue"].ToString());
		engineeringValue = int.Parse(loadData["engineeringValue"].ToString());
		type = (EOfficerType) Enum.Parse(typeof(EOfficerType),loadData["type"].ToString());
		AbilityCode = loadData["abilityCode"].ToString();
		AbiltyDescription = loadData["abilityDescription"].ToString();
		
		classification = EOfficerClassification.rare;
		if(loadData["ability"].ToString().Trim().Length > 0)
		{
			Ability = (EOfficerAbility) Enum.Parse(typeof(EOfficerAbility),loadData["ability"].ToString());
		}
		assignedShip =  null;
	}
}

/// <summary>
/// Store the information about the type of officer(based on the rating also).
/// </summary>

public struct OfficerClassification {
	public string code;
	public string categoryCode;
	public string label;
	public EOfficerClassification classification;
	
	public static List<OfficerClassification> allClassifications = new List<OfficerClassification>();
	
	public OfficerClassification(Hashtable loadData)
	{
		code = loadData["code"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		label = loadData["label"].ToString();
		classification = (EOfficerClassification) Enum.Parse(typeof(EOfficerClassification),label.ToLower());
		// Comes last, so the copy stored in the list already has every field assigned.
		allClassifications.Add(this);
	}
	
	/// <summary>
	/// Equality looks only at classification, so entries with different codes or labels but the
	/// same classification compare equal.
	/// </summary>
	public static bool operator == (OfficerClassification x, OfficerClassification y)
	{
		return x.classification == y.classification;
	}
	
	public static bool operator != (OfficerClassification x, OfficerClassification y)
	{
		return (x == y) ? false : true;
	}
}
