// The kinds of challenge cube; the tutorial steps give one as an int (IconType), -1 when they name none.
public enum ECubeType
{
	NONE = -1,
	ATTACK_CUBE,
	DEFENSE_CUBE,
	NEUTRAL_CUBE
}
