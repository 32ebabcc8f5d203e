/*
 * Builds a small Hashtable payload and raises EVENT_FB_POST_MESSAGE through the shared
 * EventHandler, so the posting itself is left to whatever listens for that event.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShareFB : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Sets MenuSocialScreen.isFromFBButton before raising the event and tags the payload with type
	/// "levelup"; the other handlers send neither.
	/// </summary>
	public void OnLevelUp()
	{
		MenuSocialScreen.isFromFBButton = true;
		Hashtable userData = new Hashtable();
		String description=	"I just reached Level " +
			HUDdisplay.GetCurrentLevel()+" in "+ Const.GAME_NAME +"!";
		userData.Add("description", description);
		userData.Add("type", "levelup");
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_POST_MESSAGE, userData);		
	}
	
	public void OnAchievementComplete()
	{
		Hashtable userData = new Hashtable();
		userData.Add("description", "Test");
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_POST_MESSAGE, userData);
	}
	
	public void OnStoryComplete()
	{
		Hashtable userData = new Hashtable();
		userData.Add ("description", "Test");
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_POST_MESSAGE, userData);
	}
	
	public void OnAssigmentComplete()
	{
		String descriptionText = transform.FindChild("").GetComponent<UILabel>().text;
		// Case-insensitive match; the event is raised with no payload.
		if (descriptionText.ToLower().Contains("share"))
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_POST_MESSAGE);
		}
	}
}
