using UnityEngine;

/// <summary>
/// Empty component: the constructor, Start and Update hold no logic.
/// </summary>
public class PVP_PopUp : MonoBehaviour 
{
    public PVP_PopUp()
    {
		
	}
	

	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}
}
