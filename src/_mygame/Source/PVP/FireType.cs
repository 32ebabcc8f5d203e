/// <summary>
/// Five fire kinds, each valued by its zero-based declaration position.
/// </summary>
public enum FireType
{
	Phaser,
	PhotonTorpedo,
	RetaliationBlocker,
	Disruptor,
	Multiphaser,
}
