/*
 * Reads three integer room-combo values, using 0 for any key that is missing or blank.
 */
using System;
using System.Collections;
using UnityEngine;

public class SessionRoomComboInfo
{
	
	public int command;
	public int research;
	public int power;
	
	public SessionRoomComboInfo(Hashtable loadData)
	{
		// The blank check trims the text, and int.Parse also accepts surrounding spaces, so " 5 "
		// gives 5 while "   " gives 0.
		command = loadData.ContainsKey("command") && loadData["command"].ToString().Trim().Length > 0 ? int.Parse(loadData["command"].ToString()) : 0;
		research = loadData.ContainsKey("research") && loadData["research"].ToString().Trim().Length > 0 ? int.Parse(loadData["research"].ToString()) : 0;
		power = loadData.ContainsKey("power") && loadData["power"].ToString().Trim().Length > 0 ? int.Parse(loadData["power"].ToString()) : 0;
		
	}
}
