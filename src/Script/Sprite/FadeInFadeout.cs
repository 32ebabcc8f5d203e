using UnityEngine;

public class FadeInFadeout : MonoBehaviour {

	SpriteRenderer mysprite;
	public float fadespeed = 0.5f;
	public float fadeamount = 0.7f;
	float fadevalue;
	Color SpriteColor;

	// Use this for initialization
	void Start () {
		// Needs a SpriteRenderer on the same object.
		mysprite = GetComponent<SpriteRenderer> ();
		// The color is copied once, so later tint changes made elsewhere are overwritten every
		// frame.
		SpriteColor = mysprite.color;
	}
	
	// Update is called once per frame
	void Update () {
		// PingPong keeps fadevalue between 0 and 0.3.
		fadevalue = Mathf.PingPong (Time.time*fadespeed, 0.3f);
		// With the defaults, alpha swings between 0.7 and 1.0.
		SpriteColor.a = fadeamount + fadevalue;
		mysprite.color = SpriteColor;
	}
}
