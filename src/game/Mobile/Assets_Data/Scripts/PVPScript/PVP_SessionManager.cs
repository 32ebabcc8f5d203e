/*
 * Keeps the player's PVP session (ships, cards, arena ships and user counters) in one nested
 * Hashtable that is loaded from or created as a plist file under the app's persistent data path.
 * Init must run before any other call, because every other method indexes into that table. Each
 * mutating method changes the in-memory table and then rewrites the whole file, so the file on
 * disk matches memory after every call. Counters and most ship fields are stored as strings and
 * parsed back with int.Parse on read.
 */
using UnityEngine;

using System.IO;
using System.Collections;
using System.Collections.Generic;

public class PVP_SessionManager
{

	
	/// <summary>
	/// Root of the session, holding four sub-tables under the keys "Ships", "Cards", "ArenaShips"
	/// and "UserData"; null until Init runs and again after RemoveHash.
	/// </summary>
	private Hashtable m_hashSession; 
	/// <summary>
	/// Shared instance created when the type loads; it does not load any data itself, so callers
	/// still have to call Init on it.
	/// </summary>
	public static PVP_SessionManager instance=new PVP_SessionManager();
	/// <summary>
	/// Loads the existing plist into m_hashSession if the file exists. Otherwise it creates the
	/// folder, builds the four empty sub-tables and saves them, then seeds the user values.
	/// </summary>
	public void Init ()
	{
		Debug.Log(">>>>>>>>>>>>>"+Application.persistentDataPath);
		if (File.Exists(Application.persistentDataPath + "/Session/Session.plist"))
		{
			PListManager.ParsePListFile(Application.persistentDataPath + "/Session/Session.plist",ref m_hashSession);
			
		}
		else
		{
			if (!Directory.Exists(Application.persistentDataPath + "/Session"))
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/Session");
			}
			
			// The four sub-tables must exist before SetInitalvalues runs, because it indexes
			// "UserData" directly.
			m_hashSession=new Hashtable();
			m_hashSession.Add("Ships",new Hashtable());
			m_hashSession.Add("Cards",new Hashtable());
			m_hashSession.Add("ArenaShips",new Hashtable());
			m_hashSession.Add("UserData",new Hashtable());
			PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
			SetInitalvalues();
		}
		
	}
	/// <summary>
	/// Seeds a new session with 1000000 badges, rank 1 and six counters set to "0". It uses Add, so
	/// it would throw if any of these keys were already present; that is why it is only called on
	/// first creation.
	/// </summary>
	void SetInitalvalues()
	{
		AddBadges(1000000);
		SetRank(1);
		Hashtable tempHash=(Hashtable)m_hashSession["UserData"];
		((Hashtable)m_hashSession["UserData"]).Add("TotalBattles",0.ToString());
		((Hashtable)m_hashSession["UserData"]).Add("BattleWin",0.ToString());
		((Hashtable)m_hashSession["UserData"]).Add("BattleLost",0.ToString());
		((Hashtable)m_hashSession["UserData"]).Add("ShipsDamaged",0.ToString());
		((Hashtable)m_hashSession["UserData"]).Add("ShipsDestroyed",0.ToString());
		((Hashtable)m_hashSession["UserData"]).Add("CurrentGuild",0.ToString());
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	/// <summary>
	/// Overwrites the guild value and saves it.
	/// </summary>
	public void SetCurrentGuild(int count)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		tempHash["CurrentGuild"] = count.ToString();
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	/// <summary>
	/// Returns 0 when the key is missing.
	/// </summary>
	public int GetCurrentGuild()
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int resourcesDonated=0;
		if(tempHash.ContainsKey("CurrentGuild"))
		{
			resourcesDonated = int.Parse(tempHash["CurrentGuild"].ToString());
			
		}
		return resourcesDonated;
	}
	
	
	
	///above are for guild 
	
	public void AddBattleCount(int count)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		tempHash["TotalBattles"] = (GetTotalBattle() + count).ToString();
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	public int GetTotalBattle()
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		// This default of 1 applies only when the key is missing; in that case AddBattleCount(1)
		// stores "2".
		int totalBattles=1;
		if(tempHash.ContainsKey("TotalBattles"))
		{
			totalBattles=int.Parse(tempHash["TotalBattles"].ToString());
			
		}
		return totalBattles;
	}
	
	
	/// <summary>
	/// Same read-add-store pattern as AddBattleCount, using a default of 1 when the key is missing.
	/// </summary>
	public void BattleWin(int count)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		tempHash["BattleWin"] = (GetBattleWinCount() + count).ToString();
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	public int GetBattleWinCount()
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int battleWinCount=1;
		if(tempHash.ContainsKey("BattleWin"))
		{
			battleWinCount=int.Parse(tempHash["BattleWin"].ToString());
			
		}
		return battleWinCount;
	}
	
	/// <summary>
	/// Same read-add-store pattern, applied to the "BattleLost" counter.
	/// </summary>
	public void BattleLost(int count)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		tempHash["BattleLost"] = (GetBattleLostCount() + count).ToString();
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	public int GetBattleLostCount()
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int battleLostCount=1;
		if(tempHash.ContainsKey("BattleLost"))
		{
			battleLostCount=int.Parse(tempHash["BattleLost"].ToString());
			
		}
		return battleLostCount;
	}
	
	/// <summary>
	/// Same read-add-store pattern, applied to the "ShipsDamaged" counter.
	/// </summary>
	public void ShipsDamaged(int count)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		tempHash["ShipsDamaged"] = (GetShipsDamagedCount() + count).ToString();
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	public int GetShipsDamagedCount()
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int shipsDamagedCount=1;
		if(tempHash.ContainsKey("ShipsDamaged"))
		{
			shipsDamagedCount=int.Parse(tempHash["ShipsDamaged"].ToString());
		}
		return shipsDamagedCount;
	}
	
	/// <summary>
	/// Same read-add-store pattern, applied to the "ShipsDestroyed" counter.
	/// </summary>
	public void ShipsDestroyed(int count)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		tempHash["ShipsDestroyed"] = (GetShipsDestroyedCount() + count).ToString();
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	public int GetShipsDestroyedCount()
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int shipDestroyedCount=1;
		if(tempHash.ContainsKey("ShipsDestroyed"))
		{
			shipDestroyedCount=int.Parse(tempHash["ShipsDestroyed"].ToString());
			
		}
		return shipDestroyedCount;
	}
	
	/// <summary>
	/// Drops the in-memory session without touching the file. Every later call that indexes
	/// m_hashSession throws until Init runs again.
	/// </summary>
	public void RemoveHash()
	{
		m_hashSession=null;
	}
	/// <summary>
	/// Returns the live sub-table itself, so edits made by callers are only written to disk by a
	/// later save.
	/// </summary>
	public Hashtable GetAllShips()
	{
		return (Hashtable)m_hashSession["Ships"];
	}
	public Hashtable GetAllcards()
	{
		return (Hashtable)m_hashSession["Cards"];
	}
	public Hashtable GetAllShipsInArena()
	{
		return (Hashtable)m_hashSession["ArenaShips"];
	}
	
	
	
	
	/// <summary>
	/// Builds a ship record keyed by uniqueID, with empty officer and card lists and string copies
	/// of hit points, timestamp and repair state. If that uniqueID is already in "Ships", it
	/// returns without changing anything or saving.
	/// </summary>
	public void AddSelectedship(ShipsInfo _ship)
	{
		Hashtable userdata=new Hashtable();
		userdata.Add("uniqueID",_ship.uniqueID);
		userdata.Add("code",_ship.code);
		userdata.Add("Lable",_ship.label);
		userdata.Add("categoryCode",_ship.categoryCode);
		userdata.Add("officersAssigned",new ArrayList());
		userdata.Add("CardsAssigned",new ArrayList());
		userdata.Add("hitPoints",_ship.hitPoints.ToString());
		userdata.Add("TimeStamp",_ship.Timestamp.ToString());
		userdata.Add("inRepair",_ship.inRepair.ToString());
		
		if(((Hashtable)m_hashSession["Ships"]).ContainsKey(_ship.uniqueID))
			return;
		((Hashtable)m_hashSession["Ships"]).Add(_ship.uniqueID,userdata);
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
		
		
		
	}
	
	/// <summary>
	/// Removes the ship only from "ArenaShips". Its entry in "Ships" is kept.
	/// </summary>
	public void RemoveShip(ShipsInfo _ship)
	{
		((Hashtable)m_hashSession["ArenaShips"]).Remove(_ship.uniqueID);
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	/// <summary>
	/// Appends the officer code to the ship's list. The ship must already have been added through
	/// AddSelectedship, or the lookup yields null and the indexer throws. The same code can be
	/// appended more than once.
	/// </summary>
	public void AddOfficer(ShipsInfo _ship,OfficerInfo _officer)
	{
		Hashtable tempHashShips=((Hashtable)m_hashSession["Ships"])[_ship.uniqueID] as Hashtable;
		ArrayList tempArrList= tempHashShips["officersAssigned"] as ArrayList;
		tempArrList.Add(_officer.code);
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	public void AddCardsToShip(ShipsInfo _ship,CardsInfo _Cards)
	{
		Hashtable tempHashShips=((Hashtable)m_hashSession["Ships"])[_ship.uniqueID] as Hashtable;
		ArrayList tempArrList= tempHashShips["CardsAssigned"] as ArrayList;
		tempArrList.Add(_Cards.code);
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	
	/// <summary>
	/// ArrayList.Remove deletes only the first matching code and does nothing if the code is
	/// absent.
	/// </summary>
	public void RemoveCardFromDeck(ShipsInfo _ship,CardsInfo _Cards)
	{
		Hashtable tempHashShips=((Hashtable)m_hashSession["Ships"])[_ship.uniqueID] as Hashtable;
		ArrayList tempArrList= tempHashShips["CardsAssigned"] as ArrayList;
		tempArrList.Remove(_Cards.code);
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	/// <summary>
	/// Removes the first matching officer code from the ship's list; the ship must exist in
	/// "Ships".
	/// </summary>
	public void RemoveOfficer(ShipsInfo _ship,OfficerInfo _officer)
	{
		Hashtable tempHashShips=((Hashtable)m_hashSession["Ships"])[_ship.uniqueID] as Hashtable;
		ArrayList tempArrList= tempHashShips["officersAssigned"] as ArrayList;
		tempArrList.Remove(_officer.code);
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	/// <summary>
	/// Keeps one entry per card code, holding a "count". A new code starts at the int 1; later
	/// calls parse it through ToString, add one and store it as a string, so a second AddCardToDeck
	/// gives "2".
	/// </summary>
	public void AddCardToDeck(CardsInfo _allcards)
	{
		Hashtable cards=new Hashtable();
		if(((Hashtable)m_hashSession["Cards"]).ContainsKey(_allcards.code))
		{
			cards=((Hashtable)m_hashSession["Cards"])[_allcards.code] as Hashtable;
			int cardCount=int.Parse(cards["count"].ToString());
			cardCount=cardCount+1;
			cards["count"]=cardCount.ToString();
		}
		else
		{
			((Hashtable)m_hashSession["Cards"]).Add(_allcards.code,cards);
			cards.Add("code",_allcards.code);
			cards.Add("count",1);		
		}
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	/// <summary>
	/// Copies the ship's current state into whichever of the "Ships" and "ArenaShips" entries
	/// exist. Hit points are clamped at 0, so -15 is stored as "0". The max shield value is written
	/// under "SheildValue". If neither entry exists, the file is still rewritten.
	/// </summary>
	public void SaveShipInformation(ShipsInfo _ship)
	{
		Hashtable shipsInHash=((Hashtable)m_hashSession["Ships"])[_ship.uniqueID] as Hashtable;
		if(shipsInHash!=null)
		{
			Debug.Log("details="+shipsInHash["Lable"].ToString()+"  id=="+_ship.uniqueID);
			int hp=_ship.hitPoints;
			if(hp<0)
				hp=0;
			shipsInHash["SheildValue"]=_ship.maxShieldValue.ToString();
			shipsInHash["hitPoints"]=hp.ToString();
			shipsInHash["TimeStamp"]=_ship.Timestamp.ToString();
			shipsInHash["inRepair"]=_ship.inRepair.ToString();
		}
		
		Hashtable shipsInArena=((Hashtable)m_hashSession["ArenaShips"])[_ship.uniqueID] as Hashtable;
		if(shipsInArena!=null)
		{
			int hp=_ship.hitPoints;
			if(hp<0)
				hp=0;
			shipsInArena["SheildValue"]=_ship.maxShieldValue.ToString();
			shipsInArena["hitPoints"]=hp.ToString();
			shipsInArena["TimeStamp"]=_ship.Timestamp.ToString();
			shipsInArena["inRepair"]=_ship.inRepair.ToString();
		}
		
		
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	/// <summary>
	/// Copies the stored hit points back onto the ship. The ship must exist in "Ships".
	/// </summary>
	public void GetshipInformation(ShipsInfo _ship)
	{
		Hashtable user=((Hashtable)m_hashSession["Ships"])[_ship.uniqueID] as Hashtable;
		_ship.hitPoints=int.Parse(user["hitPoints"].ToString());
	}
	
	public void RemoveCardFromDeck(CardsInfo _card)
	{
		
	}
	
	/// <summary>
	/// Checks for a duplicate before building the record, and reads through the static instance
	/// rather than this object. Unlike AddSelectedship, the arena record has no "inRepair" field.
	/// </summary>
	public void AddShiptoArena(ShipsInfo _ship)
	{
		
		Hashtable allShipsInArena=instance.GetAllShipsInArena();
		if(allShipsInArena.ContainsKey(_ship.uniqueID))
			return;
		Hashtable userdata=new Hashtable();
		userdata.Add("uniqueID",_ship.uniqueID);
		userdata.Add("code",_ship.code);
		userdata.Add("Lable",_ship.label);
		userdata.Add("categoryCode",_ship.categoryCode);
		userdata.Add("officersAssigned",new ArrayList());
		userdata.Add("CardsAssigned",new ArrayList());
		userdata.Add("hitPoints",_ship.hitPoints.ToString());
		userdata.Add("TimeStamp",_ship.Timestamp.ToString());
		((Hashtable)m_hashSession["ArenaShips"]).Add(_ship.uniqueID,userdata);
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	
	
	
	
	/// <summary>
	/// Overwrites the rank if it exists, otherwise adds it, so the method can be called on a new or
	/// a loaded session.
	/// </summary>
	public void SetRank(int rank)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		if(tempHash.ContainsKey("Rank"))
			tempHash["Rank"] = rank.ToString();
		else
			((Hashtable)m_hashSession["UserData"]).Add("Rank",rank.ToString());
		
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	/// <summary>
	/// Returns 1 when no rank is stored.
	/// </summary>
	public int GetRank()
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int rank=1;
		if(tempHash.ContainsKey("Rank"))
		{
			rank=int.Parse(tempHash["Rank"].ToString());
		}
		return rank;
	}
	
	
	/// <summary>
	/// Adds to the stored badges, or creates the key with the given amount. For example, a new
	/// session gets 0 + 1000000.
	/// </summary>
	public void AddBadges(int Badges)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int badge=0;
		if(tempHash.ContainsKey("Badges"))
		{
			badge=int.Parse(tempHash["Badges"].ToString());
			badge=badge+Badges;
			
			tempHash["Badges"]=badge.ToString();
		}
		else
		{
			badge=badge+Badges;
			((Hashtable)m_hashSession["UserData"]).Add("Badges",badge.ToString());
		}
		
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
	
	/// <summary>
	/// Subtracts only when "Badges" exists, with no lower bound, so 50 minus 80 is stored as "-30".
	/// It then saves and calls PVP_MainDriver's UpdateUserDetails, so the shared driver must exist
	/// when this runs.
	/// </summary>
	public void ReduceBadges(int Badges)
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int badge=0;
		if(tempHash.ContainsKey("Badges"))
		{
			badge=int.Parse(tempHash["Badges"].ToString());
			badge=badge-Badges;
			tempHash["Badges"]=badge.ToString();
		}
		
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
		PVP_MainDriver.GetSharedInstance().UpdateUserDetails();
		Debug.Log("reduced Badges="+badge);
	}
	public int GetBadges()
	{
		Hashtable tempHash = (Hashtable)m_hashSession["UserData"];
		int badge=0;
		if(tempHash.ContainsKey("Badges"))
		{
			badge=int.Parse(tempHash["Badges"].ToString());
		}
		return badge;
	}
	
	/// <summary>
	/// Returns the live "UserData" table; changes made to it persist only after Save or another
	/// saving call.
	/// </summary>
	public Hashtable GetUserData()
	{
		return (Hashtable)m_hashSession["UserData"];
	}
	
	/// <summary>
	/// Writes the current in-memory session to the plist file, for changes made directly through
	/// returned tables.
	/// </summary>
	public void Save()
	{
		PListManager.SavePlistToFile(Application.persistentDataPath + "/Session/Session.plist",m_hashSession);
	}
}
