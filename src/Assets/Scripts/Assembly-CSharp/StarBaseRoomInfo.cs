/*
 * Builds a star base room on top of BaseRoom's common fields, adding its VIP codes and default VIP
 * hotspots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarBaseRoomInfo : BaseRoom
{
	
	public List<string> associatedVips;
	
	public string categoryCode;
	
	public string code; 
	
	public string hotspots;
	
	public string imagelinkObject;
	
	public List<HotSpots> vipsDefaultPositions;
	
	public StarBaseRoomInfo(Hashtable loadData)
		: base(loadData)
	{
		// Empty items are kept here, so an empty value yields a one-element list holding an empty
		// string.
		this.associatedVips = new List<string>(loadData["associatedVips"].ToString().Split(','));
		// These fields are declared again, so these untrimmed copies are separate from BaseRoom's
		// trimmed roomCode and roomCategoryCode.
		this.categoryCode = loadData["categoryCode"].ToString();
		this.code = loadData["code"].ToString();
		this.hotspots = loadData["hotspots"].ToString();
		this.imagelinkObject = loadData["imagelinkobject"].ToString();
		this.vipsDefaultPositions = new List<HotSpots>();
		string[] array = loadData["vipsDefaultPositions"].ToString().Split(',');
		foreach (string hashtableKey in array)
		{
			// Unlike associatedVips, empty items are skipped before being expanded into HotSpots.
			if (hashtableKey.Length > 0)
			{
				Hashtable hashTableFromStringCode = HashTableRetrieval.GetHashTableFromStringCode(hashtableKey);
				this.vipsDefaultPositions.Add(new HotSpots(hashTableFromStringCode));
			}
		}
	}
}
