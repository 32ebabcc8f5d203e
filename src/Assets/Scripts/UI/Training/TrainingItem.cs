/*
 * Builds a training card inside a panel's draggable area and, as a single shared event listener,
 * updates that same panel when an officer or a training is clicked. The click handlers fill the
 * officer's rank, name and gender, the cost row, the training time, and either the train button or
 * a status message. createTrainingPopUp must run before either event arrives, because it stores
 * the panel root that every handler and helper looks up labels under. The constructor subscribes
 * to both click events, so the first SharedInstance call starts listening, and OnDestroy removes
 * the subscriptions.
 */
using UnityEngine;
using System.Collections;

public class TrainingItem : IEventListener
{
	/// <summary>
	/// Created lazily by SharedInstance; every later call returns the same object, so all callers
	/// share the panel fields below.
	/// </summary>
	static TrainingItem 		m_instance;
	/// <summary>
	/// Draggable panel under Center_Pannel that each new card is parented to.
	/// </summary>
	GameObject 				m_ptrdraggable;
    /// <summary>
    /// Each createTrainingPopUp call overwrites this, so only the newest card stays referenced.
    /// </summary>
    GameObject                  infoItem;
    /// <summary>
    /// Panel root set by createTrainingPopUp; while it is null, the handlers and helpers throw a
    /// NullReferenceException on their first lookup.
    /// </summary>
    GameObject                  panelDisplay;
    /// <summary>
    /// Subscribing here means any instance made with new, not just the shared one, also receives
    /// both click events.
    /// </summary>
    public TrainingItem()
	{
		RegisterEvents ();
	}
	public static TrainingItem SharedInstance()
	{
		if(m_instance == null)
		{
			m_instance = new TrainingItem();
		}
		return m_instance;
	}
	/// <summary>
	/// Clones the prefab and names the clone by training code. It parents the clone under the
	/// draggable panel at pos and copies the label, description and code into its labels.
	/// </summary>
	public void createTrainingPopUp(GameObject objparent,Vector3 pos,OfficerTrainingInfo trainingInfo,Object _trainingItemObj)
	{
        panelDisplay = objparent;
        m_ptrdraggable = objparent.transform.FindChild ("Center_Pannel/DraggablePanel").gameObject;

        // The as cast gives null if the prefab is not a GameObject, and the next line then throws.
        infoItem = Object.Instantiate (_trainingItemObj) as  GameObject;
        infoItem.name = trainingInfo.code;
        infoItem.transform.parent = m_ptrdraggable.transform;
		// Default card scale, replaced on the iPad path below.
		infoItem.transform.localScale = new Vector3 (0.85f, 0.85f, 0.85f);
		infoItem.transform.localPosition = pos;
        infoItem.transform.FindChild("Text_CombatTraining").GetComponent<UILabel>().text = trainingInfo.label;
        infoItem.transform.FindChild("TextforCombat").GetComponent<UILabel>().text = trainingInfo.description;
        infoItem.transform.FindChild("TextforCombat").GetComponent<UILabel>().fontSize = 44;
        infoItem.transform.FindChild("code").GetComponent<UILabel>().text = trainingInfo.code;
        // The path ends at the inner label, and .parent gets back to the BottomPannel_dil group,
        // which is hidden until displayHudCostDetails shows it for a badge-only cost.
        panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_01/BottomPannel_dil/BottomPannel_dil").parent.gameObject.SetActive(false);        
        // On iPad the card is squashed to 0.65 in Y and its background stretched 1.2, so the
        // background ends at 0.65 × 1.2 = 0.78 of its unscaled height; otherwise the background
        // keeps scale one.
        if(ScreenResolution.g_bIsiPadResolution){
            infoItem.transform.localScale = new Vector3 (0.85f, 0.65f, 0.85f);
            infoItem.transform.FindChild ("Bg").transform.localScale = new Vector3 (1, 1.2f, 1);
        }
        else{
            infoItem.transform.FindChild ("Bg").transform.localScale = Vector3.one;
        }
    }
    public void RegisterEvents()
    {
        EventHandler.SharedInstance ().AddListener (EventId.EVENT_OFFICERTRAININGINFO_CLICK,this);
        EventHandler.SharedInstance ().AddListener (EventId.EVENT_TRAININGINFO_CLICK, this);
    }
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_OFFICERTRAININGINFO_CLICK, this);
        EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_TRAININGINFO_CLICK, this);
    }
    /// <summary>
    /// Data must be a Hashtable carrying the keys each case reads; any other object makes the cast
    /// throw.
    /// </summary>
    public void Event_Handler_Callback(EventId type,object data)
    {
        switch(type)
        {
           case EventId.EVENT_OFFICERTRAININGINFO_CLICK:
            {
                Hashtable hashTable=(Hashtable) data;
                string strOfficerId=hashTable["OfficerId"].ToString();
                // The as cast yields null for a value of another type, and the label updates below
                // would then throw.
                OfficerInfo officer=hashTable["OfficerInfo"] as OfficerInfo;
                panelDisplay.transform.FindChild("Center_Pannel/Text_Captain").GetComponent<UILabel>().text = officer.GetOfficerRankString();
                panelDisplay.transform.FindChild("Left_Pannel/Text_CharacterName").GetComponent<UILabel>().text=officer.label;
                panelDisplay.transform.FindChild("Center_Pannel/Text_HumanMale").GetComponent<UILabel>().text = officer.gender.ToString ();
            }
            break;
            case EventId.EVENT_TRAININGINFO_CLICK:
            {
                    Hashtable hashTable = (Hashtable)data;
            
                    string            trainingId = hashTable["TrainingId"].ToString();
                    // Looks up the training and its cost for the current HUD level, both keyed by
                    // the clicked training id.
                    OfficerTrainingInfo trainingInfo = UIController.GetSharedInstance().GetOfficerTrainingInfo(trainingId);
                    OfficerTrainingCost current     = RoomCostHelper.GetSharedInstance().GetTrainingInfoCost(trainingId, HUDdisplay.GetCurrentLevel());
                    // Clears blinking animations before the cost row is redrawn, since
                    // displayHudCostDetails may start new ones.
                    TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
                    displayHudCostDetails(current.cost, panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_01").transform);
                    // trainingtime holds seconds as text; int.Parse throws on non-numeric text,
                    // and 5400 shows as "TRAINS IN :01:30:00".
                    panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_03/Text_Trains In").GetComponent<UILabel>().text = "TRAINS IN :"+GetFormattedTimeRemaining(int.Parse(trainingInfo.trainingtime));
                    canTrainOrFullySkilled(trainingId);
                    
            }
            break;
        }
    }
   
    /// <summary>
    /// True only when command, power and research are all zero; badges are not checked.
    /// </summary>
    public bool ChecTrainingCostZero(OfficerTrainingCost current) 
	{  
		if (		(current.cost.command		== 0) 
			&&		(current.cost.power			== 0) 
			&&		(current.cost.research		== 0)) 
		{ 
			return  true;
		}
		return false;
	}
	/// <summary>
	/// Uses TotalHours so durations of a day or more do not wrap: 90061 seconds gives 25 hours, 1
	/// minute, 1 second, shown as "25:01:01".
	/// </summary>
	private string GetFormattedTimeRemaining(int seconds)
	{
		System.TimeSpan t = new System.TimeSpan(0,0,0,seconds);
		int hrs = (int) t.TotalHours;
        string time = string.Format("{0:D2}:{1:D2}:{2:D2}",  hrs, t.Minutes,  t.Seconds);
		return  time;
	}
	
	/// <summary>
	/// Chooses the officer, then shows "FULLY SKILLED" or the train controls depending on which
	/// stats the training raises and whether the officer already has 300 in them.
	/// </summary>
	private void canTrainOrFullySkilled(string trainingId)
	{
        string officerCode=string.Empty;
        OfficerInfo targetOfficer = null;
        // With a scroll-menu id, the officer is rebuilt from that id's entry in the session's
        // purchased-officer table; otherwise the panel's currently selected officer is used.
        if (OfficerScrollMenuAction.GetOfficerId () != null) 
		{
			officerCode = OfficerScrollMenuAction.GetOfficerId();
            Hashtable officerDetailsHashTable = SessionManager.SharedInstance().GetOfficerDetailsSession();
            Hashtable purchasedOfficersCodes = officerDetailsHashTable["PurchasedOfiicerCodes"] as Hashtable;
            targetOfficer = new OfficerInfo((Hashtable)purchasedOfficersCodes[officerCode]);
        }
		else
		{
			officerCode = OfficerPanelInfo.g_SelectedOfficer;
            targetOfficer = OfficerPanelInfo.officerInfo;
        }
        // Find returns null when no training has this code, and the next line then throws.
        OfficerTrainingInfo trainingInfo= UIController.GetSharedInstance().m_pszOfficerTrainingInfos.Find(x => x.code == trainingId);
        // Single-stat trainings need exactly one of the four stats above zero; for example, a
        // combat-only training with the officer's Combat at 300 shows "FULLY SKILLED".
        if (trainingInfo.diplomacy > 0 && trainingInfo.Combat == 0 && trainingInfo.science == 0 &&trainingInfo.engineering == 0)
        {   
             if(targetOfficer.Diplomacy >= 300)
            {
                enableSetActiveFullyUpgraded();
            }
            else{
                enableSetActiveTrainButton();
            }
        }
        else if (trainingInfo.diplomacy == 0 && trainingInfo.Combat > 0 && trainingInfo.science == 0 && trainingInfo.engineering == 0)
        {
             if(targetOfficer.Combat >= 300)
            {
                enableSetActiveFullyUpgraded();
            }
            else{
                enableSetActiveTrainButton();
            }
        }
        else if (trainingInfo.diplomacy == 0 && trainingInfo.Combat == 0 && trainingInfo.science > 0 && trainingInfo.engineering == 0)
        {
             if(targetOfficer.Science >= 300)
            {
                enableSetActiveFullyUpgraded();
            }
            else{
                enableSetActiveTrainButton();
            }
        }
		else if (trainingInfo.diplomacy == 0 && trainingInfo.Combat == 0 && trainingInfo.science == 0 && trainingInfo.engineering > 0)
        {
             if(targetOfficer.Engineering >= 300)
            {
                enableSetActiveFullyUpgraded();
            }
            else{
                enableSetActiveTrainButton();
            }
        }
		else if (trainingInfo.diplomacy > 0 && trainingInfo.Combat > 0 && trainingInfo.science > 0 && trainingInfo.engineering > 0)
		{
			if((targetOfficer.Diplomacy >= 300) && (targetOfficer.Combat >= 300) && (targetOfficer.Science >= 300) && (targetOfficer.Engineering >= 300))
			{
				enableSetActiveFullyUpgraded();
			}
			else
			{
				enableSetActiveTrainButton();
			}
		}
	}

	/// <summary>
	/// Hides the train panel (04) and shows the message panel (06) with "FULLY SKILLED".
	/// </summary>
	private void enableSetActiveFullyUpgraded(){
		panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_04").gameObject.SetActive (false);
		panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_06").gameObject.SetActive (true);
		panelDisplay.transform.FindChild ("Bottom_Pannel/BottomPannel_06/Text_NoStarfleet").GetComponent<UILabel>().text = "FULLY SKILLED";
	}
	/// <summary>
	/// The train panel is shown only when the academy search returns text equal to "TRAIN". Any
	/// other text is shown as the message in panel 06 instead.
	/// </summary>
	private void enableSetActiveTrainButton(){
		string txt = Map.GetSharedInstance().SearchforStarfleetAcademy();
		if (txt.CompareTo("TRAIN") == 0) {
			panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_04").gameObject.SetActive (true);
			panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_06").gameObject.SetActive (false);

		}else{
			panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_04").gameObject.SetActive (false);
			panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_06").gameObject.SetActive (true);
			panelDisplay.transform.FindChild ("Bottom_Pannel/BottomPannel_06/Text_NoStarfleet").GetComponent<UILabel>().text = txt;
		}
	}
    /// <summary>
    /// Removes both subscriptions; m_instance still holds this object afterwards.
    /// </summary>
    public void OnDestroy()
    {
        UnRegisterEvents();
    }
    /// <summary>
    /// Fills the cost row under _parentObject. The command, research and power groups are shown and
    /// dilithium is hidden. Each amount the player cannot afford (HUD value below cost) blinks;
    /// affordable amounts show plainly, and zero shows blank.
    /// </summary>
    public void displayHudCostDetails(Cost _cost, Transform _parentObject)
    {

        bool isDrillingChamber = false;

        // Badge-only cost example: command 0, research 0, power 0, badges 50 swaps the row to show
        // only the dilithium group.
        if (_cost.command == 0 && _cost.research == 0 && _cost.power == 0 && _cost.badges != 0)
        {
            isDrillingChamber = true;

        }


        Transform commandObject = _parentObject.FindChild("BottomPannel_01a");
        commandObject.gameObject.SetActive(true);
        UILabel commandValue = commandObject.FindChild("Numeric").GetComponent<UILabel>();

        Transform researchObject = _parentObject.FindChild("BottomPannel_01b");
        researchObject.gameObject.SetActive(true);

        UILabel researchValue = researchObject.FindChild("Numeric").GetComponent<UILabel>();

        Transform powerObject = _parentObject.FindChild("BottomPannel_01c");
        powerObject.gameObject.SetActive(true);
        UILabel powerValue = powerObject.FindChild("Numeric").GetComponent<UILabel>();

        Transform dilithiumObject = _parentObject.FindChild("BottomPannel_dil");
        dilithiumObject.gameObject.SetActive(false);

        UILabel dilithiumValue = dilithiumObject.FindChild("BottomPannel_dil").GetComponent<UILabel>();



        if (isDrillingChamber)
        {
            // Puts the dilithium label one depth above its group's sprite so it draws on top. The
            // group is found through panelDisplay's BottomPannel_01, which is the same object the
            // training handler passes as _parentObject.
            int index = panelDisplay.transform.FindChild("Bottom_Pannel/BottomPannel_01/BottomPannel_dil/BottomPannel_dil").parent.gameObject.GetComponent<UISprite>().depth;
            dilithiumValue.depth = index + 1;
            commandObject.gameObject.SetActive(false);
            researchObject.gameObject.SetActive(false);
            powerObject.gameObject.SetActive(false);
            dilithiumObject.gameObject.SetActive(true);


        }

        // Example: g_iCommand 100 with command cost 150 blinks "150"; with cost 0 and enough
        // command, the label is blank.
        if (HUDdisplay.g_iCommand < _cost.command)
        {
            TextBlink.getSharedInstance().setParentObject(commandObject);
            TextBlink.getSharedInstance().playBlinkAnimation(_cost.command.ToString(), commandValue);
        }
        else
        {
            if (_cost.command == 0)
            {
                commandValue.text = string.Empty;
            }
            else
            {
                commandValue.text = _cost.command.ToString();
            }

        }

        if (HUDdisplay.g_iResearch < _cost.research)
        {
            TextBlink.getSharedInstance().setParentObject(researchObject);
            TextBlink.getSharedInstance().playBlinkAnimation(_cost.research.ToString(), researchValue);
        }
        else
        {
            if (_cost.research == 0)
            {
                researchValue.text = string.Empty;
            }
            else
            {
                researchValue.text = _cost.research.ToString();
            }
        }

        if (HUDdisplay.g_iPower < _cost.power)
        {
            TextBlink.getSharedInstance().setParentObject(powerObject);
            TextBlink.getSharedInstance().playBlinkAnimation(_cost.power.ToString(), powerValue);
        }
        else
        {
            if (_cost.power == 0)
            {
                powerValue.text = string.Empty;
            }
            else
            {
                powerValue.text = _cost.power.ToString();
            }
        }

        // Badges are compared against the HUD's dilithium amount, and the result is shown in the
        // dilithium label.
        if (HUDdisplay.g_iDilithium < _cost.badges)
        {
            TextBlink.getSharedInstance().setParentObject(dilithiumObject);
            TextBlink.getSharedInstance().playBlinkAnimation(_cost.badges.ToString(), dilithiumValue);
        }
        else
        {
            if (_cost.badges == 0)
            {
                dilithiumValue.text = string.Empty;
            }
            else
            {
                dilithiumValue.text = _cost.badges.ToString();
            }
        }
    }
}
