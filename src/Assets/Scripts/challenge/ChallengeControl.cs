/*
 * Runs one challenge at a time through a lazily created shared instance, and separately tracks
 * dilithium spent in the current mission so it can be returned later. StartChallenge sets up the
 * camera and hands a coroutine to MainDriver. That coroutine waits for bundles, closes pending
 * popups and stores the new STChallenge, which Update then drives every frame. StopChallenge stops
 * the challenge's sounds, releases its sound bundle and destroys it. Spending is kept in a
 * Hashtable keyed by mission code and saved through SessionManager after every spend, so
 * returnAllUnusedCurrenciesToUser can total what was saved, clear it and raise a roll-back event.
 * setCurrentMissionCodeForDilithiumUsage must run with a non-empty code before dilithiumUsed,
 * since it creates the table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeControl
{
    /// <summary>
    /// Created on the first SharedInstance call and never reset by this class.
    /// </summary>
    static private ChallengeControl m_instance;
    /// <summary>
    /// Null until the start coroutine finishes, and set back to null by StopChallenge.
    /// </summary>
    STChallenge m_Challenge;
    /// <summary>
    /// Null until first set; setCurrentMissionCompleted leaves it as string.Empty, which makes
    /// dilithiumUsed do nothing.
    /// </summary>
    string _currentMissionCode;
    /// <summary>
    /// Maps a mission code to a Hashtable holding "label", "categoryCode" and a running "badges"
    /// total stored as a string.
    /// </summary>
    public Hashtable _dilithiumUsageDic;
    private EChallengeType m_challengeType;

    public ChallengeControl()
    {

    }

    static public ChallengeControl SharedInstance()
    {
        if (m_instance == null)
        {
            m_instance = new ChallengeControl();
        }
        return m_instance;
    }

    public void StartChallenge(ChallengeData _ChallengeInfo, List<string> _Characters, int _Difficulty, BaseScenario _Scenario)
    {
        // The camera change pairs with StopChallenge, which disables the iPad aspect-ratio
        // component enabled below.
        Camera.main.orthographicSize = 2760;
		
		if(ScreenResolution.g_bIsiPadResolution)
			Camera.main.GetComponent<CameraAspectRatio>().enabled = true;

        // m_Challenge is only assigned when the coroutine finishes, so GetCurrentChallenge can
        // still return the old value right after this call.
        MainDriver.GetSharedInstance().StartExternalCoroutine(StartChallengeCoroutine(_ChallengeInfo, _Characters, _Difficulty, _Scenario));
    }

    public IEnumerator StartChallengeCoroutine(ChallengeData _ChallengeInfo, List<string> _Characters, int _Difficulty, BaseScenario _Scenario)
    {
        //wait till bundle download is complete
        if (SessionManager.SharedInstance().getOpeningMissionStatus() == true)
        {
            // Polls once per frame until all seven bundles are loaded, with no timeout; this wait
            // only happens when the opening mission status is true.
            while (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.STORIES) == null
            || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.AVATARS_NEW) == null
           || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG) == null
            || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG) == null
            || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG) == null
            || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG) == null
            || BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG) == null)
            {
                Debug.Log("In while loop 15 bundle");
                yield return null;
            }
        }
        
        // Destroy the Red Alert PopUp on Challenge start
        if (RedAlertControl.SharedInstance().GetCurrentRedAlert() != null)
        {
            // Only the popup object is destroyed; the red alert stays current in RedAlertControl.
            Object.Destroy(RedAlertControl.SharedInstance().GetCurrentRedAlert().m_RedAlertPopUp);
        }
        else if (MainDriver.GetSharedInstance ().m_bIsTrainingChallenge == true) 
        {
			// The training branch runs only when no red alert is present: it restores the officer
			// named in the training info, then closes the captain's log popup.
			Avatar officer = Avatar.GetAvatarByOfficerCode(UIController.GetSharedInstance().m_ptrIroomTrainComleted.m_pszAvatarTraingInfo["OfficerId"].ToString());
			officer.RestoreToPreviousState();
            Object.Destroy(UIController.GetSharedInstance().m_ptrIroomTrainComleted.m_CaptainsLogPopUp);
        }
        
        // The new challenge replaces the stored reference; Destroy is only ever called from
        // StopChallenge.
        STChallenge Challenge = new STChallenge(_ChallengeInfo, _Characters, _Difficulty, _Scenario);

        if (Challenge != null)
        {
            m_Challenge = Challenge;
        }
    }

    /// <summary>
    /// Expects an active challenge: with m_Challenge null the GetChallengeInfo call below throws,
    /// after the training flag has already been cleared.
    /// </summary>
    public void StopChallenge()
    {
		MainDriver.GetSharedInstance().m_bIsTrainingChallenge = false; //Used for training missions only.
		
        m_challengeType = m_Challenge.GetChallengeInfo().challengeType;
        
        // Challenge end gameplay sound
        if (SoundManager.SharedInstance.isMusicEnable)
        {
            // Each known type stops its intro and gameplay tracks and releases its own sound
            // bundle; other types reach default, and only the shared unload below runs.
            switch (m_challengeType)
            {
                case EChallengeType.CHARACTER_COMBAT: // Character Combat
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeIntro, true, false);
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeGameplay, true, false);
                    BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_CHARACTERCOMBACT, true);
                    break;
                case EChallengeType.DIPLOMACY: // Diplomacy
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeIntro, true, false);
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeGameplay, true, false);
                    BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_DIPLOMACY, true);
                    break;
                case EChallengeType.ENGINEERING: // Engineering
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeIntro, true, false);
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeGameplay, true, false);
                    BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_ENGINEERING, true);
                    break;
                case EChallengeType.MEDICAL: // Medical
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeIntro, true, false);
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeGameplay, true, false);
                    BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_MEDICAL, true);
                    break;
                case EChallengeType.SCIENCE: // Science
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeIntro, true, false);
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeGameplay, true, false);
                    BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SCIENCE, true);
                    break;
                case EChallengeType.SPACE_COMBAT: // Space Combat
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeIntro, true, false);
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeGameplay, true, false);
                    BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SPACECOMBACT, true);
                    break;
                default:
                    break;
            }
            SoundManager.SharedInstance.unloadSounds(SoundManager.SOUND_CATEGORY.CHALLENGE_GAME_PLAY);
        }

        if (ScreenResolution.g_bIsiPadResolution)
            Camera.main.GetComponent<CameraAspectRatio>().enabled = false;

        // The code is read before Destroy so the check below clears m_Challenge only if it still
        // holds the same challenge; one with a different code stored meanwhile is kept.
        string code = m_Challenge.GetChallengeInfo().code;

		m_Challenge.Destroy();
		if( m_Challenge != null && m_Challenge.GetChallengeInfo().code == code){
		    m_Challenge = null;
		}
    }

    public void Update()
    {
        // The null check lets this run every frame, including before the first challenge and after
        // StopChallenge.
        if (m_Challenge != null)
        {
            m_Challenge.Update();
        }
    }

    public STChallenge GetCurrentChallenge()
    {
        return m_Challenge;
    }
    
    
    // to handle dilithium roll back
    
    public void dilithiumUsed(int dilithium)
    {
        // Adds to the mission's "badges" total, creating the entry if it is missing. For example,
        // a stored "30" plus 20 becomes "50". Assumes _dilithiumUsageDic is not null.
        if (_currentMissionCode!= null && !_currentMissionCode.Equals(string.Empty))
        {
            Hashtable missionHT = new Hashtable();
            if (_dilithiumUsageDic.ContainsKey(_currentMissionCode))
            {
                missionHT = _dilithiumUsageDic[_currentMissionCode] as Hashtable;
            }

            int dilthiumUsed  = 0;
            if (missionHT.ContainsKey("badges"))
            {
                // int.Parse throws if the stored total is not a number.
                dilthiumUsed = int.Parse(missionHT["badges"].ToString());
            }
            dilthiumUsed = dilthiumUsed + dilithium;

            if (missionHT.ContainsKey("badges"))
            {
                missionHT["badges"] = dilthiumUsed.ToString();
            }
            else
            {
                missionHT.Add("badges", dilthiumUsed.ToString());
            }

            if (_dilithiumUsageDic.ContainsKey(_currentMissionCode))
            {
                _dilithiumUsageDic[_currentMissionCode] = missionHT;
            }
            else
            {
                _dilithiumUsageDic.Add(_currentMissionCode, missionHT);
            }
            
            // The whole table is saved after every spend, so returnAllUnusedCurrenciesToUser can
            // still find the amount if the mission never completes.
            SessionManager.SharedInstance().saveDilithiumUsedForMissions(_dilithiumUsageDic);
        }
    }

    public void setCurrentMissionCodeForDilithiumUsage(string missionCode, string missionName, string missionType)
    {
		// The previous mission's entry is removed first, so its spending is not later rolled back.
		setCurrentMissionCompleted ();

        _currentMissionCode = missionCode;

        // A null missionCode throws here. An empty one leaves the current table in place and turns
        // off tracking.
        if (!_currentMissionCode.Equals(string.Empty))
        {
            Hashtable missionHT = new Hashtable();
            // A fresh table drops every other entry, so only one mission is tracked at a time.
            _dilithiumUsageDic = new Hashtable();
            missionHT.Add("label", missionName);
            missionHT.Add("categoryCode", missionType);
            _dilithiumUsageDic.Add(_currentMissionCode, missionHT);
        }
    }

    public void setCurrentMissionCompleted()
    {
		if (_currentMissionCode == null)
			return;

		// When the code is non-empty, this needs _dilithiumUsageDic to be set, or ContainsKey
		// throws.
		if (!_currentMissionCode.Equals (string.Empty) && _dilithiumUsageDic.ContainsKey (_currentMissionCode))
			_dilithiumUsageDic.Remove (_currentMissionCode);

		_currentMissionCode = string.Empty;
    }
    
    public Hashtable getDilithiumUsageDic()
    {
        return _dilithiumUsageDic;
    }

    public void returnAllUnusedCurrenciesToUser()
    {
        // The saved table replaces whatever is in memory.
        _dilithiumUsageDic = SessionManager.SharedInstance().getDilithiumUsedForMissions();

        if (_dilithiumUsageDic == null)
            return;

        int dilithiumUsedForMissions = 0;
        string label = string.Empty;
        string categoryCode = string.Empty;

        // The cost adds up every entry, but label and categoryCode are overwritten on each pass.
        // The message names whichever entry Hashtable enumeration reaches last. For example,
        // entries with badges "10" and "5" give a cost of "15".
        foreach (string key in _dilithiumUsageDic.Keys)
        {
            Hashtable missionHT = _dilithiumUsageDic[key] as Hashtable;
            if (missionHT.ContainsKey("badges"))
            {
                int dilithiumPerMission = int.Parse(missionHT["badges"].ToString());
                dilithiumUsedForMissions = dilithiumUsedForMissions + dilithiumPerMission;
            }

            if (missionHT.ContainsKey("label"))
            {
                label = missionHT["label"].ToString();
            }

            if (missionHT.ContainsKey("categoryCode"))
            {
                categoryCode = missionHT["categoryCode"].ToString();
            }
        }

        // The table is cleared before the event is raised, and the saved copy is erased below.
        // This happens even when nothing was spent, so a roll-back can only be reported once.
        _dilithiumUsageDic.Clear();
                
        if (dilithiumUsedForMissions > 0)
        {
            string message = "There was an improper close of " + label + " " + categoryCode;
            Hashtable messageDataHT = new Hashtable();
            messageDataHT.Add("title", "DILITHIUM ROLL BACK");
            messageDataHT.Add("message", message);
            messageDataHT.Add("cost", dilithiumUsedForMissions.ToString()); 

            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DILITHIUM_ROLL_BACK, messageDataHT);
        }
        SessionManager.SharedInstance().saveDilithiumUsedForMissions(null);
    }
    
}
