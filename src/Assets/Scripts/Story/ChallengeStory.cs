/*
 * Plays a scripted story over a challenge, one scene at a time. It builds a background and its
 * layers from a StoryData, then gathers or creates an avatar for each character code and steps
 * through the story's Scenes, placing each scene character and moving it toward its target. The
 * owner calls the constructor, which registers for events, then LoadBackgroundAndCharacters, which
 * chains into LoadAvatarData and StartScene for the first scene, then Update every frame and
 * Destroy at the end. Event_Handler_Callback advances scenes when the scene timer arrives, or
 * raises EVENT_STORY_COMPLETE after the last scene. Phaser shots and screen animations pause and
 * resume that timer, and m_SceneCharacterBind holds the per-character placement that every scene
 * and frame reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChallengeStory : IEventListener
{
	/// <summary>
	/// Optional challenge; when null the story runs on its own and the health checks, officer/enemy
	/// bookkeeping and combat-specific branches below are skipped.
	/// </summary>
	private STChallenge m_Challenge;

	/// <summary>
	/// Set by LoadBackgroundAndCharacters and read by LoadAvatarData, so it must be assigned before
	/// any avatar or scene work runs.
	/// </summary>
	private StoryData m_CurrentStory;
	/// <summary>
	/// Scene being played; Event_Handler_Callback advances it by its index in
	/// m_CurrentStory.Scenes, so scenes must be distinct objects for IndexOf to find the right one.
	/// </summary>
	private StoryScene m_CurrentScene;
	/// <summary>
	/// Avatars taking part in the story. LoadAvatarData builds it only while it is null and reuses
	/// it on later calls; StartScene's fallback may append or insert extra crew avatars.
	/// </summary>
	private List<Avatar> m_pszChallengeCharacters;
	/// <summary>
	/// Private copy of the constructor's code list, so the trimming in LoadAvatarData never changes
	/// the caller's list.
	/// </summary>
	private List<string> m_pszChallengeCharactersCode;
	/// <summary>
	/// One entry per story character id, matched through ObjectCode. It holds the moved object, its
	/// avatar (null for background positioner sprites), animation, start and target positions and
	/// frame timer, and it persists across scenes so each scene can start from the previous target.
	/// </summary>
	private List<SceneCharacterBind> m_SceneCharacterBind;
	/// <summary>
	/// Parent for avatar objects and phaser sprites during the story; LoadBackgroundAndCharacters
	/// first moves any earlier children back to the map's Avatars node.
	/// </summary>
	private GameObject m_Avatar;
	/// <summary>
	/// Root of the story backdrop; its children are the background layers and the per-character
	/// positioner sprites that StartScene creates.
	/// </summary>
	private GameObject m_Background;

	/// <summary>
	/// Runs for the current scene's duration; null between scenes, which is how the callback tells
	/// whether a scene is still timed.
	/// </summary>
	private Timer m_SceneTimer;
	/// <summary>
	/// While true PlayScene returns at once, freezing phasers, movement and speech bubbles.
	/// </summary>
	private bool m_bPaused;

	/// <summary>
	/// Shots still in flight; PlayScene moves them and removes each on arrival.
	/// </summary>
	private List<PhaserFire> m_PhaserFire;
	/// <summary>
	/// Public switch read by StartScene's placement rules; when true, characters continue from
	/// their previous target instead of jumping to their end location, except for the animations
	/// listed there.
	/// </summary>
	public bool m_looping;
	/// <summary>
	/// One-shot request read in PlayScreenAnimation; it is cleared as soon as the explosion
	/// sequence starts.
	/// </summary>
	public bool m_PlayExplosion;

	/// <summary>
	/// Bind of the last object whose animation category is ScreenAnimation, set in StartScene and
	/// refreshed by PlayScreenAnimation.
	/// </summary>
	public SceneCharacterBind m_ScreenObject;
	/// <summary>
	/// Animation code captured when the screen object is first set up; PlayScreenAnimation returns
	/// to it after each one-off sequence ends.
	/// </summary>
	private string m_IdleAnimationCode;
	/// <summary>
	/// When its expiry reaches the callback it is cleared and LoadAvatarData runs again.
	/// </summary>
	private Timer m_DelayToLoadAvatar;

	#region shake implementation
	/// <summary>
	/// shakeScreen starts a shake only while this is null.
	/// </summary>
	private Timer _timerShake;
	#endregion

	#region Extra Speech bubble time
	/// <summary>
	/// Two-second grace timer started when a scene ends while a speech bubble is still shown; its
	/// expiry removes the bubble and advances the scene.
	/// </summary>
	private Timer m_ExtraSpeechBubbleTime;
	#endregion

	/// <summary>
	/// Static so every story shares it; StartScene rewrites any listed animation code to "o854".
	/// </summary>
	public static List<string> m_AnimationCodesToIgnore1 = null;
	/// <summary>
	/// Codes in this list are rewritten to "o637" by StartScene, checked only when the code is not
	/// in the first list.
	/// </summary>
	public static List<string> m_AnimationCodesToIgnore2;

	/// <summary>
	/// True from construction until Destroy; static, so it reflects the most recently created or
	/// destroyed story.
	/// </summary>
	public static bool m_bIsStoryPlaying = false;

	// Constructor
	public  ChallengeStory(GameObject _ChallengeRoot, GameObject _Avatar, GameObject _BackGround, List<string> _ChallengeCharacters, STChallenge _Challenge = null) {
		// CameraAspectRatio is switched on only for iPad resolution here and switched off again in
		// Destroy, so the two calls must be paired.
		if( ScreenResolution.g_bIsiPadResolution ) {
			Camera.main.GetComponent<CameraAspectRatio>().enabled = true;
		}

		m_PhaserFire = new List<PhaserFire>();

		m_Challenge = _Challenge;
		m_Avatar = _Avatar;
		m_Background = _BackGround;

		// new List copies the codes, so later RemoveAt calls in LoadAvatarData affect only this
		// story.
		m_pszChallengeCharactersCode = new List<string>(_ChallengeCharacters);

		m_looping = false;

		// Lists are filled only by the first story created and then shared by all later instances.
		if(m_AnimationCodesToIgnore1 == null){
		m_AnimationCodesToIgnore1 = new List<string>() {"o853","o861",
														"o1516","o1517",
														"o1518","o1519",
														"o1520","o1521",
														"o2274","o2275",
														"o2355","o2365",
														"o2308","o2298"
														};
		}

		if(m_AnimationCodesToIgnore2 == null){
			m_AnimationCodesToIgnore2 = new List<string>() {"o879","o878",
			 												"o654","o654",
															"o831","o1284",
															"o639"};
		}

		// Raised before any scene loads, so other code can see a story in progress during
		// LoadBackgroundAndCharacters.
		m_bIsStoryPlaying = true;

		// Registers this instance for timer and EVENT_FIRST callbacks; without the matching
		// Destroy the global handler keeps calling a finished story.
		RegisterEvents();
	}

	public void Destroy()
	{
		// Cleared first so code polling the static flag sees the story as over during the teardown
		// below.
		m_bIsStoryPlaying = false;

		// Unregistering before the scene timer is destroyed means any timer event raised by that
		// teardown is not handled by this story.
		UnRegisterEvents();
		
		#region shake implementation
		Shake.getSharedInstance().stopShaking();
		#endregion
		
		// Other timers (animation, shake, extra bubble time) are not touched here.
		if (m_SceneTimer != null)
			m_SceneTimer.Destroy();

		if( ScreenResolution.g_bIsiPadResolution ) {
			Camera.main.GetComponent<CameraAspectRatio>().enabled = false;
		}
	}

	/// <summary>
	/// Null until LoadAvatarData has run once.
	/// </summary>
	public List<Avatar> GetStoryCharacters() {
		return m_pszChallengeCharacters;
	}

	public void LoadBackgroundAndCharacters(StoryData story)
	{
		// Iterates backward because reparenting removes the child from m_Avatar and shifts the
		// remaining indices; avatars left from a previous story go back under the map root's
		// Avatars node.
		for (int iAvatar = m_Avatar.transform.childCount - 1; iAvatar >= 0; iAvatar--) {
			m_Avatar.transform.GetChild(iAvatar).parent = Map.g_sMapRootObject.transform.FindChild("Avatars").transform;
		}

		// GameObject.Destroy is deferred to the end of the frame, so childCount stays the same
		// while this loop runs and every old child is visited.
		for (int iBackground = 0; iBackground < m_Background.transform.childCount; iBackground++) {
			if (m_Background.transform.GetChild(iBackground) != m_Background.transform) {
				GameObject.Destroy(m_Background.transform.GetChild(iBackground).gameObject);
			}
		}

		// Fixed local offset of the backdrop; layer and positioner offsets below are relative to
		// it.
		m_Background.transform.localPosition = new Vector3(-240f, 50f, 0f);

		// Raised before any sprite loads, so listeners react as soon as the story begins.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_START_STORY);

		// The backdrop object is reused between stories, so its renderer is added only the first
		// time.
		SpriteRenderer _BackgroundRenderer = m_Background.GetComponent<SpriteRenderer>();
		if (_BackgroundRenderer == null) {
			_BackgroundRenderer = m_Background.AddComponent<SpriteRenderer>();
		}
		// The base image is frame "_1" of background_image_id in that id's challenge bundle, drawn
		// at sorting order 0 beneath the layers.
		_BackgroundRenderer.sprite = Utility.instantiateGameObjectFormBundle(
			BundleDownloader.GetSharedInstance().getChallengeBundleFomeCode(story.background_image_id),
			story.background_image_id + "_1", 0);
		_BackgroundRenderer.sortingOrder = 0;

		// Each layer becomes a child sprite from the same bundle, named by LayerCode, with a
		// trigger BoxCollider and sorting order 1 so it draws above the base.
		for (int layerCount = 0; layerCount < story.BackgroundLayers.Count; layerCount++) {
			StoryBackGround _Background = story.BackgroundLayers[layerCount];
			GameObject _LayerBackground = new GameObject("BackgroundLayer");
			_LayerBackground.transform.parent = m_Background.transform;
			_LayerBackground.transform.localScale = new Vector3(1f, 1f, 1f);
			SpriteRenderer _LayerBackgroundRenderer = _LayerBackground.AddComponent<SpriteRenderer>();
			_LayerBackgroundRenderer.sprite = Utility.instantiateGameObjectFormBundle(
				BundleDownloader.GetSharedInstance().getChallengeBundleFomeCode(story.background_image_id),
				_Background.LayerCode, 0);
			_LayerBackground.AddComponent<BoxCollider>().isTrigger = true;
			_LayerBackgroundRenderer.sortingOrder = 1;

			// Viewport (0,1) is the camera's top-left corner; the layer is anchored there in world
			// space and then offset in local units.
			Vector3 _LayerBgPos = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f, Camera.main.nearClipPlane));
			_LayerBackground.transform.position = _LayerBgPos;

			// Story coordinates are scaled by 4 local units each. For example Loc (10,20) adds 40
			// to x, subtracts 80 from y, and sets z to y minus 62.5, so lower layers get a smaller
			// z.
			Vector2 _Pixels = new Vector2(4f, 4f);

			_LayerBgPos = _LayerBackground.transform.localPosition;
			_LayerBgPos.y -= _Background.Loc.y * _Pixels.y;
			_LayerBgPos.z = _LayerBgPos.y - 62.5f;
			_LayerBgPos.x += _Background.Loc.x * _Pixels.x;
			_LayerBackground.transform.localPosition = _LayerBgPos;
		}


		// Must be stored before LoadAvatarData, which reads Scenes[0] and Characters from it.
		m_CurrentStory = story;

		LoadAvatarData();


	}

	public void LoadAvatarData()
	{
		// Assumes the story has at least one scene; an empty Scenes list throws here.
		m_CurrentScene = m_CurrentStory.Scenes[0];

		#region Reuse Avatar
		// Avatar gathering runs only on the first call; later calls skip to the reset loop and
		// restart the first scene with the same avatars.
		if (m_pszChallengeCharacters == null) {
			if (m_SceneCharacterBind == null)
				m_SceneCharacterBind = new List<SceneCharacterBind>();

			m_pszChallengeCharacters = new List<Avatar>();

			int iSceneOfficer = 0;
			int iSceneEnemy = 0;

			// Codes containing "oc110" are counted as officers and all others as enemies; story
			// character ids containing "of" are counted likewise as scene officers.
			int iGetOfficerCount = m_pszChallengeCharactersCode.FindAll(x => x.Contains("oc110")).Count;
			int iGetEnemyCount = m_pszChallengeCharactersCode.Count - iGetOfficerCount;
			for (int iCurrentCharacter = 0; iCurrentCharacter < m_CurrentStory.Characters.Count; iCurrentCharacter++) {
				StoryCharacter pszStoryCharacter = m_CurrentStory.Characters[iCurrentCharacter];

				if (pszStoryCharacter.id.Contains("of")) {
					iSceneOfficer++;
				} else {
					iSceneEnemy++;
				}
			}

			// Surplus codes are trimmed only after the intro mission in CHARACTER_COMBAT. Example:
			// 3 "oc110" codes but 2 "of" story characters removes one officer code from the end of
			// the list and the first entry of the officers health list.
			if (MainDriver.g_bIsIntroMissionFinished) {
				if (m_Challenge != null && m_Challenge.GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT) {
					if (iGetOfficerCount > iSceneOfficer) {
						for (int iRemoveOfficer = 0; iRemoveOfficer < iGetOfficerCount - iSceneOfficer; iRemoveOfficer++) {
							m_pszChallengeCharactersCode.RemoveAt(m_pszChallengeCharactersCode.FindLastIndex(x => x.Contains("oc110")));
							if (m_Challenge != null) {
								m_Challenge.GetAllOfficersHealthList().RemoveAt(0);
							}
						}
					}

					if (iGetEnemyCount > iSceneEnemy) {
						for (int iRemoveEnemy = 0; iRemoveEnemy < iGetEnemyCount - iSceneEnemy; iRemoveEnemy++) {
							m_pszChallengeCharactersCode.RemoveAt(m_pszChallengeCharactersCode.FindLastIndex(x => !x.Contains("oc110")));
							if (m_Challenge != null) {
								m_Challenge.GetAllEnemiesHealthList().RemoveAt(0);
							}
						}
					}
				}
			}

			// Resolves each remaining code to an avatar, creating one where no usable avatar
			// exists.
			for(int iChal = 0; iChal < m_pszChallengeCharactersCode.Count; iChal++) {
				string szChallengeCharacter = m_pszChallengeCharactersCode[iChal];
				Avatar _Avatar = null;

				// "Crew" never looks up an existing avatar. Other codes containing a dash look up
				// the part after the first dash, so "x-y" searches for "y"; codes without a dash
				// leave _Avatar null.
				if (szChallengeCharacter != "Crew") {
					_Avatar = szChallengeCharacter.Contains("-") ? Avatar.GetAvatarByOfficerCode (szChallengeCharacter.Split ('-') [1]) : null;
				}

				// An existing avatar from an "oc110" code is skipped entirely when its avatar code
				// appears in any entry of the code list, so it is not set up or added to
				// m_pszChallengeCharacters.
				if( _Avatar != null && szChallengeCharacter.StartsWith("oc110") && m_pszChallengeCharactersCode.Find(x=>x.Contains(_Avatar.GetOfficerInfo().avatarInfo.code)) != null ){
					continue;
				}

				// Found avatars with ALIEN or NONE role are discarded so a fresh story avatar is
				// created below.
				if (_Avatar != null) {
					if (_Avatar.GetAvatarRole () == EAvatarRole.ALIEN || _Avatar.GetAvatarRole () == EAvatarRole.NONE) {
						_Avatar = null;
					}
				}

				if (_Avatar == null) {
					// Create Story Character
					//
					if (szChallengeCharacter != "Crew") {
						// Creates a new avatar from the full code; "oc110" codes get the
						// INDIVIDUAL_AVATAR role and join the challenge's officers list if
						// missing.
						_Avatar = CharacterControl.SharedInstance ().InitAvatar (szChallengeCharacter, true);
						
						if (szChallengeCharacter.StartsWith ("oc110")) {
							_Avatar.SetAvatarRole (EAvatarRole.INDIVIDUAL_AVATAR);
							
							if (m_Challenge != null && !m_Challenge.GetAllOfficersList ().Contains (_Avatar)) {
								for (int iStoryChar =0; iStoryChar < m_CurrentStory.Characters.Count; iStoryChar++) {
									if (m_CurrentStory.Characters[iStoryChar].CharName.Contains ("Officer")) {
										SceneCharacterBind _CharBind = new SceneCharacterBind ();
										_CharBind.ObjectCode = m_CurrentStory.Characters[iStoryChar].id;
										_CharBind.ObjectAvatar = _Avatar;
										_CharBind.Object = _Avatar.GetAvatarGameObject ();
									}
								}
								m_Challenge.GetAllOfficersList ().Add (_Avatar);
							}
						} else {
							if (m_Challenge != null && !m_Challenge.GetAllEnemiesList ().Contains (_Avatar)) {
								// Category "oc24" avatars are pulled out of every CharacterControl
								// avatar list, and EVENT_CREW_REMOVED is raised, so the general
								// crew pool no longer holds them during the story.
								if (_Avatar.GetAvatarInfo ().categoryCode == "oc24") {
									_Avatar.SetAvatarRole (EAvatarRole.INDIVIDUAL_AVATAR);
									CharacterControl.SharedInstance ().m_pszFreeCrewAvatarList.Remove (_Avatar);
									CharacterControl.SharedInstance ().m_pszBusyCrewAvatarList.Remove (_Avatar);
									CharacterControl.SharedInstance ().m_pszCrewAvatarList.Remove (_Avatar);
									CharacterControl.SharedInstance ().m_pszAvatarList.Remove (_Avatar);
									EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_CREW_REMOVED);
								}
								for (int iStoryChar =0; iStoryChar < m_CurrentStory.Characters.Count; iStoryChar++) {
									if (m_CurrentStory.Characters[iStoryChar].CharName.Contains ("Other")) {
										SceneCharacterBind _CharBind = new SceneCharacterBind ();
										_CharBind.ObjectCode = m_CurrentStory.Characters[iStoryChar].id;
										_CharBind.ObjectAvatar = _Avatar;
										_CharBind.Object = _Avatar.GetAvatarGameObject ();
									}
								}
								m_Challenge.GetAllEnemiesList ().Add (_Avatar);
							}
						}
					} else {
						// "Crew" always creates a default crew avatar, pulls it from the pools the
						// same way, and counts it as an enemy when a challenge is present.
						_Avatar = CharacterControl.SharedInstance ().InitAvatar (null, EAvatarRole.CREW, "default", true);
						_Avatar.SetAvatarRole (EAvatarRole.INDIVIDUAL_AVATAR);
						
						CharacterControl.SharedInstance().m_pszCrewAvatarList.Remove(_Avatar);
						CharacterControl.SharedInstance().m_pszFreeCrewAvatarList.Remove(_Avatar);
						CharacterControl.SharedInstance().m_pszBusyCrewAvatarList.Remove(_Avatar);
						CharacterControl.SharedInstance().m_pszAvatarList.Remove(_Avatar);
						
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_REMOVED);
						
						if( m_Challenge != null && !m_Challenge.GetAllEnemiesList().Contains(_Avatar) ) {

							for (int iStoryChar =0; iStoryChar < m_CurrentStory.Characters.Count; iStoryChar++) {
								if (m_CurrentStory.Characters[iStoryChar].CharName.Contains ("Other")) {
									SceneCharacterBind _CharBind = new SceneCharacterBind ();
									_CharBind.ObjectCode = m_CurrentStory.Characters[iStoryChar].id;
									_CharBind.ObjectAvatar = _Avatar;
									_CharBind.Object = _Avatar.GetAvatarGameObject ();
								}
							}

							m_Challenge.GetAllEnemiesList().Add(_Avatar);
						}
					}
				} else {
					// Reused avatars save their state to the holder before being taken over, then
					// join the officers list ("oc110" codes) or the enemies list; an avatar
					// already in the relevant list skips this step.
					if( m_Challenge != null ) {
						if (szChallengeCharacter.StartsWith ("oc110") && !m_Challenge.GetAllOfficersList ().Contains (_Avatar)) {
							_Avatar.SaveStateToHolder ();
							
							for (int iStoryChar =0; iStoryChar < m_CurrentStory.Characters.Count; iStoryChar++) {
								if (m_CurrentStory.Characters[iStoryChar].CharName.Contains ("Officer")) {
									SceneCharacterBind _CharBind = new SceneCharacterBind ();
									_CharBind.ObjectCode = m_CurrentStory.Characters[iStoryChar].id;
									_CharBind.ObjectAvatar = _Avatar;
									_CharBind.Object = _Avatar.GetAvatarGameObject ();
								}
							}
							
							m_Challenge.GetAllOfficersList ().Add (_Avatar);
						} else if( !m_Challenge.GetAllEnemiesList().Contains(_Avatar) ) {
							_Avatar.SaveStateToHolder ();

							for (int iStoryChar =0; iStoryChar < m_CurrentStory.Characters.Count; iStoryChar++) {
								if (m_CurrentStory.Characters[iStoryChar].CharName.Contains ("Other")) {
									SceneCharacterBind _CharBind = new SceneCharacterBind ();
									_CharBind.ObjectCode = m_CurrentStory.Characters[iStoryChar].id;
									_CharBind.ObjectAvatar = _Avatar;
									_CharBind.Object = _Avatar.GetAvatarGameObject ();
								}
							}

							m_Challenge.GetAllEnemiesList().Add(_Avatar);
						}
					} else {
						// Without a challenge the reused avatar is saved and added directly.
						_Avatar.SaveStateToHolder();

						for (int iStoryChar =0; iStoryChar < m_CurrentStory.Characters.Count; iStoryChar++) {
							SceneCharacterBind _CharBind = new SceneCharacterBind();
							_CharBind.ObjectCode = m_CurrentStory.Characters[iStoryChar].id;
							_CharBind.ObjectAvatar = _Avatar;
							_CharBind.Object = _Avatar.GetAvatarGameObject();
						}

						m_pszChallengeCharacters.Add( _Avatar );
					}
				}

				// Common setup for every resolved avatar. State is saved again after entering
				// challenge mode, and the Contains check keeps each avatar listed once.
				if (_Avatar != null) {
					_Avatar.SetIsAvatarInChallengeMode (true);
					_Avatar.SaveStateToHolder ();

					if (!m_pszChallengeCharacters.Contains (_Avatar)) {
						m_pszChallengeCharacters.Add (_Avatar);
					}

					// Any officer story driven by this avatar is paused, with its loading and
					// notification icons hidden, so it does not compete with the challenge story.
					for (int iOfficerStory = 0; iOfficerStory < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; iOfficerStory++) {
						if (_Avatar == OfficerStoryControl.SharedInstance().m_pszOfficerStories [iOfficerStory].m_officerAvatar) {
							if (OfficerStoryControl.SharedInstance().m_pszOfficerStories [iOfficerStory].m_LoadingIcon != null) {
								OfficerStoryControl.SharedInstance().m_pszOfficerStories [iOfficerStory].m_LoadingIcon.SetActive (false);
							}
							
							if (OfficerStoryControl.SharedInstance().m_pszOfficerStories [iOfficerStory].m_NotificationIcon != null) {
								OfficerStoryControl.SharedInstance().m_pszOfficerStories [iOfficerStory].m_NotificationIcon.SetActive (false);
							}
							
							OfficerStoryControl.SharedInstance().m_pszOfficerStories [iOfficerStory].PauseStory ();
						}
					}
				}
			}
		}
		#endregion

		// Reset applied on every call, including reuse: clear timers, go inactive, move to the
		// Default layer at sorting order 1, and reparent under m_Avatar.
		for (int iChar = 0; iChar < m_pszChallengeCharacters.Count; iChar++) {
			Avatar szAvatar = m_pszChallengeCharacters [iChar];
			szAvatar.ClearTimer();
			szAvatar.SetState( E_AVATAR_STATES.STATE_INACTIVE );
			szAvatar.SetIsAvatarInChallengeMode( true );
			szAvatar.ChangeAvatarLayer( szAvatar.GetAvatarGameObject().transform, (LayerMask) LayerMask.NameToLayer( "Default" ) );
			szAvatar.ChangeAvatarSortingOrder( szAvatar.GetAvatarGameObject().transform, 1 );
			szAvatar.GetAvatarGameObject().SetActive( true );
			szAvatar.GetAvatarGameObject().transform.parent = m_Avatar.transform;
			// Viewport (1.5,1.5) lies beyond the top-right of the visible area, so each avatar
			// starts off-screen until StartScene places it.
			szAvatar.GetAvatarGameObject().transform.localPosition = szAvatar.GetAvatarGameObject().transform.InverseTransformPoint(Camera.main.ViewportToWorldPoint(new Vector3(1.5f, 1.5f, -5) ));
			// Avatars with an OTAnimatingSprite keep their own scale; the rest are shrunk to 0.55.
			if(szAvatar.GetAvatarGameObject().GetComponent<OTAnimatingSprite>() == null) {
				szAvatar.GetAvatarGameObject().transform.localScale = new Vector3( 0.55f, 0.55f, 0.55f );
			}

			// The avatar's position in m_pszChallengeCharacters is used directly as an index into
			// the challenge health list, so the two must stay in the same order. Avatars at zero
			// or less health start fallen.
			int iAvatarIdx = m_pszChallengeCharacters.IndexOf( szAvatar );
			if (m_Challenge != null && m_Challenge.GetAllChallengeCharactersHealthList () [iAvatarIdx] <= 0) {
				szAvatar.SetState (E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE);
			}
		}

		// Starts the first scene, whose timer and events then drive every later scene.
		StartScene(m_CurrentStory, m_CurrentScene);
	}

	public void PauseScene()
	{
		// Requires LoadAvatarData to have run, since both lists are dereferenced without a null
		// check; m_bPaused then stops PlayScene until ResumeScene.
		PauseSceneTimer();

		for (int iCharBind = 0; iCharBind < m_SceneCharacterBind.Count; iCharBind++) {
			if( m_SceneCharacterBind[iCharBind].AnimationTimer != null ) {
				m_SceneCharacterBind[iCharBind].AnimationTimer.PauseTimer();
			}
		}

		for (int iChallengeChar = 0; iChallengeChar < m_pszChallengeCharacters.Count; iChallengeChar++) {
			m_pszChallengeCharacters[iChallengeChar].PauseAnimation();
		}

		m_bPaused = true;
	}

	public void ResumeScene()
	{
		// Mirror of PauseScene, resuming the same timers and animations before PlayScene is
		// allowed to move things again.
		ResumeSceneTimer();

		for (int iCharBind = 0; iCharBind < m_SceneCharacterBind.Count; iCharBind++) {
			if( m_SceneCharacterBind[iCharBind].AnimationTimer != null ) {
				m_SceneCharacterBind[iCharBind].AnimationTimer.ResumeTimer( true );
			}
		}

		for (int iChallengeChar = 0; iChallengeChar < m_pszChallengeCharacters.Count; iChallengeChar++) {
			m_pszChallengeCharacters[iChallengeChar].ResumeAnimation();
		}

		m_bPaused = false;
	}

	public void FirePhaser( Avatar from, Avatar to, int attackLevel = 1 )
	{
		// Creates a flying sprite (frame "o853_1") at the shooter's position; PlayScene moves it
		// each frame until it reaches the target.
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_PhaserFIre, 1f, false, 1, -1 );

		PhaserFire _PhaserFire = new PhaserFire();

		GameObject _FireObject = new GameObject();
		SpriteRenderer _FireObjectRenderer = _FireObject.AddComponent<SpriteRenderer>();
		_FireObjectRenderer.sprite =  Utility.instantiateGameObjectFormBundle(
			BundleDownloader.BUNDLEID.ANIMATION_PNG,
			"o853_1", 0);
		_FireObject.transform.parent = m_Avatar.transform;
		_FireObject.transform.localScale = Vector3.one;

		if( ScreenResolution.g_bIsiPadResolution ) {
			_FireObject.transform.localScale = Const.PHASER_SCALE_IPAD;
		}

		_FireObject.transform.position = from.GetAvatarGameObject().transform.position;
		
		// Rotation uses Atan of height over width, which stays within ±90°: width 100, height 50
		// gives 26.6°, and width -100, height -50 gives the same angle.
		float width = from.GetAvatarGameObject().transform.localPosition.x - to.GetAvatarGameObject().transform.localPosition.x;
		float height = from.GetAvatarGameObject().transform.localPosition.y - to.GetAvatarGameObject().transform.localPosition.y;
		_FireObject.transform.rotation = Quaternion.Euler( new Vector3(0f, 0f, Mathf.Atan(height / width) * Mathf.Rad2Deg) );

		// The shooter switches to its firing state as the shot is created.
		from.SetState( E_AVATAR_STATES.STATE_STAND_AND_FIRE_PHASER );

		_PhaserFire.fireObject = _FireObject;
		_PhaserFire.source = from;
		_PhaserFire.destination = to;
		_PhaserFire.attackLevel = attackLevel;

		m_PhaserFire.Add(_PhaserFire);

		// The scene timer waits while shots fly; PlayScene resumes it when the last shot lands.
		PauseSceneTimer();
	}

	/// <summary>
	/// Sums the attack levels of in-flight shots aimed at the target. For example, two shots of
	/// level 1 and 2 give 3; with no shots the result is 0.
	/// </summary>
	public int PhaserDamageTowardsTarget(Avatar target)
	{
		int i = 0;
		for (int iCount = 0; iCount < m_PhaserFire.Count; iCount++) {
			if (m_PhaserFire [iCount].destination == target) {
				i += m_PhaserFire [iCount].attackLevel;
			}
		}
		return i;
	}

	public int PhaserCount()
	{
		return m_PhaserFire.Count;
	}

	private void StartScene(StoryData story, StoryScene scene)
	{
		#region shake implementation
		// Any shake from the previous scene stops before the new scene decides whether to shake.
		Shake.getSharedInstance().stopShaking();
		#endregion
		// The new scene timer replaces the old reference; its arrival in Event_Handler_Callback
		// advances to the next scene.
		m_SceneTimer = TimerController.SharedInstance().AddTimer( scene.SceneDuration, Const.NOTIFICATION_TYPE.NONE, null );
		string isShakeChecker = scene.isShakeEnable;

		// Shakes only when isShakeEnable is "1". Before the intro mission is finished, the
		// tutorial index must also be past 6.
		if(!MainDriver.g_bIsIntroMissionFinished) {
			if( isShakeChecker.Equals("1") && TutorialController.getSharedInstance().getCurrentTutorialIndex() > 6){
				shakeScreen(scene.SceneDuration);
			}
		} else {
			if( isShakeChecker.Equals("1")){
				shakeScreen(scene.SceneDuration);
			}
		}

		// On later scenes each bind's start becomes its previous target, so movement continues
		// from where the last scene ended.
		if (m_SceneCharacterBind == null) {
			m_SceneCharacterBind = new List<SceneCharacterBind>();
		} else {
			for(int iCharBind = 0; iCharBind < m_SceneCharacterBind.Count; iCharBind++) {
				// Get Previous Position, before moving to the new position
				// so that we will have a smooth animation
				//
				m_SceneCharacterBind[iCharBind].StartPosition = m_SceneCharacterBind[iCharBind].TargetPosition;

				// Set New positions
				//
				
				if (m_SceneCharacterBind[iCharBind].ObjectAvatar != null && scene.Characters.Find(x => x.OfficerId == m_SceneCharacterBind[iCharBind].ObjectCode) == null) {
					// Avatars absent from the new scene are snapped to their previous target and
					// keep their last animation, or lie fallen if it was "o650"; in a challenge
					// only living ones are touched.
					if(m_Challenge != null ) {
						int iAvatarCharIdx = m_Challenge.GetAllChallengeCharactersList().IndexOf(m_SceneCharacterBind[iCharBind].ObjectAvatar);
						if (m_Challenge.GetAllChallengeCharactersHealthList () [iAvatarCharIdx] > 0) {
							m_SceneCharacterBind[iCharBind].Object.transform.localPosition = m_SceneCharacterBind[iCharBind].StartPosition;
							if (m_SceneCharacterBind [iCharBind].ObjectAnimation.code == "o650") {
								m_SceneCharacterBind[iCharBind].ObjectAvatar.SetState (E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE);
							} else {
								m_SceneCharacterBind[iCharBind].ObjectAvatar.SetState(m_SceneCharacterBind[iCharBind].ObjectAnimation);
							}
						}
					} else {
						m_SceneCharacterBind[iCharBind].Object.transform.localPosition = m_SceneCharacterBind[iCharBind].StartPosition;
						if (m_SceneCharacterBind [iCharBind].ObjectAnimation.code == "o650") {
							m_SceneCharacterBind[iCharBind].ObjectAvatar.SetState (E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE);
						} else {
							m_SceneCharacterBind[iCharBind].ObjectAvatar.SetState(m_SceneCharacterBind[iCharBind].ObjectAnimation);
						}					
					}
				}
			}
		}

		// Working copy; avatars are removed as they are assigned so each one takes at most one
		// scene character per scene.
		List<Avatar> _TempChallengeChars = new List<Avatar>(m_pszChallengeCharacters);
		Vector2 _Pixels = new Vector2(4f, 4f);

		for (int iCurrentCharacter = 0; iCurrentCharacter < scene.Characters.Count; iCurrentCharacter++) {
			// Story animation codes in the ignore lists are replaced in the scene data itself, so
			// the change persists if the scene is replayed.
			if(m_AnimationCodesToIgnore1.Contains(scene.Characters[iCurrentCharacter].AnimationType)){
				scene.Characters[iCurrentCharacter].AnimationType = "o854";
			}
			else if(m_AnimationCodesToIgnore2.Contains(scene.Characters[iCurrentCharacter].AnimationType)){
				scene.Characters[iCurrentCharacter].AnimationType = "o637";
			}
			// Animation data is looked up under the "oc60-" prefix plus the character's animation
			// code.
			STAnimation _ani = new STAnimation(HashTableRetrieval.GetHashTableFromStringCode("oc60-" + scene.Characters[iCurrentCharacter].AnimationType));
			SceneCharacterBind _CharBind = m_SceneCharacterBind.Find(x => x.ObjectCode == scene.Characters[iCurrentCharacter].OfficerId);


			// Generic and screen animations without an avatar bind become background sprites; ids
			// containing "of" are skipped. An "o853" animation during CHARACTER_COMBAT is neither
			// drawn nor handled as an avatar.
			if (_ani.animationCategory.Contains("GenericAnimation") || _ani.animationCategory.Contains("ScreenAnimation") ) {
				if (_CharBind == null || _CharBind.ObjectAvatar == null) {
					if (scene.Characters [iCurrentCharacter].OfficerId.Contains ("of")) {
						continue;
					} else {
						if( ChallengeControl.SharedInstance().GetCurrentChallenge() == null || ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType != EChallengeType.CHARACTER_COMBAT || _ani.code != "o853" ) {
							// A positioner left from an earlier scene with the same id is
							// destroyed first so only one remains.
							Transform _PositionerTransform = m_Background.transform.FindChild(scene.Characters[iCurrentCharacter].OfficerId);
							if (_PositionerTransform != null) {
								GameObject.Destroy(_PositionerTransform.gameObject);
							}
							GameObject _Positioner = new GameObject(scene.Characters[iCurrentCharacter].OfficerId);
							_Positioner.transform.parent = m_Background.transform;
							_Positioner.transform.localScale = Vector3.one;
							
							SpriteRenderer _PositionerRenderer = _Positioner.AddComponent<SpriteRenderer>();
							_PositionerRenderer.sprite = Utility.instantiateGameObjectFormBundle(
								BundleDownloader.BUNDLEID.ANIMATION_PNG,
								_ani.code + "_1", 0);
							_PositionerRenderer.sortingOrder = 1;
							
							Vector3 _Pos = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f, Camera.main.nearClipPlane));
							_Positioner.transform.position = _Pos;
							_Pos = _Positioner.transform.localPosition;
							Vector3 _EndPos = _Positioner.transform.localPosition;
							// A zero StartLoc starts the sprite at its end. Example: EndLoc (5,10)
							// gives x+20 and y-40 for both positions, with z set to y minus 75.
							if (scene.Characters [iCurrentCharacter].StartLoc == Vector2.zero) {
								_Pos.y -= scene.Characters [iCurrentCharacter].EndLoc.y * _Pixels.y; 
								_Pos.z = _Pos.y - 75f;
								_Pos.x += scene.Characters [iCurrentCharacter].EndLoc.x * _Pixels.x;
								
								_EndPos.y -= scene.Characters [iCurrentCharacter].EndLoc.y * _Pixels.y;
								_EndPos.z = _EndPos.y - 75f;
								_EndPos.x += scene.Characters [iCurrentCharacter].EndLoc.x * _Pixels.x;
							} else { 
								_Pos.y -= scene.Characters [iCurrentCharacter].StartLoc.y * _Pixels.y; 
								_Pos.z = _Pos.y - 75f;
								_Pos.x += scene.Characters [iCurrentCharacter].StartLoc.x * _Pixels.x;
								
								_EndPos.y -= scene.Characters [iCurrentCharacter].EndLoc.y * _Pixels.y; 
								_EndPos.z = _EndPos.y - 75f;
								_EndPos.x += scene.Characters [iCurrentCharacter].EndLoc.x * _Pixels.x;
							}
							
							_Positioner.transform.localPosition = _Pos;
							
							
							// Reuses the bind for this id if one exists, so its index and any
							// earlier reference stay valid.
							_CharBind = m_SceneCharacterBind.Find( x => x.ObjectCode == scene.Characters[iCurrentCharacter].OfficerId );
							if (_CharBind == null) {
								_CharBind = new SceneCharacterBind();
								m_SceneCharacterBind.Add(_CharBind);
							}
							_CharBind.ObjectCode = scene.Characters[iCurrentCharacter].OfficerId;
							_CharBind.ObjectAvatar = null;
							_CharBind.Object = _Positioner;
							_CharBind.ObjectAnimation = _ani;
							_CharBind.StartPosition = _Pos;
							_CharBind.TargetPosition = _EndPos;

							// Replace Screen Animation With Space Animation
							//
							if( m_Challenge != null && m_Challenge.GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT && _ani.parentAnimation.Length > 1 ) {
								_ani = new STAnimation( HashTableRetrieval.GetHashTableFromStringCode("oc60-o" + _ani.parentAnimation) );
								_CharBind.ObjectAnimation = _ani;
							}

							// Records the screen object and its idle code, which
							// PlayScreenAnimation loops back to.
							if (_ani.animationCategory.Contains ("ScreenAnimation")) {
								m_ScreenObject = _CharBind;
								m_IdleAnimationCode = _CharBind.ObjectAnimation.code;
							}
							
							// Multi-frame animations get their frames and first timer;
							// single-frame ones keep the static sprite set above.
							if (_ani.frameCount > 1) {
								LoadAnimationSprites (_ani, ref _CharBind);
								PlayScreenAnimation (_CharBind);
							}
						}
						// Positioner characters need no avatar, so the avatar handling below is
						// skipped.
						continue;
					}
				}
			}

			if (_ani.animationCategory != null) {
				Avatar _Avatar = null;
				try {
					int _iIndex = -1;
					// In the first scene, or without a challenge, an avatar is chosen from the
					// bind, the first OFFICER, or the first ALIEN or enemy officer. When nothing
					// matches, _iIndex stays -1 and indexing throws, falling into the catch.
					if (scene.Index == m_CurrentStory.Scenes [0].Index || m_Challenge == null) {
						if (_CharBind != null && _CharBind.ObjectAvatar != null) {
							_iIndex = _TempChallengeChars.IndexOf (_CharBind.ObjectAvatar);
						} else if (scene.Characters [iCurrentCharacter].OfficerId.Contains ("of") || scene.Characters [iCurrentCharacter].OfficerId.Contains ("{0, 0}")) {
							for (int iChar = 0; iChar < _TempChallengeChars.Count; iChar++) {
								if (_TempChallengeChars [iChar].GetAvatarRole () == EAvatarRole.OFFICER) {
									_iIndex = iChar;
									break;
								}
							}
						} else {
							if( m_Challenge == null ) {
								for (int iChar = 0; iChar < _TempChallengeChars.Count; iChar++) {
									if (_TempChallengeChars [iChar].GetAvatarRole () == EAvatarRole.OFFICER) {
										_iIndex = iChar;
										break;
									}
								}
							} else {
								for (int iChar = 0; iChar < _TempChallengeChars.Count; iChar++) {
									if (_TempChallengeChars [iChar].GetAvatarRole () == EAvatarRole.ALIEN) {
										_iIndex = iChar;
										break;
									} else if( _TempChallengeChars [iChar].GetAvatarRole () == EAvatarRole.OFFICER && m_Challenge.GetAllEnemiesList().Contains( _TempChallengeChars [iChar] ) ) {
										_iIndex = iChar;
										break;
									}
								}
							}
						}

						_Avatar = _TempChallengeChars [_iIndex];
						_TempChallengeChars.RemoveAt (_iIndex);
					} else {
						// In later challenge scenes the bind from an earlier scene supplies the
						// avatar; a missing bind makes Find return null and throws into the catch.
						_Avatar = m_SceneCharacterBind.Find (x => x.ObjectCode == scene.Characters [iCurrentCharacter].OfficerId).ObjectAvatar;
						_TempChallengeChars.Remove (_Avatar);
					}
				} catch (Exception) {
					// Fallback: take the first unassigned INDIVIDUAL_AVATAR, or create a default
					// crew avatar, pulling it from the pools and setting it up as LoadAvatarData
					// does.
					bool _NewAvatar = true;
					for(int iChar = 0; iChar < _TempChallengeChars.Count; iChar++) {
						if (_TempChallengeChars [iChar].GetAvatarRole () == EAvatarRole.INDIVIDUAL_AVATAR) {
							_NewAvatar = false;
							_Avatar = _TempChallengeChars [iChar];
							_TempChallengeChars.RemoveAt (iChar);
							break;
						}
					}
					if (_NewAvatar) {
						_Avatar = CharacterControl.SharedInstance ().InitAvatar (null, EAvatarRole.CREW, "default", true);
						_Avatar.SetAvatarRole (EAvatarRole.INDIVIDUAL_AVATAR);
						
						CharacterControl.SharedInstance().m_pszCrewAvatarList.Remove(_Avatar);
						CharacterControl.SharedInstance().m_pszAvatarList.Remove(_Avatar);
						CharacterControl.SharedInstance().m_pszFreeCrewAvatarList.Remove(_Avatar);
						CharacterControl.SharedInstance().m_pszBusyCrewAvatarList.Remove(_Avatar);
						
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_REMOVED);
						
						_Avatar.SaveStateToHolder ();
						
						_Avatar.ClearTimer();
						_Avatar.SetActive( false );
						_Avatar.SetIsAvatarInChallengeMode( true );
						_Avatar.ChangeAvatarLayer( _Avatar.GetAvatarGameObject().transform, (LayerMask) LayerMask.NameToLayer( "Default" ) );
						_Avatar.ChangeAvatarSortingOrder( _Avatar.GetAvatarGameObject().transform, 1 );
						_Avatar.GetAvatarGameObject().SetActive( true );
						_Avatar.GetAvatarGameObject().transform.parent = m_Avatar.transform;
						_Avatar.GetAvatarGameObject().transform.localPosition = new Vector3( 0f, 0f, -5 );
						_Avatar.GetAvatarGameObject().transform.localScale = new Vector3( 0.55f, 0.55f, 0.55f );
						
						// With more than 3 characters the new avatar is inserted at index 3,
						// becoming the fourth. Its health is the scenario's officersHealthPoints
						// for Scenarios_1_5_0, or 100 otherwise, kept at the matching position.
						if( m_pszChallengeCharacters.Count > 3 ) {
							m_pszChallengeCharacters.Insert( 3, _Avatar );
							if( m_Challenge != null ) {
								m_Challenge.GetAllOfficersList().Add( _Avatar );
								if( m_Challenge.GetScenario().GetType() == typeof(Scenarios_1_5_0) ) {
									m_Challenge.GetAllOfficersHealthList().Insert( 3, ((Scenarios_1_5_0) m_Challenge.GetScenario()).officersHealthPoints );
								} else {
									m_Challenge.GetAllOfficersHealthList().Insert( 3, 100 );
								}
								
							}
						} else {
							m_pszChallengeCharacters.Add( _Avatar );
							if( m_Challenge != null ) {
								m_Challenge.GetAllOfficersList().Add( _Avatar );
								if( m_Challenge.GetScenario().GetType() == typeof(Scenarios_1_5_0) ) {
									m_Challenge.GetAllOfficersHealthList().Add(((Scenarios_1_5_0) m_Challenge.GetScenario()).officersHealthPoints);
								} else {
									m_Challenge.GetAllOfficersHealthList().Add( 100 );
								}
								
							}
						}
					}
				}
				if (_Avatar != null) {
					// Flipping only mirrors the x scale between 0.55 and -0.55 when the sign
					// differs, and only for avatars without an OTAnimatingSprite.
					if (scene.Characters [iCurrentCharacter].isFlipped) {
						if (_Avatar.GetAvatarGameObject ().transform.localScale.x > 0f) {
							if (_Avatar.GetAvatarGameObject ().GetComponent<OTAnimatingSprite> () == null) {
								_Avatar.GetAvatarGameObject ().transform.localScale = new Vector3 (-0.55f, 0.55f, 0.55f);
							}
						}
					}else if (!scene.Characters[iCurrentCharacter].isFlipped) {
						if (_Avatar.GetAvatarGameObject ().transform.localScale.x < 0f) {
							if (_Avatar.GetAvatarGameObject ().GetComponent<OTAnimatingSprite> () == null) {
								_Avatar.GetAvatarGameObject ().transform.localScale = new Vector3 (0.55f, 0.55f, 0.55f);
							}
						}
					}

					// Fallen avatars in a challenge face by side: enemies get a positive x scale
					// unless they are non-humanoid aliens, and everyone else gets a negative one.
					if (_Avatar.GetState () == E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE || _Avatar.GetState () == E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE) {
						if (m_Challenge != null) {
							Vector3 _EnemyFallDownScale = _Avatar.GetAvatarGameObject ().transform.localScale;
							if (m_Challenge.GetAllEnemiesList ().Contains (_Avatar)) {
								if (_Avatar.GetAvatarInfo ().GetType () == typeof(AvatarAlienInfo) && !((AvatarAlienInfo)_Avatar.GetAvatarInfo ()).isHumanoid) {
									_EnemyFallDownScale.x = -1f * Mathf.Abs(_EnemyFallDownScale.x);
								} else {
									_EnemyFallDownScale.x = Mathf.Abs(_EnemyFallDownScale.x);
								}
							} else {
								_EnemyFallDownScale.x = -1f * Mathf.Abs(_EnemyFallDownScale.x);
							}
							_Avatar.GetAvatarGameObject ().transform.localScale = _EnemyFallDownScale;
						}
					}

					// Non-enemies getting up are turned to a negative x scale; enemies keep
					// theirs.
					if (_Avatar.GetState () == E_AVATAR_STATES.STATE_GET_UP_GROUND && m_Challenge != null) {
						Vector3 _EnemyGetUpScale = _Avatar.GetAvatarGameObject ().transform.localScale;
						if (!m_Challenge.GetAllEnemiesList ().Contains (_Avatar)) {
							_EnemyGetUpScale.x = -1f * Mathf.Abs(_EnemyGetUpScale.x);
						}
						_Avatar.GetAvatarGameObject ().transform.localScale = _EnemyGetUpScale;
					}

					// Removes the previous scene's bubble so PlayScene can create one with this
					// scene's text.
					Transform _BubbleTransform = _Avatar.GetAvatarGameObject().transform.FindChild("BubbleText");
					if( _BubbleTransform != null ) {
						GameObject.Destroy( _BubbleTransform.gameObject );
					}

					SceneCharacterBind _SceneCharacter = m_SceneCharacterBind.Find (x => x.ObjectCode == scene.Characters [iCurrentCharacter].OfficerId );
					// A newly created bind leaves the index at 0, which only the "continue from
					// previous target" placement branch reads.
					int _iSceneCharacterIdx = 0;
					if (_SceneCharacter == null) {
						_SceneCharacter = new SceneCharacterBind ();
						m_SceneCharacterBind.Add (_SceneCharacter);
					} else {
						_iSceneCharacterIdx = m_SceneCharacterBind.IndexOf (_SceneCharacter);
					}

					// Anchors at the viewport's top-left, then works in local units as the
					// background layers do.
					Vector3 _Pos = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f, Camera.main.nearClipPlane));
					_Avatar.GetAvatarGameObject().transform.position = _Pos;

					_Pos = _Avatar.GetAvatarGameObject().transform.localPosition;
					Vector3 _EndPos = _Avatar.GetAvatarGameObject().transform.localPosition;

					// && binds tighter than ||. Start equals end when not looping with a zero
					// StartLoc, when not looping in the first scene, or for "o644", "o854" or
					// "o645". Offsets are 4 units each, with z = y - 77.
					if (!m_looping && scene.Characters [iCurrentCharacter].StartLoc == Vector2.zero
						|| ( !m_looping && m_CurrentStory.Scenes.IndexOf(scene) == 0 || _ani.code == "o644" || _ani.code == "o854" || _ani.code == "o645")) {

						_Pos.y -= scene.Characters [iCurrentCharacter].EndLoc.y * _Pixels.y; 
						_Pos.z = _Pos.y - 77f;
						_Pos.x += scene.Characters [iCurrentCharacter].EndLoc.x * _Pixels.x;
						
						_EndPos.y -= scene.Characters [iCurrentCharacter].EndLoc.y * _Pixels.y;
						_EndPos.z = _EndPos.y - 77f;
						_EndPos.x += scene.Characters [iCurrentCharacter].EndLoc.x * _Pixels.x;
					} else if ( !m_looping && scene.Index == 1 || ( m_Challenge == null && scene.Index == 2 )) {
						_Pos.y -= scene.Characters [iCurrentCharacter].StartLoc.y * _Pixels.y; 
						_Pos.z = _Pos.y - 77f;
						_Pos.x += scene.Characters [iCurrentCharacter].StartLoc.x * _Pixels.x;

						_EndPos.y -= scene.Characters [iCurrentCharacter].EndLoc.y * _Pixels.y;
						_EndPos.z = _EndPos.y - 77f;
						_EndPos.x += scene.Characters [iCurrentCharacter].EndLoc.x * _Pixels.x;
					} else {
						_Pos = m_SceneCharacterBind [_iSceneCharacterIdx].TargetPosition;
						_EndPos.y -= scene.Characters [iCurrentCharacter].EndLoc.y * _Pixels.y;
						_EndPos.z = _EndPos.y - 77f;
						_EndPos.x += scene.Characters [iCurrentCharacter].EndLoc.x * _Pixels.x;
					}

					// Without a challenge every avatar is placed, bound and given its animation
					// unconditionally.
					if (m_Challenge == null) {
						_Avatar.GetAvatarGameObject ().transform.localPosition = _Pos;
						
						_SceneCharacter.ObjectCode = scene.Characters [iCurrentCharacter].OfficerId;
						_SceneCharacter.ObjectAvatar = _Avatar;
						_SceneCharacter.Object = _Avatar.GetAvatarGameObject ();
						_SceneCharacter.ObjectAnimation = _ani;
						_SceneCharacter.StartPosition = _Pos;
						_SceneCharacter.TargetPosition = _EndPos;

						_Avatar.SetState (_ani);
					} else if( m_Challenge != null ) {
						int iAvatarCharIdx = m_Challenge.GetAllChallengeCharactersList().IndexOf(_Avatar);
						// Living challenge avatars are placed, with an OTAnimatingSprite also
						// given the position and a depth of z rounded to an int. Dead ones stay at
						// their previous target, lie fallen, and leave their bind unchanged.
						if (m_Challenge.GetAllChallengeCharactersHealthList () [iAvatarCharIdx] > 0) {
							if( _Avatar.GetAvatarGameObject().GetComponent<OTAnimatingSprite>() != null ) {
								_Avatar.GetAvatarGameObject().GetComponent<OTAnimatingSprite>().position = _Pos;
								_Avatar.GetAvatarGameObject().GetComponent<OTAnimatingSprite>().depth = Mathf.RoundToInt( _Pos.z );
							}
							_Avatar.GetAvatarGameObject ().transform.localPosition = _Pos;
							
							_Avatar.SetState (_ani);
							
							_SceneCharacter.ObjectCode = scene.Characters [iCurrentCharacter].OfficerId;
							_SceneCharacter.ObjectAvatar = _Avatar;
							_SceneCharacter.Object = _Avatar.GetAvatarGameObject ();
							_SceneCharacter.ObjectAnimation = _ani;
							_SceneCharacter.StartPosition = _Pos;
							_SceneCharacter.TargetPosition = _EndPos;
						} else {
							_Pos = _SceneCharacter.TargetPosition;
							_EndPos = _SceneCharacter.TargetPosition;
							_Avatar.SetState (E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE);
							if( _Avatar.GetAvatarGameObject().GetComponent<OTAnimatingSprite>() != null ) {
								_Avatar.GetAvatarGameObject().GetComponent<OTAnimatingSprite>().position = _Pos;
								_Avatar.GetAvatarGameObject().GetComponent<OTAnimatingSprite>().depth = Mathf.RoundToInt( _Pos.z );
							}
							_Avatar.GetAvatarGameObject().transform.localPosition = _SceneCharacter.TargetPosition;
						}
					}
				}
			}
		} // End for
	}

	public void LoadAnimationSprites(STAnimation _Animation, ref SceneCharacterBind _Object)
	{
		// Replaces any previous frames; the list is consumed from the front by
		// PlayScreenAnimation.
		_Object.ObjectAnimation = _Animation;

		_Object.AnimationFrames = new List<Sprite>();
		// Frames are named code_1 through code_N, matching frameCount.
		for (int iFrame = 1; iFrame <= _Object.ObjectAnimation.frameCount; iFrame++) {
			_Object.AnimationFrames.Add(
				Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.ANIMATION_PNG,
				                                        _Object.ObjectAnimation.code + "_" + iFrame, 0)
				);
		}
		// Every animation lasts 1.5 seconds in total; for example, 6 frames give 0.25 seconds per
		// frame.
		_Object.TimerDuration = 1.5f / _Object.ObjectAnimation.frameCount;
		// This timer's arrival in Event_Handler_Callback is what calls PlayScreenAnimation for
		// this bind.
		_Object.AnimationTimer = TimerController.SharedInstance().AddTimer(_Object.TimerDuration, Const.NOTIFICATION_TYPE.NONE, null);
	}

	public void PlayScreenAnimation(SceneCharacterBind _Object)
	{
		// Each call shows the next frame, removes it, and schedules another timer, so the frame
		// list shrinks to empty over the animation.
		if(_Object.AnimationFrames.Count > 0)
		{
			_Object.Object.GetComponent<SpriteRenderer>().sprite = _Object.AnimationFrames[0];
			_Object.AnimationFrames.RemoveAt(0);
			_Object.AnimationTimer = TimerController.SharedInstance().AddTimer(_Object.TimerDuration, Const.NOTIFICATION_TYPE.NONE, null);
		}
		else
		{
			// Once frames run out, follow-ups apply only to ScreenAnimation objects in a
			// SPACE_COMBAT challenge that is IN_CHALLENGE; otherwise the last frame stays.
			if (_Object.ObjectAnimation.animationCategory == "ScreenAnimation" &&
				m_Challenge != null &&
			    ChallengeControl.SharedInstance ().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT &&
			    ChallengeControl.SharedInstance ().GetCurrentChallenge().GetState() == EChallengeState.IN_CHALLENGE) {

				// After "o1260", the animation plays "o868" if enemies remain; otherwise the scene
				// timer resumes and the 1.5.0 challenge menu is told to invoke SetSuccess.
				if (_Object.ObjectAnimation.code == "o1260" ) {
					if( ChallengeControl.SharedInstance ().GetCurrentChallenge ().GetEnemyCount () > 0) {
						LoadAnimationSprites (new STAnimation (HashTableRetrieval.GetHashTableFromStringCode ("oc60-o868")), ref _Object);
						PlayScreenAnimation (_Object);
					} else {
						ResumeSceneTimer();
						UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0.GetComponent<ChallengeUI2014>().InvokeResult("SetSuccess");
					}
				} else if( _Object.ObjectAnimation.code == "o868" || _Object.ObjectAnimation.code == "o2187" ) {
					// The crosshair is shown only when the opening mission status is true and at
					// least 5 attack cubes exist. The challenge's crosshair permission is set
					// either way before returning to idle.
					if( SessionManager.SharedInstance().getOpeningMissionStatus() && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetAttackCubesCount() >= 5 ) {
						GameObject _ChallengeMenu = UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0;
						GameObject _CrossHair = _ChallengeMenu.transform.FindChild("RightAnchor").FindChild("CrossHair").gameObject;
						if( _CrossHair != null ) {
							_CrossHair.GetComponent<UISprite>().enabled = true;
							_CrossHair.GetComponent<BoxCollider>().enabled = true;
							if( ScreenResolution.g_bIsiPadResolution ) {
								_CrossHair.transform.localPosition = Const.CROSS_HAIR_POSITION_IPAD;
							}
						}
					}
					ChallengeControl.SharedInstance().GetCurrentChallenge().m_AllowShowCrosshair = true;
					LoadAnimationSprites (new STAnimation (HashTableRetrieval.GetHashTableFromStringCode ("oc60-" + m_IdleAnimationCode)), ref _Object);
					m_ScreenObject = _Object;
					PlayScreenAnimation (_Object);
				} else if (m_PlayExplosion) {
					GameObject _ChallengeMenu = UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0;
					GameObject _CrossHair = _ChallengeMenu.transform.FindChild("RightAnchor").FindChild("CrossHair").gameObject;
					if( _CrossHair != null ) {
						_CrossHair.GetComponent<UISprite>().enabled = false;
						_CrossHair.GetComponent<BoxCollider>().enabled = false;
						ChallengeControl.SharedInstance().GetCurrentChallenge().m_AllowShowCrosshair = false;
					}

					SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_ShipExplosion, 1f, false, 1, 0 );
					m_PlayExplosion = false;
					LoadAnimationSprites (new STAnimation (HashTableRetrieval.GetHashTableFromStringCode ("oc60-o1260")), ref _Object);
					PlayScreenAnimation (_Object);
				} else if (_Object.ObjectAnimation.parentAnimation.Length > 0) {
					if( SessionManager.SharedInstance().getOpeningMissionStatus() && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetAttackCubesCount() >= 5 ) {
						GameObject _ChallengeMenu = UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0;
						GameObject _CrossHair = _ChallengeMenu.transform.FindChild("RightAnchor").FindChild("CrossHair").gameObject;
						if( _CrossHair != null ) {
							_CrossHair.GetComponent<UISprite>().enabled = true;
							_CrossHair.GetComponent<BoxCollider>().enabled = true;
							if( ScreenResolution.g_bIsiPadResolution ) {
								_CrossHair.transform.localPosition = Const.CROSS_HAIR_POSITION_IPAD;
							}
						}
					}
					LoadAnimationSprites (new STAnimation (HashTableRetrieval.GetHashTableFromStringCode ("oc60-" + m_IdleAnimationCode)), ref _Object);
					m_ScreenObject = _Object;
					PlayScreenAnimation (_Object);
					ResumeSceneTimer();
				}
			}
		}
	}

	public void PauseSceneTimer()
	{
		// Both timer helpers are null-guarded, so they are harmless between scenes.
		if (m_SceneTimer != null)
			m_SceneTimer.PauseTimer();
	}

	public void ResumeSceneTimer()
	{
		if (m_SceneTimer != null)
			m_SceneTimer.ResumeTimer( true );
	}

	#region Shake implementation
	public void shakeScreen(int duration)
	{
		// Only one shake runs while _timerShake is set. The timer lasts twice the given duration,
		// so a 5-second scene shakes for 10.
		if (_timerShake == null) {
			duration *= 2;
			Handheld.Vibrate();
			
			Shake sh = Shake.getSharedInstance();
			sh.startShaking();
			_timerShake = TimerController.SharedInstance().AddTimer( duration, Const.NOTIFICATION_TYPE.NONE, null );
		}
	}

	#endregion

	private void PlayScene(StoryScene scene)
	{
		// Called every frame through Update; nothing moves while paused.
		if (m_bPaused)
			return;

		for (int iPhaser = 0; iPhaser < m_PhaserFire.Count; iPhaser++) {
			// Shots travel 6500 units per second and land within 1 unit, raising
			// EVENT_PHASER_REACHED with the shot itself.
			if (Vector3.Distance(m_PhaserFire [iPhaser].fireObject.transform.position, m_PhaserFire [iPhaser].destination.GetAvatarGameObject ().transform.position) > 1f) {
				m_PhaserFire [iPhaser].fireObject.transform.position = Vector3.MoveTowards (m_PhaserFire [iPhaser].fireObject.transform.position, m_PhaserFire [iPhaser].destination.GetAvatarGameObject ().transform.position, 6500f * Time.deltaTime);
			} else {
				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_PHASER_REACHED, m_PhaserFire [iPhaser]);
				GameObject.Destroy (m_PhaserFire [iPhaser].fireObject);
				m_PhaserFire.RemoveAt (iPhaser);
				// Steps the index back after RemoveAt so the next shot is not skipped; the scene
				// timer resumes when none remain.
				iPhaser--;
				if (m_PhaserFire.Count == 0) {
					ResumeSceneTimer ();
				}
			}
		}

		if( m_SceneCharacterBind != null ) {
			foreach( SceneCharacterBind _Bind in m_SceneCharacterBind ) {
				// Avatars of category "oc24" that are outside CharacterControl's crew list have
				// their Update called here each frame.
				if( _Bind != null && _Bind.ObjectAvatar != null && _Bind.ObjectAvatar.GetAvatarInfo().categoryCode == "oc24" && !CharacterControl.SharedInstance().m_pszCrewAvatarList.Contains( _Bind.ObjectAvatar ) ) {
					_Bind.ObjectAvatar.Update();
				}

				// For non-humanoid aliens the first child's local position is forced back to zero
				// every frame.
				if( _Bind != null && _Bind.ObjectAvatar != null && _Bind.ObjectAvatar.GetAvatarInfo().GetType() == typeof(AvatarAlienInfo) && !((AvatarAlienInfo) _Bind.ObjectAvatar.GetAvatarInfo()).isHumanoid ) {
					_Bind.Object.transform.GetChild(0).localPosition = Vector3.zero;
				}

				if( _Bind != null && _Bind.Object != null && _Bind.StartPosition != _Bind.TargetPosition ) {
					if (Vector3.Distance(_Bind.Object.transform.localPosition, _Bind.TargetPosition) > 1f) {
						// Speed is scaled so the whole start-to-target distance takes the scene's
						// duration; for example, 200 units over a 4-second scene moves 50 units
						// per second. Movement stops within 1 unit.
						float _Speed = Vector3.Distance(_Bind.StartPosition, _Bind.TargetPosition) / scene.SceneDuration * Time.deltaTime;
						Vector2 _Pos = new Vector2(_Bind.Object.transform.localPosition.x, _Bind.Object.transform.localPosition.y);
						_Pos = Vector2.MoveTowards(_Pos, _Bind.TargetPosition, _Speed);

						// Without a challenge every moving bind walks, including positioners; z is
						// held at the target's z.
						if (m_Challenge == null) {
							if (_Bind.ObjectAvatar != null && _Bind.ObjectAvatar.GetState () != E_AVATAR_STATES.STATE_WALK) {
								_Bind.ObjectAvatar.SetState (E_AVATAR_STATES.STATE_WALK);
							}
							if( _Bind.Object.GetComponent<OTAnimatingSprite>() != null ) {
								_Bind.Object.GetComponent<OTAnimatingSprite>().position = _Pos;
							}
							_Bind.Object.transform.localPosition = new Vector3 (_Pos.x, _Pos.y, _Bind.TargetPosition.z);
						} else if( m_Challenge != null ) {
							// In a challenge only living avatar binds walk, so background
							// positioners stay where StartScene put them.
							if( _Bind.ObjectAvatar != null ) {
								int iAvatarCharIdx = m_Challenge.GetAllChallengeCharactersList().IndexOf(_Bind.ObjectAvatar);
								if (m_Challenge.GetAllChallengeCharactersHealthList () [iAvatarCharIdx] > 0) {
									if (_Bind.ObjectAvatar.GetState () != E_AVATAR_STATES.STATE_WALK) {
										_Bind.ObjectAvatar.SetState (E_AVATAR_STATES.STATE_WALK);
									}
									if( _Bind.Object.GetComponent<OTAnimatingSprite>() != null ) {
										_Bind.Object.GetComponent<OTAnimatingSprite>().position = _Pos;
									}
									_Bind.Object.transform.localPosition = new Vector3 (_Pos.x, _Pos.y, _Bind.TargetPosition.z);
								}
							}
						}
					}
				}

				// Dead challenge avatars get no speech bubble.
				if( _Bind != null && _Bind.Object != null ) {
					if( _Bind.ObjectAvatar != null && m_Challenge != null ) {
						int iAvatarCharIdx = m_Challenge.GetAllChallengeCharactersList().IndexOf(_Bind.ObjectAvatar);
						if (m_Challenge.GetAllChallengeCharactersHealthList () [iAvatarCharIdx] <= 0) {
							continue;
						}
					}

					StorySceneCharacter _SceneCharacter = scene.FindCharacterByStringID( _Bind.ObjectCode );
					if( _SceneCharacter != null && _SceneCharacter.OfficerId == _Bind.ObjectCode ) {
						// A bubble is created once per object while none exists, using the scene
						// character's text; an empty text creates none.
						if( _Bind.ObjectAnimation != null && _SceneCharacter.BubbleText.Length > 0 && _Bind.Object.transform.FindChild("BubbleText") == null ) {
							GameObject _SpeechBubbleObject = new GameObject("BubbleText");
							_SpeechBubbleObject.transform.parent = _Bind.Object.transform;
							_SpeechBubbleObject.transform.localScale = new Vector3(1f, 0.75f, 1f);
							_SpeechBubbleObject.transform.position = new Vector3(_Bind.Object.transform.position.x, _Bind.Object.transform.position.y, _Bind.Object.transform.position.z - 1f);

							// Avatar animations lift the bubble by the object's world height plus
							// 15, and 15 more in character or space combat. Screen and generic
							// objects shift left by their width and up 15, and "o854" shifts left
							// 15.
							if(_Bind.ObjectAnimation.animationCategory != "ScreenAnimation" &&  _Bind.ObjectAnimation.animationCategory != "GenericAnimation" && _Bind.ObjectAnimation.code !="o854"){
							Vector3 vecPos = new Vector3(_SpeechBubbleObject.transform.localPosition.x, _SpeechBubbleObject.transform.localPosition.y + _Bind.Object.transform.lossyScale.y + 15f, _SpeechBubbleObject.transform.localPosition.z);
							if( _Bind.ObjectAvatar != null && m_Challenge != null && m_Challenge.GetState() == EChallengeState.IN_CHALLENGE ) {
								if( m_Challenge.GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT || m_Challenge.GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT ) {
										vecPos.y += 15;
									}
								}
							_SpeechBubbleObject.transform.localPosition = vecPos;
							}
							else if(_Bind.ObjectAnimation.code !="o854")
							{
								_SpeechBubbleObject.transform.localPosition = new Vector3(_SpeechBubbleObject.transform.localPosition.x - _Bind.Object.transform.lossyScale.x, _SpeechBubbleObject.transform.localPosition.y+15f, _SpeechBubbleObject.transform.localPosition.z);
							}
							else
							{
								_SpeechBubbleObject.transform.localPosition = new Vector3(_SpeechBubbleObject.transform.localPosition.x-15f, _SpeechBubbleObject.transform.localPosition.y, _SpeechBubbleObject.transform.localPosition.z);
							}
							SpeechBubble _SpeechBubble = _SpeechBubbleObject.AddComponent<SpeechBubble>();
							_SpeechBubble.addNewMessage(_SceneCharacter.BubbleText, _SpeechBubbleObject.transform);
						}
					}
				}
			}
		}
	}

	public SceneCharacterBind FindSceneCharacterBindByGameObject(GameObject _object)
	{
		// Linear search by object; requires LoadAvatarData to have created the list.
		foreach (SceneCharacterBind _bind in m_SceneCharacterBind) {
			if( _bind.Object == _object ) {
				return _bind;
			}
		}
		return null;
	}

	public List<SceneCharacterBind> GetSceneCharacterBind()
	{
		return m_SceneCharacterBind;
	}

	public void Update()
	{
		// The owner must call this every frame for shots, movement and bubbles to advance.
		PlayScene(m_CurrentScene);
	}

	#region Events
	public void RegisterEvents() 
	{
		// Both registrations are undone in UnRegisterEvents, called from Destroy.
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
	}

	public void UnRegisterEvents() {
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_TIMER_DESTROYED, this );
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch( type ) {
		case EventId.EVENT_TIMER_DESTROYED: {
			// The scene timer is cleared before advancing so a repeated event for it is ignored. A
			// bubble with no time remaining earns a 2-second extra timer; a timer ending early
			// destroys the bubble and advances at once.
			if(m_SceneTimer != null && (Timer) data == m_SceneTimer) {
					// FindObjectOfType finds any SpeechBubble in the scene, not only ones this
					// story created.
					SpeechBubble _SpeechBubble = UnityEngine.Object.FindObjectOfType<SpeechBubble>();
					if(_SpeechBubble != null && m_SceneTimer.GetTimeRemaining() <= 0.0f) {
						m_SceneTimer = null;
						m_ExtraSpeechBubbleTime = TimerController.SharedInstance().AddTimer( 2f, Const.NOTIFICATION_TYPE.NONE, null );
					}else if(_SpeechBubble != null && m_SceneTimer.GetTimeRemaining() > 0.0f){
						m_SceneTimer = null;
						GameObject.Destroy(_SpeechBubble.gameObject);
						// Advancing uses the current scene's index; past the last scene
						// EVENT_STORY_COMPLETE is raised with the challenge, which may be null.
						int iNextScene = m_CurrentStory.Scenes.IndexOf(m_CurrentScene) + 1;
						if(iNextScene < m_CurrentStory.Scenes.Count) {
							m_CurrentScene = m_CurrentStory.Scenes[iNextScene];
							StartScene(m_CurrentStory, m_CurrentScene);
						}else{
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_STORY_COMPLETE, m_Challenge);
						}

					}else{
						m_SceneTimer = null;
						int iNextScene = m_CurrentStory.Scenes.IndexOf(m_CurrentScene) + 1;
						if(iNextScene < m_CurrentStory.Scenes.Count) {
							m_CurrentScene = m_CurrentStory.Scenes[iNextScene];
							StartScene(m_CurrentStory, m_CurrentScene);
						}else{
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_STORY_COMPLETE, m_Challenge);
						}
					}
				} else if( m_DelayToLoadAvatar != null && (Timer) data == m_DelayToLoadAvatar ) {
					m_DelayToLoadAvatar = null;
					LoadAvatarData();
				} else if( m_ExtraSpeechBubbleTime != null && (Timer) data == m_ExtraSpeechBubbleTime ) {
					m_ExtraSpeechBubbleTime = null;
					SpeechBubble _SpeechBubble = UnityEngine.Object.FindObjectOfType<SpeechBubble>();
					if(_SpeechBubble != null) {
						GameObject.Destroy(_SpeechBubble.gameObject);
					}
					int iNextScene = m_CurrentStory.Scenes.IndexOf(m_CurrentScene) + 1;
					if(iNextScene < m_CurrentStory.Scenes.Count) {
						m_CurrentScene = m_CurrentStory.Scenes[iNextScene];
						StartScene(m_CurrentStory, m_CurrentScene);
					}else{
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_STORY_COMPLETE, m_Challenge);
					}
				}

				// Runs after the checks above for every destroyed timer; a match with a bind's
				// frame timer steps that bind's animation.
				if( m_SceneCharacterBind != null ) {
					for(int iBind = 0; iBind < m_SceneCharacterBind.Count; iBind++) {
						if( m_SceneCharacterBind[iBind].AnimationTimer != null && (Timer) data ==  m_SceneCharacterBind[iBind].AnimationTimer ) {
							PlayScreenAnimation( m_SceneCharacterBind[iBind] );
						}
					}
				}
			} break;
		case EventId.EVENT_FIRST: {
				// With a challenge, EVENT_FIRST acts only when the challenge is neither
				// IN_CHALLENGE nor PAUSED.
				if (m_Challenge != null) {
					if (m_Challenge.GetState () != EChallengeState.IN_CHALLENGE && m_Challenge.GetState () != EChallengeState.PAUSED) {
						int iNextScene = m_CurrentStory.Scenes.IndexOf(m_CurrentScene) + 1;
						if(iNextScene < m_CurrentStory.Scenes.Count ) {
							// Raising EVENT_TIMER_DESTROYED for the pending timer re-enters this
							// callback and uses the advance path above, removing any bubble first.
							if( m_SceneTimer != null ) {
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, m_SceneTimer);
							} else if( m_ExtraSpeechBubbleTime != null ) {
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, m_ExtraSpeechBubbleTime);
							}
						} else {
							// On the last scene the bubble is removed, and completion is raised
							// only when no "ChallengeOverlay" object exists.
							SpeechBubble _SpeechBubble = UnityEngine.Object.FindObjectOfType<SpeechBubble>();
							if(_SpeechBubble != null) {
								GameObject.Destroy(_SpeechBubble.gameObject);
							}

							GameObject _SpeechBubbleDeactivator = GameObject.Find("ChallengeOverlay");
							if( _SpeechBubbleDeactivator == null ) {
									EventHandler .SharedInstance().TriggerEvent(EventId.EVENT_STORY_COMPLETE, m_Challenge);
							}
						}
					}
				} else {
					// Without a challenge, a pending scene timer is forced through the advance
					// path; otherwise the story completes with null.
					int iNextScene = m_CurrentStory.Scenes.IndexOf(m_CurrentScene) + 1;
					if(iNextScene < m_CurrentStory.Scenes.Count && m_SceneTimer != null) {
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, m_SceneTimer);
					} else {
						SpeechBubble _SpeechBubble = UnityEngine.Object.FindObjectOfType<SpeechBubble>();
						if(_SpeechBubble != null) {
							GameObject.Destroy(_SpeechBubble.gameObject);
						}
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_STORY_COMPLETE, null);
					}
				}
			} break;
		}
	}
	#endregion
} // End of class
