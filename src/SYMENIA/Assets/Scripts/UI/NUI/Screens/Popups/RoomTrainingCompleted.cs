/*
 * Runs the captain's log popup shown when an officer's training ends, in two phases that share one
 * info hashtable (keys OfficerId, TrainingId and Premium, plus Rewards, Success, Bonus and Earned
 * for the reward phase). EnablePanel shows a training report with only an Accept button. A tap
 * arrives as EVENT_FIRST, and a hit on Accept raises EVENT_INITIATECHALLENGE_AFTERTRAINING, which
 * this same listener handles by starting a random alternative challenge for the trained officer.
 * When EVENT_CHALLENGE_COMPLETED reports that challenge, found through the static
 * m_ptrItempChallengeData, a new info table is sent as EVENT_ADDSKILLS_AFTERTRAINING. EnableSkills
 * applies rewards from a table of that shape, and its OK button ends the training. Static flags
 * expose popup and training state, and Destroy must be called to remove the popup and unsubscribe.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class when the officer returns from Training  and show the reward popup
/// </summary>
public class RoomTrainingCompleted : IEventListener
{
	/// <summary>
	/// Matched by reference against raycast hits in EVENT_FIRST; set by both EnablePanel and
	/// EnableSkills, though in EnableSkills the button object is deactivated first.
	/// </summary>
	private BoxCollider m_CaptainsLogAcceptButtonCollider;		//Reference to CaptainsLogAccept Button
	/// <summary>
	/// Assigned only in EnableSkills, so before the reward popup exists no hit collider can equal
	/// it.
	/// </summary>
	private BoxCollider m_CaptainsLogOKButtonCollider;			//Reference to CaptainsLogOk Button
	public GameObject m_CaptainsLogPopUp;						//Reference to the Popup
	
	/// <summary>
	/// Set true in EnablePanel and cleared only on the OK path of EVENT_FIRST.
	/// </summary>
	public static bool g_bisOfficerTrainingRunning = false;		//Variable to know if the officer tranining is running.
	/// <summary>
	/// Keys read: OfficerId, TrainingId and Premium everywhere, plus Rewards, Success, Bonus and
	/// Earned in EnableSkills.
	/// </summary>
	public Hashtable m_pszAvatarTraingInfo;						//AvatatrTrainingInfo
	/// <summary>
	/// Set true by both popup builders and cleared when either Accept or OK is hit.
	/// </summary>
	public static bool g_IsCaptainsLogEnabled = false;			//Variable to know if the CaptainsLog Popup is enabled
	
	/// <summary>
	/// Read once in the constructor; the unboxing cast throws if Premium is missing or not a bool.
	/// </summary>
	private bool m_isPremium;									//Variable to know if the officer has premium
	
	/// <summary>
	/// Static so the started challenge outlives this instance; written when the challenge starts,
	/// compared by reference on completion and returned by GetchallengeData.
	/// </summary>
	public static ChallengeData m_ptrItempChallengeData = null;
	
	
	/// <summary>
	/// Registration happens here, so the instance receives its three events from construction until
	/// Destroy.
	/// </summary>
	public RoomTrainingCompleted(Hashtable info)
	{
		m_pszAvatarTraingInfo = info;
		this.m_isPremium = (bool)info["Premium"];
		/// Registring for the events
		this.RegisterEvents();
	}
	
	/// <summary>
	/// Seting the avatar training information
	/// </summary>
	/// <param name="info"> hashtable containing the avatar training info</param>
	public void SetAvatarTrainingInfo(Hashtable info)
	{
		// Only the table is replaced; m_isPremium keeps the value read in the constructor.
		m_pszAvatarTraingInfo = info;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// It will register for the various events
	/// </summary>
	public void RegisterEvents()
	{
		// EVENT_FIRST carries a Vector2 screen position that the callback raycasts for button
		// hits.
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INITIATECHALLENGE_AFTERTRAINING, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
	}
	
	/// <summary>
	/// It will UNRegister for the various events
	/// </summary>
	public void UnRegisterEvents()
	{
		// Mirrors RegisterEvents so no callback reaches this object after its popup is destroyed.
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INITIATECHALLENGE_AFTERTRAINING, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CHALLENGE_COMPLETED, this);
	}
	
	/// <summary>
	/// This function will enable the Captaing log popup without skill increment
	/// </summary>
	public void EnablePanel()
	{
		// Report mode: marks the popup as open before building it.
		g_IsCaptainsLogEnabled = true;
		
		/// Loading the bundles
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.STORIES, null);
		// Each bundle load passes a null callback, so nothing here waits for loading to finish.
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG, null);
		
		///Dissabling the Hud colliders.
		UIController.GetSharedInstance().SetHudColliders (false);
		
		/// Enabling the Captains Popup 
		m_CaptainsLogPopUp = Object.Instantiate(Resources.Load<GameObject>("UI/Prefabs/PopUps/Captains Log")) as GameObject;
		// Parented under the shared popup menu, centred and scaled to 0.75.
		m_CaptainsLogPopUp.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
		m_CaptainsLogPopUp.transform.localPosition = Vector3.zero;
		m_CaptainsLogPopUp.transform.localScale = new Vector3(0.75f,0.75f,0.75f);		
		
		/// For the Training Report
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Text_Captain's Log").GetComponent<UILabel>().text = "Training Success";
		// Skills and OK are hidden in this mode, so Accept is the only button that can be hit.
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel> ().text = "The officer is ready for the holographic training \n Proceed with the test.";
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Skills").gameObject.SetActive (false);
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Right/btn_OK").gameObject.SetActive (false);
		
		
		/// Indicating that a officer training is running.
		g_bisOfficerTrainingRunning = true;
		
		// Kept so EVENT_FIRST can recognise a hit on Accept.
		this.m_CaptainsLogAcceptButtonCollider = m_CaptainsLogPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		
		// On iPad resolution the side anchors and log text are squashed vertically to 0.8.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1.0f, 0.80f,1);
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1.0f,0.80f,1);
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel>().transform.localScale = new Vector3(1.0f,0.80f,1);
		}
		
		/// Setting the Officer 
		Avatar officer = Avatar.GetAvatarByOfficerCode(m_pszAvatarTraingInfo["OfficerId"].ToString());
		// The rank comes from the avatar looked up by OfficerId.
		UILabel rankText = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/CenterPannel_011/Text_Captain").GetComponent<UILabel>();
		rankText.text = officer.GetOfficerRankString();
		
		/// Setting the officer`s view
		GameObject pszGlow = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/CharacterGlow").gameObject;
		// The avatar's state is saved before it is moved into the popup, so the OK path can call
		// RestoreToPreviousState.
		officer.SaveStateToHolder();
		// Moved to the NGUI layer so it renders with the popup.
		officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
		officer.GetAvatarGameObject().SetActive(true);
		
		// World position of the glow with z forced to -1; after reparenting, a local offset of (1,
		// 2, 0) and a 4.5 scale are applied on top.
		Vector3 charPosition = pszGlow.transform.position;
		charPosition.z = -1;
		// Set inactive so the avatar does not act while shown as a portrait.
		officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
		officer.GetAvatarGameObject().transform.parent = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left");
		officer.GetAvatarGameObject().transform.position = charPosition;
		officer.GetAvatarGameObject().transform.localPosition += new Vector3(1.0f,2.0f,0);
		officer.GetAvatarGameObject().transform.localScale = new Vector3(4.5f,4.5f,1.0f);
	}
	
	/// <summary>
	/// This function will enable the Captaing log popup with skills increment
	/// </summary>
	public void EnableSkills()
	{
		g_IsCaptainsLogEnabled = true;
		
		/// Setting the training room.
		Avatar officer = Avatar.GetAvatarByOfficerCode(m_pszAvatarTraingInfo["OfficerId"].ToString());
		
		// The training tile is fetched before RemoveAvatrTrainingInfo below; reversing the order
		// would lose it. The tile is marked Occupied with no crew, and the officer returns to its
		// origin tile hidden.
		Tile tile = Map.GetSharedInstance().GetAvatarTrainingInfo(officer.GetOfficerInfo().code)["tile"] as Tile;
		tile.setTileState(Tile.ETileState.Occupied);
		tile.setAssignedCrew(null);
		officer.SetCurrentTile(officer.GetOriginTile(), true);
		officer.GetAvatarGameObject().SetActive (false);
		Map.GetSharedInstance().RemoveAvatrTrainingInfo(officer.GetOfficerInfo().code);
		
		/// Opening Captains Log
		
		m_CaptainsLogPopUp = Object.Instantiate(Resources.Load<GameObject>("UI/Prefabs/PopUps/Captains Log")) as GameObject;
		// Same placement and 0.75 scale as the report popup.
		m_CaptainsLogPopUp.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
		m_CaptainsLogPopUp.transform.localPosition = Vector3.zero;
		m_CaptainsLogPopUp.transform.localScale = new Vector3(0.75f,0.75f,0.75f);		
		/// For the Training Rewards
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Text_Captain's Log").GetComponent<UILabel>().text = "Training Rewards";
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel>().text = "Congratulations";
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel>().color = Color.white;
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<BoxCollider>().enabled = false;
		// Accept is deactivated but its collider is still stored; an inactive object's collider is
		// not hit by raycasts.
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Right/btn_Accept").gameObject.SetActive (false);
		this.m_CaptainsLogAcceptButtonCollider = m_CaptainsLogPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Skills").gameObject.SetActive (true);
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Right/btn_OK").gameObject.SetActive (true);
		this.m_CaptainsLogOKButtonCollider = m_CaptainsLogPopUp.transform.FindChild("Anchor - Right/btn_OK").GetComponent<BoxCollider>();
		// Bonus and Earned arrive as strings; on a failed challenge Bonus is "0".
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Skills/Text_SkillOne").GetComponent<UILabel>().text = m_pszAvatarTraingInfo["Bonus"].ToString();
		m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Skills/Text_SkillTwo").GetComponent<UILabel>().text = m_pszAvatarTraingInfo["Earned"].ToString();
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1.0f, 0.80f,1);
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1.0f,0.80f,1);
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel>().transform.localScale = new Vector3(1.0f,0.80f,1);
		}
		// Premium shows a third line with the Bonus text; otherwise both the third line and the
		// premium bonus label are hidden.
		if(m_isPremium == true)
		{
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Skills/Text_SkillThree").GetComponent<UILabel>().enabled = true;
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Skills/Text_SkillThree").GetComponent<UILabel>().text = m_pszAvatarTraingInfo["Bonus"].ToString();
		}
		else
		{
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Skills/Text_SkillThree").GetComponent<UILabel>().enabled = false;
			m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/Skills/Text_PremiumBonus").GetComponent<UILabel>().enabled = false;
		}
		
		if(officer != null)
		{
			// Exposed statically for achievement checks on this officer.
			Avatar.m_AvatarForSkillAchievementCheck = officer;
			
			/// Setting the skills.
			OfficerTrainingInfo rewards = (OfficerTrainingInfo)m_pszAvatarTraingInfo["Rewards"];
			
			// Each skill is changed only if its reward is above 0: base reward, plus premiumbonus
			// on Success, plus premiumbonus again if premium, clamped to 0..300. With engineering
			// 10, premiumbonus 5 and both flags true, 290 becomes 310 and is clamped to 300.
			if(rewards.engineering > 0)
			{
				officer.GetOfficerInfo().Engineering += rewards.engineering;
				if((bool)m_pszAvatarTraingInfo["Success"])
				{
					officer.GetOfficerInfo().Engineering += rewards.premiumbonus;
				}
				if(m_isPremium == true)
				{
					officer.GetOfficerInfo().Engineering += rewards.premiumbonus;
				}
				// The clamp runs after both bonuses, so the 300 cap holds whatever bonuses are
				// added.
				officer.GetOfficerInfo().Engineering = Mathf.Clamp(officer.GetOfficerInfo().Engineering, 0, 300);
				/// Checking for the Achievements.
				AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.OFFICER,
				                                                         Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE,
				                                                         Achievements.ACHIEVEMENT_CURRENCY_TYPE.ENGINEERING, officer.GetOfficerInfo());
			}
			
			// Same rule as engineering, applied to Combat.
			if(rewards.Combat > 0)
			{
				officer.GetOfficerInfo().Combat += rewards.Combat;
				if((bool)m_pszAvatarTraingInfo["Success"])
				{
					officer.GetOfficerInfo().Combat += rewards.premiumbonus;
				}
				if(m_isPremium == true)
				{
					officer.GetOfficerInfo().Combat += rewards.premiumbonus;
				}
				officer.GetOfficerInfo().Combat = Mathf.Clamp(officer.GetOfficerInfo().Combat, 0, 300);
				/// Checking for the Achievements.
				AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.OFFICER,
				                                                         Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE,
				                                                         Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMBAT, officer.GetOfficerInfo());
			}
			
			// Same rule applied to Diplomacy, followed by its own achievement check.
			if(rewards.diplomacy > 0)
			{
				officer.GetOfficerInfo().Diplomacy += rewards.diplomacy;
				if((bool)m_pszAvatarTraingInfo["Success"])
				{
					officer.GetOfficerInfo().Diplomacy += rewards.premiumbonus;
				}
				if(m_isPremium == true)
				{
					officer.GetOfficerInfo().Diplomacy += rewards.premiumbonus;
				}
				officer.GetOfficerInfo().Diplomacy = Mathf.Clamp(officer.GetOfficerInfo().Diplomacy, 0, 300);
				/// Checking for the Achievements.
				AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.OFFICER, Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE, Achievements.ACHIEVEMENT_CURRENCY_TYPE.DIPLOMACY, officer.GetOfficerInfo());
			}
			
			// Same rule applied to Science.
			if(rewards.science > 0)
			{
				officer.GetOfficerInfo().Science += rewards.science;
				if((bool)m_pszAvatarTraingInfo["Success"])
				{
					officer.GetOfficerInfo().Science += rewards.premiumbonus;
				}
				if(m_isPremium == true)
				{
					officer.GetOfficerInfo().Science += rewards.premiumbonus;
				}
				officer.GetOfficerInfo().Science = Mathf.Clamp(officer.GetOfficerInfo().Science, 0, 300);
				/// Checking for the Achievements.
				AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.OFFICER,
				                                                         Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE,
				                                                         Achievements.ACHIEVEMENT_CURRENCY_TYPE.SCIENCE, officer.GetOfficerInfo());
			}
			
			/// Setting the Officer 
			UILabel rankText = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/CenterPannel_011/Text_Captain").GetComponent<UILabel>();
			// Set after the skill updates, from the officer's current rank.
			rankText.text = officer.GetOfficerRankString();
			
			/// Setting the officer`s view
			GameObject pszGlow = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left/CharacterGlow").gameObject;
			// Same portrait setup as EnablePanel, including the saved state that the OK path
			// restores.
			officer.SaveStateToHolder();
			officer.ChangeAvatarLayer(officer.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			officer.GetAvatarGameObject().SetActive(true);
			
			Vector3 charPosition = pszGlow.transform.position;
			charPosition.z = -1;
			officer.SetState(E_AVATAR_STATES.STATE_INACTIVE);
			officer.GetAvatarGameObject().transform.parent = m_CaptainsLogPopUp.transform.FindChild("Anchor - Left");
			officer.GetAvatarGameObject().transform.position = charPosition;
			officer.GetAvatarGameObject().transform.localPosition += new Vector3(1.0f,2.0f,0);
			officer.GetAvatarGameObject().transform.localScale = new Vector3(4.5f,4.5f,1.0f);
			
			/// Removing the Training Info 
			SessionManager.SharedInstance().RemoveTrainingInfo(officer);
			// Saved after the training record is removed; achievement details are saved too, since
			// the checks above may have changed them.
			SessionManager.SharedInstance().SaveOfficerDetails(officer);
			SessionManager.SharedInstance().SaveAchievementDetailsDic();
		}
	}
	
	/// <summary>
	/// Events the _ handler_ callback. It will take the event from event handler
	/// </summary>
	/// <param name="type">Type<c>of the event</c> <EventID>EventID.</param>
	/// <param name="data">Data<c>associate with the event/param>
	public void Event_Handler_Callback (EventId type, System.Object data) 
	{
		// One callback serves all three registered events.
		switch(type)
		{
		case EventId.EVENT_FIRST:
			RaycastHit hit;
			// The cast throws if the data is not a Vector2.
			Vector2	pos = (Vector2)data;
			// Converted to world space, then z moves back 0.5 before the ray is cast along +z.
			Vector3 screenPosition = UIController.camera_nui.ScreenToWorldPoint(pos);
			//need to bring it back to portrait space to check against hit detection
			screenPosition.z -= 0.5f;
			
			if (Physics.Raycast(screenPosition, Vector3.forward, out hit, Mathf.Infinity))
			{
				
				// Accept clears the popup flag, marks a training challenge and raises the event
				// this same object handles below.
				if(hit.collider == m_CaptainsLogAcceptButtonCollider)
				{
					g_IsCaptainsLogEnabled = false;
					MainDriver.GetSharedInstance ().m_bIsTrainingChallenge = true;
					EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_INITIATECHALLENGE_AFTERTRAINING);
				}
				else if(hit.collider == m_CaptainsLogOKButtonCollider)
				{
					// OK closes the logs, settles the officer, ends training and reports the
					// training id to listeners.
					g_IsCaptainsLogEnabled = false;
					EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_DESTROY_CAPTAINLOGS);
					Avatar officer = Avatar.GetAvatarByOfficerCode(m_pszAvatarTraingInfo["OfficerId"].ToString());
					// If the officer is still the one assigned at its rank, its saved state is
					// restored; otherwise the avatar is destroyed.
					if(Avatar.GetAssignedOfficerAtRank(officer.GetOfficerRank()) == officer)
					{
						officer.RestoreToPreviousState();
					}
					else
					{
						officer.Destroy();
					}
					g_bisOfficerTrainingRunning = false;
					// Only the training id is forwarded to the assignment event.
					Hashtable mAssignmentInfoHashtable = new Hashtable();
					mAssignmentInfoHashtable.Add("trainingId", m_pszAvatarTraingInfo["TrainingId"].ToString());
					EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_ASSIGNMENT_ACTIONTYPE_OFFICERTRAINING,mAssignmentInfoHashtable);
					// Resumes the ship ambience loop.
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipNoiseLoop_ShipView, 1f, true, 1, -1);
				}
			}
			break;
		case EventId.EVENT_INITIATECHALLENGE_AFTERTRAINING:
			// Disabling Accept stops further taps from starting the challenge again.
			m_CaptainsLogAcceptButtonCollider.enabled = false;
			Avatar trainedOfficer = Avatar.GetAvatarByOfficerCode(m_pszAvatarTraingInfo["OfficerId"].ToString());
			List<string> alt = UIController.GetSharedInstance().GetOfficerTrainingInfo(m_pszAvatarTraingInfo["TrainingId"].ToString()).alternativeChallenge;
			int len = alt.Count;
			// The integer Random.Range excludes the upper bound, so the index is 0..len-1. With an
			// empty list, alt[0] throws at the lookup below.
			int randomChallenge =Random.Range(0,len);
			// Hides the UI and game view before the challenge starts.
			EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_HIDE_UI_AND_GAME);
			List<string> officers = new List<string>();
			// Officer keys take the form categoryCode-code, with the trained officer first.
			officers.Add(trainedOfficer.GetOfficerInfo().categoryCode+"-"+trainedOfficer.GetOfficerInfo().code);
			// Adds min(3, Count-1) extra officers: 2 for a list of 3 avatars, 3 for a list of 10.
			// Each pick repeats until it is neither the trained officer nor already listed.
			for(int i=0;i<3 && i<CharacterControl.SharedInstance().m_pszOfficerAvatarList.Count-1;i++)
			{
				Avatar temp;
				do{
					Debug.Log("In while loop 21");
					temp= CharacterControl.SharedInstance().m_pszOfficerAvatarList[Random.Range(0,CharacterControl.SharedInstance().m_pszOfficerAvatarList.Count)];
				}while(temp == trainedOfficer || officers.Contains(temp.GetOfficerInfo().categoryCode+"-"+temp.GetOfficerInfo().code));
				officers.Add (temp.GetOfficerInfo().categoryCode+"-"+temp.GetOfficerInfo().code);				
			}
			// Built from the chosen code and stored statically so completion can be matched to it.
			ChallengeData challenge = new ChallengeData(HashTableRetrieval.GetHashTableFromStringCode(alt[randomChallenge]));
			m_ptrItempChallengeData = challenge;
			// The challenge type selects the scenario. The two combat types each use their own
			// fixed scenario code, and the other four share one. A type not listed starts nothing.
			switch(challenge.challengeType)
			{
			case EChallengeType.SPACE_COMBAT:
				ChallengeControl.SharedInstance ().StartChallenge (challenge, officers, 1, new Scenarios_1_5_0(HashTableRetrieval.GetHashTableFromStringCode("oc127-o2497")));														
				break;
			case EChallengeType.CHARACTER_COMBAT:
				ChallengeControl.SharedInstance ().StartChallenge (challenge, officers, 1, new Scenarios_1_5_0(HashTableRetrieval.GetHashTableFromStringCode("oc127-o2499")));					
				break;
			case EChallengeType.DIPLOMACY:
				ChallengeControl.SharedInstance ().StartChallenge (challenge, officers, 1, new Scenarios_1_4_1(HashTableRetrieval.GetHashTableFromStringCode("oc111-o1832")));					
				break;
			case EChallengeType.MEDICAL:
				ChallengeControl.SharedInstance ().StartChallenge (challenge, officers, 1, new Scenarios_1_4_1(HashTableRetrieval.GetHashTableFromStringCode("oc111-o1832")));			
				break;
			case EChallengeType.SCIENCE:
				ChallengeControl.SharedInstance ().StartChallenge (challenge, officers, 1, new Scenarios_1_4_1(HashTableRetrieval.GetHashTableFromStringCode("oc111-o1832")));
				break;
			case EChallengeType.ENGINEERING:
				ChallengeControl.SharedInstance ().StartChallenge (challenge, officers, 1, new Scenarios_1_4_1(HashTableRetrieval.GetHashTableFromStringCode("oc111-o1832")));
				break;
			}
			
			/// To disable the player movement
			MainDriver.m_bisChallenge = true;
			 
			break;
		case EventId.EVENT_CHALLENGE_COMPLETED:
			Hashtable lInfo = (Hashtable)data;
			// A reference comparison, so only the challenge this class started is handled.
			if((object)RoomTrainingCompleted.m_ptrItempChallengeData == (object)(ChallengeData)lInfo["Challenge"])
			{
				// Both branches send the same keys. Success puts premiumbonusdescription in Bonus,
				// and failure puts "0"; Rewards holds the whole training info object.
				if((bool)lInfo["Success"] == true)
				{
					Hashtable ptrTempInfo=new Hashtable();
					ptrTempInfo.Add("Rewards", UIController.GetSharedInstance().GetOfficerTrainingInfo(m_pszAvatarTraingInfo["TrainingId"].ToString()));
					ptrTempInfo.Add("Success", true);
					ptrTempInfo.Add("Bonus", UIController.GetSharedInstance().GetOfficerTrainingInfo(m_pszAvatarTraingInfo["TrainingId"].ToString()).premiumbonusdescription);
					ptrTempInfo.Add("Earned", UIController.GetSharedInstance().GetOfficerTrainingInfo(m_pszAvatarTraingInfo["TrainingId"].ToString()).description);
					ptrTempInfo.Add("OfficerId", m_pszAvatarTraingInfo["OfficerId"].ToString());
					ptrTempInfo.Add("TrainingId", m_pszAvatarTraingInfo["TrainingId"].ToString());
					EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_ADDSKILLS_AFTERTRAINING, ptrTempInfo);
				}
				else
				{
					Hashtable ptrTempInfo=new Hashtable();
					ptrTempInfo.Add("Rewards", UIController.GetSharedInstance().GetOfficerTrainingInfo(m_pszAvatarTraingInfo["TrainingId"].ToString()));
					ptrTempInfo.Add("Success", false);
					ptrTempInfo.Add("Bonus", "0");
					ptrTempInfo.Add("Earned", UIController.GetSharedInstance().GetOfficerTrainingInfo(m_pszAvatarTraingInfo["TrainingId"].ToString()).description);
					ptrTempInfo.Add("OfficerId", m_pszAvatarTraingInfo["OfficerId"].ToString());
					ptrTempInfo.Add("TrainingId", m_pszAvatarTraingInfo["TrainingId"].ToString());
					EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_ADDSKILLS_AFTERTRAINING, ptrTempInfo);
				}
			}
			break;
		}
	}
	
	
	/// <summary>
	/// Returns the challenge most recently started by any instance, or null before one starts.
	/// </summary>
	public static ChallengeData GetchallengeData()
	{
		return (m_ptrItempChallengeData);
	}
	/// <summary>
	/// Destroys the captains log.
	/// </summary>
	public void Destroy()
	{
		// The popup is destroyed only if one was built, but the events are always unregistered.
		if(this.m_CaptainsLogPopUp != null)
		{
			Object.Destroy(this.m_CaptainsLogPopUp);
		}
		/// UnRegistering for the events
		this.UnRegisterEvents();
	}
}
