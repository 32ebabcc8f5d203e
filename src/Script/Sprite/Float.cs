using UnityEngine;

public class Float : MonoBehaviour {

	Vector3 pos;
	public float Floatamount=2f;
	public float speed = 500f;
	float startpos;
	// Use this for initialization
	void Start () {
		// The start position is captured once, so x and z stay fixed at their Start values.
		pos = transform.localPosition;
		startpos = pos.y;
	}
	
	// Update is called once per frame
	void Update () {

		// speed is the height of the bob and Floatamount its rate: 500 units at 2 rad/s gives one
		// cycle about every 3.14 s.
		transform.localPosition = new Vector3(pos.x,pos.y + speed*Mathf.Sin (Floatamount * Time.time),pos.z);
	}
}
