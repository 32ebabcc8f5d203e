/*
 * Parses a crew position's appearance record from a hashtable into strings, comma-split color
 * lists and two flags.
 */
using System;
using System.Collections;
using UnityEngine;

public class SessionCrewPositionCodeInfo
{
	
	public string[] bodyColors;
	
	public string buildType;
	
	public string faceColor;
	
	public string gender;
	
	public string[] headColors;
	
	public string headPosition;
	
	public bool isHumanoid;
	public bool isOfficer;
	
	public string legColor;
	
	public string[] legColors;
	
	public string uniformType;
	
	public SessionCrewPositionCodeInfo(Hashtable loadData)
	{
		// Split keeps empty items, so "red,,blue" yields three entries with an empty middle one,
		// and an empty value yields a single empty string.
		bodyColors = loadData["bodyColors"].ToString().Split(',');
		buildType = loadData["buildType"].ToString();
		faceColor = loadData["faceColor"].ToString();
		gender = loadData["gender"].ToString();
		headColors = loadData["headColors"].ToString().Split(',');
		headPosition = loadData["headPosition"].ToString();
		// Each flag is true only when the value parses to exactly 1; a missing or empty value
		// gives false.
		isHumanoid = loadData["isHumanoid"] != null && loadData["isHumanoid"].ToString().Length > 0 && int.Parse(loadData["isHumanoid"].ToString()) == 1 ? true : false;
		isOfficer = loadData["isOfficer"] != null && loadData["isOfficer"].ToString().Length > 0 && int.Parse(loadData["isOfficer"].ToString()) == 1 ? true : false;
		legColor = loadData["legColor"].ToString();
		legColors = loadData["legColors"].ToString().Split(',');
		uniformType = loadData["uniformType"].ToString();
	}
}
