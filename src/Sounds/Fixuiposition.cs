/*
 * Each frame, places this object at the world point that the camera in UIController.camera_nui
 * maps from its parent's position, plus a fixed and an adjustable offset.
 */
using UnityEngine;


public class Fixuiposition : MonoBehaviour {
	
	public Vector3 offset;
	public Vector3 adjustpos;
	Camera Mycam;
	void Start () {
			// Overwrites any inspector value, so only adjustpos can be tuned per object.
			offset = new Vector3(58.4f,-109.3f,0f);	
		Mycam = UIController.camera_nui;;
		transform.localScale = Vector3.one;
	}
	
	void Update () {

		Vector3 lastPosition;
			lastPosition = Mycam.ScreenToWorldPoint(transform.parent.position);
		transform.localPosition = lastPosition + offset+adjustpos;

	}

	
}
