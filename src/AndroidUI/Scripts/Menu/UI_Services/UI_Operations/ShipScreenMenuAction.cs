/*
 * Routes taps on the ship screen to events. Navigation buttons play a sound and raise an event
 * with no payload. Info and purchase buttons read a code from a UILabel at a fixed path under the
 * first child of UIController.camera_nui and send it in a Hashtable under the single key "code".
 * Each of FirstTab, SecondTab and ThirdTab has one info handler and one purchase handler that read
 * the same label, so both carry the same code for a tab. All three info handlers raise
 * EVENT_NEXTGENERATIONSHIPINFO_ENABLE and all three purchase handlers raise EVENT_SHIP_SELECTION,
 * so the receiver can tell the tabs apart only by the code. OnEnable registers OnClickExit for the
 * device back button.
 */
using UnityEngine;
using System.Collections;

public class ShipScreenMenuAction : MonoBehaviour
{	
	public void OnClickExit()
	{
		// The main-menu event is raised before the close sound is played.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
		        SoundManager.SharedInstance.playSound ( SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close);
	}
	
	public void OnEnable()
	{
		// The method is bound by its name string, so renaming OnClickExit silently breaks the
		// back-button link.
		EventDelegate del = new EventDelegate(this, "OnClickExit");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(del);
	}
	
	public void OnClickFederationExchange() 
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_STORE);
	}
	
	public void OnClickUniforms()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SPECIAL_CLICK);
	}
	
	public void OnClickShips()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_CLICK);
	}
	
	public void OnClickSeriesPack()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SERIESPACKSCREEN_ENABLE);
	}
	
	public void OnClickOriginalSeriesInfo()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_InfoTap);
		GameObject childLable  ;		
		// The path is resolved on every tap. If any segment is renamed in the scene, FindChild
		// returns null and .gameObject throws before any event is raised.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsScreen/Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Label_ShipCode").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
		
		Hashtable resultTable = new Hashtable();
		// The payload is the label text as shown. For example, a label reading "ABC" produces
		// {"code": "ABC"}.
		resultTable.Add("code",labelValue);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEXTGENERATIONSHIPINFO_ENABLE,(object)resultTable);
	}
	
	public void OnClickNextGenerationSeriesInfo()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_InfoTap);
		GameObject childLable  ;		
		// This is the same lookup as the FirstTab info handler, but under
		// SecondTab/Centerpannel_010.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsScreen/Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Label_ShipCode").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
		
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		
		// This is the same event the other two info handlers raise; only the code differs.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEXTGENERATIONSHIPINFO_ENABLE,(object)resultTable);
	}
	
	public void OnClickVoyagerShipInfo()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_InfoTap);
		GameObject childLable  ;		
		// The ThirdTab lookup, under Centerpannel_011.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsScreen/Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Label_ShipCode").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
		
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEXTGENERATIONSHIPINFO_ENABLE,(object)resultTable);
	}
	
	public void OnClickOriginalShipPurchase()
	{
		        SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		GameObject childLable  ;		
		// This reads the same label as OnClickOriginalSeriesInfo, so info and purchase for
		// FirstTab send an identical code.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsScreen/Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Label_ShipCode").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
		
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		// The selection event with the code is this handler's only output.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_SELECTION,(object)resultTable);
	}
	
	public void OnClickNextGenShipPurchase()
	{
		        SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		GameObject childLable  ;		
		// This reads the same label as OnClickNextGenerationSeriesInfo.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsScreen/Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Label_ShipCode").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
		
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_SELECTION,(object)resultTable);
	}
	
	public void OnClickVoyagerShipPurchase()
	{
		        SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		GameObject childLable  ;		
		// This reads the same label as OnClickVoyagerShipInfo.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsScreen/Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Label_ShipCode").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
		
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHIP_SELECTION,(object)resultTable);
	}
}
