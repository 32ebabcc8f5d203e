/*
 * Runs one away mission: a start popup (or, inside an episode, straight character selection), a
 * cutscene and intro animation, an intro story, then a map of planet nodes tapped one by one, each
 * with dialogue lines, a log popup and a challenge, and finally a success or failure popup.
 * SetState moves m_CurrentState and OnStateChange builds each screen, while Update ticks the
 * story, challenge or star field for that state. Taps, timer, cutscene, story and challenge
 * results all arrive in Event_Handler_Callback. m_MapNodeExplored holds the progress read by both
 * the map refresh and Destroy, and m_NextState records where a log popup's OK button leads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Implements IEventListener so that Event_Handler_Callback receives the five events subscribed in
/// RegisterEvents; Destroy unsubscribes the same five through UnRegisterEvents, so the two lists
/// must be changed together.
/// </summary>
public class AwayMission : IEventListener
{
	//Misson Info
	private AwayMissionInfo									m_AwayMissionInfo;
	
	//Current State
	public EAwayMissionStates								m_CurrentState;
	/// <summary>
	/// State to enter when the Captain's Log popup's OK button is tapped: PlanetaryBackground
	/// returns to the map and Mission starts the current node's challenge. It is reset to NONE once
	/// acted on, so a later tap does not repeat the transition.
	/// </summary>
	private EAwayMissionStates								m_NextState;

	//Mission Start
	public GameObject										m_AwayMissionPopUp;
	/// <summary>
	/// Planet image in whichever start, success or failure popup was built last. It is hidden when
	/// the popup shows an officer portrait instead of a planet.
	/// </summary>
	private GameObject										m_PlanetSprite;

	/// <summary>
	/// These labels are looked up again each time one of the three mission popups is created, so
	/// they always point into the newest popup.
	/// </summary>
	private UILabel 										m_AwayMissionTitle;
	private UILabel 										m_AwayMissionDescription;
	private UILabel 										m_AwayMissionPlanetName;

	//Data from previous episode
	private QuadrantSystemInfo								m_QuadrantSystemInfo;
	/// <summary>
	/// Location text and sprite code used when the mission was opened from the quadrant map; they
	/// are checked only when m_QuadrantSystemInfo is null.
	/// </summary>
	private string											m_QuadrantLabel;
	private string											m_QuadrantCode;
	/// <summary>
	/// Officer code used for the popup portrait when neither a quadrant system nor a quadrant label
	/// was given.
	/// </summary>
	private string											m_OfficerCode;
	/// <summary>
	/// Officer avatar whose image is cloned into the start or result popup. OnClickDelay uses it to
	/// switch that officer's story icons back on and resume the story.
	/// </summary>
	private Avatar											officer;

	/// <summary>
	/// Both colliders are compared by reference with raycast hits in Event_Handler_Callback. The
	/// reject collider is set only by the start popup, and the accept collider is overwritten by
	/// each popup that is built.
	/// </summary>
	private BoxCollider 									m_AwayMissionAcceptButtonCollider;
	private BoxCollider 									m_AwayMissionRejectButtonCollider;

	//Mission Info 
	public ChallengeStory									m_IntroStory;
	
	/// <summary>
	/// Root for the intro story scene, with m_Background and m_Avatar as children; the three are
	/// destroyed when the intro story completes and again in Destroy if still present.
	/// </summary>
	private GameObject										m_ChallengeRoot;
	private GameObject										m_Background;
	private GameObject										m_Avatar;
	
	/// <summary>
	/// Root of the planet map screen. It is hidden while a popup, dialogue or challenge is on
	/// screen and shown again when the map is refreshed.
	/// </summary>
	private GameObject										m_AwayMissionRoot;
	
	/// <summary>
	/// Copy of the selected officers passed to SetOfficersList. STORY_COMPLETE and Destroy restore
	/// or destroy these avatars, and a successful Destroy reports them in the completion event.
	/// </summary>
	private List<Avatar>									m_OfficerList;
	/// <summary>
	/// One "categoryCode-code" string per selected officer, in the same order as m_OfficerList;
	/// this is the character list handed to the intro story and to every challenge.
	/// </summary>
	private List<string>									m_OfficerCodesList;

	private GameObject										m_PlanetBackground;
	
	/// <summary>
	/// Maps each map node GameObject to its PlanetMapInfo. It is filled once when the map is first
	/// built and is looked up with the collider a tap hits.
	/// </summary>
	private Dictionary<GameObject, PlanetMapInfo>			m_MapNodeDictionary;
	/// <summary>
	/// Explored flag per node code. It starts false for every node, becomes true when the map is
	/// refreshed after a node is finished, and decides success both on the map and in Destroy.
	/// </summary>
	private Dictionary<string, bool>						m_MapNodeExplored;
	/// <summary>
	/// Node the player is currently playing. While the map is being built it is left on the last
	/// node that has parents, and it is replaced by whichever node is tapped.
	/// </summary>
	public PlanetMapInfo									m_CurrentNode;
	
	public GameObject										m_DescriptionPopUp;
	private BoxCollider										m_DescriptionPopAcceptButton;
	public Avatar											m_DescriptionCharacter;

	private StarManager										m_StarManager;
	/// <summary>
	/// Popup, ship and star field that exist only while the PlanetaryDialogue state is active; they
	/// are destroyed once the last dialogue line has been passed.
	/// </summary>
	private GameObject										m_PlanetaryDialoguePopUp;
	private GameObject										m_PlanetaryDialogueSpaceShip;

	/// <summary>
	/// Position in m_CurrentNode.planetaryDialogues. It is set to -1 before the first
	/// ShowNextDialogue, which increments it before use, so the first line shown is index 0.
	/// </summary>
	private int												m_PlanetaryDialogueIndex;

	//Timer
	private GameObject										m_IntroAnimBackground;
	/// <summary>
	/// Timer that closes the intro animation. The handler for EVENT_TIMER_DESTROYED compares
	/// against this reference, so other timers are ignored.
	/// </summary>
	private Timer											m_IntroAnimTimer;
	/// <summary>
	/// Set by OnClickDelay. When Destroy runs without success outside an episode, this flag picks
	/// the abort analytics event instead of the failure event.
	/// </summary>
	public bool												Abort	= false;


	/// <summary>
	/// Avatar placed in the planetary dialogue popup for the current line. It is destroyed
	/// (temporary INDIVIDUAL_AVATAR) or restored to its saved state before the next line's avatar
	/// is chosen.
	/// </summary>
	private Avatar 											m_DisplayAvatar;

	/// <summary>
	/// Takes either a quadrant system, a quadrant label with code, or an officer code as the
	/// mission's origin, and only the first one set is used by the popups. Touch is disabled at the
	/// start; inside an episode the start popup is skipped and the character selection screen opens
	/// immediately.
	/// </summary>
	public AwayMission(AwayMissionInfo _Info, QuadrantSystemInfo _QuadrantSystemInfo, string _QuadrantLabel, string _QuadrantCode, string _OfficerName)
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_TOUCH);
		m_AwayMissionInfo		= _Info;
		m_QuadrantSystemInfo	= _QuadrantSystemInfo;
		m_QuadrantLabel			= _QuadrantLabel;
		m_QuadrantCode			= _QuadrantCode;
		m_OfficerCode			= _OfficerName;
		// Clears the map's interaction state so map input does not act while the mission owns the
		// screen.
		Map.GetSharedInstance().m_state = Map.MMState.NONE;

		//Do not load bundle if the mission is from episode control
		if ( EpisodeControl.SharedInstance().GetCurrentEpisode() != null )
		{
			// The episode path creates the scene roots here, because
			// LoadAssetBundleAndStartAwayMission (the only other caller) is reached only through
			// the cutscene that the start popup triggers.
			IntializeAwayMission();
			UIController.GetSharedInstance().SetState(UIController.EUIState.AwayMissionCharacterSelectionScreen);
		}
		else
		{
			// Requests all seven bundles at once. StartAwayMissionStory and
			// LoadAssetBundleAndStartAwayMission later poll getBundle until the ones they need are
			// available.
			BundleDownloader.GetSharedInstance().loadBundle( BundleDownloader.BUNDLEID.STORIES, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG, null);

			//set challenge code of away mission to first time dilithium usage
			ChallengeControl.SharedInstance().setCurrentMissionCodeForDilithiumUsage(m_AwayMissionInfo.code, m_AwayMissionInfo.label, "AwayMission");

			//Set away mission popup
			CreateAwayMissionDescriptionPopUp();
		}
		
		// Registration happens after both branches, so the start popup's taps and the later events
		// reach Event_Handler_Callback whichever path was taken.
		RegisterEvents ();
	}
	
	
	/// <summary>
	/// Creates the node dictionaries, the m_OfficerCodesList that SetOfficersList fills, and the
	/// scene roots, and sets the state to CharacterSelect. It must run before SetOfficersList or
	/// any map state, because those use these objects without null checks.
	/// </summary>
	void IntializeAwayMission()
	{
		m_MapNodeDictionary			= new Dictionary<GameObject, PlanetMapInfo>();
		m_MapNodeExplored			= new Dictionary<string, bool>();
		m_CurrentState					= EAwayMissionStates.CharacterSelect;
		
		m_ChallengeRoot = new GameObject("ChallengeRoot");
		// Children inherit this scale. Background and Avatars also get a 6.25 by 6 local scale, so
		// their world scale is 6.25 × 6.25 = 39.0625 in x and 6 × 6 = 36 in y.
		m_ChallengeRoot.transform.localScale = new Vector3(6.25f,6f,1f);
		m_ChallengeRoot.transform.position    = new Vector3(0f,0f,0f);
		
		m_Background = new GameObject("Background");
		m_Background.transform.parent        = m_ChallengeRoot.transform;
		m_Background.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_Background.transform.localScale    = new Vector3 (6.25f, 6f, 1f);
		m_Background.transform.localScale    = new Vector3(6.25f, 6f, 1f);
		
		m_Avatar        = new GameObject("Avatars");
		m_Avatar.transform.parent    = m_ChallengeRoot.transform;
		m_Avatar.transform.localPosition	= new Vector3(0f, 0f, 0f);
		m_Avatar.transform.localScale    = new Vector3(6.25f, 6f, 1f);
		
		// Separate root for the planet map, not parented under ChallengeRoot, so it survives when
		// the intro story roots are destroyed.
		m_AwayMissionRoot	= new GameObject("AwayMissionRoot");
		m_AwayMissionRoot.transform.localScale	= new Vector3(9.5f, 9.5f, 1f);
		m_AwayMissionRoot.transform.position    = new Vector3(0f,0f,0f);
		m_OfficerCodesList	= new List<string>();
	}
	
	/// <summary>
	/// Coroutine started when the cutscene video finishes. It waits until this mission's challenge
	/// bundle and the stories bundle are loaded, builds the scene roots, then plays the intro title
	/// animation and starts a 5-second timer whose destruction opens character selection.
	/// </summary>
	public IEnumerator LoadAssetBundleAndStartAwayMission()
	{
		BundleDownloader.BUNDLEID bundleId = BundleDownloader.GetSharedInstance().getChallengeBundleFomeCode(m_AwayMissionInfo.code);

		// Polls once per frame by yielding null, so the coroutine resumes on the next frame until
		// both bundles report non-null.
		while (BundleDownloader.GetSharedInstance().getBundle(bundleId) == null || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.STORIES) == null)
		{
			Debug.Log("In while loop 8 bundle");
			yield return null;
		}
		
		IntializeAwayMission();
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		
		HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.NEW_MISSION);
		
		m_IntroAnimBackground =	Utility.instantiateGameObjectFormBundle(null, "Exploration/Prefabs/AwayMissionIntroAnim");
		// Parented under the first child of the NGUI camera, the same container that the popups
		// use, and put on the NGUI layer so that camera renders it.
		m_IntroAnimBackground.transform.parent = (UIController.camera_nui as Camera).transform.GetChild (0);
		m_IntroAnimBackground.transform.localScale = Vector3.one;
		m_IntroAnimBackground.transform.localPosition = Vector3.zero;
		m_IntroAnimBackground.layer = LayerMask.NameToLayer("NGUI");
		Debug.Log("m_AwayMissionInfo.code : "+m_AwayMissionInfo.code);
		SpriteRenderer backgroundRenderer = (m_IntroAnimBackground.transform.FindChild("PlanetBehind").GetComponent<SpriteRenderer>() as SpriteRenderer);
		// The intro's planet image is the sprite named after the mission code with "_1" appended,
		// taken from the challenge bundle chosen for that code; SetPlanetBackgroundImage loads the
		// same sprite for the map.
		backgroundRenderer.sprite = Utility.instantiateGameObjectFormBundle (BundleDownloader.GetSharedInstance ().getChallengeBundleFomeCode (m_AwayMissionInfo.code), m_AwayMissionInfo.code + "_1", 0, 1f);
		
		UILabel titleText = (m_IntroAnimBackground.transform.FindChild("Text-ProdigalSon").GetComponent<UILabel>() as UILabel);
		titleText.text = m_AwayMissionInfo.popupTitle.ToUpper();
		
		UILabel newEpisodeText = (m_IntroAnimBackground.transform.FindChild("Text-NewEpisode").GetComponent<UILabel>() as UILabel);			
		newEpisodeText.text = "AWAY MISSION";
		
		// Picks the animation variant for 4:3 screens. For example, 1024 / 768 = 1.3333 matches,
		// while 1920 / 1080 = 1.7778 falls to the default animation.
		if(Mathf.Approximately((float)Screen.width / Screen.height, 1.3333334f))
		{
			m_IntroAnimBackground.animation.Play(Const.EPISODE_START_ANIMATION_IPAD);
		}
		else
		{
			m_IntroAnimBackground.animation.Play(Const.EPISODE_START_ANIMATION);
		}
		// When this timer is destroyed, Event_Handler_Callback matches it by reference, removes
		// the intro animation and switches the UI to character selection.
		m_IntroAnimTimer = TimerController.SharedInstance().AddTimer(5f, Const.NOTIFICATION_TYPE.NONE, null);
		if(SoundManager.SharedInstance.isSFXEnable)
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipFlyingIn, 1f, false, 1);
		}
		
	}
	
	/// <summary>
	/// This class does not derive from MonoBehaviour, so its coroutines are run through
	/// MainDriver's StartExternalCoroutine.
	/// </summary>
	void StartAwayMission()
	{
		MainDriver.GetSharedInstance().StartExternalCoroutine(LoadAssetBundleAndStartAwayMission());
	}
	
	
	/// <summary>
	/// Builds the start popup that is shown outside episodes: title, start description, a location
	/// name with planet sprite or an officer portrait, and accept and reject buttons. It ends in
	/// the AwayMissionDescription state, which is the state that makes Event_Handler_Callback test
	/// taps against those two buttons.
	/// </summary>
	void CreateAwayMissionDescriptionPopUp()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_AwayMissionPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/StartEpisodePopup");

		// Registers a device back-button handler for this popup. Accepting clears all delegates
		// again in Event_Handler_Callback.
		EventDelegate event_OnClickAwayMissionBack = new EventDelegate(DeviceBackbutton.Instance, "OnClickAwayMissionBack");
		UIController.GetSharedInstance ().AddDeviceBackbuttondelegate (event_OnClickAwayMissionBack);
		
		m_AwayMissionPopUp.name	= "StartAwayMission";
		m_AwayMissionPopUp.transform.parent					= (UIController.camera_nui as Camera).transform.GetChild(0);
		m_AwayMissionPopUp.transform.localScale				= new Vector3(0.8f, 0.8f, 0.8f);
		
		m_AwayMissionPopUp.transform.localPosition = new Vector3(260f, 310f, 0f);
		m_AwayMissionTitle = (m_AwayMissionPopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>() as UILabel);
		m_AwayMissionDescription = (m_AwayMissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>() as UILabel);
		m_AwayMissionPlanetName = (m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>() as UILabel);
		m_PlanetSprite = m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").gameObject;
		m_PlanetSprite.SetActive(true);
		
		// The small planet atlas loaded here is unloaded again when a button on this popup or on
		// the result popup is tapped.
		ExplorationControl.SharedInstance ().LoadSmallPlanetAtlas ();
		m_PlanetSprite.GetComponent<UISprite> ().atlas = ExplorationControl.SharedInstance ().m_PlanetsSmallAtlas;
		
		m_AwayMissionTitle.text = m_AwayMissionInfo.popupTitle.ToUpper ();
		m_AwayMissionDescription.text = m_AwayMissionInfo.startDescription;
		
		
		// The origin fields are tried in order (quadrant system, then quadrant label, then officer
		// code), so a non-null system always wins even if the other fields are also set.
		if(m_QuadrantSystemInfo != null) // From Galaxy map
		{
			// Keeps the text after the first ':'. For example, "A:B" has IndexOf 1 and gives "B",
			// while a label with no ':' has IndexOf -1, so Substring(0) keeps the whole label.
			string sector = m_QuadrantSystemInfo.label.Substring(m_QuadrantSystemInfo.label.IndexOf(':')+1);
			m_AwayMissionPlanetName.text = sector.ToUpper();
			// Planet sprites in the small atlas are looked up by system code plus "_3"; an unknown
			// name leaves the sprite blank rather than throwing.
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantSystemInfo.code+"_3";
		}
		else if(m_QuadrantLabel != null && m_QuadrantLabel.CompareTo(string.Empty) != 0) //From Quadrant map
		{
			m_AwayMissionPlanetName.text = m_QuadrantLabel.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantCode+"_3";
		}
		else if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			// With an officer origin, the planet sprite is hidden and a copy of the officer's
			// avatar is shown in its place.
			m_PlanetSprite.SetActive(false);
			OfficerInfo info		= new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerCode));
			m_AwayMissionPlanetName.text	= info.label.ToUpper();
			
			officer					= Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			
			if(officer == null)
			{
				// When no avatar exists for the code, one is created on the map tile at row 31,
				// column 3.
				officer				= CharacterControl.SharedInstance().InitAvatar (Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)], EAvatarRole.OFFICER, m_OfficerCode, true);
			}
			// The officer's state is saved before it is switched to inactive on the NGUI layer,
			// and RestoreToPreviousState at the end puts the live avatar back. Only the cloned
			// GameObject stays in the popup.
			officer.SaveStateToHolder();
			officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			
			if(officer != null)
			{
				officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
				// Clones the avatar's GameObject, then removes the notification and quick-task
				// children and the collider, so the copy shows only the character and does not
				// catch taps.
				GameObject characterImage = GameObject.Instantiate(officer.GetAvatarGameObject()) as GameObject;
				characterImage.name = "AvatarImage";
				if( characterImage.transform.FindChild("NotificationIcon") != null)
				{
					GameObject.Destroy(characterImage.transform.FindChild("NotificationIcon").gameObject);
				}				
				if( characterImage.transform.FindChild("QuickTaskLoader") != null)
				{
					GameObject.Destroy(characterImage.transform.FindChild("QuickTaskLoader").gameObject);
				}
				characterImage.SetActive(true);
				GameObject.Destroy(characterImage.collider);
				characterImage.transform.GetComponentInChildren<MeshRenderer>().sortingLayerID = 5;
				characterImage.transform.parent = m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform;
				// The portrait takes the planet sprite's local position inside "Anchor - Left", so
				// it occupies the slot the hidden sprite would use.
				characterImage.transform.localPosition = m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").transform.localPosition;
				characterImage.transform.localScale = new Vector3(3.5f,3.5f,3.5f);
				if(ScreenResolution.g_bIsiPadResolution)
				{
					characterImage.transform.localScale = new Vector3(3.5f,3.25f,3.5f);
				}
			}
			officer.RestoreToPreviousState();
		}
		
		
		
		
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		
		
		// Layout adjustments applied when ScreenResolution.g_bIsiPadResolution is set: the anchors
		// are squashed to 0.8 in y and moved to fixed positions.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_AwayMissionPopUp.transform.localPosition			= new Vector3(260f, 335f, 0f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			
			m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform.localScale		= new Vector3(1f, 0.8f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Right").transform.localScale		= new Vector3(1f, 0.8f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Top").transform.localScale			= new Vector3(1f, 0.8f, 1f);
			
			m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform.localPosition		= new Vector3(-1078.94f, -330f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Right").transform.localPosition	= new Vector3(430.0597f, -330f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Top").transform.localPosition		= new Vector3(-325.9f, 30f, 1f);
		}
		
		
		m_AwayMissionAcceptButtonCollider = m_AwayMissionPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		m_AwayMissionRejectButtonCollider = m_AwayMissionPopUp.transform.FindChild("Anchor - Right/btn_Reject").GetComponent<BoxCollider>();
		
		// Switches taps to the accept and reject button checks. It is set directly rather than
		// through SetState, so OnStateChange does not run.
		m_CurrentState	= EAwayMissionStates.AwayMissionDescription;
		
	}
	
	/// <summary>
	/// Builds the failure popup with the same location or portrait logic as the start popup but
	/// with the failure text and only an accept button. It sets the AwayMissionComplete state,
	/// whose accept tap returns to the map or main menu and stops the mission. The officer-training
	/// hint is shown here.
	/// </summary>
	public void CreateAwayMissionFailurePopup()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1);
		HintLoopManager.GetSharedInstance().ShowHintType( EHintLoopType.TRAIN_OFFICER );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_AwayMissionPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/MissionFailurePopUp");
		m_AwayMissionPopUp.name	= "AwayMissionFail";
		m_AwayMissionPopUp.transform.parent					= (UIController.camera_nui as Camera).transform.GetChild(0);
		m_AwayMissionPopUp.transform.localPosition			= new Vector3(0f, 0f, 0f);
		m_AwayMissionPopUp.transform.localScale				= new Vector3(0.8f, 0.8f, 0.8f);
		
		m_AwayMissionTitle = (m_AwayMissionPopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>() as UILabel);
		m_AwayMissionDescription = (m_AwayMissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>() as UILabel);
		m_AwayMissionPlanetName = (m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>() as UILabel);
		m_PlanetSprite = m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").gameObject;
		m_PlanetSprite.SetActive(true);
		
		ExplorationControl.SharedInstance ().LoadSmallPlanetAtlas ();
		m_PlanetSprite.GetComponent<UISprite> ().atlas = ExplorationControl.SharedInstance ().m_PlanetsSmallAtlas;
		
		m_AwayMissionTitle.text = m_AwayMissionInfo.popupTitle.ToUpper ();
		m_AwayMissionDescription.text = m_AwayMissionInfo.failureDescription;
		
		if(m_QuadrantSystemInfo != null) // From Galaxy map
		{
			string sector = m_QuadrantSystemInfo.label.Substring(m_QuadrantSystemInfo.label.IndexOf(':')+1);
			m_AwayMissionPlanetName.text = sector.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantSystemInfo.code+"_3";
		}
		else if(m_QuadrantLabel != null && m_QuadrantLabel.CompareTo(string.Empty) != 0) //From Quadrant map
		{
			m_AwayMissionPlanetName.text = m_QuadrantLabel.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantCode+"_3";
		}
		else if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			m_PlanetSprite.SetActive(false);
			OfficerInfo info						= new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerCode));
			m_AwayMissionPlanetName.text 			= info.label.ToUpper();
			
			officer									= Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			if(officer == null)
			{
				officer								= CharacterControl.SharedInstance().InitAvatar (Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)], EAvatarRole.OFFICER, m_OfficerCode, true);
			}
			officer.SaveStateToHolder();
			officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			
			if(officer != null)
			{
				officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
				GameObject characterImage = GameObject.Instantiate(officer.GetAvatarGameObject()) as GameObject;
				characterImage.name = "AvatarImage";
				characterImage.SetActive(true);
				
				if( characterImage.transform.FindChild("NotificationIcon") != null)
				{
					GameObject.Destroy(characterImage.transform.FindChild("NotificationIcon").gameObject);
				}				
				if( characterImage.transform.FindChild("QuickTaskLoader") != null)
				{
					GameObject.Destroy(characterImage.transform.FindChild("QuickTaskLoader").gameObject);
				}
				
				GameObject.Destroy(characterImage.collider);
				characterImage.transform.GetComponentInChildren<MeshRenderer>().sortingLayerID = 5;
				characterImage.transform.parent = m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform;
				characterImage.transform.localPosition = m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").transform.localPosition;
				characterImage.transform.localScale = new Vector3(3.5f,3.5f,3.5f);
				if(ScreenResolution.g_bIsiPadResolution)
				{
					characterImage.transform.localScale = new Vector3(3.5f,3.25f,3.5f);
				}
			}
			officer.RestoreToPreviousState();
		}
		
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_AwayMissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform.localScale		= new Vector3(1f, 0.8f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Right").transform.localScale		= new Vector3(1f, 0.8f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Top").transform.localScale			= new Vector3(1f, 0.8f, 1f);
			
			m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform.localPosition		= new Vector3(-768.4955f, 0f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Right").transform.localPosition	= new Vector3(766.436f, 0f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Top").transform.localPosition		= new Vector3(0f, 360f, 1f);
		}
		
		m_AwayMissionAcceptButtonCollider = m_AwayMissionPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		
		// Set directly without OnStateChange, so the next tap is tested only against
		// m_AwayMissionAcceptButtonCollider.
		m_CurrentState	= EAwayMissionStates.AwayMissionComplete;
		
		// Drops every registered UI delegate, including the back-button handler added by the start
		// popup.
		UIController.GetSharedInstance ().ClearAlldelegates ();
	}
	
	/// <summary>
	/// Builds the success popup shown outside episodes once every required map node is explored. It
	/// has the same layout logic as the failure popup, with the success text drawn in a fixed
	/// light-blue colour and the share button hidden, and it also ends in AwayMissionComplete.
	/// </summary>
	public void CreateAwayMissionSuccessPopup()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_AwayMissionPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/MissionSuccessPopUp");
		m_AwayMissionPopUp.name	= "AwayMissionFail";
		m_AwayMissionPopUp.transform.parent					= (UIController.camera_nui as Camera).transform.GetChild(0);
		m_AwayMissionPopUp.transform.localPosition			= Vector3.zero;
		m_AwayMissionPopUp.transform.localScale				= new Vector3(0.8f, 0.8f, 0.8f);
		
		m_AwayMissionTitle = (m_AwayMissionPopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>() as UILabel);
		m_AwayMissionDescription = (m_AwayMissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>() as UILabel);
		m_AwayMissionPlanetName = (m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>() as UILabel);
		m_PlanetSprite = m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").gameObject;
		m_PlanetSprite.SetActive(true);
		
		ExplorationControl.SharedInstance ().LoadSmallPlanetAtlas ();
		m_PlanetSprite.GetComponent<UISprite> ().atlas = ExplorationControl.SharedInstance ().m_PlanetsSmallAtlas;
		
		m_AwayMissionTitle.text = m_AwayMissionInfo.popupTitle.ToUpper ();
		m_AwayMissionDescription.text = m_AwayMissionInfo.successDescription;
		m_AwayMissionDescription.color = new Color32 (56, 194, 255, 255);
		
		
		if(m_QuadrantSystemInfo != null) // From Galaxy map
		{
			string sector = m_QuadrantSystemInfo.label.Substring(m_QuadrantSystemInfo.label.IndexOf(':')+1);
			m_AwayMissionPlanetName.text = sector.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantSystemInfo.code+"_3";
		}
		else if(m_QuadrantLabel != null && m_QuadrantLabel.CompareTo(string.Empty) != 0) //From Quadrant map
		{
			m_AwayMissionPlanetName.text = m_QuadrantLabel.ToUpper();
			m_PlanetSprite.GetComponent<UISprite>().spriteName = m_QuadrantCode+"_3";
		}
		else if(m_OfficerCode != null && m_OfficerCode.CompareTo(string.Empty) != 0)
		{
			m_PlanetSprite.SetActive(false);
			OfficerInfo info						= new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(m_OfficerCode));
			m_AwayMissionPlanetName.text			= info.label.ToUpper();
			
			officer									= Avatar.GetAvatarByOfficerCode(m_OfficerCode);
			if(officer == null)
			{
				officer								= CharacterControl.SharedInstance().InitAvatar (Map.m_pszTileArray[Map.getIndexfromRowandColumn(31, 3)], EAvatarRole.OFFICER, m_OfficerCode, true);
			}
			officer.SaveStateToHolder();
			officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			
			if(officer != null)
			{
				officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
				GameObject characterImage = GameObject.Instantiate(officer.GetAvatarGameObject()) as GameObject;
				characterImage.name = "AvatarImage";
				if( characterImage.transform.FindChild("NotificationIcon") != null)
				{
					GameObject.Destroy(characterImage.transform.FindChild("NotificationIcon").gameObject);
				}				
				if( characterImage.transform.FindChild("QuickTaskLoader") != null)
				{
					GameObject.Destroy(characterImage.transform.FindChild("QuickTaskLoader").gameObject);
				}
				characterImage.SetActive(true);
				GameObject.Destroy(characterImage.collider);
				characterImage.transform.GetComponentInChildren<MeshRenderer>().sortingLayerID = 5;
				characterImage.transform.parent = m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform;
				characterImage.transform.localPosition = m_AwayMissionPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").transform.localPosition;
				characterImage.transform.localScale = new Vector3(3.5f,3.5f,3.5f);
				if(ScreenResolution.g_bIsiPadResolution)
				{
					characterImage.transform.localScale = new Vector3(3.5f,3.25f,3.5f);
				}
			}
			officer.RestoreToPreviousState();
		}
		
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_AwayMissionPopUp.transform.localPosition			= new Vector3(0f, 35f, 0f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			// The description's collider is moved and resized so the draggable text area matches
			// the squashed layout under ScreenResolution.g_bIsiPadResolution.
			m_AwayMissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<BoxCollider>().transform.localPosition = new Vector3(-220f ,-35f+13f , 0f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<BoxCollider>().size = new Vector3(830 ,500f ,1f );
			
			m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform.localScale		= new Vector3(1f, 0.8f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Right").transform.localScale		= new Vector3(1f, 0.8f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Top").transform.localScale			= new Vector3(1f, 0.8f, 1f);
			
			m_AwayMissionPopUp.transform.FindChild("Anchor - Left").transform.localPosition		= new Vector3(-768f, 0f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Right").transform.localPosition	= new Vector3(766f, 0f, 1f);
			m_AwayMissionPopUp.transform.FindChild("Anchor - Top").transform.localPosition		= new Vector3(0f, 360f, 1f);
		}
		
		m_AwayMissionAcceptButtonCollider = m_AwayMissionPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		// Disable the share button
		m_AwayMissionPopUp.transform.FindChild("Anchor - Right/btn_Share").gameObject.SetActive(false);
		
		m_CurrentState	= EAwayMissionStates.AwayMissionComplete;
	}
	
	/// <summary>
	/// Tears the mission down and reports its result with EVENT_AWAY_MISSION_COMPLETED. Success
	/// requires a non-empty explored map in which every node that is not optional was explored. The
	/// method also releases bundles (outside episodes), restores or destroys officer avatars, stops
	/// any running challenge, destroys the scene roots, fires matching assignment events and logs
	/// analytics.
	/// </summary>
	public void Destroy()
	{
		UnRegisterEvents();

		//Clear State and Bundle only if it is not from episode
		if ( EpisodeControl.SharedInstance().GetCurrentEpisode() == null )
		{
			// Outside episodes this clears the per-mission dilithium record and releases the
			// bundles that the constructor requested.
			SessionManager.SharedInstance().saveDilithiumUsedForMissions(null);
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.STORIES, true);
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, false);
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG, true);
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG, true);
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG, true);
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG, true);
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG, true);
		}
		
		
		bool success;
		
		// A mission that never built its map, for example one aborted from the start popup or left
		// during character selection, has no explored entries and counts as failed.
		if(m_MapNodeExplored == null || (m_MapNodeExplored != null && m_MapNodeExplored.Keys.Count == 0))
		{
			success = false;	
		}
		else
		{
			success = true;
		}

		if(m_MapNodeExplored != null)
		{
			foreach(GameObject node in m_MapNodeDictionary.Keys)
			{
				// Optional nodes are marked explored first, so only unexplored required nodes can
				// turn success false in the loop below.
				if(m_MapNodeDictionary[node].isOptional)
				{
					m_MapNodeExplored[m_MapNodeDictionary[node].code] = true;
				}
			}
			
			foreach(string exploredNode in m_MapNodeExplored.Keys)
			{
				if(!m_MapNodeExplored[exploredNode])
				{
					success = false;
				}
			}
		}

		
		if(m_OfficerList != null)
		{
			// VIP officers that are not the avatar of any entry in OfficerStoryControl's story
			// list are destroyed and skipped. The other officers are restored to their saved
			// state, but only when the mission is still in CharacterSelect.
			foreach(Avatar officer in m_OfficerList)
			{
				if(officer.GetVip())
				{
					bool destroy = true;
					for(int i=0; i<OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
					{
						if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == officer)
						{
							destroy = false;
							break;
						}
					}
					
					if(destroy)
					{
						officer.Destroy();
						continue;
					}
				}

				if(m_CurrentState == EAwayMissionStates.CharacterSelect)
					officer.RestoreToPreviousState();
				
			}
		}
		
		// Stops a challenge that is still running, for example when the mission is stopped
		// mid-challenge.
		if(ChallengeControl.SharedInstance().GetCurrentChallenge() != null)
		{
			ChallengeControl.SharedInstance().StopChallenge();
		}
		
		
		
		if(m_ChallengeRoot != null)
		{
			GameObject.Destroy(m_ChallengeRoot);
		}

		if(m_Background != null)
		{
			GameObject.Destroy(m_Background);
		}
		
		if(m_Avatar != null)
		{
			GameObject.Destroy(m_Avatar);
		}
		
		if(m_PlanetBackground != null)
		{
			GameObject.Destroy(m_PlanetBackground);
		}
		
		if(m_AwayMissionRoot != null)
		{
			GameObject.Destroy(m_AwayMissionRoot);
		}
		
		if(success)
		{
			// The success payload carries the mission info, the officer list and, when one is
			// created, a reward avatar.
			Hashtable _data = new Hashtable();
			_data.Add("AwayMission", m_AwayMissionInfo);
			_data.Add("Success", true);
			_data.Add("Officers", m_OfficerList);
			
			//Check if new officer reward is given and Officer doesn't exist 
			if(m_AwayMissionInfo.officerReward.StartsWith("oc110") &&
			   Avatar.GetAvatarByOfficerCode(m_AwayMissionInfo.officerReward) == null)
			{
				// A reward is created only when the reward code starts with "oc110" and no avatar
				// with that exact code exists yet, so a reward officer the player already owns is
				// not created again.
				_data.Add("Reward", CharacterControl.SharedInstance().InitAvatar(m_AwayMissionInfo.officerReward, true));
			}
			
			// Every assignment whose action type is away mission and whose entity code equals this
			// mission's code gets its own event, carrying its list index under "Index".
			for(int i=0; i<UIController.GetSharedInstance().m_pszAssignmentsData.Count; i++)
			{
				if(UIController.GetSharedInstance ().m_pszAssignmentsData[i].entities.actionType == AssignmentManager.ASSIGNMENT_TYPE.A_AWAYMISSION
				   && UIController.GetSharedInstance ().m_pszAssignmentsData[i].entities.code == m_AwayMissionInfo.code)
				{
					Hashtable hashData = new Hashtable();

					hashData.Add("AwayMission", m_AwayMissionInfo);
					hashData.Add("Code", UIController.GetSharedInstance().m_pszAssignmentsData[i].code);
					hashData.Add("Assignment", UIController.GetSharedInstance().m_pszAssignmentsData[i]);
					hashData.Add("Index", i);
					EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_ASSIGNMENT_ACTIONTYPE_AWAYMISSION, hashData);
				}
			}

			//Analytics log event
			if ( EpisodeControl.SharedInstance().GetCurrentEpisode() == null )
			{
				// Analytics are logged only outside episodes; episode missions report through the
				// completion event alone.
				Hashtable _awayMissionSuccess = new Hashtable();
				_awayMissionSuccess.Add("Item_name", m_AwayMissionInfo.label);
				_awayMissionSuccess.Add("Item_code", m_AwayMissionInfo.code);
				_awayMissionSuccess.Add("Category",  m_AwayMissionInfo.categoryCode);
				_awayMissionSuccess.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Awaymission_Success", _awayMissionSuccess);
			}

			EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_AWAY_MISSION_COMPLETED, _data);
		}
		
		else
		{
			// Failure and abort both show the officer-training hint and send the completion event
			// with Success false. Only the analytics event name differs, chosen by Abort.
			HintLoopManager.GetSharedInstance().ShowHintType( EHintLoopType.TRAIN_OFFICER );

			//Analytics log event
			if ( EpisodeControl.SharedInstance().GetCurrentEpisode() == null && !Abort)
			{
				Hashtable _awayMissionFail = new Hashtable();
				_awayMissionFail.Add("Item_name", m_AwayMissionInfo.label);
				_awayMissionFail.Add("Item_code", m_AwayMissionInfo.code);
				_awayMissionFail.Add("Category",  m_AwayMissionInfo.categoryCode);
				_awayMissionFail.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Awaymission_Failed", _awayMissionFail);
			}
			else if ( EpisodeControl.SharedInstance().GetCurrentEpisode() == null && Abort)
			{
				Hashtable _awayMissionAbort = new Hashtable();
				_awayMissionAbort.Add("Item_name", m_AwayMissionInfo.label);
				_awayMissionAbort.Add("Item_code", m_AwayMissionInfo.code);
				_awayMissionAbort.Add("Category",  m_AwayMissionInfo.categoryCode);
				_awayMissionAbort.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Awaymission_Abort", _awayMissionAbort);
			}


			Hashtable _data = new Hashtable();
			_data.Add("AwayMission", m_AwayMissionInfo);
			_data.Add("Success", false);
			EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_AWAY_MISSION_COMPLETED, _data);
		}
	}
	
	/// <summary>
	/// Returns the live mission info. CreateDescriptionPopUp adds node rewards into its income
	/// outside episodes, so callers see the accumulated total.
	/// </summary>
	public AwayMissionInfo GetAwayMissionInfo()
	{
		return m_AwayMissionInfo;
	}
	
	/// <summary>
	/// Copies the list so later changes by the caller do not affect the mission. It rebuilds the
	/// code list as "categoryCode-code" per officer; for example category "c" with code "d" gives
	/// "c-d". This must run after IntializeAwayMission, which creates m_OfficerCodesList.
	/// </summary>
	public void SetOfficersList(List<Avatar> _OfficersList)
	{
		m_OfficerList	= new List<Avatar> (_OfficersList);
		
		m_OfficerCodesList.Clear();
		for(int i=0; i<m_OfficerList.Count; i++)
		{
			m_OfficerCodesList.Add(m_OfficerList[i].GetOfficerInfo().categoryCode+"-"+m_OfficerList[i].GetOfficerInfo().code);
		}
	}
	
	/// <summary>
	/// Loads this mission's challenge bundle and, once it is available, puts its code + "_1" sprite
	/// on m_PlanetBackground. A SpriteRenderer is added the first time and reused on each later
	/// refresh of the map.
	/// </summary>
	public IEnumerator SetPlanetBackgroundImage()
	{
		BundleDownloader.BUNDLEID bundleId = BundleDownloader.GetSharedInstance().getChallengeBundleFomeCode(m_AwayMissionInfo.code);
		BundleDownloader.GetSharedInstance().loadBundle(bundleId, null);
		
		while (BundleDownloader.GetSharedInstance().getBundle(bundleId) == null)
		{
			Debug.Log("In while loop 9 Bundle");
			yield return null;
		}
		
		SpriteRenderer backgroundRenderer = null;
		
		// The SpriteRenderer is added only when the background exists and lacks one; otherwise the
		// existing renderer is fetched.
		if(m_PlanetBackground != null && m_PlanetBackground.GetComponent<SpriteRenderer>() == null)
		{
			backgroundRenderer = m_PlanetBackground.AddComponent<SpriteRenderer>();
		}
		else
		{
			backgroundRenderer = m_PlanetBackground.GetComponent<SpriteRenderer>();
		}
		
		backgroundRenderer.sprite = Utility.instantiateGameObjectFormBundle (bundleId, m_AwayMissionInfo.code + "_1", 0, 1f);
	}
	
	/// <summary>
	/// Runs when the state becomes StartStory. It waits for all seven bundles, builds the intro
	/// ChallengeStory over the three scene roots with the selected officers' codes, and loads every
	/// story in the mission's story file whose id equals the mission's storyId. Completion arrives
	/// later as EVENT_STORY_COMPLETE with null data.
	/// </summary>
	public IEnumerator StartAwayMissionStory()
	{ 
		BundleDownloader.GetSharedInstance().loadBundle( BundleDownloader.BUNDLEID.STORIES, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG, null);
		
		while (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW) == null
		       || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.STORIES) == null
		       || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG) == null
		       || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG) == null
		       || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG) == null
		       || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG) == null
		       || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG) == null)
		{
			Debug.Log("In while loop 9 bundle");
			yield return null;
		}
		
		// Copies the officer codes so the story cannot change the list that later challenges use.
		List<string> challengeCharacters	= new List<string>(m_OfficerCodesList);
		
		
		m_IntroStory									= new ChallengeStory(m_ChallengeRoot, m_Avatar, m_Background, challengeCharacters, null);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		
		// The story file is looked up under "Parse" followed by the story file name, and every
		// matching entry is loaded in file order.
		StoryFile story 								= new StoryFile(HashTableRetrieval.GetHashTableFromStringCode("Parse" + m_AwayMissionInfo.story.storyFile));
		for(int i=0; i<story.Stories.Count; i++)
		{
			if(story.Stories[i].story_id == m_AwayMissionInfo.storyId)
			{
				m_IntroStory.LoadBackgroundAndCharacters(story.Stories[i]);
			}
		}
		// While the back-button tutorial popup is open, the speech bubbles that were just created
		// are removed.
		if(PopUp.g_BackBtnTutorialPopupExists)
		{
			DestroySpeechBubble();
		}
		
	}
	
	/// <summary>
	/// Calls OnStateChange only when the state actually changes, so setting the current state again
	/// does not rebuild the screen or restart coroutines.
	/// </summary>
	public void SetState(EAwayMissionStates _State)
	{
		if(_State != m_CurrentState)
		{
			m_CurrentState = _State;
			OnStateChange();
		}
	}
	
	/// <summary>
	/// Builds the screen for the state just entered. StartStory starts the story coroutine;
	/// PlanetaryBackground builds the node map the first time and refreshes it on later entries;
	/// PlanetaryDialogue sets up the ship, star field and dialogue popup; Mission needs no setup
	/// here.
	/// </summary>
	private void OnStateChange()
	{
		// Reset on every transition; PlanetaryDialogue narrows it to 760 below, and the next state
		// change widens it again.
		Camera.main.orthographicSize = 2760f;
		switch(m_CurrentState)
		{
		case EAwayMissionStates.StartStory:
		{
			MainDriver.GetSharedInstance().StartExternalCoroutine(StartAwayMissionStory());
			break;
		}
			
		case EAwayMissionStates.PlanetaryBackground:
		{
			// First entry: m_PlanetBackground does not exist yet, so the whole map is built. Any
			// later entry takes the else branch, which marks the current node explored.
			if(m_PlanetBackground == null)
			{
				if(MainDriver.g_bIsShipTutorialRunning)
				{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
				}
				// Sized and placed differently when ScreenResolution.g_bIsiPadResolution is set.
				m_PlanetBackground	= new GameObject("PlanetBackground");
				
				m_PlanetBackground.transform.parent				= m_AwayMissionRoot.transform;
				
				if(ScreenResolution.g_bIsiPadResolution)
				{
					m_PlanetBackground.transform.localScale		= new Vector3(4.3f, 4.3f, 4.3f);
					m_PlanetBackground.transform.localPosition	= new Vector3(-240f, 36f ,0f);
				}
				else
				{
					m_PlanetBackground.transform.localScale			= new Vector3(4f, 4f, 4f);
					m_PlanetBackground.transform.localPosition		= new Vector3(-160f, 75f, 0f);
				}
				m_PlanetBackground.layer						= LayerMask.NameToLayer("Default");
				MainDriver.GetSharedInstance().StartExternalCoroutine(SetPlanetBackgroundImage());
				SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_AwayMissionBackgroundCutScene1,true,false);
				if(MainDriver.g_bIsShipTutorialRunning)
				{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
				}
				// One node per planetMap entry, each with an unexplored sprite and a BoxCollider
				// so taps can hit it. Nodes are added to both dictionaries keyed as described on
				// those fields.
				for(int i=0; i<m_AwayMissionInfo.planetMap.Count; i++)
				{
					PlanetMapInfo Map	= m_AwayMissionInfo.planetMap[i];
					
					GameObject node		= new GameObject(Map.code);
					node.transform.parent	= m_PlanetBackground.transform;
					node.transform.localScale	= Vector3.one/4f;
					node.transform.localPosition	= Vector3.zero;
					node.layer			= LayerMask.NameToLayer("Default");
					
					SpriteRenderer sprite = node.AddComponent<SpriteRenderer>();

					sprite.sprite		= Resources.Load<Sprite>("UI/Images/PlanetMapNodeUnexplored");
					sprite.sortingOrder = 1;
					
					
					// The node is first placed at the main camera's viewport origin, then its
					// local position is offset by the grid cell. For example, grid (2, 3) adds 2 ×
					// 125 / 4 = 62.5 in x and 3 × 110 / 4 = 82.5 in y; when
					// ScreenResolution.g_bIsiPadResolution is set, a further 61 and 8 are
					// subtracted.
					node.transform.position	= Camera.main.ViewportToWorldPoint(Vector3.zero);
					
					Vector3 position	= node.transform.localPosition;
					if(ScreenResolution.g_bIsiPadResolution)
					{
						position.x			+= Map.grid.x*125f/4f - 61;
						position.y			+= Map.grid.y*110f/4f - 8;		
						position.z			= 0;
					}
					else
					{
						position.x			+= Map.grid.x*125f/4f;
						position.y			+= Map.grid.y*110f/4f;		
						position.z			= 0;
					}
					node.transform.localPosition	= position;
					
					node.AddComponent<BoxCollider>();
					
					// Add throws on a duplicate key, so node codes must be unique within
					// planetMap.
					m_MapNodeDictionary.Add(node, Map);
					m_MapNodeExplored.Add(Map.code, false);
					
					// Nodes with parents start hidden and get connector lines to each parent; the
					// map refresh shows them once all their parents are explored. Nodes without
					// parents are visible at once and pulse with the node animation.
					if(Map.parentNode.Count > 0)
					{
						node.SetActive(false);
						
						m_CurrentNode				= Map;
						GameObject connectionParent	= new GameObject("Connections");
						connectionParent.transform.parent	= node.transform;
						connectionParent.transform.localPosition	= Vector3.zero;
						connectionParent.transform.localScale		= new Vector3(11f, 7f, 1f);
						
						Sprite lineSprite					= Resources.Load<Sprite>("Common/Images/Ship/White");
						for(int j=0; j<m_AwayMissionInfo.planetMap[i].parentNode.Count; j++)
						{
							// Parents are found by name under the background, so each parent must
							// appear earlier in planetMap than its children; otherwise FindChild
							// returns null and reading position throws.
							Vector3 endPos				= m_PlanetBackground.transform.FindChild(m_AwayMissionInfo.planetMap[i].parentNode[j].code).position;
							position					= node.transform.position;
							// Lines start 22 units from the child toward the parent, and both ends
							// sit at z -5 so they are drawn in front of the nodes.
							position					= Vector3.MoveTowards(position, endPos, 22f);
							endPos.z					= -5f;
							position.z					= -5f;
							
							// Lays sprite segments from the child toward the parent, advancing 1.5
							// times a segment's world height each time. The loop always places at
							// least one segment and stops once the end is within 20 units of the
							// parent.
							do{
								GameObject connection		= new GameObject("Line");
								connection.AddComponent<SpriteRenderer>().sprite		= lineSprite;
								connection.transform.parent						= connectionParent.transform;
								connection.transform.localScale					= Vector3.one;				
								
								position				 						= Vector3.MoveTowards(position, endPos, connection.transform.lossyScale.y*1.5f);
								connection.transform.localPosition				= connectionParent.transform.InverseTransformPoint(position);
								
								float y =  position.y - endPos.y;
								float x =  position.x - endPos.x;
								// Atan2 gives the angle from the parent to the segment in radians,
								// 57.295776 (180/π) converts it to degrees, and subtracting 90
								// turns the sprite's local y axis along the line.
								connection.transform.rotation					= Quaternion.Euler(new Vector3(0, 0,((Mathf.Atan2(y, x))*57.295776f)-90));
							}while(Vector3.Distance(endPos, position) > 20f);
						}
					}
					else
					{
						node.gameObject.AddComponent<Animation>();
						node.animation.AddClip(Resources.Load<AnimationClip>("Exploration/Animations/AwayMissionNodeAnim"), "AwayMissionNodeAnim");
						node.animation.Play("AwayMissionNodeAnim");
					}
				}
				// The map root's scale and position are applied after the nodes are laid out, with
				// alternate values when ScreenResolution.g_bIsiPadResolution is set.
				m_AwayMissionRoot.transform.localScale = Const.AWAYMISSION_ROOT_SCALE;
				if(ScreenResolution.g_bIsiPadResolution)
				{
					m_AwayMissionRoot.transform.localScale = Const.AWAYMISSION_ROOT_SCALE_IPAD;
					m_AwayMissionRoot.transform.localPosition = Const.AWAYMISSION_ROOT_POSITION_IPAD;
				}
			}
			else
			{
				// Refresh path, reached after a node's log popup or challenge: the background
				// sprite is reloaded, the map is shown again and the current node is marked
				// explored.
				MainDriver.GetSharedInstance().StartExternalCoroutine(SetPlanetBackgroundImage());
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
				m_AwayMissionRoot.SetActive(true);
				
				m_MapNodeExplored[m_CurrentNode.code]	= true;
				
				// Explored nodes get the explored sprite at full alpha and lose their pulse
				// animation.
				foreach(GameObject node in m_MapNodeDictionary.Keys)
				{
					if(m_MapNodeExplored[m_MapNodeDictionary[node].code])
					{
						GameObject.Destroy(node.animation);
						node.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/Images/PlanetMapNodeExplored");
						Color white = node.GetComponent<SpriteRenderer>().color;
						white.a = 1.0f;
						node.GetComponent<SpriteRenderer>().color = white;
					}
					
					// A node becomes visible only when every parent is explored; nodes without
					// parents stay active. Visible nodes still showing the unexplored sprite get
					// the pulse animation.
					bool active = true;
					if(m_MapNodeDictionary[node].parentNode.Count > 0)
					{

						for(int i=0; i<m_MapNodeDictionary[node].parentNode.Count; i++)
						{
							PlanetMapInfo parentInfo	= m_MapNodeDictionary[node].parentNode[i];
							if(!m_MapNodeExplored[parentInfo.code])
							{
								active	= false;
							}
						}
					}
					
					if(active)
					{
						node.gameObject.SetActive(true);
						if( (node.GetComponent<SpriteRenderer>().sprite  as Sprite).name == "PlanetMapNodeUnexplored" )
						{
							node.gameObject.AddComponent<Animation>();
							node.animation.AddClip(Resources.Load<AnimationClip>("Exploration/Animations/AwayMissionNodeAnim"), "AwayMissionNodeAnim");
							node.animation.Play("AwayMissionNodeAnim");
						}
					}
				}
				// Finished when every node that is not optional is explored. The map is then
				// destroyed and either the success popup is built or, inside an episode, the
				// mission is stopped directly.
				bool success	= true;
				foreach(GameObject node in m_MapNodeDictionary.Keys)
				{
					if(!m_MapNodeDictionary[node].isOptional && !m_MapNodeExplored[m_MapNodeDictionary[node].code])
					{
						success	= false;
					}
				}
				
				if(success)
				{
					if(m_PlanetBackground != null)
					{
						GameObject.Destroy(m_PlanetBackground);
					}
					
					//Open Success pop up
					if ( EpisodeControl.SharedInstance().GetCurrentEpisode() == null )
					{
						CreateAwayMissionSuccessPopup();
					}
					else
					{
						AwayMissionControl.SharedInstance().StopAwayMission();
					}
					
				}
			}
			break;
		}
			
		case EAwayMissionStates.Mission:
		{
			break;
		}
			
		// Hides the map and narrows the camera, then shows the player's ship at screen centre, 25
		// units in front of the camera, over a new StarManager, under the dialogue popup.
		case EAwayMissionStates.PlanetaryDialogue:
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
			m_AwayMissionRoot.SetActive(false);
			Camera.main.orthographicSize = 760f;
			m_StarManager	= new StarManager();
			// The ship prefab is chosen by comparing the saved ship code with the three ship code
			// constants.
			string shipCode = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["shipCode"].ToString();
			if(shipCode.CompareTo(Const.SHIP_TOS_CODE) == 0)
			{
				m_PlanetaryDialogueSpaceShip = Utility.instantiateGameObjectFormBundle(null, "MiniGame/Prefabs/SpaceShip/SpaceShip_TOS");
				
			}
			else if(shipCode.CompareTo(Const.SHIP_TNG_CODE) == 0)
			{
				m_PlanetaryDialogueSpaceShip = Utility.instantiateGameObjectFormBundle(null, "MiniGame/Prefabs/SpaceShip/SpaceShip_TNG");
			}
			else if(shipCode.CompareTo(Const.SHIP_USS_CODE) == 0)
			{
				m_PlanetaryDialogueSpaceShip = Utility.instantiateGameObjectFormBundle(null, "MiniGame/Prefabs/SpaceShip/SpaceShip_Voyager");
			}
			
			m_PlanetaryDialogueSpaceShip.transform.localScale						= new Vector3(6f, 5.5f, 10f);
			m_PlanetaryDialogueSpaceShip.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 25f));
			m_PlanetaryDialogueSpaceShip.name										= "PlanetaryDialogueSpaceShip";
			
			
			// The dialogue popup is loaded from Resources, not from a bundle, and is destroyed
			// when the last line has been passed.
			m_PlanetaryDialoguePopUp	= GameObject.Instantiate(Resources.Load<GameObject>("UI/Prefabs/PopUps/PlanetaryDialoguePopUp")) as GameObject;
			m_PlanetaryDialoguePopUp.transform.parent					= (UIController.camera_nui as Camera).transform.GetChild(0);
			m_PlanetaryDialoguePopUp.transform.localScale			= new Vector3(0.8f, 0.8f, 0.8f);
			m_PlanetaryDialoguePopUp.name							= "PlanetaryDialoguePopUp";
			break;
		}				
		}
	}
	
	/// <summary>
	/// Per-frame tick for the state-specific systems. States not listed here have nothing to
	/// update.
	/// </summary>
	public void Update()
	{
		switch(m_CurrentState)
		{
		case EAwayMissionStates.StartStory:
		{
			if(m_IntroStory != null)
				m_IntroStory.Update();
			
			break;
		}
			
		case EAwayMissionStates.Mission:
		{
			if(ChallengeControl.SharedInstance().GetCurrentChallenge() != null)
				ChallengeControl.SharedInstance().Update();
			
			break;
		}
			
		case EAwayMissionStates.PlanetaryDialogue:
		{
			// Has no null check, so m_StarManager must exist whenever the state is
			// PlanetaryDialogue; OnStateChange creates it on entry.
			m_StarManager.Update();
			break;
		}
		}
	}
	
	/// <summary>
	/// Shows the Captain's Log popup with a speaking character, title, text and optional reward,
	/// and switches to the PopUp state so the next tap is tested against its OK button. A non-zero
	/// reward is also added to the episode or to the mission's income. The caller sets m_NextState
	/// to decide what OK leads to.
	/// </summary>
	private void CreateDescriptionPopUp(Avatar descriptionCharacter, string popupTitle, string descriptionText, Cost reward)
	{
		
		m_AwayMissionRoot.SetActive(false);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		
		m_DescriptionPopUp	= GameObject.Instantiate(Resources.Load<GameObject>("UI/Prefabs/PopUps/Captains Log")) as GameObject;
		m_DescriptionPopUp.name	= "CaptainsLog";
		m_DescriptionPopUp.transform.parent					= (UIController.camera_nui as Camera).transform.GetChild(0);
		m_DescriptionPopUp.transform.localPosition			= Vector3.zero;
		m_DescriptionPopUp.transform.localScale				= new Vector3(0.75f, 0.75f, 0.75f);
		
		// Captain's Name
		UILabel descriptionCharacterName = (m_DescriptionPopUp.transform.FindChild("Anchor - Left/CenterPannel_011/Text_Captain").GetComponent<UILabel>() as UILabel);
		// Non-VIP characters are named by their rank string; VIPs by their uppercased label.
		if(descriptionCharacter != null)
		{
			if(!descriptionCharacter.GetVip())
			{
				descriptionCharacterName.text		= descriptionCharacter.GetOfficerRankString();
			}
			else
			{
				descriptionCharacterName.text		= descriptionCharacter.GetOfficerInfo().label.ToUpper();
			}
		}
		
		// Description
		UILabel description = (m_DescriptionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel>() as UILabel);
		description.text				= descriptionText;
		
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_DescriptionPopUp.transform.FindChild("Anchor - Left").transform.localScale		= new Vector3(1f, 0.8f, 1f);
			m_DescriptionPopUp.transform.FindChild("Anchor - Right").transform.localScale		= new Vector3(1f, 0.8f, 1f);
			description.transform.localScale					= new Vector3(1f, 0.8f, 1f);
		}
		
		// Adjust scroll panel
		if(reward != Cost.zero) // With a reward, make room between the Captain's Log text and the rewards (vertically)
		{
			// With a reward, the text area is cut to 300 units high, centred 150 below its origin,
			// in both the clip range and the collider, leaving room for the reward row.
			Vector4 clipRange						= description.transform.parent.GetComponent<UIPanel>().clipRange;		
			clipRange.y								= -150f;
			clipRange.w								= 300f;
			description.transform.parent.GetComponent<UIPanel>().clipRange	= clipRange;
			Vector3 size							= description.transform.GetComponent<BoxCollider>().size;
			size.y									= 300f;
			description.transform.GetComponent<BoxCollider>().size	= size;
			description.height						= 300;
			Vector3 center							= description.transform.GetComponent<BoxCollider>().center;
			center.y								= -150f;
			description.transform.GetComponent<BoxCollider>().center		= center;

			// Rewards
			m_DescriptionPopUp.transform.FindChild("Anchor - Left/Rewards").gameObject.SetActive(true);
			GameObject commandReward		= m_DescriptionPopUp.transform.FindChild("Anchor - Left/Rewards/Command").gameObject;
			GameObject researchReward		= m_DescriptionPopUp.transform.FindChild("Anchor - Left/Rewards/Research").gameObject;
			GameObject powerReward			= m_DescriptionPopUp.transform.FindChild("Anchor - Left/Rewards/Power").gameObject;
			UILabel rewardText				= m_DescriptionPopUp.transform.FindChild("Anchor - Left/Rewards/Text_Resource").GetComponent<UILabel>();
			// The reward row shows one resource icon only when exactly one of command, research,
			// power or points is non-zero. Any other combination runs none of the branches below,
			// so the icons keep their prefab state and the text stays empty.
			rewardText.text					= string.Empty;

			if(reward.command != 0 && reward.research == 0 && reward.power == 0 && reward.points == 0)
			{
				commandReward.transform.FindChild("Text_Resource").GetComponent<UILabel>().text = "+ " + reward.command.ToString();
				researchReward.SetActive(false);
				powerReward.SetActive(false);
				rewardText.enabled			= false;
			}
			else if(reward.research != 0 && reward.command == 0 && reward.power == 0 && reward.points == 0)
			{
				researchReward.transform.FindChild("Text_Resource").GetComponent<UILabel>().text = "+ " + reward.research.ToString();
				// A single research or power reward is moved into the command slot's position so
				// it sits where the first icon would be.
				researchReward.transform.localPosition = commandReward.transform.localPosition;
				commandReward.SetActive(false);
				powerReward.SetActive(false);
				rewardText.enabled			= false;
			}
			else if(reward.power != 0 && reward.research == 0 && reward.command == 0 && reward.points == 0)
			{
				powerReward.transform.FindChild("Text_Resource").GetComponent<UILabel>().text = "+ " + reward.power.ToString();
				powerReward.transform.localPosition = commandReward.transform.localPosition;
				researchReward.SetActive(false);
				commandReward.SetActive(false);
				rewardText.enabled			= false;
			}
			else if(reward.points != 0 && reward.power == 0 && reward.research == 0 && reward.command == 0)
			{
				powerReward.SetActive(false);
				researchReward.SetActive(false);
				commandReward.SetActive(false);
				// Points are shown as text. For example, 50 points gives "+ 50 XP, ", which the
				// trailing check below cuts at the last comma to "+ 50 XP".
				rewardText.text				= rewardText.text + "+ " + reward.points.ToString() + " XP, ";
			}

			if(rewardText.text.EndsWith(", "))
			{
				rewardText.text				= rewardText.text.Remove(rewardText.text.LastIndexOf(','));
			}

			// The reward is counted once per popup shown; outside episodes it is added with Cost's
			// + operator into m_AwayMissionInfo.income.
			if(EpisodeControl.SharedInstance().GetCurrentEpisode() != null)
			{
				EpisodeControl.SharedInstance().GetCurrentEpisode().AddReward(reward);
			}
			else
			{
				m_AwayMissionInfo.income	+= reward;
			}
		}
		
		UILabel popUpTitle = (m_DescriptionPopUp.transform.FindChild("Anchor - Left/Text_Captain's Log").GetComponent<UILabel>() as UILabel);
		popUpTitle.text = popupTitle;
		
		UILabel buttonText = (m_DescriptionPopUp.transform.FindChild("Anchor - Right/btn_Accept/Text_Accept").GetComponent<UILabel>() as UILabel);
		buttonText.text			= "OK";
		// Kept so the PopUp state's tap handler can compare the hit collider with it.
		m_DescriptionPopAcceptButton = m_DescriptionPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		
		
		
		
		
		// Display Frame Character and pause its Story
		if(descriptionCharacter != null)
		{
			// Any officer story using this avatar is paused and its loading and notification icons
			// hidden, so the story does not move the avatar while it is shown in the popup.
			for(int i=0; i<OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
			{
				if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == descriptionCharacter)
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
			
			m_DescriptionCharacter		= descriptionCharacter;
			// The avatar's state is saved before it is moved into the popup; the OK tap restores
			// it, or destroys it when it is a temporary INDIVIDUAL_AVATAR or ALIEN.
			m_DescriptionCharacter.SaveStateToHolder();
			m_DescriptionCharacter.ChangeAvatarLayer(m_DescriptionCharacter.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			m_DescriptionCharacter.ChangeAvatarSortingOrder(m_DescriptionCharacter.GetAvatarGameObject().transform, 2);
			
			GameObject charSpotLight = m_DescriptionPopUp.transform.FindChild("Anchor - Left/CharacterGlow").gameObject;
			charSpotLight.SetActive(true);
			// Placed at the glow's world position with z -1, then shifted by (1, 2) locally and
			// scaled 4.5 so it stands inside the glow.
			Vector3 position 			= charSpotLight.transform.position;
			position.z					= -1;
			
			m_DescriptionCharacter.SetState(E_AVATAR_STATES.STATE_INACTIVE);
			m_DescriptionCharacter.GetAvatarGameObject().transform.parent	= m_DescriptionPopUp.transform.FindChild("Anchor - Left");
			m_DescriptionCharacter.GetAvatarGameObject().transform.position = position;
			m_DescriptionCharacter.GetAvatarGameObject().transform.localPosition += new Vector3(1, 2, 0);
			m_DescriptionCharacter.GetAvatarGameObject().transform.localScale	= new Vector3(4.5f,4.5f,1);
			m_DescriptionCharacter.GetAvatarGameObject().SetActive(true);
		}
		else
		{
			GameObject charSpotLight = m_DescriptionPopUp.transform.FindChild("Anchor - Left/CharacterGlow").gameObject;
			charSpotLight.SetActive(false);
		}

		// The state change happens after the popup exists, so a tap during this frame is handled
		// by the popup branch.
		SetState(EAwayMissionStates.PopUp);
		if(PopUp.g_BackBtnTutorialPopupExists && descriptionCharacter != null)
		{
			m_DescriptionCharacter.GetAvatarGameObject().SetActive(false);
		}
	}
	
	/// <summary>
	/// Entered when an unexplored node is tapped. With dialogue lines, the dialogue state is set up
	/// and the first line shown; without any, the node's log popup or challenge follows at once.
	/// </summary>
	private void StartPlanetaryDialogueSequence()
	{
		if(m_CurrentNode.planetaryDialogues.Count > 0)
		{
			SetState(EAwayMissionStates.PlanetaryDialogue);
			// Starts at -1 because ShowNextDialogue increments before indexing; this also makes it
			// skip releasing a previous avatar on the first line.
			m_PlanetaryDialogueIndex	= -1;
			ShowNextDialogue();
		}
		else
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1);
			ShowDescriptionPopUp();
		}
	}
	
	/// <summary>
	/// Advances to the next dialogue line: it releases the previous line's avatar, picks the avatar
	/// for the new line, places it in the popup and fills the text and rank. Any exception,
	/// including an index past the last line, is caught and returns false, which the tap handler
	/// treats as the end of the dialogue.
	/// </summary>
	private bool ShowNextDialogue()
	{
		try{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_VisualSequencePopUpSound, 1f, false, 1);
			m_PlanetaryDialogueIndex			= m_PlanetaryDialogueIndex + 1;
			
			// Temporary avatars made for a line are destroyed; existing avatars are restored to
			// the state saved before they were shown.
			if(m_PlanetaryDialogueIndex > 0 && m_DisplayAvatar != null)
			{
				if(m_DisplayAvatar.GetAvatarRole() == EAvatarRole.INDIVIDUAL_AVATAR)
				{
					m_DisplayAvatar.Destroy();
					m_DisplayAvatar = null;
				}
				else
				{
					m_DisplayAvatar.RestoreToPreviousState();
					m_DisplayAvatar = null;
				}
			}
			
			// Character codes are resolved in order: the crew rank gives a temporary male crew
			// member; any other rank gives the officer assigned at that rank; otherwise the code
			// is looked up as an officer code and, if absent, created.
			if( Avatar.GetRankByStringCode(m_CurrentNode.planetaryDialogueCharacters[m_PlanetaryDialogueIndex])== EOfficerRank.crew)
			{
				m_DisplayAvatar = CharacterControl.SharedInstance().GetTempCrew(EAvatarGender.MALE);
			}
			else if(Avatar.GetRankByStringCode(m_CurrentNode.planetaryDialogueCharacters[m_PlanetaryDialogueIndex]) != EOfficerRank.NONE)
			{
				m_DisplayAvatar		= Avatar.GetAssignedOfficerAtRank(m_CurrentNode.planetaryDialogueCharacters[m_PlanetaryDialogueIndex]);
			}
			else
			{
				m_DisplayAvatar		= Avatar.GetAvatarByOfficerCode(m_CurrentNode.planetaryDialogueCharacters[m_PlanetaryDialogueIndex]);
				if(m_DisplayAvatar == null)
				{
					if(m_CurrentNode.planetaryDialogueCharacters[m_PlanetaryDialogueIndex].Contains("oc"))
					{
						m_DisplayAvatar	= CharacterControl.SharedInstance().InitAvatar(m_CurrentNode.planetaryDialogueCharacters[m_PlanetaryDialogueIndex], false);
					}
					else
					{
						// Codes without "oc" get "oc100-" prefixed; for example "abc" becomes
						// "oc100-abc". Avatars created here are marked INDIVIDUAL_AVATAR so the
						// next line destroys them.
						m_DisplayAvatar	= CharacterControl.SharedInstance().InitAvatar("oc100-"+m_CurrentNode.planetaryDialogueCharacters[m_PlanetaryDialogueIndex], false);
					}
					m_DisplayAvatar.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
				}
			}
			
			// The state is saved before the avatar is moved to the NGUI layer and reparented, so
			// the release at the next line can put it back.
			m_DisplayAvatar.SaveStateToHolder();
			m_DisplayAvatar.ChangeAvatarLayer(m_DisplayAvatar.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			
			GameObject charSpotLight	= m_PlanetaryDialoguePopUp.transform.FindChild("BottomAnchor/Panel/Character_Glow").gameObject;
			Vector3 position			= charSpotLight.transform.position;
			position.z					= -1;
			
			m_DisplayAvatar.GetAvatarGameObject().SetActive(true);
			m_DisplayAvatar.SetState(E_AVATAR_STATES.STATE_INACTIVE);
			
			m_DisplayAvatar.GetAvatarGameObject().transform.parent	= m_PlanetaryDialoguePopUp.transform.FindChild("BottomAnchor/Panel");
			m_DisplayAvatar.GetAvatarGameObject().transform.position = position;
			m_DisplayAvatar.GetAvatarGameObject().transform.localScale		= Const.PLANETARY_DIALOG_POPUP_AVATAR_SCALE;
			// On 4:3 screens the avatar and rank label use the alternate scales.
			if(Mathf.Approximately((float)Screen.width / Screen.height, 1.3333334f))
			{
				m_DisplayAvatar.GetAvatarGameObject().transform.localScale		= Const.PLANETARY_DIALOG_POPUP_AVATAR_SCALE_IPAD;
				m_PlanetaryDialoguePopUp.transform.FindChild("BottomAnchor/Panel/Text_Rank").transform.localScale = new Vector3(1f, 0.8f, 1f);
			}		
			
			UILabel dialogue1 = (m_PlanetaryDialoguePopUp.transform.FindChild("BottomAnchor/Panel/DraggablePanel/Text_Dialogue").GetComponent<UILabel>() as UILabel);
			dialogue1.text = m_CurrentNode.planetaryDialogues[m_PlanetaryDialogueIndex];
			
			UILabel officerRank = (m_PlanetaryDialoguePopUp.transform.FindChild("BottomAnchor/Panel/Text_Rank").GetComponent<UILabel>() as UILabel);
			officerRank.text			= m_DisplayAvatar.GetOfficerRankString();
			
			return true;
			
		}catch(Exception e){
			Debug.Log("Exception in ShowNextDialogue "+e);
			return false;
		}
	}
	
	/// <summary>
	/// Plays the popup animation forward, or in reverse when playInverse is true by starting at the
	/// clip's end with speed -1. ClampForever holds the last frame reached, so the popup stays open
	/// or closed after playing.
	/// </summary>
	public void PlanetaryDialogPopUpAnimation(bool playInverse)
	{
		int inverseValue	= (playInverse) ? -1 : 1;
		// A forward play first stops any play still running so it starts over.
		if(m_PlanetaryDialoguePopUp.animation.IsPlaying("PlanetoryPopUpAnimation") && !playInverse)
		{
			m_PlanetaryDialoguePopUp.animation.Stop("PlanetoryPopUpAnimation");
		}
		if(playInverse)
		{
			m_PlanetaryDialoguePopUp.animation["PlanetoryPopUpAnimation"].time = m_PlanetaryDialoguePopUp.animation["PlanetoryPopUpAnimation"].length;
		}
		m_PlanetaryDialoguePopUp.animation["PlanetoryPopUpAnimation"].wrapMode	= WrapMode.ClampForever;
		m_PlanetaryDialoguePopUp.animation["PlanetoryPopUpAnimation"].speed		= inverseValue;
		m_PlanetaryDialoguePopUp.animation.Play("PlanetoryPopUpAnimation");	
	}
	
	/// <summary>
	/// Handles a node after its dialogue (or when it has none). If the node has a description, its
	/// speaker is resolved and the log popup is shown. m_NextState is then set to Mission when the
	/// node has a challenge and scenario, or to PlanetaryBackground when it has no challenge. With
	/// a challenge and no description, the challenge starts immediately.
	/// </summary>
	private void ShowDescriptionPopUp()
	{
		// Before Challenge : Captain's log
		if(m_CurrentNode.description.Length > 0)
		{
			// Speaker resolution: a code containing "oc" and "-" is a VIP looked up or created;
			// "oc" without "-" is a rank, falling back to a temporary crew member; any other code
			// is a plain name.
			Avatar	descriptionCharacter;
			
			// Check if the character is a crew or Ranked Officer or VIP
			if(m_CurrentNode.descriptionCharacter.ToLower().Contains("oc"))
			{
				if(m_CurrentNode.descriptionCharacter.ToLower().Contains("-")) // VIP Officers
				{
					descriptionCharacter			= Avatar.GetAvatarByOfficerCode(m_CurrentNode.descriptionCharacter);
					if(descriptionCharacter == null)
					{
						// A VIP is created only when its data table exists; otherwise a temporary
						// male crew member speaks instead.
						if(HashTableRetrieval.GetHashTableFromStringCode(m_CurrentNode.descriptionCharacter) != null)
						{
							descriptionCharacter	= CharacterControl.SharedInstance().InitAvatar(m_CurrentNode.descriptionCharacter, true);
							descriptionCharacter.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
						}
						else
						{
							descriptionCharacter	= CharacterControl.SharedInstance().GetTempCrew(EAvatarGender.MALE);
						}						
					}
				}
				else //by rank
				{
					EOfficerRank rank				= Avatar.GetRankByStringCode(m_CurrentNode.descriptionCharacter);
					if(rank != EOfficerRank.NONE)
					{
						descriptionCharacter		= Avatar.GetAssignedOfficerAtRank(rank);
					}
					else
					{
						descriptionCharacter		= CharacterControl.SharedInstance().GetTempCrew(EAvatarGender.MALE);
					}
				}
			}
			else // crew
			{
				// Plain names are tried as an officer code, then with the prefixes "oc100-",
				// "oc90-" and "oc110-" in that order. The first prefix whose data exists is
				// created as a temporary INDIVIDUAL_AVATAR; with none found, the first crew avatar
				// speaks.
				descriptionCharacter			= Avatar.GetAvatarByOfficerCode(m_CurrentNode.descriptionCharacter);
				
				//If not get Officers OC100 , OC90 , OC110
				if(descriptionCharacter == null)
				{
					//Check OC100
					if(HashTableRetrieval.GetHashTableFromStringCode("oc100-"+m_CurrentNode.descriptionCharacter) != null)
					{
						descriptionCharacter		= CharacterControl.SharedInstance().InitAvatar("oc100-"+m_CurrentNode.descriptionCharacter, true);
						descriptionCharacter.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
					}
					else
					{
						//Check OC90
						if(HashTableRetrieval.GetHashTableFromStringCode("oc90-"+m_CurrentNode.descriptionCharacter) != null)
						{
							descriptionCharacter		= CharacterControl.SharedInstance().InitAvatar("oc90-"+m_CurrentNode.descriptionCharacter, true);
							descriptionCharacter.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
						}
						else
						{
							//Check OC110 
							if(HashTableRetrieval.GetHashTableFromStringCode("oc110-"+m_CurrentNode.descriptionCharacter) != null)
							{
								descriptionCharacter		= CharacterControl.SharedInstance().InitAvatar("oc110-"+m_CurrentNode.descriptionCharacter, true);
								descriptionCharacter.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
							}
							else
							{
								descriptionCharacter	= CharacterControl.SharedInstance().m_pszCrewAvatarList[0];	
							}
						}
					}
				}
			}
			
			// VIP avatars may be partway through a fade, so fading is switched off and the sprite
			// set fully opaque before display.
			if(descriptionCharacter.GetVip())
			{
				descriptionCharacter.m_bFadeIn				= false;
				descriptionCharacter.m_bFadeOut				= false;
				descriptionCharacter.GetAvatarGameObject().transform.GetChild(0).GetComponent<OTAnimatingSprite>().alpha = 1f;
			}
			
			CreateDescriptionPopUp(descriptionCharacter, m_CurrentNode.descriptionTitle, m_CurrentNode.description, m_CurrentNode.income);
		}
		// During Challenge
		if(m_CurrentNode.challenge != null && m_CurrentNode.scenarioType != null)
		{
			// With a description, the challenge waits for the log popup's OK tap, which reads this
			// value.
			m_NextState	= EAwayMissionStates.Mission;
			
			// Before Challenge (It's none)
			if(m_CurrentNode.description.Length <= 0)
			{
				// With no description there is no popup to wait for, so the map is hidden and the
				// challenge starts immediately with the officers' codes plus the node's aliens.
				m_AwayMissionRoot.SetActive(false);
				List<string>challengeCharacters		= new List<string>(m_OfficerCodesList);
				foreach(string alien in m_CurrentNode.aliens)
				{
					challengeCharacters.Add(alien);
				}
				ChallengeControl.SharedInstance().StartChallenge(m_CurrentNode.challenge, challengeCharacters, m_CurrentNode.difficulty, m_CurrentNode.scenarioType);
				m_NextState	= EAwayMissionStates.NONE;
				SetState(EAwayMissionStates.Mission);
			}
		}
		else if(m_CurrentNode.challenge == null)
		{
			// Nodes without a challenge return to the map when the log popup is dismissed, and the
			// map refresh then marks the node explored.
			m_NextState	= EAwayMissionStates.PlanetaryBackground;
		}
	}
	
	/// <summary>
	/// Removes the BubbleText child from every intro story character. m_IntroStory must be
	/// non-null.
	/// </summary>
	public void DestroySpeechBubble()
	{
		for(int i=0; i<m_IntroStory.GetStoryCharacters().Count; i++)
		{
			Avatar officer		= m_IntroStory.GetStoryCharacters()[i];
			Transform speech	= officer.GetAvatarGameObject().transform.FindChild("BubbleText");
			if(speech != null)
			{
				GameObject.Destroy(speech.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Abort path, reached from the start popup's reject button (and possibly by name from the
	/// back-button delegate). It sets Abort for Destroy's analytics, resumes the portrait officer's
	/// story, closes the popup, returns to the exploration map or, for holodeck challenges, to the
	/// main menu, and stops the mission.
	/// </summary>
	public void OnClickDelay()
	{
		Abort				= true ;
		
		if(officer != null)
		{
			for(int i=0; i<OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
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
		
		// The popup is destroyed before navigation events fire, so it is gone before the next
		// screen appears.
		GameObject.Destroy(m_AwayMissionPopUp);
		
		
		if(!SessionManager.SharedInstance().isChallengeFromHolodeck)
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
		}
		else
		{
			MainDriver.GetSharedInstance().ResetCameraToPreviousState();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
		}
		AwayMissionControl.SharedInstance().StopAwayMission();
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_AbortMission, 1f, false, 1);
		
	}
	
	/// <summary>
	/// The five events routed into Event_Handler_Callback; any event added here must also be
	/// removed in UnRegisterEvents.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_STORY_COMPLETE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CUTSCENE_VIDEO_FINISHED, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_STORY_COMPLETE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CUTSCENE_VIDEO_FINISHED, this);
	}
	/// <summary>
	/// Dispatches all incoming events. EVENT_FIRST carries a screen position as a Vector2 and is
	/// interpreted by the current state: dialogue advance, node pick, log popup OK, start popup
	/// buttons or result popup OK.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch(type)
		{
		case EventId.EVENT_CUTSCENE_VIDEO_FINISHED:
		{
			// Accepting the start popup plays the cutscene; its end starts the bundle wait and
			// intro animation.
			StartAwayMission();
			break;			
		}
			
			
		case EventId.EVENT_STORY_COMPLETE:
		{
			// Only a completion with null data while the intro story exists ends the intro.
			// m_OfficerList must have been set by SetOfficersList, because it is iterated without
			// a null check.
			if(data == null && m_IntroStory != null)
			{
				for(int i=0; i<m_OfficerList.Count; i++)
				{
					Avatar officer	= m_OfficerList[i];
					// Temporary INDIVIDUAL_AVATAR or ALIEN officers are destroyed; the others
					// return to their saved state.
					if(officer.GetAvatarRole() == EAvatarRole.INDIVIDUAL_AVATAR || officer.GetAvatarRole() == EAvatarRole.ALIEN)
					{
						officer.Destroy();
					}
					else
					{
						officer.RestoreToPreviousState();
					}
				}
				
				GameObject.Destroy(m_ChallengeRoot);
				GameObject.Destroy(m_Background);
				GameObject.Destroy(m_Avatar);
				m_IntroStory.Destroy();
				m_IntroStory = null;
				// Removing the intro roots first means the map state builds on an empty scene.
				SetState(EAwayMissionStates.PlanetaryBackground);
			}
			break;			
		}
			
		case EventId.EVENT_TIMER_DESTROYED:
		{
			// The cast assumes that data for this event is a Timer; only the intro timer is acted
			// on.
			if(m_IntroAnimTimer != null && (Timer)data == m_IntroAnimTimer)
			{
				m_IntroAnimTimer	= null;
				
				GameObject.Destroy(m_IntroAnimBackground);
				UIController.GetSharedInstance().SetState(UIController.EUIState.AwayMissionCharacterSelectionScreen);
			}
			break;
		}
			
		case EventId.EVENT_FIRST:                                    
		{
			if(m_CurrentState == EAwayMissionStates.PlanetaryDialogue)
			{
				// The popup is first played closed; if another line follows, it is played open
				// again for that line.
				PlanetaryDialogPopUpAnimation(true);
				if(!ShowNextDialogue())
				{
					SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1);
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1);
					// After the last line, the star field, popup and ship are removed and the node
					// continues to its log popup or challenge.
					m_StarManager.Destroy();
					m_StarManager								= null;
					GameObject.Destroy(m_PlanetaryDialoguePopUp);
					GameObject.Destroy(m_PlanetaryDialogueSpaceShip);
					m_PlanetaryDialogueIndex					= -1;
					
					ShowDescriptionPopUp();
				}
				else
				{
					PlanetaryDialogPopUpAnimation(false);
				}
			}
			else if(m_CurrentState == EAwayMissionStates.PlanetaryBackground)
			{
				RaycastHit hit;
				// Converted with the main camera and cast forward on the Default layer, which is
				// where the map nodes and their colliders live.
				Vector3 screenpos                    = Camera.main.ScreenToWorldPoint((Vector2)data);
				
				if(Physics.Raycast(screenpos , Vector3.forward, out hit, float.PositiveInfinity, 1<<LayerMask.NameToLayer("Default")))
				{
					// The hit collider's GameObject must be a key of m_MapNodeDictionary, since
					// the indexer throws for anything else on this layer.
					m_CurrentNode		= m_MapNodeDictionary[hit.collider.gameObject];
					// Unexplored nodes start only when no popup is open. An explored node shows an
					// "Explored!" message, outside the ship tutorial, and resets the main camera's
					// position and size.
					if(!m_MapNodeExplored[m_CurrentNode.code] && !PopUp.g_PopupExists)
					{
						SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1);
						StartPlanetaryDialogueSequence();
						// During the ship tutorial, before tutorial index 13, picking a node
						// advances the tutorial.
						if(MainDriver.g_bIsShipTutorialRunning && TutorialController.getSharedInstance().getCurrentTutorialIndex() < 13)
						{
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
						}
					}
					else if(!PopUp.g_PopupExists && !MainDriver.g_bIsShipTutorialRunning)
					{
						SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1);
						UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage("Explored!", "This node has been explored already.");
						(UIController.camera_main as Camera).transform.position	= new Vector3(-1400f, 325f, -1000f);
						UIController.camera_main.orthographicSize					= 2760f;
					}
				}
			}
			else if(m_CurrentState == EAwayMissionStates.PopUp)
			{
				// Popup taps are converted with the NGUI camera and moved 0.5 back in z so the ray
				// starts in front of the popup's colliders.
				RaycastHit hit;
				Vector3 screenpos                    = UIController.camera_nui.ScreenToWorldPoint((Vector2)data);
				screenpos.z							-= 0.5f;
				
				if(Physics.Raycast(screenpos , Vector3.forward, out hit, float.PositiveInfinity, 1<<LayerMask.NameToLayer("NGUI")))
				{
					if (hit.collider == m_DescriptionPopAcceptButton)
					{
						SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1);
						
						// The speaker's officer story stays paused with its icons hidden;
						// temporary avatars are destroyed, and the others are restored to their
						// state from before the popup.
						if(m_DescriptionCharacter != null)
						{
							for(int i=0; i<OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
							{
								if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == m_DescriptionCharacter)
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
							
							if(m_DescriptionCharacter.GetAvatarRole() == EAvatarRole.INDIVIDUAL_AVATAR || m_DescriptionCharacter.GetAvatarRole() == EAvatarRole.ALIEN)
							{
								m_DescriptionCharacter.Destroy();
							}
							else
							{
								m_DescriptionCharacter.RestoreToPreviousState();
							}
						}
						
						GameObject.Destroy(m_DescriptionPopUp);
						
						// Consumes m_NextState: return to the map (which marks the node explored)
						// or start the node's challenge.
						if(m_NextState == EAwayMissionStates.PlanetaryBackground)
						{
							m_NextState	= EAwayMissionStates.NONE;
							SetState(EAwayMissionStates.PlanetaryBackground);
						}
						else if(m_NextState == EAwayMissionStates.Mission)
						{
							if(MainDriver.g_bIsShipTutorialRunning )
							{
                                // During the ship tutorial, the challenge with code "o1305" turns
                                // off both challenge timer tutorials before it starts.
                                string challengeCode = m_CurrentNode.challenge.code;
                                if(challengeCode.Equals("o1305"))
                                {
									TutorialController.getSharedInstance().isNewChallengeTimerPopUpEnabled = false;
									TutorialController.getSharedInstance().isOldChallengeTimerTutorialEnabled = false;
                                    
                                }
							}
							if(MainDriver.g_bIsShipTutorialRunning && TutorialController.getSharedInstance().getCurrentTutorialIndex() < 13)
							{
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
							}
							// The map is hidden and the challenge receives the officers' codes
							// followed by the node's alien codes.
							m_AwayMissionRoot.SetActive(false);
							
							List<string>challengeCharacters		= new List<string>(m_OfficerCodesList);
							foreach(string alien in m_CurrentNode.aliens)
							{
								challengeCharacters.Add(alien);
							}
							ChallengeControl.SharedInstance().StartChallenge(m_CurrentNode.challenge, challengeCharacters, m_CurrentNode.difficulty, m_CurrentNode.scenarioType);
							m_NextState	= EAwayMissionStates.NONE;
							SetState(EAwayMissionStates.Mission);
							if(MainDriver.g_bIsShipTutorialRunning)
							{
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEW_CHALLENGE_TUTORIAL_START);
							}
						}
					}
				}
			}
			else if(m_CurrentState == EAwayMissionStates.AwayMissionDescription)
			{
				RaycastHit hit;
				Vector3 screenpos                    = UIController.camera_nui.ScreenToWorldPoint((Vector2)data);
				screenpos.z							-= 0.5f;
				
				if(Physics.Raycast(screenpos , Vector3.forward, out hit, float.PositiveInfinity, 1<<LayerMask.NameToLayer("NGUI")))
				{
					// Accept starts the mission by playing a cutscene; reject unloads the atlas
					// and goes through OnClickDelay.
					if(hit.collider == m_AwayMissionAcceptButtonCollider)
					{
						ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas ();
						UIController.GetSharedInstance ().ClearAlldelegates ();
						
						GameObject.Destroy(m_AwayMissionPopUp);
						
						//Play cutscene before start away mission
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
						// Plays the cutscene video at index 3 of MainDriver's list;
						// EVENT_CUTSCENE_VIDEO_FINISHED then starts the mission.
						MediaPlayer.getInstance().playVideo(MainDriver.GetSharedInstance().videosCutScene[3], "3", MainDriver.GetSharedInstance().m_mediaPlayerObj, false );

						SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1);
					}
					else if(hit.collider == m_AwayMissionRejectButtonCollider)
					{
						ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas();		
						OnClickDelay();
					}
				}
			}
			else if(m_CurrentState == EAwayMissionStates.AwayMissionComplete)
			{
				RaycastHit hit;
				Vector3 screenpos                    = UIController.camera_nui.ScreenToWorldPoint((Vector2)data);
				screenpos.z							-= 0.5f;				
				if(Physics.Raycast(screenpos , Vector3.forward, out hit, float.PositiveInfinity, 1<<LayerMask.NameToLayer("NGUI")))
				{
					// The result popup's accept returns to the exploration map or, for holodeck
					// challenges, to the main menu, then stops the mission.
					if (hit.collider == m_AwayMissionAcceptButtonCollider)
					{
						ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas ();
						SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1);
						
						GameObject.Destroy(m_AwayMissionPopUp);
						
						if(!SessionManager.SharedInstance().isChallengeFromHolodeck)
						{
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
						}
						else
						{
							MainDriver.GetSharedInstance().ResetCameraToPreviousState();
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
						}
						AwayMissionControl.SharedInstance().StopAwayMission();
					}
				}
			}
			break;
		}
			
		case EventId.EVENT_CHALLENGE_COMPLETED:
		{
			// The data must be a Hashtable with a bool under "Success", since both the cast and
			// the unboxing happen without checks.
			Hashtable result	= data as Hashtable;
			
			if((bool)result["Success"])
			{
				Avatar descriptionCharacter;
				
				// Check if the character is a crew or Ranked Officer or VIP
				if(m_CurrentNode.successDescriptionCharacter.ToLower().Contains("oc"))
				{
					
					//Check If Ranked Officer
					EOfficerRank rank				= Avatar.GetRankByStringCode(m_CurrentNode.successDescriptionCharacter);
					// With "oc", a rank code picks the officer assigned at that rank. A code
					// containing "oc110" is looked up or created as a temporary VIP
					// INDIVIDUAL_AVATAR. Any other "oc" code gives no speaker, so the popup hides
					// the character glow.
					if(rank != EOfficerRank.NONE)// by rank
					{
						descriptionCharacter		= Avatar.GetAssignedOfficerAtRank(rank);
					}
					else if(m_CurrentNode.successDescriptionCharacter.ToLower().Contains("oc110")) // Code For OC110 [Rookie officer]
					{
						descriptionCharacter		= Avatar.GetAvatarByOfficerCode(m_CurrentNode.successDescriptionCharacter);
						if(descriptionCharacter == null)
						{
							descriptionCharacter	= CharacterControl.SharedInstance().InitAvatar(m_CurrentNode.successDescriptionCharacter, false);
							descriptionCharacter.SetVIP(true);// Just for That Particular Time
							descriptionCharacter.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
						}
					}
					else
					{
						descriptionCharacter		= null;
					}
				}
				else
				{
					// Codes without "oc" follow the same lookup as the log popup: officer code,
					// then "oc100-", "oc90-" and "oc110-", then the first crew avatar.
					descriptionCharacter		= Avatar.GetAvatarByOfficerCode(m_CurrentNode.successDescriptionCharacter);
					if(descriptionCharacter == null)
					{
						if(HashTableRetrieval.GetHashTableFromStringCode("oc100-"+m_CurrentNode.successDescriptionCharacter) != null)
						{
							descriptionCharacter	= CharacterControl.SharedInstance().InitAvatar("oc100-"+m_CurrentNode.successDescriptionCharacter, true);
							descriptionCharacter.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
						}
						else
						{
							if(HashTableRetrieval.GetHashTableFromStringCode("oc90-"+m_CurrentNode.successDescriptionCharacter) != null)
							{
								descriptionCharacter	= CharacterControl.SharedInstance().InitAvatar("oc90-"+m_CurrentNode.successDescriptionCharacter, true);
								descriptionCharacter.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
							}
							else
							{
								if(HashTableRetrieval.GetHashTableFromStringCode("oc110-"+m_CurrentNode.successDescriptionCharacter) != null)
								{
									descriptionCharacter	= CharacterControl.SharedInstance().InitAvatar("oc110-"+m_CurrentNode.successDescriptionCharacter, true);
									descriptionCharacter.SetAvatarRole(EAvatarRole.INDIVIDUAL_AVATAR);
								}
								else
								{
									descriptionCharacter	= CharacterControl.SharedInstance().m_pszCrewAvatarList[0];	
								}
							}
						}
					}
				}
				
				// The node's income is passed again, so a node with both a description and a
				// success popup adds its reward twice.
				CreateDescriptionPopUp(descriptionCharacter, "Challenge Success!", m_CurrentNode.successDescripiton, m_CurrentNode.income);
				// Set after the popup is shown, so the OK tap returns to the map, whose refresh
				// marks this node explored.
				m_NextState	= EAwayMissionStates.PlanetaryBackground;
			}
			else
			{
				if(EpisodeControl.SharedInstance().GetCurrentEpisode() == null)
				{
					
					// Outside episodes a failed challenge ends the mission through the failure
					// popup; inside an episode the mission is stopped at once.
					CreateAwayMissionFailurePopup();
				}
				else
				{
					AwayMissionControl.SharedInstance().StopAwayMission();
				}
			}
			break;
		}
		}
	}
}
