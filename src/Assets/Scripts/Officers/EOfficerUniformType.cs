/// <summary>
/// Eight uniform kinds, numbered 0 (captain) to 7 (security) in declaration order.
/// </summary>
public enum EOfficerUniformType
{
	captain,
	communication,
	counselor,
	engineering,
	helmsman,
	medical,
	science,
	security
}
