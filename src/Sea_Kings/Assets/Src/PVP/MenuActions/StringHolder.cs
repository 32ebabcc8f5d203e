using UnityEngine;

// An asset holding a list of strings (the bot names bundle's "BotNames").
public class StringHolder : ScriptableObject
{
	/// <summary>
	/// Starts empty rather than null, so unfilled assets yield no strings.
	/// </summary>
	public string[] content = new string[0];
}
