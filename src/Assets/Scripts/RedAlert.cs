/*
 * Runs one red alert from its first popup to its end. The constructor disables touch, sets the map
 * state to NONE, records the mission for dilithium tracking, subscribes to touch and
 * challenge-completion events, and shows the start popup. Touches are raycast from the UI camera
 * and matched against stored button colliders: Engage starts the challenge, and its completion
 * event opens a success or failure popup. Accept or Exit closes that popup, restores the screen,
 * resumes any paused officer story, broadcasts EVENT_REDALERT_COMPLETED and asks RedAlertControl
 * to stop the alert. Destroy must be called afterwards to drop the event subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RedAlert : IEventListener
{
	/// <summary>
	/// Alert data that supplies every popup's text, the challenge setup and the analytics fields.
	/// </summary>
	public RedAlertInfo m_RedAlertInfo;

	/// <summary>
	/// The next three fields choose what the success popup shows on its left side, checked in this
	/// order: system label, then quadrant label, then officer code.
	/// </summary>
	private QuadrantSystemInfo m_quadrantSystemInfo;
	private string m_quadrantLabel;
	private string m_OfficerCode;
	/// <summary>
	/// Officer avatar shown in the success popup; OnClickExit and OnClickAccept look it up again by
	/// code if it is still null.
	/// </summary>
	private Avatar officer;
	
	/// <summary>
	/// Popup roots are kept so that OnClickExit and OnClickAccept can destroy them.
	/// </summary>
	public GameObject m_RedAlertPopUp;
	public GameObject m_RedAlertSuccessPopUp;
	public GameObject m_RedAlertFailurePopUp;
	
	private UILabel m_RedAlertPopUpTitle;
	private UILabel m_RedAlertPopUpDescription;
	
	private UILabel m_RedAlertSuccessPopUpTitle;
	private UILabel m_RedAlertSuccessDescription;
	
	private UILabel m_RedAlertFailurePopUpTitle;
	private UILabel m_RedAlertFailureDescription;
	private UILabel m_RedAlertFailureCrewCount;
	private UILabel m_RedAlertFailureRoomCount;
	
	private UILabel m_RedAlertPlanetName;
	private UISprite m_RedAlertFailureSickCrew;
	private UISprite m_RedAlertFailureDamgaedRooms;
	
	
	/// <summary>
	/// Touch hits are identified by comparing the raycast's collider with these fields; each one
	/// stays null until its popup has been built.
	/// </summary>
	private BoxCollider m_RedAlertEngageButtonCollider;
	private BoxCollider m_RedAlertSuccessAcceptButtonCollider;
	private BoxCollider m_RedAlertFailureExitButtonCollider;
	
	/// <summary>
	/// Set to true when the start or success popup is built, and back to false by Engage, Accept
	/// and Exit; building the failure popup leaves it unchanged.
	/// </summary>
	public bool m_bIsredAlertPopupenable = false;

	/// <summary>
	/// Read only when a challenge fails, to log "Redalert_Abort" instead of "Redalert_Failed"; this
	/// class never sets it.
	/// </summary>
	public bool Abort;
	
	/// <summary>
	/// Avatars reported by a successful challenge completion, forwarded under "Officers" when the
	/// player accepts.
	/// </summary>
	List<Avatar> m_AllChallengeOfficers;
	
	/// <summary>
	/// m_RedAlertInfo must be assigned before the dilithium call, which reads its code and label.
	/// Events are registered before the popup is built so that the first tap on Engage reaches
	/// Event_Handler_Callback. The _officerName argument is stored as m_OfficerCode.
	/// </summary>
	public RedAlert( RedAlertInfo _Info , QuadrantSystemInfo _quadrantSyatemInfo, string _quadrantLabel, string _quadrantCode, string _officerName)
	{
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_DISABLE_TOUCH );
		m_RedAlertInfo = _Info;
		m_quadrantSystemInfo = _quadrantSyatemInfo;
		
		m_quadrantLabel = _quadrantLabel;
		m_OfficerCode = _officerName;
		
		Map.GetSharedInstance().m_state = Map.MMState.NONE;
		ChallengeControl.SharedInstance().setCurrentMissionCodeForDilithiumUsage(m_RedAlertInfo.code, m_RedAlertInfo.label,"RedAlert");
		
		RegisterEvents();
		CreateRedAlertPopUp();
	}
	
	/// <summary>
	/// Builds the start popup from the bundle prefab under the first child of the UI camera, at 0.8
	/// scale and raised by 35 units. It hides the rest of the UI and clears all UIController
	/// delegates first.
	/// </summary>
	public void CreateRedAlertPopUp()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Red_Alert_Window_New, 1, false, 1);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		UIController.GetSharedInstance().ClearAlldelegates();

		m_RedAlertPopUp = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/RedAlert");
		m_RedAlertPopUp.name = "RedAlert";
		m_RedAlertPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_RedAlertPopUp.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		m_RedAlertPopUp.transform.localPosition = new Vector3(0f, 35f, 0f);

		// On iPad resolutions the description and the three side panels are squashed to 0.8
		// height, and the panels are moved to fixed positions.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_RedAlertPopUp.transform.FindChild("CenterPanel/DraggablePanel/Text_Description").
				transform.localScale = new Vector3(1f,0.8f,1f);
			m_RedAlertPopUp.transform.FindChild ("Leftpannel").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertPopUp.transform.FindChild ("Rightpannel").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertPopUp.transform.FindChild ("Toppannel").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertPopUp.transform.FindChild ("Leftpannel").transform.localPosition = new Vector3 (-769.0282f, 35f, 1f);
			m_RedAlertPopUp.transform.FindChild ("Rightpannel").transform.localPosition = new Vector3 (766.9719f, 30f, 1f);
			m_RedAlertPopUp.transform.FindChild ("Toppannel").transform.localPosition = new Vector3 (0f, 390f, 1f);
		}
		
		// These child paths must match the prefab; FindChild returns null for a missing path, and
		// GetComponent would then throw.
		m_RedAlertPopUpTitle = m_RedAlertPopUp.transform.FindChild("Toppannel/Text_Title").GetComponent<UILabel>();
		m_RedAlertPopUpDescription = m_RedAlertPopUp.transform.FindChild("CenterPanel/DraggablePanel/Text_Description").GetComponent<UILabel>();

		m_RedAlertEngageButtonCollider = m_RedAlertPopUp.transform.FindChild("Rightpannel/btn_Engage").GetComponent<BoxCollider>();

		m_RedAlertPopUpTitle.text = m_RedAlertInfo.popupTitle;
		m_RedAlertPopUpDescription.text = m_RedAlertInfo.startDescription;
		// better center label for English and Arabic localization
		m_RedAlertPopUpDescription.fontSize = 50;

		m_bIsredAlertPopupenable = true;
	}
	
	/// <summary>
	/// Builds the success popup, centred at 0.8 scale, and fills its left side with a planet name
	/// or an officer portrait. Its Accept collider is stored for the touch handler.
	/// </summary>
	public void CreateRedAlertSuccessPopUp()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		
		m_RedAlertSuccessPopUp = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/RedAlertSuccessPopUp");
		m_RedAlertSuccessPopUp.name = "RedAlertSuccess";
		m_RedAlertSuccessPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_RedAlertSuccessPopUp.transform.localPosition = Vector3.zero;
		m_RedAlertSuccessPopUp.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		
		m_RedAlertSuccessPopUpTitle = m_RedAlertSuccessPopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>();
		m_RedAlertSuccessDescription = m_RedAlertSuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_SuccessDescription").GetComponent<UILabel>();
		m_RedAlertPlanetName = m_RedAlertSuccessPopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>();
		
		m_RedAlertSuccessAcceptButtonCollider = m_RedAlertSuccessPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		
		m_RedAlertSuccessPopUpTitle.text = m_RedAlertInfo.popupTitle;
		m_RedAlertSuccessDescription.text = m_RedAlertInfo.successDescription;
		// better center label for English and Arabic localization
		m_RedAlertSuccessDescription.fontSize = 50;

		// The success prefab uses "Anchor - ..." children, so the iPad squash and offsets differ
		// from those of the other two popups.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_RedAlertSuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_SuccessDescription").
				transform.localScale = new Vector3(1f,0.8f,1f);
			m_RedAlertSuccessPopUp.transform.FindChild ("Anchor - Left").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertSuccessPopUp.transform.FindChild ("Anchor - Right").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertSuccessPopUp.transform.FindChild ("Anchor - Top").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertSuccessPopUp.transform.FindChild ("Anchor - Left").transform.localPosition = new Vector3 (-790.1f, 40f, 1f);
			m_RedAlertSuccessPopUp.transform.FindChild ("Anchor - Right").transform.localPosition = new Vector3 (710f, 40f, 1f);
			m_RedAlertSuccessPopUp.transform.FindChild ("Anchor - Top").transform.localPosition = new Vector3 (-45.4f, 400f, 1f);
		}
		
		// gets planet name from quadSystemInfo
		if(m_quadrantSystemInfo != null)
		{
			// Keeps the text after the first ':' in the label; with no ':' IndexOf gives -1, so
			// the whole label is used. For example, "Sector 4:Vulcan" becomes "VULCAN".
			string planetName = m_quadrantSystemInfo.label.Substring(m_quadrantSystemInfo.label.IndexOf(':')+1);
			m_RedAlertPlanetName.text = planetName.ToUpper();
		}
		// gets planet name from m_quadrantLabel or returns an empty string
		else if(m_quadrantLabel != null && m_quadrantLabel.CompareTo(string.Empty) != 0)
		{
			// call from holodeck
			if (SessionManager.SharedInstance().isChallengeFromHolodeck)
			{
				// The cut position comes from the first ':' in HolodeckMenuAction.quadrantLabel,
				// but the substring is taken from m_quadrantLabel.
				string planetName = m_quadrantLabel.Substring(HolodeckMenuAction.quadrantLabel.IndexOf(':')+1);
				m_RedAlertPlanetName.text = planetName.ToUpper();
				} 
				// not from holodeck so no need for planet name
		   else {
				// Outside the holodeck the planet label is set to an empty string.
				string planetName = string.Empty;
				m_RedAlertPlanetName.text = planetName.ToUpper();
			}
		}
		// gets officer name from m_OfficerCode
		else if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			// The officer name comes from the info built from the officer code's hashtable, not
			// from the avatar.
			OfficerInfo rescueOfficerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode( m_OfficerCode ));
			m_RedAlertPlanetName.text = Avatar.trimOfficerName(rescueOfficerInfo.label).ToUpper(); 
			
			// gets avatar by officer code
			officer = Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			// If no avatar exists for the code, one is created as an officer on the map tile at
			// row 31, column 3.
			if (officer == null)
				officer = CharacterControl.SharedInstance().InitAvatar(Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)],
									EAvatarRole.OFFICER, m_OfficerCode, true);

			if (officer != null)
			{
				// Pauses every story tied to this officer and hides its loading and notification
				// icons while the popup is up; OnClickExit and OnClickAccept undo this.
				for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
				{
					if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
					{
						if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon != null)
						{
							OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon.SetActive(false);
						}
						
						if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon != null)
						{
							OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon.SetActive(false);
						}
						OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].PauseStory();
					}
				}
				// The avatar's state is saved, and it is moved to the NGUI layer and made inactive
				// before cloning, so the copy renders on the UI layer. RestoreToPreviousState
				// below puts the original avatar back.
				officer.SaveStateToHolder();
				officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
				officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
			
				// The clone, not the live avatar, becomes the portrait, and its collider is
				// destroyed so it cannot catch the touch raycast in Event_Handler_Callback.
				GameObject g = UnityEngine.Object.Instantiate(officer.GetAvatarGameObject()) as GameObject;
				g.name = "AvatarImage";
				g.SetActive(true);
				UnityEngine.Object.Destroy(g.collider);
				g.transform.GetComponentInChildren<MeshRenderer>().sortingLayerID = 5;
				g.transform.parent = m_RedAlertSuccessPopUp.transform.FindChild("Anchor - Left").transform;
				g.transform.localPosition = m_RedAlertSuccessPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").transform.localPosition;
				// The portrait is drawn at 3.5 times scale, with only 3.25 in height on iPad to
				// match the squashed left anchor.
				g.transform.localScale = new Vector3(3.5f,3.5f,3.5f);
				if( ScreenResolution.g_bIsiPadResolution){
					g.transform.localScale = new Vector3(3.5f,3.25f,3.5f);
				}
				// The planet sprite is hidden because the officer portrait takes its place.
				m_RedAlertSuccessPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").GetComponent<UISprite>().enabled = false;
				officer.RestoreToPreviousState();
			}
		}
		m_bIsredAlertPopupenable = true;
	}
	
	/// <summary>
	/// Builds the failure popup and, outside the holodeck, applies the failure's effects on the
	/// ship: it makes some crew sick, counts the damaged rooms and shows both numbers. Either
	/// count's sprite is hidden when it is zero, and both are hidden on the holodeck. Finally it
	/// registers the device back button handler for this popup.
	/// </summary>
	public void CreateRedAlertFailurePopUp()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Red_Alert_Window_New, 1, false, 1);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		
		m_RedAlertFailurePopUp = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/RedAlertFailurePopUp");
		m_RedAlertFailurePopUp.name = "RedAlertFailure";
		m_RedAlertFailurePopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_RedAlertFailurePopUp.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		m_RedAlertFailurePopUp.transform.localPosition = new Vector3(0f, 35f, 0f);

		m_RedAlertFailurePopUpTitle = m_RedAlertFailurePopUp.transform.FindChild("TopPanel/Text_Title").GetComponent<UILabel>();
		m_RedAlertFailureDescription = m_RedAlertFailurePopUp.transform.FindChild("CenterPanel/DraggablePanel/Text_Description").GetComponent<UILabel>();
		m_RedAlertFailureCrewCount = m_RedAlertFailurePopUp.transform.FindChild("CenterPanel/CrewSick/Text_SickCrewNumber").GetComponent<UILabel>();
		m_RedAlertFailureRoomCount = m_RedAlertFailurePopUp.transform.FindChild("CenterPanel/DamagedRooms/Text_DamagedRoomsNumber").GetComponent<UILabel>();
		m_RedAlertFailureDamgaedRooms = m_RedAlertFailurePopUp.transform.FindChild("CenterPanel/DamagedRooms").GetComponent<UISprite>();
		m_RedAlertFailureSickCrew = m_RedAlertFailurePopUp.transform.FindChild("CenterPanel/CrewSick").GetComponent<UISprite>();
		m_RedAlertFailureExitButtonCollider = m_RedAlertFailurePopUp.transform.FindChild("RightPanel/btn_Exit").GetComponent<BoxCollider>();

		m_RedAlertFailurePopUpTitle.text = m_RedAlertInfo.popupTitle;
		m_RedAlertFailureDescription.text = m_RedAlertInfo.failureDescription;
		// better center label for English and Arabic localization
		m_RedAlertFailureDescription.fontSize = 50;

		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_RedAlertFailurePopUp.transform.FindChild("CenterPanel/DraggablePanel/Text_Description").
				transform.localScale = new Vector3(1f,0.8f,1f);
			m_RedAlertFailurePopUp.transform.FindChild ("LeftPanel").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertFailurePopUp.transform.FindChild ("RightPanel").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertFailurePopUp.transform.FindChild ("TopPanel").transform.localScale = new Vector3 (1f, 0.8f, 1f);
			m_RedAlertFailurePopUp.transform.FindChild ("LeftPanel").transform.localPosition = new Vector3 (-769.0282f, 35f, 1f);
			m_RedAlertFailurePopUp.transform.FindChild ("RightPanel").transform.localPosition = new Vector3 (766.9719f, 30f, 1f);
			m_RedAlertFailurePopUp.transform.FindChild ("TopPanel").transform.localPosition = new Vector3 (0f, 390f, 1f);
		}

		//Sickbay/Room Counting
		if(!SessionManager.SharedInstance().isChallengeFromHolodeck)
		{
			// At most 4 crew may be sick at once. The number to infect is failureCrewConsequence,
			// capped by the free slots, which are 4 minus the current sick count.
			int infectedCrewSick = 0;
			int maxCrewSick = 4;
			int crewCount = m_RedAlertInfo.failureCrewConsequence;
			int freeCount = CharacterControl.SharedInstance().m_pszFreeCrewAvatarList.Count;
			List<Avatar> SickCrewAvatars = new List<Avatar>();
					
			// Nothing is infected once the sick-crew list already holds 4 or more.
			if(Avatar.GetSickCrewList().Count < maxCrewSick)
			{
				// Enough free crew: infect min(crewCount, 4 - sick), picked at random from the
				// free list. For example, crewCount 3 with 2 already sick infects 2.
				if(freeCount >= crewCount)
				{
					if(crewCount <= (maxCrewSick-SickCrewManager.GetSharedInstance().listSickCrews.Count))
					{
						infectedCrewSick = crewCount;
					}else
					{
						infectedCrewSick = (maxCrewSick-SickCrewManager.GetSharedInstance().listSickCrews.Count);
					}
					
					for(int i = 0 ; i < infectedCrewSick ; ++i)
					{
						// The do-while draws a new index each pass until it lands on an avatar not
						// yet chosen, so the first draw above is always replaced.
						int randomNumber = UnityEngine.Random.Range(0, freeCount);
						
						do
						{
							Debug.Log("In while loop 23");
							randomNumber = UnityEngine.Random.Range(0, freeCount);
						}
						while(SickCrewAvatars.Contains(CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[randomNumber]));
						
						// An avatar is made sick only if it has no quick task, isn't walking and
						// isn't on a tile that is being built, upgraded or repaired; a skipped
						// pick isn't redrawn, so fewer may be infected.
						if(CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[randomNumber].GetQuickTask() == null &&
							CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[randomNumber].GetState() != E_AVATAR_STATES.STATE_WALK && 
							CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[randomNumber].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Constructing && 
							CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[randomNumber].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Upgrading &&
							CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[randomNumber].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Repairing)
						{
							SickCrewAvatars.Add(CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[randomNumber]);
						}
					}
				}else
				{
					// Too few free crew: take the first min(freeCount, free slots) free avatars in
					// list order, then top up from the busy crew.
					if(freeCount <= (maxCrewSick-SickCrewManager.GetSharedInstance().listSickCrews.Count))
					{
						infectedCrewSick = freeCount;
					}else
					{
						infectedCrewSick = (maxCrewSick-SickCrewManager.GetSharedInstance().listSickCrews.Count);
					}
					
					for(int i = 0 ; i < infectedCrewSick ; ++i)
					{
						if(CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[i].GetQuickTask() == null &&
							CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[i].GetState() != E_AVATAR_STATES.STATE_WALK && 
							CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[i].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Constructing && 
							CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[i].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Upgrading &&
							CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[i].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Repairing)
						{
							SickCrewAvatars.Add(CharacterControl.SharedInstance().m_pszFreeCrewAvatarList[i]);
						}
					}
					
					if(CharacterControl.SharedInstance().m_pszBusyCrewAvatarList.Count > 0)
					{
						// The busy quota is what is left of crewCount, capped by the remaining
						// slots. For example, crewCount 3, 1 free and 0 sick gives 1 free
						// infected, then min(2, 4 - 0 - 1) = 2 busy picks.
						crewCount -= infectedCrewSick;
						crewCount = Mathf.Min(crewCount, maxCrewSick - SickCrewManager.GetSharedInstance().listSickCrews.Count - infectedCrewSick);
						int busyCount = CharacterControl.SharedInstance().m_pszBusyCrewAvatarList.Count;
						// With enough busy crew the quota is picked at random without repeats;
						// otherwise every busy avatar is tried in order.
						if(busyCount >= crewCount)
						{
							infectedCrewSick += crewCount;
							for(int i = 0 ; i < crewCount ; ++i)
							{
								int randomNumber = UnityEngine.Random.Range(0, busyCount);
								
								do
								{	
									Debug.Log("In while loop 24");
									randomNumber = UnityEngine.Random.Range(0, busyCount);
								}
								while(SickCrewAvatars.Contains(CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[randomNumber]));
								
								if(CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[randomNumber].GetQuickTask() == null &&
									CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[randomNumber].GetState() != E_AVATAR_STATES.STATE_WALK && 
									CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[randomNumber].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Constructing && 
									CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[randomNumber].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Upgrading &&
									CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[randomNumber].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Repairing)
								{
									SickCrewAvatars.Add(CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[randomNumber]);       
								}
							}
						}else
						{
							infectedCrewSick += busyCount;
							for(int i = 0 ; i < busyCount ; ++i)
							{
								if(CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[i].GetQuickTask() == null &&
									CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[i].GetState() != E_AVATAR_STATES.STATE_WALK && 
									CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[i].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Constructing && 
									CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[i].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Upgrading &&
									CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[i].GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Repairing)
								{
									SickCrewAvatars.Add(CharacterControl.SharedInstance().m_pszBusyCrewAvatarList[i]);     
								}
							}
						}
					}
				}
			}
					
			// Sickness is applied only after selection, so the eligibility checks above see every
			// avatar in its state before the failure.
			for (int i = 0; i < SickCrewAvatars.Count; i++)
			{
				SickCrewAvatars[i].SetAvatarAsSick(true);
			}
					
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOWSICKCREW_INSICKBAY);
					
			AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.CREW ,Achievements.ACHIEVEMENT_SUB_TYPE.TYPE_SICK ,Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN ,null);
	
			int diminishhp = 5;
			// Counts the rooms damaged by this failure, passing diminishhp = 5 to the map.
			int availabeledRooms = Map.GetSharedInstance().getAvailabelDamageRoomsCount(diminishhp);
			AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.ROOM ,Achievements.ACHIEVEMENT_SUB_TYPE.DESTROY ,Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN ,null);
	
			// The displayed count is replaced by the number of avatars actually made sick, because
			// ineligible picks were skipped, and that number is added to the HUD's sick-crew
			// total.
			infectedCrewSick = SickCrewAvatars.Count;
			HUDdisplay.g_iSickCrew += infectedCrewSick;
			//End Sickbay Rooms Counting
	
			if (infectedCrewSick>0)
			{
				m_RedAlertFailureCrewCount.text = infectedCrewSick.ToString()+" Crew Sick" ;
			}else
			{
				m_RedAlertFailureSickCrew.enabled = false;	
			}
			
			if(availabeledRooms>0)
			{
				m_RedAlertFailureRoomCount.text = (availabeledRooms.ToString()+" Room(s) Damaged");
				// The rooms-damaged text animation is skipped while a battle is running.
				if(!MainDriver.GetSharedInstance().m_bIsBattleRunning)
					LevelManager.SharedInstance().PlayTextAnimation(ETextAnimType.RoomsDamaged);
			}else
			{
				m_RedAlertFailureDamgaedRooms.enabled = false;	
			}
		}else
		{
			m_RedAlertFailureSickCrew.enabled = false;
			m_RedAlertFailureDamgaedRooms.enabled = false;
		}

		// Routes the device back button to DeviceBackbutton's "OnClickRedalertBack" while the
		// failure popup is open.
		EventDelegate back = new EventDelegate(DeviceBackbutton.Instance, "OnClickRedalertBack");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(back);
	}
	
	/// <summary>
	/// Closes the failure popup and returns to the exploration map, or, for a holodeck challenge,
	/// resets the camera and shows the main menu. It resumes the officer's stories, reports the
	/// alert as unsuccessful and asks RedAlertControl to stop the alert.
	/// </summary>
	public void OnClickExit()
	{
		UnityEngine.Object.Destroy(m_RedAlertFailurePopUp);
		if(!SessionManager.SharedInstance().isChallengeFromHolodeck)
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
		else
		{
			MainDriver.GetSharedInstance().ResetCameraToPreviousState();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
		}
		
		m_bIsredAlertPopupenable = false;
		
		// Restores the story icons hidden in CreateRedAlertSuccessPopUp; if officer was never set
		// it is looked up by code, and stories whose avatar doesn't match it are left alone.
		if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			if(officer == null)
			{
				officer = Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			}
			
			for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
			{
				if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
				{
					if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon != null)
					{
						OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon.SetActive(true);
					}
					
					if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon != null)
					{
						OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon.SetActive(true);
					}
					OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].ResumeStory();
				}
			}
		}
		
		Hashtable _data = new Hashtable();
		_data.Add("RedAlert", m_RedAlertInfo);
		_data.Add("Success", false);
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_REDALERT_COMPLETED, _data );
		
		RedAlertControl.SharedInstance().StopRedAlert();
	}
	
	/// <summary>
	/// Same close-down path as OnClickExit, but for the success popup. It reports success with the
	/// challenge officers and notifies each red-alert assignment whose code matches this alert.
	/// </summary>
	public void OnClickAccept()
	{
		UnityEngine.Object.Destroy(m_RedAlertSuccessPopUp);
		if(!SessionManager.SharedInstance().isChallengeFromHolodeck)
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
		else
		{
			MainDriver.GetSharedInstance().ResetCameraToPreviousState();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
		}
		
		m_bIsredAlertPopupenable = false;
		
		if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			if(officer == null)
			{
				officer = Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			}
			
			for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
			{
				if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
				{
					if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon != null)
					{
						OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon.SetActive(true);
					}
					
					if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon != null)
					{
						OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon.SetActive(true);
					}
					OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].ResumeStory();
				}
			}
		}
		
		Hashtable _data = new Hashtable();
		_data.Add("RedAlert", m_RedAlertInfo);
		_data.Add("Success", true);
		_data.Add( "Officers", m_AllChallengeOfficers );
		
		// Every assignment of type A_REDALERT with this alert's code gets its own event, carrying
		// its code, its data and its index in m_pszAssignmentsData.
		for (int i = 0; i < UIController.GetSharedInstance().m_pszAssignmentsData.Count; i++) 
			{
			if(UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.actionType == AssignmentManager.ASSIGNMENT_TYPE.A_REDALERT 
				&& UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.code == m_RedAlertInfo.code)
					{
						Hashtable datatosend = new Hashtable();
						datatosend.Add ("RedAlert", m_RedAlertInfo);
						datatosend.Add("Code",UIController.GetSharedInstance().m_pszAssignmentsData[i].code);
						datatosend.Add ("Assignment" , UIController.GetSharedInstance().m_pszAssignmentsData[i]);
						datatosend.Add ("Index" , i);
						EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_ASSIGNMENT_ACTIONTYPE_RED_ALERT, datatosend );
					}
			}
			
		// EVENT_REDALERT_COMPLETED is sent after the assignment events, and StopRedAlert is called
		// last.
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_REDALERT_COMPLETED, _data );
		
		RedAlertControl.SharedInstance().StopRedAlert();
	}
	
	/// <summary>
	/// Handles the Engage button click action of the RedAlertPopUp
	/// </summary>
	public void OnClickEngage()
	{
		
		Hashtable _data=new Hashtable(); 
		_data.Add("Item_name",m_RedAlertInfo.label);
		_data.Add("Item_code",m_RedAlertInfo.code);
		_data.Add("Category",m_RedAlertInfo.categoryCode);
		_data.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Redalert_Engage",_data);
		
		// Disabling the collider keeps a second tap from starting the challenge twice; the
		// button's first child label shows a loading text instead.
		m_RedAlertEngageButtonCollider.enabled = false;
		m_RedAlertEngageButtonCollider.transform.GetChild(0).GetComponent<UILabel>().text = "LOADING......";

		m_bIsredAlertPopupenable = false;

		// The avatar list is refreshed before the officer and alien codes are read; officers come
		// first in the combined list passed to StartChallenge.
		m_RedAlertInfo.UpdateAvatarList();
		List<string> challengeCharactersAsStrings = new List<string>(m_RedAlertInfo.officers);

		challengeCharactersAsStrings.AddRange(m_RedAlertInfo.aliens);

		ChallengeControl.SharedInstance().StartChallenge(m_RedAlertInfo.challenge,
                                                  challengeCharactersAsStrings,
                                                  m_RedAlertInfo.difficulty,
		                                          m_RedAlertInfo.scenarioType);
	}
	
	/// <summary>
	/// Forwards each call to ChallengeControl.Update, but only while a challenge is active.
	/// </summary>
	public void Update()
	{
		if (ChallengeControl.SharedInstance().GetCurrentChallenge() != null)
		{
			ChallengeControl.SharedInstance().Update();
		}
	}
	
	/// <summary>
	/// Clears the saved mission dilithium usage and unsubscribes from both events; without this the
	/// instance keeps receiving touch and challenge events.
	/// </summary>
	public void Destroy()
	{
		SessionManager.SharedInstance().saveDilithiumUsedForMissions (null);
		UnRegisterEvents();
	}
	
	/// <summary>
	/// Subscribes to EVENT_FIRST, the touch event that carries a screen position, and to
	/// EVENT_CHALLENGE_COMPLETED; UnRegisterEvents removes exactly these two.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
	}
	
	/// <summary>
	/// Dispatches touches to the popup buttons and challenge results to the success or failure
	/// popup.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
		case EventId.EVENT_FIRST:
			// The screen position is converted to a world point on the UI camera, pulled back 0.5
			// on z, and cast along +z. Only a hit on one of the three stored button colliders does
			// anything.
			Vector2 clickVector = (Vector2)data;
			Vector3 vectorToConvert = UIController.camera_nui.ScreenToWorldPoint(clickVector);
			vectorToConvert.z -= 0.5f;
			
			RaycastHit hitObject;
			if(Physics.Raycast(vectorToConvert, Vector3.forward, out hitObject, Mathf.Infinity))
			{
				if(hitObject.collider == m_RedAlertEngageButtonCollider)
				{
					OnClickEngage();
				}
				else if(hitObject.collider == m_RedAlertSuccessAcceptButtonCollider)
				{
					OnClickAccept();
				}
				else if(hitObject.collider == m_RedAlertFailureExitButtonCollider)
				{
					OnClickExit();
				}
			}
			break;
		case EventId.EVENT_CHALLENGE_COMPLETED:
			Hashtable challengeEventData = data as Hashtable;
			// "Success" must be present in the event data, because the cast to bool throws if it
			// is missing.
			if ( (bool)challengeEventData["Success"] == true )
			{
				// The challenge's characters are kept for OnClickAccept, which sends them under
				// "Officers".
				m_AllChallengeOfficers = challengeEventData[ "ChallengeCharacters" ] as List<Avatar>;
				
				Hashtable _data=new Hashtable(); 
				_data.Add("Item_name",m_RedAlertInfo.label);
				_data.Add("Item_code",m_RedAlertInfo.code);
				_data.Add("Category",m_RedAlertInfo.categoryCode);
				_data.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Redalert_Success",_data);
				CreateRedAlertSuccessPopUp();
			}
			else
			{
				// log either the failure or the abort
				if(!Abort)
				{	
					Hashtable _data=new Hashtable(); 
					_data.Add("Item_name",m_RedAlertInfo.label);
					_data.Add("Item_code",m_RedAlertInfo.code);
					_data.Add("Category",m_RedAlertInfo.categoryCode);
					_data.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
					Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Redalert_Failed",_data);
				}else
				{
					// On abort the analytics fields are read from RedAlertControl's current red
					// alert, not from this instance's info.
					Hashtable _data=new Hashtable(); 
					_data.Add("Item_name",RedAlertControl.SharedInstance().GetCurrentRedAlert().m_RedAlertInfo.label);
					_data.Add("Item_code",RedAlertControl.SharedInstance().GetCurrentRedAlert().m_RedAlertInfo.code);
					_data.Add("Category",RedAlertControl.SharedInstance().GetCurrentRedAlert().m_RedAlertInfo.categoryCode);
					_data.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
					Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Redalert_Abort",_data);
				}

				// The failure popup is built after either analytics event, so both an abort and a
				// failure apply the crew and room effects.
				CreateRedAlertFailurePopUp();
			}
			break;
		}
	}
}
