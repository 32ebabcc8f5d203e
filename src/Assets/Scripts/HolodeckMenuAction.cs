using UnityEngine;
using System.Collections;

// The holodeck menu: the label ("HOLODECK:<planet>") of the quadrant a holodeck replay runs in, read by the red alert popup.
public class HolodeckMenuAction : MonoBehaviour
{
	public static string quadrantLabel = string.Empty;

	public static void SetQuadrant(QuadrantSystemInfo system)
	{
		quadrantLabel = system != null ? "HOLODECK:" + system.label : string.Empty;
	}
}
