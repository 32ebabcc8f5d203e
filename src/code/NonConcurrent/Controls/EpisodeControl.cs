/// <summary>
/// Keeps at most one running Episode behind a lazily created shared instance, passes each Update
/// call on to it, and on stop destroys it, marks the current challenge mission completed and
/// releases the story, avatar and challenge image bundles.
/// </summary>
public class EpisodeControl
{
	
	private static EpisodeControl m_instance;
	
	private Episode m_Episode;
	
	public EpisodeControl()
	{
	}
	
	public static EpisodeControl SharedInstance()
	{
		// The instance is created on the first call, and every later call returns that same
		// object.
		if(m_instance == null)
		{
			m_instance = new EpisodeControl();
		}
		return m_instance;
	}
	
	public void StartEpisode(EpisodesInfo _EpisodeInfo, QuadrantSystemInfo _QuadrantSystem, string _QuadrantLabel, string _QuadrantCode, string _OfficerName)
	{
		Episode newEpisode = new Episode(_EpisodeInfo, _QuadrantSystem, _QuadrantLabel, _QuadrantCode, _OfficerName);
		if(newEpisode != null)
			m_Episode = newEpisode;
		
	}
	
	public void Update ()
	{
		if(m_Episode != null)
		{
			// Does nothing until StartEpisode has stored an episode.
			m_Episode.Update();
		}
	}
	
	public void StopEpisode()
	{
		if(m_Episode != null)
		{
			m_Episode.Destroy();
			// Clearing the field means a repeated StopEpisode skips Destroy, and Update stops
			// forwarding.
			m_Episode = null;
		}
	
		// Runs even when no episode was active.
		ChallengeControl.SharedInstance().setCurrentMissionCompleted();
		BundleDownloader.GetSharedInstance().releaseBundle( BundleDownloader.BUNDLEID.STORIES, true );
		BundleDownloader.GetSharedInstance().releaseBundle( BundleDownloader.BUNDLEID.AVATARS_NEW, true );	
		BundleDownloader.GetSharedInstance().releaseBundle( BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG, true );	
		BundleDownloader.GetSharedInstance().releaseBundle( BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG, true );	
		BundleDownloader.GetSharedInstance().releaseBundle( BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG, true );	
		BundleDownloader.GetSharedInstance().releaseBundle( BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG, true );	
		BundleDownloader.GetSharedInstance().releaseBundle( BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG, true );	
	}
	
	public Episode GetCurrentEpisode()
	{
		// Returns null before any start or after StopEpisode.
		return m_Episode;
	}
}
