/// <summary>
/// The two kinds of texture: card is 0 and ship is 1.
/// </summary>
public enum Texturetype
{
	card,
	ship,
}
