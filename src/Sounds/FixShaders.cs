/*
 * On Awake, reassigns the shader of every renderer on this object and its children, inactive ones
 * included, to the shader found under the same name.
 */
using UnityEngine;

public class FixShaders : MonoBehaviour {

	// Use this for initialization
	public void Awake () {
		foreach(Transform child in gameObject.GetComponentsInChildren<Transform>(true)){
			if(child.gameObject.renderer != null){
				child.gameObject.renderer.material.shader = Shader.Find(child.gameObject.renderer.material.shader.name);
			}	
		}
	}
	
}
