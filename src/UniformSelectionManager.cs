/*
 * Fills the special-uniform selection screen with up to four uniforms from the "oc89" entity
 * group, and equips or buys uniforms when purchase events arrive. A lazily created shared instance
 * registers its event listeners, caches the screen's root object in a static field and fills the
 * screen once when it is constructed. SetValuesToScreen writes each tab's title, character sprite,
 * hidden code label and its EQUIP, price or ACTIVE label. UpdateLocalisedCost rewrites only the
 * prices of locked tabs once localised prices are stored in PlayerPrefs. Event_Handler_Callback
 * changes the equipped code in the session's HUD details or starts a store purchase, then redraws
 * the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UniformSelectionManager : IEventListener
{
	/// <summary>
	/// Shared instance, set on the first call to GetSharedInstance; the constructor itself does not
	/// assign it.
	/// </summary>
	private static UniformSelectionManager m_Instance;
	/// <summary>
	/// Root of the uniform screen, found under the UI camera's first child. Every lookup in
	/// SetValuesToScreen and UpdateLocalisedCost is a path relative to it. It is static, so
	/// constructing a second instance overwrites it.
	/// </summary>
	private static UnityEngine.GameObject m_uniformSelectionPanel;

	/// <summary>
	/// Registers listeners, then finds the panel, then fills it. The panel must be assigned before
	/// SetValuesToScreen runs, because every widget lookup there goes through it.
	/// </summary>
	public UniformSelectionManager()
	{
		RegisterEvents();
		m_uniformSelectionPanel = UIController.camera_nui.transform.GetChild(0).FindChild("SpecialUniformScreen").gameObject;
		SetValuesToScreen();
	}

	/// <summary>
	/// Lazily creates the single instance. Constructing it also registers the listeners and fills
	/// the screen, so the first call needs the UI camera hierarchy to exist already.
	/// </summary>
	public static UniformSelectionManager GetSharedInstance()
	{
		if (m_Instance == null) {
			m_Instance = new UniformSelectionManager ();
		}
		return m_Instance;
	}

	/// <summary>
	/// Rebuilds the whole screen from the entity table, the unlocked and equipped codes in the
	/// session's HUD details, and any stored localised prices. Widgets are found by fixed hierarchy
	/// paths. If any path is missing, the .gameObject access throws before anything is written.
	/// </summary>
	public void SetValuesToScreen () {
		GameObject title1 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_02/Text_the orignal").gameObject;
		GameObject title2 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_03/Text_Warth").gameObject;
		GameObject title3 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_04/Text_Next Gen").gameObject;
		GameObject title4 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FourthTab/Centerpannel_04/Text_Next Gen").gameObject;

		GameObject buyOrEquip1 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Text_Active").gameObject;
		GameObject buyOrEquip2 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Text_$9.99").gameObject;
		GameObject buyOrEquip3 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Text_Equip").gameObject;
		GameObject buyOrEquip4 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FourthTab/Centerpannel_011/Text_Equip").gameObject;

		GameObject uniformId1 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Label_UniformCode").gameObject;
		GameObject uniformId2 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Label_UniformCode").gameObject;
		GameObject uniformId3 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Label_UniformCode").gameObject;
		GameObject uniformId4 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FourthTab/Centerpannel_011/Label_UniformCode").gameObject;

		GameObject uniformChar1 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FirstTab/Character_02").gameObject;
		GameObject uniformChar2 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/SecondTab/Character_02").gameObject;
		GameObject uniformChar3 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/ThirdTab/Character_02").gameObject;
		GameObject uniformChar4 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FourthTab/Character_02").gameObject;

		// The code labels are filled below but kept hidden, so they carry each tab's uniform code
		// without showing it.
		uniformId1.GetComponent<UILabel> ().enabled = false;
		uniformId2.GetComponent<UILabel> ().enabled = false;
		uniformId3.GetComponent<UILabel> ().enabled = false;
		uniformId4.GetComponent<UILabel> ().enabled = false;

		// Cost panels of tabs two to four are recoloured below: a fixed tint when the uniform is
		// unlocked, white when it is for sale. Tab one has no cost panel because it is never
		// priced.
		GameObject costPanel2 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010").gameObject;
		GameObject costPanel3 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011").gameObject;
		GameObject costPanel4 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FourthTab/Centerpannel_011").gameObject;

		Hashtable table = ((Hashtable)MainDriver.g_hashEntityGroups["oc89"])["entities"] as Hashtable;
		int count = 0;
		string id1 = string.Empty,id2 = string.Empty, id3 = string.Empty, id4 = string.Empty;
		// Localised prices are optional. When the PlayerPrefs key is absent, this table stays
		// empty and every price falls back to the entity's convertCost.
		Hashtable localisedCurrency = new Hashtable ();
		if (PlayerPrefs.HasKey ("LocalisedCurrency")) {
			PListManager.ParseJSONText (PlayerPrefs.GetString ("LocalisedCurrency"), ref localisedCurrency);
		}

		// Assigns entities to tabs one to four in the order the Hashtable enumerates its keys. A
		// fifth or later entity is skipped. With fewer than four entities, the remaining ids stay
		// empty. Each code also serves as its character sprite name.
		foreach (string key in table.Keys) {
			Hashtable ht_entityData = table [key] as Hashtable;
			count++;
			if (count == 1) {
				title1.GetComponent<UILabel> ().text = ht_entityData ["packageName"].ToString ();
				uniformId1.GetComponent<UILabel> ().text = ht_entityData ["code"].ToString ();
				id1 = ht_entityData ["code"].ToString ();
				uniformChar1.GetComponent<UISprite> ().spriteName = id1;
			} else if (count == 2) {
				title2.GetComponent<UILabel> ().text = ht_entityData ["packageName"].ToString ();
				uniformId2.GetComponent<UILabel> ().text = ht_entityData ["code"].ToString ();
				id2 = ht_entityData ["code"].ToString ();
				uniformChar2.GetComponent<UISprite> ().spriteName = id2;
			} else if (count == 3) {
				title3.GetComponent<UILabel> ().text = ht_entityData ["packageName"].ToString ();
				uniformId3.GetComponent<UILabel> ().text = ht_entityData ["code"].ToString ();
				id3 = ht_entityData ["code"].ToString ();
				uniformChar3.GetComponent<UISprite> ().spriteName = id3;
			} else if (count == 4) {
				title4.GetComponent<UILabel> ().text = ht_entityData ["packageName"].ToString ();
				uniformId4.GetComponent<UILabel> ().text = ht_entityData ["code"].ToString ();
				id4 = ht_entityData ["code"].ToString ();
				uniformChar4.GetComponent<UISprite> ().spriteName = id4;
			}
		}

		// A null unlocked list is treated as nothing unlocked, so every tab from two to four gets
		// priced.
		ArrayList UnlockedUniformCodes = SessionManager.SharedInstance ().RetrieveHUDDetailsValue () ["GenerationCodes"] as ArrayList;
		string uniformCode = SessionManager.SharedInstance ().RetrieveHUDDetailsValue () ["officersDressCode"].ToString ();
		// The first tab always starts as EQUIP and is never priced, whatever the unlocked list
		// holds.
		buyOrEquip1.GetComponent<UILabel> ().text = "EQUIP";
		if (UnlockedUniformCodes!=null && UnlockedUniformCodes.Contains(id2)) {
			buyOrEquip2.GetComponent<UILabel> ().text = "EQUIP";
			costPanel2.GetComponent<UISprite> ().color = new Color32 (187, 130, 184, 255);
		} else {
			// A locked tab looks its entity up again using the code as key, so the table's keys
			// must equal each entity's code. An empty id finds no entry, and the following index
			// access throws.
			string iapIdentifier = ((Hashtable)table [id2]) ["iapidentifier"].ToString ();
			// One IAP identifier is swapped for another before the price lookup, so its localised
			// price is read under the replacement identifier.
			if (iapIdentifier.Equals (Const.UNIFORM_IAP_IDENTIFIER)) {
				iapIdentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
			}
			// If the localised table holds the identifier, that string is shown as-is. Otherwise
			// the entity's convertCost is shown unformatted.
			string cost = localisedCurrency.ContainsKey (iapIdentifier) ? localisedCurrency [iapIdentifier].ToString () : ((Hashtable)table [id2]) ["convertCost"].ToString ();
			buyOrEquip2.GetComponent<UILabel> ().text = cost;
			costPanel2.GetComponent<UISprite> ().color = Color.white;
		}
		if (UnlockedUniformCodes!=null && UnlockedUniformCodes.Contains(id3)) {
			buyOrEquip3.GetComponent<UILabel> ().text = "EQUIP";
			costPanel3.GetComponent<UISprite> ().color = new Color32 (242, 132, 26, 255);
		} else {
			string iapIdentifier = ((Hashtable)table [id3]) ["iapidentifier"].ToString ();
			if (iapIdentifier.Equals (Const.UNIFORM_IAP_IDENTIFIER)) {
				iapIdentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
			}
			string cost = localisedCurrency.ContainsKey (iapIdentifier) ? localisedCurrency [iapIdentifier].ToString () : ((Hashtable)table [id3]) ["convertCost"].ToString ();
			buyOrEquip3.GetComponent<UILabel> ().text = cost;
			costPanel3.GetComponent<UISprite> ().color = Color.white;
		}
		if (UnlockedUniformCodes!=null && UnlockedUniformCodes.Contains(id4)) {
			Debug.Log(" SetValuesToScreen EQUIP " +id4 );
			buyOrEquip4.GetComponent<UILabel> ().text = "EQUIP";
			costPanel4.GetComponent<UISprite> ().color = new Color32 (195, 169, 43, 255);
		} else {
			Debug.Log(" SetValuesToScreen cost " +id4 );
			string iapIdentifier = ((Hashtable)table [id4]) ["iapidentifier"].ToString ();
			if (iapIdentifier.Equals (Const.UNIFORM_IAP_IDENTIFIER)) {
				iapIdentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
			}
			string cost = localisedCurrency.ContainsKey (iapIdentifier) ? localisedCurrency [iapIdentifier].ToString () : ((Hashtable)table [id4]) ["convertCost"].ToString ();
			buyOrEquip4.GetComponent<UILabel> ().text = cost;
			costPanel4.GetComponent<UISprite> ().color = Color.white;
		}

		// At most one label is overridden with ACTIVE, checking tab one first. An equipped code
		// that matches no tab leaves every label as set above.
		if (uniformCode.CompareTo (id1) == 0) {
			buyOrEquip1.GetComponent<UILabel> ().text = "ACTIVE";
		} else if (uniformCode.CompareTo (id2) == 0) {
			buyOrEquip2.GetComponent<UILabel> ().text = "ACTIVE";
		} else if (uniformCode.CompareTo (id3) == 0) {
			buyOrEquip3.GetComponent<UILabel> ().text = "ACTIVE";
		} else if (uniformCode.CompareTo (id4) == 0) {
			buyOrEquip4.GetComponent<UILabel> ().text = "ACTIVE";
		}

		// On iPad resolutions, titles and action labels are squashed to 80% of their height.
		if (ScreenResolution.g_bIsiPadResolution) {
			title1.transform.localScale = new Vector3 (1, 0.8f, 1);
			buyOrEquip1.transform.localScale = new Vector3 (1, 0.8f, 1);

			title2.transform.localScale = new Vector3 (1, 0.8f, 1);
			buyOrEquip2.transform.localScale = new Vector3 (1, 0.8f, 1);

			title3.transform.localScale = new Vector3 (1, 0.8f, 1);
			buyOrEquip3.transform.localScale = new Vector3 (1, 0.8f, 1);

			title4.transform.localScale = new Vector3 (1, 0.8f, 1);
			buyOrEquip4.transform.localScale = new Vector3 (1, 0.8f, 1);

		}
	}

	/// <summary>
	/// Lighter refresh that only rewrites price labels of locked tabs two to four, and does nothing
	/// until localised prices are stored. Unlike SetValuesToScreen, it prices nothing when the
	/// unlocked list is null, and it leaves colours, titles and ACTIVE labels untouched.
	/// </summary>
	public void UpdateLocalisedCost() {
		if (PlayerPrefs.HasKey ("LocalisedCurrency")) {
			GameObject buyOrEquip1 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FirstTab/Centerpannel_09/Text_Active").gameObject;
			GameObject buyOrEquip2 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/SecondTab/Centerpannel_010/Text_$9.99").gameObject;
			GameObject buyOrEquip3 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/ThirdTab/Centerpannel_011/Text_Equip").gameObject;
			GameObject buyOrEquip4 = m_uniformSelectionPanel.transform.FindChild ("Pannel/CenterPannel/DraggablePanel/FourthTab/Centerpannel_011/Text_Equip").gameObject;

			string id1 = string.Empty,id2 = string.Empty, id3 = string.Empty, id4 = string.Empty;
			Hashtable table = ((Hashtable)MainDriver.g_hashEntityGroups["oc89"])["entities"] as Hashtable;
			int count = 0;
			// Uses the same enumeration as SetValuesToScreen, so tabs line up as long as the table
			// is unchanged between the two calls.
			foreach (string key in table.Keys) {
				Hashtable ht_entityData = table [key] as Hashtable;
				count++;
				if (count == 1) {
					id1 = ht_entityData ["code"].ToString ();
				} else if (count == 2) {
					id2 = ht_entityData ["code"].ToString ();
				} else if (count == 3) {
					id3 = ht_entityData ["code"].ToString ();
				} else if (count == 4) {
					id4 = ht_entityData ["code"].ToString ();
				}
			}
			ArrayList UnlockedUniformCodes = SessionManager.SharedInstance().RetrieveHUDDetailsValue () ["GenerationCodes"] as ArrayList;
			Hashtable localisedCurrency = new Hashtable ();
			PListManager.ParseJSONText (PlayerPrefs.GetString ("LocalisedCurrency"), ref localisedCurrency);

			// These are three independent checks, not an else chain; each tab is priced on its
			// own.
			if (UnlockedUniformCodes != null && UnlockedUniformCodes.Contains (id2) == false) {
				string iapIdentifier = ((Hashtable)table [id2]) ["iapidentifier"].ToString ();
				if (iapIdentifier.Equals (Const.UNIFORM_IAP_IDENTIFIER)) {
					iapIdentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
				}
				string cost = localisedCurrency.ContainsKey (iapIdentifier) ? localisedCurrency [iapIdentifier].ToString () : ((Hashtable)table [id2]) ["convertCost"].ToString ();
				buyOrEquip2.GetComponent<UILabel> ().text = cost;
			} if (UnlockedUniformCodes != null && UnlockedUniformCodes.Contains (id3) == false) {
				string iapIdentifier = ((Hashtable)table [id3]) ["iapidentifier"].ToString ();
				if (iapIdentifier.Equals (Const.UNIFORM_IAP_IDENTIFIER)) {
					iapIdentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
				}
				string cost = localisedCurrency.ContainsKey (iapIdentifier) ? localisedCurrency [iapIdentifier].ToString () : ((Hashtable)table [id3]) ["convertCost"].ToString ();
				buyOrEquip3.GetComponent<UILabel> ().text = cost;
			} if (UnlockedUniformCodes != null && UnlockedUniformCodes.Contains (id4) == false) {
				string iapIdentifier = ((Hashtable)table [id4]) ["iapidentifier"].ToString ();
				if (iapIdentifier.Equals (Const.UNIFORM_IAP_IDENTIFIER)) {
					iapIdentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
				}
				string cost = localisedCurrency.ContainsKey (iapIdentifier) ? localisedCurrency [iapIdentifier].ToString () : ((Hashtable)table [id4]) ["convertCost"].ToString ();
				buyOrEquip4.GetComponent<UILabel> ().text = cost;
			}
		}
	}

	/// <summary>
	/// Only unregisters the listeners. The static instance and panel stay set, so GetSharedInstance
	/// keeps returning this object.
	/// </summary>
	public void Destroy()
	{
		UnRegisterEvents();
	}
	/// <summary>
	/// Subscribes to four purchase events. Event_Handler_Callback acts on two of them and only
	/// redraws the screen for the other two.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REAL_PURCHASE_UNIFORM_WRATH_OF_KHAN, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REAL_PURCHASE_UNIFORM_NEXT_GENERATION, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REAL_PURCHASE_UNIFORM_ORIGINAL, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_REAL_PURCHASE_UNIFORM, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REAL_PURCHASE_UNIFORM_WRATH_OF_KHAN, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REAL_PURCHASE_UNIFORM_NEXT_GENERATION, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REAL_PURCHASE_UNIFORM_ORIGINAL, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_REAL_PURCHASE_UNIFORM, this);
	}
	
	/// <summary>
	/// Reads the unlocked list and equipped code fresh on every event, handles the event, then
	/// calls SetValuesToScreen whatever the event type.
	/// </summary>
	public void Event_Handler_Callback(EventId type, System.Object data)
	{
		Hashtable userData = SessionManager.SharedInstance().RetrieveHUDDetailsValue ();
		ArrayList unlockedUniformCodes = userData ["GenerationCodes"] as ArrayList;
		string uniformCode = SessionManager.SharedInstance().RetrieveHUDDetailsValue () ["officersDressCode"].ToString ();
		switch (type) {
		// data must be a Hashtable whose "code" names an entity in group "oc89".
		case EventId.EVENT_REAL_PURCHASE_UNIFORM:
			Hashtable uniformData = data as Hashtable;
			string uniformCodeToBuy = uniformData ["code"].ToString ();
			Hashtable tableUniform = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups ["oc89"]) ["entities"];
			Hashtable keyContainsUniform = tableUniform [uniformCodeToBuy] as Hashtable;
			string iapIndentifierUniform = keyContainsUniform ["iapidentifier"].ToString ();
			string uniformId = keyContainsUniform ["code"].ToString ();
			string officerId = keyContainsUniform ["categoryCode"].ToString ();
			// Payload for the store is the category code and uniform code joined by a hyphen; for
			// example, category "c1" and code "u7" give "c1-u7".
			string uniformIdToSend = officerId + "-" + uniformId;
			Debug.Log("IAP Event triggered EVENT_REAL_PURCHASE_UNIFORM_WRATH_OF_KHAN");
			// Nothing happens when the requested uniform is already equipped.
			if (uniformCode.CompareTo (uniformCodeToBuy) != 0) {
				if (unlockedUniformCodes.Contains (uniformCodeToBuy)) {
					// Remove comes before Add because Hashtable.Add throws on an existing key.
					userData.Remove ("officersDressCode");
					userData.Add ("officersDressCode", uniformCodeToBuy);
					List<Avatar> officersList = CharacterControl.SharedInstance().m_pszOfficerAvatarList;
					List<Avatar> crewList = CharacterControl.SharedInstance ().m_pszCrewAvatarList;
					// Every crew and officer avatar re-reads its uniform code and colour, so the
					// change shows at once.
					foreach (Avatar crew in crewList) {
						crew.SetUniformCode ();
						crew.SetUniformColor ();
					}
					foreach (Avatar officers in officersList) {
						officers.SetUniformCode ();
						officers.SetUniformColor ();
					}
					// This PlayerPrefs key is written only when a purchase is started in the
					// branch below. Finding it here means this equip completes that purchase, so
					// the key is deleted and the congratulations popup is shown once.
					if (PlayerPrefs.HasKey (iapIndentifierUniform)) {
						PlayerPrefs.DeleteKey (iapIndentifierUniform);
						UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
						UIController.GetSharedInstance().GetPopupSharedInstance().Init();
						UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup ("Congratulations", "You have successfully purchased " + keyContainsUniform ["packageName"].ToString () + ".", "Ok", string.Empty);
					}
				} else {
					// Uniform not yet unlocked: the pending purchase is stored under its IAP
					// identifier, the IAP loading flag and processing bar are cleared, and the
					// purchase is handed to the store.
					PlayerPrefs.SetString (iapIndentifierUniform,uniformIdToSend);
					MainDriver.GetSharedInstance().g_isIAPLoading = false;
					UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
					ST_GPIAP.getInstance ().purchase (iapIndentifierUniform,uniformIdToSend);
				}
			}
			break;
		// Equips the fixed code "o882" if it is unlocked and not already equipped. There is no
		// purchase path and no popup.
		case EventId.EVENT_REAL_PURCHASE_UNIFORM_ORIGINAL:
			Debug.Log("IAP Event triggered EVENT_REAL_PURCHASE_UNIFORM_ORIGINAL");
			if (uniformCode.CompareTo("o882") != 0) {
				if (unlockedUniformCodes.Contains ("o882")) {
					userData.Remove ("officersDressCode");
					userData.Add ("officersDressCode", "o882");
					List<Avatar> officersList = CharacterControl.SharedInstance().m_pszOfficerAvatarList;
					List<Avatar> crewList = CharacterControl.SharedInstance ().m_pszCrewAvatarList;
					foreach (Avatar crew in crewList) {
						crew.SetUniformCode ();
						crew.SetUniformColor ();
					}
					foreach (Avatar officers in officersList) {
						officers.SetUniformCode ();
						officers.SetUniformColor ();
					}
				}
			}
			break;
		}
		SetValuesToScreen ();
	}

	public void Update()
	{

	}
}
