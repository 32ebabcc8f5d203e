using System;
using System.Collections;

/// <summary>
/// Store the information about the guild/group/league.
/// </summary>
[Serializable]
public class Guilds
{
    public string code;
    public string Description;
    public string label;
    public int RankPoints;
    public AiLevel ailevel;
    public int RankRewards;
    public string[] AssociatedDecks;
	public int BadgeRewards;
	public int ranklost;
	public string shipsRewards;
	public Cost levelUpReward;
	public int matchmakingPointsRange;

    public Guilds(Hashtable loadData)
    {
        code = loadData["code"].ToString();
        Description = loadData["description"].ToString();
        label = loadData["label"].ToString();
        RankPoints = int.Parse(loadData["rankPoints"].ToString());
        RankRewards = int.Parse(loadData["rankRewards"].ToString());      
        ailevel = (AiLevel)Enum.Parse(typeof(AiLevel), loadData["aiDifficulty"].ToString());
        AssociatedDecks = loadData["associatedDecks"].ToString().Split(new char[] { ',' });
		BadgeRewards = int.Parse(loadData["badgeRewards"].ToString());
		ranklost = int.Parse(loadData["ranklost"].ToString());
		shipsRewards = loadData["shipsReward"].ToString();
		// The reward is read from the "income" table of the first entry in the "cost" list.
		// Without a "cost" key it is Cost.zero.
		levelUpReward = loadData.Contains("cost") ? new Cost(((loadData["cost"] as ArrayList)[0] as Hashtable)["income"] as Hashtable) : Cost.zero;
		if(loadData.Contains("matchmakingPointsRange"))
		{
			matchmakingPointsRange = int.Parse(loadData["matchmakingPointsRange"].ToString());
		}
		else
		{
			// Defaults to 100 when the row omits the key.
			matchmakingPointsRange = 100;
		}
    }
}
