// A StarBaseRoom: the room kind that Tile.GenerateRoom makes for Tile.ERoomType.StarBaseRoom, a VIPRoom built from its StarBaseRoomInfo.
public class StarBaseRoom : VIPRoom
{
    public StarBaseRoomInfo 	m_ptrIStarBaseRoomInfo;

    public StarBaseRoom (Tile tile, string id) : base(tile, id)
    {
        m_ptrIStarBaseRoomInfo = UIController.GetSharedInstance().GetBaseRoom(id) as StarBaseRoomInfo;
        // A star base lists its hotspots by code; its VIPs stand at its default positions
        Init(m_ptrIStarBaseRoomInfo, m_ptrIStarBaseRoomInfo.vipsDefaultPositions, id);
    }
}
