using UnityEngine;
using System.Collections;

// The game's wrapper over Google Play Games (Stan's Assets' GooglePlayConnection and GooglePlayManager): sign-in,
// achievement progress in percent, and the achievements screen.
public class ST_GPAchievements
{
	// Set when the player asked for the achievements screen: it opens once signed in.
	public static bool showGoogleAchievementUINow = false;

	private static ST_GPAchievements m_ptrInstance = null;

	public static ST_GPAchievements getInstance()
	{
		if (m_ptrInstance == null)
		{
			m_ptrInstance = new ST_GPAchievements();
		}
		return m_ptrInstance;
	}

	private ST_GPAchievements()
	{
		GooglePlayConnection.ActionConnectionStateChanged += OnConnectionStateChanged;
	}

	public bool isConnected()
	{
		return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
	}

	public void loginGPServices()
	{
		if (isConnected())
		{
			OnConnectionStateChanged(GooglePlayConnection.state);
			return;
		}
		SA_Singleton<GooglePlayConnection>.instance.connect();
	}

	// Adds progress (in percent points) to an achievement; nothing while signed out.
	public void incrementAchievement(string achievementId, int steps)
	{
		if (!isConnected() || string.IsNullOrEmpty(achievementId) || steps <= 0)
		{
			return;
		}
		SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById(achievementId, steps);
	}

	public void showAchivmentsUI()
	{
		if (!isConnected())
		{
			showGoogleAchievementUINow = true;
			loginGPServices();
			return;
		}
		showGoogleAchievementUINow = false;
		SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI();
	}

	// Once signed in, the progress made while signed out goes up (AchievementManager.UpdateAllAchievements, which also
	// opens the screen when the achievements button asked for it), and the screen opens if it was asked for.
	private void OnConnectionStateChanged(GPConnectionState state)
	{
		if (state != GPConnectionState.STATE_CONNECTED)
		{
			return;
		}
		AchievementManager.GetSharedInstance().UpdateAllAchievements();
		if (showGoogleAchievementUINow)
		{
			showAchivmentsUI();
		}
	}
}
