/*
 * Holds one star base map entry, parsing its icon and label positions from "x,y" strings.
 */
using System;
using System.Collections;
using UnityEngine;

public struct StarBase
{
	public string code;
	
	public string categoryCode;
	
	public string associatedRoom;
	
	public Vector2 iconPosition;
	
	public Vector2 labelPosition;
	
	public string starBaseName;
	
	public string label;
	
	public StarBase(Hashtable loadData)
	{
		this.code = loadData["code"].ToString();
		this.categoryCode = loadData["categoryCode"].ToString();
		this.associatedRoom = loadData["associatedrooms"].ToString();
		// Both parts must be integers: "120,45" gives (120, 45), "10.5,3" throws FormatException,
		// and any extra parts are ignored.
		this.iconPosition = new Vector2(int.Parse(loadData["iconposition"].ToString().Split(',')[0]), int.Parse(loadData["iconposition"].ToString().Split(',')[1]));
		this.labelPosition = new Vector2(int.Parse(loadData["labelposition"].ToString().Split(',')[0]), int.Parse(loadData["labelposition"].ToString().Split(',')[1]));
		this.starBaseName = loadData["starbaseName"].ToString();
		this.label = loadData["label"].ToString();
	}
}
