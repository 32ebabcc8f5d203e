using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// One walkable cell of the ship grid for the path finder: sits on its tile's object and knows the cells an avatar can step to.
public class PathNode : MonoBehaviour
{
	public Tile tile;
	public List<PathNode> neighbours = new List<PathNode>();
}
