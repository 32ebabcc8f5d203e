using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Answers OfferManager's EVENT_DOWNLOAD_ANNOUNCEMENT_DATA: asks the game's server for the announcements
// and hands OfferManager their packs (each with its "offers"), which it keeps those of today. The game's
// code names no address for them: /announcements/list.json is this build's choice.
public class AnnouncementDownloader : IEventListener
{
	private static AnnouncementDownloader m_Instance;

	public AnnouncementDownloader()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DOWNLOAD_ANNOUNCEMENT_DATA, this);
	}

	public static AnnouncementDownloader SharedInstance()
	{
		if (m_Instance == null)
			m_Instance = new AnnouncementDownloader();
		return m_Instance;
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		if (type == EventId.EVENT_DOWNLOAD_ANNOUNCEMENT_DATA)
			MainDriver.GetSharedInstance().StartCoroutine(DownloadAnnouncements());
	}

	IEnumerator DownloadAnnouncements()
	{
		WWW www = new WWW(DownloadContentManager.getInstance().getSKServer() + "/announcements/list.json");
		yield return www;
		List<Hashtable> packs = new List<Hashtable>();
		Hashtable table = new Hashtable();
		if (www.error == null && PListManager.ParseJSONText(www.text, ref table) && table["announcements"] is ArrayList)
		{
			foreach (object pack in (ArrayList)table["announcements"])
			{
				ArrayList offers = (pack as Hashtable)?["offers"] as ArrayList;
				if (offers == null)
					continue;
				List<Hashtable> offerList = new List<Hashtable>();
				foreach (object offer in offers)
					offerList.Add((Hashtable)offer);
				Hashtable packed = new Hashtable();
				packed["offers"] = offerList;
				packs.Add(packed);
			}
		}
		else
		{
			Debug.Log("Announcements not downloaded: " + (www.error ?? www.text));
		}
		OfferManager.GetSharedInstance().RefineOfferList(packs);
	}
}
