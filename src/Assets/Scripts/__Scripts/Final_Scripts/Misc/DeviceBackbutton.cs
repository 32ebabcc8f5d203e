using UnityEngine;

public class DeviceBackbutton : MonoBehaviour 
{
	public OfficerStory m_SelectedOfficerStory;
	public Mission m_SelectedExplorationMission;
	public ExplorationControl m_SelectedSectorExploration;
	public OfferManager m_offerManagerInstance;
	public ExplorationMapMenuAction m_ExplorationMapMenuInstance;
	//The static instance
	public static DeviceBackbutton Instance;
	
	public DeviceBackbutton()
	{
	}
	
	/// <summary>
	/// Each Awake overwrites the static Instance, so with more than one DeviceBackbutton in the
	/// scene the last one to wake is the one used. Awake runs before any Start, so handlers that
	/// fire during scene start-up can already read it.
	/// </summary>
	void Awake()
	{
		//We have to assaign the backbutton this way apparently
		//because when we do E.G. A homepageinit and need the instance or any other event
		//the instance is still nil because its getting created when the trigger was executed
		Instance = this;
	}
	
	//Click on the back button while in a officer story
	public void OnClickOfficerStoryBack()
	{
		// With no officer story selected, the back press is ignored.
		if( m_SelectedOfficerStory != null )
		{
			m_SelectedOfficerStory.OnClickDelay();
		}
	}
	
	/// <summary>
	/// This handler delays nothing. It engages the selected story, so pressing it confirms rather
	/// than cancels.
	/// </summary>
	public void OnClickOfficerStoryRewards()
	{
		if( m_SelectedOfficerStory != null )
		{
			m_SelectedOfficerStory.OnClickEngage();
		}
	}
	
	//Click on the back button while in a summary screen
	public void OnClickRedalertBack()
	{
		// The current red alert is looked up again for the call, so it must not change between the
		// check and the exit.
		if( RedAlertControl.SharedInstance().GetCurrentRedAlert() != null )
		{
			RedAlertControl.SharedInstance().GetCurrentRedAlert().OnClickExit();
		}
	}
	
	//Click on the back button while in a m ission
	public void OnClickExplorationMissionBack()
	{
		if( m_SelectedExplorationMission != null )
		{
			m_SelectedExplorationMission.OnClickMissionInfoExit();
		}
	}
	
	/// <summary>
	/// On the mission info screen, back rejects the mission start instead of exiting the info view.
	/// </summary>
	public void OnClickExplorationMissionInfoBack()
	{
		if( m_SelectedExplorationMission != null )
		{
			m_SelectedExplorationMission.OnClickMissionStartScreenReject();
		}
	}
	
	//Click on the back button while in a Episode
	public void OnClickEpisodeBack()
	{
		if( EpisodeControl.SharedInstance().GetCurrentEpisode() != null )
		{
			EpisodeControl.SharedInstance().GetCurrentEpisode().OnClickDelay();
		}
	}
	
	//Click on the back button while in a Away Mission
	public void OnClickAwayMissionBack()
	{
		if( AwayMissionControl.SharedInstance().GetCurrentAwayMission() != null )
		{
			AwayMissionControl.SharedInstance().GetCurrentAwayMission().OnClickDelay();
		}
	}
	
	//Click on the back button while in a sectorcomplete screen
	public void OnClickSectorExplorationAccept()
	{
		m_SelectedSectorExploration.OnClickAccept();
	}
	
	//Click on the back button while in a systemexplored popup
	public void OnClickSystemExploredPopupAccept()
	{
		m_ExplorationMapMenuInstance.OnClickAccept();
	}
	
	public void OnClickContinueOnAnnouncement()
	{
		m_offerManagerInstance.OnContinueClick();
	}
	
	public void OnClickCloseOnAnnouncement()
	{
		m_offerManagerInstance.OnCloseClick();	
	}
	
	/// <summary>
	/// A back press on an announcement has no effect here.
	/// </summary>
	public void OnClickBackOnAnnouncement()
	{
	}
}
