/*
 * Parses a mini-game definition from a Hashtable, covering labels and movement and spawning
 * settings. It also builds a list of cost entries with the nested MiniGameCost struct, using the
 * first element of the "cost" array.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public struct MiniGame
{
	public string categoryCode;
	public string code;
	public string label;
	public List<MiniGameCost> miniGamecost;
	public int hitPoint;
	public bool absorbable;
	public string objectType;
	public string pathType;
	public string rotation;
	public int spawningRate;
	public int speed;
	
	//--structure to store cost
	public  struct MiniGameCost
	{
		public Cost recurringIncome;
		public Cost thresholdPoint;
		public Cost bonusPoints;
		
		/// <summary>
		/// Each Cost starts as new Cost(), so a missing key still leaves a value in place; the
		/// "upgrade1" entry is what fills bonusPoints.
		/// </summary>
		public MiniGameCost(Hashtable loadDataCost)
		{
			recurringIncome = new Cost();
			thresholdPoint = new Cost();
			bonusPoints = new Cost();
			if(loadDataCost.ContainsKey("recurringIncome"))
			{
				recurringIncome = new Cost((Hashtable)loadDataCost["recurringIncome"]);				
				
			}
			
			if(loadDataCost.ContainsKey("thresholdPoint"))
			{				
				thresholdPoint = new Cost((Hashtable)loadDataCost["thresholdPoint"]); 				
				
			}
			if(loadDataCost.ContainsKey("upgrade1"))
			{				
				bonusPoints = new Cost((Hashtable)loadDataCost["upgrade1"]); 				
				
			}
			
		}
		
	}
	//--
	
	
	
	public MiniGame(Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		label = loadData["label"].ToString(); 
		
		miniGamecost = new List<MiniGameCost>();
		// Only the first cost element is read, so miniGamecost holds exactly one entry after
		// construction.
		Hashtable localCostList = ((ArrayList)loadData["cost"])[0] as Hashtable ;
		
		miniGamecost.Add(new MiniGameCost(localCostList));
		
		hitPoint = int.Parse(loadData["hitPoint"].ToString());
		// True when the lowercased text contains "yes" anywhere, so "Yes" and "YES" count and "no"
		// does not.
		absorbable =  loadData["absorbable"].ToString().ToLower().Contains("yes")? true : false ;
		objectType = loadData["objectType"].ToString();
		pathType = loadData["pathType"].ToString();
		rotation = loadData["rotation"].ToString();
		spawningRate = int.Parse(loadData["spawningRate"].ToString());
		speed = int.Parse(loadData["speed"].ToString());
	 }
}
