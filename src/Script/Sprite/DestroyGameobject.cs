/*
 * Removes its own game object from the scene whenever DestroyObject is invoked.
 */
using UnityEngine;

public class DestroyGameobject : MonoBehaviour {

	public void DestroyObject(){
		Destroy (gameObject);
	}

}
