// The statuses of an exploration system, as the achievements name them: the values of ESystemStatus,
// which ExplorationMapMenuAction.GetSystemStatus returns.
public static class ExplorationSystemStatus
{
	public const ESystemStatus NONE = ESystemStatus.NONE;
}
