// The boost rooms by code: o1916 command, o1917 research, o1918 research and power, o1919 power, o1920 command and power, o1881 command and research.
public enum BOOSTTYPE
{
	COMMAND,
	RESEARCH,
	RESEARCHANDPOWER,
	POWER,
	COMMANDANDPOWER,
	COMMANDANDRESEARCH
}
