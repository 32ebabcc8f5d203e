/*
 * Keeps the signed-in state in PlayerPrefs under "TwitterLoggedIn" (1 or 0), so it lasts across
 * sessions. postMessage sets it and puts a placeholder user name in place of an empty one. logOut
 * clears both. postwithTwitterWeb touches neither and only opens the web intent.
 */
using UnityEngine;

// The game's Twitter link. The player is signed in after the first post; posts are printed.
public class ST_Twitter
{
	private static ST_Twitter m_Instance;

	public static ST_Twitter getInstance()
	{
		if (m_Instance == null)
			m_Instance = new ST_Twitter();
		return m_Instance;
	}

	public bool IsLoggedIn()
	{
		return PlayerPrefs.GetInt("TwitterLoggedIn", 0) == 1;
	}

	public void postMessage(string message)
	{
		PlayerPrefs.SetInt("TwitterLoggedIn", 1);
		if (string.IsNullOrEmpty(DownloadContentManager.getInstance().getTwitterUserName()))
			DownloadContentManager.getInstance().setTwitterUserName("LocalPlayer");
		Debug.Log("Twitter post: " + message);
	}

	public void postwithTwitterWeb(string message)
	{
		// EscapeURL keeps spaces and symbols in the message from breaking the query string.
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + WWW.EscapeURL(message));
	}

	public void logOut()
	{
		PlayerPrefs.SetInt("TwitterLoggedIn", 0);
		DownloadContentManager.getInstance().setTwitterUserName(string.Empty);
		Debug.Log("Twitter: logged out");
	}
}
