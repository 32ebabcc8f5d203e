/*
 * Handles taps on the series-pack screen in the same way as the ship screen, but the labels sit
 * under the "ShipsSeriesScreen" root and are named "Label_Code". Each info handler raises two
 * events in a fixed order: EVENT_SERIES_PACK_INFO with the code, then
 * EVENT_NEXTGENERATIONPACK_ENABLE with no payload. Each purchase handler raises
 * EVENT_REAL_PURCHASE_SERIES_PACK with the code read from the same tab label as its info handler.
 * OnEnable registers OnClickExit for the back button and asks SeriesPackManager to refresh
 * localised costs every time the screen is enabled.
 */
using UnityEngine;
using System.Collections;

public class ShipSeriesScreen : MonoBehaviour
{
	public void OnClickFirstInfo()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_InfoTap);
		GameObject childLable  ;		
		// If the scene path changes, FindChild returns null and the .gameObject access throws, so
		// neither event is raised.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsSeriesScreen/Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Label_Code").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		// The code-carrying event is raised first and the payload-free enable event second; all
		// three info handlers keep this order.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SERIES_PACK_INFO,(object)resultTable);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEXTGENERATIONPACK_ENABLE);
	}
	
	public void OnClickSecondInfo()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_InfoTap);
		GameObject childLable  ;		
		// The SecondTab lookup, under Centerpannel_010.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsSeriesScreen/Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Label_Code").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
			
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SERIES_PACK_INFO,(object)resultTable);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEXTGENERATIONPACK_ENABLE);
	}
	
	public void OnClickThirdInfo()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_InfoTap);
		GameObject childLable  ;		
		// The ThirdTab lookup, under Centerpannel_011.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsSeriesScreen/Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Label_Code").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
			
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SERIES_PACK_INFO,(object)resultTable);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEXTGENERATIONPACK_ENABLE);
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
	/// <summary>
	/// Unlike the handlers above, this one and OnClickFederationExchange raise their event without
	/// playing a sound.
	/// </summary>
	public void OnClickSeriesPack()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SERIESPACKSCREEN_ENABLE);
	}
	
	public void OnClickFederationExchange()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_STORE);
	}
	
	
	public void OnClickExit()
	{
		// As on the ship screen, the main-menu event is raised before the close sound.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close);
	}
	
	public void OnEnable()
	{
		EventDelegate del = new EventDelegate(this, "OnClickExit");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(del);
		// This runs on every enable, after the back-button registration, so costs are refreshed
		// each time the screen is shown.
		SeriesPackManager.GetSharedInstance().UpdateLocalisedCost();
	}
	
	public void OnClickFirstSeriesPackPurchase()
	{
		        SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		GameObject childLable  ;		
		// This reads the same label as OnClickFirstInfo, so the purchased code matches the one
		// shown in the info view.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsSeriesScreen/Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Label_Code").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
			
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		// The payload is {"code": label text}, for example {"code": "ABC"} for a label reading
		// "ABC".
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REAL_PURCHASE_SERIES_PACK,(object)resultTable);
	}
	
	public void OnClickSecondSeriesPackPurchase()
	{
		        SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		GameObject childLable  ;		
		// This reads the same label as OnClickSecondInfo.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsSeriesScreen/Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Label_Code").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
			
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REAL_PURCHASE_SERIES_PACK,(object)resultTable);
	}
	
	public void OnClickThirdSeriesPackPurchase()
	{
		        SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
		GameObject childLable  ;		
		// This reads the same label as OnClickThirdInfo.
		childLable = UIController.camera_nui.transform.GetChild(0).FindChild("ShipsSeriesScreen/Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Label_Code").gameObject;
		string labelValue = childLable.GetComponent<UILabel>().text;
			
		Hashtable resultTable = new Hashtable();
		resultTable.Add("code",labelValue);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REAL_PURCHASE_SERIES_PACK,(object)resultTable);
	}
}
