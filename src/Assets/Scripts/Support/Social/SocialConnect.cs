using UnityEngine;
using System;
using System.Collections;
using System.IO;
using SimpleJSON;

/*
 * The game's link to the social services and to the SK backend's user records: the device id,
 * the user's entry on the server, the tournaments, the screenshot gallery, and the posts that
 * the share buttons ask for (EVENT_FB_POST_MESSAGE, EVENT_TWITTER_POST_MESSAGE, EVENT_SEND_EMAIL).
 */
public class SocialConnect : IEventListener
{
	private static SocialConnect m_Instance;

	public string nativeUDID = string.Empty;
	public bool isFromLevelUpShare = false;
	public bool isMessageShare = false;
	public bool isTournamentRunning = false;
	public Hashtable tournamentHash;
	public int m_iScreenShot_Id = 0;

	public static int m_currentImageId = 0;
	public static bool m_bScreenshotTaken = false;

	private System.Collections.Generic.List<Texture2D> m_pszGalleryTextures = new System.Collections.Generic.List<Texture2D>();

	public static SocialConnect SharedInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new SocialConnect();
			m_Instance.m_iScreenShot_Id = PlayerPrefs.GetInt("ScreenShotId", 0);
			m_Instance.RegisterEvents();
		}
		return m_Instance;
	}

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FB_POST_MESSAGE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TWITTER_POST_MESSAGE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SEND_EMAIL, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_SAVE_YES, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SCREENSHOT_SAVE_NO, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DELETE_GALLERY_IMAGE, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FB_POST_MESSAGE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TWITTER_POST_MESSAGE, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SEND_EMAIL, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_SAVE_YES, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SCREENSHOT_SAVE_NO, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DELETE_GALLERY_IMAGE, this);
	}

	#region Connections

	public static bool IsFacebookConnected()
	{
		return SA_Singleton<SPFacebook>.instance.IsLoggedIn;
	}

	public static bool IsTwitterConnected()
	{
		return ST_Twitter.getInstance().IsLoggedIn();
	}

	// The device's id, made once and kept.
	public void initUDIDPlugin()
	{
		nativeUDID = PlayerPrefs.GetString("NativeUDID", string.Empty);
		if (string.IsNullOrEmpty(nativeUDID))
		{
			nativeUDID = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString("NativeUDID", nativeUDID);
			PlayerPrefs.Save();
		}
	}

	public void setInAppLeveltoCurrentLevel(int level)
	{
		PlayerPrefs.SetInt("InAppLevel", level);
		PlayerPrefs.Save();
	}

	#endregion

	#region Server

	static bool IsSuccess(JSONNode node)
	{
		return node != null && node["status"] != null && node["status"].Value == "success";
	}

	static void StartRoutine(IEnumerator routine)
	{
		MainDriver driver = MainDriver.GetSharedInstance();
		if (driver != null)
			driver.StartExternalCoroutine(routine);
		else
			Debug.Log("SocialConnect: no MainDriver to run the request");
	}

	// Adds (or links) the user on the SK server: the device id and the Facebook id.
	public void addUserToSocialKenesis(string userId, string fbId, EventDelegate.Callback callback)
	{
		StartRoutine(AddUser(userId, fbId, callback));
	}

	IEnumerator AddUser(string userId, string fbId, EventDelegate.Callback callback)
	{
		WWWForm form = new WWWForm();
		if (string.IsNullOrEmpty(nativeUDID))
			initUDIDPlugin();
		form.AddField("username", userId ?? string.Empty);
		form.AddField("fbId", fbId ?? string.Empty);
		form.AddField("udid", nativeUDID);
		WWW www = new WWW(DownloadContentManager.getInstance().getSKServer() + "/users/add.json", form);
		yield return www;
		if (www.error != null || !IsSuccess(JSONResult.Parse(www.text)))
			Debug.Log("addUserToSocialKenesis failed: " + (www.error ?? www.text));
		if (callback != null)
			callback();
	}

	public void checkIfUserExistsSK(string userId, ST_FB.CallBack callback)
	{
		StartRoutine(CheckUser(userId, callback));
	}

	IEnumerator CheckUser(string userId, ST_FB.CallBack callback)
	{
		// The id is a Facebook id or a device id: the server looks for it as either.
		string id = WWW.EscapeURL(userId ?? string.Empty);
		WWW www = new WWW(DownloadContentManager.getInstance().getSKServer() + "/users/get.json?username=" + id + "&fbId=" + id + "&udid=" + id);
		yield return www;
		bool exists = www.error == null && IsSuccess(JSONResult.Parse(www.text));
		if (callback != null)
			callback(exists);
	}

	// Reads the user's record from the server, then lets the caller go on (true when it was read).
	public void StartreadUserInfoServerCoroutine(ST_FB.CallBack callback)
	{
		StartRoutine(ReadUserInfo(callback));
	}

	// The player's SK user id is kept in PlayerPrefs (the device id the first time); the user is
	// added to the server when the server does not know it yet.
	IEnumerator ReadUserInfo(ST_FB.CallBack callback)
	{
		if (string.IsNullOrEmpty(nativeUDID))
			initUDIDPlugin();
		string userId = PlayerPrefs.GetString("SKUserID", string.Empty);
		if (string.IsNullOrEmpty(userId))
			userId = DownloadContentManager.getInstance().getNativeUDID();
		DownloadContentManager.getInstance().setSKUserID(userId);
		userId = DownloadContentManager.getInstance().getSKUserID();
		PlayerPrefs.SetString("SKUserID", userId);

		WWW www = new WWW(DownloadContentManager.getInstance().getSKServer() + "/users/get.json?username=" + WWW.EscapeURL(userId));
		yield return www;
		bool reached = www.error == null;
		if (reached && IsSuccess(JSONResult.Parse(www.text)))
			PlayerPrefs.SetString("UserInfo", www.text);
		else if (reached)
			yield return MainDriver.GetSharedInstance().StartExternalCoroutine(AddUser(userId, DownloadContentManager.getInstance().getFBUserID(), null));
		if (callback != null)
			callback(reached);
	}

	// Sends the player's scores (the server's leader board ranks the players by them).
	public void updateScores(Hashtable scores)
	{
		StartRoutine(UpdateScores(scores));
	}

	IEnumerator UpdateScores(Hashtable scores)
	{
		WWWForm form = new WWWForm();
		form.AddField("username", DownloadContentManager.getInstance().getSKUserID());
		foreach (DictionaryEntry score in scores)
			form.AddField(score.Key.ToString(), score.Value.ToString());
		WWW www = new WWW(DownloadContentManager.getInstance().getSKServer() + "/users/updateScores.json", form);
		yield return www;
		if (www.error != null || !IsSuccess(JSONResult.Parse(www.text)))
			Debug.Log("updateScores failed: " + (www.error ?? www.text));
	}

	public void initTournaments()
	{
		StartRoutine(ReadTournaments());
	}

	IEnumerator ReadTournaments()
	{
		WWW www = new WWW(DownloadContentManager.getInstance().getSKServer() + "/tournaments/list.json");
		yield return www;
		Hashtable table = new Hashtable();
		if (www.error == null && PListManager.ParseJSONText(www.text, ref table))
		{
			tournamentHash = table;
			Hashtable list = table["list"] as Hashtable;
			ArrayList single = list != null ? list["single"] as ArrayList : null;
			isTournamentRunning = single != null && single.Count > 0;
		}
	}

	#endregion

	#region Gallery

	// Loads the saved screenshots (ScreenShots/SavedScreenN.png) into the gallery screen: each a small image on its
	// grid and a large one on its horizontal view.
	public void InitializeGallery()
	{
		removeGalleryTextures();
		for (int id = 1; id <= m_iScreenShot_Id; id++)
		{
			Texture2D texture = Utility.LoadPNG(SavedScreenPath(id));
			if (texture != null)
			{
				texture.name = "SavedScreen" + id;
				m_pszGalleryTextures.Add(texture);
			}
		}
		if (m_pszGalleryTextures.Count > 0 && m_currentImageId == 0)
			m_currentImageId = 1;
		Transform gallery = UIController.camera_nui.transform.GetChild(0).FindChild("Gallery");
		gallery.GetComponent<GalleryScreenAction>().Initialize();
		foreach (Texture2D texture in m_pszGalleryTextures)
		{
			foreach (string grid in new string[] { "CenterAnchor/DraggablePanel", "CenterAnchor/DraggablePanel_Horizontal/GridView" })
			{
				GameObject image = new GameObject(texture.name);
				image.transform.parent = gallery.FindChild(grid);
				UITexture picture = image.AddComponent<UITexture>();
				picture.mainTexture = texture;
				// The picture's collider covers it, so the one centred in the large view is the one a ray from the centre meets.
				image.AddComponent<BoxCollider>().size = new Vector3(picture.width, picture.height, 1f);
			}
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ADD_GALLERY_IMAGE, int.Parse(texture.name.Substring("SavedScreen".Length)));
		}
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NO_IMAGES_AVAILABLE);
	}

	private Texture2D m_ptrScreenShot;

	// Where the screenshot of that number is saved.
	static string SavedScreenPath(int id)
	{
		return Utility.getDataPath() + "/ScreenShots/SavedScreen" + id + ".png";
	}

	// The frame of the screenshot, read once it is drawn; the player is asked whether to keep it.
	public IEnumerator CaptureScreenShot()
	{
		yield return new WaitForEndOfFrame();
		m_ptrScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		m_ptrScreenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		m_ptrScreenShot.Apply();
		UIController.GetSharedInstance().GetPopupSharedInstance().CreateSnapShotSaveConfirmationPopUp();
	}

	// A kept screenshot is saved as the next ScreenShots/SavedScreenN.png (as OfferManager saves a banner), and the
	// gallery shows it.
	private void SaveScreenShot()
	{
		m_iScreenShot_Id++;
		Utility.checkDirectory(Utility.getDataPath() + "/ScreenShots");
		File.WriteAllBytes(SavedScreenPath(m_iScreenShot_Id), m_ptrScreenShot.EncodeToPNG());
		PlayerPrefs.SetInt("ScreenShotId", m_iScreenShot_Id);
		m_ptrScreenShot = null;
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GALLERY_CLICK);
	}

	public void removeGalleryTextures()
	{
		foreach (Texture2D texture in m_pszGalleryTextures)
			UnityEngine.Object.Destroy(texture);
		m_pszGalleryTextures.Clear();
		PlayerPrefs.SetInt("ScreenShotId", m_iScreenShot_Id);
	}

	#endregion

	#region Posts

	public void Event_Handler_Callback(EventId type, object data)
	{
		Hashtable table = data as Hashtable;
		string description = table != null && table["description"] != null ? table["description"].ToString() : string.Empty;
		switch (type)
		{
			case EventId.EVENT_FB_POST_MESSAGE:
			{
				string postType = table != null && table["type"] != null ? table["type"].ToString() : string.Empty;
				isFromLevelUpShare = postType == "levelup";
				isMessageShare = postType == "sendmessage";
				if (string.IsNullOrEmpty(description))
					description = "I am playing " + Const.GAME_NAME + "! " + Const.PLAY_STORE_LINK;
				ST_FB.getInstance().PostWithAuthCheck(ST_FB.STARTREK_FEED_LINK, ST_FB.STARTREK_FEED_LINK_NAME, ST_FB.STARTREK_FEED_LINK_CAPTION, description, ST_FB.STARTREK_FEED_PICTURE_LINK);
				break;
			}
			case EventId.EVENT_TWITTER_POST_MESSAGE:
				if (string.IsNullOrEmpty(description))
					description = "I am playing " + Const.GAME_NAME + "! " + Const.PLAY_STORE_LINK;
				ST_Twitter.getInstance().postMessage(description);
				break;
			case EventId.EVENT_SCREENSHOT_SAVE_YES:
				MainMenuAction.g_bscreenshotPopupenable = false;
				if (m_ptrScreenShot != null)
					SaveScreenShot();
				break;
			case EventId.EVENT_SCREENSHOT_SAVE_NO:
				MainMenuAction.g_bscreenshotPopupenable = false;
				m_bScreenshotTaken = false;
				m_ptrScreenShot = null;
				break;
			// A picture deleted in the gallery is deleted from the saved screenshots.
			case EventId.EVENT_DELETE_GALLERY_IMAGE:
				File.Delete(SavedScreenPath((int)data));
				break;
			case EventId.EVENT_SEND_EMAIL:
				Application.OpenURL("mailto:?subject=" + WWW.EscapeURL(Const.GAME_NAME) + "&body=" + WWW.EscapeURL("Join me in " + Const.GAME_NAME + ": " + Const.PLAY_STORE_LINK));
				break;
		}
	}

	#endregion
}
