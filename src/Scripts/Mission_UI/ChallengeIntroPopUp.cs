/*
 * Shows a paged intro-challenge popup and then hands off to the intro tutorial or the ship
 * tutorial. The pages come from the "info" list of server challenge data, and each page plays a
 * narration clip. InitializeData must run before startIntroChallengePopUp, because it instantiates
 * the panel and resets index. Each EVENT_FIRST event reaching Event_Handler_Callback counts as a
 * tap: introMissionPopUpTapped advances index and redraws through displayMissionLayer. Past the
 * last page, OnDestroy unregisters and destroys the panel before the follow-up flow starts.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChallengeIntroPopUp : IEventListener
{
	public GameObject m_ptrInitiateIntroChallengePanel;
	private static ChallengeIntroPopUp m_ptrChallengeIntroPopup = null;
	private ArrayList descriptionArray;
	private ArrayList voiceArray;
	/// <summary>
	/// Position in descriptionArray of the page on screen; displayMissionLayer also uses it to pick
	/// the narration clip.
	/// </summary>
	private int index;
	private bool _isIntroChallengeTapped = true;
	
	public ChallengeIntroPopUp() { RegisterEvents();  }

	public void InitializeData()
	{
		RegisterEvents();
		index = 0;
		descriptionArray = null;
		// The panel is created here rather than in startIntroChallengePopUp, so showing the popup
		// without this call leaves the panel field null.
		m_ptrInitiateIntroChallengePanel = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/ChallengeIntroPanel").gameObject;
	}
	
	public static ChallengeIntroPopUp GetSharedInstance()
	{
		if (m_ptrChallengeIntroPopup == null)
		{
			m_ptrChallengeIntroPopup = new ChallengeIntroPopUp();
		}

		return m_ptrChallengeIntroPopup;
	}
	
	/// <summary>
	/// Needs challengeData["info"] to hold an ArrayList of page texts. index is not reset here, so
	/// it starts wherever InitializeData or the previous run left it.
	/// </summary>
	public void startIntroChallengePopUp(Hashtable challengeData, string title)//( Data from our server, missionPanel title )
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_ptrInitiateIntroChallengePanel.transform.FindChild("Anchor - Center/CenterPanel/lbl_Title").GetComponent<UILabel>().text = title;
		descriptionArray = (ArrayList)challengeData["info"];
		displayMissionLayer();
	}


	/// <summary>
	/// Set when narration ends before the bundle download has finished, in which case the ship
	/// tutorial is not started from this class.
	/// </summary>
	public static bool shipTutorialAfterNarrationComplete;

	/// <summary>
	/// Example with five pages: page 0 shows on start, taps move index to 1 through 4 and redraw,
	/// and the fifth tap makes index 5, which ends the popup. A one-page popup goes on to the intro
	/// challenge tutorial, and a longer one goes to the ship tutorial.
	/// </summary>
	public void introMissionPopUpTapped()
	{
		index++;
		
		if (descriptionArray != null && index < descriptionArray.Count)
		{
			displayMissionLayer();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ANALYTICS_STEP);
		}
		else 
		{
			// Runs first, so taps arriving while the next flow starts no longer reach this object.
			OnDestroy();
			if (descriptionArray != null)
			{
				if (descriptionArray.Count == 1)
				{
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ANALYTICS_STEP);
					TutorialController.getSharedInstance().startIntroChallengeTutorial();
				}
				else 
				{
					if (BundleDownloader.GetSharedInstance().bIsDownloadComplete)
					{
						startShipTutorialAfterNarrationComplete();
					}
					else 
					{
						// Download still running: narration is stopped and the loading screen is
						// shown instead of starting the ship tutorial.
						shipTutorialAfterNarrationComplete  = true;
						
						SoundManager.SharedInstance.StopAllSounds();
						SoundManager.SharedInstance.unloadSounds(SoundManager.SOUND_CATEGORY.NARRATION);
						
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ANALYTICS_STEP);
						
						//Add Loading Screen
						if (MainDriver.GetSharedInstance().m_ptrLoaderUiRoot != null)
						{
							MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.SetActive(true);
							MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center").gameObject.SetActive(true);
							MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center/Tex_Startrek").gameObject.SetActive(true);					
							MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center/BgBlack").gameObject.SetActive(false);
						}

						Utility.Log("AAA Black 333 FALSE");
						
						TutorialController.getSharedInstance().introChallengeTutorialCompleted();
						// The quit popup appears only when no other bundle popup is up and the
						// connectivity check fails.
						if (BundleDownloader.GetSharedInstance().m_ptrPopupdisplay == null && !Utility.isInternetAvailable(3000f))
						{
							BundleDownloader.GetSharedInstance().okNativeNoInternetPopup("Assets Not Downloaded", "Required assets haven't been downloaded owing to a connectivity error. The game will quit. Please try relaunching with internet connectivity.", "Ok", string.Empty,BundleDownloader.NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE);
						}
					}
					
					
				}
			}
		}
	}
	
	
	/// <summary>
	/// Order matters here. Narration stops and the main menu is shown before the ship tutorial
	/// event fires. The captain avatar is read before its assignment is cleared, so the old object
	/// can still be destroyed.
	/// </summary>
	public void startShipTutorialAfterNarrationComplete()
	{
		if (MainDriver.GetSharedInstance().m_ptrLoaderUiRoot != null)
		{
			MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.SetActive(true);
		}

		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ANALYTICS_STEP);
		
		MainDriver.g_bIsIntroMissionFinished = true;
		
		SoundManager.SharedInstance.StopAllSounds();
		SoundManager.SharedInstance.unloadSounds(SoundManager.SOUND_CATEGORY.NARRATION);
		
		MainDriver.m_bIsQuickTask = false; 
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);
		        
        if (MainDriver.GetSharedInstance().m_ptrLoaderUiRoot != null)
        {
            MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center").gameObject.SetActive(true);
            MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center/Tex_Startrek").gameObject.SetActive(true);					
            MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center/BgBlack").gameObject.SetActive(false);
        }

		Utility.Log("AAA Black 666 FALSE");
		
		// Start the Ship Tutorial
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_START_SHIP_TUTORIAL); 
		
		Avatar ava = Avatar.GetAssignedOfficerAtRank(EOfficerRank.captain);
        Avatar.SetAssignedOfficerAtRank(null, true);
        if (ava != null)
        {
            ava.Destroy();
        }		
	}
	
	/// <summary>
	/// Needs descriptionArray set and index inside its range; an index outside it throws on the
	/// lookup.
	/// </summary>
	public void displayMissionLayer()
	{
		//Make sure loading panel is OFF
		if (MainDriver.GetSharedInstance().m_ptrLoaderUiRoot != null)
		{
			MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.SetActive(false);
		}
		
		string message = descriptionArray[index].ToString();
		m_ptrInitiateIntroChallengePanel.transform.FindChild("Anchor - Center/CenterPanel/lbl_Info").GetComponent<UILabel>().text = message;
			
		// 1.3333334 is a 4:3 ratio (e.g. 1024x768); on such screens the three anchors are squashed
		// to 80% height.
		if (Mathf.Approximately((float)Screen.width / Screen.height , 1.3333334f))
		{
			m_ptrInitiateIntroChallengePanel.transform.FindChild("Anchor - Center").transform.localScale = new Vector3(1.0f,0.8f,1.0f);
			m_ptrInitiateIntroChallengePanel.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1.0f,0.8f,1.0f);
			m_ptrInitiateIntroChallengePanel.transform.FindChild("Anchor - Bottom").transform.localScale = new Vector3(1.0f,0.8f,1.0f);
		}
		
		// Narration plays only for multi-page popups. Pages 0 to 4 each have a clip, and later
		// pages play nothing after StopAllSounds.
		if (descriptionArray.Count > 1)
		{
			SoundManager.SharedInstance.StopAllSounds();
			switch(index)
			{
			case 0:
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_GreetingsAdmiral,1.0f,false,(int)SoundManager.SOUND_CATEGORY.NARRATION,0);
					break;
				}
			case 1:
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_YouveBeen,1.0f,false,(int)SoundManager.SOUND_CATEGORY.NARRATION,0);
					break;
				}
			case 2:
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_PleaseBeAware,1.0f,false,(int)SoundManager.SOUND_CATEGORY.NARRATION,0);
					break;
				}
			case 3:
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AdditionallyYour,1.0f,false,(int)SoundManager.SOUND_CATEGORY.NARRATION,0);
					break;
				}
			case 4:
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ButBeWarned,1.0f,false,(int)SoundManager.SOUND_CATEGORY.NARRATION,0);
					break;
				}
			}
		}
	}
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
	}
	
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
		case EventId.EVENT_FIRST:
			{
				if (_isIntroChallengeTapped)
				{
					introMissionPopUpTapped();
				}
				
				break;
			}

		}
	}
	
	public void OnDestroy()
	{
		UnRegisterEvents();
		if (m_ptrInitiateIntroChallengePanel != null)
		{
			UnityEngine.Object.Destroy(m_ptrInitiateIntroChallengePanel); 
		}
	}	
}
