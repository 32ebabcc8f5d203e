/*
 * Tracks a recurring timed event and shows its countdown widget. Start fetches the server
 * timestamp, and a successful fetch then requests the tournament list. ParseChallengeList stores
 * the event schedule from that list. On the "UI" scene with loadPowerObj set, CalculateTime
 * decides whether the event is running and builds or updates the widget and its CountDownTimer.
 * When that timer finishes, Timecomplted advances the stored server time by elapsed game time and
 * recalculates, so the widget alternates between "STARTS IN" and "ENDS IN". While the event runs,
 * Battlestarted and Battleended feed battle figures into SessionManager, which
 * SendPowerHourAnalytics reports and clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using SimpleJSON;

public class PowerhourPVP : MonoBehaviour {
	
	/// <summary>
	/// Server time parsed from the "cts" field; afterwards only Timecomplted moves it forward, by
	/// local elapsed time.
	/// </summary>
	public double ServerTimerStamp;
	public double stardate;
	public double enddate;
	public float duration;
	public float interval;
	public bool Currentlyrunning;
	public double RemaingingTime;
	public CountDownTimer timer;
	private UILabel timerlable;
	private UISprite timeprogress;
	public float totalduration;
	public int rewards;
	private static PowerhourPVP m_instance;
	public GameObject powerhourobj;
	public bool Isactive;

	public int totalbattles;
	
	/// <summary>
	/// Time.time taken by Battlestarted during a running event; Battleended adds the difference to
	/// the session duration.
	/// </summary>
	public float Starttime;

	/// <summary>
	/// Time.time, truncated to int, when the server reply arrived; the baseline Timecomplted
	/// measures elapsed time from.
	/// </summary>
	public int Powerhourstattime;
	/// <summary>
	/// ParseChallengeList builds the widget only while this is true and clears it afterwards, so a
	/// later parse does not rebuild it.
	/// </summary>
	public bool loadPowerObj;
	
	public PowerhourPVP() {
		
	}
	
	
	
	public void Start () {
		StartCoroutine(GetTimefromServer());
	}
	
	public void SendPowerHourAnalytics()
	{
		// Nothing is sent unless the event is running and at least one battle was counted.
		if(Currentlyrunning)
		{
			if(SessionManager.SharedInstance().GettotalbattlesForpowerhour()<=0){
				return;
			}
			
			Hashtable powerhourData = new Hashtable();  
			powerhourData.Add("Username", DownloadContentManager.getInstance().getSKUserID());  
			powerhourData.Add("Current_level", HUDdisplay.g_icurrentLevel);
			powerhourData.Add("Guildname",(SessionManager.SharedInstance().GetCurrentGuild()+1));
			powerhourData.Add("RankPoints",SessionManager.SharedInstance().GetRank());
			powerhourData.Add("Number Of Battles",SessionManager.SharedInstance().GettotalbattlesForpowerhour());
			powerhourData.Add("Session Duration",SessionManager.SharedInstance().GettotalDuratiomForpowerhour());
			powerhourData.Add("Battle_Success",SessionManager.SharedInstance().GettotalBattlewinForpowerhour());
			// Losses are derived, not stored: 5 battles with 3 wins logs Battle_Lost as 2.
			int totallossbattle = SessionManager.SharedInstance().GettotalbattlesForpowerhour() - SessionManager.SharedInstance().GettotalBattlewinForpowerhour();
			powerhourData.Add("Battle_Lost",totallossbattle);
			powerhourData.Add("Dilithium",SessionManager.SharedInstance().GetTotalDilithiumSpentInPowerhour());		
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Power_Hour", powerhourData);

			// Clearing after the send keeps a later report from repeating these figures.
			SessionManager.SharedInstance().Clearpowerhourdata();
		}
	}
	public static PowerhourPVP GetSharedInstance()
	{
		// Looks the component up on MainDriver's game object on first use; it does not create one.
		if(m_instance == null)
		{
			m_instance = MainDriver.GetSharedInstance().gameObject.GetComponent<PowerhourPVP>();
		}
		return m_instance;
	}

	IEnumerator GetTimefromServer(bool loadeddata = false)
	{
		// The random query value gives each request a different URL.
		string url = DownloadContentManager.getInstance().getSKServer(false) + "/ts.json?p="+UnityEngine.Random.value;
		WWW www= new WWW(url);
		yield return www;
		
		if(www.error != null)
		{
			Debug.Log(" There is some problem  data ");
			NoNetwork();
		}
		else
		{
			if (isSuccess(www.text))
			{
				JSONNode finalJSON = JSONResult.Parse(www.text);
				char[] trimChar = new char[]{'"'};
				// Quote characters are trimmed before parsing; a non-numeric value makes
				// double.Parse throw.
				ServerTimerStamp =double.Parse(finalJSON["cts"].ToString().Trim(trimChar));
				DateTime currenttime = System.DateTime.Now;
				double _currenttime = CountDownTimer.ConvertToTimestamp(currenttime);
				// The list is requested only after the server time is stored, so CalculateTime
				// compares against that timestamp.
				StartCoroutine(processServerRequestForChallengeList());
			}
			else
			{
				Debug.Log("There is some problem in  data "  );
				NoNetwork();
			}
		}
		// Set whether the request succeeded or failed.
		Powerhourstattime = (int) Time.time;
		www.Dispose();
		
	}

	void Update()
	{
		if(timerlable != null)
		{
			if(Currentlyrunning)
			{
				timerlable.text =  timer.GetFormatTime();
				// Fill is the timer's totalsecounds over totalduration: 300 against a 600 duration
				// fills half.
				timeprogress.fillAmount = ((float)timer.totalsecounds/totalduration);
			}
			else
			{
				timerlable.text =  timer.GetFormatTime();
				timeprogress.fillAmount=0f;
			}
		}
	}
	
	void NoNetwork()
	{
	}
	
	IEnumerator processServerRequestForChallengeList()
	{
		string url = DownloadContentManager.getInstance().getSKServer(false) + "/tournaments/list.json?timecheck=0&p="+UnityEngine.Random.value;
		WWW www= new WWW(url);
		yield return www;
		
		if(www.error != null)
		{
			Debug.Log(" There is some problem  data ");
			NoNetwork();
		}
		else
		{
			if (isSuccess(www.text))
			{
				ParseChallengeList(www.text);
			}
			else
			{
				Debug.Log("There is some problem in  data "  );
				NoNetwork();
			}
		}
		
		www.Dispose();
		
	}
	bool isSuccess(string status)
	{
		// Returns true only when "status" equals "success"; an unparsable reply or a missing field
		// gives false.
		JSONNode finalJSON = JSONResult.Parse(status);
		if(finalJSON == null || finalJSON["status"] == null)
		{
			return false;
		}
		
		if(finalJSON["status"].Value.Equals("success"))
		{
			return true;
		}
		else{
			return false;
		}
	}
	
	public void ParseChallengeList(string data)
	{
		Debug.Log(data);
		
		JSONNode finalJSON = JSONResult.Parse(data);
		JSONClass listClass = finalJSON["list"].AsObject;
		
		JSONArray singleChallenges = listClass["single"].AsArray as JSONArray;
		for(int i=0; i < singleChallenges.Count; i++)
		{
			JSONNode node = singleChallenges[i];
			
			
			// Only the first entry with eventType "2" is used. If none matches, Isactive keeps its
			// previous value, which starts out false, and CalculateTime then returns at once.
			if( node["eventType"].Value.ToString() == "2")
			{
				stardate = double.Parse(node["startDate"].Value.ToString());
				enddate = double.Parse(node["endDate"].Value.ToString());
				interval = float.Parse(node["interval"].Value.ToString());
				duration = float.Parse(node["duration"].Value.ToString());
				string rewardstr = node["rewards"].Value.ToString();
				// An empty rewards field keeps the previous rewards value.
				if(rewardstr.Length > 0)
				{
					rewards = int.Parse(rewardstr);
				}
				Isactive = true;
				break;	
			}
		}

		if(Application.loadedLevelName == "UI" && loadPowerObj)
		{
			CalculateTime();
			
			if(MainDriver.m_bisPVP)
			{
				MovePowerhourtopvp();
			}
			loadPowerObj = false;
		}
	}

	 
	
	[ContextMenu("Check")]
	public void CalculateTime()
	{
		if(!Isactive)
		{
			return;
		}
		// The time is checked against the start of the current cycle. For stardate 1000, interval
		// 3600, duration 600 and stamp 8500, (8500-1000)/3600 truncates to 2. The cycle start is
		// then 8200, and 8500 lies in [8200, 8800], so the event is running.
		if(ServerTimerStamp >= (stardate+(((int) ((ServerTimerStamp - stardate) / interval)) * interval)) && 
		        ServerTimerStamp <= (stardate + (((int)((ServerTimerStamp - stardate)/interval)) *interval))+ duration)
		{
			Currentlyrunning = true;
			totalduration = duration;
			
		}
		else
		{
			Currentlyrunning = false;
			totalduration = interval;
		}
		
		// The widget is built only once, under the main menu, with its Center button wired to
		// showinfo.
		if(powerhourobj==null)
		{
			GameObject powerhour = Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath+"Prefabs/Powerhour")) as GameObject;
			powerhourobj = powerhour;
			UIController.GetSharedInstance().m_powerhourbutton=powerhour;
			EventDelegate showinfo = new EventDelegate(this, "showinfo");
			powerhour.transform.FindChild("Center").GetComponent<UIButton>().onClick.Add(showinfo);
			powerhourobj.transform.parent = UIController.GetSharedInstance().m_ptrMainMenu.transform;
			powerhourobj.transform.localScale = new Vector3(1, 1, 1);
			
			powerhourobj.transform.localPosition = new Vector3(214.6809f,-756.12f, 0f);
		}
		
		
		if(!Currentlyrunning)
		{
			// Measures to the next cycle start. For stamp 9000 in the example above, that start is
			// 1000+3*3600=11800, giving -2800, which Mathf.Abs below turns into 2800.
			RemaingingTime = ServerTimerStamp - (stardate + (((int)((ServerTimerStamp - stardate)/interval) +1 ) * interval));
			powerhourobj.transform.FindChild("Status").GetComponent<UILabel>().text = "STARTS IN";
		}
		else
		{
			// Measures time left in the current cycle: 600-(8500-8200)=300 in the example above.
			RemaingingTime = duration - (ServerTimerStamp -(stardate + (((int)((ServerTimerStamp - stardate)/interval)) *interval)));
			powerhourobj.transform.FindChild("Status").GetComponent<UILabel>().text = "ENDS IN";
		}
		
		RemaingingTime = Mathf.Abs((float)RemaingingTime);
		// A new timer is made on each call; its completion calls Timecomplted, which calls this
		// method again.
		timer = new CountDownTimer(RemaingingTime);
		EventDelegate delregistered = new EventDelegate(this, "Timecomplted");
		timer.Timercomplted.Add(delregistered);
		timer.Settime((int)RemaingingTime);
		timerlable = powerhourobj.transform.FindChild("Time").GetComponent<UILabel>();
		timeprogress = powerhourobj.transform.FindChild("Loading").GetComponent<UISprite>();

	}
	
	public void Timecomplted()
	{
		// Moves the stored server time forward by game time elapsed since the baseline and resets
		// the baseline, so repeated completions do not count the same time twice.
		ServerTimerStamp+=Time.time - Powerhourstattime;
		Powerhourstattime = (int) Time.time;
		CalculateTime();
	}
	public void MovePowerhourtopvp()
	{
		// The widget is moved to the deck creation screen only when it exists, the event is active
		// and challenge mode is off.
		if(powerhourobj!=null && Isactive && !PVP_MainDriver.ChallengeMode)
		{
			powerhourobj.transform.parent = PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform;
			powerhourobj.transform.localScale = new Vector3(1, 1, 1);
			powerhourobj.transform.localPosition = new Vector3(502.2592f,-211.85f, 0f);
			
		}
	}
	
	public void MovePowerhourtoMaingame()
	{
		if(powerhourobj!=null && Isactive)
		{
			powerhourobj.transform.parent = UIController.GetSharedInstance().m_ptrMainMenu.transform;
			powerhourobj.transform.localScale = new Vector3(1, 1, 1);
			
			powerhourobj.transform.localPosition = new Vector3(214.6809f,-756.12f, 0f);
		}
	}
	
	public void showinfo()
	{
		// The info popup is suppressed until the tutorial is completed and while another popup is
		// open.
		if(!PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
		{
			return;
		}
		
		if(PopUp.g_PopupExists)
		{
			return;
		}
		UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
		UIController.GetSharedInstance().GetPopupSharedInstance().Init();
		UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("POWER HOUR","Get extra rewards from Skirmish during the Power Hour!", "OK", string.Empty);
		
		
	}
	
	public void Battleended(bool win)
	{
		// Only battles during a running event count; the duration uses Starttime from
		// Battlestarted.
		if(Currentlyrunning)
		{
			SessionManager.SharedInstance().AddDurationrpowerhour(Time.time - Starttime);
			if(win)
			{
				SessionManager.SharedInstance().AddBattlewonForpowerhour();		
			}
		}
	}
	
	public void Battlestarted()
	{
		if(Currentlyrunning)
		{
			Starttime = Time.time;
			SessionManager.SharedInstance().Addbattlecountforpowerhour();		
		}
	}
	
	public void DisablePowerhour()
	{
		// Also clears Currentlyrunning, which stops battle tracking and analytics; nothing happens
		// if no widget exists.
		if(powerhourobj !=null)
		{
			Destroy(powerhourobj);
			Currentlyrunning = false;
		}
	}
	
}
