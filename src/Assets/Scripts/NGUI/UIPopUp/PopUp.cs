/*
 * Builds modal message and confirmation popups from one prefab, "UI/Prefabs/PopUps/PopupType1", in
 * a fixed sequence of steps. Each Create method raises g_PopupExists, instantiates the prefab into
 * m_ptrPopupdisplay and parents it under m_ptrPopupMenu. It then scales, positions and layers it,
 * and fills the title label (lbl_Expansion) and body label (lbl_toReachLevel). Buttons are wired
 * to handler methods on the PopUpAction component of m_ptrPopupMenuPanel, and one delegate is
 * registered with UIController for the device back button. Shared fields such as m_SroomId,
 * currentPackCode, mainText and middleText carry values between these builders and the handlers
 * that run when a button is pressed.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class PopUp : IEventListener
{
	/// <summary>
	/// Shows a one-button notice whose title and body are chosen by id; level is only read by case
	/// 15. An id with no case keeps the prefab's own title and body text but still gets the generic
	/// OK wiring. Cases 29 and 28 return early, so their OK button runs only their own handler and
	/// never OnClickOKpopup.
	/// </summary>
	public void CreateOKpopups(int id, int level = 0)
	{
		// Marks the shared state as having an open popup; nothing in this method clears it again.
		g_PopupExists =  true;
		// Plays the prompt sound for every id, including ids that have no case below.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1f, false, 1, -1);
		
		// Overwrites m_ptrPopupdisplay with the new instance; any earlier popup object is not
		// destroyed here.
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1"); 
		// Parenting comes before the local scale and position are set, because Unity keeps world
		// placement when a parent changes; setting local values first would leave them altered
		// once the object is reparented.
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
		// On a 4:3 camera aspect only the scale is swapped for the iPad constant; the position
		// that follows is the same for every aspect.
		if(checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
		}
		
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		// NGUI draws panels with a higher depth over lower ones, so popupDepth decides what the
		// popup covers. The unnumbered line after this blanks the current-level sub-label, because
		// this layout uses only the title and body.
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent (typeof(UILabel))).text = string.Empty;
		// Each case writes the title first and then the body; both labels are nested under
		// InsufficientFund_Center, so a renamed child in the prefab makes FindChild return null
		// and the chained GetComponent throw.
		switch(id)
		{
		// Both the title and body text are fixed for this id; the body comes from
		// Const.FREE_CREW_MESSAGE rather than a literal.
		case 10:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "FREE CREW REQUIRED";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text =Const.FREE_CREW_MESSAGE;
			break;
			
		case 11:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "MAX LIMIT REACHED";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "You cannot place rooms more than maximum limit!";
			break;
			
		// The level argument is placed in the body text. For example, level 12 gives "You have to
		// reach level 12 to unlock the room.", and the default of 0 gives "level 0".
		case 15:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "LOCKED";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "You have to reach level " + level.ToString() + " to unlock the room.";
			break;
		case 20:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "ROOM LOCKED";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "UNLOCKS IN NEXT EXPANSION";
			break;
		case 21:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text= "OFFICER IS BUSY";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "When an Officer is busy, training and reassigning is not possible.";
			break;
		case 22:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text= "OFFICER IS SICK";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "When an Officer is sick, training and reassigning is not possible.";
			break;
		case 23:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "SORRY!";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "PLEASE EXPAND GAME AREA!";
			break;
		case 25:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text= "OFFICER EN ROUTE";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "An officer is currently on their way to the assigned room.";
			break;
		// Cases 26, 29 and 30 share the Const.INSUFFICIENT_RESOURCES title and differ only in the
		// body text and, for 29, in how the OK button is wired.
		case 26:
				((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text= Const.INSUFFICIENT_RESOURCES;
				((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "Convert dilithium for insufficient resources.";
			break;
		case 29:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = Const.INSUFFICIENT_RESOURCES;
			
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "You don't have enough resources to play this challenge.";
			
			// NGUI's EventDelegate stores the target component and a method name and looks the
			// method up by reflection. If the handler on PopUpAction is renamed, this binding no
			// longer matches it, and the compiler gives no error.
			EventDelegate OtherDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickHolodeckChallengeInsufficientResourcesOKpopup");


			((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(OtherDelegate);
			// Registers the same delegate for the device back button, so pressing back does what
			// the OK button does.
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(OtherDelegate);
			// Returns before the generic wiring at the end of the method, so OnClickOKpopup is
			// never added for this id.
			return;
		case 30:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = Const.INSUFFICIENT_RESOURCES;
			
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "You don't have enough resources to place Room.";
			break;
		// Cases 27 and 31 share the Const.INSUFFICIENT_DILITHIUM title and differ only in the body
		// text.
		case 27:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = Const.INSUFFICIENT_DILITHIUM;
			
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "Please acquire more Dilithium from Store to proceed further.";
			break;
					
		case 28:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "SORRY!";
			
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "Please select one challenge.";
			
			// Binds the OK button to a handler specific to challenge selection; like case 29, this
			// path does not reach the shared OK wiring below.
			EventDelegate other = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickHolodeckSclectChallengeOKpopup");
			
			
			((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(other);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(other);
			// Exits early so that only this handler is attached to OK and to the back button.
			return;
		
		case 31:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = Const.INSUFFICIENT_DILITHIUM;
			
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "Please acquire more Dilithium from Store to unlock the Holodeck.";
			break;
		
		case 32:
			
				((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "Explored!";
				
				((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "This node has been explored already.";
				break;
		
		case 33:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "ROOM CANNOT BE MOVED";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "Either an Officer or Crewman is on the \n way to room. Try again later.";
			break;
		case 35:
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = "FULLY TRAINED";
			((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = "The selected officer is fully trained in this skill. Please selet another skill or officer.";
			break;	
		}
		// Reached by every case except 29 and 28, and by ids that match no case. It gives the OK
		// button the shared OnClickOKpopup handler.
		EventDelegate onClickPopupOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickOKpopup");
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(onClickPopupOk);
		// The back button gets the same delegate as OK.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onClickPopupOk);
	}
	
	/// <summary>
	/// Builds the same one-button layout with caller-supplied title and body text. Unlike the other
	/// builders in this file, it plays no sound. OK and back both go to OnClickOKpopup.
	/// </summary>
	public void CreateComingSoonPopUp(string officerName, string message)
	{
		g_PopupExists =  true;
		// The prefab setup that follows uses the same steps and order as CreateOKpopups: parent,
		// then scale, then the 4:3 override, then position and depth.
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1"); 
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
		if(checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
		}
		
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent (typeof(UILabel))).text = string.Empty;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = officerName;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = message;
		
		EventDelegate onClickPopupOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickOKpopup");
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(onClickPopupOk);
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onClickPopupOk);
	}
	
	/// <summary>
	/// Turns the prefab into a YES/NO question: Btn_Ok becomes YES and Btn_Empty becomes NO.
	/// mainText is used as the title and middleText as the body. roomId is kept in m_SroomId for
	/// the handlers; roomName is not read by this method.
	/// </summary>
	public void CreateRoomPlacePopup(string mainText, string middleText,string roomName,string roomId)
	{
		g_PopupExists = true;
		// Plays the prompt sound before the popup object is built.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1f, false, 1, -1);
		
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1"); 
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
		if(checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
		}
		
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		
		// The button captions are rewritten next, so the prefab's default OK caption is replaced
		// on both buttons.
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent (typeof(UILabel))).text = "NO";
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent (typeof(UILabel))).text = "YES";
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = mainText;
		
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent (typeof(UILabel))).text = string.Empty;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = middleText;
		
		// Stores the room id on the shared instance so that OnClickRoomPlacePopupOK and
		// OnClickRoomPlacePopupNo can read it later. A second call before the player answers
		// replaces the stored id.
		m_SroomId = roomId;
		
		EventDelegate onClickRoomPlacePopupOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction,  "OnClickRoomPlacePopupOK");
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(onClickRoomPlacePopupOk);
		
		EventDelegate onClickRoomPlacePopupNo = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction,  "OnClickRoomPlacePopupNo");
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent (typeof(UIButton))).onClick.Add(onClickRoomPlacePopupNo);
		// Only the NO handler is registered for the device back button, so back declines the
		// placement.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onClickRoomPlacePopupNo);
	}
	
	/// <summary>
	/// General YES/NO popup where the caller supplies both delegates and may relabel the buttons.
	/// For example, passing yes "BUY" and no "LATER" puts those captions on Btn_Ok and Btn_Empty.
	/// noAction goes to Btn_Empty and to the back button.
	/// </summary>
	public void CreateYesNoPopUp(string mainText, string middleText, EventDelegate yesAction, EventDelegate noAction, string yes = "YES", string no = "NO")
	{
		g_PopupExists = true;
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1f, false, 1, -1);
		
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1"); 
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
		if(checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
		}
		
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent (typeof(UILabel))).text = no;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent (typeof(UILabel))).text = yes;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = mainText;
		
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent (typeof(UILabel))).text = string.Empty;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = middleText;
		
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(yesAction);
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent (typeof(UIButton))).onClick.Add(noAction);
		// The back button is registered with noAction first, even when noAction is null.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noAction);
		// When the caller passes no noAction, yesAction is also registered after it, so the back
		// button has a non-null delegate to run.
		if(noAction == null){
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(yesAction);
		}
	}
	
	/// <summary>
	/// Pack purchase confirmation. packInfo must hold "code", and for id 9 also "packName". A
	/// missing key makes Hashtable return null, and the following ToString throws. Only id 9 has a
	/// case. For any other id, the labels show whatever mainText and middleText already hold from
	/// an earlier popup, and no button or back delegates are added.
	/// </summary>
	public void CreatePackPurchasePopUps(int id, Hashtable packInfo)
	{
		g_PopupExists = true;
		
		// Uses the confirm sound instead of the prompt sound used by the OK and room-placement
		// popups.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
		
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1"); 
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
		if(checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
		}
		
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent (typeof(UILabel))).text = "NO";
        ((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent (typeof(UILabel))).text = "YES";
		// Keeps the pack code on the shared instance so the purchase handlers can tell which pack
		// was confirmed. This happens before the switch, so it runs for every id.
		currentPackCode = packInfo["code"].ToString();
		switch(id)
		{	
		case 9:
				// mainText and middleText are shared fields rather than locals, so the values
				// written here persist after this method returns.
				mainText = "Series Pack Purchase";
			// For example, a packName of "Alpha" gives the body "Do you want to purchase Alpha?".
			middleText = "Do you want to purchase " +  packInfo["packName"].ToString() + "?";
			
			// YES is bound to OnClickFirstPackPurchaseYes, and NO (next) is bound to
			// OnClickPackPurchaseNo.
			EventDelegate onClickLimitedTrailPurchaseYes = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickFirstPackPurchaseYes");
			
			
			((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(onClickLimitedTrailPurchaseYes);
			
			
			EventDelegate onClickLimitedTrailPurchaseNo = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickPackPurchaseNo");
			
			
			((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent (typeof(UIButton))).onClick.Add(onClickLimitedTrailPurchaseNo);
			// The back button runs the NO handler, so dismissing the popup with back cancels the
			// purchase.
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onClickLimitedTrailPurchaseNo);
				break;
		}
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = mainText;
		
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent (typeof(UILabel))).text = string.Empty;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = middleText;
		
	}
	
	
	/// <summary>
	/// YES/NO confirmation for training, with the title and body supplied by the caller. YES runs
	/// OnClickTrainConfirmationYes, and NO and back run OnClickTrainConfirmationNo.
	/// </summary>
	public void createTrainingConfirmationPopup(string title,string description)
	{
		g_PopupExists = true;
		
		// Plays the confirm sound, the same sound used by the pack purchase and boost
		// confirmations.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
		
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1"); 
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
		if(checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
		}
		
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent (typeof(UILabel))).text = "NO";
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent (typeof(UILabel))).text = "YES";
		
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = title;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent (typeof(UILabel))).text = string.Empty;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = description;
		
		EventDelegate onClickTrainConfirmationYes = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickTrainConfirmationYes");
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(onClickTrainConfirmationYes);
		
		
		EventDelegate onClickTrainConfirmationNo = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickTrainConfirmationNo");
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent (typeof(UIButton))).onClick.Add(onClickTrainConfirmationNo);
		// The back button maps to the NO handler, matching the other confirmation builders in this
		// file.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onClickTrainConfirmationNo);
	}	
	
	/// <summary>
	/// Boost confirmation whose body is built from the target name and the Dilithium cost. For
	/// example, name "Lab" and dil 50 give a body ending "Do you want to boost the Lab for 50
	/// Dilithium?". The text is held in the shared mainText and middleText fields before it is
	/// written to the labels at the end.
	/// </summary>
	public void CreateBoost6HConfirmation(string name, int dil)
	{
		g_PopupExists = true;
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
		
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1"); 
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
		if(checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
		}
		
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent (typeof(UILabel))).text = "NO";
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent (typeof(UILabel))).text = "YES";
		mainText = "BOOST CONFIRMATION";
		// "\n" splits the body into two lines: the fixed description of the boost first, then the
		// question.
		middleText = "Boost doubles the production for 6hrs. \nDo you want to boost the " + name + " for " + dil.ToString () + " Dilithium?";
		
		// YES runs OnClickBoostConfirmationYes on PopUpAction.
		EventDelegate onClickTrainConfirmationYes = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickBoostConfirmationYes");
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent (typeof(UIButton))).onClick.Add(onClickTrainConfirmationYes);
		
		
		// NO and the back button run OnClickPurchaseGalaxyShipHullNo, the handler bound by name
		// here.
		EventDelegate onClickTrainConfirmationNo = new EventDelegate(m_ptrPopupMenuPanel.GetComponent (typeof(PopUpAction)) as PopUpAction, "OnClickPurchaseGalaxyShipHullNo");
		
		
		((UIButton)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent (typeof(UIButton))).onClick.Add(onClickTrainConfirmationNo);
		// The labels are filled after the buttons are wired. Both happen within this call, so the
		// order does not change what the player sees.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onClickTrainConfirmationNo);
		
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent (typeof(UILabel))).text = mainText;
		
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent (typeof(UILabel))).text = string.Empty;
		((UILabel)m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent (typeof(UILabel))).text = middleText;
	}
}
