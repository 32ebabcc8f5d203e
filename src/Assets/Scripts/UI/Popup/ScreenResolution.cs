/*
 * Holds one static flag, false by default, shared program-wide.
 */
using UnityEngine;

public class ScreenResolution : MonoBehaviour
{
	public static bool	g_bIsiPadResolution = false;
}
