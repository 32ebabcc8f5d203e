/// <summary>
/// Ten event kinds, ProbeLaunched being zero and EnemyShipDestroyed nine.
/// </summary>
public enum ETextAnimType
{
	ProbeLaunched,
	RoomsDamaged,
	TrainingSuccess,
	SystemComplete,
	StoryCompleted,
	NewMission,
	NewEpisode,
	MissionCompleted,
	ExplorationCompleted,
	EnemyShipDestroyed
}
