/// <summary>
/// Congratulation's kinds; UnCategorized, zero, is a new Congratulation's default.
/// </summary>
public enum ECongratulationType
{
	UnCategorized,
	LevelUp,
	VIP_Unlocked,
	AssignmentCompleted,
	MissionCompleted
}
