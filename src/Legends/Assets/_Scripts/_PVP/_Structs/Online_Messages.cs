using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Online messages to communicate turn by turn action between the players.
/// </summary>
[Serializable]
public class Online_Messages  {

	public string code;
	public string message;
	public Message_Category Category;

	public Online_Messages(Hashtable loadData)
	{
		code = loadData["code"].ToString();
		message = loadData["text"].ToString();
		// responseCondition must name a Message_Category member, otherwise Enum.Parse throws.
		Category = (Message_Category) Enum.Parse(typeof(Message_Category),loadData["responseCondition"].ToString());
	}	
}
