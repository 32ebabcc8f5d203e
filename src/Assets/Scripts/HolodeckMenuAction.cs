using UnityEngine;
using System.Collections;

// The holodeck menu: the label of the quadrant system a holodeck replay runs in (as the replayed challenge's quadrantLabel
// holds it), which the red alert popup cuts at its ':' to show the planet.
public class HolodeckMenuAction : MonoBehaviour
{
	public static string quadrantLabel = string.Empty;

	public static void SetQuadrant(QuadrantSystemInfo system)
	{
		quadrantLabel = system != null ? system.label : string.Empty;
	}
}
