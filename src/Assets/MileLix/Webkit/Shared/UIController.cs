using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TouchScreenKeyboard_Properties = UnityEngine.TouchScreenKeyboard;
using ShipCostHolder = PVPStoreAction.ShipCostHolder;

public partial class UIController : IEventListener
{
	#region -- STATE
	/// <summary>
	/// Sets the state and remembers the state it was entered from.
	/// </summary>
	/// <param name='state'>
	/// Which UI state to change to.
	/// </param>
	public void SetState(EUIState state)
	{
		// oldState is set before StateChange runs so handlers can read both states; setting the
		// same state again makes them equal.
		oldState=m_eState;
		m_eState=state;
		// The map holds one entry per state name, and re-entering a state overwrites where it was
		// last entered from.
		if(m_pszSetpreviousState.ContainsKey(m_eState.ToString()))
			m_pszSetpreviousState[m_eState.ToString()]= oldState.ToString();
		else
			m_pszSetpreviousState.Add(m_eState.ToString(), oldState.ToString());
		StateChange();
	}
	
	/// <summary>
	/// Gets the current UI state.
	/// </summary>
	public EUIState GetCurrentUIState()
	{
		return m_eState;
	}
	
	/// <summary>
	/// Gets the previous Ui state.
	/// </summary>
	public EUIState GetPreviousState()
	{
		return oldState;
	}
	#endregion
	
	//This method is used for the storePanel to list the items accordingly when using the sort options(cost sort)
	private List<Hashtable> SortBasedOnGuildAndCost(string categoryCode)
	{
		Hashtable tempHash  = ((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[categoryCode])["entities"]);
		List<ShipCostHolder> bagdeList = new List<ShipCostHolder>();
		List<ShipCostHolder> fleetBadgeList = new List<ShipCostHolder>();
		
		foreach(string key in tempHash.Keys)//All the items would be added accourding to their fleet badges or normal badges.
		{
			PVPStoreItemData hash = new PVPStoreItemData(tempHash[key] as Hashtable);
			// An item priced in both currencies is listed only by badges, and an item with neither
			// is left out.
			if(hash.itemCost.badges>0)
				bagdeList.Add(new ShipCostHolder(tempHash[key] as Hashtable, hash.itemCost, hash.requiredGuildLevel));
			else if(hash.itemCost.fleetBadges>0)
				fleetBadgeList.Add(new ShipCostHolder(tempHash[key] as Hashtable, hash.itemCost, hash.requiredGuildLevel));
		}
		List<Hashtable> mData=new List<Hashtable>();
		bagdeList.Sort((ShipCostHolder x, ShipCostHolder y) => x.cost.badges.CompareTo(y.cost.badges));//Sort by cost (increasing order[Cheap])
		fleetBadgeList.Sort((ShipCostHolder x, ShipCostHolder y) => x.cost.fleetBadges.CompareTo(y.cost.fleetBadges));//Sort by cost (increasing order[Cheap])
		
		int guild=0;
		// Levels are walked from 0 upward, so items with a negative guild level never appear.
		// Levels with no items are passed over while higher ones remain. Two empty lists end the
		// loop on its first pass.
		while(true)//This loop is used to group the items according to their Guild Level. Items with least guild level are shown first.
		{
			List<ShipCostHolder> fleetList=fleetBadgeList.FindAll(delegate(ShipCostHolder x) { return x.guildLevel==guild;});
			List<ShipCostHolder> badgeList=bagdeList.FindAll(delegate(ShipCostHolder x) { return x.guildLevel==guild;});
			
			if(!fleetBadgeList.Exists(delegate(ShipCostHolder x) { return x.guildLevel>=guild;}) && !bagdeList.Exists(delegate(ShipCostHolder x) { return x.guildLevel>=guild;}))
				break;
			// Within one level, fleet-badge items come first, then badge items, each cheapest
			// first. For example, fleet 5 and 2 plus badge 10 at level 0, and badge 3 at level 1,
			// give fleet 2, fleet 5, badge 10, badge 3.
			for(int i=0; i<fleetList.Count; i++)
			   mData.Add(fleetList[i].data);
			for(int i=0; i<badgeList.Count; i++)
				mData.Add(badgeList[i].data);
			guild++;
		}
		List<ShipCostHolder> sortExplorer=new List<ShipCostHolder>();//To keep order of explorer but also list them at their appropriate grouping.
		for(int i=0; i<mData.Count; i++)
		{
			PVPStoreItemData itemData=new PVPStoreItemData(mData[i]);
			sortExplorer.Add(new ShipCostHolder(mData[i], itemData.itemCost, itemData.requiredGuildLevel));
		}
		mData.Clear();
		for(int i=0; i<sortExplorer.Count; i++)
			mData.Add(sortExplorer[i].data);
		return mData;
	}
	
	//This method is used for the ship Market panel to list the items accordingly when using the sort options(cost sort).
	private List<Hashtable> SortItemsBasedOnCost(string categoryCode)
	{
		Hashtable tempHash = ((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[categoryCode])["entities"] );
		List<ShipCostHolder> fleetList =new List<ShipCostHolder>();
		List<ShipCostHolder> normalList =new List<ShipCostHolder>();
		List<Hashtable> freeList=new List<Hashtable>();
		foreach(string key in tempHash.Keys)//All the itmes will be added accourding to their badges or fleet badges in order to sort them.
		{
			Hashtable item = (tempHash[key] as Hashtable);
			// Only the first cost entry is read, and an item without "cost" counts as free.
			Cost cost= item.Contains("cost")?new Cost(((Hashtable)((ArrayList)item["cost"])[0])["cost"] as Hashtable):Cost.zero;
			if(cost.fleetBadges>0)//Items with fleet badges are added.
				 fleetList.Add(new ShipCostHolder(item, cost, 0));
			else if(cost.badges>0)//Items with badges are added
				normalList.Add(new ShipCostHolder(item, cost, 0));
			else
				freeList.Add(item);//The explorer ship is just added in the list.
		}
		fleetList.Sort((ShipCostHolder x, ShipCostHolder y) => x.cost.fleetBadges.CompareTo(y.cost.fleetBadges));//Sort by cost (increasing order[Cheap])
		normalList.Sort((ShipCostHolder x, ShipCostHolder y) => x.cost.badges.CompareTo(y.cost.badges));//Sort by cost (increasing order[Cheap])
		
		List<Hashtable> mData=new List<Hashtable>();
		for(int i=0;i<fleetList.Count;i++)
			mData.Add(fleetList[i].data);
		for(int i=0;i<normalList.Count;i++)
			mData.Add(normalList[i].data);
		// Free items come last, in the table's own key order.
		for(int i=0;i<freeList.Count;i++)
			mData.Add(freeList[i]);
		
		return mData;
	}
}
