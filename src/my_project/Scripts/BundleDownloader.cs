/*
 * Downloads, caches and serves the game's Unity asset bundles, and drives the loader screen's
 * progress bar and no-network popups. Start finds the loader UI. Online, it fetches the bundle
 * list JSON after the user-info read calls back; offline, it replays the list saved in
 * PlayerPrefs. startGameFlow parses that list into bundleData and counts the bundles still to
 * fetch. It then starts readGameInfoBundle for slot 0 and the readBundle chain, which handles one
 * slot per run from m_bundleLoadedCurrentIndex to the end of AssetBundleFileNames. getPathFromType
 * and getTimeStamp read bundleData, so they only work after startGameFlow has parsed a list.
 */
using UnityEngine;

using SimpleJSON;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reached through GetSharedInstance as the component on the MainDriver object; as an
/// IEventListener it receives loader progress events from EventHandler.
/// </summary>
public class BundleDownloader : MonoBehaviour
	, IEventListener
{
    /// <summary>
    /// Invoked by loadBundle or _loadBundle once the requested slot of m_bundles has been filled or
    /// found already filled.
    /// </summary>
    public delegate void callback();
    private const int MAX_LOADER = 17;
    private const int MAX_COMMON_BUNDLE = 4;
    private const int MAX_COMMON_BUNDLE_FOR_MAP = 21;
    /// <summary>
    /// Each value is an index into both m_bundles and AssetBundleFileNames, so the order here must
    /// match that array entry for entry; MAX_BUNDLES is 32, the names array's length and the table
    /// size.
    /// </summary>
    public enum BUNDLEID{
        NONE = -1,
        GAME_INFO = 0,
        DEFAULT_SESSION ,
        SOUND_COMMON_EXPLORATION,
        SOUND_CHALLENGE_SPACECOMBACT,
        SOUND_COMMON_UI,
        PLANET_ATLAS,
        ANIMATION_PNG,
        STORIES,
        SOUND_NARRATION,
        SOUND_CHALLENGE_CHARACTERCOMBACT,
        SOUND_CHALLENGE_DIPLOMACY,
        SOUND_CHALLENGE_ENGINEERING,
        SOUND_CHALLENGE_MEDICAL,
        SOUND_CHALLENGE_SCIENCE,
        SOUND_MINIGAME,
        AVATARS_NEW,
        CHALLENGE_SET1_PNG,
        CHALLENGE_SET2_PNG,
        CHALLENGE_SET3_PNG,
        CHALLENGE_SET4_PNG,
        CHALLENGE_SET5_PNG,
        SPECIAL_PACKS,
        VIP_ROOMS,
        PVP_CARDSINFO,
        PVP_CARDSFX,
        PVP_SHIPSINFO,
        PVP_SHIPSCOMBAT,
        PVP_OFFICERS,
        PVP_GUILDS,
        PVP_SOUNDS,
        BOT_NAMES,
        PVP_CHALLENGE_DATA,
        MAX_BUNDLES,
    };

    /// <summary>
    /// Null in a slot means the bundle is not loaded yet or was released by releaseBundle.
    /// </summary>
    public AssetBundle[] m_bundles;
    /// <summary>
    /// Only the first three values select button wiring in okNativeNoInternetPopup; OK_POPUP and
    /// COUNT get no click handler there.
    /// </summary>
    public enum NETWORK_POPUP_TYPE {
        NONE = -1,
        NO_NETWORK_GAMEINFO_NOT_AVAILABLE = 0,
        NO_NETWORK_GAMEINFO_AVAILABLE = 1,
        NO_NETWORK_QUIT_RETRY = 2,
        OK_POPUP = 3,
        COUNT = 4
    };

    public bool m_initializeGameInfoSuccessful;
    /// <summary>
    /// Set only when the GameInfo bundle lands in slot 0.
    /// </summary>
    public bool m_gameInfoBundleDownloaded;
    /// <summary>
    /// readBundle's next slot; it starts at 1 because readGameInfoBundle loads slot 0.
    /// NonSerialized keeps an inspector value from replacing that start.
    /// </summary>
    [System.NonSerialized]
    public int m_bundleLoadedCurrentIndex = 1;

    /// <summary>
    /// Set when readBundle has passed the last slot; until then the loader events leave the bar to
    /// the download progress.
    /// </summary>
    public bool bIsDownloadComplete;

    public bool bIsCommonDownloadComplete;
    /// <summary>
    /// Each of these flags is set by okNativeNoInternetPopup for the popup type it opened.
    /// readBundle reads the first and third to skip its download-progress math, and startGameFlow
    /// reads the second.
    /// </summary>
    public bool m_bIsFromNoNetworkPopUp;
    public bool m_bIsFromNoNetworkOfflineModePopUp;
    public bool m_bIsFromNoNetworkQuitRetryPopUp;
    public bool m_bIsFromUpdateRequiredPopUp;
    /// <summary>
    /// The "list" array of the asset list JSON; each entry supplies "type", "file_path" and "ts"
    /// for one bundle name.
    /// </summary>
    private JSONArray bundleData; 

    /// <summary>
    /// The slot readBundle stored last; reset to -1 once every slot is done.
    /// </summary>
    public int m_lastBundleLoaded = -1;
    /// <summary>
    /// Sent as the unity_asset_type query parameter; readUnityAssetsData sets it to 2 before each
    /// fetch.
    /// </summary>
    public int assetBundleType = 2;
	/// <summary>
	/// 1-based number of the downloaded bundle shown in the label; it rises after each bundle that
	/// was not already cached.
	/// </summary>
	private int currentLoadingBundleCount = 1;

    public static bool isIntruptedDownload;
    public static int downloadTimeStarted;
    public WWW gameAssetsGameInfo;
    public bool cacheCleared;
    /// <summary>
    /// The current readBundle request; it is disposed and nulled before each restart, so a skipped
    /// slot leaves it null.
    /// </summary>
    public WWW gameAssets;
    /// <summary>
    /// True only while readBundle waits on a load.
    /// </summary>
    public bool isReadBundleCoroutineInProgress;
    /// <summary>
    /// Read from StreamingAssets by readTutorialBundle; freed by releaseTutorialBundles.
    /// </summary>
    public AssetBundle tutorialBundle;
    private bool _bundleLoaded;

    /// <summary>
    /// Ids that an _loadBundle call is waiting on. A second call for the same id ends at once,
    /// before its callback.
    /// </summary>
    private List<BUNDLEID> downloadQueue = new List<BUNDLEID>();
    /// <summary>
    /// Index i holds the name for BUNDLEID i. The name is both the "type" searched in bundleData
    /// and, with ".unity3d", the file name under StreamingAssets/Tutorial/Bundles.
    /// </summary>
    public string[] AssetBundleFileNames = {
        "GameInfo",
        "DefaultSession",
        "sound_commonExploration",
        "sound_Challenge_SpaceCombact",
        "sound_commonUI",
        "planetSectorImages",
        "animationPng",
        "stories",
        "sound_narration",
        "sound_Challenge_CharacterCombact",
        "sound_Challenge_Diplomacy",
        "sound_Challenge_Engineering",
        "sound_Challenge_Medical",
        "sound_Challenge_Science",
        "sound_minigame",
        "avatars_new",
        "challenge_1000",
        "challenge_1000_1400",
        "challenge_1400_2000",
        "challenge_2000_2500",
        "challenge_2500_3000",
        "Packs",
        "vip_rooms",
        "PvPCardsInfo",
        "PvPCardsFX",
        "PvPShipsInfo",
        "PvPShipsCombat",
        "PvPOfficers",
        "PvPGuilds",
        "PvPSounds",
        "BotNames",
        "PVPChallengeData"
    };
    /// <summary>
    /// Cached result of GetSharedInstance.
    /// </summary>
    static BundleDownloader m_ptrBundleDownloader = null;
    /// <summary>
    /// These three loader objects are found under "Root" in Start.
    /// </summary>
    public GameObject _loader;
    public GameObject _loadingText;
    public GameObject _versionText;
  
    
    /// <summary>
    /// The popup now shown; while it is non-null every popup builder returns early, so at most one
    /// popup exists at a time.
    /// </summary>
    public GameObject m_ptrPopupdisplay;
    /// <summary>
    /// Last fraction shown on the bar; avatar and map events add their share to it.
    /// </summary>
    float m_fLoaderPerc = 0.0f;
    /// <summary>
    /// Looks up MainDriver on the first call only, then returns the cached component.
    /// </summary>
    public static BundleDownloader GetSharedInstance() {
        if(m_ptrBundleDownloader == null) {
            m_ptrBundleDownloader = GameObject.Find("MainDriver").GetComponent<BundleDownloader>() as BundleDownloader;
        }
        return m_ptrBundleDownloader;
    }
    
	/// <summary>
	/// Clamps perc to 1 and lights blocks Tex_Block0 up to perc times the child count of
	/// LoaderBlocks, with at least one. For example, 10 blocks at 0.35 gives 3 blocks (0 to 2).
	/// Blocks are only switched on, never off, so the bar never shrinks. The label shows "n/total"
	/// while more than one bundle must be downloaded, unless avatar loading has started or the
	/// count has reached the total.
	/// </summary>
	void ProcessLoader1(float perc)
	{
		if(perc > 1)
		{
			perc = 1;
		}
		
		if(_loader == null)
		{
			return;
		}     

			 int maxLoader = _loader.transform.FindChild("LoaderBlocks").childCount;		    

		int loaderToIncrease = (int)(perc * maxLoader);

		// A call with 0 or a small fraction still shows one block.
		if (loaderToIncrease < 1)
		{
			loaderToIncrease = 1;
		}

		for(int i=0;i < loaderToIncrease;i++)
		{
            _loader.transform.FindChild("LoaderBlocks/Tex_Block"+ i).gameObject.SetActive(true);

			if(bundlesToDownload > 1)
			{
				if(currentLoadingBundleCount >= bundlesToDownload || MainDriver.g_bHasAvatarLoadingStarted)
				{						
					_loadingText.GetComponent<UILabel>().text = "Loading Game. Please Wait...";
				}
				else
				{						
					_loadingText.GetComponent<UILabel>().text = "Downloading Assets (" + currentLoadingBundleCount + "/" + bundlesToDownload + "). Please Wait...";						 
				}      

			}
			else
			{
				_loadingText.GetComponent<UILabel>().text = "Loading. Please Wait...";
			}
		}

	}

	/// <summary>
	/// Callback for the user-info read; the flag is ignored and the asset list fetch always starts.
	/// </summary>
	void StartReadingUnityAssetsData(bool arg)
	{
		StartCoroutine(readUnityAssetsData());
	}
    void Start()
    {
        // One slot per BUNDLEID below MAX_BUNDLES.
        m_bundles = new AssetBundle[32];

        _loader = GameObject.Find("Root").transform.FindChild ("Camera/Panel/Anchor - Center/Loader_new").gameObject;
        _loadingText=GameObject.Find("Root").transform.FindChild ("Camera/Panel/Anchor - Center/lbl_LoadingText").gameObject;
        _versionText=GameObject.Find("Root").transform.FindChild ("Camera/Panel/Anchor - Center/lbl_VersionNumber").gameObject;
        
		// On 4:3 screens the loader parts are squashed to 0.8 height; popups do the same.
		if(Mathf.Approximately(((float)Screen.width / (float)Screen.height), 4.0f/3.0f)){
			_loader.transform.localScale = new Vector3(1,0.8f,1);
			_loadingText.transform.localScale = new Vector3(1,0.8f,1);
			_versionText.transform.localScale = new Vector3(1,0.8f,1);
			
		}            
        
         // 0.06 of, say, 10 blocks is 0, so the minimum of one block is shown.
         ProcessLoader1(0.06f);
         
         
        // The tutorial bundle is loaded only until the player passes the third level.
        if(!MainDriver.GetSharedInstance().isCrossedThirdLevel())
           StartCoroutine(readTutorialBundle());

		// Online, the list fetch waits for the user-info read. Offline, a saved list is only used
		// when a session exists; otherwise the quit popup is shown.
		if(Utility.isInternetAvailable(3000)) {
			SocialConnect.SharedInstance().StartreadUserInfoServerCoroutine(new ST_FB.CallBack(StartReadingUnityAssetsData));
		} else {
			if(PlayerPrefs.HasKey("UnityAssetLinks")) {
				if(SessionManager.SharedInstance().CheckSessionExists()) {
					string savedStorageData = PlayerPrefs.GetString("UnityAssetLinks");
					startGameFlow(savedStorageData,true);
				} else {
					if(m_ptrPopupdisplay == null) {
						okNativeNoInternetPopup("No Network Connectivity" , "Your device needs to be connected to the internet to download required assets. The game will quit. Please try relaunching with internet connectivity.", "Ok" , string.Empty ,NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE);
					}
				}
			}
			else
			{
				if(m_ptrPopupdisplay == null) {
					okNativeNoInternetPopup("No Network Connectivity" , "Your device needs to be connected to the internet to download required assets. The game will quit. Please try relaunching with internet connectivity.", "Ok" , string.Empty ,NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE);
				}
			}
		}

       
        RegisterEvents();       
    }
    
    
    /// <summary>
    /// Removes the listeners so EventHandler stops calling this component once it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        
      UnRegisterEvents();
    }
    
    /// <summary>
    /// Drops the first character and parses the rest as a number. For example, a code with digits
    /// 1250 is below 1400, so it maps to CHALLENGE_SET2_PNG. A code shorter than two characters, or
    /// a tail that is not an integer, makes Substring or int.Parse throw.
    /// </summary>
    public BUNDLEID getChallengeBundleFomeCode(string code) {
        string challengeString = code.Substring(1,code.Length-1);
        int challengeNumber = int.Parse(challengeString);
        if (challengeNumber < 1000) {
            return BUNDLEID.CHALLENGE_SET1_PNG;
        } else if (challengeNumber < 1400) {
            return BUNDLEID.CHALLENGE_SET2_PNG;
        } else if (challengeNumber < 2000) {
            return BUNDLEID.CHALLENGE_SET3_PNG;
        } else if (challengeNumber < 2500) {
            return BUNDLEID.CHALLENGE_SET4_PNG;
        } else {
            return BUNDLEID.CHALLENGE_SET5_PNG;
        }
    }    
    /// <summary>
    /// Before the opening mission is done, or while the ship tutorial runs, a TextAsset of the same
    /// name in Resources/Tutorial/Story takes precedence for any bundle but GameInfo. If there is
    /// none, the bundle is used, and its slot must be loaded or Load is called on null.
    /// </summary>
    public TextAsset getTextAsset(BUNDLEID bundleID, string assetName)
    {
        if((bundleID != BundleDownloader.BUNDLEID.GAME_INFO && !SessionManager.SharedInstance().getOpeningMissionStatus()) || MainDriver.g_bIsShipTutorialRunning)
        {
            TextAsset returnValue = Resources.Load<TextAsset>("Tutorial/Story/" + assetName);
            if(returnValue!=null)
            {
                return returnValue;
            }
        }
        return m_bundles[(int)bundleID].Load(assetName, typeof(TextAsset)) as TextAsset;
		
    }
    
    /// <summary>
    /// Has no Resources fallback and throws if the slot is empty or the asset is missing.
    /// </summary>
    public string getTextAssetString(BUNDLEID bundleID, string assetName) {
        return (m_bundles[(int)bundleID].Load(assetName, typeof(TextAsset)) as TextAsset).text;
    }
    
    public bool checkFileAvailabilityInBundle(BUNDLEID bundleID, string fileName) {
        
           return m_bundles[(int)bundleID].Contains(fileName);
    }
    
    /// <summary>
    /// Returns null while the bundle is not loaded or after releaseBundle.
    /// </summary>
    public AssetBundle getBundle(BUNDLEID bundleID)
    {
        return m_bundles[(int)bundleID];
    }

    /// <summary>
    /// Builds the no-network popup under the loader's center anchor, fills its labels and wires
    /// buttons by type. negativeAction labels Btn_Empty, but only the quit/retry type gives that
    /// button a handler. Each wired type also sets its m_bIsFrom flag, which readBundle and
    /// startGameFlow read later.
    /// </summary>
    public void okNativeNoInternetPopup(string title, string message, string positiveAction, string negativeAction, NETWORK_POPUP_TYPE type) {
		if(GetSharedInstance().m_ptrPopupdisplay != null) {
			return;
		}
        
        GameObject loaderUiRootPanel = MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel").gameObject;

        GameObject loaderUiRootAnchorCenter = MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center").gameObject;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null , "UI/Prefabs/PopUps/PopupTypeNoNetwork");

        m_ptrPopupdisplay.transform.parent = loaderUiRootAnchorCenter.transform;

        m_ptrPopupdisplay.transform.localScale = Vector3.one;

        if(Mathf.Approximately(((float)Screen.width / (float)Screen.height), 4.0f/3.0f)){
            m_ptrPopupdisplay.transform.localScale = new Vector3(1f,0.8f,1);
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP_NO_NETWORK_POSITION;       

        // Depth 4 sets the popup panel's draw order against the loader panels.
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = 4;       

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = negativeAction;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = positiveAction;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = title;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;

		if (type == NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE)
		{
			m_bIsFromNoNetworkPopUp = true;
			EventDelegate eventDelegate  =  new EventDelegate(loaderUiRootPanel.GetComponent<NoNetworkPopUpAction>(), "OnClickNoNetworkGameInfoNotAvailablePopUpYes");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(eventDelegate);
		}
		else if (type == NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_AVAILABLE)
		{       
			m_bIsFromNoNetworkOfflineModePopUp = true;
			EventDelegate eventDelegate  =  new EventDelegate(loaderUiRootPanel.GetComponent<NoNetworkPopUpAction>(), "OnClickNoNetworkGameInfoAvailablePopUpYes");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(eventDelegate);
		}
		else if (type == NETWORK_POPUP_TYPE.NO_NETWORK_QUIT_RETRY)
		{       
			m_bIsFromNoNetworkQuitRetryPopUp = true;                           
			
			EventDelegate quitGameEventDelegate  =  new EventDelegate(loaderUiRootPanel.GetComponent<NoNetworkPopUpAction>(), "OnClickQuit");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(quitGameEventDelegate);

			EventDelegate retryGameEventDelegate  =  new EventDelegate(loaderUiRootPanel.GetComponent<NoNetworkPopUpAction>(), "OnClickRetry");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(retryGameEventDelegate);
		}
    }
    /// <summary>
    /// Same layout as okNativeNoInternetPopup, but the empty button's collider is turned off, so
    /// only OK, wired to OnClickOK, can be pressed.
    /// </summary>
    public void createOkPopup(string title, string message) {
		if(GetSharedInstance().m_ptrPopupdisplay != null) {
			return;
		}
        
        GameObject loaderUiRootPanel = MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel").gameObject;
        
        GameObject loaderUiRootAnchorCenter = MainDriver.GetSharedInstance().m_ptrLoaderUiRoot.transform.FindChild("Camera/Panel/Anchor - Center").gameObject;
        
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
        
        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null , "UI/Prefabs/PopUps/PopupTypeNoNetwork");
        
        m_ptrPopupdisplay.transform.parent = loaderUiRootAnchorCenter.transform;
        
        m_ptrPopupdisplay.transform.localScale = Vector3.one;

		if(Mathf.Approximately(((float)Screen.width / (float)Screen.height), 4.0f/3.0f))
        {
            m_ptrPopupdisplay.transform.localScale = new Vector3(1f,0.8f,1);
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP_NO_NETWORK_POSITION;
        
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = 4;
        
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<BoxCollider>().enabled = false;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "OK";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = title;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;

        EventDelegate eventDelegate  =  new EventDelegate(loaderUiRootPanel.GetComponent<NoNetworkPopUpAction>(), "OnClickOK");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(eventDelegate);

    }


    /// <summary>
    /// Started by name, as every start of readBundle is, which is what lets StopReadBundleCoroutine
    /// stop the chain.
    /// </summary>
    public void StartReadBundleCoroutine()
    {
        StartCoroutine("readBundle");
    }


    public void StopReadBundleCoroutine()
    {
        StopCoroutine("readBundle");
    }
         
    /// <summary>
    /// On a request error it falls back to the list saved in PlayerPrefs, or to an empty string if
    /// none exists. Either way it calls startGameFlow with offline false, so a fallback list is
    /// saved again as it is.
    /// </summary>
    IEnumerator readUnityAssetsData()
	{
		assetBundleType = 2; 

		string url = DownloadContentManager.getInstance().getBundleServer() + "/unityAssets/unityAssetsList.json?unity_asset_type=" + assetBundleType;
		WWW www = new WWW(url);

        string downloadedData = string.Empty;
		yield return www;

		if (www.error != null)
		{  
            if(PlayerPrefs.HasKey("UnityAssetLinks"))
			downloadedData = PlayerPrefs.GetString("UnityAssetLinks");           				

		}
		else
		{
            downloadedData = www.text;
            Utility.Log("BBB PlayerPrefs.HasKeyGameInfo 333");
		}
		
		
        startGameFlow(downloadedData,false);
        www.Dispose();
        www = null;
    }
    
    
    /// <summary>
    /// Needs a parsed node with a non-empty "list". A bundle counts toward bundlesToDownload when
    /// it is not cached at its "ts" version and not shipped in StreamingAssets. For example, 32
    /// names, 4 shipped and 3 cached give 25. The count is added to, not reset, on each call.
    /// </summary>
    public void startGameFlow(string downloadedData, bool offline){
        Utility.Log("BBB PlayerPrefs.HasKeyGameInfo 9909090 >>" + downloadedData);
        JSONNode node = JSONResult.Parse(downloadedData);
        bool corruptedJSONNode = false;
        if (node != null && node["list"].Count > 0)
        {
            bundleData = node["list"].AsArray;
            for (int i = 0; i < AssetBundleFileNames.Length; i++)
            {
                bool cached = Caching.IsVersionCached(getPathFromType(AssetBundleFileNames[i]), getTimeStamp(AssetBundleFileNames[i]));
                if (!cached && !isFromStreamingAssets(i)) {
                    bundlesToDownload++;
                    Utility.Log("BBB bundlesToDownload Count: " + bundlesToDownload +"" +AssetBundleFileNames[i] + "Length: " + AssetBundleFileNames.Length);
                }                           
            }
            
            
            MainDriver.loadGameInfoInitializingTime = (int)Time.time;
            // GameInfo and the readBundle chain then load in parallel.
            StartCoroutine(readGameInfoBundle());           

            StartCoroutine("readBundle");

            MainDriver.assetStartTime = (int)Time.time;

            // Offline with a session and no offline-mode popup yet: if nothing is missing the game
            // continues in offline mode, otherwise the quit popup opens.
            if (!GetSharedInstance().m_bIsFromNoNetworkOfflineModePopUp && SessionManager.SharedInstance().CheckSessionExists() && null == m_ptrPopupdisplay && offline)
            {
                if (bundlesToDownload == 0)
                    okNativeNoInternetPopup("No Network Connectivity", "No Internet connection. The game will launch in offline mode.", "Ok", string.Empty, NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_AVAILABLE);
                else
                    okNativeNoInternetPopup("No Network Connectivity", "Your device needs to be connected to the internet to download required assets. The game will quit. Please try relaunching with internet connectivity.", "Ok", string.Empty, NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE);
            }
            
            if (corruptedJSONNode)
            {
                if (m_ptrPopupdisplay == null) {
                    Utility.Log("BBB  *Corrupt*");
                    okNativeNoInternetPopup("Missing File!", "One or more required assets are missing and the game will close. Please try relaunching with internet connectivity.", "Ok", string.Empty, NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE);
                }
            }
            else
            {
                //if not corrupted, keep on saving the JSON data in the player
                if (!offline)
                {
                    PlayerPrefs.DeleteKey("UnityAssetLinks");           
                    PlayerPrefs.SetString("UnityAssetLinks", downloadedData.ToString());   
                }                           

                // If the earlier offline check already opened a popup, this block does nothing,
                // because it needs m_ptrPopupdisplay to be null.
                if (offline && bundlesToDownload != 0)
                {
                    if (m_ptrPopupdisplay == null && (SessionManager.SharedInstance().CheckSessionExists() && SessionManager.SharedInstance().getOpeningMissionStatus()))
                    {

                        // Stops the readBundle chain by name before the quit popup.
                        StopCoroutine("readBundle");
                        StopCoroutine(readGameInfoBundle());
                        okNativeNoInternetPopup("Assets Not Downloaded", "Required assets haven't been downloaded owing to a connectivity error. The game will quit. Please try relaunching with internet connectivity.", "Ok", string.Empty, NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE);
                    }
                }
            }

        }
        else if (m_ptrPopupdisplay == null)
        {
            Utility.Log("BBB PJSONNode node error ");
			okNativeNoInternetPopup("Missing File!", "One or more required assets are missing and the game will close. Please try relaunching with internet connectivity.", "Ok", string.Empty, NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE);
        }
    }
    
    
    /// <summary>
    /// True for 25 of the 32 slots. It is false only for GameInfo, DefaultSession, both common
    /// sounds, planet atlas, animation PNGs and packs. readBundle skips a listed slot if it is
    /// already cached, and unloads it right after loading. It is later read on demand through
    /// loadBundle.
    /// </summary>
    public bool checkForCacheAvailabilty(int index) {
        if(index == (int)BUNDLEID.SOUND_CHALLENGE_SPACECOMBACT || index == (int)BUNDLEID.SOUND_NARRATION || index == (int)BUNDLEID.SOUND_CHALLENGE_CHARACTERCOMBACT
           || index == (int)BUNDLEID.SOUND_CHALLENGE_DIPLOMACY || index == (int)BUNDLEID.SOUND_CHALLENGE_ENGINEERING || index == (int)BUNDLEID.SOUND_CHALLENGE_MEDICAL || index == (int)BUNDLEID.SOUND_CHALLENGE_SCIENCE || index == (int)BUNDLEID.SOUND_MINIGAME
           || index == (int)BUNDLEID.AVATARS_NEW || index == (int)BUNDLEID.CHALLENGE_SET1_PNG || index == (int)BUNDLEID.CHALLENGE_SET2_PNG || index == (int)BUNDLEID.CHALLENGE_SET3_PNG
           || index == (int)BUNDLEID.CHALLENGE_SET4_PNG || index == (int)BUNDLEID.CHALLENGE_SET5_PNG || index == (int)BUNDLEID.STORIES || index == (int)BUNDLEID.VIP_ROOMS
           || index == (int)BUNDLEID.PVP_CHALLENGE_DATA || index == (int)BUNDLEID.PVP_CARDSFX || index == (int)BUNDLEID.PVP_CARDSINFO || index == (int)BUNDLEID.PVP_GUILDS || index == (int)BUNDLEID.PVP_OFFICERS
           || index == (int)BUNDLEID.PVP_SHIPSCOMBAT || index == (int)BUNDLEID.PVP_SHIPSINFO || index == (int)BUNDLEID.PVP_SOUNDS || index == (int)BUNDLEID.BOT_NAMES)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// These four bundles ship inside StreamingAssets, so they are never downloaded or counted, and
    /// readBundle treats them as cached.
    /// </summary>
    public bool isFromStreamingAssets(int index) {
        if(index == (int)BUNDLEID.DEFAULT_SESSION || index == (int)BUNDLEID.SOUND_COMMON_UI  || index == (int)BUNDLEID.SOUND_NARRATION || index == (int)BUNDLEID.SOUND_CHALLENGE_SPACECOMBACT)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Waits for Caching to be ready, then loads GameInfo into slot 0 from cache or server at its
    /// "ts" version. On success MainDriver starts initializing game info; on failure the
    /// missing-file popup opens.
    /// </summary>
    IEnumerator readGameInfoBundle()
    {
        while (!Caching.ready)
            yield return null;

        // The PlayerPrefs flag makes this cache wipe run only on the first launch.
        if(PlayerPrefs.GetInt("cacheCleared",0) == 0) {
            PlayerPrefs.SetInt("cacheCleared",1);
            Caching.CleanCache();
        }

        if(!isFromStreamingAssets((int)BUNDLEID.GAME_INFO)) {
             gameAssetsGameInfo = WWW.LoadFromCacheOrDownload(getPathFromType(AssetBundleFileNames[0]),getTimeStamp(AssetBundleFileNames[0])); 
           } else {
             gameAssetsGameInfo = new WWW(new Uri(Application.streamingAssetsPath + "/Tutorial/Bundles/" + AssetBundleFileNames[0]).ToString() +".unity3d");    
           }
		
        yield return gameAssetsGameInfo;
		
		
		
		if(gameAssetsGameInfo.assetBundle != null)
		{
			
			m_bundles[0] = gameAssetsGameInfo.assetBundle;
            m_gameInfoBundleDownloaded = true;
			
            MainDriver.GetSharedInstance().StartinitGameInfo();
            
		} else if(m_ptrPopupdisplay == null) {
            okNativeNoInternetPopup("Missing File!", "One or more required assets are missing and the game will close. Please try relaunching with internet connectivity.", "Ok", string.Empty, NETWORK_POPUP_TYPE.NO_NETWORK_GAMEINFO_NOT_AVAILABLE);
        }
    }
    public static bool needtoStarCoRoutineReadBundle = false;
    /// <summary>
    /// Downloads the PvPSandbox zip, whose URL comes from bundleData, writes it to the game data
    /// path and extracts it. Before extracting, it deletes only the top-level files of the old
    /// extraction folder, not its subfolders.
    /// </summary>
    private IEnumerator DownloadTestAsset() {
        WWW downloadUrl = new WWW(getPathFromType("PvPSandbox"));
        yield return downloadUrl;
        Debug.Log("PVP SANDBOX : " + getPathFromType("PvPSandbox"));
        if(downloadUrl.error == null) {
            File.WriteAllBytes(DownloadContentManager.getGameDataPath() + "/PvPSandbox.zip", downloadUrl.bytes);
            if(Directory.Exists(DownloadContentManager.getGameDataPath() + "/ExtractedPvPSandbox")) {
    			DirectoryInfo dir = new DirectoryInfo(DownloadContentManager.getGameDataPath() + "/ExtractedPvPSandbox");
    			FileInfo[] files = dir.GetFiles();
    			for (int i = 0; i < files.Length; i++)
    			{
    				files[i].Delete();
    			}
    		}
    		Utility.checkDirectory(DownloadContentManager.getGameDataPath() + "/ExtractedPvPSandbox");
    		ZipUtil.Unzip(DownloadContentManager.getGameDataPath() + "/PvPSandbox.zip", DownloadContentManager.getGameDataPath() + "/ExtractedPvPSandbox");
        }        
    }
    /// <summary>
    /// Only the upper bound is checked; a negative id throws.
    /// </summary>
    public bool isVersionCached(int bundleId)
    {
        if(bundleId<AssetBundleFileNames.Length)
            return Caching.IsVersionCached(getPathFromType(AssetBundleFileNames[bundleId]), getTimeStamp(AssetBundleFileNames[bundleId]));
        return false;
    }
    /// <summary>
    /// There is no error check, so tutorialBundle stays null if the file cannot be read.
    /// </summary>
    IEnumerator readTutorialBundle()
    {
        while(!Caching.ready)
            yield return null;
        WWW tutorialAsset = new WWW(new Uri(Application.streamingAssetsPath + "/Tutorial/Bundles/tutorialBundle.unity3d").ToString());
        yield return tutorialAsset;
        tutorialBundle = tutorialAsset.assetBundle;
    }
    /// <summary>
    /// Unload(true) also destroys objects already loaded from this bundle.
    /// </summary>
    public void releaseTutorialBundles(){
        if(tutorialBundle!=null)
        {
            tutorialBundle.Unload(true);
            tutorialBundle = null;
        }
    }
    /// <summary>
    /// Filled by startGameFlow; it sets both the label text and which progress formula readBundle
    /// uses.
    /// </summary>
    public int bundlesToDownload = 0;

     /// <summary>
     /// Shared by all _loadBundle calls, so the first to finish clears it even if another is still
     /// waiting.
     /// </summary>
     public static bool isBundleLoading = false;
    /// <summary>
    /// Handles one slot, then restarts itself by name. A shipped bundle in the release set, or a
    /// cached bundle in that set, is skipped without loading. Any other shipped bundle is read from
    /// StreamingAssets, and the rest come from LoadFromCacheOrDownload.
    /// </summary>
    IEnumerator readBundle()
    {

		while(!Caching.ready)
             yield return null;
        bool isBundleCached = Caching.IsVersionCached(getPathFromType(AssetBundleFileNames[m_bundleLoadedCurrentIndex]), getTimeStamp(AssetBundleFileNames[m_bundleLoadedCurrentIndex]));
        
        if(!isBundleCached) {
            isBundleCached = isFromStreamingAssets(m_bundleLoadedCurrentIndex);
        }
            isReadBundleCoroutineInProgress = true;

            if(isFromStreamingAssets(m_bundleLoadedCurrentIndex)) {
                if (checkForCacheAvailabilty(m_bundleLoadedCurrentIndex))
                {
                    m_bundleLoadedCurrentIndex += 1;
                } else {
                    gameAssets = new WWW(new Uri(Application.streamingAssetsPath + "/Tutorial/Bundles/" + AssetBundleFileNames[m_bundleLoadedCurrentIndex]).ToString() +".unity3d");    
                    yield return gameAssets;
                }
            } else {
                if (checkForCacheAvailabilty(m_bundleLoadedCurrentIndex))
                {
                    if(Caching.IsVersionCached(getPathFromType(AssetBundleFileNames[m_bundleLoadedCurrentIndex]), getTimeStamp(AssetBundleFileNames[m_bundleLoadedCurrentIndex])))
                        m_bundleLoadedCurrentIndex += 1;
                    else{
                        gameAssets = WWW.LoadFromCacheOrDownload(getPathFromType(AssetBundleFileNames[m_bundleLoadedCurrentIndex]), getTimeStamp(AssetBundleFileNames[m_bundleLoadedCurrentIndex]));
                        yield return gameAssets;
                    }
                } else {
                    gameAssets = WWW.LoadFromCacheOrDownload(getPathFromType(AssetBundleFileNames[m_bundleLoadedCurrentIndex]), getTimeStamp(AssetBundleFileNames[m_bundleLoadedCurrentIndex]));
                    yield return gameAssets;
                }
            }
        isReadBundleCoroutineInProgress = false;
        // A skipped slot leaves gameAssets null, so it bypasses both the store step and the error
        // step and only advances.
        if(gameAssets!=null && gameAssets.assetBundle != null)
        {
            // For a freshly downloaded bundle the bar shows count/total x 0.7, so the 5th of 25
            // gives 0.14. When nothing needed downloading it shows slot/32 x 0.7 instead, so slot
            // 16 gives 0.35. Either way the downloads fill at most 70% of the bar.
            if (!isBundleCached && !GetSharedInstance().m_bIsFromNoNetworkQuitRetryPopUp && !GetSharedInstance().m_bIsFromNoNetworkPopUp)
            {
                if (bundlesToDownload>0)
                {
                    float perc = ((float)currentLoadingBundleCount / (float)(bundlesToDownload)) * 0.7f;
                    ProcessLoader1(perc);
                    currentLoadingBundleCount++;
                    m_fLoaderPerc = perc;
                }
            }
            else
            {
                if (bundlesToDownload <= 0)
                {
                    float perc = ((float)m_bundleLoadedCurrentIndex / (float)(AssetBundleFileNames.Length)) * (float)(0.7);
                    ProcessLoader1(perc);
                    m_fLoaderPerc = perc;
                }

            }
            m_lastBundleLoaded = m_bundleLoadedCurrentIndex;
            m_bundles[m_bundleLoadedCurrentIndex] = gameAssets.assetBundle;

            // Unloaded at once with Unload(true); the bundle stays in the disk cache for a later
            // loadBundle.
            if(checkForCacheAvailabilty(m_bundleLoadedCurrentIndex)) {
            releaseBundle((BUNDLEID)m_bundleLoadedCurrentIndex);
            }
            
            // Only the two common sound bundles feed SoundManager here.
            if (m_bundleLoadedCurrentIndex == (int)BUNDLEID.SOUND_COMMON_UI)
            {
                SoundManager.SharedInstance.loadSounds(BUNDLEID.SOUND_COMMON_UI, -1);
            }
            else if (m_bundleLoadedCurrentIndex == (int)BUNDLEID.SOUND_COMMON_EXPLORATION)
            {
                SoundManager.SharedInstance.loadSounds(BUNDLEID.SOUND_COMMON_EXPLORATION, -1);
            }

         

            if (m_bundleLoadedCurrentIndex == (int)BUNDLEID.SPECIAL_PACKS)
            {         
                MainDriver.packsAtlas = Utility.instantiateAtlasFromBundle(BUNDLEID.SPECIAL_PACKS, "PacksAtlas_prefab");
            }

			if (m_bundleLoadedCurrentIndex == (int)BUNDLEID.PLANET_ATLAS)
			{
				
				 ExplorationControl.SharedInstance().LoadSmallPlanetAtlas();
			}
            // The slot advances only on success, so after a failure a retry resumes at the same
            // slot.
            m_bundleLoadedCurrentIndex++;
			
			// assetStartTime is reset after each loaded bundle.
			MainDriver.assetStartTime = (int)Time.time;
			
		}
		isReadBundleCoroutineInProgress = false;
		if (gameAssets != null && gameAssets.error != null)
		{
			// The bundle could not be fetched: the player retries (NoNetworkPopUpAction.OnClickRetry) or quits.
			needtoStarCoRoutineReadBundle = true;
			// needtoStarCoRoutineReadBundle is set before this popup and the chain stops here.
			okNativeNoInternetPopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Retry", "Quit", NETWORK_POPUP_TYPE.NO_NETWORK_QUIT_RETRY);
			gameAssets.Dispose();
			gameAssets = null;
			yield break;
		}
		// Disposes the request before restarting by name, so each run starts with gameAssets null.
		if (m_bundleLoadedCurrentIndex < AssetBundleFileNames.Length)
		{

            //After the completion of every coroutine. the PWWW is disposed
            if (gameAssets != null)
            {
                gameAssets.Dispose(); 
            }
            gameAssets = null; 

            StartCoroutine("readBundle");
        }
		else
        {
            // After the last slot it marks the download complete, may start the pending ship
            // tutorial, and stores allDataCashed as 1.
            bIsDownloadComplete = true;
			m_lastBundleLoaded = -1;

            if (gameAssets != null)
            {
                gameAssets.Dispose();
            }
            gameAssets = null;


			if(MainDriver.g_bIsIntroMissionFinished && ChallengeIntroPopUp.shipTutorialAfterNarrationComplete)
			{
				ChallengeIntroPopUp.shipTutorialAfterNarrationComplete = false;
				ChallengeIntroPopUp.GetSharedInstance().startShipTutorialAfterNarrationComplete();
			}

            Utility.savePersistentData (Utility.PERSISTENT_KEY.allDataCashed, 1); 
        }
    }


    /// <summary>
    /// If the slot is already filled, func runs at once, before this method returns; otherwise it
    /// runs after the load coroutine ends.
    /// </summary>
    public void loadBundle(BUNDLEID bundleID, callback func = null)
    {
        if (getBundle(bundleID) == null)
        {
            _bundleLoaded = false;
            StartCoroutine(_loadBundle(bundleID, func));
        }
        else if (func != null)
            func();

    }

    public bool isBundleLoaded()
    {
        return _bundleLoaded;
    }
    

    /// <summary>
    /// The slot is set only if it is still empty after the wait, so a bundle stored meanwhile is
    /// kept. A failed load stores null, and func still runs.
    /// </summary>
    public IEnumerator _loadBundle(BUNDLEID bundleID, callback func = null)
    {
        WWW gameAssets = null;
        if (m_bundles[(int)bundleID] == null)
        {
            if (!downloadQueue.Contains(bundleID))
                downloadQueue.Add(bundleID);
            else
                yield break;

            if(isFromStreamingAssets((int)bundleID)) {
                gameAssets = new WWW(new Uri(Application.streamingAssetsPath + "/Tutorial/Bundles/" + AssetBundleFileNames[(int)bundleID]).ToString() +".unity3d");    
            } else {
                gameAssets = WWW.LoadFromCacheOrDownload(getPathFromType(AssetBundleFileNames[(int)bundleID]), getTimeStamp(AssetBundleFileNames[(int)bundleID])); 
            }
            isBundleLoading = true;
            yield return gameAssets;
            if (m_bundles[(int)bundleID] == null)
                m_bundles[(int)bundleID] = gameAssets.assetBundle;
            isBundleLoading = false;

            downloadQueue.Remove(bundleID);
        }
        if(func != null)
            func();
    }
    /// <summary>
    /// Unload(false) frees the bundle but keeps objects already taken from it. The VIP stand and
    /// avatar heads use it so their instances survive.
    /// </summary>
    public void releaseBundle(BUNDLEID bundleID, bool unload=true)
    {
        if(m_bundles[(int)bundleID]!=null)
        {
            m_bundles[(int)bundleID].Unload(unload);
            m_bundles[(int)bundleID] = null;
        }
    }
    
     /// <summary>
     /// Linear search for the entry whose "type" equals the name. It returns its "file_path", or
     /// the literal text "null" when none matches.
     /// </summary>
     public  string getPathFromType(string bundleype)
    {
        string s = "null";
        for(int index_i=0;index_i<bundleData.Count;index_i++){ 

            if(bundleData[index_i]["type"].Value.Equals(bundleype))
            {
                s = bundleData[index_i]["file_path"].Value;
                break;
            }
        }
        return s;
    }
    
    // timestamp field name
    public  int getTimeStamp(string bundleype)
    {
        // Stays -1 when no entry matches; int.Parse throws if "ts" is not an integer. The value is
        // the version passed to Caching and LoadFromCacheOrDownload.
        int ts = -1;
        for(int index_i=0;index_i<bundleData.Count;index_i++){ 

            if(bundleData[index_i]["type"].Value.Equals(bundleype))
            {
                ts = int.Parse(bundleData[index_i]["ts"].Value);
                break;
            }
        }
        return ts;
    }
        
	/// <summary>
	/// Paired with UnRegisterEvents in OnDestroy.
	/// </summary>
	public void RegisterEvents( ) {
		EventHandler.SharedInstance().AddListener(EventId.EVENT_INCREASE_PROCESS_LOADER , this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_AVATAR_LOADED , this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MAP_LOADED, this);
	}
	
	
	public void UnRegisterEvents( ) {
		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_INCREASE_PROCESS_LOADER , this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_AVATAR_LOADED , this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MAP_LOADED, this);
	}

	/// <summary>
	/// Instantiates the stand, then releases the bundle with Unload(false) so the stand keeps its
	/// assets.
	/// </summary>
	private void loadVIPStandContainer()
	{
		Utility.instantiateGameObjectFormBundle(BUNDLEID.VIP_ROOMS, "VIPStand");
		releaseBundle(BUNDLEID.VIP_ROOMS, false);
	}
            
    /// <summary>
    /// data must be a boxed float, or the cast throws. While bundles are still downloading, these
    /// events leave the bar to readBundle.
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
	{
			
		switch (type) {
		
		case EventId.EVENT_INCREASE_PROCESS_LOADER :
			float perc = (float)data;           
            if(GetSharedInstance().bundlesToDownload > 0 && bIsDownloadComplete == false) {
                // Dont show
            }
            else {              
                ProcessLoader1(perc);
            }
			break;
			
		case EventId.EVENT_AVATAR_LOADED :
		    // The avatar share adds to the last shown fraction; ProcessLoader1 clamps any total
		    // above 1.
		    m_fLoaderPerc += (float)data;
            if(GetSharedInstance().bundlesToDownload > 0 && bIsDownloadComplete == false) {
                // Dont show
            }
            else {              
                ProcessLoader1(m_fLoaderPerc);
            }
			
			// Both bundles were released after readBundle loaded them. They are loaded again here,
			// used once, and released with Unload(false).
			GetSharedInstance().loadBundle(BUNDLEID.VIP_ROOMS, loadVIPStandContainer);		
            GetSharedInstance().loadBundle(BUNDLEID.AVATARS_NEW, new callback(() =>
            {
                GameObject headGo = Utility.instantiateGameObjectFormBundle(BUNDLEID.AVATARS_NEW, "heads") as GameObject;
                // The heads object is parented under OT/Containers and renamed "heads".
                headGo .transform.parent = GameObject.Find("OT/Containers").transform;
                headGo.name = "heads";
                GetSharedInstance().releaseBundle(BUNDLEID.AVATARS_NEW, false);
            }));
			
			break;
        case EventId.EVENT_MAP_LOADED:
            m_fLoaderPerc += (float)data;
            if(GetSharedInstance().bundlesToDownload > 0 && bIsDownloadComplete == false) {
                // Dont show
            }
            else {              
                ProcessLoader1(m_fLoaderPerc);
            }
            break;
		}
	}
}
