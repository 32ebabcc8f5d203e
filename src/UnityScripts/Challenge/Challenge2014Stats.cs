/*
 * Turns one loaded Hashtable of challenge settings into a value struct. The integer settings are
 * read with int.Parse on each entry's string form. Five cube-production ranges are built as
 * UnityEngine RangeAttribute objects from "min-max" strings. Every key is required: a missing
 * entry throws NullReferenceException at ToString, and a malformed number throws FormatException.
 */
using UnityEngine;
using System.Collections;

public struct Challenge2014Stats {
	
	
	public RangeAttribute farAboveLevelsCubesProductionRange;
	public RangeAttribute aboveLevelCubesProductionRange;
	public RangeAttribute averageLevelCubesProductionRange;
	public RangeAttribute belowLevelCubesProductionRange;
	public RangeAttribute farBelowLevelCubesProductionRange;

	public int iconExpireTime;

	public int secondAbilityAttackPercentage;
	public int secondAbilityRepairPercentage;

	public int thirdAbilityAttackPercentage;
	public int thirdAbilityRepairPercentage;

	public int ChallengeEnergyPurchaseCost;
	public int ChallengeEnergyPurchaseAmount;

	public Challenge2014Stats(Hashtable loadData)
	{
		iconExpireTime = int.Parse(loadData["iconExpireTime"].ToString());


		// The attack and repair percentages are parsed from the same key, so each pair always
		// holds the same value.
		secondAbilityAttackPercentage = int.Parse(loadData["2nd Threshold"].ToString());
		secondAbilityRepairPercentage = int.Parse(loadData["2nd Threshold"].ToString());


		thirdAbilityAttackPercentage = int.Parse(loadData["3rd Threshold"].ToString());
		thirdAbilityRepairPercentage = int.Parse(loadData["3rd Threshold"].ToString());


		ChallengeEnergyPurchaseCost = int.Parse(loadData["ChallengeEnergyPurchaseCost"].ToString());
		ChallengeEnergyPurchaseAmount = int.Parse(loadData["ChallengeEnergyPurchaseAmount"].ToString());

		// Split on '-' puts the minimum first and the maximum second, so "2-5" becomes
		// RangeAttribute(2, 5). A value with no '-' gives one element and throws when index 1 is
		// read. The keys are used exactly as spelled, and some differ from the field names.
		string[] rangeValues = loadData["farAboveLevelCubeProductionRange"].ToString().Split('-');		
		farAboveLevelsCubesProductionRange = new RangeAttribute(float.Parse(rangeValues[0]), float.Parse(rangeValues[1]));

		rangeValues = loadData["aboveLevelCubesProductionRange"].ToString().Split('-');
		aboveLevelCubesProductionRange = new RangeAttribute(float.Parse(rangeValues[0]), float.Parse(rangeValues[1]));

		rangeValues = loadData["averageLevelCubesProductionRange"].ToString().Split('-');
		averageLevelCubesProductionRange = new RangeAttribute(float.Parse(rangeValues[0]), float.Parse(rangeValues[1]));

		rangeValues = loadData["belowLevelCubesProductionRange"].ToString().Split('-');
		belowLevelCubesProductionRange = new RangeAttribute(float.Parse(rangeValues[0]), float.Parse(rangeValues[1]));

		rangeValues = loadData["farBelowLevelCubeProductionRange"].ToString().Split('-');
		farBelowLevelCubesProductionRange = new RangeAttribute(float.Parse(rangeValues[0]), float.Parse(rangeValues[1]));

	}
}
