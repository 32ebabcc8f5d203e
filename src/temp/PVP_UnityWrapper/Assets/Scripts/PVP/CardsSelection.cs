/*
 * Manages the card side of deck building. It loads the player's owned card copies from the session
 * and shows one tile per card code in the officer selection grid, each with a remaining count.
 * Taps move cards into a ship's typed, level-capped slots and back, and a separate card inventory
 * screen supports sorting. PurchasedCards holds individual copies, while cardsToPopulate groups
 * them per code into a Hashtable with "cardInfo", "count" and, once a tile exists, that tile
 * stored under the code key. Every tap arrives in Event_Handler_Callback as a screen position, is
 * raycast, and is routed by tag, name or dictionary membership. UpdateCardsToPopulateHashtable
 * must accompany every add or removal so that counts, the dimming done by SetAvailableCardstoship
 * and the count labels stay in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class CardsSelection:IEventListener
{
		/// <summary>
		/// Local sort categories; the sort calls in this class all use PVP_UIController's own
		/// SortType and SubSortType instead.
		/// </summary>
		public enum SortSubType
    {
        None = 0,
		WeaponCards,
		RepairCards,
		DefenceCards,
		RareCards,
		Level_1,
		Level_2,
		Level_3
    }
	
	public enum SortType
    {
        All = 0,
		Favourites,
		CardsCategory
    }
	
	/// <summary>
	/// The numeric values are what SetSortType receives after parsing the ActionType label of a
	/// tapped CardsSortType item, so they must keep matching the numbers written on those items;
	/// any other number falls through SetSortType without effect.
	/// </summary>
	public enum ActionType
    {
		All = 1,
		Class = 5,
		CardLevels = 6
	}
	
	/// <summary>
	/// Used only by SetCardsPositions to size the top row: ODD_VALUE_1 - 2 = 3 slots for 5 or 6
	/// slots, ODD_VALUE_2 - 3 = 4 for 7 or 8, and ODD_VALUE_3 - 4 = 5 for 9 or more.
	/// </summary>
	const int ODD_VALUE_1 = 5;
	const int ODD_VALUE_2 = 7;
	const int ODD_VALUE_3 = 9;
	public GameObject m_CardsSelectionPanle;
	public GameObject m_cardGrid;
	GameObject m_shipsInfoPanel;
	/// <summary>
	/// One CardsInfo per owned copy that is not on a ship, so three copies of one code are three
	/// entries; Addcardtoslot and AddCardtoship remove from it and AddRemovedCardstoDeck adds back.
	/// </summary>
	public  List<CardsInfo> PurchasedCards = new List<CardsInfo>();
    private Dictionary<GameObject, CardsPackInfo> m_SelectedCardPack = new Dictionary<GameObject, CardsPackInfo>();
    public static List<CardsPackInfo> cardspack;
    /// <summary>
    /// Maps each tile in the officer selection grid to its card; rebuilt by the two Populate
    /// methods and used by the tap handler to recognise a selection-grid tap.
    /// </summary>
    public Dictionary<GameObject, CardsInfo> PopulatedCards = new
    Dictionary<GameObject, CardsInfo>();
    /// <summary>
    /// Maps each inventory tile to its card; rebuilt by CreateCardsInInventory and used to open the
    /// large card view when a tile is tapped.
    /// </summary>
    public Dictionary<GameObject, CardsInfo> Mycards = new
    Dictionary<GameObject, CardsInfo>();
	/// <summary>
	/// Per-code table for the inventory screen, with the same entry shape as cardsToPopulate,
	/// rebuilt from the session on each CreateCardsInInventory call.
	/// </summary>
	public Hashtable cardsHashtable = new Hashtable();
	/// <summary>
	/// Per-code table for the selection grid. Each value is a Hashtable with "cardInfo" (the first
	/// copy loaded) and "count" (copies left, stored as an int, or as a string after a removal).
	/// After PopulateCardsSelectionList runs, it also holds the tile GameObject under the code
	/// itself.
	/// </summary>
	public Hashtable cardsToPopulate = new Hashtable();
	
    /// <summary>
    /// Container of the ship's slot objects under BoxPanel/CardsView/CardsSlot; UpdateShipDetails
    /// rebuilds its children.
    /// </summary>
    GameObject Currentship;

    GameObject carddetails;
    /// <summary>
    /// The sub-sort panel currently shown; CreateSubGroup destroys and replaces it on each call.
    /// </summary>
    GameObject _subGroupObj;

    int previousId;
    
    /// <summary>
    /// Resolves the panels through fixed child paths of the officer selection panel, so those paths
    /// must exist when the object is created. Tap registration and the session load happen here, so
    /// cardsToPopulate already holds counts before any grid is populated.
    /// </summary>
    public CardsSelection()
    {

        m_CardsSelectionPanle = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsScrollView").gameObject;
        m_shipsInfoPanel = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel").gameObject;
		m_cardGrid = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsScrollView/UIGrid").gameObject;
		// On iPad resolution the selection grid is stretched once here; other layouts keep the
		// prefab scale.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_cardGrid.transform.localScale=new Vector3(1.35f,1.1f,1.3f);
		}
        Currentship = m_shipsInfoPanel.transform.FindChild("CardsView/CardsSlot").gameObject;
        RegisterEvents();
		LoadCardsFromSession();
		
		

    }
	
	/// <summary>
	/// Adds every card listed in a pack to the owned list and to the per-code counts, and flags the
	/// m_CardsScreen grid for repositioning once per card.
	/// </summary>
	void AddTempCards(CardsPackInfo Card)
	{

        for (int i = 0; i < Card.Cards.Length; i++)
        {
			

            CardsInfo _card = new CardsInfo(
                HashTableRetrieval.GetHashTableFromStringCode(Card.Cards[i]));
            PurchasedCards.Add(_card);
			PVP_UIController.GetSharedInstance ().m_CardsScreen.transform.FindChild ("UIGrid").gameObject.GetComponent<UIGrid> ().repositionNow = true;
			UpdateCardsToPopulateHashtable(_card, true);



        }

		Debug.Log ("total cards=" + PurchasedCards.Count);
	}

	/// <summary>
	/// Expands the session's per-code entries into individual copies: an entry with "count" 3
	/// produces three CardsInfo objects in PurchasedCards and a cardsToPopulate count of 3. Codes
	/// whose "oc132-" lookup yields null are skipped, so the loaded count can end up lower than the
	/// session's.
	/// </summary>
	void LoadCardsFromSession()
	{
		Hashtable cardsTable = SessionManager.SharedInstance ().GetAllcards ();
		
		foreach (string key in cardsTable.Keys)
		{
			Hashtable _htCard = cardsTable[key] as Hashtable;
			
			// Read through ToString and int.Parse, so both numeric and string values stored in the
			// session table parse the same way.
			int cardCount = int.Parse(_htCard["count"].ToString());
			
			for(int count = 0; count < cardCount; ++count)
			{
				Hashtable htCard = HashTableRetrieval.GetHashTableFromStringCode("oc132-" + _htCard["code"]);
				
				if(null != htCard)
				{
					CardsInfo CardsListInfo = new CardsInfo(htCard);
					PurchasedCards.Add(CardsListInfo);
					
					UpdateCardsToPopulateHashtable(CardsListInfo, true);
				}
			}			
		}
	}
	
	
	/// <summary>
	/// Looks up the pack under the "oc133-" prefix and adds each of its cards whose code resolves;
	/// codes that return null are skipped without notice.
	/// </summary>
	public void AddNewPurchasedCardsToDeck(string cardpack)
    {
        CardsPackInfo Card = new CardsPackInfo(
            HashTableRetrieval.GetHashTableFromStringCode("oc133-" + cardpack));

        for (int i = 0; i < Card.Cards.Length; i++)
        {
            Hashtable _ht = HashTableRetrieval.GetHashTableFromStringCode(Card.Cards[i]);

            if (null != _ht)
            {
                CardsInfo _card = new CardsInfo(_ht);
                PurchasedCards.Add(_card);
				UpdateCardsToPopulateHashtable(_card, true);
            }
        }
				
    }
	
	/// <summary>
	/// Adds a card that has already been built; a null argument is ignored.
	/// </summary>
	public void AddNewPurchasedCardsToDeck(CardsInfo _cardInfo)
	{
		 if (null != _cardInfo)
         {              
            PurchasedCards.Add(_cardInfo);
				UpdateCardsToPopulateHashtable(_cardInfo, true);
         }
	}

    /// <summary>
    /// Dims every selection tile, then re-enables each one that has at least one fitting slot on
    /// the current ship, and finally dims again any code whose remaining count is zero. Does
    /// nothing when no ship is selected. The CardAvailable flag set here is what Addcardtoslot
    /// checks before it allows a placement.
    /// </summary>
    public void SetAvailableCardstoship()
    {
		if(DeckCreationMenuAction.CurrentSelectedShip==null)
		{
		return;
		}
        foreach (CardsInfo card in PopulatedCards.Values)
        {
			// Finds this card's tile by scanning the dictionary for the same value, a full scan
			// per card, so n tiles cost O(n²) lookups.
			GameObject cardobj=PopulatedCards.FirstOrDefault(x => x.Value == card).Key;
			CardsInfo cardinfo=PopulatedCards[cardobj];
			ShipsInfo Ship=DeckCreationMenuAction.CurrentSelectedShip;
			// Every card starts dimmed to alpha 120 and unavailable; any fitting slot found below
			// turns both back on.
			cardobj.GetComponent<UISprite>().color= new Color32 (255, 255, 255,120);
        	card.CardAvailable=false;
			for(int i = 0; i < Ship.Slots.Count; i++)
			{
				// Attack cards accept any empty slot whose level is at least the card level,
				// whatever the slot type: a level 2 card fits a level 3 slot but not a level 1
				// slot.
				if(cardinfo.cardAttacktype == CardsInfo.CardType.Attack && Ship.Slots[i].Isempty && cardinfo.cardLevel<=Ship.Slots[i].cardlevel)
				{
					
					cardobj.GetComponent<UISprite>().color=Color.white;
					card.CardAvailable=true;
				}
				// Repair and defense cards are tested against the slot's type as well as its
				// emptiness and level in one combined condition.
				if(cardinfo.cardAttacktype == CardsInfo.CardType.Repair || cardinfo.cardAttacktype == CardsInfo.CardType.Defense )
				{
					if(Ship.Slots[i].Isempty && cardinfo.cardLevel<=Ship.Slots[i].cardlevel && Ship.Slots[i].cardtype == CardsInfo.CardType.Repair || Ship.Slots[i].cardtype == CardsInfo.CardType.Defense)
					{
						cardobj.GetComponent<UISprite>().color=Color.white;	
						card.CardAvailable=true;
					}
				}
			}

			//updating count
			Hashtable _ht = cardsToPopulate[cardinfo.code] as Hashtable;
			// A zero count dims the tile even when a slot would fit, but it leaves CardAvailable
			// as set above; the tap handler rechecks the count itself.
			int count=int.Parse(_ht["count"].ToString());
			
			if(count <= 0)
			{
				((GameObject)cardobj).GetComponent<UISprite>().color= new Color32 (255, 255, 255,120);
			}
		}
		CheckCards ();
		// With fewer than 10 tiles, a scroll view reset is scheduled 0.05 s later through the
		// driver's coroutine runner. This class is not a MonoBehaviour, so it cannot start
		// coroutines itself.
		if (PVP_UIController.GetSharedInstance ().m_OfficerSelectionPanel.transform.FindChild ("BoxPanel/CardsScrollView/UIGrid").transform.childCount < 10) 
		{
			PVP_MainDriver.GetSharedInstance ().StartExternalCoroutine (ResetScrollview (PVP_UIController.GetSharedInstance ().m_OfficerSelectionPanel.transform.FindChild ("BoxPanel/CardsScrollView").GetComponent<UIScrollView> (), null, 0.05f));
			
		}
	}

    /// <summary>
    /// Shows "No Cards Left" only when there are no tiles at all; tiles dimmed to a zero count
    /// still count as present.
    /// </summary>
    public void CheckCards()
    {
        if (PopulatedCards.Count == 0)
        {
            PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsView/Text").GetComponent<UILabel>().text = "No Cards Left";
        }
        else
        {
            PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsView/Text").GetComponent<UILabel>().text = string.Empty;

        }

    }
	
	/// <summary>
	/// Builds one tile per owned copy from PurchasedCards rather than per code, and hides the count
	/// label. While the tutorial runs, it keeps only level 1 cards that do not target All. At most
	/// 3 attack cards and 1 shield repair card pass, hit point repair cards are dropped, and other
	/// card types pass unfiltered.
	/// </summary>
	public void PopulateCardsSelectionListForTutorial()
	{
		PopulatedCards.Clear ();
		// Each child is detached before Destroy because Destroy is deferred to the end of the
		// frame; without detaching, childCount would never drop and the loop would not end.
		while (m_cardGrid.transform.childCount > 0)
        {
            Transform _child = m_cardGrid.transform.GetChild(0);
            _child.parent = null;
            Object.Destroy(_child.gameObject);
        }
        m_cardGrid.GetComponent<UIGrid>().Reposition();
		
		// Tutorial quotas, decremented as matching cards are accepted.
		int weaponCardCounter = 3;
		int repairCardCounter = 1;
		
		for (int i = 0; i < PurchasedCards.Count; i++)
		{
			CardsInfo _cardInfo = PurchasedCards[i];
			
			// Outside the tutorial every owned copy gets a tile.
			if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			{
				if(1 < _cardInfo.cardLevel)
				{
					continue;
				}
				
				if(_cardInfo.targetAttribute == CardsInfo.TargetAttribute.All)
				{
					continue;
				}
				
				if(_cardInfo.cardAttacktype == CardsInfo.CardType.Attack)
				{
					if(0 < weaponCardCounter)
					{
						--weaponCardCounter;
					}
					else
					{
						continue;
					}
				}
				else if(_cardInfo.cardAttacktype == CardsInfo.CardType.Repair &&
					_cardInfo.targetAttribute == CardsInfo.TargetAttribute.Shields)
				{
					if(0 < repairCardCounter)
					{
						--repairCardCounter;
					}
					else
					{
						continue;
					}				
				}
				else if(_cardInfo.cardAttacktype == CardsInfo.CardType.Repair && 
					_cardInfo.targetAttribute == CardsInfo.TargetAttribute.HitPoints)
				{
					continue;
				}
			}
			
			// The tile is named with the code here, but the name is replaced with the attack type
			// below, so tile names in this grid do not identify codes.
			GameObject RewardCard = Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/BattleCard")) as GameObject;
            RewardCard.transform.parent = m_cardGrid.transform;
			RewardCard.transform.localScale = new Vector3 (0.9f, 0.8f, 0);
            RewardCard.name = _cardInfo.code;
			RewardCard.transform.FindChild("Count").gameObject.SetActive(false);
			
			UITexture _image=RewardCard.transform.FindChild("Card").GetComponent<UITexture>();
			_image.mainTexture=(Texture)Utility.getTextureFromBundle (BundleDownloader.BUNDLEID.PVP_CARDSINFO, _cardInfo.code + "_1");
			// Tiles stand for cards that are not on a ship, so the ship link is cleared.
			_cardInfo.currentship = null;
            PopulatedCards.Add(RewardCard, _cardInfo);
			
			RewardCard.transform.FindChild("Card").GetComponent<PVPMyShipsImageLoading>().code=_cardInfo.code + "_1";
            RewardCard.transform.FindChild("Name").GetComponent<UILabel>().text = _cardInfo.label;
			
			RewardCard.transform.FindChild("Rank").GetComponent<UILabel>().text = Utility.ToRoman(_cardInfo.cardLevel);
            RewardCard.name = _cardInfo.cardAttacktype.ToString();
            SetCardColor(RewardCard, _cardInfo);
            // The grid reposition and scroll reset run once per tile, plus a delayed reset 0.5 s
            // later.
            m_cardGrid.GetComponent<UIGrid>().Reposition();
            m_CardsSelectionPanle.GetComponent<UIScrollView>().ResetPosition();
			PVP_MainDriver.GetSharedInstance().StartExternalCoroutine (ResetScrollview (PVP_UIController.GetSharedInstance ().m_OfficerSelectionPanel.transform.FindChild ("BoxPanel/CardsScrollView").GetComponent<UIScrollView> (), null, 0.5f));
		}
		
		// After the loop, availability and dimming are recomputed for the current ship.
		m_cardGrid.GetComponent<UIGrid>().repositionNow = true;
        SetAvailableCardstoship();


    }

	/// <summary>
	/// Builds one tile per code in cardsToPopulate with a count label, using the same tutorial
	/// filter as the tutorial variant. Tile order follows Hashtable enumeration order, which is not
	/// defined. Each tile is stored back into its code's entry so AddRemovedCardstoDeck can update
	/// that tile's label later.
	/// </summary>
	public void PopulateCardsSelectionList()
	{
        PopulatedCards.Clear();
        while (m_cardGrid.transform.childCount > 0)
        {
            Transform _child = m_cardGrid.transform.GetChild(0);
            _child.parent = null;
            Object.Destroy(_child.gameObject);
        }
        m_cardGrid.GetComponent<UIGrid>().Reposition();
		
		int weaponCardCounter = 3;
		int repairCardCounter = 1;
		
		foreach(string key in cardsToPopulate.Keys) 
		{
			
			Hashtable _ht = cardsToPopulate[key] as Hashtable;
			CardsInfo _cardInfo = _ht["cardInfo"] as CardsInfo;
			// A code whose count has reached zero still gets a tile; SetAvailableCardstoship dims
			// it afterwards.
			int count=int.Parse(_ht["count"].ToString());
			
			if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			{
				if(1 < _cardInfo.cardLevel)
				{
					continue;
				}
				
				if(_cardInfo.targetAttribute == CardsInfo.TargetAttribute.All)
				{
					continue;
				}
				
				if(_cardInfo.cardAttacktype == CardsInfo.CardType.Attack)
				{
					if(0 < weaponCardCounter)
					{
						--weaponCardCounter;
					}
					else
					{
						continue;
					}
				}
				else if(_cardInfo.cardAttacktype == CardsInfo.CardType.Repair &&
					_cardInfo.targetAttribute == CardsInfo.TargetAttribute.Shields)
				{
					if(0 < repairCardCounter)
					{
						--repairCardCounter;
					}
					else
					{
						continue;
					}				
				}
				else if(_cardInfo.cardAttacktype == CardsInfo.CardType.Repair && 
					_cardInfo.targetAttribute == CardsInfo.TargetAttribute.HitPoints)
				{
					continue;
				}
			}
			
			GameObject RewardCard = Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/BattleCard")) as GameObject;
            RewardCard.transform.parent = m_cardGrid.transform;
			RewardCard.transform.localScale = new Vector3 (0.9f, 0.8f, 0);
            RewardCard.name = _cardInfo.code;
			RewardCard.transform.FindChild("Count/Label").GetComponent<UILabel>().text = count.ToString();
			
			UITexture _image=RewardCard.transform.FindChild("Card").GetComponent<UITexture>();
			_image.mainTexture=(Texture)Utility.getTextureFromBundle (BundleDownloader.BUNDLEID.PVP_CARDSINFO, _cardInfo.code + "_1");
			_cardInfo.currentship = null;
            PopulatedCards.Add(RewardCard, _cardInfo);
			
			RewardCard.transform.FindChild("Card").GetComponent<PVPMyShipsImageLoading>().code=_cardInfo.code + "_1";
            RewardCard.transform.FindChild("Name").GetComponent<UILabel>().text = _cardInfo.label;
			
			RewardCard.transform.FindChild("Rank").GetComponent<UILabel>().text = Utility.ToRoman(_cardInfo.cardLevel);
            RewardCard.name = _cardInfo.cardAttacktype.ToString();
			// Replaces any tile stored by an earlier population, so the entry always points at the
			// live tile. The outer loop enumerates only the keys of cardsToPopulate, so changing
			// the inner table here is allowed.
			if(!_ht.Contains(_cardInfo.code))
			{
				_ht.Add(_cardInfo.code, RewardCard);
			}
			else
			{
				_ht.Remove(_cardInfo.code);
				_ht.Add(_cardInfo.code, RewardCard);
			}
			
            SetCardColor(RewardCard, _cardInfo);
            m_cardGrid.GetComponent<UIGrid>().Reposition();
            m_CardsSelectionPanle.GetComponent<UIScrollView>().ResetPosition();
			PVP_MainDriver.GetSharedInstance().StartExternalCoroutine (ResetScrollview (PVP_UIController.GetSharedInstance ().m_OfficerSelectionPanel.transform.FindChild ("BoxPanel/CardsScrollView").GetComponent<UIScrollView> (), null, 0.5f));
		}
		
		m_cardGrid.GetComponent<UIGrid>().repositionNow = true;
        SetAvailableCardstoship();

    }
	
	
    /// <summary>
    /// Rebuilds the card inventory screen from the session, independently of the selection grid. It
    /// recounts copies per code into cardsHashtable and creates one tile per code, with a stacked
    /// look for counts above one. It then lays a tiled background sized to the number of codes,
    /// applies the stored sort preference and switches the UI state.
    /// </summary>
    public void CreateCardsInInventory()
    {
		Transform parentGrid = PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView/UIGrid").transform;
		PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView").GetComponent<UIScrollView>().ResetPosition();
		int BgValue=0;
		string bg="";
		
		bg = "garage 3";
		
		GameObject bggameobj = null;

		// The background holder is created on first use and reused afterwards;
		// AdjustShipsBackground returns early until it exists.
		if(PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView/BG") == null)
		{
		
			bggameobj = new GameObject("BG");
			bggameobj.transform.parent = PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView");
			bggameobj.transform.localScale = Vector3.one;
			bggameobj.transform.localPosition = Vector3.zero;
		
		}
		else
		{
			
			bggameobj = PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView/BG").gameObject;
		
		}

        // Destroying children while iterating the transform works because Destroy only takes
        // effect at the end of the frame.
        foreach (Transform _child in parentGrid)
        {
			Object.Destroy(_child.gameObject);
        }
        
		// This local list shadows the PurchasedCards field, so rebuilding the inventory leaves the
		// selection-side list untouched.
		List<CardsInfo> PurchasedCards=new List<CardsInfo>();
		List<CardsPackInfo> cardspacks = new List<CardsPackInfo>();
        cardsHashtable.Clear();
		Hashtable cardsTable = SessionManager.SharedInstance ().GetAllcards ();
		
		foreach (string key in cardsTable.Keys)
		{
			Hashtable _htCard = cardsTable[key] as Hashtable;
			
			int cardCount = int.Parse(_htCard["count"].ToString());
			
			for(int count = 0; count < cardCount; ++count)
			{
				Hashtable htCard = HashTableRetrieval.GetHashTableFromStringCode("oc132-" + _htCard["code"]);
				
				if(null != htCard)
				{
					CardsInfo CardsListInfo = new CardsInfo(htCard);
					PurchasedCards.Add(CardsListInfo);
					
					Hashtable _ht = new Hashtable();

					// Same counting as UpdateCardsToPopulateHashtable: the first copy becomes the
					// entry's cardInfo, and later copies only raise count.
					if(cardsHashtable.Contains(CardsListInfo.code))
					{
						_ht = cardsHashtable[CardsListInfo.code] as Hashtable;
						int count1=int.Parse(_ht["count"].ToString());
						_ht["count"]=++count1;
					}
					else
					{
						_ht.Add ("cardInfo", CardsListInfo);
						_ht.Add("count", 1);
						
						cardsHashtable.Add(CardsListInfo.code, _ht);
					}
				}
			}			
		}

		// The previous tiles were destroyed above, so their keys are dropped here before the new
		// tiles are added.
		Mycards.Clear();
			
			foreach(string key in cardsHashtable.Keys) 
			{
				Hashtable _ht = cardsHashtable[key] as Hashtable;
				CardsInfo _cardInfo = _ht["cardInfo"] as CardsInfo;

				GameObject RewardCard =(GameObject) Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/BattleCard")) as GameObject;
				UISprite bgSprite = RewardCard.GetComponent<UISprite>();
				UITexture _image=RewardCard.transform.FindChild("Card").GetComponent<UITexture>();
				
				_image.mainTexture=(Texture)Utility.getTextureFromBundle (BundleDownloader.BUNDLEID.PVP_CARDSINFO, _cardInfo.code + "_1");
				
				RewardCard.transform.FindChild("Card").GetComponent<PVPMyShipsImageLoading>().code=_cardInfo.code + "_1";			
				GameObject Obj=RewardCard.transform.FindChild("Count/Label").gameObject;
				
				
				Obj.GetComponent<UILabel>().text = _ht["count"].ToString();
				// A single copy hides the stacked card behind the tile and moves the stack
				// background to a fixed offset; two or more copies show the stack, tinted by card
				// color.
				if(int.Parse(_ht["count"].ToString())<=1)
				{
					RewardCard.transform.FindChild("CardStakBg").transform.localPosition=new Vector3 (6.6f,-2.72f,0);
					RewardCard.transform.FindChild("CardStak").gameObject.SetActive(false);
				}
				else
				{
					RewardCard.transform.FindChild("CardStak").gameObject.SetActive(true);
				}
				RewardCard.transform.FindChild("CardStakBg").gameObject.SetActive(true);

				SetCardColorInInventory(RewardCard.transform.FindChild("CardStak").gameObject, _cardInfo);
				
				Mycards.Add(RewardCard, _cardInfo);
				
				// The entry gains the tile under the card code, as in cardsToPopulate; the table
				// was rebuilt above, so this key cannot already exist.
				_ht.Add(_cardInfo.code, RewardCard);

				var collider = RewardCard.GetComponent<BoxCollider>();
				collider.size = new Vector3 (180f, 220f, 30);
				RewardCard.name = _cardInfo.code;
				RewardCard.transform.parent = parentGrid;
				UILabel lb= RewardCard.transform.FindChild ("Name").GetComponent<UILabel> ();
				// The Name label is first set to the attack type and then overwritten with the
				// card label below, so the label is what finally shows.
				lb.text = _cardInfo.cardAttacktype.ToString ();
				UILabel lblRank= RewardCard.transform.FindChild ("Level").GetComponent<UILabel> ();
				lblRank.text =  Utility.ToRoman(_cardInfo.cardLevel);
				lblRank.fontSize = 50;
				lblRank.spacingX = 2;
				// Level 1 gets a wider Level label scale than higher levels.
				if (_cardInfo.cardLevel == 1) 
				{
					RewardCard.transform.FindChild("Level").localScale = new Vector3(0.8f,0.5f,0.5f);
				}
				else 
				{
					RewardCard.transform.FindChild("Level").localScale = new Vector3(0.6f,0.5f,0.5f);
				}

				RewardCard.transform.FindChild("Level").localPosition = new Vector3(-41.4f,-50,0);
				lb =RewardCard.transform.FindChild ("Name").GetComponent<UILabel> ();
				lb.text = _cardInfo.label;
				
				SetCardColor(RewardCard,_cardInfo);
				
				if(ScreenResolution.g_bIsiPadResolution)
				{
					RewardCard.transform.localScale=new Vector3(1.35f,1.1f,1.4f);
				}
				else
				{
					RewardCard.transform.localScale=new Vector3(1.1f,1.1f,1.1f);
				}
			}
			
        foreach (Transform _child in bggameobj.transform)
        {
			Object.Destroy(_child.gameObject);
        }


		// The background spans 12 units (10 on iPad), or the number of distinct codes if that is
		// larger. A tile is placed only on even indices, so 12 gives 6 tiles: on phone at x =
		// -370, -168, 34, 236, 438 and 640, with BgValue ending at 1212. On iPad, 10 gives 5 tiles
		// stepped by 230, with BgValue ending at 1150.
		int BGShpRepeat = 12;
			
		if(ScreenResolution.g_bIsiPadResolution)
		{
			BGShpRepeat -=2;
		}
		if(cardsHashtable.Count > BGShpRepeat)
		{
			BGShpRepeat = cardsHashtable.Count;
		}

		for(int i = 0 ;i < BGShpRepeat;i++)
		{
			if(i % 2 == 0)
			{
				GameObject bg1 =  (GameObject)Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Sprite")) as GameObject;
				
				bg1.transform.parent = bggameobj.transform;
				bg1.transform.localScale= Vector3.one;
				UISprite bgSprite = bg1.GetComponent<UISprite>();
				bgSprite.spriteName = bg;

				if(ScreenResolution.g_bIsiPadResolution)
				{
					bg1.transform.localPosition = new Vector3(-355 + BgValue, 2.24f, 150);
					bgSprite.width = 232;
					BgValue += 230;
				}
				else
				{
					bg1.transform.localPosition = new Vector3(-370 + BgValue, 2.24f, 150);
					bgSprite.width = 204;
					BgValue += 202;
				}
			}
		}

		// The end cap sits at -445 + BgValue, for example 767 on phone with the default 6 tiles or
		// 705 on iPad with 5. With 15 codes on phone, 8 tiles give BgValue 1616 and a cap at 1171.
		GameObject bgLast = (GameObject)Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Sprite")) as GameObject;
		UISprite bgSprite1 = bgLast.GetComponent<UISprite>();
		bgLast.transform.parent = bggameobj.transform;
		bgLast.transform.localScale= Vector3.one;
		bgLast.transform.localPosition = new Vector3(-445 + BgValue, 2.24f, 150);
		bgSprite1.spriteName = "garage 1";
		bgSprite1.width = 52;
		
		bgLast.name = "LAST";
		// When the default width was kept, the cap moves to a fixed x instead. On phone that is
		// 760 for 11 or 12 codes and 635 for 10 or fewer; on iPad, 700 for 9 or 10 codes and 635
		// for 8 or fewer.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			if(BGShpRepeat == 10)
			{
				if(cardsHashtable.Count > 8)
				{
					bgLast.transform.localPosition = new Vector3(700,2.24f,150);
				}
				else
				{
					bgLast.transform.localPosition = new Vector3(635,2.24f,150);
				}
			}
		}
		else
		{
			if(BGShpRepeat == 12)
			{
				if(cardsHashtable.Count > 10)
				{
					bgLast.transform.localPosition = new Vector3(760,2.24f,150);
				}
				else
				{
					bgLast.transform.localPosition = new Vector3(635,2.24f,150);
				}
			}
		}


		// Cell width is 200 on phone and is overwritten with 230 on iPad below.
		parentGrid.GetComponent<UIGrid>().cellWidth = 200;


		PVP_UIController.GetSharedInstance ().m_CardsInventory.transform.FindChild ("ScrollView").GetComponent<UIScrollView> ().ResetPosition ();
		parentGrid.GetComponent<UIGrid> ().repositionNow = true;
		parentGrid.transform.localPosition = new Vector3(-365,132,0);
		if(ScreenResolution.g_bIsiPadResolution)
		{
			parentGrid.GetComponent<UIGrid>().cellWidth = 230;
		}
		// Reapplies the stored sort preference so the rebuilt tiles are filtered as before.
		PVP_UIController.GetSharedInstance().SortShipsOrCards(GetCardsSortingType(), GetCardsSubSortingType(), false, GetCardsSortLevelNumber());
        PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.CardsInventory);
    }
	
	/// <summary>
	/// Redraws only the inventory background for a given item count, using the same tiling and
	/// end-cap rules as CreateCardsInInventory, and returns early until that method has created the
	/// BG holder. Unlike that method, the end cap here is mirrored with an x scale of -1.
	/// </summary>
	public void AdjustShipsBackground(int shipsCount)
	{
		if(PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView/BG") == null)
		{
			return;
		}
		
		int BgValue=0;

		string bg="";

		bg = "garage 3";
		
		GameObject bggameobj = null;
		
		bggameobj = PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView/BG").gameObject;
		
		PVP_UIController.GetSharedInstance ().m_CardsInventory.transform.FindChild ("ScrollView").GetComponent<UIScrollView> ().ResetPosition ();
        foreach (Transform _child in bggameobj.transform)
        {
			Object.Destroy(_child.gameObject);
        }
		
		PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView/UIGrid").GetComponent<UIGrid>().Reposition();
		
		int BGShpRepeat = 12;
		
		if(ScreenResolution.g_bIsiPadResolution)
		{
			BGShpRepeat -=2;
		}
		
		if(shipsCount > BGShpRepeat)
		{
			BGShpRepeat = shipsCount;
		}
		
		// Same even-index tiling as in CreateCardsInInventory: 12 gives 6 tiles on phone and 10
		// gives 5 on iPad.
		for(int i = 0 ;i < BGShpRepeat;i++)
		{
			if(i % 2 == 0)
			{
				GameObject bg1 =  (GameObject)Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Sprite")) as GameObject;
				
				bg1.transform.parent = bggameobj.transform;
				bg1.transform.localScale= new Vector3(1.0f,1.0f,1.0f);
				UISprite bgSprite = bg1.GetComponent<UISprite>();
				bgSprite.spriteName = bg;

				if(ScreenResolution.g_bIsiPadResolution)
				{
					bg1.transform.localPosition = new Vector3(-355 + BgValue, 2.24f, 150);
					bgSprite.width = 232;
					BgValue += 230;
				}
				else
				{
					bg1.transform.localPosition = new Vector3(-370 + BgValue, 2.24f, 150);
					bgSprite.width = 204;
					BgValue += 202;
				}
			}
		}
		
			GameObject bgLast = (GameObject)Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Sprite")) as GameObject;
			UISprite bgSprite1 = bgLast.GetComponent<UISprite>();
			bgLast.transform.parent = bggameobj.transform;
			bgLast.transform.localScale= new Vector3(-1.0f,1.0f,1.0f);
			bgLast.transform.localPosition = new Vector3(-445 + BgValue, 2.24f, 150);
			bgSprite1.spriteName = "garage 1";
			bgSprite1.width = 52;
			
			bgLast.name = "LAST";
			if(ScreenResolution.g_bIsiPadResolution)
			{
				if(BGShpRepeat == 10)
				{
					if(shipsCount > 8)
					{
						bgLast.transform.localPosition = new Vector3(700,2.24f,150);
					}
					else
					{
						bgLast.transform.localPosition = new Vector3(635,2.24f,150);
					}
				}
			}
			else
			{
				if(BGShpRepeat == 12)
				{
					if(shipsCount > 10)
					{
						bgLast.transform.localPosition = new Vector3(760,2.24f,150);
					}
					else
					{
						bgLast.transform.localPosition = new Vector3(635,2.24f,150);
					}
				}
			}

		PVP_UIController.GetSharedInstance ().m_CardsInventory.transform.FindChild ("ScrollView").GetComponent<UIScrollView> ().ResetPosition ();
	}
	/// <summary>
	/// The reset runs after waittime seconds rather than in the calling frame; when a slider is
	/// passed, it is set to 1 and forced to update.
	/// </summary>
	public IEnumerator ResetScrollview(UIScrollView scrollview, UISlider uislider = null, float waittime = 0.05f)
	{
		yield return new WaitForSeconds (waittime) ;
		scrollview.ResetPosition ();
		if(uislider != null)
		{
			uislider.value=1f;
			uislider.ForceUpdate();
		}
	}
	
	/// <summary>
	/// Positions slot number _index out of _noOfSlots. Up to 4 slots form one full-scale row at y
	/// 20, stepping 100 from x -250 (-250, -150, -50, 50). More slots use two rows at 0.8 scale
	/// stepping 80: a top row at y 70 and the rest at y -30.
	/// </summary>
	void SetCardsPositions(int _noOfSlots, int _index, GameObject _card)
	{
		if(_noOfSlots <= 4)
		{
			_card.transform.localPosition = new Vector3(-250 +(_index * 100), 20, 0);
			_card.transform.localScale = Vector3.one;			
		}
		else if(_noOfSlots <= 6)
		{
			// For 5 or 6 slots the top row takes 3. With exactly 5 slots the bottom row starts at
			// -210 instead of -250, half a step to the right, so slots 3 and 4 land at -210 and
			// -130.
			if(_index < (ODD_VALUE_1 - 2))
			{
				_card.transform.localPosition = new Vector3(-250 + (_index * 80), 70, 0);
			}
			else
			{
				if(5 == _noOfSlots)
				{
					_card.transform.localPosition = new Vector3( -210 + ((_index - (ODD_VALUE_1 - 2)) * 80), -30, 0);
				}
				else
				{
					_card.transform.localPosition = new Vector3( -250 + ((_index - (ODD_VALUE_1 - 2)) * 80), -30, 0);
				}				
			}
			
			_card.transform.localScale = Vector3.one * 0.8f;			
		}
		else if(_noOfSlots <= 8)
		{
			// For 7 or 8 slots the top row takes 4; with 7 slots the bottom row shifts half a step
			// to the right.
			if(_index < (ODD_VALUE_2 - 3))
			{
				_card.transform.localPosition = new Vector3(-250 + (_index * 80), 70, 0);
			}
			else
			{
				if(5 == _noOfSlots ||
					7 == _noOfSlots)
				{
					_card.transform.localPosition = new Vector3( -210 + ((_index - (ODD_VALUE_2 - 3)) * 80), -30, 0);
				}
				else
				{
					_card.transform.localPosition = new Vector3( -250 + ((_index - (ODD_VALUE_2 - 3))* 80), -30, 0);
				}				
			}
			
			_card.transform.localScale = Vector3.one * 0.8f;			
		}
		else
		{
			// Nine or more slots put 5 in the top row and every later slot into a single bottom
			// row; only exactly 9 shifts that row half a step to the right.
			if(_index < (ODD_VALUE_3 - 4))
			{
				_card.transform.localPosition = new Vector3(-250 + (_index * 80), 70, 0);
			}
			else
			{
				if((5 == _noOfSlots) ||
					(7 == _noOfSlots) ||
					(9 == _noOfSlots))
				{
					_card.transform.localPosition = new Vector3( -210 + ((_index - (ODD_VALUE_3 - 4)) * 80), -30, 0);
				}
				else
				{
					_card.transform.localPosition = new Vector3( -250 + ((_index - (ODD_VALUE_3 - 4)) * 80), -30, 0);
				}				
			}
			
			_card.transform.localScale = Vector3.one * 0.8f;			
		}
	}

	
	/// <summary>
	/// Fills the large card detail view from a card: background texture by color name (orange when
	/// the name is not listed), level, name, the Details text if that child exists, and two stat
	/// icons whose content depends on attack type and target.
	/// </summary>
	public static void SetLargeCardColor(GameObject card, CardsInfo _card)
	{
		UITexture texture=card.GetComponent<UITexture> ();
        switch (_card.CardColor)
        {
            case "Red":
			texture.mainTexture= Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"Images/temp/red") as Texture;
                
                break;
            case "Blue":
				texture.mainTexture= Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"Images/temp/blue") as Texture;
                
                break;
            case "Orange":
				texture.mainTexture= Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"Images/temp/orange") as Texture;
                
                break;
            case "Green":
				texture.mainTexture= Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"Images/temp/green") as Texture;
                
                break;
            case "Gold":
				texture.mainTexture= Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"Images/temp/gold") as Texture;
                
                break;
			case "Blue Green":
				texture.mainTexture= Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"Images/temp/blue-green") as Texture;
			
			break;
            default:
				texture.mainTexture= Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"Images/temp/orange") as Texture;
			
			break;

			
		}
		card.transform.FindChild("Level").GetComponent<UILabel>().text = Utility.ToRoman(_card.cardLevel);
		card.transform.FindChild("Name").GetComponent<UILabel>().text=_card.label;
		if(card.transform.FindChild("Details"))
		{
			card.transform.FindChild("Details").GetComponent<UILabel>().text = _card.Description;
		}
		GameObject _primarySpr = card.transform.FindChild("Primary").gameObject;
		GameObject _secondarySpr = card.transform.FindChild("Secoundary").gameObject;
		
		// Both icons are reactivated first because a previous repair card may have hidden them on
		// this reused view.
		_primarySpr.SetActive(true);
		_secondarySpr.SetActive(true);
		
		UILabel _primary = _primarySpr.transform.FindChild("Label").GetComponent<UILabel>();
		UILabel _secondary = _secondarySpr.transform.FindChild("Label").GetComponent<UILabel>();
		
		// Attack cards show base damage on the primary icon and secondary damage on the secondary.
		// A HitPoints target colors the primary green and the secondary blue; Shields and All do
		// the reverse. Only All keeps the secondary icon at full size.
		if (_card.cardAttacktype == CardsInfo.CardType.Attack) 
		{
			_primarySpr.GetComponent<UISprite>().spriteName = "crosshair_2";
			_secondarySpr.GetComponent<UISprite>().spriteName = "crosshair_2";
			
			_primary.text = _card.BaseDamage.ToString();
			_secondary.text = _card.secondaryDamage.ToString();

			switch(_card.targetAttribute)
			{
			case CardsInfo.TargetAttribute.All:
				_primarySpr.transform.localScale = Vector3.one;
				_secondarySpr.transform.localScale = Vector3.one;
				
				_primarySpr.GetComponent<UISprite>().color = new Color32(0, 160, 255, 255);
				_primary.color = new Color32(0, 160, 255, 255);
				
				_secondarySpr.GetComponent<UISprite>().color = Color.green;
				_secondary.color = Color.green;
				
				break;
			case CardsInfo.TargetAttribute.HitPoints:
				_primarySpr.transform.localScale = Vector3.one;
				_secondarySpr.transform.localScale = new Vector3(0.8f, 0.8f, 0);
				
				_primarySpr.GetComponent<UISprite>().color = Color.green;
				_primary.color = Color.green;
				
				_secondarySpr.GetComponent<UISprite>().color = new Color32(0, 160, 255, 255);
				_secondary.color = new Color32(0, 160, 255, 255);
				
				break;
			case CardsInfo.TargetAttribute.Shields:
				_primarySpr.transform.localScale = Vector3.one;
				_secondarySpr.transform.localScale = new Vector3(0.8f, 0.8f, 0);
				
				_primarySpr.GetComponent<UISprite>().color = new Color32(0, 160, 255, 255);
				_primary.color = new Color32(0, 160, 255, 255);
				
				_secondarySpr.GetComponent<UISprite>().color = Color.green;
				_secondary.color = Color.green;
				
				break;
			}
		}
		else
		{
			// Repair and defense cards show BaseRepair on both labels. A value of 0 or less hides
			// both icons, and none of the cases below turn them back on.
			_primary.text = _card.BaseRepair.ToString();
			_secondary.text = _card.BaseRepair.ToString();
			
			if (0 >= _card.BaseRepair) 
			{
				_primarySpr.SetActive(false);
				_secondarySpr.SetActive(false);
			}
			
			switch(_card.targetAttribute)
			{
			case CardsInfo.TargetAttribute.All:
				_primarySpr.GetComponent<UISprite>().spriteName = "SP_2";
				_secondarySpr.GetComponent<UISprite>().spriteName = "HP_2";
			
				_primarySpr.transform.localScale = Vector3.one;
				_secondarySpr.transform.localScale = Vector3.one;
				
				_primarySpr.GetComponent<UISprite>().color = new Color32(0, 160, 255, 255);
				_primary.color = new Color32(0, 160, 255, 255);
				
				_secondarySpr.GetComponent<UISprite>().color = Color.green;
				_secondary.color = Color.green;
				
				break;
				
			// A single-stat card hides the primary icon and shows its stat on the secondary: the
			// HP icon in green for hit points, the SP icon in blue for shields.
			case CardsInfo.TargetAttribute.HitPoints:
				_secondarySpr.GetComponent<UISprite>().spriteName = "HP_2";
				_secondarySpr.transform.localScale = Vector3.one;
				
				_secondarySpr.GetComponent<UISprite>().color = Color.green;
				_secondary.color = Color.green;
			
				_primarySpr.SetActive(false);
				_secondarySpr.transform.localScale = Vector3.one;
				
				break;
				
			case CardsInfo.TargetAttribute.Shields:
				_secondarySpr.GetComponent<UISprite>().spriteName = "SP_2";
				_secondarySpr.transform.localScale = Vector3.one;
				
				_secondarySpr.GetComponent<UISprite>().color = new Color32(0, 160, 255, 255);
				_secondary.color = new Color32(0, 160, 255, 255);
				
				_secondarySpr.transform.localScale = Vector3.one;
				
				_primarySpr.SetActive(false);
				
				break;
			}
		}
	}

    /// <summary>
    /// Maps the color name to the small tile sprite; names that are not listed use the orange
    /// sprite.
    /// </summary>
    public void SetCardColor(GameObject card, CardsInfo _card)
    {
        UISprite _cardSprite=card.GetComponent<UISprite>();
        switch (_card.CardColor)
        {
            case "Red":
			_cardSprite.spriteName = "s_red";
                
                break;
            case "Blue":
			_cardSprite.spriteName = "s_blue";
                
                break;
            case "Orange":
			_cardSprite.spriteName = "s_orange";
                
                break;
            case "Green":
			_cardSprite.spriteName = "s_green";
                
                break;
            case "Gold":
			_cardSprite.spriteName = "s_gold";
                
                break;
			case "Blue Green":
			_cardSprite.spriteName = "s_blue-green";
			
			break;
            default:
			_cardSprite.spriteName = "s_orange";
                break;

			
		}
	}


    /// <summary>
    /// Rebuilds a ship's slot row: one EmptyCard per slot up to CardsSlotSize, the first
    /// weaponslots of them red weapon slots and the rest repair-type. Each is labelled with its
    /// level from TempCardLevels and laid out by SetCardsPositions. Each new object replaces
    /// _ship.Slots[i].card, so Slots and TempCardLevels need at least CardsSlotSize entries.
    /// Availability afterwards uses DeckCreationMenuAction.CurrentSelectedShip, not _ship.
    /// </summary>
    public void UpdateShipDetails(ShipsInfo _ship ,bool showcardinfo = true)
    {
		if(ScreenResolution.g_bIsiPadResolution)
		{
			Currentship.transform.localScale=new Vector3(1,0.8f,1);
		}
        // Old slot objects are removed only at the end of the frame; new ones are added alongside
        // them in the meantime.
        foreach (Transform _child in Currentship.transform)
        {
            Object.Destroy(_child.gameObject);
        }


        for (int i = 0; i < _ship.CardsSlotSize; i++)
        {
            GameObject card = Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/EmptyCard")) as GameObject;

			CardsInfo.CardType _cardtype = CardsInfo.CardType.Repair;
            if (i < _ship.weaponslots)
            {
				card.GetComponent<UISprite>().spriteName = "redemptyslot";
				_cardtype=CardsInfo.CardType.Attack;
            }
            _ship.Slots[i].card = card;


			CardsSlots cardslot = new CardsSlots(_cardtype,_ship.TempCardLevels[i],true);
            cardslot.card = card;
            card.transform.parent = Currentship.transform;

            card.transform.localScale = Vector3.one;

           	card.transform.FindChild("Level").GetComponent<UILabel>().text = Utility.ToRoman(_ship.TempCardLevels[i]);
			card.name = _ship.TempCardLevels[i].ToString();
			SetCardsPositions(_ship.CardsSlotSize, i, card);
			// Empty slots are named "Empty", which the tap handler uses to ignore taps on them;
			// filled slots are renamed to the card code below, which RemoveCardformSlot reads
			// back.
			card.name = "Empty";
            /////// this is for FILLED SLOTS
            if (!_ship.Slots[i].Isempty)
            {
                // Slots already holding a card get that card's type label, code name, texture and
                // color, and their level label is cleared.
                GameObject slotobj = _ship.Slots[i].card;
                slotobj = _ship.Slots[i].card;
                SetcardtypeText(slotobj.transform.FindChild("Label").gameObject, _ship.Slots[i].CardsInfo);
                slotobj.name = _ship.Slots[i].CardsInfo.code;
				UITexture _image=slotobj.transform.FindChild("card").GetComponent<UITexture>();
				_image.mainTexture=(Texture)Utility.getTextureFromBundle (BundleDownloader.BUNDLEID.PVP_CARDSINFO, _ship.Slots[i].CardsInfo.code + "_1");

                ////////////this is to set card color
                SetCardColor(slotobj, _ship.Slots[i].CardsInfo);
                slotobj.transform.FindChild("Level").GetComponent<UILabel>().text = string.Empty;

            }


        }
		
		SetAvailableCardstoship();
		GameObject _contentObj = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsScrollView").gameObject;
		_contentObj.transform.FindChild("UIGrid").GetComponent<UIGrid>().cellWidth = 126;
		_contentObj.transform.FindChild("UIGrid").GetComponent<UIGrid>().Reposition();
	}


    /// <summary>
    /// Places a card into the first fitting empty slot of the current ship. With savedata true, an
    /// unavailable card is refused with a floating "Can't Assign This Card" label that rises 90
    /// units over 1 s and is destroyed after 2 s. With savedata false, availability is not checked
    /// and the assignment is not saved through DeckCreationMenuAction.
    /// </summary>
    private void Addcardtoslot(CardsInfo selectedcard,bool savedata=true,GameObject _card=null)
    {
		if(!selectedcard.CardAvailable && savedata)
		{
			GameObject newlabel = Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Fadelable")) as GameObject;
	        newlabel.transform.parent = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform;
			if(_card != null)
				newlabel.transform.position = _card.transform.position;
			newlabel.transform.localScale = Vector3.one;
			newlabel.transform.FindChild("Fadelable").GetComponent<UILabel>().text="Can't Assign This Card";
			
			TweenPosition.Begin(newlabel, 1.0f, new Vector3(newlabel.transform.localPosition.x, newlabel.transform.localPosition.y + 90, 0));
			PVP_SoundManger.GetsharedInstance().PlayAudioClip("Non-Battle_TapEmptySlot");
	        Object.Destroy(newlabel, 2.0f);
	        return;			
		}
		
		GameObject slotobj = null; 
		
		ShipsInfo _Ship = DeckCreationMenuAction.CurrentSelectedShip;
   
	   	for(int i = 0; i < _Ship.Slots.Count; i++)
	   	{
			// Attack cards take any empty slot whose level is at least the card level; other cards
			// take only repair or defense slots. The loop breaks at the first fitting slot.
			if(selectedcard.cardAttacktype == CardsInfo.CardType.Attack)
			{
				if(selectedcard.cardLevel<=_Ship.Slots[i].cardlevel && _Ship.Slots[i].Isempty)
				{
		                slotobj = _Ship.Slots[i].card;
						_Ship.Slots[i].Isempty = false;
						_Ship.Slots[i].CardsInfo = selectedcard;
                        SetcardtypeText(slotobj.transform.FindChild("Label").gameObject, selectedcard);
						if(savedata)
                        	DeckCreationMenuAction.AssignCardToSelectedShip(selectedcard);
                        PurchasedCards.Remove(selectedcard);
						UpdateCardsToPopulateHashtable(selectedcard, false);
						// During the tutorial each copy has its own tile, so the tapped tile is
						// removed. Otherwise the shared tile stays, and its count label shows the
						// decremented count, clamped at 0.
						if(_card != null)
						{
							if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
							{
								PopulatedCards.Remove(_card);
								
								Object.Destroy(_card);
							}
							else
							{
								Hashtable _ht = cardsToPopulate[selectedcard.code] as Hashtable;
								int count=int.Parse(_ht["count"].ToString());
								
								if(count <= 0)
								{
									count = 0;
								}
								
								_card.transform.FindChild ("Count/Label").GetComponent<UILabel> ().text = count.ToString();
							}
						}
						
						break;
	                }
			}
			else
			{
		        if(_Ship.Slots[i].cardtype == CardsInfo.CardType.Repair || _Ship.Slots[i].cardtype == CardsInfo.CardType.Defense)
				{
					if(selectedcard.cardLevel<=_Ship.Slots[i].cardlevel && _Ship.Slots[i].Isempty)
					{
						
					slotobj = _Ship.Slots[i].card;
					_Ship.Slots[i].CardsInfo = selectedcard;
					
					_Ship.Slots[i].Isempty = false;
					
					SetcardtypeText(slotobj.transform.FindChild("Label").gameObject,selectedcard);
					if(savedata)
						DeckCreationMenuAction.AssignCardToSelectedShip(selectedcard);
					PurchasedCards.Remove(selectedcard);
					UpdateCardsToPopulateHashtable(selectedcard, false);
					if(_card != null)
					{
						if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
						{
							PopulatedCards.Remove(_card);
							
							Object.Destroy(_card);
						}
						else
						{
							Hashtable _ht = cardsToPopulate[selectedcard.code] as Hashtable;
							int count=int.Parse(_ht["count"].ToString());
							
							if(count <= 0)
							{
								count = 0;
							}
							
							_card.transform.FindChild ("Count/Label").GetComponent<UILabel> ().text = count.ToString();
						}
					}
					break;
						}

				}
			}

        }
		// In the tutorial, the select button unlocks once the ship holds 4 cards. The first tile
		// in the scroll view has its collider re-enabled after 0.2 s, and the tutorial advances
		// one step.
		if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			if(4 == _Ship.selectedcards.Count)
			{
				PVP_UIController.GetSharedInstance().m_SelectOfficersButton.GetComponent<BoxCollider>().enabled = true;
			}
			
			MainDriver.GetSharedInstance().StartExternalCoroutine(EnableCardInScrollView());
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
		}
		
		carddetails = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject;
        // slotobj stays null when no slot fitted; the detail view is then not shown, but
        // availability is still refreshed below.
        if (null != slotobj)
        {
            slotobj.name = selectedcard.code;
            carddetails.SetActive(true);
			UITexture _image=slotobj.transform.FindChild("card").GetComponent<UITexture>();
			_image.mainTexture=(Texture)Utility.getTextureFromBundle (BundleDownloader.BUNDLEID.PVP_CARDSINFO, selectedcard.code + "_1");
			
			SetCardColor(slotobj, selectedcard);

			SetCardanimation(carddetails.transform.FindChild("Anim").gameObject,selectedcard);
			
			SetLargeCardColor(carddetails, selectedcard);
			
			slotobj.transform.FindChild("Level").GetComponent<UILabel>().text = string.Empty;

        }
		
		SetAvailableCardstoship();
		
		PVP_SoundManger.GetsharedInstance().PlayAudioClip("Misc_CardTap");

		if(_card!=null)
		{
			_card.transform.parent.GetComponent<UIGrid>().repositionNow=true;
		}
		


    }

	/// <summary>
	/// Empties the slot whose object is card and returns the card to the pool. The code is read
	/// from card.name, which Addcardtoslot set to the code, so the name is reset to "Empty" only at
	/// the end. Only non-attack slots raise openslots.
	/// </summary>
	private void RemoveCardformSlot(GameObject card)
	{
		ShipsInfo _Ship = DeckCreationMenuAction.CurrentSelectedShip;
		
		for(int i = 0; i < _Ship.Slots.Count; i++)
		{
			if(card == _Ship.Slots[i].card)
			{
				if(_Ship.Slots[i].cardtype == CardsInfo.CardType.Attack)
				{
					card.GetComponent<UISprite>().spriteName = "redemptyslot";
				}
				else
				{
					card.GetComponent<UISprite>().spriteName = "empty-card-slot";
					_Ship.openslots++;
				}
				
				card.transform.FindChild("card").GetComponent<UITexture>().mainTexture = null;
				card.transform.FindChild("Level").GetComponent<UILabel>().text = Utility.ToRoman(_Ship.Slots[i].cardlevel);
				card.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
				_Ship.Slots[i].Isempty = true;
				_Ship.Slots[i].CardsInfo = null;
				break;
			}
		}
		
		// A fresh CardsInfo built from the code goes back to the pool, while the ship's own
		// instance with that code is looked up below; when several instances match, the last one
		// is removed.
		CardsInfo removedCard = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-" + card.name));
		AddRemovedCardstoDeck(removedCard);
		SetAvailableCardstoship();
		SessionManager.SharedInstance().RemoveCardFromDeck(_Ship, removedCard);
		
		for(int i = 0; i < _Ship.selectedcards.Count; i++)
		{
			if(_Ship.selectedcards[i].code == card.name)
			{
				removedCard = _Ship.selectedcards[i];
			}
		}
		_Ship.selectedcards.Remove(removedCard);
		
		PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject.SetActive(false);
		card.name = "Empty";
		CheckCards();
		// Both an immediate reposition and a flagged one are requested for the selection grid.
		m_cardGrid.GetComponent<UIGrid>().Reposition();
		m_cardGrid.GetComponent<UIGrid>().repositionNow = true;
		PVP_SoundManger.GetsharedInstance().PlayAudioClip("Misc_CardTap2");
	}
	
	/// <summary>
	/// Relabels slot objects whose names parse as integers with levels from the current ship's
	/// CardLevels; objects with other names are skipped.
	/// </summary>
	private void SetcardsLevels()
	{
		int levelIndex = 0;
		
		foreach(Transform _slot in Currentship.transform)
		{
			int level = 0;
			
			if(int.TryParse(_slot.name, out level))
			{
				_slot.FindChild("Level").GetComponent<UILabel>().text = Utility.ToRoman(DeckCreationMenuAction.CurrentSelectedShip.CardLevels[levelIndex]);
				levelIndex++;
				_slot.name = DeckCreationMenuAction.CurrentSelectedShip.CardLevels[levelIndex].ToString();
			}
		}
	}
	
	/// <summary>
	/// Attack cards load a controller named by the trimmed CardProperty plus the level, so property
	/// "X" at level 2 gives "Animation/X2"; other cards use the property alone. If nothing loads,
	/// the generic attack controller is used.
	/// </summary>
	public void SetCardanimation(GameObject Obj, CardsInfo card)
	{
		RuntimeAnimatorController _controller = null;
		
		if(card.cardAttacktype == CardsInfo.CardType.Attack)
		{
			_controller = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Animation/" + card.CardProperty.Trim() + card.cardLevel) as RuntimeAnimatorController;
		}
		else
		{
			_controller = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Animation/" + card.CardProperty.Trim()) as RuntimeAnimatorController;
		}
		
		Debug.Log("string=" + card.label.Trim() + "...");
		
		if(_controller == null)
		{
			_controller = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Animation/attack") as RuntimeAnimatorController;
		}
		
		Obj.GetComponent<Animator>().runtimeAnimatorController = _controller;
		Obj.SetActive(true);
	}
	
	/// <summary>
	/// Returns a card to the pool: it clears the ship link and officer bonus, adds the card to
	/// PurchasedCards, raises its code count and writes the new count on the tile stored in the
	/// code's entry. The code must already have an entry in cardsToPopulate, and
	/// PopulateCardsSelectionList must have stored a tile for it.
	/// </summary>
	public void AddRemovedCardstoDeck(CardsInfo RemovedCard)
	{
		Hashtable _previousHt = cardsToPopulate[RemovedCard.code] as Hashtable;
		int previousCount = int.Parse(_previousHt["count"].ToString());
		
		RemovedCard.currentship = null;
		RemovedCard.OfficersBonus = 0;
		PurchasedCards.Add(RemovedCard);
		UpdateCardsToPopulateHashtable(RemovedCard, true);
		
		Hashtable _ht = cardsToPopulate[RemovedCard.code] as Hashtable;
		int count = int.Parse(_ht["count"].ToString());
		GameObject _obj = _ht[RemovedCard.code] as GameObject;
		_obj.transform.FindChild("Count/Label").GetComponent<UILabel>().text = count.ToString();
	}
	
	/// <summary>
	/// Clears the inventory tiles, releases the card image bundle and returns to deck selection.
	/// Mycards keeps its keys to the destroyed tiles until the next rebuild.
	/// </summary>
	public void Back()
	{
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		
		Transform parentGrid = PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView/UIGrid").transform;
		foreach(Transform _child in parentGrid)
		{
			Object.Destroy(_child.gameObject);
		}
		
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, true);
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
	}
	
	/// <summary>
	/// All stores sort type 4 and sub type 0 in PlayerPrefs and hides the sort panel before sorting
	/// everything. Class and CardLevels open a sub-menu built from the tapped item, which is the
	/// parent of its SelectedBg.
	/// </summary>
	private void SetSortType(int index, GameObject _selectedBg)
	{
		switch((ActionType)index)
		{
		case ActionType.All:
			PlayerPrefs.SetInt("cardsSortType", 4);
			PlayerPrefs.SetInt("cardsSubSortType", 0);
			PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
			ShipSelection.GetsharedInstance().EnableAllObjects(false);
			PVP_UIController.GetSharedInstance().SortShipsOrCards(PVP_UIController.SortType.All, PVP_UIController.SubSortType.None, false, 0);
			break;
		case ActionType.Class:
		case ActionType.CardLevels:
			CreateSubGroup(index, _selectedBg.transform.parent.gameObject);
			break;
		}
	}
	
	/// <summary>
	/// hideInactive makes the grid skip deactivated tiles when it lays them out.
	/// </summary>
	public void EnableAllObjects(bool status)
	{
		Transform parentGrid = PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView/UIGrid").transform;
		parentGrid.GetComponent<UIGrid>().hideInactive = true;
		
		for(int i = 0; i < parentGrid.childCount; i++)
		{
			parentGrid.GetChild(i).gameObject.SetActive(status);
		}
	}
	
	/// <summary>
	/// A positive level selects a level filter, otherwise a class filter; index is cast directly to
	/// SubSortType.
	/// </summary>
	private void SetSubSortType(int index, int level)
	{
		PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
		ShipSelection.GetsharedInstance().EnableAllObjects(false);
		
		if(level > 0)
		{
			PVP_UIController.GetSharedInstance().SortShipsOrCards(PVP_UIController.SortType.CardLevels, (PVP_UIController.SubSortType)index, false, level);
		}
		else
		{
			PVP_UIController.GetSharedInstance().SortShipsOrCards(PVP_UIController.SortType.Class, (PVP_UIController.SubSortType)index, false, level);
		}
	}
	
	/// <summary>
	/// Highlights the chosen sort item and replaces any open sub-panel. It fills the new panel with
	/// one item per comma-separated code in the item's SubCategory label, so "a,,b" yields two
	/// items. _selectedObj must be non-null despite its default. If the instantiated prefab already
	/// has children, no items are added.
	/// </summary>
	private void CreateSubGroup(int parentId, GameObject _selectedObj = null)
	{
		Transform _sortGrid = PVP_UIController.GetSharedInstance().m_shipsButton.transform.FindChild("CardsSortPanel/UIGrid");
		
		for(int i = 0; i < _sortGrid.childCount; i++)
		{
			_sortGrid.GetChild(i).FindChild("SelectedBg").gameObject.SetActive(false);
		}
		
		_selectedObj.transform.FindChild("SelectedBg").gameObject.SetActive(true);
		
		if(_subGroupObj != null)
		{
			Object.Destroy(_subGroupObj);
			_subGroupObj = null;
		}
		
		_subGroupObj = Object.Instantiate(Resources.Load("UI/Prefabs/SubSortPanel")) as GameObject;
		_subGroupObj.name = "CardsSubPanel";
		_subGroupObj.transform.parent = PVP_UIController.GetSharedInstance().m_shipsButton.transform;
		_subGroupObj.SetActive(true);
		_subGroupObj.transform.localScale = Vector3.one;
		_subGroupObj.transform.localPosition = new Vector3(155, -154, 0);
		
		UIGrid _subGrid = _subGroupObj.transform.FindChild("UIGrid").GetComponent<UIGrid>();
		
		if(_subGrid.transform.childCount > 0)
		{
			return;
		}
		
		string _subCategories = _selectedObj.transform.FindChild("SubCategory").GetComponent<UILabel>().text;
		string[] _codes = _subCategories.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
		Object _sortItemPrefab = Resources.Load("UI/Prefabs/SortItem");
		
		for(int i = 0; i < _codes.Length; i++)
		{
			Sorting _sorting = new Sorting(HashTableRetrieval.GetHashTableFromStringCode(_codes[i]));
			GameObject _item = Object.Instantiate(_sortItemPrefab) as GameObject;
			_item.transform.parent = _subGrid.transform;
			_item.transform.localScale = Vector3.one;
			// Event_Handler_Callback reads this tag and the ActionType and Level labels back when
			// the item is tapped.
			_item.tag = "CardsSubSortType";
			
			_item.transform.FindChild("Name").GetComponent<UILabel>().text = _sorting.name;
			_item.transform.FindChild("ActionType").GetComponent<UILabel>().text = _sorting.actionType;
			_item.transform.FindChild("Category").GetComponent<UILabel>().text = _sorting.category;
			_item.transform.FindChild("Code").GetComponent<UILabel>().text = _sorting.code;
			_item.transform.FindChild("SubCategory").GetComponent<UILabel>().text = _sorting.subCategory;
			_item.transform.FindChild("GroupType").GetComponent<UILabel>().text = _sorting.groupType;
			_item.transform.FindChild("Level").GetComponent<UILabel>().text = _sorting.levelNumber.ToString();
			
			if(ScreenResolution.g_bIsiPadResolution)
			{
				_item.transform.localScale = new Vector3(1, 0.8f, 1);
				_subGrid.cellHeight = 26.5f;
			}
		}
		
		_subGroupObj.transform.FindChild("UIGrid").GetComponent<UIGrid>().Reposition();
	}
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
	}
	
	/// <summary>
	/// Handles a tap whose data is a Vector2 screen position, only in the cards pack, officer
	/// selection or inventory states. The raycast reaches 1000 units. Checks run in a fixed order:
	/// sort items, sub-sort items, the card background, inventory tiles, selection tiles, filled
	/// slots, then the two filter buttons.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		if(EventId.EVENT_FIRST != type)
		{
			return;
		}
		
		PVP_UIController.EUIState _state = PVP_UIController.GetSharedInstance().GetState();
		
		if(_state != PVP_UIController.EUIState.CardsPackPanel &&
			_state != PVP_UIController.EUIState.OfficerSelectionPanel &&
			_state != PVP_UIController.EUIState.CardsInventory)
		{
			return;
		}
		
		// The event data must be a boxed Vector2; any other type throws on this cast.
		Ray _ray = PVP_UIController.m_ptrUICamera.ScreenPointToRay((Vector2)data);
		Debug.Log("ray cast started");
		
		RaycastHit _hit;
		if(!Physics.Raycast(_ray, out _hit, 1000f) || _hit.collider == null)
		{
			return;
		}
		
		GameObject _hitObject = _hit.collider.gameObject;
		
		if(_hit.collider.tag == "CardsSortType")
		{
			// Label texts are parsed as integers, so a label that is not a number throws here.
			int _actionType = int.Parse(_hit.collider.transform.FindChild("ActionType").GetComponent<UILabel>().text);
			SetSortType(_actionType, _hitObject.transform.FindChild("SelectedBg").gameObject);
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3, 1f, false, 1, 0);
			return;
		}
		
		if(_hit.collider.tag == "CardsSubSortType")
		{
			int _actionType = int.Parse(_hit.collider.transform.FindChild("ActionType").GetComponent<UILabel>().text);
			int _level = int.Parse(_hit.collider.transform.FindChild("Level").GetComponent<UILabel>().text);
			SetSubSortType(_actionType, _level);
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3, 1f, false, 1, 0);
			return;
		}
		
		// Every other hit plays the beep and closes the sort panel before it is routed.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3, 1f, false, 1, 0);
		PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
		
		if(_hit.collider.name == "CardBg")
		{
			PVP_MainDriver.GetSharedInstance().Deactivecarddetails();
			return;
		}
		
		// An inventory tile tap opens the large detail view, scaled up on iPad, and hides the
		// inventory scroll view.
		if(Mycards.ContainsKey(_hitObject))
		{
			GameObject _cardDetails = PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("CardDetails").gameObject;
			_cardDetails.SetActive(true);
			
			if(ScreenResolution.g_bIsiPadResolution)
			{
				_cardDetails.transform.localScale = new Vector3(1.8f, 1.5f, 1.8f);
			}
			
			PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
			SetCardanimation(_cardDetails.transform.FindChild("Anim").gameObject, Mycards[_hitObject]);
			SetLargeCardColor(_cardDetails, Mycards[_hitObject]);
			PVP_UIController.GetSharedInstance().m_CardsInventory.transform.FindChild("ScrollView").gameObject.SetActive(false);
			return;
		}
		
		if(PopulatedCards.ContainsKey(_hitObject))
		{
			CardsInfo _selectedCard = null;
			
			// Outside the tutorial, a new CardsInfo is built from categoryCode and code, so each
			// copy placed in a slot is its own object while the tile keeps the shared one. A zero
			// count marks both unavailable and dims the tile, so Addcardtoslot then refuses the
			// card with its message.
			if(!PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			{
				CardsInfo _populatedCard = PopulatedCards[_hitObject];
				Hashtable _ht = cardsToPopulate[_populatedCard.code] as Hashtable;
				_selectedCard = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode(_populatedCard.categoryCode + "-" + _populatedCard.code));
				int count = int.Parse(_ht["count"].ToString());
				
				if(count <= 0)
				{
					_populatedCard.CardAvailable = false;
					_selectedCard.CardAvailable = false;
					_hitObject.GetComponent<UISprite>().color = new Color32(255, 255, 255, 120);
				}
			}
			else
			{
				_selectedCard = PopulatedCards[_hitObject];
			}
			
			Addcardtoslot(_selectedCard, true, _hitObject);
			return;
		}
		
		// Filled slot objects carry the card code as their name; "Empty" slots are ignored.
		if(_hit.collider.transform.parent.name == "CardsSlot" && _hit.collider.name != "Empty")
		{
			RemoveCardFromship(_hit.collider.name, _hitObject);
			return;
		}
		
		if(_hit.collider.name == "AttackCards")
		{
			ShowOnlyAttackCardsInventory();
			return;
		}
		
		if(_hit.collider.name == "RepairCards")
		{
			ShowOnlyRepairCardsInventory();
		}
	}
	
	/// <summary>
	/// Plays the tap sound only; no filtering happens here.
	/// </summary>
	private void ShowOnlyAttackCardsInventory()
	{
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
	}
	
	private void ShowOnlyRepairCardsInventory()
	{
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
	}
	
	/// <summary>
	/// Assigns a card to a ship without touching any UI. It fails when the ship's selected cards
	/// already reach CardsSlotSize or the card is already on a ship. Slot matching follows
	/// Addcardtoslot: attack cards go into any slot, other cards into repair or defense slots, and
	/// the slot must be empty with a level at least the card's. The first match wins and updates
	/// the pool and counts.
	/// </summary>
	public bool AddCardtoship(CardsInfo _card, ShipsInfo _Ship)
	{
		if(_Ship.selectedcards.Count == _Ship.CardsSlotSize)
		{
			return false;
		}
		
		if(_card.currentship != null)
		{
			return false;
		}
		
		for(int i = 0; i < _Ship.Slots.Count; i++)
		{
			bool _slotMatches = false;
			
			if(_card.cardAttacktype == CardsInfo.CardType.Attack)
			{
				_slotMatches = true;
			}
			else if(_Ship.Slots[i].cardtype == CardsInfo.CardType.Repair || _Ship.Slots[i].cardtype == CardsInfo.CardType.Defense)
			{
				_slotMatches = true;
			}
			
			if(_slotMatches && _card.cardLevel <= _Ship.Slots[i].cardlevel && _Ship.Slots[i].Isempty)
			{
				_Ship.Slots[i].Isempty = false;
				_Ship.AssignCard(_card, true);
				PurchasedCards.Remove(_card);
				UpdateCardsToPopulateHashtable(_card, false);
				_Ship.Slots[i].CardsInfo = _card;
				return true;
			}
		}
		
		return false;
	}
	
	 /// <summary>
	 /// Started through MainDriver's coroutine runner; it enables only the first child's collider
	 /// in the cards scroll view.
	 /// </summary>
	 private IEnumerator EnableCardInScrollView()
    {
        yield return new WaitForSeconds(0.2f);
        var _transform = PVP_UIController.GetSharedInstance().m_CardsScrollView.transform;
        if (_transform.childCount > 0)
        {
            _transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Slot removal is blocked while the tutorial runs.
    /// </summary>
    private void RemoveCardFromship(string name, GameObject card)
    {
		if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			return;
		}
		
		RemoveCardformSlot(card);

        }
		



    /// <summary>
    /// Writes the card's attack type name into the label of the given object.
    /// </summary>
    public static void SetcardtypeText(GameObject text, CardsInfo _card)
    {
		string attacktype = _card.cardAttacktype.ToString();
		text.GetComponent<UILabel>().text =attacktype;
	}
	
	/// <summary>
	/// Clears the owned list and the inventory map and stops listening for taps; cardsToPopulate,
	/// cardsHashtable and PopulatedCards are left as they are.
	/// </summary>
	public void Destroy()
	{
		PurchasedCards.Clear();
		Mycards.Clear();
		UnRegisterEvents();	
	}   
	
	/// <summary>
	/// Reapplies the stored sort settings, using All, None and level 0 when a key is absent.
	/// </summary>
	public void SetCardSorting()
	{
		PVP_UIController.SortType _sortType = PVP_UIController.SortType.All;
		PVP_UIController.SubSortType _subSortType = PVP_UIController.SubSortType.None;
		int levelNumber = 0;
		
		if(PlayerPrefs.HasKey("cardsSortType"))
		{
			_sortType = (PVP_UIController.SortType) PlayerPrefs.GetInt("cardsSortType", 0);
		}
		
		if(PlayerPrefs.HasKey("cardsSubSortType"))
		{
			_subSortType = (PVP_UIController.SubSortType) PlayerPrefs.GetInt("cardsSubSortType", 0);
		}
		
		if(PlayerPrefs.HasKey("cardsLevelNumber"))
		{
			levelNumber = PlayerPrefs.GetInt("cardsLevelNumber", 0);
		}
		
		PVP_UIController.GetSharedInstance().SortShipsOrCards(_sortType, _subSortType, false, levelNumber);
	}
	
	/// <summary>
	/// Each of these getters reads one stored preference and returns the same default as
	/// SetCardSorting when the key is missing.
	/// </summary>
	public PVP_UIController.SortType GetCardsSortingType()
	{
		PVP_UIController.SortType _sortType = PVP_UIController.SortType.All;
		
		if(PlayerPrefs.HasKey("cardsSortType"))
		{
			_sortType = (PVP_UIController.SortType) PlayerPrefs.GetInt("cardsSortType", 0);
		}
		
		return _sortType;
	}
	
	public PVP_UIController.SubSortType GetCardsSubSortingType()
	{
		PVP_UIController.SubSortType _subSortType = PVP_UIController.SubSortType.None;
		
		if(PlayerPrefs.HasKey("cardsSubSortType"))
		{
			_subSortType = (PVP_UIController.SubSortType) PlayerPrefs.GetInt("cardsSubSortType", 0);
		}
		
		return _subSortType;
	}
	
	public int GetCardsSortLevelNumber()
	{
		int levelNumber = 0;
		
		if(PlayerPrefs.HasKey("cardsLevelNumber"))
		{
			levelNumber = PlayerPrefs.GetInt("cardsLevelNumber", 0);
		}
		
		return levelNumber;
	}
	
	/// <summary>
	/// Reads the same three preferences and lets PVP_UIController build the text.
	/// </summary>
	public string GetCardsSortingTypeText()
	{
		PVP_UIController.SortType _sortType = PVP_UIController.SortType.All;
		PVP_UIController.SubSortType _subSortType = PVP_UIController.SubSortType.None;
		int levelNumber = 0;
		
		if(PlayerPrefs.HasKey("cardsSortType"))
		{
			_sortType = (PVP_UIController.SortType) PlayerPrefs.GetInt("cardsSortType", 0);
		}
		
		if(PlayerPrefs.HasKey("cardsSubSortType"))
		{
			_subSortType = (PVP_UIController.SubSortType) PlayerPrefs.GetInt("cardsSubSortType", 0);
		}
		
		if(PlayerPrefs.HasKey("cardsLevelNumber"))
		{
			levelNumber = PlayerPrefs.GetInt("cardsLevelNumber", 0);
		}
		
		return PVP_UIController.GetSharedInstance().GetSortTypeText(_sortType, _subSortType, levelNumber);
	}
	
	/// <summary>
	/// Builds a label locally: BattleGroups appends the numeric sub type, so 3 gives "BATTLE GROUP
	/// 3". A Class sort with an unlisted sub type, and any CardLevels sort, keep "ALL".
	/// </summary>
	public string GetSortTypeText(PVP_UIController.SortType _sortType, PVP_UIController.SubSortType _subSortType)
	{
		string _strSortType = "ALL";
		Debug.Log("_sortType: " + _sortType + " _subSortType: " + _subSortType);
		
		switch(_sortType)
		{
		case PVP_UIController.SortType.All:
			_strSortType = "ALL";
			break;
		case PVP_UIController.SortType.Favourites:
			_strSortType = "FAVOURITES";
			break;	
		case PVP_UIController.SortType.BattleGroups:
			_strSortType = "BATTLE GROUP " + (int)_subSortType;
			break;	
		case PVP_UIController.SortType.Class:
			switch(_subSortType)
			{
			case PVP_UIController.SubSortType.WeaponCards:
				_strSortType = "WEAPON CARDS";
				break;
			case PVP_UIController.SubSortType.RepairCards:
				_strSortType = "REPAIR CARDS";
				break;
			case PVP_UIController.SubSortType.DefenceCards:
				_strSortType = "DEFENCE CARDS";
				break;
			case PVP_UIController.SubSortType.RareCards:
				_strSortType = "RARE CARDS";
				break;
			}
			break;
		case PVP_UIController.SortType.CardLevels:
			break;
		}
		
		return _strSortType;
	}
        
	/// <summary>
	/// Returns to deck selection, refreshes the deck's ship details and releases the card image
	/// bundle.
	/// </summary>
	public void CloseButtonAction()
	{
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
		DeckCreationMenuAction.UpdateDeckShipDetails();
		
		PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip ("Misc_CardTap2");
		
		BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, true);
	}
	
	/// <summary>
	/// Keeps the per-code counts for the selection grid. Adding raises the count, or creates an
	/// entry with this card as its representative and count 1. Removing requires an existing entry,
	/// lowers the count with a floor of 0 and stores it as a string, which is why every reader
	/// parses via ToString. Example: 2 becomes "1", and a later add parses it back and stores 2 as
	/// an int.
	/// </summary>
	public void UpdateCardsToPopulateHashtable(CardsInfo _cardInfo, bool _toAdd)
	{
		Hashtable _ht = new Hashtable();
		
		if(_toAdd)
		{
			if(cardsToPopulate.Contains(_cardInfo.code))
			{
				_ht = cardsToPopulate[_cardInfo.code] as Hashtable;
				
				int count1=int.Parse(_ht["count"].ToString());
				_ht["count"]=++count1;
			}
			else
			{
				_ht.Add ("cardInfo", _cardInfo);
				_ht.Add("count", 1);
				
				cardsToPopulate.Add(_cardInfo.code, _ht);
			}		
		}
		else
		{
			_ht = cardsToPopulate[_cardInfo.code] as Hashtable;
			
			int count=int.Parse(_ht["count"].ToString());
			--count;
			if(count<=0)
			{
				count = 0;
			}
			_ht["count"]=count.ToString();
		}
	}
	
	/// <summary>
	/// Tints the stacked card behind an inventory tile; "Blue Green" uses the same green as
	/// "Green", and names that are not listed use red.
	/// </summary>
	public void SetCardColorInInventory(GameObject card, CardsInfo _card)
	{
        UISprite _back = card.GetComponent<UISprite>();
	    switch (_card.CardColor)
	    {
	        case "Red":
	            _back.color = Color.red;
	            break;
	        case "Blue":
	            _back.color = new Color32(96, 143, 255, 255);
	            break;
	        case "Orange":
	            _back.color = new Color32(232, 141, 68, 255);
	            break;
	        case "Green":
	            _back.color = Color.green;
	            break;
	        case "Gold":
	            _back.color = Color.yellow;
	            break;
			case "Blue Green":
	            _back.color = Color.green;
	            break;
	        default:
	            _back.color = Color.red;
	            break;
		}
	}
}
