/*
 * Keeps the game's avatars in one shared singleton: a master list that Update drives each frame,
 * plus lists that sort crew into free, busy and sick and that track officers and owned VIPs.
 * Loading is a chain started by EVENT_MAP_READY. LoadAvatars sets the progress total and starts
 * LoadVips, which restores owned VIPs and their stories and then starts LoadOfficers. LoadOfficers
 * rebuilds officers from the session, or seeds defaults when none are active, and ends in
 * resetCaptain and checkAchievements, which raises EVENT_AVATAR_LOADED. Crew assignment moves
 * avatars from the free list to the busy list and announces EVENT_CREW_ASSIGNED.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterControl : IEventListener
{
    /// <summary>
    /// Created lazily by SharedInstance. The constructor subscribes the instance to events, so the
    /// first call also starts listening for EVENT_MAP_READY.
    /// </summary>
    private static CharacterControl m_instance;

    /// <summary>
    /// Master list whose members Update advances each frame. Destroy drains it by destroying the
    /// first entry until the list is empty.
    /// </summary>
    public List<Avatar> m_pszAvatarList = new List<Avatar>();
    public List<Avatar> m_pszCrewAvatarList = new List<Avatar>();
    public List<Avatar> m_pszFreeCrewAvatarList = new List<Avatar>();
    public List<Avatar> m_pszBusyCrewAvatarList = new List<Avatar>();
    public List<Avatar> m_pszOfficerAvatarList = new List<Avatar>();
    public List<Avatar> m_pszOwnedVIPList = new List<Avatar>();
    public List<Avatar> m_pszSickAvatarList = new List<Avatar>();
    public List<Avatar> m_pszSickOfficerList = new List<Avatar>();

    /// <summary>
    /// One cached display avatar per gender, built by GetTempCrew and taken out of the avatar and
    /// crew lists so Update never drives it.
    /// </summary>
    private Dictionary<EAvatarGender, Avatar> m_tempCrewForDisplay = new Dictionary<EAvatarGender, Avatar>();

    /// <summary>
    /// Maps an owned VIP code to its introductory challenge code. The value is "Linked" when the
    /// VIP is not purchasable, or "Completed" when LoadVips finds no story session but the VIP is
    /// unlocked for its class.
    /// </summary>
    public Dictionary<string, string> m_VIPStoryDict = new Dictionary<string, string>();

    /// <summary>
    /// Loading progress: totalAvatarData is the count of oc110 entity keys, loadedAvatarData counts
    /// processed officers, and perc is their float ratio sent with the loader events. With 12 keys,
    /// each step adds about 0.083.
    /// </summary>
    float totalAvatarData = 0;
    float loadedAvatarData = 0;
    float perc = 0;
     Timer m_AsyncLoadTimer;

     List<string> officersLeft;
    #region Initialization and Destruction
    public CharacterControl()
    {
        RegisterEvents();
    }

    /// <summary>
    /// Returns the one shared instance, creating it on the first call.
    /// </summary>
    public static CharacterControl SharedInstance()
    {
        if (m_instance == null)
        {
            m_instance = new CharacterControl();
        }
        return m_instance;
    }

    public List<Avatar> GetFreeCrewAvatarList()
    {
        return m_pszFreeCrewAvatarList;
    }

    /// <summary>
    /// Both crew initializers pass true as the Avatar's fourth argument. Only this overload also
    /// passes crew position details.
    /// </summary>
    public Avatar InitCrewFromSession(Tile startTile, EAvatarRole avatarRole, string avatarCode, SessionCrewPositionCodeInfo crewDetails = null)
    {
            Avatar avatar = new Avatar(startTile, avatarRole, avatarCode, true, crewDetails);
            return avatar;
    }
    public Avatar InitAvatar(Tile startTile, EAvatarRole avatarRole, string avatarCode, bool addToList = true)
    {
            Avatar avatar = new Avatar(startTile, avatarRole, avatarCode, true);
            return avatar;
    }
    public Avatar GetTempCrew(EAvatarGender _gender)
    {
        if (!m_tempCrewForDisplay.ContainsKey(_gender))
        {
            Avatar avatar = null;
            do
            {
                if (avatar != null)
                {
                    avatar.Destroy();
                }
                // Built with a null tile and false as the last argument. The removals below take
                // it back out of any of these lists it may have joined, and EVENT_CREW_REMOVED is
                // raised for each attempt.
                avatar = new Avatar(null, EAvatarRole.CREW, "default", false);
                SharedInstance().m_pszAvatarList.Remove(avatar);
                SharedInstance().m_pszCrewAvatarList.Remove(avatar);
                SharedInstance().m_pszFreeCrewAvatarList.Remove(avatar);
                SharedInstance().m_pszBusyCrewAvatarList.Remove(avatar);
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_REMOVED);
            } while (_gender != avatar.m_eAvatarGender);
            m_tempCrewForDisplay.Add(_gender, avatar);
        }
            return m_tempCrewForDisplay[_gender];
    }
    /// <summary>
    /// Builds an officer or VIP avatar from an entity code such as "oc110-" plus a key. Head
    /// loading runs as a separate coroutine, so the returned avatar may not have its heads yet.
    /// </summary>
    public Avatar InitAvatar(string avatarCode, bool addToList = true)
    {
        Avatar avatar = new Avatar(avatarCode, null);
        MainDriver.GetSharedInstance().StartExternalCoroutine(avatar.LoadHeadsFromBundle());
        return avatar;
    }
    /// <summary>
    /// Yields once per frame until the AVATARS_NEW bundle is available.
    /// </summary>
    private IEnumerator WaitForBundleLoad()
    {
        while(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW)==null)
        {
            yield return null;
        }
    }
    public void Destroy()
    {
        UnRegisterEvents();
        // Relies on each Avatar.Destroy removing that avatar from m_pszAvatarList; otherwise this
        // loop would never end.
        while (m_pszAvatarList.Count > 0)
        {
            m_pszAvatarList[0].Destroy();
        }
        // After this the crew and officer lists are null. Only Update, which recreates
        // m_pszAvatarList, can still run on this instance without touching them.
        m_pszAvatarList = null;
        m_pszBusyCrewAvatarList = null;
        m_pszCrewAvatarList = null;
        m_pszFreeCrewAvatarList = null;
        m_pszOfficerAvatarList = null;
    }

    #endregion

    #region Control Methods
    public Avatar SetClosestFreeCrewMemberOnPath(Tile destinationTile, bool ignoreRoomExistence = false)
    {
        Avatar selectedCrewMember = null;
        GridInfo destLoc = GridInfo.GetGridInfoFromTile(destinationTile);
        // Takes the text after the first space of the grid code and parses it as "row,col". A code
        // such as "grid 3,7" gives row 3 and column 7; any other format makes int.Parse throw.
        string rString = destLoc.code.Substring(destLoc.code.IndexOf(' ') + 1);
        int targetRoomRow = int.Parse(rString.Split(new char[] { ',' })[0]);
        int targetRoomCol = int.Parse(rString.Split(new char[] { ',' })[1]);

        int rIntValue = 20 * targetRoomRow + targetRoomCol;
        // First pass: among free crew who are not sick and stand in the destination's column, keep
        // the one with the smallest row distance. Ties keep the earlier list entry because the
        // comparison is strict. With the target at row 5, crew at rows 2 and 7 give distances 3
        // and 2, so the row-7 member wins.
        for(int i = 0; i < m_pszFreeCrewAvatarList.Count; i++)
        {
            if(!m_pszFreeCrewAvatarList[i].GetAvatarIsSick())
            {
                Avatar tCrew = m_pszFreeCrewAvatarList[i];
                if (tCrew.GetCurrentOccupiedTile().getCol() == destinationTile.getCol())
                {
                    if (selectedCrewMember == null || Mathf.Abs(destinationTile.getRow() - selectedCrewMember.GetCurrentOccupiedTile().getRow()) > Mathf.Abs(destinationTile.getRow() - tCrew.GetCurrentOccupiedTile().getRow()))
                    {
                        selectedCrewMember = tCrew;
                    }
                }
            }
        }

        if (selectedCrewMember != null)
        {
            // The old target is saved before retargeting so that tile's walking list can drop this
            // avatar below.
            selectedCrewMember.SetPreviousTargetTile(selectedCrewMember.GetTargetTile());
            selectedCrewMember.SetTargetTile(destinationTile, ignoreRoomExistence);

            m_pszFreeCrewAvatarList.Remove(selectedCrewMember);
            m_pszBusyCrewAvatarList.Add(selectedCrewMember);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_ASSIGNED);

            if (selectedCrewMember != null)
            {
                Hashtable ht = new Hashtable();
                ht.Add("Current_level", HUDdisplay.GetCurrentLevel());
                Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Assign_Crew", ht);
                ht.Clear();
                // Adds the crew member to the destination's walking list only if it is not already
                // standing on that tile and not already listed.
                if (selectedCrewMember.GetCurrentOccupiedTile() != destinationTile && !destinationTile.m_AvatarsWalkingList.Contains(selectedCrewMember))
                {
                    destinationTile.m_AvatarsWalkingList.Add(selectedCrewMember);
                }
                if (selectedCrewMember.GetPreviousTargetTile() != null)
                {
                    selectedCrewMember.GetPreviousTargetTile().m_AvatarsWalkingList.Remove(selectedCrewMember);
                }
            }
            return selectedCrewMember;
        }
        
        // Fallback when nobody shares the column: pick a random healthy free crew member. freeCrew
        // holds no sick avatars, so the first draw is taken and returned. With no healthy free
        // crew, the method returns null.
        var freeCrew = m_pszFreeCrewAvatarList.FindAll(x => x.GetAvatarIsSick() == false);
        if (freeCrew.Count > 0)
        {
            int index = 0;

            do
            {
                index = UnityEngine.Random.Range(0, (int)freeCrew.Count);
                if (!freeCrew[index].GetAvatarIsSick())
                {
                    Avatar newSelectedCrew = freeCrew[index];
                    newSelectedCrew.SetPreviousTargetTile(newSelectedCrew.GetTargetTile());
                    newSelectedCrew.SetTargetTile(destinationTile, ignoreRoomExistence);

                    m_pszFreeCrewAvatarList.Remove(newSelectedCrew);
                    m_pszBusyCrewAvatarList.Add(newSelectedCrew);
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_ASSIGNED);
                    if (newSelectedCrew != null)
                    {
                        Hashtable ht = new Hashtable();
                        ht.Add("Current_level", HUDdisplay.GetCurrentLevel());
                        Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Assign_Crew", ht);
                        ht.Clear();
                        if (newSelectedCrew.GetCurrentOccupiedTile() != destinationTile && !destinationTile.m_AvatarsWalkingList.Contains(newSelectedCrew))
                        {
                            destinationTile.m_AvatarsWalkingList.Add(newSelectedCrew);
                        }
                        if (newSelectedCrew.GetPreviousTargetTile() != null)
                        {
                            newSelectedCrew.GetPreviousTargetTile().m_AvatarsWalkingList.Remove(newSelectedCrew);
                        }
                    }
                    return newSelectedCrew;
                }
            } while (freeCrew[index].GetAvatarIsSick() == true);
        }

        return null;
    }

    /// <summary>
    /// Returns the last free crew member, in list order, whose avatar timer reads above 30, and
    /// moves it to the busy list. Returns null without changing any list when none qualifies or the
    /// list is empty.
    /// </summary>
    public Avatar GetFreeCrewMemeber()
    {
        if (m_pszFreeCrewAvatarList.Count > 0)
        {
            Avatar crew = null;

            foreach (Avatar c in m_pszFreeCrewAvatarList)
            {
                if (c.GetAvatarTimer() != null && c.GetAvatarTimer().GetCurrentTime() > 30)
                {
                    crew = c;
                }
            }

            if (crew != null)
            {
                m_pszFreeCrewAvatarList.Remove(crew);
                m_pszBusyCrewAvatarList.Add(crew);
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_ASSIGNED);
            }
            return crew;
        }
        return null;
    }

    /// <summary>
    /// Adds the avatar to the busy list even if it was not in the free list, and does not check
    /// whether it is already busy, so callers should pass a free avatar.
    /// </summary>
    public void AssignAvatarToQuickTask(Avatar avatar)
    {
        m_pszFreeCrewAvatarList.Remove(avatar);
        m_pszBusyCrewAvatarList.Add(avatar);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREW_ASSIGNED);
    }

    #endregion

    #region Event Methods
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_MAP_READY, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
    }

    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MAP_READY, this);
    }

    #endregion

    #region Avatar Update
    /// <summary>
    /// Busy means listed in m_pszBusyCrewAvatarList; the free list is not consulted.
    /// </summary>
    public bool CheckisCrewbusy(Avatar avatar)
    {
        if (m_pszBusyCrewAvatarList.Contains(avatar))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Starts the load chain: it sets the progress total, then LoadVips runs and in turn starts
    /// LoadOfficers.
    /// </summary>
    public void LoadAvatars()
    {
        // The total is a float, so with no keys and officers loaded from the session, perc becomes
        // infinity rather than throwing.
        totalAvatarData = ((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"]).Keys.Count;
        MainDriver.GetSharedInstance().StartExternalCoroutine(LoadVips());
       
    }
    #endregion

    /// <summary>
    /// Waits one frame, then reports EVENT_AVATAR_LOADED with the last progress ratio.
    /// </summary>
    public IEnumerator checkAchievements()
    {
        yield return null;
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_AVATAR_LOADED, perc);
    }

    public void resetCaptain()
    {
        bool isOpeningMissionCompleted = SessionManager.SharedInstance().getOpeningMissionStatus();
        bool tutorialFlag = false;
        // Flags a reset when the opening mission is done, the ship tutorial is not running, and
        // the tutorial status is below 1 but not -1 (for example 0).
        if (isOpeningMissionCompleted && !MainDriver.g_bIsShipTutorialRunning && SessionManager.SharedInstance().getCurrentTutorialStatus() != -1 && SessionManager.SharedInstance().getCurrentTutorialStatus() < 1)
        {
            tutorialFlag = true;
        }
        if ((MainDriver.g_bIsShipTutorialRunning && TutorialController.getSharedInstance().getCurrentTutorialStepCount() <= 1) || tutorialFlag)
        {
            // The captain is read before the null assignment so the old avatar can still be
            // destroyed afterwards.
            Avatar oldCaptain = Avatar.GetAssignedOfficerAtRank(EOfficerRank.captain);
            Avatar.SetAssignedOfficerAtRank(null, true);
            if (oldCaptain != null)
                oldCaptain.Destroy();
        }
        // Runs whether or not the captain was reset, so the loaded event always follows officer
        // loading.
        MainDriver.GetSharedInstance().StartExternalCoroutine(checkAchievements());
    }

    /// <summary>
    /// Coroutine that builds officer avatars from the session's ActiveOfficers, ReserveOfficers,
    /// SickOfficers and BusyInMissions tables. It raises loader progress for each officer it counts
    /// and always ends by calling resetCaptain.
    /// </summary>
    public IEnumerator LoadOfficers()
    {
        Hashtable officerDetail = SessionManager.SharedInstance().GetOfficerDetailsSession();
        Hashtable activeOfficers = officerDetail["ActiveOfficers"] as Hashtable;
        Hashtable reserveOfficers = officerDetail["ReserveOfficers"] as Hashtable;
        Hashtable sickOfficers = officerDetail["SickOfficers"] as Hashtable;
        Hashtable busyInMission = officerDetail["BusyInMissions"] as Hashtable;

        // Any active officer sends loading down the saved-data path; otherwise the else branch
        // seeds the default officers.
        if (activeOfficers.Keys.Count > 0)
        {
            foreach (string key in activeOfficers.Keys)
            {
                string officerCode = activeOfficers[key].ToString();
                Avatar newOfficer = SharedInstance().InitAvatar("oc110-" + officerCode);
                // Yields one frame after each new avatar, so creation is spread over frames.
                yield return null;
                if (!m_pszOfficerAvatarList.Contains(newOfficer))
                {
                    m_pszOfficerAvatarList.Add(newOfficer);
                }
                // Passes false here, while the default-seeding branch passes true when it assigns
                // a rank.
                Avatar.SetAssignedOfficerAtRank(newOfficer, false);
                loadedAvatarData++;
                perc = loadedAvatarData / totalAvatarData;
                // For process type 1, raises EVENT_TRAINOFFICER_CLICK with isLoading set, the
                // training code, the start time, and the tile parsed from "grid " plus the
                // officer's location key.
                if (newOfficer.GetOfficerInfo().currentProcessType == 1)
                {
                    Hashtable dt = new Hashtable();
                    dt.Add("OfficerId", newOfficer.GetOfficerInfo().code);
                    dt.Add("TrainingId", newOfficer.GetOfficerInfo().trainingCode);
                    GridInfo tileGrid = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid " + newOfficer.GetOfficerInfo().OfficerLocatonPointKey));
                    Tile trainingTile = Tile.getTilePtr(tileGrid.row, tileGrid.col);
                    dt.Add("tile", trainingTile);
                    dt.Add("TrainingStartTime", newOfficer.GetOfficerInfo().currentProcessTime);
                    dt.Add("isLoading", true);
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TRAINOFFICER_CLICK, dt);
                }
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INCREASE_PROCESS_LOADER, perc);
            }
            yield return null;
            // Copies each officer busy in a mission into the reserve list of the same key, unless
            // it is that key's active officer or is already listed. Every key here must exist in
            // both ActiveOfficers and ReserveOfficers, or a null access throws.
            foreach (string key in busyInMission.Keys)
            {
                ArrayList tempOfficerArray = (ArrayList)busyInMission[key];
                for (int i = 0; i < tempOfficerArray.Count; i++)
                {
                    if (activeOfficers[key].ToString() != tempOfficerArray[i].ToString() && !((ArrayList)reserveOfficers[key]).Contains(tempOfficerArray[i]))
                    {
                        ((ArrayList)reserveOfficers[key]).Add(tempOfficerArray[i]);
                    }
                }
            }
            foreach (string key in reserveOfficers.Keys)
            {
                ArrayList tempOfficerArray = (ArrayList)reserveOfficers[key];
                for (int i = 0; i < tempOfficerArray.Count; i++)
                {
                    string officerCode = tempOfficerArray[i].ToString();
                    // Reserve officers are instantiated, and counted toward progress, only when
                    // their purchased record shows process type 1.
                    OfficerInfo info = new OfficerInfo((Hashtable)((Hashtable)officerDetail["PurchasedOfiicerCodes"])[officerCode]);
                    if (info.currentProcessType == 1)
                    {
                        Avatar newOfficer = SharedInstance().InitAvatar("oc110-" + officerCode);
                        yield return null;
                        if (!m_pszOfficerAvatarList.Contains(newOfficer))
                        {
                            m_pszOfficerAvatarList.Add(newOfficer);
                        }
                        if (!m_pszAvatarList.Contains(newOfficer))
                        {
                            m_pszAvatarList.Add(newOfficer);
                        }
                        Hashtable dt = new Hashtable();
                        dt.Add("OfficerId", newOfficer.GetOfficerInfo().code);
                        dt.Add("TrainingId", newOfficer.GetOfficerInfo().trainingCode);
                        GridInfo tileGrid = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid " + newOfficer.GetOfficerInfo().OfficerLocatonPointKey));
                        Tile trainingTile = Tile.getTilePtr(tileGrid.row, tileGrid.col);
                        dt.Add("tile", trainingTile);
                        dt.Add("TrainingStartTime", newOfficer.GetOfficerInfo().currentProcessTime);
                        dt.Add("isLoading", true);
                        loadedAvatarData++;
                        perc = loadedAvatarData / totalAvatarData;
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TRAINOFFICER_CLICK, dt);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INCREASE_PROCESS_LOADER, perc);
                    }
                }
            }
            foreach (string key in sickOfficers.Keys)
            {
                ArrayList tempOfficerArray = (ArrayList)sickOfficers[key];
                for (int i = 0; i < tempOfficerArray.Count; i++)
                {
                    string officerCode = tempOfficerArray[i].ToString();
                    Avatar newOfficer = SharedInstance().InitAvatar("oc110-" + officerCode);
                    yield return null;
                    if (!m_pszOfficerAvatarList.Contains(newOfficer))
                    {
                        m_pszOfficerAvatarList.Add(newOfficer);
                    }
                    if (!m_pszAvatarList.Contains(newOfficer))
                    {
                        
                        m_pszAvatarList.Add(newOfficer);
                    }
                    // The officer joins the sick list only if SetAvatarAsSick actually leaves it
                    // sick.
                    if (!m_pszSickOfficerList.Contains(newOfficer))
                    {
                        newOfficer.SetAvatarAsSick();
                        if (newOfficer.GetAvatarIsSick())
                        {
                            m_pszSickOfficerList.Add(newOfficer);
                        }
                    }
                    loadedAvatarData++;
                    perc = loadedAvatarData / totalAvatarData;
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INCREASE_PROCESS_LOADER, perc);
                }
            }
        }
        else
        {
            // First-time path: every entity key advances progress, so perc ends at exactly 1. An
            // avatar is built only for officers with unlocktype "Default", a zero first cost and
            // no associatedRoom.
            foreach (string key in ((Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"]).Keys)
            {
                Hashtable officer = HashTableRetrieval.GetHashTableFromStringCode("oc110-" + key);
                if (officer["unlocktype"].ToString() == "Default" && new Cost(((Hashtable)((ArrayList)officer["cost"])[0])["cost"] as Hashtable) == Cost.zero && !officer.ContainsKey("associatedRoom"))
                {
                    SharedInstance().InitAvatar("oc110-" + key);
                    yield return null; 
                }
                loadedAvatarData++;
                perc = loadedAvatarData / totalAvatarData;
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INCREASE_PROCESS_LOADER, perc);
            }
            yield return null;
            // Gives each officer class's rank to the first officer of that class in the list while
            // that rank is empty. Later officers of the same class, and officers of class none,
            // are saved as reserve and destroyed. This branch never adds to m_pszOfficerAvatarList
            // itself, and i-- assumes Destroy removes the officer from it.
            for (int i = 0; i < m_pszOfficerAvatarList.Count; i++)
            {
                    Avatar officer = m_pszOfficerAvatarList[i];
                    if (officer.GetOfficerInfo().officerClass != EOfficerRank.none && Avatar.GetAssignedOfficerAtRank(officer.GetOfficerInfo().officerClass) == null)
                    {
                        Avatar.SetAssignedOfficerAtRank(officer, true);
                    }
                    else
                    {
                        SessionManager.SharedInstance().SaveReservedOfficer(officer);
                        officer.Destroy();
                        i--;
                    }
            }
            yield return null;
        }
        resetCaptain();
    }

    /// <summary>
    /// Coroutine that fills m_VIPStoryDict for each owned VIP and builds avatars for the VIPs that
    /// have a story session, then starts LoadOfficers.
    /// </summary>
    public IEnumerator LoadVips()
    {
        Hashtable officerDetail = SessionManager.SharedInstance().GetOfficerDetailsSession();
        Hashtable ownedVIPs = officerDetail["OwnedVIPCodes"] as Hashtable;
        Hashtable unlockedVIPs = officerDetail["UnlockedVIPsOfficers"] as Hashtable;
        if (ownedVIPs != null)
        {
            foreach (string key in ownedVIPs.Keys)
            {
                Hashtable vipOfficerInfo = HashTableRetrieval.GetHashTableFromStringCode("oc110-" + key);
                // Any ispurchasable value other than "1", including a missing or empty one, makes
                // the VIP "Linked".
                if (vipOfficerInfo["ispurchasable"] == null || vipOfficerInfo["ispurchasable"].ToString().Length == 0 || vipOfficerInfo["ispurchasable"].ToString() != "1")
                {
                    // Dictionary.Add throws on a key already present, so this assumes each VIP is
                    // added to a story map that does not yet hold it.
                    m_VIPStoryDict.Add(key, "Linked");
                }
                else
                {
                    m_VIPStoryDict.Add(key, vipOfficerInfo["introductorychallenge"].ToString());
                }
                if (m_VIPStoryDict[key] != null)
                {
                   
                    // Trim strips leading and trailing lowercase 's' characters before the session
                    // lookup, so a value like "s42" would look up "42".
                    Hashtable storyData = SessionManager.SharedInstance().GetStorySession(m_VIPStoryDict[key].Trim(new char[] { 's' }));
                    if (storyData != null)
                    {
                        // With story session data present, the avatar is built, marked as a VIP,
                        // added to the owned list, and its story is started with that data.
                        Avatar PurchasedVip = SharedInstance().InitAvatar("oc110-" + key, false);
                        PurchasedVip.SetVIP(true);
                        m_pszOwnedVIPList.Add(PurchasedVip);
                        OfficerStoryControl.SharedInstance().StartOfficerStory(PurchasedVip.GetOfficerInfo().introductoryChallenge,null,null,storyData);
                        PurchasedVip.SetIsVIPStoryRunning(true);
                    }
                    else if (unlockedVIPs != null && unlockedVIPs.ContainsKey(vipOfficerInfo["officerClass"].ToString()) && m_VIPStoryDict[key] != "Linked" && ((ArrayList)unlockedVIPs[vipOfficerInfo["officerClass"].ToString()]).Contains(key))
                    {
                        // With no story session, a purchasable VIP listed as unlocked under its
                        // officerClass is recorded as Completed.
                        m_VIPStoryDict[key] = "Completed";
                    }
                }
            }
            yield return null;
        }
        // LoadOfficers always follows, even when ownedVIPs is null and no frame was yielded.
        MainDriver.GetSharedInstance().StartExternalCoroutine(LoadOfficers());
    }
    #region Event Handling
    /// <summary>
    /// On EVENT_MAP_READY, starts avatar loading and makes sure the QuickTask singleton exists.
    /// Other events, including EVENT_TIMER_DESTROYED, are ignored.
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_MAP_READY:
                {
                    LoadAvatars();
                    QuickTask.SharedInstance();
                }
                break;
        }
    }

    #endregion

    public void Update()
    {
        if (m_pszAvatarList == null)
        {
            m_pszAvatarList = new List<Avatar>();
        }

        // Count is read on each pass, so avatars appended during an update are also updated this
        // frame.
        for (int i = 0; i < m_pszAvatarList.Count; i++)
        {
            m_pszAvatarList[i].Update();
        }
    }
}
