using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The sick crew: who is sick now (listSickCrews) and which of them the sick crew panel shows, moved by its left and right buttons.
public class SickCrewManager : IEventListener
{
	private static SickCrewManager s_sharedInstance = null;

	public List<Avatar> listSickCrews = new List<Avatar>();
	private int m_iSelectedIndex = 0;

	public static SickCrewManager GetSharedInstance()
	{
		if (s_sharedInstance == null)
		{
			s_sharedInstance = new SickCrewManager();
		}
		s_sharedInstance.Refresh();
		return s_sharedInstance;
	}

	private SickCrewManager()
	{
		RegisterEvents();
	}

	// The list follows the avatars' own sick state.
	public void Refresh()
	{
		listSickCrews = new List<Avatar>(Avatar.GetSickCrewList());
		if (m_iSelectedIndex >= listSickCrews.Count)
		{
			m_iSelectedIndex = Mathf.Max(0, listSickCrews.Count - 1);
		}
	}

	public Avatar GetSelectedAvatar()
	{
		Refresh();
		return listSickCrews.Count > 0 ? listSickCrews[m_iSelectedIndex] : null;
	}

	public void SelectNext(int step)
	{
		Refresh();
		if (listSickCrews.Count == 0)
		{
			m_iSelectedIndex = 0;
			return;
		}
		m_iSelectedIndex = (m_iSelectedIndex + step + listSickCrews.Count) % listSickCrews.Count;
	}

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKCREWPANEL_CLICKLEFT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKCREWPANEL_CLICKRIGHT, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKCREWPANEL_CLICKLEFT, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKCREWPANEL_CLICKRIGHT, this);
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
		case EventId.EVENT_SICKCREWPANEL_CLICKLEFT:
			SelectNext(-1);
			break;
		case EventId.EVENT_SICKCREWPANEL_CLICKRIGHT:
			SelectNext(1);
			break;
		}
	}
}
