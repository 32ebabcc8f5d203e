/*
 * Splits a millisecond count into whole hours, minutes and seconds, and a zero-padded HH:MM:SS
 * string.
 */
using UnityEngine;

public class Time_HHMMSS
{
	public int hours;
	public int minutes;
	public int seconds;
	public string formattedTime;

	public Time_HHMMSS(float milliSeconds)
	{
		// Rounds up to whole seconds, so 3661500 ms gives 3662 s, shown as 01:01:02; a negative
		// count gives 00:00:00.
		int totalSeconds = Mathf.Max(0, Mathf.CeilToInt(milliSeconds / 1000f));
		hours = totalSeconds / 3600;
		minutes = (totalSeconds % 3600) / 60;
		seconds = totalSeconds % 60;
		formattedTime = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
	}

	public override string ToString()
	{
		return formattedTime;
	}
}
