using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The sick crew: who is sick now (listSickCrews) and which of them the sick crew panel shows, moved by its left and right buttons.
// The panel's heal puts the one shown on its heal timer (m_ptrHealtimer), whose end makes it well; the speed-up ends that
// timer now for the dilithium its popup names.
public class SickCrewManager : IEventListener
{
	private static SickCrewManager s_sharedInstance = null;

	public List<Avatar> listSickCrews = new List<Avatar>();
	private int m_iSelectedIndex = 0;
	private Dictionary<Timer, Avatar> m_Healing = new Dictionary<Timer, Avatar>();
	private int m_iSpeedUpPrice;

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

	// The panel shows the selected sick crew member, its place in the list and its heal's time left; Heal while it
	// is not healing, Speed Up while it is.
	public void ShowPanel()
	{
		Transform panel = UIController.GetSharedInstance().m_ptrSickCrewPanel.transform;
		Avatar avatar = GetSelectedAvatar();
		bool healing = avatar != null && avatar.m_ptrHealtimer != null;
		panel.FindChild("Text_NoCrew").gameObject.SetActive(avatar == null);
		panel.FindChild("Text_Count").GetComponent<UILabel>().text = avatar == null ? string.Empty : (m_iSelectedIndex + 1) + "/" + listSickCrews.Count;
		panel.FindChild("Text_Time").GetComponent<UILabel>().text = healing ? avatar.m_ptrHealtimer.GetFormattedTimeRemaining().formattedTime : string.Empty;
		panel.FindChild("btn_Heal").gameObject.SetActive(avatar != null && !healing);
		panel.FindChild("btn_SpeedUp").gameObject.SetActive(healing);
		if (!m_bTicking)
			MainDriver.GetSharedInstance().StartCoroutine(KeepTime(panel.gameObject));
	}

	// While the panel is open its heal time counts down, a second at a time.
	private bool m_bTicking;
	private IEnumerator KeepTime(GameObject panel)
	{
		m_bTicking = true;
		yield return new WaitForSeconds(1f);
		while (panel.activeSelf)
		{
			ShowPanel();
			yield return new WaitForSeconds(1f);
		}
		m_bTicking = false;
	}

	// The speed-up's popup (id 17) for the price it names, unless the player lacks that dilithium.
	public void AskToSpeedUp(string price)
	{
		m_iSpeedUpPrice = int.Parse(price);
		if (m_iSpeedUpPrice > HUDdisplay.g_iDilithium)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Please purchase more Dilithium to proceed further.");
			return;
		}
		UIController.GetSharedInstance().GetPopupSharedInstance().CreateRoomConstructionSpeedUpPopup("Heal this crew member now?", price + " dilithium", null, null, 17);
	}

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKCREWPANEL_CLICKLEFT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKCREWPANEL_CLICKRIGHT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALHEAL, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALSPEEDUP, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKCREWPANEL_CLICKLEFT, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKCREWPANEL_CLICKRIGHT, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALHEAL, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALSPEEDUP, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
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
		case EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALHEAL:
			Avatar sick = ((Hashtable)data)["Avatar"] as Avatar;
			if (sick == null || sick.m_ptrHealtimer != null)
				return;
			sick.m_ptrHealtimer = TimerController.SharedInstance().AddTimer((float)((Hashtable)data)["Duration"], Const.NOTIFICATION_TYPE.NONE);
			sick.m_bIshealing = true;
			m_Healing[sick.m_ptrHealtimer] = sick;
			break;
		case EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALSPEEDUP:
			Avatar selected = GetSelectedAvatar();
			if (selected == null || selected.m_ptrHealtimer == null)
				return;
			HUDdisplay.ChangeCostValues(false, 0, 0, 0, m_iSpeedUpPrice);
			selected.m_ptrHealtimer.SetRemainingTimetoCurrent(null);
			return;
		case EventId.EVENT_TIMER_DESTROYED:
			Avatar healed;
			if (!(data is Timer) || !m_Healing.TryGetValue((Timer)data, out healed))
				return;
			m_Healing.Remove((Timer)data);
			healed.SetAvatarAsSick(false);
			break;
		}
		if (UIController.GetSharedInstance().m_ptrSickCrewPanel.activeSelf)
			ShowPanel();
	}
}
