/*
 * Drives the PvP screens as a state machine on one MonoBehaviour. Awake makes the object the
 * shared instance and resolves its panels and buttons by child path, so SetState, the collider
 * helpers and the sorting methods all work on those fields; FindPanels has to have run before
 * them, since several dereference panels without a check. SetState records the state it leaves in
 * PreviousState and activates only the panels PanelsOf lists. SortShipsOrCards saves the chosen
 * sort in PlayerPrefs, hides the ships or cards that fail ShipFits or CardFits, relays the grid
 * and updates the sort button's label from the saved values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The PvP screens' state machine: it holds the panels of the PvP root and shows the ones of the current state;
/// it sorts the fleet and the cards inventory, and turns the menus' colliders on and off.
/// </summary>
public class PVP_UIController : MonoBehaviour
{
	/// <summary>
	/// None records the state but leaves all panels as they are; Hide shows none of them and also
	/// turns touch events off. No state lists m_SortingPanel, so every state change other than to
	/// None closes the sort panel.
	/// </summary>
	public enum EUIState
	{
		None,
		Hide,
		DeckSelectionScreen,
		ShipSelectionScreen,
		ShipDetails,
		OfficerSelectionPanel,
		CardsInventory,
		CardsPackPanel,
		ShipRepairScreen,
		Guild,
		BattleScreen,
		BackGroundAnimations,
		ChallengeSelection,
		ChallengeTaskSelection,
	}

	// numbered as ShipSelection and CardsSelection store them in "shipsSortType" and "cardsSortType"
	public enum SortType
	{
		/// <summary>
		/// These numbers are what PlayerPrefs keeps under shipsSortType and cardsSortType, so
		/// renumbering would misread choices already saved; All (4) is the default when nothing is
		/// saved.
		/// </summary>
		Favourites = 1,
		BattleGroups = 2,
		Class = 3,
		All = 4,
		DamagedShips = 5,
		CardsCategories = 6,
		CardLevels = 7,
	}

	/// <summary>
	/// Stored as its int under shipsSubSortType and cardsSubSortType; None (0) is the default when
	/// nothing is saved, and only the Class and CardsCategories sorts look at it.
	/// </summary>
	public enum SubSortType
	{
		None,
		WeaponCards,
		RepairCards,
		DefenceCards,
		RareCards,
	}

	/// <summary>
	/// Set by Awake and by GetSharedInstance's lookups; OnDestroy clears it only while it still
	/// points at the object being destroyed.
	/// </summary>
	private static PVP_UIController m_Instance;
	/// <summary>
	/// Static, so shared by every controller; FindPanels fills it only while it is null, from a
	/// child named Camera of this object.
	/// </summary>
	public static Camera m_ptrUICamera;
	/// <summary>
	/// SetState turns it off for Hide and BattleScreen and on for every other state except None,
	/// which leaves it unchanged.
	/// </summary>
	public static bool m_RaiseTouchEvents = true;

	/// <summary>
	/// Starts at None. PreviousState changes only when SetState gets a different state, so setting
	/// the same state twice keeps the earlier PreviousState.
	/// </summary>
	private EUIState m_eState = EUIState.None;
	public EUIState PreviousState = EUIState.None;

	//Panels
	public GameObject m_ptrGameUI;
	public GameObject m_MainMenuPanel;
	public GameObject m_DeckCreationScreen;
	public GameObject m_ShipSelectionScreen;
	public GameObject m_shipdetails;
	public GameObject m_myfleet;
	public GameObject m_OfficerSelectionPanel;
	public GameObject m_OfficersScrollView;
	public GameObject m_CardsScrollView;
	public GameObject m_OfficerSlots;
	public GameObject m_CardSlots;
	public GameObject m_CardsInventory;
	public GameObject m_CardsScreen;
	public GameObject m_CardsPackPanel;
	public GameObject m_ShipRepairScreen;
	public GameObject m_PreloadedDecksPanel;
	public GameObject m_BattleScreenPanel;
	public GameObject m_battlelog;
	public GameObject Battle_Logs;
	public GameObject m_DownloadingAssetsPanel;
	public GameObject ChallengeTab;
	public GameObject Challengesystems;
	public GameObject RankDetails;
	public GameObject Radar;
	public GameObject Searching;
	public GameObject Loading;
	public GameObject m_SortingPanel;
	/// <summary>
	/// Rebuilt by FindPanels from the sorting panel's direct children.
	/// </summary>
	public List<GameObject> _sortObjects = new List<GameObject>();

	//Buttons
	public GameObject m_shipsButton;
	public GameObject m_badgesButton;
	public GameObject m_dilithiumButton;
	public GameObject m_instantRepairButton;
	public GameObject m_DoneButton;
	public GameObject m_SelectCardsButton;
	public GameObject m_SelectOfficersButton;
	public GameObject m_SortButton;

	/// <summary>
	/// Looks in this order: the cached instance, any in the scene, the one on PVP_MainDriver's
	/// object, and finally a new component added to that object. Returns null only when the scene
	/// has neither this component nor a PVP_MainDriver.
	/// </summary>
	public static PVP_UIController GetSharedInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = FindObjectOfType<PVP_UIController>();
		}
		if (m_Instance == null)
		{
			PVP_MainDriver driver = FindObjectOfType<PVP_MainDriver>();
			if (driver != null)
			{
				m_Instance = driver.GetComponent<PVP_UIController>();
				if (m_Instance == null)
				{
					m_Instance = driver.gameObject.AddComponent<PVP_UIController>();
				}
			}
		}
		return m_Instance;
	}

	void Awake()
	{
		// The latest object to awake becomes the shared instance, replacing any earlier one.
		m_Instance = this;
		FindPanels();
	}

	void OnDestroy()
	{
		// An instance that has since taken over stays shared.
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	/// <summary>
	/// Returns current untouched when it is already set, so references assigned in the editor win
	/// over the lookup; otherwise finds path, slash-separated for nested children, under parent and
	/// yields null when it is missing. parent itself must not be null.
	/// </summary>
	GameObject Panel(GameObject current, Transform parent, string path)
	{
		if (current != null)
		{
			return current;
		}
		Transform child = parent.FindChild(path);
		return child != null ? child.gameObject : null;
	}

	/// <summary>
	/// The panels of the PvP root, by their names in the prefab.
	/// </summary>
	public void FindPanels()
	{
		m_ptrGameUI = Panel(m_ptrGameUI, transform, "GameUI");
		// Without a GameUI child, the controller's own object is the root searched below.
		if (m_ptrGameUI == null)
		{
			m_ptrGameUI = gameObject;
		}
		Transform ui = m_ptrGameUI.transform;
		m_MainMenuPanel = Panel(m_MainMenuPanel, ui, "MainMenuPanel");
		m_DeckCreationScreen = Panel(m_DeckCreationScreen, ui, "DeckCreationScreen");
		m_ShipSelectionScreen = Panel(m_ShipSelectionScreen, ui, "ShipSelectionScreen");
		m_shipdetails = Panel(m_shipdetails, ui, "ShipDetails");
		// Children are searched under their parent panel's transform, so each parent has to be
		// found first; DeckCreationScreen, OfficerSelectionPanel, CardsInventory,
		// BattleScreenPanel, MainMenuPanel, ShipDetails and SortingPanel are required for
		// FindPanels to complete.
		m_myfleet = Panel(m_myfleet, m_DeckCreationScreen.transform, "MyFleet");
		m_OfficerSelectionPanel = Panel(m_OfficerSelectionPanel, ui, "OfficerSelectionPanel");
		m_OfficersScrollView = Panel(m_OfficersScrollView, m_OfficerSelectionPanel.transform, "BoxPanel/OfficersScrollView/UIGrid");
		m_CardsScrollView = Panel(m_CardsScrollView, m_OfficerSelectionPanel.transform, "BoxPanel/CardsScrollView/UIGrid");
		m_OfficerSlots = Panel(m_OfficerSlots, m_OfficerSelectionPanel.transform, "BoxPanel/OfficersView/OfficersSlot");
		m_CardSlots = Panel(m_CardSlots, m_OfficerSelectionPanel.transform, "BoxPanel/CardsView/CardsSlot");
		m_CardsInventory = Panel(m_CardsInventory, ui, "CardsInventory");
		m_CardsScreen = Panel(m_CardsScreen, m_CardsInventory.transform, "CardsScreen");
		m_CardsPackPanel = Panel(m_CardsPackPanel, ui, "CardsPackPanel");
		m_ShipRepairScreen = Panel(m_ShipRepairScreen, ui, "ShipRepairScreen");
		m_PreloadedDecksPanel = Panel(m_PreloadedDecksPanel, ui, "PreloadedDecksPanel");
		m_BattleScreenPanel = Panel(m_BattleScreenPanel, ui, "BattleScreenPanel");
		m_battlelog = Panel(m_battlelog, m_BattleScreenPanel.transform, "BattleLog");
		Battle_Logs = Panel(Battle_Logs, ui, "Battle_Logs");
		m_DownloadingAssetsPanel = Panel(m_DownloadingAssetsPanel, ui, "DownloadingAssetsPanel");
		ChallengeTab = Panel(ChallengeTab, ui, "ChallengeTab");
		Challengesystems = Panel(Challengesystems, ui, "Challengesystems");
		RankDetails = Panel(RankDetails, ui, "RankDetails");
		Radar = Panel(Radar, ui, "Radar");
		Searching = Panel(Searching, ui, "Searching");
		Loading = Panel(Loading, ui, "Loading");
		m_SortingPanel = Panel(m_SortingPanel, ui, "SortingPanel");
		Transform menu = m_MainMenuPanel.transform;
		m_shipsButton = Panel(m_shipsButton, menu, "ShipsButton");
		m_badgesButton = Panel(m_badgesButton, menu, "BadgesButton");
		m_dilithiumButton = Panel(m_dilithiumButton, menu, "DilithiumButton");
		m_instantRepairButton = Panel(m_instantRepairButton, m_shipdetails.transform, "InstantRepair");
		m_DoneButton = Panel(m_DoneButton, m_OfficerSelectionPanel.transform, "Done");
		m_SelectCardsButton = Panel(m_SelectCardsButton, m_OfficerSelectionPanel.transform, "CardsTab");
		m_SelectOfficersButton = Panel(m_SelectOfficersButton, m_OfficerSelectionPanel.transform, "OfficersTab");
		m_SortButton = Panel(m_SortButton, menu, "SortButton");
		// Cleared first so a second FindPanels call does not list the sort options twice.
		_sortObjects.Clear();
		foreach (Transform child in m_SortingPanel.transform)
		{
			_sortObjects.Add(child.gameObject);
		}
		// The camera is looked up under this object, not under GameUI.
		if (m_ptrUICamera == null)
		{
			Transform cameraObject = transform.FindChild("Camera");
			if (cameraObject != null)
			{
				m_ptrUICamera = cameraObject.GetComponent<Camera>();
			}
		}
	}

	#region state
	public EUIState GetState()
	{
		return m_eState;
	}

	/// <summary>
	/// Shows the panels of the state, hides the others; the state left becomes PreviousState.
	/// </summary>
	public void SetState(EUIState _state)
	{
		// Recording only real changes lets a screen set its own state again and still go back to
		// the one before it.
		if (_state != m_eState)
		{
			PreviousState = m_eState;
		}
		m_eState = _state;
		List<GameObject> shown = PanelsOf(_state);
		GameObject[] all = new GameObject[] { m_MainMenuPanel, m_DeckCreationScreen, m_ShipSelectionScreen, m_shipdetails, m_OfficerSelectionPanel,
			m_CardsInventory, m_CardsPackPanel, m_ShipRepairScreen, m_BattleScreenPanel, Battle_Logs, ChallengeTab, Challengesystems, RankDetails,
			Radar, Searching, m_SortingPanel };
		// None returns after recording the state: no panel and no touch flag changes.
		if (_state == EUIState.None)
		{
			return;
		}
		// Null entries are skipped, and panels outside this list, such as Loading and
		// DownloadingAssetsPanel, keep what they had. E.g. ShipDetails activates the main menu and
		// ship details and deactivates the other fourteen.
		for (int i = 0; i < all.Length; i++)
		{
			if (all[i] != null)
			{
				all[i].SetActive(shown.Contains(all[i]));
			}
		}
		m_RaiseTouchEvents = _state != EUIState.Hide && _state != EUIState.BattleScreen;
		// the radar's screen is the search for an opponent (a player, else the bot once the wait is over)
		if (_state == EUIState.BackGroundAnimations && PreviousState != EUIState.BackGroundAnimations && PVP_MainDriver.m_MultiplayerComponent != null)
		{
			PVP_MainDriver.m_MultiplayerComponent.StarSearching();
		}
	}

	/// <summary>
	/// Builds a new list on each call; Hide and None have no case and yield an empty list. The main
	/// menu comes with most screens, but OfficerSelectionPanel, BattleScreen and
	/// BackGroundAnimations show without it.
	/// </summary>
	List<GameObject> PanelsOf(EUIState _state)
	{
		List<GameObject> panels = new List<GameObject>();
		switch (_state)
		{
		case EUIState.DeckSelectionScreen:
			panels.Add(m_MainMenuPanel);
			panels.Add(m_DeckCreationScreen);
			// in an event, its systems stand over the event's deck
			if (PVP_MainDriver.ChallengeMode && ChallengeManger.GetSharedInstance().selectedchallenge != null)
			{
				panels.Add(Challengesystems);
			}
			break;
		case EUIState.ShipSelectionScreen:
			panels.Add(m_MainMenuPanel);
			panels.Add(m_ShipSelectionScreen);
			break;
		case EUIState.ShipDetails:
			panels.Add(m_MainMenuPanel);
			panels.Add(m_shipdetails);
			break;
		case EUIState.OfficerSelectionPanel:
			panels.Add(m_OfficerSelectionPanel);
			break;
		case EUIState.CardsInventory:
			panels.Add(m_MainMenuPanel);
			panels.Add(m_CardsInventory);
			break;
		case EUIState.CardsPackPanel:
			panels.Add(m_MainMenuPanel);
			panels.Add(m_CardsPackPanel);
			break;
		case EUIState.ShipRepairScreen:
			panels.Add(m_MainMenuPanel);
			panels.Add(m_ShipRepairScreen);
			break;
		case EUIState.Guild:
			panels.Add(m_MainMenuPanel);
			panels.Add(RankDetails);
			break;
		case EUIState.BattleScreen:
			panels.Add(m_BattleScreenPanel);
			panels.Add(Battle_Logs);
			break;
		case EUIState.BackGroundAnimations:
			panels.Add(Radar);
			panels.Add(Searching);
			break;
		case EUIState.ChallengeSelection:
			panels.Add(m_MainMenuPanel);
			panels.Add(ChallengeTab);
			break;
		// Like DeckSelectionScreen in challenge mode, except that Challengesystems is shown
		// regardless of mode.
		case EUIState.ChallengeTaskSelection:
			panels.Add(m_MainMenuPanel);
			panels.Add(m_DeckCreationScreen);
			panels.Add(Challengesystems);
			break;
		}
		return panels;
	}

	/// <summary>
	/// SetState never touches Loading, so it stays as set here across state changes.
	/// </summary>
	public void LoadingStatus(bool _status)
	{
		if (Loading != null)
		{
			Loading.SetActive(_status);
		}
	}

	/// <summary>
	/// Gives the device's back button back the event it had before a popup took it.
	/// </summary>
	public void Resetbackevent()
	{
		// Clears the back button and re-adds the driver's saved event through
		// AddDeviceBackbuttondelegate, which also keeps it for the current UI state when no popup
		// is up. With no saved event the button is left empty, and UIController.OnDeviceBackButton
		// then offers to quit.
		UIController.GetSharedInstance().ClearAlldelegates();
		EventDelegate backEvent = PVP_MainDriver.GetSharedInstance().Backevent;
		if (backEvent != null)
		{
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(backEvent);
		}
	}

	public void UpdateAssignmentsCount()
	{
		// Counts assignments whose isCompleted is false; a missing label under the main menu skips
		// the update, but m_MainMenuPanel itself must exist.
		int count = PVP_MainDriver.m_pszPvPAssignments.FindAll(x => x.isCompleted == false).Count;
		Transform label = m_MainMenuPanel.transform.FindChild("Assignments/Count/Label");
		if (label != null)
		{
			label.GetComponent<UILabel>().text = count.ToString();
		}
	}
	#endregion

	#region colliders
	/// <summary>
	/// With _children the root's own colliders and those of all descendants, inactive ones
	/// included, are switched; without it only the root's own. A null root does nothing.
	/// </summary>
	static void SetColliders(GameObject _root, bool _status, bool _children)
	{
		if (_root == null)
		{
			return;
		}
		BoxCollider[] colliders = _children ? _root.GetComponentsInChildren<BoxCollider>(true) : _root.GetComponents<BoxCollider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = _status;
		}
	}

	public void SetMenuColliders(bool _status)
	{
		SetColliders(m_MainMenuPanel, _status, true);
		SetColliders(m_shipsButton, _status, false);
		SetColliders(m_badgesButton, _status, false);
		SetColliders(m_dilithiumButton, _status, false);
	}

	/// <summary>
	/// Each grid is looked up on every call; a missing one is skipped while the other is still
	/// switched.
	/// </summary>
	public void EnableCardsInBattle(bool _status)
	{
		Transform grid = m_BattleScreenPanel.transform.FindChild("ScrollView/UIGrid");
		SetColliders(grid != null ? grid.gameObject : null, _status, true);
		Transform cards = m_BattleScreenPanel.transform.FindChild("CardsGrid");
		SetColliders(cards != null ? cards.gameObject : null, _status, true);
	}

	public void EnableCollidersForButtonsInBattle(bool _status)
	{
		SetColliders(m_BattleScreenPanel, _status, true);
	}

	public void EnableShipSlots(bool _status)
	{
		// Requires m_DeckCreationScreen; a missing ShipSlots child is ignored.
		Transform slots = m_DeckCreationScreen.transform.FindChild("ShipSlots");
		SetColliders(slots != null ? slots.gameObject : null, _status, true);
	}

	public void EnableFindMatch(bool _status)
	{
		Transform findMatch = m_DeckCreationScreen.transform.FindChild("FindMatch");
		SetColliders(findMatch != null ? findMatch.gameObject : null, _status, true);
	}

	/// <summary>
	/// During the PvP tutorial only the objects that the step highlights (their names, comma separated) take touches.
	/// </summary>
	public void SetButtonCollidersStatusforTutorial(int _step)
	{
		// An out-of-range step or missing tutorial data leaves all colliders as they are.
		if (PVP_MainDriver.g_pszTutorialInfo == null || _step < 0 || _step >= PVP_MainDriver.g_pszTutorialInfo.Count)
		{
			return;
		}
		Hashtable info = PVP_MainDriver.g_pszTutorialInfo[_step] as Hashtable;
		string highlight = (info != null && info.ContainsKey("Highlight")) ? info["Highlight"].ToString() : string.Empty;
		// E.g. a Highlight of "Done, CardsTab," yields Done and CardsTab, the trailing empty piece
		// being dropped. A step without Highlight gives an empty list, so only the disabling below
		// happens.
		List<string> names = highlight.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
		// Only the main menu, ship slot and find-match colliders are turned off first; other
		// colliders keep their state. Any collider under GameUI whose object's name or tag is
		// listed is then turned on, even inside those groups.
		SetMenuColliders(false);
		EnableShipSlots(false);
		EnableFindMatch(false);
		BoxCollider[] colliders = m_ptrGameUI.GetComponentsInChildren<BoxCollider>(true);
		for (int i = 0; i < colliders.Length; i++)
		{
			if (names.Contains(colliders[i].gameObject.name) || names.Contains(colliders[i].gameObject.tag))
			{
				colliders[i].enabled = true;
			}
		}
	}
	#endregion

	#region sorting
	/// <summary>
	/// Time.time of the last sort button tap; -1 until the first tap, which keeps the guard below
	/// off.
	/// </summary>
	float m_SortingPanelOpenedAt = -1f;

	// The sort button's tap opens the panel. The game's own raycast handlers (ShipSelection, CardsSelection) read the
	// same tap again and close the panel on any tap outside it: for a tenth of a second that close is let pass, as
	// DeckCreationMenuAction.OnClickShip's click timer lets the same tap pass.
	public void OnClickSortButton()
	{
		m_SortingPanelOpenedAt = Time.time;
		EnableSortingPanel(true);
	}

	public void EnableSortingPanel(bool _status)
	{
		// Any close within 0.1 s of opening is dropped, SortShipsOrCards's included: opened at
		// 5.00, a close at 5.05 is ignored and one at 5.10 goes through.
		if (!_status && m_SortingPanelOpenedAt >= 0f && Time.time - m_SortingPanelOpenedAt < 0.1f)
		{
			return;
		}
		if (m_SortingPanel != null)
		{
			m_SortingPanel.SetActive(_status);
		}
	}

	/// <summary>
	/// Class and CardsCategories share the sub-sort labels; an unmatched sub-sort falls through to
	/// "ALL", so Class with SubSortType.None reads ALL. BattleGroups with level 3 gives "BATTLE
	/// GROUP 3".
	/// </summary>
	public string GetSortTypeText(SortType _sortType, SubSortType _subSortType, int _level)
	{
		switch (_sortType)
		{
		case SortType.Favourites:
			return "FAVOURITES";
		case SortType.DamagedShips:
			return "DAMAGED SHIPS";
		case SortType.BattleGroups:
			return "BATTLE GROUP " + _level;
		case SortType.CardLevels:
			return "LEVEL " + Utility.ToRoman(_level);
		case SortType.Class:
		case SortType.CardsCategories:
			switch (_subSortType)
			{
			case SubSortType.WeaponCards:
				return "WEAPON CARDS";
			case SubSortType.RepairCards:
				return "REPAIR CARDS";
			case SubSortType.DefenceCards:
				return "DEFENCE CARDS";
			case SubSortType.RareCards:
				return "RARE CARDS";
			}
			break;
		}
		return "ALL";
	}

	/// <summary>
	/// Shows the sort in use on the sort button (ships' or cards').
	/// </summary>
	public void SetSortButtonText(bool _ships)
	{
		// With nothing saved, the defaults All, None and 0 give "ALL".
		SortType sortType = (SortType)PlayerPrefs.GetInt(_ships ? "shipsSortType" : "cardsSortType", (int)SortType.All);
		SubSortType subSortType = (SubSortType)PlayerPrefs.GetInt(_ships ? "shipsSubSortType" : "cardsSubSortType", 0);
		int level = PlayerPrefs.GetInt(_ships ? "battlegroupLevel" : "cardsLevelNumber", 0);
		Transform label = m_SortButton != null ? m_SortButton.transform.FindChild("Label") : null;
		if (label != null)
		{
			label.GetComponent<UILabel>().text = GetSortTypeText(sortType, subSortType, level);
		}
	}

	/// <summary>
	/// All, BattleGroups and DamagedShips keep every card, as does a Class or CardsCategories sort
	/// with sub-sort None; DefenceCards accepts both the Defense and AllDefence types.
	/// </summary>
	static bool CardFits(CardsInfo _card, SortType _sortType, SubSortType _subSortType, int _level)
	{
		switch (_sortType)
		{
		case SortType.Favourites:
			return _card.isFavourite;
		case SortType.CardLevels:
			return _card.cardLevel == _level;
		case SortType.Class:
		case SortType.CardsCategories:
			switch (_subSortType)
			{
			case SubSortType.WeaponCards:
				return _card.cardAttacktype == CardsInfo.CardType.Attack;
			case SubSortType.RepairCards:
				return _card.cardAttacktype == CardsInfo.CardType.Repair;
			case SubSortType.DefenceCards:
				return _card.cardAttacktype == CardsInfo.CardType.Defense || _card.cardAttacktype == CardsInfo.CardType.AllDefence;
			case SubSortType.RareCards:
				return _card.isRare;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// DamagedShips keeps ships below full hit points or in repair: 80 of 100 is kept, 100 of 100
	/// only while inRepair. Class, CardLevels, CardsCategories and All keep every ship.
	/// </summary>
	static bool ShipFits(ShipsInfo _ship, SortType _sortType, int _level)
	{
		switch (_sortType)
		{
		case SortType.Favourites:
			return _ship.isFavourite;
		case SortType.DamagedShips:
			return _ship.hitPoints < _ship.maxHitPoints || _ship.inRepair;
		case SortType.BattleGroups:
			return _ship.GuildNumber == _level;
		}
		return true;
	}

	/// <summary>
	/// Keeps the sort (saved for the next visit) and shows only the fleet's ships or the inventory's cards that fit it.
	/// </summary>
	public void SortShipsOrCards(SortType _sortType, SubSortType _subSortType, bool _ships, int _level)
	{
		// Saved before filtering because SetSortButtonText below reads the label's values back
		// from these keys.
		PlayerPrefs.SetInt(_ships ? "shipsSortType" : "cardsSortType", (int)_sortType);
		PlayerPrefs.SetInt(_ships ? "shipsSubSortType" : "cardsSubSortType", (int)_subSortType);
		PlayerPrefs.SetInt(_ships ? "battlegroupLevel" : "cardsLevelNumber", _level);
		GameObject grid = null;
		if (_ships)
		{
			ShipSelection selection = ShipSelection.GetsharedInstance();
			// Entries whose object was destroyed are skipped; the rest are shown or hidden in
			// place, not removed.
			foreach (KeyValuePair<GameObject, ShipsInfo> item in selection.m_ship)
			{
				if (item.Key != null)
				{
					item.Key.SetActive(ShipFits(item.Value, _sortType, _level));
				}
			}
			grid = selection.m_AllShipsGrid;
		}
		else
		{
			CardsSelection selection = PVP_MainDriver.GetSharedInstance().m_cardSelection;
			if (selection != null)
			{
				foreach (KeyValuePair<GameObject, CardsInfo> item in selection.PopulatedCards)
				{
					if (item.Key != null)
					{
						item.Key.SetActive(CardFits(item.Value, _sortType, _subSortType, _level));
					}
				}
				grid = selection.m_cardGrid;
			}
		}
		// Lays the grid out again after the show and hide pass, so its layout follows the items
		// now shown.
		if (grid != null && grid.GetComponent<UIGrid>() != null)
		{
			grid.GetComponent<UIGrid>().Reposition();
		}
		SetSortButtonText(_ships);
		// Subject to EnableSortingPanel's 0.1 s guard.
		EnableSortingPanel(false);
	}
	#endregion
}
