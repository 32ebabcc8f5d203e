/*
 * Reads a hull's sprite id and builds one nodeInfo for each entry in its files list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class shipHullInfo 
{

	public string spriteId;
	
	public List<nodeInfo> listNodesInfo = new List<nodeInfo>();

	public shipHullInfo(Hashtable loadData)
	{
		this.spriteId = loadData["spriteId"].ToString();
		ArrayList arrayList = loadData["files"] as ArrayList;
		// Each element is cast to Hashtable, so an entry of another type throws
		// InvalidCastException, and a missing list throws NullReferenceException.
		foreach (Hashtable loadData2 in arrayList)
		{
			this.listNodesInfo.Add(new nodeInfo(loadData2));
		}
	}
}
