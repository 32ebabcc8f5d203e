/*
 * Runs three step-by-step tutorial flows: an intro challenge, a ship tutorial and a newer
 * challenge tutorial. One shared, lazily created instance listens on the global EventHandler. Most
 * progress comes from the next-step event, which calls updateChallengeTutorialStep. That method
 * picks the active flow from the static flags, advances that flow's counter, reads the matching
 * Hashtable from MainDriver's step lists, and shows an arrow and popup built from it. The ship
 * flow saves its progress through SessionManager so startShipTutorial can resume it, and
 * completion methods reset flags and counters and release the tutorial bundles.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A plain class rather than a MonoBehaviour, so Update and OnDestroy only run when some owner
/// calls them, and coroutines must be started through MainDriver.
/// </summary>
public class TutorialController : IEventListener {
	//Public Global Variables
	public int 						currentStepCount;			//Challenge Tutorial Steps Counter
	/// <summary>
	/// Follows the same pattern for g_pszNewChallengeTutorialInfo: -1 before the first step, -2
	/// once finished, and settable from outside through setNewChallengeTutorialCount.
	/// </summary>
	public int 						newChallengeStepCount;		//New Challenge Tutorial Steps Counter
	/// <summary>
	/// Index into g_pszShipTutorialInfo, loaded from SessionManager on start. A saved -1 means the
	/// tutorial was already finished, and it is set to -2 when completed in this run.
	/// </summary>
	public int 						shipTutorialStepsCount;		//Ship Main Tutorial Steps Counter
	/// <summary>
	/// Position inside the current step's "Steps" list; when it equals that list's count, the step
	/// counts as complete and the counter above advances.
	/// </summary>
	public int 						shipTutorialStepsIndex;		//Ship Main Tutorial sub steps Index
	/// <summary>
	/// Recreated for every step and destroyed by hideTutorialArrowPopUp; it may end up parented to
	/// the popup menu, an avatar or a cube's parent.
	/// </summary>
	public 	GameObject				g_ptrArrowGameObject;		//TuTorial Arrow Pointer
	/// <summary>
	/// Rebuilt for each ship sub-step from the step table and the current sub-step index.
	/// </summary>
	public 	TutorialStepInfo		m_shipTutorialinfo;			//Ship Tutorial Info Class Variable
	/// <summary>
	/// Shared by both challenge flows; every challenge getter below reads whichever step was built
	/// into it last.
	/// </summary>
	public ChallengeTutorialStepsInfo	m_challengeTutorialInfo;//Challenge Tutorial Info Class Variable
	
	//Public Static Variables
	public static bool 						b_IsChallengeTutorial;		//is old challenge tutorial
	public static bool 						b_IsShipTutorial;			//is ship tutorial
	public static bool 						b_isNewChallengeTutorial;	//is new challenge tutorial
	
	//Private Variables
	private Const.POPUP_DIRECTION_TYPE 		popUpAnimatingType;				//Pop up direction Type Option 1
	private Const.ARROW_DIRECTION_ANIMATION arrowDirectionType;				//Pop up direction Type Option 2
	private Const.TUTORIAL_STAGES			stage_updates;					//TuTorial stages
	/// <summary>
	/// Created by the show methods in popup styles 1 to 3 and destroyed by hideTutorialPopUp.
	/// </summary>
	private GameObject						g_ptrTutorialPopup;				//Tutorial Popup
	/// <summary>
	/// Set the first time a ship arrow is shown; from then on each EVENT_FIRST advances touchIndex.
	/// </summary>
	private bool							isShipTutorialStarted;			//is ship tutorial started
	/// <summary>
	/// Starts at -1 and is only ever incremented, by EVENT_FIRST while the ship tutorial is
	/// started.
	/// </summary>
	private int 							touchIndex;						//Track the index for touches
	/// <summary>
	/// Camera position sampled anew on every MoveCameraonTile call before stepping toward the
	/// target.
	/// </summary>
	private Vector3              			InitPosition;                
	/// <summary>
	/// Local camera target of the glide started when the ship tutorial enters step 1.
	/// </summary>
	private Vector3             			PositionforTile = new Vector3 ( 1675f , 1152f , -1000f );

	//statice instance
	private static TutorialController m_instance = null;	

	//end game
	public bool 							isNewChallengeTimerPopUpEnabled;		//is new challenge End Time Warning Popup enabled
	/// <summary>
	/// Guards the index-15 branch of EVENT_FIRST so it dismisses the view and resumes the timer
	/// only once. It is cleared again when a new-challenge step re-enables the timer popup.
	/// </summary>
	public bool								isOldChallengeTimerTutorialEnabled;		//is old challenge End Time Warning Popup enabled

	/// <summary>
	/// While true, each Update call moves the camera toward PositionforTile; MoveCameraonTile
	/// clears it on arrival.
	/// </summary>
	public bool m_bmovecamera = false;
	/// <summary>
	/// Registers for events first, then resets counters and the static flags. Creating an instance
	/// therefore switches off any tutorial mode flagged earlier.
	/// </summary>
	public TutorialController() {
		RegisterEvents();
		shipTutorialStepsCount 			= 0 ;
		currentStepCount 				= -1;
		newChallengeStepCount			= -1;
		shipTutorialStepsIndex 			= -1 ;
		touchIndex						= -1;	
		
		b_IsChallengeTutorial			= false;
		b_isNewChallengeTutorial 		= false;
		b_IsShipTutorial 				= false;
		
		isShipTutorialStarted 			= false ;
		
		isNewChallengeTimerPopUpEnabled = false;
		isOldChallengeTimerTutorialEnabled = false;
	}
	
	/// <summary>
	/// Creates the instance, including its event registration, on first call and returns the same
	/// one afterwards.
	/// </summary>
	public static TutorialController getSharedInstance(){
		if(m_instance == null){
			m_instance = new TutorialController();
		}		
		return m_instance;
	}
	
	/// <summary>
	/// Subscribes to eight events, all routed to Event_Handler_Callback. UnRegisterEvents removes
	/// the same list, so both must change together.
	/// </summary>
	public void RegisterEvents() {
		EventHandler.SharedInstance().AddListener(EventId.EVENT_HIDE_TUTORIAL_VIEW,					this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST,								this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TUTORIAL_NEXT_STEP,					this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_START_SHIP_TUTORIAL,				this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_NEW_CHALLENGE_TUTORIAL_START,		this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_NEW_CHALLENGE_TUTORIAL_STOP,		this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_TUTORIAL_ARROW,				this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_ENTIRE_TUTORIAL_FINISHED,			this);
	}
	
	public void UnRegisterEvents() {
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HIDE_TUTORIAL_VIEW,					this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST,								this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TUTORIAL_NEXT_STEP,					this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_START_SHIP_TUTORIAL,					this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_NEW_CHALLENGE_TUTORIAL_START,		this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_NEW_CHALLENGE_TUTORIAL_STOP,			this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_TUTORIAL_ARROW,					this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ENTIRE_TUTORIAL_FINISHED,			this);
	}
	
	/// <summary>
	/// Dispatches the subscribed events. EVENT_FIRST does the most work: it counts touches, may
	/// fire a scripted shot, and handles the progress-bar and timer-warning steps.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data) {		
		switch(type) {
			case EventId.EVENT_FIRST:
				if(isShipTutorialStarted){
					touchIndex++;	
				}	
				// Fires only at tutorial index 10, before any phaser has been fired, while the
				// officer at list position 1 is at health 100.
				if(getCurrentTutorialIndex() == 10 && ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeStory().PhaserCount() == 0 && ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersHealthList()[1] == 100)				
					fireCharecter();
				
				if(getCurrentTutorialIndex() == 3 || getCurrentTutorialIndex() == 10)
				{
					// A "progressBarUpdate" step at index 3 or 10 closes the view and starts a 2
					// second tutorial timer. The null check keeps a second event from adding
					// another timer. EVENT_TIMER_DESTROYED is then raised with that timer.
					if(geturrentChallengeTrigger().Equals ( "progressBarUpdate" ))
					{					
						dismissTutorialView();					
						ChallengeUI2014 tScript = UIController.camera_nui.transform.GetComponentInChildren<ChallengeUI2014>();
						if(tScript.m_tutorialTimer == null)
						{
							tScript.m_tutorialTimer = TimerController.SharedInstance().AddTimer ( 2.0f , Const.NOTIFICATION_TYPE.NONE , null );
							EventHandler.SharedInstance().TriggerEvent ( EventId.EVENT_TIMER_DESTROYED , tScript.m_tutorialTimer );
						}					
					}					
				}		
					
				// Runs once per arming, because the flag is set true here. The current challenge
				// is null-checked before its timer is resumed.
				if(getCurrentTutorialIndex() == 15 && geturrentChallengeTrigger().Equals ( "stopTimerPopUp" ) && !isOldChallengeTimerTutorialEnabled )
				{
					dismissTutorialView();
					isOldChallengeTimerTutorialEnabled = true;
					if(ChallengeControl.SharedInstance().GetCurrentChallenge() != null)
						ChallengeControl.SharedInstance().GetCurrentChallenge().resumeChallengeTimer();
				}
				break;
				
			case EventId.EVENT_HIDE_TUTORIAL_VIEW:
				dismissTutorialView();
				break;
							
			case EventId.EVENT_TUTORIAL_NEXT_STEP:
				// The payload is cast with `as`, so any non-Hashtable data arrives as null and is
				// treated as "no cube" when placing the arrow.
				updateChallengeTutorialStep ( data as Hashtable );
				break;
				
			case EventId.EVENT_START_SHIP_TUTORIAL:
				startShipTutorial();
				break;
				
			case EventId.EVENT_NEW_CHALLENGE_TUTORIAL_START:
				startNewChallaengeTutorial();
				break;
				
			case EventId.EVENT_NEW_CHALLENGE_TUTORIAL_STOP:
				newChallaengeTutorialCompleted();
				break;

			case EventId.EVENT_SHOW_TUTORIAL_ARROW:
				// Passes no table, so the arrow is placed from step data or an avatar rather than
				// a cube.
				showTutorialArrow(null);
				break;
				
			case EventId.EVENT_ENTIRE_TUTORIAL_FINISHED:
				stopEntireTutorial();
				break;
		}
	}	
	
	/// <summary>
	/// Must be called by the owner; nothing here triggers it automatically.
	/// </summary>
	public void OnDestroy() {
		UnRegisterEvents();
	}
	/// <summary>
	/// Expected to be called once per frame by an owner; it only drives the camera glide.
	/// </summary>
	public void Update()
	{
		if(m_bmovecamera)
		{
				MoveCameraonTile();
		}
	}
	/// <summary>
	/// Marks the intro challenge as active, saves the opening mission as not done, and hides the
	/// UI. It then starts a challenge from a fixed episode code, using its first behaviour entry
	/// and first scenario type. currentStepCount is not reset here, so this relies on the -1 set by
	/// the constructor.
	/// </summary>
	public void startIntroChallengeTutorial() {
		b_IsChallengeTutorial = true;
		saveIntroChallengeTutorialStatus(false);		
		MainDriver.g_bIsIntroMissionFinished = false ;
		
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_HIDE_UI_AND_GAME );
		
		EpisodesInfo ChallengeHashtable = new EpisodesInfo(HashTableRetrieval.GetHashTableFromStringCode("oc11-o1120"));
		
		ChallengeData challengeData = ChallengeHashtable.behaviour[0] as ChallengeData;
		
		ChallengeControl.SharedInstance().StartChallenge( challengeData, ChallengeHashtable.UpdateOfficers() , 1 , ChallengeHashtable.scenarioType[0]);
		
		MainDriver.m_bisChallenge = true;
	}
	
	/// <summary>
	/// Builds the map if it is neither loading nor waiting on avatar loading. It then resumes from
	/// the saved step, or exits if the saved step is -1. Otherwise it closes the intro, switches to
	/// ship mode, sets colliders, zooms to a tile chosen by the step, and shows the current
	/// sub-step through updateChallengeTutorialStep.
	/// </summary>
	public void startShipTutorial() {

		if( ! Map.GetSharedInstance().GetLoading () && ! MainDriver.g_bHasAvatarLoadingStarted)
        {
			if ( MainDriver.GetSharedInstance().m_ptrLoaderUiRoot != null )
			{
				MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center").gameObject.SetActive(true);
				MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center/Tex_Startrek").gameObject.SetActive(true);
				MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center/BgBlack").gameObject.SetActive(false);
			}
			MainDriver.GetSharedInstance().CreateMap( Time.deltaTime);		
        }
		
		shipTutorialStepsCount = SessionManager.SharedInstance().getCurrentTutorialStatus();
		
		// A saved -1 is what shipTutorialCompleted writes, so a finished tutorial only releases
		// its bundles here.
		if ( shipTutorialStepsCount == -1)
		{			
			MainDriver.g_bIsShipTutorialRunning = false;
			MainDriver.g_bIsIntroMissionFinished = true;
			
			BundleDownloader.GetSharedInstance().releaseTutorialBundles();
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.SOUND_NARRATION , true);
			return;
		}
		
		introChallengeTutorialCompleted();
		MainDriver.g_bIsIntroMissionFinished = true;
		
		b_IsShipTutorial = true;
		b_IsChallengeTutorial = false;
		
		MainDriver.g_bIsShipTutorialRunning = true;
		ViewDrag.m_benabledrag = true;
		
		UIController.GetSharedInstance().DisableCollidersforTiles(false); 
		UIController.GetSharedInstance().SetHudColliders ( false );
		UIController.GetSharedInstance().EnableColliderforTiles(28, 3, true);
		UIController.GetSharedInstance().m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").collider.enabled  = true;
		
		// Default tile for step 0; steps 1 and 2 replace it with the grid code's tile.
		int Row 	= 28 ;
		int Col		= 1 ;
	
		// For step 0 the sub-step index keeps its constructor value of -1, so the following update
		// shows sub-step 0.
		if ( shipTutorialStepsCount == 0 || shipTutorialStepsCount == 1 || shipTutorialStepsCount == 2 )
		{
			if(shipTutorialStepsCount == 1 || shipTutorialStepsCount == 2)
			{
				GridInfo table = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid 58,3"));//Row= 58, Col = 3
				Row 	= table.row;
				Col		= table.col;
				shipTutorialStepsIndex = -1;	
			}
			
			Hashtable table1 = new Hashtable();
			Tile daTile =  Tile.getTilePtr ( Row , Col );		
			table1.Add ( "tile" , daTile );
			EventHandler.SharedInstance().TriggerEvent ( EventId.EVENT_ZOOM_ON_ROOM , table1 );
			
			updateChallengeTutorialStep(null);
		}
		else
		{
			// Steps 3 and 5 skip this. Step 4, or any step above 5, reopens the exploration map
			// with its colliders and planets disabled. For a saved step of 4, the panel opens, the
			// index is reset to -1, and the update then shows sub-step 0 of step 4.
			if(shipTutorialStepsCount > 3 && shipTutorialStepsCount != 5)			
			{
				UIController.GetSharedInstance().SetExplorationMapColliders ( false );
				UIController.GetSharedInstance().SetHudColliders ( false );		
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_EXPLORATION_PLANETS);
			}
			shipTutorialStepsIndex = -1;
			updateChallengeTutorialStep(null);
		}
	}
	
	/// <summary>
	/// Sets the flags only; newChallengeStepCount is left as it was, so
	/// setNewChallengeTutorialCount can place the next step.
	/// </summary>
	public void startNewChallaengeTutorial(){		
		MainDriver.g_bIsShipTutorialRunning = true;
		b_isNewChallengeTutorial = true;
		MainDriver.g_bIsIntroMissionFinished = false ;	
		
		b_IsShipTutorial = false;
		b_IsChallengeTutorial = false;		
	}
	
	/// <summary>
	/// Stops shaking, clears intro state, sets currentStepCount to -2, closes the view, and saves
	/// the opening mission as done. It is also called from startShipTutorial, shipTutorialCompleted
	/// and stopEntireTutorial.
	/// </summary>
	public void introChallengeTutorialCompleted() {
		Shake.getSharedInstance().stopShaking();
		b_IsChallengeTutorial =false;
		MainDriver.g_bIsIntroMissionFinished = true ;
		MainDriver.m_bisChallenge = false;
		currentStepCount = -2;
		dismissTutorialView();
		
		saveIntroChallengeTutorialStatus(true);
	}
	
	/// <summary>
	/// Writes -1 as the saved status, the value startShipTutorial reads as "finished". The local
	/// count becomes -2, tile colliders are restored, completion is logged, and the tutorial
	/// bundles are released.
	/// </summary>
	public void shipTutorialCompleted(){
		introChallengeTutorialCompleted();
		MainDriver.g_bIsIntroMissionFinished = true ;
		
		b_IsShipTutorial = false;
		b_IsChallengeTutorial = false;
		shipTutorialStepsCount = -2 ;
		MainDriver.g_bIsShipTutorialRunning = false;
		MainDriver.m_bisShipView = true;		
		ViewDrag.m_benabledrag= false;		
		UIController.GetSharedInstance().DisableCollidersforTiles(true);
		SessionManager.SharedInstance().updateTutorialStatus(-1);
		
		string analyticsString = "New_Tutorial_Complete" ;	
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, analyticsString, null);
		
		BundleDownloader.GetSharedInstance().releaseTutorialBundles();
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.SOUND_NARRATION , true);
	}
	
	public void newChallaengeTutorialCompleted () {
		b_isNewChallengeTutorial = false ;
		newChallengeStepCount  = -2 ;
	}
	
	/// <summary>
	/// Closes the ship flow, then the new-challenge flow, then the intro flow, in that order.
	/// </summary>
	public void stopEntireTutorial() {
		shipTutorialCompleted();
		newChallaengeTutorialCompleted();
		introChallengeTutorialCompleted();
	}
	
	/// <summary>
	/// Hands the challenge back to normal play and enables the remaining colliders. If a cube
	/// manager exists, it resumes cube generation and restarts the enemy attack timer.
	/// Scenarios_1_5_0 uses its timeIntervalForEnemyAttack and has its threshold set to 100; any
	/// other scenario is cast to Scenarios_1_4_1, so only those two types are expected. All
	/// tutorial flags are cleared afterwards.
	/// </summary>
	public void pauseNewChallengeTutorial(){
		MainDriver.g_bIsIntroMissionFinished = true ;
		
		ChallengeControl.SharedInstance().GetCurrentChallenge().enableRemainColliders();
		if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager () != null)
		{
			ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager ().ResumeCubeGeneration ();
			
			BaseScenario ptrScenario = ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario();
			
			if(ptrScenario.GetType() == typeof(Scenarios_1_5_0)) //NOTE: Damage taken for new challenge
			{
				ChallengeControl.SharedInstance().GetCurrentChallenge().SetEnemyAttackTimer( TimerController.SharedInstance().AddTimer ( ((Scenarios_1_5_0)ptrScenario).timeIntervalForEnemyAttack , Const.NOTIFICATION_TYPE.NONE)) ;	
				((Scenarios_1_5_0)ptrScenario).defaultThresholdDamageValue	= 100;
			}
			else //For Old challenge NOTE: Damage taken
			{
				ChallengeControl.SharedInstance().GetCurrentChallenge().SetEnemyAttackTimer( TimerController.SharedInstance().AddTimer ( ((Scenarios_1_4_1)ptrScenario).damageTime , Const.NOTIFICATION_TYPE.NONE)) ;	
			}
		}	
		
		b_isNewChallengeTutorial = false;	
		b_IsShipTutorial = false;
		b_IsChallengeTutorial = false;
	}
	
	/// <summary>
	/// Each call first raises the analytics event and removes the current arrow and popup, even
	/// when it then returns early. A saved ship status of -1 stops all three flows here, not only
	/// the ship flow.
	/// </summary>
	public void updateChallengeTutorialStep(Hashtable _table = null) {
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ANALYTICS_STEP);
		
		hideTutorialArrowPopUp();
		hideTutorialPopUp();
		
		if( shipTutorialStepsCount == -1 )
		{
			return;
		}
		
		if ( b_IsChallengeTutorial )
		{
			// The counter is incremented before the bounds check, so after the last step it stays
			// past the end and later calls keep returning.
			currentStepCount++;
	
			int totalNumberOfSteps = MainDriver.g_pszChallengeTutorialInfo.Count;
	
			if ( currentStepCount >= totalNumberOfSteps)
			{
				return;
			}
			
			Hashtable daTableStep = MainDriver.g_pszChallengeTutorialInfo[currentStepCount] as Hashtable;
			m_challengeTutorialInfo = new ChallengeTutorialStepsInfo ( daTableStep );
			showArrowToPointInChallenge(_table); //Challenge	
		}
		else if ( b_IsShipTutorial ) 
		{	
			// Example: a step with 3 sub-steps shows index 0, 1 and 2 on successive calls. The
			// next call makes the index 3, which equals the count, so the step advances. The index
			// resets to 0 and sub-step 0 of the new step is shown in the same call.
			// SetMainCollidersforTutorial still receives the values from before the advance.
			shipTutorialStepsIndex++;
			
			bool check = getIsShipTutorialStepCompleted();
			UIController.GetSharedInstance().SetMainCollidersforTutorial(shipTutorialStepsIndex,shipTutorialStepsCount);
			
			if(check)
			{
				// Side effects tied to reaching a step: at step 2 the home tile's object is
				// placed, at step 4 one quadrant system is saved as explored, and at step 3 the
				// HUD key is updated.
				shipTutorialStepsCount++ ;
				if ( shipTutorialStepsCount == 2)
				{	
					GridInfo table = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid 58,3"));
					SessionManager.SharedInstance().AddPlacedObject ( Tile.getTilePtr ( table.row , table.col )) ;
				}
				if(shipTutorialStepsCount == 4)
				{
					ExplorationMapMenuAction[] quadSystemArray = UIController.camera_nui.GetComponentsInChildren<ExplorationMapMenuAction>(true);
					for(int i=0;i<quadSystemArray.Length;i++)
					{
						if(quadSystemArray[i].GetQuadrantSystemInfo() != null && quadSystemArray[i].GetQuadrantSystemInfo().code == "o1552")
						{	
							SessionManager.SharedInstance().SaveQuadrantSystemStatus(quadSystemArray[i],"statusExplored");
							break;
						}
					}
				}
				if ( shipTutorialStepsCount == 3)
				{
					SessionManager.SharedInstance().UpdateHUDDetailsKey();
				}
				// Removes and destroys each captain-rank officer that is not the assigned captain
				// and is flagged isCaptain.
				if(MainDriver.g_bIsShipTutorialRunning)
				{
					List<Avatar> captains = Avatar.GetAllOfficersBasedOnRank(EOfficerRank.captain);
					
					for(int i=0; i<captains.Count; i++)
					{
						if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.captain) != captains[i])
						{
							if(captains[i].GetOfficerInfo().isCaptain)
							{			
								SessionManager.SharedInstance().RemovePurchasedOfficer(captains[i]);
								captains[i].Destroy();
							}
						}
					}
				}
				
				
				// Saves the new step before the end check. On the last step, the saved count
				// equals the total until the finish event leads to shipTutorialCompleted, which
				// saves -1.
				updateShipTutorialNextStep ( shipTutorialStepsCount ) ;
				shipTutorialStepsIndex = 0 ;
				
				int totalNumberOfSteps = MainDriver.g_pszShipTutorialInfo.Count;
	
				if ( shipTutorialStepsCount >= totalNumberOfSteps)
				{
					// The data's last step is done: the whole tutorial ends, and the HUD comes back.
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENTIRE_TUTORIAL_FINISHED);
					return;
				}
				// The index was just set to 0, so this runs whenever the tutorial enters step 1.
				// It starts the camera glide and zooms on the home tile.
				if(shipTutorialStepsCount == 1 && shipTutorialStepsIndex == 0)
				{
					m_bmovecamera = true;
					Hashtable table = new Hashtable();
					GridInfo HomeTileInformation = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid 58,3"));
					Tile daTile =  Tile.getTilePtr ( HomeTileInformation.row , HomeTileInformation.col );		
					table.Add ( "tile" , daTile );
					EventHandler.SharedInstance().TriggerEvent ( EventId.EVENT_ZOOM_ON_ROOM , table );
				}
			}	
				
			//Ship Tutorial 
			Hashtable daTableStep = MainDriver.g_pszShipTutorialInfo[shipTutorialStepsCount] as Hashtable;
			// When the step did not advance, the count is unchanged and this builds the info for
			// the next sub-step of the same step.
			m_shipTutorialinfo = new TutorialStepInfo ( daTableStep ,shipTutorialStepsIndex );
			showArrowToPointInShip();
			
			// Per-step adjustments made after the arrow is shown: the arrow moves to x = -300, the
			// camera snaps to a fixed spot, or colliders are reapplied for sub-step 0 of step 5
			// and sub-step 12 of step 4.
			if ( shipTutorialStepsIndex == 2 && shipTutorialStepsCount == 1)
			{	
				g_ptrArrowGameObject.transform.localPosition = new Vector3(-300f,g_ptrArrowGameObject.transform.localPosition.y,g_ptrArrowGameObject.transform.localPosition.z) ;
			}	
			else if ( shipTutorialStepsIndex == 0 && shipTutorialStepsCount == 2)
			{
				UnityEngine.Camera.main.transform.localPosition = new Vector3(1667f , 1160f , -1000f);
			}	
			else if ( shipTutorialStepsIndex == 0 && shipTutorialStepsCount == 5)
			{
				UIController.GetSharedInstance().SetMainCollidersforTutorial(shipTutorialStepsIndex,shipTutorialStepsCount);
				
			}
			else if ( shipTutorialStepsIndex == 12 && shipTutorialStepsCount == 4)
			{
				UIController.GetSharedInstance().SetMainCollidersforTutorial(shipTutorialStepsIndex,shipTutorialStepsCount);		
			}
		}
		else if ( b_isNewChallengeTutorial ) 
		{
			// Same increment-then-check pattern as the intro flow, over
			// g_pszNewChallengeTutorialInfo.
			newChallengeStepCount++;
		
			int totalNumberOfSteps = MainDriver.g_pszNewChallengeTutorialInfo.Count;
			if ( newChallengeStepCount >= totalNumberOfSteps)
			{
				return;
			}
			
			Hashtable daTableStep = MainDriver.g_pszNewChallengeTutorialInfo[newChallengeStepCount] as Hashtable;
			m_challengeTutorialInfo = new ChallengeTutorialStepsInfo ( daTableStep );
			
			// Arms the new-challenge timer popup and clears the old flag, which re-enables the
			// index-15 handling in EVENT_FIRST.
			if(m_challengeTutorialInfo.trigger.Equals ( "stopTimerPopUp" ))
			{
				isNewChallengeTimerPopUpEnabled = true;
				isOldChallengeTimerTutorialEnabled = false;
			}
			
			// A "StopTutorial" step shows nothing; it returns control to the challenge and clears
			// the flags.
			if(m_challengeTutorialInfo.trigger.Equals ( "StopTutorial" ))
			{
				pauseNewChallengeTutorial();
			}
			else
				showArrowToPointInChallenge();
		}
	}
	
	/// <summary>
	/// Updates the HUD key, then saves the step number as the ship tutorial status.
	/// </summary>
	public void updateShipTutorialNextStep(int _shipTutorialNextStep) {
		SessionManager.SharedInstance().UpdateHUDDetailsKey();
		SessionManager.SharedInstance().updateTutorialStatus ( _shipTutorialNextStep );
	}
	
   	public void saveIntroChallengeTutorialStatus(bool status){
		SessionManager.SharedInstance().updateOpeningMissionStatus(status);
	}
	
	/// <summary>
	/// Moves the camera at most 0.8 units per call and stops once it is within 13.6 units of the
	/// target. For example, from 100 units away it takes about (100 - 13.6) / 0.8 ≈ 108 calls.
	/// </summary>
	private void MoveCameraonTile()
	{        
		
		
        InitPosition = UnityEngine.Camera.main.transform.localPosition;
        UnityEngine.Camera.main.transform.localPosition = Vector3.MoveTowards(InitPosition, PositionforTile, 0.8f);
        if(Vector3.Distance(UnityEngine.Camera.main.transform.localPosition , PositionforTile) <13.6f)
		{
			m_bmovecamera = false;
		}
		
    }
	
	/// <summary>
	/// Creates the ship arrow under the popup menu, using position and rotation from the step data,
	/// then sizes it. On 4:3 screens, an arrow whose z angle is not 0, 90, 180 or 270 is also
	/// tilted 40 degrees about x. It then builds the popup from popupStyle: 1 is top, 2 is left and
	/// 3 is bottom. Any other style creates no new popup.
	/// </summary>
	public void showArrowToPointInShip()
	{				
		isShipTutorialStarted = true ;
		g_ptrArrowGameObject = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/TutorialArrow").gameObject;
		g_ptrArrowGameObject.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
		g_ptrArrowGameObject.transform.localPosition = m_shipTutorialinfo.arrowPosition ;
		g_ptrArrowGameObject.transform.localScale = Vector3.one ;
		g_ptrArrowGameObject.transform.localRotation = Quaternion.Euler(0,0,m_shipTutorialinfo.arrowDirection);
		
		setTutorialArrowSize();
		
		// Exact 4:3 check; for example, 1024x768 and 2048x1536 match, while 16:9 screens keep the
		// default scale and rotation.
		if(Mathf.Approximately((float)Screen.width/(float)Screen.height,(1024f/768f)))
		{
			if (!Mathf.Approximately(g_ptrArrowGameObject.transform.localRotation.eulerAngles.z,0f)) 
			{
				if(!Mathf.Approximately(g_ptrArrowGameObject.transform.localRotation.eulerAngles.z,90f))
				{
					if(!Mathf.Approximately(g_ptrArrowGameObject.transform.localRotation.eulerAngles.z,180f))
					{
						if(!Mathf.Approximately(g_ptrArrowGameObject.transform.localRotation.eulerAngles.z,270f))
						{
							g_ptrArrowGameObject.transform.localRotation = Quaternion.Euler(40f,0,g_ptrArrowGameObject.transform.localRotation.eulerAngles.z) ;	
						}				
					}
				}
				
			} 
		}
		
		
		float x1 = 0 ;
		float y1 = 0 ;		

		switch ( m_shipTutorialinfo.popupStyle )
		{
			case 3 :
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Bottom").gameObject;	
				x1 = 0;
				y1 = 140;
				break ;
			case 2 :
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Left").gameObject;	
				x1 = 0;
				y1 = 0;
				break;
			case 1 :
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Top").gameObject;	
				x1 = 0;
				y1 = -125;
				// On step 0, sub-steps 2 and 3 shift the top popup 250 units to the right.
				if(shipTutorialStepsCount == 0)
				{
					if(shipTutorialStepsIndex == 2 || shipTutorialStepsIndex == 3)
						x1 = 250;
				}
				
				break;
			default :
				break;
		}
		if ( g_ptrTutorialPopup != null )
		{
			g_ptrTutorialPopup.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform ;
			g_ptrTutorialPopup.transform.localPosition = new Vector3( x1 ,  y1 , 0);
			g_ptrTutorialPopup.transform.localScale = new Vector3(1,1,1);
			// The popup prefab must contain "Anchor/Text-Tap". "Anchor/Action_Text" is optional
			// and is filled only when present.
			UILabel y = g_ptrTutorialPopup.transform.FindChild ( "Anchor/Text-Tap" ).GetComponent<UILabel>();
			
			string popUpDescription = m_shipTutorialinfo.popupDescription;				
			
			y.text = popUpDescription;
			y.transform.localPosition = m_shipTutorialinfo.popupDescriptionPosition;
		
			if ( g_ptrTutorialPopup.transform.FindChild ( "Anchor/Action_Text" ) )
			{
				UILabel z = g_ptrTutorialPopup.transform.FindChild ( "Anchor/Action_Text" ).GetComponent<UILabel>();
				
				z.text = m_shipTutorialinfo.popupActionDescription;
				z.transform.localPosition = m_shipTutorialinfo.popupActionTextPosition;
			}
		}
	}
	
	/// <summary>
	/// Challenge counterpart of the method above. It places the arrow through showTutorialArrow,
	/// then builds the popup by style. Tutorial index 0 with the left style uses offset (160, -85).
	/// From index 13 onward, the description is rebuilt around the label of the default ship
	/// capability whose earning type is "ChallengePoint%" and whose type matches the current
	/// challenge.
	/// </summary>
	public void showArrowToPointInChallenge(Hashtable _table = null)
	{
		//Challenge		
		showTutorialArrow(_table);
		
		float x1 = 0 ;
		float y1 = 0 ;
		switch ( m_challengeTutorialInfo.popUpStyle )
		{
			case 3 :
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Bottom").gameObject;	
				x1 = 0;
				y1 = 140;
				break ;
			case 2 :
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Left").gameObject;	
				x1 = 0;
				y1 = 0;
				if(getCurrentTutorialIndex() == 0)				
				{
					x1 = 160;
					y1 = -85;
				}
					
				break;
			case 1 :
				g_ptrTutorialPopup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Tutorial_PopUp_Type_Top").gameObject;	
				x1 = 0;
				y1 = -125;
				break;
			default :
				break;
		}
		if ( g_ptrTutorialPopup != null )
		{
			g_ptrTutorialPopup.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform ;
			g_ptrTutorialPopup.transform.localPosition = new Vector3( x1 ,  y1 , 0);
			g_ptrTutorialPopup.transform.localScale = new Vector3(1,1,1);
			UILabel y = g_ptrTutorialPopup.transform.FindChild ( "Anchor/Text-Tap" ).GetComponent<UILabel>();
			
			string popUpDescription = m_challengeTutorialInfo.description;
			if(getCurrentTutorialIndex() >= 13)
			{
				string challengeType = ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeTypeString ;
		
				string speciaAbilityString = UIController.GetSharedInstance().m_pszShipCapabilites.Find(x => x.is_default && x.earningType == "ChallengePoint%" && x.type == challengeType).label;
				popUpDescription = getOldChallengePopUpDescripton(speciaAbilityString);
			}
			
			y.text = popUpDescription;
			y.transform.localPosition = m_challengeTutorialInfo.descriptionPosition;
		
			if ( g_ptrTutorialPopup.transform.FindChild ( "Anchor/Action_Text" ) )
			{
				UILabel z = g_ptrTutorialPopup.transform.FindChild ( "Anchor/Action_Text" ).GetComponent<UILabel>();
				
				z.text = m_challengeTutorialInfo.popupActionDescription;
			}
		}
	}
	
   	/// <summary>
   	/// Acts only when the step's fire id is 1: the enemy at list position 3 fires on the officer at
   	/// list position 1.
   	/// </summary>
   	public void fireCharecter()
	{
		int charecterId = getCurrentTutorialIndexFireCharecterId();
		if(charecterId == 1)
		{
			Avatar ptrEnemyShipAvatar = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllEnemiesList()[3];
			Avatar ptrPlayerShipAvatar = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList()[1];
			
			ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeStory().FirePhaser(ptrEnemyShipAvatar, ptrPlayerShipAvatar,1);
		}
	}
	
    /// <summary>
    /// Places the arrow in one of four ways. A character id of 0 or more puts it over that enemy.
    /// An "officerHeal" trigger with a fire id of 0 or more puts it over that officer. A cube table
    /// puts it above the cube's final target. Otherwise the step's stored position is used.
    /// </summary>
    public void showTutorialArrow(Hashtable _table = null) {
   		hideTutorialPopUp();
      
		g_ptrArrowGameObject = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/TutorialArrow").gameObject;
		g_ptrArrowGameObject.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
		
		Vector3 ArrowposotionVector3 = m_challengeTutorialInfo.arrowPosition;
	
		// Holds the step's character id, parsed with int.Parse, so the step data must hold an
		// integer string; a negative value selects no enemy.
		int hasStepCompleted = getCurrentTutorialStepCharecterID();
		int enemyIndex = getCurrentTutorialIndexFireCharecterId();
		string challengeTriggerType = geturrentChallengeTriggerType();
		if(hasStepCompleted >= 0)
		{
			// The arrow sits 1300 world units above the avatar at z = 0 and 0.35 scale. The avatar
			// is frozen and the scene timer paused until the step is done.
			ChallengeControl.SharedInstance().GetCurrentChallenge().enableEnemiesColliders(hasStepCompleted);
			Avatar ptrEnemyShipAvatar = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllEnemiesList()[hasStepCompleted];
			ptrEnemyShipAvatar.m_bCanMoveInChallenge = false ;
			ArrowposotionVector3 = ptrEnemyShipAvatar.GetAvatarGameObject().transform.position;
			ArrowposotionVector3.y+=1300f;
			ArrowposotionVector3.z=0;
			g_ptrArrowGameObject.transform.parent = ptrEnemyShipAvatar.GetAvatarGameObject().transform;
			g_ptrArrowGameObject.layer = LayerMask.NameToLayer("Default");
			g_ptrArrowGameObject.GetComponent<UIPanel>().sortingOrder = 1;
			g_ptrArrowGameObject.transform.position = ArrowposotionVector3;
			g_ptrArrowGameObject.transform.localScale = new Vector3(0.35f,0.35f,0.35f);
			ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeStory().PauseSceneTimer();
		}
		else if(challengeTriggerType != null && challengeTriggerType.Equals ( "officerHeal" ))
		{	
			if(enemyIndex >= 0)
			{
				Avatar ptrOfficerAvatar = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList()[enemyIndex];
				ptrOfficerAvatar.m_bCanMoveInChallenge = false ;
				ArrowposotionVector3 = ptrOfficerAvatar.GetAvatarGameObject().transform.position;
				ArrowposotionVector3.y+=1300f;
				ArrowposotionVector3.z=0;
				g_ptrArrowGameObject.transform.parent = ptrOfficerAvatar.GetAvatarGameObject().transform;
				g_ptrArrowGameObject.layer = LayerMask.NameToLayer("Default");
				g_ptrArrowGameObject.transform.position = ArrowposotionVector3;
				g_ptrArrowGameObject.transform.localScale = new Vector3(0.35f,0.35f,0.35f);
				ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeStory().PauseSceneTimer();
			}	
		}
		else if(_table != null)
		{	
			// The arrow goes 50 units above the cube's final target at a fixed z of 260, under the
			// cube's parent.
			ChallengeCube ptrChallengeCube = _table["cubeObject"] as ChallengeCube ;
			ArrowposotionVector3 = ptrChallengeCube.GetFinalTargetPos() ;
			ArrowposotionVector3.y +=50f;
			ArrowposotionVector3.z = 260f; 
			Transform cubeParent = ptrChallengeCube.GetGameObject().transform.parent;
			g_ptrArrowGameObject.layer = LayerMask.NameToLayer("Default");
			g_ptrArrowGameObject.transform.parent = cubeParent;
			g_ptrArrowGameObject.transform.position = ArrowposotionVector3;			
			g_ptrArrowGameObject.transform.localScale = Vector3.one ;	
		}
		else
		{
			g_ptrArrowGameObject.transform.localPosition = ArrowposotionVector3 ;
			g_ptrArrowGameObject.transform.localScale = Vector3.one ;
		}
		// Rotation is applied after positioning in every case.
		g_ptrArrowGameObject.transform.localRotation = Quaternion.Euler(0,0,m_challengeTutorialInfo.arrowDirection);

		// Sizing is skipped for arrows attached to avatars, so they keep their 0.35 scale.
		if(hasStepCompleted < 0)
		{
			if(challengeTriggerType == null || !challengeTriggerType.Equals ( "officerHeal" ))
				setTutorialArrowSize();
		}
    }
	
	public void hideTutorialPopUp() {	
		if ( g_ptrTutorialPopup != null) {
			UnityEngine.Object.Destroy ( g_ptrTutorialPopup);
		}
	}

	/// <summary>
	/// Nulls the field so later checks and the next step see no arrow.
	/// </summary>
	public void hideTutorialArrowPopUp() {		
		if ( g_ptrArrowGameObject != null) {
			UnityEngine.Object.Destroy ( g_ptrArrowGameObject);		
			g_ptrArrowGameObject = null ;
		}
	}	
	
	/// <summary>
	/// Closes the popup and arrow. At tutorial index 5 it also starts a 5 second tutorial timer if
	/// none is running.
	/// </summary>
	public void dismissTutorialView() {
		hideTutorialPopUp();
		hideTutorialArrowPopUp();
		
		if(getCurrentTutorialIndex() == 5)
		{
			ChallengeUI2014 tScript = UIController.camera_nui.transform.GetComponentInChildren<ChallengeUI2014>();
				
			if(tScript.m_tutorialTimer == null)
				tScript.m_tutorialTimer = TimerController.SharedInstance().AddTimer ( 5.0f , Const.NOTIFICATION_TYPE.NONE  );	
		}
		
	}
	
	/// <summary>
	/// These getters read the current challenge step, so their values follow whichever challenge
	/// flow built it last.
	/// </summary>
	public ECubeType getCurrentTutorialIndexIconType(){
		return (ECubeType) m_challengeTutorialInfo.iconType;
	}
	
	public int getCurrentTutorialIndexFireCharecterId(){
		return m_challengeTutorialInfo.fireCharecterId ;
	}
	
   	public Vector3 getArrowPosition() {
		return m_challengeTutorialInfo.arrowPosition;
	}
	
	public int getCurrentChallengeCubesCount() {
		return m_challengeTutorialInfo.triggerValue ;
	}		

	public string geturrentChallengeTrigger() {
		return m_challengeTutorialInfo.trigger ;
	}
	
	public string geturrentChallengeTriggerType() {
		return m_challengeTutorialInfo.triggerType ;
	}
	
	public int getCurrentTutorialIndex() {
		return m_challengeTutorialInfo.tutorialIndex ;
	}
	
	public int getCurrentTutorialStepCount(){
		return shipTutorialStepsCount;
	}
	
	public int getCurrentTutorialStepIndex(){
		return shipTutorialStepsIndex;
	}
	
	public string getCurrentTutorialTriggerObjectName() {
		return m_shipTutorialinfo.triggerObjectName ;
	}
	
	public int getCurrentTutorialStepCharecterID() {
		return int.Parse (m_challengeTutorialInfo.charecterId );
	}
	
	public bool getIsNewChallengeTutorial(){
		return b_isNewChallengeTutorial;
	}
	
   	public bool getIsChallengeTutorial(){
		return b_IsChallengeTutorial;
	}
	
	public bool getIsShipTutorial(){
		return b_IsShipTutorial;
	}
	
	/// <summary>
	/// Example: if the current step's "Steps" list has 4 entries, this returns true only when the
	/// index is exactly 4. Any other index, including -1, returns false.
	/// </summary>
	public bool getIsShipTutorialStepCompleted() {
		
		Hashtable table = MainDriver.g_pszShipTutorialInfo[shipTutorialStepsCount] as Hashtable ;
		ArrayList steps = table["Steps"] as ArrayList;
		int sizeOfSteps = steps.Count ;
		
		if ( sizeOfSteps == shipTutorialStepsIndex )		
			return true ;
		
		return false ;
	}
	/// <summary>
	/// Indices 14 and 16 get the "use Energy" text, and 15 and 17 get the 20-second warning; any
	/// other index returns an empty string.
	/// </summary>
	public string getOldChallengePopUpDescripton(string specialAbilityString)
	{
		string description = string.Empty;
		if(getCurrentTutorialIndex() == 14 || getCurrentTutorialIndex() == 16)
			description = "Tap " + specialAbilityString + " to use Energy to fill the Progress bar before time expires!";
		
		else if(getCurrentTutorialIndex() == 15 || getCurrentTutorialIndex() == 17)
			description = "Only 20 seconds left! Collect Energy and tap on " + specialAbilityString + " to fill the Progress bar!";
		return description;
	}
	
	#region Other Setters
	/// <summary>
	/// These setters write the static flags directly, without the resets the start and complete
	/// methods perform.
	/// </summary>
	public void setIsShipTutorial ( bool isEnable ){
		b_IsShipTutorial = isEnable;
	}
	
	public void setIsChallengeTutorial ( bool isEnable ){
		b_IsChallengeTutorial = isEnable;
	}
	
	public void setIsNewChallengeTutorial(bool isEnable){
		b_isNewChallengeTutorial = isEnable;
	}
	
	public void setNewChallengeTutorialCount(int index){
		newChallengeStepCount = index;	
	}
	#endregion
	
	#region Popup ste
	/// <summary>
	/// Builds five intro message strings under the "info" key and starts loading the narration
	/// bundle. It then runs the popup coroutine through MainDriver, because this class cannot start
	/// coroutines itself.
	/// </summary>
	public void blastSequenceFinished(){
		ArrayList infoArray = new ArrayList();
		Hashtable dataTable = new Hashtable();
		string temp1 = "Greetings, Admiral. Approximately 16 hours ago, the USS Valiant was destroyed by an unknown attacker, deep within a mysterious area of space known as the Trexelian Expanse.";
		infoArray.Add ( temp1 );
		
		string temp2 = "You have been selected to take command of our newest exploratory starship and continue the Valiant's mission. Your goal is to discover the fate of the Valiant and explore the Trexelian Expanse in the name of the Federation.";
		infoArray.Add ( temp2 );
		
		string temp3 = "Please be aware, there seems to be some element of multiphasic temporal convergence at play. Starfleet Officers who claim to be from different eras have arrived and are offering their assistance.";
		infoArray.Add ( temp3 );
		
		string temp4 = "Additionally, your new ship is unfinished. You will need to complete construction and select your crew in order to accomplish your primary mission.";
		infoArray.Add ( temp4 );
		
		string temp = "But be warned, the Expanse is a wild and dangerous place, home to dozens of new races, undiscovered planets, and ancient secrets. \n \n Good luck, Admiral. Starfleet out.";
		infoArray.Add ( temp );
		
		dataTable.Add( "info", infoArray ) ;
	
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.SOUND_NARRATION,null);
	
		MainDriver.GetSharedInstance().StartExternalCoroutine(startIntroChallengePopup(dataTable));
	}
	
	/// <summary>
	/// Waits a frame at a time until the narration bundle is available. It then initialises the
	/// popup, loads its sounds, and shows the messages with the title.
	/// </summary>
	public IEnumerator startIntroChallengePopup(Hashtable challengeHashTable) {
		while ( BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.SOUND_NARRATION) == null ){
			yield return null ;
		}
		ChallengeIntroPopUp.GetSharedInstance().InitializeData();
		SoundManager.SharedInstance.loadSounds(BundleDownloader.BUNDLEID.SOUND_NARRATION,-1);
		ChallengeIntroPopUp.GetSharedInstance().startIntroChallengePopUp( challengeHashTable,"INCOMING MESSAGE");
	}
	#endregion
	
	/// <summary>
	/// On 4:3 screens, an arrow at 90 or 270 degrees keeps unit scale, one at 0 or 180 becomes
	/// (1.25, 0.8, 1.25), and any other angle becomes (1.25, 1, 1). eulerAngles reports 0 to 360,
	/// so an arrowDirection of -90 reads as 270 and keeps unit scale.
	/// </summary>
	private void setTutorialArrowSize() {
		if(Mathf.Approximately((float)Screen.width/(float)Screen.height,(1024f/768f)))
		{
			if(Mathf.Approximately(g_ptrArrowGameObject.transform.localRotation.eulerAngles.z,90f) ||
			Mathf.Approximately(g_ptrArrowGameObject.transform.localRotation.eulerAngles.z,270f))
				g_ptrArrowGameObject.transform.localScale = Vector3.one;

			else if(Mathf.Approximately(g_ptrArrowGameObject.transform.localRotation.eulerAngles.z,180f) || Mathf.Approximately(g_ptrArrowGameObject.transform.localRotation.eulerAngles.z,0f))
			{
				g_ptrArrowGameObject.transform.localScale = new Vector3(1.25f, 0.8f, 1.25f);				
			}
			else
			{           
				g_ptrArrowGameObject.transform.localScale = new Vector3(1.25f, 1f, 1f);				
			}
		}
	}
}
