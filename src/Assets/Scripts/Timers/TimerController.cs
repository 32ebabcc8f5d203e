using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerController : MonoBehaviour
{
	private static TimerController m_Instance;
	internal static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private List<Timer> m_lstTimers = new List<Timer>();
	private List<CountDownTimer> m_lstCountDownTimers = new List<CountDownTimer>();
	// While the saved rooms and their upgrades are set up again, their timers announce nothing: what is left to come is scheduled after.
	public bool m_bHoldNotifications;

	public static TimerController SharedInstance()
	{
		if (m_Instance == null)
		{
			GameObject go = new GameObject("TimerController");
			DontDestroyOnLoad(go);
			m_Instance = go.AddComponent<TimerController>();
		}
		return m_Instance;
	}

	void Awake()
	{
		if (m_Instance == null)
			m_Instance = this;
	}

	// Epoch seconds on the engine's wall clock.
	public int GetTimeStamp()
	{
		return (int)GetPreciseTimeStamp();
	}

	public double GetPreciseTimeStamp()
	{
		return (EngineLoop.Now.ToUniversalTime() - s_Epoch).TotalSeconds;
	}

	public Timer AddTimer(float seconds, Const.NOTIFICATION_TYPE type)
	{
		return AddTimer(seconds, type, null);
	}

	public Timer AddTimer(float seconds, Const.NOTIFICATION_TYPE type, object data)
	{
		Timer timer = new Timer(GetPreciseTimeStamp(), seconds, type, data);
		m_lstTimers.Add(timer);
		ScheduleNotification(timer, type, seconds);
		return timer;
	}

	// A timer that started at an earlier epoch time, for the saved session.
	public Timer StartTimerFromTimeStamp(int startTimeStamp, float seconds)
	{
		return StartTimerFromTimeStamp(startTimeStamp, seconds, Const.NOTIFICATION_TYPE.NONE, null);
	}

	public Timer StartTimerFromTimeStamp(int startTimeStamp, float seconds, Const.NOTIFICATION_TYPE type, object data)
	{
		Timer timer = new Timer(startTimeStamp, seconds, type, data);
		m_lstTimers.Add(timer);
		return timer;
	}

	public void RemoveTimer(Timer timer)
	{
		if (m_lstTimers.Remove(timer) && timer.GetNotificationType() != Const.NOTIFICATION_TYPE.NONE)
			Utility.cancleNotification(NotificationId(timer));
	}

	public void AddCountDownTimer(CountDownTimer timer)
	{
		if (!m_lstCountDownTimers.Contains(timer))
			m_lstCountDownTimers.Add(timer);
	}

	public void RemoveCountDownTimer(CountDownTimer timer)
	{
		m_lstCountDownTimers.Remove(timer);
	}

	// A timer of a kind the player is told about (a room built, an officer healed...) schedules the
	// device's local notification for its end, if the player's switch for that kind is on; it is
	// cancelled when the timer goes first.
	private void ScheduleNotification(Timer timer, Const.NOTIFICATION_TYPE type, float seconds)
	{
		if (type == Const.NOTIFICATION_TYPE.NONE || m_bHoldNotifications || !NotificationSwitchOn(type))
			return;
		Utility.scheduleNotification(type, seconds, NotificationText(type), NotificationId(timer));
	}

	// A timer whose start was moved (one restored from the session, or ended now): its notification is for the
	// time it has left, and none once it has ended.
	public void Reschedule(Timer timer)
	{
		Utility.cancleNotification(NotificationId(timer));
		if (!timer.IsFinished())
			ScheduleNotification(timer, timer.GetNotificationType(), timer.GetTimeRemaining() / 1000f);
	}

	// The settings' switches: officers healed (the "allNotification" switch), exploration, and tasks for the rest.
	private static bool NotificationSwitchOn(Const.NOTIFICATION_TYPE type)
	{
		UIController ui = UIController.GetSharedInstance();
		switch (type)
		{
			case Const.NOTIFICATION_TYPE.OFFICER_HEALING: return ui.g_bIsAllNotificationTypeStatus;
			case Const.NOTIFICATION_TYPE.EXPLORATION_SECTOR:
			case Const.NOTIFICATION_TYPE.EXPLORATION_MISSION: return ui.g_bIsExplorationNotificationTypeStatus;
			default: return ui.g_bIsTasksNotificationTypeStatus;
		}
	}

	private static string NotificationId(Timer timer)
	{
		return "timer" + timer.GetHashCode();
	}

	private static string NotificationText(Const.NOTIFICATION_TYPE type)
	{
		switch (type)
		{
			case Const.NOTIFICATION_TYPE.ROOM_CONSTRUCTION: return "A room has been built.";
			case Const.NOTIFICATION_TYPE.ROOM_UPGRADE: return "A room upgrade is complete.";
			case Const.NOTIFICATION_TYPE.ROOM_REPAIR: return "A room has been repaired.";
			case Const.NOTIFICATION_TYPE.OFFICER_ASSIGN: return "Your crew has finished its work.";
			case Const.NOTIFICATION_TYPE.OFFICER_HEALING: return "An officer has recovered.";
			case Const.NOTIFICATION_TYPE.OFFICER_STORY: return "An officer story is ready.";
			case Const.NOTIFICATION_TYPE.EXPLORATION_SECTOR: return "A sector has been explored.";
			case Const.NOTIFICATION_TYPE.EXPLORATION_MISSION: return "A mission is complete.";
			default: return Const.GAME_NAME;
		}
	}

	void Update()
	{
		List<Timer> finished = new List<Timer>();
		foreach (Timer timer in m_lstTimers)
		{
			if (!timer.IsDestroyed() && timer.IsFinished())
				finished.Add(timer);
		}
		foreach (Timer timer in finished)
		{
			if (!m_lstTimers.Contains(timer))
				continue;
			m_lstTimers.Remove(timer);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, timer);
		}
		foreach (CountDownTimer timer in m_lstCountDownTimers.ToArray())
			timer.Tick(Time.deltaTime);
	}
}
