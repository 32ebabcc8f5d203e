/*
 * Button handlers for the VIP officers menu. Each click plays a HUD sound and raises one event
 * through the shared EventHandler, leaving the actual screen change to whatever listens for that
 * event. On every enable, the exit handler is registered as the device back-button action, so the
 * hardware back key leaves the menu the same way the on-screen return button does.
 */
using System;
using UnityEngine;

public class VIPOfficersMenuAction : MonoBehaviour 
{
	public VIPOfficersMenuAction()
	{
	}
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	// Return-Button Action
	public void OnClickExit()
	{	
		// send event EVENT_TELEPORT_EXITCLICK
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_TELEPORT_EXITCLICK );
		
		// Unlike the other buttons here, the exit sound plays after the event is raised rather
		// than before it.
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1 );
	}

	public void OnEnable()
	{
		// OnClickExit is bound by its name as a string, so renaming it breaks the back key
		// silently.
		EventDelegate deviceDelegate = new EventDelegate( this, "OnClickExit" );
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(deviceDelegate);
	}
	
	// Available-Vips Button
	public void OnClickAvailableVips()
	{
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1 );

		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_ONCLICK_AVAILABLEVIPS );
	}
	
	// Active-Vips Button
	public void OnClickActiveVips()
	{
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1 );
		
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_ONCLICK_ACTIVEVIPS );
	}
	
	// Transport-Tab, Starbase Button
	public void OnClickStarBase()
	{
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_ONCLICK_STARBASE );
	}
	
	// Transport-Tab, InitiateStory Button
	public void OnClickInitiateStory()
	{
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1 );
		
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_ONCLICK_INITATESTORY );
	}
}
