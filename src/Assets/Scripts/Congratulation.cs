using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// One item of LevelManager's reward queue: what the congratulation screen shows and what it adds to the player's resources.
public class Congratulation
{
	public ECongratulationType congratulationType = ECongratulationType.UnCategorized;
	public Cost costValues;
	public List<ShipsInfo> shipsInfoList;
	public LevelArrayStructs levelArray;
	public string vipImagePath;
	public string vipName;
	public OfficerInfo officerReward;
	public Avatar avatarReward;
	public string rankPoints;
	public string animPath;
	public bool addResources = true;
}
