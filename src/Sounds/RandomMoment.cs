/*
 * Drifts the object toward random points within radius of its parent's origin, choosing a new
 * point each time the timer passes a threshold.
 */
using UnityEngine;

public class RandomMoment : MonoBehaviour {
	
	Vector3 tempos;
	public Vector3 StarPos;
	public Vector3 EndPos;
	float timer;
	public float speed = 50f;
	public float radius;
	float tempvalue = 2.0f;
	void Update () {

		transform.localPosition = Vector3.MoveTowards (transform.localPosition, tempos, speed * Time.deltaTime);

		  timer+= 5f*Time.deltaTime;

		if (timer >= tempvalue) {
						tempos = Random.insideUnitCircle * radius;
						timer = 0.0f;
						// The integer Range excludes 15, so thresholds run 5 to 14, or 1 to 2.8
						// seconds at 5 timer units per second.
						tempvalue = Random.Range (5, 15);
				}

	}
}
