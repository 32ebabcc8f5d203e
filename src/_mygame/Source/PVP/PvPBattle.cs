/*
 * Runs one turn-based ship battle and is reached through a single shared instance that is created
 * on first request and reused across battles. Init builds the "BattleRoot" object and its
 * background, looks up the battle UI, fills the spawn-position lists, reads master values and
 * starts the first turn timer. Each frame Update reads that UI and the current attacker, defender
 * and fire type to draw the turn bar and weapon effects, so Init has to run first. ShiftTurn
 * passes play between the sides, ShipHit shows hit effects and refreshes hit points, and
 * ClearShipdata (through Destroy) tears the battle down and resets counters.
 */
using System;
using Cards_Ability;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class PvPBattle : IEventListener
{
    /// <summary>
    /// Root of the battle scene, created in Init and parented under the game UI; the background is
    /// attached to it under the name "BG".
    /// </summary>
    public GameObject m_battle;

    /// <summary>
    /// Player ship objects. ShipHit treats any ship not in this list as an enemy and mirrors its
    /// hit effects.
    /// </summary>
    public List<GameObject> m_pszShipsArray = new List<GameObject>();

    public List<GameObject> m_pszEnemyShipsArray = new List<GameObject>();

    /// <summary>
    /// Per-ship data for each side. ApplyRepeatableDamage walks whichever list belongs to the side
    /// whose turn has just begun.
    /// </summary>
    public List<ShipsInfo> m_pszPlayerShipsInfo = new List<ShipsInfo>();

    public List<ShipsInfo> m_pszEnemyShipsInfo = new List<ShipsInfo>();

    public int totalShipsInBattle = 5;
    private List<PVP_Laser> m_Fire = new List<PVP_Laser>();
    private int m_CurrentShipsInProcess = -1;
    /// <summary>
    /// After ShiftTurn, once the tutorial is complete, at most one of TurnTimer and OpponentTimer
    /// is non-null. Update shows the progress bar only while TurnTimer is set.
    /// </summary>
    public Timer TurnTimer;
    public Timer OpponentTimer;
    public Timer m_TurnTimer;
    public Timer m_CurrentProcessTimer;
    private Timer m_CreateFleetShieldTimer;
    private static PvPBattle m_Instance;
    /// <summary>
    /// Officer cards keyed by their card object. CreateBattlecards keeps only the panel entries
    /// whose same-named child is one of these keys.
    /// </summary>
    public Dictionary<GameObject, OfficerInfo> m_OfficerCards = new Dictionary<GameObject, OfficerInfo>();
    /// <summary>
    /// Maps each card's inner "abilitycard" object to its data. CreateBattlecards clears and
    /// rebuilds it.
    /// </summary>
    public Dictionary<GameObject, CardsInfo> m_Cards = new Dictionary<GameObject, CardsInfo>();
    public List<OfficerInfo> AllOfficersCards = new List<OfficerInfo>();
    public List<CardsInfo> Abilitycards = new List<CardsInfo>();
    /// <summary>
    /// A separate 0.2 value set in Init, not the 30-second TimeBetweenTurns used for the turn
    /// timers.
    /// </summary>
    private float m_TimeBetweenTurns;
    /// <summary>
    /// Update reads the attacker, the defender and m_FireType every frame to decide which shots to
    /// draw.
    /// </summary>
    private GameObject m_AttackShip;
    private GameObject m_DefenseShip;
    private FireType m_FireType;
    private bool m_CanPlayExplosion;
    private bool m_ShieldDestroyedPlayed;
    private bool m_CanPlayShieldDestroyed;
    private bool m_CanPlayFireAnimation;
    private GameObject m_FleetShield;
    private bool m_IsPlayersFleetShield;
    public int TotalAliveShip = -1;
    public int TotalAliveEnemyShip = -1;
    /// <summary>
    /// Chooses which timer Init and ShiftTurn start and which side's ships ApplyRepeatableDamage
    /// ticks.
    /// </summary>
    public bool MyTurn = true;
    public bool IsServer = true;
    public UILabel m_TimerLabel;
    public GameObject m_CardsPanel;
    public GameObject m_CardsPanelActivePanel;
    public GameObject abilitycardspanel;
    GameObject m_CurrentSelectedCard;
    public bool m_bIsPaused = false;
    public bool m_gameover = false;
    [System.NonSerialized]
    public bool StartAiCombat = false;
    [System.NonSerialized]
    public NetworkPlayer m_OpponentPlayer;
    public bool BattleWithAi = false;
    public int TotalPlayerShips = 0;
    [System.NonSerialized]
    private List<Vector3> PlayerShipsPositions = new List<Vector3>();
    [System.NonSerialized]
    private List<Vector3> EnemyShipsPositions = new List<Vector3>();
    [System.NonSerialized]
    public float TimeBetweenTurns = 30f;
    [System.NonSerialized]
    public UILabel battlelog;
    [System.NonSerialized]
    public GameObject cardInfo;
    /// <summary>
    /// Both adjacency counters are set back to 0 by ClearShipdata.
    /// </summary>
    public int RepairAdjacentships = 0;
    public int AttackAdjacentships = 0;
    public int MyRank = 0;

    [System.NonSerialized]
    int[] Aishuffles;
    public int numberofcardsforenemy = 0;
    public bool DisableEnemycards = false;
    /// <summary>
    /// Number of enemy turn starts left before card locks can be lifted. Lowered only in the enemy
    /// branch of ApplyRepeatableDamage and reset to 0 in ClearShipdata.
    /// </summary>
    public int DisableEnemyWeaponAndRepairCard = 0;
    public int numberofOfficersIconTodiable = 0;
    public int NumberofShuffles = 0;
    /// <summary>
    /// Init replaces this default with the first comma-separated entry of the "Randomness % of
    /// Cards" master value.
    /// </summary>
    public int Randomnessofcards = 100;
    [System.NonSerialized]
    public Timer TimegapbetweenCards;

    public float attackprocesstime = 0.8f;

    [System.NonSerialized]
    public UILabel TurnTimerlable;
    [System.NonSerialized]
    public UISprite Turnprogress;

    [System.NonSerialized]
    public TweenColor blink;

    public Timer ShuffleCardsTimer;
    private BotBehaviour m_botBehaviour;
    private GameObject shipInfoScreen;
    /// <summary>
    /// While this is non-null, Update calls ShowShipInfo with it on every frame.
    /// </summary>
    public ShipsInfo shipdetails;
    private List<ShipsInfo> shipInfoList;
    public bool isFromBattleRewards = false;

    /// <summary>
    /// The instance is created with new rather than attached to a scene object. The same object
    /// serves every battle, so anything one battle leaves behind stays until Init or ClearShipdata
    /// resets it.
    /// </summary>
    public static PvPBattle GetSharedInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new PvPBattle();
        }
        return m_Instance;
    }

    /// <summary>
    /// Must run before Update, which uses the turn bar, the blink tween and the labels found here.
    /// </summary>
    public void Init()
    {
        // While the tutorial runs, this moves it one step forward and disables the battle buttons'
        // colliders.
        if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
            PVP_UIController.GetSharedInstance().EnableCollidersForButtonsInBattle(false);
            MainDriver.GetSharedInstance().OnClickNo();
        }
        TimegapbetweenCards = TimerController.SharedInstance().AddTimer(0.1f, Const.NOTIFICATION_TYPE.NONE, null);

        // Paired with UnRegisterEvents at the start of ClearShipdata.
        RegisterEvents();
        m_battle = new GameObject();
        m_battle.name = "BattleRoot";
        MainDriver.GetSharedInstance().m_bIsBattleRunning = true;
        m_battle.transform.parent = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform;

        // In guild mode the background is the "<guild code>_2" prefab from the guild bundle,
        // falling back to the first guild's background when none exists. Challenge mode instead
        // builds a sprite for the selected system.
        if (PVP_MainDriver.ChallengeMode == false)
        {
            GameObject tBackground = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_GUILDS, MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().tempcurrentcguild].code + "_2");

            if (tBackground == null)
            {
                tBackground = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_GUILDS, MainDriver.GetSharedInstance().Guild[0].code + "_2");
                Debug.LogError("No backgroud is uploaded  for guild " + PVP_MainDriver.GetSharedInstance().tempcurrentcguild);
            }
            // World position and scale are saved before reparenting and then applied as local
            // values, so the prefab's stored position becomes its offset inside BattleRoot.
            Vector3 tmpLocalPos = tBackground.transform.position;
            Vector3 tmpLocalScale = tBackground.transform.localScale;
            tBackground.transform.parent = m_battle.transform;
            tBackground.transform.localPosition = tmpLocalPos;
            tBackground.transform.localScale = tmpLocalScale;
            // ClearShipdata finds the background by this name.
            tBackground.name = "BG";
            NGUITools.SetLayer(tBackground, 0);
            NGUITools.SetChildLayer(tBackground.transform, 0);
        }
        else
        {
            GameObject tBackground = new GameObject();
            SpriteRenderer tSpriteRenderer = tBackground.AddComponent<SpriteRenderer>() as SpriteRenderer;
            tSpriteRenderer.sprite = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_CHALLENGE_DATA, ChallengeManger.GetSharedInstance().selectedsystem.code + "_2", 0, 1);
            // Sorting order -1 draws this sprite behind renderers left at the default order.
            tSpriteRenderer.sortingOrder = -1;
            NGUITools.SetLayer(tBackground, 0);
            tBackground.transform.parent = m_battle.transform;
            tBackground.transform.localPosition = new Vector3(4656, 2723, 0);
            tBackground.transform.localScale = new Vector3(9.46f, 10.5f, 0);
        }


        // Each path must exist under the battle panel. FindChild returns null for a missing child,
        // and the chained call then throws.
        m_TimerLabel = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("BattleTimer").GetComponent<UILabel>();
        m_CardsPanel = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("ScrollView/UIGrid").gameObject;
        m_CardsPanelActivePanel = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("UIGrid2").gameObject;
        abilitycardspanel = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("CardsGrid").gameObject;
        cardInfo = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("CardsInfo").gameObject;
        cardInfo.SetActive(false);
        m_TimeBetweenTurns = 0.2f;
        m_bIsPaused = false;
        battlelog = PVP_UIController.GetSharedInstance().m_battlelog.transform.FindChild("Label").GetComponent<UILabel>();
        TurnTimerlable = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("TimeProgress/TurnTimer").GetComponent<UILabel>();
        Turnprogress = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("TimeProgress").GetComponent<UISprite>();
        // The blink stays off until Update sees fewer than 8 seconds left.
        blink = Turnprogress.GetComponent<TweenColor>() as TweenColor;
        blink.enabled = false;

        // The same green that Update restores when the blink stops.
        Turnprogress.color = new Color32(0, 165, 15, 255);
        // Fifteen fixed spawn points per side. Enemy points lie at larger x and y than the
        // player's.
        PlayerShipsPositions.Add(new Vector3(1815, 1580, 0));
        PlayerShipsPositions.Add(new Vector3(2200, 1155, 0));
        PlayerShipsPositions.Add(new Vector3(1399, 2382, 0));
        PlayerShipsPositions.Add(new Vector3(3021, 926, 0));
        PlayerShipsPositions.Add(new Vector3(1198, 1432, 0));
        PlayerShipsPositions.Add(new Vector3(1566, 3009, 0));
        PlayerShipsPositions.Add(new Vector3(1145, 3041, 0));
        PlayerShipsPositions.Add(new Vector3(2594, 2236, 0));
        PlayerShipsPositions.Add(new Vector3(2954, 917, 0));
        PlayerShipsPositions.Add(new Vector3(933, 1432, 0));
        PlayerShipsPositions.Add(new Vector3(1614, 3177, 0));
        PlayerShipsPositions.Add(new Vector3(865, 1784, 0));
        PlayerShipsPositions.Add(new Vector3(2426, 2142, 0));
        PlayerShipsPositions.Add(new Vector3(1607, 910, 0));
        PlayerShipsPositions.Add(new Vector3(3189, 936, 0));

        EnemyShipsPositions.Add(new Vector3(6582, 3816, 0));
        EnemyShipsPositions.Add(new Vector3(7853, 3712, 0));
        EnemyShipsPositions.Add(new Vector3(6669, 4721, 0));
        EnemyShipsPositions.Add(new Vector3(6704, 5017, 0));
        EnemyShipsPositions.Add(new Vector3(6478, 3729, 0));
        EnemyShipsPositions.Add(new Vector3(8184, 3538, 0));
        EnemyShipsPositions.Add(new Vector3(8027, 2963, 0));
        EnemyShipsPositions.Add(new Vector3(6565, 3590, 0));
        EnemyShipsPositions.Add(new Vector3(6704, 5017, 0));
        EnemyShipsPositions.Add(new Vector3(8166, 4530, 0));
        EnemyShipsPositions.Add(new Vector3(7793, 2812, 0));
        EnemyShipsPositions.Add(new Vector3(8225, 3901, 0));
        EnemyShipsPositions.Add(new Vector3(6391, 3764, 0));
        EnemyShipsPositions.Add(new Vector3(7556, 4843, 0));
        EnemyShipsPositions.Add(new Vector3(5852, 4857, 0));
        MyRank = SessionManager.SharedInstance().GetRank();
        // Master values are stored as comma-separated strings. Only the first Randomness entry is
        // used, and int.Parse throws if it is not an integer.
        string[] tempshuffles = Array.ConvertAll(MainDriver.GetSharedInstance().g_hashMasterValue["AIShuffles"].ToString().Split(','), s => s);
        string[] tempRandomness = Array.ConvertAll(MainDriver.GetSharedInstance().g_hashMasterValue["Randomness % of Cards"].ToString().Split(','), s => s);

        Randomnessofcards = int.Parse(tempRandomness[0]);

        // Timers start only when the tutorial is complete. During the tutorial neither timer
        // exists, so Update keeps the turn bar hidden.
        if (MyTurn)
        {
            if (PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
            {
                m_TimerLabel.text = "IT'S YOUR TURN";
                Fadeoutbattlelable();
                TurnTimer = TimerController.SharedInstance().AddTimer(TimeBetweenTurns, Const.NOTIFICATION_TYPE.NONE, null);
            }
        }
        else
        {
            if (PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
            {
                OpponentTimer = TimerController.SharedInstance().AddTimer(TimeBetweenTurns, Const.NOTIFICATION_TYPE.NONE, null);
                m_TimerLabel.text = "OPPONENT TURN";
                Fadeoutbattlelable();
            }
        }
        NumberofShuffles = 0;
        m_gameover = false;
        m_botBehaviour = new BotBehaviour();
        shipInfoScreen = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("ShipInfo").gameObject;
        PVP_MainDriver.GetSharedInstance().CloseDeck();
        PowerhourPVP.GetSharedInstance().Battlestarted();
    }

    /// <summary>
    /// Shows an alert when there are neither ability cards nor officers. Removes every card from
    /// both panels except officer cards, then rebuilds the ability cards from Abilitycards.
    /// </summary>
    private void CreateBattlecards()
    {
        if (Abilitycards.Count == 0 && m_OfficerCards.Count == 0)
        {
            PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("Alert").GetComponent<UILabel>().text = "No Cards Selected \n No Officers Selected";
        }
        else
        {
            PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("Alert").GetComponent<UILabel>().text = string.Empty;
        }
        foreach (Transform child in m_CardsPanelActivePanel.transform)
        {
            // Each panel entry must contain a child with its own name, or the .gameObject access
            // throws. Createcard gives both objects of an ability card the card code, so ability
            // cards pass this lookup but are not officer keys, and are destroyed.
            if (!m_OfficerCards.ContainsKey(child.gameObject.transform.FindChild(child.name).gameObject))
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        foreach (Transform child in m_CardsPanel.transform)
        {
            if (!m_OfficerCards.ContainsKey(child.gameObject.transform.FindChild(child.name).gameObject))
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        // Cleared before rebuilding because Createcard uses Dictionary.Add, which throws on a key
        // that is already present.
        m_Cards.Clear();

        for (int i = 0; i < Abilitycards.Count; i++)
        {
            // Cards not tied to a ship are not shown in battle.
            if (Abilitycards[i].currentship == null)
            {
                continue;
            }
            Createcard(Abilitycards[i]);
        }
    }

    /// <summary>
    /// Builds one card from the "card" prefab under the cards panel. The inner "abilitycard" object
    /// is registered in m_Cards only when the card has a ship. The label shows the officer bonus:
    /// an OfficersBonus of 15 shows "+15%".
    /// </summary>
    public void Createcard(CardsInfo card)
    {
        Debug.Log("Createcard.......");
        GameObject newcardObject = (GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/card")) as GameObject);
        newcardObject.name = card.code;
        newcardObject.transform.parent = m_CardsPanel.transform;
        newcardObject.transform.localScale = Vector3.one;
        newcardObject.transform.localPosition = Vector3.zero;
        if (card.currentship != null)
        {
            m_Cards.Add(newcardObject.transform.FindChild("abilitycard").gameObject, card);
        }
        // The inner object is found by "abilitycard" before the next lines rename it to the card
        // code; a lookup by that name after the rename would fail.
        GameObject tCard = newcardObject.transform.FindChild("abilitycard").gameObject;
        newcardObject.transform.FindChild("Label").GetComponent<UILabel>().text = "+" + card.OfficersBonus + "%";
        tCard.name = card.code;
        UISprite CardSprite = tCard.GetComponent<UISprite>();
        CardsSelection.SetcardtypeText(newcardObject.transform.FindChild("Name").gameObject, card);
        PVP_MainDriver.GetSharedInstance().m_cardSelection.SetCardColor(tCard, card);
        tCard.transform.FindChild("Background").GetComponent<UITexture>().mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, card.code + "_1");
        // Sizes the collider to the sprite so clicks register across the whole card face.
        tCard.GetComponent<BoxCollider>().size = CardSprite.localSize;
        tCard.transform.localScale = Vector3.one;
        tCard.transform.localPosition = Vector3.zero;
        tCard.layer = LayerMask.NameToLayer("NGUI");
    }

    public void Destroy()
    {
        ClearShipdata();
    }

    /// <summary>
    /// Unregisters events, destroys both sides' ships, then clears card, officer and AI state so
    /// the shared instance can host another battle.
    /// </summary>
    private void ClearShipdata()
    {
        UnRegisterEvents();

        // Each ship is taken out of the list before Destroy, so the loop ends even though Unity
        // delays the actual destruction.
        while (m_pszShipsArray.Count > 0)
        {
            GameObject ship = m_pszShipsArray[0];
            m_pszShipsArray.RemoveAt(0);
            GameObject.Destroy(ship);
        }
        while (m_pszEnemyShipsArray.Count > 0)
        {
            GameObject ship = m_pszEnemyShipsArray[0];
            m_pszEnemyShipsArray.RemoveAt(0);
            GameObject.Destroy(ship);
        }
        AttackAdjacentships = 0;
        RepairAdjacentships = 0;
        m_TurnTimer = null;
        m_bIsPaused = false;
        m_pszPlayerShipsInfo.Clear();
        m_pszEnemyShipsInfo.Clear();
        m_OfficerCards.Clear();
        m_Cards.Clear();
        Abilitycards.Clear();
        AISelectMenuAction.GetSharedInstance().Destroy();
        AllOfficersCards.Clear();
        AISelectMenuAction.GetSharedInstance().m_EnemyOfficersCards.Clear();

        if (m_CardsPanel != null)
        {
            while (m_CardsPanel.transform.childCount > 0)
            {
                GameObject tChild = m_CardsPanel.transform.GetChild(0).gameObject;
                // Unity destroys objects only at the end of the frame. Unparenting first makes
                // childCount drop at once; without it this loop would never end.
                tChild.transform.parent = null;
                GameObject.Destroy(tChild);
            }
        }
        if (m_CardsPanelActivePanel != null)
        {
            while (m_CardsPanelActivePanel.transform.childCount > 0)
            {
                GameObject tChild = (m_CardsPanelActivePanel.transform.GetChild(0)).gameObject;
                tChild.transform.parent = null;

                GameObject.Destroy(tChild);
            }
        }
        DisableEnemyWeaponAndRepairCard = 0;
        if (m_battle != null)
        {
            if (m_battle.transform.FindChild("BG"))
                NGUITools.SetLayer(m_battle.transform.FindChild("BG").gameObject, 0);
        }
    }

    /// <summary>
    /// Order matters here: the turn details and the opponent's cards are reset before MyTurn flips,
    /// so ApplyRepeatableDamage then ticks the side that is about to act.
    /// </summary>
    public void ShiftTurn()
    {
        ResetTurnDetails();
        RemoveAllOpponentCards();
        MyTurn = !MyTurn;
        ApplyRepeatableDamage();
        GameObject tShipInfo = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("ShipInfo").gameObject;
        if (tShipInfo.activeSelf)
        {
            tShipInfo.SetActive(false);
        }
        if (MyTurn)
        {
            if (PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
            {
                m_TimerLabel.text = "ITS YOUR TURN";
                Fadeoutbattlelable();
                TurnTimer = TimerController.SharedInstance().AddTimer(TimeBetweenTurns, Const.NOTIFICATION_TYPE.NONE, null);
                // Dropping the other side's timer makes Update hide the turn bar during the
                // opponent's turn.
                OpponentTimer = null;
                Fadeoutbattlelable();
            }
        }
        else
        {
            if (PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
            {
                m_TimerLabel.text = "OPPONENT TURN";
                Fadeoutbattlelable();
                OpponentTimer = TimerController.SharedInstance().AddTimer(TimeBetweenTurns, Const.NOTIFICATION_TYPE.NONE, null);
                TurnTimer = null;
                Fadeoutbattlelable();
            }
        } 
        PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PVP_MainDriver.GetSharedInstance().Skipturn());

        PVP_MainDriver.GetSharedInstance().CloseDeck();
    }

    /// <summary>
    /// Repeatable damage applies only to ships that are not empty and still have hit points. Each
    /// ship's damage coroutine is started and its hit points are refreshed right after.
    /// </summary>
    public void ApplyRepeatableDamage()
    {
        if (MyTurn)
        {
            for (int i = 0; i < m_pszPlayerShipsInfo.Count; i++)
            {
                if (!m_pszPlayerShipsInfo[i].isEmptyShip && m_pszPlayerShipsInfo[i].hitPoints > 0)
                {
                    PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(m_pszPlayerShipsInfo[i].ApplyRepeatableDamage());
                    UpdateHitPoints(m_pszPlayerShipsInfo[i]);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_pszEnemyShipsInfo.Count; i++)
            {
                if (!m_pszEnemyShipsInfo[i].isEmptyShip && m_pszEnemyShipsInfo[i].hitPoints > 0)
                {
                    PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(m_pszEnemyShipsInfo[i].ApplyRepeatableDamage());
                    UpdateHitPoints(m_pszEnemyShipsInfo[i]);
                }
            }
            // Counts down once per enemy turn start. With a value of 2, the locks stay through the
            // first enemy turn and are removed at the second, provided the stun turns have also
            // run out.
            if (DisableEnemyWeaponAndRepairCard > 0)
            {
                DisableEnemyWeaponAndRepairCard--;
            }
            if (DisableEnemyWeaponAndRepairCard <= 0 && (OfficerAbilites.GetSharedInstance().StuntEnemys.numberofturns <= 0))
            {
                DeactivateLocksOncard();
            }
        }
        // Runs for both sides after the damage tick, passing the new MyTurn value.
        OfficerAbilites.GetSharedInstance().ResetTurn();
        PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(CardsAbility.GetSharedInstance().ApplyRepeatableProperty(MyTurn));
    }

    /// <summary>
    /// Every frame this drives the turn bar and its blink, then refreshes the ship panel, then
    /// draws shots from m_AttackShip toward m_DefenseShip according to m_FireType.
    /// </summary>
    public void Update()
    {
        if (TurnTimer != null)
        {
            Time_HHMMSS tTime = TurnTimer.GetFormattedTimeRemaining();
            Turnprogress.gameObject.SetActive(true);
            TurnTimerlable.text = tTime.seconds.ToString();
            Turnprogress.fillAmount = TurnTimer.GetTimeRemaining() / (TimeBetweenTurns * 1000);
            // The blink starts once the seconds shown drop below 8, for example at 7, and stays on
            // until TurnTimer becomes null.
            if (tTime.seconds < 8 && blink.enabled == false)
            {
                blink.enabled = true;
            }
        }
        else
        {
            if (blink.enabled == true)
            {
                Turnprogress.color = new Color32(0, 165, 15, 255);
                blink.enabled = false;
            }
            Turnprogress.gameObject.SetActive(false);
        }
        if (shipdetails != null)
            ShowShipInfo(shipdetails);
        // Shots are drawn on every frame while an attacker is set and the game is not over. The
        // method returns early if the attacker has no ship data or card, or if the card's property
        // is "Quantum".
        if (m_AttackShip != null && m_gameover != true){
            //Attack laser
            ShipsInfo tAttackShipInfo = GetShipInfoFromShipObject(m_AttackShip);
            if (tAttackShipInfo == null) return;
            CardsInfo tAttackingCard = tAttackShipInfo.CardAssignedIncombat;
            if (tAttackingCard == null || tAttackingCard.CardProperty == "Quantum") return;
            if (m_FireType == FireType.PhotonTorpedo)
            {
                FirePhaser("Phaser", tAttackingCard.IsBeam, m_AttackShip, m_DefenseShip, 0, 110, 0, tAttackingCard.code + "_2", "Phaser", 0.05f);
            }
            else if (m_FireType == FireType.RetaliationBlocker)
            {
                FirePhaser("Phaser", tAttackingCard.IsBeam, m_AttackShip, m_DefenseShip, 0, 110, 0, tAttackingCard.code + "_2", "Phaser", 0.05f);
                // RetaliationBlocker adds a second shot, index 1, at the ship adjacent to the
                // defender.
                FirePhaser("Phaser", tAttackingCard.IsBeam, m_AttackShip, GetAdjacentShip(GetShipInfoFromShipObject(m_DefenseShip)).shipObject, 1, 110, 0, tAttackingCard.code + "_2", "Phaser", 0.05f);
            }
            else if (m_FireType == FireType.Phaser)
            {
                // A non-beam card fires one shot per card level, with the last argument growing by
                // 0.2 per shot: level 3 passes indices 0, 1, 2 and values 0, 0.2, 0.4. A beam card
                // fires a single shot.
                if (!tAttackingCard.IsBeam)
                {
                    for (int i = 0; i < tAttackingCard.cardLevel; i++)
                    {
                        FirePhaser("PhotonTorpedo", tAttackingCard.IsBeam, m_AttackShip, m_DefenseShip, i, 350, 0, tAttackingCard.code + "_2", "Photon", i * 0.2f);
                    }
                }
                else
                {
                    FirePhaser("PhotonTorpedo", tAttackingCard.IsBeam, m_AttackShip, m_DefenseShip, 0, 110, 0, tAttackingCard.code + "_2", "Photon", 0.2f);
                }
            }
            // Two "GreenBeam" shots that differ only in index and in a sign-flipped value of 200
            // and -200.
            if (m_FireType == FireType.Disruptor)
            {
                FirePhaser("GreenBeam", tAttackingCard.IsBeam, m_AttackShip, m_DefenseShip, 0, 50, 200, tAttackingCard.code + "_2", "Disruptor", 0.05f);
                FirePhaser("GreenBeam", tAttackingCard.IsBeam, m_AttackShip, m_DefenseShip, 1, 50, -200, tAttackingCard.code + "_2", "Disruptor", 0.05f);
            }
            else if (m_FireType == FireType.Multiphaser)
            {
                // Multiphaser fires a "beam1" phaser at every living ship in the list derived from
                // the defender, using each ship's list position as the shot index.
                List<ShipsInfo> tAttackShipsList = GetShipInfoListFromShipObject(m_DefenseShip);
                for (int i = 0; i < tAttackShipsList.Count; i++)
                {
                    if (tAttackShipsList[i].isAlive)
                        FirePhaser("Phaser", true, m_AttackShip, tAttackShipsList[i].shipObject, i, 110, 0, "beam1", "Phaser", 0.05f);
                }
            }
        }
    }

    /// <summary>
    /// Fires NumberOfFires torpedo shots, waiting 0.01 s before each: a value of 3 gives three
    /// shots about 0.03 s apart.
    /// </summary>
    IEnumerator Firelaser(int NumberOfFires, CardsInfo attackCard, GameObject attackship, GameObject defenceship)
    {
        int i = 0;
        while (i < NumberOfFires)
        {
            yield return new WaitForSeconds(0.01f);
            FirePhaser("PhotonTorpedo", false, attackship, defenceship, i, 350, 0, attackCard.code + "_2", "Photon", 0.05f);
            i++;
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then picks the effect by shield value. Above 0.2 it shows
    /// a shield hit, plus an extra explosion when ExtraAttackDamage has entries. Otherwise it shows
    /// an explosion, using the extra-damage variant when such entries exist. A shield of 0.1 gets
    /// only the first explosion, while 0 or less also gets the explosion below. Hit points are
    /// refreshed last.
    /// </summary>
    public IEnumerator ShipHit(ShipsInfo ship_info)
    {
        yield return new WaitForEndOfFrame();
        GameObject defenseShip = ship_info.shipObject;
        {
            if (ship_info.shieldValue > 0.2f)
            {
                PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Shield Hit");
                    GameObject Hit_Shield_effect = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/hit-shield_2")) as GameObject;
                    Hit_Shield_effect.transform.position = defenseShip.transform.position;
                    Hit_Shield_effect.transform.parent = defenseShip.transform;
                    Hit_Shield_effect.transform.localScale = Vector3.one;
                    GameObject.Destroy(Hit_Shield_effect, 1.8f);
                    // Enemy ships get the shield effect flipped on both axes, while the explosions
                    // further down are flipped on x only.
                    if (!m_pszShipsArray.Contains(defenseShip))
                    {
                        Vector3 tTmpScale = Hit_Shield_effect.transform.localScale;
                        tTmpScale.x = -tTmpScale.x;
                        tTmpScale.y = -tTmpScale.y;
                        Hit_Shield_effect.transform.localScale = tTmpScale;
                    }
                    if (ship_info.ExtraAttackDamage.Count > 0)
                    {
                        GameObject Explosion = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/ExtraDamageExplosion")) as GameObject;
                        Explosion.transform.position = defenseShip.transform.position;
                        GameObject.Destroy(Explosion, 0.8f);
                        if (!m_pszShipsArray.Contains(defenseShip))
                        {
                            Vector3 tTmpScale = Explosion.transform.localScale;
                            tTmpScale.x = -tTmpScale.x;
                            Explosion.transform.localScale = tTmpScale;
                        }
                    }
            }
            else
            {
                string explosionname = "Prefabs/Explosion";
                if (ship_info.ExtraAttackDamage.Count > 0)
                {
                    explosionname = "Prefabs/ExtraDamageExplosion";
                }
                PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Shield Hit");
                    GameObject Explosion = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + explosionname)) as GameObject;
                    Explosion.transform.position = defenseShip.transform.position;
                    GameObject.Destroy(Explosion, 0.5f);
                    if (!m_pszShipsArray.Contains(defenseShip))
                    {
                        Vector3 tTmpScale = Explosion.transform.localScale;
                        tTmpScale.x = -tTmpScale.x;
                        Explosion.transform.localScale = tTmpScale;
                    }
            }
        }
        if (ship_info.shieldValue <= 0)
        {
            // This explosion is drawn on the "UI" sorting layer and removed after 0.4 s.
            GameObject explosion = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Explosion")) as GameObject;
            explosion.GetComponent<Renderer>().sortingLayerName = "UI";
            GameObject.Destroy(explosion, 0.4f);
        }
        UpdateHitPoints(ship_info);
    }
}
