/*
 * Moves a bullet along an animation curve from its spawn point to target, stepping x each frame
 * and reading y from the curve; Start must run after target is set.
 */
using UnityEngine;

public class CurvedBullet : MonoBehaviour {

	public AnimationCurve curvemoment;
	public Vector3 target;
	float yaxis;
	float timer;

	// Use this for initialization
	public void Start () {
		curvemoment.AddKey (transform.position.x,transform.position.y);
		// Middle key: x is one third of the sum of both x values and y is their average; from
		// (0,0) to (9,4) it lands at (3,2).
		curvemoment.AddKey((transform.position.x+target.x)/3f,(target.y+transform.position.y)/2f);
		
		curvemoment.AddKey(target.x,target.y);

		timer = transform.position.x;
		Destroy(gameObject,2.0f);
		angle = transform.eulerAngles;
		
	}

	Vector3 angle;

	// Update is called once per frame
	void Update () {
		
		float angle = (Mathf.Atan2(yaxis,timer)-Mathf.Atan2(transform.position.x,transform.position.y)) * Mathf.Rad2Deg;
		
		transform.eulerAngles = new Vector3 (0, 0, angle-90f);

		timer += Time.deltaTime * 8500;
		
		yaxis = curvemoment.Evaluate(timer);

		Vector3 temppos = transform.position;
		temppos.y = yaxis;
		
		float distance = (target - transform.position).sqrMagnitude;
		if((temppos.x - target.x) <= 0)
			temppos.x  = timer;

		transform.position = temppos;

	}
}
