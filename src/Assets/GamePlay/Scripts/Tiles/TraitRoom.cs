// A TraitRoom: the room kind that Tile.GenerateRoom makes for Tile.ERoomType.TraitRoom, a VIPRoom built from its TraitRoomInfo.
public class TraitRoom : VIPRoom
{
    public TraitRoomInfo 	m_ptrITraitRoomInfo;

    public TraitRoom (Tile tile, string id) : base(tile, id)
    {
        m_ptrITraitRoomInfo = UIController.GetSharedInstance().GetBaseRoom(id) as TraitRoomInfo;
        Init(m_ptrITraitRoomInfo, m_ptrITraitRoomInfo.hotspots, id);
    }
}
