/*
 * Describes a fixed room by extending BaseRoom with its department, images, lowest grid point and
 * allowed officer ranks. It also holds the shared registry that maps tile types to rooms.
 * GetTileTypeFromStringCode turns a full category-and-code string into a tile type, which
 * OfficerRoomHotSpots uses to look rooms up in g_StaticRooms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticRoomInfo : BaseRoom
{
	
	/// <summary>
	/// This field hides BaseRoom's objectUnlockingPattern, so code holding the object as a BaseRoom
	/// sees the base field, which this constructor leaves unset.
	/// </summary>
	public ObjectUnlockingPatternforStaticRoom objectUnlockingPattern;
	public string roomXp;

	public string categoryCode;

	public string code;

	public string department;

	public string imagelinkedid;

	public ArrayList images;

	public string isccbfile;

	public GridInfo lowestPoint;

	public List<EOfficerRank> officer;

	public string populationAdded;

	public string roomType;
	
	public StaticRoomInfo(Hashtable loadData) : base(loadData)
	{
		// The data key is spelled "ObjectUnlockingParamas", and a value that is not a Hashtable
		// throws InvalidCastException.
		objectUnlockingPattern = new ObjectUnlockingPatternforStaticRoom((Hashtable)loadData["ObjectUnlockingParamas"]);
		roomXp = loadData["RoomXP"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		department = loadData["department"].ToString();
		images = (ArrayList)loadData["images"];
		isccbfile = loadData["isccbfile"] != null ? loadData["isccbfile"].ToString() : null;
		string strLowestPoint = loadData["lowestPoint"].ToString().Trim();
		// A blank lowest point leaves lowestPoint at its default value.
		if (strLowestPoint.Length > 0)
		{
			// The stored text is prefixed with "grid " before expansion, and the two codes below
			// then have their column increased by 4 and 2.
			lowestPoint = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid " + strLowestPoint));
			if (code == "o215")
			{
				lowestPoint.col += 4;
			}
			else if (code == "o212")
			{
				lowestPoint.col += 2;
			}
		}
		officer = new List<EOfficerRank>();
		// A missing key gives an empty officer list. Otherwise each comma item, empty ones
		// included, is converted by Avatar.GetRankByStringCode.
		string[] officerTemp = loadData["officer"] != null ? loadData["officer"].ToString().Split(',') : null;
		if (officerTemp != null)
		{
			for (int i = 0; i < officerTemp.Length; i++)
			{
				EOfficerRank temp = Avatar.GetRankByStringCode(officerTemp[i]);
				officer.Add(temp);
			}
		}
		populationAdded = loadData["populationAdded"].ToString();
		roomType = loadData["roomType"].ToString();
	}

	/// <summary>
	/// Static and shared by all callers. OfficerRoomHotSpots reads it by tile type and throws if
	/// that type was never added.
	/// </summary>
	public static Dictionary< Tile.ETileType , BaseRoom > g_StaticRooms = new Dictionary< Tile.ETileType , BaseRoom >();
	
	public static Tile.ETileType GetTileTypeFromStringCode( string _Code )
	{
		// Matches whole strings exactly and case-sensitively, so anything else, including a code
		// with surrounding spaces, returns AnotherSomething.
		switch (_Code)
		{
			case "oc3-o210":
			{ return Tile.ETileType.BridgeRoom; }
			case "oc3-o214":
			{ return Tile.ETileType.ConferenceRoom; }
			case "oc3-o215":
			{ return Tile.ETileType.EngineeringRoom; }
			case "oc3-o212":
			{ return Tile.ETileType.ShuttleBay; }
			case "oc3-o213":
			{ return Tile.ETileType.Teleporting; }
			case "oc118-o1882":
			{ return Tile.ETileType.SickBay;}
			default:
			{ return Tile.ETileType.AnotherSomething; }
		}
	}
	
	public void WriteToLog()
	{
		Debug.Log("Code "+code);
		Debug.Log("Cost"+categoryCode);
		
	}
}
