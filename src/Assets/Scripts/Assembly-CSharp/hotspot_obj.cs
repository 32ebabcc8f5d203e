/*
 * Describes a hotspot position with its animation. A hotspot is either read from a hashtable or
 * built from a bare "x,y,z" string with fixed transporter-pad values.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public struct HotSpots
{
	public STAnimation animations;

	public string categoryCode;

	public string code;

	public ArrayList images;

	public bool isFlipped;

	public string label;

	public UnityEngine.Vector3 position;

	public int time;

	public HotSpots(Hashtable loadData)
	{
		Hashtable hashTableFromStringCode = HashTableRetrieval.GetHashTableFromStringCode(loadData["animations"].ToString());
		// Left null when the animation code does not expand to a hashtable.
		this.animations = ((hashTableFromStringCode == null) ? null : new STAnimation(hashTableFromStringCode));
		this.categoryCode = loadData["categoryCode"].ToString();
		this.code = loadData["code"].ToString();
		this.images = (ArrayList)loadData["images"];
		// A missing key gives false; otherwise only a value of 1 counts as flipped.
		this.isFlipped = ((loadData["isflipped"] != null) ? (int.Parse(loadData["isflipped"].ToString()) == 1) : false);
		this.label = loadData["label"].ToString();
		// Coordinates are parsed as integers before being stored as floats, so "1.5" throws
		// FormatException.
		this.position.x = int.Parse(loadData["positionX"].ToString());
		this.position.y = int.Parse(loadData["positionY"].ToString());
		this.position.z = int.Parse(loadData["positionZ"].ToString());
		this.time = int.Parse(loadData["time"].ToString());
	}

	public HotSpots(string key)
	{
		string[] array = key.Split(',');
		this.position.x = int.Parse(array[0]);
		this.position.y = int.Parse(array[1]);
		this.position.z = int.Parse(array[2]);
		// Every hotspot built this way shares the animation from code "oc60-o644", with time 2 and
		// no images.
		Hashtable hashTableFromStringCode = HashTableRetrieval.GetHashTableFromStringCode("oc60-o644");
		this.animations = new STAnimation(hashTableFromStringCode);
		this.categoryCode = "oc34";
		this.code = "none";
		this.label = "Transporter Pad";
		this.images = null;
		this.isFlipped = false;
		this.time = 2;
	}
}
