/*
 * Runs an officer panel in one of two modes, chosen by the constructor. In recruit mode it builds
 * static lists of purchasable officer codes from the "oc110" entity group once, with a narrower
 * list for PvP mode, and shows the officer at the current cursor. In sick mode it shows a
 * passed-in avatar and its heal cost. Event callbacks move through the lists with wrap-around,
 * open heal or purchase confirmation popups, and complete a purchase by removing the code from
 * both lists and saving it to the session. The static fields (avatar, officerInfo, both lists, the
 * stand) outlive each panel instance, and Destroy must run to unregister the listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Receives its events through Event_Handler_Callback after the constructor registers it, and keeps
/// receiving them until Destroy unregisters it.
/// </summary>
public class RecruitPanelInfo : IEventListener
{
	private	UILabel				lbl_rank;					//		[00] = OFFICERINFO_RANK
	private UILabel				lbl_CombatNumeric;			//	 	[01] = OFFICERINFO_COMBAT
	private UILabel				lbl_DiplomacyNumeric;		//	 	[02] = OFFICERINFO_DIPLOMACY
	private UILabel				lbl_ScienceNumeric;			//	 	[03] = OFFICERINFO_SCIENCE
	private UILabel 			lbl_EngineeringNumeric;		//	 	[04] = OFFICERINFO_ENGINEERING
	private UILabel 			lbl_TraitTwo;				//		[06] = OFFICERINFO_TRAITS_TWO
	private UILabel 			lbl_TraitOne;				//		[07] = OFFICERINFO_TRAITS_ONE
	private UILabel 			lbl_TraitThree;				//		[08] = OFFICERINFO_TRAITS_THREE
	private UILabel 			lbl_TraitFour;				//		[09] = OFFICERINFO_TRAITS_FOUR
	private	UILabel 			lbl_CharacterName;			//		[10] = OFFICERINFO_CHARACTERNAME
	private UILabel 			lbl_Gender;					//		[11] = OFFICERINFO_HUMANMALE
	private	UILabel				lbl_AvatarDilithium;		//		[12] = OFFICERINFO_ASSIGN_DILITHIUM
	private UILabel				lbl_AvatarHeals;			//		[13] = OFFICERINFO_TRAIN
	private UISprite			m_DefaultAvatar;			//		[14] = BitmapSprite
	/// <summary>
	/// Static so the static HealOfficer can reach it; the sick-mode constructor sets it, and the
	/// navigation handlers destroy it before showing another officer.
	/// </summary>
	private static Avatar 		avatar;						//		[15] = 
	/// <summary>
	/// The officer currently shown in recruit mode. SetOfficersInfo and the recruit handlers read
	/// it, so it must be set before either runs; a completed purchase sets it to null.
	/// </summary>
	private static OfficerInfo	officerInfo;				//		[16] = 
	private EOfficerRank 		rank;						//		[17] = 
	private GameObject 			m_ptrLeftarrow;				//		[18] = OFFICERINFO_SHAPE_LEFTARROW
	private GameObject 			m_ptrRightarrow;			//		[19] = OFFICERINFO_SHAPE_RIGHTARROW
	/// <summary>
	/// Cursor into lst_RecruitOfficers. Each new instance starts it at 0, while the static list
	/// keeps its contents between panel openings.
	/// </summary>
	private int					m_irecruitOfficersIndex;	//		[20] = 
	/// <summary>
	/// Separate cursor into lst_pvpAvailableOfficerIndexes, used in place of the one above whenever
	/// MainDriver.m_bisPVP is set.
	/// </summary>
	private int					m_irecruitOfficersIndexPvP;	//		[20] = 
	private	GameObject 			m_LockScreen;				//		[21] = OFFICERSINFO_LOCKSCREEN
	/// <summary>
	/// Holds "oc110-&lt;key&gt;" codes of officers that can be bought. It is built only while null
	/// and then shrinks as purchases remove entries, so once a built list is empty the no-officers
	/// panel is shown instead.
	/// </summary>
	public static List<string>				lst_RecruitOfficers;		//		[xx] = 
	/// <summary>
	/// A subset of the codes above: those whose generation is empty or listed in the
	/// PVPUnlockOfficers master value, with "o3925" left out.
	/// </summary>
	private static List<string>				lst_pvpAvailableOfficerIndexes;
	/// <summary>
	/// The one stand object this code keeps; SetOfficersInfo destroys it and creates a new one on
	/// each refill.
	/// </summary>
	private static GameObject 	avatarStand;				//		[xx =] =
	private UISprite			diplomacyBar;				//		[xx] = OFFICERINFO_DIPLOMACYBAR
	private UISprite 			combatBar;					//		[xx] = OFFICERINFO_COMBATBAR
	private UISprite			scienceBar;					//	 	[xx] = OFFICERINFO_SCIENCEBAR
	private UISprite 			engineeringBar;				//	 	[xx] = OFFICERINFO_ENGINEERINGBAR
	private Transform			m_ptrcenterPanel;
	private Transform			m_ptrleftPanel;
	private Transform			m_ptrBottomPanel;
	/// <summary>
	/// Set only by the sick-mode constructor path; Update does nothing while it is false.
	/// </summary>
	private bool                isSickInfoScreen = false;
	/// <summary>
	/// Clone of the sick avatar's game object. It is named "AvatarImage" so a later refill can find
	/// and remove it.
	/// </summary>
	private GameObject			avatarStatic;
	private UILabel				lbl_pvpAbility;
	/// <summary>
	/// Kept so the purchase branch can destroy the confirmation popup that the recruit-popup
	/// handler opened earlier on this instance.
	/// </summary>
	private PopUp				popup;
	
	
	/// <summary>
	/// A null _avatar selects recruit mode and a non-null one selects sick-officer mode. Panel
	/// children are looked up by fixed names, so every named child must exist under the given
	/// transforms.
	/// </summary>
	public RecruitPanelInfo(Transform centerPanel,Transform leftPanel,Transform bottomPanel, Avatar _avatar=null)
	{
		m_ptrcenterPanel = centerPanel;
		m_ptrleftPanel = leftPanel;
		m_ptrBottomPanel = bottomPanel;
	
		// The default avatar sprite stays hidden. Its local position and scale only serve as the
		// anchor for the stand and for the clone placed later.
		m_DefaultAvatar = m_ptrleftPanel.FindChild("Avatar_01").GetComponent<UISprite>();
		m_LockScreen = m_ptrleftPanel.FindChild("LockScreen").gameObject;
		m_LockScreen.SetActive(false);
		m_DefaultAvatar.enabled = false;
		// Listeners are registered before the early returns below. This lets even the no-officers
		// path receive EVENT_NOOFFICERS_EXIT, whose handler calls Destroy.
		RegisterEvents();
		m_irecruitOfficersIndex = 0;
		m_irecruitOfficersIndexPvP = 0;
		
		bool enableArrow = false;
		
		/* Set officer info if no sick officer */
		if(lst_RecruitOfficers != null && lst_RecruitOfficers.Count == 0 && _avatar == null)
		{
			// Fires only for a list that was built and later emptied by purchases. A null list
			// means it was never built and falls through to the build step below.
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NOOFFICERS_PANEL);
			return;
		}
		
		if (_avatar == null) 
		{
			if(lst_RecruitOfficers == null)
			{
				// PVPUnlockOfficers is read as a comma-separated list of generation codes. Split
				// keeps any surrounding spaces, so entries must match the generation strings
				// exactly.
				List<string> lst_pvp_officers = MainDriver.GetSharedInstance().g_hashMasterValue["PVPUnlockOfficers"].ToString().Split(',').ToList();
				
				lst_RecruitOfficers = new List<string>();
				lst_pvpAvailableOfficerIndexes = new List<string>();
				
				// Enumeration order of Hashtable keys is not defined, so the list order (and which
				// officer appears first) follows the table's internal order rather than any sort.
				foreach(string i in ((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"]).Keys)
				{
					Hashtable info = HashTableRetrieval.GetHashTableFromStringCode("oc110-"+i);
					
					// An officer is kept only if all four tests pass: unlocktype is not "Reward",
					// the first cost entry is not Cost.zero, there is no associatedRoom, and the
					// session shows it as not purchased. An entry without a "cost" array throws
					// here.
					if(info["unlocktype"].ToString() != "Reward" && new Cost(((Hashtable)((ArrayList)info["cost"])[0]) ["cost"] as Hashtable) != Cost.zero && !info.ContainsKey("associatedRoom") && !SessionManager.SharedInstance().GetIsOfficerPurchased(i))
					{				
						lst_RecruitOfficers.Add("oc110-"+i);
						
						// "generation" wins when both keys exist; "officerGeneration" is used only
						// when the first is missing or empty.
						string generation = string.Empty;
						
						if(info.ContainsKey("generation"))
							generation = info["generation"].ToString();
						
						if(info.ContainsKey("officerGeneration") && generation == string.Empty)
							generation = info["officerGeneration"].ToString();
					
						// Keeps only the second dash-separated segment, so "a-b" gives "b" and
						// "a-b-c" also gives "b".
						if(generation.Contains("-"))
						{
							generation = generation.Split('-')[1];
						}
						
						// An officer with no generation goes into the PvP list. An officer whose
						// generation is "o3925" never does, even when that code appears in
						// PVPUnlockOfficers.
						if((generation == string.Empty || lst_pvp_officers.Contains(generation)) && generation != "o3925")
						{
							Debug.Log("Recruit Officers Count: "+lst_RecruitOfficers.Count);
							lst_pvpAvailableOfficerIndexes.Add("oc110-"+i);
						}
					}
				}
			}
			
			string categoryCode = string.Empty;
			
			// PvP mode shows the first entry of the PvP list and ignores the main list for the
			// initial display.
			if(MainDriver.m_bisPVP)
			{
				// Arrows appear only with two or more entries. With one entry, wrap-around would
				// show the same officer again.
				if(lst_pvpAvailableOfficerIndexes.Count>1) {
					enableArrow = true;
				}
		
				if(lst_pvpAvailableOfficerIndexes!=null && lst_pvpAvailableOfficerIndexes.Count==0)
				{
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NOOFFICERS_PANEL);
					return;
				}
				
				// The cursor is 0 here because this constructor reset it above.
				officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_pvpAvailableOfficerIndexes[m_irecruitOfficersIndexPvP]));
			} else {
				
				if(lst_RecruitOfficers.Count>1) {
					enableArrow = true;
				}
		
				if(lst_RecruitOfficers!=null && lst_RecruitOfficers.Count==0)
				{
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NOOFFICERS_PANEL);
					return;
				}
				
				officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_RecruitOfficers[m_irecruitOfficersIndex]));
			}
			
			// The UI state is switched before the panel is filled, and only on the recruit path;
			// sick mode leaves the state unchanged.
			UIController.GetSharedInstance().SetState(UIController.EUIState.RecruitScreen);
			
			SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,enableArrow);
		}
		else
		{
			isSickInfoScreen = true;
			SetSickOfficerInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel, _avatar);
		}
		
		//DEFAULT COLOURS
		
		leftPanel.transform.FindChild("OfficerInfoShape_02").GetComponent<UISprite>().color = new Color32 (163,79,136,255);			//		[18] = OFFICERINFO_SHAPE_LEFTARROW
		// Reached only when neither early return fired. These are the same four colours that both
		// fill methods set at their end.
		leftPanel.transform.FindChild("OfficerInfoShape_04").GetComponent<UISprite>().color = new Color32 (163,79,179,255);			//		[19] = OFFICERINFO_SHAPE_RIGHTARROW
		leftPanel.transform.FindChild("OfficerInfoShape_03").GetComponent<UISprite>().color = new Color32 (210,145,172,255);
		leftPanel.transform.FindChild("OfficerInfoShape_01").GetComponent<UISprite>().color = new Color32 (222,161,194,255);
	}

	#region Officer Test Sick
	/// <summary>
	/// Fills the panel from a live avatar rather than from officerInfo. It hides both arrows, shows
	/// the heal countdown and cost, and places a static clone of the avatar's game object on the
	/// left panel.
	/// </summary>
	public void SetSickOfficerInfo(Transform centerPanel,Transform leftPanel,Transform bottomPanel, Avatar _avatar)
	{
		// Removes the clone left by an earlier fill so clones do not pile up. Unity defers
		// Object.Destroy to the end of the frame.
		if(leftPanel.transform.FindChild("AvatarImage") != null)
		{
			Object.Destroy(leftPanel.transform.FindChild("AvatarImage").gameObject);
		}
		
		avatar = _avatar;
		
		m_ptrLeftarrow = leftPanel.transform.FindChild("RecruitArrows/OfficerInfoShape_05").gameObject;
		m_ptrRightarrow = leftPanel.transform.FindChild("RecruitArrows/OfficerInfoShape_06").gameObject;
		
		
		m_ptrLeftarrow.gameObject.SetActive(false);
		m_ptrRightarrow.gameObject.SetActive(false);
		
		lbl_rank = centerPanel.transform.FindChild("Text_Captain").GetComponent<UILabel>();													 	//[00] = OFFICERINFO_RANK
		lbl_rank.text = _avatar.GetOfficerRankString();
		
		lbl_CombatNumeric = centerPanel.transform.FindChild("Text_Combat/Numeric_42").GetComponent<UILabel>();						//[01] = OFFICERINFO_COMBAT
		lbl_CombatNumeric.text = _avatar.GetOfficerInfo().Combat.ToString();
		// A Max_Out marker is only switched on at 300 or more and is never switched off here, so a
		// marker turned on earlier stays visible.
		if(_avatar.GetOfficerInfo().Combat >= 300)
		{
			centerPanel.transform.FindChild("Text_Combat/Max_Out").gameObject.SetActive(true);
		}
		
		lbl_DiplomacyNumeric = centerPanel.transform.FindChild("Text_Diplomacy/Numeric_48").GetComponent<UILabel>();				//[02] = OFFICERINFO_DIPLOMACY
		lbl_DiplomacyNumeric.text = _avatar.GetOfficerInfo().Diplomacy.ToString();
		if(_avatar.GetOfficerInfo().Diplomacy >= 300)
		{
			centerPanel.transform.FindChild("Text_Diplomacy/Max_Out").gameObject.SetActive(true);
		}
		
		lbl_ScienceNumeric = centerPanel.transform.FindChild("Text_Science/Numeric_25").GetComponent<UILabel>();					//[03] = OFFICERINFO_SCIENCE
		lbl_ScienceNumeric.text = _avatar.GetOfficerInfo().Science.ToString();
		if(_avatar.GetOfficerInfo().Science >= 300)
		{
			centerPanel.transform.FindChild("Text_Science/Max_Out").gameObject.SetActive(true);
		}
		lbl_EngineeringNumeric = centerPanel.transform.FindChild("Text_Engineering/Numeric_27").GetComponent<UILabel>();			//[04] = OFFICERINFO_ENGINEERING
		lbl_EngineeringNumeric.text = _avatar.GetOfficerInfo().Engineering.ToString();
		if(_avatar.GetOfficerInfo().Engineering >= 300)
		{
			centerPanel.transform.FindChild("Text_Engineering/Max_Out").gameObject.SetActive(true);
		}
		
		lbl_CharacterName = leftPanel.transform.FindChild("Text_CharacterName").GetComponent<UILabel>();							//	 	[10] = OFFICERINFO_CHARACTERNAME
		// The name shown comes from the avatar's game object name, not from the officer's label as
		// in recruit mode.
		lbl_CharacterName.text = _avatar.GetAvatarGameObject().name;
		
		lbl_Gender = centerPanel.transform.FindChild("Text_HumanMale").GetComponent<UILabel>();										//	 	[11] = OFFICERINFO_HUMANMALE
		lbl_Gender.text = _avatar.GetOfficerInfo().race+" "+_avatar.GetOfficerInfo().genderString;
		// A bracketed suffix is added for five specific generation codes; any other code leaves
		// the line as race plus gender.
		if(_avatar.GetOfficerInfo().officerGeneration == "o882")
		{
			lbl_Gender.text += " (TOS)";
		}
		else if(_avatar.GetOfficerInfo().officerGeneration == "o932")
		{
			lbl_Gender.text += " (TNG)";
		}
		else if(_avatar.GetOfficerInfo().officerGeneration == "o1826")
		{
			lbl_Gender.text += " (WOK)";
		}
		else if(_avatar.GetOfficerInfo().officerGeneration == "o3187")
		{
			lbl_Gender.text += " (VOY)";
		}
		else if(_avatar.GetOfficerInfo().officerGeneration == "o3925")
		{
			lbl_Gender.text += " (DS-9)";
		}
		
		lbl_TraitOne = centerPanel.transform.FindChild("Text_Relaxed").GetComponent<UILabel>();										//		[07] = OFFICERINFO_TRAITS_ONE
		// The first trait is read with no count check, so the officer needs at least one trait.
		// Missing traits two to four blank their labels; an officer with two traits shows empty
		// third and fourth lines.
		lbl_TraitOne.text = _avatar.GetOfficerInfo().officerTraits[0].label+":"+_avatar.GetOfficerInfo().officerTraits[0].traitDescription;

		lbl_TraitTwo = centerPanel.transform.FindChild("Text_Imposing").GetComponent<UILabel>();										//		[06] = OFFICERINFO_TRAITS_TWO
		if(_avatar.GetOfficerInfo().officerTraits.Count >= 2)
		{
			lbl_TraitTwo.text = _avatar.GetOfficerInfo().officerTraits[1].label+":"+_avatar.GetOfficerInfo().officerTraits[1].traitDescription;
		}
		else
		{
			lbl_TraitTwo.text = string.Empty;
		}
		
		lbl_TraitThree = centerPanel.transform.FindChild("Text_Third").GetComponent<UILabel>();										//		[08] = OFFICERINFO_TRAITS_THREE
		if(_avatar.GetOfficerInfo().officerTraits.Count >= 3)
		{
			lbl_TraitThree.text = _avatar.GetOfficerInfo().officerTraits[2].label+":"+_avatar.GetOfficerInfo().officerTraits[2].traitDescription;
		}
		else
		{
			lbl_TraitThree.text = string.Empty;
		}
	
		lbl_TraitFour = centerPanel.transform.FindChild("Text_Fourth").GetComponent<UILabel>();										//		[09] = OFFICERINFO_TRAITS_FOUR
		if(_avatar.GetOfficerInfo().officerTraits.Count >= 4)
		{
			lbl_TraitFour.text = _avatar.GetOfficerInfo().officerTraits[3].label+":"+_avatar.GetOfficerInfo().officerTraits[3].traitDescription;	
		}
		else
		{
			lbl_TraitFour.text = string.Empty;
		}

        lbl_pvpAbility = centerPanel.transform.FindChild("Text_PvPAbility").GetComponent<UILabel>();
        // Whitespace-only ability text counts as empty and gets the fallback text. Real text is
        // shown untrimmed.
        this.lbl_pvpAbility.text = _avatar.GetOfficerInfo().AbiltyDescription.Trim().Length > 0 ? "Skirmish - " + _avatar.GetOfficerInfo().AbiltyDescription : "Skirmish - Coming Soon to Skirmish";
		
		lbl_AvatarHeals = bottomPanel.transform.FindChild("CIBTrain_Pannel/Text_Train").GetComponent<UILabel>();					//		[13] = OFFICERINFO_TRAIN
		// Stays 0 when there is no heal timer. The cost label then reads "0 DILITHIUM" and
		// Text_Train keeps whatever text it had.
		int healCost = 0;
		if(_avatar!=null && _avatar.m_ptrOfficerHealtimer != null)
		{
			// The remaining time is truncated to an int before RoomCostHelper turns it into a
			// dilithium price for the injured-officer type.
			healCost = RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)_avatar.m_ptrOfficerHealtimer.GetTimeRemaining(),Const.k_Dilithium_Type.kInjuredOfficer);
			
			lbl_AvatarHeals.text = "HEALS IN "+_avatar.m_ptrOfficerHealtimer.GetFormattedTimeRemaining().formattedTime;
		}

		lbl_AvatarDilithium = bottomPanel.transform.FindChild("CIBDilithium_Pannel/Text_Assign").GetComponent<UILabel>();			//		[12] = OFFICERINFO_ASSIGN_DILITHIUM
		lbl_AvatarDilithium.text = healCost.ToString()+" DILITHIUM ";
		

		diplomacyBar = centerPanel.transform.FindChild("Text_Diplomacy/DiplomacyBar_Color").GetComponent<UISprite>();					//		[14] = OFFICERINFO_DIPLOMACYBAR
		// The float casts stop integer division, which would give 0 for any value below the
		// maximum. A skill equal to half of MAX_TRAITSVALUE fills half the bar.
		diplomacyBar.fillAmount = (float)_avatar.GetOfficerInfo().Diplomacy/(float)Const.MAX_TRAITSVALUE;
		
		combatBar = centerPanel.transform.FindChild("Text_Combat/CombatBar_Color").GetComponent<UISprite>();							//		[15] = OFFICERINFO_COMBATBAR
		combatBar.fillAmount = (float)_avatar.GetOfficerInfo().Combat/(float)Const.MAX_TRAITSVALUE;
		
		scienceBar = centerPanel.transform.FindChild("Text_Science/ScienceBar_Color").GetComponent<UISprite>();						//		[16] = OFFICERINFO_SCIENCEBAR
		scienceBar.fillAmount = (float)_avatar.GetOfficerInfo().Science/(float)Const.MAX_TRAITSVALUE;
		
		engineeringBar = centerPanel.transform.FindChild("Text_Engineering/EngineeringBar_Color").GetComponent<UISprite>();			//	 	[17] = OFFICERINFO_ENGINEERINGBAR
		engineeringBar.fillAmount = (float)_avatar.GetOfficerInfo().Engineering/(float)Const.MAX_TRAITSVALUE;
		

		leftPanel.transform.FindChild("OfficerInfoShape_02").GetComponent<UISprite>().color = new Color32 (163,79,136,255);			//		[18] = OFFICERINFO_SHAPE_LEFTARROW
		leftPanel.transform.FindChild("OfficerInfoShape_04").GetComponent<UISprite>().color = new Color32 (163,79,179,255);			//		[19] = OFFICERINFO_SHAPE_RIGHTARROW
		leftPanel.transform.FindChild("OfficerInfoShape_03").GetComponent<UISprite>().color = new Color32 (210,145,172,255);
		leftPanel.transform.FindChild("OfficerInfoShape_01").GetComponent<UISprite>().color = new Color32 (222,161,194,255);
		

		
		
		if(_avatar != null)
		{
		
			// The avatar's state is saved and it is moved to the NGUI layer and made inactive
			// before cloning, so the clone copies that layer and state. RestoreToPreviousState
			// below then returns the live avatar to how it was.
			avatar = _avatar;
			_avatar.SaveStateToHolder();
			_avatar.ChangeAvatarLayer(_avatar.GetAvatarGameObject().transform,LayerMask.NameToLayer("NGUI"));
			_avatar.SetState(E_AVATAR_STATES.STATE_INACTIVE);
			
			// Instantiate copies the hierarchy at this moment. Later changes to the live avatar do
			// not reach this snapshot.
			avatarStatic = GameObject.Instantiate(_avatar.GetAvatarGameObject()) as GameObject;
			avatarStatic.name = "AvatarImage";																						
			avatarStatic.SetActive(true);
			
			Object.Destroy(avatarStatic.collider);
			// The clone takes the hidden default sprite's position with z forced to -50, and a
			// fixed 6x scale.
			Vector3 _localpos = m_DefaultAvatar.transform.localPosition;
			_localpos.z = -50.0f;
			avatarStatic.transform.parent = leftPanel;
			avatarStatic.transform.localPosition = _localpos;
			avatarStatic.transform.localScale = new Vector3(6.0f,6.0f,6.0f);

			_avatar.RestoreToPreviousState();
		}
	}
	#endregion
	
	/// <summary>
	/// Fills the panel from the static officerInfo, which callers must set first. With
	/// isSickOfficer the bottom section shows the heal cost of the static avatar instead of a
	/// purchase price. The method ends by rebuilding the avatar stand and dressing it for the
	/// officer's generation.
	/// </summary>
	public void SetOfficersInfo(Transform centerPanel,Transform leftPanel,Transform bottomPanel,bool enableArrow, bool isSickOfficer = false)
	{
		if(leftPanel.transform.FindChild("AvatarImage") != null)
		{
			Object.Destroy(leftPanel.transform.FindChild("AvatarImage").gameObject);
		}
		
		m_ptrLeftarrow = leftPanel.transform.FindChild("RecruitArrows/OfficerInfoShape_05").gameObject;
		m_ptrRightarrow = leftPanel.transform.FindChild("RecruitArrows/OfficerInfoShape_06").gameObject;
		
		// Arrow visibility is set again on every fill, because the sick-mode fill hides both
		// arrows.
		if(!enableArrow)		
		{
			m_ptrLeftarrow.gameObject.SetActive(false);
			m_ptrRightarrow.gameObject.SetActive(false);
		}
		else
		{
			m_ptrLeftarrow.gameObject.SetActive(true);
			m_ptrRightarrow.gameObject.SetActive(true);
		}
		
		lbl_rank = centerPanel.transform.FindChild("Text_Captain").GetComponent<UILabel>();													 	//[00] = OFFICERINFO_RANK
		lbl_rank.text = officerInfo.GetOfficerRankString();
		
		lbl_CombatNumeric = centerPanel.transform.FindChild("Text_Combat/Numeric_42").GetComponent<UILabel>();						//[01] = OFFICERINFO_COMBAT
		lbl_CombatNumeric.text = officerInfo.Combat.ToString();
		// As in sick mode, this check only activates Max_Out; the helper calls below also receive
		// each marker together with Const.MAX_TRAITSVALUE.
		if(officerInfo.Combat >= 300)
		{
			centerPanel.transform.FindChild("Text_Combat/Max_Out").gameObject.SetActive(true);
		}
		
		lbl_DiplomacyNumeric = centerPanel.transform.FindChild("Text_Diplomacy/Numeric_48").GetComponent<UILabel>();				//[02] = OFFICERINFO_DIPLOMACY
		lbl_DiplomacyNumeric.text = officerInfo.Diplomacy.ToString();
		if(officerInfo.Diplomacy >= 300)
		{
			centerPanel.transform.FindChild("Text_Diplomacy/Max_Out").gameObject.SetActive(true);
		}
		
		lbl_ScienceNumeric = centerPanel.transform.FindChild("Text_Science/Numeric_25").GetComponent<UILabel>();					//[03] = OFFICERINFO_SCIENCE
		lbl_ScienceNumeric.text = officerInfo.Science.ToString();
		if(officerInfo.Science >= 300)
		{
			centerPanel.transform.FindChild("Text_Science/Max_Out").gameObject.SetActive(true);
		}
		lbl_EngineeringNumeric = centerPanel.transform.FindChild("Text_Engineering/Numeric_27").GetComponent<UILabel>();			//[04] = OFFICERINFO_ENGINEERING
		lbl_EngineeringNumeric.text = officerInfo.Engineering.ToString();
		if(officerInfo.Engineering >= 300)
		{
			centerPanel.transform.FindChild("Text_Engineering/Max_Out").gameObject.SetActive(true);
		}
		
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(centerPanel.transform.FindChild("Text_Combat/Max_Out").gameObject,
											officerInfo.Combat, Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(centerPanel.transform.FindChild("Text_Diplomacy/Max_Out").gameObject,
											officerInfo.Diplomacy, Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(centerPanel.transform.FindChild("Text_Science/Max_Out").gameObject,
											officerInfo.Science, Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(centerPanel.transform.FindChild("Text_Engineering/Max_Out").gameObject,
											officerInfo.Engineering, Const.MAX_TRAITSVALUE);
		
		lbl_CharacterName = leftPanel.transform.FindChild("Text_CharacterName").GetComponent<UILabel>();							//	 	[10] = OFFICERINFO_CHARACTERNAME
		// The recruit view shows the officer's data label, unlike sick mode, which uses the game
		// object's name.
		lbl_CharacterName.text = officerInfo.label;
		
		lbl_Gender = centerPanel.transform.FindChild("Text_HumanMale").GetComponent<UILabel>();										//	 	[11] = OFFICERINFO_HUMANMALE
		lbl_Gender.text = officerInfo.race+" "+officerInfo.genderString;
		if(officerInfo.officerGeneration == "o882")
		{
			lbl_Gender.text += " (TOS)";
		}
		else if(officerInfo.officerGeneration == "o932")
		{
			lbl_Gender.text += " (TNG)";
		}
		else if(officerInfo.officerGeneration == "o1826")
		{
			lbl_Gender.text += " (WOK)";
		}
		else if(officerInfo.officerGeneration == "o3187")
		{
			lbl_Gender.text += " (VOY)";
		}
		else if(officerInfo.officerGeneration == "o3925")
		{
			lbl_Gender.text += " (DS-9)";
		}
		
		lbl_TraitOne = centerPanel.transform.FindChild("Text_Relaxed").GetComponent<UILabel>();										//		[07] = OFFICERINFO_TRAITS_ONE
		// Same trait rule as in sick mode: index 0 is read unchecked, and slots two to four are
		// blanked when absent.
		lbl_TraitOne.text = officerInfo.officerTraits[0].label+":"+officerInfo.officerTraits[0].traitDescription;

		lbl_TraitTwo = centerPanel.transform.FindChild("Text_Imposing").GetComponent<UILabel>();										//		[06] = OFFICERINFO_TRAITS_TWO
		if(officerInfo.officerTraits.Count >= 2)
		{
			lbl_TraitTwo.text = officerInfo.officerTraits[1].label+":"+officerInfo.officerTraits[1].traitDescription;
		}
		else
		{
			lbl_TraitTwo.text = string.Empty;
		}
		
		lbl_TraitThree = centerPanel.transform.FindChild("Text_Third").GetComponent<UILabel>();										//		[08] = OFFICERINFO_TRAITS_THREE
		if(officerInfo.officerTraits.Count >= 3)
		{
			lbl_TraitThree.text = officerInfo.officerTraits[2].label+":"+officerInfo.officerTraits[2].traitDescription;
		}
		else
		{
			lbl_TraitThree.text = string.Empty;
		}
	
		lbl_TraitFour = centerPanel.transform.FindChild("Text_Fourth").GetComponent<UILabel>();										//		[09] = OFFICERINFO_TRAITS_FOUR
		if(officerInfo.officerTraits.Count >= 4)
		{
			lbl_TraitFour.text = officerInfo.officerTraits[3].label+":"+officerInfo.officerTraits[3].traitDescription;	
		}
		else
		{
			lbl_TraitFour.text = string.Empty;
		}

        lbl_pvpAbility = centerPanel.transform.FindChild("Text_PvPAbility").GetComponent<UILabel>();
        this.lbl_pvpAbility.text = officerInfo.AbiltyDescription.Trim().Length > 0 ? "Skirmish - " + officerInfo.AbiltyDescription : "Skirmish - Coming Soon to Skirmish";
	
		// Clears any blink from the previous officer before deciding whether the new cost should
		// blink.
		TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
	
		if(!isSickOfficer)
		{
			// Position and scale are reset every fill because the insufficient-funds branch below
			// moves and enlarges this label. Without the reset, that offset would carry over to an
			// affordable officer.
			lbl_AvatarDilithium = bottomPanel.transform.FindChild("CIBDilithium_Pannel/Text_Assign").GetComponent<UILabel>();			//		[12] = OFFICERINFO_ASSIGN_DILITHIUM
			lbl_AvatarDilithium.transform.localPosition = new Vector3(185, - 44, 0);
			lbl_AvatarDilithium.transform.localScale = Vector3.one;
			// Removes the blink clone parented under the label by an earlier insufficient-funds
			// fill.
			if (lbl_AvatarDilithium.transform.FindChild("Text Blink(Clone)") != null)
			{
                GameObject disableDiliBlink = lbl_AvatarDilithium.transform.FindChild("Text Blink(Clone)").gameObject;
                Object.Destroy(disableDiliBlink);
			}
			
			float discount = MasterValuesController.GetSharedInstance().GetOffiecrPurchaseDiscountPercentageFromMasterValues();
			// The officer is locked while the player's level is below its startLevel. The full
			// undiscounted price is shown, the buy button loses its collider and UIButton,
			// everything is greyed, and the lock screen shows the required level.
			if(HUDdisplay.g_icurrentLevel < officerInfo.startLevel)
			{
				if(discount > 0)
				{
					// The component is added if missing so its discount tag can be looked up and
					// hidden while locked.
					if(bottomPanel.gameObject.GetComponent<AddInGameOffer>() == null)
						bottomPanel.gameObject.AddComponent<AddInGameOffer>();
					if(bottomPanel.gameObject.GetComponent<AddInGameOffer>().discountTagFlip != null)
						bottomPanel.gameObject.GetComponent<AddInGameOffer>().discountTagFlip.SetActive(false);
				}
				lbl_AvatarDilithium.text = officerInfo.cost.badges+" DILITHIUM";
				bottomPanel.transform.FindChild("CIBDilithium_Pannel").GetComponent<BoxCollider>().enabled = false;
				m_LockScreen.SetActive(true);
				
				m_LockScreen.transform.FindChild("LevelText").GetComponent<UILabel>().text = "LEVEL "+officerInfo.startLevel.ToString();
				bottomPanel.transform.FindChild("CIBDilithium_Pannel").GetComponent<UIButton>().enabled = false;
				bottomPanel.transform.FindChild("CIBTrain_Pannel").GetComponent<UISprite>().color = Color.gray;
				bottomPanel.transform.FindChild("CIBDilithium_Pannel").GetComponent<UIButton>().defaultColor = Color.gray;
				bottomPanel.transform.FindChild("CIBDilithium_Pannel").GetComponent<UIButton>().UpdateColor(true);
				
				// iPad resolutions get a different lock screen scale and position and a taller
				// background.
				if(ScreenResolution.g_bIsiPadResolution)
				{
					m_LockScreen.transform.localScale = Const.AVATAR_GLOW_SCALE_IPAD;
					m_LockScreen.transform.localPosition = new Vector3(0,-24.3f,0);
					m_LockScreen.transform.FindChild("LockBG").transform.localScale = new Vector3(1,1.5f,1);
				}
			}
			else
			{
				// Unlocked path: the button is re-enabled with its normal colour and the lock
				// screen is hidden. A discount then only changes the tag and the affordability
				// test.
				int officerCost = officerInfo.cost.badges;
				lbl_AvatarDilithium.text = officerCost+" DILITHIUM";
				bottomPanel.transform.FindChild("CIBDilithium_Pannel").GetComponent<BoxCollider>().enabled = true;
				bottomPanel.transform.FindChild("CIBDilithium_Pannel").GetComponent<UIButton>().enabled = true;
				bottomPanel.transform.FindChild("CIBTrain_Pannel").GetComponent<UISprite>().color = Color.white;
				bottomPanel.transform.FindChild("CIBDilithium_Pannel").GetComponent<UIButton>().defaultColor = new Color32(169, 58, 122, 255);
				bottomPanel.transform.FindChild("CIBDilithium_Pannel").GetComponent<UIButton>().UpdateColor(true);
				m_LockScreen.SetActive(false);
				float officerCostActual = officerInfo.cost.badges;
				int officerFinalCost = officerInfo.cost.badges;
				
				if(discount > 0)
				{
					// Mathf.RoundToInt rounds halves to even: 100 badges at 25% gives 75, and 10
					// badges at 75% gives 2.5, which becomes 2. The label keeps showing the
					// undiscounted price.
					officerFinalCost = Mathf.RoundToInt(officerCostActual * (1.0f - (discount/100)));
					
					Vector3 tagPos = new Vector3(590, 358, 0);
					Vector3 tagScale = new Vector3(2.5f,2.7f,2.5f);
					if(ScreenResolution.g_bIsiPadResolution)
					{
						tagScale = new Vector3(2.5f,2.2f,2.5f);
					}

					if(bottomPanel.gameObject.GetComponent<AddInGameOffer>() == null)
						bottomPanel.gameObject.AddComponent<AddInGameOffer>();
					// Creates the discount tag at a fixed position, with an iPad-specific scale.
					bottomPanel.gameObject.GetComponent<AddInGameOffer>().CreateOfferTag(false, true, tagPos, discount, tagScale);
					bottomPanel.gameObject.GetComponent<AddInGameOffer>().discountTagFlip.SetActive(true);
				}
				// When the player cannot afford the discounted price, the label is handed to
				// TextBlink and moved and enlarged, which is why the label is reset at the start
				// of this branch.
				if(HUDdisplay.g_iDilithium < officerFinalCost)
				{
					TextBlink.getSharedInstance().setParentObject(lbl_AvatarDilithium.transform);
					TextBlink.getSharedInstance().playBlinkAnimation(lbl_AvatarDilithium.text,lbl_AvatarDilithium);
					lbl_AvatarDilithium.transform.localPosition = new Vector3(-208,53,0);
					lbl_AvatarDilithium.transform.localScale = new Vector3(1.65f,1.65f,1.65f);
				}
			}
		}
		else
		{
			// Sick branch: prices the heal from the static avatar's timer and leaves the cost
			// label untouched when the cost is 0.
			lbl_AvatarHeals = bottomPanel.transform.FindChild("CIBTrain_Pannel/Text_Train").GetComponent<UILabel>();					//		[13] = OFFICERINFO_TRAIN
			int healCost = 0;
			if(avatar!=null && avatar.m_ptrOfficerHealtimer != null)
			{
				healCost = RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)avatar.m_ptrOfficerHealtimer.GetTimeRemaining(),Const.k_Dilithium_Type.kInjuredOfficer);
				
				lbl_AvatarHeals.text = "HEALS IN "+avatar.m_ptrOfficerHealtimer.GetFormattedTimeRemaining().formattedTime;
			}
			
			if(healCost > 0)
			{
				lbl_AvatarDilithium = bottomPanel.transform.FindChild("CIBDilithium_Pannel/Text_Assign").GetComponent<UILabel>();		//		[12] = OFFICERINFO_ASSIGN_DILITHIUM
				lbl_AvatarDilithium.text = healCost.ToString()+" DILITHIUM";
				lbl_AvatarDilithium.transform.localPosition = new Vector3(185, - 44, 0);
				lbl_AvatarDilithium.transform.localScale = Vector3.one;
				if (lbl_AvatarDilithium.transform.FindChild("Text Blink(Clone)") != null)
				{
	                GameObject disableDiliBlink = lbl_AvatarDilithium.transform.FindChild("Text Blink(Clone)").gameObject;
	                Object.Destroy(disableDiliBlink);
				}
				// Same blink-and-move treatment as for an unaffordable recruit, compared against
				// the heal cost.
				if(HUDdisplay.g_iDilithium < healCost)
				{
					TextBlink.getSharedInstance().setParentObject(lbl_AvatarDilithium.transform);
					TextBlink.getSharedInstance().playBlinkAnimation(lbl_AvatarDilithium.text,lbl_AvatarDilithium);
					lbl_AvatarDilithium.transform.localPosition = new Vector3(-208,53,0);
					lbl_AvatarDilithium.transform.localScale = new Vector3(1.65f,1.65f,1.65f);
				}
			}
		}

		
		diplomacyBar = centerPanel.transform.FindChild("Text_Diplomacy/DiplomacyBar_Color").GetComponent<UISprite>();					//		[14] = OFFICERINFO_DIPLOMACYBAR
		diplomacyBar.fillAmount = (float)officerInfo.Diplomacy/(float)Const.MAX_TRAITSVALUE;
		
		combatBar = centerPanel.transform.FindChild("Text_Combat/CombatBar_Color").GetComponent<UISprite>();							//		[15] = OFFICERINFO_COMBATBAR
		combatBar.fillAmount = (float)officerInfo.Combat/(float)Const.MAX_TRAITSVALUE;
		
		scienceBar = centerPanel.transform.FindChild("Text_Science/ScienceBar_Color").GetComponent<UISprite>();						//		[16] = OFFICERINFO_SCIENCEBAR
		scienceBar.fillAmount = (float)officerInfo.Science/(float)Const.MAX_TRAITSVALUE;
		
		engineeringBar = centerPanel.transform.FindChild("Text_Engineering/EngineeringBar_Color").GetComponent<UISprite>();			//	 	[17] = OFFICERINFO_ENGINEERINGBAR
		engineeringBar.fillAmount = (float)officerInfo.Engineering/(float)Const.MAX_TRAITSVALUE;
		
		// Same fixed colours as in the constructor and in sick mode, reapplied on every fill.
		leftPanel.transform.FindChild("OfficerInfoShape_02").GetComponent<UISprite>().color = new Color32 (163,79,136,255);			//		[18] = OFFICERINFO_SHAPE_LEFTARROW
		leftPanel.transform.FindChild("OfficerInfoShape_04").GetComponent<UISprite>().color = new Color32 (163,79,179,255);			//		[19] = OFFICERINFO_SHAPE_RIGHTARROW
		leftPanel.transform.FindChild("OfficerInfoShape_03").GetComponent<UISprite>().color = new Color32 (210,145,172,255);
		leftPanel.transform.FindChild("OfficerInfoShape_01").GetComponent<UISprite>().color = new Color32 (222,161,194,255);
		
		// Only one stand is kept: the previous one is destroyed before the prefab is instantiated
		// again.
		if(avatarStand != null)
		{
			Object.Destroy(avatarStand);
		}
		
		// Loads the prefab by its Resources path. If nothing is found there, the next lines fail.
		avatarStand = Object.Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/OfficerMaleStand")) as GameObject;
		avatarStand.name = "AvatarStand";
		avatarStand.transform.parent = m_ptrleftPanel;
		
		// The head sprite frame is the avatar code followed by "_1". ForceUpdate applies the new
		// frame at once instead of waiting for the sprite's own update.
		avatarStand.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = officerInfo.avatarInfo.code + "_1";
		avatarStand.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();
		
		Vector3 pos = m_DefaultAvatar.transform.localPosition;
		pos.z = -50;
		avatarStand.transform.localPosition = pos;
		// The stand uses six times the default sprite's scale, except on iPad, which uses a fixed,
		// slightly flatter scale.
		avatarStand.transform.localScale = m_DefaultAvatar.transform.localScale * 6;
		if(ScreenResolution.g_bIsiPadResolution)
		{
			avatarStand.transform.localScale = new Vector3(6,5.5f,6);
		}
		
		avatarStand.SetActive(true);
		
		Hashtable hashed_HUDDetails1 = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
		ArrayList arlist_generations = hashed_HUDDetails1["GenerationCodes"] as ArrayList;
		// Uses the officer's own generation, or the session's officersDressCode when the officer
		// has none. The result is a key into the "oc89" entities; a missing key leaves
		// hash_Generation null and the next line throws.
		string generatedValue = officerInfo.officerGeneration == string.Empty ?  SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString() : officerInfo.officerGeneration;
		Hashtable hash_Generation = ((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc89"])["entities"])[generatedValue] as Hashtable;
		string strCode = hash_Generation["code"].ToString();
		
		Generation _generation = new Generation(hash_Generation);
		
		// Picks the uniform sprite names by generation code, using male names when gender is 0 and
		// female names otherwise. "o3187" and "o3925" share one set, and any other code leaves the
		// stand undressed.
		switch(strCode)
		{
			case "o882":
				OfficerPanelInfo.SetUniformColour(_generation,avatarStand,officerInfo,(officerInfo.gender == 0 ? "officer": "femaleofficer"),(officerInfo.gender == 0 ? "officer_body": "femaleofficer_body"),true,false);
				break;
				
			case "o932":
				OfficerPanelInfo.SetUniformColour(_generation,avatarStand,officerInfo,(officerInfo.gender == 0 ? "TNG_male": "TNG_female"),(officerInfo.gender == 0 ? "TNG_Male": "TNG_Female"),false,false);	
				break;
			
			case "o1826":
				OfficerPanelInfo.SetUniformColour(_generation,avatarStand,officerInfo,(officerInfo.gender == 0 ? "WOK_male": "WOK_female"),(officerInfo.gender == 0 ? "WOK_Male": "WOK_Female"),false,false);
				break;
			
			case "o3187":
			case "o3925":
				OfficerPanelInfo.SetUniformColour(_generation,avatarStand,officerInfo,(officerInfo.gender == 0 ? "VOY_male": "VOY_female"),(officerInfo.gender == 0 ? "VOY_Male": "VOY_Female"),false,true);
				break;
		}				
		
	}
	
	#region REGISTER & UNREGISTER EVENTS
	/// <summary>
	/// Listens for arrow clicks, the recruit popup and confirm, heal, and the three exit events,
	/// all handled in Event_Handler_Callback.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_RECRUITPANEL_CLICKLEFT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_RECRUITPANEL_CLICKRIGHT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICER_RECRUIT,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICER_RECRUIT_POPUP,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICER_HEAL_OFFICER,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERSINFO_EXIT,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKOFFICERS_INFO_EXIT,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_NOOFFICERS_EXIT,this);
	}
	/// <summary>
	/// Removes the same eight listeners that RegisterEvents adds, in a different order.
	/// </summary>
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_RECRUITPANEL_CLICKLEFT, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_RECRUITPANEL_CLICKRIGHT, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICER_RECRUIT,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICER_RECRUIT_POPUP,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERSINFO_EXIT,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICER_HEAL_OFFICER,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKOFFICERS_INFO_EXIT,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_NOOFFICERS_EXIT,this);
	}
	#endregion
	
	/// <summary>
	/// Holds the last price worked out by the heal or recruit popup handler, so later code can read
	/// it through OfficerPurchaseCostValue and HealOfficer can log it.
	/// </summary>
	private static int officerPurchaseCost = 0;
	
	public static int OfficerPurchaseCostValue()
	{
		return officerPurchaseCost;
	}
	
	/// <summary>
	/// Completes a heal for the static avatar. If a timer exists, it logs analytics with the stored
	/// officerPurchaseCost and moves the timer to the current time. It then clears the sick flag
	/// and destroys the avatar. It always returns 0 and charges no dilithium itself.
	/// </summary>
	public static int HealOfficer()
	{
		if(avatar != null)
		{
			if(avatar.m_ptrOfficerHealtimer != null)
			{
				Hashtable analyticParams = new Hashtable();
			
				analyticParams.Add("Officer_code",avatar.GetOfficerInfo().code);
				analyticParams.Add("Officer_name",avatar.GetOfficerInfo().label);
				analyticParams.Add("Officer_type",avatar.GetOfficerInfo().officerClass.ToString());
				analyticParams.Add("Dilithiumcost",officerPurchaseCost.ToString());
				analyticParams.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
				
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Officer_Heal_Speed_Up",analyticParams);
			
				avatar.m_ptrOfficerHealtimer.SetRemainingTimetoCurrent(null);
			}
			
			avatar.SetAvatarAsSick(false);
			avatar.Destroy();
		}
		return 0;
	}
	
	/// <summary>
	/// Reads and updates the static officerInfo, avatar and lists. The purchase branch expects the
	/// recruit popup branch to have run first on the same instance.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch(type)
		{
		case EventId.EVENT_RECRUITPANEL_CLICKLEFT:
			// Left arrow. In PvP mode with a non-empty PvP list it moves the PvP cursor; otherwise
			// it moves the main cursor, even in PvP mode when the PvP list is empty.
			if(lst_RecruitOfficers != null)
			{
				if(MainDriver.m_bisPVP && lst_pvpAvailableOfficerIndexes.Count > 0)
				{
					// Steps back one place, or wraps from the first entry to the last; with 5
					// entries, cursor 0 becomes 4.
					if(m_irecruitOfficersIndexPvP>0)
					{
						m_irecruitOfficersIndexPvP--;
						// The static avatar is destroyed before the next officer is shown,
						// whichever mode set it.
						if(avatar!=null) 
							avatar.Destroy();
						officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_pvpAvailableOfficerIndexes[m_irecruitOfficersIndexPvP]));
					
						// Arrows are passed as enabled regardless of the list size.
						SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,true);
					}
					else if (m_irecruitOfficersIndexPvP<=0)
					{
						m_irecruitOfficersIndexPvP = lst_pvpAvailableOfficerIndexes.Count-1;
						if(avatar!=null) 
							avatar.Destroy();
						officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_pvpAvailableOfficerIndexes[m_irecruitOfficersIndexPvP]));
						
						SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,true);
					}
				}
				else if(lst_RecruitOfficers.Count>0)
				{	
					if(m_irecruitOfficersIndex>0)
					{
						m_irecruitOfficersIndex--;
						if(avatar!=null) 
							avatar.Destroy();
						
						officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_RecruitOfficers[m_irecruitOfficersIndex]));
						
						SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,true);
					}
					else if (m_irecruitOfficersIndex<=0)
					{
						m_irecruitOfficersIndex = lst_RecruitOfficers.Count-1;
						if(avatar!=null) 
							avatar.Destroy();
						
						officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_RecruitOfficers[m_irecruitOfficersIndex]));
						
						SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,true);
					}
				}
			}
			break;
			
		// Right arrow. In PvP mode it does nothing when the PvP list is null or empty; outside PvP
		// mode it uses the main list.
		case EventId.EVENT_RECRUITPANEL_CLICKRIGHT:
			if(MainDriver.m_bisPVP)
			{
				if(lst_pvpAvailableOfficerIndexes != null && lst_pvpAvailableOfficerIndexes .Count > 0)
				{
					// Steps forward, or wraps from the last entry to the first; with 5 entries,
					// cursor 4 becomes 0.
					if(m_irecruitOfficersIndexPvP < lst_pvpAvailableOfficerIndexes.Count-1)
					{
						m_irecruitOfficersIndexPvP++;
						if(avatar!=null) 
							avatar.Destroy();
						officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_pvpAvailableOfficerIndexes[m_irecruitOfficersIndexPvP]));
						
						SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,true);
					}
					else if (m_irecruitOfficersIndexPvP>=lst_pvpAvailableOfficerIndexes.Count-1)
					{
						m_irecruitOfficersIndexPvP = 0;
						if(avatar!=null) 
							avatar.Destroy();
						officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_pvpAvailableOfficerIndexes[m_irecruitOfficersIndexPvP]));
						
						SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,true);
					}
				
				}
			}
			else if(lst_RecruitOfficers != null && lst_RecruitOfficers.Count>0)
			{
				if(m_irecruitOfficersIndex < lst_RecruitOfficers.Count-1)
				{
					
					m_irecruitOfficersIndex++;
					if(avatar!=null) 
						avatar.Destroy();
					officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_RecruitOfficers[m_irecruitOfficersIndex]));
					
					SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,true);
				}
				else if (m_irecruitOfficersIndex>=lst_RecruitOfficers.Count-1)
				{
					m_irecruitOfficersIndex = 0;
					if(avatar!=null) 
						avatar.Destroy();
					officerInfo = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(lst_RecruitOfficers[m_irecruitOfficersIndex]));
					
					SetOfficersInfo(m_ptrcenterPanel,m_ptrleftPanel,m_ptrBottomPanel,true);
				}
			
			}
			break;
			
		// The heal request checks in order: dilithium usage switched off shows the restricted
		// popup; otherwise the price comes from the static avatar's timer. The avatar must be
		// non-null here.
		case EventId.EVENT_OFFICER_HEAL_OFFICER:
			
			if(!UIController.GetSharedInstance().isDilithiumUsageOn)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
				return;
			}
			
			
			int healCost = 0;			

			if(avatar.m_ptrOfficerHealtimer != null)
			{
				healCost = RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)avatar.m_ptrOfficerHealtimer.GetTimeRemaining(),Const.k_Dilithium_Type.kInjuredOfficer);
			}
			// Stored before the funds check, so a failed attempt still leaves its price in
			// officerPurchaseCost.
			officerPurchaseCost = healCost;
			
			// Without enough dilithium, an insufficient-dilithium OK popup is shown and no
			// confirmation opens.
			if(!HUDdisplay.DilithiumAvailable(healCost))
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups((int)GlobalConstants.ESHOWOKPOPUP.INSUFFICIENT_DILITHIUM_POPUP, (int)GlobalConstants.EENSUREOKPOPUP.NONE);
				return;
			}
		
			// The popup is kept in the field so later handling on this instance can reach it.
			popup = UIController.GetSharedInstance().GetPopupSharedInstance();
			popup.m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			popup.Init();
			
			popup.CreateOfficerSickPopup("HEAL CONFIRMATION","Do you want to heal officer "+avatar.GetOfficerInfo().label.ToUpper()+" for "+healCost.ToString()+" Dilithium?");
			break;
			
		// Works out the purchase price and opens the confirmation popup. EVENT_OFFICER_RECRUIT,
		// raised from there, completes the purchase.
		case EventId.EVENT_OFFICER_RECRUIT_POPUP:
			
			Debug.Log("EVENT_OFFICER_RECRUIT_POPUP");
			if(!UIController.GetSharedInstance().isDilithiumUsageOn)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
				return;
			}
			
			int officerCost = officerInfo.cost.badges;
			float discount = MasterValuesController.GetSharedInstance().GetOffiecrPurchaseDiscountPercentageFromMasterValues();
			float officerCostActual = officerInfo.cost.badges;
			
			if(discount > 0)
			{
				// Unlike the price shown on the panel, this result has a floor of 1: 1 badge at
				// 60% rounds from 0.4 to 0 and is raised to 1.
				officerCost = Mathf.RoundToInt(officerCostActual * (1.0f - (discount/100)));
				
				if(officerCost <= 0) // one badge is the minimum dilithium for any purchase
					officerCost = 1;
			}
				
			
			// This discounted price is the one stored and checked against the player's dilithium.
			officerPurchaseCost = officerCost;
			
			if(!HUDdisplay.DilithiumAvailable(officerCost))
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups((int)GlobalConstants.ESHOWOKPOPUP.INSUFFICIENT_DILITHIUM_POPUP, (int)GlobalConstants.EENSUREOKPOPUP.NONE);
				return;
			}
			
			popup = UIController.GetSharedInstance().GetPopupSharedInstance();
			popup.m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			popup.Init();
			
			popup.CreateOfficerRecruitPopup("PURCHASE CONFIRMATION","Do you want to purchase officer "+officerInfo.label.ToUpper()+" for "+officerCost.ToString()+" Dilithium?");
			break;
			
		// Completes a purchase of the officer in officerInfo. It builds analytics, removes the
		// code from both lists, pulls back any cursor that now points past the end, records the
		// officer in the session, and tears the panel down.
		case EventId.EVENT_OFFICER_RECRUIT:
			
			if(lst_RecruitOfficers != null)
			{
				string categoryCode = officerInfo.categoryCode+"-"+officerInfo.code;
				
				string officerName = Avatar.trimOfficerName(officerInfo.label);
				
				Hashtable analyticParams = new Hashtable();
			
				analyticParams.Add("officerName",officerName);
				
				// Only these eight ranks add officerCatg; any other rank leaves that key out of
				// the event data.
				switch(officerInfo.officerClass)
				{
				    case EOfficerRank.captain:
						analyticParams.Add("officerCatg","CAPTAIN");
						break;			
					case EOfficerRank.firstofficer:
						analyticParams.Add("officerCatg","1ST OFFICER");
						break;
					case EOfficerRank.medical:
						analyticParams.Add("officerCatg","MEDICAL");
						break;
					case EOfficerRank.engineer:
						analyticParams.Add("officerCatg","ENGINEER");
						break;
					case EOfficerRank.helmsman:
						analyticParams.Add("officerCatg","HELMSMAN");
						break;
					case EOfficerRank.security:
						analyticParams.Add("officerCatg","SECURITY");
						break;
					case EOfficerRank.comm:
						analyticParams.Add("officerCatg","COMM");
						break;
					case EOfficerRank.counselor:
						analyticParams.Add("officerCatg","COUNSELOR");
						break;
				}				
				
				if(MainDriver.m_bisPVP)
				{
					// The PvP list loses the entry at the cursor, and the main list loses the same
					// code by value, so the two lists stay in step.
					string code = lst_pvpAvailableOfficerIndexes[m_irecruitOfficersIndexPvP];
					
					lst_pvpAvailableOfficerIndexes.RemoveAt(m_irecruitOfficersIndexPvP);
					if(lst_RecruitOfficers != null)
						lst_RecruitOfficers.Remove(code);
					
					// A cursor that pointed at the removed last entry moves back one: 3 entries at
					// cursor 2 become 2 entries at cursor 1.
					if(m_irecruitOfficersIndexPvP == lst_pvpAvailableOfficerIndexes.Count)
						m_irecruitOfficersIndexPvP = m_irecruitOfficersIndexPvP-1;
					
					if(m_irecruitOfficersIndex == lst_RecruitOfficers.Count)
						m_irecruitOfficersIndex = m_irecruitOfficersIndex -1;

				}
				else
				{	
					// The main list loses the entry at its cursor, and the PvP list loses the same
					// code only if it holds it.
					string code = lst_RecruitOfficers[m_irecruitOfficersIndex];
					
					lst_RecruitOfficers.RemoveAt(m_irecruitOfficersIndex);
					if(lst_pvpAvailableOfficerIndexes != null)
					{
						if(lst_pvpAvailableOfficerIndexes.Contains(code))
						{
							lst_pvpAvailableOfficerIndexes.Remove(code);
						}
					}
					
					if(m_irecruitOfficersIndexPvP == lst_pvpAvailableOfficerIndexes.Count)
						m_irecruitOfficersIndexPvP = m_irecruitOfficersIndexPvP-1;
					
					if(m_irecruitOfficersIndex == lst_RecruitOfficers.Count)
						m_irecruitOfficersIndex = m_irecruitOfficersIndex -1;

				}
				
				
					
				bool enableArrow = false;
				
				// The arrow flag sent with the events depends on how many reserved officers exist
				// at this officer's rank, not on the recruit lists.
				if(Avatar.GetReservedOfficersListAtRank(officerInfo.officerClass).Count > 1)
				{
					enableArrow = true;
				}

				analyticParams.Add("arrowEnabled",enableArrow);
				analyticParams.Add("officerCode",officerInfo.code);
				
				// Recording the purchase lets a later rebuild of a null list skip this officer
				// through GetIsOfficerPurchased.
				SessionManager.SharedInstance().AddPurchasedOfficers (officerInfo); /* Session Management*/
				SessionManager.SharedInstance().SaveReservedOfficer (officerInfo); /* Session Management*/
				
				Hashtable recruitAnalyticParams = new Hashtable();
			
				recruitAnalyticParams.Add("Officer_code",officerInfo.code);
				recruitAnalyticParams.Add("Officer_name",officerInfo.label);
				recruitAnalyticParams.Add("Officer_type",officerInfo.officerClass.ToString());
				// The purchase analytics log the undiscounted badge price, not the discounted
				// officerPurchaseCost.
				recruitAnalyticParams.Add("Dilithiumcost",officerInfo.cost.badges.ToString());
				recruitAnalyticParams.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
				
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Officer_D_Purchase_1",recruitAnalyticParams);
				
				// Listeners are removed before the two events fire, so this instance does not
				// react to them. officerInfo is null from here on.
				popup.Destroy();
				officerInfo = null;
				Object.Destroy(avatarStand);
				Destroy();
				
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERCATG_CLICK,analyticParams);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_SET,analyticParams);
			}
			break;
						
		// Hides the lock screen, destroys the stand and any static avatar, and unregisters.
		case EventId.EVENT_OFFICERSINFO_EXIT:
			
			m_LockScreen.SetActive(false);
		
			Object.Destroy(avatarStand);
			
			if(avatar!=null) 
				avatar.Destroy();
			
			Destroy();
			
			break;
			
		// Sick-mode exit returns the avatar to its saved state and clears the static reference
		// without destroying it.
		case EventId.EVENT_SICKOFFICERS_INFO_EXIT:
			
			if(avatar!=null)
			{
				avatar.RestoreToPreviousState();
				avatar = null;
			}
			
			Destroy();
			break;
			
			
		// Ends the no-officers path that the constructor's early returns lead to.
		case EventId.EVENT_NOOFFICERS_EXIT:
			Destroy ();
			break;
			
		}
	}
	
	public Avatar getAvatar()
	{
		return avatar;
	}
	
	public OfficerInfo getOfficerInfo()
	{
		return officerInfo;
	}
	
	/// <summary>
	/// Does work only in sick mode. On each call it reprices the heal from the timer and refreshes
	/// the countdown. When the timer has gone, it treats the officer as healed: it fires
	/// EVENT_POPUPPANEL_CLICKOK with isDirect false, clears the sick flag, restores the avatar's
	/// state and fires EVENT_SICKOFFICERS_CLICK.
	/// </summary>
	public void Update()
	{
		if(isSickInfoScreen)
		{
			int healCost = 0;
			
			if(avatar != null)
			{
				if(avatar.m_ptrOfficerHealtimer != null)
				{
					healCost = RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)avatar.m_ptrOfficerHealtimer.GetTimeRemaining(),Const.k_Dilithium_Type.kInjuredOfficer);
				
					lbl_AvatarHeals.text = "HEALS IN "+avatar.m_ptrOfficerHealtimer.GetFormattedTimeRemaining().formattedTime;
				}
				else
				{
					//avatar is healed....

					Hashtable popupData = new Hashtable();
					popupData.Add("isDirect",false);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_POPUPPANEL_CLICKOK,popupData);
					
					avatar.SetAvatarAsSick(false);
					avatar.RestoreToPreviousState();
					
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICERS_CLICK);
				}
			}
			
			// Rewritten on every call, reading "0 DILITHIUM " once the timer is gone or when there
			// is no avatar.
			lbl_AvatarDilithium.text = healCost.ToString()+" DILITHIUM ";
		
		}
	}
	
	/// <summary>
	/// Only unregisters listeners. Stands, clones and the static state stay as they are unless the
	/// exit handlers clean them up first.
	/// </summary>
	public void Destroy()
	{	
		UnRegisterEvents();
	}
	
}
