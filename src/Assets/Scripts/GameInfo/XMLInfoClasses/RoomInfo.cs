/*
 * Reads a level id from the level_id key; the second struct ignores its argument.
 */
using System.Collections;

public struct StaticRoomcost
{
	public int	levelId;

	public StaticRoomcost(Hashtable loadData)
	{  
		levelId		=	int.Parse(loadData["level_id"].ToString());
	}
}

public struct ObjectUnlockingPatternforStaticRoom
{
	public ObjectUnlockingPatternforStaticRoom(Hashtable loadData)
	{
	}
}
