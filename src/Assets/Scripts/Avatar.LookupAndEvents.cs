/*
 * Gives the Avatar class its static lookups over CharacterControl's shared avatar lists, helpers
 * that push a layer or sorting setting down a transform hierarchy, simple role and challenge-mode
 * accessors, teardown, and event handling. Destroy takes the avatar out of every shared list and
 * only then frees the OT containers and animations that no remaining avatar still references. It
 * ends with UnRegisterEvents, which undoes RegisterEvents. Event_Handler_Callback receives every
 * registered event and checks whether the payload refers to this avatar or to one of its timers
 * before acting, so each avatar ignores events meant for others.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public partial class Avatar : IEventListener
{
    /// <summary>
    /// Returns the first avatar in m_pszAvatarList whose officer, crew, human, alien or VIP-alien
    /// code contains _code as a substring, checked in that order for each avatar. Codes other than
    /// the VIP one are lowercased before the test but _code is not. A partial code such as "ab"
    /// matches any code containing it.
    /// </summary>
    public static Avatar GetAvatarByOfficerCode(string _code)
    {
        // A code starting with "oc" is cut to the part after the first '-', so "oc-abc" becomes
        // "abc". An "oc" code with no '-' makes Split return one element, and index 1 then throws.
        if(_code.StartsWith("oc"))
        {
            _code = _code.Split('-')[1];
        }

        for (int i = 0; i< CharacterControl.SharedInstance().m_pszAvatarList.Count; ++i)
        {
            if (CharacterControl.SharedInstance().m_pszAvatarList[i].m_OfficerInfo != null)
            {
                if (CharacterControl.SharedInstance().m_pszAvatarList[i].m_OfficerInfo.code.ToLower().Contains(_code))
                {
                    return CharacterControl.SharedInstance().m_pszAvatarList[i];
                }
            }
            if (CharacterControl.SharedInstance().m_pszAvatarList[i].m_CrewInfo != null)
            {
                if (CharacterControl.SharedInstance().m_pszAvatarList[i].m_CrewInfo.code.ToLower().Contains(_code))
                {
                    return CharacterControl.SharedInstance().m_pszAvatarList[i];
                }
            }
            if (CharacterControl.SharedInstance().m_pszAvatarList[i].m_AvatarInfo.GetType() == typeof(AvatarHumanInfo))
            {
                if (((AvatarHumanInfo)CharacterControl.SharedInstance().m_pszAvatarList[i].m_AvatarInfo).code.ToLower().Contains(_code))
                {
                    return CharacterControl.SharedInstance().m_pszAvatarList[i];
                }
            }
            if (CharacterControl.SharedInstance().m_pszAvatarList[i].m_AvatarInfo.GetType() == typeof(AvatarAlienInfo))
            {
                if (((AvatarAlienInfo)CharacterControl.SharedInstance().m_pszAvatarList[i].m_AvatarInfo).code.ToLower().Contains(_code))
                {
                    return CharacterControl.SharedInstance().m_pszAvatarList[i];
                }
            }
            // When GetVip is true, m_OfficerInfo must be set, because its avatarInfo is read
            // without a null check. Unlike the earlier checks, this comparison is case-sensitive.
            if (CharacterControl.SharedInstance().m_pszAvatarList[i].GetVip() && CharacterControl.SharedInstance().m_pszAvatarList[i].m_OfficerInfo.avatarInfo.GetType() == typeof(AvatarAlienInfo))
            {
                if (((AvatarAlienInfo)CharacterControl.SharedInstance().m_pszAvatarList[i].m_OfficerInfo.avatarInfo).code.Contains(_code))
                {
                    return CharacterControl.SharedInstance().m_pszAvatarList[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Shortens a name to the first letter of the first word, a dot, then the next one or two
    /// words. "Ana Cruz" becomes "A.Cruz", "Ana Bel Cruz" becomes "A.Bel Cruz", and any fourth or
    /// later word is dropped.
    /// </summary>
    public static string trimOfficerName(string fullName)
    {
        string name = null;

        // Any name containing "The " anywhere is returned unchanged, before the split.
        if (fullName.Contains("The "))
        {
            return fullName;
        }

        string[] items = fullName.Split(' ');
        int count = 0;

        if (items == null)
        {
            count = 1;
        }
        else
        {
            count = items.Length;
        }

        if (count == 1)
        {

            name = fullName;
        }
        else if (count == 2)
        {

            name = items[0][0] + "." + items[1];


        }
        else
        {

            name = items[0][0] + "." + items[1] + " " + items[2];
        }

        return name;
    }

    /// <summary>
    /// Matches against the shortened label from trimOfficerName, not the full one, lowercased on
    /// both sides. So "cruz" or "a.cruz" finds "Ana Cruz", but "ana cruz" does not. The first
    /// officer from GetAllOfficerList that matches wins, and null is returned when none does.
    /// </summary>
    public static Avatar GetAvatarByOfficerName(string _name)
    {
        foreach (Avatar item in GetAllOfficerList())
        {
            _name = _name.Trim();
            // Each listed officer must have m_OfficerInfo with a label, since both are read
            // without a check.
            string adjustedOfficerName = Avatar.trimOfficerName(item.m_OfficerInfo.label);
            if (adjustedOfficerName.ToLower().Contains(_name.ToLower()))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Changes the avatar Layer for the given transform and, recursively, all of its children,
    /// skipping notification and beam objects.
    /// </summary>
    /// <param name="trans">Transf.</param>
    /// <param name="_layer">Layer.</param>
    public void ChangeAvatarLayer(Transform trans, LayerMask _layer)
    {
        // The recursive call sits inside this test, so a skipped notification or beam object also
        // keeps its whole subtree on its old layer.
        if (trans.gameObject.name != "QuickTaskNotification(Clone)" && trans.gameObject.name != "NotificationIcon(Clone)" && trans.gameObject.name != "BeamAnimation")
        {
            trans.gameObject.layer = _layer;
            for (int i = 0; i < trans.childCount; i++)
            {
                ChangeAvatarLayer(trans.GetChild(i), _layer);
            }
        }
    }

    /// <summary>
    /// Sets sortingOrder on every renderer in the hierarchy with no name exclusions. It still
    /// recurses through nodes that have no renderer.
    /// </summary>
    public void ChangeAvatarSortingOrder(Transform trans, int sortingOrder)
    {
        if (trans.renderer != null)
            trans.renderer.sortingOrder = sortingOrder;

        for (int i = 0; i < trans.childCount; i++)
        {
            ChangeAvatarSortingOrder(trans.GetChild(i), sortingOrder);
        }
    }

    /// <summary>
    /// Takes a sorting layer ID, not an index or name, and applies it to every renderer in the
    /// hierarchy, recursing past nodes without one.
    /// </summary>
    public void ChangeAvatarSortingLayer(Transform trans, int sortingLayer)
    {
        if (trans.renderer != null)
            trans.renderer.sortingLayerID = sortingLayer;

        for (int i = 0; i < trans.childCount; i++)
        {
            ChangeAvatarSortingLayer(trans.GetChild(i), sortingLayer);
        }
    }

    /// <summary>
    /// Flips the flag and returns the new value, so a first call on a fresh avatar returns true if
    /// the flag started false.
    /// </summary>
    public bool ToggleIsAvatarInChallengeMode()
    {
        m_IsInChallenge = !m_IsInChallenge;

        return m_IsInChallenge;
    }

    public bool GetIsAvatarInChallengeMode()
    {
        return m_IsInChallenge;
    }

    public void SetIsAvatarInChallengeMode(bool _Value)
    {
        m_IsInChallenge = _Value;
    }

    /// <summary>
    /// Maps exact code strings only. Unlike GetAvatarByOfficerCode, no "-" suffix is split off, and
    /// any other string, including different case, gives EOfficerRank.NONE.
    /// </summary>
    public static EOfficerRank GetRankByStringCode(string _Code)
    {
        switch (_Code)
        {
            case "oc66":
                return EOfficerRank.captain;
            case "oc67":
                return EOfficerRank.firstofficer;
            case "oc68":
                return EOfficerRank.helmsman;
            case "oc69":
                return EOfficerRank.comm;
            case "oc70":
                return EOfficerRank.medical;
            case "oc71":
                return EOfficerRank.engineer;
            case "oc72":
                return EOfficerRank.counselor;
            case "oc73":
                return EOfficerRank.security;
            case "oc24":
                return EOfficerRank.crew;
            default:
                return EOfficerRank.NONE;
        }
    }

    public EAvatarRole GetAvatarRole()
    {
        return m_eAvatarRole;
    }

    public void SetAvatarRole(EAvatarRole _Role)
    {
        m_eAvatarRole = _Role;
    }

    /// <summary>
    /// Both combat challenge types read Combat, and MEDICAL shares SCIENCE's Science value. Avatars
    /// without officer info, such as crew, and any unlisted challenge type get 0.
    /// </summary>
    public int GetOfficerSkillForType(EChallengeType _Type)
    {
        if (m_OfficerInfo != null)
        {
            switch (_Type)
            {
                case EChallengeType.SPACE_COMBAT:
                    return m_OfficerInfo.Combat;
                case EChallengeType.CHARACTER_COMBAT:
                    return m_OfficerInfo.Combat;
                case EChallengeType.DIPLOMACY:
                    return m_OfficerInfo.Diplomacy;
                case EChallengeType.ENGINEERING:
                    return m_OfficerInfo.Engineering;
                case EChallengeType.MEDICAL:
                    return m_OfficerInfo.Science;
                case EChallengeType.SCIENCE:
                    return m_OfficerInfo.Science;
            }
        }

        return 0;

    }

    /// <summary>
    /// Marks the For destroy.
    /// </summary>
    private void MarkForDestroy()
    {
        // Only sets the flag. Nothing in this file reads it, so the object stays alive until code
        // elsewhere acts on it.
        markForDestroy = true;
    }

    public void Destroy()
    {
        // Removal from all six lists comes first. This lets the sharing scan below see only other
        // avatars; if this avatar were still listed, it would always find its own resources and
        // never free them.
        CharacterControl.SharedInstance().m_pszCrewAvatarList.RemoveAll(x => x == this);
        CharacterControl.SharedInstance().m_pszFreeCrewAvatarList.RemoveAll(x => x == this);
        CharacterControl.SharedInstance().m_pszBusyCrewAvatarList.RemoveAll(x => x == this);
        CharacterControl.SharedInstance().m_pszOfficerAvatarList.RemoveAll(x => x == this);
        CharacterControl.SharedInstance().m_pszAvatarList.RemoveAll(x => x == this);
        CharacterControl.SharedInstance().m_pszOwnedVIPList.RemoveAll(x => x == this);

        // The GameObject is destroyed before the OT resources are released.
        MonoBehaviour.Destroy(m_ptrGameObject);

        // we can't delete the containers/animations used by crewmembers because they are shared (all level 4-6 crews share the same container/animation).
        if (m_CrewInfo == null)
        {
            // Each flag becomes true when any remaining avatar holds the same reference. Two null
            // references also compare equal, but the null checks below then skip destroying
            // anything.
            Boolean containerSharedWithOtherAvatars = false;
            Boolean animationSharedWithOtherAvatars = false;
            Boolean containerBodySharedWithOtherAvatars = false;
            Boolean animationBodySharedWithOtherAvatars = false;

            for (int i = 0; i < CharacterControl.SharedInstance().m_pszAvatarList.Count; i++)
            {
                if (m_OTContainer == CharacterControl.SharedInstance().m_pszAvatarList[i].m_OTContainer)
                    containerSharedWithOtherAvatars = true;

                if (m_OTAnimation == CharacterControl.SharedInstance().m_pszAvatarList[i].m_OTAnimation)
                    animationSharedWithOtherAvatars = true;

                if (m_OTContainerBody == CharacterControl.SharedInstance().m_pszAvatarList[i].m_OTContainerBody)
                    containerBodySharedWithOtherAvatars = true;

                if (m_OTAnimationBody == CharacterControl.SharedInstance().m_pszAvatarList[i].m_OTAnimationBody)
                    animationBodySharedWithOtherAvatars = true;

                // Stops scanning once all four resources are known to be shared, because nothing
                // can then be freed.
                if (containerSharedWithOtherAvatars && animationSharedWithOtherAvatars && containerBodySharedWithOtherAvatars && animationBodySharedWithOtherAvatars)
                    break;
            }

            // A resource is released only when no other avatar uses it, and the field is nulled so
            // it cannot be released twice.
            if (m_OTContainer != null && containerSharedWithOtherAvatars == false)
            {
                OT.DestroyContainer(m_OTContainer);
                m_OTContainer = null;
            }

            if (m_OTAnimation != null && animationSharedWithOtherAvatars == false)
            {
                OT.DestroyAnimation(m_OTAnimation);
                m_OTAnimation = null;
            }

            if (m_OTContainerBody != null && containerBodySharedWithOtherAvatars == false)
            {
                OT.DestroyContainer(m_OTContainerBody);
                m_OTContainerBody = null;
            }

            if (m_OTAnimationBody != null && animationBodySharedWithOtherAvatars == false)
            {
                OT.DestroyAnimation(m_OTAnimationBody);
                m_OTAnimationBody = null;
            }
        }

        // Listeners are removed last, so the callback stops receiving events once teardown is
        // done.
        UnRegisterEvents();
    }


    /// <summary>
    /// Subscribes to the five events that Event_Handler_Callback handles. UnRegisterEvents removes
    /// the same five, and Destroy calls it.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_PATH_FOUND, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_CREW_UNASSIGNED, this);

        EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALHEAL, this);

        EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICER_STORY_COMPLETED, this);

    }
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PATH_FOUND, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_CREW_UNASSIGNED, this);

        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALHEAL, this);

        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICER_STORY_COMPLETED, this);
    }
    /// <summary>
    /// The payload type depends on the event: a GameObject, a Timer, an Avatar or an
    /// OfficerStoryInfo. Each cast throws if another type arrives under that id.
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_PATH_FOUND:
                // Every avatar gets this broadcast; only the one whose GameObject is the payload
                // switches to walking.
                if (m_ptrGameObject == (GameObject)data)
                {
                    SetState(E_AVATAR_STATES.STATE_WALK);
                }

                break;
            // One destroyed timer is compared by reference against each of this avatar's five
            // timer fields. The matching field is nulled before its follow-up runs, so later code
            // sees no live timer.
            case EventId.EVENT_TIMER_DESTROYED:
                if (m_HotSpotTimer != null && (Timer)data == m_HotSpotTimer)
                {
                    m_HotSpotTimer = null;

                    // When the hotspot wait ends, the avatar goes back to moving between hotspots
                    // in its room.
                    currentMoveTypeState = EMoveType.MOVE_BETWEEN_HOTSPOT_IN_ROOM;
                    MoveInRoom();

                }
                if (m_ptrIAvatarTimer != null && (Timer)data == m_ptrIAvatarTimer)
                {

                    m_ptrIAvatarTimer = null;
                    // When the avatar timer ends, this avatar is broadcast as the payload for the
                    // quick-task list.
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ADD_AVATAR_TO_QUICKTASK, this);
                }

                if (m_ptrIQuickTaskRingTimer != null && (Timer)data == m_ptrIQuickTaskRingTimer)
                {
                    m_ptrIQuickTaskRingTimer = null;

                }
                // The heal timer ending only clears the healing flag; the officer heal timer below
                // also clears sickness.
                if (m_ptrHealtimer != null && (Timer)data == m_ptrHealtimer)
                {
                    m_ptrHealtimer = null;
                    m_bIshealing = false;
                }

                // The officer heal timer ending cures the officer, logs an Officer_Heal analytics
                // event with a dilithium cost of "0", and refreshes the panel if the sick officers
                // screen is open.
                if (m_ptrOfficerHealtimer != null && (Timer)data == m_ptrOfficerHealtimer)
                {

                    m_ptrOfficerHealtimer = null;
                    SetAvatarAsSick(false);

                    Hashtable data1 = new Hashtable();
                    data1.Add("Officer_code", GetOfficerInfo().code);
                    data1.Add("Officer_name", GetOfficerInfo().label);
                    data1.Add("Officer_type", GetOfficerInfo().officerClass.ToString());
                    data1.Add("Dilithiumcost", "0");
                    data1.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,
                                                  "Officer_Heal",
                                                  data1
                                                  );

                    if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.SickOfficersScreen)
                    {
                        GameObject.Find("GameUI/Camera/Anchor/SickOfficersScreen").GetComponent<SickCrewPanelMenuAction>().HealOfficer();
                    }
                }

                break;
            //CREW FREE
            case EventId.EVENT_CREW_UNASSIGNED:
                // Moves this crew member from the busy list to the free list when it is the
                // unassigned avatar.
                if (this == (Avatar)data)
                {
                    CharacterControl.SharedInstance().m_pszFreeCrewAvatarList.Add(this);
                    CharacterControl.SharedInstance().m_pszBusyCrewAvatarList.Remove(this);

                    // Tiles that are assigning resources, upgrading, repairing or training keep
                    // their crew assignment; any other tile releases it.
                    if (GetCurrentOccupiedTile().getTileState() != Tile.ETileState.ResourceAssign &&
                        GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Upgrading &&
                        GetCurrentOccupiedTile().getTileState() != Tile.ETileState.Repairing &&
                        GetCurrentOccupiedTile().getTileState() != Tile.ETileState.UnderTraining)
                    {
                        GetCurrentOccupiedTile().setAssignedCrew(null);
                    }



                    // The crew member is sent back to its origin tile and set as that tile's
                    // assigned crew at once, before it arrives.
                    SetTargetTile(m_OriginTileUniqueIdentifier);
                    Room.g_RoomMap[m_OriginTileUniqueIdentifier].m_ptrITile.setAssignedCrew(this);

                    // The HUD details are refreshed only after the game has fully loaded.
                    if (MainDriver.GetSharedInstance()._gameLoadedCompletely)
                    {
                        SessionManager.SharedInstance().UpdateHUDDetailsKey();
                    }
                }
                break;
            // Subscribed to but has no effect here.
            case EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALHEAL:
                break;
            case EventId.EVENT_OFFICER_STORY_COMPLETED:
                // The payload must be the same OfficerStoryInfo object as this VIP's introductory
                // challenge. An equal but separate object does not match.
                if (m_bIsVIP == true && (OfficerStoryInfo)data == m_OfficerInfo.introductoryChallenge)
                {
                    m_bIsVIPStoryComplete = true;
                    m_bIsVIPStoryRunning = false;
                    SessionManager.SharedInstance().AddUnlockedVip(GetOfficerInfo());
                    // Records the VIP's story as "Completed" under the officer code, overwriting
                    // any earlier entry.
                    CharacterControl.SharedInstance().m_VIPStoryDict[GetOfficerInfo().code] = "Completed";

                    Hashtable data1 = new Hashtable();
                    data1.Add("Officer_name", GetOfficerInfo().label);
                    data1.Add("Officer_type", GetOfficerInfo().officerClass.ToString());
                    data1.Add("Officer_code", GetOfficerInfo().code);
                    data1.Add("Category", GetOfficerInfo().categoryCode);
                    data1.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,
                                                         "VIP_Story_Completed", data1);

                    // Fires one completion event for each VIP-completion assignment whose code
                    // matches this officer. The list index goes in the payload so handlers can
                    // find the entry.
                    for (int i = 0; i < UIController.GetSharedInstance().m_pszAssignmentsData.Count; ++i)
                    {
                        if (UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.actionType == AssignmentManager.ASSIGNMENT_TYPE.A_COMPLETE_VIP)
                        {
                            if (UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.code == m_OfficerInfo.code)
                            {
                                Hashtable assignmentData = new Hashtable();
                                assignmentData.Add("Avatar", this);
                                assignmentData.Add("OfficerInfo", m_OfficerInfo);
                                assignmentData.Add("Code", m_OfficerInfo.code);
                                assignmentData.Add("Assignment", UIController.GetSharedInstance().m_pszAssignmentsData[i]);
                                assignmentData.Add("Index", i);
                                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_VIP_STORY_COMPLETE, assignmentData);
                            }
                        }
                    }

                    // Flagging comes last, after the unlock, analytics and assignment events have
                    // used this avatar's data.
                    MarkForDestroy();
                }
                break;
        }
    }

    /// <summary>
    /// Avatars falling or fallen in a challenge are left untouched. VIPs, non-humanoid aliens and
    /// avatars without head sprites pause only the first OTAnimatingSprite found under the
    /// GameObject. Others pause every head and body sprite.
    /// </summary>
    public void PauseAnimation()
    {
        if (m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE &&
            m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE)
        {
            // Logs the info type, category and code on each pause.
            Debug.Log(m_AvatarInfo.GetType() + ", " + m_AvatarInfo.categoryCode + ", " + m_AvatarInfo.code);


            if (m_bIsVIP || (m_AvatarInfo.GetType() == typeof(AvatarAlienInfo) && ((AvatarAlienInfo)m_AvatarInfo).isHumanoid == false) || m_OTHead == null)
            {
                m_ptrGameObject.GetComponentInChildren<OTAnimatingSprite>().Pauze();
            }
            else
            {
                foreach (OTAnimatingSprite head in m_OTHead)
                {
                    head.Pauze();
                }

                foreach (OTAnimatingSprite body in m_OTBody)
                {
                    body.Pauze();
                }
            }
        }
    }
    /// <summary>
    /// Takes the same branches as PauseAnimation, so a sprite paused there is resumed here, but
    /// without the log line.
    /// </summary>
    public void ResumeAnimation()
    {
        if (m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALLEN_DOWN_IN_CHALLENGE &&
            m_eCurrentAvatarState != E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE)
        {
            if (m_bIsVIP || (m_AvatarInfo.GetType() == typeof(AvatarAlienInfo) && ((AvatarAlienInfo)m_AvatarInfo).isHumanoid == false) || m_OTHead == null)
            {
                m_ptrGameObject.GetComponentInChildren<OTAnimatingSprite>().Resume();
            }
            else
            {
                foreach (OTAnimatingSprite head in m_OTHead)
                {
                    head.Resume();
                }

                foreach (OTAnimatingSprite body in m_OTBody)
                {
                    body.Resume();
                }
            }
        }
    }
}
