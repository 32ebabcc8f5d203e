/*
 * Builds modal pop-ups for the game UI from one shared prefab and wires their buttons to handler
 * methods on the PopUpAction component. Each creator follows the same steps. It marks a pop-up as
 * open and plays a sound. It instantiates the "PopupType1" prefab under the centre anchor of the
 * pop-up panel, then scales and positions it and writes its title, message and button captions.
 * Finally it binds Btn_Ok and Btn_Empty through EventDelegate by handler name and gives one of
 * those delegates to UIController as the device back-button action. Only the two sector creators
 * look up the panel and its anchor themselves; every other creator uses m_ptrPopupMenuPanel and
 * m_ptrPopupMenu as they already stand, so those fields must hold the panel objects before those
 * creators run. Static getters at the end return assignment and room values kept in static fields
 * of the class.
 */
using UnityEngine;
using System;

/*
 * Notes:
 * Class used to create in game UI pop up and handle actions and calls
 */

public partial class PopUp : IEventListener
{
	/*
	* Create sector Unlock confirmation popup
	*/
	public void CreateUnlockSectorConfirmationPopUp(string description)
	{
		// Raised before anything is built, so the flag reads as open even while construction is
		// still running; none of the creators here set it back to false.
		g_PopupExists = true;
		
		// Both sector creators use the confirm sound. Most other creators use the prompt sound,
		// and okNativePopup uses the display-initialisation sound.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");		
		// Resolves the panel from the scene object "GameUI" on every call and stores it, together
		// with its centre anchor, in fields that the later creators reuse without a lookup. If
		// "GameUI" or either child path is absent, the chained access on the null result throws
		// before any button is wired.
		m_ptrPopupMenuPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
		m_ptrPopupMenu = m_ptrPopupMenuPanel.transform.FindChild("Anchor - Center").gameObject;
		// Parenting comes before the local scale and position are written, because assigning
		// parent keeps the world transform and would otherwise rewrite those local values.
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		// The default scale is written first and replaced only when the camera is 4:3, so every
		// other aspect keeps POPUP_SCALE.
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		// Depth comes from the shared popupDepth field, so every pop-up built here is drawn at
		// that same panel depth.
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		// Only the two sector creators name the instance; the other creators leave whatever name
		// it was instantiated with.
		m_ptrPopupdisplay.name = "Confirmation PopUp";
		
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = "CONFIRMATION";
		// The prefab's level labels are reused here: lbl_toReachLevel carries the caller's
		// description, and lbl_currentLevel is switched off rather than blanked as in the generic
		// creators.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = description;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().enabled = false;
		// In every creator here Btn_Ok is the confirming button and Btn_Empty is the declining
		// one; only their captions change.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
		
		//enable buttons
		//Cancel button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickSectorUnlockPopupNo");
		// Handlers are bound by method name on the panel's PopUpAction component, so renaming a
		// handler there needs the same change in this string. The same NO delegate is then
		// registered as the back-button action, so the device back key acts like pressing NO.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(ev);
			
		//OK button
		EventDelegate ev1 = new EventDelegate( m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickSectorUnlockPopupYes");
		// ev1 is attached only to the button; the back key never triggers the YES handler in this
		// pop-up.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev1);
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev);
	}
	/*
	* Create unlock sector speed up confirmation popup
	* Created due to task UILogic: Add purchase sector confirmation popup
	*/
	public void UnlockingSectorSpeedUpConfirmationPopUp(string description)
	{
		// Same construction as CreateUnlockSectorConfirmationPopUp, including its own panel lookup
		// and scale choice. It differs only in the instance name and in the PopUpAction handlers
		// bound to the two buttons.
		g_PopupExists = true;
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		
		m_ptrPopupMenuPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
		m_ptrPopupMenu = m_ptrPopupMenuPanel.transform.FindChild("Anchor - Center").gameObject;
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		// The distinct name separates this instance from the one built by
		// CreateUnlockSectorConfirmationPopUp, which uses the same prefab.
		m_ptrPopupdisplay.name = "Unlock Confirmation PopUp";
		
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = "CONFIRMATION";
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = description;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().enabled = false;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
		
		//enable buttons
		//Cancel button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickUnlockingSectorSpeedUpPopupNo");
		// As in the sector unlock pop-up, the NO delegate is also registered for the back key.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(ev);
			
		//OK button
		EventDelegate ev1 = new EventDelegate( m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickUnlockingSectorSpeedUpPopupYes");
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev1);
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev);
	}
	/*
	 * Create native facebook popup with single delegates
	 * Based on task Popup Facebook not working when not connected
	 */
	public void faceboockNativePopup(string title, string message, string positiveAction, string negativeAction)
	{
		// From this creator on, the panel and anchor are not looked up, so m_ptrPopupMenu and
		// m_ptrPopupMenuPanel must already be set; if either is null, the parenting or handler
		// binding below throws.
		g_PopupExists = true;
		
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		// The new instance replaces the reference in m_ptrPopupdisplay, which is the same field
		// used by every creator except the tutorial one.
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text= title;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;
		//If this popup is comming from the Free DIL, on Main menu
		if(MainMenuAction.g_bIsFromFreeDilithiumButton == true)
		{
			// MainMenuAction.g_bIsFromFreeDilithiumButton acts as a one-shot static flag. When it
			// is set, the invite text is shown, the caller's message and negative caption are
			// replaced by fixed strings, and the flag is cleared. The next Facebook pop-up
			// therefore falls back to the normal layout unless the flag is raised again.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/inviteFriendText").GetComponent<UILabel>().enabled = true;

			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = "Connect to Facebook and invite friends to join your Fleet.";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "Later";
			
			//Reset the bool variable back
			MainMenuAction.g_bIsFromFreeDilithiumButton = false;
		}
		//Otherwise, this will be the normal popup	
		else
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/inviteFriendText").GetComponent<UILabel>().enabled = false;

		//enable buttons
		//Yes button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickConnectFacebookYes");
		// Here ev is the positive handler and ev1 the negative one, the reverse of the sector
		// creators. ev1 is the delegate registered for the back key, so back declines the
		// connection.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev);
		//Cancel button		
		EventDelegate ev1 = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickConnectFacebookNo");
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(ev1);
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev1);
		
	}
	
	/*
	 * Create native Twitter popup with single delegates
	 */
	public void twitterNativePopup(string title, string message, string positiveAction, string negativeAction)
	{
		// Same as the Facebook creator without the g_bIsFromFreeDilithiumButton branch, so
		// inviteFriendText keeps whatever enabled state the prefab has.
		g_PopupExists = true;
		
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text= title;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;

		//enable buttons
		//Yes button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickConnectTwitterYes");
		// ev is the positive Twitter handler and ev1 the negative one; only ev1 goes to the back
		// key.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev);
		//Cancel button		
		EventDelegate ev1 = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickConnectTwitterNo");
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(ev1);
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev1);
		
	}
	/*
	 * Create native default popup with single delegates
	 */
	public void okNativePopup(string title, string message, string positiveAction, string negativeAction = "")
	{
		// A single-action pop-up: only Btn_Ok gets a handler.
		g_PopupExists = true;
		
		
		// This is the only creator that plays the display-initialisation sound instead of a button
		// sound.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text= title;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;

		//enable buttons
		//OK button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickDefaultPopUpOk");
		// With one handler, the OK delegate also serves as the back-button action, so pressing
		// back acknowledges the pop-up.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev);
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev);
		
	}
	
	/*
	 * Create Quit game popup
	 */
	public void quitGameNativePopup(string title, string message, string positiveAction, string negativeAction, bool enableQuitOption = true)
	{
		// Builds the quit prompt with the common steps. Its back-key mapping depends on
		// enableQuitOption, which defaults to true.
		g_PopupExists = true;
		
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text= title;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;
		

		//enable buttons
		//Yes button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickQuitGamePopUpYes");
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev);
		// With enableQuitOption true, NO is bound and the back key maps to NO. With false,
		// Btn_Empty receives no handler, and the back key runs the YES handler instead, so back
		// confirms the quit.
		if(enableQuitOption)
		{
			//Cancel button		
			EventDelegate ev1 = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickQuitGamePopUpNo");	
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(ev1);
			
			//add back button listeners
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev1);
		}
		else
		{
			//add back button listeners
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev);
		}
	}
	
	/*
	 * Create native default popup for Facebook Like only
	 */
	public void okNativePopupForFBLike(string title, string message, string positiveAction, string negativeAction)
	{
		// Before building, this creator raises EVENT_DISABLE_DRAGANDZOOM through EventHandler so
		// drag and zoom are off while the pop-up is on screen. Nothing in this method raises an
		// event to turn them back on.
		g_PopupExists = true;
		
		//To prevent user to drag and hit wrong buttons
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_DRAGANDZOOM);
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		// Layout, scale and depth follow the same steps as the other generic creators.
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text= title;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;
		

		//enable buttons
		//OK button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickFBLikePopUpOk");
		// Only OK is bound, and as in okNativePopup it doubles as the back action; negativeAction
		// sets a caption on a button with no handler.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev);
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev);
	}
	/*
	 * Create native default no internet connnection popup
	 */
	public void okNativeNoInternetPopup(string title, string message, string positiveAction, string negativeAction)
	{
		// Same single-button layout as okNativePopup, but it plays the prompt sound and requires
		// all four parameters.
		g_PopupExists = true;
		
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text= title;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;
		

		//enable buttons
		//OK button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickNoInternetPopUpOk");
		// The OK handler is the only binding and is also the back-key action, so both routes reach
		// OnClickNoInternetPopUpOk.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev);
		
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev);
	}
	
	
	#region Tutorial Alert Pop up on back button pressed
	/*
	 *  @Popup created for Tutorial Mode only
	 */
	public void TutorialAlertForBackButton(string title, string message, string positiveAction, string negativeAction)
	{
		// Both flags are raised; g_BackBtnTutorialPopupExists marks this particular tutorial
		// pop-up in addition to the general flag.
		g_PopupExists = true;
		
		g_BackBtnTutorialPopupExists = true;
		
		// Sounds are stopped only while the intro challenge panel exists and is active. This
		// happens before the prompt sound plays, so the prompt itself is not cut off.
		if (ChallengeIntroPopUp.GetSharedInstance ().m_ptrInitiateIntroChallengePanel != null &&
		    ChallengeIntroPopUp.GetSharedInstance ().m_ptrInitiateIntroChallengePanel.activeSelf == true)
		{
			SoundManager.SharedInstance.StopAllSounds ();
		}
		
		// Hides the GuestAnimation child of the away mission character selection panel when that
		// panel is active; this method does not show it again.
		if(UIController.GetSharedInstance().m_ptrAwayMissionCharacterSelectionPanel != null && UIController.GetSharedInstance().m_ptrAwayMissionCharacterSelectionPanel.activeSelf == true)
			UIController.GetSharedInstance().m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild ("GuestAnimation").gameObject.SetActive (false);
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1);
		
		
		//create the ui and add it to the scene
		m_ptrTutorialPopUpDisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		// The pop-up is held in m_ptrTutorialPopUpDisplay rather than m_ptrPopupdisplay, so the
		// reference to a regular pop-up built by the other creators is left untouched.
		m_ptrTutorialPopUpDisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrTutorialPopUpDisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrTutorialPopUpDisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrTutorialPopUpDisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrTutorialPopUpDisplay.GetComponent<UIPanel>().depth = popupDepth;
		//label
		m_ptrTutorialPopUpDisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
		m_ptrTutorialPopUpDisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
		m_ptrTutorialPopUpDisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text= title;
		m_ptrTutorialPopUpDisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
		m_ptrTutorialPopUpDisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;
		
		//enable buttons
		//yes button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickTutorialPopUpYes");
		// Yes and No go to the tutorial handlers. The No delegate (ev1) is also registered for the
		// back key, so pressing back on this prompt declines.
		m_ptrTutorialPopUpDisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev);
		//No button		
		EventDelegate ev1 = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickTutorialPopUpNo");
		m_ptrTutorialPopUpDisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(ev1);
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev1);
	}
	#endregion
	

	/* Abort Challenge popup
	 */
	public void createAbortChallengePopup(string title, string message, string positiveAction, string negativeAction)
	{
		// Builds the abort prompt with the common steps into m_ptrPopupdisplay.
		g_PopupExists = true;
		
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1);
		
		//create the ui and add it to the scene
		m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
		m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;	
		m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		if (checkIfCameraAspectRation4By3())
		{
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;	
		}
		m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
		m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
		//label
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text= title;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;
		

		//enable buttons
		//Yes button		
		EventDelegate ev = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickAbortChallengePopUpYes");
		// The Yes handler goes on Btn_Ok and the No handler on Btn_Empty; only the No delegate
		// becomes the back-key action, so back keeps the challenge running through
		// OnClickAbortChallengePopUpNo.
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ev);
		//No button		
		EventDelegate ev1 = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickAbortChallengePopUpNo");
		m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(ev1);
		
		//add back button listeners
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev1);
	}
	
	#region ACCESS STATIC VARIABLES
	
	/// <summary>
	/// These static getters return the static fields as they currently stand. They do no lookup or
	/// computation, so callers see whatever value was last stored.
	/// </summary>
	public static Cost GetassignmentIncomevalue()
	{
		return assignmentIncome;
	}
	
	/// <summary>
	/// Returns the static AssignCode string as stored.
	/// </summary>
	public static string GetassignmentCompletedCode()
	{
		return AssignCode;
	}
	
	/// <summary>
	/// Returns the static m_SroomId value as stored.
	/// </summary>
	public static string GetRoomPlaceId()
	{
		return m_SroomId ;
	}
	
	/// <summary>
	/// Returns the static assignmentName string as stored.
	/// </summary>
	public static string GetAssignmentName()
	{
		return assignmentName;
	}
	#endregion
}
