using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Finds the ship's rooms by their codes for quick tasks and officer stories ("oc114-o1921" or "o1921").
public class QuickTask
{
	private static string RoomCodeOf(string code)
	{
		if (string.IsNullOrEmpty(code))
		{
			return string.Empty;
		}
		code = code.Trim();
		int cut = code.LastIndexOf('-');
		return cut >= 0 ? code.Substring(cut + 1) : code;
	}

	// Every tile that holds a room of that code.
	public static List<Tile> GetRoomsofRespectiveCode(string code)
	{
		string roomCode = RoomCodeOf(code);
		List<Tile> rooms = new List<Tile>();
		foreach (Tile tile in Map.m_pszTileArray)
		{
			if (tile != null && Map.GetRoomCodefromOTFrameName(tile) == roomCode)
			{
				rooms.Add(tile);
			}
		}
		return rooms;
	}

	// A room of that code, a finished one if there is one; null when the ship has none.
	public static Tile GetRoom(string code)
	{
		List<Tile> rooms = GetRoomsofRespectiveCode(code);
		foreach (Tile tile in rooms)
		{
			if (tile.getTileState() != Tile.ETileState.Constructing && tile.getTileState() != Tile.ETileState.Moving)
			{
				return tile;
			}
		}
		return rooms.Count > 0 ? rooms[0] : null;
	}
}
