using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// An avatar's path finder: on EVENT_SET_END_TARGET for its avatar it finds the shortest walk over the Map's path nodes
// from the start tile to the target tile, keeps it in solvedPath (start excluded, target last) and answers EVENT_PATH_FOUND.
public class PathFinder : MonoBehaviour, IEventListener
{
	public GameObject start;
	public GameObject end;
	public List<PathNode> solvedPath = new List<PathNode>();

	private bool m_bIsRegistered = false;

	public void Init()
	{
		solvedPath = new List<PathNode>();
		start = null;
		end = null;
		if (!m_bIsRegistered)
		{
			EventHandler.SharedInstance().AddListener(EventId.EVENT_SET_END_TARGET, this);
			m_bIsRegistered = true;
		}
	}

	void OnDestroy()
	{
		if (m_bIsRegistered)
		{
			EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SET_END_TARGET, this);
			m_bIsRegistered = false;
		}
	}

	public void Event_Handler_Callback(EventId type, object data)
	{
		if (type != EventId.EVENT_SET_END_TARGET)
		{
			return;
		}
		Hashtable ht = data as Hashtable;
		if (ht == null || (ht["Avatar"] as GameObject) != gameObject)
		{
			return;
		}
		if (ht["Start"] as GameObject != null)
		{
			start = ht["Start"] as GameObject;
		}
		end = ht["Target"] as GameObject;
		FindPath();
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PATH_FOUND, gameObject);
	}

	// Breadth-first search over the path nodes; where the grid links no walk, the avatar goes straight to the target.
	public List<PathNode> FindPath()
	{
		solvedPath.Clear();
		PathNode from = NodeOf(start);
		PathNode to = NodeOf(end);
		if (to == null || from == to)
		{
			return solvedPath;
		}
		if (from == null)
		{
			solvedPath.Add(to);
			return solvedPath;
		}

		Dictionary<PathNode, PathNode> cameFrom = new Dictionary<PathNode, PathNode>();
		Queue<PathNode> open = new Queue<PathNode>();
		cameFrom[from] = null;
		open.Enqueue(from);
		while (open.Count > 0)
		{
			PathNode node = open.Dequeue();
			if (node == to)
			{
				break;
			}
			foreach (PathNode next in node.neighbours)
			{
				if (next != null && !cameFrom.ContainsKey(next))
				{
					cameFrom[next] = node;
					open.Enqueue(next);
				}
			}
		}

		if (!cameFrom.ContainsKey(to))
		{
			solvedPath.Add(to);
			return solvedPath;
		}
		for (PathNode node = to; node != null && node != from; node = cameFrom[node])
		{
			solvedPath.Insert(0, node);
		}
		return solvedPath;
	}

	private static PathNode NodeOf(GameObject tileObject)
	{
		if (tileObject == null)
		{
			return null;
		}
		PathNode node = tileObject.GetComponent<PathNode>();
		if (node == null)
		{
			foreach (Tile tile in Map.m_pszTileArray)
			{
				if (tile != null && tile.getTileGameObject() == tileObject)
				{
					node = tile.getPathNode();
					if (node == null)
					{
						node = tileObject.AddComponent<PathNode>();
						node.tile = tile;
						tile.setPathNode(node);
					}
					break;
				}
			}
		}
		return node;
	}
}
