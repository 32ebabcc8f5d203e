/*
 * Fires a staggered volley of curved bullets from this object's position, one per live target
 * ship, starting 1.6 seconds after it appears and ending when the object is destroyed at 5
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : MonoBehaviour {

	public float startpos,start_y_pos = 10;
	public Transform target;
	public float forwardspeed = 2f;
	public AnimationCurve curvemoment;
	public List<ShipsInfo> ships = new List<ShipsInfo>();
	public List<GameObject> targetships = new List<GameObject>();
	public List<GameObject> bullets = new List<GameObject> ();
	float yaxis;
	float timer;
	
	// Use this for initialization
	IEnumerator Start () {
		Destroy (gameObject, 5);
		yield return new WaitForSeconds (1.6f);

		for (int i=0; i<targetships.Count; i++) {

			// ships and targetships are matched by index, so ships needs at least as many entries
			// as targetships.
			if(ships[i].isAlive == true)
			{
				GameObject bullet = Instantiate (Resources.Load<GameObject>("Prefabs/targetbullet")) as GameObject;
				bullet.transform.position = transform.position;
				CurvedBullet curvedproj = bullet.GetComponent<CurvedBullet>();
				
				curvedproj.target = targetships[i].transform.position;
				// Builds the bullet's curve from the target assigned just above, so the target
				// must be set before this call.
				curvedproj.Start();
				yield return new WaitForSeconds (0.05f);
			}			
		}
	}
}
