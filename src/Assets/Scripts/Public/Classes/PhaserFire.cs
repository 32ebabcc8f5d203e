/*
 * Plain record of one shot: its scene object, source and destination avatars, and attack level.
 */
using UnityEngine;

public class PhaserFire
{
	public GameObject fireObject = null;
	public Avatar source;
	public Avatar destination;
	public int attackLevel;
}
