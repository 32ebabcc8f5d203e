/// <summary>
/// Named stages of an away mission; NONE means no stage is set.
/// </summary>
public enum EAwayMissionStates
{
	NONE,
	CharacterSelect,
	AwayMissionDescription,
	StartStory,
	PlanetaryBackground,
	Mission,
	PlanetaryDialogue,
	PopUp,
	AwayMissionComplete
}
