/*
 * Drives the in-challenge HUD: two rows of twelve cube slots for attack and defense, a start and
 * pause overlay, the pause and resume button, the paid extra-cubes button and the result banners.
 * Awake finds the children by path and registers for events, so cube collection and use update the
 * slot sprites through Event_Handler_Callback until OnDestroy removes the listeners.
 * ShowStartOverlay shows the overlay and, when not paused, fills in requirements and averages.
 * OnClickStartChallenge then starts or resumes the current challenge, and OnClickPause toggles
 * between the two using the shared m_bPaused flag. InvokeResult tears down the cube manager and
 * calls SetSuccess or SetFailure by name after a delay, while the tutorial path schedules
 * InvokeEvent by name to spawn guided cubes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

/// <summary>
/// Implements IEventListener so EventHandler can deliver cube, timer and abort events to
/// Event_Handler_Callback.
/// </summary>
public class ChallengeUI2014 : MonoBehaviour, IEventListener
{

	/// <summary>
	/// Empty-slot sprites of the attack bar, with index i holding slot i+1; each pairs with the
	/// same index in m_pszActiveAttackCubes, and a slot shows as filled when its active sprite is
	/// enabled and its inactive one disabled.
	/// </summary>
	private List<UISprite> 				m_pszInactiveAttackCubes; 
	/// <summary>
	/// Defense counterparts of the attack lists, filled from the bottom bar under the same pairing
	/// rule.
	/// </summary>
	private List<UISprite> 				m_pszInactiveDefenseCubes; 
	private List<UISprite> 				m_pszActiveAttackCubes; 
	private List<UISprite> 				m_pszActiveDefenseCubes; 
	public Transform 					m_ChallengeUIRoot;
	private Transform 					m_AttackBarRoot;
	private Transform 					m_DefenseBarRoot;
	private UnityEngine.GameObject		m_ChallengeOverlay;
	private UISprite					m_PausedSprite; 

	/// <summary>
	/// True between a pause press and the next resume; it decides whether OnClickStartChallenge
	/// starts or resumes, and whether ShowStartOverlay refills the start details.
	/// </summary>
	private bool						m_bPaused;
	private UIButton 					m_btnSpendDilithium;
	/// <summary>
	/// Enabled color restored by updateDilithiumButtonStatus; the disabled state uses gray instead.
	/// </summary>
	private Color32 					dilithiumButtonColor 	= new Color32(170,56,123,255);
	
	private GameObject					m_ptrLeftBar;
	private GameObject 					m_ptrStartLabel;
	private GameObject 					m_ptrSuccessLabel;
	private GameObject 					m_ptrFailureLabel;

	/// <summary>
	/// Name of the overlay child chosen in Awake, used as the path prefix for every overlay lookup,
	/// so it must match a real child name.
	/// </summary>
	private string					challengeOverlay;
    /// <summary>
    /// Set only on the tutorial start path; Event_Handler_Callback matches EVENT_TIMER_DESTROYED
    /// data against it, and InvokeEvent clears it.
    /// </summary>
    public Timer m_tutorialTimer;

	void Awake( )
	{
		m_ChallengeUIRoot 	  = transform;
		// Child paths must match the prefab hierarchy exactly; every later lookup by path in this
		// class has the same dependency.
		m_AttackBarRoot		  = m_ChallengeUIRoot.FindChild("TopAnchor/Panel/CollectionBar");
		m_DefenseBarRoot		  = m_ChallengeUIRoot.FindChild("BottomAnchor/Panel/CollectionBar");
		m_btnSpendDilithium   = transform.FindChild("BottomAnchor/Panel/QuickFixPanel").GetComponent<UIButton>();
		
		m_pszInactiveAttackCubes = new List<UISprite>();
		m_pszActiveAttackCubes = new List<UISprite>();
		// Builds the lists in slot order 1 to 12, so list index 0 is Panel01; the event handlers
		// rely on this when they subtract one from a cube number.
		for (int i=1;i<=12 ; i++)
		{
			string strText = i.ToString();
			// Pads one-digit numbers to two, so i = 7 gives "07" and looks up Panel07_inactive and
			// Panel07_active, while i = 12 stays "12".
			strText = (strText.Length>1?strText:"0"+strText);
			m_pszInactiveAttackCubes.Add(m_AttackBarRoot.Find("Panel"+strText+"_inactive").GetComponent<UISprite>());
			m_pszActiveAttackCubes.Add(m_AttackBarRoot.Find("Panel"+strText+"_active").GetComponent<UISprite>());
		}

		m_pszInactiveDefenseCubes = new List<UISprite>();
		m_pszActiveDefenseCubes = new List<UISprite>();
		for (int i=1;i<=12 ; i++)
		{
			string strText = i.ToString();
			strText = (strText.Length>1?strText:"0"+strText);
			m_pszInactiveDefenseCubes.Add(m_DefenseBarRoot.Find("Panel"+strText+"_inactive").GetComponent<UISprite>());
			m_pszActiveDefenseCubes.Add(m_DefenseBarRoot.Find("Panel"+strText+"_active").GetComponent<UISprite>());
		}

		// Picks the overlay name once; ShowStartOverlay and the click handlers reuse it without
		// checking the training flag again.
		challengeOverlay = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? "ChallengeOverlayTraining" : "ChallengeOverlay";
		
		// Hides the plain overlay and shows the training one, so only the overlay matching
		// challengeOverlay is active.
		if(MainDriver.GetSharedInstance().m_bIsTrainingChallenge)
		{
			 transform.FindChild("ChallengeOverlay").gameObject.SetActive(false);
			 transform.FindChild("ChallengeOverlayTraining").gameObject.SetActive(true);
		}

		m_PausedSprite		  = m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01/btn_Pause").GetComponent<UISprite>(); 
		m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01").GetComponent<UISprite>().color = (Color)new Color32(255,179,0,255);

		// Before the intro mission is finished, the top panel button starts disabled and gray;
		// OnClickStartChallenge re-enables it and then disables it again on that same tutorial
		// path.
		if(!MainDriver.g_bIsIntroMissionFinished) {
			m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01").GetComponent<UIButton>().enabled = false;
			m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01").GetComponent<UISprite>().color = Color.gray;
		}
		
		m_ptrLeftBar			= m_ChallengeUIRoot.FindChild("LeftAnchor/LeftPanel").gameObject;
		m_ptrStartLabel			= transform.FindChild("BottomAnchor/Panel/BGstart").gameObject;
		m_ptrSuccessLabel		= transform.FindChild("BottomAnchor/Panel/BGsuccess").gameObject;
		m_ptrFailureLabel		= transform.FindChild("BottomAnchor/Panel/BGalert").gameObject;
		
		m_bPaused				= false;

		// Registered once here rather than in OnEnable, so events keep updating the slots while
		// the HUD is inactive; paired with UnRegisterEvents in OnDestroy.
		RegisterEvents();
	}


	void OnDestroy()
	{
		UnRegisterEvents();
	}


	/// <summary>
	/// Copies the cube manager's current attack and defense counts onto the slot sprites, filling
	/// slots from 1 up to each count, because OnDisable resets every slot to empty.
	/// </summary>
	void OnEnable( )
	{
		//Fill in the cube status upon enablement2014 UI
		if( ChallengeControl.SharedInstance( ).GetCurrentChallenge( ) != null ) 
		{
			if( ChallengeControl.SharedInstance( ).GetCurrentChallenge( ).GetCubeManager( ) != null )
			{ 
				int iAttackCubesCount = ChallengeControl.SharedInstance( ).GetCurrentChallenge( ).GetCubeManager( ).GetAttackCubesCount();
				int iDefenseCubesCount = ChallengeControl.SharedInstance( ).GetCurrentChallenge( ).GetCubeManager( ).GetDefenseCubesCount();

				// With fewer than 5 attack cubes, or with no challenge or cube manager (the else
				// branches), the sprite on the first child of RightAnchor is hidden; at 5 or more
				// it is left unchanged.
				if( iAttackCubesCount < 5 )
				{
					GameObject ptrObject  = transform.FindChild("RightAnchor").GetChild(0).gameObject;
					
					if( ptrObject != null )
					{
						ptrObject.GetComponent<UISprite>().enabled = false;
					}
				}


				// Counts index straight into the twelve-entry lists, so a count of 3 fills indices
				// 0, 1 and 2.
				for( int i = 0 ; i < iAttackCubesCount ; i++ )
				{
					m_pszActiveAttackCubes[i].enabled = true;
					m_pszInactiveAttackCubes[i].enabled = false;			
				}
				
				for( int i = 0 ; i < iDefenseCubesCount ; i++ )
				{
					m_pszActiveDefenseCubes[i].enabled = true;
					m_pszInactiveDefenseCubes[i].enabled = false;			
				}
			}
			else
			{
				GameObject ptrObject  = transform.FindChild("RightAnchor").GetChild(0).gameObject;
				
				if( ptrObject != null )
				{
					ptrObject.GetComponent<UISprite>().enabled = false;
				}
			}
		}
		else 
		{
			GameObject ptrObject  = transform.FindChild("RightAnchor").GetChild(0).gameObject;
			
			if( ptrObject != null )
			{
				ptrObject.GetComponent<UISprite>().enabled = false;
			}
		}
	}


	/// <summary>
	/// Resets all twenty-four slot sprites to empty, so the next OnEnable can rebuild them from the
	/// cube manager counts alone.
	/// </summary>
	void OnDisable( )
	{
		//Clean up the cubes in this UI
		foreach( UISprite ptrSprite in m_pszInactiveAttackCubes )
		{
			ptrSprite.enabled = true;
		}

		foreach( UISprite ptrSprite in m_pszInactiveDefenseCubes ) 
		{
			ptrSprite.enabled = true; 
		}

		foreach( UISprite ptrSprite in m_pszActiveAttackCubes )
		{
			ptrSprite.enabled = false;
		}
		foreach( UISprite ptrSprite in m_pszActiveDefenseCubes )
		{
			ptrSprite.enabled = false;
		}
	}

	/// <summary>
	/// Invoked by name two seconds after a fresh start; renaming it breaks the Invoke string in
	/// OnClickStartChallenge.
	/// </summary>
	public void DisableAnim()
	{
		m_ptrStartLabel.SetActive(false);
	
	}


	/// <summary>
	/// Handles the overlay's start button for both a first start and a resume, chosen by m_bPaused;
	/// both paths hide the overlay, restart the looping gameplay sound for combat types and finish
	/// by refreshing the extra-cubes button.
	/// </summary>
	public void OnClickStartChallenge( )
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_StartMission, 1f, false, 1, 0);
		
		//Activate the pipe scrollers
		Camera.main.GetComponent<CameraAspectRatio>().enabled = true;

		// First start: restores character avatars, moves the challenge to IN_CHALLENGE and plays
		// the bottom start banner, which two delayed calls later hide.
		if( !m_bPaused )
		{
			//Notify characters to go back to their previous state before start
			List<SceneCharacterBind> listSceneCharacterBind = ChallengeControl.SharedInstance().GetCurrentChallenge().GetSceneCharacterBindList();
			// Entries without an avatar are skipped.
			for(int i = 0; i < listSceneCharacterBind.Count; i++){
				if(listSceneCharacterBind[i].ObjectAvatar != null){
					listSceneCharacterBind[i].ObjectAvatar.RestoreToPreviousState();
				}
			}
			
			ChallengeControl.SharedInstance().GetCurrentChallenge().SetState( EChallengeState.IN_CHALLENGE );
			m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01").GetComponent<UIButton>().enabled = true;

			m_ptrStartLabel.animation.Play("ChallengeBottomPanelsAnim");

			// Both calls run two seconds later by method name: DisableAnim deactivates the start
			// label object, and stopBottomPanelAnimation stops its animation and hides its sprite.
			Invoke("DisableAnim", 2);
			Invoke("stopBottomPanelAnimation", 2.0f);
			transform.FindChild(challengeOverlay).gameObject.SetActive(false);
			
			m_PausedSprite.spriteName 	= "ChallengeHUDPause";
			m_PausedSprite.enabled		= true;
			
			EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_HIDE_TUTORIAL_VIEW );
			
			// Tutorial path: a near-zero timer is stored so a matching EVENT_TIMER_DESTROYED can
			// drive InvokeEvent, normal cube generation is paused, and the pause and extra-cubes
			// buttons are grayed; updateDilithiumButtonStatus below also keeps the extra-cubes
			// button off while the intro flag is unset.
			if( !MainDriver.g_bIsIntroMissionFinished )
			{
				m_tutorialTimer = TimerController.SharedInstance().AddTimer(0.001f, Const.NOTIFICATION_TYPE.NONE, null);
                ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().PauseCubeGeneration();
				m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01").GetComponent<UIButton>().enabled = false;
                m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01").GetComponent<UISprite>().color = Color.gray;
				m_btnSpendDilithium.enabled = false;
				m_btnSpendDilithium.defaultColor = Color.gray;
				m_btnSpendDilithium.UpdateColor(true);
			}

			//Play challenge specific sounds
			if( ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT)
			{
 				// Only CHARACTER_COMBAT and SPACE_COMBAT have a looping track; other challenge
 				// types play nothing here.
 				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeGameplay, 1f, true, 1, 0);
			}
			else if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT)
			{
				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeGameplay, 1f, true, 1, 0);
			}	
			
		}
		else
		{
			// Resume path: the challenge is resumed and m_bPaused cleared, without replaying the
			// start banner or touching avatars.
			ChallengeControl.SharedInstance( ).GetCurrentChallenge().ResumeChallenge( );
			transform.FindChild( challengeOverlay ).gameObject.SetActive( false );
			
			m_PausedSprite.spriteName = "ChallengeHUDPause";
			m_bPaused = false;
			
			//Play challenge specific sounds
			if( ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT)
			{
 				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeGameplay, 1f, true, 1, 0);
			}
			else if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT)
			{
				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeGameplay, 1f, true, 1, 0);
			}	
		}
		
		// Runs on both paths and re-enables the extra-cubes button that ShowStartOverlay grayed
		// out, when the rules allow.
		updateDilithiumButtonStatus();
	}
	
	
	/// <summary>
	/// Only opens a confirmation popup; the abort itself happens when
	/// EVENT_ABORT_CHALLENGE_POPUP_YES reaches Event_Handler_Callback.
	/// </summary>
	public void OnClickAbortChallenge( )
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AbortButtonSound, 1f, false, 1, -1);
		// The popup's parent object is assigned before Init, so the popup is built under the
		// shared UI object.
		UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
		UIController.GetSharedInstance().GetPopupSharedInstance().Init();
		UIController.GetSharedInstance().GetPopupSharedInstance().createAbortChallengePopup("Abort Mission", "Are you sure that you want to abort the Mission?", "Yes", "No");
	}
	
	/// <summary>
	/// Spends 2 dilithium for 5 defense and 5 attack cubes; the sound plays before the balance
	/// check, so it plays whether or not the purchase goes through.
	/// </summary>
	public void OnClickMoreHeal()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DilithiumSpent, 1f, false, 1, -1);
		
		//May want to double check that we have sufficient Dilithium which means player may be doing something tricky
		if(UIController.GetSharedInstance().isDilithiumUsageOn && HUDdisplay.g_iDilithium >= 2){
			//tell hud we spent dilithium
			HUDdisplay.ChangeCostValues(false, 0, 0, 0, 2, 0, 0);
			// Analytics payload names the challenge, its code and category, the fixed cost of 2
			// and the player level.
			Hashtable hash = new Hashtable();
			hash.Add("Item_name", ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().label);
			hash.Add("Item_code", ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().code);
			hash.Add("Category", ChallengeControl.SharedInstance( ).GetCurrentChallenge( ).GetChallengeInfo().categoryCode);
			hash.Add("DilithiumCost", "2");
			hash.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Challenge_Icon_Boost", hash);


			ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GenerateCubesOfType(ECubeType.DEFENSE_CUBE, 5);
			ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GenerateCubesOfType(ECubeType.ATTACK_CUBE, 5);
			ChallengeControl.SharedInstance().dilithiumUsed(2);//-2 dilithium from onscreen display
			
			// Re-reads g_iDilithium after the spend calls, so whatever they changed decides
			// whether another purchase is possible; below 2 the button is grayed.
			if(HUDdisplay.g_iDilithium < 2){
				//Disable "more cubes" button to save effort as no more cubes can be generated.
				m_btnSpendDilithium.enabled = false;
				m_btnSpendDilithium.defaultColor = Color.gray;
				m_btnSpendDilithium.UpdateColor(true);
			}
		}
		else{
			//This shouldn't happen but if somehow we got here without enough Dilithium then we should disable "more cubes"
			m_btnSpendDilithium.enabled = false;
			m_btnSpendDilithium.defaultColor = Color.gray;
			m_btnSpendDilithium.UpdateColor(true);
		}
	}

	/// <summary>
	/// Lays out and shows the overlay for either a fresh start or a pause; layout, button text,
	/// icon and extra-cubes state are set in both cases, while the requirements, averages, banner
	/// reset, health bar reset and unlock levels run only when m_bPaused is false.
	/// </summary>
	public void ShowStartOverlay( )
	{
		// The two branches differ only in UI scale, left bar height and the vertical offsets of
		// the outlines and buttons; in training only the start button is placed, at x 0.
		if( ScreenResolution.g_bIsiPadResolution )
		{	
			m_ChallengeUIRoot.localScale	= Const.NEW_CHALLENGE_UI_SCALE_IPAD;
			m_ptrLeftBar.GetComponent<UISprite>().height = 867;
		
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline01" ).transform.localPosition = new Vector3(-406, 470, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline02" ).transform.localPosition = new Vector3(45, 470, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline03" ).transform.localPosition = new Vector3(496, 470, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline04" ).transform.localPosition = new Vector3(-406, -460, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline05" ).transform.localPosition = new Vector3(45, -460, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline06" ).transform.localPosition = new Vector3(496, -460, 0);
			

			if( !MainDriver.GetSharedInstance().m_bIsTrainingChallenge )
			{
				m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/StartMissionButton" ).transform.localPosition = new Vector3(167, 225, 0);
				m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/AbortMissionButton" ).transform.localPosition = new Vector3(-187, 225, 0);
			}
			else
			{
				m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/StartMissionButton" ).transform.localPosition = new Vector3(0, 225, 0);
			}
		}
		else
		{
			m_ChallengeUIRoot.localScale	= Const.NEW_CHALLENGE_UI_SCALE;
			m_ptrLeftBar.GetComponent<UISprite>().height = 663;
		
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline01" ).transform.localPosition = new Vector3(-406, 343, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline02" ).transform.localPosition = new Vector3(45, 343, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline03" ).transform.localPosition = new Vector3(496, 343, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline04" ).transform.localPosition = new Vector3(-406, -325, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline05" ).transform.localPosition = new Vector3(45, -325, 0);
			m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/Outline06" ).transform.localPosition = new Vector3(496, -325, 0);
		
			if( !MainDriver.GetSharedInstance().m_bIsTrainingChallenge )
			{
				m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/StartMissionButton" ).transform.localPosition = new Vector3(167, 187, 0);
				m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/AbortMissionButton" ).transform.localPosition = new Vector3(-187, 187, 0);
			}
			else
			{
				m_ChallengeUIRoot.FindChild( challengeOverlay + "/CenterAnchor/StartMissionButton" ).transform.localPosition = new Vector3(0, 187, 0);
			}
		}

		// Text is reset to START MISSION here; OnClickPause overwrites it with RESUME MISSION
		// after this call, so that order must stay.
		transform.FindChild( challengeOverlay + "/CenterAnchor/StartMissionButton/TextAbortMission" ).GetComponent<UILabel>( ).text = "START MISSION";
		transform.FindChild( challengeOverlay ).gameObject.SetActive( true );
		
		// Shows the play icon while the overlay is up; start and resume switch back to the pause
		// icon.
		m_PausedSprite.spriteName 	= "ChallengeHUDPlay";
		
		ChallengeControl.SharedInstance( ).GetCurrentChallenge( ).DestroySpeechBubble( ); 
		
		// Abort is enabled outside training and then disabled again below while the intro mission
		// is unfinished, so the later check wins.
		if( !MainDriver.GetSharedInstance().m_bIsTrainingChallenge )
		{
			transform.FindChild(challengeOverlay + "/CenterAnchor/AbortMissionButton").GetComponent<UIButton>().enabled = true;
		}
		
		//Tutorial M0-M3 to avoid stuck
		if( !MainDriver.g_bIsIntroMissionFinished )
		{
			if(!MainDriver.GetSharedInstance().m_bIsTrainingChallenge)
			{
				transform.FindChild(challengeOverlay + "/CenterAnchor/AbortMissionButton").GetComponent<UIButton>().enabled = false;
			}
			// Advances the tutorial each time the overlay is shown during the intro missions,
			// pauses included.
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP, null);
		}
		
		// Grayed unconditionally; updateDilithiumButtonStatus restores it on start or resume.
		m_btnSpendDilithium.enabled = false;
		m_btnSpendDilithium.defaultColor = Color.gray;
		m_btnSpendDilithium.UpdateColor(true);

		if( !m_bPaused )
		{
			// The pause icon stays hidden until the first start; OnClickPause enables it before
			// calling here.
			m_PausedSprite.enabled = false;
			m_ptrStartLabel.GetComponentInChildren<UILabel>().text = "DEFEAT ENEMY!";
			m_ptrSuccessLabel.GetComponentInChildren<UILabel>().text = "COMBAT SUCCESS!";
			m_ptrFailureLabel.GetComponentInChildren<UILabel>().text = "COMBAT FAILED!";

			// Hides both result banners' sprite and label so only the start banner can show.
			m_ptrFailureLabel.GetComponent<UISprite>().enabled = false;
			m_ptrFailureLabel.transform.GetChild(0).GetComponent<UILabel>().enabled=false;
			m_ptrSuccessLabel.GetComponent<UISprite>().enabled = false;			
			m_ptrSuccessLabel.transform.GetChild(0).GetComponent<UILabel>().enabled=false;

			UILabel ptrAttackReq = transform.FindChild(challengeOverlay + "/CenterAnchor/AttackSkillReq").GetComponent<UILabel>();
			UILabel ptrDefenseReq = transform.FindChild(challengeOverlay + "/CenterAnchor/DefenseSkillReq").GetComponent<UILabel>();
			UILabel ptrAttackAvg = transform.FindChild(challengeOverlay + "/CenterAnchor/AttackSkillAverage").GetComponent<UILabel>();
			UILabel ptrRepairAvg = transform.FindChild(challengeOverlay + "/CenterAnchor/DefenseSkillAverage").GetComponent<UILabel>();
			
			//Set the start criteria for each challenge 
			ptrAttackReq.text = (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeDifficultyLevel()*20).ToString( );
			// Both requirement labels show the difficulty level times 20, so difficulty 3 shows
			// 60.
			ptrDefenseReq.text = (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeDifficultyLevel()*20).ToString( );
			
			// Counts officers that have officer info; this count is the divisor for both averages.
			int aliveNum = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList().FindAll(x => !(x.GetOfficerInfo() == null)).Count;
			
			List<int> offAttackSkill = ChallengeControl.SharedInstance().GetCurrentChallenge().GetOfficersSkillList( EChallengeType.CHARACTER_COMBAT );
			int attackSum = 0;
			for(int i = 0; i<offAttackSkill.Count; i++){
				attackSum = attackSum + offAttackSkill[i];
			}
			// Integer division truncates: skills 7 and 8 with two counted officers sum to 15 and
			// show 7.
			attackSum = attackSum/aliveNum;
			ptrAttackAvg.text = attackSum.ToString();
			
			// Medical skills fill the DefenseSkillAverage label in the same way.
			List<int> offHealSkill = ChallengeControl.SharedInstance().GetCurrentChallenge().GetOfficersSkillList( EChallengeType.MEDICAL );
			int healSum = 0;
			for(int i = 0; i<offHealSkill.Count; i++){
				healSum = healSum + offHealSkill[i];
			}
			healSum = healSum/aliveNum;
			ptrRepairAvg.text = healSum.ToString();
			
			transform.FindChild( challengeOverlay + "/CenterAnchor/StartMissionButton" ).animation.Play( "StartChallengeButton" );
			
			// The health bar sprites are hidden, and the bar is reset to full and green before the
			// challenge begins.
			transform.FindChild( "RightAnchor/HealthBar" ).GetComponent<UISprite>().enabled = false;
			transform.FindChild( "RightAnchor/Bar" ).GetComponent<UISprite>().enabled = false;
			
			//Bar and ParticleHealth initiated after
			transform.FindChild( "RightAnchor/Bar" ).GetComponent<UISprite>( ).fillAmount = (float)1.0;
			transform.FindChild( "RightAnchor/Bar" ).GetComponent<UISprite>().color = (Color)new Color32(0,200,0,255);
		
			//Calculate Unlocked Levels
			if(!SessionManager.SharedInstance().getOpeningMissionStatus()){
				// Without the opening mission status, both unlock levels start at 3; otherwise
				// they keep their current values and the loop below raises them.
				ChallengeControl.SharedInstance().GetCurrentChallenge().m_UnlockedAttackLevel = 3;
				ChallengeControl.SharedInstance().GetCurrentChallenge().m_UnlockedRepairLevel = 3;
			}
			// Each comma-separated type of each ship capability that maps to this challenge's type
			// adds one level, TUDamage to attack and TUHealing to repair, each capped at 3: from
			// 1, two matching TUDamage entries give 3, and a third changes nothing.
			for(int j=0; j<Map.GetSharedInstance().m_pszCurrentShipCapabilities.Count; j++)
			{
				string[] strArray = Map.GetSharedInstance().m_pszCurrentShipCapabilities[j].type.Split(',');
				for(int i = 0; i<strArray.Length; i++){
					// Tokens are passed exactly as split, with no trimming.
					if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == ChallengeData.GetChallengeTypeFromString( strArray[i] ))
					{
						if(Map.GetSharedInstance().m_pszCurrentShipCapabilities[j].earningType == "TUDamage")
						{
							if(ChallengeControl.SharedInstance().GetCurrentChallenge().m_UnlockedAttackLevel < 3){
								ChallengeControl.SharedInstance().GetCurrentChallenge().m_UnlockedAttackLevel += 1;
							}
						}
						else if(Map.GetSharedInstance().m_pszCurrentShipCapabilities[j].earningType == "TUHealing")
						{
							if(ChallengeControl.SharedInstance().GetCurrentChallenge().m_UnlockedRepairLevel < 3){
								ChallengeControl.SharedInstance().GetCurrentChallenge().m_UnlockedRepairLevel += 1;
							}
						}
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Toggles pause: the first press pauses the challenge, stops the looping combat sound and
	/// shows the overlay as a resume screen; the next press resumes as OnClickStartChallenge's
	/// paused branch does, with the start sound.
	/// </summary>
	public void OnClickPause( )
	{

		m_PausedSprite.enabled = true;
		
		if( !m_bPaused )
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_InfoTap, 1f, false, 1, -1);
			ChallengeControl.SharedInstance( ).GetCurrentChallenge().PauseChallenge();
			// Set before ShowStartOverlay so that call skips the start-only setup and keeps the
			// current labels and unlock levels.
			m_bPaused = true;
			ShowStartOverlay( );
			transform.FindChild( challengeOverlay +  "/CenterAnchor/StartMissionButton/TextAbortMission" ).GetComponent<UILabel>().text = "RESUME MISSION";
			// Keeps the pause button usable on the overlay, including during the intro, where
			// Awake disabled it.
			m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01").GetComponent<UIButton>().enabled = true;	
			
			//Stop challenge specific sounds
			if( ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT)
			{
				SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeGameplay, true, false);
			}
			else if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT)
			{
				SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeGameplay, true, false);
			}	
		}
		else
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_StartMission, 1f, false, 1, -1);
			
			ChallengeControl.SharedInstance( ).GetCurrentChallenge( ).ResumeChallenge( );
			transform.FindChild( challengeOverlay ).gameObject.SetActive( false );
			m_PausedSprite.spriteName = "ChallengeHUDPause";
			m_bPaused = false;
			
			updateDilithiumButtonStatus();
			
			//Play challenge specific sounds
			if( ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT)
			{
 				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeGameplay, 1f, true, 1, 0);
			}
			else if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT)
			{
				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeGameplay, 1f, true, 1, 0);
			}	
		}
	}

	/// <summary>
	/// Enables the extra-cubes button only when usage is on, at least 2 dilithium are held, the
	/// intro mission is finished and no ship tutorial runs; the tutorial check comes last, so it
	/// overrides the first result.
	/// </summary>
	private void updateDilithiumButtonStatus(){
		//Set Dilithium Button gray if DilithiumCost gets set to false by player
		if(!UIController.GetSharedInstance().isDilithiumUsageOn || HUDdisplay.g_iDilithium < 2)
		{
			m_btnSpendDilithium.enabled = false;
			m_btnSpendDilithium.defaultColor = Color.gray;
			m_btnSpendDilithium.UpdateColor(true);
		}
		else{
			m_btnSpendDilithium.enabled = true;
			m_btnSpendDilithium.defaultColor = dilithiumButtonColor;
			m_btnSpendDilithium.UpdateColor(true);
		}
		
		//Disable Dilithium Button if in required tutorial mission
		if(!MainDriver.g_bIsIntroMissionFinished || MainDriver.g_bIsShipTutorialRunning)
		{
			m_btnSpendDilithium.enabled = false;
			m_btnSpendDilithium.defaultColor = Color.gray;
			m_btnSpendDilithium.UpdateColor(true);
		}
	}
	
	/// <summary>
	/// Invoked by name from OnClickStartChallenge two seconds after a fresh start; stops the banner
	/// animation and hides its sprite.
	/// </summary>
	private void stopBottomPanelAnimation() {
		m_ptrStartLabel.animation.Stop("ChallengeBottomPanelsAnim");
		m_ptrStartLabel.GetComponent<UISprite>().enabled = false;
	}
	
	#region ------------------------- IEventListener -------------------------

	/// <summary>
	/// Keep this list and UnRegisterEvents in step, so every listener added here is removed in
	/// OnDestroy.
	/// </summary>
	public void RegisterEvents( )
	{
		EventHandler.SharedInstance().AddListener( EventId.EVENT_ATTACK_CUBE_COLLECTED, this );
		EventHandler.SharedInstance().AddListener( EventId.EVENT_DEFENSE_CUBE_COLLECTED, this );
		EventHandler.SharedInstance().AddListener( EventId.EVENT_ATTACK_ACTION_USED, this );
		EventHandler.SharedInstance().AddListener( EventId.EVENT_DEFENSE_ACTION_USED, this );
		EventHandler.SharedInstance().AddListener( EventId.EVENT_TIMER_DESTROYED, this );
		EventHandler.SharedInstance().AddListener( EventId.EVENT_ABORT_CHALLENGE_POPUP_YES, this );
	}


	public void UnRegisterEvents( )
	{
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_ATTACK_CUBE_COLLECTED, this );
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_DEFENSE_CUBE_COLLECTED, this );
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_ATTACK_ACTION_USED, this );
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_DEFENSE_ACTION_USED, this );
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_TIMER_DESTROYED, this );
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_ABORT_CHALLENGE_POPUP_YES, this );
	}


	/// <summary>
	/// Payloads differ by event: cube collection passes a boxed int slot number starting at 1,
	/// action use passes a Dictionary with Before and After counts, and timer destruction passes
	/// the Timer; a payload of another type makes the cast throw.
	/// </summary>
	public void Event_Handler_Callback( EventId type, object data )
	{
		switch( type )
		{
			case EventId.EVENT_ATTACK_CUBE_COLLECTED:
			{
				int cubeIndex = ( int )data;
				
				// Numbers above twelve are ignored; slot 1 maps to list index 0.
				if( cubeIndex <= m_pszInactiveAttackCubes.Count )
				{
					m_pszInactiveAttackCubes[cubeIndex - 1].enabled = false;
					m_pszActiveAttackCubes[cubeIndex - 1].enabled = true;
				}
			}
			break;

			case EventId.EVENT_DEFENSE_CUBE_COLLECTED:
			{
				int cubeIndex = ( int )data;
				
				if( cubeIndex <= m_pszInactiveDefenseCubes.Count )
				{
					m_pszInactiveDefenseCubes[cubeIndex - 1].enabled = false;
					m_pszActiveDefenseCubes[cubeIndex - 1].enabled = true;
				}
			}
			break;
			
			case EventId.EVENT_ATTACK_ACTION_USED:
			{
				int nbefore = ((Dictionary<string, int>)data)["Before"];
				int nAfter = ((Dictionary<string, int>)data)["After"];
				
				// Empties slots from Before down to After+1: Before 5 and After 2 reset slots 5, 4
				// and 3 (indices 4, 3 and 2), and if After is not below Before nothing changes.
				for( int i = nbefore ; i > nAfter ; i-- )
				{
					m_pszInactiveAttackCubes[i - 1].enabled = true;
					m_pszActiveAttackCubes[i - 1].enabled = false;
				}
			}
			break;
			
			case EventId.EVENT_DEFENSE_ACTION_USED:
			{
				int nbefore = ((Dictionary<string, int>)data)["Before"];
				int nAfter = ((Dictionary<string, int>)data)["After"];
				
				for( int i = nbefore ; i > nAfter ; i-- )
				{
					m_pszInactiveDefenseCubes[i - 1].enabled = true;
					m_pszActiveDefenseCubes[i - 1].enabled = false;
				}
			}
			break;
			
			case EventId.EVENT_TIMER_DESTROYED:
			{
				// Only the stored tutorial timer counts, and only while no InvokeEvent is pending,
				// so a repeated event within that second does not spawn cubes twice.
				if( m_tutorialTimer != null && m_tutorialTimer == (Timer)data && !IsInvoking("InvokeEvent"))
				{
					TutorialController.getSharedInstance().fireCharecter();
					// InvokeEvent runs one second later and clears m_tutorialTimer, so later timer
					// events no longer match.
					Invoke("InvokeEvent",1f);
				}
			}
			break;
				
			// Confirmed abort: flags the first non-null of the current red alert, episode and away
			// mission, in that order, then stops the challenge and clears the pause flag so the
			// next start is treated as fresh.
			case EventId.EVENT_ABORT_CHALLENGE_POPUP_YES:
			{
				//Restore battle info flag so that user won't see detail info when he clicks the mission dot on episode map.
				if(RedAlertControl.SharedInstance().GetCurrentRedAlert() != null)
				{
					RedAlertControl.SharedInstance().GetCurrentRedAlert().Abort = true;
				}
				else if(EpisodeControl.SharedInstance().GetCurrentEpisode() != null)
				{
					EpisodeControl.SharedInstance().GetCurrentEpisode().Abort = true;
				}
				else if(AwayMissionControl.SharedInstance().GetCurrentAwayMission() != null)
				{
					//Aways have no info screen, but this flag gets used by other things later.
					AwayMissionControl.SharedInstance().GetCurrentAwayMission().Abort = true;
				}
				
				ChallengeControl.SharedInstance().StopChallenge();
				m_bPaused = false;
			}
			break;
		}
	}

	#endregion


	/// <summary>
	/// Called by name from InvokeResult two seconds after the result; stops the success banner
	/// animation and moves the challenge to SUCCESS.
	/// </summary>
	public void SetSuccess( )
	{
		m_ptrSuccessLabel.animation.Stop( "ChallengeBottomPanelsAnim" );
		ChallengeControl.SharedInstance().GetCurrentChallenge().SetState( EChallengeState.SUCCESS );
	}


	/// <summary>
	/// Failure counterpart of SetSuccess, reached the same way, ending in the FAILURE state.
	/// </summary>
	public void SetFailure( )
	{
		m_ptrFailureLabel.animation.Stop( "ChallengeBottomPanelsAnim" );
		ChallengeControl.SharedInstance().GetCurrentChallenge().SetState( EChallengeState.FAILURE );
	}


	/// <summary>
	/// Ends play: the cube manager is destroyed and detached and the enemy attack timer cleared,
	/// then functionName is invoked on this object after 2 seconds, so it must name a method here
	/// such as SetSuccess or SetFailure.
	/// </summary>
	public void InvokeResult( string functionName )
	{
		if( ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager( ) != null )
		{
			//Cleanup the cube manager
			ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().Destroy();
			ChallengeControl.SharedInstance().GetCurrentChallenge().SetCubeManager( null );
		}
		ChallengeControl.SharedInstance().GetCurrentChallenge().SetEnemyAttackTimer( null );

		Invoke( functionName, 2.0f );

		// Any name containing Failure plays the failure banner; every other name takes the success
		// branch.
		if( functionName.Contains( "Failure" ) )
		{
			m_ptrFailureLabel.animation.Play( "ChallengeBottomPanelsAnim" );
		}
		else 
		{
			m_ptrSuccessLabel.animation.Play("ChallengeBottomPanelsAnim");
			
			//add healing effect to the healed character
			for (int i = 0; i < ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersHealthList().Count; i++)
			{
				// Health and officer lists are read by the same index, so entry i of each must
				// describe the same officer; officers at 0 health or below get a healing effect
				// parented to their avatar.
				if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersHealthList()[i] <= 0 )
				{
					GameObject ptrGameObject = Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/HealingEffect")) as GameObject;
					ptrGameObject.transform.parent = ChallengeControl.SharedInstance().GetCurrentChallenge( ).GetAllOfficersList()[i].GetAvatarGameObject().transform;
					ptrGameObject.GetComponent<OTAnimatingSprite>().position = new Vector2(20f, -25f);
					ptrGameObject.GetComponent<OTAnimatingSprite>().rotation = 90;
					ptrGameObject.renderer.sortingOrder = 3;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Spawns the cubes for the current tutorial step at 30% across and halfway up the main
	/// camera's view, pauses cube destruction and sends the returned cube with
	/// EVENT_TUTORIAL_NEXT_STEP.
	/// </summary>
	public void InvokeEvent()
	{
		Vector3 vTargetPosition = Camera.main.ViewportToWorldPoint(new Vector3(0.3f, 0.5f, -50));
		
		int nTutorialStep = TutorialController.getSharedInstance().getCurrentTutorialIndex();
		ECubeType eTutorialType = TutorialController.getSharedInstance().getCurrentTutorialIndexIconType();
		// Steps whose icon type is NONE fall back to attack cubes.
		if(eTutorialType == ECubeType.NONE) eTutorialType =  ECubeType.ATTACK_CUBE;
		int numberOfCube = 0;
		
		// Only steps 0, 3, 5, 7 and 10 set a cube count, so any other step requests 0 cubes; step
		// 5, for example, requests nine.
		switch(nTutorialStep){
			case 0: numberOfCube = 5; break;
			case 3: numberOfCube = 5; break;
			case 5: numberOfCube = 9; break;
			case 7: numberOfCube = 4; break;
			case 10: numberOfCube = 4; break;
		}
		
		ChallengeCube ptrCubeObject = ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GenerateCubesOfTypeAtPos(eTutorialType, numberOfCube, vTargetPosition);
		ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().PauseCubeDestruction();
				
		Hashtable hash = new Hashtable();
		hash.Add( "cubeObject", ptrCubeObject );
		EventHandler.SharedInstance().TriggerEvent( EventId.EVENT_TUTORIAL_NEXT_STEP, ptrCubeObject );
		
		// Cleared so that further EVENT_TIMER_DESTROYED events do not match and trigger this step
		// again.
		m_tutorialTimer = null;
	}

}
