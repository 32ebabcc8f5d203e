using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerController : MonoBehaviour
{
	private static TimerController m_Instance;
	private static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private List<Timer> m_lstTimers = new List<Timer>();
	private List<CountDownTimer> m_lstCountDownTimers = new List<CountDownTimer>();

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
		ScheduleNotification(type, seconds);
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
		m_lstTimers.Remove(timer);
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

	private void ScheduleNotification(Const.NOTIFICATION_TYPE type, float seconds)
	{
		if (type == Const.NOTIFICATION_TYPE.NONE)
			return;
		Debug.Log("Timer notification " + type + " in " + seconds + " s");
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
