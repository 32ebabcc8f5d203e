/*
 * Runs one episode: a fixed sequence of behaviours (challenges, away missions and stories) taken
 * from an EpisodesInfo, played in order and framed by popups. The constructor loads asset bundles,
 * registers this object with the EventHandler singleton and shows the start popup; from then on,
 * work happens in Event_Handler_Callback. Touches are raycast against the buttons of whichever
 * popup m_PopupType names. Accepting the start popup plays cutscene 3, which leads to an intro
 * animation or straight to the captain's log; accepting the log starts the behaviour at
 * m_CurrentBehaviourIndex. Completion events advance that index until a success or failure popup
 * appears, and Destroy reads the index to report whether the episode was completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Receives callbacks from EventHandler for the six events in RegisterEvents. It acts as a small
/// state machine: m_PopupType decides how touches are handled, and m_CurrentBehaviourIndex decides
/// which behaviour runs next.
/// </summary>
public class Episode : IEventListener
{
	/// <summary>
	/// Names the popup currently on screen, which decides which colliders an EVENT_FIRST touch is
	/// tested against. NONE makes touches ignored. Episode_Background has no case in the touch
	/// switch, so touches are also ignored while the intro animation plays.
	/// </summary>
	public enum PopupType
	{
		NONE = -1,
		Episode_Start,
		Episode_Success,
		Episode_Fail,
		Captains_Log,
		Episode_Background,
		COUNT
	};
	
	/// <summary>
	/// Needs a non-empty _EpisodeInfo.behaviour, because element 0 is read directly and an empty
	/// list would throw. The difficulty, scenarioType and behaviourStrings arrays of the info are
	/// read at the same index as the behaviour list, so they must run parallel to it.
	/// </summary>
	public Episode(EpisodesInfo _EpisodeInfo, QuadrantSystemInfo _QuadrantSystem, string quadrantLabel, string quadrantCode, string _OfficerName)
	{
		// Bundle loads are only requested here, with no callback. LoadAndSetPlanetImage later
		// polls getBundle each frame until the challenge bundle it needs has arrived.
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.STORIES, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG,null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG,null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG,null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG,null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG,null);
		
		// Touch is disabled for the time the popup is being built. This class does not re-enable
		// it itself.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_TOUCH);
		// Registering in the constructor keeps this object listening from construction until
		// Destroy calls UnRegisterEvents. Completion events that fire before Destroy are therefore
		// always routed here.
		RegisterEvents();
		
		m_EpisodeInfo = _EpisodeInfo;
		m_QuadrantSystemInfo = _QuadrantSystem;
		
		m_QuadrantLabel = quadrantLabel;
		m_QuadrantCode = quadrantCode;
		
		m_OfficerCode = _OfficerName;
		
		// Records the episode as the current mission for dilithium usage. Destroy later clears
		// this with saveDilithiumUsedForMissions(null).
		ChallengeControl.SharedInstance ().setCurrentMissionCodeForDilithiumUsage (m_EpisodeInfo.code, m_EpisodeInfo.label, "Episode");
		Map.GetSharedInstance ().m_state = Map.MMState.NONE;
		m_CurrentBehaviourIndex = 0;
		// Two copies of the behaviour list are kept. m_pszEpisodeBehaviourList keeps the full
		// order and is indexed by m_CurrentBehaviourIndex. m_RemainingBehaviours loses each
		// behaviour once it completes successfully.
		m_pszEpisodeBehaviourList = new List<BaseEpisodeBehaviour>(_EpisodeInfo.behaviour);
		m_RemainingBehaviours = new List<BaseEpisodeBehaviour>(_EpisodeInfo.behaviour);
		m_CurrentBehaviour = _EpisodeInfo.behaviour[m_CurrentBehaviourIndex];
		// In the ship tutorial's run the captain waits in the reserve, off the bridge (resetCaptain's rule), and stays free
		// for missions; the episode's log is the captain's, so he takes the bridge for it, as the officers panel's Assign does.
		ArrayList reserve = ((Hashtable)SessionManager.SharedInstance().GetOfficerDetailsSession()["ReserveOfficers"])[_EpisodeInfo.captainsLogCharacterClass] as ArrayList;
		// Only the first reserve entry is used, prefixed with "oc110-" to form an avatar code. The
		// `as` cast yields null when the class has no reserve entry, and the null check then skips
		// the assignment.
		if (Avatar.GetAssignedOfficerAtRank(_EpisodeInfo.captainsLogCharacterClass) == null && reserve != null && reserve.Count > 0)
			Avatar.SetAssignedOfficerAtRank(CharacterControl.SharedInstance().InitAvatar("oc110-" + reserve[0]), true);
		
		// Officer codes captured once at construction and passed to every challenge this episode
		// starts. Story behaviours call UpdateOfficers again at the moment they start.
		m_pszOfficers = _EpisodeInfo.UpdateOfficers();
		// Stays NONE until the start popup is fully built. CreateEpisodeDescriptionPopUp only sets
		// Episode_Start as its last step, so no touch is routed to half-initialised colliders.
		m_PopupType = PopupType.NONE;
		CreateEpisodeDescriptionPopUp();
	}
	/// <summary>
	/// Builds the start popup: title, start description, and a header that is either a planet image
	/// with its name or a copy of an officer avatar. It also adds a device back-button delegate
	/// that ClearAlldelegates removes when the player accepts.
	/// </summary>
	private void CreateEpisodeDescriptionPopUp()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1, -1);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		// A null bundle id is passed, so the prefab is loaded by its path alone.
		m_EpisodePopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/StartEpisodePopup");
		EventDelegate backButtonDelegate = new EventDelegate(DeviceBackbutton.Instance, "OnClickEpisodeBack");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(backButtonDelegate);
		
		m_EpisodePopUp.name = "StartEpisode";
		// Parented under the first child of the NGUI camera, so the popup renders in the UI layer.
		// The iPad block below overrides the position set next.
		m_EpisodePopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_EpisodePopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		m_EpisodePopUp.transform.localPosition = new Vector3(260, 310, 0);
		
		// These FindChild paths must match the prefab hierarchy exactly. A missing child makes
		// GetComponent be called on null and throw.
		m_EpisodeTitle = m_EpisodePopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>();
		m_EpisodeDescription = m_EpisodePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>();
		m_EpisodePlanetName = m_EpisodePopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>();
		m_PlanetSprite = m_EpisodePopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").gameObject;
		m_PlanetSprite.SetActive(true);
		
		// The small planet atlas is loaded before it is assigned to the sprite. It is unloaded
		// again when the start popup is accepted or rejected, and when a success or failure popup
		// is accepted.
		ExplorationControl.SharedInstance().LoadSmallPlanetAtlas();
		
		m_PlanetSprite.GetComponent<UISprite>().atlas = ExplorationControl.SharedInstance().m_PlanetsSmallAtlas;
		m_PlanetSprite.GetComponent<UISprite>().color = planetImageColor;
		m_EpisodeTitle.text = m_EpisodeInfo.popupTitle.ToUpper();

		{
			m_EpisodeDescription.fontSize = 50;
			m_EpisodeDescription.text = m_EpisodeInfo.startDescription;
		}
		
		// The header source is chosen in priority order: quadrant system, then a non-empty
		// quadrant label, then a non-empty officer code. If none applies, the planet sprite stays
		// visible with the prefab's own sprite and label text.
		if(m_QuadrantSystemInfo != null)
		{
			// Keeps only the text after the first colon, so "Sector:Name" becomes "Name". With no
			// colon, IndexOf returns -1, the start index becomes 0, and the whole label is kept.
			string localSystemName = m_QuadrantSystemInfo.label.Substring(m_QuadrantSystemInfo.label.IndexOf(':') + 1);
			m_EpisodePlanetName.text = localSystemName.ToUpper();
			// The planet sprite name is the system code followed by "_3" in the small atlas. The
			// failure and success popups use the same rule.
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantSystemInfo.code + "_3";
		}
		else if(m_QuadrantLabel != null && m_QuadrantLabel.CompareTo(string.Empty) != 0)
		{
			m_EpisodePlanetName.text = m_QuadrantLabel.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantCode + "_3";
		}
		else if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			// In the officer case the planet sprite is hidden, and a copy of the officer's avatar
			// is shown in its place.
			m_PlanetSprite.SetActive(false);
			// Only the label is taken from the OfficerInfo built from the code's hashtable. It
			// becomes the header text.
			OfficerInfo oInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerCode));
			m_EpisodePlanetName.text = oInfo.label.ToUpper();
			
			// Reuses the officer's existing avatar if there is one. Otherwise an avatar is created
			// on the map tile at row 31, column 3.
			officer = Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			
			if (officer == null)
			{
				officer = CharacterControl.SharedInstance().InitAvatar(Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)],EAvatarRole.OFFICER,m_OfficerCode,true);
			}
			
			// Pauses every officer story whose avatar is this officer and hides its loading and
			// notification icons. They stay paused while the start popup is up; OnClickDelay, or
			// accepting a success or failure popup, shows the icons again and resumes the story.
			for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
			{
				if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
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
			
			// The live avatar's state is saved before its layer and state are changed. The copy is
			// then taken, and RestoreToPreviousState below returns the live avatar to its saved
			// state, while the copy keeps its popup look.
			officer.SaveStateToHolder();
			// The layer is switched on the live avatar before it is cloned, so the clone inherits
			// the NGUI layer.
			officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			
			if(officer != null)
			{
				officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
				// Instantiate makes a separate object. Only this clone is placed in the popup, so
				// the map avatar is not moved.
				GameObject tempAvatarGameObject = Object.Instantiate(officer.GetAvatarGameObject()) as GameObject;
				tempAvatarGameObject.name = "AvatarImage";
				tempAvatarGameObject.SetActive(true);
				// Removing the clone's collider means the EVENT_FIRST raycast can only hit the
				// popup's buttons, not the avatar image.
				Object.Destroy(tempAvatarGameObject.collider);
				// Sets sorting layer ID 5 on the first MeshRenderer found in the clone, so the
				// avatar draws with the popup rather than the map.
				tempAvatarGameObject.transform.GetComponentInChildren<MeshRenderer>().sortingLayerID = 5;
				tempAvatarGameObject.transform.parent = m_EpisodePopUp.transform.FindChild("Anchor - Left").transform;
				// Placed exactly where the hidden planet sprite sits inside the same anchor.
				tempAvatarGameObject.transform.localPosition = m_EpisodePopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").transform.localPosition;
				tempAvatarGameObject.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
				// On iPad resolution only the y scale changes, from 3.5 to 3.25.
				if(ScreenResolution.g_bIsiPadResolution)
				{
					tempAvatarGameObject.transform.localScale = new Vector3(3.5f, 3.25f, 3.5f);
				}
			}			
			officer.RestoreToPreviousState();
		}
		
		// Applied to the planet sprite even when it was hidden in the officer case.
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		// The iPad layout moves the popup to (260, 335) and squashes each anchor and the
		// description to 0.8 in y. The anchors are then repositioned to fixed coordinates.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_EpisodePopUp.transform.localPosition = new Vector3(260, 335, 0);
			m_EpisodePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Top").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Left").transform.localPosition = new Vector3(-1078.94f, -330f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Right").transform.localPosition = new Vector3(430.0597f, -330f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Top").transform.localPosition = new Vector3(-325.9f, 30f, 1f);
		}
		
		// Collider references are stored so EVENT_FIRST can compare them with hit.collider by
		// reference.
		m_EpisodeAcceptButtonCollider = m_EpisodePopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		m_EpisodeRejectButtonCollider = m_EpisodePopUp.transform.FindChild("Anchor - Right/btn_Reject").GetComponent<BoxCollider>();
		// Set last, so touches are routed to this popup only after its colliders exist.
		m_PopupType = PopupType.Episode_Start;
	}
	
	/// <summary>
	/// Shows the captain's log. It is reached from the intro-animation timer, or directly after
	/// cutscene 3 when the episode has no away mission. Unlike the other popups, the live
	/// captainsLogCharacter avatar itself is moved into the popup, not a copy; accepting the log
	/// later either destroys it or restores it.
	/// </summary>
	private void CreateCaptainsLogPopUp()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1, -1);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_CaptainsLogPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/Captains Log");
		m_CaptainsLogPopUp.name = "CaptainsLog";
		m_CaptainsLogPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_CaptainsLogPopUp.transform.localPosition = Vector3.zero;
		m_CaptainsLogPopUp.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		
		Debug.Log(m_EpisodeInfo.code);
		
		m_CaptainsLogCharacterRank = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/CenterPannel_011/Text_Captain").GetComponent<UILabel>();
		
		// VIP characters show their officer label in upper case; everyone else shows a rank
		// string.
		if (!m_EpisodeInfo.captainsLogCharacter.GetVip())
			m_CaptainsLogCharacterRank.text = m_EpisodeInfo.captainsLogCharacter.GetOfficerRankString();
		else
			m_CaptainsLogCharacterRank.text = m_EpisodeInfo.captainsLogCharacter.GetOfficerInfo().label.ToUpper();
		
		m_CaptainsLogDescription = m_CaptainsLogPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel>();
		{
			m_CaptainsLogDescription.text = m_EpisodeInfo.captainsLog;
		}
		
		// iPad resolution squashes the side anchors and the log text to 0.8 in y.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_CaptainsLogDescription.transform.localScale = new Vector3(1f, 0.8f, 1f);
		}
		
		// Both colliders are kept for the Captains_Log case of EVENT_FIRST.
		m_CaptainsLogAcceptButtonCollider = m_CaptainsLogPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		m_CaptainsLogRejectButtonCollider = m_CaptainsLogPopUp.transform.FindChild("Anchor - Right/btn_Reject").GetComponent<BoxCollider>();
		// Show Captains Log Character
		Avatar avatarCaptainsLogCharacter = m_EpisodeInfo.captainsLogCharacter;
		// The avatar's state is saved before its layer, sorting order, parent, position and scale
		// are changed. Accepting the log calls RestoreToPreviousState for roles other than
		// INDIVIDUAL_AVATAR and ALIEN.
		avatarCaptainsLogCharacter.SaveStateToHolder();
		avatarCaptainsLogCharacter.ChangeAvatarLayer(avatarCaptainsLogCharacter.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
		avatarCaptainsLogCharacter.ChangeAvatarSortingOrder(avatarCaptainsLogCharacter.GetAvatarGameObject().transform, 2);
		avatarCaptainsLogCharacter.GetAvatarGameObject().SetActive(true);
		
		// The CharacterGlow object marks where the character stands inside the popup.
		GameObject characterFloorGameObject = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/CharacterGlow").gameObject;
		
		// Same pause as in the start popup. It hides the story icons of the log character and
		// pauses that character's stories.
		for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
		{
			if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == avatarCaptainsLogCharacter)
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
		
		// The avatar takes the glow's world position, with z forced to -1.
		Vector3 tempCharacterPosition = characterFloorGameObject.transform.position;
		tempCharacterPosition.z = -1f;
		avatarCaptainsLogCharacter.SetState(E_AVATAR_STATES.STATE_INACTIVE);
		// The live avatar is reparented into the popup's left anchor. Its world position is set
		// first, and then a local (1, 2, 0) offset is added.
		avatarCaptainsLogCharacter.GetAvatarGameObject().transform.parent = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left");
		avatarCaptainsLogCharacter.GetAvatarGameObject().transform.position = tempCharacterPosition;
		avatarCaptainsLogCharacter.GetAvatarGameObject().transform.localPosition += new Vector3(1f, 2f, 0f) ; 
		avatarCaptainsLogCharacter.GetAvatarGameObject().transform.localScale = new Vector3(4.5f, 4.5f, 1f);
		// Touches are routed to the log buttons only from here on.
		m_PopupType = PopupType.Captains_Log;
		// During the ship tutorial, showing the log advances the tutorial one step. Accepting it
		// advances it again.
		if(MainDriver.g_bIsShipTutorialRunning)
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
		}
		// The character is hidden while a back-button tutorial popup is present.
		if(PopUp.g_BackBtnTutorialPopupExists)
		{
			avatarCaptainsLogCharacter.GetAvatarGameObject().SetActive(false);
		}
	}
	
	/// <summary>
	/// Builds the failure popup when a challenge or away mission reports failure. It reuses
	/// m_EpisodePopUp and the label fields. Only the accept collider is refreshed, and the
	/// Episode_Fail case checks only that collider.
	/// </summary>
	public void CreateEpisodeFailurePopup()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
		// Queues the officer-training hint alongside the failure popup.
		HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.TRAIN_OFFICER);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_EpisodePopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/MissionFailurePopUp");
		m_EpisodePopUp.name = "EpisodeFail";
		m_EpisodePopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_EpisodePopUp.transform.localPosition = Vector3.zero;
		m_EpisodePopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		
		m_EpisodeTitle = m_EpisodePopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>();
		m_EpisodeDescription = m_EpisodePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>();
		m_EpisodePlanetName = m_EpisodePopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>();
		m_PlanetSprite = m_EpisodePopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").gameObject;
		m_PlanetSprite.SetActive(true);
		
		ExplorationControl.SharedInstance().LoadSmallPlanetAtlas();
		
		m_PlanetSprite.GetComponent<UISprite>().atlas = ExplorationControl.SharedInstance().m_PlanetsSmallAtlas;
		m_PlanetSprite.GetComponent<UISprite>().color = planetImageColor;
		m_EpisodeTitle.text = m_EpisodeInfo.popupTitle.ToUpper();

		{
			m_EpisodeDescription.fontSize = 50;
			// The same layout as the start popup, but with failureDescription as the body text.
			m_EpisodeDescription.text = m_EpisodeInfo.failureDescription;
		}
		
		
		if(m_QuadrantSystemInfo != null)
		{
			string localSystemName = m_QuadrantSystemInfo.label.Substring(m_QuadrantSystemInfo.label.IndexOf(':') + 1);
			m_EpisodePlanetName.text = localSystemName.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantSystemInfo.code + "_3";
		}
		else if(m_QuadrantLabel != null && m_QuadrantLabel.CompareTo(string.Empty) != 0)
		{
			m_EpisodePlanetName.text = m_QuadrantLabel.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantCode + "_3";
		}
		else if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			m_PlanetSprite.SetActive(false);
			OfficerInfo oInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerCode));
			m_EpisodePlanetName.text = oInfo.label.ToUpper();
			
			officer = Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			
			if (officer == null)
			{
				officer = CharacterControl.SharedInstance().InitAvatar(Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)],EAvatarRole.OFFICER,m_OfficerCode,true);
			}
			
			// Remembers the last matching story so it can be resumed once the avatar copy exists.
			// On this popup the story is paused only while the copy is being made, unlike on the
			// start popup.
			OfficerStory curOfficer = null;
			for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
			{
				if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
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
					curOfficer = OfficerStoryControl.SharedInstance().m_pszOfficerStories[i];
				}
			}
			
			officer.SaveStateToHolder();
			officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			
			if(officer != null)
			{
				officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
				GameObject tempAvatarGameObject = Object.Instantiate(officer.GetAvatarGameObject()) as GameObject;
				tempAvatarGameObject.name = "AvatarImage";
				tempAvatarGameObject.SetActive(true);
				Object.Destroy(tempAvatarGameObject.collider);
				tempAvatarGameObject.transform.GetComponentInChildren<MeshRenderer>().sortingLayerID = 5;
				tempAvatarGameObject.transform.parent = m_EpisodePopUp.transform.FindChild("Anchor - Left").transform;
				tempAvatarGameObject.transform.localPosition = m_EpisodePopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").transform.localPosition;
				tempAvatarGameObject.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
				if(ScreenResolution.g_bIsiPadResolution)
				{
					tempAvatarGameObject.transform.localScale = new Vector3(3.5f, 3.25f, 3.5f);
				}
			}			
			officer.RestoreToPreviousState();
			
			// curOfficer stays null when no story belongs to this officer, and the resume is then
			// skipped.
			if(curOfficer != null)
			{
				curOfficer.ResumeStory();
			}
		}
		
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		// The iPad layout keeps the popup at the origin but moves the anchors to different
		// coordinates from the start popup.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_EpisodePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Top").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Left").transform.localPosition = new Vector3(-768f, 0f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Right").transform.localPosition = new Vector3(766f, 0f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Top").transform.localPosition = new Vector3(0f, 360f, 1f);
		}
		
		m_EpisodeAcceptButtonCollider = m_EpisodePopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		
		// From here, touches on the accept button are handled by the shared Episode_Success /
		// Episode_Fail case.
		m_PopupType = PopupType.Episode_Fail;
	}
	
	/// <summary>
	/// Builds the success popup after the last behaviour completes. It shows the success
	/// description tinted (56, 194, 255), and in the officer case a trimmed officer name.
	/// </summary>
	public void CreateEpisodeSuccessPopup()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_EpisodePopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/MissionSuccessPopUp");
		m_EpisodePopUp.name = "EpisodeSuccess";
		m_EpisodePopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_EpisodePopUp.transform.localPosition = Vector3.zero;
		m_EpisodePopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		
		m_EpisodeTitle = m_EpisodePopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>();
		m_EpisodeDescription = m_EpisodePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>();
		m_EpisodePlanetName = m_EpisodePopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>();
		m_PlanetSprite = m_EpisodePopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").gameObject;
		m_PlanetSprite.SetActive(true);
		
		ExplorationControl.SharedInstance().LoadSmallPlanetAtlas();
		
		m_PlanetSprite.GetComponent<UISprite>().atlas = ExplorationControl.SharedInstance().m_PlanetsSmallAtlas;
		m_PlanetSprite.GetComponent<UISprite>().color = planetImageColor;
		m_EpisodeTitle.text = m_EpisodeInfo.popupTitle.ToUpper();
		
		{
			m_EpisodeDescription.fontSize = 50;
			m_EpisodeDescription.text = m_EpisodeInfo.successDescription;
			m_EpisodeDescription.color = new Color32(56, 194, 255, 255);
		}
		
		if(m_QuadrantSystemInfo != null)
		{
			string localSystemName = m_QuadrantSystemInfo.label.Substring(m_QuadrantSystemInfo.label.IndexOf(':') + 1);
			m_EpisodePlanetName.text = localSystemName.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantSystemInfo.code + "_3";
		}
		else if(m_QuadrantLabel != null && m_QuadrantLabel.CompareTo(string.Empty) != 0)
		{
			m_EpisodePlanetName.text = m_QuadrantLabel.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantCode + "_3";
		}
		else if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			m_PlanetSprite.SetActive(false);
			OfficerInfo oInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerCode));
			// trimOfficerName is applied to the label only here; the start and failure popups use
			// the raw label.
			m_EpisodePlanetName.text = Avatar.trimOfficerName(oInfo.label).ToUpper();
			
			officer = Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			
			if (officer == null)
			{
				officer = CharacterControl.SharedInstance().InitAvatar(Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)],EAvatarRole.OFFICER,m_OfficerCode,true);
			}
			
			OfficerStory curOfficer = null;
			for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
			{
				if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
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
					curOfficer = OfficerStoryControl.SharedInstance().m_pszOfficerStories[i];
				}
			}
			
			officer.SaveStateToHolder();
			officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			
			if(officer != null)
			{
				officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
				GameObject tempAvatarGameObject = Object.Instantiate(officer.GetAvatarGameObject()) as GameObject;
				tempAvatarGameObject.name = "AvatarImage";
				tempAvatarGameObject.SetActive(true);
				Object.Destroy(tempAvatarGameObject.collider);
				tempAvatarGameObject.transform.GetComponentInChildren<MeshRenderer>().sortingLayerID = 5;
				tempAvatarGameObject.transform.parent = m_EpisodePopUp.transform.FindChild("Anchor - Left").transform;
				tempAvatarGameObject.transform.localPosition = m_EpisodePopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").transform.localPosition;
				tempAvatarGameObject.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
				if(ScreenResolution.g_bIsiPadResolution)
				{
					tempAvatarGameObject.transform.localScale = new Vector3(3.5f, 3.25f, 3.5f);
				}
				// The planet sprite's UISprite is also disabled, on top of its GameObject having
				// been deactivated earlier in this branch.
				m_EpisodePopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").GetComponent<UISprite>().enabled = false;
			}			
			officer.RestoreToPreviousState();
			
			if(curOfficer != null)
			{
				curOfficer.ResumeStory();
			}
		}
		
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		if(ScreenResolution.g_bIsiPadResolution)
		{
			// GetComponent<BoxCollider>().transform is the description label's own transform, so
			// the next line moves the description object to (-220, -22). The line after resizes
			// its collider to 830 by 500. The description must carry a BoxCollider, or these calls
			// throw.
			m_EpisodePopUp.transform.localPosition = new Vector3(0, 35, 0);
			m_EpisodePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<BoxCollider>().transform.localPosition = new Vector3(-220f, -22f, 0f);
			m_EpisodePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<BoxCollider>().size = new Vector3(830, 500, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Top").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Left").transform.localPosition = new Vector3(-768f, 0f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Right").transform.localPosition = new Vector3(766f, 0f, 1f);
			m_EpisodePopUp.transform.FindChild("Anchor - Top").transform.localPosition = new Vector3(0f, 360f, 1f);
		}
		
		m_EpisodeAcceptButtonCollider = m_EpisodePopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		
		// Accepting shares the Episode_Fail handling. Because m_PopupType is Episode_Success
		// there, the tutorial step event for failures is not sent.
		m_PopupType = PopupType.Episode_Success;
	}
	
	/// <summary>
	/// Ends the episode. It unregisters first so no more events reach this object, then stops a
	/// challenge or away mission that is still running. It then fires EVENT_EPISODE_COMPLETED with
	/// Success set to whether every behaviour was completed.
	/// </summary>
	public void Destroy()
	{
		UnRegisterEvents();
		SessionManager.SharedInstance ().saveDilithiumUsedForMissions (null);
		// m_CurrentBehaviour is not advanced past the last behaviour, so after a full run it still
		// names the final one. Its controller is only stopped if it still reports a current run.
		if (m_CurrentBehaviour.GetType() == typeof(ChallengeData))
		{
			if (ChallengeControl.SharedInstance().GetCurrentChallenge() != null)
			{
				ChallengeControl.SharedInstance().StopChallenge();
			}
		}
		if (m_CurrentBehaviour.GetType() == typeof(AwayMissionInfo))
		{
			if (AwayMissionControl.SharedInstance().GetCurrentAwayMission() != null)
			{
				AwayMissionControl.SharedInstance().StopAwayMission();
			}
		}
		
		// Success means a completion handler pushed the index past the last behaviour. For
		// example, with 3 behaviours the index goes 0, 1, 2, then 3, and 3 >= 3 counts as success.
		// A failure or rejection leaves the index below Count.
		if (m_CurrentBehaviourIndex >= m_pszEpisodeBehaviourList.Count)
		{
			Hashtable pszHashTable = new Hashtable();
			pszHashTable.Add("Episode", m_EpisodeInfo);
			pszHashTable.Add("Success", true);
			// m_OfficerList is set only by away-mission success or by starting a story, so for a
			// challenge-only episode this entry is null.
			pszHashTable.Add("Officers", m_OfficerList);
			// officerReward is dereferenced here, so it must not be null. A reward avatar is
			// created and added only for "oc110" codes that have no avatar yet.
			if(m_EpisodeInfo.officerReward.StartsWith("oc110"))
			{
				if(Avatar.GetAvatarByOfficerCode(m_EpisodeInfo.officerReward) == null)
				{
					pszHashTable.Add("Reward", CharacterControl.SharedInstance().InitAvatar(m_EpisodeInfo.officerReward, true));
				}
			}
			// Each assignment of type A_EPISODE with this episode's code gets its own event,
			// carrying its index in m_pszAssignmentsData.
			for (int i = 0 ; i < UIController.GetSharedInstance ().m_pszAssignmentsData.Count ; i++) 
			{
				if (	UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.actionType == AssignmentManager.ASSIGNMENT_TYPE.A_EPISODE && 
				    	UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.code == m_EpisodeInfo.code)
				{
					Hashtable assignmentHashTableData = new Hashtable();
					
					assignmentHashTableData.Add ("Episode", m_EpisodeInfo);
					assignmentHashTableData.Add ("Code", UIController.GetSharedInstance().m_pszAssignmentsData[i].code);
					assignmentHashTableData.Add ("Assignment", UIController.GetSharedInstance().m_pszAssignmentsData[i]);
					assignmentHashTableData.Add ("Index", i);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_EPISODE, assignmentHashTableData);
				}
			}

			// Analytics
			Hashtable episodeStatus = new Hashtable ();
			episodeStatus.Add("Item_name", m_EpisodeInfo.label);
			episodeStatus.Add("Item_code", m_EpisodeInfo.code);
			episodeStatus.Add("Category", m_EpisodeInfo.categoryCode);
			// The same four analytics keys are used by the Engage, Success, Failed and Abort
			// events.
			episodeStatus.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
			
			Analytics.Instance.onLogEvent (Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Episode_Success", episodeStatus);

			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EPISODE_COMPLETED, pszHashTable);
		}
		else
		{
			// In this class Abort is set only by OnClickDelay, so a rejected start popup is logged
			// as Episode_Abort and every other early end as Episode_Failed.
			if(!Abort)
			{
				//Failed mission Analytics
				Hashtable episodeStatus = new Hashtable ();
				episodeStatus.Add("Item_name", m_EpisodeInfo.label);
				episodeStatus.Add("Item_code", m_EpisodeInfo.code);
				episodeStatus.Add("Category", m_EpisodeInfo.categoryCode);
				episodeStatus.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
				
				Analytics.Instance.onLogEvent (Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Episode_Failed", episodeStatus);
			}
			else{
				Hashtable episodeStatus = new Hashtable ();
				episodeStatus.Add("Item_name", m_EpisodeInfo.label);
				episodeStatus.Add("Item_code", m_EpisodeInfo.code);
				episodeStatus.Add("Category", m_EpisodeInfo.categoryCode);
				episodeStatus.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
				
				Analytics.Instance.onLogEvent (Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Episode_Abort", episodeStatus);
			}
			
			// A failed or aborted episode reports only Episode and Success, with no Officers or
			// Reward entries.
			Hashtable pszHashTable = new Hashtable();
			pszHashTable.Add("Episode", m_EpisodeInfo);
			pszHashTable.Add("Success", false);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EPISODE_COMPLETED, pszHashTable);
		}
	}
	
	/// <summary>
	/// Builds the scene roots that ChallengeStory draws into. The children carry the same scale as
	/// their parent, so their effective scale multiplies: 6.25 × 6.25 = 39.0625 in x and 6 × 6 = 36
	/// in y. EVENT_STORY_COMPLETE destroys all three objects.
	/// </summary>
	private void IntializeAwayMission()
	{
		m_ChallengeRoot = new GameObject("ChallengeRoot");
		m_ChallengeRoot.transform.localScale = new Vector3(6.25f, 6f, 1);
		m_ChallengeRoot.transform.position = new Vector3(0, 0, 0);
		
		m_Background = new GameObject("Background");
		m_Background.transform.parent = m_ChallengeRoot.transform;
		m_Background.transform.localPosition = new Vector3(0, 0, 0);
		m_Background.transform.localScale = new Vector3(6.25f, 6f, 1);
		
		m_Avatar = new GameObject("Avatars");
		m_Avatar.transform.parent = m_ChallengeRoot.transform;
		m_Avatar.transform.localPosition = new Vector3(0, 0, 0);
		m_Avatar.transform.localScale = new Vector3(6.25f, 6f, 1);
	}
	
	/// <summary>
	/// Handles rejecting the start popup. It resumes the officer's paused story, removes the popup,
	/// returns to the exploration map (or to the main menu when launched from the holodeck) and
	/// stops the episode. During the ship tutorial it returns at once and does nothing.
	/// </summary>
	public void OnClickDelay()
	{
		if(MainDriver.g_bIsShipTutorialRunning)
		{
			return;
		}
		if(officer != null)
		{
			for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
			{
				if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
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
		
		// The popup is destroyed before the navigation events fire.
		Object.Destroy(m_EpisodePopUp);
		
		if(SessionManager.SharedInstance().isChallengeFromHolodeck == false)
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
		}
		else
		{
			MainDriver.GetSharedInstance().ResetCameraToPreviousState();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
		}
		// Abort is set before StopEpisode, so a Destroy that runs afterwards logs Episode_Abort
		// instead of Episode_Failed.
		Abort = true;
		EpisodeControl.SharedInstance().StopEpisode();
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AbortMission, 1f, false, 1, -1);
	}
	
	/// <summary>
	/// Coroutine started through MainDriver. It yields once per frame until the challenge bundle
	/// for the planet code is loaded, then sets the PlanetBehind sprite of the intro animation from
	/// the asset "&lt;code&gt;_1". If the bundle never loads, it keeps waiting.
	/// </summary>
	public IEnumerator LoadAndSetPlanetImage(string planetCode)	{

		Debug.Log ("planetCode : " + planetCode);

		BundleDownloader.BUNDLEID bundleId = BundleDownloader.GetSharedInstance().getChallengeBundleFomeCode(planetCode);

		while( BundleDownloader.GetSharedInstance().getBundle(bundleId) == null)
		{
			Debug.Log ("In while loop 18 bundle");
			yield return null;
		}
		
		SpriteRenderer backgroundRenderer = m_EpisodeDescriptionBackground.transform.FindChild("PlanetBehind").GetComponent<SpriteRenderer>();
		backgroundRenderer.sprite = Utility.instantiateGameObjectFormBundle(bundleId,planetCode + "_1",0,1f);
		
	}
	#region EVENT REGISTER, UNREGISTER
	/// <summary>
	/// This list must stay in step with UnRegisterEvents, or a listener would be left registered
	/// after Destroy.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_AWAY_MISSION_COMPLETED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CUTSCENE_VIDEO_FINISHED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_STORY_COMPLETE, this);
	}
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_AWAY_MISSION_COMPLETED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CUTSCENE_VIDEO_FINISHED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_STORY_COMPLETE, this);
	}
	#endregion EVENT REGISTER, UNREGISTER
	#region EVENT HANDLER
	/// <summary>
	/// Single entry point for every registered event. Each case checks that the event belongs to
	/// this episode's current step before acting on it.
	/// </summary>
	public void Event_Handler_Callback (EventId type, object data)
	{
		switch(type)
		{
		// The handler only reacts to cutscene index 3. That matches the "3" tag given to playVideo
		// when the start popup is accepted, so other cutscenes are ignored.
		case EventId.EVENT_CUTSCENE_VIDEO_FINISHED:
			{
				Hashtable table = data as Hashtable;
				int cutsceneIndex = int.Parse(table ["index"].ToString());
				if(cutsceneIndex == 3)
				{
					bool hasAwayMission = false;
					// For each AwayMissionInfo behaviour, the handler builds the intro animation,
					// starts loading its planet image and starts a 5-second timer. The planet
					// image comes from that behaviour's code.
					foreach(BaseEpisodeBehaviour tempStor in m_EpisodeInfo.behaviour)
					{
						if(tempStor.GetType() == typeof(AwayMissionInfo))
						{
							hasAwayMission = true;
							SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipFlyingIn, 1f, false, 1, -1);
							HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.NEW_MISSION);
							AwayMissionInfo curMission = tempStor as AwayMissionInfo;
							
							m_EpisodeDescriptionBackground = Utility.instantiateGameObjectFormBundle(null, "Exploration/Prefabs/AwayMissionIntroAnim");
							m_EpisodeDescriptionBackground.transform.parent = UIController.camera_nui.transform.GetChild(0);
							m_EpisodeDescriptionBackground.transform.localScale = Vector3.one;
							m_EpisodeDescriptionBackground.transform.localPosition = Vector3.zero;
							
							m_EpisodeDescriptionBackground.layer = LayerMask.NameToLayer("NGUI");
							// Runs on MainDriver because this class is not a MonoBehaviour and
							// cannot start coroutines itself.
							MainDriver.GetSharedInstance().StartExternalCoroutine(LoadAndSetPlanetImage(curMission.code));
							
							UILabel  episodeTitleText = m_EpisodeDescriptionBackground.transform.FindChild("Text-ProdigalSon").GetComponent<UILabel>();
							episodeTitleText.text = m_EpisodeInfo.popupTitle.ToUpper();
							
							UILabel episodenewText = m_EpisodeDescriptionBackground.transform.FindChild("Text-NewEpisode").GetComponent<UILabel>();
							episodenewText.text = "NEW EPISODE";
							
							// Episode start animation changes with the resolution
							if(Mathf.Approximately((((float)Screen.width)/((float)Screen.height)), (1024.0f/768.0f)))
							{
								// The iPad animation plays when the aspect ratio is about 4:3. For
								// example, 2048×1536 gives 1.333, which matches 1024/768, while
								// 1920×1080 gives 1.778 and plays the default animation.
								m_EpisodeDescriptionBackground.animation.Play(Const.EPISODE_START_ANIMATION_IPAD);	
							}
							else
							{
								m_EpisodeDescriptionBackground.animation.Play(Const.EPISODE_START_ANIMATION);	
							}
							
							// When this timer is destroyed, EVENT_TIMER_DESTROYED matches it by
							// reference and opens the captain's log.
							m_EpisodeBackgroundTimer = TimerController.SharedInstance().AddTimer(5.0f, Const.NOTIFICATION_TYPE.NONE, null);			
						}
					}
					m_PopupType = PopupType.Episode_Background;
					// Without an away mission there is no intro animation, so the log popup opens
					// immediately.
					if(hasAwayMission == false)
					{
						m_PopupType = PopupType.NONE;
						Object.Destroy(m_EpisodeDescriptionBackground);
						CreateCaptainsLogPopUp();
					}
				}			
				break;
			}
		// data is the screen touch as a Vector2. It is converted to world space through the NGUI
		// camera, moved 0.5 back in z and cast along +z without a distance limit. The collider hit
		// is then compared with the current popup's stored colliders.
		case EventId.EVENT_FIRST:
			if(m_PopupType != PopupType.NONE)
			{
				Vector2 screenTouch = (Vector2)data;
				Vector3 touchWorldSpace = UIController.camera_nui.ScreenToWorldPoint(screenTouch);
				touchWorldSpace.z -= 0.5f;
				RaycastHit hit;
				if(Physics.Raycast(touchWorldSpace, Vector3.forward, out hit, float.PositiveInfinity))
				{
					switch(m_PopupType)
					{
					case PopupType.Captains_Log:
						{
							if(hit.collider == m_CaptainsLogAcceptButtonCollider)
							{
								// Characters with the INDIVIDUAL_AVATAR or ALIEN role are
								// destroyed and cleared from the episode info. Other roles are
								// restored to the state saved in CreateCaptainsLogPopUp.
								if(m_EpisodeInfo.captainsLogCharacter.GetAvatarRole() == EAvatarRole.INDIVIDUAL_AVATAR || 
								   m_EpisodeInfo.captainsLogCharacter.GetAvatarRole() == EAvatarRole.ALIEN)
								{
									m_EpisodeInfo.captainsLogCharacter.Destroy();
									m_EpisodeInfo.captainsLogCharacter = null;
								}
								else
								{
									m_EpisodeInfo.captainsLogCharacter.RestoreToPreviousState();
								}
								
								// Touch routing is switched off before the first behaviour starts.
								m_PopupType = PopupType.NONE;
								Object.Destroy(m_CaptainsLogPopUp);		
								if(MainDriver.g_bIsShipTutorialRunning)
								{
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
								}
								// Starts the behaviour at the current index, which is 0 on this
								// first pass. A challenge gets the difficulty and scenarioType
								// entries at the same index.
								if(m_CurrentBehaviour.GetType() == typeof(ChallengeData))
								{
									ChallengeData currentChallenge = m_CurrentBehaviour as ChallengeData;
									ChallengeControl.SharedInstance().StartChallenge(currentChallenge , m_pszOfficers,
									                                                 m_EpisodeInfo.difficulty[m_CurrentBehaviourIndex],
									                                                 m_EpisodeInfo.scenarioType[m_CurrentBehaviourIndex]);
								}
								else if(m_CurrentBehaviour.GetType() == typeof(AwayMissionInfo))
								{
									AwayMissionControl.SharedInstance().StartAwayMission(m_CurrentBehaviour as AwayMissionInfo, m_QuadrantSystemInfo, string.Empty, string.Empty, string.Empty);
								}
								else if(m_CurrentBehaviour.GetType() == typeof(StoryInfo))
								{
									// A story gets fresh scene roots and a ChallengeStory with the
									// current officers. The story file is parsed from "Parse" plus
									// its name. The story id is the third '-'-separated field of
									// the behaviour string, so "a-b-12" gives 12. Every story with
									// that id is loaded, and its characters become m_OfficerList.
									IntializeAwayMission();
									List<string> tempOfficers = new List<string>(m_EpisodeInfo.UpdateOfficers());
									m_IntroStory = new ChallengeStory(m_ChallengeRoot, m_Avatar, m_Background, tempOfficers, null);
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
									
									StoryFile introStory = new StoryFile(HashTableRetrieval.GetHashTableFromStringCode("Parse" + (m_CurrentBehaviour as StoryInfo).storyFile));
									int storyID = int.Parse(m_EpisodeInfo.behaviourStrings[m_CurrentBehaviourIndex].Split('-')[2]);
									for (int i = 0; i < introStory.Stories.Count; i++)
									{
										if (introStory.Stories[i].story_id == storyID)
										{
											m_IntroStory.LoadBackgroundAndCharacters(introStory.Stories[i]);
										}
									}
									m_OfficerList = new List<Avatar>(m_IntroStory.GetStoryCharacters());
								}
								SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
							}
							else if(hit.collider == m_CaptainsLogRejectButtonCollider)
							{
							}
						}
						break;
					case PopupType.Episode_Start:
						{
							if(hit.collider == m_EpisodeAcceptButtonCollider)
							{	
								// Clears the device back-button delegates, including the one added
								// when the start popup was built.
								UIController.GetSharedInstance().ClearAlldelegates();
								// Analytics
								Hashtable episodeStatus = new Hashtable ();
								episodeStatus.Add("Item_name", m_EpisodeInfo.label);
								episodeStatus.Add("Item_code", m_EpisodeInfo.code);
								episodeStatus.Add("Category", m_EpisodeInfo.categoryCode);
								episodeStatus.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
								
								Analytics.Instance.onLogEvent (Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Episode_Engage", episodeStatus);
								Object.Destroy(m_EpisodePopUp);
								SoundManager.SharedInstance.StopAllSounds();
								
								
								if(MainDriver.g_bIsShipTutorialRunning)
								{
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
								}
								
								
								ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas();
								// Plays cutscene 3. Its EVENT_CUTSCENE_VIDEO_FINISHED event drives
								// the next step, so nothing else starts here.
								MediaPlayer.getInstance().playVideo(MainDriver.GetSharedInstance().videosCutScene[3], "3", MainDriver.GetSharedInstance().m_mediaPlayerObj, false);
								SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
							}
							else if(hit.collider == m_EpisodeRejectButtonCollider)
							{
								// The atlas is unloaded after OnClickDelay returns, including in
								// the ship-tutorial case where OnClickDelay returns at once.
								OnClickDelay();
								ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas();
							}
						}
						break;
					case PopupType.Episode_Success:
					case PopupType.Episode_Fail:
						// Success and failure share one handler. m_PopupType is read again below
						// to tell them apart.
						if(hit.collider == m_EpisodeAcceptButtonCollider)
						{
							ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas();
							SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
							// In the ship tutorial, the tutorial controller is set to fixed step
							// values and the exploration view is exited.
							if(MainDriver.g_bIsShipTutorialRunning)
							{
								TutorialController.getSharedInstance().shipTutorialStepsCount = 4;
								TutorialController.getSharedInstance().shipTutorialStepsIndex = 11;
								TutorialController.getSharedInstance().setNewChallengeTutorialCount(16);
								TutorialController.getSharedInstance().setIsShipTutorial(true);
								TutorialController.getSharedInstance().setIsNewChallengeTutorial(false);
								TutorialController.getSharedInstance().setIsChallengeTutorial(false);
								MainDriver.g_bIsIntroMissionFinished = true;
								MainDriver.g_bIsShipTutorialRunning = true;
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EXPLORATIONEXIT_CLICK);
							}
							
							// officer is set only when the header showed an officer. In that case
							// its stories get their icons back and resume.
							if(officer != null)
							{
								for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
								{
									if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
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
							
							Object.Destroy(m_EpisodePopUp);
							if(SessionManager.SharedInstance().isChallengeFromHolodeck == false)
							{
								if(MainDriver.g_bIsShipTutorialRunning)
								{
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_DRAGANDZOOM);
									// m_PopupType still holds the popup being dismissed here, so
									// only a failure advances the tutorial.
									if(m_PopupType == PopupType.Episode_Fail)
									{
										EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
									}
								}
								else
								{
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
								}
							}
							else
							{
								MainDriver.GetSharedInstance().ResetCameraToPreviousState();
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
							}
							
							
							// The navigation events are sent before StopEpisode.
							EpisodeControl.SharedInstance().StopEpisode();
						}
						break;
					}
				}
			}
			break;
		// Only the timer started for the intro animation is handled, compared by reference. Other
		// timers are ignored, and the field is cleared so a second event cannot reopen the log.
		case EventId.EVENT_TIMER_DESTROYED:
			if(m_EpisodeBackgroundTimer != null)
			{
				if(m_EpisodeBackgroundTimer == (object)data)
				{
					m_PopupType = PopupType.NONE;
					Object.Destroy(m_EpisodeDescriptionBackground);
					CreateCaptainsLogPopUp();
					m_EpisodeBackgroundTimer = null;
				}
			}
			break;
		// Acts only when the reported challenge is the same reference as the current behaviour.
		// The `as` cast yields null when the current behaviour is not a challenge. The table's
		// "Challenge" and "Success" entries must hold a ChallengeData and a bool, or the casts
		// throw.
		case EventId.EVENT_CHALLENGE_COMPLETED:
			{
				Hashtable pszHashTable = data as Hashtable;
				if(((ChallengeData)pszHashTable["Challenge"]) == (m_CurrentBehaviour as ChallengeData))
				{
					if((bool)pszHashTable["Success"] == true)
					{
						// Advancing removes the finished behaviour from m_RemainingBehaviours and
						// moves the index on. The next behaviour is started by type; past the end,
						// the success popup is shown instead.
						m_RemainingBehaviours.Remove(m_CurrentBehaviour);
						m_CurrentBehaviourIndex++;
						if(m_CurrentBehaviourIndex < m_pszEpisodeBehaviourList.Count)
						{
							m_CurrentBehaviour = m_pszEpisodeBehaviourList[m_CurrentBehaviourIndex];

							if(m_CurrentBehaviour.GetType() == typeof(AwayMissionInfo))
							{
								AwayMissionControl.SharedInstance().StartAwayMission(m_CurrentBehaviour as AwayMissionInfo, m_QuadrantSystemInfo, string.Empty, string.Empty, string.Empty);
							}
							else if(m_CurrentBehaviour.GetType() == typeof(ChallengeData))
							{
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
								ChallengeControl.SharedInstance().StartChallenge(m_CurrentBehaviour as ChallengeData , m_pszOfficers,
								                                                 m_EpisodeInfo.difficulty[m_CurrentBehaviourIndex],
								                                                 m_EpisodeInfo.scenarioType[m_CurrentBehaviourIndex]);
							}
							else if(m_CurrentBehaviour.GetType() == typeof(StoryInfo))
							{
								IntializeAwayMission();
								List<string> tempOfficers = new List<string>(m_EpisodeInfo.UpdateOfficers());
								m_IntroStory = new ChallengeStory(m_ChallengeRoot, m_Avatar, m_Background, tempOfficers, null);
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
								StoryFile introStory = new StoryFile(HashTableRetrieval.GetHashTableFromStringCode("Parse" + (m_CurrentBehaviour as StoryInfo).storyFile));
								int storyID = int.Parse(m_EpisodeInfo.behaviourStrings[m_CurrentBehaviourIndex].Split('-')[2]);
								for (int i = 0; i < introStory.Stories.Count; i++)
								{
									if (introStory.Stories[i].story_id == storyID)
									{
										m_IntroStory.LoadBackgroundAndCharacters(introStory.Stories[i]);
									}
								}
								m_OfficerList = new List<Avatar>(m_IntroStory.GetStoryCharacters());
							}
						}
						else
						{
							// The index now equals the list count, which Destroy later reads as
							// success.
							CreateEpisodeSuccessPopup();
						}
					}
					else
					{
						// On failure the index is not advanced, so Destroy reports Success false.
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
						CreateEpisodeFailurePopup();
					}
				}
				break;
			}
		// Same advance-or-finish logic as for challenges, plus two extra steps: the officers
		// returned by the away mission are kept, and the task is removed from ExplorationControl's
		// completed-task list.
		case EventId.EVENT_AWAY_MISSION_COMPLETED:
			{
				Hashtable pszHashTable = data as Hashtable;
				if(((AwayMissionInfo)pszHashTable["AwayMission"]) == (m_CurrentBehaviour as AwayMissionInfo))
				{
					if((bool)pszHashTable["Success"] == true)
					{
						// Replaces m_OfficerList with the mission's officers. These are the
						// officers Destroy reports on success.
						m_OfficerList = pszHashTable["Officers"] as List<Avatar>;
						if(ExplorationControl.SharedInstance().m_pszCompletedTasks.Contains(m_CurrentBehaviour as BaseTasks))
						{
							ExplorationControl.SharedInstance().m_pszCompletedTasks.Remove(m_CurrentBehaviour as BaseTasks);
						}
						m_RemainingBehaviours.Remove(m_CurrentBehaviour);
						m_CurrentBehaviourIndex++;
						if(m_CurrentBehaviourIndex < m_pszEpisodeBehaviourList.Count)
						{
							m_CurrentBehaviour = m_pszEpisodeBehaviourList[m_CurrentBehaviourIndex];
							
							if(m_CurrentBehaviour.GetType() == typeof(AwayMissionInfo))
							{
								AwayMissionControl.SharedInstance().StartAwayMission(m_CurrentBehaviour as AwayMissionInfo, m_QuadrantSystemInfo, string.Empty, string.Empty, string.Empty);
							}
							else if(m_CurrentBehaviour.GetType() == typeof(ChallengeData))
							{
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
								ChallengeControl.SharedInstance().StartChallenge(m_CurrentBehaviour as ChallengeData , m_pszOfficers,
								                                                 m_EpisodeInfo.difficulty[m_CurrentBehaviourIndex],
								                                                 m_EpisodeInfo.scenarioType[m_CurrentBehaviourIndex]);
							}
							else if(m_CurrentBehaviour.GetType() == typeof(StoryInfo))
							{
								IntializeAwayMission();
								List<string> tempOfficers = new List<string>(m_EpisodeInfo.UpdateOfficers());
								m_IntroStory = new ChallengeStory(m_ChallengeRoot, m_Avatar, m_Background, tempOfficers, null);
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
								StoryFile introStory = new StoryFile(HashTableRetrieval.GetHashTableFromStringCode("Parse" + (m_CurrentBehaviour as StoryInfo).storyFile));
								int storyID = int.Parse(m_EpisodeInfo.behaviourStrings[m_CurrentBehaviourIndex].Split('-')[2]);
								for (int i = 0; i < introStory.Stories.Count; i++)
								{
									if (introStory.Stories[i].story_id == storyID)
									{
										m_IntroStory.LoadBackgroundAndCharacters(introStory.Stories[i]);
									}
								}
								m_OfficerList = new List<Avatar>(m_IntroStory.GetStoryCharacters());
							}
						}
						else
						{
							CreateEpisodeSuccessPopup();
						}
					}
					else
					{
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
						CreateEpisodeFailurePopup();
					}
				}
				break;
			}
		// Only a null payload is handled, and only while a story from this episode is running.
		// Story characters are destroyed or restored by the same role rule as the captain's log,
		// the story scene is removed, and the episode then advances exactly as after a challenge.
		case EventId.EVENT_STORY_COMPLETE:
			{
				if(data == null)
				{
					if(m_IntroStory != null)
					{
						for ( int i = 0 ; i < m_OfficerList.Count ; i++)
						{
							Avatar avatarTemp = m_OfficerList[i];
							if(avatarTemp.GetAvatarRole() == EAvatarRole.INDIVIDUAL_AVATAR || avatarTemp.GetAvatarRole() == EAvatarRole.ALIEN)
							{
								avatarTemp.Destroy();		
							}
							else
							{
								avatarTemp.RestoreToPreviousState();
							}
						}
						
						Object.Destroy(m_ChallengeRoot);
						Object.Destroy(m_Background);
						Object.Destroy(m_Avatar);
						// m_IntroStory is cleared so Update stops forwarding frames to the
						// finished story.
						m_IntroStory.Destroy();
						m_IntroStory = null;
						m_RemainingBehaviours.Remove(m_CurrentBehaviour);
						m_CurrentBehaviourIndex++;
						if(m_CurrentBehaviourIndex < m_pszEpisodeBehaviourList.Count)
						{
							m_CurrentBehaviour = m_pszEpisodeBehaviourList[m_CurrentBehaviourIndex];
							
							if(m_CurrentBehaviour.GetType() == typeof(AwayMissionInfo))
							{
								AwayMissionControl.SharedInstance().StartAwayMission(m_CurrentBehaviour as AwayMissionInfo, m_QuadrantSystemInfo, string.Empty, string.Empty, string.Empty);
							}
							else if(m_CurrentBehaviour.GetType() == typeof(ChallengeData))
							{
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
								ChallengeControl.SharedInstance().StartChallenge(m_CurrentBehaviour as ChallengeData , m_pszOfficers,
								                                                 m_EpisodeInfo.difficulty[m_CurrentBehaviourIndex],
								                                                 m_EpisodeInfo.scenarioType[m_CurrentBehaviourIndex]);
							}
							else if(m_CurrentBehaviour.GetType() == typeof(StoryInfo))
							{
								IntializeAwayMission();
								List<string> tempOfficers = new List<string>(m_EpisodeInfo.UpdateOfficers());
								m_IntroStory = new ChallengeStory(m_ChallengeRoot, m_Avatar, m_Background, tempOfficers, null);
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
								StoryFile introStory = new StoryFile(HashTableRetrieval.GetHashTableFromStringCode("Parse" + (m_CurrentBehaviour as StoryInfo).storyFile));
								int storyID = int.Parse(m_EpisodeInfo.behaviourStrings[m_CurrentBehaviourIndex].Split('-')[2]);
								for (int i = 0; i < introStory.Stories.Count; i++)
								{
									if (introStory.Stories[i].story_id == storyID)
									{
										m_IntroStory.LoadBackgroundAndCharacters(introStory.Stories[i]);
									}
								}
								m_OfficerList = new List<Avatar>(m_IntroStory.GetStoryCharacters());
							}
						}
						else
						{
							CreateEpisodeSuccessPopup();
						}
					}	
				}
				break;
			}
		}
	}
	#endregion EVENT HANDLER
	#region DATA UPDATE
	/// <summary>
	/// Adds the reward into the episode's income using Cost's + operator.
	/// </summary>
	public void AddReward(Cost _Reward)
	{
		m_EpisodeInfo.income += _Reward;
	}
	#endregion DATA UPDATE
	/// <summary>
	/// Forwards each call to the controller for the current behaviour's type. For stories, frames
	/// are forwarded only once a ChallengeStory exists.
	/// </summary>
	public void Update()
	{
		if (m_CurrentBehaviour.GetType() == typeof(ChallengeData))
		{
			ChallengeControl.SharedInstance().Update();
		}
		else if (m_CurrentBehaviour.GetType() == typeof(AwayMissionInfo))
		{
			AwayMissionControl.SharedInstance().Update();
		}
		else if (m_CurrentBehaviour.GetType() == typeof(StoryInfo))
		{
			if (m_IntroStory != null)
			{
				m_IntroStory.Update();
			}
		}
	}
	
	public EpisodesInfo m_EpisodeInfo;
	private QuadrantSystemInfo m_QuadrantSystemInfo;
	/// <summary>
	/// Tint applied to the planet sprite in all three episode popups.
	/// </summary>
	private Color planetImageColor = Color.white;

	/// <summary>
	/// Header fallbacks used when no quadrant system was given: a label and code pair first, then
	/// an officer code.
	/// </summary>
	private string m_QuadrantLabel;
	private string m_QuadrantCode;
	private string m_OfficerCode;

	/// <summary>
	/// Avatar shown in the popup header. It is set only when the header shows an officer, and it
	/// gates resuming that officer's stories.
	/// </summary>
	private Avatar officer;
	
	/// <summary>
	/// Full behaviour order; never changed after construction.
	/// </summary>
	private List<BaseEpisodeBehaviour> m_pszEpisodeBehaviourList;
	/// <summary>
	/// Behaviours not yet completed; each successful step removes one.
	/// </summary>
	private List<BaseEpisodeBehaviour> m_RemainingBehaviours;
	private BaseEpisodeBehaviour m_CurrentBehaviour;
	
	private List<string> m_pszOfficers;
	
	/// <summary>
	/// Position in the behaviour list. It equals the list count only after the final behaviour
	/// succeeds.
	/// </summary>
	private int m_CurrentBehaviourIndex;
	
	public GameObject m_CaptainsLogPopUp;
	private UILabel m_CaptainsLogCharacterRank;
	private UILabel m_CaptainsLogDescription;
	private BoxCollider m_CaptainsLogAcceptButtonCollider;
	private BoxCollider m_CaptainsLogRejectButtonCollider;
	
	public GameObject m_EpisodePopUp;
	private UILabel m_EpisodeTitle;
	private UILabel m_EpisodeDescription;
	private UILabel m_EpisodePlanetName;
	private GameObject m_PlanetSprite;
	private BoxCollider m_EpisodeAcceptButtonCollider;
	private BoxCollider m_EpisodeRejectButtonCollider;
	private BoxCollider m_EpisodeShareButtonCollider;
	/// <summary>
	/// Intro animation shown after cutscene 3. It is destroyed when its timer ends, or straight
	/// away if there is no away mission.
	/// </summary>
	private GameObject m_EpisodeDescriptionBackground;
	
	/// <summary>
	/// Public, so other code can read which popup is up.
	/// </summary>
	public PopupType m_PopupType;
	private Timer m_EpisodeBackgroundTimer;
	
	/// <summary>
	/// Read by Destroy to choose between the Episode_Abort and Episode_Failed analytics.
	/// </summary>
	public bool Abort;
	
	/// <summary>
	/// Story scene state. It is created when a StoryInfo behaviour starts and torn down on
	/// EVENT_STORY_COMPLETE.
	/// </summary>
	private ChallengeStory m_IntroStory;
	private GameObject m_ChallengeRoot;
	private GameObject m_Background;
	private GameObject m_Avatar;
	/// <summary>
	/// Characters of the last story, or officers of the last away mission. Used for cleanup after a
	/// story and in the success report.
	/// </summary>
	private List<Avatar> m_OfficerList;
}
