using UnityEngine;
using System.Collections;

// One accepted assignment on its way: its data, how many of its actions are done, and whether it is done.
public class Assignment
{
	public AssignmentsStructData data;
	public int progress = 0;
	public bool isCompleted = false;

	public Assignment(AssignmentsStructData _data)
	{
		data = _data;
	}

	public string code
	{
		get { return data.code; }
	}

	// How many actions the assignment asks for (its entity's count, else its own, else one).
	public int GetRequiredCount()
	{
		int required;
		if (data.entities.count != null && int.TryParse(data.entities.count, out required) && required > 0)
		{
			return required;
		}
		if (data.count != null && int.TryParse(data.count, out required) && required > 0)
		{
			return required;
		}
		return 1;
	}
}
