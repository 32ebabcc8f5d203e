/*
 * Keeps one lazily created shared controller that owns at most one active RedAlert. StartRedAlert
 * loads the story, avatar and challenge image bundles when the opening mission or ship tutorial is
 * running, then builds the alert. Update forwards each tick to that alert. StopRedAlert destroys
 * the alert, marks the current mission completed and releases the same bundles, so a start must
 * come before each stop.
 */
using UnityEngine;

public class RedAlertControl {
	
	/// <summary>
	/// Created on the first SharedInstance call and reused after that.
	/// </summary>
	static RedAlertControl m_Instance = null;
	/// <summary>
	/// Null before StartRedAlert and again after StopRedAlert; Update and GetCurrentRedAlert read
	/// it.
	/// </summary>
	private RedAlert m_RedAlert;
	
	public RedAlertControl () {
	}
	
	public static RedAlertControl SharedInstance()
	{
		if( m_Instance == null )
		{
			m_Instance = new RedAlertControl();
		}
		return m_Instance;
	}
	
	public void StartRedAlert(RedAlertInfo _Info, QuadrantSystemInfo _quadrantSystemInfo, string _quadrantLabel,
	                          string _quadrantCode, string _officerName)
	{

		// Bundles are requested here only during the opening mission or ship tutorial.
		if( SessionManager.SharedInstance().getOpeningMissionStatus() || MainDriver.g_bIsShipTutorialRunning ) {
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.STORIES, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG, null);
			BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG, null);
		}
		
		// A new alert replaces any current one without calling Destroy on the old one.
		RedAlert obj = new RedAlert(_Info,_quadrantSystemInfo,_quadrantLabel,_quadrantCode,_officerName);
		if( obj != null )
		{
			m_RedAlert = obj;
		}
	}
	
	public void StopRedAlert()
	{
		// Throws if no alert is active, because m_RedAlert is used without a null check.
		m_RedAlert.Destroy();
		m_RedAlert = null;
		ChallengeControl.SharedInstance().setCurrentMissionCompleted();
		// Releases all seven bundles that StartRedAlert may load, even when this run did not load
		// them.
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.STORIES, true);
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.AVATARS_NEW, true);
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET1_PNG, true);
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET2_PNG, true);
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET3_PNG, true);
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET4_PNG, true);
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.CHALLENGE_SET5_PNG, true);
	}

	public void Update()
	{
		// Does nothing between alerts, so it can be called every frame.
		if( m_RedAlert != null )
		{
			m_RedAlert.Update();
		}
	}

	public RedAlert GetCurrentRedAlert()
	{
		return m_RedAlert;
	}
}
