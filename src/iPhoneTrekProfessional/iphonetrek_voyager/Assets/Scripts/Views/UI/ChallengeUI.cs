/*
 * Runs the on-screen panel for a timed challenge: it finds its widgets under fixed child paths,
 * wires the buttons to handlers, and each frame eases the progress bar toward a target value,
 * writes the countdown, and recolours the panel in the last ten seconds. Player taps spend neutral
 * cubes held by the current challenge's cube manager to raise progress (button 1), clear damage
 * segments (button 2), or fire trait abilities that ShowStartOverlay assigns to buttons 3 to 5
 * from the ship's capabilities. Damage arrives through AddDamage; full progress or a full damage
 * bar marks the challenge over, and 2.4 seconds later the state becomes SUCCESS or FAILURE.
 * EventHandler callbacks keep the cube count and button highlights current and clear the ability
 * timers when TimerController destroys them. Init must run before any other member, and
 * buttonCostDict exists only after ShowStartOverlay has run while not paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// Receives events through Event_Handler_Callback once RegisterEvents (called at the end of Init)
/// has subscribed it; OnDestroy removes the subscriptions.
/// </summary>
public class ChallengeUI : MonoBehaviour, IEventListener
{
    /// <summary>
    /// Progress display; its fillAmount runs from 0 to 1 and follows m_CurrentProgressValue, so
    /// success fires when it reaches 1.
    /// </summary>
    private UISprite m_ptrProgressBar;
    /// <summary>
    /// The next three lists run in parallel: index i holds the "enable", "disable" and "locked"
    /// sprites of segment Bar(i+1). Which of the three is enabled shows that segment as damaged,
    /// empty or locked.
    /// </summary>
    private List<UISprite> m_pszActiveDamageBar;
    private List<UISprite> m_pszInActiveDamageBar;
    private List<UISprite> m_pszLockedDamageBar;
    /// <summary>
    /// Countdown text; during the last ten seconds its enabled flag is flipped by the blinking
    /// timer.
    /// </summary>
    private UILabel m_ptrTimer;
    private GameObject m_ptrTimerBg1;
    private GameObject m_ptrTimerBg2;
    private GameObject m_ptrTimerBg3;
    /// <summary>
    /// Start/pause overlay; Init takes it from PanelTraining in a training challenge and from Panel
    /// otherwise.
    /// </summary>
    private GameObject m_ptrPauseBackground;
    private UILabel m_ptrCubeCountText;
    /// <summary>
    /// Start/resume button on the overlay; its label switches between "START MISSION" and "RESUME
    /// MISSION".
    /// </summary>
    private GameObject m_ptrBtnStarMission;
    /// <summary>
    /// Play and pause sprites are swapped so that exactly the one matching the next action is shown
    /// while the challenge runs.
    /// </summary>
    private UISprite m_PlaySprite;
    private UISprite m_PauseSprite;
    private GameObject m_btnPause;
    /// <summary>
    /// Exit button; it is looked up and wired only outside training challenges, so it stays null in
    /// training.
    /// </summary>
    private GameObject m_ptrExit;
    /// <summary>
    /// Button 1 adds progress and button 2 repairs damage; buttons 3 to 5 are trait slots that
    /// ShowStartOverlay fills from ship capabilities.
    /// </summary>
    private GameObject m_ptrButton1;
    private GameObject m_ptrButton2;
    private GameObject m_ptrButton3;
    private GameObject m_ptrButton4;
    private GameObject m_ptrButton5;
    private GameObject m_ptrLeftBar;
    private GameObject m_ptrTopLeftBar;
    private GameObject m_ptrLeftCurve;
    private GameObject m_ptrRightLastBar;
    private GameObject m_ptrTapEnergyPanel;
    private GameObject m_ptrTraitOne;
    private GameObject m_ptrTraitTwo;
    private GameObject m_ptrTraitThree;
    private GameObject m_ptrTraitFour;
    private GameObject m_ptrTraitFive;
    /// <summary>
    /// Bottom face panel; its fillAmount shrinks as trait slots are added (0.513 with none, then
    /// 0.34, 0.168 and 0).
    /// </summary>
    private GameObject m_ptrFacePanel;
    private GameObject m_ptrBottomPanelBg2;
    private UILabel m_ptrEnergyText;
    private UIButton m_btnSpendDilithium;

    /// <summary>
    /// Non-null while the countdown blinks; each time this timer is destroyed the event handler
    /// replaces it and toggles the countdown label.
    /// </summary>
    private Timer m_BlinkingAnimationTimer;
    /// <summary>
    /// Number of damaged segments; it is also the index of the next segment AddDamage turns on.
    /// </summary>
    private int m_DamageValue;
    /// <summary>
    /// Target progress from 0 to 1 set by the attack handlers; Update moves m_CurrentProgressValue
    /// toward it and never moves it back down.
    /// </summary>
    private float m_ProgressValue;
    private float m_CurrentProgressValue;
    /// <summary>
    /// Set while the overlay is up after a pause; the ability handlers refuse to act while it is
    /// true.
    /// </summary>
    private bool m_bPaused;
    private GameObject m_ptrStartLabel;
    private GameObject m_ptrSuccessLabel;
    private GameObject m_ptrFailureLabel;
    /// <summary>
    /// Layout and colour for the skill text on the overlay; ShowStartOverlay overwrites them for
    /// some challenge types, and the new values stay in place for later runs of types that do not
    /// set them.
    /// </summary>
    private Vector3 skillTypePosition = new Vector3(-152.9f, 180f, 0);
    private Vector3 skillRecommendedTextPosition = new Vector3(-97.3f, 180, 0);
    private Color32 textColorForChallengeName = new Color32(49, 194, 255, 255);
    /// <summary>
    /// Number of unlocked damage segments (scenario size plus any "DamageBar+" traits); the
    /// challenge fails when m_DamageValue reaches it.
    /// </summary>
    private int m_DamageBarSize;
    private EChallengeType challengeType;
    /// <summary>
    /// Keeps the success path in Update from firing more than once per run; ShowStartOverlay clears
    /// it when a new run is prepared.
    /// </summary>
    private bool m_bChallengeFinished = false;

    private Color32 dilithiumButtonColor = new Color32(170, 56, 123, 255);

    /// <summary>
    /// Trait description panels on the overlay: index 0 describes button 1, index 1 button 2, and
    /// indices 2 to 4 the trait slots on buttons 3 to 5.
    /// </summary>
    private GameObject[] m_ptrTraitsLabels;
    /// <summary>
    /// Cube cost of each trait slot button, filled by SetButtonDelegates and read when deciding
    /// whether to dim or highlight buttons 3 to 5.
    /// </summary>
    private Dictionary<UIButton, int> buttonCostDict;

    /// <summary>
    /// Ability parameters copied from the capability record through the ref arguments of
    /// SetButtonDelegates; the caller chooses which record field lands in which variable.
    /// </summary>
    private int numberOfAdditonalIcons = 0;
    private int additionalIconsCost = 0;
    private int additionalIconsDuration = 0;
    /// <summary>
    /// Non-null while the extra-icons ability is running; GetNumberOfAdditionalCubesToBeSpawned
    /// reports a count only while this timer exists.
    /// </summary>
    private Timer additionalIconsTimer = null;
    private int haltTimerCost = 0;
    private int haltTimerDuration = 0;
    /// <summary>
    /// Non-null while the halt-timer ability runs; the main countdown stays paused until the
    /// destroy event for this timer resumes it.
    /// </summary>
    private Timer haltTimer;
    private int haltDamageCost = 0;
    private int haltDamageDuration = 0;
    /// <summary>
    /// Non-null while the halt-damage ability runs; AddDamage returns at once during that time.
    /// </summary>
    private Timer haltDamageTimer;
    private int repair2XCost = 0;
    private int attack2XCost = 0;

    /// <summary>
    /// Unity calls Awake once on creation, which is before OnEnable; it caches the widgets, clears
    /// the bars and attaches the click handlers.
    /// </summary>
    private void Awake()
    {
        // Init fills every widget field, so it must come first; the lines below dereference those
        // fields.
        Init();
        this.m_ptrProgressBar.fillAmount = 0;
        this.m_DamageValue = 0;
        // Starts every segment as empty; ShowStartOverlay later locks the ones beyond the
        // scenario's health bar size.
        for (int i = 0; i < m_pszActiveDamageBar.Count; i++)
        {
            m_pszActiveDamageBar[i].enabled = false;
            m_pszInActiveDamageBar[i].enabled = true;
        }
        // Writes the cube cost of attack and repair on the buttons; the cast assumes the scenario
        // is a Scenarios_1_4_1, and any other type throws InvalidCastException.
        this.m_ptrButton1.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().text = (((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).progressIcons).ToString();
        this.m_ptrButton2.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().text = (((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairIcons).ToString();
        // NGUI resolves these delegates by method name, so renaming AttackButton, DefenseButton,
        // PauseButton, ExitButton or StartButton breaks the wiring without a compile error.
        List<EventDelegate> rEventList = new List<EventDelegate>();
        rEventList.Add(new EventDelegate(this, "AttackButton"));
        this.m_ptrButton1.GetComponent<UIButton>().onClick = rEventList;

        List<EventDelegate> rEventList1 = new List<EventDelegate>();
        rEventList1.Add(new EventDelegate(this, "DefenseButton"));
        this.m_ptrButton2.GetComponent<UIButton>().onClick = rEventList1;

        List<EventDelegate> rEventList2 = new List<EventDelegate>();
        rEventList2.Add(new EventDelegate(this, "PauseButton"));
        this.m_btnPause.GetComponent<UIButton>().onClick = rEventList2;

        // The exit handler is attached only outside training, matching Init, which leaves
        // m_ptrExit null in training.
        if (MainDriver.GetSharedInstance().m_bIsTrainingChallenge == false)
        {
            List<EventDelegate> rEventList3 = new List<EventDelegate>();
            rEventList3.Add(new EventDelegate(this, "ExitButton"));
            this.m_ptrExit.GetComponent<UIButton>().onClick = rEventList3;
        }

        List<EventDelegate> rEventList4 = new List<EventDelegate>();
        rEventList4.Add(new EventDelegate(this, "StartButton"));
        this.m_ptrBtnStarMission.GetComponent<UIButton>().onClick = rEventList4;

        this.m_bPaused = false;

        m_bChallengeFinished = false;
    }

    /// <summary>
    /// Runs each time the panel is shown; it restores the values OnDisable blanked and refreshes
    /// the cost labels.
    /// </summary>
    private void OnEnable()
    {
        // Pause and repair are re-enabled here unless the ship tutorial is running, because
        // ShowStartOverlay disables both during that tutorial.
        if (!MainDriver.g_bIsShipTutorialRunning)
        {
            m_btnPause.GetComponent<UIButton>().enabled = true;
            m_ptrButton2.GetComponent<UIButton>().enabled = true;
        }
        // Without a cube manager no cubes can be spent, so the count shows 0 and buttons 1 and 2
        // get the dimmed colours.
        if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null)
        {
            this.m_ptrCubeCountText.text = ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount().ToString();
        }
        else
        {
            this.m_ptrCubeCountText.text = "0";
            m_ptrButton1.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
            m_ptrButton1.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
            m_ptrButton1.GetComponent<UIButton>().UpdateColor(true);
            m_ptrButton2.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
            m_ptrButton2.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
            m_ptrButton2.GetComponent<UIButton>().UpdateColor(true);
        }
        // OnDisable zeroes the bar but leaves m_CurrentProgressValue as it was, so re-enabling
        // shows the same progress as before.
        this.m_ptrProgressBar.fillAmount = m_CurrentProgressValue;

        this.m_ptrButton1.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().text = (((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).progressIcons).ToString();
        this.m_ptrButton2.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().text = (((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairIcons).ToString();
    }

    /// <summary>
    /// Clears only the displayed values; the progress and damage fields keep their state for
    /// OnEnable.
    /// </summary>
    private void OnDisable()
    {
        this.m_ptrCubeCountText.text = "0";
        this.m_ptrProgressBar.fillAmount = 0;
    }

    private void OnDestroy()
    {
        // Pairs with RegisterEvents in Init so the handler is not called after this object is
        // gone.
        UnRegisterEvents();
    }

    /// <summary>
    /// Looks up each widget by a fixed path under this transform; renaming a child in the prefab
    /// makes FindChild return null and the following GetComponent call throw.
    /// </summary>
    private void Init()
    {
        m_ptrProgressBar = transform.FindChild("Anchor - Top/Panel/Barfillone/Bar").GetComponent<UISprite>();
        m_pszActiveDamageBar = new List<UISprite>();
        m_pszInActiveDamageBar = new List<UISprite>();
        m_pszLockedDamageBar = new List<UISprite>();
        // Segments are named Bar1 to Bar10, giving list indices 0 to 9, so every list holds ten
        // sprites.
        for (int i = 1; i <= 10; i++)
        {
            m_pszActiveDamageBar.Add(transform.FindChild("Anchor - Top/Panel/Barfilltwo/Panel/Bar" + i + "/enable").GetComponent<UISprite>());
            m_pszInActiveDamageBar.Add(transform.FindChild("Anchor - Top/Panel/Barfilltwo/Panel/Bar" + i + "/disable").GetComponent<UISprite>());
            m_pszLockedDamageBar.Add(transform.FindChild("Anchor - Top/Panel/Barfilltwo/Panel/Bar" + i + "/locked").GetComponent<UISprite>());
        }

        m_ptrTimer = transform.FindChild("Anchor - Top/Panel/Timer/BGone/lbl_timer").GetComponent<UILabel>();
        m_ptrTimerBg1 = transform.FindChild("Anchor - Top/Panel/Timer/BGone").gameObject;
        m_ptrTimerBg2 = transform.FindChild("Anchor - Top/Panel/Timer/BGTwo").gameObject;
        m_ptrTimerBg3 = transform.FindChild("Anchor - Top/Panel/Timer/BGthree").gameObject;
        // In training the overlay comes from PanelTraining and the normal Panel is hidden so only
        // one overlay can show.
        m_ptrPauseBackground = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? transform.FindChild("Anchor - Center/PanelTraining").gameObject : transform.FindChild("Anchor - Center/Panel").gameObject;
        if (MainDriver.GetSharedInstance().m_bIsTrainingChallenge)
        {
            transform.FindChild("Anchor - Center/Panel").gameObject.SetActive(false);
        }
        m_ptrPauseBackground.SetActive(true);
        m_ptrCubeCountText = transform.FindChild("Anchor - Bottom/Panel/BGone/CubeCount").GetComponent<UILabel>();
        m_ptrBtnStarMission = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? transform.FindChild("Anchor - Center/PanelTraining/btn_Accept").gameObject : transform.FindChild("Anchor - Center/Panel/btn_Accept").gameObject;
        if (MainDriver.GetSharedInstance().m_bIsTrainingChallenge == false)
        {
            m_ptrExit = transform.FindChild("Anchor - Center/Panel/btn_Reject").gameObject;
        }
        m_PlaySprite = transform.FindChild("Anchor - Top/Panel/BorderYellow/btnplay").GetComponent<UISprite>();
        m_PauseSprite = transform.FindChild("Anchor - Top/Panel/BorderYellow/btnpause").GetComponent<UISprite>();
        m_btnPause = transform.FindChild("Anchor - Top/Panel/BorderYellow").gameObject;
        m_ptrTopLeftBar = transform.FindChild("Anchor - Top/Panel/BGBar").gameObject;
        m_ptrButton1 = transform.FindChild("Anchor - Bottom/Panel/Button1").gameObject;
        m_ptrButton2 = transform.FindChild("Anchor - Bottom/Panel/Button2").gameObject;
        m_ptrButton3 = transform.FindChild("Anchor - Bottom/Panel/Button3").gameObject;
        m_ptrButton4 = transform.FindChild("Anchor - Bottom/Panel/Button4").gameObject;
        m_ptrButton5 = transform.FindChild("Anchor - Bottom/Panel/Button5").gameObject;
        // The dilithium button has two children: "Initial" is shown while the overlay is up and
        // "Load" while the challenge runs.
        m_btnSpendDilithium = transform.FindChild("Anchor - Top/Panel/SpendDilithium").GetComponent<UIButton>();
        m_btnSpendDilithium.transform.FindChild("Initial").gameObject.SetActive(true);
        m_btnSpendDilithium.transform.FindChild("Load").gameObject.SetActive(false);
        // Sets the dilithium button's enabled state and colour from the current balance and
        // tutorial flags.
        updateDilithiumButtonStatus();
        m_ptrFacePanel = transform.FindChild("Anchor - Bottom/Panel/BGBack").gameObject;
        m_ptrBottomPanelBg2 = transform.FindChild("Anchor - Bottom/Panel/BGtwo").gameObject;
        m_ptrLeftCurve = transform.FindChild("Anchor - Bottom/Panel/BgLeftCurve").gameObject;
        m_ptrRightLastBar = transform.FindChild("Anchor - Bottom/Panel/BGLast").gameObject;
        m_ptrEnergyText = transform.FindChild("Anchor - Bottom/Panel/BGone/TextEnergy").GetComponent<UILabel>();
        m_ptrStartLabel = transform.FindChild("Anchor - Bottom/Panel/BGstart").gameObject;
        m_ptrSuccessLabel = transform.FindChild("Anchor - Bottom/Panel/BGsuccess").gameObject;
        m_ptrFailureLabel = transform.FindChild("Anchor - Bottom/Panel/BGalert").gameObject;
        // 0.513 is the face panel fill with no trait slot; SetButtonDelegates lowers it as slots 3
        // to 5 are filled.
        m_ptrFacePanel.GetComponent<UISprite>().fillAmount = 0.513f;
        m_ptrLeftBar = transform.FindChild("Anchor - Left/LeftPanel").gameObject;
        m_ptrTapEnergyPanel = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? transform.FindChild("Anchor - Center/PanelTraining/TapEnergyPanel").gameObject : transform.FindChild("Anchor - Center/Panel/TapEnergyPanel").gameObject;
        m_ptrTraitOne = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? transform.FindChild("Anchor - Center/PanelTraining/TraitOne").gameObject : transform.FindChild("Anchor - Center/Panel/TraitOne").gameObject;
        m_ptrTraitTwo = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? transform.FindChild("Anchor - Center/PanelTraining/TraitTwo").gameObject : transform.FindChild("Anchor - Center/Panel/TraitTwo").gameObject;
        m_ptrTraitThree = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? transform.FindChild("Anchor - Center/PanelTraining/TraitThree").gameObject : transform.FindChild("Anchor - Center/Panel/TraitThree").gameObject;
        m_ptrTraitFour = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? transform.FindChild("Anchor - Center/PanelTraining/TraitFour").gameObject : transform.FindChild("Anchor - Center/Panel/TraitFour").gameObject;
        m_ptrTraitFive = MainDriver.GetSharedInstance().m_bIsTrainingChallenge ? transform.FindChild("Anchor - Center/PanelTraining/TraitFive").gameObject : transform.FindChild("Anchor - Center/Panel/TraitFive").gameObject;

        // The description panels are taken from whichever overlay was chosen above, so they belong
        // to the training or normal overlay to match.
        m_ptrTraitsLabels = new GameObject[5];
        this.m_ptrTraitsLabels[0] = m_ptrPauseBackground.transform.FindChild("TraitOne").gameObject;
        this.m_ptrTraitsLabels[1] = m_ptrPauseBackground.transform.FindChild("TraitTwo").gameObject;
        this.m_ptrTraitsLabels[2] = m_ptrPauseBackground.transform.FindChild("TraitThree").gameObject;
        this.m_ptrTraitsLabels[3] = m_ptrPauseBackground.transform.FindChild("TraitFour").gameObject;
        this.m_ptrTraitsLabels[4] = m_ptrPauseBackground.transform.FindChild("TraitFive").gameObject;
        // Registration comes last because the handler reads the fields found above.
        RegisterEvents();
    }

    /// <summary>
    /// Called every frame: it eases the progress bar, checks for success, recolours the panel under
    /// ten seconds, shows the countdown, and drives one step of the intro tutorial.
    /// </summary>
    public void Update()
    {
        // The bar moves at 0.5 of its length per second; for example, a target of 0.25 from 0 is
        // reached in 0.5 seconds, and an empty-to-full move takes 2 seconds.
        if (m_CurrentProgressValue < m_ProgressValue)
        {
            m_CurrentProgressValue = Mathf.MoveTowards(m_CurrentProgressValue, m_ProgressValue, 0.5f * Time.deltaTime);
            m_ptrProgressBar.fillAmount = m_CurrentProgressValue;

            // Success needs a full bar, no earlier success in this run, and no end already set by
            // the challenge; a challenge that has just failed cannot then succeed.
            if (m_ptrProgressBar.fillAmount >= 1f && !m_bChallengeFinished && !ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver)
            {
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ChallengeProgressBarLevelFull, 1.0f, false, 1);
                m_bChallengeFinished = true;
                ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver = true;
                // Setting the target to 0 stops further easing while m_CurrentProgressValue stays
                // at 1 until ShowStartOverlay resets it.
                m_ProgressValue = 0;
                m_DamageValue = 0;
                m_ptrSuccessLabel.animation.Play("ChallengeBottomPanelsAnim");
                if (MainDriver.g_bIsShipTutorialRunning)
                {
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
                }
                // The 2.4-second delay lets the success animation play before SetChallengeSuccess,
                // called by name, changes the state.
                Invoke("SetChallengeSuccess", 2.4f);
            }
        }

        // Before the challenge starts this timer is null, and the else branch below shows the
        // scenario's total time instead.
        Timer pszTimer = ChallengeControl.SharedInstance().GetCurrentChallenge().GetRemainingTime();

        if (pszTimer != null)
        {
            // Remaining time is in milliseconds, so 10000 is the last ten seconds; the colours are
            // applied again each frame while this holds.
            if (pszTimer.GetTimeRemaining() <= 10000)
            {
                m_ptrButton1.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                m_ptrButton2.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                m_ptrButton3.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                m_ptrButton4.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                m_ptrButton5.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                m_ptrFacePanel.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                m_ptrCubeCountText.color = new Color32(225, 15, 25, 255);
                m_ptrEnergyText.color = new Color32(225, 15, 25, 255);
                m_ptrTimerBg1.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                m_ptrTimerBg2.GetComponent<UISprite>().color = new Color32(100, 0, 0, 255);
                m_ptrTimerBg3.GetComponent<UISprite>().color = new Color32(100, 0, 0, 255);
                m_ptrBottomPanelBg2.GetComponent<UISprite>().color = new Color32(100, 0, 0, 255);
                m_ptrLeftBar.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                m_ptrRightLastBar.GetComponent<UISprite>().color = new Color32(100, 0, 0, 255);
                m_ptrTopLeftBar.GetComponent<UISprite>().color = new Color32(100, 0, 0, 255);
                m_ptrLeftCurve.GetComponent<UISprite>().color = new Color32(100, 0, 0, 255);
                m_ptrProgressBar.GetComponent<UISprite>().color = new Color32(225, 15, 25, 255);
                for (int i = 0; i < m_pszActiveDamageBar.Count; i++)
                {
                    UISprite tempDamageBar = m_pszActiveDamageBar[i];
                    tempDamageBar.color = new Color32(225, 15, 25, 255);
                }
                
                // Starts the blink chain once; the TIMER_DESTROYED handler then re-creates the
                // 0.4-second timer each time it ends.
                if (m_BlinkingAnimationTimer == null)
                {
                    m_BlinkingAnimationTimer = TimerController.SharedInstance().AddTimer(0.4f, Const.NOTIFICATION_TYPE.NONE, null);
                }
            }

            //Show tewenty seconds remaining during new mission tutorial
            String[] time = pszTimer.GetFormattedTimeRemaining().formattedTime.Split(':');
            // The formatted time splits on ':' into hours, minutes and seconds; with three parts
            // the hours are dropped, so "0:02:30" shows as "02:30".
            if (time.Length > 2)
            {
                m_ptrTimer.text = time[1] + ":" + time[2];
            }
            else
            {
                m_ptrTimer.text = pszTimer.GetFormattedTimeRemaining().formattedTime;
            }

            // Intro tutorial only: at steps 13, 14 or 16 the pop-up is raised once, when the whole
            // seconds left equal 20.
            if (!MainDriver.g_bIsIntroMissionFinished)
            {
                int currentTutorialCount = TutorialController.getSharedInstance().newChallengeStepCount;
                if (currentTutorialCount == 13 || currentTutorialCount == 14 || currentTutorialCount==16)
                {
                    if (!TutorialController.getSharedInstance().isNewChallengeTimerPopUpEnabled)
                    {
                        // Integer division truncates, so any remaining time from 20000 to 20999 ms
                        // counts as 20 seconds.
                        int remainingTimeInSeconds = (int)pszTimer.GetTimeRemaining();
                        remainingTimeInSeconds = remainingTimeInSeconds / 1000;
                        if (remainingTimeInSeconds == 20)
                        {
                            // The step is forced to 14, the tutorial advanced, and the countdown
                            // paused; the flag set last keeps this from repeating on later frames.
                            TutorialController.getSharedInstance().setNewChallengeTutorialCount(14);
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                            ChallengeControl.SharedInstance().GetCurrentChallenge().pauseChallengeTimer();
                            TutorialController.getSharedInstance().isNewChallengeTimerPopUpEnabled = true;
                        }

                    }
                }
            }



        }
        else if (!m_bChallengeFinished)
        {
            // The scenario's total time is in seconds and Time_HHMMSS takes milliseconds, hence
            // the factor 1000; the same hour-dropping rule is applied.
            Time_HHMMSS time = new Time_HHMMSS(((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).totalChallengeTime * 1000);
            var strings = time.formattedTime.Split(':');
            if (strings.Length > 2)
                m_ptrTimer.text = strings[1]+":"+strings[2];
            else
                m_ptrTimer.text = time.formattedTime;
        }
    }

    /// <summary>
    /// Pressed Attack.
    /// </summary>
    public void AttackButton()
    {
        // The handler acts only when not paused, a cube manager exists, the challenge is not over,
        // and the neutral cubes cover progressIcons; otherwise the tap does nothing.
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && !ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() >= ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).progressIcons)
        {
            if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.MEDICAL)
            {
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_MedicalTricorderSound, 1.0f, false, 1);
            }
            else
            {
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpecialAbilitySound, 1.0f, false, 1);
            }
            // Cubes are spent before any progress is added, and SetButtonsActivated below reads
            // the reduced count.
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().DecrementNeutralCubesCount(((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).progressIcons);
            // During the intro tutorial the first spend also hides the tutorial view, resumes the
            // countdown the tutorial paused, and re-allows cube collection.
            if (!MainDriver.g_bIsIntroMissionFinished)
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
                ChallengeControl.SharedInstance().GetCurrentChallenge().resumeChallengeTimer();
                ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().m_CollectCubeEnabled = true;
                int cubeCount = ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount();
                int currentCount = TutorialController.getSharedInstance().getCurrentTutorialIndex();
                // At tutorial steps 14 or 16 an arrow is shown when at least four cubes remain and
                // no arrow exists yet.
                if (currentCount == 14 || currentCount == 16)
                {
                    if (cubeCount >= 4 && TutorialController.getSharedInstance().g_ptrArrowGameObject == null)
                    {
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_TUTORIAL_ARROW, null);
                    }
                }

                m_ptrButton2.GetComponent<UIButton>().enabled = true;
            }
            // Dims each button whose cost the remaining cubes no longer cover.
            SetButtonsActivated();  
            // Adds progressPercentage points to the target: from 0.30 with a percentage of 25 the
            // result is (30 + 25) / 100 = 0.55; Lerp from 0 to 1 returns its clamped argument and
            // Clamp01 caps it at 1 again.
            this.m_ProgressValue = Mathf.Lerp(0f, 1f, ((100.0f * m_ProgressValue) + ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).progressPercentage) / 100.0f);
            this.m_ProgressValue = Mathf.Clamp01(this.m_ProgressValue);
        }
    }

    /// <summary>
    /// Pressed Defense.
    /// </summary>
    public void DefenseButton()
    {
        // Same guards as AttackButton, using repairIcons as the cost.
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && !ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() >= ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairIcons)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpecialAbilitySound, 1.0f, false, 1);
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().DecrementNeutralCubesCount(((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairIcons);
            if (!MainDriver.g_bIsIntroMissionFinished)
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
                ChallengeControl.SharedInstance().GetCurrentChallenge().resumeChallengeTimer();
                ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().m_CollectCubeEnabled = true;
                int cubeCount = ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount();
                int currentCount = TutorialController.getSharedInstance().getCurrentTutorialIndex();
                if (currentCount == 14 || currentCount == 16)
                {
                    if (cubeCount >= 4 && TutorialController.getSharedInstance().g_ptrArrowGameObject == null)
                    {
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_TUTORIAL_ARROW, null);
                    }
                }
                m_ptrButton2.GetComponent<UIButton>().enabled = true;
            }
            SetButtonsActivated();
            // Clears segments from the top down: with m_DamageValue 5 and repairValue 2, indices 4
            // and 3 return to empty; indices below 0 are skipped when repair exceeds damage.
            for (int i = 1; i <= ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairValue; i++)
            {
                if (m_DamageValue - i >= 0)
                {
                    m_pszActiveDamageBar[m_DamageValue - i].enabled = false;
                    m_pszInActiveDamageBar[m_DamageValue - i].enabled = true;
                }
            }

            // The new count is clamped to the range 0 to 9, so from 5 with repair 2 it becomes 3,
            // and from 1 with repair 2 it becomes 0.
            m_DamageValue = Mathf.Clamp(m_DamageValue - ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairValue, 0, 9);

            // The colour bands here split at 4 and 8 damaged segments, while AddDamage splits at 5
            // and 8; every active segment gets the same colour.
            Color32 tempColor = Color.green;
            if (m_DamageValue < 4)
            {
                tempColor = new Color32(0, 234, 46, 255);
            }
            else if (m_DamageValue >= 4 && m_DamageValue < 8)
            {
                tempColor = new Color32(242, 230, 0, 255);
            }
            else
            {
                tempColor = new Color32(206, 0, 8, 255);
            }

            for (int i = 0; i < m_pszActiveDamageBar.Count; i++)
            {
                UISprite tempDamageBar = m_pszActiveDamageBar[i];
                tempDamageBar.color = tempColor;
            }
        }
    }

    /// <summary>
    /// Pressed spend dilithium button.
    /// </summary>
    public void DilithiumButton()
    {
        // Acts only when not paused, with a cube manager, and once the countdown timer exists,
        // which means the challenge has started.
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && ChallengeControl.SharedInstance().GetCurrentChallenge().GetRemainingTime() != null)
        {
            // Dilithium cannot be spent during the ship tutorial or before the intro mission ends;
            // the tap is ignored.
            if ((MainDriver.g_bIsShipTutorialRunning) || !MainDriver.g_bIsIntroMissionFinished)
            {
                return;
            }
            // With usage switched off or a balance under 2, the button is disabled and greyed
            // instead of spending.
            if (!UIController.GetSharedInstance().isDilithiumUsageOn || HUDdisplay.g_iDilithium < 2)
            {
                m_btnSpendDilithium.enabled = false;
                m_btnSpendDilithium.defaultColor = Color.gray;
                m_btnSpendDilithium.UpdateColor(true);
            }
            else
            {
                // The cost of 2 is passed to HUDdisplay.ChangeCostValues and to
                // ChallengeControl.dilithiumUsed, and an analytics event records the challenge and
                // the player level.
                HUDdisplay.ChangeCostValues(false, 0, 0, 0, 2, 0, 0);
                Hashtable parameters = new Hashtable();
                parameters.Add("Item_name", ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().label);
                parameters.Add("Item_code", ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().code);
                parameters.Add("Category", ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().categoryCode);
                parameters.Add("DilithiumCost", "2");
                parameters.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
                Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Challenge_Icon_Boost", parameters);
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DilithiumSpent, 1.0f, false, 1);
                // The purchase adds ten neutral cubes through the cube manager.
                ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GenerateCubesOfType(ECubeType.NEUTRAL_CUBE, 10);
                ChallengeControl.SharedInstance().dilithiumUsed(2);
                // The balance is checked again after spending, so the button greys out once fewer
                // than 2 remain.
                if (HUDdisplay.g_iDilithium < 2)
                {
                    m_btnSpendDilithium.enabled = false;
                    m_btnSpendDilithium.defaultColor = Color.gray;
                    m_btnSpendDilithium.UpdateColor(true);
                }
            }
        }
    }

    /// <summary>
    /// Pressed Exit.
    /// </summary>
    public void ExitButton()
    {
        // Sets Abort on the first running activity found, in the order red alert, episode, away
        // mission, then stops the challenge in every case.
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AbortButtonSound, 1.0f, false, 1);
        if (RedAlertControl.SharedInstance().GetCurrentRedAlert() != null)
        {
            RedAlertControl.SharedInstance().GetCurrentRedAlert().Abort = true;
        }
        else if (EpisodeControl.SharedInstance().GetCurrentEpisode() != null)
        {
            EpisodeControl.SharedInstance().GetCurrentEpisode().Abort = true;
        }
        else if (AwayMissionControl.SharedInstance().GetCurrentAwayMission() != null)
        {
            AwayMissionControl.SharedInstance().GetCurrentAwayMission().Abort = true;
        }
        ChallengeControl.SharedInstance().StopChallenge();
        // Clears the paused flag so a later run does not start in the paused state.
        m_bPaused = false;
        if (MainDriver.g_bIsShipTutorialRunning)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ANALYTICS_STEP, "79");
        }
    }

    /// <summary>
    /// Pressed Pause.
    /// </summary>
    public void PauseButton()
    {
        // Toggles: the first branch pauses a running challenge; the else branch resumes and also
        // runs whenever the state is not IN_CHALLENGE.
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetState() == EChallengeState.IN_CHALLENGE)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_InfoTap, 1.0f, false, 1);
            m_PlaySprite.enabled = true;
            m_PauseSprite.enabled = false;
            ChallengeControl.SharedInstance().GetCurrentChallenge().PauseChallenge();

            // Ability timers are paused with the challenge so their effects do not run out while
            // the overlay is up.
            if (haltDamageTimer != null)
                haltDamageTimer.PauseTimer();
            if (haltTimer != null)
                haltTimer.PauseTimer();
            if (additionalIconsTimer != null)
                additionalIconsTimer.PauseTimer();

            m_ptrBtnStarMission.transform.FindChild("TextStartMission").GetComponent<UILabel>().text = "RESUME MISSION";
            // Disabling the colliders stops taps on the action buttons from reaching their
            // handlers while paused.
            m_ptrButton1.GetComponent<BoxCollider>().enabled = false;
            m_ptrButton2.GetComponent<BoxCollider>().enabled = false;
            m_ptrButton3.GetComponent<BoxCollider>().enabled = false;
            m_ptrButton4.GetComponent<BoxCollider>().enabled = false;
            m_ptrButton5.GetComponent<BoxCollider>().enabled = false;
            // m_bPaused must be true before ShowStartOverlay, because that method skips its whole
            // per-run reset when paused.
            m_bPaused = true;
            
            ShowStartOverlay();
            // Stops the looping gameplay music for this challenge type; types not listed have no
            // music to stop.
            switch (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType)
            {
                case EChallengeType.DIPLOMACY:
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeGameplay, true, false);
                    break;
                case EChallengeType.ENGINEERING:
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeGameplay, true, false);
                    break;
                case EChallengeType.MEDICAL:
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeGameplay, true, false);
                    break;
                case EChallengeType.SCIENCE:
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeGameplay, true, false);
                    break;
            }
        }
        else
        {
            // Resume path; the sound plays before the check, so a tap with no cube manager still
            // plays it and then returns.
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_StartMission, 1.0f, false, 1);
            if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() == null)
            {
                return;                
            }
            m_PlaySprite.enabled = false;
            m_PauseSprite.enabled = true;
            ChallengeControl.SharedInstance().GetCurrentChallenge().ResumeChallenge();

            if (haltDamageTimer != null)
                haltDamageTimer.ResumeTimer(true);
            // ResumeChallenge is followed by a new pause of the main countdown while a halt is
            // active, so the halt keeps the countdown stopped until its own timer ends.
            if (haltTimer != null)
            {
                haltTimer.ResumeTimer(true);
                ChallengeControl.SharedInstance().GetCurrentChallenge().GetRemainingTime().PauseTimer();
            }
            if (additionalIconsTimer != null)
                additionalIconsTimer.ResumeTimer(true);

            // Switches the dilithium button from its "Initial" child to its "Load" child and
            // recomputes whether it can be used.
            m_btnSpendDilithium.transform.FindChild("Initial").gameObject.SetActive(false);
            m_btnSpendDilithium.transform.FindChild("Load").gameObject.SetActive(true);
            m_ptrButton1.GetComponent<BoxCollider>().enabled = true;
            m_ptrButton2.GetComponent<BoxCollider>().enabled = true;
            m_ptrButton3.GetComponent<BoxCollider>().enabled = true;
            m_ptrButton4.GetComponent<BoxCollider>().enabled = true;
            m_ptrButton5.GetComponent<BoxCollider>().enabled = true;
            updateDilithiumButtonStatus();

            m_ptrPauseBackground.SetActive(false);
            m_bPaused = false;
            // Restarts the looping gameplay music for the challenge type.
            switch (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType)
            {
                case EChallengeType.DIPLOMACY:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.ENGINEERING:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.MEDICAL:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.SCIENCE:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeGameplay, 1.0f, true, 1, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Pressed start mission.
    /// </summary>
    public void StartButton()
    {
        // Called from the overlay's start/resume button: when not paused it starts a new run, and
        // when paused it resumes like PauseButton.
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_StartMission, 1.0f, false, 1);
        // Turns on the main camera's CameraAspectRatio component as play begins.
        Camera.main.GetComponent<CameraAspectRatio>().enabled = true;
        m_ptrButton1.GetComponent<BoxCollider>().enabled = true;
        m_ptrButton2.GetComponent<BoxCollider>().enabled = true;
        m_ptrButton3.GetComponent<BoxCollider>().enabled = true;
        m_ptrButton4.GetComponent<BoxCollider>().enabled = true;
        m_ptrButton5.GetComponent<BoxCollider>().enabled = true;

        if (!m_bPaused)
        {
            // Each avatar in the challenge returns to its previous state before the state is set
            // to IN_CHALLENGE.
            foreach (Avatar rAvatar in ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllChallengeCharactersList())
            {
                rAvatar.RestoreToPreviousState();
            }

            ChallengeControl.SharedInstance().GetCurrentChallenge().SetState(EChallengeState.IN_CHALLENGE);

            m_btnSpendDilithium.transform.FindChild("Initial").gameObject.SetActive(false);
            m_btnSpendDilithium.transform.FindChild("Load").gameObject.SetActive(true);
            updateDilithiumButtonStatus();

            m_ptrPauseBackground.SetActive(false);
            // Plays the start banner animation, then starts the looping music for the challenge
            // type.
            m_ptrStartLabel.animation.Play("ChallengeBottomPanelsAnim");
            switch (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType) {
                case EChallengeType.DIPLOMACY:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.ENGINEERING:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.MEDICAL:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.SCIENCE:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeGameplay, 1.0f, true, 1, 0);
                    break;
            }
        }
        else
        {
            // Resume path: the same timer handling as in PauseButton, with the main countdown
            // paused again while a halt is active.
            ChallengeControl.SharedInstance().GetCurrentChallenge().ResumeChallenge();

            if (haltDamageTimer != null)
                haltDamageTimer.ResumeTimer(true);
            if (haltTimer != null)
            {
                haltTimer.ResumeTimer(true);
                ChallengeControl.SharedInstance().GetCurrentChallenge().GetRemainingTime().PauseTimer();
            }
            if (additionalIconsTimer != null)
                additionalIconsTimer.ResumeTimer(true);

            m_btnSpendDilithium.transform.FindChild("Initial").gameObject.SetActive(false);
            m_btnSpendDilithium.transform.FindChild("Load").gameObject.SetActive(true);
            updateDilithiumButtonStatus();

            m_ptrPauseBackground.SetActive(false);
            m_bPaused = false;

            switch (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType)
            {
                case EChallengeType.DIPLOMACY:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.ENGINEERING:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.MEDICAL:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeGameplay, 1.0f, true, 1, 0);
                    break;
                case EChallengeType.SCIENCE:
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeGameplay, 1.0f, true, 1, 0);
                    break;
            }
        }
        // Both branches end with the pause icon shown, as the challenge is now running.
        m_PlaySprite.enabled = false;
        m_PauseSprite.enabled = true;

        // In the ship tutorial the pause button stays grey; ShowStartOverlay has already disabled
        // it.
        if (MainDriver.g_bIsShipTutorialRunning)
        {
            m_btnPause.GetComponent<UIButton>().defaultColor = UnityEngine.Color.gray;
            m_btnPause.GetComponent<UIButton>().UpdateColor(true);
        }
    }


    /// <summary>
    /// Turns a trait slot button into a working ability: attaches the callback, shows and enables
    /// it, shrinks the face panel to fillAmount, and writes the trait's icon, label, cost and
    /// description. The trait's earning, powerIcon and duration are copied into the three ref
    /// targets in that order, so for "Timer" the halt length comes from earning and the cost from
    /// powerIcon.
    /// </summary>
    private void SetButtonDelegates(EventDelegate.Callback callback, GameObject button, float fillAmount, ShipCapabilities trait, int traitLabelIndex, ref int earning, ref int icons, ref int duration)
    {
        List<EventDelegate> rEventList = new List<EventDelegate>();
        rEventList.Add(new EventDelegate(callback));
        // The button is enabled here; ShowStartOverlay treats an enabled UIButton as an occupied
        // slot when choosing where the next trait goes.
        button.SetActive(true);
        button.GetComponent<UIButton>().enabled = true;
        button.GetComponent<UIButton>().onClick = rEventList;
        m_ptrFacePanel.GetComponent<UISprite>().fillAmount = fillAmount;
        // The button starts dimmed; the cube-collected handler highlights it when the count equals
        // its cost.
        button.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
        button.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
        button.GetComponent<UIButton>().UpdateColor(true);
        earning = trait.earning;
        icons = trait.powerIcon;
        duration = trait.duration;
        // Dictionary.Add throws for a key already present; the dictionary is created anew for each
        // run and callers pick only disabled slots, so each button is added once per run.
        buttonCostDict.Add(button.GetComponent<UIButton>(), icons);
        // The icon uses the trait code with "_2" appended and a black tint, like the default
        // buttons 1 and 2.
        button.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = trait.code + "_2";
        button.transform.FindChild("Icon").GetComponent<UISprite>().color = Color.black;
        // The size is read from button 3's icon; for button 3 that is the sprite just set, and for
        // buttons 4 and 5 it is whatever sprite button 3 currently shows.
        int width = m_ptrButton3.transform.FindChild("Icon").GetComponent<UISprite>().GetAtlasSprite().width;
        int height = m_ptrButton3.transform.FindChild("Icon").GetComponent<UISprite>().GetAtlasSprite().height;
        button.transform.FindChild("Icon").GetComponent<UISprite>().width = width;
        button.transform.FindChild("Icon").GetComponent<UISprite>().height = height;
        button.transform.FindChild("Icon").GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        button.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().text = icons.ToString();
        button.transform.FindChild("lbl_button").GetComponent<UILabel>().text = trait.label;
        m_ptrTraitsLabels[traitLabelIndex].SetActive(true);
        m_ptrTraitsLabels[traitLabelIndex].transform.FindChild("lblDescription").GetComponent<UILabel>().text = trait.description;
    }

    /// <summary>
    /// Shows the start/pause overlay and blocks play; when not paused it also resets the whole run
    /// and rebuilds the trait buttons from the ship's capabilities, so it must run before a new
    /// challenge begins.
    /// </summary>
    public void ShowStartOverlay()
    {
        // Picks the scale and panel positions for iPad-resolution screens or other screens; trait
        // panels three to five are moved only in the iPad branch.
        if (ScreenResolution.g_bIsiPadResolution)
        {
            transform.localScale = Const.OLD_CHALLENGE_UI_SCALE_IPAD;
            m_ptrLeftBar.GetComponent<UISprite>().width = 785;
            m_ptrTapEnergyPanel.GetComponent<UISprite>().transform.localPosition = Const.OLD_CHALLENGE_UI_TAP_ENERGY_PANEL_IPAD;
            m_ptrTraitOne.GetComponent<UISprite>().transform.localPosition = Const.OLD_CHALLENGE_UI_TRAIT_ONE_PANEL_IPAD;
            m_ptrTraitTwo.GetComponent<UISprite>().transform.localPosition = Const.OLD_CHALLENGE_UI_TRAIT_TWO_PANEL_IPAD;
            m_ptrTraitThree.transform.localPosition = new Vector3(89f,-60f,0f);
            m_ptrTraitFour.transform.localPosition = new Vector3(233.9f,-204.5f,0f);
            m_ptrTraitFive.transform.localPosition = new Vector3(481.3f, -60.7f, 0f);
        }
        else
        {
            transform.localScale = Const.OLD_CHALLENGE_UI_SCALE;
            m_ptrLeftBar.GetComponent<UISprite>().width = 554;
            m_ptrTapEnergyPanel.GetComponent<UISprite>().transform.localPosition = Const.OLD_CHALLENGE_UI_TAP_ENERGY_PANEL;
            m_ptrTraitOne.GetComponent<UISprite>().transform.localPosition = Const.OLD_CHALLENGE_UI_TRAIT_ONE_PANEL;
            m_ptrTraitTwo.GetComponent<UISprite>().transform.localPosition = Const.OLD_CHALLENGE_UI_TRAIT_TWO_PANEL;
        }
        m_PlaySprite.enabled = true;
        m_PauseSprite.enabled = false;
        m_ptrPauseBackground.SetActive(true);

        m_btnSpendDilithium.transform.FindChild("Initial").gameObject.SetActive(true);
        m_btnSpendDilithium.transform.FindChild("Load").gameObject.SetActive(false);

        // Removes any speech bubble of the current challenge while the overlay covers the scene.
        ChallengeControl.SharedInstance().GetCurrentChallenge().DestroySpeechBubble();

        m_ptrButton1.GetComponent<BoxCollider>().enabled = false;
        m_ptrButton2.GetComponent<BoxCollider>().enabled = false;
        m_ptrButton3.GetComponent<BoxCollider>().enabled = false;
        m_ptrButton4.GetComponent<BoxCollider>().enabled = false;
        m_ptrButton5.GetComponent<BoxCollider>().enabled = false;

        // The dilithium button stays disabled until play resumes and updateDilithiumButtonStatus
        // runs.
        m_btnSpendDilithium.enabled = false;
        m_btnSpendDilithium.defaultColor = Color.gray;
        m_btnSpendDilithium.UpdateColor(true);

        int recomendedSkillToCompleteMission = ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeDifficultyLevel() * 20; //Ex: Level(1) -> Skill(20). Level(3) -> Skill(60)

        List<int> officerSkillList = ChallengeControl.SharedInstance().GetCurrentChallenge().GetOfficersSkillList(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType); //Bring average skill from the current users
        // Integer division truncates the officers' average skill: skills 45, 50 and 52 give 147 /
        // 3 = 49.
        int totalSkillAvg = 0;
        for (int i = 0; i < officerSkillList.Count; i++)
        {
            totalSkillAvg += officerSkillList[i];
        }
        totalSkillAvg = totalSkillAvg / officerSkillList.Count;

        UILabel currentSkillAvgText = m_ptrPauseBackground.transform.FindChild("TextCurrentAvgNum").GetComponent<UILabel>();
        UILabel recomendedSkillToCompleteMissionText = m_ptrPauseBackground.transform.FindChild("TextRequiredAvgNum").GetComponent<UILabel>();
        UILabel skilltype = m_ptrPauseBackground.transform.FindChild("TextSkillType").GetComponent<UILabel>();
        UILabel skillRecommendedFor= m_ptrPauseBackground.transform.FindChild("TextSkillRecommended for").GetComponent<UILabel>();
        currentSkillAvgText.text = Convert.ToString(totalSkillAvg);
        recomendedSkillToCompleteMissionText.text = Convert.ToString(recomendedSkillToCompleteMission);
        skilltype.text = ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().skill;
        m_btnPause.GetComponent<UIButton>().enabled = true;
        // The exit button is re-enabled only where it exists, outside training.
        if (MainDriver.GetSharedInstance().m_bIsTrainingChallenge == false)
        {
           m_ptrExit.GetComponent<UIButton>().enabled = true;
        }

        // During the ship tutorial both repair and pause are disabled and greyed; OnEnable
        // re-enables them when the tutorial is off.
        if (MainDriver.g_bIsShipTutorialRunning)
        {
            m_ptrButton2.GetComponent<UIButton>().enabled = false;
            m_ptrButton2.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
            m_ptrButton2.GetComponent<UIButton>().UpdateColor(true);

            m_btnPause.GetComponent<UIButton>().enabled = false;
            m_btnPause.GetComponent<UIButton>().defaultColor = Color.gray;
            m_btnPause.GetComponent<UIButton>().UpdateColor(true);
        }
        // Everything below is the per-run reset and is skipped when the overlay is opened by a
        // pause.
        if (!m_bPaused)
        {
            m_bChallengeFinished = false;
            m_ptrBtnStarMission.transform.FindChild("TextStartMission").GetComponent<UILabel>().text = "START MISSION";
            m_PauseSprite.enabled = false;
            m_PlaySprite.enabled = false;
            // Sets the banner texts for the challenge type; only diplomacy and engineering change
            // the skill text positions, and only diplomacy changes its colour.
            switch (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType)
            {
                case EChallengeType.DIPLOMACY:
                    m_ptrStartLabel.GetComponentInChildren<UILabel>().text = "RESOLVE CONFLICT!";
                    m_ptrSuccessLabel.GetComponentInChildren<UILabel>().text = "DIPLOMACY SUCCESS!";
                    m_ptrFailureLabel.GetComponentInChildren<UILabel>().text = "DIPLOMACY FAILED!";
                    skillTypePosition = new Vector3(-140.6f, 180f, 0);
                    skillRecommendedTextPosition = new Vector3(-72.7f, 180, 0);
                    textColorForChallengeName = new Color32(182, 145, 18, 255);
                    break;
                case EChallengeType.ENGINEERING:
                    m_ptrStartLabel.GetComponentInChildren<UILabel>().text = "ENGINEER SOLUTION!";
                    m_ptrSuccessLabel.GetComponentInChildren<UILabel>().text = "ENGINEERING SUCCESS!";
                    m_ptrFailureLabel.GetComponentInChildren<UILabel>().text = "ENGINEERING FAILED!";
                    skillTypePosition = new Vector3(-131.9f, 180f, 0);
                    skillRecommendedTextPosition = new Vector3(-56.4f, 180, 0);
                    break;
                case EChallengeType.MEDICAL:
                    m_ptrStartLabel.GetComponentInChildren<UILabel>().text = "BEGIN PROCEDURE!";
                    m_ptrSuccessLabel.GetComponentInChildren<UILabel>().text = "PROCEDURE SUCCESS!";
                    m_ptrFailureLabel.GetComponentInChildren<UILabel>().text = "PROCEDURE FAILED!";
                    break;
                case EChallengeType.SCIENCE:
                    m_ptrStartLabel.GetComponentInChildren<UILabel>().text = "INVESTIGATE THEORY!";
                    m_ptrSuccessLabel.GetComponentInChildren<UILabel>().text = "SCIENCE SUCCESS!";
                    m_ptrFailureLabel.GetComponentInChildren<UILabel>().text = "SCIENCE FAILED!";
                    break;
            }
            skilltype.transform.localPosition = skillTypePosition;
            skillRecommendedFor.transform.localPosition = skillRecommendedTextPosition;
            currentSkillAvgText.color = textColorForChallengeName;
            recomendedSkillToCompleteMissionText.color = textColorForChallengeName;
            skilltype.color = textColorForChallengeName;
            // Hides the success and failure banners until their animations are played.
            m_ptrFailureLabel.GetComponent<UISprite>().enabled=false;
            m_ptrFailureLabel.transform.GetChild(0).GetComponent<UILabel>().enabled=false;
            m_ptrSuccessLabel.GetComponent<UISprite>().enabled = false;
            m_ptrSuccessLabel.transform.GetChild(0).GetComponent<UILabel>().enabled = false;
            Scenarios_1_4_1 scenario = ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario() as Scenarios_1_4_1;
            m_DamageBarSize = 0;
            m_DamageValue = 0;
            // Unlocks the first healthBarSize segments and locks the rest: with a size of 6,
            // indices 0 to 5 are empty, 6 to 9 are locked, and m_DamageBarSize becomes 6.
            for (int i = 0; i < this.m_pszLockedDamageBar.Count; i++)
            {
                if (i < scenario.healthBarSize)
                {
                    m_pszLockedDamageBar[i].enabled = false;
                    m_pszInActiveDamageBar[i].enabled = true;
                    m_pszActiveDamageBar[i].enabled = false;
                    m_DamageBarSize++;
                }
                else
                {
                    m_pszLockedDamageBar[i].enabled = true;
                    m_pszInActiveDamageBar[i].enabled = false;
                    m_pszActiveDamageBar[i].enabled = false;
                }
            }
            // Clears a blink left from the last run: the label is shown, and dropping the
            // reference stops the old chain because its destroy event no longer matches.
            this.m_ptrTimer.enabled = true;
            m_BlinkingAnimationTimer = null;

            // Both the target and the displayed progress go back to 0, so Update does not ease
            // from a leftover value.
            this.m_CurrentProgressValue = 0f;
            this.m_ProgressValue = 0f;
            this.m_ptrProgressBar.fillAmount = 0f;
            this.m_ptrProgressBar.GetComponent<UISprite>().color = new Color32(0, 129, 158, 255);

            this.m_ptrBtnStarMission.animation.Play("OldChallengeStartAnimation");
            // A fresh cost table for this run, filled again by SetButtonDelegates below.
            this.buttonCostDict = new Dictionary<UIButton, int>();
            this.m_ptrFacePanel.GetComponent<UISprite>().color = new Color32(0, 140, 175, 225);
            this.m_ptrCubeCountText.color = new Color32(0, 0, 0, 255);
            this.m_ptrEnergyText.color = new Color32(0, 0, 0, 255);
            this.m_ptrTimerBg1.GetComponent<UISprite>().color = new Color32(235, 180, 70, 255);
            this.m_ptrTimerBg2.GetComponent<UISprite>().color = new Color32(245, 200, 125, 255);
            this.m_ptrTimerBg3.GetComponent<UISprite>().color = new Color32(235, 180, 70, 255);
            this.m_ptrBottomPanelBg2.GetComponent<UISprite>().color = new Color32(235, 180, 40, 255);
            this.m_ptrLeftBar.GetComponent<UISprite>().color = new Color32(2, 141, 172, 255); 
            this.m_ptrRightLastBar.GetComponent<UISprite>().color = new Color32(235, 180, 69, 255);
            this.m_ptrTopLeftBar.GetComponent<UISprite>().color = new Color32(235, 180, 69, 255);
            this.m_ptrLeftCurve.GetComponent<UISprite>().color = new Color32(2, 141, 172, 255);
            // Each enabled button starts in the dimmed colours; highlights return as cubes are
            // collected.
            if (m_ptrButton1.GetComponent<UIButton>().enabled)
            {
                m_ptrButton1.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
                m_ptrButton1.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
                m_ptrButton1.GetComponent<UIButton>().UpdateColor(true);
            }
            if (m_ptrButton2.GetComponent<UIButton>().enabled)
            {
                m_ptrButton2.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
                m_ptrButton2.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
                m_ptrButton2.GetComponent<UIButton>().UpdateColor(true);
            }
            if (m_ptrButton3.GetComponent<UIButton>().enabled)
            {
                m_ptrButton3.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
                m_ptrButton3.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
                m_ptrButton3.GetComponent<UIButton>().UpdateColor(true);
            }
            if (m_ptrButton4.GetComponent<UIButton>().enabled)
            {
                m_ptrButton4.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
                m_ptrButton4.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
                m_ptrButton4.GetComponent<UIButton>().UpdateColor(true);
            }
            if (m_ptrButton5.GetComponent<UIButton>().enabled)
            {
                m_ptrButton5.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
                m_ptrButton5.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
                m_ptrButton5.GetComponent<UIButton>().UpdateColor(true);
            }
            // Slots 3 to 5 and their descriptions are hidden and their UIButtons disabled, which
            // marks all three as free for the loop below.
            this.m_ptrTraitsLabels[2].SetActive(false);
            this.m_ptrTraitsLabels[3].SetActive(false);
            this.m_ptrTraitsLabels[4].SetActive(false);
            m_ptrButton3.GetComponent<UIButton>().enabled = false;
            m_ptrButton3.SetActive(false);
            m_ptrButton4.GetComponent<UIButton>().enabled = false;
            m_ptrButton4.SetActive(false);
            m_ptrButton5.GetComponent<UIButton>().enabled = false;
            m_ptrButton5.SetActive(false);
            m_ptrFacePanel.GetComponent<UISprite>().fillAmount = 0.513f;
            // Each capability lists the challenge types it serves as comma-separated text; a
            // capability counts when one of those types matches the current challenge.
            for (int i = 0; i < Map.GetSharedInstance().m_pszCurrentShipCapabilities.Count; i++)
            {
                string[] types = Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].type.Split(',');
                for (int j = 0; j < types.Length; j++)
                {
                    if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == ChallengeData.GetChallengeTypeFromString(types[j]))
                    {
                        // Non-default capabilities add something: "DamageBar+" unlocks the next
                        // locked segment, up to ten in total, and the other known earning types
                        // take the first free slot among buttons 3, 4 and 5.
                        if (Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].is_default == false)
                        {
                            int traitEarning = 0;
                            int traitIcons = 0;
                            if(Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].earningType == "DamageBar+")
                            {
                                if (m_DamageBarSize < m_pszLockedDamageBar.Count)
                                {
                                    this.m_pszLockedDamageBar[m_DamageBarSize].enabled = false;
                                    this.m_pszInActiveDamageBar[m_DamageBarSize].enabled = true;
                                    m_DamageBarSize++;
                                }
                            }
                            else if (Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].earningType == "Additional Icons")
                            {
                                // When all three slots are taken, the capability is not shown; the
                                // fill amounts 0.34, 0.168 and 0 match one, two and three filled
                                // slots.
                                if (!m_ptrButton3.GetComponent<UIButton>().enabled)
                                {
                                    SetButtonDelegates(AdditionIcons, m_ptrButton3, 0.34f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 2, ref numberOfAdditonalIcons, ref additionalIconsCost, ref additionalIconsDuration);
                                }
                                else if (!m_ptrButton4.GetComponent<UIButton>().enabled)
                                {
                                    SetButtonDelegates(AdditionIcons, m_ptrButton4, 0.168f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 3, ref numberOfAdditonalIcons, ref additionalIconsCost, ref additionalIconsDuration);
                                }
                                else if (!m_ptrButton5.GetComponent<UIButton>().enabled)
                                {
                                    SetButtonDelegates(AdditionIcons, m_ptrButton5, 0.0f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 4, ref numberOfAdditonalIcons, ref additionalIconsCost, ref additionalIconsDuration);
                                }
                            }
                            else if(Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].earningType == "Timer")
                            {
                                if (!m_ptrButton3.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    // temp receives the duration field, which this ability does
                                    // not use; the halt length comes from the capability's
                                    // earning.
                                    SetButtonDelegates(HaltTimer, m_ptrButton3, 0.34f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 2, ref haltTimerDuration, ref haltTimerCost, ref temp);
                                }
                                else if (!m_ptrButton4.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(HaltTimer, m_ptrButton4, 0.168f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 3, ref haltTimerDuration, ref haltTimerCost, ref temp);
                                }
                                else if (!m_ptrButton5.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(HaltTimer, m_ptrButton5, 0.0f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 4, ref haltTimerDuration, ref haltTimerCost, ref temp);
                                }
                            }
                            else if(Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].earningType == "Halt Damage")
                            {
                                if (!m_ptrButton3.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(HaltDamage, m_ptrButton3, 0.34f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 2, ref temp, ref haltDamageCost, ref haltDamageDuration);
                                }
                                else if (!m_ptrButton4.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(HaltDamage, m_ptrButton4, 0.168f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 3, ref temp, ref haltDamageCost, ref haltDamageDuration);
                                }
                                else if (!m_ptrButton5.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(HaltDamage, m_ptrButton5, 0.0f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 4, ref temp, ref haltDamageCost, ref haltDamageDuration);
                                }
                            }
                            else if (Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].earningType == "Repair2X")
                            {
                                if (!m_ptrButton3.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    // The same temp receives both earning and duration, which the
                                    // doubled repair does not need; only the cost is kept.
                                    SetButtonDelegates(Repair2X, m_ptrButton3, 0.34f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 2, ref temp, ref repair2XCost, ref temp);
                                }
                                else if (!m_ptrButton4.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(Repair2X, m_ptrButton4, 0.168f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 3, ref temp, ref repair2XCost, ref temp);
                                }
                                else if (!m_ptrButton5.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(Repair2X, m_ptrButton5, 0.0f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 4, ref temp, ref repair2XCost, ref temp);
                                }
                            }
                            else if (Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].earningType == "Progress2X")
                            {
                                if (!m_ptrButton3.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(Attack2X, m_ptrButton3, 0.34f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 2, ref temp, ref attack2XCost, ref temp);
                                }
                                else if (!m_ptrButton4.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(Attack2X, m_ptrButton4, 0.168f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 3, ref temp, ref attack2XCost, ref temp);
                                }
                                else if (!m_ptrButton5.GetComponent<UIButton>().enabled)
                                {
                                    int temp = 0;
                                    SetButtonDelegates(Attack2X, m_ptrButton5, 0.0f, Map.GetSharedInstance().m_pszCurrentShipCapabilities[i], 4, ref temp, ref attack2XCost, ref temp);
                                }
                            }
                        }
                        else
                        {
                            // Default capabilities only re-skin buttons 1 and 2: "ChallengePoint%"
                            // sets the attack button's icon, label and description, and "Repair
                            // Damage" sets the repair button's.
                            int width = 0, height = 0;
                            if(Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].earningType == "ChallengePoint%")
                            {
                                m_ptrButton1.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].code + "_2";
                                m_ptrButton1.transform.FindChild("Icon").GetComponent<UISprite>().color = Color.black;
                                width = m_ptrButton1.transform.FindChild("Icon").GetComponent<UISprite>().GetAtlasSprite().width;
                                height = m_ptrButton1.transform.FindChild("Icon").GetComponent<UISprite>().GetAtlasSprite().height;
                                m_ptrButton1.transform.FindChild("Icon").GetComponent<UISprite>().width = width;
                                m_ptrButton1.transform.FindChild("Icon").GetComponent<UISprite>().height = height;
                                m_ptrButton1.transform.FindChild("Icon").GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                m_ptrButton1.transform.FindChild("lbl_button").GetComponent<UILabel>().text = Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].label;
                                this.m_ptrTraitsLabels[0].transform.FindChild("lblDescription").GetComponent<UILabel>().text = Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].description;
                            }
                            else if(Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].earningType == "Repair Damage")
                            {
                                m_ptrButton2.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].code + "_2";
                                m_ptrButton2.transform.FindChild("Icon").GetComponent<UISprite>().color = Color.black;
                                width = m_ptrButton2.transform.FindChild("Icon").GetComponent<UISprite>().GetAtlasSprite().width;
                                height = m_ptrButton2.transform.FindChild("Icon").GetComponent<UISprite>().GetAtlasSprite().height;
                                m_ptrButton2.transform.FindChild("Icon").GetComponent<UISprite>().width = width;
                                m_ptrButton2.transform.FindChild("Icon").GetComponent<UISprite>().height = height;
                                m_ptrButton2.transform.FindChild("Icon").GetComponent<UISprite>().transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                                m_ptrButton2.transform.FindChild("lbl_button").GetComponent<UILabel>().text = Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].label;
                                this.m_ptrTraitsLabels[1].transform.FindChild("lblDescription").GetComponent<UILabel>().text = Map.GetSharedInstance().m_pszCurrentShipCapabilities[i].description;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives the extra-icons count while that ability's timer is alive and 0 otherwise, including
    /// before any trait was configured.
    /// </summary>
    public int GetNumberOfAdditionalCubesToBeSpawned()
    {
        if (additionalIconsTimer != null)
            return numberOfAdditonalIcons;
        else
            return 0;
    }

    /// <summary>
    /// Extra-icons ability: after the usual guards, it spends its cost and starts a timer of the
    /// configured duration; while the timer exists the getter above reports numberOfAdditonalIcons.
    /// </summary>
    public void AdditionIcons()
    {
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && !ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() >= additionalIconsCost)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpecialAbilitySound, 1.0f, false, 1);
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().DecrementNeutralCubesCount(additionalIconsCost);
            // A second press replaces the stored timer, and the earlier timer's destroy event then
            // no longer matches and is ignored.
            additionalIconsTimer = TimerController.SharedInstance().AddTimer(additionalIconsDuration, Const.NOTIFICATION_TYPE.NONE, null);
            SetButtonsActivated();
        }
    }

    /// <summary>
    /// Halt-timer ability: it spends its cost, starts a timer of haltTimerDuration, and pauses the
    /// main countdown; the TIMER_DESTROYED handler resumes the countdown when that timer ends.
    /// </summary>
    public void HaltTimer()
    {
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && !ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() >= haltTimerCost)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpecialAbilitySound, 1.0f, false, 1);
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().DecrementNeutralCubesCount(haltTimerCost);
            haltTimer = TimerController.SharedInstance().AddTimer(haltTimerDuration, Const.NOTIFICATION_TYPE.NONE, null);
            UnityEngine.Debug.Log(haltTimerDuration);
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetRemainingTime().PauseTimer();
            // The cube manager is told about the halt so it can add challenge icons for it.
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().AddChallengeIconsForHaltTimer();
            SetButtonsActivated();
        }
    }
    
    /// <summary>
    /// Doubled repair: the same steps as DefenseButton with twice the repair value, so repairValue
    /// 2 clears four segments; 6 damaged segments become 2.
    /// </summary>
    public void Repair2X()
    {
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && !ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() >= repair2XCost)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpecialAbilitySound, 1.0f, false, 1);
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().DecrementNeutralCubesCount(repair2XCost);
            SetButtonsActivated();

            int intTempRepairPower = ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairValue * 2;
            for (int i = 1; i <= intTempRepairPower; i++)
            {
                if (m_DamageValue - i >= 0)
                {
                    m_pszActiveDamageBar[m_DamageValue - i].enabled = false;
                    m_pszInActiveDamageBar[m_DamageValue - i].enabled = true;
                }
            }

            // Clamped to the range 0 to 9, as in DefenseButton, and coloured with the same bands
            // at 4 and 8.
            m_DamageValue = Mathf.Clamp(m_DamageValue - intTempRepairPower, 0, 9);

            Color32 tempColor = Color.green;
            if (m_DamageValue < 4)
            {
                tempColor = new Color32(0, 234, 46, 255);
            }
            else if (m_DamageValue >= 4 && m_DamageValue < 8)
            {
                tempColor = new Color32(242, 230, 0, 255);
            }
            else
            {
                tempColor = new Color32(206, 0, 8, 255);
            }

            for (int i = 0; i < m_pszActiveDamageBar.Count; i++)
            {
                UISprite tempDamageBar = m_pszActiveDamageBar[i];
                tempDamageBar.color = tempColor;
            }
        }
    }

    /// <summary>
    /// Doubled attack: the same steps as AttackButton with twice the progress percentage, so a
    /// target of 0.5 with a percentage of 20 becomes (50 + 40) / 100 = 0.9.
    /// </summary>
    public void Attack2X()
    {
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && !ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() >= attack2XCost)
        {
            if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.MEDICAL)
            {
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_MedicalTricorderSound, 1.0f, false, 1);
            }
            else
            {
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpecialAbilitySound, 1.0f, false, 1);
            }
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().DecrementNeutralCubesCount(attack2XCost);
            SetButtonsActivated();
            this.m_ProgressValue = Mathf.Lerp(0f, 1f, ((100.0f * m_ProgressValue) + ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).progressPercentage * 2) / 100.0f);
            this.m_ProgressValue = Mathf.Clamp01(this.m_ProgressValue);
        }
    }

    /// <summary>
    /// Halt-damage ability: it spends its cost and starts a timer of haltDamageDuration; AddDamage
    /// does nothing while haltDamageTimer is set.
    /// </summary>
    public void HaltDamage()
    {
        if (!m_bPaused && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null && !ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() >= haltDamageCost)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpecialAbilitySound, 1.0f, false, 1);
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().DecrementNeutralCubesCount(haltDamageCost);
            haltDamageTimer = TimerController.SharedInstance().AddTimer(haltDamageDuration, Const.NOTIFICATION_TYPE.NONE, null);
            SetButtonsActivated();
        }
    }

    /// <summary>
    /// Dims every button whose cost is now above the neutral cube count; it does not highlight
    /// buttons, which the cube-collected handler does.
    /// </summary>
    private void SetButtonsActivated()
    {
        // Buttons 1 and 2 are compared with the scenario's progressIcons and repairIcons.
        if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() < ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).progressIcons)
        {
            m_ptrButton1.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
            m_ptrButton1.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
            m_ptrButton1.GetComponent<UIButton>().UpdateColor(true);
        }
        if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() < ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairIcons)
        {
            m_ptrButton2.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
            m_ptrButton2.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
            m_ptrButton2.GetComponent<UIButton>().UpdateColor(true);
        }
        // Slots 3 to 5 are compared only when enabled, using the cost stored for them in
        // buttonCostDict.
        if (m_ptrButton3.GetComponent<UIButton>().enabled && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() < this.buttonCostDict[m_ptrButton3.GetComponent<UIButton>()])
        {
            m_ptrButton3.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
            m_ptrButton3.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
            m_ptrButton3.GetComponent<UIButton>().UpdateColor(true);
        }
        if (m_ptrButton4.GetComponent<UIButton>().enabled && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() < this.buttonCostDict[m_ptrButton4.GetComponent<UIButton>()])
        {
            m_ptrButton4.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
            m_ptrButton4.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
            m_ptrButton4.GetComponent<UIButton>().UpdateColor(true);
        }
        if (m_ptrButton5.GetComponent<UIButton>().enabled && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() < this.buttonCostDict[m_ptrButton5.GetComponent<UIButton>()])
        {
            m_ptrButton5.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(145, 45, 65, 255);
            m_ptrButton5.GetComponent<UIButton>().defaultColor = new Color32(65, 90, 100, 255);
            m_ptrButton5.GetComponent<UIButton>().UpdateColor(true);
        }
    }

    /// <summary>
    /// Fills one damage segment; it is ignored while halt damage is active or once the challenge is
    /// over.
    /// </summary>
    public void AddDamage()
    {
        if (haltDamageTimer != null || ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver)
            return;

        // m_DamageValue indexes the next empty segment, so with 2 damaged the segment at index 2
        // becomes active and the count becomes 3.
        m_pszActiveDamageBar[m_DamageValue].enabled = true;
        m_pszInActiveDamageBar[m_DamageValue].enabled = false;
        m_DamageValue++;

        // Bands for this path: under 5 damaged uses the first colour, 5 to 7 the second, 8 or more
        // the third.
        Color32 tempColor = Color.green;
        if (m_DamageValue < 5)
        {
            tempColor = new Color32(0, 234, 46, 255);
        }
        else if (m_DamageValue >= 5 && m_DamageValue < 8)
        {
            tempColor = new Color32(253, 243, 132, 255);
        }
        else
        {
            tempColor = new Color32(206, 0, 8, 255);
        }

        for (int i = 0; i < m_pszActiveDamageBar.Count; i++)
        {
            UISprite tempDamageBar = m_pszActiveDamageBar[i];
            tempDamageBar.color = tempColor;
        }
        // Failure comes when the count reaches the unlocked size: with m_DamageBarSize 6, the
        // sixth hit fails the challenge.
        if (m_DamageValue == m_DamageBarSize)
        {
            if (!ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver)
            {
                // m_ChallengeOver is set before the failure is started, so later hits and button
                // presses are ignored at once.
                ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeOver = true;

                InvokeChallengeFail();
            }

        }
    }

    /// <summary>
    /// Plays the failure banner and sets FAILURE after 2.4 seconds; it is also reached through the
    /// EVENT_PLAY_FAIL_ANIM event.
    /// </summary>
    public void InvokeChallengeFail()
    {
        m_ptrFailureLabel.animation.Play("ChallengeBottomPanelsAnim");
        // Invoke looks the method up by name, so SetChallengeFail and SetChallengeSuccess must
        // keep these names.
        Invoke("SetChallengeFail", 2.4f);
    }

    /// <summary>
    /// Ends the failure banner animation and moves the challenge to FAILURE.
    /// </summary>
    public void SetChallengeFail()
    {
        m_ptrFailureLabel.animation.Stop("ChallengeBottomPanelsAnim");
        ChallengeControl.SharedInstance().GetCurrentChallenge().SetState(EChallengeState.FAILURE);
    }

    /// <summary>
    /// Ends the success banner animation and moves the challenge to SUCCESS; Update schedules it
    /// 2.4 seconds after the bar fills.
    /// </summary>
    public void SetChallengeSuccess()
    {
        m_ptrSuccessLabel.animation.Stop("ChallengeBottomPanelsAnim");
        ChallengeControl.SharedInstance().GetCurrentChallenge().SetState(EChallengeState.SUCCESS);
    }

    /// <summary>
    /// Enables the dilithium button only when usage is switched on, at least 2 are held, the intro
    /// mission is finished and the ship tutorial is not running.
    /// </summary>
    private void updateDilithiumButtonStatus()
    {
        if (!UIController.GetSharedInstance().isDilithiumUsageOn || HUDdisplay.g_iDilithium < 2)
        {
            m_btnSpendDilithium.enabled = false;
            m_btnSpendDilithium.defaultColor = Color.gray;
            m_btnSpendDilithium.UpdateColor(true);
        }
        else
        {
            m_btnSpendDilithium.enabled = true;
            m_btnSpendDilithium.defaultColor = dilithiumButtonColor;
            m_btnSpendDilithium.UpdateColor(true);
        }
		// This check runs after the balance check and greys the button during tutorials even when
		// enough dilithium is held.
		if ((!MainDriver.g_bIsIntroMissionFinished) || (MainDriver.g_bIsShipTutorialRunning)) {
			m_btnSpendDilithium.enabled = false;
            m_btnSpendDilithium.defaultColor = Color.gray;
            m_btnSpendDilithium.UpdateColor(true);
		}
    }

    #region IEVENT

    /// <summary>
    /// Subscribes to cube collection, timer destruction and failure-animation events;
    /// UnRegisterEvents removes the same three.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_NEUTRAL_CUBE_COLLECTED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_PLAY_FAIL_ANIM, this);
       
    }

    /// <summary>
    /// Called from OnDestroy so that EventHandler stops calling back into this object.
    /// </summary>
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_NEUTRAL_CUBE_COLLECTED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PLAY_FAIL_ANIM, this);
       
    }

    /// <summary>
    /// Handles the three registered events; each case casts data to the type that event carries.
    /// </summary>
    public void Event_Handler_Callback(EventId type, object data)
    {
        switch (type)
        {
            // The failure event carries the ChallengeUI it is meant for, and only that one plays
            // its failure.
            case EventId.EVENT_PLAY_FAIL_ANIM:
                if ((ChallengeUI)data == this)
                {
                    InvokeChallengeFail();
                }
                break;
            case EventId.EVENT_NEUTRAL_CUBE_COLLECTED:

                    // Collection carries the new count as an int, which is shown as it is.
                    this.m_ptrCubeCountText.text = ((int)data).ToString();
                    // A button is highlighted when the count equals its cost exactly: with a cost
                    // of 3, the collection that brings the count to 3 lights the button.
                    if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() == ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).progressIcons)
                    {
                        m_ptrButton1.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(255, 255, 255, 255);
                        m_ptrButton1.GetComponent<UIButton>().defaultColor = new Color32(0, 130, 160, 255);
                        m_ptrButton1.GetComponent<UIButton>().UpdateColor(true);
                    }
                    if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() == ((Scenarios_1_4_1)ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario()).repairIcons)
                    {
                        m_ptrButton2.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(255, 255, 255, 255);
                        m_ptrButton2.GetComponent<UIButton>().defaultColor = new Color32(0, 130, 160, 255);
                        m_ptrButton2.GetComponent<UIButton>().UpdateColor(true);
                    }
                    // Slots 3 to 5 are checked only when enabled, against the cost stored in
                    // buttonCostDict.
                    if (m_ptrButton3.GetComponent<UIButton>().enabled && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() == this.buttonCostDict[m_ptrButton3.GetComponent<UIButton>()])
                    {
                        m_ptrButton3.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(255, 255, 255, 255);
                        m_ptrButton3.GetComponent<UIButton>().defaultColor = new Color32(0, 130, 160, 255);
                        m_ptrButton3.GetComponent<UIButton>().UpdateColor(true);
                    }
                    if (m_ptrButton4.GetComponent<UIButton>().enabled && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() == this.buttonCostDict[m_ptrButton4.GetComponent<UIButton>()])
                    {
                        m_ptrButton4.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(255, 255, 255, 255);
                        m_ptrButton4.GetComponent<UIButton>().defaultColor = new Color32(0, 130, 160, 255);
                        m_ptrButton4.GetComponent<UIButton>().UpdateColor(true);
                    }
                    if (m_ptrButton5.GetComponent<UIButton>().enabled && ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount() == this.buttonCostDict[m_ptrButton5.GetComponent<UIButton>()])
                    {
                        m_ptrButton5.transform.FindChild("lbl_CubeRequired").GetComponent<UILabel>().color = new UnityEngine.Color32(255, 255, 255, 255);
                        m_ptrButton5.GetComponent<UIButton>().defaultColor = new Color32(0, 130, 160, 255);
                        m_ptrButton5.GetComponent<UIButton>().UpdateColor(true);
                    }
                break;

            // The destroyed timer arrives as data and is matched against each ability timer in
            // turn; timers from elsewhere match none and are ignored.
            case EventId.EVENT_TIMER_DESTROYED:
                if (additionalIconsTimer != null && (Timer)data == additionalIconsTimer)
                {
                    // Clearing the field makes GetNumberOfAdditionalCubesToBeSpawned return 0
                    // again.
                    additionalIconsTimer = null;
                }
                else if (haltTimer != null && (Timer)data == haltTimer)
                {
                    haltTimer = null;
                    UnityEngine.Debug.Log("Halt Timer Destroyed");
                    // The halt ends here, so the main countdown that HaltTimer paused is resumed.
                    ChallengeControl.SharedInstance().GetCurrentChallenge().GetRemainingTime().ResumeTimer(true);
                }
                else if (haltDamageTimer != null && (Timer)data == haltDamageTimer)
                {
                    // Clearing the field lets AddDamage count damage again.
                    haltDamageTimer = null;
                }
                else if (m_BlinkingAnimationTimer != null && (Timer)data == m_BlinkingAnimationTimer)
                {
                    // Re-arming a 0.4-second timer and toggling the label gives a blink that shows
                    // for 0.4 s and hides for 0.4 s, and it lasts until ShowStartOverlay drops the
                    // reference.
                    m_BlinkingAnimationTimer = TimerController.SharedInstance().AddTimer(0.4f, Const.NOTIFICATION_TYPE.NONE, null);
                    m_ptrTimer.enabled = !m_ptrTimer.enabled;
                }
                break;
        }
    }

    #endregion IEVENT
}
