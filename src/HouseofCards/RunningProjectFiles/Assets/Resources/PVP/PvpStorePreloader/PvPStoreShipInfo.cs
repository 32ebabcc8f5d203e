/*
 * Fills a PvP store ship detail panel from one ship's Hashtable. The constructor finds widgets by
 * path under the given screen, parses slot, passive and label values from the data, and starts
 * LoadImage through MainDriver. For ships, that coroutine may finish after the constructor
 * returns, because it yields until its bundle is loaded. SetPvPStoreInfoDataAfterPurchased sets
 * the owned or purchase state of the bottom bar. It is public and takes its code and cost as
 * arguments, so it can be run again later. EnableUnUsed(false) runs last in the constructor.
 * LoadImage and the constructor share DIMENTION_OFFSET.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvPStoreShipInfo
{
	#region Data Memebers

	// Local Instances
	private UILabel 	m_lblShieldValue;
	private UILabel 	m_lblHitPointsValue;
	private UILabel 	m_lblShipName;
	private UILabel 	m_lblOfficerSlots;
	private UILabel 	m_lblCardSlots;
	private UILabel 	m_lblShipBonus;
	private UILabel 	m_lblCostValue;
	private UILabel		m_lblCostText;
	private UILabel 	m_lblShipClass;
	private UILabel 	m_lblCode;
	private UILabel 	m_lblImageLinkCode;
	private UILabel 	m_lblLevelText;
	
	private GameObject 	m_ptrPurchaseButton;
	private GameObject 	m_ptrCloseButton;
	private UITexture 	shipImage;
	private GameObject 	m_ptrPvPCostResourceSymbol;

	// Data Instances
	private string 		code;
	private string 		categoryCode;
	private GameObject 	m_ptrBg;

	/// <summary>
	/// Divisor applied to texture width and height when sizing the image. It starts at 1.25, but
	/// LoadImage overwrites it for ships and card packs, so for any other category it keeps
	/// whatever the previous load left.
	/// </summary>
	private float 		DIMENTION_OFFSET = 1.25f;
	#endregion
	
	#region Public Members

	public PvPStoreShipInfo(GameObject infoScreen,Hashtable _shipData)
	{
		// Each path must exist under infoScreen: Transform.FindChild returns null for a missing
		// child, and the chained GetComponent or gameObject call then throws.
		m_lblCode 				= infoScreen.transform.FindChild ("code").GetComponent<UILabel> ();
		m_lblShipName 			= infoScreen.transform.FindChild ("ShipName").GetComponent<UILabel> ();
		m_lblShieldValue 		= infoScreen.transform.FindChild ("shield/value").GetComponent<UILabel> ();
		m_lblHitPointsValue 	= infoScreen.transform.FindChild ("hitpoints/value").GetComponent<UILabel> ();
		m_lblOfficerSlots 		= infoScreen.transform.FindChild ("officerSlots").GetComponent<UILabel> ();
		m_lblShipBonus 			= infoScreen.transform.FindChild ("shipBonus").GetComponent<UILabel> ();
		m_lblCostValue 			= infoScreen.transform.FindChild ("LabBottom/BottomPannel_01/BottomPannel_01a/Numeric").GetComponent<UILabel> ();
		m_lblCostText 			= infoScreen.transform.FindChild ("LabBottom/BottomPannel_01/Cost").GetComponent<UILabel> ();
		m_lblShipClass 			= infoScreen.transform.FindChild ("ShipClass").GetComponent<UILabel> ();
		m_lblLevelText 			= infoScreen.transform.FindChild ("levelText").GetComponent<UILabel> ();
		m_ptrPurchaseButton 	= infoScreen.transform.FindChild ("LabBottom/BottomPannel_03").gameObject;
		m_ptrCloseButton 		= infoScreen.transform.FindChild ("LabBottom/BottomPannel_04").gameObject;
		shipImage 				= infoScreen.transform.FindChild("Ship").GetComponent<UITexture>();
		m_ptrPvPCostResourceSymbol = infoScreen.transform.FindChild("LabBottom/BottomPannel_01/BottomPannel_01a/image").gameObject;
		m_ptrBg = infoScreen.transform.FindChild("Sprite").gameObject;


		// maxCardSlots is read by position. "3,2" gives 3 card slots and 2 officer slots. Fewer
		// than two entries, or a non-numeric part, makes int.Parse or the index throw.
		string[] _arrString		 = _shipData["maxCardSlots"].ToString().Split(',');
		int cardSlots			 = int.Parse(_arrString[0]);
		int officerSlots		 = int.Parse(_arrString[1]);
		int attackSlots			 = int.Parse(_shipData["passiveAttack"].ToString());
		int healthSlots			 = int.Parse(_shipData["passiveHealth"].ToString());
		// The code label always shows the raw categoryCode-code pair, even when the code field
		// below is replaced by the image link.
		m_lblCode.text			 = _shipData["categoryCode"].ToString() + "-" + _shipData["code"].ToString();
		code					 = _shipData["code"].ToString();

		string _imagelinkcode	 = string.Empty;
		if (_shipData.Contains("imageLink")) 
		{
			_imagelinkcode		 = _shipData ["imageLink"].ToString();
		}
		// "X-117" becomes "117". A link without '-' is kept whole. A missing key leaves the string
		// empty, so code is not replaced. Only the image lookup uses the replaced code; the
		// ownership check further down still passes _shipData["code"].
		string[] array			 = _imagelinkcode.Split('-');
		if(array != null && array.Length > 1)
		{
			_imagelinkcode		 = array[1];
		}
		if (!string.IsNullOrEmpty (_imagelinkcode)) 
		{
			code				 = _imagelinkcode;
		}

		// A ship counts as rare only when israre is the string "1". Any other value, or no key,
		// gives the plain label in white.
		if(_shipData.Contains("israre") && _shipData["israre"].ToString() == "1")
		{
			m_lblShipName.text 	 		= _shipData["label"].ToString() + " (Rare)";
			m_lblShipName.color			= new Color32(0,116,179,255);
		}
		else
		{
			m_lblShipName.text 	 		= _shipData["label"].ToString();
			m_lblShipName.color			= Color.white;
		}

		m_lblShieldValue.text	 = _shipData["shieldValue"].ToString();
		m_lblHitPointsValue.text = _shipData["hitPoints"].ToString();
		
		if(_shipData.Contains("relatedCardsDescription"))
			m_lblLevelText.text			= _shipData["relatedCardsDescription"].ToString();
		else
			m_lblLevelText.text			= "";
	
		if(_shipData.Contains("classification"))
			m_lblShipClass.text 	 	= _shipData["classification"].ToString();
		else
			m_lblShipClass.text 	 	= "";

		m_lblShipBonus.enabled 		= false;

		// The officer label is re-anchored and reused for four lines. For example, passiveAttack
		// 10 prints "PASSIVE ATTACK: 10%".
		m_lblOfficerSlots.pivot		= UIWidget.Pivot.TopLeft;
		m_lblOfficerSlots.spacingY	= 15;
		m_lblOfficerSlots.transform.localPosition	= new Vector3(300,-505,0);
		m_lblOfficerSlots.text 		= "OFFICER SLOTS: " + officerSlots + "\nCARD SLOTS: " + 
									  cardSlots + "\nPASSIVE ATTACK: " + attackSlots + "%\nPASSIVE HEALTH: " + healthSlots + "%";

		// load data image accoring to the categgory
		MainDriver.GetSharedInstance().StartExternalCoroutine(LoadImage(_shipData["categoryCode"].ToString(),code, shipImage));

		// Cost if available or else zero
		Cost itemCost = _shipData.Contains("cost") ? new Cost(((Hashtable)((ArrayList)_shipData["cost"])[0])["cost"] as Hashtable) : Cost.zero;

		// Used for Purchase and Owned scenario If owned disable purchase button else vise versa
		SetPvPStoreInfoDataAfterPurchased(_shipData["code"].ToString(), m_ptrPurchaseButton, itemCost);


		// Scale down if ipad Resolutions
		if(ScreenResolution.g_bIsiPadResolution)
		{
			// The iPad layout squashes these panels to 0.8 vertically. LoadImage applies the same
			// scale to the ship image once it is loaded.
			infoScreen.transform.FindChild("Info_Pannel").transform.localScale 			= new Vector3(1f,0.8f,1f);
			m_lblShieldValue.transform.parent.transform.localScale						= new Vector3(1f,0.8f,1f);
			m_lblHitPointsValue.transform.parent.transform.localScale					= new Vector3(1f,0.8f,1f);
			m_ptrBg.transform.localScale												= new Vector3(1f,0.8f,1f);
		}
		// This runs after SetPvPStoreInfoDataAfterPurchased, so the cost text, the cost value
		// object, the button component, the button text and the resource symbol end up disabled or
		// hidden whatever the purchase state set.
		EnableUnUsed (false);
	}

	/// <summary>
	/// Toggles one fixed group of widgets together. It deactivates the cost value's GameObject and
	/// the Text_Upgrade child rather than only disabling their label components.
	/// </summary>
	private void EnableUnUsed(bool status)
	{
		m_lblCostText.enabled 									= status;
		m_lblCostValue.transform.gameObject.SetActive			(status);
		m_ptrPurchaseButton.GetComponent<UIButton>().enabled 	= status;
		m_ptrPurchaseButton.transform.FindChild("Text_Upgrade").gameObject.SetActive(status);
		m_ptrPvPCostResourceSymbol.SetActive(status);
	}

	// Load Image and rescale according
	private IEnumerator LoadImage(string _categoryCode, string _code, UITexture _image)
	{
		Texture2D texture = null;

		// Only the ship and card-pack category codes load a texture. Any other category leaves
		// texture null, which logs a message below and leaves the image without a texture.
		if(_categoryCode == Const.PVP_SHIPS_CATEGORY_CODE)
		{
			// Waits one frame per pass until the PVP_SHIPSINFO bundle exists. It asks for a load
			// only while no bundle load is in progress, so it never starts a second request over a
			// running one.
			while(BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO) == null)
			{
				if(!BundleDownloader.isBundleLoading)
				{
					BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, null);
				}
				
				yield return null;
			}

			texture				 = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO ,_code + "_5");

			_image.transform.localScale = Vector3.one;
			// For example, a 50-pixel-wide texture gives 50 / 0.35 = 142, which is under 160, so
			// the divisor becomes 0.3 and the final width is 166. A 70-pixel texture gives 200 and
			// keeps 0.35.
			DIMENTION_OFFSET = 0.35f;

			if (texture != null)
			{
				int width = (int) (texture.width / DIMENTION_OFFSET);
				int height = (int) (texture.height / DIMENTION_OFFSET);

				if (width < 160) 
				{
					DIMENTION_OFFSET = 0.3f;
				}
			}


		}
		else if(_categoryCode == Const.PVP_CARDSPACK_CATEGORY_CODE)
		{
			// Card packs load from Resources with suffix "_1" instead of the bundle's "_5", and
			// are scaled by 1.25: a 200x100 texture is shown at 160x80.
			texture				 = Resources.Load("PVP/Images/StoreImages/" + _code +"_1") as Texture2D;

			_image.transform.localScale = Vector3.one;

			DIMENTION_OFFSET = 1.25f;
		}
		
		_image.mainTexture 		= texture;

		// Texture check
		if(texture != null)
			_image.SetDimensions((int)(texture.width/DIMENTION_OFFSET),(int)(texture.height/DIMENTION_OFFSET));
		else
			Debug.Log("*************** Image not available ***************");

		// Scale down if ipad Resolutions
		if(ScreenResolution.g_bIsiPadResolution)
		{
			_image.transform.localScale	= new Vector3(1f,0.8f,1f);
		}
	}

	// String type also taken because On Purchase Success for CradPacksInfo and Shop response returns the string.
	public void SetPvPStoreInfoDataAfterPurchased(string code,GameObject purchaseButton, Cost itemCost)
	{
		// Removes any existing "Text Blink(Clone)" child of the cost label, so that repeated calls
		// start from a bare label.
		if(m_lblCostValue.transform.FindChild("Text Blink(Clone)"))
		{
			Object.Destroy(m_lblCostValue.transform.FindChild("Text Blink(Clone)").gameObject);
		}

		// Ownership is checked by the raw ship code. An owned ship shows "OWNED" and has its
		// button component, state and collider all disabled, so it can't be clicked.
		if(SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode(code))
		{
			m_ptrPvPCostResourceSymbol.SetActive(false);
			purchaseButton.transform.FindChild("Text_Upgrade").GetComponent<UILabel>().text = "OWNED";
			m_lblCostText.enabled											= false;
			m_lblCostValue.enabled 	= false;
			purchaseButton.GetComponent<UIButton>().enabled = false;
			purchaseButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,true);
			purchaseButton.GetComponent<BoxCollider>().enabled = false;
			// Badges take priority: when both badge counts are positive, only the badges color is
			// applied.
			if(itemCost.badges > 0)
			{
				m_lblCostValue.transform.parent.transform.GetComponent<UISprite>().color = new Color32(163,81,138,255);
			}
			else if(itemCost.fleetBadges > 0)
			{
				m_lblCostValue.transform.parent.transform.GetComponent<UISprite>().color = new Color32(208,123,26,255);
			}
		}
		else
		{
			m_lblCostValue.enabled 	= true;		
			m_lblCostText.enabled											= true;	
			purchaseButton.GetComponent<UIButton>().enabled = true;
			purchaseButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal,true);
			purchaseButton.GetComponent<BoxCollider>().enabled = true;
			purchaseButton.transform.FindChild("Text_Upgrade").GetComponent<UILabel>().text = "PURCHASE";
			// The price is rendered by DisplayCostDetails with the card-pack discount from master
			// values, not a ship-specific one.
			float discount = MasterValuesController.GetSharedInstance().GetCardsPackPurchaseDiscountPercentageFromMasterValues();
			UnlockPVPStoreItem.GetSharedInstance().DisplayCostDetails(m_lblCostValue, itemCost, discount);
			// The default x is used when both badge counts are 0. In that case the symbol keeps
			// its previous active state and sprite, and is only moved.
			float postionX = 25;

			if (itemCost.badges > 0) 
			{
				m_lblCostValue.transform.parent.transform.GetComponent<UISprite>().color = new Color32(163,81,138,255);
				m_ptrPvPCostResourceSymbol.SetActive(true);
				postionX = GetxPositionForResourceSymbol(itemCost.badges);
				m_ptrPvPCostResourceSymbol.GetComponent<UISprite>().spriteName = "TREXELS_UI_HUD+ROOMS-31-iPADhi";
			}
			else if(itemCost.fleetBadges >0)
			{
				m_lblCostValue.transform.parent.transform.GetComponent<UISprite>().color = new Color32(208,123,26,255);
				m_ptrPvPCostResourceSymbol.SetActive(true);
				postionX = GetxPositionForResourceSymbol(itemCost.fleetBadges);
				m_ptrPvPCostResourceSymbol.GetComponent<UISprite>().spriteName = "TREXELS_UI_HUD+ROOMS-34-iPADhi";
			}

			m_ptrPvPCostResourceSymbol.transform.localPosition =  new Vector3(postionX , 0 , 0); 
		}
	}

	/// <summary>
	/// Shifts the resource symbol right as the cost gains digits: 5 gives 20, 42 gives 25, 250
	/// gives 30, 4000 gives 35 and 50000 gives 40. Values of 100000 or more, and negative values,
	/// fall back to 20.
	/// </summary>
	private float GetxPositionForResourceSymbol(int _costValue)
	{
		float xPos = 20; 
		if (_costValue >= 10 && _costValue < 100) 
		{
			xPos = 25;
		}
		else if (_costValue >= 100 && _costValue < 1000) 
		{
			xPos = 30;
		}	  
		else if (_costValue >= 1000 && _costValue < 10000) 
		{
			xPos = 35;
		}
		else if(_costValue >= 10000 && _costValue < 100000)
		{
			xPos = 40;
		}
		
		return xPos;
	}
	#endregion
}
