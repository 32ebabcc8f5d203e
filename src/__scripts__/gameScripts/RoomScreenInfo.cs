/*
 * Configures a shared info panel in one of three modes: building or upgrading a room, a PvP store
 * item (ship or card pack), or a ship ticket. The constructor looks up child widgets by fixed
 * hierarchy paths and rewires the back button. It then picks the mode from the first non-null of
 * its room, PvP and ticket arguments. Each mode switches which panels and buttons are active, then
 * fills labels and price. The PvP and ticket modes put a UITexture on the Room child and start a
 * coroutine on MainDriver that loads the image from a bundle. Static fields keep the last room's
 * code, name and flags for other code to read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Not a MonoBehaviour: each instance holds references into the panel passed to its constructor,
/// and its image coroutine runs through MainDriver's StartExternalCoroutine.
/// </summary>
public class RoomScreenInfo  {
	/// <summary>
	/// Labels and sprite found under Pannel/LabCenter and Pannel/LabBottom in the constructor; each
	/// is set there before any mode method uses it.
	/// </summary>
	private UILabel m_UIlabelroomName;
	private UILabel m_UIlabelroomDescription;
	private UISprite m_UIroomSprite;
	private UILabel m_UIlabeltime;
	private UILabel m_UIcommand;
	private UILabel m_UIdilCost;	
	private UILabel m_UIresearch;
	private UILabel m_UIpower;

	/// <summary>
	/// Cost caption label; the modes enable or disable it depending on whether a cost or time is
	/// shown.
	/// </summary>
	private UILabel m_UIlabelCostText;
	private UILabel m_UIlabelClassification;

	/// <summary>
	/// Each mode activates its own action button and hides the others it handles; RoomInfo leaves
	/// the build and upgrade buttons' active state as it was.
	/// </summary>
	private GameObject m_ptrBuildbtn;
	private GameObject m_ptrUpgradebtn;
	private GameObject m_ptrPurchasebtn;
	private GameObject m_ptrTicketPurchasebtn;
	private GameObject m_ptrDeconstructionbtn;
	private GameObject m_ptrshield;
	private GameObject m_ptrhitPoints;
	/// <summary>
	/// Price panel BottomPannel_01e, shown only in the PvP and ticket modes; its Numeric child
	/// holds the price text and its UISprite is tinted by currency.
	/// </summary>
	private GameObject m_ptrPvPCost;
	private GameObject m_ptrPvPCostResourceSymbol;
	private GameObject m_ptrPvPBg;
	private GameObject m_ptrBg;
	
	/// <summary>
	/// Written by SetRoomData and shared by all instances, so they describe the last room shown
	/// rather than this instance.
	/// </summary>
	public static string m_SroomCode;
	public static string m_SroomName;

	/// <summary>
	/// Copies of the enable, requireEnable and maxrequireEnable arguments from the last room setup.
	/// </summary>
	public static bool m_bscrollEnable;
	public static bool m_brequireEnable;
	public static bool m_bmaxrequireEnable;
	
	/// <summary>
	/// Static, and overwritten by each constructor with BottomPannel_01; ParseCost passes it to
	/// HUDdisplay as the parent for cost details.
	/// </summary>
	public static Transform _parentObject;

	/// <summary>
	/// Read in SetRoomData; when true and the room code matches one fixed code, the build button
	/// shows unlock text instead of its lock state.
	/// </summary>
	public static bool g_bisdisplayLike;
	public static bool isFromShipTicketInfo;

	/// <summary>
	/// Label named code; the PvP and ticket modes write categoryCode-code into it.
	/// </summary>
	private UILabel m_lblCode;

	/// <summary>
	/// UITexture on the Room child that holds a PvP or ticket image; the mode methods destroy its
	/// GameObject if it is already set.
	/// </summary>
	private UITexture image;
	/// <summary>
	/// Divisor applied to texture width and height in LoadImage. It is 1.25 by default, so a
	/// 250x125 texture is shown at 200x100; the ships branch replaces it with 0.35 or 0.3 on this
	/// instance.
	/// </summary>
	private float DIMENTION_OFFSET = 1.25f;


	/// <summary>
	/// Initializes a new instance of the <see cref="RoomScreenInfo"/> class.
	/// If _pvpItemData != null
	/// Parse _pvpItemData and show PVP store screen info.
	/// </summary>
	/// <param name="roomScreen">Room screen.</param>
	/// <param name="m_baseRoomData">M base room data.</param>
	/// <param name="isbuild">If set to <c>true</c> isbuild.</param>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	/// <param name="requireEnable">If set to <c>true</c> require enable.</param>
	/// <param name="maxrequireEnable">If set to <c>true</c> maxrequire enable.</param>
	/// <param name="upgradeLevel">Upgrade level.</param>
	/// <param name="_isRoomCanUpgrade">If set to <c>true</c> is room can upgrade.</param>
	/// <param name="currentCost">Current cost.</param>
	/// <param name="_pvpItemData">Pvp item data.</param>
	public RoomScreenInfo(GameObject roomScreen, BaseRoom m_baseRoomData, bool isbuild, bool enable, 
	                      bool requireEnable, bool maxrequireEnable, int upgradeLevel, bool _isRoomCanUpgrade,
	                      RoomCost currentCost, Hashtable _pvpItemData = null,
	                      EventDelegate _backButtonActionDelegate = null, Hashtable _shipTicketsInfo = null)
	{
		// Every path used here must exist under roomScreen: FindChild returns null for a missing
		// child, and the GetComponent or gameObject access on it then throws.
		m_lblCode = roomScreen.transform.FindChild("code").GetComponent<UILabel>();
		m_UIlabelroomName = roomScreen.transform.FindChild("Pannel/LabCenter/Text_Name").GetComponent<UILabel>();
		
		// Puts the description scroll area back to a fixed position, clip rectangle and content
		// offset before new text is set, so an earlier scroll does not carry over; ResetPosition
		// then snaps the scroll view to its start.
		GameObject descriptionDraggablePanel = roomScreen.transform.FindChild("Pannel/LabCenter/DraggablePanel").gameObject;
		descriptionDraggablePanel.transform.localPosition = new Vector3(225.5f, -594.9f, 0f);
		descriptionDraggablePanel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		descriptionDraggablePanel.GetComponent<UIPanel>().SetRect(60.0f, 536.8f, 500, 300);
		descriptionDraggablePanel.transform.GetChild(0).transform.localPosition = new Vector3(-181.0f, 683.3f, 0f);
		descriptionDraggablePanel.GetComponent<UIScrollView>().ResetPosition();

		m_UIlabelroomDescription = roomScreen.transform.FindChild("Pannel/LabCenter/DraggablePanel/Text_Premium").GetComponent<UILabel>();
		m_UIroomSprite = roomScreen.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UISprite>();
		m_UIlabeltime = roomScreen.transform.FindChild("Pannel/LabBottom/Text_Time").GetComponent<UILabel>();

		m_UIlabelCostText = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_01/Cost").GetComponent<UILabel>();
		_parentObject = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_01");

		// Turned on here because the PvP and ticket modes disable the room sprite when they show a
		// texture instead.
		m_UIroomSprite.enabled = true;
		m_UIlabelClassification = roomScreen.transform.FindChild("Pannel/LabCenter/Text_Classification").GetComponent<UILabel>();
		
		m_UIcommand = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_01/BottomPannel_01a/Numeric").GetComponent<UILabel>();
		m_UIresearch = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_01/BottomPannel_01b/Numeric").GetComponent<UILabel>();
		m_UIpower = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_01/BottomPannel_01c/Numeric").GetComponent<UILabel>();
		m_UIdilCost = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_01/BottomPannel_01d/Numeric").GetComponent<UILabel>();
		m_ptrPvPCost = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_01/BottomPannel_01e").gameObject;

		m_ptrBuildbtn = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_03").gameObject;
		m_ptrUpgradebtn = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_05").gameObject;
		m_ptrPurchasebtn = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_06").gameObject;
		m_ptrTicketPurchasebtn = roomScreen.transform.FindChild ("Pannel/LabBottom/BottomPannel_07").gameObject;
		// LabRight is handled as the deconstruction control and is visible only in room mode.
		m_ptrDeconstructionbtn = roomScreen.transform.FindChild("Pannel/LabRight").gameObject;

		m_ptrshield = roomScreen.transform.FindChild("Pannel/LabCenter/shield").gameObject;
		m_ptrhitPoints = roomScreen.transform.FindChild("Pannel/LabCenter/hitpoints").gameObject;
		m_ptrPvPCostResourceSymbol = roomScreen.transform.FindChild("Pannel/LabBottom/BottomPannel_01/BottomPannel_01e/image").gameObject;
		m_ptrBg = roomScreen.transform.FindChild("Sprite_DownBg").gameObject;
		m_ptrPvPBg = roomScreen.transform.FindChild("PvP_Bg").gameObject;

		// On iPad resolution the description, room sprite and PvP background are squashed to 80%
		// height; LoadImage applies the same scale to loaded textures.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_UIlabelroomDescription.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
			m_UIroomSprite.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
			m_ptrPvPBg.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
		}

		// The back button is rewired before any mode runs, so it is set even when all three data
		// arguments are null and nothing else is filled.
		RemoveListerners(isbuild, _backButtonActionDelegate);

		// If room data is given, the PvP and ticket arguments are ignored; the ticket data is used
		// only when both others are null.
		if (m_baseRoomData != null)
		{
			// RoomInfo must run before SetRoomData: it resets visibility and removes any PvP
			// texture so the room sprite shows.
			RoomInfo();

			SetRoomData(m_baseRoomData, 
			            isbuild,
			            currentCost, upgradeLevel,
			            enable, requireEnable, maxrequireEnable, _isRoomCanUpgrade);
		}
		else if (_pvpItemData != null) //PVP Store Info
		{
			ShipAndCardsInfo(_pvpItemData);
		}
		else if (_shipTicketsInfo != null) {
			ShipsTicketsInfo(_shipTicketsInfo);
		}
	}
	
	/// <summary>
	/// Works on BottomPannel_04 of the shared UIController info screen, not on the roomScreen
	/// argument. A supplied delegate wins; otherwise isbuild picks OnClickBackBuild or
	/// OnClickBackUpgrade on RoomScreenInfoMenuAction. The chosen delegate is also registered with
	/// UIController for the device back button.
	/// </summary>
	private void RemoveListerners(bool isbuild, EventDelegate _backButtonDelegate = null)
	{
		List<EventDelegate> _delegate = (UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick);
		
		// The list is cleared in place and assigned back, so the button keeps the same list
		// object, now with no handlers, before one is added.
		if(_delegate.Count > 0)
		{
			_delegate.Clear();
		}

		UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick = _delegate;

		if (_backButtonDelegate == null) 
		{	
			if(isbuild)
			{
				EventDelegate _newdelegate = new EventDelegate(UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>(),"OnClickBackBuild");
			 	UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick.Add(_newdelegate);
				UIController.GetSharedInstance().AddDeviceBackbuttondelegate(_newdelegate);
			}
			else
			{
				EventDelegate _newdelegate = new EventDelegate(UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>(),"OnClickBackUpgrade");
			 	UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick.Add(_newdelegate);
				UIController.GetSharedInstance().AddDeviceBackbuttondelegate(_newdelegate);
			}
		} 
		else
		{
			Debug.Log("Back BUtton Action");
			EventDelegate _newdelegate = new EventDelegate(UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>(),"OnClickPvPStoreInfoBack");
			UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick.Add(_backButtonDelegate);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(_backButtonDelegate);
		}
	}

	/// <summary>
	/// Room mode layout: shows the four resource panels, time label and room background, hides
	/// classification and the PvP pieces, and puts the room sprite at y -20 (the PvP modes use y
	/// 20).
	/// </summary>
	private void RoomInfo()
	{	
		m_ptrTicketPurchasebtn.SetActive (false);
		m_ptrPurchasebtn.SetActive(false);
		m_ptrDeconstructionbtn.SetActive(true);
		m_ptrshield.SetActive(false);
		m_ptrhitPoints.SetActive(false);
		m_ptrPvPCost.SetActive(false);
		m_UIroomSprite.transform.localPosition = new Vector3(-300.0f, -20.0f, 0);
		m_UIcommand.transform.parent.gameObject.SetActive(true);
		m_UIresearch.transform.parent.gameObject.SetActive(true);
		m_UIpower.transform.parent.gameObject.SetActive(true);
		m_UIdilCost.transform.parent.gameObject.SetActive(true);
		m_UIlabeltime.enabled = true;
		m_UIlabelClassification.enabled = false;
		m_ptrBg.SetActive(true);
		m_ptrPvPBg.SetActive(false);

		if (image != null) {
			Object.Destroy (image.gameObject);
			image = null;
		}
		
		// Removes the UITexture component that the PvP modes add to the Room child, leaving its
		// UISprite to draw the room.
		if (UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> () != null) {
			Object.Destroy (UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> ());
		}
	}

	/// <summary>
	/// PvP store mode for ships and card packs: hides room-only panels, shows classification and
	/// the price panel, and activates the purchase button.
	/// </summary>
	private void ShipAndCardsInfo(Hashtable _pvpItemData)
	{
		if (image != null) {
			Object.Destroy (image.gameObject);
			image = null;
		}
		
		if (UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> () == null) {
			Object.Destroy (UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> ());
		}

		// classification is optional and falls back to empty text, but categoryCode and code are
		// read without a check, so the item data must contain both.
		if(_pvpItemData.Contains("classification"))
		{
			m_UIlabelClassification.text = _pvpItemData["classification"].ToString();
		}
		else
		{
			m_UIlabelClassification.text = string.Empty;
		}
		// For categoryCode A and code B the label reads A-B.
		m_lblCode.text = _pvpItemData["categoryCode"].ToString()+ "-" + _pvpItemData["code"].ToString();

		m_UIlabelClassification.enabled = true;
		m_UIlabeltime.enabled = false;
		m_UIcommand.transform.parent.gameObject.SetActive(false);
		m_UIresearch.transform.parent.gameObject.SetActive(false);
		m_UIpower.transform.parent.gameObject.SetActive(false);
		m_UIdilCost.transform.parent.gameObject.SetActive(false);
		m_UIlabeltime.text = string.Empty;
		m_ptrPvPCost.SetActive(true);
		m_ptrPvPCost.transform.FindChild("Numeric").transform.localPosition = new Vector3(-15.0f, -2.0f, 0f);
		m_ptrBuildbtn.SetActive(false);
		m_ptrUpgradebtn.SetActive(false);
		m_ptrTicketPurchasebtn.SetActive (false);
		m_ptrPurchasebtn.gameObject.SetActive(true);
		m_ptrDeconstructionbtn.SetActive(false);
		m_UIroomSprite.transform.localPosition = new Vector3(-300.0f, 20.0f, 0);


		// EnableUnUsed runs after SetPvPStoreItemData, so for ships it hides the price, cost
		// caption and symbol and disables the UIButton that may have just been enabled, while card
		// packs keep them. Any other category code keeps what SetPvPStoreItemData set.
		SetPvPStoreItemData(_pvpItemData, m_ptrPurchasebtn);
		if(_pvpItemData["categoryCode"].ToString() == Const.PVP_SHIPS_CATEGORY_CODE)
		{
			EnableUnUsed(false);
		}
		else if(_pvpItemData["categoryCode"].ToString() == Const.PVP_CARDSPACK_CATEGORY_CODE)
		{
			EnableUnUsed(true);
		}
		m_ptrBg.SetActive(false);
		m_ptrPvPBg.SetActive(true);
	}

	/// <summary>
	/// Ship ticket mode: like the PvP store mode, but uses the ticket purchase button and reads
	/// code, label, description, image link and cost from a ShipTicketInfo built from the
	/// Hashtable.
	/// </summary>
	private void ShipsTicketsInfo(Hashtable shipTicketsInfo)
	{
		ShipTicketInfo ticketInfo = new ShipTicketInfo (shipTicketsInfo);

		if (image != null) {
			Object.Destroy (image.gameObject);
			image = null;
		}
		
		if (UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> () == null) {
			Object.Destroy (UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> ());
		}

		m_lblCode.text = ticketInfo.categoryCode + "-" + ticketInfo.code;

		// Unlike the store mode, tickets show no classification.
		m_UIlabelClassification.enabled = false;
		m_UIlabeltime.enabled = false;
		m_UIcommand.transform.parent.gameObject.SetActive(false);
		m_UIresearch.transform.parent.gameObject.SetActive(false);
		m_UIpower.transform.parent.gameObject.SetActive(false);
		m_UIdilCost.transform.parent.gameObject.SetActive(false);
		m_UIlabeltime.text = string.Empty;
		m_ptrPvPCost.SetActive(true);
		m_ptrPvPCost.transform.FindChild("Numeric").transform.localPosition = new Vector3(-15.0f, -2.0f, 0f);
		m_ptrBuildbtn.gameObject.SetActive(false);
		m_ptrUpgradebtn.SetActive(false);
		m_ptrPurchasebtn.SetActive(false);
		m_ptrTicketPurchasebtn.SetActive (true);
		m_ptrDeconstructionbtn.SetActive(false);
		m_UIroomSprite.transform.localPosition = new Vector3(-300.0f, 20.0f, 0);

		SetShipTicketInfo (ticketInfo);
		// Re-shows the price text, cost caption and resource symbol; it also touches the regular
		// purchase button, which stays inactive in this mode.
		EnableUnUsed(true);
		m_ptrBg.SetActive(false);
		m_ptrPvPBg.SetActive(true);
	}

	/// <summary>
	/// Switches the price pieces together: cost caption, price number, resource symbol, and the
	/// purchase button's UIButton and label. The button's active state and collider are left alone.
	/// </summary>
	private void EnableUnUsed(bool status)
	{	
		m_UIlabelCostText.enabled = status;
		m_ptrPvPCost.transform.FindChild("Numeric").gameObject.SetActive(status);
		m_ptrPurchasebtn.GetComponent<UIButton>().enabled = status;
		m_ptrPurchasebtn.transform.FindChild("Text_Upgrade").gameObject.SetActive(status);
		m_ptrPvPCostResourceSymbol.SetActive(status);
	}

	/// <summary>
	/// Fills room mode from BaseRoom and RoomCost. Build shows currentCost.cost, and upgrade shows
	/// UpgradeC[upgradeLevel], so upgradeLevel must be a valid index into that array. It then
	/// copies the flags to the statics and sets the build or upgrade button.
	/// </summary>
	private void SetRoomData(BaseRoom m_baseRoomData, bool isBuild, 
	                         RoomCost currentCost, int upgradeLevel,
	                         bool enable, bool requireEnable, bool maxrequireEnable, bool _isRoomCanUpgrade)
	{
		// The room atlas is loaded from the bundle only when MainDriver has none yet, then kept
		// there for later screens.
		if (MainDriver.GetSharedInstance().roomAtlases == null) 
		{
			MainDriver.GetSharedInstance().roomAtlases = Utility.instantiateAtlasFromBundle(BundleDownloader.BUNDLEID.NONE, "GamePlay/Prefabs/RoomImages");
		}
		
		m_UIroomSprite.atlas = MainDriver.GetSharedInstance().roomAtlases;
		m_UIlabelroomName.text = m_baseRoomData.roomLabel;
		
		m_UIlabelroomDescription.text = m_baseRoomData.roominfodetails;
		// The sprite name is the room code, so the atlas needs a sprite with exactly that name.
		m_UIroomSprite.spriteName = m_baseRoomData.roomCode;
		
		if(isBuild)
		{
			ParseCost(currentCost.cost);
			// For example, a build time of 3725 seconds shows BUILDS IN : 01:02:05.
			m_UIlabeltime.text = "BUILDS IN : "+GetFormattedTimeRemaining(currentCost.cost.time);
		}
		else
		{
			// When the screen comes from an upgrade speed-up, the resource texts are blanked and
			// ParseCost is skipped; the time label keeps its previous text.
			if(UIController.GetSharedInstance().isFromRoomUpgradeSpeedUp)
			{
				m_UIcommand.text = string.Empty;
				m_UIresearch.text = string.Empty;
				m_UIpower.text = string.Empty;
				m_UIlabelCostText.enabled = false;
			}
			else
			{
				ParseCost(currentCost.UpgradeC[upgradeLevel]);
				
				// A zero upgrade time hides both the time text and the cost caption.
				if(currentCost.UpgradeC[upgradeLevel].time == 0)
				{
					m_UIlabeltime.text = string.Empty;
					m_UIlabelCostText.enabled = false;
				}
				else
				{
					m_UIlabeltime.text = "UPGRADES IN : "+ GetFormattedTimeRemaining(currentCost.UpgradeC[upgradeLevel].time);
					m_UIlabelCostText.enabled = true;
				}
			}
		}

		m_SroomCode = m_baseRoomData.roomCode;
		// Takes the label text just set from roomLabel.
		m_SroomName = m_UIlabelroomName.text;
		m_bscrollEnable = enable;
		m_brequireEnable = requireEnable;
		m_bmaxrequireEnable = maxrequireEnable;

		// For this one room code, while g_bisdisplayLike is set, the like/unlock text replaces the
		// normal button setup and the lock and limit flags are not applied.
		if(m_SroomCode == "o1925" && g_bisdisplayLike)
		{
			DisplayLikeText(m_ptrBuildbtn);
		}
		else
		{
			DisplayUnlocked(m_bscrollEnable, m_brequireEnable, m_bmaxrequireEnable, m_ptrBuildbtn, m_ptrUpgradebtn, _isRoomCanUpgrade, isBuild);
		}
	}
	
	/// <summary>
	/// Receives the enable, requireEnable and maxrequireEnable values, so isLocked false means
	/// locked: !isLocked or isLevelRequired shows LOCKED, otherwise BUILD ROOM. The max-limit check
	/// runs last and overrides either text; isLocked true, isLevelRequired false and
	/// isMaxLimitReached true end as a grey, disabled MAX LIMIT REACHED button.
	/// </summary>
	private void DisplayUnlocked(bool isLocked, bool isLevelRequired, bool isMaxLimitReached, GameObject buildbtn, GameObject upgradebtn, bool canUpgrade, bool isBuild = false)
	{
		
		if(isBuild)
		{
			if(!isLocked)
			{
				buildbtn.GetComponent<UIButton>().enabled = false;
				buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "LOCKED";
				buildbtn.GetComponent<UIButton>().defaultColor = Color.gray;
				// UpdateColor(true) applies the new defaultColor at once rather than tweening to
				// it.
				buildbtn.GetComponent<UIButton>().UpdateColor(true);
			}	
			else if(isLevelRequired)
			{
				buildbtn.GetComponent<UIButton>().enabled = false;
				buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "LOCKED";
				buildbtn.GetComponent<UIButton>().defaultColor = Color.gray;
				buildbtn.GetComponent<UIButton>().UpdateColor(true);
			}
			else
			{
				buildbtn.GetComponent<UIButton>().enabled = true;
				buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "BUILD ROOM";
				buildbtn.GetComponent<UIButton>().defaultColor = Color.white;
				buildbtn.GetComponent<UIButton>().UpdateColor(true);
			}
			
			if(isMaxLimitReached)
			{
				buildbtn.GetComponent<UIButton>().enabled = false;
				buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "MAX LIMIT REACHED";
				buildbtn.GetComponent<UIButton>().defaultColor = Color.gray;
				buildbtn.GetComponent<UIButton>().UpdateColor(true);
			}
		}
		else
		{
			// Upgrade branch: a room that cannot upgrade still gets an enabled, differently tinted
			// button when the screen comes from an upgrade speed-up; otherwise the button is grey
			// and disabled. The build button is left untouched here.
			if(canUpgrade == false)
			{
				if(UIController.GetSharedInstance().isFromRoomUpgradeSpeedUp)
				{
					upgradebtn.GetComponent<UIButton>().enabled = true;
					upgradebtn.GetComponent<UIButton>().defaultColor = new Color32(163,81,138,255);
					upgradebtn.GetComponent<UIButton>().UpdateColor(true);
				}
				else
				{
					upgradebtn.GetComponent<UIButton>().enabled = false;
					upgradebtn.GetComponent<UIButton>().defaultColor = Color.gray;
					upgradebtn.GetComponent<UIButton>().UpdateColor(true);
				}
			}
			else
			{
				upgradebtn.GetComponent<UIButton>().enabled = true;
				upgradebtn.GetComponent<UIButton>().defaultColor = Color.white;
				upgradebtn.GetComponent<UIButton>().UpdateColor(true);
			}
		}
	}
	
	private void DisplayLikeText(GameObject buildbtn)
	{
		// Forces the build button on, including its collider and a white sprite, whatever state
		// the lock flags would give.
		buildbtn.GetComponent<UIButton>().enabled = true;
		buildbtn.collider.enabled = true;
		buildbtn.GetComponent<UISprite>().color = Color.white;

		int hdCost = RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost();

		// Only the exact string "1" limits the offer to the dilithium unlock; any other value also
		// offers the like option. Both texts include the cost from RoomCostHelper.
		if(UIController.GetSharedInstance().m_sUnlockHolodeckOnlyWithDilithium.Equals("1"))
		{
			buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "UNLOCK WITH "+ hdCost +" DILITHIUM";	
		}
		else
		{
			buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "'LIKE' TREXELS FACEBOOK PAGE"+"\n"+"OR UNLOCK WITH "+ hdCost +" DILITHIUM";		
		}
	}
	
	/* Checks if all the cost is set to zero */
	private bool CheckResourcesZero(Cost roomcost)
	{
		// Only command, power, research and fleetBadges are compared; badges and time do not
		// count. ParseCost uses the premium-room discount when this returns true.
		if(roomcost.command == 0 && roomcost.power == 0 && roomcost.research == 0 && roomcost.fleetBadges == 0)
		{
			return true;
		}
		
		return false;
	}
		
	/*Formats the time remaining in hh:mm:ss format*/
	private string GetFormattedTimeRemaining(int seconds)
	{
		
		// Hours come from TotalHours, not the Hours component, so a day or more is not wrapped:
		// 90000 seconds gives 25:00:00. D2 pads to at least two digits but allows more, so 100
		// hours prints 100:00:00.
		System.TimeSpan t = new System.TimeSpan(0,0,0,seconds,0);
		int hours = (int)t.TotalHours;
		
		return string.Format ("{0:D2}:{1:D2}:{2:D2}", hours, t.Minutes, t.Seconds);
	}
	
	/*parse the cost values in text*/
	private void ParseCost(Cost currentCost)
	{
		// Picks the premium or non-premium room discount from MasterValuesController by whether
		// the compared resources are all zero, then passes the cost, the static _parentObject and
		// the discount to HUDdisplay.
		Debug.Log("--------------ParseCost----------------");
		float _discount = 0;
		
		if(CheckResourcesZero(currentCost))
		{
			_discount = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForPremiumRoomsFromMasterValues();
		}
		else
		{
			_discount = MasterValuesController.GetSharedInstance().GetRoomPurchaseDiscountPercentageForNonPremiumRoomsFromMasterValues();
		}
		
		HUDdisplay.GetSharedInstance().displayHudCostDetails(currentCost, _parentObject, _discount);

	}

	/// <summary>
	/// Fills name, description, price state and image from a PvP item Hashtable; null data only
	/// logs. label, code and categoryCode are read without a check, while israre, description, cost
	/// and imageLink are optional.
	/// </summary>
	public void SetPvPStoreItemData(Hashtable data, GameObject purchaseButton)
	{
		if(data != null)
		{	
			// israre must turn into exactly "1" for the (Rare) suffix and tint; otherwise the name
			// is white.
			if(data.Contains("israre") && (data["israre"].ToString() == "1"))
			{
				m_UIlabelroomName.text = data["label"].ToString() + " (Rare)";
				m_UIlabelroomName.color = new Color32(0,116,179,255);
			}
			else
			{
				m_UIlabelroomName.text = data["label"].ToString();
				m_UIlabelroomName.color = Color.white;
			}


			if(data.Contains("description"))
			{
				m_UIlabelroomDescription.text = data["description"].ToString();
			}
			else
			{
				// Without a description the label text is shown in its place.
				m_UIlabelroomDescription.text = data["label"].ToString();
			}

			// Only the first entry of the cost ArrayList is used, by parsing its nested cost
			// Hashtable; with no cost key the item costs Cost.zero.
			Cost itemCost = (data.Contains("cost")) ? new Cost((((data["cost"] as ArrayList)[0]) as Hashtable)["cost"] as Hashtable) : Cost.zero;
			
			SetPvPStoreInfoDataAfterPurchased(data, purchaseButton, itemCost);

			// The sprite is hidden, and a UITexture is added to the same Room child if missing and
			// then kept in image for LoadImage.
			m_UIroomSprite.enabled = false;
			
			if ( UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> () == null) {
				UIController.GetSharedInstance ().m_ptrRoomScreenInfo.transform.FindChild ("Pannel/LabCenter/Room").gameObject.AddComponent<UITexture> ();
			}
			
			image = UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> ();


			string textFileName = data["code"].ToString();
			string _imageLinkValue = string.Empty;

			if(data.Contains("imageLink"))
			{
				_imageLinkValue = data["imageLink"].ToString();
			}
			// imageLink is split on '-' and the second part kept: "abc-def" and "abc-def-ghi" both
			// give def, while a value with no '-' is used whole. An empty result leaves the item
			// code as the image name.
			string[] _imageLinkStringArray = _imageLinkValue.Split('-');
			if(_imageLinkStringArray != null && _imageLinkStringArray.Length > 1)
			{
				_imageLinkValue = _imageLinkStringArray[1];
			}
				
			if(!string.IsNullOrEmpty(_imageLinkValue))
			{
				textFileName = _imageLinkValue;
			}

			// The coroutine runs on MainDriver, so the texture is set after this method returns,
			// possibly several frames later.
			MainDriver.GetSharedInstance().StartExternalCoroutine(LoadImage(data["categoryCode"].ToString(), textFileName, image));
			m_ptrshield.SetActive(false);
			m_ptrhitPoints.SetActive(false);
		}
		else
		{
			Debug.Log("Item data null");
		}
		
	}

	/// <summary>
	/// Loads the image for _image by category code: ship tickets and ships from the PVP_SHIPSINFO
	/// bundle with suffix _1 or _5, card packs from PVP_CARDSINFO with _1. Any other category
	/// leaves the texture null, which clears it and logs.
	/// </summary>
	IEnumerator LoadImage(string _categoryCode, string _code,UITexture _image)
	{
		Texture2D texture = null;

		if(_categoryCode == Const.PVP_SHIP_TICKET_CATEGORY_CODE)
		{
			// Waits one frame at a time until the bundle exists, asking BundleDownloader to load
			// it only while no bundle load is in progress, so waiting frames do not start more
			// loads.
			while(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO) == null)
			{
				if(!BundleDownloader.isBundleLoading)
				{
					BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, null);
				}
				yield return null;
			}
			texture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, _code + "_1");

			_image.transform.localScale = Vector3.one;
		}
		else if(_categoryCode == Const.PVP_SHIPS_CATEGORY_CODE)
		{
			while(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO) == null)
			{
				if(!BundleDownloader.isBundleLoading)
				{
					BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, null);
				}
				yield return null;
			}
			texture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, _code + "_5");
			_image.transform.localScale = Vector3.one;
			// Ship images use a smaller divisor and so are enlarged: a 70-pixel-wide texture gives
			// 70/0.35 = 200. A texture under 56 wide falls below 160 and switches to 0.3, so 50
			// wide gives 50/0.3 = 166.
			DIMENTION_OFFSET = 0.35f;
			int _tempWidth = (int)(texture.width/DIMENTION_OFFSET);
			int _tempHeight = (int)(texture.height/DIMENTION_OFFSET);
			
			if(_tempWidth < 160)
			{
				DIMENTION_OFFSET = 0.3f;
			}
		}
		else if(_categoryCode == Const.PVP_CARDSPACK_CATEGORY_CODE)
		{
			// Card packs read the bundle without waiting; if the lookup returns null, a fixed
			// texture from Resources is used instead.
			texture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, _code + "_1");
			_image.transform.localScale = Vector3.one;

			if(texture == null)
			{
				texture = Resources.Load<Texture2D>("PVP/Images/StoreImages/o3668_1");
			}
		}
		
		_image.mainTexture = texture;
		if(texture != null)
		{
			// Size is the texture size divided by DIMENTION_OFFSET and truncated: with the default
			// 1.25, 256x128 becomes 204x102.
			_image.SetDimensions((int)(texture.width/DIMENTION_OFFSET), (int)(texture.height/DIMENTION_OFFSET));
		}
		else
		{
			Debug.Log("*************** Image not available ***************");
		}
		// The iPad squash comes after the category branches have reset the scale to one.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			_image.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
		}
	}
	
	/// <summary>
	/// Switches the price area between owned and purchasable by asking SessionManager whether the
	/// item code was already bought.
	/// </summary>
	public void SetPvPStoreInfoDataAfterPurchased(Hashtable data, GameObject purchaseButton, Cost itemCost)
	{
		 
		// Removes one leftover Text Blink(Clone) child of the price label before the price is
		// rewritten.
		if(m_ptrPvPCost.transform.FindChild("Numeric").transform.FindChild("Text Blink(Clone)") != null)
		{
			Object.Destroy(m_ptrPvPCost.transform.FindChild("Numeric").transform.FindChild("Text Blink(Clone)").gameObject);
		}
		// Owned: price and symbol are hidden, the label reads OWNED, and the button is disabled as
		// a component, in Disabled state and by its collider. The panel tint still follows the
		// currency, with badges checked before fleetBadges.
		if(SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode(data["code"].ToString()))
		{
			m_ptrPvPCostResourceSymbol.SetActive(false);
			purchaseButton.transform.FindChild("Text_Upgrade").GetComponent<UILabel>().text = "OWNED";
			m_ptrPvPCost.transform.FindChild("Numeric").GetComponent<UILabel>().text = string.Empty;
			m_UIlabeltime.enabled = false;
			m_UIlabelCostText.enabled = false;
			purchaseButton.GetComponent<UIButton>().enabled = false;
			purchaseButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			purchaseButton.GetComponent<BoxCollider>().enabled = false;
			if(itemCost.badges > 0) {

				m_ptrPvPCost.transform.GetComponent<UISprite>().color = new Color32(163,81,138,255);

			} else  if(itemCost.fleetBadges > 0) {

				m_ptrPvPCost.transform.GetComponent<UISprite>().color = new Color32(208,123,26,255);
			}
		} 

		else 
		{
			// Purchasable: the button is re-enabled in the same three ways, and UnlockPVPStoreItem
			// writes the price with the ship ticket discount from master values.
			m_UIlabeltime.enabled = true;
			m_UIlabelCostText.enabled = true;
			purchaseButton.GetComponent<UIButton>().enabled = true;
			purchaseButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
			purchaseButton.GetComponent<BoxCollider>().enabled = true;
			purchaseButton.transform.FindChild("Text_Upgrade").GetComponent<UILabel>().text = "PURCHASE";
				
			float _discount = MasterValuesController.GetSharedInstance().GetShipTicketPurchaseDiscountPercentageFromMasterValues();
			UnlockPVPStoreItem.GetSharedInstance().DisplayCostDetails(m_ptrPvPCost.transform.FindChild("Numeric").GetComponent<UILabel>(), itemCost, _discount);

			// The symbol stays at x 25 unless a badge or fleet badge cost places it by digit
			// count; with neither, the symbol keeps its previous sprite and active state.
			float _xpos = 25.0f;
			if(itemCost.badges > 0) {
				m_ptrPvPCost.transform.GetComponent<UISprite>().color = new Color32(163,81,138,255);
				m_ptrPvPCostResourceSymbol.SetActive(true);
				_xpos = GetxPositionForResourceSymbol(itemCost.badges);
				m_ptrPvPCostResourceSymbol.GetComponent<UISprite>().spriteName = "TREXELS_UI_HUD+ROOMS-31-iPADhi";
			} else if(itemCost.fleetBadges > 0) {
				m_ptrPvPCost.transform.GetComponent<UISprite>().color = new Color32(208,123,26,255);
				m_ptrPvPCostResourceSymbol.SetActive(true);
				_xpos = GetxPositionForResourceSymbol(itemCost.fleetBadges);
				m_ptrPvPCostResourceSymbol.GetComponent<UISprite>().spriteName = "TREXELS_UI_HUD+ROOMS-34-iPADhi";
			}
			
			m_ptrPvPCostResourceSymbol.transform.localPosition = new Vector3(_xpos, 0f, 0);
		}
	}
	
	private float GetxPositionForResourceSymbol(int _costValue)
	{
		// Moves the symbol 5 units right per extra digit: 1 to 9 gives 20, 10 to 99 gives 25, 100
		// to 999 gives 30, up to 40 for 10000 to 99999. Zero, negatives and 100000 or more fall
		// back to 20.
		float _xpos = 20.0f;
		if(_costValue >= 10 && _costValue < 100)
		{
			_xpos = 25.0f;
		}
		else if(_costValue >= 100 && _costValue < 1000)
		{
			_xpos = 30.0f;
		}
		else if(_costValue >= 1000 && _costValue < 10000)
		{
			_xpos = 35.0f;
		}
		else if(_costValue >= 10000 && _costValue < 100000)
		{
			_xpos = 40.0f;
		}
		return _xpos;
	}

	/// <summary>
	/// Ticket version of the price setup: it always shows PURCHASE with no ownership check, takes
	/// the image name from imageLink or code without the '-' split used for store items, and writes
	/// the price last.
	/// </summary>
	private void SetShipTicketInfo (ShipTicketInfo ticketInfo)
	{
		if(m_ptrPvPCost.transform.FindChild("Numeric").transform.FindChild("Text Blink(Clone)") != null)
		{
			Object.Destroy(m_ptrPvPCost.transform.FindChild("Numeric").transform.FindChild("Text Blink(Clone)").gameObject);
		}

		m_UIlabelroomDescription.text = ticketInfo.ticketDescription;
		m_UIlabelroomName.text = ticketInfo.ticketLabel;
		
		Cost itemCost = ticketInfo.cost;
		
		m_UIroomSprite.enabled = false;

		m_ptrshield.SetActive(false);
		m_ptrhitPoints.SetActive(false);
		
		if ( UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> () == null) {
			UIController.GetSharedInstance ().m_ptrRoomScreenInfo.transform.FindChild ("Pannel/LabCenter/Room").gameObject.AddComponent<UITexture> ();
		}

		image = UIController.GetSharedInstance().m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabCenter/Room").GetComponent<UITexture> ();

		string imageName = ticketInfo.code;
		if(!string.IsNullOrEmpty(ticketInfo.imageLink))
		{
			imageName = ticketInfo.imageLink;
		}

		MainDriver.GetSharedInstance().StartExternalCoroutine(LoadImage(ticketInfo.categoryCode, imageName, image));
		
		// Unlike the store mode, the time label and cost caption are always shown here.
		m_UIlabeltime.enabled = true;
		m_UIlabelCostText.enabled = true;
		m_ptrTicketPurchasebtn.GetComponent<UIButton>().enabled = true;
		m_ptrTicketPurchasebtn.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
		m_ptrTicketPurchasebtn.GetComponent<BoxCollider>().enabled = true;
		m_ptrTicketPurchasebtn.transform.FindChild("Text_Upgrade").GetComponent<UILabel>().text = "PURCHASE";
		
		float _xpos = 25.0f;
		// Same currency rule as store items: badges take priority over fleetBadges, and the
		// symbol's x follows that cost's digit count.
		if(itemCost.badges > 0) {

			m_ptrPvPCost.transform.GetComponent<UISprite>().color = new Color32(163,81,138,255);
			m_ptrPvPCostResourceSymbol.SetActive(true);
			_xpos = GetxPositionForResourceSymbol(itemCost.badges);
			m_ptrPvPCostResourceSymbol.GetComponent<UISprite>().spriteName = "TREXELS_UI_HUD+ROOMS-31-iPADhi";
		} else if(itemCost.fleetBadges > 0) {
			m_ptrPvPCost.transform.GetComponent<UISprite>().color = new Color32(208,123,26,255);
			m_ptrPvPCostResourceSymbol.SetActive(true);
			_xpos = GetxPositionForResourceSymbol(itemCost.fleetBadges);
			m_ptrPvPCostResourceSymbol.GetComponent<UISprite>().spriteName = "TREXELS_UI_HUD+ROOMS-34-iPADhi";
		}
		
		m_ptrPvPCostResourceSymbol.transform.localPosition = new Vector3(_xpos, 0f, 0);

		// The ticket price uses the same discount value as PvP store items.
		float _discount = MasterValuesController.GetSharedInstance().GetShipTicketPurchaseDiscountPercentageFromMasterValues();
		UnlockPVPStoreItem.GetSharedInstance().DisplayCostDetails(m_ptrPvPCost.transform.FindChild("Numeric").GetComponent<UILabel>(), itemCost, _discount);
	}
}
