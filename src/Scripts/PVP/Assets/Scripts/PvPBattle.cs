/*
 * Applies repair and shield cards to ships in a PvP battle, toggles lock overlays on card and
 * officer-card widgets, and finds neighbouring ships on a side. When a card is passed to a restore
 * method, it is first stored on the ship and removed from the AI's enemy card list. The method
 * then branches on the card's Percentange, AllShips, IncreaseOrDecreasevalue and IsRepeatable
 * values to change one ship or every ship on the same side, adds a glow, refreshes the HUD and
 * writes a battle-log line. A ship's side is decided by whether it is in m_pszPlayerShipsInfo;
 * otherwise m_pszEnemyShipsInfo is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PvPBattle : IEventListener
{
    /// <summary>
    /// Applies the shield-type card held by _ship, or the given _card, which replaces it. Returns
    /// false only when a damage-reduction card targets a single ship with no shield left. In every
    /// other case, including no card or a non-shield card, it returns true after refreshing the
    /// shield HUD.
    /// </summary>
    public bool RestoreShields(ShipsInfo _ship,CardsInfo _card=null)
    {
        if (_card != null)
        {
            // The card is assigned before it is removed from the AI pool, so it stays on the ship
            // for the rest of this call; the removal runs for player ships too.
            _ship.CardAssignedIncombat = _card;
            AISelectMenuAction.GetSharedInstance().RemoveEnemycard(_card);
        }
        
        bool isActionPerformed = true;
        int sheildValue = 0;
        // This runs before any card check, so in an AI battle the bot message appears when a
        // player ship is passed in, even if that ship has no card.
        if (BattleWithAi && m_pszPlayerShipsInfo.Contains(_ship))
        {          
            PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(m_botBehaviour.ShowMessage(Message_Category.OppOffEmploy, 8));
        }
        if (_ship.CardAssignedIncombat != null)
        {
            if (_ship.CardAssignedIncombat != null && _ship.CardAssignedIncombat.targetAttribute == CardsInfo.TargetAttribute.Shields)
            {
                if (BattleWithAi && m_pszEnemyShipsInfo.Contains(_ship))
                {
                    PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(m_botBehaviour.ShowMessage(Message_Category.RepairShiled, 2.5f));
                }

                // A copy of the acting ship's side, used only by the AllShips branches; a ship
                // found in neither list is treated as an enemy.
                List<ShipsInfo> ships = new List<ShipsInfo>();
                if (m_pszPlayerShipsInfo.Contains(_ship))
                {
                    ships.AddRange(m_pszPlayerShipsInfo);
                }
                else
                {
                    ships.AddRange(m_pszEnemyShipsInfo);
                }
                // Starts as the flat repair amount; only the branch where Percentange is not
                // positive uses it.
                int sheildValuetoApply = _ship.CardAssignedIncombat.BaseRepair;
                // A positive Percentange selects the percentage-based effects; zero or negative
                // falls through to the flat BaseRepair repair.
                if (_ship.CardAssignedIncombat.Percentange > 0)
                {
                    if (!_ship.CardAssignedIncombat.AllShips)
                    {
                        if (_ship.CardAssignedIncombat.IncreaseOrDecreasevalue)
                        {
                            if (_ship.CardAssignedIncombat.IsRepeatable)
                            {
                                // For a repeatable card, the per-turn shield rate grows by
                                // BaseRepair. The logged number is Percentange percent of the
                                // current shield with integer division, e.g. 20 * 150 / 100 = 30,
                                // and 15 * 7 / 100 = 1.
                                _ship.IncreaseRatePerTurn_Shield += _ship.CardAssignedIncombat.BaseRepair;
                                sheildValue = _ship.CardAssignedIncombat.Percentange * _ship.shieldValue / 100;
                                AddGlowEffectToShip(_ship, new Color32(0, 202, 255, 231), true);
                            }
                            else
                            {
                                // One-off boost of Percentange percent of the current shield, with
                                // no clamp to maxShieldValue here. The logged figure is then taken
                                // from the raised value, e.g. shield 100 at 20% becomes 120 and
                                // logs 24.
                                _ship.shieldValue += _ship.CardAssignedIncombat.Percentange *_ship.shieldValue / 100;
                                sheildValue = _ship.CardAssignedIncombat.Percentange * _ship.shieldValue / 100;
                                AddGlowEffectToShip(_ship, new Color32(0, 202, 255, 231), true);
                            }
                        }
                        else
                        {
                            // Damage-intake reduction is applied only while shields remain; a ship
                            // at 0 shield is left unchanged and the method returns false.
                            if (_ship.shieldValue > 0)
                            {
                                _ship.ReduceDamgeIntake_Sheild(_ship.CardAssignedIncombat.Percentange, _ship.CardAssignedIncombat.numberofturns, _ship.CardAssignedIncombat.code);
                                // On reduction paths the logged number is the percentage itself,
                                // not an absolute amount.
                                sheildValue = _ship.CardAssignedIncombat.Percentange;
                                AddGlowEffectToShip(_ship, new Color32(0, 202, 255, 231), true);
                            }
                            else {
                                isActionPerformed = false;
                            }
                        }
                    }
                    else
                    {
                        if (_ship.CardAssignedIncombat.IncreaseOrDecreasevalue)
                        {
                            if (_ship.CardAssignedIncombat.IsRepeatable)
                            {
                                // Each ship on the side with hitPoints above 0 that is not an
                                // empty slot gets its per-turn shield rate raised by Percentange
                                // percent of its own current shield; sheildValue ends up as the
                                // percentage for the log.
                                for (int i = 0; i < ships.Count; i++)
                                {
                                    if (ships[i].hitPoints > 0 && !ships[i].isEmptyShip)
                                    {
                                        sheildValue = _ship.CardAssignedIncombat.Percentange;
                                        ships[i].IncreaseRatePerTurn_Shield += _ship.CardAssignedIncombat.Percentange * ships[i].shieldValue / 100;
                                        AddGlowEffectToShip(ships[i], new Color32(0, 202, 255, 231), true);
                                        UpdateSheildhud(ships[i]);
                                    }
                                }
                            }
                            else
                            {
                                // Same filter, but each ship's shield is raised immediately
                                // through IncreaseSheildValueBypercentage.
                                for (int i = 0; i < ships.Count; i++)
                                {
                                    if (ships[i].hitPoints > 0 && !ships[i].isEmptyShip)
                                    {
                                        sheildValue = _ship.CardAssignedIncombat.Percentange;
                                        ships[i].IncreaseSheildValueBypercentage(sheildValue);
                                        AddGlowEffectToShip(ships[i], new Color32(0, 202, 255, 231), true);
                                        UpdateSheildhud(ships[i]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This filter is stricter: the ship must also have shield left and be
                            // isAlive. Ships failing it are skipped, and isActionPerformed stays
                            // true even if none qualify.
                            for (int i = 0; i < ships.Count; i++)
                            {
                                if (ships[i].hitPoints > 0 && ships[i].shieldValue > 0 && !ships[i].isEmptyShip && ships[i].isAlive)
                                {
                                    ships[i].ReduceDamgeIntake_Sheild(_ship.CardAssignedIncombat.Percentange, _ship.CardAssignedIncombat.numberofturns, _ship.CardAssignedIncombat.code);
                                    sheildValue = _ship.CardAssignedIncombat.Percentange;
                                    AddGlowEffectToShip(ships[i], new Color32(0, 202, 255, 231), true);
                                    UpdateSheildhud(ships[i]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Flat repair caps the amount at maxShieldValue, then caps the sum as well; on
                    // overflow the log shows maxShieldValue rather than the amount gained.
                    // Example: max 100, shield 80, BaseRepair 50 gives shield 100 and logs 100,
                    // while shield 30 gives 80 and logs 50.
                    if (sheildValuetoApply > _ship.maxShieldValue)
                    {
                        sheildValuetoApply = _ship.maxShieldValue;
                    }
                    if (sheildValuetoApply + _ship.shieldValue > _ship.maxShieldValue)
                    {
                        _ship.shieldValue = _ship.maxShieldValue;
                        sheildValue = _ship.maxShieldValue;
                        AddGlowEffectToShip(_ship, new Color32(0, 202, 255, 231), true);
                    }
                    else {
                        _ship.shieldValue += sheildValuetoApply;
                        sheildValue = sheildValuetoApply;
                        AddGlowEffectToShip(_ship, new Color32(0, 202, 255, 231), true);
                        if (_ship.shieldValue > _ship.maxShieldValue)
                        {
                            _ship.shieldValue = _ship.maxShieldValue;
                            sheildValue = _ship.maxShieldValue;
                        }
                    }
                }
                
                // The hit-point display is refreshed alongside the shields, and the log line wraps
                // the number in a color tag closed by [-].
                UpdateHitPoints(_ship);
                BattleLog(string.Empty + _ship.CardAssignedIncombat.label + "> + [4169E1]" + sheildValue + "[-] >" + _ship.label, _ship);
            }
        }
        // Runs on every path, including when the ship has no card or a non-shield card.
        UpdateSheildhud(_ship);
        return isActionPerformed;
    }
    /// <summary>
    /// Unlocks card widgets only once DisableEnemyWeaponAndRepairCard is 0 or below. Defense and
    /// Repair cards stay locked while the officer ability DisableDefencecards still has turns left;
    /// every other card type is unlocked. The parent of each key in m_Cards is expected to own a
    /// child named Lock.
    /// </summary>
    public void DeactivateLocksOncard()
    {
        if (DisableEnemyWeaponAndRepairCard <= 0)
        {
            foreach (GameObject i in m_Cards.Keys)
            {
                if (m_Cards[i].cardAttacktype == CardsInfo.CardType.Defense || m_Cards[i].cardAttacktype == CardsInfo.CardType.Repair)
                {
                    if (OfficerAbilites.GetSharedInstance().DisableDefencecards.numberofturns <= 0)
                    {
                        i.transform.parent.transform.FindChild("Lock").gameObject.SetActive(false);
                    }
                }
                else
                {
                    i.transform.parent.transform.FindChild("Lock").gameObject.SetActive(false);
                }
            }
        }  
    } 
    /// <summary>
    /// All locks every card and AllDefence locks only Defense and Repair cards; any other type
    /// argument changes nothing. This method only turns locks on, never off.
    /// </summary>
    public void ActivatedLocksoncards(CardsInfo.CardType _type = CardsInfo.CardType.All)
    {
        if (_type == CardsInfo.CardType.All) {
            foreach (GameObject i in m_Cards.Keys)
            {
                i.transform.parent.transform.FindChild("Lock").gameObject.SetActive(true);
            } 
        }
        if (_type == CardsInfo.CardType.AllDefence)
        {
            foreach (GameObject i in m_Cards.Keys)
            {
                if (m_Cards[i].cardAttacktype == CardsInfo.CardType.Defense || m_Cards[i].cardAttacktype == CardsInfo.CardType.Repair) {
                    i.transform.parent.transform.FindChild("Lock").gameObject.SetActive(true);
                }
            }
        }    
    }
    /// <summary>
    /// Locks every officer card through the Lock child under each card's parent;
    /// DeactivateLockonofficerCards undoes it with no conditions.
    /// </summary>
    public void ActivateLockonofficerCards()
    {
        foreach (GameObject g in m_OfficerCards.Keys)
        {
            g.transform.parent.transform.FindChild("Lock").gameObject.SetActive(true);
        }
    }
    public void DeactivateLockonofficerCards()
    {
        foreach (GameObject g in m_OfficerCards.Keys)
        {
            g.transform.parent.transform.FindChild("Lock").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// index must be a valid position in m_pszEnemyShipsInfo; the officer is set on that ship
    /// before ApplyOfficerAbility is called with it.
    /// </summary>
    public void ApplyOffierAbilityforenemy(int index,OfficerInfo officer)
    {
        m_pszEnemyShipsInfo[index].officerAssignedInCombat = officer;
        OfficerAbilites.GetSharedInstance().ApplyOfficerAbility(m_pszEnemyShipsInfo[index]);
    }
    /// <summary>
    /// Applies an All-attribute card to both the hit points and the shields of _ship or of its
    /// whole side. It returns nothing and exits early for a ship with hitPoints 0 or below, but
    /// only after the passed card has been assigned and removed from the AI pool.
    /// </summary>
    void RestorHitpointsAndSheld(ShipsInfo _ship, CardsInfo _card = null)
    {
        if (_card != null)
        {
            _ship.CardAssignedIncombat = _card;
            AISelectMenuAction.GetSharedInstance().RemoveEnemycard(_card);
        }
        if (_ship.hitPoints <= 0)
        {
            return;
        }
        if (_ship.CardAssignedIncombat != null)
        {
            int Hitpointsrestrore = 0;
            if (_ship.CardAssignedIncombat != null && _ship.CardAssignedIncombat.targetAttribute == CardsInfo.TargetAttribute.All)
            {
                List<ShipsInfo> ships = new List<ShipsInfo>();
                if (m_pszPlayerShipsInfo.Contains(_ship))
                {
                    ships.AddRange(m_pszPlayerShipsInfo);
                }
                else
                {
                    ships.AddRange(m_pszEnemyShipsInfo);
                }
                int healthtoApply = _ship.CardAssignedIncombat.BaseRepair;
                int sheildValuetoApply = _ship.CardAssignedIncombat.BaseRepair;
                if (_ship.CardAssignedIncombat.Percentange > 0)
                {
                    if (!_ship.CardAssignedIncombat.AllShips)
                    {
                        healthtoApply += _ship.CardAssignedIncombat.Percentange * _ship.hitPoints / 100;
                        sheildValuetoApply += _ship.CardAssignedIncombat.Percentange * _ship.shieldValue / 100;
                        if (_ship.CardAssignedIncombat.IncreaseOrDecreasevalue)
                        {
                            // A non-repeatable card raises the per-turn HP and shield rates by
                            // Percentange percent of the current values, e.g. 10% of 250 HP adds
                            // 25 per turn. A repeatable card applies the percentage increase at
                            // once; this pairing is the reverse of RestoreShields.
                            if (!_ship.CardAssignedIncombat.IsRepeatable)
                            {
                                _ship.IncreaseRatePerTurn_Health += _ship.CardAssignedIncombat.Percentange * _ship.hitPoints / 100;
                                _ship.IncreaseRatePerTurn_Shield += _ship.CardAssignedIncombat.Percentange * _ship.shieldValue / 100;
                                Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                                AddGlowEffectToShip(_ship, Color.green, false, true);
                            }
                            else
                            {
                                _ship.IncreaseHpValueBypercentage(_ship.CardAssignedIncombat.Percentange);
                                _ship.IncreaseSheildValueBypercentage(_ship.CardAssignedIncombat.Percentange);
                                Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                                AddGlowEffectToShip(_ship, Color.green, false, true);
                            }
                        }
                        else
                        {
                            // Decrease cards reduce damage intake for both health and shield with
                            // the same percentage, turn count and card code.
                            _ship.ReduceDamgeIntake_Health(_ship.CardAssignedIncombat.Percentange, _ship.CardAssignedIncombat.numberofturns, _ship.CardAssignedIncombat.code);
                            _ship.ReduceDamgeIntake_Sheild(_ship.CardAssignedIncombat.Percentange, _ship.CardAssignedIncombat.numberofturns, _ship.CardAssignedIncombat.code);
                            Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                            AddGlowEffectToShip(_ship, Color.green, false, true);
                        }
                    }
                    else
                    {
                        if (_ship.CardAssignedIncombat.IncreaseOrDecreasevalue)
                        {
                            if (!_ship.CardAssignedIncombat.IsRepeatable)
                            {
                                // Side-wide variants skip ships with hitPoints 0 or below, empty
                                // slots and ships that are not isAlive, and refresh each affected
                                // ship's HP and shield HUD inside the loop.
                                for (int i = 0; i < ships.Count; i++)
                                {
                                    if (ships[i].hitPoints > 0 && !ships[i].isEmptyShip && ships[i].isAlive)
                                    {
                                        ships[i].IncreaseRatePerTurn_Health += _ship.CardAssignedIncombat.Percentange * ships[i].hitPoints / 100;
                                        ships[i].IncreaseRatePerTurn_Shield += _ship.CardAssignedIncombat.Percentange * ships[i].shieldValue / 100;
                                        Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                                        AddGlowEffectToShip(ships[i], Color.green, false, true);
                                        UpdateHitPoints(ships[i]);
                                        UpdateSheildhud(ships[i]);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < ships.Count; i++)
                                {
                                    if (ships[i].hitPoints > 0 && !ships[i].isEmptyShip && ships[i].isAlive)
                                    {
                                        ships[i].IncreaseHpValueBypercentage(_ship.CardAssignedIncombat.Percentange);
                                        ships[i].IncreaseSheildValueBypercentage(_ship.CardAssignedIncombat.Percentange);
                                        Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                                        AddGlowEffectToShip(ships[i], Color.green, false, true);
                                        UpdateHitPoints(ships[i]);
                                        UpdateSheildhud(ships[i]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < ships.Count; i++)
                            {
                                if (ships[i].hitPoints > 0 && !ships[i].isEmptyShip && ships[i].isAlive)
                                {
                                    // The damage-decrease rates are overwritten rather than added
                                    // to, then passed through PVP_MainDriver.Clampvalue with 100
                                    // as the limit; no turn count is recorded on this path.
                                    ships[i].DecreaseDamageRate_health = _ship.CardAssignedIncombat.Percentange;
                                    ships[i].DecreaseDamageRate_sheild = _ship.CardAssignedIncombat.Percentange;
                                    ships[i].DecreaseDamageRate_health = PVP_MainDriver.Clampvalue(ships[i].DecreaseDamageRate_health,100);
                                    ships[i].DecreaseDamageRate_sheild = PVP_MainDriver.Clampvalue(ships[i].DecreaseDamageRate_sheild,100);
                                    Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                                    AddGlowEffectToShip(ships[i], Color.green, false, true);
                                    UpdateHitPoints(ships[i]);
                                    UpdateSheildhud(ships[i]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no positive percentage, both shield and HP rise by the flat BaseRepair.
                    _ship.IncreaseSheildValue(_ship.CardAssignedIncombat.BaseRepair);
                    _ship.IncreaseHpValue(_ship.CardAssignedIncombat.BaseRepair);
                }
                UpdateHitPoints(_ship);
                UpdateSheildhud(_ship);
                // On percentage paths the logged number is the card's percentage, not an absolute
                // amount.
                BattleLog(string.Empty + _ship.CardAssignedIncombat.label + "> + [00FF00]" + Hitpointsrestrore + "[-] >" + _ship.label, _ship);
            }
        }
    }
    /// <summary>
    /// Hit-point-only counterpart of RestorHitpointsAndSheld, also gated on targetAttribute All. In
    /// an AI battle it shows the repair message when the repaired ship is on the enemy side.
    /// </summary>
    public void RestoreHitPoints(ShipsInfo _ship, CardsInfo _card = null)
    {
        if (_card != null)
        {
            _ship.CardAssignedIncombat = _card;
            AISelectMenuAction.GetSharedInstance().RemoveEnemycard(_card);
        }
        if (_ship.hitPoints <= 0)
        {
            return;
        }
        if (_ship.CardAssignedIncombat != null)
        {
            int Hitpointsrestrore = 0;
            if (_ship.CardAssignedIncombat != null && _ship.CardAssignedIncombat.targetAttribute == CardsInfo.TargetAttribute.All)
            {
                if (BattleWithAi && m_pszEnemyShipsInfo.Contains(_ship))
                {
                    PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(m_botBehaviour.ShowMessage(Message_Category.RepairHP, 2.5f));
                }
                int healthtoApply = _ship.CardAssignedIncombat.BaseRepair;
                List<ShipsInfo> ships = new List<ShipsInfo>();
                if (m_pszPlayerShipsInfo.Contains(_ship))
                {
                    ships.AddRange(m_pszPlayerShipsInfo);
                }
                else
                {
                    ships.AddRange(m_pszEnemyShipsInfo);
                }

                if (_ship.CardAssignedIncombat.Percentange > 0)
                {
                    if (!_ship.CardAssignedIncombat.AllShips)
                    {
                        healthtoApply += _ship.CardAssignedIncombat.Percentange * _ship.hitPoints / 100;
                        if (_ship.CardAssignedIncombat.IncreaseOrDecreasevalue)
                        {
                            // A non-repeatable card adds Percentange percent of current HP to the
                            // per-turn rate; a repeatable card raises HP at once.
                            if (!_ship.CardAssignedIncombat.IsRepeatable)
                            {
                                _ship.IncreaseRatePerTurn_Health += _ship.CardAssignedIncombat.Percentange * _ship.hitPoints / 100;
                                Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                            }
                            else
                            {
                                _ship.IncreaseHpValueBypercentage(_ship.CardAssignedIncombat.Percentange);
                                Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                            }
                        }
                        else
                        {
                            _ship.ReduceDamgeIntake_Health(_ship.CardAssignedIncombat.Percentange, _ship.CardAssignedIncombat.numberofturns, _ship.CardAssignedIncombat.code);
                            Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                        }
                    }
                    else
                    {
                        if (_ship.CardAssignedIncombat.IncreaseOrDecreasevalue)
                        {
                            if (!_ship.CardAssignedIncombat.IsRepeatable)
                            {
                                // These side-wide loops touch every entry in the side list, with
                                // no check for empty slots or destroyed ships, unlike the loops in
                                // the other two restore methods.
                                for (int i = 0; i < ships.Count; i++)
                                {
                                    ships[i].IncreaseRatePerTurn_Health += _ship.CardAssignedIncombat.Percentange * ships[i].hitPoints / 100;
                                    AddGlowEffectToShip(ships[i], Color.green);
                                    Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                                }
                            }
                            else
                            {
                                for (int i = 0; i < ships.Count; i++)
                                {
                                    ships[i].IncreaseHpValueBypercentage(_ship.CardAssignedIncombat.Percentange);
                                    // Only the immediate-increase loop refreshes each ship's HP
                                    // display; the other two loops add a glow instead.
                                    UpdateHitPoints(ships[i]);
                                    Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                                }

                            }
                        }
                        else
                        {
                            for (int i = 0; i < ships.Count; i++)
                            {
                                ships[i].ReduceDamgeIntake_Health(_ship.CardAssignedIncombat.Percentange, _ship.CardAssignedIncombat.numberofturns, _ship.CardAssignedIncombat.code);
                                AddGlowEffectToShip(ships[i], Color.green);
                                Hitpointsrestrore = _ship.CardAssignedIncombat.Percentange;
                            }
                        }
                    }
                }
                else
                {
                    // The flat path logs BaseRepair as the amount restored.
                    _ship.IncreaseHpValue(_ship.CardAssignedIncombat.BaseRepair);
                    Hitpointsrestrore = _ship.CardAssignedIncombat.BaseRepair;
                }
                UpdateHitPoints(_ship);
                BattleLog(string.Empty + _ship.CardAssignedIncombat.label + "> + [00FF00]" + Hitpointsrestrore + "[-] >" + _ship.label, _ship);
                // The acting ship gets a glow after logging, so in the side-wide loops that
                // already add glows it receives a second glow call.
                AddGlowEffectToShip(_ship, Color.green);
            }
        }
    }
    /// <summary>
    /// Waits 1.3 seconds, spawns the heal prefab from the PvP resource path at a fixed world
    /// position, mirrors it for the enemy side by negating its x scale, and destroys it 3 seconds
    /// later. Nothing happens unless it is started as a coroutine.
    /// </summary>
    IEnumerator HealAllShipAnimation(bool enemyship=false)
    {
        yield return new WaitForSeconds(1.3f);
        GameObject Heal = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/heal")) as GameObject;
        Heal.transform.position = new Vector3(5000, 2500, 1);
        if (enemyship)
        {
            Vector3 localscale = Heal.transform.localScale;
            localscale.x = -localscale.x;
            Heal.transform.localScale = localscale;
        }
        UnityEngine.Object.Destroy(Heal, 3);
    }
    /// <summary>
    /// Returns living, non-empty neighbours at index +1 and -1 in the ship's side list, next ship
    /// first. Example: with four ships and _ship at index 2, index 3 is checked, then index 1. A
    /// side with one ship or fewer gives an empty list, and the two end positions have only one
    /// neighbour to check.
    /// </summary>
    public List<ShipsInfo> GetAdjacentShips(ShipsInfo _ship)
    {
        List<ShipsInfo> adjacentShips = new List<ShipsInfo>();
        // A ship outside the player list is looked up in the enemy list, so _ship must belong to
        // one of them.
        if (m_pszPlayerShipsInfo.Contains(_ship))
        {
            int index = m_pszPlayerShipsInfo.IndexOf(_ship);
            if (m_pszPlayerShipsInfo.Count <= 1)
            {
                return adjacentShips;
            }
            if (index == 0)
            {
                if (!m_pszPlayerShipsInfo[index + 1].isEmptyShip&&m_pszPlayerShipsInfo[index+1].hitPoints>0)
                {
                    adjacentShips.Add(m_pszPlayerShipsInfo[index + 1]);
                }
                return adjacentShips;
            }
            else if (index == (m_pszPlayerShipsInfo.Count - 1))
            {
                if (!m_pszPlayerShipsInfo[index - 1].isEmptyShip && m_pszPlayerShipsInfo[index - 1].hitPoints>0)
                {
                    adjacentShips.Add(m_pszPlayerShipsInfo[index - 1]);
                }
                return adjacentShips;
            }
            else
            {
                // In this branch, index < Count - 1 always holds, so each neighbour depends only
                // on its empty and hitPoints checks.
                if (index < (m_pszPlayerShipsInfo.Count - 1) && !m_pszPlayerShipsInfo[index + 1].isEmptyShip && m_pszPlayerShipsInfo[index + 1].hitPoints>0)
                {
                    adjacentShips.Add(m_pszPlayerShipsInfo[index + 1]);
                }
                if (index < (m_pszPlayerShipsInfo.Count - 1) && !m_pszPlayerShipsInfo[index - 1].isEmptyShip && m_pszPlayerShipsInfo[index - 1].hitPoints>0)
                {
                    adjacentShips.Add(m_pszPlayerShipsInfo[index - 1]);
                }
                return adjacentShips;
            }
        }
        else
        {
            int index = m_pszEnemyShipsInfo.IndexOf(_ship);
            if (m_pszEnemyShipsInfo.Count <= 1)
            {
                return adjacentShips;
            }
            if (index == 0)
            {
                if (!m_pszEnemyShipsInfo[index + 1].isEmptyShip && m_pszEnemyShipsInfo[index + 1].hitPoints>0)
                {
                    adjacentShips.Add(m_pszEnemyShipsInfo[index + 1]);
                }
                return adjacentShips;
            }
            else if (index == (m_pszEnemyShipsInfo.Count - 1))
            {
                if (!m_pszEnemyShipsInfo[index - 1].isEmptyShip && m_pszEnemyShipsInfo[index - 1].hitPoints>0)
                {
                    adjacentShips.Add(m_pszEnemyShipsInfo[index - 1]);
                }
                return adjacentShips;
            }
            else
            {
                if (index < (m_pszEnemyShipsInfo.Count - 1) && !m_pszEnemyShipsInfo[index + 1].isEmptyShip && m_pszEnemyShipsInfo[index + 1].hitPoints>0)
                {
                    adjacentShips.Add(m_pszEnemyShipsInfo[index + 1]);
                }
                if (index < (m_pszEnemyShipsInfo.Count - 1) && !m_pszEnemyShipsInfo[index - 1].isEmptyShip && m_pszEnemyShipsInfo[index - 1].hitPoints>0)
                {
                    adjacentShips.Add(m_pszEnemyShipsInfo[index - 1]);
                }
                return adjacentShips;
            }
        }
    }
    /// <summary>
    /// Walks forward from _ship's index, wrapping to 0 at totalShipsInBattle, and returns the first
    /// slot that is not empty and is isAlive. It returns null after coming back to the start, or
    /// when the ship is in neither list. Example: with totalShipsInBattle 3 and index 2, slot 0 is
    /// tried, then 1, and reaching 2 again returns null.
    /// </summary>
    public ShipsInfo GetAdjacentShip(ShipsInfo _ship)
    {
        int tempCount = -1;
        if (m_pszPlayerShipsInfo.Contains(_ship))
        {
            int index = m_pszPlayerShipsInfo.IndexOf(_ship);
            tempCount = index;
            do
            {
                tempCount++;
                // The wrap uses totalShipsInBattle, not the list's Count, so the side list needs
                // at least that many entries.
                if(tempCount == totalShipsInBattle)
                {
                    tempCount = 0;
                }
                // This is checked before indexing, so the ship itself is never returned.
                if(tempCount == index)
                {
                    return null;
                }
            } while (m_pszPlayerShipsInfo[tempCount].isEmptyShip || !m_pszPlayerShipsInfo [tempCount].isAlive );
            return m_pszPlayerShipsInfo[tempCount];
        }
        else if (m_pszEnemyShipsInfo.Contains(_ship))
        {
            int index = m_pszEnemyShipsInfo.IndexOf(_ship);
            tempCount = index;
            do
            {
                tempCount++;
                if(tempCount == totalShipsInBattle)
                {
                    tempCount = 0;
                }
                if(tempCount == index)
                {
                    return null;
                }
            } while (m_pszEnemyShipsInfo[tempCount].isEmptyShip || !m_pszEnemyShipsInfo[tempCount].isAlive );
            return m_pszEnemyShipsInfo[tempCount];
        }
        else
        {
            return null;
        }
    }
}
