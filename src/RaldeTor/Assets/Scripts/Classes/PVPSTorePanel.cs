/*
 * Builds one PvP store tile from an item's Hashtable. It instantiates the tile prefab, tags it,
 * and wires its info button to OnClickInfo on the PVPStoreAction of the empty-room click menu. It
 * fills the name, code and description labels. Cost comes from the first entry of the item's
 * "cost" list; badges or fleet badges set the label, symbol sprite and a symbol offset based on
 * the number's size. A guild requirement read from belongsToGuild or linkedToGuild runs
 * UnlockItemBasedOnGuildLevel, which shows a requirement overlay. Items with no positive cost show
 * "Coming Soon".
 */
using UnityEngine;
using System.Collections;

public class PVPStoreItem {
	public PVPStoreItem(GameObject objParent, Vector3 position, Hashtable itemData, Object _storeItemObj)
	{
		storeItemObj = (GameObject)GameObject.Instantiate(_storeItemObj);
		storeItemObj.transform.parent = objParent.transform;
		storeItemObj.transform.localScale = Vector3.one;
		// ticketLabel takes precedence over label, for both the object name and the name label.
		if(itemData.Contains("ticketLabel")) {
            storeItemObj.name = itemData["ticketLabel"].ToString();
        	}
		else{
			storeItemObj.name = itemData["label"].ToString();
		}
		storeItemObj.transform.localPosition = position;
		storeItemObj.tag = ITEM_TAG;

		infoButton = storeItemObj.transform.FindChild("Exclamation").GetComponent<UIButton>();

		m_ptrCostObject = storeItemObj.transform.FindChild("UIenable").gameObject;

		// Every tile adds the same target, the PVPStoreAction on the shared click menu, to its
		// info button.
		EventDelegate eventDelegate = new EventDelegate(UIController.GetSharedInstance().m_ptrEmptyRoomClickMenu_PVP.GetComponent<PVPStoreAction>(), "OnClickInfo");
		infoButton.onClick.Add(eventDelegate);
		
		infoButton.transform.tag = ITEM_INFO_TAG;
		
		lbl_itemName = storeItemObj.transform.FindChild("itemName").GetComponent<UILabel>();
		lbl_levelText = storeItemObj.transform.FindChild("levelText").GetComponent<UILabel>();
		lbl_ItemCode = storeItemObj.transform.FindChild("code").GetComponent<UILabel>();
		if(itemData.Contains("ticketLabel")) {
            lbl_itemName.text = itemData["ticketLabel"].ToString();
        	}
		else{
			lbl_itemName.text = itemData["label"].ToString();
		}
		itemCode = itemData["code"].ToString();
		itemCategory = itemData["categoryCode"].ToString();
		// Shown as "category-code".
		lbl_ItemCode.text = itemCategory + "-" + itemCode;
		if(itemData.Contains("relatedCardsDescription")) {
            lbl_levelText.text = itemData["relatedCardsDescription"].ToString();
        	}
		else{
			lbl_levelText.text = string.Empty;
		}

		// belongsToGuild wins over linkedToGuild. With neither, guildRequired stays empty and the
		// guild check below is skipped.
		if(itemData.Contains("belongsToGuild")) {
            guildRequired = itemData["belongsToGuild"].ToString();
        } else if(itemData.Contains("linkedToGuild")) {
			guildRequired = itemData["linkedToGuild"].ToString();
		}
		
		unlockBasedOnGuildGameobject = storeItemObj.transform.FindChild("UIRequires").gameObject;
		unlockBasedOnGuildGameobject.transform.FindChild("lbl_RoomsRequired").localPosition = new Vector3(-58.8f,-37.0f,0);
		
		maxLimitReachedGameobject = storeItemObj.transform.FindChild("lbl_MaxReached").gameObject;
		
		image = storeItemObj.transform.FindChild("image").GetComponent<UITexture>();
		
		lbl_cost = storeItemObj.transform.FindChild("UIenable/UICostSprite/lbl_dilithiumcost").GetComponent<UILabel>();
		resourceSymbol = storeItemObj.transform.FindChild("UIenable/UICostSprite/resourceSymbol").GetComponent<UISprite>();
		// Only the first entry of the cost list is read; an item without "cost" gets Cost.zero.
		itemCost = itemData.Contains("cost") ? new Cost((((itemData["cost"] as ArrayList)[0]) as Hashtable)["cost"] as Hashtable) : Cost.zero;
		
		float resourceSymbolXPosition = 15.0f;
		// Badges take precedence over fleet badges. The fleet-badge branch also tints the cost
		// sprite orange.
		if(itemCost.badges >0)
		{
			resourceSymbolXPosition = GetxPositionForResourceSymbol(itemCost.badges);
			lbl_cost.text = itemCost.badges.ToString();
			resourceSymbol.spriteName = "TREXELS_UI_HUD+ROOMS-31-iPADhi";
		}
		else if(itemCost.fleetBadges >0)
		{
			resourceSymbolXPosition = GetxPositionForResourceSymbol(itemCost.fleetBadges);
			lbl_cost.text = itemCost.fleetBadges.ToString();
			resourceSymbol.spriteName = "TREXELS_UI_HUD+ROOMS-34-iPADhi";
			storeItemObj.transform.FindChild("UIenable/UICostSprite").GetComponent<UISprite>().color = new Color32(208,123,26,255);
		}
		if(itemCategory == Const.PVP_SHIP_TICKET_CATEGORY_CODE  || itemCategory == Const.PVP_SHIPS_CATEGORY_CODE) {
			// Ship and ship-ticket tiles have their image texture cleared and their requirement
			// overlay moved.
			image.mainTexture = null;
			unlockBasedOnGuildGameobject.transform.localPosition = new Vector3(20.8f,-90.0f,0);
		}
		else if(itemCategory == Const.PVP_CARDSPACK_CATEGORY_CODE)
		{
			unlockBasedOnGuildGameobject.transform.localPosition = new Vector3(45.0f,-65.0f,0);	
		}
		// When neither cost is positive, the symbol keeps the default x of 15.
		resourceSymbol.transform.localPosition = new Vector3(resourceSymbolXPosition, 0.0f, 0.0f);
		
		if(guildRequired.Length >0)
		{
			UnlockItemBasedOnGuildLevel(guildRequired, itemCategory, itemCost);
		}
		
		if(ScreenResolution.g_bIsiPadResolution)
		{
			storeItemObj.transform.localScale = new Vector3(1.0f,0.8f,1.0f); 
		}

		// Runs after the guild check and overrides the cost label for zero-cost items.
		if(itemCost.badges <= 0 && itemCost.fleetBadges <= 0 )
			{
				lbl_cost.text = "Coming Soon";
				resourceSymbol.spriteName = "TREXELS_UI_HUD+ROOMS-34-iPADhi";
				resourceSymbol.enabled = false;
			}
	}
	
	public void UnlockItemBasedOnGuildLevel(string _guildRequired, string _categoryCode, Cost _itemCost)
	{
		string guildReq = _guildRequired;
        // Matches the part after the first '-' against each guild's code. The +1 makes the index
        // 1-based, so a guild at list index 2 gives 3. A missing guild gives -1 + 1 = 0, which
        // never locks. Split(...)[1] throws if the string has no '-'.
        var guildIndex = MainDriver.GetSharedInstance().Guild.FindIndex(x=> x.code == guildReq.Split('-')[1]) + 1;				
		int currentGuildLevel = SessionManager.SharedInstance().GetCurrentGuild();
		// Incremented to the same 1-based scale. For example, current guild 0 becomes 1; against a
		// required index of 3 the tile is locked and shows "BATTLE GROUP : 3".
		currentGuildLevel++;
		if(currentGuildLevel < guildIndex) {
			unlockBasedOnGuildGameobject.SetActive(true);
			unlockBasedOnGuildGameobject.transform.FindChild("lbl_RoomsRequired").GetComponent<UILabel>().text =  "BATTLE GROUP : " + guildIndex;
		
	} else{
			unlockBasedOnGuildGameobject.SetActive(false);
		}
		// A zero cost forces the overlay on with "Coming Soon", replacing any guild message.
		if( _itemCost.fleetBadges <=0 && _itemCost.badges <= 0)
		{
			unlockBasedOnGuildGameobject.SetActive(true);
			unlockBasedOnGuildGameobject.transform.FindChild("lbl_RoomsRequired").GetComponent<UILabel>().text =  "Coming Soon";
		}
	}
	
	/// <summary>
	/// Steps the symbol right by 5 for each extra digit: 1–9 gives 15, 10–99 gives 20, up to
	/// 10000–99999 giving 35. For example, 250 gives 25. Values of 100000 and above fall back to
	/// 15.
	/// </summary>
	public float GetxPositionForResourceSymbol(int _costValue)
	{
		float resourceSymbolXPosition = 15.0f;
		
		if(_costValue >= 10 && _costValue <100)
		{
			resourceSymbolXPosition = 20.0f;
		}else if(_costValue >=100 && _costValue <1000) {
			resourceSymbolXPosition = 25.0f;
		}
		else if(_costValue >=1000 && _costValue <10000) {
			resourceSymbolXPosition = 30.0f;
		}
		else if(_costValue >=10000 && _costValue <100000) {
			resourceSymbolXPosition = 35.0f;
		}
		return resourceSymbolXPosition;
	}


	/// <summary>
	/// Tag applied to each tile's root object; the info button gets ITEM_INFO_TAG instead.
	/// </summary>
	private const string ITEM_TAG = "PvPStoreItem";
 	private const string ITEM_INFO_TAG = "PvPStoreItemInfo";
	public GameObject storeItemObj;
	public UILabel lbl_itemName;

	public string itemCode;

	public string itemCategory;

	public UILabel lbl_ItemCode;

	public UILabel lbl_cost;
	public UILabel lbl_levelText;

	public Cost itemCost;
	public UISprite resourceSymbol;
	public GameObject unlockBasedOnGuildGameobject;
	public GameObject maxLimitReachedGameobject;
	public UITexture image;
	private UIButton infoButton;
	public GameObject m_ptrCostObject;
	public GameObject m_ptrGuildIcon;
	public string guildRequired = string.Empty;
}
