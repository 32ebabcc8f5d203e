/*
 * Wraps the single "node" string of one file entry.
 */
using System.Collections;
using UnityEngine;

public struct nodeInfo
{
	public string node;

	public nodeInfo(Hashtable loadData)
	{
		this.node = loadData["node"].ToString();
	}
}
