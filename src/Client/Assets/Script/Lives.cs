/*
 * Tracks a regenerating count of challenge lives, capped at a configured maximum, and shows it as
 * a row of slot sprites beside a countdown label. StartLifes reads the cap, the regeneration
 * period and the UI references, so it has to run before SetLifeslots and SetLives. SetLives
 * rebuilds the count from a saved timestamp and starts a timer for what is left of the current
 * period. Each time that timer finishes, Timecomplted adds a life, starts a full-length timer,
 * repaints the slots and saves. Decreaselifes and SetlifetoFull change the count directly and also
 * end in SaveLivesData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Lives : MonoBehaviour {

    public int Maxlifes = 5;
    public int Defaultlifes = 4;
    public CountDownTimer timer;
    public int TimerforEachLife = 0;
    public int numberoflifes;
    public double timerideal;
    public UILabel timertext;
    public bool runtimer;
    public GameObject Lifebars;
    public List<GameObject> slots = new List<GameObject>();
    private UISprite bar;
    public int speedupcost;
    private double leftouttime;

	// Use this for initialization
	public void StartLifes ()
    {
        Maxlifes = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["MaxLivesPvPChallenge"].ToString());
        // The master value is multiplied by 60, so it is treated as minutes; 30 gives 1800 seconds
        // per life.
        TimerforEachLife = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["LifeRegenerationTime"].ToString())*60;
        timertext =PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Anchor - Bottom/PanelStaticRooms/nextlife_button/Time").GetComponent<UILabel>();
        bar = PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Anchor - Bottom/PanelStaticRooms/Lives_button/Bar").GetComponent<UISprite>();
        Lifebars = PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Anchor - Bottom/PanelStaticRooms/Lives_button/Lifeslot").gameObject;
        runtimer = true;
        speedupcost = MasterValuesController.GetSharedInstance().GetliveSpeedupCost();
	}
    /// <summary>
    /// Stops any running timer and replaces it with one lasting a full TimerforEachLife. Completion
    /// is wired to Timecomplted by method name, so renaming that method silently breaks the
    /// callback.
    /// </summary>
    void AddLifetime()
    {
        if (timer != null) timer.Stop();
        timer = new CountDownTimer(TimerforEachLife);
        EventDelegate event_ = new EventDelegate(this, "Timecomplted");
        timer.Timercomplted.Add(event_);
        timer.Settime(TimerforEachLife);
    }

    public void SetLifeslots()
    {
        float offset = 2.5f;
        // Integer division splits a 118-unit bar; with Maxlifes 5 each slot is 23 wide. A Maxlifes
        // of zero would throw here.
        int width = 118 /Maxlifes;
        for (int i = 0; i < Maxlifes; i++)
        {     
            GameObject b = Instantiate(Lifebars) as GameObject;
            b.GetComponent<UISprite>().width = width;
            b.transform.parent = PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Anchor - Bottom/PanelStaticRooms/Lives_button").transform;
            b.transform.localScale = Vector3.one;
            slots.Add(b);
            if(i>0)
            {
                // Each slot after the first sits width plus a 2.5 gap further right. With width
                // 23, slot 1 lands at -10.58 and slot 2 at 14.92.
                b.transform.localPosition = new Vector3(-36.08f + (offset+width), 17, 0);
                offset += width + 2.5f;
            }
            else
            {
                b.transform.localPosition = new Vector3(-36.08f, 17, 0);
            }
        }
    }
    public void Clearslots()
    {
        // Only the list is emptied, so updatelives has nothing to recolour until SetLifeslots
        // fills it again.
        slots.Clear();
    }
    public void SetLives()
    {
        int totallives = (int)SessionManager.m_Instance.GetchallengetimestampLifes();
        int livesawarded = SessionManager.m_Instance.GetchallengeLifes();
        int currenttimestamp = ChallengeManger.GetSharedInstance().ServerTimerStamp;
        // Seconds elapsed since the saved timestamp.
        int difference = currenttimestamp - totallives;
        // Time left in the current period. With 1800 seconds per life and a difference of 4000,
        // two full periods use 3600 and 400 remain, giving 1400.
        float remainingtime = TimerforEachLife - (difference - (difference / TimerforEachLife * TimerforEachLife));
        // The saved lives plus one per whole elapsed period; 4000 seconds adds 2. The total is
        // then capped at Maxlifes.
        int numlines = (int)(livesawarded + (difference / TimerforEachLife));
        numlines = PVP_MainDriver.Clampvalue(numlines, Maxlifes);
        numberoflifes = numlines;
        timer = new CountDownTimer((int)remainingtime);
        EventDelegate event_ = new EventDelegate(this, "Timecomplted");
        timer.Timercomplted.Add(event_);
        timer.Settime((int)remainingtime);
        updatelives();
    }

    // Update is called once per frame
    void Update()
    {
        if (timer != null)
        {
            timertext.text = timer.GetFormatTime();
        }
    }

    public void Timecomplted()
    {
        numberoflifes++;
        numberoflifes = PVP_MainDriver.Clampvalue(numberoflifes, Maxlifes);       
        // The timer is cleared before AddLifetime so the finished timer is not stopped. A new
        // period starts even at the cap, and the clamp keeps the count at Maxlifes.
        timer = null;
        AddLifetime();
        updatelives();
        SaveLivesData(true);
    }

    void updatelives()
    {
        if (numberoflifes >= Maxlifes)
        {
            timertext.gameObject.SetActive(false);
            PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Anchor - Bottom/PanelStaticRooms/nextlife_button/Label").GetComponent<UILabel>().text = "    LIVES ARE FULL ";
        }
        else
        {
            timertext.gameObject.SetActive(true);
            PVP_UIController.GetSharedInstance().Challengesystems.transform.FindChild("Anchor - Bottom/PanelStaticRooms/nextlife_button/Label").GetComponent<UILabel>().text = " NEXT LIFE IN ";
        }
        for (int i = 0; i < slots.Count; i++)
        {

            // Slots below the life count show white and the rest grey; 3 lives of 5 leaves slots 3
            // and 4 grey.
            if (i >= numberoflifes)
            {
                slots[i].GetComponent<UISprite>().color = Color.grey;
            }
            else
            {
                slots[i].GetComponent<UISprite>().color = Color.white;
            }

        }
    }
    public void SaveLivesData(bool savetime)
    {
        runtimer = false;
        // Estimates the current server time as the saved server time plus the seconds the game has
        // run since currenttime was recorded.
        int totaltime = (int)Time.time - ChallengeManger.GetSharedInstance().currenttime + ChallengeManger.GetSharedInstance().savedservertime;        
        SessionManager.m_Instance.AddTimestampforchallengelifes(totaltime, numberoflifes, savetime);
    }
    void OnApplicationQuit()
    {
        SaveLivesData(false);
    }

    public void SetlifetoFull()
    {
        PVP_MainDriver.GetSharedInstance().DestroyPopUp();

        if (!UIController.GetSharedInstance().isDilithiumUsageOn)
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
            return;
        }

        if (HUDdisplay.g_iDilithium >= speedupcost)
        {
            numberoflifes = Maxlifes;
            updatelives();
            SaveLivesData(false);
            PVP_MainDriver.GetSharedInstance().ChangesCostValues(false, 0, 0, 0, speedupcost, 0, 0);

            Hashtable args = new Hashtable();
            args.Add("Lives_Purchased", Maxlifes);
            args.Add("Dilithium_Spent", speedupcost);
            args.Add("Event_name", ChallengeManger.GetSharedInstance().selectedchallenge.label);
            args.Add("Battle_Group", MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label);
            Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Event_Lives", args);
       }
        else
        {
            PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1", "NOT ENOUGH RESOURCES", string.Empty, "You do not have the required amount of dilithium to speed up.", string.Empty, "Ok", new EventDelegate(new EventDelegate.Callback(PVP_MainDriver.GetSharedInstance().DestroyPopUp)), null, string.Empty, 0);
        }
    }
    public void Decreaselifes()
    {
        numberoflifes--;
        numberoflifes = PVP_MainDriver.ClampMinvalue(numberoflifes, 0);
        updatelives();
        // The timer restarts only when the count has just left the cap; otherwise the existing
        // countdown continues.
        if (numberoflifes == Maxlifes - 1)
        {
            AddLifetime();
        }
        SaveLivesData(true);
        
        // Seconds until lives are full: the time left on the timer plus a full period for each
        // other missing life. With a cap of 5, 2 lives, 1800 seconds per life and 10:00 left, this
        // gives 4200.
        int numOfSeconds = (Maxlifes - numberoflifes - 1) * TimerforEachLife + timer.minutes * 60 + timer.seconds;
        Const.NOTIFICATION_TYPE notificationType = Const.NOTIFICATION_TYPE.PVP_CHALLENGE_ENERGY;
        // Any earlier notification is cancelled first, so only one "Lives Full" notification
        // remains scheduled.
        Utility.cancleNotification(Const.NOTIFICATION_PVP_CHALLENGE_ENERGY.ToString());
        Utility.scheduleNotification(notificationType, numOfSeconds, "Lives Full", Const.NOTIFICATION_PVP_CHALLENGE_ENERGY.ToString());
    }
}
