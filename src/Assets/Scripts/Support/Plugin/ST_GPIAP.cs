using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The game's wrapper over Google billing (Prime31's GoogleIAB): it starts billing with the game's products and
// passes purchases and consumptions on; IAPEvents_Callbacks handles the answers.
public class ST_GPIAP
{
	private static ST_GPIAP m_ptrInstance = null;

	// The game's product ids: the dilithium packs, ship packs and generations that MainDriver loaded.
	public static string[] products
	{
		get
		{
			List<string> skus = new List<string>();
			MainDriver driver = MainDriver.GetSharedInstance();
			if (driver == null)
			{
				return skus.ToArray();
			}
			if (driver.g_dilithiumPurchaseInfo != null)
			{
				foreach (var info in driver.g_dilithiumPurchaseInfo)
				{
					AddSku(skus, info.iapidentifier);
				}
			}
			if (driver.g_shipPackPurchaseInfo != null)
			{
				foreach (var info in driver.g_shipPackPurchaseInfo)
				{
					AddSku(skus, info.iapidentifier);
				}
			}
			if (driver.g_generationPurchaseInfo != null)
			{
				foreach (var info in driver.g_generationPurchaseInfo)
				{
					AddSku(skus, info.iapidentifier);
				}
			}
			return skus.ToArray();
		}
	}

	private static void AddSku(List<string> skus, string sku)
	{
		if (!string.IsNullOrEmpty(sku) && !skus.Contains(sku))
		{
			skus.Add(sku);
		}
	}

	public static ST_GPIAP getInstance()
	{
		if (m_ptrInstance == null)
		{
			m_ptrInstance = new ST_GPIAP();
		}
		return m_ptrInstance;
	}

	// The game's Google Play licence key, set for a release build.
	private const string GOOGLE_PLAY_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	private bool m_bBillingStarted = false;

	private ST_GPIAP()
	{
		StartBilling();
	}

	// Billing answers billingSupportedEvent, on which IAPEvents_Callbacks queries the inventory of products.
	private void StartBilling()
	{
		if (m_bBillingStarted)
		{
			return;
		}
		m_bBillingStarted = true;
		GoogleIAB.init(GOOGLE_PLAY_PUBLIC_KEY);
	}

	// Buys a product; the payload comes back with the purchase. The answer goes to IAPEvents_Callbacks.
	// While the inventory is not known, the attempt is kept and the inventory asked for: IAPEvents_Callbacks
	// retries the kept attempt once the inventory answers (and reports the error if it fails).
	public void purchase(string sku, string payload)
	{
		StartBilling();
		// The pack bought ("categoryCode-code"), which IAPEvents_Callbacks credits once the purchase succeeds.
		MainDriver.GetSharedInstance().g_hashCurrentIAPDetails[sku] = payload;
		if (IAPEvents_Callbacks.isQueryInventoryFailed && IAPEvents_Callbacks.purchaseAttemptSKU == string.Empty)
		{
			IAPEvents_Callbacks.purchaseAttemptSKU = sku;
			IAPEvents_Callbacks.purchaseAttemptPayload = payload;
			GoogleIAB.queryInventory(products);
			return;
		}
		IAPEvents_Callbacks.isQueryInventoryFailed = false;
		Debug.Log("IAP purchase " + sku + " (" + payload + ")");
		GoogleIAB.purchaseProduct(sku, payload);
	}

	// Uses up a bought product so that it can be bought again.
	public void consume(string sku)
	{
		Debug.Log("IAP consume " + sku);
		GoogleIAB.consumeProduct(sku);
	}
}
