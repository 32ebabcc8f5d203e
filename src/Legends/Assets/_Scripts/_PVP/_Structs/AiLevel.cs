/// <summary>
/// Three levels, Easy to Hard, holding the default values zero, one and two.
/// </summary>
public enum AiLevel
{
	Easy,
	Medium,
	Hard,
}
