/*
 * Keeps a level id and a count from one level record, both as unparsed strings.
 */
using System.Collections;
using UnityEngine;

public struct shipLevel
{
	public string levelId;

	public string count;

	public shipLevel(Hashtable loadData)
	{
		this.levelId = loadData["level_id"].ToString();
		this.count = loadData["count"].ToString();
	}
}
