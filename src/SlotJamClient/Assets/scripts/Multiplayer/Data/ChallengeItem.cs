/*
 * Holds one challenge's tournament id, name, event type and leaderboard visibility, parsed from a
 * Hashtable of loaded values.
 */
using UnityEngine;
using System.Collections;

public struct ChallengeItem
{
	public int tournamentId;
	public int eventType;
	public string tournamentName;
	public bool isVisible;
	
	public ChallengeItem(Hashtable _loadData)
	{
		tournamentId = int.Parse(_loadData["tid"].ToString());
		tournamentName = _loadData["tournamentName"].ToString();
		eventType = int.Parse(_loadData["eventType"].ToString());
		// Visible only when the value's text is exactly "1"; any other text gives false.
		isVisible=_loadData["isLeaderboardVisible"].ToString() == "1";
	}	
}
