/*
 * Each logged event gets the user id and a timestamp, is turned into a string by PListManager, and
 * is posted once by a coroutine run on MainDriver.
 */
using UnityEngine;
using System;
using System.Collections;

// The game's analytics: each event goes to the analytics path of the SK backend.
public class Analytics
{
	public enum ANALYTICS_TYPE
	{
		SK_ANALYTICS
	}

	private static Analytics m_Instance;

	public static Analytics Instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = new Analytics();
			return m_Instance;
		}
	}

	public void onLogEvent(ANALYTICS_TYPE type, string eventName, Hashtable parameters)
	{
		Hashtable entry = new Hashtable();
		entry["event"] = eventName;
		entry["username"] = DownloadContentManager.getInstance().getSKUserID();
		entry["timestamp"] = TimerController.SharedInstance().GetTimeStamp();
		// The parameters are copied, so later changes by the caller leave the entry alone. Null
		// parameters become an empty table.
		entry["params"] = parameters != null ? new Hashtable(parameters) : new Hashtable();
		string json = PListManager.SaveHashToString(entry);
		Debug.Log("Analytics " + type + ": " + json);

		MainDriver driver = MainDriver.GetSharedInstance();
		// With no MainDriver the event is only logged, never sent.
		if (driver != null)
			driver.StartExternalCoroutine(Send(json));
	}

	IEnumerator Send(string json)
	{
		WWWForm form = new WWWForm();
		// The events field holds a one-element array around this single event.
		form.AddField("events", "[" + json + "]");
		WWW www = new WWW(DownloadContentManager.getInstance().getAnalyticsServer(), form);
		yield return www;
		if (www.error != null)
			Debug.Log("Analytics not sent: " + www.error);
	}
}
