/*
 * Builds an assignment record from one parsed Hashtable by copying each value into a public field,
 * mostly as strings. The constructor also keeps the original table in assignmentData, which
 * SessionManager later stores and flags when it saves or lists the assignment. The nested cost
 * table is parsed by AssignmentCost, and the first entry of the entities list is parsed by
 * entityItem. Every scalar key is read with ToString, so the source table has to supply all of
 * them.
 */
using System.Xml.Serialization;
using System.Collections;

public class AssignmentsStructData 
{
	public string trigger;
	public string tasktodo_cstm;
	public string rewardDescription;
	public ArrayList sprites;
	public string parentCode;
	public string label_en;
	public string label;
	public ArrayList tasks;
	public string intro;
	public string isPvPstory;
	public string count_cstm;
	public string description;
	public string secondAlert;
	public ArrayList waves;
	public string level_id;
	public string objective;
	public string objective_cstm;
	public AssignmentCost assignmentCost;
	public string requestusertodo_cstm;
	public string home_level;
	public string duration;
	public string status;
	public string tags;
	public string type;
	public string parent;
	public string count;
	public ArrayList spriteImages;
	public string isPvPstory_cstm;
	public string code;
	public entityItem entities;
	public string max_level;
	public bool isCompleted;
	public bool isPvPAssignment;
    /// <summary>
    /// This is the same Hashtable object the constructor received, not a copy.
    /// SessionManager.AddAssignmentToList adds a "Flash" entry to it, and SaveCompletedAssignment
    /// stores it under the assignment code.
    /// </summary>
    public Hashtable assignmentData;

    public AssignmentsStructData(Hashtable loadData)
    {
        assignmentData = loadData;
		// The Hashtable indexer returns null for a missing key, so a missing or null value here or
		// in any other ToString line throws NullReferenceException.
		trigger = loadData["trigger"].ToString();
		tasktodo_cstm = loadData["tasktodo_cstm"].ToString();
		rewardDescription= loadData["reward_description"].ToString();
		// The list fields use "as", so a missing or non-ArrayList value leaves the field null
		// instead of throwing.
		sprites = loadData["sprites"] as ArrayList;
		parentCode = loadData["parentCode"].ToString();
		label_en = loadData["label_en"].ToString();
		label = loadData["label"].ToString();
		tasks = loadData["tasks"] as ArrayList;
		// Some source keys differ in case or spelling from their field names, such as "Intro",
		// "SecondAlert", "ispvpstory" and "reward_description", and they must match exactly.
		intro = loadData["Intro"].ToString();
		isPvPstory = loadData["ispvpstory"].ToString();
		count_cstm = loadData["count_cstm"].ToString();
		description = loadData["description"].ToString();
		secondAlert = loadData["SecondAlert"].ToString();
		waves = loadData["waves"] as ArrayList;
		level_id = loadData["level_id"].ToString();
		objective = loadData["objective"].ToString();
		objective_cstm = loadData["objective_cstm"].ToString();
		// "cost" must be a Hashtable. If it is missing, AssignmentCost receives null and throws
		// when it indexes it.
		assignmentCost = new AssignmentCost(loadData["cost"] as Hashtable);
		requestusertodo_cstm = loadData["requestusertodo_cstm"].ToString();
		home_level = loadData["home_level"].ToString();
		duration = loadData["duration"].ToString();
		status = loadData["status"].ToString();
		tags = loadData["tags"].ToString();
		type = loadData["type"].ToString();
		parent = loadData["parent"].ToString();
		count = loadData["count"].ToString();
		spriteImages = loadData["spriteImages"] as ArrayList;
		isPvPstory_cstm = loadData["ispvpstory_cstm"].ToString();
		code = loadData["code"].ToString();
		ArrayList loadEntitiesData = loadData["entities"] as ArrayList;
		// Only the first element of "entities" is kept. An empty list throws
		// ArgumentOutOfRangeException, and a missing list throws NullReferenceException.
		entities = new entityItem(loadEntitiesData[0] as Hashtable);
		max_level = loadData["max_level"].ToString();
        // Completion is not read from the data, so every newly loaded assignment starts as not
        // completed.
        isCompleted = false;
        // Only the exact string "1" marks a PvP assignment. "true", " 1" and "01" all give false.
        isPvPAssignment = isPvPstory == "1" ? true : false;
    }
}

/// <summary>
/// Holds the single entity an assignment acts on. actionType is parsed from an integer string, and
/// every other field stays the raw string from the table.
/// </summary>
public struct entityItem
{
	public AssignmentManager.ASSIGNMENT_TYPE actionType;
	public string officerType;
	public string code;
	public string description;
	public string catCode;
	public string label;
	public string count;
	
	public entityItem(Hashtable loadData)
    {
        // The cast does not check the number, so a value outside the ASSIGNMENT_TYPE members is
        // stored unchanged. A non-integer string makes int.Parse throw.
        actionType = (AssignmentManager.ASSIGNMENT_TYPE)(int.Parse(loadData["actionType"].ToString()));
		
		officerType = loadData["officerType"].ToString();
		code = loadData["code"].ToString();
		description = loadData["description"].ToString();
		catCode = loadData["catCode"].ToString();
		label = loadData["label"].ToString();
		count = loadData["count"].ToString();
    }
}


/// <summary>
/// Groups the assignment's income and penalty, each built from its own sub-table, with the ransom
/// list kept as given. SessionManager.SaveCompletedAssignment stores income as the rewards.
/// </summary>
public struct AssignmentCost
{
    public Cost income;
    public Cost penalty;
    public ArrayList ransom;

    public AssignmentCost(Hashtable loadData)
    {
        income = new Cost(loadData["income"] as Hashtable);
        penalty = new Cost(loadData["penalty"] as Hashtable);
        // If "ransom" is missing or is not an ArrayList, ransom is null.
        ransom = loadData["ransom"] as ArrayList;
	}
}
