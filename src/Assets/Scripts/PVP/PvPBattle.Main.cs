using UnityEngine;

/// <summary>
/// The main part of the PvP battle: an engine object (not a component; made once by GetSharedInstance), so that its parts
/// call Instantiate and Destroy(object[, delay]) unqualified beside their own Destroy(); it listens to the game's events.
/// </summary>
public partial class PvPBattle : UnityEngine.Object, IEventListener
{
}
