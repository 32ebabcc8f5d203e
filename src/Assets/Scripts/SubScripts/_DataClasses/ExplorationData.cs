/*
 * Loads exploration entries and registers each constructed instance in a shared static list that
 * GetExplorationFromStringCode searches. A non-zero parent code makes the constructor build the
 * parent first, which registers it as well. Ancestors therefore enter the list before their child,
 * and a shared parent can be added more than once.
 */
using System.Collections;
using System.Collections.Generic;
public class ExplorationInfo {
	public static List<ExplorationInfo> ExplorationInfoCollection;
	public string categoryCode;
	public string code;
	public ExplorationInfo parent;
	public string parentCode;
	public int level_id;
	public int explorationDuration;
	public int sectorexplorediscount;
	public string label;
	public ArrayList images;
	public Cost cheatCost;
	public Cost cost;
	public Cost reward;
	public List<QuadrantSystemInfo> quadrantSystems; 

	public ExplorationInfo (Hashtable loadData)
	{
		// The first construction creates the registry; a lookup made before any instance exists
		// fails on the null list.
		if(ExplorationInfoCollection==null)
		{
			ExplorationInfoCollection=new List<ExplorationInfo> ();
		}
		this.categoryCode = loadData["categoryCode"].ToString();
		this.code = loadData["code"].ToString();
		this.level_id = int.Parse(loadData["level_id"].ToString());
		this.explorationDuration = int.Parse(loadData["explorationDuration"].ToString());
		this.label = loadData["label"].ToString();
		this.sectorexplorediscount = int.Parse(loadData["sectorexplorediscount"].ToString());
		this.quadrantSystems = new List<QuadrantSystemInfo> ();
		// Every piece is resolved, including an empty one left by a trailing comma.
		string [] quadStringArray= loadData["quadrantSystems"].ToString().Split(new char[]{','});
		foreach(string quadString in quadStringArray)
		{
			Hashtable quadTable = HashTableRetrieval.GetHashTableFromStringCode(quadString);
			this.quadrantSystems.Add (new QuadrantSystemInfo (quadTable));
		}

        this.images = (ArrayList)loadData["images"];
			// Cheat, cost and reward come from the first cost list element; a missing sub-table
			// reaches Cost as null.
			this.cheatCost = new Cost (((Hashtable)((ArrayList)loadData["cost"])[0])["cheat"] as Hashtable);
			this.cost = new Cost (((Hashtable)((ArrayList)loadData["cost"])[0])["cost"] as Hashtable);
			this.reward = new Cost (((Hashtable)((ArrayList)loadData["cost"])[0])["reward"] as Hashtable);
		this.parentCode = loadData["parent"].ToString();
			this.parentCode = this.parentCode.Trim();
		if(this.parentCode!="0"){
			// Category "ab" with parent "12" gives the code "ab-o12".
			string tempCode = this.categoryCode+"-o"+this.parentCode;
			this.parent = new ExplorationInfo (HashTableRetrieval.GetHashTableFromStringCode(tempCode));
		}
		ExplorationInfoCollection.Add(this);
	}
	public static ExplorationInfo GetExplorationFromStringCode(string code)
	{
		string[] codeSplit =code.Split('-');
		// Returns the first match, which for a duplicated code is its earliest construction. A
		// code without a dash throws once a category matches.
		for (int i = 0; i < ExplorationInfoCollection.Count; i++) {
			if(ExplorationInfoCollection[i].categoryCode.Trim() == codeSplit[0].Trim() && ExplorationInfoCollection[i].code.Trim() == codeSplit[1].Trim()){
				return ExplorationInfoCollection[i];
			}
		}
		return null;
	}
		public QuadrantSystemInfo GetQuadrantSystemFromStringCode(string code)
		{
			string[] codeSplit =code.Split('-');
			for (int i = 0; i < quadrantSystems.Count; i++) {
				if(quadrantSystems[i].categoryCode.Trim() == codeSplit[0].Trim() && quadrantSystems[i].code.Trim() == codeSplit[1].Trim()){
					return quadrantSystems[i];
				}
			}
			return null;
		}
}
