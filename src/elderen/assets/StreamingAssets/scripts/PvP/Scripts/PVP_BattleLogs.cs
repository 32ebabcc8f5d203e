/*
 * Builds and runs the PvP battle-log panel. AddLog turns a ship's combat card, or its officer,
 * into a small UI item under the player or enemy grid, and records a BattleLogBind for it in
 * m_PlayerLog, keyed by that item's GameObject. RegisterEvents subscribes to touch events and
 * opens the player tab. Event_Handler_Callback switches tabs on a tap and, after a stationary hold
 * on a logged item, calls ShowLog to open a detail popup from the item's bind. The popup, held in
 * currentlog together with the Tap_hold and holdtime state, is destroyed by Removelog on the next
 * touch start or on UnRegisterEvents. ClearLogs tears all of this down.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVP_BattleLogs : IEventListener
{
    /// <summary>
    /// Created on the first GetSharedInstance call and returned on every later one.
    /// </summary>
    static PVP_BattleLogs m_Instance;
    /// <summary>
    /// Keys are the root GameObjects of instantiated log items. The touch handler looks up the
    /// raycast hit's collider GameObject here, so an item can only open a popup if its hit collider
    /// sits on that root.
    /// </summary>
    public Dictionary<GameObject,BattleLogBind> m_PlayerLog=new Dictionary<GameObject, BattleLogBind>();
    public Dictionary<GameObject, BattleLogBind> m_OpponentLog = new Dictionary<GameObject, BattleLogBind>();
    /// <summary>
    /// Set once a popup has been opened. It blocks further popups until Removelog clears it.
    /// </summary>
    bool Tap_hold=false;
    /// <summary>
    /// Hold time gathered during a stationary touch. It is compared against 0.4 and reset to 0 in
    /// Removelog.
    /// </summary>
    float holdtime=0;
    /// <summary>
    /// The popup instance created by ShowLog; Removelog destroys it.
    /// </summary>
    GameObject currentlog;
    public PVP_BattleLogs()
    {

    }

    public static PVP_BattleLogs GetSharedInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new PVP_BattleLogs();
        }
        return m_Instance;

    }


    //add logs

    public void AddLog(ShipsInfo _ship, bool isplayer = false)
    {
        // An assigned officer takes precedence over any card. AddOfficerlog picks the tab by which
        // ship list contains the ship, not by isplayer.
        if (_ship.officerAssignedInCombat != null)
        {
            AddOfficerlog(_ship, false);
            return;
        }

        // A ship with neither an officer nor a card adds nothing.
        if (_ship.CardAssignedIncombat == null )
        {
            return;
        }

       

        var targetShip = (_ship.TargetShip != null)?PvPBattle.GetSharedInstance().GetShipInfoFromShipObject(_ship.TargetShip):_ship;
        BattleLogBind log = new BattleLogBind(_ship.CardAssignedIncombat.code, targetShip.code, targetShip.imageLinkCode);


        var log_prefab = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/BattleCard"));
		PVP_MainDriver.GetSharedInstance().m_cardSelection.SetCardColor(log_prefab, _ship.CardAssignedIncombat);

        // Only card items use isplayer to pick the grid. The default of false places them in the
        // enemy grid.
        if (isplayer)
        {
			log_prefab.transform.parent = PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab/Playerlogs/Grid").transform;
        }
        else
        {
			log_prefab.transform.parent =  PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab/Playerlogs/Grid").transform;
        }
        // Card items hide the prefab's Count child.
        log_prefab.transform.FindChild("Count").gameObject.SetActive(false);

        log_prefab.transform.localScale = new Vector3(0.4f, 0.4f, 0);
		// Both grids are flagged, since the new item may sit in either. NGUI's UIGrid repositions
		// its children on its next update.
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab/Playerlogs/Grid").GetComponent<UIGrid>().repositionNow = true;
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab/Playerlogs/Grid").GetComponent<UIGrid>().repositionNow = true;
		// Only Attack gets its own label; every other card type, Repair included, is labelled
		// "Defense".
		if (_ship.CardAssignedIncombat.cardAttacktype == CardsInfo.CardType.Attack)
		{
			log_prefab.transform.FindChild("Name").GetComponent<UILabel>().text = "Attack";
		}
		else
		{
			log_prefab.transform.FindChild("Name").GetComponent<UILabel>().text = "Defense";
		}
		// The card texture key is the card code plus "_1". The same key is also handed to the
		// PVPMyShipsImageLoading component on the Card child.
		log_prefab.transform.FindChild("Card").GetComponent<UITexture>().mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, _ship.CardAssignedIncombat.code + "_1");
		log_prefab.transform.FindChild("Card").GetComponent<PVPMyShipsImageLoading>().code = _ship.CardAssignedIncombat.code + "_1";
     
        // For Repair and Defense cards the bind points at the casting ship itself. For other
        // types, TargetShip is found by IndexOf in the opposing side's object array, and the info
        // entry at that same index is used. The info list and the object array must therefore be
        // index-aligned, and TargetShip must be present, or the indexer throws on -1.
        if (PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo.Contains(_ship))
        {
            if ((_ship.CardAssignedIncombat.cardAttacktype == CardsInfo.CardType.Repair) || (_ship.CardAssignedIncombat.cardAttacktype == CardsInfo.CardType.Defense))
            {
                m_PlayerLog.Add(log_prefab, new BattleLogBind(_ship.CardAssignedIncombat.code, _ship.code, _ship.imageLinkCode));

            }
            else
            {
				m_PlayerLog.Add(log_prefab, new BattleLogBind(_ship.CardAssignedIncombat.code, PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[PvPBattle.GetSharedInstance().m_pszEnemyShipsArray.IndexOf(_ship.TargetShip)].code, PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[PvPBattle.GetSharedInstance().m_pszEnemyShipsArray.IndexOf(_ship.TargetShip)].imageLinkCode));

            }
        }
        else if (PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo.Contains(_ship))
        {
            if ((_ship.CardAssignedIncombat.cardAttacktype == CardsInfo.CardType.Repair) || (_ship.CardAssignedIncombat.cardAttacktype == CardsInfo.CardType.Defense))
            {
                m_PlayerLog.Add(log_prefab, new BattleLogBind(_ship.CardAssignedIncombat.code, _ship.code, _ship.imageLinkCode));

            }
            else
            {
				m_PlayerLog.Add(log_prefab, new BattleLogBind(_ship.CardAssignedIncombat.code, PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[PvPBattle.GetSharedInstance().m_pszShipsArray.IndexOf(_ship.TargetShip)].code, PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[PvPBattle.GetSharedInstance().m_pszShipsArray.IndexOf(_ship.TargetShip)].imageLinkCode));

            }
        }
        // Resets both scroll views so the new item's grid is brought into view.
        ResetScorllview();
    }

    /// <summary>
    /// This class is not a MonoBehaviour, so the card selection's ResetScrollview coroutines are
    /// started through PVP_MainDriver. One runs for each tab's scroll view and slider, with 0.05 as
    /// the last argument.
    /// </summary>
    public void ResetScorllview()
    {
		PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PVP_MainDriver.GetSharedInstance().m_cardSelection.ResetScrollview(PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab/Playerlogs").GetComponent<UIScrollView>(), PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab/Slider").GetComponent<UISlider>(), 0.05f));
		PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PVP_MainDriver.GetSharedInstance().m_cardSelection.ResetScrollview(PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab/Playerlogs").GetComponent<UIScrollView>(), PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab/Slider").GetComponent<UISlider>(), 0.05f));

    }

	/// <summary>
	/// Officer items use the BattleCardItem prefab, scaled to 0.64 by 0.68. The player grid is
	/// chosen only when m_pszPlayerShipsInfo contains the ship; anything else goes to the enemy
	/// grid.
	/// </summary>
	private void AddOfficerlog(ShipsInfo _ship,bool isplayer)
	{
		
        // Create new  battle log item
        var log_prefab = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/BattleCardItem"));
        if (PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo.Contains(_ship ))
        {
			log_prefab.transform.parent = PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab/Playerlogs/Grid").transform;
        }
        else
        {
			log_prefab.transform.parent = PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab/Playerlogs/Grid").transform;
        }
        log_prefab.transform.localScale = new Vector3(0.64f, 0.68f, 0);
        // Disabling the Officer child's collider keeps a raycast from stopping on that child,
        // whose GameObject is not a key. The hit can then land on the root, which is the key in
        // m_PlayerLog.
        log_prefab.transform.FindChild("Officer").GetComponent<BoxCollider>().enabled = false;
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab/Playerlogs/Grid").GetComponent<UIGrid>().repositionNow = true;
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab/Playerlogs/Grid").GetComponent<UIGrid>().repositionNow = true;
        log_prefab.transform.FindChild("Name").GetComponent<UILabel>().text = "Officer";
        log_prefab.transform.FindChild("Officer").GetComponent<UITexture>().mainTexture=Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS, _ship.officerAssignedInCombat.code + "_1");
        // The card code is empty and the officer code is passed fourth. ShowLog branches on
        // officercode being empty.
        m_PlayerLog.Add(log_prefab, new BattleLogBind(string.Empty,_ship.code,_ship.imageLinkCode, _ship.officerAssignedInCombat.code));
	}
    public void CreateBattleLogGameObject(bool isPlayer)
    {
      
    }


    /// <summary>
    /// Opening the player tab also plays the beep and resets the scroll views.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_START, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_END, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_STATIONARY, this);
        PlayerTab();
    }
    /// <summary>
    /// Also closes any open popup and clears the hold state through Removelog.
    /// </summary>
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_START, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_END, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_STATIONARY, this);
        Removelog();
    }

    /// <summary>
    /// Destroy is deferred by Unity to the end of the frame, so destroying children while
    /// enumerating the grid transform does not disturb the loop. After this, RegisterEvents must
    /// run again before touches reach this listener.
    /// </summary>
    public void ClearLogs()
    {
        m_PlayerLog.Clear();
        m_OpponentLog.Clear();
        foreach (Transform item in PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab/Playerlogs/Grid").transform)
        {
            GameObject.Destroy(item.gameObject);

            
        }

        foreach (Transform item in PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab/Playerlogs/Grid").transform)
        {
            GameObject.Destroy(item.gameObject);

            
        }
        // Unregistering also destroys an open popup; the panel is then hidden.
        UnRegisterEvents();
        PVP_UIController.GetSharedInstance().Battle_Logs.SetActive(false);
    }

    /// <summary>
    /// Builds the hold popup for one bind, under the battle screen panel at x = -50. ResetCard and
    /// the ShipInfo hiding below run before it is shown.
    /// </summary>
    void ShowLog(BattleLogBind log)
    {
        PvPBattle.GetSharedInstance().ResetCard();
        var log_prefab = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath+"Prefabs/LogInfo"));
        log_prefab.transform.parent = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform;
        log_prefab.transform.localPosition = new Vector3(-50, 0, 0);
        log_prefab.transform.localScale = Vector3.one;
        var shipcode=log.shipCode;
        // imageLinkCode, when non-empty, replaces shipCode only for the texture key. The ship's
        // name is always looked up from shipCode.
        if (!string.IsNullOrEmpty(log.imageLinkCode))
        {
            shipcode = log.imageLinkCode;
        }
        log_prefab.transform.FindChild("Ship").GetComponent<UITexture>().mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT, shipcode + "_1");
        var ship= new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-" + log.shipCode), false);
        log_prefab.transform.FindChild("Name").GetComponent<UILabel>().text = ship.label;

        // Card binds carry "" as officercode through the constructor default and take this branch.
        // Officer binds go to the else branch.
        if (log.officercode == string.Empty)
        {
            CardsInfo card = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-" + log.cardCode));
            CardsSelection.SetLargeCardColor(log_prefab.transform.FindChild("CardsInfo").gameObject, card);
			PVP_MainDriver.GetSharedInstance().m_cardSelection.SetCardanimation(log_prefab.transform.FindChild("CardsInfo/attack").gameObject,card);
            log_prefab.transform.FindChild("CardsInfo/Name").GetComponent<UILabel>().text = card.label;
            log_prefab.transform.FindChild("CardsInfo/Info").GetComponent<UILabel>().text = card.Description;

            // Card level is shown as a Roman numeral through Utility.ToRoman.
            log_prefab.transform.FindChild("CardsInfo/Level").GetComponent<UILabel>().text = Utility.ToRoman(card.cardLevel);
            currentlog = log_prefab;
        }
        else
        {
            OfficerInfo card = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode("oc110-" + log.officercode));
            // Officers get a fixed texture, an empty level, and hidden Primary and Secoundary
            // children. The info text comes from AbiltyDescription.
            log_prefab.transform.FindChild("CardsInfo").GetComponent<UITexture>().mainTexture = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath+"Images/temp/purple_off") as Texture;
            log_prefab.transform.FindChild("CardsInfo/Name").GetComponent<UILabel>().text = card.label;
            log_prefab.transform.FindChild("CardsInfo/Info").GetComponent<UILabel>().text = card.AbiltyDescription;
            log_prefab.transform.FindChild("CardsInfo/Level").GetComponent<UILabel>().text = string.Empty;
            log_prefab.transform.FindChild("CardsInfo/Primary").gameObject.SetActive(false);
            log_prefab.transform.FindChild("CardsInfo/Secoundary").gameObject.SetActive(false);
            currentlog = log_prefab;
            // The animator controller is loaded by the trimmed officer code. If none exists, the
            // prefab's existing controller stays.
            var clip = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Animation/" + card.code.Trim()) as RuntimeAnimatorController;
            if (clip != null)
            {
                log_prefab.transform.FindChild("CardsInfo/attack").GetComponent<Animator>().runtimeAnimatorController = clip;
            }
        }


        var shipdetails = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("ShipInfo").gameObject;
        // Hides the ship details overlay and clears PvPBattle's shipdetails reference while the
        // log popup is shown.
        PvPBattle.GetSharedInstance().shipdetails = null;

        if (shipdetails.activeSelf)
        {
            shipdetails.SetActive(false);
        }
        // On 4:3 screens, for example 1024x768 where 1024/768 = 1.3333334, the popup's height
        // scale is cut to 80%: a y scale of 1 becomes 0.8.
        if (Mathf.Approximately((float)Screen.width / Screen.height, 1.3333334f))
        {
            var sca = log_prefab.transform.localScale;
            sca.y = sca.y * 80 / 100;
            log_prefab.transform.localScale = sca;

        }
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);
    }
    /// <summary>
    /// The active tab's sprite gets the lighter colour (138,172,172) and the other tab the darker
    /// one (63,96,96). EnemyTab mirrors this.
    /// </summary>
    void PlayerTab()
    {
        PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab").gameObject.SetActive(true);
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab").gameObject.SetActive(false);
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("Tabs/PlayerLog").GetComponent<UISprite>().color = new Color32(138, 172, 172, 255);
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("Tabs/EnemyLog").GetComponent<UISprite>().color = new Color32( 63,  96,  96, 255);
        ResetScorllview();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);

    }
    void EnemyTab()
    {
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("PlayerTab").gameObject.SetActive(false);
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("EnemyTab").gameObject.SetActive(true);
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("Tabs/EnemyLog").GetComponent<UISprite>().color = new Color32( 138,  172,  172, 255);
		PVP_UIController.GetSharedInstance().Battle_Logs.transform.FindChild("Tabs/PlayerLog").GetComponent<UISprite>().color = new Color32(63, 96, 96, 255);
        ResetScorllview();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);

    }
    /// <summary>
    /// Resetting Tap_hold and holdtime lets a later hold open a new popup.
    /// </summary>
    public void Removelog()
    {
        if(currentlog!=null)
        GameObject.Destroy(currentlog);
        Tap_hold = false;
        holdtime = 0;
       
    }
    #region IEventListener
    /// <summary>
    /// For touch events, data is the touch's screen position as a Vector2. The ray is cast from the
    /// UI camera up to 1000 units.
    /// </summary>
    public void Event_Handler_Callback(EventId type, object data)
    {
        switch (type)
        {
            case EventId.EVENT_TOUCH_START:
                
                Ray ray = PVP_UIController.m_ptrUICamera.ScreenPointToRay((Vector2)data);
                RaycastHit hit;
                if ((Physics.Raycast(ray, out hit, 1000.0f)) && hit.collider != null)
                {

                    if (m_PlayerLog.ContainsKey(hit.collider.gameObject))
                    {
                    }
                    if (m_OpponentLog.ContainsKey(hit.collider.gameObject))
                    {
                    }
                    // Tabs are recognised by the collider's GameObject name, not by a dictionary
                    // lookup.
                    if (hit.collider.name == "PlayerLog")
                    {
                        PlayerTab();
                    }
                    if (hit.collider.name == "EnemyLog")
                    {
                        EnemyTab();
                    }

                }
                // While a popup is open, any touch start closes it, whatever the ray hit.
                if(Tap_hold)
                {
                    Removelog();
                }
                break;
            case EventId.EVENT_TOUCH_STATIONARY:
                // holdtime grows at twice the frame time, so the 0.4 threshold takes about 0.2 s
                // of stationary frames. At 60 fps that is about 0.033 per frame, or roughly 12
                // frames.
                holdtime+=2*Time.deltaTime;
                if (holdtime < 0.4f)
                {
                    return;
                }
                // A popup opens only if none is open and the held item's collider object has a
                // visible UISprite or UITexture. Each matching check calls ShowLog.
                if (!Tap_hold)
                {
                    Ray ray3 = PVP_UIController.m_ptrUICamera.ScreenPointToRay((Vector2)data);
                    RaycastHit hit3;
                    if ((Physics.Raycast(ray3, out hit3, 1000.0f)) && hit3.collider != null)
                    {

                        if (m_PlayerLog.ContainsKey(hit3.collider.gameObject))
                        {
                            if ((hit3.collider.gameObject.GetComponent<UISprite>() != null) && (hit3.collider.gameObject.GetComponent<UISprite>().isVisible))
                            {
                                ShowLog(m_PlayerLog[hit3.collider.gameObject]);
                                Tap_hold = true;
                            }
                            if ((hit3.collider.gameObject.GetComponent<UITexture>() != null) && (hit3.collider.gameObject.GetComponent<UITexture>().isVisible))
                            {
                                ShowLog(m_PlayerLog[hit3.collider.gameObject]);
                                Tap_hold = true;
                            }
                        }
                        if (m_OpponentLog.ContainsKey(hit3.collider.gameObject))
                        {
                            if ((hit3.collider.gameObject.GetComponent<UISprite>() != null) && (hit3.collider.gameObject.GetComponent<UISprite>().isVisible))
                            {
                                ShowLog(m_OpponentLog[hit3.collider.gameObject]);
                                Tap_hold = true;
                            }
                            if ((hit3.collider.gameObject.GetComponent<UITexture>() != null) && (hit3.collider.gameObject.GetComponent<UITexture>().isVisible))
                            {
                                ShowLog(m_OpponentLog[hit3.collider.gameObject]);
                                Tap_hold = true;
                            }
                        }

                    }
                }

                break;
        }
    }
    #endregion
}

/// <summary>
/// Data behind one log item. cardCode is empty for officer logs and officercode is empty for card
/// logs. shipCode drives the name lookup, and a non-empty imageLinkCode overrides it for the ship
/// image.
/// </summary>
public class BattleLogBind
{
    public string cardCode;
    public string shipCode;
    public string officercode;
    public string imageLinkCode;
    public BattleLogBind(string _cardCode,string _shipCode,string _imageLinkCode,string _officercode="")
    {
        cardCode = _cardCode;
        shipCode = _shipCode;
        officercode = _officercode;
        imageLinkCode = _imageLinkCode;
    }
}
