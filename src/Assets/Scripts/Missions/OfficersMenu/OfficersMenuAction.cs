/*
 * Runs the officers menu panel. Its buttons play sounds and raise events through the shared
 * EventHandler, and a touch handler raycasts into the scene and turns hits on tagged colliders
 * into officer-name or category click events, with the label text as payload. ShowOfficerAvatars
 * parents each assigned officer's avatar under one of eight slot transforms and pauses that
 * officer's story, icons and quick-task timer. RestoreAllAvatars reverses this: it resumes stories
 * and timers, shows icons again and restores each avatar's saved state. Every handler that raises
 * an event calls RestoreAllAvatars first, and touch handling depends on Start having cached the
 * camera and registered the listener.
 */
using UnityEngine;
using System.Collections;

public class OfficersMenuAction : MonoBehaviour , IEventListener
{
	/// <summary>
	/// Camera used to turn screen positions into rays. Start sets it from UIController, so it must
	/// run before GetOfficerButtonObject is called.
	/// </summary>
	private Camera  gameCamera = null;
	/// <summary>
	/// Parent of the slot transforms Avatar_01 to Avatar_08. Start finds it, and ShowOfficerAvatars
	/// looks it up again before use.
	/// </summary>
	private Transform avatarParent = null;
	
	/// <summary>
	/// Caches the camera and slot parent, then subscribes to EVENT_FIRST so Event_Handler_Callback
	/// starts receiving touch events.
	/// </summary>
	public void Start()
	{
		gameCamera = UIController.camera_nui;
		avatarParent = transform.FindChild("CenterPannel/Avatars");
		RegisterEvents();
	}
	
	
	/// <summary>
	/// Avatars are restored before EVENT_OFFICERSPANEL_EXIT is raised, so listeners of that event
	/// find officers back in their saved state.
	/// </summary>
	public void OnClickExit()
	{				
		RestoreAllAvatars();	
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERSPANEL_EXIT);	
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Close);
	}
	
	
	/// <summary>
	/// Runs each time the panel is enabled and hands OnClickExit to UIController as the device
	/// back-button delegate, so the back key acts like the exit button.
	/// </summary>
	public void OnEnable()
	{
		// The delegate is resolved from the method name string, so this text must stay in step
		// with the name of OnClickExit.
		EventDelegate ToExit = new EventDelegate( this , "OnClickExit");				
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate( ToExit );
	}
	
	public void OnClickActive()
	{
	}
	
	public void OnClickReserve()
	{
		RestoreAllAvatars();
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERSRESERVE_CLICK);	
	}
	
		
	/// <summary>
	/// Three sounds play before the restore, then EVENT_SICKOFFICERS_CLICK is raised.
	/// OnClickFederationExchange uses the same order with EVENT_SHOW_STORE.
	/// </summary>
	public void OnClickSick()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
		
		RestoreAllAvatars();
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICERS_CLICK);
	}
		
	public void OnClickRecruit()
	{
		RestoreAllAvatars();
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_RECRUITSCREEN_ENABLE);	
	}
	
	public void OnClickFederationExchange()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
		
		RestoreAllAvatars();
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_STORE);
			
	}
	
	/// <summary>
	/// Casts an unlimited-length ray from gameCamera through touchPos and checks only the first
	/// collider hit. It returns that object only when its tag is OfficerName or OfficerCatg and
	/// returns null for anything else or no hit. Sounds play inside this lookup, so the caller gets
	/// feedback before it acts on the result: confirm plus open for names, prompt plus open for
	/// categories.
	/// </summary>
	public GameObject GetOfficerButtonObject(Vector2 touchPos)
	{			
		Ray ray = gameCamera.ScreenPointToRay(touchPos);			
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			if(hit.collider)
			{
				if(hit.collider.tag == "OfficerName")
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
					
					return hit.collider.gameObject;
				}
				else if(hit.collider.tag == "OfficerCatg")
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
					
					return hit.collider.gameObject;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// The first loop finds stories whose avatar is the one currently assigned at that avatar's
	/// rank. For each it hides the loading and notification icons and pauses the story, so stories
	/// of unassigned officers keep running. Each slot then receives the officer for a fixed rank:
	/// 01 captain, 02 first officer, 03 medical, 04 engineer, 05 helmsman, 06 security, 07 comm, 08
	/// counselor.
	/// </summary>
	public void ShowOfficerAvatars()
	{		
		for(int i = 0;i<OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count;i++)
		{
			if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == Avatar.GetAssignedOfficerAtRank(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar.GetOfficerRank()))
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
				
		// Looked up again here so the slot parent is found even when this runs before Start.
		avatarParent = transform.FindChild("CenterPannel/Avatars");

		DisplayAvatar( avatarParent.FindChild("Avatar_01") , Avatar.GetAssignedOfficerAtRank(EOfficerRank.captain)); 
		DisplayAvatar( avatarParent.FindChild("Avatar_02") , Avatar.GetAssignedOfficerAtRank(EOfficerRank.firstofficer)); 
		DisplayAvatar( avatarParent.FindChild("Avatar_03") , Avatar.GetAssignedOfficerAtRank(EOfficerRank.medical));
		DisplayAvatar( avatarParent.FindChild("Avatar_04") , Avatar.GetAssignedOfficerAtRank(EOfficerRank.engineer));
		DisplayAvatar( avatarParent.FindChild("Avatar_05") , Avatar.GetAssignedOfficerAtRank(EOfficerRank.helmsman));
		DisplayAvatar( avatarParent.FindChild("Avatar_06") , Avatar.GetAssignedOfficerAtRank(EOfficerRank.security));
		DisplayAvatar( avatarParent.FindChild("Avatar_07") , Avatar.GetAssignedOfficerAtRank(EOfficerRank.comm));
		DisplayAvatar( avatarParent.FindChild("Avatar_08") , Avatar.GetAssignedOfficerAtRank(EOfficerRank.counselor));
	}
	
	/// <summary>
	/// Always hides the slot's own UISprite, filled or empty. With an avatar, it writes the trimmed
	/// officer name into the UILabel on the first child of Text_Name. A captain also swaps the
	/// Avatar_01 shine sprite and stretches its scale to (1.25, 1.6, 1.25). Any empty slot,
	/// whichever rank it holds, sets the Avatar_01 shine scale to (1, 0.9, 1).
	/// </summary>
	private void DisplayAvatar( Transform _RankPos , Avatar _avatar  )
	{
		_RankPos.GetComponent<UISprite>().enabled = false;
		
		if(_avatar != null)
		{
			_RankPos.FindChild("Text_Name").GetChild(0).GetComponent<UILabel>().text = Avatar.trimOfficerName(_avatar.GetOfficerInfo().label);
			if(_avatar.GetOfficerRank() == EOfficerRank.captain)
			{
				transform.FindChild("CenterPannel/Avatars/Avatar_01/Avatar_Shine").GetComponent<SpriteRenderer>().sprite =  Resources.Load<Sprite>( "UI/Images/characterGlow");
				transform.FindChild("CenterPannel/Avatars/Avatar_01/Avatar_Shine").transform.localScale = new Vector3(1.25f,1.6f,1.25f);
			}
		
		
			// A running quick task has its ring timer paused and loader ring hidden while the
			// avatar sits in the menu. RestoreAllAvatars resumes the timer and shows the ring
			// again.
			if(_avatar.GetQuickTask() != null)
			{
				if(_avatar.GetQuickTaskRingTimer() != null)
				{
					_avatar.GetQuickTaskRingTimer().PauseTimer();
				}
				if(_avatar.GetLoaderRing() != null)
				{
					_avatar.GetLoaderRing().SetActive(false);
				}
			}
		
		
			// State is saved before SetState moves the avatar to STATE_INACTIVE below.
			// RestoreToPreviousState in RestoreAllAvatars can then return it to its pre-menu
			// state; saving after SetState would store the inactive state instead.
			_avatar.SaveStateToHolder();
			_avatar.GetAvatarGameObject().transform.parent = _RankPos;		
			// With x and y at zero the avatar centres on its slot. It is offset to local z -50 and
			// scaled to 4 in the slot's space.
			Vector3 _av3Pos = Vector3.zero;
			_av3Pos.z = -50;
			_avatar.GetAvatarGameObject().transform.localPosition = _av3Pos;
			_avatar.GetAvatarGameObject().transform.localScale = Vector3.one * 4;
			// Moves the avatar to the layer named NGUI, the layer of the UI the slots belong to.
			_avatar.ChangeAvatarLayer( _avatar.GetAvatarGameObject().transform , LayerMask.NameToLayer("NGUI") );	
			_avatar.GetAvatarGameObject().SetActive(true);
			// The timer is cleared and the state set to inactive only after the avatar is saved,
			// reparented and activated.
			_avatar.ClearTimer();
			_avatar.SetState(E_AVATAR_STATES.STATE_INACTIVE);
		}
		else
		{
			transform.FindChild("CenterPannel/Avatars/Avatar_01/Avatar_Shine").transform.localScale = new Vector3(1f,0.9f,1f);
		}
	}
	
	/// <summary>
	/// Static and uses no instance fields, so the avatars can be put back without a panel instance.
	/// The story loop applies the same assigned-at-rank test as ShowOfficerAvatars, so while
	/// assignments are unchanged it resumes exactly the stories that were paused.
	/// </summary>
	public static void RestoreAllAvatars()
	{
		for(int i = 0;i<OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count;i++)
		{
			if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar == Avatar.GetAssignedOfficerAtRank(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar.GetOfficerRank()))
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

		// Each of the eight rank blocks below does the same thing, and the null check skips ranks
		// with no assigned officer. A quick task has its ring timer resumed with ResumeTimer(true)
		// and its loader ring shown. The avatar's saved state is then restored and its collider
		// switched on.
		Avatar captainAvatar = Avatar.GetAssignedOfficerAtRank(EOfficerRank.captain);
	
		if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.captain) != null)
		{
			if(captainAvatar.GetQuickTask() != null)
			{
				if(captainAvatar.GetQuickTaskRingTimer() != null)
				{
					captainAvatar.GetQuickTaskRingTimer().ResumeTimer(true);
				}
				if(captainAvatar.GetLoaderRing() != null)
				{
					captainAvatar.GetLoaderRing().SetActive(true);
				}
			}
		
		
			captainAvatar.RestoreToPreviousState();
			captainAvatar.GetAvatarGameObject().collider.enabled = true;
		}

		Avatar firstofficerAvatar = Avatar.GetAssignedOfficerAtRank(EOfficerRank.firstofficer);
	
		if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.firstofficer) != null)
		{
			if(firstofficerAvatar.GetQuickTask() != null)
			{
				if(firstofficerAvatar.GetQuickTaskRingTimer() != null)
				{
					firstofficerAvatar.GetQuickTaskRingTimer().ResumeTimer(true);
				}
				if(firstofficerAvatar.GetLoaderRing() != null)
				{
					firstofficerAvatar.GetLoaderRing().SetActive(true);
				}
			}
		
			firstofficerAvatar.RestoreToPreviousState();
			firstofficerAvatar.GetAvatarGameObject().collider.enabled = true;
		}

		Avatar medicalAvatar = Avatar.GetAssignedOfficerAtRank(EOfficerRank.medical);

		if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.medical) != null)
		{
			if(medicalAvatar.GetQuickTask() != null)
			{
				if(medicalAvatar.GetQuickTaskRingTimer() != null)
				{
					medicalAvatar.GetQuickTaskRingTimer().ResumeTimer(true);
				}
				if(medicalAvatar.GetLoaderRing() != null)
				{
					medicalAvatar.GetLoaderRing().SetActive(true);
				}
			}
		
			medicalAvatar.RestoreToPreviousState();
			medicalAvatar.GetAvatarGameObject().collider.enabled = true;
		}

		Avatar engineerAvatar = Avatar.GetAssignedOfficerAtRank(EOfficerRank.engineer);
	
		if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.engineer) != null)
		{
			if(engineerAvatar.GetQuickTask() != null)
			{
				if(engineerAvatar.GetQuickTaskRingTimer() != null)
				{
					engineerAvatar.GetQuickTaskRingTimer().ResumeTimer(true);
				}
				if(engineerAvatar.GetLoaderRing() != null)
				{
					engineerAvatar.GetLoaderRing().SetActive(true);
				}
			}
		
			engineerAvatar.RestoreToPreviousState();
			engineerAvatar.GetAvatarGameObject().collider.enabled = true;
		}

		Avatar helmsmanAvatar = Avatar.GetAssignedOfficerAtRank(EOfficerRank.helmsman);
	
		if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.helmsman) != null)
		{
			if(helmsmanAvatar.GetQuickTask() != null)
			{
				if(helmsmanAvatar.GetQuickTaskRingTimer() != null)
				{
					helmsmanAvatar.GetQuickTaskRingTimer().ResumeTimer(true);
				}
				if(helmsmanAvatar.GetLoaderRing() != null)
				{
					helmsmanAvatar.GetLoaderRing().SetActive(true);
				}
			}
		
			helmsmanAvatar.RestoreToPreviousState();
			helmsmanAvatar.GetAvatarGameObject().collider.enabled = true;
		}

		Avatar securityAvatar = Avatar.GetAssignedOfficerAtRank(EOfficerRank.security);

		if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.security) != null)
		{
			if(securityAvatar.GetQuickTask() != null)
			{
				if(securityAvatar.GetQuickTaskRingTimer() != null)
				{
					securityAvatar.GetQuickTaskRingTimer().ResumeTimer(true);
				}
				if(securityAvatar.GetLoaderRing() != null)
				{
					securityAvatar.GetLoaderRing().SetActive(true);
				}
			}
		
			securityAvatar.RestoreToPreviousState();
			securityAvatar.GetAvatarGameObject().collider.enabled = true;
		}

		Avatar commAvatar = Avatar.GetAssignedOfficerAtRank(EOfficerRank.comm);

		if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.comm) != null)
		{
			if(commAvatar.GetQuickTask() != null)
			{
				if(commAvatar.GetQuickTaskRingTimer() != null)
				{
					commAvatar.GetQuickTaskRingTimer().ResumeTimer(true);
				}
				if(commAvatar.GetLoaderRing() != null)
				{
					commAvatar.GetLoaderRing().SetActive(true);
				}
			}
		
			commAvatar.RestoreToPreviousState();
			commAvatar.GetAvatarGameObject().collider.enabled = true;
		}

		Avatar counselorAvatar = Avatar.GetAssignedOfficerAtRank(EOfficerRank.counselor);
	
		if(Avatar.GetAssignedOfficerAtRank(EOfficerRank.counselor) != null)
		{
			if(counselorAvatar.GetQuickTask() != null)
			{
				if(counselorAvatar.GetQuickTaskRingTimer() != null)
				{
					counselorAvatar.GetQuickTaskRingTimer().ResumeTimer(true);
				}
				if(counselorAvatar.GetLoaderRing() != null)
				{
					counselorAvatar.GetLoaderRing().SetActive(true);
				}
			}
		
			counselorAvatar.RestoreToPreviousState();
			counselorAvatar.GetAvatarGameObject().collider.enabled = true;
		}
	}
	
	
	
	/// <summary>
	/// Only EVENT_FIRST is subscribed. UnRegisterEvents removes that same subscription.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener( EventId.EVENT_FIRST , this );
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_FIRST , this );
	}
	
	
	/// <summary>
	/// EVENT_FIRST is the only event handled. The data argument is ignored, and the screen position
	/// is read from Input.mousePosition instead.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{					
		switch (type)
		{
		
		case EventId.EVENT_FIRST:
			
				
				GameObject theOfficers = GetOfficerButtonObject(Input.mousePosition);
			
				if(theOfficers != null)
				{
					// The tag picks the event. An OfficerName hit sends EVENT_OFFICERBUTTON_CLICK
					// with key officerItem, and an OfficerCatg hit sends EVENT_OFFICERCATG_CLICK
					// with key officerCatg. In both cases avatars are restored before the event is
					// raised.
					if(theOfficers.collider.tag == "OfficerName")
					{
					
						RestoreAllAvatars();
						
						Hashtable theName = new Hashtable();
						
						// The hit object's first child must carry a UILabel, and its text becomes
						// the payload. A hit on a button labelled "Bridge", for example, sends
						// {officerItem: "Bridge"}.
						string OfficerName = theOfficers.transform.GetChild(0).GetComponent<UILabel>().text;
					
						theName.Add("officerItem",OfficerName);
					
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERBUTTON_CLICK , theName);
					}
					else if(theOfficers.collider.tag == "OfficerCatg")
					{
					
						RestoreAllAvatars();
						
						Hashtable theCatg = new Hashtable();
						
						string OfficerCatg = theOfficers.transform.GetChild(0).GetComponent<UILabel>().text;
					
						theCatg.Add("officerCatg",OfficerCatg);
					
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERCATG_CLICK , theCatg);
					}
				
					theOfficers = null;
				}	
				
			break;

		}
	}
	
	
}
