/*
 * Fills the PvP store ship-ticket screen from ticket data. The constructor wraps the data in
 * ShipTicketInfo, fills the name, code and description labels, and picks the cost symbol, color
 * and position by badge type. It then lets UnlockPVPStoreItem render the discounted price. A
 * private helper lists the ships whose guild flag matches a ticket.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvPStoreShipsScreenDetails 
{
	#region Data Memebers

	// Constants
	private const			string SHIP_INFO_TAG			= "StoreShipInfo";

	// Local Instances
	private UILabel 		m_lblShipName;
	private UILabel 		m_lblCostValue;
	private UILabel			m_lblCostText;
	private UILabel 		m_lblShipClass;
	private UILabel 		m_lblCode;
	private UILabel 		m_lblDescription;
 
	private GameObject 		m_ptrPurchaseButton;
	private GameObject 		m_ptrCloseButton;
	private UISprite		m_ptrPvPCostResourceSymbol;

	// Data Instances
	private string 			code;
	private string			categoryCode;
	private GameObject		m_ptrUIGrid;	
	private string			previousTicketCode = string.Empty;
	private ShipTicketInfo	ticketInfo;
	private GameObject		m_ptrShipPackCost;
	private GameObject 		m_ptrBg;

	#endregion
	
	#region Public Members
	
	public PvPStoreShipsScreenDetails(GameObject _shipsScreen,Hashtable _ticketData = null)
	{ 
		// All labels and the cost below come from ticketInfo. The constructor reads no other data.
		ticketInfo					= new ShipTicketInfo(_ticketData); 

		m_lblCode 				= _shipsScreen.transform.FindChild ("Details/code").GetComponent<UILabel> ();
		m_lblShipName 			= _shipsScreen.transform.FindChild ("Details/ShipName").GetComponent<UILabel> ();
		m_lblCostValue 			= _shipsScreen.transform.FindChild ("LabBottom/BottomPannel_01/BottomPannel_01a/Numeric").GetComponent<UILabel> ();
		m_lblCostText 			= _shipsScreen.transform.FindChild ("LabBottom/BottomPannel_01/Cost").GetComponent<UILabel> ();
		m_lblDescription 		= _shipsScreen.transform.FindChild ("Details/Description").GetComponent<UILabel> ();
		m_ptrPurchaseButton 	= _shipsScreen.transform.FindChild ("LabBottom/BottomPannel_03").gameObject;
		m_ptrCloseButton 		= _shipsScreen.transform.FindChild ("LabBottom/BottomPannel_04").gameObject;
		m_ptrShipPackCost		= _shipsScreen.transform.FindChild ("LabBottom/BottomPannel_01/BottomPannel_01a").gameObject;
		m_ptrPvPCostResourceSymbol = _shipsScreen.transform.FindChild ("LabBottom/BottomPannel_01/BottomPannel_01a/image").GetComponent<UISprite>();
		m_ptrUIGrid 			  = _shipsScreen.transform.FindChild("ShipsScrollView/UIGrid").gameObject;
		m_ptrBg = _shipsScreen.transform.FindChild("Sprite_DownBg").gameObject;

		m_lblCode.text				= ticketInfo.categoryCode + "-" + ticketInfo.code;
		m_lblShipName.text 	 		= ticketInfo.ticketLabel;
		m_lblDescription.text		= ticketInfo.ticketDescription;

		m_ptrPurchaseButton.transform.FindChild("Text_Upgrade").GetComponent<UILabel>().text 	= "PURCHASE";
		m_ptrPvPCostResourceSymbol.depth = 3;
		float postionX = 25;
		// Badges are checked first, so a ticket priced in both currencies shows only the badge
		// count, sprite and color.
		if(ticketInfo.cost.badges > 0)
		{
			m_lblCostValue.text 								= ticketInfo.cost.badges.ToString();
			m_ptrPvPCostResourceSymbol.spriteName 				= "TREXELS_UI_HUD+ROOMS-31-iPADhi";
			m_ptrPvPCostResourceSymbol.transform.parent.GetComponent<UISprite>().color = new Color32(163,81,138,255);
			postionX = GetxPositionForResourceSymbol(ticketInfo.cost.badges);
		}
		else if(ticketInfo.cost.fleetBadges > 0 )
		{
			m_lblCostValue.text 								= ticketInfo.cost.fleetBadges.ToString();
			m_ptrPvPCostResourceSymbol.spriteName 				= "TREXELS_UI_HUD+ROOMS-34-iPADhi";
			m_ptrPvPCostResourceSymbol.transform.parent.GetComponent<UISprite>().color = new Color32(208,123,26,255);
			postionX = GetxPositionForResourceSymbol(ticketInfo.cost.fleetBadges);

		}
		
		// When both costs are 0, the symbol is placed at the default x of 25, keeps its existing
		// sprite, and the cost label is not given text here.
		m_ptrPvPCostResourceSymbol.transform.localPosition =  new Vector3(postionX ,0 , 0);
		// Scale down if ipad Resolutions
		if(ScreenResolution.g_bIsiPadResolution)
		{
			_shipsScreen.transform.FindChild("Info_Pannel").localScale 			= new Vector3(1f,0.8f,1f);
			m_ptrBg.transform.localScale 										= new Vector3(1f,0.8f,1f);
		}

		// The Numeric label found here uses the same path as m_lblCostValue. DisplayCostDetails
		// runs after the raw badge count was written, applying the ship-ticket discount from
		// master values.
		float discount = MasterValuesController.GetSharedInstance().GetShipTicketPurchaseDiscountPercentageFromMasterValues();
		UnlockPVPStoreItem.GetSharedInstance().DisplayCostDetails ( m_ptrShipPackCost.transform.FindChild("Numeric").GetComponent<UILabel>() , ticketInfo.cost ,discount);
	}

	// Get Xposition for cost
	private float GetxPositionForResourceSymbol(int _costValue)
	{
		// Same digit-count steps as the ship info panel: 9 gives 20, 99 gives 25, 999 gives 30,
		// 9999 gives 35 and 99999 gives 40. Anything of 100000 or more falls back to 20.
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
	
	// Get ships matching the ticket's guild link
	private List<ShipsInfo> GetShipsBasedOnGuildToShowInStore(string _ticketCode)
	{
		// Reads every ship entity in the global entity groups under the PvP ships category. It
		// throws if that group or its "entities" table is missing, and it rebuilds the ticket from
		// its code rather than using ticketInfo.
		Hashtable _ships 					= ((Hashtable)((Hashtable ) MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE]) ["entities"]);
		ShipTicketInfo currnetShipTicket	= new ShipTicketInfo (HashTableRetrieval.GetHashTableFromStringCode(_ticketCode));

		List<ShipsInfo> _shipInfoList = new List<ShipsInfo>();
		
		// Hashtable keys have no defined order, so the returned list's order is not the order of
		// the data.
		foreach (string shipId in _ships.Keys)
		{
			// Ship Hastable
			ShipsInfo _shipInfo					= new ShipsInfo(_ships[shipId] as Hashtable, false, null);

			// As per universal design we will consider that if guildlinked to ticket will have guild ships and visa versa
			if(_shipInfo.belongsToGuild == currnetShipTicket.linkedToGuild)
			{
				// A ship is kept only when its belongsToGuild equals the ticket's linkedToGuild. A
				// guild-linked ticket gets only guild ships, and an unlinked ticket gets only
				// non-guild ships.
				_shipInfoList.Add(_shipInfo);
			}
		}

		return _shipInfoList;
	}

	#endregion
}
