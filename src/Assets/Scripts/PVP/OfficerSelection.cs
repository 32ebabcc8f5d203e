/*
 * Builds and drives the PVP officer selection screen. The constructor collects the unlocked
 * officers into the shared static m_allOfficers list and adds those whose ability code is in
 * ImplementedOfficers to the AI opponent's officer list. PopulateOfficersSelectionList creates one
 * grid item per officer, named by officer code. UpdateOfficerSelectionListColors hides the items
 * whose officer already has a ship. UpdateShipDetails and LoadOfficers fill the ship panel with
 * slot cards, named by officer label once filled. Taps arrive through the EVENT_FIRST callback,
 * which raycasts and dispatches on those object names; Destroy clears the static lists and
 * unregisters the listener.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class OfficerSelection : IEventListener
{
    //Officer Row Numbers
    private const int ODD_VALUE_1 = 5;
    /// <summary>
    /// Slot counts whose second row holds one card fewer than the first and is shifted half a card
    /// right in SetCardsPositions.
    /// </summary>
    private const int ODD_VALUE_2 = 7;

    /// <summary>
    /// Ability codes the constructor checks to choose which officers the AI opponent may use;
    /// shared by all instances and emptied by Destroy.
    /// </summary>
    public static List<string> ImplementedOfficers = new List<string>();
    /// <summary>
    /// Static, so every piece of code reading it sees the list of the most recently constructed
    /// instance; the constructor replaces it with a new list rather than adding to the old one.
    /// </summary>
    public static List<OfficerInfo> m_allOfficers;
    /// <summary>
    /// Set to true by BackorDoneButtonAction; nothing in this class sets it back to false.
    /// </summary>
    public static bool isBackClicked = false;

    /// <summary>
    /// The UIGrid object under the officers scroll view; its children are the officer list items.
    /// </summary>
    private GameObject m_officerSelectionPanel;
    private GameObject m_shipsInfoPanel;

    public OfficerSelection()
    {
        // A fresh list on each construction, so officers from a previous instance are not carried
        // over.
        m_allOfficers = new List<OfficerInfo>();

        // The master value is read as a comma-separated list of officer codes, so a value of "a,b"
        // yields the two codes "a" and "b".
        List<string> unlockableOfficersCodeList = MainDriver.GetSharedInstance().g_hashMasterValue["PVPUnlockOfficers"].ToString().Split(',').ToList();
        
        // Only the dictionary's keys (the officer objects) are used; its string values are ignored
        // here and in RemakeList.
        Dictionary<OfficerInfo, string> availableOfficers = SessionManager.SharedInstance().GetAvailableOfficersList(unlockableOfficersCodeList);

        foreach (OfficerInfo item in availableOfficers.Keys)
        {
            m_allOfficers.Add(item);
        }

        m_officerSelectionPanel = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersScrollView/UIGrid").gameObject;
        m_shipsInfoPanel = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel").gameObject;

        RegisterEvents();
        
        //Fill Enemy Officer list with unique implmented officers
        //This should be done after player officers are filled, Otherwise we will get random officers in Officer menu instead of player's picks
        for (int i = 0; i < m_allOfficers.Count; i++)
        {
            // An officer goes to the enemy list only when its AbilityCode is present in
            // ImplementedOfficers; if that list is empty at this point, the enemy gets no officers
            // from here.
            if (ImplementedOfficers.Contains(m_allOfficers[i].AbilityCode))
            {
                AISelectMenuAction.GetSharedInstance().m_EnemyOfficersCards.Add(m_allOfficers[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the list UI after the officer info screen closes. Existing OfficerInfo objects stay
    /// in m_allOfficers, so their assignedShip values survive; only newly unlocked officers are
    /// appended.
    /// </summary>
    public void RemakeList()
    {
        DestroyOfficerObjects();

        List<string> unlockableOfficersCodeList = MainDriver.GetSharedInstance().g_hashMasterValue["PVPUnlockOfficers"].ToString().Split(',').ToList();
        Dictionary<OfficerInfo, string> availableOfficers = SessionManager.SharedInstance().GetAvailableOfficersList(unlockableOfficersCodeList);
        
        foreach (OfficerInfo item in availableOfficers.Keys)
        {
            OfficerInfo info = item;
            // Matching is by code, so calling RemakeList again never duplicates an officer already
            // in the list.
            if (m_allOfficers.Find(x => x.code == info.code) == null)
            {
                m_allOfficers.Add(info);
            }
        }

        PopulateOfficersSelectionList();

    }

    /// <summary>
    /// Creates one PvPOfficerItem prefab per officer in m_allOfficers order, without clearing the
    /// grid first. Callers such as RemakeList run DestroyOfficerObjects beforehand.
    /// </summary>
    public void PopulateOfficersSelectionList()
    {
        for (int i = 0; i < m_allOfficers.Count; i++)
        {
            Debug.Log(">>>>> PVP_OFFICERS " + m_allOfficers[i].label + ", " + m_allOfficers[i].AbilityCode);
            GameObject item = Object.Instantiate(Resources.Load<GameObject>(PVP_MainDriver.GetSharedInstance().ResourcePath + "Prefabs/PvPOfficerItem")) as GameObject;
            item.transform.parent = m_officerSelectionPanel.transform;
            item.transform.localScale = Vector3.one;
            UITexture m_officerTexture = item.transform.FindChild("OfficerImage").GetComponent<UITexture>();
            // The officer portrait is the officer's code plus "_1" in the PVP_OFFICERS bundle; if
            // that lookup gives no texture, the widget keeps the prefab's size.
            m_officerTexture.mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS, m_allOfficers[i].code + "_1");
            
            if (m_officerTexture.mainTexture != null)
            {
                m_officerTexture.width = m_officerTexture.mainTexture.width;
                m_officerTexture.height = m_officerTexture.mainTexture.height;
            }
            
            item.transform.FindChild("OfficerName").GetComponent<UILabel>().text = m_allOfficers[i].label;
            item.transform.FindChild("Description").GetComponent<UILabel>().text = m_allOfficers[i].AbiltyDescription;
            Debug.Log(m_allOfficers[i].classification.ToString());
            // While the tutorial runs, only the first item stays tappable; every later item has
            // its collider turned off.
            if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning() && i > 0)
            {
                item.GetComponent<BoxCollider>().enabled = false;
            }
            // Styling by classification: basic shows the Rarity badge; medium also tints the tile;
            // rare hides the badge and uses a stronger tint. The VIP tiers switch to the purple
            // tile, and EliteVIP gets the star icon. PremiumVIP only hides the badge, and any
            // other value leaves the prefab as it is.
            switch (m_allOfficers[i].classification)
            {
                case EOfficerClassification.basic:
                    item.transform.FindChild("Rarity").gameObject.SetActive(true);
                    item.transform.FindChild("Icon").gameObject.SetActive(false);
                    break;

                case EOfficerClassification.medium:
                    item.transform.FindChild("Rarity").gameObject.SetActive(true);
                    item.transform.FindChild("Icon").gameObject.SetActive(false);
                    item.GetComponent<UISprite>().color = new Color32(85, 83, 136, 255);
                    break;

                case EOfficerClassification.rare:
                    item.transform.FindChild("Rarity").gameObject.SetActive(false);
                    item.transform.FindChild("Icon").gameObject.SetActive(false);
                    item.GetComponent<UISprite>().color = new Color32(109, 50, 167, 255);
                    break;

                case EOfficerClassification.NormalVIP:
                    item.transform.FindChild("Rarity").gameObject.SetActive(false);
                    item.GetComponent<UISprite>().spriteName = "Purple Tile";
                    break;

                case EOfficerClassification.EliteVIP:
                    item.transform.FindChild("Rarity").gameObject.SetActive(false);
                    item.GetComponent<UISprite>().spriteName = "Purple Tile";
                    item.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "star";
                    break;


                case EOfficerClassification.PremiumVIP:
                    item.transform.FindChild("Rarity").gameObject.SetActive(false);
                    break;

                default:
                    break;
            }

            // The item's name is the officer code; UpdateOfficerSelectionListColors and the tap
            // handler map an item back to its officer through this name.
            item.name = m_allOfficers[i].code;
        }

        // With sorting off, the grid keeps creation order, which matches m_allOfficers.
        m_officerSelectionPanel.GetComponent<UIGrid>().sorting = UIGrid.Sorting.None;
        m_officerSelectionPanel.GetComponent<UIGrid>().Reposition();
        UpdateOfficerSelectionListColors();
    }

    /// <summary>
    /// Despite its name, this changes visibility rather than colour. An item is shown when its
    /// officer has no assignedShip and hidden when it has one. It then forces a grid relayout,
    /// resets the scroll panel to a fixed position and clip offset, and refreshes the "No Officers
    /// left" label.
    /// </summary>
    public void UpdateOfficerSelectionListColors()
    {
        m_officerSelectionPanel.transform.parent.GetComponent <UIScrollView>().ResetPosition();
        for (int i = 0; i < m_officerSelectionPanel.transform.childCount; i++)
        {
            GameObject item = m_officerSelectionPanel.transform.GetChild(i).gameObject;
            // FindIndex returns -1 when no officer has this code, so children with unknown names
            // are left untouched by the range check below.
            int index = m_allOfficers.FindIndex(x => x.code == item.name);

            if (index >= 0 && index < m_allOfficers.Count)
            {
                if (m_allOfficers[index].assignedShip == null)
                {
                    item.SetActive(true);
                }
                else
                {
                    item.SetActive(false);
                }
            }
        }
        // Asks the grid to lay out again so hidden items leave no gaps.
        m_officerSelectionPanel.GetComponent<UIGrid>().repositionNow = true;

        // Puts the scroll panel back to a fixed start position; the scroll view was already reset
        // at the top of this method.
        m_officerSelectionPanel.transform.parent.transform.localPosition = new Vector3(434f, -176.64f, 0f);
        m_officerSelectionPanel.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(297f,10f);
        
        CheckOfficers();
    }

    /// <summary>
    /// Clears the ship-details text and returns as soon as any list item is active in the
    /// hierarchy. Only when none is active does it show "No Officers left". Because
    /// activeInHierarchy also depends on parent objects, a hidden officers scroll view counts as no
    /// officers.
    /// </summary>
    public void CheckOfficers()
    {
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/Shipdetails/Text").GetComponent<UILabel>().text = string.Empty;
        for (int i = 0; i < m_officerSelectionPanel.transform.childCount; i++)
        {
            GameObject item = m_officerSelectionPanel.transform.GetChild(i).gameObject;
            if (item.activeInHierarchy)
            {
                return;
            }
        }
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/Shipdetails/Text").GetComponent<UILabel>().text = "No Officers left";
    }

    /// <summary>
    /// Lays out slot cards in one or two rows. Up to 4 slots form one row, 99 units apart, at full
    /// scale. For 5 or 6 slots, three cards go at y 55 and the rest at y -45, 80 apart, at 0.8
    /// scale. With 5 slots the bottom two sit at x 40 and 120, centred under the top row's 0, 80
    /// and 160. For 7 or more slots the top row holds four.
    /// </summary>
    private void SetCardsPositions(int _noOfSlots, int _index, GameObject _card)
    {
        if (_noOfSlots <= 4)
        {
            _card.transform.localPosition = new Vector3(_index * 99, 0f, 0f);
            _card.transform.localScale = Vector3.one;
        }
        else if (_noOfSlots <= 6)
        {
            if (_index < 3)
            {
                _card.transform.localPosition = new Vector3(_index * 80, 55f, 0f);
            }
            else
            {
                if (_noOfSlots == ODD_VALUE_1)
                {
                    _card.transform.localPosition = new Vector3((_index - 3) * 80 + 40, -45f, 0f);
                }
                else
                {
                    _card.transform.localPosition = new Vector3((_index - 3) * 80, -45f, 0f);
                }
            }
            _card.transform.localScale = Vector3.one * 0.8f;

        }
        else
        {
            if (_index < 4)
            {
                _card.transform.localPosition = new Vector3((_index) * 80, 55f, 0f);
            }
            else
            {
                // For 7 slots the bottom three land at x 40, 120 and 200, centred under the top
                // row's 0 to 240; for 8 they start at 0.
                if (_noOfSlots == ODD_VALUE_1 || _noOfSlots == ODD_VALUE_2)
                {
                    _card.transform.localPosition = new Vector3((_index - 4) * 80 + 40, -45f, 0f);
                }
                else
                {
                    _card.transform.localPosition = new Vector3((_index - 4) * 80, -45f, 0f);
                }

            }
            _card.transform.localScale = Vector3.one * 0.8f;
        }
    }

    /// <summary>
    /// Fills the top panel for one ship with its name, picture, shield and hit-point bars, and one
    /// empty CardSlot per officer slot. It then starts LoadOfficers to put the assigned officers'
    /// pictures into those slots once the officer bundle is ready.
    /// </summary>
    public void UpdateShipDetails(ShipsInfo _ship)
    {
        // Starts loading the officer bundle, with no callback; LoadOfficers polls for it instead.
        BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS, null);
        GameObject m_shipTexture = m_shipsInfoPanel.transform.FindChild("Ship").gameObject;
        m_shipsInfoPanel.transform.FindChild("Ship/ShipName").GetComponent<UILabel>().text = _ship.label.ToUpper();
        UITexture _spriteRenderer = m_shipTexture.GetComponent<UITexture>();

        string shipImageCode = _ship.code;
        // A non-empty imageLinkCode replaces the ship code when picking the picture, so ships can
        // share an image.
        if (!string.IsNullOrEmpty(_ship.imageLinkCode))
        {
            shipImageCode = _ship.imageLinkCode;
        }

        _spriteRenderer.mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO, shipImageCode + "_5");
        // The picture is scaled by dividing by 0.35; if that gives less than 160 pixels wide, it
        // divides by 0.30 so small images grow more. A 50-pixel-wide texture gives 142, so it uses
        // 50 / 0.30 = 166; a 70-pixel texture gives 200 and keeps 0.35.
        float offset = 0.35f;

        int width = (int)(_spriteRenderer.mainTexture.width / offset);
        if (width < 160)
        {
            offset = 0.30f;
        }
        _spriteRenderer.width = (int)(_spriteRenderer.mainTexture.width / offset);
        _spriteRenderer.height = (int)(_spriteRenderer.mainTexture.height / offset);


        // Both bars treat 300 as full, so 150 hit points fill half the bar.
        m_shipsInfoPanel.transform.FindChild("Shipdetails/ShieldBox/ShieldProgressBar").GetComponent<UISprite>().fillAmount = (_ship.shieldValue / 300f);
        m_shipsInfoPanel.transform.FindChild("Shipdetails/HitPointsBox/HitPointsProgressBar").GetComponent<UISprite>().fillAmount = (_ship.hitPoints / 300f);
        m_shipsInfoPanel.transform.FindChild("Shipdetails/HitPointsBox/lbl_Points").GetComponent<UILabel>().text = _ship.hitPoints.ToString();

        GameObject gridPanel = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/Shipdetails/Officerslots").gameObject;

        if (ScreenResolution.g_bIsiPadResolution)
        {
            // On iPad resolutions the slot grid is squashed to 80% height.
            gridPanel.transform.localScale = new Vector3(1, 0.8f, 1);
        }

        //destroy old card's
        for (int i = 0; i < gridPanel.transform.childCount; i++)
        {
            // Object.Destroy takes effect later in the frame, so the old cards are still children
            // while the new ones are added below.
            Object.Destroy(gridPanel.transform.GetChild(i).gameObject);                      
        }

        Object placeHolder = Resources.Load("PVP/Prefabs/CardSlot");
        GameObject card = null;
        //instantiate new grid
        for (int i = 0; i < _ship.MaxOfficersSlotSize; i++)
        {
            card = Object.Instantiate(placeHolder) as GameObject;
            card.transform.parent = gridPanel.transform;
            // "EmptyCard" marks an unfilled slot; LoadOfficers only fills slots with this name,
            // and the tap handler ignores taps on them.
            card.name = "EmptyCard";
            card.transform.FindChild("BG").gameObject.SetActive(false);
            SetCardsPositions(_ship.MaxOfficersSlotSize, i, card);
        }

        MainDriver.GetSharedInstance().StartExternalCoroutine(LoadOfficers(_ship, gridPanel));
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits each frame until the officer bundle exists, then until the end of the frame. By then
    /// the slot cards destroyed in UpdateShipDetails are gone, so child i is the i-th new slot.
    /// Officer i's portrait then goes into slot i.
    /// </summary>
    public IEnumerator LoadOfficers(ShipsInfo _ship, GameObject officerpanel)
    {
        while (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS) == null)
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < _ship.assignedOfficers.Count; i++)
        {
            if (officerpanel.transform.GetChild(i).name == "EmptyCard")
            {
                officerpanel.transform.GetChild(i).FindChild("card").GetComponent<UITexture>().mainTexture = Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS, _ship.assignedOfficers[i].code + "_1");
                // Renaming the slot to the officer's label is what lets the tap handler find that
                // officer again when this slot is tapped.
                officerpanel.transform.GetChild(i).name = _ship.assignedOfficers[i].label;
                officerpanel.transform.GetChild(i).FindChild("BG").gameObject.SetActive(true);
            }
        }
        CheckOfficers();
    }

    /// <summary>
    /// Each item is detached before being destroyed. Object.Destroy is deferred, so without the
    /// detach childCount would not drop and this loop would not end.
    /// </summary>
    public void DestroyOfficerObjects()
    {
        while (m_officerSelectionPanel.transform.childCount > 0)
        {
            GameObject item = m_officerSelectionPanel.transform.GetChild(0).gameObject;
            item.transform.parent = null;
            Object.Destroy(item);
        }
    }

    /// <summary>
    /// Switches the lower box to the officers tab. It hides both card views, shows the officers
    /// scroll view, brightens the officers tab and dims the cards tab, and shows the ship details
    /// again.
    /// </summary>
    public void OfficersTabButtonAction()
    {
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsScrollView").gameObject.SetActive(false);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsView").gameObject.SetActive(false);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersScrollView").gameObject.SetActive(true);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsTab").GetComponent<UISprite>().color = new Color32(60, 69, 88, 215);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersTab").GetComponent<UISprite>().color = new Color32(152, 182, 233, 215);
        GameObject m_shipTexture = m_shipsInfoPanel.transform.FindChild("Ship").gameObject;
        m_shipsInfoPanel.transform.FindChild("Shipdetails").gameObject.SetActive(true);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject.SetActive(false);
        PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("CardSelect1");

#region PVP Tutorial Handling
        // In the tutorial, the select-officers button is locked and the tutorial advanced. Only
        // the first officer item stays tappable and scrolling is switched off.
        if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
        {
            PVP_UIController.GetSharedInstance().m_SelectOfficersButton.GetComponent<BoxCollider>().enabled = false;
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);

            Transform officerGrid = PVP_UIController.GetSharedInstance().m_OfficersScrollView.transform;
            for(int i = 0; i < officerGrid.childCount; i++)
            {
                if(i == 0)
                    continue;
                
                officerGrid.GetChild(i).GetComponent<BoxCollider>().enabled = false;
            }
            officerGrid.parent.transform.GetComponent<UIScrollView>().enabled = false;
        }
#endregion

        CheckOfficers();
    }
    
    /// <summary>
    /// Mirror of OfficersTabButtonAction for the cards tab: shows the card views, hides ship
    /// details and lets the card selection refresh its cards.
    /// </summary>
    public void CardsTabButtonAction()
    {
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersScrollView").gameObject.SetActive(false);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsView").gameObject.SetActive(true);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsScrollView").gameObject.SetActive(true);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/OfficersTab").GetComponent<UISprite>().color = new Color32(60, 69, 88, 215);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("BoxPanel/CardsTab").GetComponent<UISprite>().color = new Color32(152, 182, 233, 215);
        GameObject m_shipTexture = m_shipsInfoPanel.transform.FindChild("Ship").gameObject;
        m_shipsInfoPanel.transform.FindChild("Shipdetails").gameObject.SetActive(false);
        PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails").gameObject.SetActive(false);
        PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("CardSelect1");
        PVP_MainDriver.GetSharedInstance().m_cardSelection.CheckCards();
    }
    
    /// <summary>
    /// Leaves the officer and card screen. It destroys all card grid objects, clears the populated
    /// card list and destroys the officer items, so the next visit rebuilds them.
    /// </summary>
    public void BackorDoneButtonAction()
    {
        isBackClicked = true;
        PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("CardSelect1");
        foreach (Transform item in PVP_MainDriver.GetSharedInstance().m_cardSelection.m_cardGrid.transform)
        {
            Object.Destroy(item.gameObject);
        }
        PVP_MainDriver.GetSharedInstance().m_cardSelection.PopulatedCards.Clear();
        DestroyOfficerObjects();


        // The tutorial returns to deck selection with menu colliders and ship slots disabled and
        // only Find Match enabled. Outside the tutorial the screen returns to the current ship's
        // details.
        if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
            PVP_UIController.GetSharedInstance().SetMenuColliders(false);
            PVP_UIController.GetSharedInstance().EnableShipSlots(false);
            PVP_UIController.GetSharedInstance().EnableFindMatch(true);
            PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
            DeckCreationMenuAction.UpdateDeckShipDetails ();
        }
        else
        {
            PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ShipDetails);
            PVP_MainDriver.GetSharedInstance().m_ShipSelection.ShowShipDetails(DeckCreationMenuAction.CurrentSelectedShip);
        }
    }
    
    /// <summary>
    /// Paired with UnRegisterEvents, which Destroy calls; the constructor calls this once per
    /// instance.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERSINFO_EXIT, this);
    }

    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERSINFO_EXIT, this);
    }

    /// <summary>
    /// EVENT_FIRST carries a screen position as a Vector2. It is only acted on in the officer
    /// selection or deck selection states. It is raycast from the UI camera up to 1000 units and
    /// dispatched by the name of the collider hit. EVENT_OFFICERSINFO_EXIT rebuilds the officer
    /// list.
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_FIRST:
                if (PVP_UIController.GetSharedInstance().GetState() == PVP_UIController.EUIState.OfficerSelectionPanel ||
                    PVP_UIController.GetSharedInstance().GetState() == PVP_UIController.EUIState.DeckSelectionScreen)
                {
                    RaycastHit hit;
                    Ray ray = PVP_UIController.m_ptrUICamera.ScreenPointToRay((Vector2)data);
                    if (Physics.Raycast(ray, out hit, 1000))
                    {
                        if (hit.collider != null)
                        {
                            if (hit.collider.name == "OfficersTab")
                            {

                                OfficersTabButtonAction();
                            }
                            else if (hit.collider.name == "CardsTab")
                            {
                                CardsTabButtonAction();
                            }
                            else if (hit.collider.name == "RemoveShip")
                            {

                                DeckCreationMenuAction.RemoveSelectedShip(true, true);
                                PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("RemovingShip");
                            }
                            else if(hit.collider.transform.parent.name == "Officerslots")
                            {
                                if(hit.collider.name != "EmptyCard")
                                {
                                    int index = m_allOfficers.FindIndex(x => x.label == hit.collider.name);
                                    DeckCreationMenuAction.AssignOfficerToSelectedShip(m_allOfficers[index]);
                                    UpdateOfficerSelectionListColors();
                                    PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("RemovingOfficer");
                                }
                            }
                            else
                            {
                                // Any other collider is treated as an officer list item named by
                                // officer code; without a selected ship the tap is ignored.
                                if (DeckCreationMenuAction.CurrentSelectedShip == null)
                                    return;

                                int index = m_allOfficers.FindIndex(x => x.code == hit.collider.name);
                                if (index >= 0 && index < m_allOfficers.Count)
                                {
                                    // An officer already on a different ship cannot be taken; the
                                    // tap only plays a sound.
                                    if (m_allOfficers[index].assignedShip != null && m_allOfficers[index].assignedShip != DeckCreationMenuAction.m_currentSelectedSlot.m_shipInSlot)
                                    {
                                        PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("CardSelect1");
                                        return;
                                    }

                                    else if (m_allOfficers[index].assignedShip == null)
                                    {
                                        // When the ship's assigned officers already fill
                                        // MaxOfficersSlotSize, a "Can't Assign This Officer" label
                                        // floats 90 units up over one second and is destroyed
                                        // after 1.3 seconds, and nothing is assigned.
                                        if (DeckCreationMenuAction.CurrentSelectedShip.assignedOfficers.Count >= DeckCreationMenuAction.CurrentSelectedShip.MaxOfficersSlotSize)
                                        {
                                            GameObject fadeNLable = Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/" + "Fadelable")) as GameObject;
                                            fadeNLable.transform.parent = hit.collider.transform;
                                            fadeNLable.transform.localPosition = Vector3.zero;
                                            fadeNLable.transform.localScale = Vector3.one;
                                            fadeNLable.transform.FindChild("Fadelable").GetComponent<UILabel>().text = "Can't Assign This Officer";
                                            TweenPosition.Begin(fadeNLable, 1.0f, new Vector3(fadeNLable.transform.localPosition.x, fadeNLable.transform.localPosition.y
                                                                                          + 90f, 0));
                                            Object.Destroy(fadeNLable, 1.3f);
                                            PVP_SoundManger.GetsharedInstance().PlayAudioClip("Non-Battle_TapEmptySlot");
                                            return;
                                        }
                                        else
                                        {
                                            // Hides the tapped item at once and asks the grid to
                                            // close the gap, before the assignment itself runs.
                                            hit.collider.gameObject.SetActive(false);
                                            m_officerSelectionPanel.GetComponent<UIGrid>().repositionNow = true;
                                           
                                            PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("AssigningOfficer");
                                        }
                                    }


                                    // Reached both for a newly assigned officer and for one
                                    // already on the current ship, so the same call handles both
                                    // cases.
                                    DeckCreationMenuAction.AssignOfficerToSelectedShip(m_allOfficers[index]);

                                    CheckOfficers();

#region PVP Tutorial Handling
                                    if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
                                    {
                                        // When the tutorial ship gets its first officer, the Done
                                        // button becomes tappable. Every officer item and the
                                        // scrolling are then locked, and the tutorial moves on.
                                        if (DeckCreationMenuAction.CurrentSelectedShip.assignedOfficers.Count == 1)
                                        {
                                            PVP_UIController.GetSharedInstance().m_DoneButton.GetComponent<BoxCollider>().enabled = true;
                                            PVP_UIController.GetSharedInstance().m_DoneButton.GetComponent<UIButton>().enabled = false;
                                            PVP_UIController.GetSharedInstance().m_DoneButton.GetComponent<UIButton>().enabled = true;

                                            Transform officerGrid = PVP_UIController.GetSharedInstance().m_OfficersScrollView.transform;
                                            for(int i = 0; i < officerGrid.childCount; i++)
                                            {
                                                officerGrid.GetChild(i).GetComponent<BoxCollider>().enabled = false;
                                            }
                                            officerGrid.parent.transform.GetComponent<UIScrollView>().enabled = false;
                                        }
                                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
                                    }
#endregion
                                }
                            }

                        }
                    }
                }
                break;
            case EventId.EVENT_OFFICERSINFO_EXIT:
                // Officers may have been unlocked on the info screen, so the list is rebuilt from
                // the master value.
                RemakeList();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Empties both static lists, so other code reading m_allOfficers sees no officers until a new
    /// instance is built, and stops listening for events.
    /// </summary>
    public void Destroy()
    {
        m_allOfficers.Clear();
        ImplementedOfficers.Clear();
        UnRegisterEvents();
    }
}
