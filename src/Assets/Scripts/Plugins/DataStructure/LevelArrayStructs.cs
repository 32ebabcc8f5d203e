/*
 * Holds one level entry, with its label, points and income Cost read from a Hashtable, and can
 * print them to the Unity log.
 */
using System.Collections;

public struct LevelArrayStructs
{
	public Cost income;
	public string label;
	public int points;	
	
	public LevelArrayStructs(Hashtable loadData)
	{
		Hashtable incomeData = (Hashtable)loadData["income"];
		label = loadData["label"].ToString();
		points = int.Parse(loadData["points"].ToString());
		
		income = new Cost(incomeData);
	}
	
	public void WriteToLog()
	{
		income.DebugLog();
		UnityEngine.Debug.Log(label);
		UnityEngine.Debug.Log(points);
	}
}
