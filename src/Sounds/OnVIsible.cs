/*
 * Keeps visible in step with whether any camera currently renders this object.
 */
using UnityEngine;

public class OnVIsible : MonoBehaviour {
	public bool visible;
	void OnBecameVisible(){
		visible = true;
	}

	void OnBecameInvisible(){
		visible = false;
	}
}
