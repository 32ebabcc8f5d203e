/*
 * Turns one ship pack purchase record into a struct, keeping most values as strings. The nested
 * cost and level lists contribute only their first element, which is converted by ShipPurchaseCost
 * and shipLevel.
 */
using System.Collections;
using UnityEngine;

public struct ShipPackPurchasesStructsInfo
{
	public ArrayList images;

	public string ships;

	public string unlockbyQuestId;

	public string description;

	public string categoryCode;

	public ArrayList sprites;

	public string order;

	public string bundle_id;

	public string officers;

	public string enddate;

	public ShipPurchaseCost shipcost;

	public string last_reset;

	public string level_id;

	public string questid;

	public string code;

	public string status;

	public string iapcost;

	public string label;

	public string uniform;

	public shipLevel shiplevelinfo;

	public int totalImages;

	public string packName;

	public string iapidentifier;

	public string parent;

	public string sprite_id1;

	public string label_en;

	public ShipPackPurchasesStructsInfo(Hashtable loadData)
	{
		this.images = (loadData["images"] as ArrayList);
		this.ships = loadData["ships"].ToString();
		// The data key is "unlockedByQuestId" while the field is unlockbyQuestId, and other keys
		// keep their own casing, such as "endDate" and "iapCost".
		this.unlockbyQuestId = loadData["unlockedByQuestId"].ToString();
		this.description = loadData["description"].ToString();
		this.categoryCode = loadData["categoryCode"].ToString();
		this.sprites = (loadData["sprites"] as ArrayList);
		this.order = loadData["order"].ToString();
		this.bundle_id = loadData["bundle_id"].ToString();
		this.officers = loadData["officers"].ToString();
		this.enddate = loadData["endDate"].ToString();
		// An empty list throws ArgumentOutOfRangeException and a missing one throws
		// NullReferenceException, so every record needs at least one cost entry. Later entries are
		// ignored.
		ArrayList value = loadData["cost"] as ArrayList;
		this.shipcost = new ShipPurchaseCost(value[0] as Hashtable);
		this.last_reset = loadData["last_reset"].ToString();
		this.questid = loadData["questId"].ToString();
		this.level_id = loadData["level_id"].ToString();
		this.code = loadData["code"].ToString();
		this.status = loadData["status"].ToString();
		this.iapcost = loadData["iapCost"].ToString();
		this.label = loadData["label"].ToString();
		this.uniform = loadData["uniform"].ToString();
		// The same first-element rule as the cost list applies here.
		ArrayList value2 = loadData["levels"] as ArrayList;
		this.shiplevelinfo = new shipLevel(value2[0] as Hashtable);
		// This is the only field parsed to a number; a non-integer value throws FormatException.
		this.totalImages = int.Parse(loadData["totalImages"].ToString());
		this.packName = loadData["packName"].ToString();
		this.iapidentifier = loadData["iapidentifier"].ToString();
		// Records carrying Const.UNIFORM_IAP_IDENTIFIER are switched to
		// Const.UNIFORM_IAP_IDENTIFIER_NEW, so comparing against the old constant after loading
		// will not match.
		if (this.iapidentifier.Equals(Const.UNIFORM_IAP_IDENTIFIER))
		{
			this.iapidentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
		}
		this.parent = loadData["parent"].ToString();
		this.sprite_id1 = loadData["sprite_id1"].ToString();
		this.label_en = loadData["label_en"].ToString();
	}
}
