/*
 * Turns clicks on the officer, sick-officer, VIP, mission and recruit panels into game actions.
 * Most handlers play a feedback sound through SoundManager and then raise an EventId through
 * EventHandler, and whichever listeners handle that event make the actual screen change. The class
 * keeps no state, so its handlers can be wired to buttons and called in any order. The VIP back
 * handler is the exception: it clears blinking text and switches the UIController state itself
 * instead of raising an event.
 */
using UnityEngine;
using System;

public class CharacterInfoClickAction : MonoBehaviour
{
	public void OnClickCharacterInfoBack()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open , 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERSINFO_EXIT);
	}

	/// <summary>
	/// Raises two events in a fixed order. The sick-officer info exit goes out first and the
	/// sick-officer click second, so listeners see the info panel closed before the sick-officer
	/// click is handled.
	/// </summary>
	public void OnClickSickOfficerInfoBack()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open , 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICERS_INFO_EXIT);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICERS_CLICK);
	}

	public void OnEnable(){
	}

	/// <summary>
	/// No event is raised here. Blinking animations are cleared with a null argument, and then the
	/// UI state is set directly to FederationRoom, where the other back handlers announce the
	/// change through an event.
	/// </summary>
	public void OnClickVipInfoBack()
	{
		TextBlink.getSharedInstance().DestroyBlinkingAnimations (null);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close , 1.0f , false , 1 , -1 );
		UIController.GetSharedInstance().SetState(UIController.EUIState.FederationRoom);
	}

	/// <summary>
	/// The mission and away-mission select handlers play no sound and only raise their event, so
	/// any feedback has to come from the listeners.
	/// </summary>
	public void OnClickAwayMissionCharacterSelectBack()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_AWAYMISSION_SELECT_BACK);
	}
	
	public void OnClickAwayMissionCharacterSelect()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_AWAYMISSION_SELECT );
	}

	public void OnClickMissionCharacterSelectBack()
	{
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_MISSION_SELECT_BACK );
	}
	
	public void OnClickMissionCharacterSelect()
	{
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_MISSION_SELECT );
	}
	
	/// <summary>
	/// All six arrow handlers play the same beep. The officer, VIP and recruit variants differ only
	/// in which left or right event they raise, so the panel listening for it decides what paging
	/// means.
	/// </summary>
	public void OnClickLeftArrow()
	{
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Computerbeep_6_3 , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERINFO_LEFTARROW_CLICK);
	}
	
	public void OnClickVIPleftArrow()
	{
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Computerbeep_6_3 , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIPINFO_LEFTARROW_CLICK);
	}

	public void OnClickVIPrightArrow()
	{
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Computerbeep_6_3 , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIPINFO_RIGHTARROW_CLICK);
	}

	public void OnClickRightArrow()
	{
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Computerbeep_6_3 , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERINFO_RIGHTARROW_CLICK);
	}

	public void OnClickAssign()
	{
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_OfficerSelectSound , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERINFO_ASSIGN_CLICK);
	}

	public void OnClickCollect()
	{
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_OfficerSelectSound , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERINFO_COLLECT_CLICK);
	}

	public void OnClickVipAssign()
	{
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_OfficerSelectSound , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIP_SELECT_CLICKED);
	}
	public void OnClickTrain(){
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Officer_Training_Window_Open , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_TRAIN);
	}

	public void OnClickRecruit(){
	}

	/// <summary>
	/// This handler raises the recruit popup event. The 0x0001 passed to playSound is the same
	/// value 1 used by the other handlers.
	/// </summary>
	public void OnClickDilithiumPurchase()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close,1.0f,false,0x0001,-1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_RECRUIT_POPUP);
	}

	public void OnClickHealOfficer()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close,1.0f,false,0x0001,-1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_HEAL_OFFICER);
	}

	public void OnClickRecruitLeftArrow(){
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Computerbeep_6_3 , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_RECRUITPANEL_CLICKLEFT);
	}

	public void OnClickRecruitRightArrow(){
		SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Computerbeep_6_3 , 1.0f , false , 1 , -1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_RECRUITPANEL_CLICKRIGHT);
	}

}
