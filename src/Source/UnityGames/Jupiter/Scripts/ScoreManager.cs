/*
 * Scores do not credit the player when their event arrives. The callback queues each score's
 * table, and Update credits the whole queue once per frame. Destroy runs one last Update so no
 * queued score is lost, then unregisters. Nulling the queue makes any later event be dropped. The
 * per-resource totals are static, so they outlive the instance until the next constructor zeroes
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The mini game's score: each reward collected (EVENT_GENERATE_SCORE, sent by Reward with "Score" and "RewardType")
// is credited to the player's resources at the next frame and counted in the mini game totals that the achievements read.
public class ScoreManager : IEventListener
{
	public static int m_iMiniGameCommand = 0;
	public static int m_iMiniGameResearch = 0;
	public static int m_iMiniGamePower = 0;
	public static int m_iMiniGameFleetBadges = 0;

	private int m_iMiniGameDilithium = 0;
	private List<Hashtable> m_pszPendingScores;

	/// <summary>
	/// A new ScoreManager zeroes the static totals left by any earlier one, and it listens from
	/// construction on.
	/// </summary>
	public ScoreManager()
	{
		m_iMiniGameCommand = 0;
		m_iMiniGameResearch = 0;
		m_iMiniGamePower = 0;
		m_iMiniGameFleetBadges = 0;
		m_iMiniGameDilithium = 0;
		m_pszPendingScores = new List<Hashtable>();
		RegisterEvents();
	}

	// Credits the scores collected since the last frame.
	public void Update()
	{
		if (m_pszPendingScores == null || m_pszPendingScores.Count == 0)
		{
			return;
		}
		// The queue is swapped out before crediting. A score queued while this loop runs goes into
		// the fresh list and is credited next frame, so the list being enumerated is never
		// modified.
		List<Hashtable> scores = m_pszPendingScores;
		m_pszPendingScores = new List<Hashtable>();
		foreach (Hashtable scoreData in scores)
		{
			CreditScore(scoreData);
		}
	}

	public void Destroy()
	{
		// Flush before unregistering, so scores queued this frame still reach the HUD and the
		// totals.
		Update();
		UnRegisterEvents();
		m_pszPendingScores = null;
		Debug.Log("Mini game score: command " + m_iMiniGameCommand + ", research " + m_iMiniGameResearch + ", power " + m_iMiniGamePower
		          + ", fleet badges " + m_iMiniGameFleetBadges + ", dilithium " + m_iMiniGameDilithium);
	}

	private void CreditScore(Hashtable scoreData)
	{
		// A missing "Score" counts as 0. A value such as the string "5" is converted to 5 by
		// Convert.ToInt32.
		int score = scoreData["Score"] != null ? System.Convert.ToInt32(scoreData["Score"]) : 0;
		string rewardType = scoreData["RewardType"] != null ? scoreData["RewardType"].ToString() : string.Empty;
		// Zero or negative scores are ignored. A reward type matching none of the prefixes below
		// is neither counted nor credited.
		if (score <= 0)
		{
			return;
		}
		// The reward types are named after the resource they give (Command_Small, Research_Large, FleetBadge, ...).
		if (rewardType.StartsWith("Command"))
		{
			m_iMiniGameCommand += score;
			HUDdisplay.ChangeCostValues(true, score, 0, 0, 0);
		}
		else if (rewardType.StartsWith("Research"))
		{
			m_iMiniGameResearch += score;
			HUDdisplay.ChangeCostValues(true, 0, score, 0, 0);
		}
		else if (rewardType.StartsWith("Power"))
		{
			m_iMiniGamePower += score;
			HUDdisplay.ChangeCostValues(true, 0, 0, score, 0);
		}
		else if (rewardType.StartsWith("FleetBadge"))
		{
			m_iMiniGameFleetBadges += score;
			// Fleet badges go in the seventh argument. Dilithium, below, goes in the fourth.
			HUDdisplay.ChangeCostValues(true, 0, 0, 0, 0, 0, score);
		}
		else if (rewardType.StartsWith("Dilithium"))
		{
			m_iMiniGameDilithium += score;
			HUDdisplay.ChangeCostValues(true, 0, 0, 0, score);
		}
	}

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_GENERATE_SCORE, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_GENERATE_SCORE, this);
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
		case EventId.EVENT_GENERATE_SCORE:
		{
			Hashtable scoreData = data as Hashtable;
			// The queue is null only after Destroy, so events arriving after it are discarded.
			if (scoreData != null && m_pszPendingScores != null)
			{
				m_pszPendingScores.Add(scoreData);
			}
			break;
		}
		default:
			break;
		}
	}
}
