using UnityEngine;

public class movetowards : MonoBehaviour {
	public Vector3 target;
	public float speed = 1500f;
	// Use this for initialization
	void Start () {
	
		// Removes only this script after five seconds; the object stays where it stopped.
		Destroy (this, 5f);
	}
	
	// Update is called once per frame
	void Update () {
	

		transform.localPosition = Vector3.MoveTowards (transform.localPosition, target, speed * Time.deltaTime);
	}
}
