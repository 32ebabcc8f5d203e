// A TrainingRoom: the room kind that Tile.GenerateRoom makes for Tile.ERoomType.TrainingRoom, a VIPRoom built from its TrainingRoomInfo.
public class TrainingRoom : VIPRoom
{
    public TrainingRoomInfo 	m_ptrITrainingRoomInfo;

    public TrainingRoom (Tile tile, string id) : base(tile, id)
    {
        m_ptrITrainingRoomInfo = UIController.GetSharedInstance().GetBaseRoom(id) as TrainingRoomInfo;
        Init(m_ptrITrainingRoomInfo, m_ptrITrainingRoomInfo.hotspots, id);
    }
}
