/*
 * Shows each string of the list on the label in turn, pausing textdelaytime between them, starting
 * over on each enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextAnimation : MonoBehaviour {

	public UILabel textanimation;
	public List<string> animationstring = new List<string>();
	public float textdelaytime = 0.1f;
	// Use this for initialization
	void OnEnable () {
		StartCoroutine (AnimaitonText ());
	}

	IEnumerator AnimaitonText(){
		int j = 0;
		while(true){
			textanimation.text = animationstring[j];
			j++;
			// Wraps back to the first string.
			if(j>= animationstring.Count)
				j = 0;	
			yield return new WaitForSeconds(textdelaytime);
		}
	}



}
