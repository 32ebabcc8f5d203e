/// <summary>
/// The situations the bot answers with a message (oc138 "responseCondition").
/// </summary>
public enum Message_Category
{
	/// <summary>
	/// FirePhaser is the default (0). Appending at the end keeps the existing numbers.
	/// </summary>
	FirePhaser,
	FireTorpedo,
	OppHPHit,
	OppOffEmploy,
	OppShieldHit,
	OppShipDestroyed,
	OwnHPHit,
	OwnShieldHit,
	RepairHP,
	RepairShiled,
}
