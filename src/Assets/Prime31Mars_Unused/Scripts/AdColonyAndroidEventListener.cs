/*
 * Declares three video zone kinds; None, first, is the default value.
 */
using UnityEngine;
using Prime31;

public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC
}
