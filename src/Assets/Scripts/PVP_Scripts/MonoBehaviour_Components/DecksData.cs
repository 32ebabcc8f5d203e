/*
 * Holds one list entry: display name, ship count and optional multiplayer host.
 */
using UnityEngine;

public struct DeckProperties
{
	public string name;
	public int numShips;
	public HostData host;

	public DeckProperties(string _name, int _numShips, HostData _host = null)
	{
		name = _name;
		numShips = _numShips;
		host = _host;
	}
}
