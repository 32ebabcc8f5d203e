// HandleRoomMove names the first commit's Room as ICurrentRoom (the tile's m_ptrICurrentRoom): the two names are one type.
global using ICurrentRoom = Room;
