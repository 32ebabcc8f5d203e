/*
 * Shows a two-page PvP intro message on the shared challenge-intro prefab and then starts the PvP
 * tutorial. Init builds the panel and starts a timer. Taps (EVENT_FIRST) are ignored until
 * EVENT_TIMER_DESTROYED arrives for that exact timer, which shows the bottom label and enables
 * tapping. The first accepted tap shows the second page and restarts the timer. The second
 * accepted tap calls StartPVPTutorial, which tears the popup down and clears the shared instance.
 */
using System;
using UnityEngine;

public class PVPIntroPopUp  : IEventListener
{
	private GameObject m_introPanel;
	public static PVPIntroPopUp m_sharedInstance = null;	
	private bool introPanelTapped = true;
	/// <summary>
	/// Set only by the matching timer event and cleared on each accepted tap, so a tap during the
	/// wait does nothing.
	/// </summary>
	private bool tapToContinueEnabled;
	private Timer m_timer;
	/// <summary>
	/// Counts accepted taps: 1 shows the second page, and 2 ends the intro and resets the count to
	/// 0.
	/// </summary>
	private int count;

	public PVPIntroPopUp()
	{
	}
	
	public static PVPIntroPopUp GetSharedInstance()
	{
		if (m_sharedInstance == null)
		{
			m_sharedInstance = new PVPIntroPopUp();
		}
		return m_sharedInstance;
	}
		
	public void Init()
	{
        // Culling mask 1 makes the main camera render only layer 0 while the intro is up.
        UIController.camera_main.cullingMask = 1;
		RegisterEvents();

		m_introPanel = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/ChallengeIntroPanel").gameObject;
		m_introPanel.name = "PvPIntroPopUp";
		
		UILabel bodyText = m_introPanel.transform.FindChild("Anchor - Center/CenterPanel/lbl_Info").GetComponent<UILabel>();
		m_introPanel.transform.FindChild("Anchor - Center/CenterPanel/lbl_Title").GetComponent<UILabel>().text = "MESSAGE FROM STARFLEET";
		bodyText.fontSize = 50;
		bodyText.alignment = NGUIText.Alignment.Justified;
		bodyText.maxLineCount = 20;
        bodyText.text = "Admiral, we have received some grave news. An adversary, the likes of which we have never seen before, is threatening to invade the Trexelian expanse. We have received several transmissions over an unknown frequency but have not been able to intercept and determine its location yet. The transmissions reveal a large enemy fleet being assembled and an imminent attack on the Federation.";

		m_introPanel.transform.FindChild("Anchor - Bottom/lbl_Title"). transform.localPosition = new Vector3(-185.0f,50,0);
		m_introPanel.transform.FindChild("Anchor - Left"). transform.localPosition = new Vector3(225.0f, 35.0f, 0.0f) ;
		m_introPanel.transform.FindChild("Anchor - Bottom/lbl_Title").gameObject.SetActive(false);
		
		// Kept so the timer handler can tell this timer apart from any other timer being
		// destroyed.
		m_timer = (Timer)TimerController.SharedInstance().AddTimer(3f, Const.NOTIFICATION_TYPE.NONE, null);
		
		// At iPad resolution the panel gets its own fixed scale, and the bottom label moves from y
		// 50 to y -50.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_introPanel.transform.localScale = new Vector3(0.0027777778f, 0.00215f, 0.0027777778f);
			m_introPanel.transform.FindChild("Anchor - Bottom/lbl_Title").transform.localPosition = new Vector3(-185.0f, -50, 0.0f);
		}
	}
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch(type)
		{
		case EventId.EVENT_FIRST:
		{
			if (introPanelTapped && tapToContinueEnabled)
			{
				count++;
				if (count == 1)
				{
					tapToContinueEnabled = false;
					m_introPanel.transform.FindChild("Anchor - Center/CenterPanel/lbl_Info").GetComponent<UILabel>().text = "We are inviting all Admirals to compete against each other in a grand battle exercise. Form fleets, master combat maneuvers and get ready for the biggest challenge of your lives. When the time comes, the fate of the Federation will be in your hand, Admiral!";
					m_timer = (Timer)TimerController.SharedInstance().AddTimer(3f, Const.NOTIFICATION_TYPE.NONE, null);
					m_introPanel.transform.FindChild("Anchor - Bottom/lbl_Title").gameObject.SetActive(false);
				}
				else if (count == 2)
				{
					tapToContinueEnabled = false;
						count = 0;
						StartPVPTutorial();
				}
			}
			break;
		}
		case EventId.EVENT_TIMER_DESTROYED:
		{
			// Compared by reference, so events for other timers are ignored.
			if (m_timer != null && m_timer == (Timer)data)
			{
				m_introPanel.transform.FindChild("Anchor - Bottom/lbl_Title").gameObject.SetActive(true);
				tapToContinueEnabled = true;
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Restores the UI root and starts the tutorial only if the saved status is not complete.
	/// OnDestroy runs in both cases; clearing m_sharedInstance there means the next
	/// GetSharedInstance builds a fresh popup.
	/// </summary>
	public void StartPVPTutorial()
	{
		UIController.GetSharedInstance().m_ptrGameObject.transform.FindChild("Camera/Root").gameObject.SetActive(true);
		if (!PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
		{
			PVPTutorialController.GetSharedInstance().b_IsPVPTutorialRunning = true;
			PVP_MainDriver.GetSharedInstance().LoadPVPTutorialInfo();
			PVPTutorialController.GetSharedInstance().StartPVPTutorial();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
		}
		
		OnDestroy();		
	}
	
	public void OnDestroy()
	{
		UnRegisterEvents();
		m_sharedInstance = null;
		if (m_introPanel != null)
		{
			UnityEngine.Object.Destroy(m_introPanel);
		}
	}
}
