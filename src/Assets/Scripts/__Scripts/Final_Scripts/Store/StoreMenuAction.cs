using UnityEngine;

/*
	Class, which handles the Store Menu Button Actions. These are the following buttons:
	Federation Exchange, Special, Build, Recruit
*/
public class StoreMenuAction : MonoBehaviour 
{
	// constructor
	public StoreMenuAction ()
	{
	}

	// Event-Handler for Federation-Exchange Button
	public void OnClickFederationExchange ()
	{
		// Sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1.0f, false, 1, -1 );
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open, 1.0f, false, 1, -1 );
		
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_FEDERATIONEXCHANGE_CLICK );
	}
	
	// Event-Handler for Return Button
	public void OnClickReturn ()
	{
		// The tap flag is cleared before the exit event, so listeners for EVENT_STORE_EXIT already
		// see taps disabled.
		EmptyRoomClickAction.m_bIsenableTap = false;
		
		// send event EVENT_STORE_EXIT
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_STORE_EXIT );
		
		// Sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close, 1.0f, false, 1, -1 );
	}
	
	/// <summary>
	/// This runs on every enable. The back-button handler is bound by the method name string, so
	/// renaming OnClickReturn breaks the device back button without any compile error.
	/// </summary>
	public void OnEnable()
	{
		EventDelegate deviceDelegate = new EventDelegate( this, "OnClickReturn" );
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(deviceDelegate);
	}

	// Event-Handler for Special Button
	public void OnClickSpecial ()
	{
		// Sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close, 1.0f, false, 1, -1 );
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f, false, 1, -1 );
		
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_SPECIAL_CLICK );
	}
	
	// Event-Handler for Build Button
	public void OnClickBuild ()
	{
		// Sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close, 1.0f, false, 1, -1 );
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f, false, 1, -1 );
		
		// send event EVENT_EMPTYROOMCLICK
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_EMPTYROOMCLICK, null );
	}
	
	// Event-Handler for Recruit Button
	public void OnClickRecruit ()
	{
		// sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close, 1.0f, false, 1, -1 );
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1 );
		
		// send event EVENT_RECRUITSCREEN_ENABLE
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_RECRUITSCREEN_ENABLE );
	}
	
	/// <summary>
	/// Until the PVP tutorial is completed, this only shows a popup and returns. No sound plays and
	/// no event is sent.
	/// </summary>
	public void OnCLickFleet ()
	{
		//Cancel the start of the pvp if he haven't done the tutorial
		if( !PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted( ) )
		{
			//Show the pop up to do the tutorial
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			
			UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage( "SKIRMISH TUTORIAL INCOMPLETE", "Starfleet requests you to complete the tutorial before accessing the store, Admiral." );
			
			return;
		}
		
		// Sound
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close, 1.0f, false, 1, -1 );
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f, false, 1, -1 );
		
		// send event EVENT_EMPTYROOMCLICK_PVP
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_EMPTYROOMCLICK_PVP, null );
	}
}
