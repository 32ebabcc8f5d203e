/*
 * Handles Google Play billing events from GoogleIABManager for in-app purchases while this
 * component is enabled. When billing is supported it queries inventory for ST_GPIAP.products. The
 * inventory result caches localized prices in PlayerPrefs, keeps owned purchases in MainDriver and
 * retries a purchase held in purchaseAttemptSKU. A successful purchase is mapped through
 * MainDriver's current IAP details to a category and pack code and matched against the pack lists
 * for its name and price. It is then consumed and posted to the backend. Only a "success" status
 * in the reply grants the item, uploads the session and sends analytics. The pack fields hold the
 * latest purchase and are read by the reply coroutine.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using SimpleJSON;

public class IAPEvents_Callbacks : MonoBehaviour
{
	private GameObject processingBar		= null;
	private bool m_bValidTransaction		= false;
	private string packCode 				= string.Empty;
	private string categoryCode				= string.Empty;
	private string iapCheckCode 			= string.Empty;
	private string packName					= string.Empty;
	private string packAmount				= string.Empty;
	private GooglePurchase googlePurchase	= null;
	private string iapIdentifier			= string.Empty;
	private string dilithiumPurchased		= string.Empty;
	/// <summary>
	/// A non-empty SKU marks a purchase waiting for inventory. The success handler retries it once
	/// and clears it, and the failure handler shows an error popup instead.
	/// </summary>
	public	static 	string purchaseAttemptSKU				= string.Empty;
	public	static 	string purchaseAttemptPayload			= string.Empty;
	public	static 	bool	isQueryInventoryFailed			= true;
	private 		bool	m_bIsIAPSuccess 					= false;
	
	/// <summary>
	/// The events are static, so handlers are added here and removed in OnDisable. A disabled or
	/// destroyed component then receives nothing. Both lists must name the same handlers.
	/// </summary>
	void OnEnable()
	{
		// Listen to all events for illustration purposes
		GoogleIABManager.billingSupportedEvent 						+= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent 					+= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent 				+= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent 					+= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	+= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent 					+= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent 						+= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent				+= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent 				+= consumePurchaseFailedEvent;
	}
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent 						-= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent 					-= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent 				-= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent 					-= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	-= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent 					-= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent 						-= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent				-= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent 				-= consumePurchaseFailedEvent;
	}

	private void billingSupportedEvent()
	{
		// Inventory is queried only when the product list exists and has entries. A null list does
		// nothing and logs nothing.
		if(ST_GPIAP.products != null)
		{
			if(ST_GPIAP.products.Length > 0)
			{
				GoogleIAB.queryInventory( ST_GPIAP.products );
			}
			else
			{
				Debug.Log("No IAP found");
			}
		}
	}

	private void billingNotSupportedEvent( string error )
	{
		Debug.Log("IAP billingNotSupportedEvent: " + error);
	}
	
	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Utils.logObject( purchases );
		Utils.logObject( skus );
		
		// Owned purchases replace MainDriver's list only when there is at least one. An empty or
		// null result leaves the earlier list as it was.
		if(purchases != null && purchases.Count > 0)
		{
			MainDriver.GetSharedInstance().g_FailedTransactionsList 	= new List<GooglePurchase>(purchases);
		}
		
		Hashtable hashLocalisedCurrency 	= new Hashtable();
		// This needs at least one SKU; an empty list throws here before any price is stored. The
		// currency code of the first SKU stands for all of them.
		hashLocalisedCurrency.Add("currencyCode" , skus[0].priceCurrencyCode);

		for(int i = 0 ; i < skus.Count ; i++)
		{
			// Each product ID is mapped to its display price string, for example "currencyCode"
			// plus one entry per SKU. Hashtable.Add throws if a product ID is repeated.
			hashLocalisedCurrency.Add(skus[i].productId , skus[i].price);
		}
		PlayerPrefs.SetString("LocalisedCurrency" , PListManager.SaveHashToString(hashLocalisedCurrency));
		
		// The retry runs before the fields are cleared, and clearing them makes it happen only
		// once per stored attempt.
		if(purchaseAttemptSKU != string.Empty)
		{
			Debug.Log(">>>>> Retry Purchase");
			
			ST_GPIAP.getInstance().purchase(purchaseAttemptSKU , purchaseAttemptPayload);;
			purchaseAttemptSKU 		= string.Empty;
			purchaseAttemptPayload	= string.Empty;
		}
	}
	
	private void queryInventoryFailedEvent( string error )
	{
		isQueryInventoryFailed = true;
		
		// The error popup appears only when a purchase was waiting on this query. Without one, the
		// failure is only recorded in the static flag.
		if(purchaseAttemptSKU != string.Empty)
		{
			UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
			// Like every popup in this class, the shared popup is first pointed at the UI root and
			// initialized, and only then shown.
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject 		= UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage("ERROR!" , "There was an error connecting to the Google Play Store. Sorry for the inconvinience.");
		}
	}
	
	private void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		
	}
	
	public void purchaseSucceededEvent( GooglePurchase purchase )
	{
		UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
		googlePurchase 	= purchase;
		
		
		// If the product ID is missing from the current IAP details, iapCheckCode keeps the value
		// from the previous purchase.
		if(MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Contains(purchase.productId))
		{
			iapCheckCode = MainDriver.GetSharedInstance().g_hashCurrentIAPDetails[purchase.productId].ToString();
		}
		// An entry such as "abc-12" splits into category "abc" and pack "12". Any other number of
		// dashes leaves categoryCode and packCode from earlier.
		char[] delimiter	= {'-'};
		string[] stassetCodeSet 	= iapCheckCode.Split(delimiter);
		
		if(stassetCodeSet != null && stassetCodeSet.Length == 2)
		{
			categoryCode = stassetCodeSet[0];
			packCode	 = stassetCodeSet[1];
		}
		
		iapIdentifier			= purchase.productId;
		string packTypeString	= string.Empty;
		
		if(categoryCode.Equals(Const.DILITHIUM_PURCHASE_CATEGORY_CODE))
		{
			// An entry must match both the trimmed product ID and the pack code, and the last
			// match wins. With no match, packName, packAmount and dilithiumPurchased keep older
			// values. For Dilithium, dilithiumPurchased is the amount later granted.
			for(int i = 0; i < MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo.Count; i ++)
			{
				if(purchase.productId.Trim().Equals(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[i].iapidentifier))
				{
					if(packCode.Equals(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[i].code))
					{
						dilithiumPurchased	= MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[i].value ;
						packName			= MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[i].name ;
						packAmount			= MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[i].convertCost ;
						packTypeString		= "Diliuthium";
					}
				}
			}
		}
		else if(categoryCode.Equals(Const.SERIES_PACKS_CATEGORY_CODE))
		{
			for(int i = 0; i < MainDriver.GetSharedInstance().g_shipPackPurchaseInfo.Count; i ++)
			{
				if(purchase.productId.Trim().Equals(MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[i].iapidentifier))
				{
					if(packCode.Equals(MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[i].code))
					{
						packName			= MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[i].packName ;
						packAmount			= MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[i].iapcost ;
						packTypeString		= "Series Pack" ;
					}
				}
			}
		}
		else if(categoryCode.Equals(Const.GENERATION_UNIFORM_PACKS_CATEGORY_CODE))
		{
			for(int i = 0; i < MainDriver.GetSharedInstance().g_generationPurchaseInfo.Count; i ++)
			{
				if(purchase.productId.Trim().Equals(MainDriver.GetSharedInstance().g_generationPurchaseInfo[i].iapidentifier))
				{
					if(packCode.Equals(MainDriver.GetSharedInstance().g_generationPurchaseInfo[i].code))
					{
						packName			= MainDriver.GetSharedInstance().g_generationPurchaseInfo[i].packageName ;
						packAmount			= MainDriver.GetSharedInstance().g_generationPurchaseInfo[i].convertCost ;
						packTypeString		= "Uniform";
					}
				}
			}
		}
		
		// Consumption is requested here, before the backend has replied, whatever that reply turns
		// out to be.
		ST_GPIAP.getInstance().consume(purchase.productId);

		// "$4.99" splits into "" and "4.99", so the second piece is parsed. "4.99" gives one
		// piece, which is parsed directly. An empty packAmount gives one empty piece, which
		// float.Parse rejects with a FormatException.
		char[] purchaseDelimiter	= {'$'};
		string[] splitPackAmount 	= packAmount.Split(purchaseDelimiter , System.StringSplitOptions.None);

		float purchaseAmount		= 0.0f;
		
		if(splitPackAmount.Length > 1)
		{
			purchaseAmount			= float.Parse(splitPackAmount[1]);
		}
		else if(splitPackAmount.Length > 0)
		{
			purchaseAmount			= float.Parse(splitPackAmount[0]);
		}

		// The purchase's developer payload is what the backend receives as the receipt.
		callAPIForIAPCheckWithSKForAndroid(purchaseAmount , categoryCode , packCode , packTypeString , purchase.developerPayload);
	}
	
	
	private void purchaseFailedEvent( string error, int response )
	{
		MainDriver.GetSharedInstance().g_isIAPLoading = false;
		
		UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
		UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject 		= UIController.GetSharedInstance().ptrUIGameObject;
		UIController.GetSharedInstance().GetPopupSharedInstance().Init();
		UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Transaction Failed" , "Your transaction was unsuccessful" , "Ok" , string.Empty);
	}
	
	private void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		
	}
	
	private void consumePurchaseFailedEvent( string error )
	{
		
	}
	
	/// <summary>
	/// Posts the purchase to the non-PvP SK server at "/iap/androidAdd.json?". The SK user ID must
	/// already be set on DownloadContentManager. The reply is handled by a coroutine, so this
	/// object must stay active until it arrives.
	/// </summary>
	private void callAPIForIAPCheckWithSKForAndroid(float iapAmount , string categoryCode , string objectCode , string purchaseType , string developerPayload)
	{	
		string SKPUserID 		= DownloadContentManager.getInstance().getSKUserID();
		string appVersion 		= MainDriver.GetSharedInstance().GetAppCurrentVersion();
		string deviceType		= SystemInfo.deviceModel.ToString();
		
		string URL				= DownloadContentManager.getInstance().getSKServer()  + "/iap/androidAdd.json?";

		WWWForm firstForm 		= new WWWForm();
		
		firstForm.AddField("deviceId"			, WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier.ToString()));
		firstForm.AddField("username"			, WWW.EscapeURL(SKPUserID));
		// Amount, sandbox, level and cash are sent as plain ToString values. Receipt is sent
		// unescaped and countryName is always empty.
		firstForm.AddField("amount"				, iapAmount.ToString());
		firstForm.AddField("purchaseType"		, WWW.EscapeURL(purchaseType));
		firstForm.AddField("sandbox"			, Const.SANDBOX.ToString());
		firstForm.AddField("level"				, HUDdisplay.GetCurrentLevel().ToString());
		firstForm.AddField("cash"				, HUDdisplay.g_iDilithium.ToString());
		firstForm.AddField("deviceOS"			, WWW.EscapeURL(SystemInfo.operatingSystem.ToString()));
		firstForm.AddField("deviceType"			, WWW.EscapeURL(deviceType));
		firstForm.AddField("countryName"		, string.Empty);
		firstForm.AddField("receipt"			, developerPayload);
		firstForm.AddField("appVersion"			, WWW.EscapeURL(appVersion));
		firstForm.AddField("categoryCode"		, WWW.EscapeURL(categoryCode));
		firstForm.AddField("objectCode"			, WWW.EscapeURL(objectCode));
		
		Debug.Log("IAP Check URL: " + URL);
		
		StartCoroutine(processServerRequest(URL, firstForm));
	}
	
	private void finishTransactionForAndroid(string categoryCode , string itemCode , string purchasedBadges , GooglePurchase transaction = null)
	{
		string packTypeString		= string.Empty;
		string spendTypeString		= string.Empty;

		if(categoryCode.Equals(Const.DILITHIUM_PURCHASE_CATEGORY_CODE))
		{
			// The item is granted from the server-side amount plus a bonus percentage from master
			// values. For example, 100 purchased with a 20 bonus gives RoundToInt(100 * 1.2) =
			// 120. The popup shows only the base amount.
			float dilithiumPurchased 	= float.Parse(purchasedBadges);
			float dilithiumPurchaseBonus 	= MasterValuesController.GetSharedInstance().GetDilithiumPurchaseBonusPercentageFromMasterValues();
			int calculatedDilithium 	= Mathf.RoundToInt(dilithiumPurchased * (1 + (dilithiumPurchaseBonus/100)));
			
			HUDdisplay.ChangeCostValues(true , 0, 0, 0, calculatedDilithium, 0,0);
			
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject 		= UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Congratulations" , "You have successfully purchased "+purchasedBadges+" Dilithium." , "Ok" , string.Empty);
			
			MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Remove(iapIdentifier);
			m_bIsIAPSuccess = true;
		}
		else if(categoryCode.Equals(Const.SERIES_PACKS_CATEGORY_CODE))
		{
			// Pack unlocking is left to whatever handles EVENT_PACK_PURCHASE_POPUPCLICKYES, given
			// only the pack code.
			Hashtable unlockDetails 		= new Hashtable();
			unlockDetails.Add("code" , itemCode);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PACK_PURCHASE_POPUPCLICKYES, unlockDetails);	
			MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Remove(iapIdentifier);
			m_bIsIAPSuccess = true;
		}
		else if(categoryCode.Equals(Const.GENERATION_UNIFORM_PACKS_CATEGORY_CODE))
		{
			Hashtable details	 				= new Hashtable();
			details.Add("code" , itemCode);
			
			Hashtable hashHUDDetails			= SessionManager.SharedInstance().RetrieveHUDDetailsValue();
			// The new generation code is added to the HUD details list before the event fires and
			// the screen refreshes. That list must exist, or Add throws.
			ArrayList arrGenerationCodes 		= hashHUDDetails["GenerationCodes"] as ArrayList;
			arrGenerationCodes.Add(itemCode);
			
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REAL_PURCHASE_UNIFORM , details);
			UniformSelectionManager.GetSharedInstance().SetValuesToScreen();
			MainDriver.GetSharedInstance().g_hashCurrentIAPDetails.Remove(iapIdentifier);
			m_bIsIAPSuccess = true;
		}
		
		Debug.Log("IAP <================Transaction Successfull================>");
		
		// The HUD details are updated before zipAndUploadFiles, so the upload includes this
		// purchase.
		if(m_bIsIAPSuccess)
		{
			SessionManager.SharedInstance().UpdateHUDDetailsKey();
			SessionManager.SharedInstance().zipAndUploadFiles();
			
			SessionManager.SharedInstance().SetIsUserMadeIAP(true);
			AdQueueController.SharedInstance().setUserAsPremiumUserOnInappSuccess();
			// transaction is never passed from processServerRequest, so iapIdentifier is used.
			// packTypeString and spendTypeString are still empty here, so analytics receives an
			// empty item name and amount.
			pushIAPAnalytics((transaction != null ? transaction.productId.Trim() : iapIdentifier) , packCode , packTypeString , categoryCode , spendTypeString);	
		}
	}

	private IEnumerator processServerRequest(string url , WWWForm form)
	{		
		// A form makes the WWW request a POST. The coroutine waits until the request finishes.
		WWW www		= new WWW(url , form);
		yield return www;
		
		// A transport error is only logged; the loading flag and the processing bar are left as
		// they are.
		if(www.error != null)
		{
			Debug.Log("IAP There is some problem in uploading data ");
		}
		else
		{
			Debug.Log(www.text);
			
			if(isSuccess(www.text))
			{
				m_bValidTransaction = true;		
				
				MainDriver.GetSharedInstance().g_isIAPLoading = false;
				UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);

				// Uses the category, pack code and Dilithium amount stored by the latest
				// purchaseSucceededEvent.
				finishTransactionForAndroid(categoryCode , packCode , dilithiumPurchased);
				Debug.Log("IAP Details Sent Succesfully");
			}
			else
			{
				m_bValidTransaction = false;
				
				string message	= string.Empty;
				message	 		= "Cannot connect to App Store.";
				
				MainDriver.GetSharedInstance().g_isIAPLoading = false;
				UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
				
				
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject 		= UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("In-App Purchase Failed" , message , "Ok" , string.Empty);
				
				Debug.Log("IAP Details failed to sent !!! ");
			}
		}
		// Disposed on both paths once the reply has been read.
		www.Dispose();
	}
	
	/// <summary>
	/// Returns true only when the reply parses and its "status" value is exactly "success". A null
	/// parse result or a missing key gives false.
	/// </summary>
	private bool isSuccess(string status)
	{
		JSONNode json 	= JSONResult.Parse(status);
		
		if(json == null || json["status"] == null)
		{
			return false;
		}
		
		return json["status"].Value.Equals("success");
	}
	
	private void pushIAPAnalytics(string iapIdentifier , string itemCode , string itemName , string categoryCode , string iapAmount)		
	{
		string packTypeString		= string.Empty;
		
		char[] purchaseDelimiter	= {'$'};
		// Empty pieces are dropped here: "$4.99" gives just "4.99", while "USD$4.99" gives two
		// pieces and the second is parsed. An empty input gives no pieces, so the amount stays 0.
		string[] splitPackAmount 	= iapAmount.Split(purchaseDelimiter , System.StringSplitOptions.RemoveEmptyEntries);

		float purchaseAmount		= 0.0f;
		
		if(splitPackAmount.Length > 1)
		{
			purchaseAmount			= float.Parse(splitPackAmount[1]);
		}
		else if(splitPackAmount.Length > 0)
		{
			purchaseAmount			= float.Parse(splitPackAmount[0]);
		}
		
		Hashtable iapAnalytics 		= new Hashtable();
		iapAnalytics.Add("Current_Level" , 	 	HUDdisplay.g_icurrentLevel);
		iapAnalytics.Add("Item_name" , 	 		itemName);
		iapAnalytics.Add("Item_code" , 	 		itemCode);
		iapAnalytics.Add("Category" , 	 		categoryCode);
		iapAnalytics.Add("IAP_Amount" , 	 	purchaseAmount.ToString());
		
		// Logs one category-specific event, with pack and uniform event names built from itemName.
		// Every call then also logs the generic "inapp_purchase" event with the same data.
		if(categoryCode == Const.DILITHIUM_PURCHASE_CATEGORY_CODE)
		{
			packTypeString		= "Diliuthium";
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS , "Dilithium_IAP_Purchase_1" , iapAnalytics);
		}
		else if(categoryCode == Const.SERIES_PACKS_CATEGORY_CODE)
		{
			packTypeString		= "Series Pack";
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS , ("Pack_" + itemName) , iapAnalytics);
		}
		else if(categoryCode == Const.GENERATION_UNIFORM_PACKS_CATEGORY_CODE)
		{
			packTypeString		= "Uniform";
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS , ("Uniform_"+itemName) , iapAnalytics);
		}
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS , "inapp_purchase" , iapAnalytics);
		
		
		// Kochava gets only the event name and the parsed amount. The table is cleared once both
		// logs have been made.
		Kochava.FireEvent("inapp_purchase",purchaseAmount.ToString());
		iapAnalytics.Clear();
	}
}
