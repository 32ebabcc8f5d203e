/*
 * Settime starts the countdown and registers it with TimerController. Each Tick lowers the
 * remaining time and keeps the hours, minutes and seconds fields in step. At zero, Tick
 * unregisters the timer and runs the Timercomplted delegates. The static helpers convert between
 * Unix timestamps and DateTime through TimerController's epoch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CountDownTimer
{
	// Seconds the game spent in the background, added by callers to their saved clocks.
	public static float timespendbackground = 0f;

	public List<EventDelegate> Timercomplted = new List<EventDelegate>();
	public int hours;
	public int minutes;
	public int seconds;
	public int totalsecounds;
	// Whole seconds counted down since Settime.
	public int timespend;
	private float m_fSpent;
	private float m_fRemaining;
	private bool m_bRunning;

	/// <summary>
	/// The constructor only fills the display fields. The timer stays stopped and unregistered, so
	/// Tick does nothing until Settime.
	/// </summary>
	public CountDownTimer(double totalSeconds)
	{
		SetRemaining((float)totalSeconds);
	}

	public void Settime(int totalSeconds)
	{
		SetRemaining(totalSeconds);
		m_fSpent = 0f;
		timespend = 0;
		m_bRunning = true;
		TimerController.SharedInstance().AddCountDownTimer(this);
	}

	public void Stop()
	{
		m_bRunning = false;
		TimerController.SharedInstance().RemoveCountDownTimer(this);
	}

	private void SetRemaining(float totalSeconds)
	{
		m_fRemaining = Mathf.Max(0f, totalSeconds);
		// Rounding up shows a part second as a whole one: 59.2 left gives 60 (01:00), and 3725
		// gives 1:02:05.
		totalsecounds = Mathf.CeilToInt(m_fRemaining);
		hours = totalsecounds / 3600;
		minutes = (totalsecounds % 3600) / 60;
		seconds = totalsecounds % 60;
	}

	public void Tick(float deltaTime)
	{
		if (!m_bRunning)
			return;
		SetRemaining(m_fRemaining - deltaTime);
		m_fSpent += deltaTime;
		timespend = (int)m_fSpent;
		if (m_fRemaining <= 0f)
		{
			// Stop runs before the delegates, so a delegate that calls Settime leaves the timer
			// running again.
			Stop();
			EventDelegate.Execute(Timercomplted);
		}
	}

	public string GetFormatTime()
	{
		// Hours show only when there is at least one; minutes never pass 59.
		if (hours > 0)
			return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
		return minutes.ToString("00") + ":" + seconds.ToString("00");
	}

	public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
	{
		// Returns local time; ConvertToTimestamp goes back through universal time.
		return TimerController.s_Epoch.AddSeconds(unixTimeStamp).ToLocalTime();
	}

	public static double ConvertToTimestamp(DateTime value)
	{
		return (value.ToUniversalTime() - TimerController.s_Epoch).TotalSeconds;
	}
}
