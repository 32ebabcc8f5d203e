/*
 * Creates one entry in a uniform selection list under the panel's DraggablePanel. It names and
 * tints the entry from the uniform's details and sets its second panel's text. For a uniform code
 * found in the session's GenerationCodes, that text is "Active" when the code equals the current
 * officersDressCode and "EQUIP" otherwise. For any other uniform it shows a price. The price is
 * taken from a localised-currency JSON table saved in PlayerPrefs, keyed by IAP identifier, and
 * falls back to the uniform's convertCost. UpdateLocalisedCost reapplies that price once the
 * localised table is available.
 */
using UnityEngine;
using System.Collections;


public class OfficerUniformItem : MonoBehaviour
{
	// Use this for initialization
	public OfficerUniformItem(GameObject objParent,Color color, Vector3 position, Hashtable unifornGenerationDetails)
	{
		code = unifornGenerationDetails["code"].ToString();
		m_ptrDraggablePanel = objParent.transform.FindChild("Pannel/CenterPannel/DraggablePanel").gameObject;
		m_ptrOfficerUniformItem = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/OfficerUniformItem"));
		m_ptrOfficerUniformItem.transform.parent = m_ptrDraggablePanel.transform;
		m_ptrOfficerUniformItem.transform.localScale = Vector3.one;
		m_ptrOfficerUniformItem.transform.localPosition = position;

		m_ptrOfficerUniformItem.name =unifornGenerationDetails["packageName"].ToString();
		
		m_ptrOfficerUniformItem.transform.FindChild("Centerpannel_01").GetComponent<UISprite>().color = color;
		m_ptrOfficerUniformItem.transform.FindChild("Centerpannel_01/Text_the orignal").GetComponent<UILabel>().text = unifornGenerationDetails["packageName"].ToString();
		
		m_ptrOfficerUniformItem.transform.FindChild("Centerpannel_02").GetComponent<UISprite>().color = color;
		m_ptrOfficerUniformItem.transform.FindChild("Centerpannel_02/Text_the orignal").GetComponent<UILabel>().text = "ACTIVE";
		
		// Character_01 to Character_03 get sprites TOS1 to TOS3, the same for every uniform.
		for(int i=1; i<=3; i++)
		{
			m_ptrOfficerUniformItem.transform.FindChild("Character_0" + i).GetComponent<UISprite>().spriteName = "TOS"+i;
		}
		Hashtable dictionary = new Hashtable();
		// With no saved LocalisedCurrency the dictionary stays empty, so every price below falls
		// back to convertCost.
		if(PlayerPrefs.HasKey("LocalisedCurrency"))
		{
			PListManager.ParseJSONText(PlayerPrefs.GetString("LocalisedCurrency"),ref dictionary);
		}
		ArrayList _arrayListOfGenerationCodes = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["GenerationCodes"] as ArrayList;
		string selectedUniform = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString();
		// A null GenerationCodes list counts as owning nothing, so the price branch runs.
		if(_arrayListOfGenerationCodes != null && _arrayListOfGenerationCodes.Contains(code))
		{
			Debug.Log (" SetValuesToScreen EQUIP "+ code);
			if(selectedUniform.Equals(code))
			{
				m_ptrOfficerUniformItem.transform.FindChild("Centerpannel_02/Text_the orignal").GetComponent<UILabel>().text = "Active";
			}
			else 
			{
				m_ptrOfficerUniformItem.transform.FindChild("Centerpannel_02/Text_the orignal").GetComponent<UILabel>().text = "EQUIP";
			}
		}
		else
		{
			Debug.Log (" SetValuesToScreen cost "+ code);
			string SKUCode = unifornGenerationDetails["iapidentifier"].ToString();
			// This one identifier is swapped for UNIFORM_IAP_IDENTIFIER_NEW before the lookup, so
			// its localised price is read under the newer key.
			if(SKUCode.Equals(Const.UNIFORM_IAP_IDENTIFIER))
			{
				SKUCode = Const.UNIFORM_IAP_IDENTIFIER_NEW;
			}
			// If the localised table has the SKU, its string is shown as is; otherwise convertCost
			// is shown.
			string cost = dictionary.ContainsKey(SKUCode) ? dictionary[SKUCode].ToString() : unifornGenerationDetails["convertCost"].ToString();
			m_ptrOfficerUniformItem.transform.FindChild("Centerpannel_02/Text_the orignal").GetComponent<UILabel>().text = cost;
		}
	}
	
	/// <summary>
	/// Acts only when a localised table is saved and the uniform is not owned. Unlike the
	/// constructor, a null GenerationCodes list skips the update entirely.
	/// </summary>
	public void UpdateLocalisedCost(Hashtable uniformDetails)
	{
		if(PlayerPrefs.HasKey("LocalisedCurrency"))
		{
			GameObject _costText = m_ptrOfficerUniformItem.transform.FindChild("Centerpannel_02/Text_the orignal").gameObject;
			ArrayList _arrayListOfGenerationCodes = SessionManager.SharedInstance().RetrieveHUDDetailsValue()["GenerationCodes"] as ArrayList;
			Hashtable dictionary = new Hashtable();
			PListManager.ParseJSONText(PlayerPrefs.GetString("LocalisedCurrency"),ref dictionary);
			if(_arrayListOfGenerationCodes != null && !_arrayListOfGenerationCodes.Contains(uniformDetails["code"].ToString()))
			{
				string SKUCode = uniformDetails["iapidentifier"].ToString();
				if(SKUCode.Equals(Const.UNIFORM_IAP_IDENTIFIER))
				{
					SKUCode = Const.UNIFORM_IAP_IDENTIFIER_NEW;
				}
				string cost = dictionary.ContainsKey(SKUCode) ? dictionary[SKUCode].ToString() : uniformDetails["convertCost"].ToString();
				_costText.GetComponent<UILabel>().text = cost;
			}
		}
	}
	
	GameObject m_ptrOfficerUniformItem;
	GameObject m_ptrDraggablePanel;
	string code;
}
