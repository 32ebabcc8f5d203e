/*
 * Handles the combat and reward part of a PvP battle. FirePhaser advances a laser from an
 * attacking ship to a defending ship and spawns hit effects when it lands. It then calls
 * UpdateHitPoints, which redraws the shield and hull bars; once hull reaches zero, it turns the
 * ship into a wreck, removes its cards and officers and checks for game over. Each side keeps a
 * GameObject list and a ShipsInfo list that share indices, and GetShipInfoFromShipObject and the
 * target pickers depend on that pairing. The selection helpers pick alive or weakest ships, and
 * SaveBattleRewards grants badges in normal battles or event task and challenge rewards in
 * challenge mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


/// <summary>
/// PvP battle class, manages ship combat and the saving of battle rewards
/// </summary>
public partial class PvPBattle : IEventListener
{
    /// <summary>
    /// Calculate laser position and rotation 
    /// </summary>
    /// <param name="beamName">Custom Name</param>
    /// <param name="isRay">is used to determine if used ray or beam.False=>ray True=> beam</param>
    /// <param name="fireIndex">index of last fired ship.</param>
    /// <param name="Width">laser width</param>
    /// <param name="offset">height offset needed when more than one type of beam are used for particular ship</param>
    /// <param name="image">laser image</param>
    /// <param name="cardname">name of card by which fireing sound for that laser depends
    /// because different cards have different sound</param>
    /// <param name="waitime">wait time between laser animation frames</param>
    void FirePhaser(string beamName, bool isRay, GameObject attackShip, GameObject defenseShip, int fireIndex,
        int Width = 110, int offset = 0, string image = "beam1", string cardname = "Phaser", float waitime = 0.05f)
    {
        // A new PVP_Laser is created only when fireIndex equals the current count of m_Fire.
        // Callers must pass the next free index to start a shot and an existing index to keep
        // advancing it. Because of this, the firing sound plays once per laser, not on every call.
        if (m_Fire.Count == fireIndex)
        {
            PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip(cardname);
            Vector3 pos = attackShip.transform.position;
            pos.y += offset;
            m_Fire.Add(new PVP_Laser(pos, defenseShip.transform, attackShip.transform, beamName, isRay, Width, image, waitime));
        }

        // Each call advances the laser one step, and every check below reads the laser's state
        // after this update.
        m_Fire[fireIndex].Update();

        if (m_FleetShield != null)
        {
            // Only a shot from the side opposite the shield's owner can be stopped: a player-owned
            // fleet shield blocks enemy attackers, and an enemy-owned one blocks player attackers.
            if ((m_IsPlayersFleetShield && m_pszEnemyShipsArray.Contains(attackShip)) || (!m_IsPlayersFleetShield && m_pszShipsArray.Contains(attackShip)))
            {
                // When the laser's target point falls inside the shield's circle collider, the
                // beam is cut and marked as already animated. The hit block below then skips its
                // effects and bar refresh for this laser.
                if (m_FleetShield.GetComponent<CircleCollider2D>().OverlapPoint(m_Fire[fireIndex].LaserTargetPosition()) == true)
                {
                    m_Fire[fireIndex].DisableLaser();
                    m_Fire[fireIndex].m_TargetReachedAnimPlayed = true;
                }
            }
        }

        if (m_Fire[fireIndex].GetReachedTarget())
        {
            m_Fire[fireIndex].DisableLaser();

            // m_TargetReachedAnimPlayed makes the hit effects run once per laser, even though this
            // method keeps being called with the same index after the target is reached.
            if (!m_Fire[fireIndex].m_TargetReachedAnimPlayed && m_CanPlayExplosion)
            {

                // The defender's info is found through the paired ship lists; an object on neither
                // side yields the GhostShip fallback.
                ShipsInfo shipInfo = GetShipInfoFromShipObject(defenseShip);

                // Play shield hit animation if needed
                if (shipInfo.shieldValue > 0.2f)
                {
                    PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Shield Hit");
                    // The shield-hit effect is parented to the defender so it follows the ship,
                    // and it is destroyed after 1.8 seconds.
                    GameObject temp1 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/hit-shield_2")) as GameObject;
                    temp1.transform.position = defenseShip.transform.position;
                    temp1.transform.parent = defenseShip.transform;
                    temp1.transform.localScale = Vector3.one * 1;
                    UnityEngine.Object.Destroy(temp1, 1.8f);

                    // Ships missing from the player's GameObject list face the other way, so the
                    // effect is mirrored on both axes to match them.
                    if (!m_pszShipsArray.Contains(defenseShip))
                    {
                        var tempScale = temp1.transform.localScale;
                        tempScale.x = -tempScale.x;
                        tempScale.y = -tempScale.y;

                        temp1.transform.localScale = tempScale;
                    }


                    // Extra attack damage adds a second, unparented explosion on top of the shield
                    // hit. For non-player ships it is mirrored only on x.
                    if (shipInfo.ExtraAttackDamage.Count > 0)
                    {
                        GameObject temp = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/ExtraDamageExplosion")) as GameObject;
                        temp.transform.position = defenseShip.transform.position;
                        UnityEngine.Object.Destroy(temp, 0.8f);

                        if (!m_pszShipsArray.Contains(defenseShip))
                        {
                            var tempScale = temp.transform.localScale;
                            tempScale.x = -tempScale.x;

                            temp.transform.localScale = tempScale;
                        }
                    }
                }
                else //skip shield hit animation, play explosion
                {
                    // With no usable shield, the hull takes the hit. This shows as a plain
                    // explosion, or as the extra damage variant when extra attack damage is
                    // present.
                    string animationName = "Prefabs/Explosion";

                    if (shipInfo.ExtraAttackDamage.Count > 0)
                    {
                        animationName = "Prefabs/ExtraDamageExplosion";
                    }

                    PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Shield Hit");
                    GameObject temp = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + animationName)) as GameObject;
                    temp.transform.position = defenseShip.transform.position;
                    UnityEngine.Object.Destroy(temp, 0.5f);
                    if (!m_pszShipsArray.Contains(defenseShip))
                    {
                        var tempScale = temp.transform.localScale;
                        tempScale.x = -tempScale.x;

                        temp.transform.localScale = tempScale;
                    }
                }

                // A shield at or below zero also reaches this block after the explosion above, so
                // such a hit shows two effects. The second one sits at the laser's target, in the
                // UI sorting layer.
                if (shipInfo.shieldValue <= 0)
                {
                    PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("RedbeamHit");
                    GameObject boomSprite = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Explosion")) as GameObject;
                    boomSprite.transform.position = m_Fire[fireIndex].GetTarget().position;
                    boomSprite.GetComponent<Renderer>().sortingLayerName = "UI";
                    UnityEngine.Object.Destroy(boomSprite, 0.4f);
                }

                m_Fire[fireIndex].m_TargetReachedAnimPlayed = true;

                // Damage is not applied in this method. UpdateHitPoints redraws from the values
                // already stored in the ShipsInfo, and also runs the destroyed handling when hit
                // points are at or below zero.
                UpdateHitPoints(shipInfo);
            }
            else if (!m_Fire[fireIndex].m_TargetReachedAnimPlayed && !m_CanPlayExplosion)
            {
                // When explosions are disabled, the arrival plays the repair sound instead and
                // only refreshes the defender's bars, with no visual hit effect.
                PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Repair_BravoSixManeuver");
                m_Fire[fireIndex].m_TargetReachedAnimPlayed = true;

                ShipsInfo shipInfo = GetShipInfoFromShipObject(defenseShip);

                int target_index = m_pszShipsArray.IndexOf(defenseShip);
                float percentage = ((float)m_pszPlayerShipsInfo[target_index].shieldValue / (float)m_pszPlayerShipsInfo[target_index].maxShieldValue) * 100;

                UpdateHitPoints(shipInfo);
            }

            // Block text of shield decrease
            if (m_CanPlayShieldDestroyed && !m_ShieldDestroyedPlayed)
            {
                // m_ShieldDestroyedPlayed stops the shield-destroyed text from spawning on every
                // call while m_CanPlayShieldDestroyed stays set.
                PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Block");
                m_ShieldDestroyedPlayed = true;
                GameObject showShieldDestroyed = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/ShieldDestroyed"));
                showShieldDestroyed.GetComponent<Renderer>().sortingLayerName = "UI";
                showShieldDestroyed.transform.position = defenseShip.transform.position;
                showShieldDestroyed.transform.parent = defenseShip.transform;
                showShieldDestroyed.transform.localScale = Vector3.one;

                UnityEngine.Object.Destroy(showShieldDestroyed, 1.0f);

                ShipsInfo shipInfo = GetShipInfoFromShipObject(defenseShip);
                UpdateHitPoints(shipInfo);
            }
        }

        // While the PvP tutorial runs, each call re-enables the card the tutorial arrow points at,
        // except at tutorial step 22.
        if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning() && PVPTutorialController.GetSharedInstance().GetTutorialCurrentStep() != 22)
        {
            PVPTutorialController.GetSharedInstance().EnableCardPointedByArrow();
        }

    }

    /// <summary>
    /// Decrease the shield force power, play animations and audios.
    /// </summary>
    public void UpdateHitPoints(ShipsInfo _ship)
    {
        GameObject ship = _ship.shipObject;
        // A ship entry with no GameObject has nothing to draw, so it is skipped entirely,
        // including the destroyed handling.
        if (ship == null)
        {
            return;
        }
        // Both bars are fill ratios of current to maximum value. For example, 40 shield out of 120
        // gives 0.33333334, which falls in the lowest colour band below.
        float shieldPercentage = ((float)_ship.shieldValue / (float)_ship.maxShieldValue);

        UpdateSheildhud(_ship);
        UISprite shield = ship.transform.FindChild("HealthBar/Shield").GetComponent<UISprite>();
        shield.fillAmount = shieldPercentage;

        UISprite health = ship.transform.FindChild("HealthBar/Health").GetComponent<UISprite>();
        health.fillAmount = ((float)_ship.hitPoints / (float)_ship.maxHitPoints);
        
        // Colour bands split at thirds using <=, so exactly one third counts as low. The hull bar
        // goes red, yellow, then green, and the shield bar below goes from pale to bright blue.
        if (health.GetComponent<UISprite>().fillAmount <= 0.33333334f)
        {
            health.GetComponent<UISprite>().color = new Color32(200, 0, 0, 255);
        }
        else if (health.GetComponent<UISprite>().fillAmount <= 0.6666667f)
        {
            health.GetComponent<UISprite>().color = new Color32(200, 200, 0, 255);
        }
        else
        {
            health.GetComponent<UISprite>().color = new Color32(0, 200, 0, 255);
        }

        if (shield.GetComponent<UISprite>().fillAmount <= 0.33333334f)
        {
            shield.GetComponent<UISprite>().color = new Color32(100, 100, 255, 255);
        }
        else if (shield.GetComponent<UISprite>().fillAmount <= 0.6666667f)
        {
            shield.GetComponent<UISprite>().color = new Color32(0, 120, 255, 255);
        }
        else
        {
            shield.GetComponent<UISprite>().color = new Color32(0, 190, 255, 255);
        }

        _ship.shipObject.transform.FindChild("HealthBar/Health_n").GetComponent<UILabel>().text = _ship.hitPoints.ToString();

        // At zero or negative hull the ship becomes a wreck. This block can run again on later
        // calls for the same ship, so the isAlive checks keep the session counters from counting
        // it twice.
        if (_ship.hitPoints <= 0)
        {

            _ship.RemoveDecreaseattackAnimation();
            _ship.RemoveImmuneDamageEffect();
            // imageLinkCode, when set, replaces code as the sprite base name. The suffix picks the
            // variant: _4 or _2 for wrecks here, and _3 or _1 for living ships below, with the
            // enemy suffix first.
            string ImageCode = _ship.code;
            if (!string.IsNullOrEmpty(_ship.imageLinkCode))
            {
                ImageCode = _ship.imageLinkCode;
            }
            // The side is decided by membership in the enemy ShipsInfo list, not by the GameObject
            // lists that FirePhaser uses.
            if (m_pszEnemyShipsInfo.Contains(_ship))
            {
                _ship.shipObject.transform.FindChild(_ship.shipObject.name).GetComponent<SpriteRenderer>().sprite = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT, ImageCode + "_4", 0, 1f);
                if (_ship.isAlive)
                {
                    SessionManager.SharedInstance().ShipsDestroyed();
                }
            }
            else
            {
                _ship.shipObject.transform.FindChild(_ship.shipObject.name).GetComponent<SpriteRenderer>().sprite = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT, ImageCode + "_2", 0, 1f);
                if (_ship.isAlive)
                {
                    SessionManager.SharedInstance().ShipsDamaged();
                }
                // Only player ships are clamped to 0 hit points here; enemy ships keep whatever
                // negative value they reached.
                _ship.hitPoints = 0;
                // In an AI battle, losing a player ship makes the bot show its
                // opponent-ship-destroyed message for 10 seconds.
                if (BattleWithAi == true)
                {
                    PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(m_botBehaviour.ShowMessage(Message_Category.OppShipDestroyed, 10f));
                }
            }
            _ship.isAlive = false;
            _ship.RemoveClock(); //debuff is no longer usable by ship
            _ship.shipObject.transform.FindChild(_ship.shipObject.name).GetComponent<SpriteRenderer>().color = new Color32(131, 131, 131, 255);
            _ship.shipObject.transform.FindChild(_ship.shipObject.name).GetComponent<TweenPosition>().enabled = false;
            // The shield is zeroed before the second UpdateSheildhud call below, so the shield HUD
            // shows an empty shield for the wreck.
            _ship.shieldValue = 0;
            _ship.shipObject.transform.FindChild("HealthBar").gameObject.SetActive(false);
            PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_ShipDestroy");
            GameObject boomSprite = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/ship-destroyed")) as GameObject;

            ship.transform.FindChild("Bonus").gameObject.SetActive(false);
            boomSprite.transform.parent = ship.transform;
            boomSprite.transform.localPosition = Vector3.zero;
            boomSprite.transform.localScale = Vector3.one * 1.5f;

            UpdateSheildhud(_ship);

            SpriteRenderer curShipBoom = boomSprite.GetComponent<SpriteRenderer>();
            curShipBoom.sortingOrder = 3;
            UnityEngine.Object.Destroy(boomSprite, 2.0f);

            // cardsRemoved is set inside the card loop, so it only becomes true when the ship had
            // at least one selected card. Until then, officer cards are searched again on each
            // call.
            if (!_ship.cardsRemoved)
            {
                /// Check if the ship has cardPanel and remove it too
                for (int r = 0; r < _ship.selectedcards.Count; r++)
                {
                    if (Abilitycards.Contains(_ship.selectedcards[r]))
                    {
                        Abilitycards.Remove(_ship.selectedcards[r]);
                        // On a dictionary with no matching value, FirstOrDefault yields a default
                        // pair whose Key is null, which the null check below handles.
                        GameObject cur = m_Cards.FirstOrDefault(x => x.Value == _ship.selectedcards[r]).Key;
                        if (cur != null)
                        {
                            m_Cards.Remove(cur);
                            // The destroy effect plays only for cards whose grandparent is the
                            // active card panel; other cards are removed without it.
                            if (cur.transform.parent.transform.parent == m_CardsPanelActivePanel.transform)
                            {
                                GameObject cardDestroy = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/CardDestroy")) as GameObject;
                                cardDestroy.transform.parent = cur.transform.parent.transform;
                                cardDestroy.transform.localPosition = Vector3.zero;
                                cardDestroy.transform.localScale = new Vector3(0.7f, 0.7f, 0);
                            }
                            // The card's parent container is destroyed after 2 seconds, which
                            // leaves time for the CardDestroy effect.
                            UnityEngine.Object.Destroy(cur.transform.parent.gameObject, 2.0f);
                        }
                    }
                    _ship.cardsRemoved = true;

                }
                for (int r = 0; r < _ship.assignedOfficers.Count; r++)
                {
                    GameObject cur = m_OfficerCards.FirstOrDefault(x => x.Value == _ship.assignedOfficers[r]).Key;
                    if (cur != null)
                    {
                        m_OfficerCards.Remove(cur);
                        // Officer cards are destroyed at once, with no effect or delay.
                        UnityEngine.Object.Destroy(cur.transform.parent.gameObject);
                    }
                }
            }



            //Check if game is over;
            Checkforgameover();


            m_CardsPanel.GetComponent<UIGrid>().repositionNow = true;
            m_CardsPanel.GetComponent<UIGrid>().Reposition();


        }
        // For a ship with hull left, every call restores the normal colour, movement tween, health
        // bar and undamaged sprite. A ship drawn as a wreck is therefore shown as normal again if
        // its hit points rise above zero, though isAlive is not reset here.
        if (_ship.hitPoints > 0)
        {
            string ImageCode = _ship.code;
            if (!string.IsNullOrEmpty(_ship.imageLinkCode))
            {
                ImageCode = _ship.imageLinkCode;
            }
            _ship.shipObject.transform.FindChild(_ship.shipObject.name).GetComponent<SpriteRenderer>().color = Color.white;
            _ship.shipObject.transform.FindChild(_ship.shipObject.name).GetComponent<TweenPosition>().enabled = true;
            _ship.shipObject.transform.FindChild("HealthBar").gameObject.SetActive(true);
            if (m_pszEnemyShipsInfo.Contains(_ship))
            {
                _ship.shipObject.transform.FindChild(_ship.shipObject.name).GetComponent<SpriteRenderer>().sprite = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT, ImageCode + "_3", 0, 1f);
            }
            else
            {
                _ship.shipObject.transform.FindChild(_ship.shipObject.name).GetComponent<SpriteRenderer>().sprite = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT, ImageCode + "_1", 0, 1f);
            }
        }
    }

    public void StartCombat()
    {
        // TotalAliveShip starts at -1, so it ends one below the number of alive player ships; 3
        // alive gives 2. TotalAliveEnemyShip is not reset and adds to its previous value.
        TotalAliveShip = -1;
        for (int i = 0; i < m_pszPlayerShipsInfo.Count; i++)
        {
            if (m_pszPlayerShipsInfo[i].isAlive)
            {
                TotalAliveShip += 1;
            }
        }
        for (int j = 0; j < m_pszEnemyShipsInfo.Count; j++)
        {
            if (m_pszEnemyShipsInfo[j].isAlive)
            {
                TotalAliveEnemyShip += 1;
            }
        }
    }
    /// <summary>
    /// Relies on m_pszShipsArray and m_pszEnemyShipsArray sharing indices with the player and enemy
    /// ShipsInfo lists, and checks player ships first.
    /// </summary>
    public ShipsInfo GetShipInfoFromShipObject(GameObject shipObject)
    {
        if (m_pszShipsArray.Contains(shipObject))
        {
            // Is a player ship
            return m_pszPlayerShipsInfo[m_pszShipsArray.IndexOf(shipObject)];
        }
        else if (m_pszEnemyShipsArray.Contains(shipObject))
        {
            // Is an enemy ship
            return m_pszEnemyShipsInfo[m_pszEnemyShipsArray.IndexOf(shipObject)];
        }

        // This should never happend
        return OfficerAbilites.GetSharedInstance().GhostShip;
    }

    /// <summary>
    /// Returns the whole ShipsInfo list of the side that owns the object, or null when the object
    /// is on neither side.
    /// </summary>
    List<ShipsInfo> GetShipInfoListFromShipObject(GameObject shipObject)
    {
        if (m_pszShipsArray.Contains(shipObject))
        {
            // Is a player ship
            return m_pszPlayerShipsInfo;
        }
        else if (m_pszEnemyShipsArray.Contains(shipObject))
        {
            // Is an enemy ship
            return m_pszEnemyShipsInfo;
        }

        return null;
    }

    /// <summary>
    /// Targets the living, non-empty player ship with the lowest shield below 1500, and strict &lt;
    /// keeps the first of equal shields. Shields of 800, 300 and 300 pick index 1. If no ship
    /// qualifies, index stays 0 and player ship 0 is targeted whatever its state.
    /// </summary>
    public void AssingWeakTarget(ShipsInfo _ship)
    {
        int shipStrength = 1500;
        int index = 0;
        for (int i = 0; i < m_pszPlayerShipsInfo.Count; i++)
        {
            if (m_pszPlayerShipsInfo[i].hitPoints > 0 && !m_pszPlayerShipsInfo[i].isEmptyShip && m_pszPlayerShipsInfo[i].isAlive)
            {
                if (m_pszPlayerShipsInfo[i].shieldValue < shipStrength)
                {
                    shipStrength = m_pszPlayerShipsInfo[i].shieldValue;
                    index = i;
                }
            }
        }
        _ship.TargetShip = m_pszPlayerShipsInfo[index].shipObject;
        Debug.Log("target has set");
    }
    /// <summary>
    /// Fills the caller's lists with indices instead of returning new ones, clearing both first. A
    /// ship counts when it is not Isclocked, not empty, has hit points and is alive.
    /// </summary>
    public void GetAliveShips(List<int> AlivePlayerShips, List<int> AliveEnemyShips)
    {
        AlivePlayerShips.Clear();
        AliveEnemyShips.Clear();
        for (int i = 0; i < m_pszPlayerShipsInfo.Count; i++)
        {
            if (!m_pszPlayerShipsInfo[i].Isclocked && !m_pszPlayerShipsInfo[i].isEmptyShip && m_pszPlayerShipsInfo[i].hitPoints > 0 && m_pszPlayerShipsInfo[i].isAlive && m_pszPlayerShipsInfo[i] != null)
            {
                AlivePlayerShips.Add(i);
            }
        }
        for (int i = 0; i < m_pszEnemyShipsInfo.Count; i++)
        {
            if (!m_pszEnemyShipsInfo[i].Isclocked && !m_pszEnemyShipsInfo[i].isEmptyShip && m_pszEnemyShipsInfo[i].hitPoints > 0 && m_pszEnemyShipsInfo[i].isAlive && m_pszEnemyShipsInfo[i] != null && !AliveEnemyShips.Contains(i))
            {
                AliveEnemyShips.Add(i);
            }
        }
    }
    /// <summary>
    /// Uses the same rules as GetAliveShips but returns a random ShipsInfo itself. Integer
    /// Random.Range excludes the upper bound, so each eligible ship is equally likely, and at least
    /// one must be eligible on the chosen side.
    /// </summary>
    public ShipsInfo Getaliveship(bool isenemy)
    {

        List<ShipsInfo> Alivepalyerships = new List<ShipsInfo>();
        if (!isenemy)
        {
            for (int i = 0; i < m_pszPlayerShipsInfo.Count; i++)
            {
                if (!m_pszPlayerShipsInfo[i].Isclocked && !m_pszPlayerShipsInfo[i].isEmptyShip && m_pszPlayerShipsInfo[i].hitPoints > 0 && m_pszPlayerShipsInfo[i].isAlive && m_pszPlayerShipsInfo[i] != null)
                {
                    Alivepalyerships.Add(m_pszPlayerShipsInfo[i]);
                }
            }
        }
        else
        {
            for (int j = 0; j < m_pszEnemyShipsInfo.Count; j++)
            {
                if (!m_pszEnemyShipsInfo[j].Isclocked && !m_pszEnemyShipsInfo[j].isEmptyShip && m_pszEnemyShipsInfo[j].hitPoints > 0 && m_pszEnemyShipsInfo[j].isAlive && m_pszEnemyShipsInfo[j] != null)
                {
                    Alivepalyerships.Add(m_pszEnemyShipsInfo[j]);
                }
            }
        }
        return Alivepalyerships[UnityEngine.Random.Range(0, Alivepalyerships.Count)];
    }
    /// <summary>
    /// Returns a random eligible index for the chosen side, or 0 when none is eligible, so a 0
    /// result does not by itself mean ship 0 is alive.
    /// </summary>
    public int GetRandomALiveShip(bool EnemyShip)
    {
        List<int> AlivePlayerShips = new List<int>();
        List<int> AliveEnemyShips = new List<int>();
        GetAliveShips(AlivePlayerShips, AliveEnemyShips);
        if (!EnemyShip)
        {
            if (AlivePlayerShips.Count > 0)
            {
                return AlivePlayerShips[UnityEngine.Random.Range(0, AlivePlayerShips.Count)];
            }
            else
            {
                return 0;
            }

        }
        else
        {
            if (AliveEnemyShips.Count > 0)
            {
                return AliveEnemyShips[UnityEngine.Random.Range(0, AliveEnemyShips.Count)];

            }
            else
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// Weakness here is shield plus hit points, counted only below 2500. For example, 100+400 and
    /// 300+100 pick the second ship at 400. It returns 0 when nothing qualifies.
    /// </summary>
    public int GetWeakPlayerShip()
    {
        int shipStrength = 2500;
        int index = 0;
        for (int i = 0; i < m_pszPlayerShipsInfo.Count; i++)
        {
            if (m_pszPlayerShipsInfo[i].hitPoints > 0 && !m_pszPlayerShipsInfo[i].isEmptyShip && m_pszPlayerShipsInfo[i].isAlive)
            {
                if ((m_pszPlayerShipsInfo[i].shieldValue + m_pszPlayerShipsInfo[i].hitPoints) < shipStrength)
                {
                    shipStrength = m_pszPlayerShipsInfo[i].shieldValue + m_pszPlayerShipsInfo[i].hitPoints;
                    index = i;
                }
            }
        }
        return index;
    }
    /// <summary>
    /// Compares shield ratios rather than raw values, starting at 1, so a ship with a full shield
    /// is never picked and 0 is returned when all eligible shields are full. For example, 50 of 200
    /// (0.25) beats 120 of 160 (0.75).
    /// </summary>
    public int GetShipwithlowshield(List<ShipsInfo> _ships)
    {
        float lowestLevel = 1f;
        int index = 0;
        for (int i = 0; i < _ships.Count; i++)
        {
            if (_ships[i].hitPoints > 0 && !_ships[i].isEmptyShip && _ships[i].isAlive)
            {
                float curshieldvalue = _ships[i].shieldValue;
                float curmaxshield = _ships[i].maxShieldValue;
                float shipshieldlevel = curshieldvalue / curmaxshield;
                if (shipshieldlevel < lowestLevel)
                {
                    index = i;
                    lowestLevel = shipshieldlevel;
                }
            }
        }
        return index;
    }
    /// <summary>
    /// Same selection on hull: the lowest ratio of current to maximum hit points below full,
    /// defaulting to index 0.
    /// </summary>
    public int GetShipwithlowHitpoints(List<ShipsInfo> _ships)
    {
        float lowestLevel = 1f;
        int index = 0;
        for (int i = 0; i < _ships.Count; i++)
        {
            if (_ships[i].hitPoints > 0 && !_ships[i].isEmptyShip && _ships[i].isAlive)
            {
                float curhitpoint = _ships[i].hitPoints;
                float curmaxhitpoint = _ships[i].maxHitPoints;
                float shiphitpointlevel = curhitpoint / curmaxhitpoint;
                if (shiphitpointlevel < lowestLevel)
                {
                    index = i;
                    lowestLevel = shiphitpointlevel;
                }
            }
        }
        return index;
    }


    /// <summary>
    /// This action is used to evaluate the card_Bonus for the ship with in the section of the fleet
    /// and starts attacking and updates the hull and the shield of the opponent's ship
    /// </summary>
    /// <param name="_ship"></param>
    public void ApplycardAbility(ShipsInfo _ship, int i = 0)
    {
        // Secondary card effects are applied only when the target has no ReflectDamage set, but
        // the attack below still runs either way.
        if (GetShipInfoFromShipObject(_ship.TargetShip).ReflectDamage == null)
        {
            CheckSecoundaryAbilityAndApply(_ship);
        }
        //skip card secondary effect if its an atack type card and ship has reflect dmg card 
        if (_ship.CardAssignedIncombat.cardAttacktype == CardsInfo.CardType.Attack)
        {
            // The attacker index comes from the enemy list and the target index from the player
            // list, so this path expects _ship to be an enemy ship aiming at a player ship. The
            // hashtable is passed in as null.
            Hashtable hashtable = null;
            int OurInfoIndex = m_pszEnemyShipsInfo.IndexOf(_ship);
            int EnemyInfoIndex = m_pszPlayerShipsInfo.IndexOf(GetShipInfoFromShipObject(_ship.TargetShip));
            StartAttackOnclient(ref hashtable, OurInfoIndex, EnemyInfoIndex);
        }

        // A repair card makes all three restore calls in turn, each with a null second argument.
        if (_ship.CardAssignedIncombat.cardAttacktype == CardsInfo.CardType.Repair)
        {
            RestoreShields(_ship, null);
            RestoreHitPoints(_ship, null);
            RestorHitpointsAndSheld(_ship, null);
        }


    }
    /// <summary>
    /// When computer choose card, check all cardActionTypes
    /// </summary>
    /// <returns></returns>
    public IEnumerator ApplyEnemyAbility()
    {
        // All the work happens before the single yield. As soon as the coroutine starts, the turn
        // shifts, the AI's card and officer picks are cleared, and its card allowance is set to 3.
        ShiftTurn();
        AISelectMenuAction.GetSharedInstance().currentcardsForAI.Clear();
        AISelectMenuAction.GetSharedInstance().currentOfficersForAi.Clear();
        AISelectMenuAction.GetSharedInstance().totalcardsforbot = 3;
        // During the tutorial, this moves to the next tutorial step, disables battle cards, then
        // enables only the card the arrow points at.
        if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
            PVP_UIController.GetSharedInstance().EnableCardsInBattle(false);
            PVPTutorialController.GetSharedInstance().EnableCardPointedByArrow();
        }
        yield return null;
    }
    /// <summary>
    /// Responsible for saving the rewards after the battle or event task is complete
    /// </summary>
    /// <returns></returns>
    IEnumerator SaveBattleRewards()
    {
        // Any ship reward list from an earlier call is cleared and dropped, so old rewards are not
        // saved again.
        if (shipInfoList != null)
        {
            shipInfoList.Clear();
            shipInfoList = null;
        }
        if (!PVP_MainDriver.ChallengeMode)
        {
            // Badges are randomised around the guild's reward, with the offset parsed from master
            // values. Integer Random.Range excludes the maximum, so a reward of 50 with an offset
            // of 10 gives 40 to 59.
            int offset = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["Badge offset"].ToString());
            int Badgesgained = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].BadgeRewards;
            Badgesgained = UnityEngine.Random.Range(Badgesgained - offset, Badgesgained + offset);
            string rankPoints = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].RankRewards.ToString();
            string fleetBadges = Badgesgained.ToString();
            PVP_MainDriver.GetSharedInstance().badgeRewardToShow = Badgesgained;
            // Only the badge amount is granted, through the last argument; every other cost value
            // is 0.
            PVP_MainDriver.GetSharedInstance().ChangesCostValues(true, 0, 0, 0, 0, 0, Badgesgained);
        }
        else if (MasterValuesController.GetSharedInstance().NeedtoGiveRewardForEveryTaskCompletionInEvents() && ChallengeManger.GetSharedInstance().selectedsystem.PVPDecks.Count > SessionManager.SharedInstance().Getcompletedtasklist(ChallengeManger.GetSharedInstance().selectedchallenge.ID, ChallengeManger.GetSharedInstance().selectedsystem.code))
        {
            var _reward = ChallengeManger.GetSharedInstance().selectedsystem.collections;
            PVP_MainDriver.GetSharedInstance().ChangesCostValues(true, _reward.command, _reward.research, 0, _reward.badges, 0, _reward.fleetBadges);
        }
        else if (ChallengeManger.GetSharedInstance().selectedsystem.PVPDecks.Count <= SessionManager.SharedInstance().Getcompletedtasklist(ChallengeManger.GetSharedInstance().selectedchallenge.ID, ChallengeManger.GetSharedInstance().selectedsystem.code))
        {
            var _reward = ChallengeManger.GetSharedInstance().selectedsystem.reward;
            PVP_MainDriver.GetSharedInstance().ChangesCostValues(true, _reward.command, _reward.research, 0, _reward.badges, 0, _reward.fleetBadges);
            float totalbattletime = Time.time - ChallengeManger.GetSharedInstance().Battlestartime;
            SessionManager.m_Instance.Addchallengetimestamp(ChallengeManger.GetSharedInstance().selectedchallenge.ID, totalbattletime);

            // The whole challenge is complete when completed tasks across all its systems reach
            // the total deck count; systems of 3 and 2 decks need 5 completed tasks.
            int totalsystems = 0;
            int totalcompletedtask = 0;
            for (int i = 0; i < ChallengeManger.GetSharedInstance().selectedchallenge.Systems.Count; i++)
            {
                totalsystems += ChallengeManger.GetSharedInstance().selectedchallenge.Systems[i].PVPDecks.Count;
                totalcompletedtask += SessionManager.m_Instance.Getcompletedtasklist(ChallengeManger.GetSharedInstance().selectedchallenge.ID, ChallengeManger.GetSharedInstance().selectedchallenge.Systems[i].code);
            }
            if (totalcompletedtask >= totalsystems)
            {
                // Reward ships are built from their codes into a fresh shipInfoList, which the
                // next call clears at its start.
                shipInfoList = new List<ShipsInfo>();
                List<string> _shipCodes = ChallengeManger.GetSharedInstance().selectedchallenge.shipsReward;
                for (int i = 0; i < _shipCodes.Count; i++)
                {
                    ShipsInfo _shipInfo = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode(_shipCodes[i]));
                    shipInfoList.Add(_shipInfo);
                }
                var _challengeReward = ChallengeManger.GetSharedInstance().selectedchallenge._costRewards;
                PVP_MainDriver.GetSharedInstance().ChangesCostValues(true, _challengeReward.command, _challengeReward.research, _challengeReward.power, _challengeReward.badges, 0, _challengeReward.fleetBadges);

                // Ships, officers and VIP rewards are saved by a coroutine started on MainDriver,
                // and this method does not wait for it to finish.
                MainDriver.GetSharedInstance().StartExternalCoroutine(PVP_MainDriver.GetSharedInstance().SaveEventCompletetionRewards(shipInfoList, ChallengeManger.GetSharedInstance().selectedchallenge.officersReward, ChallengeManger.GetSharedInstance().selectedchallenge.vipReward));
            }
        }
        yield return null;
    }
}
