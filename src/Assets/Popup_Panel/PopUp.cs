/*
 * Holds popup-panel state and subscribes one PopUp object to the shared EventHandler for the
 * button clicks and game events its popups react to. Creating a PopUp clears the global
 * g_PopupExists flag, adds it as a listener through RegisterEvents and then broadcasts
 * EVENT_DISABLE_DRAGANDZOOM. Init must run after m_ptrGameObject is assigned, to find the panel
 * and its centre anchor in the scene hierarchy. UnRegisterEvents detaches the listener again. The
 * static fields are shared by all instances, so data stored while one popup was open is still
 * there for the next.
 */
using System;
using UnityEngine;
  

public partial class PopUp : IEventListener {
	/// <summary>
	/// The popup currently shown. GetCurrentPopup returns it as is, so callers get null when
	/// nothing has been stored here.
	/// </summary>
	public GameObject m_ptrPopupdisplay = null;
	public GameObject m_ptrTutorialPopUpDisplay = null;
	/// <summary>
	/// Both this field and m_ptrPopupMenuPanel are set only by Init, from children of
	/// m_ptrGameObject. They stay null until Init runs with that root assigned.
	/// </summary>
	private GameObject m_ptrPopupMenu=null;
	private GameObject m_ptrPopupMenuPanel=null;
	/// <summary>
	/// Root of the popup scene hierarchy. Init searches below it by path, so it has to be assigned
	/// before Init is called.
	/// </summary>
	public GameObject m_ptrGameObject=null;
	
	private int popupDepth=8;
	/// <summary>
	/// Returned unchanged by GetInitiateassignmentPopup, and null until some code assigns it.
	/// </summary>
	public GameObject m_ptrInitiateAssignmentPopup=null;
	private string mainText;
	private string middleText;
	private Timer m_Itimer=null;
	
	/// <summary>
	/// Static and shared by every PopUp instance. The constructor resets it to false, so creating
	/// any PopUp clears a value set while an earlier one was open.
	/// </summary>
	public static bool g_PopupExists;
 	/// <summary>
 	/// The constructor does not touch this flag, so unlike g_PopupExists it keeps its value when a
 	/// new PopUp is created.
 	/// </summary>
 	public static bool g_BackBtnTutorialPopupExists;
	/// <summary>
	/// Static, so the pack code outlives the popup that set it. It starts as an empty string and no
	/// constructor resets it.
	/// </summary>
	public static string currentPackCode = string.Empty;
	/// <summary>
	/// These two are instance fields, unlike the statics around them, so each PopUp carries its own
	/// conversion reward type and amount.
	/// </summary>
	public string dilithiumConversionRewardType;
	public int dilithiumConversionRewardAmount;

	/// <summary>
	/// Static like g_PopupExists but not reset by the constructor, so its value carries over to
	/// later PopUp instances.
	/// </summary>
	public static bool g_bScreenShopPopupCreated;
	/// <summary>
	/// These four private statics hold assignment details for the whole class rather than for one
	/// popup. A new PopUp therefore sees whatever was last stored, until something overwrites it.
	/// </summary>
	private static Cost assignmentIncome;
	private static string AssignCode;
	private static string m_SroomId;
	private static string assignmentName;
 	/// <summary>
 	/// The flag is cleared and the listeners are added before EVENT_DISABLE_DRAGANDZOOM is
 	/// triggered. PopUp does not register for that event itself, so only other listeners registered
 	/// for it receive the broadcast. Because registration happens here, a PopUp starts receiving
 	/// events as soon as it is constructed, before Init has run.
 	/// </summary>
 	public PopUp() {
		g_PopupExists = false;
		RegisterEvents();
 		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_DRAGANDZOOM);
 	}
	
	public GameObject GetInitiateassignmentPopup () {
		return m_ptrInitiateAssignmentPopup;
	}
	public GameObject GetCurrentPopup() {
		return m_ptrPopupdisplay;
	}
 	/// <summary>
 	/// Start and Update have empty bodies. The work here comes from the constructor, Init and the
 	/// registered events.
 	/// </summary>
 	void Start() {
 	}
 	void Update() {
 	}
	
	/// <summary>
	/// Finds the panel and its centre anchor by path under m_ptrGameObject. If m_ptrGameObject is
	/// null nothing is assigned, and both fields keep their earlier values. FindChild returns null
	/// when a path does not match, and reading gameObject from that null throws. Renaming Camera,
	/// Anchor or PopUpPanel in the scene therefore makes Init fail instead of leaving the fields
	/// null.
	/// </summary>
	public void Init() {
		if (m_ptrGameObject != null) {
			m_ptrPopupMenuPanel = m_ptrGameObject.transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
			// This path extends the one above, so the anchor found here is a child of
			// m_ptrPopupMenuPanel and has to be looked up by its full path.
			m_ptrPopupMenu = m_ptrGameObject.transform.FindChild("Camera/Anchor/PopUpPanel/Anchor - Center").gameObject;
		}
	}
 	/// <summary>
 	/// Subscribes this instance to the yes, no and OK clicks of many popups, among them speed-ups,
 	/// purchases, heals, screenshots, sector and holodeck unlocks, social sharing, tutorial, quit
 	/// and challenge prompts. It also subscribes to a few non-click events, such as timer
 	/// destruction, network loss, application quit and dilithium roll-back. The constructor calls
 	/// it. When you add an event here, add the matching RemoveListener call in UnRegisterEvents so
 	/// both lists name the same id.
 	/// </summary>
 	public void RegisterEvents() {
 		EventHandler.SharedInstance().AddListener(EventId.EVENT_POPUPPANEL_CLICKOK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKNO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_APPLIACTION_QUIT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_MAPEXPANSION, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, this);		
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOM_CONSTRUCTION_SPEEDUPPOPUP_CLICKNO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMTRAINING_SPEEPUP, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ASSIGNMENT_CHEATCLICK, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_NO, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_YES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INSUFFICIENT_DILITHIUM_OK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CONVERT_REWARD_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CONVERT_REWARD_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK, this);	
		EventHandler.SharedInstance().AddListener(EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_PACK_PURCHASE_POPUPCLICKYES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_PACK_PURCHASE_POPUPCLICKNO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKYES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKNO, this); 

		// These three purchase popups register only a yes-click event. No matching no-click event
		// is listed for them in either method.
		EventHandler.SharedInstance().AddListener(EventId.EVENT_WRATHOFKHAN_PURCHASEPOPUP_CLICKYES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_NEXTGENERATION_PURCHASEPOPUP_CLICKYES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SERIESPACKPURCHASE_CLICKYES, this); 
		
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_OKPOPUPS, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OKPOPUP_CLICKOK, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INSTANTHEAL_CLICKYES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKYES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKNO, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_HEALCREWPOPUP_CLICKNO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALSPEEDUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_WORKSCHEDULEPOPUP_CLICKYES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_COMINSOON_POPUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DILITHIUM_USAGE_RESTRICTED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DESTROY_POPUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ASSIGNMENT_CONGRATULATION_PLAY, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_COMINSOON_POPUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCKHOLODECK_WITHDILITHIUM, this); 	
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DILITHIUM_ROLL_BACK, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCKHOLODECK_CLICKYES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_DELETE_YES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_DELETE_NO, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATE_ROOMREPAIR, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_BOOST_ONCLICK, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_SAVE_YES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_SAVE_NO, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCK_SECTOR_YES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCK_SECTOR_NO, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_YES, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_NO, this); 
		EventHandler.SharedInstance().AddListener(EventId.EVENT_VIP_PURCHASE_POPUPPANEL_CLICK_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_LESS_DILITHIUM_POPUP_FOR_OFFICERS, this);	
		EventHandler.SharedInstance().AddListener(EventId.EVENT_HOLODECK_FB_LIKE, this);	
		EventHandler.SharedInstance().AddListener(EventId.EVENT_HOLODECK_SELECT_CHALLENGEPOPUP_OK, this);	
		EventHandler.SharedInstance().AddListener(EventId.EVENT_HOLODECK_CHALLENGE_INSUFFICIENT_RESOURCEPOPUP_OK, this);	
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FACEBOOK_POPUP_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FACEBOOK_POPUP_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TWITTER_POPUP_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TWITTER_POP_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DEFAULT_POPUP_OK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_NO_NETWORK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_QUIT_GAME_POPUP_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_QUIT_GAME_POPUP_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FB_LIKE_POPUP_OK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TUTORIAL_ALERT_POPUP_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TUTORIAL_ALERT_POPUP_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ABORT_CHALLENGE_POPUP_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ABORT_CHALLENGE_POPUP_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_START_TRAINING_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_START_TRAINING_NO, this);
		
	}
	/// <summary>
	/// Removes this instance as a listener for each event id listed below. The list follows
	/// RegisterEvents but puts some groups in a different order, so compare the two methods by
	/// event id, not by position. Call it before discarding a PopUp, so the shared EventHandler no
	/// longer has this instance listed for these ids.
	/// </summary>
	public void UnRegisterEvents() {
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_POPUPPANEL_CLICKOK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKNO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_MAPEXPANSION, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, this);		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOM_CONSTRUCTION_SPEEDUPPOPUP_CLICKNO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMTRAINING_SPEEPUP, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMUPGRADATION_SPEEDUP, this); 	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ASSIGNMENT_CHEATCLICK, this);	
		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_NO, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_YES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ROOMREPAIRING_SPEEDUP, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INSUFFICIENT_DILITHIUM_OK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CONVERT_REWARD_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CONVERT_REWARD_NO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PACK_PURCHASE_POPUPCLICKYES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PACK_PURCHASE_POPUPCLICKNO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_NO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKYES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKNO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_WRATHOFKHAN_PURCHASEPOPUP_CLICKYES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_NEXTGENERATION_PURCHASEPOPUP_CLICKYES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SERIESPACKPURCHASE_CLICKYES, this); 
		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_OKPOPUPS, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OKPOPUP_CLICKOK, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INSTANTHEAL_CLICKYES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HEALCREWPOPUP_CLICKNO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALSPEEDUP, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_WORKSCHEDULEPOPUP_CLICKYES, this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_COMINSOON_POPUP, this);	
		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DILITHIUM_USAGE_RESTRICTED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DESTROY_POPUP, this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ASSIGNMENT_CONGRATULATION_PLAY, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DILITHIUM_ROLL_BACK, this);	
		// The instant-heal officer events are removed here, further down than where RegisterEvents
		// adds them. This is one of the spots where the order of the two lists differs.
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKYES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKNO, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_COMINSOON_POPUP, this); 
		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCKHOLODECK_WITHDILITHIUM, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCKHOLODECK_CLICKYES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_DELETE_YES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_DELETE_NO, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATE_ROOMREPAIR, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_BOOST_ONCLICK, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_SAVE_YES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_SAVE_NO, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCK_SECTOR_YES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCK_SECTOR_NO, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_YES, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_NO, this); 
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIP_PURCHASE_POPUPPANEL_CLICK_NO, this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_LESS_DILITHIUM_POPUP_FOR_OFFICERS, this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HOLODECK_FB_LIKE, this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HOLODECK_SELECT_CHALLENGEPOPUP_OK, this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HOLODECK_CHALLENGE_INSUFFICIENT_RESOURCEPOPUP_OK, this);	
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FACEBOOK_POPUP_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FACEBOOK_POPUP_NO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TWITTER_POPUP_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TWITTER_POP_NO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DEFAULT_POPUP_OK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_NO_NETWORK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_QUIT_GAME_POPUP_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_QUIT_GAME_POPUP_NO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FB_LIKE_POPUP_OK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TUTORIAL_ALERT_POPUP_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TUTORIAL_ALERT_POPUP_NO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ABORT_CHALLENGE_POPUP_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ABORT_CHALLENGE_POPUP_NO, this);
		// This ends with the same training start events that close RegisterEvents. Keep new
		// entries at the end of both methods so the two lists stay easy to match.
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_START_TRAINING_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_START_TRAINING_NO, this);
		
	}
}
