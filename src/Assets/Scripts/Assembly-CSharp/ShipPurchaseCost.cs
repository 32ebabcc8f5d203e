/*
 * Converts one level's cost record into Cost values and three ordered upgrade lists. Each single
 * field falls back to a parameterless Cost when its key is absent. Each list starts with a base
 * entry and then appends the numbered entries 1 to 4 in order, skipping any that are missing.
 */
using System.Collections;
using System.Collections.Generic;
public struct ShipPurchaseCost
{
	public Cost cost;
	
	public Cost income;
	
	public int levelId;
	
	public Cost recurring;

	public Cost thresholdPoint;

	public Cost buildingDuration;
	
	public Cost resale;
	
	public Cost unlock;
	
	public List<Cost> Upgrade;
	
	public List<Cost> UpgradeRc;

	public List<Cost> UpgradeC;
	
	/// <summary>
	/// Only level_id is required. Every other value that is present must be a Hashtable, or the
	/// cast throws InvalidCastException.
	/// </summary>
	public ShipPurchaseCost(Hashtable loadDataCost)
	{
		// The lists are created before the Add calls below, which would otherwise run against null
		// lists.
		Upgrade = new List<Cost>();
		UpgradeRc = new List<Cost>();
		UpgradeC = new List<Cost>();
		this.levelId = int.Parse(loadDataCost["level_id"].ToString());
		if(loadDataCost.ContainsKey("cost"))
		{
			this.cost = new Cost((Hashtable) loadDataCost["cost"]);
		}
		else
		{
			this.cost = new Cost();
		}
		
		if(loadDataCost.ContainsKey("income"))
		{
			this.income = new Cost((Hashtable) loadDataCost["income"]);
		}
		else
		{
			this.income = new Cost();
		}
		
		// The field reads "recurringIncome", while UpgradeRc below starts from the separate
		// "recurring" key.
		if(loadDataCost.ContainsKey("recurringIncome"))
		{
			this.recurring = new Cost((Hashtable) loadDataCost["recurringIncome"]);
		}
		else
		{
			this.recurring = new Cost();
		}

		if(loadDataCost.ContainsKey("thresholdPoint"))
		{
			this.thresholdPoint = new Cost((Hashtable) loadDataCost["thresholdPoint"]);
		}
		else
		{
			this.thresholdPoint = new Cost();
		}

		if(loadDataCost.ContainsKey("buildingDuration"))
		{
			this.buildingDuration = new Cost((Hashtable) loadDataCost["buildingDuration"]);
		}
		else
		{
			this.buildingDuration = new Cost();
		}
		
		if(loadDataCost.ContainsKey("resale"))
		{
			this.resale = new Cost((Hashtable) loadDataCost["resale"]);
		}
		else
		{
			this.resale = new Cost();
		}
		
		if(loadDataCost.ContainsKey("unlock"))
		{
			this.unlock = new Cost((Hashtable) loadDataCost["unlock"]);
		}
		else
		{
			this.unlock = new Cost();
		}
		
		// Index 0 of Upgrade is the income entry, not the cost entry. Missing keys leave no gap:
		// with income, upgrade1 and upgrade3 present, upgrade3 sits at index 2.
		if(loadDataCost.ContainsKey("income"))
		{
			this.Upgrade.Add(new Cost((Hashtable) loadDataCost["income"]));
		}
		
		if(loadDataCost.ContainsKey("upgrade1"))
		{
			this.Upgrade.Add(new Cost((Hashtable) loadDataCost["upgrade1"]));
		}
		if(loadDataCost.ContainsKey("upgrade2"))
		{
			this.Upgrade.Add(new Cost((Hashtable) loadDataCost["upgrade2"]));
		}
		if(loadDataCost.ContainsKey("upgrade3"))
		{
			this.Upgrade.Add(new Cost((Hashtable) loadDataCost["upgrade3"]));
		}
		if(loadDataCost.ContainsKey("upgrade4"))
		{
			this.Upgrade.Add(new Cost((Hashtable) loadDataCost["upgrade4"]));
		}
		
		// UpgradeC follows the same pattern but starts from the base "cost" entry.
		if(loadDataCost.ContainsKey("cost"))
		{
			this.UpgradeC.Add(new Cost((Hashtable) loadDataCost["cost"]));
		}
		if(loadDataCost.ContainsKey("upgradec1"))
		{
			this.UpgradeC.Add(new Cost((Hashtable) loadDataCost["upgradec1"]));
		}
		if(loadDataCost.ContainsKey("upgradec2"))
		{
			this.UpgradeC.Add(new Cost((Hashtable) loadDataCost["upgradec2"]));
		}
		if(loadDataCost.ContainsKey("upgradec3"))
		{
			this.UpgradeC.Add(new Cost((Hashtable) loadDataCost["upgradec3"]));
		}
		if(loadDataCost.ContainsKey("upgradec4"))
		{
			this.UpgradeC.Add(new Cost((Hashtable) loadDataCost["upgradec4"]));
		}

		// This list is keyed by "recurring", not "recurringIncome", so a record holding only the
		// latter leaves this list without a base entry.
		if(loadDataCost.ContainsKey("recurring"))
		{
			this.UpgradeRc.Add(new Cost((Hashtable) loadDataCost["recurring"]));
		}
		if(loadDataCost.ContainsKey("upgraderc1"))
		{
			this.UpgradeRc.Add(new Cost((Hashtable) loadDataCost["upgraderc1"]));
		}
		if(loadDataCost.ContainsKey("upgraderc2"))
		{
			this.UpgradeRc.Add(new Cost((Hashtable) loadDataCost["upgraderc2"]));
		}
		if(loadDataCost.ContainsKey("upgraderc3"))
		{
			this.UpgradeRc.Add(new Cost((Hashtable) loadDataCost["upgraderc3"]));
		}
		if(loadDataCost.ContainsKey("upgraderc4"))
		{
			this.UpgradeRc.Add(new Cost((Hashtable) loadDataCost["upgraderc4"]));
		}
	}
}
