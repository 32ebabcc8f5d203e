/*
 * Works out which day of a five-day daily bonus the player has reached, queues that day's rewards,
 * shows them on a panel and grants them when the panel's animation finishes. CheckDailyBonus gets
 * the day from GetDayForDailyBonus, which reads and rewrites a saved day and reference timestamp.
 * For a non-zero day, ShowDailyBonusRewards looks up that day's income in the entity group data
 * and appends it to the static m_bonusInfoList. Update drives m_eCurDailyBonusState; in None it
 * keeps calling ShowDailyBonusReward, which fills the panel from the first queued entry and moves
 * to Started. Running waits for the animation-completed event handler, which credits the rewards,
 * clears the queue and turns m_CanShowDailyBonus false.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A plain class rather than a component, so it is reached through GetSharedInstance, and its
/// Update runs only when some caller invokes it.
/// </summary>
public class DailyBonusManager : IEventListener
{
	#region Local Data
	private static DailyBonusManager m_Instance;
	/// <summary>
	/// Static queue of pending reward tables. Each table holds only the non-zero "command",
	/// "power", "research" and "badges" amounts plus "dayNumber". Only index 0 is read, and the
	/// whole list is cleared once it has been granted.
	/// </summary>
	public static ArrayList m_bonusInfoList = new ArrayList ();

	public	GameObject dailyBonusPanel;
	public bool m_bIsDailyBonusPanelActive;

	/// <summary>
	/// While true, ShowDailyBonusReward may proceed. The completion handler sets it false, which
	/// both stops further showing and tells Update's Running state to hide the panel.
	/// </summary>
	public bool m_CanShowDailyBonus = true;
	public bool m_bDailyBonusDateChanged;

	// To hold the value of day_number .
	public int day;

	/// <summary>
	/// Values start at 1, so Started is 2, Running 3 and Completed 4.
	/// </summary>
	public enum EDailyBonus
	{
		None = 1,
		Started,
		Running,
		Completed,
		Count
	}
	/// <summary>
	/// Static state read by Update. It starts in None, where each Update call retries showing the
	/// panel.
	/// </summary>
	public static EDailyBonus m_eCurDailyBonusState = EDailyBonus.None;

	#endregion

	#region Default
	/// <summary>
	/// Constructing the object registers it for the animation-completed event, and Destroy removes
	/// that registration. GetSharedInstance creates the first instance lazily.
	/// </summary>
	public DailyBonusManager ()
	{
		RegisterEvents ();
	}
	#endregion

	#region Public
	public static DailyBonusManager GetSharedInstance ()
	{
		if (m_Instance == null)
			m_Instance = new DailyBonusManager ();

		return m_Instance;
	}
	
	public void Destroy ()
	{
		UnRegisterEvents ();
	}
	
	/// <summary>
	/// GetDayForDailyBonus also saves the updated day and timestamp. A second call on the same day
	/// therefore gets 0 and queues nothing.
	/// </summary>
	public void CheckDailyBonus ()
	{
		day = GetDayForDailyBonus ();
		if (day != 0) {
			m_CanShowDailyBonus = true;
			ShowDailyBonusRewards (day);

			// Achievement progress is checked only when a bonus day was actually awarded.
			AchievementManager.GetSharedInstance ().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.DAILY_BONUS, Achievements.ACHIEVEMENT_SUB_TYPE.UNKNOWN, Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN, null);

		}
	}
	#endregion
	
	#region Private
	#endregion

	#region EventHandlers
	public	void RegisterEvents ()
	{
		EventHandler.SharedInstance ().AddListener (EventId.EVENT_DAILY_BONUS_ANIMATION_COMPLETED, this);
	}
	public	void UnRegisterEvents ()
	{
		EventHandler.SharedInstance ().RemoveListener (EventId.EVENT_DAILY_BONUS_ANIMATION_COMPLETED, this);
	}
	
	/// <summary>
	/// Runs when the panel animation finishes. It credits the first queued reward to the HUD,
	/// clears the queue and saves achievement data. It then restores the tile colliders and main
	/// menu that ShowDailyBonusReward disabled.
	/// </summary>
	public void Event_Handler_Callback (EventId type, object data)
	{
		switch (type) {
			
		case EventId.EVENT_DAILY_BONUS_ANIMATION_COMPLETED:
			// A missing key contributes 0. A day with only power 50 passes command 0, research 0,
			// power 50 and badges 0 to ChangeCostValues.
			if (m_bonusInfoList.Count > 0) {
				Hashtable bonusInfo = m_bonusInfoList [0] as Hashtable;
				int comm = 0, rese = 0, power = 0, dill = 0;
				if (bonusInfo.ContainsKey ("command")) {
					comm = int.Parse (bonusInfo ["command"].ToString ());
				}
				if (bonusInfo.ContainsKey ("research")) {
					rese = int.Parse (bonusInfo ["research"].ToString ());
				}
				if (bonusInfo.ContainsKey ("power")) {
					power = int.Parse (bonusInfo ["power"].ToString ());
				}
				if (bonusInfo.ContainsKey ("badges")) {
					dill = int.Parse (bonusInfo ["badges"].ToString ());
				}
				HUDdisplay.ChangeCostValues (true, comm, rese, power, dill, 0, 0);
				m_bonusInfoList.Clear ();
			}
			
			SessionManager.SharedInstance ().SaveAchievementDetailsDic ();
			
			// Turning this false is what lets Update move from Running to Completed and hide the
			// panel.
			m_CanShowDailyBonus = false;
			UIController.GetSharedInstance ().DisableCollidersforTiles (true);
			UIController.GetSharedInstance ().m_ptrMainMenu.SetActive (true);
			// The assignment panel event is raised only when the next-generation screen is null or
			// inactive.
			if (!(UIController.GetSharedInstance ().m_ptrNextGenerationScreen != null && UIController.GetSharedInstance ().m_ptrNextGenerationScreen.activeSelf)) {
				EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_SHOW_ASSIGNMENTPANEL);
			}
			break;
		}
		
	}
	#endregion
	#region Local Functions

	/// <summary>
	/// Advances one step per call. A successful show in None sets Started, and Started re-arms
	/// m_CanShowDailyBonus and moves to Running. Running waits for the completion handler to clear
	/// that flag, then hides the panel. Completed returns to None, where the show returns early
	/// until CheckDailyBonus sets the flag again.
	/// </summary>
	public void Update ()
	{
		switch (m_eCurDailyBonusState) {
		case EDailyBonus.None:

			ShowDailyBonusReward ();	

			break;


		case EDailyBonus.Started:
			m_CanShowDailyBonus = true;
			m_eCurDailyBonusState = EDailyBonus.Running;
			break;

		case EDailyBonus.Running:
			if (!m_CanShowDailyBonus) {
				dailyBonusPanel.SetActive (false);
				m_eCurDailyBonusState = EDailyBonus.Completed;
			}
			break;

		case EDailyBonus.Completed:

			m_eCurDailyBonusState = EDailyBonus.None;
		
			break;

		}


	}


	/// <summary>
	/// Scans the entities of group "oc125" for the first one found whose dayNumber equals
	/// currentDay, and reads its four incomes from the first cost entry. If none matches, all four
	/// stay 0. Only non-zero amounts are stored, so a day giving command 100 and badges 5 queues
	/// command 100, badges 5 and the day number.
	/// </summary>
	public void ShowDailyBonusRewards (int currentDay)
	{ 


		int badges = 0;
		int power = 0;
		int research = 0;
		int command = 0;
		Hashtable EntityGroup = MainDriver.g_hashEntityGroups ["oc125"] as Hashtable; 
		Hashtable Entity = EntityGroup ["entities"] as Hashtable;
		foreach (string key in Entity.Keys) {
			Hashtable tempHash = Entity [key] as Hashtable;

			int dayNumber = int.Parse (tempHash ["dayNumber"].ToString ());
			if (dayNumber == currentDay) {
				ArrayList cost = tempHash ["cost"] as ArrayList;
				Hashtable income = (cost [0] as Hashtable) ["income"] as Hashtable;
				command = int.Parse (income ["command"].ToString ());
				research = int.Parse (income ["research"].ToString ());
				power = int.Parse (income ["power"].ToString ());
				badges = int.Parse (income ["badges"].ToString ());
				break;
			}
		}
		Hashtable tempDict = new Hashtable ();
		if (command != 0) {
			tempDict.Add ("command", command);
		}
		
		if (power != 0) {
			tempDict.Add ("power", power);
		}
		if (research != 0) {
			tempDict.Add ("research", research);
		}
		if (badges != 0) {
			tempDict.Add ("badges", badges);
		}
		tempDict.Add ("dayNumber", currentDay);
		m_bonusInfoList.Add (tempDict);
	}
	
	/// <summary>
	/// Returns early unless m_CanShowDailyBonus is set, the intro mission is finished and the ship
	/// tutorial is not running. Beyond that, it acts only when the UI state is None or
	/// ExplorationMap and an entry is queued; otherwise Update simply retries on its next call.
	/// </summary>
	public void ShowDailyBonusReward ()
	{
		if (!m_CanShowDailyBonus) {
			return;	
		}
		// if intro mission not completed return
		if (!MainDriver.g_bIsIntroMissionFinished) {
			return;	
		}
		// if ship tutorial running return....
		if (MainDriver.g_bIsShipTutorialRunning) {
			return;
		}
		if (UIController.GetSharedInstance ().GetCurrentUIState () == UIController.EUIState.None || UIController.GetSharedInstance ().GetCurrentUIState () == UIController.EUIState.ExplorationMap) {
			if (m_bonusInfoList.Count > 0) {
				Hashtable bonusInfo = m_bonusInfoList [0] as Hashtable;
				int comm = 0, rese = 0, power = 0, dill = 0;
				if (bonusInfo.ContainsKey ("command")) {
					comm = int.Parse (bonusInfo ["command"].ToString ());
				}
				if (bonusInfo.ContainsKey ("research")) {
					rese = int.Parse (bonusInfo ["research"].ToString ());
				}
				if (bonusInfo.ContainsKey ("power")) {
					power = int.Parse (bonusInfo ["power"].ToString ());
				}
				if (bonusInfo.ContainsKey ("badges")) {
					dill = int.Parse (bonusInfo ["badges"].ToString ());
				}
				int dayNumber = int.Parse (bonusInfo ["dayNumber"].ToString ());

				// The panel is looked up under the first child of camera_nui on every show. If it
				// is not found, the field keeps whatever panel was assigned earlier.
				if (((UIController.camera_nui.transform.GetChild (0).FindChild ("DailyBonus")) != null)) {
					dailyBonusPanel = UIController.camera_nui.transform.GetChild (0).FindChild ("DailyBonus").gameObject;
					dailyBonusPanel.transform.localPosition = new Vector3 (-30, 20, 0);
				}	
				
				// Only a width-to-height ratio within float tolerance of 4:3, such as 1024x768,
				// shrinks the panel; other ratios keep their current scale.
				if (Mathf.Approximately ((float)Screen.width / (float)Screen.height, 1.3333334f)) {
					dailyBonusPanel.transform.localScale = new Vector3 (0.8f, 0.6f, 0.8f);
				}
				
				GameObject day = null;
				if (dailyBonusPanel != null) {
					day = dailyBonusPanel.transform.FindChild ("CenterAnchor/Text-Day1(Orange)").gameObject;
				}
				day.GetComponent<UILabel> ().text = "DAY " + dayNumber;
				// passing 220,170,2,255 - dayNumber > starTrek logo color - Orange.
				for (int i = 1; i <= 5; i++) {
					// Logos 1 to 5 are lit up to the day reached. Day 3 colours logos 1 to 3
					// orange and resets 4 and 5 to white, so a panel reused on a later day shows
					// the current count.
					GameObject starTrekLogo = dailyBonusPanel.transform.FindChild ("CenterAnchor/StarTrekLogo0" + i).gameObject;
					if (i <= dayNumber) {
						starTrekLogo.GetComponent<UISprite> ().color = new Color32 (220, 170, 2, 255);
					} else {
						starTrekLogo.GetComponent<UISprite> ().color = new Color32 (255, 255, 255, 255);
					}
				}
				
				// rewards.
				GameObject commanddesc = dailyBonusPanel.transform.FindChild ("BottomAnchor/CommandText").gameObject;
				GameObject researchdesc = dailyBonusPanel.transform.FindChild ("BottomAnchor/ResearchText").gameObject;
				GameObject powerdesc = dailyBonusPanel.transform.FindChild ("BottomAnchor/PowerText").gameObject;
				GameObject dilliumdesc = dailyBonusPanel.transform.FindChild ("BottomAnchor/DilithiumText").gameObject;
				
				GameObject commandIcon = dailyBonusPanel.transform.FindChild ("BottomAnchor/Command").gameObject;
				GameObject researchIcon = dailyBonusPanel.transform.FindChild ("BottomAnchor/Research").gameObject;
				GameObject powerIcon = dailyBonusPanel.transform.FindChild ("BottomAnchor/Power").gameObject;
				GameObject dilliumIcon = dailyBonusPanel.transform.FindChild ("BottomAnchor/Dilithium").gameObject;
				
				
				// All four labels get their text even when the checks below hide them.
				commanddesc.GetComponent<UILabel> ().text = comm.ToString ();
				researchdesc.GetComponent<UILabel> ().text = rese.ToString ();
				powerdesc.GetComponent<UILabel> ().text = power.ToString ();
				dilliumdesc.GetComponent<UILabel> ().text = dill.ToString ();
				
				// Each reward's icon and label are shown only when its amount is non-zero.
				if (comm != 0) {
					commandIcon.SetActive (true);
					commanddesc.SetActive (true);
				} else {
					commandIcon.SetActive (false);
					commanddesc.SetActive (false);
				}
				
				if (rese != 0) {
					researchIcon.SetActive (true);
					researchdesc.SetActive (true);
				} else {
					researchIcon.SetActive (false);
					researchdesc.SetActive (false);
				}
				
				
				if (power != 0) {
					powerIcon.SetActive (true);
					powerdesc.SetActive (true);
				} else {
					powerIcon.SetActive (false);
					powerdesc.SetActive (false);
				}
				
				if (dill != 0) {
					dilliumIcon.SetActive (true);
					dilliumdesc.SetActive (true);
				} else {
					dilliumIcon.SetActive (false);
					dilliumdesc.SetActive (false);
				}
				
				// Horizontal layout depends on which amounts are non-zero. Command, power and
				// research together place icons at x -72, 110 and 292, with labels 72 to 76 units
				// to their right. Any two of them use 25 and 220, with labels at 95 and 290. A
				// single reward sits at 110, with its label at 184. The two- and three-reward
				// layouts ignore badges, while single layouts require every other amount to be
				// zero. Unmatched combinations, such as badges alongside command, keep their
				// existing positions.
				if (comm != 0 && power != 0 && rese != 0) {
					Vector3 pos = commandIcon.transform.localPosition; 
					pos.x = -72;
					commandIcon.transform.localPosition = pos;
					
					Vector3 pos1 = powerIcon.transform.localPosition; 
					pos1.x = 110;
					powerIcon.transform.localPosition = pos1;
					
					Vector3 pos2 = researchIcon.transform.localPosition; 
					pos2.x = 292;
					researchIcon.transform.localPosition = pos2;
					
					
					Vector3 pos3 = commanddesc.transform.localPosition; 
					pos3.x = 0;
					commanddesc.transform.localPosition = pos3;
					
					Vector3 pos4 = powerdesc.transform.localPosition; 
					pos4.x = 184;
					powerdesc.transform.localPosition = pos4;

					Vector3 pos5 = researchdesc.transform.localPosition; 
					pos5.x = 368;
					researchdesc.transform.localPosition = pos5;
				}
				
				if (comm != 0 && power != 0 && rese == 0) {
					Vector3 pos = commandIcon.transform.localPosition;
					pos.x = 25;
					commandIcon.transform.localPosition = pos;
					
					Vector3 pos1 = powerIcon.transform.localPosition;
					pos1.x = 220;
					powerIcon.transform.localPosition = pos1;
					
					Vector3 pos3 = commanddesc.transform.localPosition;
					pos3.x = 95;
					commanddesc.transform.localPosition = pos3;
					
					Vector3 pos4 = powerdesc.transform.localPosition;
					pos4.x = 290;
					powerdesc.transform.localPosition = pos4;
				}
				
				if (comm == 0 && power != 0 && rese != 0) {
					Vector3 pos = researchIcon.transform.localPosition; 
					pos.x = 25;
					researchIcon.transform.localPosition = pos;
					
					Vector3 pos1 = powerIcon.transform.localPosition; 
					pos1.x = 220;
					powerIcon.transform.localPosition = pos1;
					
					
					Vector3 pos3 = researchdesc.transform.localPosition; 
					pos3.x = 95;
					researchdesc.transform.localPosition = pos3;
					
					Vector3 pos4 = powerdesc.transform.localPosition; 
					pos4.x = 290;
					powerdesc.transform.localPosition = pos4;
				}
				
				if (comm != 0 && power == 0 && rese != 0) {
					Vector3 pos = commandIcon.transform.localPosition; 
					pos.x = 25;
					commandIcon.transform.localPosition = pos;
					
					Vector3 pos2 = researchIcon.transform.localPosition; 
					pos2.x = 220;
					researchIcon.transform.localPosition = pos2;
					
					Vector3 pos3 = commanddesc.transform.localPosition; 
					pos3.x = 95;
					commanddesc.transform.localPosition = pos3;
					
					Vector3 pos5 = researchdesc.transform.localPosition; 
					pos5.x = 290;
					researchdesc.transform.localPosition = pos5;
				}
				
				if (comm != 0 && power == 0 && rese == 0 && dill == 0) {
					Vector3 pos = commandIcon.transform.localPosition; 
					pos.x = 110;
					commandIcon.transform.localPosition = pos;
					
					Vector3 pos4 = commanddesc.transform.localPosition; 
					pos4.x = 184;
					commanddesc.transform.localPosition = pos4;
				}
				
				if (comm == 0 && power != 0 && rese == 0 && dill == 0) {
					Vector3 pos = powerIcon.transform.localPosition; 
					pos.x = 110;
					powerIcon.transform.localPosition = pos;
					
					Vector3 pos1 = powerdesc.transform.localPosition; 
					pos1.x = 184;
					powerdesc.transform.localPosition = pos1;
				}
				
				if (comm == 0 && power == 0 && rese != 0 && dill == 0) {
					Vector3 pos = researchIcon.transform.localPosition; 
					pos.x = 110;
					researchIcon.transform.localPosition = pos;
					
					
					Vector3 pos1 = researchdesc.transform.localPosition; 
					pos1.x = 184;
					researchdesc.transform.localPosition = pos1;
				}
				
				if (comm == 0 && power == 0 && rese == 0 && dill != 0) {
					Vector3 pos = dilliumIcon.transform.localPosition; 
					pos.x = 110;
					dilliumIcon.transform.localPosition = pos;
					
					Vector3 pos1 = dilliumdesc.transform.localPosition; 
					pos1.x = 184;
					dilliumdesc.transform.localPosition = pos1;
				}


				
				// Moves the state machine to Started and blocks the tiles, main menu and
				// assignment panel. The completion handler re-enables the colliders and main menu
				// and raises the event that shows the assignment panel.
				m_eCurDailyBonusState = EDailyBonus.Started;
				dailyBonusPanel.SetActive (true);
				UIController.GetSharedInstance ().DisableCollidersforTiles (false);
				UIController.GetSharedInstance ().m_ptrMainMenu.SetActive (false);
				UIController.GetSharedInstance ().m_ptrAssignmentsPanel.SetActive (false);
			}
		}
	}

	// Using Timestamp which will be updated every time 
	public int GetDayForDailyBonus ()
	{
		// Counts whole days of 86400 seconds since the saved reference time. Under one day it
		// returns 0 and leaves the saved data as it is. At exactly one day it returns the saved
		// day plus one, wrapping past 5 to 1, and saves that day with a fresh reference time. At
		// two or more days it saves day 0 with a fresh reference time and returns 0. For example,
		// saved day 5 checked 30 hours later gives days 1 and returns 1.
		int currenttimeStamp = TimerController.SharedInstance ().GetTimeStamp ();
		int dailyBonusDay = 0;
		string savedDayStr;
		string savedRefTimeStr;
		Hashtable dailyBonusDetail = SessionManager.SharedInstance ().GetDailyBonusDetail ();
		// On the first run it records day 0 with the current time as reference. Days then computes
		// to 0, and nothing is awarded until a full day has passed.
		if (dailyBonusDetail == null) {
			savedDayStr = dailyBonusDay.ToString ();
			savedRefTimeStr = currenttimeStamp.ToString ();
			
			Hashtable bonusHashTable = new Hashtable ();
			bonusHashTable.Add ("BONUS_DAY", savedDayStr);
			bonusHashTable.Add ("BONUS_REF_TIME", savedRefTimeStr);
			SessionManager.SharedInstance ().AddDailyBonusDetails (bonusHashTable);
			
		} else {
			savedDayStr = dailyBonusDetail ["BONUS_DAY"].ToString ();
			savedRefTimeStr = dailyBonusDetail ["BONUS_REF_TIME"].ToString ();
		}
		int lastDailyBonusTime = int.Parse (savedRefTimeStr);
		dailyBonusDay = int.Parse (savedDayStr);
		int timeDifference = currenttimeStamp - lastDailyBonusTime;
		
		int days = timeDifference / 86400;

		// Every call schedules a notification. A gap of two days or more uses the missed-bonus
		// type with 172800 seconds; otherwise the daily type with 86400 seconds is used.
		if (days >= 2) {
			Utility.scheduleNotification (Const.NOTIFICATION_TYPE.MISSED_DAILY_BONUS, 172800, "", Const.NOTIFICATION_MISSIED_DAILY_BONUS_ID.ToString ());
		} else {
			Utility.scheduleNotification (Const.NOTIFICATION_TYPE.DAILY_BONUS, 86400, "", Const.NOTIFICATION_DAILY_BONUS_ID.ToString ());
		}
		
		if (days < 1) {
			return 0;	
		} else {
			if (days >= 2) {
				//2days or more
				Hashtable bonusHashTable = new Hashtable ();
				string refTimeStr = TimerController.SharedInstance ().GetTimeStamp ().ToString ();
				dailyBonusDay = 0;
				bonusHashTable.Add ("BONUS_DAY", dailyBonusDay.ToString ());
				bonusHashTable.Add ("BONUS_REF_TIME", refTimeStr);
				SessionManager.SharedInstance ().AddDailyBonusDetails (bonusHashTable);
				return 0;
			} else {
				//1 day
				dailyBonusDay += 1;
				if (dailyBonusDay > 5) {
					dailyBonusDay = 1;
				}
				
				Hashtable bonusHashTable = new Hashtable ();
				string refTimeStr = TimerController.SharedInstance ().GetTimeStamp ().ToString ();
				bonusHashTable.Add ("BONUS_DAY", dailyBonusDay.ToString ());
				bonusHashTable.Add ("BONUS_REF_TIME", refTimeStr);
				SessionManager.SharedInstance ().AddDailyBonusDetails (bonusHashTable);
				return dailyBonusDay;
			}
		}
	}
	#endregion


}
