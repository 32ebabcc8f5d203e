/*
 * Holds the backend endpoint constants and builds server URLs from them, and is a lazily created
 * shared holder for the player's identifiers on social and platform services. Callers get the one
 * instance through getInstance, store IDs as logins finish and read them back when building
 * requests; the IAP callbacks use getSKUserID and getSKServer to post purchases. Storing the SK
 * user ID, or reading the native UDID, replaces one specific device identifier with the native
 * UDID from SocialConnect. Storing the IDFA also writes it to persistent data.
 */
using UnityEngine;

public class DownloadContentManager
{
	public const string SOCIAL_EVNERIX_URL                   = "https://st.backend.example/api";
	public const string SOCIAL_EVNERIX_URL_BUNDLE            = "http://st.backend.example/api";
	public const string SOCIAL_EVNERIX_URL_ALPHA             = "http://alpha.backend.example/api";

	public static string VERSION 								= "/v1";
	public static string GAME_CODE 								= "/unitylive-v1-0";
	public static string PVP_GAME_CODE 							= "/star-trek-live-v1-5";
	public static string ASSET_BUNDLE_GAME_CODE               	= "/star-trek-trexels-v2-4";   
	public static string FILE_FORMAT 							= "plist";

	//Links
	public static string JOIN_MY_FLEET_LINK						= "https://play.google.com/store/apps/details?id=com.example.startrek";

	/// <summary>
	/// Takes the version from GAME_CODE, starting at its first '1' and running three characters:
	/// for "/unitylive-v1-0" the first '1' is at index 12, so the result is "1-0". If no '1' is
	/// found, or it is at index 0, the result is "unity". At least three characters must follow the
	/// '1', or Substring throws.
	/// </summary>
	public string getGameVersion()
	{
		int iIndex = -1;
		string strGameVersion = GAME_CODE;

		iIndex = strGameVersion.IndexOf("1");
		if(iIndex > 0)
		{
			return strGameVersion.Substring(strGameVersion.IndexOf("1") , 3);
		}
		else
		{
			return "unity";
		}
	}

	
	private const string SKANALYTICS_SERVER 					= "http://analytics.backend.example/api/v1/trexelsunitylive/bulk/add.json";

	private static DownloadContentManager downloadManager      	= null;

	private string m_SKUserID			= string.Empty;
	private string m_FBUserID			= string.Empty;
	private string m_GCUserID			= string.Empty;
	private string m_twitterUserID		= string.Empty;
	private string m_twitterUserName	= string.Empty;
	private string m_IDFA				= string.Empty;
	private bool m_IDFALimitTracking 	= false;
	public string deviceModel;
	public string deviceUniqueId;
	public string deviceName;

	private string CULPRIT_UDID  									= "cd9e459ea708a948d5c2f5a6ca8838cf";
	private string DEFAULT_IDFA  									= "00000000-0000-0000-0000-000000000000";

	public DownloadContentManager()
	{
		deviceModel 			= SystemInfo.deviceModel;
		deviceName 				= SystemInfo.deviceName;
	}

	/// <summary>
	/// The instance is created on the first call, and every later call returns that same object.
	/// That shared object keeps the user IDs that the setters store.
	/// </summary>
	public static DownloadContentManager getInstance()
	{
		if(downloadManager == null)
		{
			downloadManager = new DownloadContentManager();
		}
		return downloadManager;
	}	

	public static string getGameDataPath()
	{
		return Utility.getDataPath();
	}
	
	public void init()
	{
		
	}
		
	/// <summary>
	/// Joins the base URL, VERSION and a game code. The default uses GAME_CODE, giving base +
	/// "/v1/unitylive-v1-0"; passing true uses PVP_GAME_CODE instead.
	/// </summary>
	public string getSKServer(bool getLiveGameCode = false)
	{
		string SK_URL 		= DownloadContentManager.SOCIAL_EVNERIX_URL + DownloadContentManager.VERSION + (getLiveGameCode? DownloadContentManager.PVP_GAME_CODE : DownloadContentManager.GAME_CODE);
		return SK_URL;
	}
	
	public string getAnalyticsServer()
	{
		return SKANALYTICS_SERVER;
	}

	/// <summary>
	/// Built like getSKServer, but with the asset bundle game code.
	/// </summary>
	public string getBundleServer()
	{
		string url 		= DownloadContentManager.SOCIAL_EVNERIX_URL + DownloadContentManager.VERSION + DownloadContentManager.ASSET_BUNDLE_GAME_CODE;
		return url;
	}
	
	public string getSKUserID()
	{
		return m_SKUserID;
	}
	
	/// <summary>
	/// A null userID throws at Equals. When the ID matches CULPRIT_UDID, it is replaced by
	/// SocialConnect's native UDID. The UDID plugin is started first if that value is still empty.
	/// </summary>
	public void setSKUserID(string userID)
	{
		Debug.Log("Old User Id: "+userID);
		
		if(userID.Equals(CULPRIT_UDID))
		{
			if(string.IsNullOrEmpty(SocialConnect.SharedInstance().nativeUDID))
			{
				SocialConnect.SharedInstance().initUDIDPlugin();
			}
			
			userID 	= SocialConnect.SharedInstance().nativeUDID;
		}
		
		Debug.Log("New User Id: "+userID);
		
		m_SKUserID 	= userID;
	}

	/// <summary>
	/// Makes the same substitution as setSKUserID, but for this device's Unity identifier.
	/// </summary>
	public string getNativeUDID()
	{
		if(SystemInfo.deviceUniqueIdentifier.ToString().Equals(CULPRIT_UDID))
			return SocialConnect.SharedInstance().nativeUDID;
		
		return SystemInfo.deviceUniqueIdentifier.ToString();
	}

	
	public string getFBUserID()
	{
		return m_FBUserID;
	}
	
	public void setFBUserID(string userID)
	{
		m_FBUserID = userID;
	}

	public void setGameCenterUserID(string userID)
	{
		m_GCUserID 	= userID;
	}

	public string getGameCenterUserID()
	{
		return m_GCUserID;
	}
	
	public string getTwitterUserID()
	{
		return m_twitterUserID;
	}
	
	public void setTwitterUserID(string userID)
	{
		m_twitterUserID = userID;
	}

	public string getTwitterUserName()
	{
		return m_twitterUserName;
	}
	
	public void setTwitterUserName(string name)
	{
		m_twitterUserName = name ;
	}
	
	/// <summary>
	/// The value is saved to persistent data before it is cached, so it is stored beyond this
	/// session as well as held in memory.
	/// </summary>
	public void setIDFA(string androidIdfa)
	{
		Utility.savePersistentData(Utility.PERSISTENT_KEY.IDFA , androidIdfa);
		m_IDFA = androidIdfa;
	}
	
	public string getIDFA()
	{
		return m_IDFA;
	}
	
	public void setIDFATrackingLimit(bool idfaTrackingLimit)
	{
		m_IDFALimitTracking = idfaTrackingLimit;
	}
	
	public bool getIDFATrackingLimit()
	{
		return m_IDFALimitTracking;
	}
}
