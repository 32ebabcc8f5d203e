/*
 * Turns one saved placed-object record, given as a hashtable, into typed fields. A missing
 * Hashtable key yields null, so keys read with a bare ToString must be present or a
 * NullReferenceException follows. Optional keys fall back to null, 0 or false. Nested room-combo
 * and crew-position records are handed to SessionRoomComboInfo and SessionCrewPositionCodeInfo.
 */
using System.Collections;
using UnityEngine;

public class PlacedObjectsInfo
{
	
	public string AssignedAvatar;
	public string AvatarID;
	public int ElapsedTimeDuration;
	public string LowestPoint;
	public string PossiblePopulation;
	public string PreviousLocation;
	public SessionRoomComboInfo roomCombo;
	public int TaskName;
	public int TotalTimeDuration;
	public string WorkSchedule;
	public int boostUpgradeRate;
	public int boostUpgradeTimer;
	public string categoryCode;
	public string code;
	public SessionCrewPositionCodeInfo crewPositionCode;
	public float frameRatePerSecond;
	public bool isActive;
	
	public string label;
	public int level_id;
	public string linkID;
	public int pausedDuration;
	public string previousTaskName;
	public string roomType;
	public string specialRoomType;
	public int timeStamp;
	
	public PlacedObjectsInfo(Hashtable loadData)
	{
		AssignedAvatar = loadData["AssignedAvatar"].ToString();
		AvatarID = loadData["AvatarID"] != null ? loadData["AvatarID"].ToString() : null;
		// Hashtable lookups here are case-sensitive, so key spellings such as
		// "ElapsedtimeDuration" and "TotaltimeDuration" must match the stored data exactly.
		ElapsedTimeDuration = int.Parse(loadData["ElapsedtimeDuration"].ToString());
		LowestPoint = loadData["LowestPoint"].ToString();
		PossiblePopulation = loadData["PossiblePopulation"] != null ? loadData["PossiblePopulation"].ToString() : null;
		PreviousLocation = loadData["PreviousLocation"] != null ? loadData["PreviousLocation"].ToString() : null;
		// The as cast gives null for a value that is not a hashtable, and that null is passed to
		// SessionRoomComboInfo unchanged.
		roomCombo = loadData["RoomCombo"] != null ? new SessionRoomComboInfo(loadData["RoomCombo"] as Hashtable) : null;
		TaskName = int.Parse(loadData["TaskName"].ToString());
		TotalTimeDuration = int.Parse(loadData["TotaltimeDuration"].ToString());
		
		WorkSchedule = loadData["WorkSchedule"].ToString();
		// A missing or empty value gives 0, but a non-numeric value still throws FormatException.
		boostUpgradeRate = loadData["boostUpgradeRate"] != null && loadData["boostUpgradeRate"].ToString().Length > 0 ? int.Parse(loadData["boostUpgradeRate"].ToString()) : 0;
		// The value is parsed as a float and truncated toward zero, so "12.9" becomes 12.
		boostUpgradeTimer = loadData["boostUpgradeTimer"] != null && loadData["boostUpgradeTimer"].ToString().Length > 0 ? (int) float.Parse(loadData["boostUpgradeTimer"].ToString()) : 0;
		
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		crewPositionCode = loadData["crewPositionCode"] != null ? new SessionCrewPositionCodeInfo(loadData["crewPositionCode"] as Hashtable) : null;
		
		frameRatePerSecond = loadData["frameRatePerSecond"] != null && loadData["frameRatePerSecond"].ToString().Length > 0 ? float.Parse(loadData["frameRatePerSecond"].ToString()) : 0; 
		// True only for a value that parses to exactly 1: "0" and "2" both give false, and
		// non-numeric text throws.
		isActive = loadData["isActive"] != null && loadData["isActive"].ToString().Length > 0 && int.Parse(loadData["isActive"].ToString()) == 1 ? true : false;
		label = loadData["label"].ToString();
		
		level_id = int.Parse(loadData["level_id"].ToString());
		linkID = loadData["linkID"] != null ? loadData["linkID"].ToString() : null;
			
		pausedDuration = loadData["pausedDuration"] != null && loadData["pausedDuration"].ToString().Length > 0 ? int.Parse(loadData["pausedDuration"].ToString()) : 0;
		previousTaskName = loadData["previousTaskName"] != null ? loadData["previousTaskName"].ToString() : null;
		roomType = loadData["roomType"].ToString();
		specialRoomType = loadData["specialRoomType"] != null ? loadData["specialRoomType"].ToString() : null;
		

		// The value is read as a double and truncated, so a stored "1234.7" becomes 1234.
		timeStamp = (int) double.Parse(loadData["timeStamp"].ToString());
		
	}
}
