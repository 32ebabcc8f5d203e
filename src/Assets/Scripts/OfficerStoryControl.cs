/*
 * Keeps running officer stories in one lazily created shared list. Starting a story builds it from
 * its info, quadrant system and exploration map and appends it; Update ticks each one in list
 * order; stopping removes it and calls its Destroy.
 */
using System.Collections.Generic;

public class OfficerStoryControl {
	
	private static OfficerStoryControl m_instance;
	
	public OfficerStory 					   m_SelectedOfficerStory;
	
	public List<OfficerStory>					m_pszOfficerStories							= new List<OfficerStory>();
	
	public OfficerStoryControl()
	{
	}
	
	public static OfficerStoryControl SharedInstance()
	{	
		if( m_instance == null )
		{
			m_instance = new OfficerStoryControl();
		}
		return m_instance;
	}
	
	/// <summary>
	/// This is a plain class, so an owner has to call Update to advance the stories.
	/// </summary>
	public void Update()
	{	
		for( int i = 0; i < m_pszOfficerStories.Count; i++)
		{
			m_pszOfficerStories[i].Update();
		}
	}

	public void StartOfficerStory( OfficerStoryInfo _OfficerStoryInfo , QuadrantSystemInfo _QuadrantSystemInfo , ExplorationMapMenuAction _ExplorationMap )
	{
		OfficerStory	pszOfficerStory = new OfficerStory( _OfficerStoryInfo , _QuadrantSystemInfo , _ExplorationMap );
		
		if( pszOfficerStory != null )
		{
			m_pszOfficerStories.Add( pszOfficerStory );
		}
	}
	
	/// <summary>
	/// Overload that also hands saved story status to the new story.
	/// </summary>
	public void StartOfficerStory( OfficerStoryInfo _OfficerStoryInfo , QuadrantSystemInfo _QuadrantSystemInfo , ExplorationMapMenuAction _ExplorationMap , System.Collections.Hashtable _StoryStatus)
	{
		OfficerStory	pszOfficerStory = new OfficerStory( _OfficerStoryInfo , _QuadrantSystemInfo , _ExplorationMap , _StoryStatus );
		
		if( pszOfficerStory != null )
		{
			m_pszOfficerStories.Add( pszOfficerStory );
		}
	}
	
	/// <summary>
	/// A story that is not in the list is still destroyed.
	/// </summary>
	public void StopOfficerStory( OfficerStory _Story )
	{
		m_pszOfficerStories.Remove( _Story );
		
		_Story.Destroy();
	}
}
