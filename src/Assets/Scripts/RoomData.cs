using UnityEngine;

/// <summary>
/// Holds a room's name on its GameObject. Start and Update do nothing.
/// </summary>
public class RoomData : MonoBehaviour {
	public string roomName;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
