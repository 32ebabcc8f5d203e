/*
 * Drives the sick-officers panel. ShowSickOfficerAvatars fetches the sick list from Avatar, totals
 * the dilithium cost of the remaining heal timers, switches between the empty view and the heal
 * view, and draws up to eight avatar clones in slots 1 to 8. RemoveOfficers clears every slot
 * before any redraw. ChangeOfficers, reached through OnClickNext and OnClickPrev via the shared
 * pageNumber, shows later slices of the same list. The officer code written into each slot is the
 * lookup key: OnClickOfficerN and Update read it back to find the Avatar, and Update also keeps
 * the timers and cost label current while the sick screen is active.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class SickCrewPanelMenuAction : MonoBehaviour {

	/// <summary>
	/// Container for the cloned avatar objects. It is assigned in ShowSickOfficerAvatars, so
	/// RemoveOfficers and ChangeOfficers depend on that method having run first.
	/// </summary>
	Transform avatarParent;
	/// <summary>
	/// Snapshot of the sick list taken in ShowSickOfficerAvatars; paging, Update and
	/// HealAllOfficers all index into it.
	/// </summary>
	List<Avatar> lst_SickOfficers;
	GameObject nextButton,prevButton;
	/// <summary>
	/// Zero-based page index; page p shows list entries 8p+1 through 8p+8 in slots 1 to 8.
	/// </summary>
	int pageNumber;
	GameObject DilithiumPannel;
	void Start () {
	
	}
	
	/// <summary>
	/// Rebuilds the whole panel: looks up the widgets, hides both paging buttons, clears the slots,
	/// reloads the sick list and draws page 0.
	/// </summary>
	public void ShowSickOfficerAvatars()
	{
		avatarParent = transform.FindChild("CenterPannel/AvatarPannel");
		GameObject noofficer = transform.FindChild("CenterPannel/Text_NoOfficers").gameObject;
		GameObject Healpannel= transform.FindChild("MiddlePannel/HealPannel").gameObject;
		GameObject noofficerpannel = transform.FindChild("MiddlePannel/OffScrMainText_03").gameObject;
		DilithiumPannel = transform.FindChild("MiddlePannel/DilithiumPannel").gameObject;
        nextButton = transform.FindChild("CenterPannel/BoxRightPanel/FrameRightShape_04/Next").gameObject;
        prevButton = transform.FindChild("CenterPannel/BoxLeftPanel/FrameLeftShape_02/Prev").gameObject;
		// Both paging buttons start hidden; only next is shown again below, and only when there
		// are more than eight officers.
		nextButton.SetActive(false);
		nextButton.GetComponent<UIButton>().enabled = false;
		prevButton.SetActive(false);
		prevButton.GetComponent<UIButton>().enabled = false;
		// Must come after avatarParent is assigned above, because RemoveOfficers destroys that
		// object's children.
		RemoveOfficers();
		lst_SickOfficers = Avatar.GetSickOfficerList();
		int count = lst_SickOfficers.Count;
		int icount = 0;
		// The total is the sum of GetRequiredDilithium over each officer's remaining heal time,
		// cast to int; an officer without a timer adds nothing.
		for(int i=0;i<count;i++)
		{
			Avatar avatar = lst_SickOfficers[i];
			if(avatar != null && avatar.m_ptrOfficerHealtimer != null)
			{
 				int dilithiumtime= RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)avatar.m_ptrOfficerHealtimer.GetTimeRemaining(),Const.k_Dilithium_Type.kInjuredOfficer);
 				icount += dilithiumtime;
			}
		}
		// The label text is later split at its first space and parsed as the amount to spend, so
		// it must start with the bare number.
		DilithiumPannel.transform.FindChild("Text_Dilithium").GetComponent<UILabel>().text = icount.ToString() + " DILTHIUM";
		// The list count decides which view shows, not the cost: if officers are present but none
		// has a timer, the heal panel still shows with a cost of 0.
		if(count > 0)
        {
			noofficer.SetActive(false);
			noofficerpannel.SetActive(false);
			Healpannel.SetActive(true);
			Healpannel.GetComponent<UIButton>().enabled = true;
			DilithiumPannel.SetActive(true);
			DilithiumPannel.GetComponent<UIButton>().enabled = true;
		}
		else
        {
			noofficer.SetActive(true);
			noofficerpannel.SetActive(true);
			Healpannel.SetActive(false);
			Healpannel.GetComponent<UIButton>().enabled = false;
			DilithiumPannel.SetActive(false);
			DilithiumPannel.GetComponent<UIButton>().enabled = false;
		}
		
		// The first page shows at most eight. For example, 11 officers draws entries 1 to 8 and
		// enables next, leaving 3 for page 1.
		int loop_count = count;
		if(count > 8)
		{
			loop_count=8;
			nextButton.SetActive(true);
			nextButton.GetComponent<UIButton>().enabled = true;
		}
		pageNumber = 0;
		for (int i=1;i<=loop_count;i++)
		{
			Avatar avatar= lst_SickOfficers[i-1];
			// Slot i sits at x = -725 + 168i, so slot 1 is at -557 and slot 8 is at 619.
			DisplayAvatar(-725+(i*168),avatarParent,avatar,i);
		}
	}
	/// <summary>
	/// Clones the avatar's object into the panel at posX and fills the labels of the 1-based slot
	/// index. The layer and state changes made for cloning are bracketed between SaveStateToHolder
	/// and RestoreToPreviousState on the source avatar. A null avatar leaves the slot untouched.
	/// </summary>
	private void DisplayAvatar(int posX, Transform _RankPos, Avatar _avatar, int index)
    {
        if(_avatar != null)
		{
			_avatar.SaveStateToHolder();
			Vector3 avatarPosition = Vector3.zero;
			avatarPosition.z = -50; 
			avatarPosition.y = 140; 
			avatarPosition.x = posX;
			
	        // The layer is switched before Instantiate so that the clone inherits the NGUI layer.
	        _avatar.ChangeAvatarLayer(_avatar.GetAvatarGameObject().transform,LayerMask.NameToLayer("NGUI"));
	        _avatar.SetState(E_AVATAR_STATES.STATE_INACTIVE);
			GameObject newObj = Instantiate(_avatar.GetAvatarGameObject()) as GameObject;
			newObj.name = "AvatarImage";
			newObj.SetActive(true);
			
			// Overlay children carried over from the world avatar are stripped from the clone;
			// Destroy takes effect at the end of the frame.
			Transform questGO = newObj.transform.FindChild("QuickTaskLoader");
			Transform notificationGO = newObj.transform.FindChild("NotificationIcon");

			if(questGO != null)
			{
				Destroy(questGO.gameObject);	
			}
			if(notificationGO != null)
			{
				Destroy(notificationGO.gameObject);	
			}
	        // The clone's collider is removed; slot clicks are handled by OnClickOfficerN through
	        // the code label instead.
	        Destroy(newObj.collider);
	        newObj.transform.parent = _RankPos;
	        newObj.transform.localPosition = avatarPosition;
	        newObj.transform.localScale = new Vector3(4,4,4);
			// index is appended after a literal 0 to form names like AvatarTopShape_01, so it must
			// be a single digit; callers pass 1 to 8.
			string avatarFath = "CenterPannel/BoxBottomPanel/AvatarTopShape_0"+index+"/Text";
			transform.FindChild(avatarFath).GetComponent<UILabel>().text = Avatar.trimOfficerName(_avatar.GetOfficerInfo().label); 
			
			if(_avatar.m_ptrOfficerHealtimer != null)
			{
				string fath = "CenterPannel/BoxTopPanel/FrameTopShape_0"+index+"/Text";
				transform.FindChild(fath).GetComponent<UILabel>().text =_avatar.m_ptrOfficerHealtimer.GetFormattedTimeRemaining().formattedTime;
			}
			string fathShine = "CenterPannel/Avatars/Avatar_Shine_"+index;
			transform.FindChild(fathShine).gameObject.SetActive(true);
			// The code written here is the key that OnClickOfficerN and Update use to find the
			// avatar again; RemoveOfficers resets it to empty to mark the slot as unused.
			string fathCode = "CenterPannel/Avatars/Officer"+index+"/Code";
			transform.FindChild(fathCode).GetComponent<UILabel>().text =_avatar.GetOfficerInfo().code;
			_avatar.RestoreToPreviousState();
        }
    }
	/// <summary>
	/// Blanks the name, timer and code labels of all eight slots, hides each slot's shine, and
	/// destroys every clone under avatarParent. Because Destroy is deferred, it is fine to call it
	/// while iterating the children.
	/// </summary>
	private void RemoveOfficers()
	{
		for (int i=1;i<=8;i++)
		{
			string fath = "CenterPannel/BoxBottomPanel/AvatarTopShape_0"+i+"/Text";
			transform.FindChild(fath).GetComponent<UILabel>().text= string.Empty; 

			string labelPath = "CenterPannel/BoxTopPanel/FrameTopShape_0"+i+"/Text";
			transform.FindChild(labelPath).GetComponent<UILabel>().text= string.Empty; 
			
			string fathCode = "CenterPannel/Avatars/Officer"+i+"/Code";
			transform.FindChild(fathCode).GetComponent<UILabel>().text= string.Empty;
			
			string fathShine = "CenterPannel/Avatars/Avatar_Shine_"+i;
			transform.FindChild(fathShine).gameObject.SetActive(false);
		}
		foreach (Transform gameobject in avatarParent)
		{
			Destroy(gameobject.gameObject);
		}
	}
	
	/// <summary>
	/// Redraws the slots for a zero-based page; loop_count is the last 1-based list entry to show.
	/// For example, with 19 officers on page 1, 19 &gt; 16, so entries 9 to 16 fill slots 1 to 8
	/// and next stays on. On page 2, entries 17 to 19 fill slots 1 to 3 and next hides.
	/// </summary>
	void ChangeOfficers(int page)
	{
		RemoveOfficers();
		int loop_count = 0;
		int count = lst_SickOfficers.Count;
		loop_count = count;
		if(count > ((page +1)*8))
		{
			loop_count=(page+1)*8;
			nextButton.SetActive(true);
			nextButton.GetComponent<UIButton>().enabled = true;
		}
		else
		{
			nextButton.SetActive(false);
			nextButton.GetComponent<UIButton>().enabled = false;
		}
		
		// Prev is hidden only on page 0 and shown on every later page.
		if(page == 0)
		{
			prevButton.SetActive(false);
			prevButton.GetComponent<UIButton>().enabled = false;
		}
		else
		{
			prevButton.SetActive(true);
			prevButton.GetComponent<UIButton>().enabled = true;
		}
		for (int i=8*(page)+1;i<=loop_count;i++)
		{
			Avatar avatar= lst_SickOfficers[i-1];
			int index = i-(page*8);
			DisplayAvatar(-725+(index*168),avatarParent,avatar,index);
		}
	}
	public void OnClickSickCrewLeft()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKCREWPANEL_CLICKLEFT);
	}
	public void OnClickSickCrewRight()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKCREWPANEL_CLICKRIGHT);
	}
	/// <summary>
	/// Opens the speed-up popup with id 12 and the instant-heal dilithium count that UIController
	/// reports; tile and roomId are passed as null.
	/// </summary>
	public void OnClickInstantHeal()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_Healing,1f,false,1,-1 );
		Hashtable values = new Hashtable();
		values.Add("tile",null);
		values.Add("roomId",null);
		values.Add("dil",UIController.GetSharedInstance().GetDilithiumCntforInstantHeal());
		values.Add("id",12);

		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, values);
	}
	/// <summary>
	/// The payload carries the avatar currently selected in SickCrewManager and the healing-time
	/// constant converted to float.
	/// </summary>
	public void OnClickIndividualCrewHeal()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_Healing,1f,false,1,-1 );
		Hashtable values = new Hashtable();
		values.Add("Avatar", SickCrewManager.GetSharedInstance().GetSelectedAvatar());
		values.Add("Duration",(float)Const.g_SCrewHealing_Time);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALHEAL, values);
		
	}
	public void OnClickExit()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKCREWPANEL_CLICKEXIT);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Button_Prompt,1f,false,1,-1 );
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_Officer_Options_Window_Open,1f,false,1,-1 );
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_HUD_Button_Open,1f,false,1,-1 );
		
	}
	/// <summary>
	/// Each time the panel is enabled, OnClickExit is registered with UIController by method name
	/// as the device back-button handler.
	/// </summary>
	void OnEnable()//For Device backButton
	{
		   EventDelegate gb = new EventDelegate(this, "OnClickExit");
		  UIController.GetSharedInstance().AddDeviceBackbuttondelegate(gb);
	}
	/// <summary>
	/// pageNumber has no bounds check of its own. ChangeOfficers hides next on the last page and
	/// prev on page 0, which keeps clicks within the list.
	/// </summary>
	public void OnClickNext()
	{
		pageNumber ++;
		ChangeOfficers(pageNumber);
	}
	public void OnClickPrev()
	{
		pageNumber --;
		ChangeOfficers(pageNumber);
	}
	/// <summary>
	/// Reads the total back from the dilithium label; splitting at the space keeps the leading
	/// number, so "35 DILITHIUM" gives 35. Dilithium usage must be allowed and the player's balance
	/// must cover the amount; otherwise a popup shows and nothing is spent.
	/// </summary>
	public void OnClickInstantHealOfficers()
	{
		string dilithium = DilithiumPannel.transform.FindChild("Text_Dilithium").GetComponent<UILabel>().text;
		string[] dilithiumValue = dilithium.Split(" "[0]);
		int dilithiumToSpend = int.Parse(dilithiumValue[0]);
		if(!UIController.GetSharedInstance().isDilithiumUsageOn)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}
		if(dilithiumToSpend > HUDdisplay.g_iDilithium)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups (
				(int) GlobalConstants.ESHOWOKPOPUP.INSUFFICIENT_DILITHIUM_POPUP, 
				(int) GlobalConstants.EENSUREOKPOPUP.HEALING_OFFICERS);
			return;
		}
		Hashtable values = new Hashtable();
		values.Add("tile",null);
		values.Add("roomId",null);
		// The amount is passed as the split string token, not the parsed int, under popup id 13.
		values.Add("dil",dilithiumValue[0]);
		values.Add("id",13);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, values);
		
		
	}
	/// <summary>
	/// After a single heal, the whole panel is rebuilt from a fresh sick list.
	/// </summary>
	public void HealOfficer()
	{
		ShowSickOfficerAvatars();	
	}
	/// <summary>
	/// Charges the displayed total in the fifth amount slot of HUDdisplay.ChangeCostValues, then
	/// drains the list from the front. For each officer it logs analytics, completes the heal timer
	/// if one exists, and marks the officer as not sick.
	/// </summary>
	public void HealAllOfficers()
	{
		// Clearing the slots does not touch the dilithium label, so the total can still be read
		// from it afterwards.
		RemoveOfficers();
		string dilithium = DilithiumPannel.transform.FindChild("Text_Dilithium").GetComponent<UILabel>().text;
		string[] dilithiumValue = dilithium.Split(" "[0]);
		HUDdisplay.ChangeCostValues(false,0,0,0,int.Parse(dilithiumValue[0]),0,0);
		// Nothing in this loop removes entries directly, so it ends only when the calls inside
		// shrink lst_SickOfficers to zero.
		while(lst_SickOfficers.Count > 0)
		{
			Debug.Log("In while loop 34");
			if(lst_SickOfficers[0].m_ptrOfficerHealtimer != null)
			{
				Hashtable KeyValuesForAnalytics=new Hashtable();
				KeyValuesForAnalytics.Add("Officer_code",lst_SickOfficers[0].GetOfficerInfo().code);
				KeyValuesForAnalytics.Add("Officer_name",lst_SickOfficers[0].GetOfficerInfo().label);
				KeyValuesForAnalytics.Add("Officer_type",lst_SickOfficers[0].GetOfficerInfo().officerClass.ToString());
				KeyValuesForAnalytics.Add("Dilithiumcost",dilithiumValue[0]);
				KeyValuesForAnalytics.Add("Current_level",HUDdisplay.g_icurrentLevel.ToString());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Officer_Heal_Speed_Up",KeyValuesForAnalytics);
				lst_SickOfficers[0].m_ptrOfficerHealtimer.SetRemainingTimetoCurrent(null);
			}
			lst_SickOfficers[0].SetAvatarAsSick(false);
		}
	}
	/// <summary>
	/// Opens the speed-up popup with a fixed cost string of "1" and id 17.
	/// </summary>
	public void OnClickIndividualCrewHealSpeedUp()
	{
		Hashtable values = new Hashtable();
		values.Add("tile",null);
		values.Add("roomId",null);
		values.Add("dil","1");
		values.Add("id",17);
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, values);
	}
	/// <summary>
	/// OnClickActive, OnClickReserve, OnClickSick, OnClickRecruits and OnClickFederationExchange
	/// only fire navigation events; two of them also play the window-open sound.
	/// </summary>
	public void OnClickActive()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_Officer_Options_Window_Open,1f,false,1,-1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERSCLICK);
	}
	public void OnClickReserve()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERSRESERVE_CLICK);
	}
	public void OnClickSick()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICERS_CLICK);
	}
	public void OnClickRecruits()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_RECRUITSCREEN_ENABLE);
	}
	public void OnClickFederationExchange()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS .ID_Officer_Options_Window_Open,1f,false,1,-1 );
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_STORE);
	}
	/// <summary>
	/// Each OnClickOfficerN reads slot N's code label. An empty label means the slot is unused, and
	/// a code that no longer resolves to an avatar does nothing. Otherwise the avatar is sent to
	/// the info-screen event under the key "avatar".
	/// </summary>
	public void OnClickOfficer1()
	{
		string code = "CenterPannel/Avatars/Officer1/Code";
		string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
		if(strCode.CompareTo(string.Empty) != 0)
		{
			Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
			if(_avatar != null)
			{
				Hashtable values = new Hashtable();
				values.Add("avatar",_avatar);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICER_INFO_SCREEN,values);
			}
		}
	}
	public void OnClickOfficer2()
	{
		string code = "CenterPannel/Avatars/Officer2/Code";
		string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
		if(strCode.CompareTo(string.Empty) != 0)
		{
			Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
			if(_avatar != null)
			{
				Hashtable values = new Hashtable();
				values.Add("avatar",_avatar);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICER_INFO_SCREEN,values);
			}
		}
	}
	public void OnClickOfficer3()
	{
		string code = "CenterPannel/Avatars/Officer3/Code";
		string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
		if(strCode.CompareTo(string.Empty) != 0)
		{
			Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
			if(_avatar != null)
			{
				Hashtable values = new Hashtable();
				values.Add("avatar",_avatar);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICER_INFO_SCREEN,values);
			}
		}
	}
	public void OnClickOfficer4()
	{
		string code = "CenterPannel/Avatars/Officer4/Code";
		string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
		if(strCode.CompareTo(string.Empty) != 0)
		{
			Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
			if(_avatar != null)
			{
				Hashtable values = new Hashtable();
				values.Add("avatar",_avatar);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICER_INFO_SCREEN,values);
			}
		}
	}
	public void OnClickOfficer5()
	{
		string code = "CenterPannel/Avatars/Officer5/Code";
		string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
		if(strCode.CompareTo(string.Empty) != 0)
		{
			Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
			if(_avatar != null)
			{
				Hashtable values = new Hashtable();
				values.Add("avatar",_avatar);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICER_INFO_SCREEN,values);
			}
		}
	}
	public void OnClickOfficer6()
	{
		string code = "CenterPannel/Avatars/Officer6/Code";
		string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
		if(strCode.CompareTo(string.Empty) != 0)
		{
			Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
			if(_avatar != null)
			{
				Hashtable values = new Hashtable();
				values.Add("avatar",_avatar);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICER_INFO_SCREEN,values);
			}
		}
	}
	public void OnClickOfficer7()
	{
		string code = "CenterPannel/Avatars/Officer7/Code";
		string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
		if(strCode.CompareTo(string.Empty) != 0)
		{
			Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
			if(_avatar != null)
			{
				Hashtable values = new Hashtable();
				values.Add("avatar",_avatar);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICER_INFO_SCREEN,values);
			}
		}
	}
	public void OnClickOfficer8()
	{
		string code = "CenterPannel/Avatars/Officer8/Code";
		string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
		if(strCode.CompareTo(string.Empty) != 0)
		{
			Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
			if(_avatar != null)
			{
				Hashtable values = new Hashtable();
				values.Add("avatar",_avatar);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKOFFICER_INFO_SCREEN,values);
			}
		}
	}
	/// <summary>
	/// Runs every frame but acts only while the UI is in the sick-officers state. It refreshes the
	/// timer text of each filled slot and recomputes the cost from the whole list, so the shown
	/// price drops as timers run down. It needs lst_SickOfficers and DilithiumPannel, which
	/// ShowSickOfficerAvatars sets.
	/// </summary>
	public void Update()
	{
		if(UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.SickOfficersScreen)
		{
			for (int i=1;i<=8;i++)
	        {
				string code = "CenterPannel/Avatars/Officer"+i+"/Code";
				string strCode= transform.FindChild(code).GetComponent<UILabel>().text;
				if(strCode.CompareTo(string.Empty) != 0)
				{
					Avatar _avatar = Avatar.GetAvatarByOfficerCode(strCode);
					if(_avatar != null && _avatar.m_ptrOfficerHealtimer != null)
					{
						string fath = "CenterPannel/BoxTopPanel/FrameTopShape_0"+i+"/Text";
						transform.FindChild(fath).GetComponent<UILabel>().text =_avatar.m_ptrOfficerHealtimer.GetFormattedTimeRemaining().formattedTime;
					}
				}
			}
			int icount = 0;
			for(int i=0;i<lst_SickOfficers.Count;i++)
			{
				Avatar avatar = lst_SickOfficers[i];
				if(avatar != null && avatar.m_ptrOfficerHealtimer != null)
				{
					int dilithiumtime= RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)avatar.m_ptrOfficerHealtimer.GetTimeRemaining(),Const.k_Dilithium_Type.kInjuredOfficer);
					icount += dilithiumtime;
				}
			}
			// Keeps the number-space-word form that OnClickInstantHealOfficers and HealAllOfficers
			// parse.
			DilithiumPannel.transform.FindChild("Text_Dilithium").GetComponent<UILabel>().text = icount.ToString() + " DILITHIUM";
		}
	}
}
