/*
 * Manages the row of deck slots where the player places ships before a PVP battle. Each slot is a
 * component instance, but they share static state: m_Fleet maps slots to ships, m_ShipsList keeps
 * ships in the order added, ShipsSlots keeps slots in Start order, and m_currentSelectedSlot names
 * the slot that SetSelectedShip or RemoveSelectedShip acts on. LoadFromSession reads saved ships
 * from the arena or challenge deck, depending on ChallengeMode, and places them in slots. Later
 * changes are written back through SessionManager. A short timer started by each tap blocks
 * removal and card assignment until the timer-destroyed event clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class DeckCreationMenuAction : MonoBehaviour, IEventListener
{

	#region variables
	/// <summary>
	/// The slot that the next SetSelectedShip or RemoveSelectedShip call works on. It is static, so
	/// every slot and every static method shares it, and most static methods set it back to null
	/// when done.
	/// </summary>
	public static DeckCreationMenuAction m_currentSelectedSlot = null;
	/// <summary>
	/// OnClickShip sets this for 0.1 s. While it is non-null, RemoveSelectedShip and
	/// AssignCardToSelectedShip return without doing anything. Event_Handler_Callback clears it
	/// when the timer is destroyed.
	/// </summary>
	private static Timer m_ClickDisableTimer = null;
	[System.NonSerialized]
	public ShipsInfo m_shipInSlot = null;
	/// <summary>
	/// Start sets this to 150, and Reset shows it as the denominator of the weight label.
	/// </summary>
	public static int MaxWeightage;
	public static int currentWeightage;
	public string shipname;
	public static ShipsInfo CurrentSelectedShip = null;
	/// <summary>
	/// Maps each filled slot to its ship. SetSelectedShip refuses any ship already among the
	/// values, so a ship sits in at most one slot.
	/// </summary>
	static Dictionary <DeckCreationMenuAction, ShipsInfo> m_Fleet = new Dictionary <DeckCreationMenuAction, ShipsInfo>();
	/// <summary>
	/// Holds ships in the order they were added. UpdateDeckShipDetails matches entries here by
	/// uniqueID to refresh hit points.
	/// </summary>
	static public List <ShipsInfo> m_ShipsList = new List<ShipsInfo>();
	
	/// <summary>
	/// Holds slots in the order their Start ran. A slot's index here is the index saved with its
	/// ship in the session.
	/// </summary>
	public static List <DeckCreationMenuAction> ShipsSlots = new List<DeckCreationMenuAction>();
	public static int PlayerRankMatchValue;
	public static int WatingtimeforBot ;

	#endregion

	#region MonoBehaviour
	// Use this for initialization
	void Start ()
	{
		// Both master values go through int.Parse, so a missing key or a non-numeric value throws
		// here.
		WatingtimeforBot = int.Parse(MainDriver.GetSharedInstance ().g_hashMasterValue ["WaitingTimeForBot"].ToString ());
		PlayerRankMatchValue = int.Parse(MainDriver.GetSharedInstance ().g_hashMasterValue ["FindmatchOffset"].ToString ());
		MaxWeightage = 150;
		RegisterEvents ();
		// Every slot adds itself. OnDestroy clears this whole static list, so destroying one slot
		// empties the shared state for all of them.
		ShipsSlots.Add (this);
		// The commander count label shows 1 while the tutorial runs; otherwise it shows the number
		// of all owned ships.
		if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning()) 
		{
			PVP_UIController.GetSharedInstance ().m_MainMenuPanel.transform.FindChild ("Anchor - Top/Panel/Ships/Text_CommandNo").GetComponent <UILabel>().text = "1";
		}
		else 
		{
			PVP_UIController.GetSharedInstance ().m_MainMenuPanel.transform.FindChild ("Anchor - Top/Panel/Ships/Text_CommandNo").GetComponent <UILabel>().text = "" + ShipSelection.m_AllShips.Count;
		}
	}
	/// <summary>
	/// Clears the static collections that every slot shares, not only this slot's entry.
	/// </summary>
	public void OnDestroy()
	{
		UnRegisterEvents ();
		m_ShipsList.Clear ();
		m_Fleet.Clear ();
		ShipsSlots.Clear ();
	}
	#endregion
	
	#region  screen actions
	
	/// <summary>
	/// Makes this slot current, then branches. An empty slot opens ship selection. A filled slot
	/// loads the cards bundle, shows the ship's details once loaded, and records the deck screen as
	/// the state to return to.
	/// </summary>
	public void OnClickShip()
	{
		m_currentSelectedSlot = this;
		// The 0.1 s timer briefly blocks RemoveSelectedShip and AssignCardToSelectedShip, so the
		// same tap cannot also trigger them.
		m_ClickDisableTimer = TimerController.SharedInstance().AddTimer (0.1f, Const.NOTIFICATION_TYPE.NONE, null);
		if (m_shipInSlot == null)
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ShipSelectionScreen);
		}
		else
		{
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, LoadShipdetails);
			ShipSelection.GetsharedInstance().Previousstate = PVP_UIController.EUIState.DeckSelectionScreen;
		}
		PVP_MainDriver.GetSharedInstance ().m_pvpsoundmanger.PlayAudioClip ("Misc_CardTap2");
	}

	/// <summary>
	/// Runs as the loadBundle callback and reads m_shipInSlot only when invoked. It shows whichever
	/// ship the slot holds at that moment.
	/// </summary>
	void LoadShipdetails()
	{
		ShipSelection.GetsharedInstance().ShowShipDetails(m_shipInSlot);
	}

	/// <summary>
	/// Reverse lookup that points m_currentSelectedSlot at the slot holding the given ship. If the
	/// ship is not in the fleet, the current slot is left as it was.
	/// </summary>
	public static void SetDeckSlot (ShipsInfo _ship)
	{
		if (m_Fleet.ContainsValue (_ship))
		{
			m_currentSelectedSlot = m_Fleet.FirstOrDefault (x => x.Value == _ship).Key;
		}
	}
	
	#endregion
	
	#region update methods
	
	/// <summary>
	/// Refreshes every filled slot from session data. First it copies hit points from the arena or
	/// challenge-deck hashtable into matching m_ShipsList entries. Then it redraws each slot's
	/// image, crew and card counts, and alert. Last it toggles the instant repair button.
	/// </summary>
	public static void UpdateDeckShipDetails ()
	{
		Hashtable ArenaShips = null;
		if(!PVP_MainDriver.ChallengeMode)
		{
			ArenaShips = SessionManager.SharedInstance().GetAllShipsInArena();
		}
		else
		{
			ArenaShips = SessionManager.SharedInstance().GetChallengdeckships(ChallengeManger.GetSharedInstance().selectedchallenge.ID);
		}
		if (ArenaShips == null)
		{
			return;
		}
		foreach (string s in ArenaShips.Keys)
		{
			Hashtable currentShip = ArenaShips[s] as Hashtable;
			// Find returns null when no listed ship has this uniqueID. Contains(null) is then
			// false, so session ships that are not in the deck are skipped.
			ShipsInfo ship = m_ShipsList.Find (x => x.uniqueID == currentShip ["uniqueID"].ToString ());
			if (m_ShipsList.Contains (ship))
			{
				int index = 0;
				index = m_ShipsList.FindIndex (x => x.uniqueID == ship.uniqueID);
				m_ShipsList [index].hitPoints = int.Parse(currentShip ["hitPoints"].ToString ());
			}
		}
		Transform Slots = PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.GetChild (0);
		for (int i = 0; i < Slots.childCount; i++)
		{
			m_currentSelectedSlot = Slots.GetChild(i).GetComponent<DeckCreationMenuAction>();
			if (m_Fleet.ContainsKey (m_currentSelectedSlot))
			{
			
				string shipCode = m_Fleet[m_currentSelectedSlot].code;
				
				// When imageLinkCode is set, it replaces code as the texture key.
				if(!string.IsNullOrEmpty(m_Fleet[m_currentSelectedSlot].imageLinkCode))
				{
					shipCode = m_Fleet[m_currentSelectedSlot].imageLinkCode;
				}

			
				UITexture shipTexture  = m_currentSelectedSlot.GetComponent<UITexture>();
				
				shipTexture.mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, shipCode + "_5");
				// Suffix _5 is the normal image; suffix _6 is used once the ship has no hit points
				// left.
				if (m_Fleet[m_currentSelectedSlot].hitPoints <= 0)
				{
					shipTexture.mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, shipCode + "_6");
				}
				// Display size is texture size divided by the scale. A 50 px wide texture gives
				// 50/0.35 = 142, which is under 160, so the scale drops to 0.30 and the width
				// becomes 166. A 70 px texture gives 200 and keeps 0.35.
				float scaleValue = 0.35f;
				int shipTextureWidth = (int)((float)shipTexture.mainTexture.width/(float)scaleValue);
				if (shipTextureWidth  < 160)
				{
					scaleValue  = 0.30f;
				}
				shipTexture.width = (int)((float)shipTexture.mainTexture.width/(float)scaleValue);
				shipTexture.height = (int)((float)shipTexture.mainTexture.height/(float)scaleValue);
				m_currentSelectedSlot.transform.Find("Crew/lable").GetComponent <UILabel> ().text = "" + m_Fleet[m_currentSelectedSlot].assignedOfficers.Count + "/" + m_Fleet[m_currentSelectedSlot].MaxOfficersSlotSize;
				m_currentSelectedSlot.transform.Find("Cards/lable").GetComponent <UILabel> ().text = "" + m_Fleet[m_currentSelectedSlot].selectedcards.Count + "/" + m_Fleet[m_currentSelectedSlot].CardsSlotSize;
				// The alert shows whenever hull or shield is below its maximum.
				if (m_Fleet[m_currentSelectedSlot].hitPoints < m_Fleet[m_currentSelectedSlot].maxHitPoints || m_Fleet[m_currentSelectedSlot].shieldValue <  m_Fleet[m_currentSelectedSlot].maxShieldValue)
				{
					m_currentSelectedSlot.transform.Find("alert").gameObject.SetActive(true);
				}
				else
				{
					m_currentSelectedSlot.transform.Find("alert").gameObject.SetActive(false);
				}
			}
		}
		m_currentSelectedSlot = null;
		// The instant repair button is touched only in the deck selection state. It is enabled
		// only when the arena has at least one damaged ship.
		if (PVP_UIController.GetSharedInstance ().GetState () == PVP_UIController.EUIState.DeckSelectionScreen) 
		{
			if(PVP_MainDriver.GetSharedInstance().GetDamagedShipsCountInArena() <= 0)
			{
				PVP_UIController.GetSharedInstance().m_instantRepairButton.GetComponent<BoxCollider>().enabled = false;
				PVP_UIController.GetSharedInstance().m_instantRepairButton.transform.FindChild("Label").gameObject.SetActive(false);
			}
			else
			{
				PVP_UIController.GetSharedInstance().m_instantRepairButton.GetComponent<BoxCollider>().enabled = true;
				PVP_UIController.GetSharedInstance().m_instantRepairButton.transform.FindChild("Label").gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the deck from the session. It repopulates ship selection, then places each saved
	/// ship in the slot given by its Decknumber, or else in the slot after the previous one. Ships
	/// are placed without sound and without saving them back, and UpdateDeckShipDetails runs at the
	/// end.
	/// </summary>
	public static void LoadFromSession()
	{
		if(SessionManager.SharedInstance().GetAllShips()!=null)
		{
			Transform Slots = PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.GetChild (0);
			Hashtable AllShips = null;
			ShipSelection.GetsharedInstance ().PopulateShipSelectionScreen ();
			if (PVP_MainDriver.ChallengeMode == false) 
			{
			  AllShips = SessionManager.SharedInstance().GetAllShipsInArena();
			}
			else
			{
				AllShips =SessionManager.SharedInstance().GetChallengdeckships(ChallengeManger.GetSharedInstance().selectedchallenge.ID);
			}
			
			if (AllShips == null)
			{
				return;
			}
			// deckNumber carries over between entries, so an entry without Decknumber takes the
			// previous number plus one. For example, an entry with Decknumber 2 followed by one
			// without goes to slots 2 and 3.
			int deckNumber = 0;
			foreach (string s in AllShips.Keys)
			{
				Hashtable currentShip = AllShips[s] as Hashtable;
				if ( currentShip.ContainsKey("Decknumber"))
				{
				  	deckNumber = int.Parse(currentShip ["Decknumber"].ToString());
				}
				// A ship not found in the player's fleet gives null and is skipped without
				// advancing deckNumber.
				ShipsInfo _ship = PVP_MainDriver.GetSharedInstance().m_ShipSelection.GetShipFromFleet(s);
				// deckNumber must be below the slot count for GetChild to return a slot.
				m_currentSelectedSlot = Slots.GetChild (deckNumber).GetComponent<DeckCreationMenuAction> ();
				if(_ship != null )
				{
					// Playsound false skips the challenge battlegroup check, the screen change and
					// the sound. savesession false avoids writing the ship back to the session it
					// was just read from.
					SetSelectedShip (_ship, false,false);
				}
				else
				{
					continue;
				}
				CurrentSelectedShip = _ship;
				deckNumber++;
			}
		}
		if(SessionManager.SharedInstance().GetAllcards()!=null)
		{
			Hashtable AllCards =  SessionManager.SharedInstance().GetAllcards ();
		}
		m_currentSelectedSlot = null;
		// Clears the loading flag before the final refresh.
		PVP_MainDriver.m_bLoading = false;
		UpdateDeckShipDetails ();

	}

	/// <summary>
	/// Empties every filled slot through RemoveSelectedShip, then zeroes the weight and redraws its
	/// label. Removal does nothing while the click timer is running.
	/// </summary>
	public static void Reset()
	{
		Transform Slots = PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.GetChild (0);
		for (int i = 0; i < Slots.childCount; i++)
		{
			m_currentSelectedSlot = Slots.GetChild(i).GetComponent<DeckCreationMenuAction>();
			if (m_Fleet.ContainsKey (m_currentSelectedSlot))
			{
				CurrentSelectedShip = m_Fleet [m_currentSelectedSlot];
				RemoveSelectedShip (true, true);	
			}
		}
		currentWeightage = 0;
		PVP_UIController.GetSharedInstance().m_MainMenuPanel.transform.FindChild ("Anchor - Top/Panel/Weightage/weight").GetComponent <UILabel>().text = "" + currentWeightage + "/" + MaxWeightage;
	}

	#endregion
	
	#region methods
	/// <summary>
	/// Puts a ship into m_currentSelectedSlot, or into the first empty slot in ShipsSlots when none
	/// is set. It returns early if the ship is already in the fleet or no empty slot exists. On
	/// interactive challenge picks it also returns, after a warning popup, if the ship's
	/// GuildNumber exceeds the recommended battlegroup.
	/// </summary>
	public static void SetSelectedShip (ShipsInfo _ship, bool Playsound = true, bool savesession = true)
	{
		if (m_Fleet.ContainsValue (_ship))
		{
			return;
		}
		if (Playsound == true && PVP_MainDriver.ChallengeMode == true && _ship.GuildNumber > ChallengeManger.GetSharedInstance().selectedchallenge.RecommendedBattlegroup) {
			EventDelegate ed = new EventDelegate(PVP_MainDriver.GetSharedInstance().gameObject.GetComponent<PVP_MainDriver>(), "DestroyPopUp");
			PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "Warning", "", "You can't select this ship", "", "OK", ed, null, "", 0);
			return ;
		}

		if (m_currentSelectedSlot == null)
		{
			foreach (DeckCreationMenuAction _dec in ShipsSlots)
			{
				if (_dec.m_shipInSlot == null)
				{
					m_currentSelectedSlot = _dec;
					PVP_MainDriver.GetSharedInstance ().selcetedship = _ship;
					break;
				}
			}
		}
		if (m_currentSelectedSlot == null)
		{
			return;
		}
		// Filled slots have TweenPosition enabled; RemoveSelectedShip disables it again.
		m_currentSelectedSlot.gameObject.GetComponent<TweenPosition>().enabled = true;
		string shipCode = _ship.code;
		if(!string.IsNullOrEmpty(_ship.imageLinkCode))
		{
			shipCode = _ship.imageLinkCode;
		}
		UITexture shipTexture  = m_currentSelectedSlot.GetComponent<UITexture>();
		shipTexture.mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, shipCode + "_5");
		float scaleValue = 0.35f;
		int shipTextureWidth = (int)((float)shipTexture.mainTexture.width/(float)scaleValue);
		if (shipTextureWidth  < 160)
		{
			scaleValue  = 0.30f;
		}
		shipTexture.width = (int)((float)shipTexture.mainTexture.width/(float)scaleValue);
		shipTexture.height = (int)((float)shipTexture.mainTexture.height/(float)scaleValue);

		// Greys out the ship's icon in the selection grid to mark it as in the deck.
		// RemoveSelectedShip sets the colour back to white.
		Transform shipGridIcon = PVP_MainDriver.GetSharedInstance ().m_ShipSelection.m_AllShipsGrid.transform.FindChild (_ship.uniqueID);
		if (shipGridIcon != null)
		{
			shipGridIcon.FindChild ("Arena").gameObject.SetActive (false);
			shipGridIcon.GetComponent <UITexture>().color = new Color32(77,77,77,255);
		}
		
		// Fallback image and size for when the bundle lookup gives no texture.
		if (m_currentSelectedSlot.GetComponent <UITexture>().mainTexture == null)
		{
			m_currentSelectedSlot.GetComponent <UITexture>().mainTexture = Resources.Load ("Assets/o1_1") as Texture2D;
	   
		  	m_currentSelectedSlot.GetComponent <UITexture>().width = 207;
		  	m_currentSelectedSlot.GetComponent <UITexture>().height =  81;
		}
		m_currentSelectedSlot.transform.Find("Crew").gameObject.SetActive (true);
		m_currentSelectedSlot.transform.Find("Cards").gameObject.SetActive (true);
		// Filled slots shrink to 0.7 scale, with a shorter Y on iPad resolutions.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_currentSelectedSlot.transform.localScale = new Vector3(0.7f, 0.6f, 1.0f);
		}
		else
		{
			m_currentSelectedSlot.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
		}
		m_currentSelectedSlot.m_shipInSlot = _ship;	
		if (!m_Fleet.ContainsKey (m_currentSelectedSlot))
		{
			m_Fleet.Add (m_currentSelectedSlot, m_currentSelectedSlot.m_shipInSlot);
		}
		m_ShipsList.Add (m_currentSelectedSlot.m_shipInSlot );
		// The slot's position in ShipsSlots is the index saved with the ship in the session.
		int shipIndex = ShipsSlots.IndexOf (m_currentSelectedSlot);
		if(PVP_MainDriver.ChallengeMode == false)
		{
			if (savesession == true)
			{
				SessionManager.SharedInstance().AddShiptoArena(m_currentSelectedSlot.m_shipInSlot,shipIndex);
			}
		}
		else
		{
			if (savesession == true)
			{
				SessionManager.SharedInstance().AddshiptoChallengeDeck( ChallengeManger.GetSharedInstance().selectedchallenge.ID,m_currentSelectedSlot.m_shipInSlot,shipIndex);
			}
			// In challenge mode the ship is added to the challenge's own ship list even when
			// savesession is false.
			ChallengeManger.GetSharedInstance().selectedchallenge.m_ShipsList.Add(_ship);
		}

		m_currentSelectedSlot.transform.Find("Crew/lable").GetComponent <UILabel> ().text = "" + _ship.assignedOfficers.Count + "/" + _ship.MaxOfficersSlotSize;
		m_currentSelectedSlot.transform.Find("Cards/lable").GetComponent <UILabel> ().text = "" + _ship.selectedcards.Count + "/" + _ship.CardsSlotSize;
		if (_ship.hitPoints < _ship.maxHitPoints || _ship.shieldValue < _ship.maxShieldValue)
		{
			m_currentSelectedSlot.transform.Find("alert").gameObject.SetActive(true);
		}
		if (Playsound == true)
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
		}
		PVP_MainDriver.GetSharedInstance().UpdateUserDetails();

		// Cleared so the next call falls back to the first empty slot unless a caller sets a slot
		// first.
		m_currentSelectedSlot = null;
		if (Playsound == true) 
		{
			PVP_SoundManger.GetsharedInstance().PlayAudioClip("SelectingShip");
		}
		
		m_currentSelectedSlot = null;
	}

	/// <summary>
	/// Empties the slot that holds CurrentSelectedShip, which SetDeckSlot looks up first. It
	/// returns early while the click timer runs or when no slot or ship is selected. The slot is
	/// reset to the add-box image before the m_shipInSlot check, so an empty slot is still redrawn.
	/// </summary>
	public static void RemoveSelectedShip(bool ChangeScreen = true, bool RemoveFormSession = true)
	{
		SetDeckSlot (CurrentSelectedShip);
		if (m_ClickDisableTimer != null)
		{
			return;
		}
		if (m_currentSelectedSlot == null)
		{
			return;
		}
		if (CurrentSelectedShip == null) {
			return;
		}
		m_currentSelectedSlot.gameObject.GetComponent<TweenPosition>().enabled = false;
		m_currentSelectedSlot.GetComponent <UITexture>().mainTexture = (Texture2D)Resources.Load<Texture2D>(MainDriver.GetSharedInstance().PVPResourcePath + "Images/add-box_3");
		
	  	m_currentSelectedSlot.GetComponent <UITexture>().width = 207;
	  	m_currentSelectedSlot.GetComponent <UITexture>().height =  81;
		m_currentSelectedSlot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_currentSelectedSlot.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
		}
		if (m_currentSelectedSlot.m_shipInSlot == null)
		{
			return;
		}
		// Finds the ship's grid icon by looking up its uniqueID in the list of all owned ships.
		int shipIndex = ShipSelection.m_AllShips.FindIndex (x => x.uniqueID == m_currentSelectedSlot.m_shipInSlot.uniqueID);
		GameObject m_AllShipsGrid = PVP_UIController.GetSharedInstance().m_ShipSelectionScreen.transform.FindChild("UIGrid").gameObject;
		Transform shipGridIcon = m_AllShipsGrid.transform.FindChild(ShipSelection.m_AllShips [shipIndex].uniqueID);
		if (shipGridIcon != null)
		{
			shipGridIcon.FindChild ("Arena").gameObject.SetActive (false);
			shipGridIcon.GetComponent <UITexture>().color = Color.white;
		}
		
		m_Fleet.Remove (m_currentSelectedSlot);
		m_ShipsList.Remove (CurrentSelectedShip );
		// Outside challenge mode the ship is always removed from the arena session.
		// RemoveFormSession only matters for challenge decks.
		if(PVP_MainDriver.ChallengeMode == false)
		{
			SessionManager.SharedInstance().RemoveShip(CurrentSelectedShip);
		}
		else
		{
			if (RemoveFormSession == true)
			{
				SessionManager.SharedInstance().RemoveShipfromChallengedeck(ChallengeManger.GetSharedInstance().selectedchallenge.ID,CurrentSelectedShip);
			}

		}
		m_currentSelectedSlot.transform.Find("Crew").gameObject.SetActive (false);
		m_currentSelectedSlot.transform.Find("Cards").gameObject.SetActive (false);
		m_currentSelectedSlot.transform.Find("alert").gameObject.SetActive(false);
		m_currentSelectedSlot.m_shipInSlot = null;
		if (ChangeScreen == true)
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
		}
	}
	
	/// <summary>
	/// Copies the keys to an array first, because RemoveSelectedShip removes entries from m_Fleet
	/// during the loop. Passing false, false keeps the current screen and leaves challenge-deck
	/// session data in place.
	/// </summary>
	public static void Removeallships()
	{
		DeckCreationMenuAction[] arrfleet = m_Fleet.Keys.ToArray ();

		for (int i=0; i<arrfleet.Length; i++) {
			m_currentSelectedSlot = arrfleet [i];
			CurrentSelectedShip = arrfleet [i].m_shipInSlot;
			RemoveSelectedShip (false, false);
		}
		m_currentSelectedSlot = null;
		m_ShipsList.Clear ();
	}
	
	
	/// <summary>
	/// Toggles an officer on CurrentSelectedShip: it assigns the officer if absent and unassigns
	/// otherwise. Panel slots are tracked by GameObject name. An empty slot is named EmptyCard and
	/// a filled one takes the officer's label, which is how unassigning finds it.
	/// </summary>
	public static void AssignOfficerToSelectedShip (OfficerInfo _officer)
	{
		if (!(CurrentSelectedShip.assignedOfficers.Contains (_officer) ) )
		{
			CurrentSelectedShip.AssignOfficer (_officer, true);
			// Rare officers also open the picked-officer panel. It plays an animation controller
			// loaded by officer code when one exists, and otherwise shows a static card.
			if (_officer.classification == EOfficerClassification.rare)
			{
				GameObject pickedOfficerPanel = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject;
				pickedOfficerPanel.SetActive(true);
				pickedOfficerPanel.GetComponent<UITexture>().mainTexture = Resources.Load (MainDriver.GetSharedInstance().PVPResourcePath +  "Images/temp/purple_off" ) as Texture;
				RuntimeAnimatorController OfficerAnimation = Resources.Load (MainDriver.GetSharedInstance().PVPResourcePath +  "Animation/" + _officer.code.Trim ()) as RuntimeAnimatorController;
				GameObject OfficerAnimationlead = pickedOfficerPanel.transform.FindChild("Anim").gameObject;
				GameObject OfficeraNimationCard = pickedOfficerPanel.transform.FindChild("card").gameObject;
				Debug.Log ("officer lable========="+_officer.label.Trim() + "...");
				OfficerAnimationlead.GetComponent <Animator>().runtimeAnimatorController = OfficerAnimation;
				if (OfficerAnimation != null)
				{
					OfficerAnimationlead.SetActive(true);
					OfficeraNimationCard.SetActive(false);
					OfficerAnimationlead.GetComponent <Animator>().runtimeAnimatorController = OfficerAnimation;
				}
				else
				{
					OfficerAnimationlead.SetActive(false);
					OfficeraNimationCard.SetActive(true);
				}
				pickedOfficerPanel.transform.FindChild("Name").GetComponent<UILabel>().text = _officer.label;
				pickedOfficerPanel.transform.FindChild("Details").GetComponent<UILabel>().text = _officer.AbiltyDescription;
				pickedOfficerPanel.transform.FindChild("Primary").gameObject.SetActive(false);
				pickedOfficerPanel.transform.FindChild("Secoundary").gameObject.SetActive(false);
			}
			
			GameObject officerSlots = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/Shipdetails/Officerslots").gameObject;
			// The slot image is filled only when the officers bundle is loaded. The first child
			// named EmptyCard is used, and the method then returns.
			if (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS) != null)
			{
				for (int i = 0; i < officerSlots.transform.childCount; i++)
				{
					if (officerSlots.transform.GetChild (i).name == "EmptyCard")
					{
						Debug.Log ("officer bundle=" + BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS));
						officerSlots.transform.GetChild (i).FindChild ("card").GetComponent <UITexture>().mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS, _officer.code + "_1");
						officerSlots.transform.GetChild (i).name = _officer.label;
						officerSlots.transform.GetChild (i).FindChild ("BG").gameObject.SetActive(true);
						officerSlots.transform.GetChild (i).FindChild ("Label").GetComponent <UILabel>().text = "";
						return;
					}
				}
			}
		}
		else 
		{
			CurrentSelectedShip.UnassignOfficer (_officer);
			PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild ("TopPanel/CardDetails").gameObject.SetActive (false);
			GameObject officerSlots = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/Shipdetails/Officerslots").gameObject;
			for (int i = 0; i < officerSlots.transform.childCount; i++)
			{
				if (officerSlots.transform.GetChild (i).name == _officer.label)
				{
					officerSlots.transform.GetChild (i).FindChild ("card").GetComponent <UITexture>().mainTexture = null;
					officerSlots.transform.GetChild (i).name = "EmptyCard";
					officerSlots.transform.GetChild (i).FindChild ("BG").gameObject.SetActive(false);
					officerSlots.transform.GetChild (i).FindChild ("Label").GetComponent <UILabel>().text = "";
					return ;
				}
			}
		}
	}
	
	/// <summary>
	/// Ignored while the click timer runs; otherwise it hands the card to the ship's AssignCard.
	/// </summary>
	public static void AssignCardToSelectedShip (CardsInfo _Card)
	{
		if (m_ClickDisableTimer != null)
		{
			return;
		}
		CurrentSelectedShip.AssignCard (_Card, true);
	}
	#endregion
	
	#region event handler methods
	public void RegisterEvents ()
	{
		EventHandler.SharedInstance ().AddListener (EventId.EVENT_TIMER_DESTROYED, this);
	}
	
	public void UnRegisterEvents ()
	{
		EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_TIMER_DESTROYED, this);
	}
	
	/// <summary>
	/// Handles only timer destruction. If the destroyed timer is the click timer, it is cleared,
	/// which re-enables removal and card assignment. Every slot is a listener, so any slot's
	/// callback can clear it.
	/// </summary>
	public void Event_Handler_Callback (EventId type, System.Object data)
	{
		switch (type)
		{
		case EventId.EVENT_TIMER_DESTROYED:
			if ((Timer) data == m_ClickDisableTimer)
			{
				m_ClickDisableTimer = null;
			}
			break;
		}	
	}
	#endregion
	public void ActiveDeckPanel(GameObject panel)
	{
		panel.SetActive (true);
	}
}
