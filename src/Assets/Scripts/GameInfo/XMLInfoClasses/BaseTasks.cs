using System.Collections;

/// <summary>
/// Quick Task class
/// </summary>
public class BaseTasks:BaseEpisodeBehaviour
{
	public BaseTasks()
	{
		
	}
	
	/// <summary>
	/// Constructor with Hashtable
	/// </summary>
	/// <param name="loadData">Hash loaded data
	/// </param>
	public BaseTasks(Hashtable loadData)
	{

	}

	/// Code for the Class.
	public  string code;
	// Category Code.
	public  string categoryCode;
	/// Label for the Class
	public	string label; 
}
