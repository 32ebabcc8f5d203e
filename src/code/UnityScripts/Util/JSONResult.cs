using SimpleJSON;

// The game's JSON entry point: the server's answers are read through SimpleJSON.
public static class JSONResult
{
	public static JSONNode Parse(string text)
	{
		if (string.IsNullOrEmpty(text))
			return null;
		return JSON.Parse(text);
	}
}
