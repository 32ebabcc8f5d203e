/*
 * Builds the popups for expanding the buildable area and for repairing a room, in one part of the
 * PopUp class. CreatePopup picks one of three variants: locked by player level, insufficient
 * resources, or confirmation. CreateRepairConfirmationPopup picks between insufficient resources
 * and confirmation. Each variant loads a prefab from a bundle into m_ptrPopupdisplay, parents it
 * under m_ptrPopupMenu, fills in labels, hides unused resource icons, and wires its buttons and
 * the device back button to PopUpAction handlers. The shortfall helpers at the end subtract the
 * HUDdisplay counters from the MapExpansions current cost and clamp the result at zero.
 */
using UnityEngine;

public partial class PopUp : IEventListener 
{
	//this function creates the expansion popup: locked level, insufficient resources or expansion confirmation.
	public void CreatePopup(int currentExpLevel,int nextUnlockLevel) 
	{
		// The flag is raised before any branch runs, so it is true whichever variant is built;
		// m_ptrPopupdisplay is overwritten with the new instance in every branch.
		g_PopupExists = true;
		// Only the expansion popup plays this confirm sound; the repair popup below plays none.
		SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1 );
		// The level gate is tested before resources, so a locked expansion shows the level message
		// even when resources are also short. For example, with HUD level 5 and nextUnlockLevel 7
		// this branch runs, and CheckResources is never called.
		if(HUDdisplay.GetCurrentLevel() < nextUnlockLevel)
		{

			// Only this locked variant uses PopupType1; every other variant in this file loads
			// PopupTypeExpansion.
			m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/PopupType1");
			// Scale and position are set after parenting so that they are applied relative to the
			// popup menu.
			m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
			// On a 4:3 camera this replaces the scale set on the line above.
			if(checkIfCameraAspectRation4By3())m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
			m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;

			// The locked popup shows no costs, so the reach-level text is cleared and the cost
			// label and all three resource icons, with their number labels, are switched off.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Reachlevel").gameObject.GetComponent<UILabel> ().text = "";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_Cost").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_reserch/lbl_Research").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Commd/lbl_Commd").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_power/lbl_Power").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Commd").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_power").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_reserch").gameObject.SetActive (false);

			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").gameObject.GetComponent<UILabel> ().text = "You have to reach Level "+nextUnlockLevel+" to Unlock.";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Expansionlvl").gameObject.GetComponent<UILabel> ().text =""+currentExpLevel;
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Expansionlvl").gameObject.SetActive(false);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.GetComponent<UILabel> ().text = "Your current Expansion Level is "+currentExpLevel+".";
			// Every variant in this file gives the background collider the same 1700 by 1500 size.
			m_ptrPopupdisplay.transform.FindChild("BG").gameObject.GetComponent<BoxCollider>().size = new Vector3(1700f,1500f,0);

			//adding the delegates
			EventDelegate extendOKDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(),"OnClickPopUpOK");
			// The same delegate goes to both the OK button and the device back button, so pressing
			// back runs OnClickPopUpOK just as OK does.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").gameObject.GetComponent<UIButton>().onClick.Add(extendOKDelegate);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(extendOKDelegate);
		}
		else if(!CheckResources())
		{			
			//POPUP 4-> Insufficient resources
			m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/PopupTypeExpansion");
			m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
		
			if(checkIfCameraAspectRation4By3())m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD; // For ipad resolution
			m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
			
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").gameObject.GetComponent<UILabel> ().text = "INSUFFICIENT RESOURCES!";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").gameObject.GetComponent<UILabel> ().text = "You don't have enough resources to Expand the Buildable Area!";
			// lbl_currentLevel is moved to EXPANDPOPUP_POSITION in both PopupTypeExpansion
			// variants of CreatePopup.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").localPosition = Const.EXPANDPOPUP_POSITION ;
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.GetComponent<UILabel> ().text = "Your current Expansion Level is "+currentExpLevel+".";

			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Reachlevel").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Expansionlvl").gameObject.SetActive (false);
			// The cost header is switched on explicitly because the locked variant turns the same
			// label off.
			m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/lbl_Cost").gameObject.SetActive(true);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_Cost").gameObject.GetComponent<UILabel> ().text = "ADDITIONAL RESOURCE NEEDED:";
			
			// Each resource icon is shown only when that resource is short. When research is short
			// but command is not, the research icon is moved to x = 0. For example, with research
			// short by 200 and enough command, it sits alone at (0,-340,0).
			if(AdditionalResearchRequired()>0)
			{
				// The Additional*Required helpers are called again each time they are needed; each
				// call reads the current cost and the HUD counter afresh.
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch/lbl_Research").gameObject.GetComponent<UILabel> ().text = ""+AdditionalResearchRequired();
				if(AdditionalCommandRequired()==0){
					m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").localPosition=new Vector3(0,-340,0);
				}
			}
			else 
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_reserch").gameObject.SetActive (false);
			}
			if(AdditionalCommandRequired()>0)
			{
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_Commd/lbl_Commd").gameObject.GetComponent<UILabel> ().text = ""+AdditionalCommandRequired();
			}
			else 
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Commd").gameObject.SetActive (false);
			}
			// Power placement depends on how many of research and command are showing. With
			// exactly one, power moves to (150,-315,0); with neither, it is centred at (0,-315,0);
			// with both, it keeps its prefab position. For example, power short by 50, research
			// short by 100 and enough command takes the first case.
			if(AdditionalPowerRequired()>0)
			{
				 m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power/lbl_Power").gameObject.GetComponent<UILabel> ().text = ""+AdditionalPowerRequired();
				if((AdditionalCommandRequired()==0 && AdditionalResearchRequired()>0)||(AdditionalCommandRequired()>0 && AdditionalResearchRequired()==0))
				{
					m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power").localPosition=new Vector3(150,-315,0);
				}
				else if(AdditionalCommandRequired()==0 && AdditionalResearchRequired()==0){
					m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power").localPosition=new Vector3(0,-315,0);
				}
			}
			else 
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_power").gameObject.SetActive (false);
			}
			// A dilithium shortfall overrides the icons above. The dilithium icon is shown and the
			// command, research and power icons are hidden even if they were short. For example,
			// being short by 3 dilithium and 100 research shows only the dilithium amount.
			if(AdditionalDilithiumRequired()>0)
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Dilithium").gameObject.SetActive (true);
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_Dilithium/lbl_Dilithium").gameObject.GetComponent<UILabel> ().text = ""+AdditionalDilithiumRequired();
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Commd").gameObject.SetActive (false);
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_reserch").gameObject.SetActive (false);
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power").gameObject.SetActive (false);
			}
			m_ptrPopupdisplay.transform.FindChild("BG").gameObject.GetComponent<BoxCollider>().size = new Vector3(1700f,1500f,0);
			//adding the delegates
			EventDelegate extendOKDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(),"OnClickPopUpOK");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").gameObject.GetComponent<UIButton>().onClick.Add(extendOKDelegate);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(extendOKDelegate);
		}
		else
		{//POPUP 2-> CONFIRM EXPAND
			// Both confirmation variants use POPUP2_POSITION, while the two non-confirming
			// expansion variants above use POPUP1_POSITION.
			m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/PopupTypeExpansion");
			m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
			
			
			if(checkIfCameraAspectRation4By3())m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD; //For ipad resolution
			m_ptrPopupdisplay.transform.localPosition = Const.POPUP2_POSITION;
			
			
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").gameObject.GetComponent<UILabel> ().text = "EXPANSION CONFIRMATION";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").gameObject.GetComponent<UILabel> ().text = "Do you want to spend the following resources to expand the buildable area?";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").localPosition = Const.EXPANDPOPUP_POSITION ;
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.GetComponent<UILabel> ().text = "Your current Expansion Level is "+currentExpLevel+".";
			
			// Only the confirmation variants move lbl_toReachLevel, to EXPANDPOPUP_POSITIONONE.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").localPosition = Const.EXPANDPOPUP_POSITIONONE ;     
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Reachlevel").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Expansionlvl").gameObject.SetActive (false);
			// The cost header is shown without setting its text here, so it keeps the text the
			// prefab gives it.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_Cost").gameObject.SetActive (true);
			
			// A cost with badges shows only the dilithium icon and its amount. Otherwise the
			// dilithium icon is hidden and all three amounts are written, including any that are
			// zero, since none of those icons are hidden in that case.
			if(MapExpansions.GetSharedInstance().GetCurrentCost().badges>0)
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Dilithium").gameObject.SetActive (true);
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_Dilithium/lbl_Dilithium").gameObject.GetComponent<UILabel> ().text = ""+MapExpansions.GetSharedInstance().GetCurrentCost().badges;
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Commd").gameObject.SetActive (false);
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_reserch").gameObject.SetActive (false);
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power").gameObject.SetActive (false);
			}
			else 
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Dilithium").gameObject.SetActive (false);
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch/lbl_Research").gameObject.GetComponent<UILabel> ().text = ""+MapExpansions.GetSharedInstance().GetCurrentCost().research;
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_Commd/lbl_Commd").gameObject.GetComponent<UILabel> ().text = ""+MapExpansions.GetSharedInstance().GetCurrentCost().command;
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power/lbl_Power").gameObject.GetComponent<UILabel> ().text = ""+MapExpansions.GetSharedInstance().GetCurrentCost().power;
			}
			
			
			
			m_ptrPopupdisplay.transform.FindChild("BG").gameObject.GetComponent<BoxCollider>().size = new Vector3(1700f,1500f,0);
			//adding the delegates
			EventDelegate extendOKDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(),"OnClickExpandYes");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").gameObject.GetComponent<UIButton>().onClick.Add(extendOKDelegate);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").transform.FindChild("lbl_OK").GetComponent<UILabel>().text = "YES";
			
			EventDelegate cancel = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(),"OnClickExpandNo");
			// Btn_Empty is used only in the confirmation variants; in those variants its label is
			// relabelled NO next to the YES button.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").gameObject.GetComponent<UIButton>().onClick.Add(cancel);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").transform.FindChild("lbl_OK").GetComponent<UILabel>().text = "NO";
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancel);
			
		}
		
	}
    
    //this function creates the repair popup: insufficient resources or repair confirmation.
	public void CreateRepairConfirmationPopup(Cost costvalues) 
	{
		// The affordability test passes command, research and power from the cost and 0 as the
		// fourth value. A repair cost is therefore checked against these three resources only, and
		// no sound is played here.
		g_PopupExists = true;
		if(!HUDdisplay.CheckCostValuesFor3Resources(costvalues.command,costvalues.research,costvalues.power,0))
		{			
			//POPUP4 -> Insufficient resources
			m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/PopupTypeExpansion");
			m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
			
			if(checkIfCameraAspectRation4By3())m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD; // For ipad resolution
			// Unlike the expansion insufficient variant, this one is placed at POPUP2_POSITION.
			m_ptrPopupdisplay.transform.localPosition = Const.POPUP2_POSITION;
			
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").gameObject.GetComponent<UILabel> ().text = "INSUFFICIENT RESOURCES!";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").gameObject.GetComponent<UILabel> ().text = "You don't have enough resources to repair room!";
			
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Reachlevel").gameObject.SetActive (false);
			// Repair has no expansion level to report, so the current-level line is emptied.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.GetComponent<UILabel> ().text = ""; 
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Expansionlvl").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_Cost").gameObject.SetActive(true);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_Cost").gameObject.GetComponent<UILabel> ().text = "ADDITIONAL RESOURCE NEEDED:";
			
			// Shortfalls are computed locally from costvalues instead of through the MapExpansions
			// helpers, because the repair cost is passed in. Each one stays 0 unless the cost is
			// positive and larger than the HUD counter. For example, a command cost of 300 with
			// 120 held gives reqComd 180, while a research cost of 50 with 80 held leaves reqRes
			// 0.
			int reqComd = 0;
			int reqRes = 0;
			int reqPow = 0;
			if(costvalues.command>0 && (costvalues.command>HUDdisplay.g_iCommand))
			{
				reqComd = costvalues.command - HUDdisplay.g_iCommand;
			}
			if(costvalues.research>0 && (costvalues.research>HUDdisplay.g_iResearch))
			{
				reqRes = costvalues.research - HUDdisplay.g_iResearch;
			}
			if(costvalues.power>0 && (costvalues.power>HUDdisplay.g_iPower))
			{
				reqPow = costvalues.power - HUDdisplay.g_iPower;
			}
			
			if(reqRes>0)
			{
				// The label recomputes the difference instead of reusing reqRes. The value is the
				// same, because this branch runs only when reqRes is positive.
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch/lbl_Research").gameObject.GetComponent<UILabel> ().text = ""+(costvalues.research - HUDdisplay.g_iResearch);
				// The research icon is centred at x = 0 when command is not short, using the same
				// rule as the expansion popup.
				if(reqComd==0){
					m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch").localPosition=new Vector3(0,-340,0);
				}
			}
			else 
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_reserch").gameObject.SetActive (false);
			}
			if(reqComd>0)
			{			
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_Commd/lbl_Commd").gameObject.GetComponent<UILabel> ().text = ""+(costvalues.command - HUDdisplay.g_iCommand);
				
			}
			else 
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_Commd").gameObject.SetActive (false);
			}
			if(reqPow>0)
			{
				m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power/lbl_Power").gameObject.GetComponent<UILabel> ().text = ""+(costvalues.power - HUDdisplay.g_iPower);
				// Power placement follows the same rules as the expansion popup: (150,-315,0) when
				// exactly one of research and command is short, (0,-315,0) when neither is, and
				// the prefab position when both are.
				if((reqComd==0 && reqRes>0)||(reqComd>0 && reqRes==0)){
					
					m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power").localPosition=new Vector3(150,-315,0);
				}else if(reqComd==0 && reqRes==0){
					m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power").localPosition=new Vector3(0,-315,0);
				}
			}
			else 
			{
				m_ptrPopupdisplay.transform.FindChild ("InsufficientFund_Center/lbl_Expansion/tex_power").gameObject.SetActive (false);
			}
			m_ptrPopupdisplay.transform.FindChild("BG").gameObject.GetComponent<BoxCollider>().size = new Vector3(1700f,1500f,0);
			//adding the delegates
			EventDelegate extendOKDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(),"OnClickPopUpOK");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").gameObject.GetComponent<UIButton>().onClick.Add(extendOKDelegate);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(extendOKDelegate);
		}
		else
		{//POPUP 3-> CONFIRM REPAIR
			// This branch is reached when the HUD check reports that the repair can be paid.
			m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null,"UI/Prefabs/PopUps/PopupTypeExpansion");
			m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
			m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
			
			
			if(checkIfCameraAspectRation4By3())m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD; //For ipad resolution
			m_ptrPopupdisplay.transform.localPosition = Const.POPUP2_POSITION;
			
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").gameObject.GetComponent<UILabel> ().text ="REPAIR CONFIRMATION";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").gameObject.GetComponent<UILabel> ().text = "Do you want to spend the following resources to repair the room?";
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").localPosition = Const.EXPANDPOPUP_POSITION ;
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.GetComponent<UILabel> ().text = "";
			
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").localPosition = Const.EXPANDPOPUP_POSITIONONE ;     
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Reachlevel").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/Expansionlvl").gameObject.SetActive (false);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_Cost").gameObject.SetActive (true);
			
			// The full repair amounts are written for all three resources, zeros included, because
			// none of the icons are hidden in this variant.
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_reserch/lbl_Research").gameObject.GetComponent<UILabel> ().text = ""+costvalues.research;
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_Commd/lbl_Commd").gameObject.GetComponent<UILabel> ().text = ""+costvalues.command;
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/tex_power/lbl_Power").gameObject.GetComponent<UILabel> ().text = ""+costvalues.power;
			
			
			
			m_ptrPopupdisplay.transform.FindChild("BG").gameObject.GetComponent<BoxCollider>().size = new Vector3(1700f,1500f,0);
			//adding the delegates
			EventDelegate extendOKDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(),"OnClickRepairInitate");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").gameObject.GetComponent<UIButton>().onClick.Add(extendOKDelegate);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").transform.FindChild("lbl_OK").GetComponent<UILabel>().text = "YES";
			
			EventDelegate cancel = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(),"OnClickExpandNo");
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").gameObject.GetComponent<UIButton>().onClick.Add(cancel);
			m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").transform.FindChild("lbl_OK").GetComponent<UILabel>().text = "NO";
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancel);
		}
		
	}

    //this function checks for the cost required if user has enough or it returns false
	public bool CheckResources()
	{


		// Starts as true and is cleared by any resource whose HUD counter is below the current
		// expansion cost. An exact match passes because the tests use <. For example, 500 research
		// held against a cost of 500 still counts as enough.
		bool EnoughResource = true;

		// GetCurrentCost is called once for each of the four fields instead of being stored once.
		int req_research = MapExpansions.GetSharedInstance ().GetCurrentCost ().research;
		int req_power = MapExpansions.GetSharedInstance ().GetCurrentCost ().power;
		int req_command = MapExpansions.GetSharedInstance ().GetCurrentCost ().command;
		int req_badges =MapExpansions.GetSharedInstance().GetCurrentCost().badges;



		int init_research = HUDdisplay.g_iResearch;
		int init_power = HUDdisplay.g_iPower;
		int init_command = HUDdisplay.g_iCommand;
		// The cost's badges field is compared against the HUD dilithium counter, as in
		// AdditionalDilithiumRequired.
		int init_badges = HUDdisplay.g_iDilithium;

		if(init_research< req_research)
		     EnoughResource = false;
		if(init_power < req_power)
		     EnoughResource = false;
		if(init_command < req_command)
		     EnoughResource = false;
		// The result is false when any one of the four tests fails. CreatePopup uses it to choose
		// between the insufficient-resources and confirmation variants.
		if(init_badges < req_badges)
			 EnoughResource = false;

		return EnoughResource;


	}


    //this function returns the additional resources required for the expansion, or 0 if there are enough.
	public int AdditionalResearchRequired()

	{
		// Subtracts the research held from the research cost and clamps a negative result to 0.
		// For example, a cost of 500 with 320 held returns 180, while 600 held gives -100, which
		// is returned as 0. A positive result therefore means the research test in CheckResources
		// fails.
		int result;
		int reqd_resource = MapExpansions.GetSharedInstance ().GetCurrentCost ().research;
		int current_Value = HUDdisplay.g_iResearch;
		int additional_Res_Reqd = reqd_resource - current_Value;
		
		result= additional_Res_Reqd;
		if(result<0){
			result = 0;
		}

		return result;
		
	}
	/// <summary>
	/// Same subtraction and zero clamp as AdditionalResearchRequired, using the power cost and
	/// HUDdisplay.g_iPower.
	/// </summary>
	public int AdditionalPowerRequired()
	{
		int result;
		int reqd_resource = MapExpansions.GetSharedInstance ().GetCurrentCost ().power;
		int current_Value = HUDdisplay.g_iPower;
		int additional_Res_Reqd = reqd_resource - current_Value;
		
		result= additional_Res_Reqd;
		if(result<0){
			result = 0;
		}
		
		return result;
	}
	/// <summary>
	/// Same pattern for command, using HUDdisplay.g_iCommand. CreatePopup also uses its zero or
	/// positive result to position the research and power icons.
	/// </summary>
	public int AdditionalCommandRequired()
	{
		int result;
		int reqd_resource = MapExpansions.GetSharedInstance ().GetCurrentCost ().command;
		int current_Value = HUDdisplay.g_iCommand;
		int additional_Res_Reqd = reqd_resource - current_Value;
		
		result= additional_Res_Reqd;
		if(result<0){
			result = 0;
		}
		
		return result;
	}
    /// <summary>
    /// Same pattern, using the cost's badges field against HUDdisplay.g_iDilithium. A positive
    /// result makes CreatePopup show only the dilithium icon.
    /// </summary>
    public int AdditionalDilithiumRequired()
    {
        int result;
        int reqd_resource = MapExpansions.GetSharedInstance().GetCurrentCost().badges;
        int current_Value = HUDdisplay.g_iDilithium;
        int additional_Res_Reqd = reqd_resource - current_Value;

        result = additional_Res_Reqd;
        if (result < 0)
        {
            result = 0;
        }

        return result;
    }

}
