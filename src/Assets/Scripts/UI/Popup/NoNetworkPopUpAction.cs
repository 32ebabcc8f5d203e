/*
 * Button handlers for popups held by BundleDownloader. Each handler destroys the shared popup
 * object and clears its reference. Most also reset the flag for the popup they answer, then quit
 * the app, open the store link or retry.
 */
using UnityEngine;

public class NoNetworkPopUpAction : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnClickNoNetworkGameInfoNotAvailablePopUpYes()
	{
		Debug.Log("NETWORK <========== No Network Quit ==========>");
		
		// Quit is called before the cleanup that follows.
		Application.Quit();
		
		Destroy(BundleDownloader.GetSharedInstance().m_ptrPopupdisplay);
		
		BundleDownloader.GetSharedInstance().m_ptrPopupdisplay = null;
		
		BundleDownloader.GetSharedInstance().m_bIsFromNoNetworkPopUp  = false;
	}
	
	public void OnClickNoNetworkGameInfoAvailablePopUpYes()
	{
		Destroy(BundleDownloader.GetSharedInstance().m_ptrPopupdisplay);
		
		BundleDownloader.GetSharedInstance().m_ptrPopupdisplay = null;
		
		BundleDownloader.GetSharedInstance().m_bIsFromNoNetworkOfflineModePopUp = false;
		
		Debug.Log("NETWORK <========== No Network Offline mode ==========>");
	}
	
	public void OnClickUpdateAvailablePopUpYes()
	{
		Debug.Log("UPDATE <========== Update Available ==========>");
		
		Destroy(BundleDownloader.GetSharedInstance().m_ptrPopupdisplay);
		
		BundleDownloader.GetSharedInstance().m_ptrPopupdisplay = null;
		
		BundleDownloader.GetSharedInstance().m_bIsFromUpdateRequiredPopUp = false;

		Application.OpenURL(Const.PLAY_STORE_LINK);
		
		Application.Quit();
	}
	
	public void OnClickQuit()
	{
		Debug.Log("NETWORK <========== No Network Quit ==========>");
		
		Destroy(BundleDownloader.GetSharedInstance().m_ptrPopupdisplay);
		
		BundleDownloader.GetSharedInstance().m_ptrPopupdisplay = null;
		
		// Clears the update-required flag, not a no-network flag.
		BundleDownloader.GetSharedInstance().m_bIsFromUpdateRequiredPopUp  = false;
		
		Application.Quit();		
	}
	
	public void OnClickRetry()
	{
		Debug.Log("NETWORK <========== No Network Retry ==========>");
		
		Destroy(BundleDownloader.GetSharedInstance().m_ptrPopupdisplay);
		
		BundleDownloader.GetSharedInstance().m_ptrPopupdisplay = null;
		
		BundleDownloader.GetSharedInstance().m_bIsFromNoNetworkQuitRetryPopUp  = false;
		
		// The read-bundle coroutine restarts only if the static flag asks for it; clearing the
		// flag keeps a second retry from starting another.
		if(BundleDownloader.needtoStarCoRoutineReadBundle)
		{
			BundleDownloader.GetSharedInstance().StartReadBundleCoroutine();
			BundleDownloader.needtoStarCoRoutineReadBundle=false;	
		}
		
	}
	
	public void OnClickOK()
	{
		// Only removes the popup; no flag is reset.
		Destroy(BundleDownloader.GetSharedInstance().m_ptrPopupdisplay);
		
		BundleDownloader.GetSharedInstance().m_ptrPopupdisplay = null;
	}
}
