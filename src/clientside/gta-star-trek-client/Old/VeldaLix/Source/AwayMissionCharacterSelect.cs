/*
 * Runs the crew selection room: eight rank panels show the assigned officers, and the player moves
 * officers between each panel's Inactive and Active buttons. When the selected count reaches the
 * length of the mission's rank-code list, energize is enabled. Selection lives in
 * m_OfficersSelected and six room slots. Selecting pauses an officer's story, timers and rings and
 * moves its avatar into the room; deselecting, exiting or beaming out resumes them. Touches arrive
 * as EVENT_FIRST and are routed by raycast to the click handlers. Exit and beam-out set m_bReset,
 * so OnDisable tears the room down and the next OnEnable rebuilds it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Registered with EventHandler as a listener. The select and back ids stay registered from Start
/// until OnDestroy. The touch and beam-out ids are registered only between the delayed
/// RegisterEvents call in OnEnable and UnRegisterEvents in OnDisable or OnDestroy.
/// </summary>
public class AwayMissionCharacterSelect : MonoBehaviour, IEventListener
{
    /// <summary>
    /// Maps each of the eight ranks to its panel under OfficerPanels. Every lookup of Text_Name,
    /// Officer02, Active, Inactive and AvatarStand goes through these panels. Click handlers find a
    /// rank by comparing a clicked button's parent with these values.
    /// </summary>
    Dictionary<EOfficerRank, GameObject> m_RankButton;

    /// <summary>
    /// Six room slots, each holding the avatar GameObject placed there or null when free. Rank
    /// officers take the first free slot from 1 to 6, the guest takes slot 4 only, and deselection
    /// clears whichever slot holds the officer's GameObject.
    /// </summary>
    GameObject m_Officer1;
    GameObject m_Officer2;
    GameObject m_Officer3;
    GameObject m_Officer4;
    GameObject m_Officer5;
    GameObject m_Officer6;

    /// <summary>
    /// Local positions of the six slots, copied in Start from the placeholder children Officer1 to
    /// Officer6 before those placeholders are destroyed; OnEnable does not capture them again.
    /// </summary>
    Vector3 m_Officer1Pos;
    Vector3 m_Officer2Pos;
    Vector3 m_Officer3Pos;
    Vector3 m_Officer4Pos;
    Vector3 m_Officer5Pos;
    Vector3 m_Officer6Pos;

    /// <summary>
    /// Parent under which selected avatars are placed, so its scale also scales every avatar inside
    /// it.
    /// </summary>
    GameObject m_OfficerRoot;
    /// <summary>
    /// Selected officers, each mapped to the flag passed to OnClickInActive. True marks an officer
    /// chosen by the mission's pre-assignment: OnClickActive refuses to deselect it and the info
    /// panel shows it as PRE-ASSIGNED. The number of keys is compared with
    /// m_PreAssignedOfficers.Length to cap selection and to enable energize.
    /// </summary>
    Dictionary<Avatar, bool> m_OfficersSelected;
    /// <summary>
    /// Officer codes from the current away mission; its Length is the number of officers the player
    /// must select. Entries longer than one character are pre-assigned, and a '-' in an entry marks
    /// a guest officer code rather than a rank code. Entries of one character or fewer are skipped
    /// but still count towards the required number.
    /// </summary>
    string[] m_PreAssignedOfficers;
    /// <summary>
    /// Both buttons are compared by reference in the raycast handler; the first child label of the
    /// energize button shows the ENERGIZE(selected/required) counter.
    /// </summary>
    GameObject m_ButtonEngage;
    GameObject m_ButtonExit;
    /// <summary>
    /// The guest panel. Its collider is matched by reference in the raycast handler, and it is
    /// passed as the target to OnClickActive and OnClickInActive to mean the guest instead of a
    /// rank officer.
    /// </summary>
    GameObject m_ButtonGuestStar;
    /// <summary>
    /// ReplaceIcon child, shown once a guest is selected and hidden again for a pre-assigned guest,
    /// because OnClickGuesStarReplace refuses to replace one.
    /// </summary>
    GameObject m_ButtonGuestStarReplace;
    /// <summary>
    /// Disabled while the ship tutorial runs, both in Start and at the end of OnEnable's rebuild,
    /// because the rebuild first turns it back on.
    /// </summary>
    UIScrollView m_ScrollingPanel;
    /// <summary>
    /// Set by OnClickExit and OnBeamOutFinish, and cleared in Start and in OnEnable's rebuild.
    /// While true, OnDisable destroys the stands and releases every selected officer, and the next
    /// OnEnable rebuilds the room. Further EVENT_AVATAR_BEAMED_OUT events are also ignored, so
    /// OnBeamOutFinish runs once until the room is rebuilt.
    /// </summary>
    bool m_bReset = false;
    /// <summary>
    /// Guest avatar, set by SetGuestStar or from a guest code in the pre-assignment list. While it
    /// is null, touching the guest panel with room left switches the UI to the StarBase state
    /// instead of selecting.
    /// </summary>
    Avatar m_SelectedGuestAvatar = null;

    /***************************************************/
    //-----OfficerInfo Panel with Character Selection

    GameObject m_ptrInfoPanel;
    UILabel m_lblTrainText;
    UILabel m_lblBuyText;
    UILabel m_lblCostDilithium;
    UILabel m_lblCostCommand;
    UILabel m_lblCostResearch;
    UILabel m_lblCostPower;
    GameObject m_ptrTraitsImposed;
    GameObject m_ptrTraitsRelaxed;
    GameObject m_ptrThirdTrait;
    GameObject m_ptrFourthTrait;
    UILabel m_lblLockedDescription;

    GameObject m_ptrBackButton;
    /// <summary>
    /// The info panel's Back and Assign buttons are shared. Their original onClick lists are kept
    /// here so that OnDisable and the EVENT_AWAYMISSION_SELECT and _BACK handlers can put them back
    /// after ShowOfficerInfoPanel swaps in its own lists.
    /// </summary>
    List<EventDelegate> m_BackButtonOriginalDelegates;

    GameObject m_ptrAssignButton;
    List<EventDelegate> m_AssignButtonOriginalDelegates;

    UILabel m_lblRank;
    UILabel m_lblCombatNumeric;
    UILabel m_lblDiplomacyNumeric;
    UILabel m_lblScienceNumeric;
    UILabel m_lblEngineeringNumeric;
    UILabel m_lblCharacterName;
    UILabel m_lblGender;
    UILabel m_lblPvPAbility;
    UILabel m_lblTraitOne;
    UILabel m_lblTraitTwo;
    UILabel m_lblTraitThree;
    UILabel m_lblTraitFour;
    UISprite m_DiplomacyBar;
    UISprite m_CombatBar;
    UISprite m_ScienceBar;
    UISprite m_EngineeringBar;

    /// <summary>
    /// Officer last opened in the info panel; EVENT_AWAYMISSION_SELECT toggles this officer's
    /// selection.
    /// </summary>
    Avatar m_SelectedAvatarForInfoScreen;

    GameObject m_ptrCostActivePanel;
    GameObject m_ptrCostInactivePanel;

    /// <summary>
    /// Left part of the officer info panel. avatarStaticVIP is a stand prefab built into it,
    /// destroyed and built again on each ShowOfficerInfoPanel call.
    /// </summary>
    GameObject m_OfficerImage;
    GameObject avatarStaticVIP;
    //---------------------------------------------------

    //Boolean
    bool   m_isEngaged = false;
    /// <summary>
    /// m_isEngaged is set by OnClickEngage and blocks every click handler until a reset OnEnable
    /// clears it. m_isGuestStarPreSelected marks a guest taken from the mission's list and blocks
    /// deselecting or replacing that guest.
    /// </summary>
    bool   m_isGuestStarPreSelected = false;
    /// <summary>
    /// Copy of the guest's avatar shown inside the guest panel; it is destroyed on deselection,
    /// before a new guest copy is made, and in a reset OnEnable.
    /// </summary>
    GameObject avatarStaticGuestStar;

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, while m_bReset is still false, so
    /// OnEnable's rebuild block is skipped and the room's first build happens here.
    /// </summary>
    void Start()
    {
        this.transform.FindChild("Room").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Exploration/Images/TransporterRoomBG");

        m_isEngaged = false;
        m_isGuestStarPreSelected = false;

        // Finds the shared info panel's labels and buttons and keeps the buttons' original click
        // lists; this has to happen before any info panel display can swap those lists.
        InitOfficerInfoPanel();

        m_ButtonGuestStar = this.transform.FindChild ("GuestAnimation").gameObject;
        // Puts the guest label's TextMesh on the UI sorting layer at order 2, so it draws above
        // sprites with a lower order on that layer.
        m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/Text-GuestStar").GetComponent<TextMesh>().renderer.sortingLayerName = "UI";
        m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/Text-GuestStar").GetComponent<TextMesh>().renderer.sortingOrder = 2;
        m_ButtonGuestStarReplace = m_ButtonGuestStar.transform.FindChild ("Panel/ReplaceIcon").gameObject;

        m_ScrollingPanel = this.transform.FindChild ("OfficerPanels").GetComponent<UIScrollView>();
        if(!MainDriver.g_bIsShipTutorialRunning)
        {
            m_ScrollingPanel.ResetPosition ();
        }//End If
        else
        {
            //Disable the scrolling panel
            m_ScrollingPanel.enabled = false;
        }//End Else

        m_RankButton = new Dictionary<EOfficerRank, GameObject> ();

        // With the iPad resolution flag set, the guest panel is rescaled and the eight rank panels
        // are squashed to 75% height. They are laid out left to right about 277 to 280 units
        // apart, from -260.6 for FirstOfficer to 1688.1 for Comm.
        if(ScreenResolution.g_bIsiPadResolution)
        {
            m_ButtonGuestStar.transform.localScale = new Vector3 ( 118.9f,  100.3f, 144.44f);
            m_ButtonGuestStar.transform.FindChild ("Panel/OTClipCam").transform.localPosition = new Vector3 ( -5.5f, ( 1.5f ), 0.0f );

            this.transform.FindChild ("OfficersBG").transform.localPosition = new Vector3 (31.39f, -187.1f, 0.0f);

            this.transform.FindChild ("OfficerPanels/FirstOfficer").transform.localScale 	= new Vector3 (1.0f, 0.75f, 1.0f);
            this.transform.FindChild ("OfficerPanels/Captain").transform.localScale 			= new Vector3 (1.0f, 0.75f, 1.0f);
            this.transform.FindChild ("OfficerPanels/Security").transform.localScale 			= new Vector3 (1.0f, 0.75f, 1.0f);
            this.transform.FindChild ("OfficerPanels/Medical").transform.localScale 			= new Vector3 (1.0f, 0.75f, 1.0f);
            this.transform.FindChild ("OfficerPanels/Engineer").transform.localScale 			= new Vector3 (1.0f, 0.75f, 1.0f);
            this.transform.FindChild ("OfficerPanels/Helmsman").transform.localScale 			= new Vector3 (1.0f, 0.75f, 1.0f);
            this.transform.FindChild ("OfficerPanels/Counselor").transform.localScale 		= new Vector3 (1.0f, 0.75f, 1.0f);
            this.transform.FindChild ("OfficerPanels/Comm").transform.localScale 				= new Vector3 (1.0f, 0.75f, 1.0f);

            this.transform.FindChild ("OfficerPanels/FirstOfficer").transform.localPosition 	= new Vector3(-260.6f, -51.5f, 0.0f);
            this.transform.FindChild ("OfficerPanels/Captain").transform.localPosition 		= new Vector3(16.0f, -51.5f, 0.0f);
            this.transform.FindChild ("OfficerPanels/Security").transform.localPosition 		= new Vector3(292.9f, -51.5f, 0.0f);
            this.transform.FindChild ("OfficerPanels/Medical").transform.localPosition 		= new Vector3(570.0f, -51.5f, 0.0f);
            this.transform.FindChild ("OfficerPanels/Engineer").transform.localPosition 		= new Vector3(847.2f, -51.5f, 0.0f);
            this.transform.FindChild ("OfficerPanels/Helmsman").transform.localPosition 		= new Vector3(1127.5f, -51.5f, 0.0f);
            this.transform.FindChild ("OfficerPanels/Counselor").transform.localPosition 		= new Vector3(1407.8f, -51.5f, 0.0f);
            this.transform.FindChild ("OfficerPanels/Comm").transform.localPosition 			= new Vector3(1688.1f, -51.5f, 0.0f);
        }

        // The loops below reach these eight keys by casting 0 to 7 to EOfficerRank. A cast that
        // gives a rank missing from this dictionary would throw KeyNotFoundException at the
        // indexer.
        m_RankButton.Add (EOfficerRank.firstofficer,  this.transform.FindChild ("OfficerPanels/FirstOfficer").gameObject);
        m_RankButton.Add (EOfficerRank.captain,		  this.transform.FindChild ("OfficerPanels/Captain").gameObject);
        m_RankButton.Add (EOfficerRank.security,	  this.transform.FindChild ("OfficerPanels/Security").gameObject);
        m_RankButton.Add (EOfficerRank.medical,		  this.transform.FindChild ("OfficerPanels/Medical").gameObject);
        m_RankButton.Add (EOfficerRank.engineer,	  this.transform.FindChild ("OfficerPanels/Engineer").gameObject);
        m_RankButton.Add (EOfficerRank.helmsman,	  this.transform.FindChild ("OfficerPanels/Helmsman").gameObject);
        m_RankButton.Add (EOfficerRank.counselor,	  this.transform.FindChild ("OfficerPanels/Counselor").gameObject);
        m_RankButton.Add (EOfficerRank.comm,		  this.transform.FindChild ("OfficerPanels/Comm").gameObject);

        // Labels each panel with its assigned officer's trimmed GameObject name; a rank with no
        // officer keeps the label text it already has.
        if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.firstofficer) != null) m_RankButton [EOfficerRank.firstofficer].transform.FindChild ("Text_Name").GetComponent<UILabel>().text = Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.firstofficer).GetAvatarGameObject().name);
        if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.captain) != null) m_RankButton [EOfficerRank.captain].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 		= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.captain).GetAvatarGameObject().name);
        if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.security) != null) m_RankButton [EOfficerRank.security].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 	= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.security).GetAvatarGameObject().name);
        if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.medical) != null) m_RankButton [EOfficerRank.medical].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 		= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.medical).GetAvatarGameObject().name);
        if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.engineer) != null) m_RankButton [EOfficerRank.engineer].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 	= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.engineer).GetAvatarGameObject().name);
        if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.helmsman) != null) m_RankButton [EOfficerRank.helmsman].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 	= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.helmsman).GetAvatarGameObject().name);
        if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.counselor) != null) m_RankButton [EOfficerRank.counselor].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 	= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.counselor).GetAvatarGameObject().name);
        if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.comm) != null) m_RankButton [EOfficerRank.comm].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 			= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.comm).GetAvatarGameObject().name);

        // Builds a standing figure for each assigned officer in its own panel, in rank order 0 to
        // 7.
        for (int i = 0; i < 8; ++i)
        {
            Avatar pAvatar = Avatar.GetAssignedOfficerAtRank((EOfficerRank)i);
            if (pAvatar == null) continue; // a rank with no officer has no one to choose

            // Each stand is a fresh instance of the stand prefab, named AvatarStand because
            // OnDisable searches for that name to destroy it.
            GameObject pStand = Instantiate ( Resources.Load<GameObject>("Avatars/Prefabs/OfficerMaleStand") ) as GameObject;
            pStand.name = "AvatarStand";
            //Change the layer of the officer avatar to reside on the UI
            MainDriver.GetSharedInstance().ChangeLayer(pStand.transform, LayerMask.NameToLayer("OTClip"));
            pStand.transform.parent = m_RankButton [(EOfficerRank)i].transform;

            // Selects the head frame from the officer's avatar code followed by "_1".
            pStand.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = pAvatar.GetOfficerInfo().avatarInfo.code + "_1";
            pStand.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();

            // Places the stand at the panel's Officer02 placeholder with z forced to -50. The
            // placeholder sprite is hidden further down, so only the stand shows.
            Vector3 m_RankPosition = m_RankButton [(EOfficerRank)i].transform.FindChild ("Officer02").transform.localPosition;
            m_RankPosition.z = -50;

            pStand.transform.localPosition = m_RankPosition;

            // Compares the screen aspect ratio with 4:3. For example, 1024 x 768 gives 1.3333334
            // and takes the _IPAD scale constant, while 1920 x 1080 gives about 1.78 and takes the
            // default scale.
            if(Mathf.Approximately(((float)Screen.width/(float)Screen.height), 1.3333334f))
            {
                pStand.transform.localScale = Const.AWAYMISSION_CHARACTER_SELECT_AVATAR_SCALE_IPAD;
            }//End If
            else
            {
                pStand.transform.localScale = Const.AWAYMISSION_CHARACTER_SELECT_AVATAR_SCALE;
            }//End Else

            pStand.SetActive (true);

            m_RankButton [(EOfficerRank)i].transform.FindChild ("Officer02").GetComponent<UISprite>().enabled = false;

            /***************************************************/
            //-----Set the Uniform Colour
            System.Collections.Hashtable GenerationCodeArray	= SessionManager.SharedInstance().RetrieveHUDDetailsValue();
            System.Collections.ArrayList gArrayGenerationCodes	= GenerationCodeArray["GenerationCodes"] as System.Collections.ArrayList;
            // Uses the officer's own generation string or, when that is empty, the session's
            // officersDressCode. That key indexes the entities table of the oc89 entity group, and
            // the code field of the entry found selects one of the switch cases below.
            string	szGeneration	= (pAvatar.GetOfficerInfo().officerGeneration == string.Empty) ? SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString() : pAvatar.GetOfficerInfo().officerGeneration;

            System.Collections.Hashtable gEntityGroup_OC89 = MainDriver.g_hashEntityGroups["oc89"] as System.Collections.Hashtable;
            System.Collections.Hashtable gEntities_OC89 = gEntityGroup_OC89["entities"] as System.Collections.Hashtable;
            System.Collections.Hashtable gArrayGenerationData	= gEntities_OC89[szGeneration] as System.Collections.Hashtable;

            // A code that matches none of the cases leaves the stand's uniform colours as the
            // prefab has them.
            string m_UniformCode = gArrayGenerationData["code"].ToString();
            Generation generationalData = new Generation( gArrayGenerationData );

            // Each case passes two sprite names, picking the first pair when the gender value is 0
            // and the second pair for any other value, plus two flags that differ per case; the
            // last two codes share one case.
            switch(m_UniformCode)
            {
                case "o882":
                {
                    //Set the color of the uniform
                    OfficerPanelInfo.SetUniformColour( generationalData, pStand, pAvatar.GetOfficerInfo(), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "officer" : "femaleofficer" ), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "officer_body" : "femaleofficer_body" ) , true, false );
                    break;
                }//End Case
                case "o932":
                {
                    //Set the color of the uniform
                    OfficerPanelInfo.SetUniformColour(	generationalData,	pStand,		pAvatar.GetOfficerInfo(), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "TNG_male" : "TNG_female" ), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "TNG_Male" : "TNG_Female" ), false, false );
                    break;
                }//End Case
                case "o1826":
                {
                    //Set the color of the uniform
                    OfficerPanelInfo.SetUniformColour(	generationalData,	pStand,		pAvatar.GetOfficerInfo(), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "WOK_male" : "WOK_female" ), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "WOK_Male" : "WOK_Female" ), false, false );
                    break;
                }//End Case
                case "o3187":
                case "o3925":
                {
                    //Set the color of the uniform
                    OfficerPanelInfo.SetUniformColour(	generationalData,	pStand,		pAvatar.GetOfficerInfo(), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "VOY_male" : "VOY_female" ), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "VOY_Male" : "VOY_Female" ), false, true );
                    break;
                }//End Case
            }//End Switch
        }//End For

        // The Officers root is scaled by the resolution flag before the slot positions are read.
        // Those are local positions, so this scale does not change them.
        m_OfficerRoot = this.transform.FindChild ("Officers").gameObject;
        if(ScreenResolution.g_bIsiPadResolution)
        {
            m_OfficerRoot.transform.localScale				= Const.AVATAR_GLOW_SCALE_IPAD;
        }//End If
        else
        {
            m_OfficerRoot.transform.localScale				= Vector3.one;
        }//End Else

        Transform officer01 = m_OfficerRoot.transform.FindChild ("Officer1");
        Transform officer02 = m_OfficerRoot.transform.FindChild ("Officer2");
        Transform officer03 = m_OfficerRoot.transform.FindChild ("Officer3");
        Transform officer04 = m_OfficerRoot.transform.FindChild ("Officer4");
        Transform officer05 = m_OfficerRoot.transform.FindChild ("Officer5");
        Transform officer06 = m_OfficerRoot.transform.FindChild ("Officer6");

        // Only the positions of the six placeholders are kept; the placeholders themselves are
        // destroyed, which Unity carries out at the end of the frame.
        m_Officer1Pos = officer01.localPosition;
        m_Officer2Pos = officer02.localPosition;
        m_Officer3Pos = officer03.localPosition;
        m_Officer4Pos = officer04.localPosition;
        m_Officer5Pos = officer05.localPosition;
        m_Officer6Pos = officer06.localPosition;

        Destroy (officer01.gameObject);
        Destroy (officer02.gameObject);
        Destroy (officer03.gameObject);
        Destroy (officer04.gameObject);
        Destroy (officer05.gameObject);
        Destroy (officer06.gameObject);

        // The required count is the length of this array, including any entries the pre-assignment
        // loop below skips.
        m_PreAssignedOfficers = AwayMissionControl.SharedInstance().GetCurrentAwayMission().GetAwayMissionInfo().officersRankCodes;
        // The dictionary is created only here; OnDisable clears it rather than replacing it.
        m_OfficersSelected = new Dictionary<Avatar, bool>();

        m_ButtonEngage = this.transform.FindChild ("BottomAnchor/btn_Accept").gameObject;
        m_ButtonExit   = this.transform.FindChild ("BottomAnchor/btn_Reject").gameObject;

        // Energize starts disabled; only OnClickInActive turns it on, once the selected count
        // reaches the required count.
        SetEngageButtonActive (false);

        m_ButtonGuestStarReplace.SetActive (false);

        // pre-assan officers
        foreach(string off in m_PreAssignedOfficers)
        {
            // A code without '-' is a rank code: its officer's story is paused, its icons, quick
            // task timer and loader ring are hidden, and it is then selected with the flag true so
            // the player cannot deselect it. A code with '-' is a guest officer code and is
            // selected through the guest panel.
            if (off.Length > 1) {
                if (!off.Contains ("-")) {
                    // A rank code with no assigned officer is passed over, leaving that required
                    // place for the player to fill.
                    Avatar avatar = Avatar.GetAssignedOfficerAtRank (off);
                    if (avatar != null) {
                        for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++) {
                            if (OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_officerAvatar == avatar) {
                                if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon != null)
                                    OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_LoadingIcon.SetActive (false);
                                if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon != null)
                                    OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_NotificationIcon.SetActive (false);
                                OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].PauseStory ();
                            }
                        }
                        if (avatar.GetQuickTaskRingTimer () != null)
                            avatar.GetQuickTaskRingTimer ().PauseTimer ();
                        if (avatar.GetLoaderRing () != null)
                            avatar.GetLoaderRing ().SetActive (false);

                        // Passes the rank panel's Inactive button, so OnClickInActive finds the
                        // rank from the button's parent exactly as it does for a touch.
                        OnClickInActive (m_RankButton [avatar.GetOfficerRank ()].transform.FindChild ("Inactive").gameObject, true);
                    }   

                } else {
                    // If no avatar matches the code, OnClickGuestStar finds no guest; while there
                    // is room left it then switches the UI to the StarBase state instead of
                    // selecting. During the tutorial OnClickGuestStar returns at once.
                    m_SelectedGuestAvatar = Avatar.GetAvatarByOfficerCode(off);
                    m_isGuestStarPreSelected = true;
                    // The guest is added with the flag false, so m_isGuestStarPreSelected, not the
                    // dictionary flag, is what locks it. The replace icon that OnClickInActive
                    // just showed is hidden again because a pre-selected guest cannot be replaced.
                    OnClickGuestStar ();
                    m_ButtonGuestStarReplace.SetActive (false);
                }
            }
        }
        // Leaves the reset flag clear, so the next OnDisable only unloads the room texture and
        // unregisters the touch events. The two listeners added next are removed only in
        // OnDestroy, unlike the touch and beam-out listeners, which follow enable and disable.
        m_bReset = false;

        //Add listener
        EventHandler.SharedInstance().AddListener( EventId.EVENT_AWAYMISSION_SELECT, this);
        EventHandler.SharedInstance().AddListener( EventId.EVENT_AWAYMISSION_SELECT_BACK, this);
    }

    /// <summary>
    /// Caches the shared character info panel under the NGUI camera's Anchor: trait, cost, stat and
    /// bar widgets plus the Back and Assign buttons. The onClick lists captured here must be taken
    /// before ShowOfficerInfoPanel first replaces them; otherwise the restore steps would put back
    /// this screen's own lists.
    /// </summary>
    void InitOfficerInfoPanel()
    {
        m_ptrInfoPanel = UIController.camera_nui.transform.FindChild("Anchor/CharacterInfoPanel").gameObject;

        /***************************************************/
        //-----Assign the buttons
        m_lblBuyText = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBAssign_Pannel/Text_Assign").GetComponent<UILabel>();

        m_ptrTraitsImposed = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Imposing").gameObject;
        m_ptrTraitsRelaxed = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Relaxed").gameObject;
        m_ptrThirdTrait = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Third").gameObject;
        m_ptrFourthTrait = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Fourth").gameObject;
        m_lblLockedDescription = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_LockedDescription").GetComponent<UILabel>();

        m_ptrBackButton = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBBack_Pannel").gameObject;
        m_BackButtonOriginalDelegates = m_ptrBackButton.GetComponent<UIButton>().onClick;

        m_ptrAssignButton = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBAssign_Pannel").gameObject;
        m_AssignButtonOriginalDelegates = m_ptrAssignButton.GetComponent<UIButton>().onClick;

        m_lblCostCommand = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel/BottomPannel_01a/Numeric").GetComponent<UILabel>();
        m_lblCostResearch = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel/BottomPannel_01b/Numeric").GetComponent<UILabel>();
        m_lblCostPower = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel/BottomPannel_01c/Numeric").GetComponent<UILabel>();
        m_lblCostDilithium = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel/BottomPannel_01d/Numeric").GetComponent<UILabel>();

        m_ptrCostActivePanel = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel").gameObject;
        m_ptrCostInactivePanel = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBEmpty_Pannel").gameObject;

        //-----Assign the labels
        m_lblRank = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Captain").GetComponent<UILabel>();
        m_lblCombatNumeric = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Combat/Numeric_42").GetComponent<UILabel>();
        m_lblDiplomacyNumeric = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Diplomacy/Numeric_48").GetComponent<UILabel>();
        m_lblScienceNumeric = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Science/Numeric_25").GetComponent<UILabel>();
        m_lblEngineeringNumeric = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Engineering/Numeric_27").GetComponent<UILabel>();
        m_lblCharacterName = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/Text_CharacterName").GetComponent<UILabel>();
        m_lblGender = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_HumanMale").GetComponent<UILabel>();
        m_lblPvPAbility = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_PvPAbility").GetComponent<UILabel>();

        //-----Assign the bar
        m_DiplomacyBar = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Diplomacy/DiplomacyBar_Color").GetComponent<UISprite>();
        m_CombatBar = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Combat/CombatBar_Color").GetComponent<UISprite>();
        m_ScienceBar = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Science/ScienceBar_Color").GetComponent<UISprite>();
        m_EngineeringBar = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Engineering/EngineeringBar_Color").GetComponent<UISprite>();

        if(ScreenResolution.g_bIsiPadResolution)
        {
            m_lblLockedDescription.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
        }
    }

    /// <summary>
    /// The rebuild block runs only when the screen is enabled again after OnClickExit or
    /// OnBeamOutFinish set m_bReset and OnDisable tore the room down. The tutorial step, device
    /// back delegate and delayed touch registration at the end run on every enable.
    /// </summary>
    void OnEnable()
    {
        if(m_bReset)
        {
            // The guest copy from the last visit is destroyed and the guest panel returned to its
            // empty look: placeholder shown, default background colour and GUEST STAR text.
            if (avatarStaticGuestStar != null) {
                Destroy (avatarStaticGuestStar);
                avatarStaticGuestStar = null;
            }

            // OnDisable unloaded this texture and, on reset, set the sprite to null, so the sprite
            // is loaded again here.
            this.transform.FindChild("Room").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Exploration/Images/TransporterRoomBG");

            m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/GuestOfficer").GetComponent<UISprite>().enabled = true;
            m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/RightBoxBG").GetComponent<UISprite>().color = new Color32 (104, 101,  12, 255);
            m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/Text-GuestStar").GetComponent<TextMesh>().text = "GUEST STAR";

            //Reset the flag
            m_isEngaged = false;
            m_isGuestStarPreSelected = false;

            //Reset the engage button
            if(!MainDriver.g_bIsShipTutorialRunning)
            {
                //Make the buttons active again
                if(m_ButtonExit == null)
                    m_ButtonExit = this.transform.FindChild ("BottomAnchor/btn_Reject").gameObject;

                //Disable the collider
                m_ButtonExit.collider.enabled = true;
            }//End If

            m_bReset = false;
            // Clears the guest, so a guest from the mission list is set again only by the
            // pre-assignment loop below.
            if (m_SelectedGuestAvatar != null)
                m_SelectedGuestAvatar = null;
            // The scroll view is switched on and reset here, then switched off again at the end of
            // this block if the tutorial is running.
            m_ScrollingPanel.enabled = true;
            m_ScrollingPanel.ResetPosition ();

            m_ButtonGuestStarReplace.SetActive (false);

            // Rebuilds the panel names and stands as Start does, since OnDisable destroyed every
            // AvatarStand; m_RankButton is null only if Start never ran.
            if(m_RankButton != null)
            {
                if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.firstofficer) != null) m_RankButton [EOfficerRank.firstofficer].transform.FindChild ("Text_Name").GetComponent<UILabel>().text = Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.firstofficer).GetAvatarGameObject().name);
                if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.captain) != null) m_RankButton [EOfficerRank.captain].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 		= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.captain).GetAvatarGameObject().name);
                if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.security) != null) m_RankButton [EOfficerRank.security].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 	= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.security).GetAvatarGameObject().name);
                if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.medical) != null) m_RankButton [EOfficerRank.medical].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 		= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.medical).GetAvatarGameObject().name);
                if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.engineer) != null) m_RankButton [EOfficerRank.engineer].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 	= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.engineer).GetAvatarGameObject().name);
                if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.helmsman) != null) m_RankButton [EOfficerRank.helmsman].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 	= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.helmsman).GetAvatarGameObject().name);
                if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.counselor) != null) m_RankButton [EOfficerRank.counselor].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 	= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.counselor).GetAvatarGameObject().name);
                if (Avatar.GetAssignedOfficerAtRank (EOfficerRank.comm) != null) m_RankButton [EOfficerRank.comm].transform.FindChild ("Text_Name").GetComponent<UILabel>().text 		= Avatar.trimOfficerName(Avatar.GetAssignedOfficerAtRank (EOfficerRank.comm).GetAvatarGameObject().name);

                // Same per-rank stand construction as in Start, including the 4:3 scale choice and
                // the uniform lookup, so a change to one copy needs the same change in the other.
                for (int i = 0; i < 8; ++i)
                {
                    Avatar pAvatar = Avatar.GetAssignedOfficerAtRank((EOfficerRank)i);
                    if (pAvatar == null) continue; // a rank with no officer has no one to choose

                    GameObject pStand = Instantiate ( Resources.Load<GameObject>("Avatars/Prefabs/OfficerMaleStand") ) as GameObject;
                    pStand.name = "AvatarStand";
                    //Change the layer of the officer avatar to reside on the UI
                    MainDriver.GetSharedInstance().ChangeLayer(pStand.transform, LayerMask.NameToLayer("OTClip"));
                    pStand.transform.parent = m_RankButton [(EOfficerRank)i].transform;

                    pStand.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = pAvatar.GetOfficerInfo().avatarInfo.code + "_1";
                    pStand.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();

                    Vector3 m_RankPosition = m_RankButton [(EOfficerRank)i].transform.FindChild ("Officer02").transform.localPosition;
                    m_RankPosition.z = -50;

                    pStand.transform.localPosition = m_RankPosition;

                    if(Mathf.Approximately(((float)Screen.width/(float)Screen.height), 1.3333334f))
                    {
                        pStand.transform.localScale = Const.AWAYMISSION_CHARACTER_SELECT_AVATAR_SCALE_IPAD;
                    }//End If
                    else
                    {
                        pStand.transform.localScale = Const.AWAYMISSION_CHARACTER_SELECT_AVATAR_SCALE;
                    }//End Else

                    pStand.SetActive (true);

                    m_RankButton [(EOfficerRank)i].transform.FindChild ("Officer02").GetComponent<UISprite>().enabled = false;

                    /***************************************************/
                    //-----Set the Uniform Colour
                    System.Collections.Hashtable GenerationCodeArray	= SessionManager.SharedInstance().RetrieveHUDDetailsValue();
                    System.Collections.ArrayList gArrayGenerationCodes	= GenerationCodeArray["GenerationCodes"] as System.Collections.ArrayList;
                    string	szGeneration	= (pAvatar.GetOfficerInfo().officerGeneration == string.Empty) ? SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString() : pAvatar.GetOfficerInfo().officerGeneration;

                    System.Collections.Hashtable gEntityGroup_OC89 = MainDriver.g_hashEntityGroups["oc89"] as System.Collections.Hashtable;
                    System.Collections.Hashtable gEntities_OC89 = gEntityGroup_OC89["entities"] as System.Collections.Hashtable;
                    System.Collections.Hashtable gArrayGenerationData	= gEntities_OC89[szGeneration] as System.Collections.Hashtable;

                    string m_UniformCode = gArrayGenerationData["code"].ToString();
                    Generation generationalData = new Generation( gArrayGenerationData );

                    switch(m_UniformCode)
                    {
                        case "o882":
                        {
                            //Set the color of the uniform
                            OfficerPanelInfo.SetUniformColour( generationalData, pStand, pAvatar.GetOfficerInfo(), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "officer" : "femaleofficer" ), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "officer_body" : "femaleofficer_body" ) , true, false );
                            break;
                        }//End Case
                        case "o932":
                        {
                            //Set the color of the uniform
                            OfficerPanelInfo.SetUniformColour(	generationalData,	pStand,		pAvatar.GetOfficerInfo(), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "TNG_male" : "TNG_female" ), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "TNG_Male" : "TNG_Female" ), false, false );
                            break;
                        }//End Case
                        case "o1826":
                        {
                            //Set the color of the uniform
                            OfficerPanelInfo.SetUniformColour(	generationalData,	pStand,		pAvatar.GetOfficerInfo(), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "WOK_male" : "WOK_female" ), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "WOK_Male" : "WOK_Female" ), false, false );
                            break;
                        }//End Case
                        case "o3187":
                        case "o3925":
                        {
                            //Set the color of the uniform
                            OfficerPanelInfo.SetUniformColour(	generationalData,	pStand,		pAvatar.GetOfficerInfo(), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "VOY_male" : "VOY_female" ), ( ( (int)pAvatar.GetOfficerInfo().gender == 0 ) ? "VOY_Male" : "VOY_Female" ), false, true );
                            break;
                        }//End Case
                    }//End Switch
                }//End For

                // Reads the rank codes again, so the required count and pre-assignments follow the
                // current mission after a reset. m_OfficersSelected was emptied by OnDisable, so
                // every pre-assigned officer is added afresh.
                m_PreAssignedOfficers = AwayMissionControl.SharedInstance().GetCurrentAwayMissionInfo().officersRankCodes;
                foreach(string off in m_PreAssignedOfficers)
                {
                    if (off.Length > 1) {
                        if (!off.Contains ("-")) {
                            Avatar avatar = Avatar.GetAssignedOfficerAtRank (off);
                            if (avatar != null) {
                                for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++) {
                                    if (OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_officerAvatar == avatar) {
                                        if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon != null)
                                            OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_LoadingIcon.SetActive (false);
                                        if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon != null)
                                            OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_NotificationIcon.SetActive (false);
                                        OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].PauseStory ();
                                    }
                                }
                                if (avatar.GetQuickTaskRingTimer () != null)
                                    avatar.GetQuickTaskRingTimer ().PauseTimer ();
                                if (avatar.GetLoaderRing () != null)
                                    avatar.GetLoaderRing ().SetActive (false);


                                // Selects with the flag true, locking the officer as pre-assigned,
                                // as in Start.
                                OnClickInActive (m_RankButton [avatar.GetOfficerRank ()].transform.FindChild ("Inactive").gameObject, true);
                            }   
                        } else {
                            // As in Start, a guest code selects through the guest panel and then
                            // hides the replace icon.
                            m_SelectedGuestAvatar = Avatar.GetAvatarByOfficerCode(off);
                            m_isGuestStarPreSelected = true;
                            OnClickGuestStar ();
                            m_ButtonGuestStarReplace.SetActive (false);
                        }
                    }
                }
            }

            // Switches the scroll view off again during the tutorial, because the rebuild above
            // turned it on.
            if(MainDriver.g_bIsShipTutorialRunning)
            {
                this.transform.FindChild("OfficerPanels").GetComponent<UIScrollView>().enabled = false;
            }//End If
        }//End If

        //If tutorial, send event
        if(MainDriver.g_bIsShipTutorialRunning)
        {
            // During the ship tutorial, every enable advances the tutorial by one step.
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
        }//End If

        // Adds an OnClickExit delegate to the UI controller's device back-button delegates on
        // every enable.
        EventDelegate pDelegate		= new EventDelegate(this, "OnClickExit");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate( pDelegate );
        // The touch and beam-out listeners are added 0.5 s later, by name through Invoke; touches
        // during that half second are not routed by this screen.
        Invoke ("RegisterEvents", 0.5f);
    }
    /// <summary>
    /// Every disable unloads the room texture and drops the touch and beam-out listeners. Only
    /// after a reset is the room torn down: stands destroyed, panels set back to Inactive, each
    /// selected officer's timers, loader ring and previous state restored, the selection emptied,
    /// the info panel's buttons given their original lists, and all six slots freed.
    /// </summary>
    void OnDisable()
    {   //Removing the sprite to stop the ios crash when viewing images in the gallery
        // The texture is reached through the UI controller's reference to this panel; OnEnable
        // loads the sprite again only in its reset block.
        Resources.UnloadAsset(UIController.GetSharedInstance().m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("Room").GetComponent<SpriteRenderer>().sprite.texture);

        if( m_bReset )
        {
            this.transform.FindChild("Room").GetComponent<SpriteRenderer>().sprite = null;

            /***************************************************/
            //-----Destroy the officer avatar sprites
            for (int i = 0; i < 8; ++i)
            {
                // FindChild returns the first child named AvatarStand, and each build adds at most
                // one per panel, so one lookup per rank removes it.
                Transform pAvatar = m_RankButton [(EOfficerRank)i].transform.FindChild("AvatarStand");

                if(pAvatar != null)
                    Destroy(pAvatar.gameObject);
            }//End For

            SetEngageButtonActive (false);

            // Hides every Active button and shows every Inactive one, colliders included, so the
            // panels can only be selected until the next selection swaps a button.
            foreach(EOfficerRank inactiveButton in m_RankButton.Keys)
            {
                GameObject button = m_RankButton[inactiveButton].transform.FindChild ("Active").gameObject;
                button.GetComponent<UISprite>().enabled = false;
                button.GetComponent<BoxCollider>().enabled = false;

                button = m_RankButton[inactiveButton].transform.FindChild ("Inactive").gameObject;
                button.GetComponent<UISprite>().enabled = true;
                button.GetComponent<BoxCollider>().enabled = true;
            }

            // OnClickExit already resumed stories, quick task timers and loader rings. This pass
            // repeats the timer and ring steps and then restores each officer's previous state,
            // which OnClickExit does not do.
            foreach (Avatar officer in m_OfficersSelected.Keys)
            {
                if (officer.GetQuickTaskRingTimer () != null)
                    officer.GetQuickTaskRingTimer ().ResumeTimer (true);
                if(officer.GetLoaderRing() != null)
                    officer.GetLoaderRing().SetActive (true);

                officer.RestoreToPreviousState();
                officer.ResumeTimer();
            }

            // Cleared after the loop, because changing a Dictionary while its keys are being
            // enumerated throws InvalidOperationException.
            m_OfficersSelected.Clear();
            // The info panel's buttons get back the click lists captured in InitOfficerInfoPanel,
            // undoing any swap ShowOfficerInfoPanel left in place.
            m_ptrAssignButton.GetComponent<UIButton>().onClick = m_AssignButtonOriginalDelegates;
            m_ptrBackButton.GetComponent<UIButton>().onClick = m_BackButtonOriginalDelegates;

            //-----Restore the avatar positions
            m_Officer1 = null;
            m_Officer2 = null;
            m_Officer3 = null;
            m_Officer4 = null;
            m_Officer5 = null;
            m_Officer6 = null;
        }//End If

        // Runs whether or not a reset took place, pairing with the delayed RegisterEvents from
        // OnEnable.
        UnRegisterEvents();

    }//End OnDisable

    /// <summary>
    /// Unity calls OnDisable before OnDestroy on an active object, so the touch pair is usually
    /// removed already. The select and back listeners added in Start are removed only here.
    /// </summary>
    public void OnDestroy()
    {
        UnRegisterEvents ();

        EventHandler.SharedInstance().RemoveListener( EventId.EVENT_AWAYMISSION_SELECT, this);
        EventHandler.SharedInstance().RemoveListener( EventId.EVENT_AWAYMISSION_SELECT_BACK, this);
    }   //End OnDestroy

    /// <summary>
    /// Deselects the officer behind a touched Active button, or the guest when the target is the
    /// guest panel. It resumes the officer's story, icons, quick task timer and loader ring,
    /// removes it from the selection and its slot, and restores its saved state and timer. Energize
    /// is disabled because the count now falls below the requirement. Pre-assigned officers and a
    /// pre-selected guest stay selected; nothing happens during the tutorial or after energize.
    /// </summary>
    public void OnClickActive(GameObject target)
    {
        if(MainDriver.g_bIsShipTutorialRunning || m_isEngaged)
            return;

        if (target == m_ButtonGuestStar)
        {
            // The guest is read through the dictionary indexer, not ContainsKey, so the guest has
            // to be selected when this path runs. OnClickGuestStar and OnClickGuesStarReplace call
            // it only after ContainsKey succeeds.
            Avatar av = m_SelectedGuestAvatar;

            // Check if it is a preassigned VIP...
            if (m_OfficersSelected[av] == true || m_isGuestStarPreSelected)
                return;

            //Play the sound
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_OfficerDeselectSound, 1.0f);

            // Every story entry whose avatar is this officer gets its icons shown and is resumed,
            // mirroring the pause done on selection.
            for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
            {
                if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_officerAvatar == av) {
                    if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon != null)
                        OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_LoadingIcon.SetActive (true);
                    if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon != null)
                        OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_NotificationIcon.SetActive (true);
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].ResumeStory ();
                }
            }
            if (av.GetQuickTaskRingTimer () != null)
                av.GetQuickTaskRingTimer ().ResumeTimer (true);
            if(av.GetLoaderRing() != null)
                av.GetLoaderRing().SetActive (true);

            // Remove from selected officers
            m_OfficersSelected.Remove(av);
            // Clears only the slot holding this officer's GameObject; the other slots keep their
            // avatars, and a later selection takes the lowest free slot.
            if(m_Officer1 == av.GetAvatarGameObject() )
            {
                m_Officer1 = null;
            }//End If
            else if(m_Officer2 == av.GetAvatarGameObject() )
            {
                m_Officer2 = null;
            }//End If
            else if(m_Officer3 == av.GetAvatarGameObject() )
            {
                m_Officer3 = null;
            }//End If
            else if(m_Officer4 == av.GetAvatarGameObject() )
            {
                m_Officer4 = null;
            }//End If
            else if(m_Officer5 == av.GetAvatarGameObject() )
            {
                m_Officer5 = null;
            }//End If
            else if(m_Officer6 == av.GetAvatarGameObject() )
            {
                m_Officer6 = null;
            }//End If

            av.RestoreToPreviousState();
            av.ResumeTimer();
            SetEngageButtonActive (false);

            // tick icon
            m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/GuestOfficer").GetComponent<UISprite>().enabled = true;
            // Returns the guest panel to the look OnEnable gives it: placeholder shown, default
            // background colour and GUEST STAR text.
            m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/RightBoxBG").GetComponent<UISprite>().color = new Color32 (104, 101,  12, 255);
            m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/Text-GuestStar").GetComponent<TextMesh>().text = "GUEST STAR";

            // Destroys only the copy shown in the panel; the live guest avatar is kept and can be
            // selected again.
            if (av != null) {
                if (avatarStaticGuestStar != null) {
                    Destroy (avatarStaticGuestStar);
                    avatarStaticGuestStar = null;
                }
            }
            // This return skips the counter labels at the end of the method.
            return;
        }

        // Finds the rank whose panel is the touched button's parent; a panel's Active and Inactive
        // buttons share that parent.
        foreach(EOfficerRank rank in m_RankButton.Keys)
        {
            if(m_RankButton[rank] == target.transform.parent.gameObject)
            {
                EOfficerRank eRank = rank;
                Avatar officer = Avatar.GetAssignedOfficerAtRank(eRank);
                // An officer selected with the flag true is pre-assigned. Breaking here leaves it
                // selected, but the counters below are still refreshed.
                if (m_OfficersSelected.ContainsKey (officer) && m_OfficersSelected [officer] == true)
                    break;

                //Play the sound
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_OfficerDeselectSound, 1.0f);

                for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
                {
                    if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_officerAvatar == officer) {
                        if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon != null)
                            OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_LoadingIcon.SetActive (true);
                        if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon != null)
                            OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_NotificationIcon.SetActive (true);
                        OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].ResumeStory ();
                    }
                }
                if (officer.GetQuickTaskRingTimer () != null)
                    officer.GetQuickTaskRingTimer ().ResumeTimer (true);
                if(officer.GetLoaderRing() != null)
                    officer.GetLoaderRing().SetActive (true);

                // Remove from selected officers
                m_OfficersSelected.Remove(officer);
                // Example: with slots 1 to 3 filled, deselecting the officer in slot 2 frees it,
                // and the next rank officer selected goes to slot 2 while slots 1 and 3 keep
                // theirs.
                if(m_Officer1 == officer.GetAvatarGameObject() )
                {
                    m_Officer1 = null;
                }//End If
                else if(m_Officer2 == officer.GetAvatarGameObject() )
                {
                    m_Officer2 = null;
                }//End If
                else if(m_Officer3 == officer.GetAvatarGameObject() )
                {
                    m_Officer3 = null;
                }//End If
                else if(m_Officer4 == officer.GetAvatarGameObject() )
                {
                    m_Officer4 = null;
                }//End If
                else if(m_Officer5 == officer.GetAvatarGameObject() )
                {
                    m_Officer5 = null;
                }//End If
                else if(m_Officer6 == officer.GetAvatarGameObject() )
                {
                    m_Officer6 = null;
                }//End If

                officer.RestoreToPreviousState();
                officer.ResumeTimer();
                SetEngageButtonActive (false);
                // Swaps the panel back: the touched Active button loses its sprite and collider
                // and the Inactive button gains both, so the next touch on this panel selects
                // again.
                target.GetComponent<UISprite>().enabled = false;
                target.GetComponent<BoxCollider>().enabled = false;
                GameObject button = m_RankButton[rank].transform.FindChild ("Inactive").gameObject;
                button.GetComponent<UISprite>().enabled = true;
                button.GetComponent<BoxCollider>().enabled = true;

                break;
            }
        }

        // Example: with 2 of 4 required officers chosen, the texts read ENERGIZE(2/4) on the
        // energize button and SELECTED OFFICERS:(2/4) on the guest panel.
        m_ButtonEngage.transform.GetChild(0).GetComponent<UILabel>().text
            = "ENERGIZE(" + m_OfficersSelected.Count + "/" + m_PreAssignedOfficers.Length + ")";
        m_ButtonGuestStar.transform.FindChild ("Panel/OfficerPanelBorder/Panel01/Text-SelectedOfficers").GetComponent<UILabel>().text
            = "SELECTED OFFICERS:(" + m_OfficersSelected.Count + "/" + m_PreAssignedOfficers.Length + ")";
    }

    /// <summary>
    /// Selects the officer behind a touched Inactive button, or the guest when the target is the
    /// guest panel, but only while fewer than the required number are selected. modifiable becomes
    /// the officer's dictionary value, and true locks the officer against deselection. Selection
    /// pauses the officer's story and timers, saves its state, moves its live avatar into a room
    /// slot at three times unit scale, and enables energize once the count reaches the requirement.
    /// </summary>
    public void OnClickInActive(GameObject target, bool modifiable = false)
    {
        if(m_isEngaged)
            return;

        // Example: with 3 required and 3 selected, a touch does nothing; with 2 selected it
        // proceeds, and that third selection turns energize on.
        if(m_OfficersSelected.Count < m_PreAssignedOfficers.Length)
        {
            if(target == m_ButtonGuestStar)
            {
                Avatar av = m_SelectedGuestAvatar;

                // With no guest set, nothing is selected and the count stays below the
                // requirement, so energize stays off.
                if (av != null) {
                    m_ButtonGuestStarReplace.SetActive (true);
                    SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_OfficerSelectSound, 1.0f);

                    for (int i = 0; i < OfficerStoryControl.SharedInstance ().m_pszOfficerStories.Count; i++) {
                        if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_officerAvatar == av) {
                            if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon != null)
                                OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon.SetActive (false);
                            if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon != null)
                                OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon.SetActive (false);
                            OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].PauseStory ();
                        }
                    }
                    if (av.GetQuickTaskRingTimer () != null)
                        av.GetQuickTaskRingTimer ().PauseTimer ();
                    if (av.GetLoaderRing () != null)
                        av.GetLoaderRing ().SetActive (false);

                    // Dictionary.Add throws if the avatar is already a key, so only an unselected
                    // guest may reach here; OnClickGuestStar sends a selected guest to
                    // OnClickActive instead.
                    m_OfficersSelected.Add (av, modifiable);
                    // The state is saved before the timer, activity, layer and state are changed,
                    // so the later RestoreToPreviousState calls have a saved state to go back to.
                    av.SaveStateToHolder ();
                    av.ClearTimer ();
                    av.SetActive (false);
                    // Moves the avatar onto the NGUI layer, the only layer the touch raycast
                    // tests.
                    av.ChangeAvatarLayer (av.GetAvatarGameObject ().transform, LayerMask.NameToLayer ("NGUI"));
                    av.SetState (E_AVATAR_STATES.STATE_INACTIVE);
                    GameObject gAvatar = av.GetAvatarGameObject ();
                    gAvatar.SetActive (true);
                    gAvatar.transform.parent = m_OfficerRoot.transform;
                    // The guest is placed only in slot 4. If that slot is taken, no slot records
                    // it and its local position is left unchanged.
                    if (m_Officer4 == null) {
                        gAvatar.transform.localPosition = m_Officer4Pos;
                        m_Officer4 = gAvatar;
                    }

                    // Selected avatars are shown at three times unit scale.
                    gAvatar.transform.localScale = Vector3.one * 3.0f;

                    // copy avatar to guest star object
                    GameObject rBox = m_ButtonGuestStar.transform.FindChild ("Panel/RightBox").gameObject;
                    GameObject rBoxBG = m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/RightBoxBG").gameObject;
                    GameObject rBoxTX = m_ButtonGuestStar.transform.FindChild ("Panel/RightBox/Text-GuestStar").gameObject;

                    av.SaveStateToHolder ();
                    av.ChangeAvatarLayer (av.GetAvatarGameObject().transform, LayerMask.NameToLayer ("NGUI"));
                    if (av != null) {
                        av.SetState (E_AVATAR_STATES.STATE_INACTIVE);
                        if (avatarStaticGuestStar != null) {
                            Destroy (avatarStaticGuestStar);
                            avatarStaticGuestStar = null;
                        }
                              
                        // The panel portrait is a clone of the live avatar, made after the avatar
                        // was moved to the NGUI layer. The clone's first child mesh renderer is
                        // then put on the UI sorting layer.
                        avatarStaticGuestStar = Instantiate (av.GetAvatarGameObject ()) as GameObject;
                        avatarStaticGuestStar.name = "AvatarImage";
                        avatarStaticGuestStar.transform.GetChild(0).GetComponent<MeshRenderer>().sortingLayerName = "UI";
                        avatarStaticGuestStar.SetActive (true);

                        // The clone loses its quick task loader and notification icon children and
                        // its collider. The portrait therefore shows neither icon, and the
                        // NGUI-layer raycast in Event_Handler_Callback cannot hit it.
                        Transform qt = avatarStaticGuestStar.transform.FindChild ("QuickTaskLoader");
                        Transform ni = avatarStaticGuestStar.transform.FindChild ("NotificationIcon");
                        if (qt != null)
                            Destroy (qt.gameObject);
                        if (ni != null)
                            Destroy (ni.gameObject);

                        Destroy (avatarStaticGuestStar.collider);

                        avatarStaticGuestStar.transform.parent = rBox.transform;
                        // The portrait takes the GuestOfficer placeholder's position and the
                        // placeholder sprite is hidden; deselection and OnEnable show the
                        // placeholder again.
                        avatarStaticGuestStar.transform.localPosition = rBox.transform.FindChild ("GuestOfficer").transform.localPosition;
                        rBox.transform.FindChild ("GuestOfficer").GetComponent<UISprite>().enabled = false;
                        avatarStaticGuestStar.transform.localScale = new Vector3 (3.0f, 3.0f, 3.0f);

                        // The background changes from the default colour used on deselection to
                        // the selected colour, and the text shows the guest's trimmed name.
                        rBoxBG.GetComponent<UISprite>().color = new Color32 (93, 184,  65, 255);
                        rBoxTX.GetComponent<TextMesh> ().text = Avatar.trimOfficerName(av.GetAvatarGameObject().name);

                        // Once the clone is made, the live guest avatar's saved state is restored.
                        av.RestoreToPreviousState ();
                    }
                }


                if( m_OfficersSelected.Count >= m_PreAssignedOfficers.Length )
                {
                    SetEngageButtonActive(true);
                }//End If
            }
            else
            {
                // Finds the rank from the Inactive button's parent panel.
                foreach(EOfficerRank rank in m_RankButton.Keys)
                {
                    if(m_RankButton[rank] == target.transform.parent.gameObject)
                    {
                        EOfficerRank eRank = rank;

                        // During the ship tutorial, the tutorial arrow's x position limits which
                        // rank may be picked: at x 60 only security, and at x 305 only medical.
                        // Any other rank returns before selection, counters or the tutorial step
                        // event.
                        if(MainDriver.g_bIsShipTutorialRunning)
                        {
                            Vector3 arrowPosition = TutorialController.getSharedInstance().getArrowPosition();
                            if(arrowPosition.x == 60)
                            {
                                if(eRank != EOfficerRank.security)
                                {
                                    return;
                                }//End If
                            }//End If

                            if(arrowPosition.x == 305)
                            {
                                if(eRank != EOfficerRank.medical)
                                {
                                    return;
                                }//End If
                            }//End If
                        }//End If

                        // A rank with no officer breaks out without selecting or swapping buttons;
                        // the counters are still refreshed and, in the tutorial, the next step
                        // still fires.
                        Avatar officer = Avatar.GetAssignedOfficerAtRank(eRank);
                        if (officer == null)
                            break;
                        if (officer != null)
                        {
                            //Play the sound
                            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_OfficerSelectSound, 1.0f);

                            for (int i = 0; i < OfficerStoryControl.SharedInstance ().m_pszOfficerStories.Count; i++) {
                                if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_officerAvatar == officer) {
                                    if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon != null)
                                        OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon.SetActive (false);
                                    if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon != null)
                                        OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon.SetActive (false);
                                    OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].PauseStory ();
                                }
                            }
                            if (officer.GetQuickTaskRingTimer () != null)
                                officer.GetQuickTaskRingTimer ().PauseTimer ();
                            if (officer.GetLoaderRing () != null)
                                officer.GetLoaderRing ().SetActive (false);

                            // Added with the caller's flag. The Inactive button's collider is
                            // disabled below, so a second touch on it cannot add the same officer
                            // twice.
                            m_OfficersSelected.Add (officer, modifiable);
                            officer.SaveStateToHolder ();
                            officer.ClearTimer ();
                            officer.SetActive (false);
                            officer.ChangeAvatarLayer (officer.GetAvatarGameObject ().transform, LayerMask.NameToLayer ("NGUI"));

                            GameObject avatar = officer.GetAvatarGameObject ();
                            avatar.SetActive (true);
                            avatar.transform.parent = m_OfficerRoot.transform;
                            // Takes the lowest free slot. Example: with slots 1 and 3 filled and
                            // slot 2 free, the officer goes to m_Officer2Pos. If all six are
                            // filled, no slot records the officer and its position is left as it
                            // was.
                            if (m_Officer1 == null) {
                                avatar.transform.localPosition = m_Officer1Pos;
                                m_Officer1 = avatar;
                            } else if (m_Officer2 == null) {
                                avatar.transform.localPosition = m_Officer2Pos;
                                m_Officer2 = avatar;
                            } else if (m_Officer3 == null) {
                                avatar.transform.localPosition = m_Officer3Pos;
                                m_Officer3 = avatar;
                            } else if (m_Officer4 == null) {
                                avatar.transform.localPosition = m_Officer4Pos;
                                m_Officer4 = avatar;
                            } else if (m_Officer5 == null) {
                                avatar.transform.localPosition = m_Officer5Pos;
                                m_Officer5 = avatar;
                            } else if (m_Officer6 == null) {
                                avatar.transform.localPosition = m_Officer6Pos;
                                m_Officer6 = avatar;
                            }

                            // The loops that follow play the stand animation on every animating
                            // sprite under Body and Head, inactive ones included because of the
                            // true argument.
                            avatar.transform.localScale = Vector3.one * 3.0f;

                            //---play the off stand
                            foreach (OTAnimatingSprite childSprite in avatar.transform.FindChild("Body").GetComponentsInChildren<OTAnimatingSprite>(true))
                            {
                                childSprite.Play ("stand");
                            }//End ForEach

                            foreach (OTAnimatingSprite childSprite in  avatar.transform.FindChild("Head").GetComponentsInChildren<OTAnimatingSprite>(true))
                            {
                                childSprite.Play ("stand");
                            }//End ForEach
                        }

                        // Energize switches on as soon as the selection reaches the required
                        // count; it is not switched off here.
                        if( m_OfficersSelected.Count >= m_PreAssignedOfficers.Length )
                        {
                            SetEngageButtonActive(true);
                        }//End If

                        // Swaps the panel to its Active button, so the next touch on this panel
                        // deselects.
                        target.GetComponent<UISprite>().enabled = false;
                        target.GetComponent<BoxCollider>().enabled = false;
                        GameObject button = m_RankButton[rank].transform.FindChild ("Active").gameObject;
                        button.GetComponent<UISprite>().enabled = true;
                        button.GetComponent<BoxCollider>().enabled = true;

                        break;
                    }
                }

                //If tutorial, send event
                if(MainDriver.g_bIsShipTutorialRunning)
                {
                    // Any selection touch that gets this far during the tutorial advances it one
                    // step, including a touch on a rank with no officer.
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                }//End If
            }
            m_ButtonEngage.transform.GetChild(0).GetComponent<UILabel>().text
                = "ENERGIZE(" + m_OfficersSelected.Count + "/" + m_PreAssignedOfficers.Length + ")";
            m_ButtonGuestStar.transform.FindChild ("Panel/OfficerPanelBorder/Panel01/Text-SelectedOfficers").GetComponent<UILabel>().text
                = "SELECTED OFFICERS:(" + m_OfficersSelected.Count + "/" + m_PreAssignedOfficers.Length + ")";
        }
    }

    /// <summary>
    /// Opens the info panel for the officer of the panel whose InfoIcon was touched, passing
    /// whether that officer is selected as pre-assigned. A rank with no officer, the tutorial and
    /// the engaged state do nothing.
    /// </summary>
    public void OnClickInfoIcon(GameObject target)
    {
        //Keep the tutorial click contained
        if(MainDriver.g_bIsShipTutorialRunning || m_isEngaged)
            return;

        foreach(EOfficerRank rank in m_RankButton.Keys)
        {
            if(m_RankButton[rank] == target.transform.parent.gameObject)
            {
                EOfficerRank eRank = rank;
                Avatar officer = Avatar.GetAssignedOfficerAtRank(eRank);

                if(officer != null)
                {
                    bool preSelected = false;
                    // An officer not yet selected, or one the player selected, counts as not
                    // pre-selected.
                    if (m_OfficersSelected.ContainsKey(officer) == true)
                        preSelected = m_OfficersSelected[officer];
                    
                    ShowOfficerInfoPanel(officer, preSelected);
                }
            }//End If
        }//End Foreach
    }//End OnClickInfoIcon

    /// <summary>
    /// Fills the shared info panel with one officer's details, points its Back and Assign buttons
    /// at this screen's handlers, and builds a fresh stand figure for the portrait. The officer is
    /// remembered so EVENT_AWAYMISSION_SELECT can toggle it, and the EVENT_AWAYMISSION_SELECT and
    /// _BACK handlers put the original button lists back. Needs at least one trait and at least one
    /// original delegate on the Back button, and one on Assign when the officer is not
    /// pre-selected.
    /// </summary>
    private void ShowOfficerInfoPanel(Avatar _Officer, bool preSelected)
    {
        // Hides the discount tag of the bottom section's AddInGameOffer, when both the component
        // and its tag exist.
        if( m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.GetComponent<AddInGameOffer>() != null &&
            m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.GetComponent<AddInGameOffer>().discountTag != null)
            m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.GetComponent<AddInGameOffer>().discountTag.SetActive(false);

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);

        //OfficerInfo
        m_lblRank.text = _Officer.GetOfficerRankString();
        m_lblCharacterName.text = _Officer.GetOfficerInfo().label;
        m_lblGender.text = _Officer.GetOfficerInfo().race + " " + _Officer.GetOfficerInfo().genderString;
        // A description that is empty or only whitespace shows a fixed fallback text instead.
        m_lblPvPAbility.text = (_Officer.GetOfficerInfo().AbiltyDescription.Trim().Length > 0) ? "Skirmish - " + _Officer.GetOfficerInfo().AbiltyDescription : "Skirmish - Coming Soon to Skirmish";
        //Buy Section
        if(!preSelected)
        {
            // Replaces the Back button's click list with one delegate that names
            // OnClickAwayMissionCharacterSelectBack on the target of the original first delegate.
            // The same delegate is also added to the device back-button delegates.
            List<EventDelegate> newDelegate = new List<EventDelegate>();
            newDelegate.Add(new EventDelegate(m_BackButtonOriginalDelegates[0].target, "OnClickAwayMissionCharacterSelectBack"));
            m_ptrBackButton.GetComponent<UIButton>().onClick = newDelegate;

            // deviceBackButton
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate( newDelegate[0] );

            List<EventDelegate> newDelegate1 = new List<EventDelegate>();
            newDelegate1.Add(new EventDelegate(m_AssignButtonOriginalDelegates[0].target, "OnClickAwayMissionCharacterSelect"));

            m_ptrAssignButton.GetComponent<UIButton>().onClick = newDelegate1;

            // Assign reads UNSELECT for a selected officer. Otherwise it reads SELECT, with the
            // button disabled when the selection is already full, for example 4 of 4.
            if (m_OfficersSelected.ContainsKey (_Officer)) {
                m_lblBuyText.text = "UNSELECT";
                m_ptrAssignButton.GetComponent<UIButton> ().enabled = true;
            } else {
                m_lblBuyText.text = "SELECT";
                if (m_OfficersSelected.Count == m_PreAssignedOfficers.Length) {
                    
                    m_ptrAssignButton.GetComponent<UIButton> ().enabled = false;
                } else {
                    m_ptrAssignButton.GetComponent<UIButton> ().enabled = true;
                }
            }
        }//End If
        else
        {
            List<EventDelegate> newDelegate = new List<EventDelegate>();
            newDelegate.Add(new EventDelegate(m_BackButtonOriginalDelegates[0].target, "OnClickAwayMissionCharacterSelectBack"));
            m_ptrBackButton.GetComponent<UIButton>().onClick = newDelegate;

            // deviceBackButton
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate( newDelegate[0] );

            // A pre-assigned officer gets no Assign action at all, only the PRE-ASSIGNED label.
            m_ptrAssignButton.GetComponent<UIButton>().onClick = null;
            m_lblBuyText.text = "PRE-ASSIGNED";
        }//End Else

        // Shows the empty cost panel instead of the cost panel and hides the command, research and
        // power rows, while the dilithium label is still set to the officer's badge cost.
        m_ptrCostActivePanel.SetActive(false);
        m_ptrCostInactivePanel.SetActive(true);

        m_lblCostCommand.transform.parent.gameObject.SetActive(false);
        m_lblCostResearch.transform.parent.gameObject.SetActive(false);
        m_lblCostPower.transform.parent.gameObject.SetActive(false);

        m_lblCostDilithium.text		= _Officer.GetOfficerInfo().cost.badges.ToString();

        m_lblCombatNumeric.text     = _Officer.GetOfficerInfo().Combat.ToString();
        m_lblScienceNumeric.text    = _Officer.GetOfficerInfo().Science.ToString();
        m_lblEngineeringNumeric.text= _Officer.GetOfficerInfo().Engineering.ToString();
        m_lblDiplomacyNumeric.text  = _Officer.GetOfficerInfo().Diplomacy.ToString();

        // Bar counter
        m_CombatBar.fillAmount = ( (float)_Officer.GetOfficerInfo().Combat / (float)Const.MAX_TRAITSVALUE );
        // Like the combat bar above, each bar fills in proportion to its skill over
        // Const.MAX_TRAITSVALUE; a skill of half the maximum fills 0.5. The casts make this a
        // float division.
        m_ScienceBar.fillAmount = ( (float)_Officer.GetOfficerInfo().Science / (float)Const.MAX_TRAITSVALUE );
        m_EngineeringBar.fillAmount = ( (float)_Officer.GetOfficerInfo().Engineering / (float)Const.MAX_TRAITSVALUE );
        m_DiplomacyBar.fillAmount = ( (float)_Officer.GetOfficerInfo().Diplomacy / (float)Const.MAX_TRAITSVALUE );

        // Enable max out text
        OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(  m_CombatBar.transform.parent.FindChild("Max_Out").gameObject, _Officer.GetOfficerInfo().Combat, Const.MAX_TRAITSVALUE);
        OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(  m_ScienceBar.transform.parent.FindChild("Max_Out").gameObject, _Officer.GetOfficerInfo().Science, Const.MAX_TRAITSVALUE);
        OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_EngineeringBar.transform.parent.FindChild("Max_Out").gameObject, _Officer.GetOfficerInfo().Engineering, Const.MAX_TRAITSVALUE);
        OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(  m_DiplomacyBar.transform.parent.FindChild("Max_Out").gameObject, _Officer.GetOfficerInfo().Diplomacy, Const.MAX_TRAITSVALUE);

        m_ptrTraitsImposed.SetActive(true);
        m_ptrTraitsRelaxed.SetActive(true);
        m_lblLockedDescription.gameObject.SetActive(false);

        // The first trait goes into the Relaxed label and the second into the Imposing label.
        // Index 0 is read without a count check, so officerTraits must hold at least one entry.
        // Traits two to four are blanked when missing; for example, with two traits the third and
        // fourth labels are empty.
        m_lblTraitOne = m_ptrTraitsRelaxed.GetComponent<UILabel>();
        m_lblTraitOne.text = _Officer.GetOfficerInfo().officerTraits[0].label + ":" + _Officer.GetOfficerInfo().officerTraits[0].traitDescription;

        m_lblTraitTwo = m_ptrTraitsImposed.GetComponent<UILabel>();
        if( _Officer.GetOfficerInfo().officerTraits.Count >= 2)
        {
            m_lblTraitTwo.text = _Officer.GetOfficerInfo().officerTraits[1].label + ":" + _Officer.GetOfficerInfo().officerTraits[1].traitDescription;
        }//End If
        else m_lblTraitTwo.text = string.Empty;

        m_lblTraitThree = m_ptrThirdTrait.GetComponent<UILabel>();
        if( _Officer.GetOfficerInfo().officerTraits.Count >= 3)
        {
            m_lblTraitThree.text = _Officer.GetOfficerInfo().officerTraits[2].label + ":" + _Officer.GetOfficerInfo().officerTraits[2].traitDescription;
        }//End If
        else m_lblTraitThree.text = string.Empty;

        m_lblTraitFour = m_ptrFourthTrait.GetComponent<UILabel>();
        if( _Officer.GetOfficerInfo().officerTraits.Count >= 4)
        {
            m_lblTraitFour.text = _Officer.GetOfficerInfo().officerTraits[3].label + ":" + _Officer.GetOfficerInfo().officerTraits[3].traitDescription;
        }//End If
        else m_lblTraitFour.text = string.Empty;

        //Set the State
        UIController.GetSharedInstance().SetState(UIController.EUIState.VIPPurchaseButtonClick);

        // After the switch to VIPPurchaseButtonClick, a second device back delegate targets the
        // CharacterInfoClickAction on the UI controller's info panel.
        EventDelegate pDelegate		= new EventDelegate(UIController.GetSharedInstance().m_ptrOfficersInfoPanel.GetComponent<CharacterInfoClickAction>(), "OnClickAwayMissionCharacterSelectBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(pDelegate);
        m_SelectedAvatarForInfoScreen = _Officer;

        // recruitment arrow screen for recruitOfficerScreen !
        UIController.GetSharedInstance().m_ptrOfficerInfoLeftPanel.transform.FindChild ("VIPRecruitArrows").gameObject.SetActive (false);

        // The portrait is rebuilt on each call: an earlier avatarStaticVIP is destroyed, or, when
        // there is none, any AvatarImage child already under the left panel.
        m_OfficerImage = UIController.GetSharedInstance().m_ptrOfficerInfoLeftPanel;
        Avatar av = _Officer;

        if (avatarStaticVIP != null) {
            Destroy (avatarStaticVIP);
            avatarStaticVIP = null;
        } else {
            Transform holder = m_OfficerImage.transform.FindChild ("AvatarImage");
            if(holder != null)
                Destroy (holder.gameObject);  
        }

        // Built like the rank panel stands but on the NGUI layer, at five times scale, at the
        // Avatar_01 placeholder's position with z -50, and with that placeholder hidden; the
        // uniform lookup is the same as in Start.
        avatarStaticVIP = Instantiate (Resources.Load<GameObject>("Avatars/Prefabs/OfficerMaleStand")) as GameObject;
        avatarStaticVIP.name = "AvatarImage";
        //Change the layer of the officer avatar to reside on the UI
        MainDriver.GetSharedInstance().ChangeLayer(avatarStaticVIP.transform, LayerMask.NameToLayer("NGUI"));
        avatarStaticVIP.transform.parent = m_OfficerImage.transform;

        avatarStaticVIP.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = av.GetOfficerInfo().avatarInfo.code + "_1";
        avatarStaticVIP.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();

        Vector3 m_RankPosition = m_OfficerImage.transform.FindChild ("Avatar_01").transform.localPosition;
        m_RankPosition.z = -50;

        avatarStaticVIP.transform.localPosition = m_RankPosition;
        avatarStaticVIP.transform.localScale = new Vector3 ( 5.0f,  5.0f,  5.0f); 
        avatarStaticVIP.SetActive (true);

        //-----Set the Uniform Colour
        System.Collections.Hashtable GenerationCodeArray = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
        System.Collections.ArrayList gArrayGenerationCodes = GenerationCodeArray["GenerationCodes"] as System.Collections.ArrayList;
        string szGeneration = (av.GetOfficerInfo().officerGeneration == string.Empty) ? SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString() : av.GetOfficerInfo().officerGeneration;

        System.Collections.Hashtable gEntityGroup_OC89 = MainDriver.g_hashEntityGroups["oc89"] as System.Collections.Hashtable;
        System.Collections.Hashtable gEntities_OC89 = gEntityGroup_OC89["entities"] as System.Collections.Hashtable;
        System.Collections.Hashtable gArrayGenerationData = gEntities_OC89[szGeneration] as System.Collections.Hashtable;

        string m_UniformCode = gArrayGenerationData["code"].ToString();
        Generation generationalData = new Generation(gArrayGenerationData);

        m_OfficerImage.transform.FindChild ("Avatar_01").GetComponent<UISprite>().enabled = false;

        switch(m_UniformCode)
        {
            case "o882":
            {
                //Set the color of the uniform
                OfficerPanelInfo.SetUniformColour( generationalData, avatarStaticVIP, av.GetOfficerInfo(), ( ( (int)av.GetOfficerInfo().gender == 0 ) ? "officer" : "femaleofficer" ), ( ( (int)av.GetOfficerInfo().gender == 0 ) ? "officer_body" : "femaleofficer_body" ) , true, false );
                break;
            }//End Case
            case "o932":
            {
                //Set the color of the uniform
                OfficerPanelInfo.SetUniformColour(	generationalData,	avatarStaticVIP,	av.GetOfficerInfo(), ( ( (int)av.GetOfficerInfo().gender == 0 ) ? "TNG_male" : "TNG_female" ), ( ( (int)av.GetOfficerInfo().gender == 0 ) ? "TNG_Male" : "TNG_Female" ), false, false );
                break;
            }//End Case
            case "o1826":
            {
                //Set the color of the uniform
                OfficerPanelInfo.SetUniformColour(	generationalData,	avatarStaticVIP,	av.GetOfficerInfo(), ( ( (int)av.GetOfficerInfo().gender == 0 ) ? "WOK_male" : "WOK_female" ), ( ( (int)av.GetOfficerInfo().gender == 0 ) ? "WOK_Male" : "WOK_Female" ), false, false );
                break;
            }//End Case
            case "o3187":
            case "o3925":
            {
                //Set the color of the uniform
                OfficerPanelInfo.SetUniformColour(	generationalData,	avatarStaticVIP,	av.GetOfficerInfo(), ( ( (int)av.GetOfficerInfo().gender == 0 ) ? "VOY_male" : "VOY_female" ), ( ( (int)av.GetOfficerInfo().gender == 0 ) ? "VOY_Male" : "VOY_Female" ), false, true );
                break;
            }//End Case
        }//End Switch

    }//End ShowOfficerInfoPanel

    /// <summary>
    /// Creates the guest avatar from the given code suffix, marks it as a VIP whose story is
    /// complete and not running, adds it to the owned VIP list, and selects it through the guest
    /// panel. OnClickInActive checks the limit, so a full selection leaves the new guest
    /// unselected. The completed story is what makes OnClickEngage pass the guest to
    /// HUDdisplay.ChangeCostValues and log it.
    /// </summary>
    public void SetGuestStar (string _GuestStar )
    {
        m_SelectedGuestAvatar = CharacterControl.SharedInstance ().InitAvatar ("oc110-" + _GuestStar, false);
        m_SelectedGuestAvatar.SetVIP (true);
        m_SelectedGuestAvatar.SetIsVIPStoryRunning (false);
        m_SelectedGuestAvatar.SetIsVIPStoryComplete (true);
        CharacterControl.SharedInstance ().m_pszOwnedVIPList.Add (m_SelectedGuestAvatar);
        OnClickInActive (m_ButtonGuestStar);
    }// End SetGuestStar

    /// <summary>
    /// Handles a touch on the guest panel. With no guest and room left, it hides the UI and game
    /// and switches the UI to the StarBase state; with a guest, it toggles that guest's selection.
    /// With no guest and a full selection, only the sound plays.
    /// </summary>
    private void OnClickGuestStar()
    {
        //Keep the tutorial click contained
        if(MainDriver.g_bIsShipTutorialRunning || m_isEngaged)
            return;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f);

        if (m_SelectedGuestAvatar == null && (m_OfficersSelected.Count < m_PreAssignedOfficers.Length))
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
            UIController.GetSharedInstance().SetState(UIController.EUIState.StarBase);
        }
        else if (m_SelectedGuestAvatar != null)
        {
            if (m_OfficersSelected.ContainsKey (m_SelectedGuestAvatar))
                OnClickActive (m_ButtonGuestStar);
            else
                OnClickInActive (m_ButtonGuestStar);
        }

    }//End OnClickGuestStar

    /// <summary>
    /// Discards the current guest and starts choosing another. A selected guest is deselected
    /// first, while the avatar is still intact, so neither the selection nor slot 4 keeps it; then
    /// it is destroyed and cleared. OnClickGuestStar, now seeing no guest, opens the StarBase state
    /// if there is room.
    /// </summary>
    private void OnClickGuesStarReplace()
    {
        if (MainDriver.g_bIsShipTutorialRunning || m_isEngaged || m_isGuestStarPreSelected)
            return;

        if (m_SelectedGuestAvatar != null && m_OfficersSelected.ContainsKey (m_SelectedGuestAvatar))
            OnClickActive (m_ButtonGuestStar);

        if (m_SelectedGuestAvatar != null)
            m_SelectedGuestAvatar.Destroy ();
        m_SelectedGuestAvatar = null;

        OnClickGuestStar ();
    }

    /// <summary>
    /// Starts the beam-out. m_isEngaged locks every click handler, and each selected VIP with a
    /// completed story is passed to HUDdisplay.ChangeCostValues and logged. Every selected officer
    /// is set to STATE_FADE_OUT, and the screen then waits for EVENT_AVATAR_BEAMED_OUT to run
    /// OnBeamOutFinish.
    /// </summary>
    private void OnClickEngage()
    {
        if(m_isEngaged)
            return;

        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_Astrogator_on_Bridge);

        //Play a sound
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_TOS_Transporter_Energize, 1.0f, false, 1, 0);

        m_isEngaged = true;

        //-----Include Analytics only for the away missions
        if(EpisodeControl.SharedInstance().GetCurrentEpisode() == null)
        {
            //-----Include Analytics
            System.Collections.Hashtable pHashTable = new System.Collections.Hashtable();
            // Mission analytics are logged only when no episode is current; the VIP loop below
            // runs in both cases.
            pHashTable.Add("Item_name",AwayMissionControl.SharedInstance().GetCurrentAwayMissionInfo().label);
            pHashTable.Add("Item_code",AwayMissionControl.SharedInstance().GetCurrentAwayMissionInfo().code);
            pHashTable.Add("Category",AwayMissionControl.SharedInstance().GetCurrentAwayMissionInfo().categoryCode);
            pHashTable.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
            Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Awaymission_Engage",pHashTable);
        }//End If

        //-----Include Analytics for every VIP within the away mission
        foreach (Avatar officer in m_OfficersSelected.Keys)
        {
            //Recruit the officer
            if(officer.GetVip() == true && officer.GetIsVIPStoryComplete() == true)
            {
                //Remove dilithiums and other resources
                HUDdisplay.ChangeCostValues(false, 0, 0, 0, officer.GetOfficerInfo().cheat.badges, 0, 0);

                //-----Include Analytics
                System.Collections.Hashtable pHashTable = new System.Collections.Hashtable();
                // The logged DilithiumCost is the same cheat.badges value passed to
                // ChangeCostValues above, and TaskCode joins the mission's category code and code
                // with '-'.
                pHashTable.Add("Officer_name",officer.GetOfficerInfo().label);
                pHashTable.Add("Officer_type",officer.GetOfficerInfo().officerClass.ToString());
                pHashTable.Add("Officer_code",officer.GetOfficerInfo().code);
                pHashTable.Add("Category",officer.GetOfficerInfo().categoryCode);
                pHashTable.Add("DilithiumCost",officer.GetOfficerInfo().cheat.badges.ToString());
                pHashTable.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
                pHashTable.Add("TaskCode",AwayMissionControl.SharedInstance().GetCurrentAwayMissionInfo().categoryCode + "-" + AwayMissionControl.SharedInstance().GetCurrentAwayMissionInfo().code);
                Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"VIP_Used_Mission",pHashTable);
            }//End If

            // Every selected officer starts fading out, VIP or not.
            officer.SetState(E_AVATAR_STATES.STATE_FADE_OUT);
        }//End Foreach

        //Remove the EngageButton
        if(MainDriver.g_bIsShipTutorialRunning)
        {
            // In the tutorial, the tutorial view is hidden once energize is pressed.
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
        }//End If
    }//End OnClickEngage

    /// <summary>
    /// Runs on the first EVENT_AVATAR_BEAMED_OUT after energize. It restores each selected officer,
    /// hands them to the current away mission in the dictionary's enumeration order, and moves the
    /// mission to StartStory. Setting m_bReset makes later beam-out events do nothing and makes the
    /// next OnDisable tear the room down.
    /// </summary>
    private void OnBeamOutFinish()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AwayMissionBackgroundCutScene1, 1.0f, true);

        //Play a sound
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_TransporterBeamingOut, 1.0f, false, 1, -1);

        m_bReset = true;

        // The officers are copied into a new list; m_OfficersSelected itself is left for OnDisable
        // to clear.
        List<Avatar> preassignedOfficerList = new List<Avatar>();
        foreach (Avatar offi in m_OfficersSelected.Keys)
        {
            preassignedOfficerList.Add(offi);
            offi.RestoreToPreviousState();
            offi.ResumeTimer();
        }//End For each

        AwayMissionControl.SharedInstance().GetCurrentAwayMission().SetOfficersList(preassignedOfficerList);
        AwayMissionControl.SharedInstance().GetCurrentAwayMission().SetState(EAwayMissionStates.StartStory);
    }//End OnBeamOutFinish

    /// <summary>
    /// Abandons the selection. It sets m_bReset, resumes each selected officer's story, icons,
    /// timers and loader ring, and hides the UI and game. It then marks the current episode, or the
    /// current away mission when there is no episode, as aborted and shows its failure popup.
    /// Restoring each officer's previous state is left to OnDisable. Nothing happens after
    /// energize.
    /// </summary>
    private void OnClickExit()
    {
        if(m_isEngaged)
            return;

        m_bReset = true;
        foreach (Avatar officer in m_OfficersSelected.Keys)
        {
            for (int i = 0; i < OfficerStoryControl.SharedInstance ().m_pszOfficerStories.Count; i++) {
                if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_officerAvatar == officer) {
                    if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_LoadingIcon != null)
                        OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_LoadingIcon.SetActive (true);
                    if (OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].m_NotificationIcon != null)
                        OfficerStoryControl.SharedInstance().m_pszOfficerStories [i].m_NotificationIcon.SetActive (true);
                    OfficerStoryControl.SharedInstance ().m_pszOfficerStories [i].ResumeStory ();
                }
            }
            if (officer.GetQuickTaskRingTimer () != null)
                officer.GetQuickTaskRingTimer ().ResumeTimer (true);
            if(officer.GetLoaderRing() != null)
                officer.GetLoaderRing().SetActive (true);

            officer.ResumeTimer();
        }//End For each

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);

        if(EpisodeControl.SharedInstance().GetCurrentEpisode() != null)
        {
            //Play a sound
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AbortButtonSound, 1.0f, false, -1, 0);
            EpisodeControl.SharedInstance().GetCurrentEpisode().Abort = true;
            EpisodeControl.SharedInstance().GetCurrentEpisode().CreateEpisodeFailurePopup();
        }//End If
        else
        {
            AwayMissionControl.SharedInstance().GetCurrentAwayMission().Abort = true;
            AwayMissionControl.SharedInstance().GetCurrentAwayMission().CreateAwayMissionFailurePopup();
        }//End Else
    }//End OnClickExit

    /// <summary>
    /// When enabled, the sprite is white and the collider on. When disabled, the sprite is grey and
    /// the collider off, so the raycast cannot hit the button and a touch cannot run OnClickEngage.
    /// </summary>
    void SetEngageButtonActive(bool _val)
    {
        if (_val) {

            m_ButtonEngage.GetComponent<UISprite>().color = Color.white;
            m_ButtonEngage.GetComponent<BoxCollider>().enabled = true;

        } else {

            m_ButtonEngage.GetComponent<UISprite>().color = new Color32 (120, 120, 120, 255);
            m_ButtonEngage.GetComponent<BoxCollider>().enabled = false;
        }
    }//End SetEngageButtonActive

    #region IEventListener implementation
    /// <summary>
    /// Called by name through Invoke half a second after each enable, and paired with
    /// UnRegisterEvents in OnDisable.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener( EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().AddListener( EventId.EVENT_AVATAR_BEAMED_OUT, this);
    }
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener( EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().RemoveListener( EventId.EVENT_AVATAR_BEAMED_OUT, this);
    }
    /// <summary>
    /// Dispatches the four event ids this screen listens to: screen touches, the end of beam-out,
    /// and the info panel's select and back actions.
    /// </summary>
    public void Event_Handler_Callback (EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_FIRST:
            {
                // Create screen click raycast
                RaycastHit hit;  
                // EVENT_FIRST carries the touch position in screen pixels as a Vector2. Converting
                // it with a screen z of 0 gives a point at the NGUI camera's position, which is
                // moved 100 units back before casting along +Z against the NGUI layer only.
                Vector2 touch = (Vector2) data;
                Vector3 v3 = UIController.camera_nui.ScreenToWorldPoint(touch);
                v3.z = v3.z - 100.0f;

                if (Physics.Raycast(v3, Vector3.forward, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("NGUI")))
                {
                    // The first test that matches wins, in this order. Active and Inactive are
                    // names shared by all eight rank panels, and the handlers find the rank from
                    // the hit object's parent.
                    if(hit.collider.gameObject.name == "InfoIcon")
                    {
                        OnClickInfoIcon(hit.collider.gameObject);
                    }
                    else if(hit.collider.gameObject.name == "ReplaceIcon")
                    {
                        OnClickGuesStarReplace();
                    }
                    else if(hit.collider.gameObject == m_ButtonGuestStar)
                    {
                        OnClickGuestStar();
                    }
                    else if(hit.collider.gameObject.name == "Active")
                    {
                        OnClickActive(hit.collider.gameObject);
                    }
                    else if(hit.collider.gameObject.name == "Inactive")
                    {
                        OnClickInActive(hit.collider.gameObject);
                    }
                    else if(hit.collider.gameObject == m_ButtonEngage)
                    {
                        OnClickEngage();
                    }
                    else if(hit.collider.gameObject == m_ButtonExit)
                    {
                        OnClickExit();
                    }//End Else If
                }//End if
                break;
            }//End case
            case EventId.EVENT_AVATAR_BEAMED_OUT: 
            {
                // Ignored once a reset is pending, whether it came from OnClickExit or an earlier
                // beam-out event.
                if(!m_bReset)
                {
                    OnBeamOutFinish();
                }//End If

                break;
            }//End Case

            case EventId.EVENT_AWAYMISSION_SELECT_BACK:
            {
                // Puts back the info panel buttons' original click lists and returns the UI to
                // this selection screen.
                m_ptrBackButton.GetComponent<UIButton>().onClick = m_BackButtonOriginalDelegates;
                m_ptrAssignButton.GetComponent<UIButton>().onClick = m_AssignButtonOriginalDelegates;
                UIController.GetSharedInstance().SetState(UIController.EUIState.AwayMissionCharacterSelectionScreen);

                break;
            }
            case EventId.EVENT_AWAYMISSION_SELECT:
            {
                m_ptrBackButton.GetComponent<UIButton>().onClick = m_BackButtonOriginalDelegates;
                m_ptrAssignButton.GetComponent<UIButton>().onClick = m_AssignButtonOriginalDelegates;
                UIController.GetSharedInstance().SetState(UIController.EUIState.AwayMissionCharacterSelectionScreen);

                // Toggles the officer last shown in the info panel through the same handlers a
                // touch on its rank panel uses: deselect if selected (a pre-assigned officer stays
                // selected), otherwise select if there is room. The panel is found from the
                // officer's own rank.
                if (m_OfficersSelected.ContainsKey (m_SelectedAvatarForInfoScreen)) {
                    OnClickActive (m_RankButton [m_SelectedAvatarForInfoScreen.GetOfficerRank ()].transform.FindChild ("Active").gameObject);
                } else {
                    OnClickInActive (m_RankButton [m_SelectedAvatarForInfoScreen.GetOfficerRank ()].transform.FindChild ("Inactive").gameObject);
                }//End Else

                break;
            }//End Case
        }//End Switch
    }//End Event_Handler_Callback
    #endregion
}//End Class
