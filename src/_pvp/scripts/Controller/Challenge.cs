/*
 * Builds a PvP event from one row of the server's tournament list. The constructor copies the
 * row's fields, then looks up the associated challenge row for its story, rewards and systems,
 * each system loaded with its PvP decks. It finishes by setting the status from the server time,
 * or from local time when that is unknown. Updatestate picks the status and restarts the single
 * Duratiom countdown, whose end hands the ID to ChallengeManger.ChallengeExpired.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A PvP event (tournament) from the server's tournament list: its dates, the systems of its associated challenge
/// (each with the decks to beat), its rewards, and its status against the server time.
/// </summary>
public class Challenge
{
	public string ID = string.Empty;
	public string code = string.Empty;
	public string label = string.Empty;
	public string Customcode = string.Empty;
	public string Story = string.Empty;
	public int eventType;
	public bool defaultEvent;
	public int Defaulttime;		// hours a default event runs once accepted
	/// <summary>
	/// Unix seconds from ParseTime, which gives 0 for an unreadable value; an EndDate of 0 means
	/// the event has no end.
	/// </summary>
	public int StartDate;
	public int EndDate;
	public int eventDuration;
	public bool Isavailable;
	public int RecommendedBattlegroup;
	public Challenstatus Currentstatus = Challenstatus.CommingSoon;
	/// <summary>
	/// Replaced on each Settimer; StopTimer stops it but keeps the reference.
	/// </summary>
	public CountDownTimer Duratiom;
	public List<QuadrantSystemInfo> Systems = new List<QuadrantSystemInfo>();
	public List<string> shipsReward = new List<string>();
	public List<string> officersReward = new List<string>();
	public List<string> vipReward = new List<string>();
	public Cost _costRewards = Cost.zero;
	public List<ShipsInfo> m_ShipsList = new List<ShipsInfo>();
	public ArrayList images = new ArrayList();
	public GameObject cell;
	public bool systemsloaded;

	public Challenge(Hashtable details)
	{
		ID = Utility.GetString(details, "tid");
		code = Utility.GetString(details, "code");
		label = Utility.GetString(details, "tournamentName");
		eventType = Utility.GetInt(details, "eventType", 1);
		// A missing eventType defaults to 1, so only an explicit 3 marks a default event.
		defaultEvent = eventType == 3;
		StartDate = ParseTime(Utility.GetString(details, "startDate"));
		EndDate = ParseTime(Utility.GetString(details, "endDate"));
		eventDuration = Utility.GetInt(details, "eventDuration", 0);
		// An eventDuration of 0 lets the associated row's defaultTime fill Defaulttime instead.
		Defaulttime = eventDuration;
		if (details.ContainsKey("images") && details["images"] is ArrayList)
		{
			images = (ArrayList)details["images"];
		}
		Customcode = Utility.GetString(details, "associatedChallenge");
		LoadRewards(Utility.GetString(details, "rewards"));

		Hashtable associated = HashTableRetrieval.GetHashTableFromStringCode(Customcode);
		// Without an associated row the event stays CommingSoon, since Updatestate returns early.
		Isavailable = associated != null;
		if (associated != null)
		{
			if (label.Length == 0)
			{
				label = Utility.GetString(associated, "label");
			}
			Story = Utility.GetString(associated, "story");
			if (Story.Length == 0)
			{
				Story = Utility.GetString(associated, "description");
			}
			// Falls back to battleGroup, then to 0.
			RecommendedBattlegroup = Utility.GetInt(associated, "recommendedBattleGroup", Utility.GetInt(associated, "battleGroup", 0));
			if (Defaulttime == 0)
			{
				Defaulttime = Utility.GetInt(associated, "defaultTime", 0);
			}
			AddCodes(shipsReward, Utility.GetString(associated, "shipsReward"));
			AddCodes(officersReward, Utility.GetString(associated, "officersReward"));
			AddCodes(vipReward, Utility.GetString(associated, "vipReward"));
			if (associated.ContainsKey("reward") && associated["reward"] is Hashtable)
			{
				_costRewards = new Cost((Hashtable)associated["reward"]);
			}
			List<string> systemCodes = new List<string>();
			AddCodes(systemCodes, Utility.GetString(associated, "systems"));
			// Codes with no table row are skipped, so Systems can be shorter than the listed
			// codes.
			for (int i = 0; i < systemCodes.Count; i++)
			{
				Hashtable system = HashTableRetrieval.GetHashTableFromStringCode(systemCodes[i]);
				if (system != null)
				{
					// each system with the bot decks to beat there (its challengeDecks)
					QuadrantSystemInfo info = new QuadrantSystemInfo(system);
					info.LoadPVPDeck();
					Systems.Add(info);
				}
			}
		}
		int now = ChallengeManger.GetSharedInstance().ServerTimerStamp;
		// A server stamp of 0 or less means none was received yet.
		if (now <= 0)
		{
			now = TimerController.SharedInstance().GetTimeStamp();
		}
		Updatestate(now);
	}

	/// <summary>
	/// A date of the server's list: Unix seconds (or milliseconds), or a date text.
	/// </summary>
	static int ParseTime(string value)
	{
		long number;
		if (long.TryParse(value, out number))
		{
			// Numbers above 10^11 are taken as milliseconds: 1500000000000 becomes 1500000000,
			// while 1500000000 stays as it is.
			return (int)(number > 100000000000L ? number / 1000 : number);
		}
		DateTime date;
		// Date text is read in the invariant culture and, without a zone, as UTC.
		if (DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out date))
		{
			return (int)CountDownTimer.ConvertToTimestamp(date);
		}
		return 0;
	}

	static void AddCodes(List<string> list, string codes)
	{
		// "a, b,," adds "a" and "b": empty entries are dropped and each code is trimmed.
		string[] parts = codes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < parts.Length; i++)
		{
			list.Add(parts[i].Trim());
		}
	}

	/// <summary>
	/// The rewards: a code of a cost row, or "name:value" pairs.
	/// </summary>
	void LoadRewards(string rewards)
	{
		// An empty value keeps the starting _costRewards.
		if (rewards.Length == 0)
		{
			return;
		}
		Hashtable row = HashTableRetrieval.GetHashTableFromStringCode(rewards);
		// A table row counts as a cost row only when it has a badges column; otherwise the text is
		// read as pairs.
		if (row != null && row.ContainsKey("badges"))
		{
			_costRewards = new Cost(row);
			return;
		}
		// "Badges:50;command:10" sets badges 50 and command 10. Names ignore case, unknown names
		// and pairs without exactly one colon are skipped, and a repeated name overwrites the
		// earlier value.
		string[] pairs = rewards.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < pairs.Length; i++)
		{
			string[] pair = pairs[i].Split(':');
			if (pair.Length != 2)
			{
				continue;
			}
			int value = Utility.IntOf(pair[1].Trim(), 0);
			switch (pair[0].Trim().ToLower())
			{
			case "badges": _costRewards.badges = value; break;
			case "command": _costRewards.command = value; break;
			case "research": _costRewards.research = value; break;
			case "power": _costRewards.power = value; break;
			case "fleetbadges": _costRewards.fleetBadges = value; break;
			}
		}
	}

	/// <summary>
	/// The status at the server time given: before the start, running, over; a default event runs Defaulttime hours from its acceptance.
	/// </summary>
	public void Updatestate(int currentTimestamp)
	{
		if (!Isavailable)
		{
			Currentstatus = Challenstatus.CommingSoon;
			return;
		}
		// A completed challenge outranks every date, and a default event's acceptance is checked
		// before the time windows.
		if (SessionManager.SharedInstance().ISchallengecomplted(ID))
		{
			Currentstatus = Challenstatus.Completed;
			StopTimer();
			return;
		}
		if (defaultEvent)
		{
			// a default event waits for the player to accept it (ChallengeManger stores when)
			int accepted = SessionManager.SharedInstance().GetDefaultchallengetime(ID);
			if (accepted == 0)
			{
				Currentstatus = Challenstatus.Default;
				StopTimer();
				return;
			}
			StartDate = accepted;
			// For example, acceptance at 1000 with Defaulttime 48 gives EndDate 1000 + 172800 =
			// 173800.
			EndDate = accepted + Defaulttime * 3600;
		}
		// At exactly StartDate the event counts as started; at exactly EndDate it counts as
		// expired.
		if (currentTimestamp < StartDate)
		{
			Currentstatus = Challenstatus.Startsin;
			Settimer(StartDate, currentTimestamp);
		}
		else if (EndDate == 0 || currentTimestamp < EndDate)
		{
			Currentstatus = Challenstatus.Started;
			if (EndDate > 0)
			{
				Settimer(EndDate, currentTimestamp);
			}
			else
			{
				// An event with no end runs without a countdown.
				StopTimer();
			}
		}
		else
		{
			Currentstatus = Challenstatus.Expired;
			StopTimer();
		}
	}

	public void Settimer(int targetTimestamp)
	{
		ChallengeManger manager = ChallengeManger.GetSharedInstance();
		// Estimates the server time as the saved server time plus the seconds elapsed since it was
		// saved: saved 5000, saved at Time.time 100, now 160, gives 5060.
		int now = manager.savedservertime + ((int)Time.time - manager.currenttime);
		if (manager.savedservertime <= 0)
		{
			now = TimerController.SharedInstance().GetTimeStamp();
		}
		Settimer(targetTimestamp, now);
	}

	/// <summary>
	/// Counts down to the given time; when it ends, the event's status is brought up to date.
	/// </summary>
	void Settimer(int targetTimestamp, int currentTimestamp)
	{
		StopTimer();
		// A target already past gives a 0-second countdown rather than a negative one.
		int seconds = Mathf.Max(0, targetTimestamp - currentTimestamp);
		Duratiom = new CountDownTimer(seconds);
		Duratiom.Timercomplted.Add(new EventDelegate(OnTimerComplete));
		Duratiom.Settime(seconds);
	}

	void StopTimer()
	{
		if (Duratiom != null)
		{
			Duratiom.Stop();
		}
	}

	void OnTimerComplete()
	{
		// Runs when either the start or the end countdown finishes, so the manager can refresh the
		// status.
		ChallengeManger.GetSharedInstance().ChallengeExpired(ID);
	}
}
