using UnityEngine;

/// <summary>
/// Vibrates the particualr object
/// </summary>
public class Vibration : MonoBehaviour 
{
	Vector3 startpos;

	//speed at which the object needs to move
	public float speed = 5.0f; 
	float timer;
	//amount at which the object needs to vibrate
	public float vibration_amount = 2f;

	public float VibrationTime = 2;
	
	bool stopvibration = true;

	// Use this for initialization
	void Start () 
	{
		// The world position at start is the rest point that the object returns to.
		startpos = transform.position;
		Invoke("Destroycomponent",VibrationTime);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(stopvibration)
		{
			Vector3 v3 = transform.position;
			// PingPong stays between 0 and vibration_amount, so the object only moves upward from
			// rest. With speed 5 and amount 2, a full cycle takes 0.8 s.
			v3.y = startpos.y + Mathf.PingPong (speed * Time.time, vibration_amount);
			transform.position = v3;
		}
	}

	/// <summary>
	/// Destroys the vibrating component
	/// </summary>
	void Destroycomponent()
	{
		stopvibration = false;
		transform.position = startpos;
		// Motion stops after VibrationTime, and the component is removed a further VibrationTime
		// later.
		Destroy (this,VibrationTime);
	}
}
