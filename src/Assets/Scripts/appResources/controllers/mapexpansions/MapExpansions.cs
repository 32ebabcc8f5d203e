/*
 * Tracks map expansion progress in a lazily created shared object that listens for
 * EVENT_INITIATE_MAPEXPANSION. Each such event advances ExpansionCount and reloads the current and
 * next expansion entries from the oc8 entity group. That reload updates the level fields and room
 * lists that other code reads. Direct expansions then announce the new level and, once the game
 * has fully loaded, refresh the HUD. Destroy removes the listener that the constructor adds.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class MapExpansions :IEventListener
{
	private static MapExpansions m_ptrIMapExpansions;
	/// <summary>
	/// Starts at 1 and the event handler increments it before loading, so the first expansion event
	/// loads case 2.
	/// </summary>
	public int ExpansionCount=1;
	public int Expansionlevel;
	public int unlockLevel;
	public int PreviousExpansionLevel;
	private MapExpansionsStruct currentExpansion;
	private MapExpansionsStruct nextExpansion;
	

	/// <summary>
	/// Rooms of the next expansion, while listRoomsToOpen holds the rooms of the current one.
	/// </summary>
	public List<GridInfo> listRoomsToexpand=new List<GridInfo>();
	public List<GridInfo> listRoomsToOpen=new List<GridInfo>();
	public List<GridInfo> listRoomsToOpenforFirstExpansion=new List<GridInfo>();

    /// <summary>
    /// Registration happens during construction, so the shared instance receives expansion events
    /// from the moment it is first requested.
    /// </summary>
    public MapExpansions()
    {
		RegisterEvents();
	}
	
	public static MapExpansions GetSharedInstance()
	{
		if(m_ptrIMapExpansions == null)
		{
			m_ptrIMapExpansions = new MapExpansions();
		}
		return m_ptrIMapExpansions;
	}
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_MAPEXPANSION,this);
	}
	
	public void UnRegisterEvents()
	{

		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_MAPEXPANSION,this);
	}
	
	/// <summary>
	/// Counts 1 to 17 pair each expansion constant with the following one; for example, count 3
	/// makes EXPANSION_THREE current and EXPANSION_FOUR next. Count 18 loads only entity o3208 and
	/// leaves nextExpansion and listRoomsToexpand as the previous call set them. Count 19 only
	/// raises Expansionlevel by one, and any other count changes nothing.
	/// </summary>
	public void LoadExpansionLevelData(int count)
	{
		switch (count)
		{
		case 1:
			setExpansionLevelData(Const.EXPANSION_ONE,Const.EXPANSION_TWO);
			break;
		case 2:
			setExpansionLevelData(Const.EXPANSION_TWO,Const.EXPANSION_THREE);
			break;
		case 3:
			setExpansionLevelData(Const.EXPANSION_THREE,Const.EXPANSION_FOUR);
			break;
		case 4:
			setExpansionLevelData(Const.EXPANSION_FOUR,Const.EXPANSION_FIVE);
			break;
		case 5:
			setExpansionLevelData(Const.EXPANSION_FIVE,Const.EXPANSION_SIX);
			break;
		case 6:
			setExpansionLevelData(Const.EXPANSION_SIX,Const.EXPANSION_SEVEN);
			break;
		case 7:
			setExpansionLevelData(Const.EXPANSION_SEVEN,Const.EXPANSION_EIGHT);
			break;
		case 8:
			setExpansionLevelData(Const.EXPANSION_EIGHT,Const.EXPANSION_NINE);
			break;
		case 9:
			setExpansionLevelData(Const.EXPANSION_NINE,Const.EXPANSION_TEN);
			break;
		case 10:
			setExpansionLevelData(Const.EXPANSION_TEN,Const.EXPANSION_ELEVEN);
			break;
		case 11:
			setExpansionLevelData(Const.EXPANSION_ELEVEN,Const.EXPANSION_TWELEVE);
			break;
		case 12:
			setExpansionLevelData(Const.EXPANSION_TWELEVE,Const.EXPANSION_THIRTEEN);
			break;
		case 13:
			setExpansionLevelData(Const.EXPANSION_THIRTEEN,Const.EXPANSION_FOURTEEN);
			break;
		case 14:
			setExpansionLevelData(Const.EXPANSION_FOURTEEN,Const.EXPANSION_FIFTEEN);
			break;
		case 15:
			setExpansionLevelData(Const.EXPANSION_FIFTEEN,Const.EXPANSION_SIXTEEN);
			break;
		case 16:
			setExpansionLevelData(Const.EXPANSION_SIXTEEN,Const.EXPANSION_SEVENTEEN);
			break;
		case 17:
			setExpansionLevelData(Const.EXPANSION_SEVENTEEN,Const.EXPANSION_EIGHTEEN);
			break;
		case 18:
			Hashtable expansionStepCAz=(((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc8"]))["entities"] as Hashtable)["o3208"] as Hashtable;
			currentExpansion=new MapExpansionsStruct(expansionStepCAz);
			setVariables(currentExpansion);
			break;
		case 19:
			PreviousExpansionLevel=Expansionlevel;
			Expansionlevel=Expansionlevel+1;
			break;
		}
	}

	private void UpdateScore()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCORE_UPDATE);
	}
	
	public Cost GetCurrentCost()
	{
		return currentExpansion.cost;
	}
	
	private void SetPreviousExpansionVariables(MapExpansionsStruct expansionCurrent)
	{
		// The level is taken from the first room, so the list must hold at least one entry.
		PreviousExpansionLevel=expansionCurrent.lst_RoomsToExpand[0].ExpansionLevel;
		listRoomsToOpenforFirstExpansion=expansionCurrent.lst_RoomsToExpand;
	}
	
	/// <summary>
	/// Both codes are looked up in the entities table of the oc8 group; the current entry sets the
	/// level fields and the next entry supplies listRoomsToexpand.
	/// </summary>
	private void setExpansionLevelData(string currentExpansionCode, string nextExpansionCode="")
	{
		Hashtable currentExpansionHash=(((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc8"]))["entities"] as Hashtable)[currentExpansionCode] as Hashtable;
		currentExpansion=new MapExpansionsStruct(currentExpansionHash);
		Hashtable nextExpansionHash=(((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc8"]))["entities"] as Hashtable)[nextExpansionCode] as Hashtable;
		nextExpansion=new MapExpansionsStruct(nextExpansionHash);
		setVariables(currentExpansion);
		listRoomsToexpand=nextExpansion.lst_RoomsToExpand;
	}
	
	private void setVariables(MapExpansionsStruct expansionCurrent)
	{
		// Saves the old level before overwriting it; moving from level 2 to level 3 leaves
		// PreviousExpansionLevel at 2.
		PreviousExpansionLevel=Expansionlevel;
		Expansionlevel=expansionCurrent.lst_RoomsToExpand[0].ExpansionLevel;
		// unlockLevel is stored as text in the entry and parsed with int.Parse.
		unlockLevel=int.Parse(expansionCurrent.unlockLevel);
		listRoomsToOpen=expansionCurrent.lst_RoomsToExpand;
	}

    public void Event_Handler_Callback(EventId type, object data)
    {
        switch (type)
        {
            case EventId.EVENT_INITIATE_MAPEXPANSION:
                {
                    // Fires the score update before the count advances and the new level data
                    // loads.
                    UpdateScore();
                    ExpansionCount++;
                    // Loading happens first so that mapExpansionData carries the new
                    // Expansionlevel.
                    LoadExpansionLevelData(ExpansionCount);
                    Hashtable mapExpansionData = new Hashtable();
                    mapExpansionData.Add("expansionLevel", Expansionlevel);
                    mapExpansionData.Add("code", "o8");
                    // data must be a Hashtable holding a bool under isDirect. When isDirect is
                    // false the state still advances, but no assignment event fires and no HUD
                    // refresh happens.
                    if ((bool)((Hashtable)data)["isDirect"] == true)
                    {
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_EXPAND, mapExpansionData);
                    }
                    // The HUD is refreshed only for direct expansions after MainDriver reports the
                    // game is completely loaded.
                    if ((bool)((Hashtable)data)["isDirect"] == true && MainDriver.GetSharedInstance()._gameLoadedCompletely == true)
                    {
                        SessionManager.SharedInstance().UpdateHUDDetailsKey();
                    }
                }
                break;
            default:
                break;
        }
    }

    public void Destroy()
    {
        UnRegisterEvents();
    }
}
