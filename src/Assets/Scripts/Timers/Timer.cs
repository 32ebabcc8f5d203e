using System;
using UnityEngine;

public class Timer
{
	private double m_dStartTime;		// wall clock, epoch seconds
	private float m_fDuration;			// seconds
	private bool m_bPaused;
	private double m_dPausedAt;
	private bool m_bDestroyed;
	private Const.NOTIFICATION_TYPE m_eNotificationType;
	private object m_Data;

	public Timer(double startTime, float durationSeconds, Const.NOTIFICATION_TYPE type, object data)
	{
		m_dStartTime = startTime;
		m_fDuration = durationSeconds;
		m_eNotificationType = type;
		m_Data = data;
	}

	public Const.NOTIFICATION_TYPE GetNotificationType()
	{
		return m_eNotificationType;
	}

	public object GetData()
	{
		return m_Data;
	}

	public bool IsDestroyed()
	{
		return m_bDestroyed;
	}

	private double Now()
	{
		return m_bPaused ? m_dPausedAt : TimerController.SharedInstance().GetPreciseTimeStamp();
	}

	// Milliseconds elapsed since the start.
	public float GetCurrentTime()
	{
		return (float)Math.Min(m_fDuration * 1000.0, Math.Max(0.0, (Now() - m_dStartTime) * 1000.0));
	}

	// Milliseconds the timer runs for.
	public float GetDuration()
	{
		return m_fDuration * 1000f;
	}

	// Milliseconds left.
	public float GetTimeRemaining()
	{
		return Math.Max(0f, GetDuration() - GetCurrentTime());
	}

	public Time_HHMMSS GetFormattedTimeRemaining()
	{
		return new Time_HHMMSS(GetTimeRemaining());
	}

	public bool IsFinished()
	{
		return !m_bPaused && (Now() - m_dStartTime) >= m_fDuration;
	}

	// True while paused.
	public bool GetTimerStatus()
	{
		return m_bPaused;
	}

	public void PauseTimer()
	{
		if (m_bPaused)
			return;
		m_dPausedAt = TimerController.SharedInstance().GetPreciseTimeStamp();
		m_bPaused = true;
	}

	public void ResumeTimer()
	{
		ResumeTimer(true);
	}

	// excludePausedTime: true leaves the paused time out of the count; false counts it as run.
	public void ResumeTimer(bool excludePausedTime)
	{
		if (!m_bPaused)
			return;
		if (excludePausedTime)
			m_dStartTime += TimerController.SharedInstance().GetPreciseTimeStamp() - m_dPausedAt;
		m_bPaused = false;
	}

	// Ends the timer now (a speed-up): the controller raises its end on the next frame.
	public void SetRemainingTimetoCurrent(object data)
	{
		if (data != null)
			m_Data = data;
		m_bPaused = false;
		m_dStartTime = TimerController.SharedInstance().GetPreciseTimeStamp() - m_fDuration;
	}

	// Counts from an earlier start (epoch seconds): a saved timer going on in a new run.
	public void SetStartTime(double startTime)
	{
		m_dStartTime = startTime;
	}

	// Starts the same duration again from now.
	public void Reset()
	{
		m_dStartTime = TimerController.SharedInstance().GetPreciseTimeStamp();
		m_dPausedAt = m_dStartTime;
	}

	// Removes the timer without raising its end.
	public void Destroy()
	{
		m_bDestroyed = true;
		TimerController.SharedInstance().RemoveTimer(this);
	}
}
