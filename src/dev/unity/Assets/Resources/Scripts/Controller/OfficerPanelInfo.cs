/*
 * Drives an officer detail screen built from NGUI labels and sprites: it fills in skill numbers,
 * bars, traits, a generated avatar figure and the assign, train and collect controls for one
 * officer at a time. The constructor picks one of three modes (a named assigned officer, one
 * rank's reserve officers, or a mission's officer list with a reward banner). It loads the
 * matching officers from the session's officer hashtables and renders the first one through
 * SetReserveOfficersInfo. Arrow clicks arrive through Event_Handler_Callback, which steps an index
 * through the list and re-renders. The assign, train, exit, reassign and collect events hand the
 * officer on and unregister the listeners. The static officerInfo field holds the officer being
 * rendered and must be set before SetReserveOfficersInfo runs.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using System.Linq;

using System;

/// <summary>
/// The class is not a MonoBehaviour, so Unity never calls Update here; its owner must call Update.
/// Destroy or one of the closing events must run to detach the listeners added in the constructor.
/// </summary>
public class OfficerPanelInfo : IEventListener
{
	/// <summary>
	/// Set when assign is clicked on the officer already assigned at that rank. While it is set,
	/// the next successful assign fires EVENT_OFFICERSINFO_REASSIGN instead of
	/// EVENT_OFFICERSINFO_EXIT. Every closing event resets it.
	/// </summary>
	bool m_ReassignMenu = false;
	/// <summary>
	/// When null, the render methods show no reward labels. The collect event passes it to
	/// StopMission.
	/// </summary>
	Mission m_Mission;

	//Labels
	UILabel lbl_rank;

	UILabel lbl_CombatNumeric;
	UILabel lbl_DiplomacyNumeric;
	UILabel lbl_ScienceNumeric;
	UILabel lbl_EngineeringNumeric;

	UILabel lbl_CombatMaxOut;
	UILabel lbl_DiplomacyMaxOut;
	UILabel lbl_ScienceMaxOut;
	UILabel lbl_EngineeringMaxOut;

	GameObject lbl_CombatReward;
	GameObject lbl_DiplomacyReward;
	GameObject lbl_ScienceReward;
	GameObject lbl_EngineeringReward;

	GameObject reward_Bottom_Panel;

	GameObject leftArrow_Officers;
	GameObject leftArrow_Recruit;
	GameObject leftArrow_VIP;
	GameObject rightArrow_Officers;
	GameObject rightArrow_Recruit;
	GameObject rightArrow_VIP;

	//Buttons
	GameObject m_AssignButton;
	GameObject m_TrainButton;

	//Clock Panel
	GameObject m_SickOfficersPanel;
	GameObject m_SickTimerPanel;
	UILabel lbl_SickTimer;

	UILabel lbl_TraitTwo;
	UILabel lbl_TraitOne;
	UILabel lbl_TraitThree;
	UILabel lbl_TraitFour;

	UILabel lbl_CharacterName;
	UILabel lbl_Gender;

	UISprite m_DefaultAvatar;
	Avatar avatar;
	/// <summary>
	/// This field is static, so every instance shares it. Each path assigns the officer to show
	/// here and then calls SetReserveOfficersInfo, which reads only this field, not the list or the
	/// index.
	/// </summary>
	public static OfficerInfo officerInfo;
	/// <summary>
	/// Holds the reserve rank last parsed from a category string. The final branch of
	/// ChangePanelInfo reloads the list for this stored rank, so that branch depends on an earlier
	/// category call having set it.
	/// </summary>
	EOfficerRank rank;

	//Arrows
	GameObject m_ptrLeftarrow;
	GameObject m_ptrRightarrow;

	/// <summary>
	/// Figure instantiated from the OfficerMaleStand prefab on the first render and reused by later
	/// renders. The closing events destroy it.
	/// </summary>
	GameObject avatarStand;

	/// <summary>
	/// Position in lst_ReservedOfficers1 of the officer on screen. The arrow events wrap it at both
	/// ends.
	/// </summary>
	private int m_ireservedOfficersIndex;
	private List<Avatar> lst_ReservedOfficers;
	/// <summary>
	/// Officers that the arrows cycle through. In the mission reward view this field becomes the
	/// caller's list itself, and the collect event saves every entry back to the session.
	/// </summary>
	private List<OfficerInfo> lst_ReservedOfficers1 = new List<OfficerInfo>();

	UISprite diplomacyBar;
	UISprite combatBar;
	UISprite scienceBar;
	UISprite engineeringBar;

	Transform m_ptrcenterPanel;
	Transform m_ptrleftPanel;
	Transform m_ptrBottomPanel;

	UILabel lbl_pvpAbility;

	/// <summary>
	/// Static code of the officer sent to training by the train event. It stays set after this
	/// panel closes.
	/// </summary>
	public static string g_SelectedOfficer = null;
	/// <summary>
	/// Node references are resolved first because every render below uses them. All arrows are then
	/// shown and listeners registered before a mode is chosen: officerName wins over catg. With
	/// both null, a null officerList lists every reserve officer and a non-null one opens the
	/// mission reward view. A category such as "1st Officer" maps to firstofficer because its
	/// lower-cased text contains "1st officer". Any other text must name an EOfficerRank
	/// case-insensitively, or Enum.Parse throws.
	/// </summary>
	public OfficerPanelInfo(string officerName, string catg, Transform centerPanel, Transform leftPanel, List<OfficerInfo> officerList, Mission _mission)
	{
		m_ReassignMenu = false;
		m_ptrcenterPanel = centerPanel;
		m_ptrleftPanel = leftPanel;
		// The bottom, reward and arrow nodes are siblings of the center panel, so they are found
		// from its parent.
		m_ptrBottomPanel = centerPanel.transform.parent.FindChild("CharacterInfoScreen_Bottom").transform;
		m_Mission = _mission;
		m_DefaultAvatar = m_ptrleftPanel.FindChild("Avatar_01").GetComponent<UISprite>();
		m_DefaultAvatar.enabled = false;

		lbl_CombatReward = centerPanel.transform.FindChild ("Text_Combat/Reward").gameObject;
		lbl_DiplomacyReward = centerPanel.transform.FindChild ("Text_Diplomacy/Reward").gameObject;
		lbl_ScienceReward = centerPanel.transform.FindChild ("Text_Science/Reward").gameObject;
		lbl_EngineeringReward = centerPanel.transform.FindChild ("Text_Engineering/Reward").gameObject;
		lbl_pvpAbility = centerPanel.transform.FindChild ("Text_PvPAbility").GetComponent<UILabel> ();
		reward_Bottom_Panel = centerPanel.transform.parent.FindChild ("CharacterRewardScreen_Bottom").gameObject;

		// There are three arrow pairs (officer, recruit and VIP), and ShowArrows toggles all six
		// together.
		leftArrow_Officers = centerPanel.transform.parent.FindChild ("CharacterInfoScreen_Left/OfficerArrows/OfficerInfoShape_06").gameObject;
		rightArrow_Officers = centerPanel.transform.parent.FindChild ("CharacterInfoScreen_Left/OfficerArrows/OfficerInfoShape_05").gameObject;

		leftArrow_Recruit = centerPanel.transform.parent.FindChild ("CharacterInfoScreen_Left/RecruitArrows/OfficerInfoShape_06").gameObject;
		rightArrow_Recruit = centerPanel.transform.parent.FindChild ("CharacterInfoScreen_Left/RecruitArrows/OfficerInfoShape_05").gameObject; 
		
		
		leftArrow_VIP = centerPanel.transform.parent.FindChild ("CharacterInfoScreen_Left/VIPRecruitArrows/OfficerInfoShape_06").gameObject;
		rightArrow_VIP = centerPanel.transform.parent.FindChild ("CharacterInfoScreen_Left/VIPRecruitArrows/OfficerInfoShape_05").gameObject;

		// Label in the reward screen's empty panel. Every mode clears it except the mission reward
		// view, where it carries the reward text.
		GameObject lbl_Empty_Reward = centerPanel.transform.parent.FindChild ("CharacterRewardScreen_Bottom/CIBEmpty_Pannel/RewardLabel").gameObject;


		m_AssignButton = m_ptrBottomPanel.transform.FindChild ("CIBAssign_Pannel").gameObject;
		m_TrainButton = m_ptrBottomPanel.transform.FindChild ("CIBTrain_Pannel").gameObject;

		m_SickTimerPanel = m_ptrBottomPanel.transform.FindChild ("CIBSickTimer_Pannel").gameObject;
		m_SickOfficersPanel = m_ptrBottomPanel.transform.FindChild ("CIBSickOfficer_Pannel").gameObject;
		lbl_SickTimer = m_SickTimerPanel.transform.FindChild ("Text_Assign").GetComponent<UILabel>();

		ShowArrows (true);
		RegisterEvents ();


		// Named-officer mode: the officer comes from a live avatar, the arrows stay hidden and the
		// assign button reads RE ASSIGN. Only this path and ChangePanelInfo set the avatar field,
		// which Update and SetOfficersInfo read.
		if (officerName != null) {
			avatar = Avatar.GetAvatarByOfficerName (officerName);
			officerInfo = avatar.GetOfficerInfo ();
			ShowArrows (false);
			lbl_Empty_Reward.GetComponent<UILabel> ().text = string.Empty;
			if (officerInfo != null) {
				SetReserveOfficersInfo (false);
				m_ptrBottomPanel.transform.FindChild ("CIBAssign_Pannel/Text_Assign").GetComponent<UILabel> ().text = "RE ASSIGN";
			} else {
				Debug.Log ("Not found");
			}

		} else if (catg != null) {
			if(catg.ToLower ().Contains ("1st officer")){
				rank = EOfficerRank.firstofficer;
			}else{
				rank = (EOfficerRank)System.Enum.Parse (typeof(EOfficerRank), catg, true);
			}

			// In the session data, ReserveOfficers maps rank keys to lists of officer codes, and
			// PurchasedOfiicerCodes maps each code to that officer's details. Each code is turned
			// into a fresh OfficerInfo.
			Hashtable officerResult = SessionManager.SharedInstance ().GetOfficerDetailsSession();
			Hashtable reserveOfficers = officerResult ["ReserveOfficers"] as Hashtable;
			Hashtable hashOfficers = officerResult ["PurchasedOfiicerCodes"] as Hashtable;

			lst_ReservedOfficers1.Clear ();
			// The rank key must be present: a missing key yields null here, and reading Count
			// below then throws.
			ArrayList reserveOfficersByRank = (ArrayList)reserveOfficers [OfficerInfo.GetRankByStringCode (rank)];

			for (int index = 0; index < reserveOfficersByRank.Count; index++) {
				OfficerInfo info = new OfficerInfo((Hashtable)hashOfficers [reserveOfficersByRank [index].ToString ()]);
				lst_ReservedOfficers1.Add (info);
			}

			// With no officers, EVENT_NOOFFICERS_PANEL is raised and nothing is rendered.
			// Otherwise the first officer is shown with arrows on, and a single officer then has
			// the arrows hidden again.
			int avatarCount = lst_ReservedOfficers1.Count;
			if (avatarCount == 0) {
				if(avatarStand!= null)
					UnityEngine.MonoBehaviour.Destroy (avatarStand);
				
				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_NOOFFICERS_PANEL);
			} else {
				m_ireservedOfficersIndex = 0;
				officerInfo = lst_ReservedOfficers1 [m_ireservedOfficersIndex];
				SetReserveOfficersInfo (true);
			}
			
			if (avatarCount == 1) {
				ShowArrows (false);
			}
			
			lbl_Empty_Reward.GetComponent<UILabel> ().text = string.Empty;
			m_ptrBottomPanel.transform.FindChild ("CIBAssign_Pannel/Text_Assign").GetComponent<UILabel> ().text = "ASSIGN";
		}else if(officerName == null && catg == null ){
			if (officerList == null) {
				//empty case
				lst_ReservedOfficers1.Clear ();
				Hashtable officerResult = SessionManager.SharedInstance ().GetOfficerDetailsSession();
				Hashtable reserveOfficers = officerResult ["ReserveOfficers"] as Hashtable;
				Hashtable hashOfficers = officerResult ["PurchasedOfiicerCodes"] as Hashtable;
				
				// Officers of every rank are gathered in the Hashtable's key order, which is
				// neither fixed nor sorted.
				foreach (string rankValue in reserveOfficers.Keys) {
					
					ArrayList reserveOfficersByRank = (ArrayList)reserveOfficers [rankValue];
					
					for (int index = 0; index < reserveOfficersByRank.Count; index++) {
						
						OfficerInfo info = new OfficerInfo((Hashtable)hashOfficers [reserveOfficersByRank [index].ToString ()]);
						
						lst_ReservedOfficers1.Add (info);
					}
		
				}
				if (lst_ReservedOfficers1.Count > 0) {
					m_ireservedOfficersIndex = 0;
					officerInfo = lst_ReservedOfficers1 [m_ireservedOfficersIndex];
					SetReserveOfficersInfo (true);
				} else {
					EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_NOOFFICERS_PANEL);
				}
				m_ptrBottomPanel.transform.FindChild ("CIBAssign_Pannel/Text_Assign").GetComponent<UILabel> ().text = "ASSIGN";
				lbl_Empty_Reward.GetComponent<UILabel> ().text = string.Empty;
			} else {
				// Mission reward view: the bottom assign panel is swapped for the reward panel,
				// and the empty-panel label shows the mission's reward in a colour per skill. For
				// example, a Combat mission with skillPointsReward 10 reads "+10 COMBAT REWARD",
				// and "All" reads SKILLS REWARD. Any other skill type sets no text. officerList
				// must hold at least one officer, because index 0 is read without a check.
				lbl_Empty_Reward = centerPanel.transform.parent.FindChild ("CharacterRewardScreen_Bottom/CIBEmpty_Pannel/RewardLabel").gameObject;
				lst_ReservedOfficers1 = officerList;
				m_ireservedOfficersIndex = 0;
				officerInfo = lst_ReservedOfficers1 [m_ireservedOfficersIndex];
				SetReserveOfficersInfo (true);
				m_ptrBottomPanel.gameObject.SetActive(false);
				reward_Bottom_Panel.SetActive(true);

				string label = String.Empty;
				
				switch (m_Mission.m_MissionInfo.skillType)
		   		{
				case "Science":
					label = "+" + m_Mission.m_MissionInfo.skillPointsReward + " SCIENCE REWARD";
					lbl_Empty_Reward.GetComponent<UILabel> ().text = label;
					lbl_Empty_Reward.GetComponent<UILabel> ().color =new Color32(0, 154, 238, 255);
					break;
				case "Engineering":
					label = "+" + m_Mission.m_MissionInfo.skillPointsReward + " ENGINEERING REWARD";
					lbl_Empty_Reward.GetComponent<UILabel> ().text = label;
					lbl_Empty_Reward.GetComponent<UILabel> ().color = new Color32(235, 7, 19, 255);
					break;
				case "Combat":
					label = "+" + m_Mission.m_MissionInfo.skillPointsReward + " COMBAT REWARD";
					lbl_Empty_Reward.GetComponent<UILabel> ().text = label;
					lbl_Empty_Reward.GetComponent<UILabel> ().color = new Color32(250, 237, 0, 255);
					break;
				case "Diplomacy":
					label = "+" + m_Mission.m_MissionInfo.skillPointsReward + " DIPLOMACY REWARD";
					lbl_Empty_Reward.GetComponent<UILabel> ().text = label;
					lbl_Empty_Reward.GetComponent<UILabel> ().color = new Color32(182, 65, 138,255);
					break;
				case "All":
					label = "+" + m_Mission.m_MissionInfo.skillPointsReward + " SKILLS REWARD";
					lbl_Empty_Reward.GetComponent<UILabel> ().text = label;
					lbl_Empty_Reward.GetComponent<UILabel> ().color = new Color32(182,65,138,255);
					break;
				
				}
			}

			// This check covers both null-argument cases: one officer leaves nothing to step
			// through, so the arrows are hidden.
			if (lst_ReservedOfficers1.Count == 1) {
				ShowArrows (false);
			}
		}
	}

	/// <summary>
	/// Refreshes the sick-timer label from the avatar's heal timer. It does nothing until a
	/// named-officer path has set avatar, or while that officer is healthy.
	/// </summary>
	public void Update ()
	{
		if(avatar != null && avatar.GetAvatarIsSick())
		{
			if(avatar.m_ptrOfficerHealtimer != null)
				lbl_SickTimer.text = avatar.m_ptrOfficerHealtimer.GetFormattedTimeRemaining().formattedTime;
		}
	}

	/// <summary>
	/// Shows or hides all six arrow objects at once, whichever arrow set the current screen uses.
	/// </summary>
	public void ShowArrows(bool isShow){
		leftArrow_Officers.SetActive (isShow);
		leftArrow_Recruit.SetActive (isShow);
		leftArrow_VIP.SetActive (isShow);
		rightArrow_Officers.SetActive (isShow);
		rightArrow_Recruit.SetActive (isShow);
		rightArrow_VIP.SetActive (isShow);
	}

	/// <summary>
	/// Re-renders the panel without rebuilding it. A non-empty officerCode loads that purchased
	/// officer straight from the session. Otherwise officerName selects a live avatar, and catg
	/// reloads that rank's reserve list. With both null, the list is reloaded for the rank stored
	/// by the last category call. Only the officerCode and officerName branches use enableArrow;
	/// the list branches always render with arrows on.
	/// </summary>
	public void ChangePanelInfo (string officerName, string catg, bool enableArrow = false, string officerCode = "")
	{
		if (officerCode != string.Empty) {
			Hashtable officerResult = SessionManager.SharedInstance ().GetOfficerDetailsSession ();
			Hashtable hashOfficers = officerResult ["PurchasedOfiicerCodes"] as Hashtable;
			officerInfo = new OfficerInfo ((Hashtable)hashOfficers [officerCode]);
			SetReserveOfficersInfo (enableArrow);
		}
		else if (officerName != null) {
			avatar = Avatar.GetAvatarByOfficerName (officerName);
			officerInfo = avatar.GetOfficerInfo ();
		
			SetReserveOfficersInfo (enableArrow);
		} else if (catg != null) {
			// Unlike the constructor, only an exact, case-insensitive "1st officer" maps to
			// firstofficer here. The mapped text then parses as the enum name.
			if(catg.ToLower() == "1st officer"){
				catg = "firstofficer";
			}
			rank = (EOfficerRank)System.Enum.Parse (typeof(EOfficerRank), catg, true);
			Hashtable officerResult = SessionManager.SharedInstance ().GetOfficerDetailsSession();
			Hashtable reserveOfficers = officerResult ["ReserveOfficers"] as Hashtable;
			Hashtable hashOfficers = officerResult ["PurchasedOfiicerCodes"] as Hashtable;
			lst_ReservedOfficers1.Clear ();
			ArrayList reserveOfficersByRank = (ArrayList)reserveOfficers [OfficerInfo.GetRankByStringCode (rank)];
			
			for (int index = 0; index < reserveOfficersByRank.Count; index++) {
				OfficerInfo info = new OfficerInfo((Hashtable)hashOfficers [reserveOfficersByRank [index].ToString ()]);
				lst_ReservedOfficers1.Add (info);
			}
			
			int avatarCount = lst_ReservedOfficers1.Count;
			if (avatarCount == 0) {
				
				if(avatarStand!= null)
					UnityEngine.MonoBehaviour.Destroy (avatarStand);
				
				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_NOOFFICERS_PANEL);
			} else {
				
				m_ireservedOfficersIndex = 0;
				officerInfo = lst_ReservedOfficers1 [m_ireservedOfficersIndex];
				SetReserveOfficersInfo (true);
				// The arrows follow the list size: hidden for one officer, shown for more.
				if (lst_ReservedOfficers1.Count == 1) {
					ShowArrows (false);
					
				}
				if (lst_ReservedOfficers1.Count > 1) {
					ShowArrows (true);
					
				}
			}

		} else if (officerName == null && catg == null) {
			// Reuses the rank field. For example, after a category call for one rank, passing two
			// nulls reloads that same rank's list and shows its first officer.
			Hashtable officerResult = SessionManager.SharedInstance ().GetOfficerDetailsSession();
			Hashtable reserveOfficers = officerResult ["ReserveOfficers"] as Hashtable;
			Hashtable hashOfficers = officerResult ["PurchasedOfiicerCodes"] as Hashtable;
			lst_ReservedOfficers1.Clear ();
			ArrayList reserveOfficersByRank = (ArrayList)reserveOfficers [OfficerInfo.GetRankByStringCode (rank)];
			for (int index = 0; index < reserveOfficersByRank.Count; index++) {
				OfficerInfo info = new OfficerInfo((Hashtable)hashOfficers [reserveOfficersByRank [index].ToString ()]);
				lst_ReservedOfficers1.Add (info);
			}
			if (lst_ReservedOfficers1.Count > 0) {
				m_ireservedOfficersIndex = 0;
				officerInfo = lst_ReservedOfficers1 [m_ireservedOfficersIndex];
				SetReserveOfficersInfo (true);
			} else {
				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_NOOFFICERS_PANEL);
			}
		}
		
	}
	/// <summary>
	/// Shows a pending reward as "+earning" (an earning of 5 gives "+5"). If the skill is already
	/// at or above Const.MAX_TRAITSVALUE, the label is hidden instead. The first SetActive is
	/// always overridden by the branch.
	/// </summary>
	public void SetSkillText(GameObject label, int skill, int earning){
		label.SetActive (true);
		if (skill >= Const.MAX_TRAITSVALUE) {
			label.SetActive (false);
		} else {
			label.SetActive (true);
			label.GetComponent<UILabel>().text = "+" + earning;
		}
	}
	/// <summary>
	/// Renders the static officerInfo into the panel. It first hides all four reward labels and
	/// removes any AvatarImage child, so only the labels for the current mission are shown again at
	/// the end. Labels, bars and traits are looked up by path on every call. The officer needs at
	/// least one trait, since trait 0 is read unconditionally; traits two to four are blanked when
	/// absent.
	/// </summary>
	public void SetReserveOfficersInfo(bool enableArrow)
	{
		lbl_CombatReward.SetActive (false);
		lbl_DiplomacyReward.SetActive (false);
		lbl_ScienceReward.SetActive (false);
		lbl_EngineeringReward.SetActive (false);
		if( m_ptrleftPanel.transform.FindChild("AvatarImage")!=null)
			UnityEngine.MonoBehaviour.Destroy(m_ptrleftPanel.transform.FindChild("AvatarImage").gameObject);
		
		// These lines handle only the OfficerArrows pair. enableArrow toggles them here, while
		// ShowArrows also covers the recruit and VIP pairs.
		m_ptrLeftarrow = m_ptrleftPanel.transform.FindChild ("OfficerArrows/OfficerInfoShape_05").gameObject;
		m_ptrRightarrow = m_ptrleftPanel.transform.FindChild ("OfficerArrows/OfficerInfoShape_06").gameObject;
		if (!enableArrow) {
			
			m_ptrLeftarrow.gameObject.SetActive (false);
			m_ptrRightarrow.gameObject.SetActive (false);
		} else {
			
			m_ptrLeftarrow.gameObject.SetActive (true);
			m_ptrRightarrow.gameObject.SetActive (true);
		}

		//set labels
		lbl_rank = m_ptrcenterPanel.transform.FindChild ("Text_Captain").GetComponent<UILabel> ();
		
		lbl_rank.text = officerInfo.GetOfficerRankString();

		lbl_CombatNumeric = m_ptrcenterPanel.transform.FindChild ("Text_Combat/Numeric_42").GetComponent<UILabel> ();
		lbl_CombatNumeric.text = officerInfo.Combat.ToString ();
		// Each skill gets its number and a Max_Out marker that is shown once the value reaches
		// Const.MAX_TRAITSVALUE. A fill bar follows further down.
		enableMaxOutTextIfReachedMaxSkillValue (m_ptrcenterPanel.transform.FindChild ("Text_Combat/Max_Out").gameObject, officerInfo.Combat, Const.MAX_TRAITSVALUE);
		lbl_DiplomacyNumeric = m_ptrcenterPanel.transform.FindChild ("Text_Diplomacy/Numeric_48").GetComponent<UILabel> ();
		lbl_DiplomacyNumeric.text = officerInfo.Diplomacy.ToString ();
		enableMaxOutTextIfReachedMaxSkillValue (m_ptrcenterPanel.transform.FindChild ("Text_Diplomacy/Max_Out").gameObject, officerInfo.Diplomacy, Const.MAX_TRAITSVALUE);
		lbl_ScienceNumeric = m_ptrcenterPanel.transform.FindChild ("Text_Science/Numeric_25").GetComponent<UILabel> ();
		lbl_ScienceNumeric.text = officerInfo.Science.ToString ();
		enableMaxOutTextIfReachedMaxSkillValue (m_ptrcenterPanel.transform.FindChild ("Text_Science/Max_Out").gameObject, officerInfo.Science, Const.MAX_TRAITSVALUE);
		lbl_EngineeringNumeric = m_ptrcenterPanel.transform.FindChild ("Text_Engineering/Numeric_27").GetComponent<UILabel> ();
		lbl_EngineeringNumeric.text = officerInfo.Engineering.ToString ();
		enableMaxOutTextIfReachedMaxSkillValue (m_ptrcenterPanel.transform.FindChild ("Text_Engineering/Max_Out").gameObject, officerInfo.Engineering, Const.MAX_TRAITSVALUE);

		lbl_CharacterName = m_ptrleftPanel.transform.FindChild ("Text_CharacterName").GetComponent<UILabel> ();
		
		lbl_CharacterName.text = officerInfo.label;
		
		lbl_Gender = m_ptrcenterPanel.transform.FindChild ("Text_HumanMale").GetComponent<UILabel> ();
		
		lbl_Gender.text = officerInfo.race + " " + officerInfo.genderString;
		
		// A short suffix is appended for each known generation code. An officer with an empty or
		// unlisted code gets no suffix.
		if(officerInfo.officerGeneration == "o882"){
			lbl_Gender.text += " (TOS)";
		}else if(officerInfo.officerGeneration == "o932"){
			lbl_Gender.text += " (TNG)";
		}else if(officerInfo.officerGeneration == "o1826"){
			lbl_Gender.text += " (WOK)";
		}else if(officerInfo.officerGeneration == "o3187"){
			lbl_Gender.text += " (VOY)";
		}else if(officerInfo.officerGeneration == "o3925"){
			lbl_Gender.text += " (DS-9)";
		}
		lbl_TraitOne = m_ptrcenterPanel.transform.FindChild ("Text_Relaxed").GetComponent<UILabel> ();
		lbl_TraitOne.text =  officerInfo.officerTraits [0].label  + ":" + officerInfo.officerTraits [0].traitDescription ;
		
		lbl_TraitTwo = m_ptrcenterPanel.transform.FindChild ("Text_Imposing").GetComponent<UILabel> ();
		if (officerInfo.officerTraits.Count >= 2) {
			lbl_TraitTwo.text =  officerInfo.officerTraits [1].label  + ":" + officerInfo.officerTraits [1].traitDescription;
		} else {
			lbl_TraitTwo.text = string.Empty;
		}
		lbl_TraitThree = m_ptrcenterPanel.transform.FindChild ("Text_Third").GetComponent<UILabel> ();
		
		
		if (officerInfo.officerTraits.Count >= 3) {
			lbl_TraitThree.text =  officerInfo.officerTraits [2].label + ":" + officerInfo.officerTraits [2].traitDescription;
		} else {
			lbl_TraitThree.text = string.Empty;
		}
		lbl_TraitFour = m_ptrcenterPanel.transform.FindChild ("Text_Fourth").GetComponent<UILabel> ();
		if (officerInfo.officerTraits.Count >= 4) {
			lbl_TraitFour.text =  officerInfo.officerTraits [3].label + ":" + officerInfo.officerTraits [3].traitDescription;
		} else {
			lbl_TraitFour.text = string.Empty;
		}


		// Empty or whitespace-only ability text falls back to the fixed coming-soon line. The
		// non-empty branch shows the untrimmed text.
		lbl_pvpAbility.text = officerInfo.AbiltyDescription.Trim().Length > 0 ? "Skirmish - " + officerInfo.AbiltyDescription : "Skirmish - Coming Soon to Skirmish";
		
		// A sick officer cannot be assigned or trained: the sick panels replace the assign and
		// train buttons. When the officer is healthy, the buttons replace the panels.
		if (!SessionManager.SharedInstance ().GetOfficerIsSick(officerInfo)) {
			m_SickTimerPanel.SetActive (false);
			m_SickOfficersPanel.SetActive (false);
			m_AssignButton.SetActive (true);
			m_TrainButton.SetActive (true);
		}
		else
		{
			m_SickTimerPanel.SetActive (true);
			m_SickOfficersPanel.SetActive (true);
			m_AssignButton.SetActive (false);
			m_TrainButton.SetActive (false);
		}
		
		
		diplomacyBar= m_ptrcenterPanel.transform.FindChild ("Text_Diplomacy/DiplomacyBar_Color").GetComponent<UISprite> ();
			// The float casts avoid integer division. If the maximum were 100, a Diplomacy of 40
			// would give a fill of 0.4 rather than 0, and a value above the maximum would give a
			// fill above 1.
			diplomacyBar.fillAmount = (float)officerInfo.Diplomacy / ((float)Const.MAX_TRAITSVALUE);
		combatBar = m_ptrcenterPanel.transform.FindChild ("Text_Combat/CombatBar_Color").GetComponent<UISprite> ();
		combatBar.fillAmount = (float)officerInfo.Combat / ((float)Const.MAX_TRAITSVALUE);
		
		scienceBar = m_ptrcenterPanel.transform.FindChild ("Text_Science/ScienceBar_Color").GetComponent<UISprite> ();
		scienceBar.fillAmount = (float)officerInfo.Science / ((float)Const.MAX_TRAITSVALUE);
		
		engineeringBar = m_ptrcenterPanel.transform.FindChild ("Text_Engineering/EngineeringBar_Color").GetComponent<UISprite> ();
		engineeringBar.fillAmount = (float)officerInfo.Engineering / ((float)Const.MAX_TRAITSVALUE);
		
		
		
		// The left panel's four shape tints are reset on every render.
		m_ptrleftPanel.transform.FindChild("OfficerInfoShape_02").GetComponent<UISprite>().color = new Color32(49, 64, 102,  255);
		m_ptrleftPanel.transform.FindChild("OfficerInfoShape_04").GetComponent<UISprite>().color = new Color32(49, 64, 102, 255);
		m_ptrleftPanel.transform.FindChild("OfficerInfoShape_03").GetComponent<UISprite>().color = new Color32(107, 116, 146, 255);
		m_ptrleftPanel.transform.FindChild("OfficerInfoShape_01").GetComponent<UISprite>().color = new Color32(152, 169, 201, 255);
		
		// The stand is created only when none exists, so repeated renders such as arrow clicks
		// reuse one figure and only swap its head frame and uniform.
		if (avatarStand == null) {
			avatarStand = UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("Avatars/Prefabs/OfficerMaleStand")) as GameObject;
		}

		avatarStand.name = "AvatarStand";
		avatarStand.transform.parent = m_ptrleftPanel;
		
		// The head sprite's frame name is the officer's avatar code with "_1" appended, so a code
		// X gives "X_1".
		avatarStand.transform.FindChild ("Head").GetChild(0).GetComponent<OTSprite> ().frameName = officerInfo.avatarInfo.code + "_1";
		avatarStand.transform.FindChild ("Head").GetChild(0).GetComponent<OTSprite> ().ForceUpdate ();
		Debug.Log (officerInfo.avatarInfo.code + ", " + avatarStand.transform.FindChild ("Head").GetChild(0).GetComponent<OTSprite> ().frameName);
		
		// The stand takes the hidden default avatar's local position with z set to -50, at six
		// times its scale. When ScreenResolution.g_bIsiPadResolution is set, a fixed scale
		// replaces that.
		Vector3 pos = m_DefaultAvatar.transform.localPosition;
		pos.z = -50;
		avatarStand.transform.localPosition = pos;
		avatarStand.transform.localScale = m_DefaultAvatar.transform.localScale * 6;
		
		if (ScreenResolution.g_bIsiPadResolution) {
			avatarStand.transform.localScale = new Vector3(6.0f, 5.5f, 6.0f);
		}
		avatarStand.SetActive (true);

		Hashtable hudHolders = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
		ArrayList generationVar = hudHolders["GenerationCodes"] as ArrayList;
		
		// An officer with no generation code falls back to the HUD's officersDressCode. The code
		// selects an entity in group oc89 of MainDriver.g_hashEntityGroups, and that entity's own
		// code picks the uniform sprites. A code matching no case leaves the uniform as it was.
		string genCode = officerInfo.officerGeneration == string.Empty ? SessionManager.SharedInstance().RetrieveHUDDetailsValue() ["officersDressCode"].ToString() : officerInfo.officerGeneration;
		
		Hashtable generationEntity = ((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc89"])["entities"])[genCode] as Hashtable;
		string code = generationEntity["code"].ToString();
		Generation generation = new Generation(generationEntity);
		
		// Gender 0 picks the male sprite set and any other value the female one. Only the first
		// code enables the sleeve child, and only the last two enable the neck children; those two
		// codes share one sprite set.
		switch(code)
		{
		case "o882":
			SetUniformColour(generation, avatarStand, officerInfo, officerInfo.gender == 0 ? "officer" : "femaleofficer", officerInfo.gender == 0 ? "officer_body" : "femaleofficer_body", true, false);
			break;
		case "o932":
			SetUniformColour(generation, avatarStand, officerInfo, officerInfo.gender == 0 ? "TNG_male" : "TNG_female", officerInfo.gender == 0 ? "TNG_Male" : "TNG_Female", false, false);
			break;
		case "o1826":
			SetUniformColour(generation, avatarStand, officerInfo, officerInfo.gender == 0 ? "WOK_male" : "WOK_female", officerInfo.gender == 0 ? "WOK_Male" : "WOK_Female", false, false);
			break;
		case "o3187":
		case "o3925":
			SetUniformColour(generation, avatarStand, officerInfo, officerInfo.gender == 0 ? "VOY_male" : "VOY_female", officerInfo.gender == 0 ? "VOY_Male" : "VOY_Female", false, true);
			break;
		}

		// Only the reward labels for the mission's skill type are shown again, with "All" covering
		// all four. Any other type shows none.
		if (m_Mission != null)
		{
			switch (m_Mission.m_MissionInfo.skillType)
			{
			case "Science": 
				SetSkillText (lbl_ScienceReward, officerInfo.Science, m_Mission.m_MissionInfo.skillPointsReward);
				break;
			case "Engineering":
				SetSkillText (lbl_EngineeringReward, officerInfo.Engineering, m_Mission.m_MissionInfo.skillPointsReward);
				break;
			case "Combat":
				SetSkillText (lbl_CombatReward, officerInfo.Combat, m_Mission.m_MissionInfo.skillPointsReward);
				break;
			case "Diplomacy":
				SetSkillText (lbl_DiplomacyReward, officerInfo.Diplomacy, m_Mission.m_MissionInfo.skillPointsReward);
				break;
			case "All":
				SetSkillText (lbl_ScienceReward, officerInfo.Science, m_Mission.m_MissionInfo.skillPointsReward);
				SetSkillText (lbl_DiplomacyReward, officerInfo.Diplomacy, m_Mission.m_MissionInfo.skillPointsReward);
				SetSkillText (lbl_CombatReward, officerInfo.Combat, m_Mission.m_MissionInfo.skillPointsReward);
				SetSkillText (lbl_EngineeringReward, officerInfo.Engineering, m_Mission.m_MissionInfo.skillPointsReward);
				break;
			}


		} 

	}

	/// <summary>
	/// Dresses a stand's Body children, which it expects in a fixed order: 0 skin, 1 sleeve, 2
	/// body, 3 legs, 4 logo, 5 and 6 neck. Animations are looked up as uniformName plus _body, _leg
	/// and _logo, and the atlas by containerName, so "TNG_male" and "TNG_Male" give TNG_male_body
	/// from the TNG_Male atlas. Only children 2 and 3 get the atlas and texture. The two flags
	/// toggle children 1, 5 and 6.
	/// </summary>
	public static void SetUniformColour(Generation generation, GameObject obj, OfficerInfo info, string uniformName, string containerName, bool sleeveEnable, bool neckEnable)
	{
		OTAnimation body = OT.AnimationByName(uniformName + "_body");
		OTAnimation leg = OT.AnimationByName(uniformName + "_leg");
		OTAnimation logo = OT.AnimationByName(uniformName + "_logo");

		OTSpriteAtlasCocos2D atlas = OT.ContainerByName(containerName) as OTSpriteAtlasCocos2D;

		Transform t_Body = obj.transform.FindChild("Body");
		t_Body.transform.GetChild(2).GetComponent<OTAnimatingSprite>().spriteContainer = atlas;
		t_Body.transform.GetChild(3).GetComponent<OTAnimatingSprite>().spriteContainer = atlas;

		t_Body.transform.GetChild(2).GetComponent<OTAnimatingSprite>().texture = atlas.texture;
		t_Body.transform.GetChild(3).GetComponent<OTAnimatingSprite>().texture = atlas.texture;

		t_Body.transform.GetChild(2).GetComponent<OTAnimatingSprite>().animation = body;
		t_Body.transform.GetChild(3).GetComponent<OTAnimatingSprite>().animation = leg;
		t_Body.transform.GetChild(4).GetComponent<OTAnimatingSprite>().animation = logo;

		t_Body.transform.GetChild(1).gameObject.SetActive(sleeveEnable);
		t_Body.transform.GetChild(5).gameObject.SetActive(neckEnable);
		t_Body.transform.GetChild(6).gameObject.SetActive(neckEnable);
		t_Body.transform.GetChild(0).GetComponent<OTAnimatingSprite>().ForceUpdate();
		t_Body.transform.GetChild(1).GetComponent<OTAnimatingSprite>().ForceUpdate();
		t_Body.transform.GetChild(2).GetComponent<OTAnimatingSprite>().ForceUpdate();
		t_Body.transform.GetChild(3).GetComponent<OTAnimatingSprite>().ForceUpdate();
		t_Body.transform.GetChild(4).GetComponent<OTAnimatingSprite>().ForceUpdate();
		t_Body.transform.GetChild(5).GetComponent<OTAnimatingSprite>().ForceUpdate();
		t_Body.transform.GetChild(6).GetComponent<OTAnimatingSprite>().ForceUpdate();

		Uniform uniform;
		// The officer's uniform type selects which of the generation's uniforms supplies the tints
		// below.
		switch(info.officerUniformType)
		{
		case EOfficerUniformType.captain:
			uniform = generation.captain;
			break;
		case EOfficerUniformType.communication:
			uniform = generation.communication;
			break;
		case EOfficerUniformType.counselor:
			uniform = generation.counselor;
			break;
		case EOfficerUniformType.engineering:
			uniform = generation.engineering;
			break;
		case EOfficerUniformType.helmsman:
			uniform = generation.helmsman;
			break;
		case EOfficerUniformType.medical:
			uniform = generation.medical;
			break;
		case EOfficerUniformType.science:
			uniform = generation.science;
			break;
		case EOfficerUniformType.security:
			uniform = generation.security;
			break;
		default:
			uniform = null;
			break;
		}

		// The tints use fixed indices into the uniform's colours: 4 for the sleeve, 0 for the
		// body, 2 for the logo, and 5 and 6 for the neck. bodyColors therefore needs at least
		// seven entries. The legs take the uniform's first leg colour for the two codes sharing a
		// sprite set, and the skin colour otherwise.
		t_Body.transform.GetChild(0).GetComponent<OTAnimatingSprite>().tintColor = ((AvatarHumanInfo)info.avatarInfo).skinColor.color;
		t_Body.transform.GetChild(1).GetComponent<OTAnimatingSprite>().tintColor = uniform.bodyColors[4].color;
		t_Body.transform.GetChild(2).GetComponent<OTAnimatingSprite>().tintColor = uniform.bodyColors[0].color;
		t_Body.transform.GetChild(3).GetComponent<OTAnimatingSprite>().tintColor = generation.code == "o3187" || generation.code == "o3925" ? uniform.legColors[0].color : ((AvatarHumanInfo)info.avatarInfo).skinColor.color;
		t_Body.transform.GetChild(4).GetComponent<OTAnimatingSprite>().tintColor = uniform.bodyColors[2].color;
		t_Body.transform.GetChild(5).GetComponent<OTAnimatingSprite>().tintColor = uniform.bodyColors[5].color;
		t_Body.transform.GetChild(6).GetComponent<OTAnimatingSprite>().tintColor = uniform.bodyColors[6].color;
	}

	/// <summary>
	/// Renders the live avatar rather than officerInfo, so avatar must already be set. It moves the
	/// avatar's own figure into the panel instead of using the stand. While shown, the avatar is
	/// set aside: its officer stories are paused with their icons hidden, its quick-task timer is
	/// paused and its loader ring hidden. Its state is then saved, and it is reparented, moved to
	/// the NGUI layer, has its timer cleared and is made inactive.
	/// </summary>
	public void SetOfficersInfo (Transform centerPanel, Transform leftPanel, bool enableArrow)
	{
		if( leftPanel.transform.FindChild("AvatarImage")!=null)
			UnityEngine.MonoBehaviour.Destroy(leftPanel.transform.FindChild("AvatarImage").gameObject);
		
		m_ptrLeftarrow = leftPanel.transform.FindChild ("OfficerArrows/OfficerInfoShape_05").gameObject;
		m_ptrRightarrow = leftPanel.transform.FindChild ("OfficerArrows/OfficerInfoShape_06").gameObject;

		if (!enableArrow) {
			
			m_ptrLeftarrow.gameObject.SetActive (false);
			m_ptrRightarrow.gameObject.SetActive (false);
		} else {
			
			m_ptrLeftarrow.gameObject.SetActive (true);
			m_ptrRightarrow.gameObject.SetActive (true);
		}
		//set labels
		lbl_rank = centerPanel.transform.FindChild ("Text_Captain").GetComponent<UILabel> ();

		lbl_rank.text = avatar.GetOfficerRankString ();
		lbl_CombatNumeric = centerPanel.transform.FindChild ("Text_Combat/Numeric_42").GetComponent<UILabel> ();
		lbl_CombatNumeric.text = avatar.GetOfficerInfo ().Combat.ToString ();
		enableMaxOutTextIfReachedMaxSkillValue (centerPanel.transform.FindChild ("Text_Combat/Max_Out").gameObject, avatar.GetOfficerInfo ().Combat, Const.MAX_TRAITSVALUE);
		lbl_DiplomacyNumeric = centerPanel.transform.FindChild ("Text_Diplomacy/Numeric_48").GetComponent<UILabel> ();
		lbl_DiplomacyNumeric.text = avatar.GetOfficerInfo ().Diplomacy.ToString ();
		enableMaxOutTextIfReachedMaxSkillValue (centerPanel.transform.FindChild ("Text_Diplomacy/Max_Out").gameObject, avatar.GetOfficerInfo ().Diplomacy, Const.MAX_TRAITSVALUE);
		lbl_ScienceNumeric = centerPanel.transform.FindChild ("Text_Science/Numeric_25").GetComponent<UILabel> ();
		lbl_ScienceNumeric.text = avatar.GetOfficerInfo ().Science.ToString ();
		enableMaxOutTextIfReachedMaxSkillValue (centerPanel.transform.FindChild ("Text_Science/Max_Out").gameObject, avatar.GetOfficerInfo ().Science, Const.MAX_TRAITSVALUE);
		lbl_EngineeringNumeric = centerPanel.transform.FindChild ("Text_Engineering/Numeric_27").GetComponent<UILabel> ();
		lbl_EngineeringNumeric.text = avatar.GetOfficerInfo ().Engineering.ToString ();
		enableMaxOutTextIfReachedMaxSkillValue (centerPanel.transform.FindChild ("Text_Engineering/Max_Out").gameObject, avatar.GetOfficerInfo ().Engineering, Const.MAX_TRAITSVALUE);
		
		lbl_CharacterName = leftPanel.transform.FindChild ("Text_CharacterName").GetComponent<UILabel> ();
		
		// The name shown is the avatar game object's name, not the officer label that
		// SetReserveOfficersInfo uses.
		lbl_CharacterName.text = avatar.GetAvatarGameObject().name;
		
		
		lbl_Gender = centerPanel.transform.FindChild ("Text_HumanMale").GetComponent<UILabel> ();
		lbl_Gender.text = avatar.GetOfficerInfo ().race + " " + avatar.GetOfficerInfo ().genderString;
		if(avatar.GetOfficerInfo().officerGeneration == "o882"){
			lbl_Gender.text += " (TOS)";
		}else if(avatar.GetOfficerInfo().officerGeneration == "o932"){
			lbl_Gender.text += " (TNG)";
		}else if(avatar.GetOfficerInfo().officerGeneration == "o1826"){
			lbl_Gender.text += " (WOK)";
		}else if(avatar.GetOfficerInfo().officerGeneration == "o3187"){
			lbl_Gender.text += " (VOY)";
		}else if(avatar.GetOfficerInfo().officerGeneration == "o3925"){
			lbl_Gender.text += " (DS-9)";
		}
		
		lbl_TraitOne = centerPanel.transform.FindChild ("Text_Relaxed").GetComponent<UILabel> ();
		lbl_TraitOne.text =  avatar.GetOfficerInfo ().officerTraits [0].label + ":" +  avatar.GetOfficerInfo ().officerTraits [0].traitDescription;
		
		lbl_TraitTwo = centerPanel.transform.FindChild ("Text_Imposing").GetComponent<UILabel> ();
		if (avatar.GetOfficerInfo ().officerTraits.Count >= 2) {
			lbl_TraitTwo.text = avatar.GetOfficerInfo ().officerTraits [1].label + ":" +  avatar.GetOfficerInfo ().officerTraits [1].traitDescription;
		} else {
			lbl_TraitTwo.text = string.Empty;
		}
		lbl_TraitThree = centerPanel.transform.FindChild ("Text_Third").GetComponent<UILabel> ();

		if (avatar.GetOfficerInfo ().officerTraits.Count >= 3) {
			lbl_TraitThree.text = avatar.GetOfficerInfo ().officerTraits [2].label + ":" +  avatar.GetOfficerInfo ().officerTraits [2].traitDescription;
		} else {
			lbl_TraitThree.text = string.Empty;
		}
		lbl_TraitFour = centerPanel.transform.FindChild ("Text_Fourth").GetComponent<UILabel> ();
		if (avatar.GetOfficerInfo ().officerTraits.Count >= 4) {
			lbl_TraitFour.text = avatar.GetOfficerInfo ().officerTraits [3].label + ":" +  avatar.GetOfficerInfo ().officerTraits [3].traitDescription ;
		} else {
			lbl_TraitFour.text =string.Empty;
		}

		diplomacyBar= centerPanel.transform.FindChild ("Text_Diplomacy/DiplomacyBar_Color").GetComponent<UISprite> ();
		diplomacyBar.fillAmount = (float)avatar.GetOfficerInfo().Diplomacy / ((float)Const.MAX_TRAITSVALUE);
		
		combatBar = centerPanel.transform.FindChild ("Text_Combat/CombatBar_Color").GetComponent<UISprite> ();
		combatBar.fillAmount = (float)avatar.GetOfficerInfo().Combat / ((float)Const.MAX_TRAITSVALUE);
		
		scienceBar = centerPanel.transform.FindChild ("Text_Science/ScienceBar_Color").GetComponent<UISprite> ();
		scienceBar.fillAmount = (float)avatar.GetOfficerInfo().Science / ((float)Const.MAX_TRAITSVALUE);
		
		engineeringBar = centerPanel.transform.FindChild ("Text_Engineering/EngineeringBar_Color").GetComponent<UISprite> ();
		engineeringBar.fillAmount = (float)avatar.GetOfficerInfo().Engineering / ((float)Const.MAX_TRAITSVALUE);

		lbl_pvpAbility.text = avatar.GetOfficerInfo().AbiltyDescription.Trim().Length > 0 ? "Skirmish - " + avatar.GetOfficerInfo().AbiltyDescription : "Skirmish - Coming Soon to Skirmish";

		leftPanel.transform.FindChild("OfficerInfoShape_02").GetComponent<UISprite>().color = new Color32(49, 64, 102,  255);
		leftPanel.transform.FindChild("OfficerInfoShape_04").GetComponent<UISprite>().color = new Color32(49, 64, 102, 255);
		leftPanel.transform.FindChild("OfficerInfoShape_03").GetComponent<UISprite>().color = new Color32(107, 116, 146, 255);
		leftPanel.transform.FindChild("OfficerInfoShape_01").GetComponent<UISprite>().color = new Color32(152, 169, 201, 255);
		
		if (avatar != null) {
			for(int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
			{
				if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == avatar)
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
			if(avatar.GetQuickTaskRingTimer() != null)
			{
				avatar.GetQuickTaskRingTimer().PauseTimer();
			}
			if(avatar.GetLoaderRing() != null)
			{
				avatar.GetLoaderRing().SetActive(false);
			}
			
			if(!avatar.GetAvatarIsSick())
			{
				m_SickTimerPanel.SetActive (false);
				m_SickOfficersPanel.SetActive (false);
				m_AssignButton.SetActive (true);
				m_TrainButton.SetActive (true);
			}
			else
			{
				m_SickTimerPanel.SetActive (true);
				m_SickOfficersPanel.SetActive (true);
				m_AssignButton.SetActive (false);
				m_TrainButton.SetActive (false);
			}
			// The state is saved before being forced to STATE_INACTIVE, so that
			// RestoreToPreviousState in the collect event can return to it.
			avatar.SaveStateToHolder();
			avatar.GetAvatarGameObject().transform.parent = leftPanel;
			Vector3 pos = m_DefaultAvatar.transform.localPosition;
			pos.z = -50;
			avatar.GetAvatarGameObject().transform.localPosition = pos;
			avatar.GetAvatarGameObject().transform.localScale = m_DefaultAvatar.transform.localScale * 6;//exaggerated scale for NGUI draw
			
			if (ScreenResolution.g_bIsiPadResolution) {
				avatar.GetAvatarGameObject().transform.localScale = new Vector3(6.0f, 5.5f, 6.0f);//exaggerated scale for NGUI draw
			}
			avatar.ChangeAvatarLayer(avatar.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
			avatar.GetAvatarGameObject().SetActive(true);
			avatar.ClearTimer();
			avatar.SetState (E_AVATAR_STATES.STATE_INACTIVE);
			// Same rule as SetSkillText, but here "All" and any unlisted skill type show no reward
			// label.
			if (m_Mission != null)
			{
                    OfficerInfo info = avatar.GetOfficerInfo();
                    switch (m_Mission.m_MissionInfo.skillType)
				{
					case "Science":
						{
							lbl_ScienceReward.SetActive (true);
							
							if (info.Science >= Const.MAX_TRAITSVALUE) {
								lbl_ScienceReward.SetActive (false);
							} else {
								lbl_ScienceReward.GetComponent<UILabel> ().text = "+" + m_Mission.m_MissionInfo.skillPointsReward;
							}
							
							break;
						}
					case "Engineering":
						{
							lbl_EngineeringReward.SetActive (true);
							
							if (info.Engineering >= Const.MAX_TRAITSVALUE) {
								lbl_EngineeringReward.SetActive (false);
							} else {
								lbl_EngineeringReward.GetComponent<UILabel> ().text = "+" + m_Mission.m_MissionInfo.skillPointsReward;
							}

							break;
						}
					case "Combat":
						{
							lbl_CombatReward.SetActive (true);
							if (info.Combat >= Const.MAX_TRAITSVALUE) {
								lbl_CombatReward.SetActive (false);
							} else {
								lbl_CombatReward.GetComponent<UILabel> ().text = "+" + m_Mission.m_MissionInfo.skillPointsReward;
							}

							break;
						}
					case "Diplomacy":
						{
							lbl_DiplomacyReward.SetActive (true);
							
							if (info.Diplomacy >= Const.MAX_TRAITSVALUE) {
								lbl_DiplomacyReward.SetActive (false);
							} else {
								lbl_DiplomacyReward.GetComponent<UILabel> ().text = "+" + m_Mission.m_MissionInfo.skillPointsReward;
							}
							
							break;
						}
				}
			}
		}
	}

	/// <summary>
	/// Shows the marker exactly when the value meets or exceeds the maximum. With a maximum of 100,
	/// a value of 100 shows it and 99 hides it.
	/// </summary>
	public static void enableMaxOutTextIfReachedMaxSkillValue (GameObject _gameObject, int currentSkillValue, int maxSkillValue)
	{
		
		if (currentSkillValue >= maxSkillValue)
			_gameObject.SetActive (true);
		else {
			
			_gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Subscribes to seven events. UnRegisterEvents removes the same seven; the two lists must stay
	/// in step so that a closed panel stops receiving clicks.
	/// </summary>
	public void RegisterEvents ()
	{

		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERINFO_LEFTARROW_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERINFO_RIGHTARROW_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERINFO_ASSIGN_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERSINFO_EXIT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERSINFO_REASSIGN, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICER_TRAIN, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERINFO_COLLECT_CLICK, this);
	}

	public void UnRegisterEvents ()
	{
		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERINFO_LEFTARROW_CLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERINFO_RIGHTARROW_CLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERINFO_ASSIGN_CLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERSINFO_EXIT, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERSINFO_REASSIGN, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICER_TRAIN, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERINFO_COLLECT_CLICK, this);
	}



	/// <summary>
	/// Dispatches the registered events. The VIP arrow cases are listed but do nothing, and they
	/// are not registered.
	/// </summary>
	public void Event_Handler_Callback (EventId type, object data)
	{
		switch (type) {
			
		// The arrows cycle with wraparound: with three officers, left from index 0 goes to 2 and
		// right from index 2 goes to 0. Each step re-renders with arrows on, and an empty or null
		// list ignores the click.
		case EventId.EVENT_OFFICERINFO_LEFTARROW_CLICK:
			if (lst_ReservedOfficers1 != null && lst_ReservedOfficers1.Count > 0) {
				if (m_ireservedOfficersIndex > 0) {
					m_ireservedOfficersIndex--;
				officerInfo= lst_ReservedOfficers1 [m_ireservedOfficersIndex];
					SetReserveOfficersInfo (true);
				} else {
					m_ireservedOfficersIndex = lst_ReservedOfficers1.Count - 1;
				officerInfo = lst_ReservedOfficers1 [m_ireservedOfficersIndex];
					SetReserveOfficersInfo (true);
				}
			}
			break;
			
		case EventId.EVENT_OFFICERINFO_RIGHTARROW_CLICK:
			if (lst_ReservedOfficers1 != null && lst_ReservedOfficers1.Count > 0) {
				if (m_ireservedOfficersIndex < lst_ReservedOfficers1.Count - 1) {
					m_ireservedOfficersIndex++;
					officerInfo = lst_ReservedOfficers1 [m_ireservedOfficersIndex];
					SetReserveOfficersInfo (true);
				} else {
					m_ireservedOfficersIndex = 0;
				officerInfo = lst_ReservedOfficers1 [m_ireservedOfficersIndex];
					SetReserveOfficersInfo (true);
				}
			}
			// At tutorial step index 3 with a step count of 0, the tutorial is not advanced.
			// Otherwise, a running ship tutorial moves to its next step on every right-arrow
			// click.
			if(TutorialController.getSharedInstance().shipTutorialStepsIndex == 3 && TutorialController.getSharedInstance().shipTutorialStepsCount == 0) {
				
				
			}
			else if(MainDriver.g_bIsShipTutorialRunning)
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
			break;
		case EventId.EVENT_VIPINFO_LEFTARROW_CLICK:
			break;
		case EventId.EVENT_VIPINFO_RIGHTARROW_CLICK:
			break;
		// Exit and reassign close the panel the same way: they destroy the stand, reset the
		// reassign flag, hide the reward labels and stop listening.
		case EventId.EVENT_OFFICERSINFO_EXIT:
			MonoBehaviour.Destroy(avatarStand);
			m_ReassignMenu = false;
			lbl_CombatReward.SetActive (false);
			lbl_DiplomacyReward.SetActive (false);
			lbl_ScienceReward.SetActive (false);
			lbl_EngineeringReward.SetActive (false);
			UnRegisterEvents ();
			break;
		case EventId.EVENT_OFFICERSINFO_REASSIGN:
			MonoBehaviour.Destroy(avatarStand);
			m_ReassignMenu = false;
			lbl_CombatReward.SetActive (false);
			lbl_DiplomacyReward.SetActive (false);
			lbl_ScienceReward.SetActive (false);
			lbl_EngineeringReward.SetActive (false);

			UnRegisterEvents ();
			break;		
			
		// CheckIfOfficerIsFree returns true when the officer is busy, so the inner branch runs for
		// an available officer. A busy officer gets the OK popup with id 21 instead.
		case EventId.EVENT_OFFICERINFO_ASSIGN_CLICK:

			if (officerInfo != null) {
				
				bool officerIsFree = CheckIfOfficerIsFree(officerInfo.code);
				if(!officerIsFree){

					m_ptrBottomPanel.transform.FindChild ("CIBAssign_Pannel/Text_Assign").GetComponent<UILabel> ().text = "ASSIGN";

					// The swap is refused while the officer currently assigned at this class is
					// busy, so this path does not replace a busy officer.
					if (Avatar.GetAssignedOfficerAtRank (officerInfo.officerClass) != null) {
						string oldOfficerCode = Avatar.GetAssignedOfficerAtRank (officerInfo.officerClass).GetOfficerInfo ().code;
						bool oldOfficerIsFree = CheckIfOfficerIsFree (oldOfficerCode);
						if(oldOfficerIsFree){
							UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance ().ptrUIGameObject;
							UIController.GetSharedInstance().GetPopupSharedInstance().Init ();
							UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(21,0);
							return;
						}
					}
					Debug.Log ("UVWX");
					// Clicking assign on the officer already holding the class switches to that
					// rank's reserve list and sets m_ReassignMenu. The next assign from that list
					// raises the reassign event.
					if (Avatar.GetAssignedOfficerAtRank (officerInfo.officerClass) != null && officerInfo.code == Avatar.GetAssignedOfficerAtRank (officerInfo.officerClass).GetOfficerInfo ().code) {
						m_ReassignMenu = true;
						ChangePanelInfo (null, officerInfo.GetOfficerRankString (), false, string.Empty);
						Debug.Log ("Y");
					} else {
						// A new avatar is built from "categoryCode-code", added to the avatar list
						// and marked assigned before the previous holder is destroyed.
						Avatar assignedOfficer = Avatar.GetAssignedOfficerAtRank (officerInfo.officerClass);
						Avatar officerAvatar = CharacterControl.SharedInstance ().InitAvatar (officerInfo.categoryCode + "-" + officerInfo.code, true);

						CharacterControl.SharedInstance ().m_pszOfficerAvatarList.Add (officerAvatar);

						Avatar.SetAssignedOfficerAtRank (officerAvatar, true);
						
						if (assignedOfficer != null) {
							assignedOfficer.Destroy ();
						}
						
						Debug.Log ("Z");
						if (m_ReassignMenu) {
							EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_OFFICERSINFO_REASSIGN);
						} else {
							EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_OFFICERSINFO_EXIT);
						}
					}
				}
				else
				{
					UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance ().ptrUIGameObject;
					UIController.GetSharedInstance().GetPopupSharedInstance().Init ();
					UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(21,0);
				}
				Debug.Log ("LaLaLa");
				break;
			}
			break;
			
		// Ends the mission and writes back every officer in the list, which in the reward view is
		// the officerList passed in. It then returns the live avatar to its saved state, resumes
		// its stories, hides the reward panel and shows the exploration map.
		case EventId.EVENT_OFFICERINFO_COLLECT_CLICK:
			MissionControl.SharedInstance ().StopMission (m_Mission);

			for (int index = 0; index < lst_ReservedOfficers1.Count; index++) {
				
				OfficerInfo info = lst_ReservedOfficers1 [index];
				SessionManager.SharedInstance ().SaveOfficerDetails (info);
			}

			if (avatar != null) {
				for(int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
				{
					if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == avatar)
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
				if(avatar.GetQuickTaskRingTimer() != null)
				{
					avatar.GetQuickTaskRingTimer().PauseTimer();
				}
				if(avatar.GetLoaderRing() != null)
				{
					avatar.GetLoaderRing().SetActive(false);
				}
				avatar.RestoreToPreviousState ();
				
			}
			
			m_ReassignMenu = false;
			lbl_CombatReward.SetActive (false);
			lbl_DiplomacyReward.SetActive (false);
			lbl_ScienceReward.SetActive (false);
			lbl_EngineeringReward.SetActive (false);
			reward_Bottom_Panel.SetActive(false);
			MonoBehaviour.Destroy(avatarStand);
			UnRegisterEvents ();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
			break;
		// A free officer is handed to training: the panel destroys its stand and raises
		// EVENT_OFFICERTRAININGINFO_CLICK with the officer's code, its OfficerInfo and isStarfleet
		// false. It then hides the reward labels and stops listening. A busy officer gets the OK
		// popup instead.
		case EventId.EVENT_OFFICER_TRAIN:
			if (officerInfo != null) {
				
				var officerIsFree = CheckIfOfficerIsFree(officerInfo.code);
				if(!officerIsFree){
					MonoBehaviour.Destroy(avatarStand);
					OfficerScrollMenuAction.SetOfficerId(null);
					Hashtable pData = new Hashtable();
					g_SelectedOfficer = officerInfo.code;
					pData.Add ("OfficerId", g_SelectedOfficer);
					pData.Add ("OfficerInfo", officerInfo);
					pData.Add ("isStarfleet", false);
					
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERTRAININGINFO_CLICK, pData);
					lbl_CombatReward.SetActive (false);
					lbl_DiplomacyReward.SetActive (false);
					lbl_ScienceReward.SetActive (false);
					lbl_EngineeringReward.SetActive (false);
					UnRegisterEvents ();	
				}
				else
				{
					UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance ().ptrUIGameObject;
					UIController.GetSharedInstance().GetPopupSharedInstance().Init ();
					UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(21,0);
				}
			}
			break;
		}
	}
	/// <summary>
	/// Returns true when the officer is busy and false when free. An officer is busy if its avatar
	/// is in training, has a quick task or has a target tile with walking avatars, or if it is
	/// assigned to any mission or belongs to any officer story. An officer without an avatar is
	/// checked only against missions and stories, and the loops stop at the first match.
	/// </summary>
	public bool CheckIfOfficerIsFree(string officerCode)
	{
		bool isOfficerBusy = false;
		Avatar officerAvatar = Avatar.GetAvatarByOfficerCode(officerCode);
		if(officerAvatar!= null)
		{
			if(Map.GetSharedInstance().IsOfficerUnderTraining(officerAvatar))
			{
				isOfficerBusy = true;
			}
			
			if(officerAvatar.GetQuickTask() != null)
			{
				isOfficerBusy = true;
			}
			
			if(officerAvatar.GetTargetTile() != null && officerAvatar.GetTargetTile().m_AvatarsWalkingList.Count > 0)
			{
				isOfficerBusy = true;
			}
		}
		for(int i = 0; i < MissionControl.SharedInstance().m_pszMissionList.Count; i++)
		{
			for(int j = 0; j < MissionControl.SharedInstance().m_pszMissionList[i].GetAssignedOfficers().Count; j++)
			{
				if(MissionControl.SharedInstance().m_pszMissionList[i].GetAssignedOfficers()[j].code == officerCode)
				{
					isOfficerBusy = true;
					break;
				}
			}
			if(isOfficerBusy)
			{
				break;
			}
		}
		for(int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
		{
			if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar.GetOfficerInfo().code == officerCode)
			{
				isOfficerBusy = true;
				break;
			}
		}
		
		return isOfficerBusy;
	}
	/// <summary>
	/// Only detaches the listeners; unlike the closing events, it leaves the stand in place.
	/// </summary>
	public void Destroy ()
	{
		UnRegisterEvents ();
	}
}
