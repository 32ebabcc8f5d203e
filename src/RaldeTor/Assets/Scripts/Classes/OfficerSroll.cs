/*
 * Builds one row of an officer scroll list and also drives the shared officer detail panel. The
 * constructor instantiates the row prefab under the panel's scroll view and fills its name, rank
 * and code labels. It then attaches an avatar stand whose head frame and uniform colouring come
 * from the officer's data. Each row registers for EVENT_DISPLAYOFFICER_DETAILS when it is built.
 * When that event fires, every row switches back to its disabled look, and only the row whose code
 * equals the event's OfficerId highlights itself and fills the detail panel. The large detail
 * avatar is held in a static field, so all rows share one instance.
 */
using UnityEngine;
using System.Collections;


public class OfficerScrollItem : IEventListener
{
	// Use this for initialization
	public OfficerScrollItem(GameObject objparent,  Vector3 pos, OfficerInfo info,Object _officerScrollItem)
	{
		panelDisplay = objparent;
		scrollitem = (GameObject)GameObject.Instantiate(_officerScrollItem);
		// Parenting under the scroll view makes pos, applied below, a position local to that view
		// rather than to objparent.
		scrollitem.transform.parent = objparent.transform.FindChild("CenterAnchor/ScrollPanel/ScrollViewForOfficers");
		scrollitem.transform.FindChild("TextName").GetComponent<UILabel>().text = Avatar.trimOfficerName(info.label).ToUpper();
		scrollitem.transform.FindChild("TextDesig").GetComponent<UILabel>().text = info.GetOfficerRankString();
		scrollitem.transform.FindChild("code").GetComponent<UILabel>().text = info.code;
		scrollitem.transform.localPosition = pos;
		enableSprite = scrollitem.transform.FindChild("enable").gameObject;
		disableSprite = scrollitem.transform.FindChild("disable").gameObject;
		// Rows start unhighlighted; only the event handler turns enableSprite on, and only for the
		// selected officer.
		disableSprite.gameObject.SetActive(true);
		enableSprite.gameObject.SetActive(false);

		if(ScreenResolution.g_bIsiPadResolution)
		{
			// On iPad resolution the row is shrunk, more vertically than horizontally (0.75
			// against 0.8).
			scrollitem.transform.localScale = new Vector3(0.8f, 0.75f, 0.8f );
		}

		officerInfo = info;
		// A fresh stand is loaded and instantiated for every row. The head sprite's frame name is
		// the avatar code plus "_1", and ForceUpdate applies the new frame immediately.
		GameObject avatarStand = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Avatars/Prefabs/OfficerMaleStand"));
		avatarStand.name = "AvatarStand";
		avatarStand.transform.parent = scrollitem.transform;
		avatarStand.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = info.avatarInfo.code + "_1";
		avatarStand.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();

		// The row stand goes on the OTClip layer, while the detail-panel avatar built in the event
		// handler goes on NGUI.
		MainDriver.GetSharedInstance().ChangeLayer(avatarStand.transform, LayerMask.NameToLayer("OTClip"));

		// The stand takes the placeholder sprite Officer1_1's local position with z forced to -50.
		// The placeholder's UISprite is then disabled, so only the stand is drawn.
		Vector3 _vector3Pos = scrollitem.transform.FindChild("Officer1_1").transform.localPosition;
		_vector3Pos.z = -50.0f;
		avatarStand.transform.localPosition = _vector3Pos;
		avatarStand.transform.localScale = new Vector3(3.0f, 2.6f, 3.0f);
		if(ScreenResolution.g_bIsiPadResolution)
		{
			avatarStand.transform.localScale = new Vector3(3.0f, 2.4f, 3.0f);
		}
		avatarStand.SetActive(true);
		
		scrollitem.transform.FindChild("Officer1_1").GetComponent<UISprite>().enabled = false;

		Hashtable _hashTableSessionData = SessionManager.SharedInstance().RetrieveHUDDetailsValue() as Hashtable;
		ArrayList _arrayListOfGenerationCodes = _hashTableSessionData["GenerationCodes"] as ArrayList;
		// Picks the uniform key: the officer's own generation, or the player's officersDressCode
		// from the HUD session when that generation is an empty string.
		string _string = officerInfo.officerGeneration == string.Empty ? SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString() : officerInfo.officerGeneration;
		// The key indexes the entities table of entity group "oc89". The "code" of the resulting
		// uniform details decides which SetUniformColour call below is made.
		Hashtable _hashtableOfUniformDetails = ((MainDriver.g_hashEntityGroups["oc89"] as Hashtable)["entities"] as Hashtable)[_string] as Hashtable;
		string _string1 = _hashtableOfUniformDetails["code"].ToString();
		Generation generation = new Generation(_hashtableOfUniformDetails);
		string _string2 = _string1;
		// Each recognised code passes a gender-dependent pair of sprite-name prefixes (gender 0
		// takes the first of each pair) and two flags. Two codes share the last branch. Any other
		// code leaves the stand uncoloured.
		if(_string2.CompareTo("o882") == 0){
			OfficerPanelInfo.SetUniformColour(generation, avatarStand, info, (int)info.gender == 0 ? "officer" : "femaleofficer", (int)info.gender == 0 ? "officer_body" : "femaleofficer_body", true, false);
		}else if(_string2.CompareTo("o932")== 0){
			OfficerPanelInfo.SetUniformColour(generation, avatarStand, info, (int)info.gender == 0 ? "TNG_male" : "TNG_female", (int)info.gender == 0 ? "TNG_Male" :"TNG_Female", false, false);
		}else if(_string2.CompareTo("o1826")== 0){
			OfficerPanelInfo.SetUniformColour(generation, avatarStand, info, (int)info.gender == 0 ? "WOK_male" : "WOK_female", (int)info.gender == 0 ? "WOK_Male" :"WOK_Female", false, false);
		}else if((_string2.CompareTo("o3187")== 0 || _string2.CompareTo("o3925")== 0)){
			OfficerPanelInfo.SetUniformColour(generation, avatarStand, info, (int)info.gender == 0 ? "VOY_male" : "VOY_female", (int)info.gender == 0 ? "VOY_Male" :"VOY_Female", false, true);
		}
		// Registration comes last, so the row only hears the event once its sprites and
		// officerInfo are set.
		RegisterEvents();
	}


	/// <summary>
	/// Shows the Max_Out marker when the skill has reached or passed its maximum, and hides it
	/// otherwise. For example, 10 against 10 shows it and 9 against 10 hides it.
	/// </summary>
	public static void enableMaxOutTextIfReachedMaxSkillValue(GameObject _gameObject, int currentSkillValue, int maxSkillValue)
	{
		if( currentSkillValue >= maxSkillValue)
		{
			_gameObject.SetActive(true);
		}else{
			
			_gameObject.SetActive(false);
		}
	}
	
	public void RegisterEvents(){
		
		EventHandler.SharedInstance().AddListener(EventId.EVENT_DISPLAYOFFICER_DETAILS,this);
	}
	
	public void UnRegisterEvents(){
		
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_DISPLAYOFFICER_DETAILS,this);
	}

	
	/// <summary>
	/// Only EVENT_DISPLAYOFFICER_DETAILS is handled. data must be a Hashtable carrying an
	/// "OfficerId" entry.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch(type)
		{
			
			
		case EventId.EVENT_DISPLAYOFFICER_DETAILS:
			Hashtable _hashtable1 =  data as Hashtable;
			string officerID = _hashtable1["OfficerId"].ToString();
			// Every listening row runs this reset, which clears the previous selection's
			// highlight. The matching row then turns its own enableSprite back on.
			enableSprite.gameObject.SetActive(false);
			disableSprite.gameObject.SetActive(true);
			disableSprite.GetComponent<UISprite>().color = new Color32(21,46,68,255);
			if(officerID == officerInfo.code)
			{
				Hashtable li  = SessionManager.SharedInstance().GetOfficerDetailsSession();
				Hashtable GameSessionOfficerDetails1 = li["PurchasedOfiicerCodes"] as Hashtable;
				// Officer data is re-read from the session's PurchasedOfiicerCodes table by ID.
				// The panel therefore shows current stats, not the ones captured when the row was
				// built.
				officerInfo = new OfficerInfo(GameSessionOfficerDetails1[officerID] as Hashtable);
				enableSprite.gameObject.SetActive(true);
				Avatar avatar1 = Avatar.GetAvatarByOfficerCode(officerID);
				panelDisplay.transform.FindChild("CenterAnchor/TextOfficerName").GetComponent<UILabel>().text =  officerInfo.label.ToString();
				panelDisplay.transform.FindChild("CenterAnchor/TextDesig").GetComponent<UILabel>().text =  officerInfo.GetOfficerRankString();
				panelDisplay.transform.FindChild("CenterAnchor/TextGender").GetComponent<UILabel>().text =  officerInfo.gender.ToString().ToUpper();
				// The first trait is read unconditionally, so indexing [0] throws if officerTraits
				// is empty. The second label is filled only when a second trait exists, and is
				// cleared otherwise.
				panelDisplay.transform.FindChild("CenterAnchor/TextDesctwo").GetComponent<UILabel>().text =  officerInfo.officerTraits[0].traitDescription;
				if(officerInfo.officerTraits.Count >= 2)
				{
					panelDisplay.transform.FindChild("CenterAnchor/TextDescone").GetComponent<UILabel>().text =  officerInfo.officerTraits[1].traitDescription;
				}
				else
				{
					panelDisplay.transform.FindChild("CenterAnchor/TextDescone").GetComponent<UILabel>().text =  string.Empty;
				}
				
				panelDisplay.transform.FindChild("CenterAnchor/Combat Bar/Text").GetComponent<UILabel>().text = officerInfo.Combat.ToString();
				// Both operands are cast to float so the ratio is not integer-divided to 0. A
				// Combat of 5 against a maximum of 10 gives a fill of 0.5.
				panelDisplay.transform.FindChild("CenterAnchor/Combat Bar/Yellow").GetComponent<UISprite>().fillAmount = (float)officerInfo.Combat/(float)Const.MAX_TRAITSVALUE;
				enableMaxOutTextIfReachedMaxSkillValue(panelDisplay.transform.FindChild("CenterAnchor/Combat Bar/Max_Out").gameObject, officerInfo.Combat, Const.MAX_TRAITSVALUE);

				panelDisplay.transform.FindChild("CenterAnchor/Engineering Bar/Text").GetComponent<UILabel>().text = officerInfo.Engineering.ToString();
				panelDisplay.transform.FindChild("CenterAnchor/Engineering Bar/Red").GetComponent<UISprite>().fillAmount = (float)officerInfo.Engineering/(float)Const.MAX_TRAITSVALUE;
				enableMaxOutTextIfReachedMaxSkillValue(panelDisplay.transform.FindChild("CenterAnchor/Engineering Bar/Max_Out").gameObject, officerInfo.Engineering, Const.MAX_TRAITSVALUE);	

				panelDisplay.transform.FindChild("CenterAnchor/Science Bar/Text").GetComponent<UILabel>().text = officerInfo.Science.ToString();
				panelDisplay.transform.FindChild("CenterAnchor/Science Bar/Blue").GetComponent<UISprite>().fillAmount = (float)officerInfo.Science/(float)Const.MAX_TRAITSVALUE;
				enableMaxOutTextIfReachedMaxSkillValue(panelDisplay.transform.FindChild("CenterAnchor/Science Bar/Max_Out").gameObject, officerInfo.Science, Const.MAX_TRAITSVALUE);

				panelDisplay.transform.FindChild("CenterAnchor/Diplomacy Bar/Text").GetComponent<UILabel>().text = officerInfo.Diplomacy.ToString();
				panelDisplay.transform.FindChild("CenterAnchor/Diplomacy Bar/Pink").GetComponent<UISprite>().fillAmount = (float)officerInfo.Diplomacy/(float)Const.MAX_TRAITSVALUE;
				enableMaxOutTextIfReachedMaxSkillValue(panelDisplay.transform.FindChild("CenterAnchor/Diplomacy Bar/Max_Out").gameObject, officerInfo.Diplomacy, Const.MAX_TRAITSVALUE);
			
				// Because avatarStatic is static, the avatar created by whichever row was selected
				// last is destroyed here before the new one replaces it. This keeps a single
				// detail avatar alive.
				if(avatarStatic != null)
				{
					GameObject.Destroy(avatarStatic);
					avatarStatic = null;
				}
				avatarStatic = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Avatars/Prefabs/OfficerMaleStand"));
				avatarStatic.name = "AvatarStand";
				avatarStatic.transform.parent = panelDisplay.transform.FindChild("CenterAnchor").transform;
				avatarStatic.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = officerInfo.avatarInfo.code + "_1";
				avatarStatic.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();

				// NGUI layer, unlike the OTClip layer used for the smaller row stands.
				MainDriver.GetSharedInstance().ChangeLayer(avatarStatic.transform, LayerMask.NameToLayer("NGUI"));
				
				Vector3 _vector3Pos1 = panelDisplay.transform.FindChild("CenterAnchor/Officer1").transform.localPosition;
				_vector3Pos1.z = -50.0f;
				avatarStatic.transform.localPosition = _vector3Pos1;
				// The detail avatar is larger than the row stand (3.5 against 3.0). The iPad
				// branch again shortens only the y axis.
				avatarStatic.transform.localScale = new Vector3(3.5f, 3.5f, 3.5f);
				if(ScreenResolution.g_bIsiPadResolution)
				{
					avatarStatic.transform.localScale = new Vector3(3.5f, 3.25f, 3.5f);
				}
				avatarStatic.SetActive(true);
				
				panelDisplay.transform.FindChild("CenterAnchor/Officer1").GetComponent<UISprite>().enabled = false;

				// Same uniform selection as the constructor, but applied to avatarStatic using the
				// refreshed officerInfo.
				Hashtable _hashTableSessionData = SessionManager.SharedInstance().RetrieveHUDDetailsValue() as Hashtable;
				ArrayList _arrayListOfGenerationCodes = _hashTableSessionData["GenerationCodes"] as ArrayList;
				string _string = officerInfo.officerGeneration == string.Empty ? SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString() : officerInfo.officerGeneration;
				Hashtable _hashtableOfUniformDetails = ((MainDriver.g_hashEntityGroups["oc89"] as Hashtable)["entities"] as Hashtable)[_string] as Hashtable;
				string _string1 = _hashtableOfUniformDetails["code"].ToString();
				Generation generation = new Generation(_hashtableOfUniformDetails);
				string _string2 = _string1;
				if(_string2.CompareTo("o882") == 0){
					OfficerPanelInfo.SetUniformColour(generation, avatarStatic, officerInfo, (int)officerInfo.gender == 0 ? "officer" : "femaleofficer", (int)officerInfo.gender == 0 ? "officer_body" : "femaleofficer_body", true, false);
				}else if(_string2.CompareTo("o932")== 0){
					OfficerPanelInfo.SetUniformColour(generation, avatarStatic, officerInfo, (int)officerInfo.gender == 0 ? "TNG_male" : "TNG_female", (int)officerInfo.gender == 0 ? "TNG_Male" :"TNG_Female", false, false);
				}else if(_string2.CompareTo("o1826")== 0){
					OfficerPanelInfo.SetUniformColour(generation, avatarStatic, officerInfo, (int)officerInfo.gender == 0 ? "WOK_male" : "WOK_female", (int)officerInfo.gender == 0 ? "WOK_Male" :"WOK_Female", false, false);
				}else if((_string2.CompareTo("o3187")== 0 || _string2.CompareTo("o3925")== 0)){
					OfficerPanelInfo.SetUniformColour(generation, avatarStatic, officerInfo, (int)officerInfo.gender == 0 ? "VOY_male" : "VOY_female", (int)officerInfo.gender == 0 ? "VOY_Male" :"VOY_Female", false, true);
				}
			}
			break;
			
			
			
		}
	}
	
	GameObject scrollitem;
	/// <summary>
	/// The panel holding both the scroll view this row lives in and the CenterAnchor detail area
	/// the event handler writes to.
	/// </summary>
	GameObject panelDisplay;
	GameObject enableSprite;
	GameObject disableSprite;
	/// <summary>
	/// Shared by every row; holds the detail-panel avatar of the most recently selected officer.
	/// </summary>
	static GameObject avatarStatic;
	string avatarId;
	OfficerInfo officerInfo;
}
