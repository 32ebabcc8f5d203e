/*
 * Keeps the locally cached PvP game info and image assets current before the game starts. Start
 * restores the last stored reset timestamp and image-version list from PlayerPrefs, then either
 * goes straight to the finish step or downloads a zipped game-info plist, unpacks it and compares
 * its values with the stored ones. On a difference, each listed image version is downloaded and
 * unzipped in turn, from the last entry to the first, each finished download starting the next.
 * The finish step then stores the new values so a later run with unchanged data skips the asset
 * downloads.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using SimpleJSON;

public class SkserverHandler : MonoBehaviour
{
	/// <summary>
	/// Filled from the cached plist in Awake and refilled after each fresh download or re-parse.
	/// </summary>
	public static Hashtable g_HashGameInfo;

	private string gameInfoPath;
	private string gameAssetsPath;
	/// <summary>
	/// Index into the imageVersions list of the entry being fetched; it counts down and reaching -1
	/// ends the chain.
	/// </summary>
	private int currentImageVersion;
	/// <summary>
	/// When false, Start does no network work and runs the finish step on cached data.
	/// </summary>
	public bool DownloadData;
	/// <summary>
	/// Values stored by the last finish step; the version string is each version followed by a
	/// comma, so versions "1" and "2" give "1,2,".
	/// </summary>
	public string resetSpritesTs;
	public string ImageVersions;

	void Awake()
	{
		// the PvP game info downloaded last serves until the new one comes
		PListManager.ParsePListFile(Application.persistentDataPath+"/Session/GameInfo/GameInfo.plist", ref g_HashGameInfo);
	}

	void Start()
	{
		gameInfoPath = Application.persistentDataPath+"/Session/GameInfo/";
		gameAssetsPath = Application.persistentDataPath+"/Session/Assets/";

		// The folders must exist before the downloaded zips are written into them.
		createDirectoryAtPath(gameInfoPath);
		createDirectoryAtPath(gameAssetsPath);

		if(PlayerPrefs.HasKey("resetSpritesTs"))
		{
			resetSpritesTs = PlayerPrefs.GetString("resetSpritesTs");
		}
		if(PlayerPrefs.HasKey("ImageVersions"))
		{
			ImageVersions = PlayerPrefs.GetString("ImageVersions");
		}
		if(DownloadData)
		{
			StartCoroutine(downloadGameInfo());
		}
		else
		{
			gameRequiredAssetsLoadedSuccessfully();
		}

	}
	private void gameRequiredAssetsLoadedSuccessfully()
	{
		Debug.Log("Start Loading the Actual Game Here.>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
		// This local hides the field, so only the PlayerPrefs copy gets the new timestamp.
		string resetSpritesTs = ((Hashtable)PVP_MainDriver.g_HashGameInfo["masterValues"])["resetSpritesTs"].ToString();
		PlayerPrefs.SetString("resetSpritesTs", resetSpritesTs);
		// Cleared so the rebuilt string holds only the current list, not one appended to the old
		// one.
		ImageVersions = string.Empty;
		ArrayList imageVersions = (ArrayList)PVP_MainDriver.g_HashGameInfo["imageVersions"];
		for(int i = 0; i < imageVersions.Count; i++)
		{
			ImageVersions += (((Hashtable)imageVersions[i])["version"] as string) + ",";
		}
		PlayerPrefs.SetString("ImageVersions", ImageVersions);
		// a PvP tutorial that started before its steps came in starts again with them
		if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning() && PVP_MainDriver.g_pszTutorialInfo.Count == 0)
		{
			PVP_MainDriver.GetSharedInstance().LoadPVPTutorialInfo();
			PVPTutorialController.GetSharedInstance().StartPVPTutorial();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
		}
	}

	void getImageVersionsLinksAndInitiateDownloading()
	{
		PListManager.ParsePListFile(gameInfoPath+"/GameInfo.plist",ref g_HashGameInfo);

		ArrayList imageVersions = (ArrayList)g_HashGameInfo["imageVersions"];
		// Starting from the last entry, with three versions this is 2 and the label reads 1/3.
		currentImageVersion = imageVersions.Count-1;
		PVP_UIController.GetSharedInstance().m_DownloadingAssetsPanel.transform.GetChild(0).GetComponent<UILabel>().text =
			"DOWNLOADING IMAGE VERSIONS : "+ (imageVersions.Count - currentImageVersion)+"/"+imageVersions.Count;

		downloadImageVersion(currentImageVersion);
	}

	void downloadImageVersion(int versionNumber)
	{
		ArrayList imageVersions = (ArrayList)g_HashGameInfo["imageVersions"];
		// The link comes from the entry at currentImageVersion.
		string imageVersionlink = ((Hashtable)imageVersions[currentImageVersion])["hdUrl"] as string;
		StartCoroutine(downloadGameAssets(imageVersionlink));
	}

	IEnumerator downloadGameAssets(string imageVersionlink)
	{
		string url = imageVersionlink;

		WWW www = new WWW(url);
		yield return www;

		// A failed request ends the chain here, leaving currentImageVersion on the failed entry
		// and nothing stored.
		if (www.error != null)
		{
			PVP_UIController.GetSharedInstance().m_DownloadingAssetsPanel.transform.GetChild(0).GetComponent<UILabel>().text =
				"ERROR DOWNLOADING IMAGE VERSIONS. CHECK YOUR INTERNET CONNECTION.";
			yield break;
		}
		else
		{
			File.WriteAllBytes(gameAssetsPath+"assets.zip", www.bytes);
		}
		if(File.Exists(gameAssetsPath+"assets.zip"))
		{
			try
			{
				ZipUtil.Unzip(gameAssetsPath+"assets.zip",gameAssetsPath);
			}
			catch(Exception e)
			{
				Debug.Log(e.ToString());
				File.Delete(gameAssetsPath+"assets.zip");
				PVP_UIController.GetSharedInstance().m_DownloadingAssetsPanel.transform.GetChild(0).GetComponent<UILabel>().text =
					"ERROR INSTALLING IMAGE VERSIONS.";
				yield break;
			}
			File.Delete(gameAssetsPath+"assets.zip");
		}

		// With three versions the index goes 2, 1, 0 and then -1, which ends the loop.
		currentImageVersion--;
		if(currentImageVersion >= 0)
		{
			// The next download runs as its own coroutine, so the label is set while it is still
			// in flight; at index 0 it reads 3/3.
			downloadImageVersion(currentImageVersion);
			ArrayList imageVersions = (ArrayList)g_HashGameInfo["imageVersions"];
			PVP_UIController.GetSharedInstance().m_DownloadingAssetsPanel.transform.GetChild(0).GetComponent<UILabel>().text =
				"DOWNLOADING IMAGE VERSIONS : "+ (imageVersions.Count - currentImageVersion)+"/"+imageVersions.Count;
		}
		else
		{
			Debug.Log("Image Versions Completly Downloaded");
			// Only after every entry unpacked are the new timestamp and version list saved.
			gameRequiredAssetsLoadedSuccessfully();
			PVP_UIController.GetSharedInstance().m_DownloadingAssetsPanel.transform.GetChild(0).GetComponent<UILabel>().text =
				"IMAGE VERSIONS DOWNLOADED. INITIALIZING GAME.";
		}
	}

	IEnumerator downloadGameInfo()
	{
		string url = "https://st.gameserver.example/api/v1/trexels-pvp-combat/game-info/download.plist";
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null)
		{
			PVP_UIController.GetSharedInstance().m_DownloadingAssetsPanel.transform.GetChild(0).GetComponent<UILabel>().text =
				"ERROR DOWNLOADING GAME INFO. CHECK YOUR INTERNET CONNECTION.";
			yield break;
		}
		else
		{
			File.WriteAllBytes(gameInfoPath+"GameInfo.zip", www.bytes);
		}
		if(File.Exists(gameInfoPath+"GameInfo.zip"))
		{
			Debug.Log("GameInfo Downloaded.");
			try
			{
				ZipUtil.Unzip(gameInfoPath+"GameInfo.zip",gameInfoPath);
			}
			catch(Exception e)
			{
				Debug.Log(e.ToString());
			}
			File.Delete(gameInfoPath+"GameInfo.zip");
			PListManager.ParsePListFile(gameInfoPath+"GameInfo.plist", ref g_HashGameInfo);
		}
	

		PVP_UIController.GetSharedInstance().m_DownloadingAssetsPanel.transform.GetChild(0).GetComponent<UILabel>().text =
				"GAME INFO DOWNLOADED. DOWNLOADING IMAGE VERSIONS.";

		string resetsprites = ((Hashtable)PVP_MainDriver.g_HashGameInfo["masterValues"])["resetSpritesTs"].ToString();


		string NewImageVersions = string.Empty;
		ArrayList imageVersions = (ArrayList)PVP_MainDriver.g_HashGameInfo["imageVersions"];
		for(int i = 0; i < imageVersions.Count; i++)
		{
			NewImageVersions = NewImageVersions + (((Hashtable)imageVersions[i])["version"] as string) + ",";
		}


		Debug.Log("newimageversions="+NewImageVersions);

		// Any change in either the reset timestamp or the version list re-downloads every listed
		// version, not just the new ones.
		if(resetSpritesTs != resetsprites || ImageVersions != NewImageVersions)
		{
			getImageVersionsLinksAndInitiateDownloading();
		}
		else
		{
			gameRequiredAssetsLoadedSuccessfully();
		}
	}

	void LoadLocalAssets()
	{
		PVP_UIController.GetSharedInstance().m_DownloadingAssetsPanel.transform.GetChild(0).GetComponent<UILabel>().text =
			"GAME INFO DOWNLOADED. DOWNLOADING IMAGE VERSIONS.";

		string resetsprites = ((Hashtable)PVP_MainDriver.g_HashGameInfo["masterValues"])["resetSpritesTs"].ToString();


		string NewImageVersions = string.Empty;
		ArrayList imageVersions = (ArrayList)PVP_MainDriver.g_HashGameInfo["imageVersions"];
		for(int i = 0; i < imageVersions.Count; i++)
		{
			NewImageVersions = NewImageVersions + (((Hashtable)imageVersions[i])["version"] as string) + ",";
		}


		char[] trimChars = { ',' };
		var Newimagev = NewImageVersions.Split(trimChars, System.StringSplitOptions.RemoveEmptyEntries);
		var temp = Array.ConvertAll(Newimagev, s => s);

		var imagev = ImageVersions.Split(trimChars, System.StringSplitOptions.RemoveEmptyEntries);
		var temp1	 = Array.ConvertAll(imagev, s => s);


		Debug.Log("newimageversions="+NewImageVersions);

		// The same test as downloadGameInfo, run on game info already in memory without
		// downloading it.
		if(resetSpritesTs != resetsprites || ImageVersions != NewImageVersions)
		{
			getImageVersionsLinksAndInitiateDownloading();
		}
		else
		{
			gameRequiredAssetsLoadedSuccessfully();
		}
	}
	public static bool createDirectoryAtPath(string path)
	{
		// DirectoryInfo.Create also makes missing parent folders, and the method returns true in
		// every case that does not throw.
		DirectoryInfo info = new DirectoryInfo(path);
		if(!info.Exists)
		{
			info.Create();
		}
		return true;
	}
	private bool isSuccess(string status)
	{
		// True only when the parsed JSON has a status value exactly equal to "success"; unparsable
		// input or a missing status gives false.
		var jsonStatus = JSONResult.Parse(status);
		if(jsonStatus != null && jsonStatus["status"] != null)
		{
			return jsonStatus["status"].Value.Equals("success") ? true : false;
		}
		return false;
	}
}
