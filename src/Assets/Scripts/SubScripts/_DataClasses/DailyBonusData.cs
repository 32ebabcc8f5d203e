/*
 * Two value structs copy hint-loop and daily-bonus records out of loaded Hashtables by key. A
 * missing key returns null from the Hashtable, so ToString throws on it, except for the fields
 * read with `as`.
 */
using System.Collections;
public struct HintloopsStructInfo
{
	public string categoryCode;
	public string code;
	public string description;
	public string hintType;
	public string label;
	public string title;
	public  HintloopsStructInfo (Hashtable loadData){
		this.categoryCode = loadData["categoryCode"].ToString();
		this.code = loadData["code"].ToString();
		this.description = loadData["description"].ToString();
		this.hintType = loadData["hintType"].ToString();
		this.label = loadData["label"].ToString();
		this.title =loadData["title"].ToString();
	}
}
public struct DailyBonusStructInfo
{
	public ArrayList images;
	public string unlockedByquestId;
	public ArrayList sprites;
	public string bundle_id;
	public string categoryCode;
	public ShipPurchaseCost shipcost;
	public string last_reset;
	public string level_id;
	public string questid;
	public string code;
	public string status;
	public shipLevel levelInfo;
	public string label;
	public int totalImages;
	public string dayNumber;
	public string parent;
	public string sprite_id1;
	public string label_en;

	public DailyBonusStructInfo (Hashtable loadData){
		// Read with `as`, so a missing or non-list value leaves images null instead of throwing.
		this.images = loadData["images"] as ArrayList;
		this.unlockedByquestId = loadData["unlockedByQuestId"].ToString();
		this.sprites = loadData["sprites"] as ArrayList;
		this.bundle_id = loadData["bundle_id"].ToString();
		this.categoryCode = loadData["categoryCode"].ToString();
		// Only the first element of the cost list is used. An empty list throws, and a non-table
		// element passes null to ShipPurchaseCost.
		ArrayList costArray = loadData["cost"] as ArrayList;
			this.shipcost= new ShipPurchaseCost(costArray[0] as Hashtable);
		this.last_reset = loadData["last_reset"].ToString();
		this.level_id = loadData["level_id"].ToString();
		this.questid = loadData["questId"].ToString();
		this.code = loadData["code"].ToString();
		this.status = loadData["status"].ToString();
		// As with cost, only the first levels entry feeds levelInfo.
		ArrayList levelsArray = loadData["levels"] as ArrayList;
			this.levelInfo= new shipLevel(levelsArray[0] as Hashtable);
		this.label = loadData["label"].ToString();
		// Most numeric-looking fields here stay strings, but totalImages is parsed and throws on
		// non-integer text.
		this.totalImages = int.Parse(loadData["totalImages"].ToString());
		this.dayNumber = loadData["dayNumber"].ToString();
		this.parent =loadData["parent"].ToString();
		this.sprite_id1 = loadData["sprite_id1"].ToString();
		this.label_en = loadData["label_en"].ToString();
	}
}
