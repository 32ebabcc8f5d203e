/*
 * Card abilities in a PvP battle, each handler taking the acting ship's ShipsInfo as args[0].
 * Target handlers resolve info.TargetShip to its ShipsInfo, or fall back to info itself. Some
 * handlers change shield or hit points at once and show floating text. Others move card widgets
 * out of the active panel or hand per-turn effects to ShipsInfo. AutoFireShip and
 * DiscardOfficerCardPerturn queue RepeatableCallsbacks in the shared Repeatable_callbacks list,
 * which ApplyRepeatableProperty runs one turn at a time and Destory empties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Cards_Ability
{
    public class CardsAbility
    {

        /// <summary>
        /// Pending per-turn effects, shared through the singleton. ApplyRepeatableProperty runs and
        /// prunes them; AutoFireShip and DiscardOfficerCardPerturn add to them or extend them.
        /// </summary>
        public List<RepeatableCallsbacks> Repeatable_callbacks = new List<RepeatableCallsbacks>();

        private static CardsAbility m_Instance;

        /// <summary>
        /// Creates the instance on first call, so every caller shares one Repeatable_callbacks list
        /// until Destory clears it.
        /// </summary>
        public static CardsAbility GetSharedInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new CardsAbility();
            }
            return m_Instance;
        }



        public void ReduceShield(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;

            ShipsInfo Target_Ship = null;

            // TargetShip is a scene object, so it is mapped back to its ShipsInfo; with no target
            // the card acts on its own ship.
            if (info.TargetShip != null)
            {
                Target_Ship = PvPBattle.GetSharedInstance().GetShipInfoFromShipObject(info.TargetShip);
            }
            else
            {
                Target_Ship = info;
            }
            int value = info.CardAssignedIncombat.secondaryAbilityValue;
            // Example: shield 5 and value 8 gives -3, which is then passed through ClampMinvalue
            // with 0 as the bound.
            Target_Ship.shieldValue -= value;
            Target_Ship.shieldValue = PVP_MainDriver.ClampMinvalue(Target_Ship.shieldValue, 0);
            GameObject Ship_Damage = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Text")) as GameObject;
            Ship_Damage.name = "Loss";
            // The text is parented under the target ship so it follows it; it is destroyed after 3
            // seconds.
            Ship_Damage.transform.parent = Target_Ship.shipObject.transform;
            Ship_Damage.GetComponent<Renderer>().sortingLayerName = "UI";
            Ship_Damage.transform.localPosition = new Vector3(58, 103.0f, 0);
            Ship_Damage.transform.localScale = new Vector3(10, 10, 10);
            TextMesh txt = Ship_Damage.GetComponent<TextMesh>();
            txt.color = new Color32(0, 200, 255, 255);
            // Shows the amount with a leading minus, e.g. "-8".
            txt.text = "-" + value;
            GameObject.Destroy(Ship_Damage, 3.0f);

            PvPBattle.GetSharedInstance().UpdateSheildhud(Target_Ship);

            Utility.Log( "shield has been reduced by"+info.CardAssignedIncombat.secondaryAbilityValue + " for " + Target_Ship.label);
        }


        public void DiscardCard(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;

            // Only runs when the acting ship is not one of the player's ships and the active panel
            // holds at least one card; otherwise the else branch only adjusts the bot's card
            // count.
            if (!PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo.Contains(info) && PvPBattle.GetSharedInstance().m_CardsPanelActivePanel.transform.childCount >= 1)
            {
                Transform GameObjecttorem = null;

                foreach (Transform t in PvPBattle.GetSharedInstance().m_CardsPanelActivePanel.transform)
                {
                    // A card slot counts only if it has a child with its own name, and that child
                    // is a key in m_Cards; the first match is taken.
                    if (t.transform.FindChild(t.name) != null)
                    {
                        if (PvPBattle.GetSharedInstance().m_Cards.ContainsKey(t.transform.FindChild(t.name).gameObject))
                        {
                            GameObjecttorem = t; break;
                        }
                    }
                }

                if (GameObjecttorem == null)
                    return;

                // The outer collider is re-enabled and the inner one disabled, and the NGUI
                // widgets are told their parent changed before the move.
                GameObjecttorem.gameObject.GetComponent<Collider>().enabled = true;
                GameObjecttorem.FindChild(GameObjecttorem.name).gameObject.GetComponent<UISprite>().ParentHasChanged();
                GameObjecttorem.FindChild(GameObjecttorem.name + "/Background").gameObject.GetComponent<UITexture>().ParentHasChanged();
                GameObjecttorem.FindChild("Name").gameObject.GetComponent<UILabel>().ParentHasChanged();
                GameObjecttorem.FindChild(GameObjecttorem.name).gameObject.GetComponent<Collider>().enabled = false;
                GameObjecttorem.gameObject.SetActive(false);
                GameObject RemovalShadow = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/CardsRemoved")) as GameObject;
                RemovalShadow.transform.parent = PvPBattle.GetSharedInstance().m_CardsPanelActivePanel.transform;
                RemovalShadow.transform.localPosition = GameObjecttorem.transform.localPosition;
                RemovalShadow.transform.localScale = new Vector3(1.41f, 1.33f, 0);
                // The shadow is placed in the active panel's space to copy the card's local
                // position. It is then unparented, so it stays put while the card moves away.
                RemovalShadow.transform.parent = null;
                GameObject.Destroy(RemovalShadow, 1.5f);

                // Moves the card back into m_CardsPanel. The grid is repositioned while the card
                // is still inactive, and the card is reactivated afterwards.
                GameObjecttorem.transform.parent = PvPBattle.GetSharedInstance().m_CardsPanel.transform;
                PvPBattle.GetSharedInstance().m_CardsPanel.GetComponent<UIGrid>().repositionNow = true;
                PvPBattle.GetSharedInstance().m_CardsPanel.GetComponent<UIGrid>().Reposition();
                GameObjecttorem.gameObject.SetActive(true);
                Utility.Log("Removed an  card from  queue  ");
            }
            else
            {
                if (PvPBattle.GetSharedInstance().BattleWithAi)
                {
                    Utility.Log("Removed an  card from  queue for Enemy ");
                    // Against the AI, the bot's card count drops by one and is passed through
                    // ClampMinvalue with 0 as the bound.
                    AISelectMenuAction.GetSharedInstance().totalcardsforbot--;
                    AISelectMenuAction.GetSharedInstance().totalcardsforbot = PVP_MainDriver.ClampMinvalue(AISelectMenuAction.GetSharedInstance().totalcardsforbot, 0);
                }
                else
                {
                    Utility.Log("Removed an  card from  queue for Enemy ");
                }
            }
        }

        public void DiscardOfficerCard(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;
            // Same selection as DiscardCard, but matched against m_OfficerCards. Unlike
            // DiscardCard, the card's active state and colliders are left alone.
            if (!PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo.Contains(info) && PvPBattle.GetSharedInstance().m_CardsPanelActivePanel.transform.childCount >= 1)
            {
                Transform GameObjecttorem = null;

                foreach (Transform t in PvPBattle.GetSharedInstance().m_CardsPanelActivePanel.transform)
                {
                    if (t.transform.FindChild(t.name) != null)
                    {
                        if (PvPBattle.GetSharedInstance().m_OfficerCards.ContainsKey(t.transform.FindChild(t.name).gameObject))
                        {
                            GameObjecttorem = t; break;
                        }
                    }
                }

                if (GameObjecttorem == null)
                    return;

                GameObjecttorem.GetComponent<UITexture>().ParentHasChanged();
                GameObjecttorem.transform.FindChild(GameObjecttorem.name).GetComponent<UITexture>().ParentHasChanged();
                GameObjecttorem.transform.FindChild("Name").GetComponent<UILabel>().ParentHasChanged();
                GameObject RemovalShadow = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/CardsRemoved")) as GameObject;
                RemovalShadow.transform.parent = PvPBattle.GetSharedInstance().m_CardsPanelActivePanel.transform;
                RemovalShadow.transform.localPosition = GameObjecttorem.transform.localPosition;
                RemovalShadow.transform.localScale = new Vector3(1.41f, 1.33f, 0);
                RemovalShadow.transform.parent = null;
                GameObject.Destroy(RemovalShadow, 1.5f);

                // MarkParentAsChanged is called both before and after the reparent. The owning
                // UIPanel rebuilds its draw calls in between, so the moved widgets are redrawn
                // under their new parent.
                NGUITools.MarkParentAsChanged(GameObjecttorem.gameObject);

                GameObjecttorem.transform.parent = PvPBattle.GetSharedInstance().m_CardsPanel.transform;
                PvPBattle.GetSharedInstance().m_CardsPanel.transform.parent.GetComponent<UIPanel>().RebuildAllDrawCalls();

                NGUITools.MarkParentAsChanged(GameObjecttorem.gameObject);
                PvPBattle.GetSharedInstance().m_CardsPanel.GetComponent<UIGrid>().repositionNow = true;
                PvPBattle.GetSharedInstance().m_CardsPanel.GetComponent<UIGrid>().Reposition();
                Utility.Log( "Removed an officer card from  queue ");
            }
            else
            {
                Utility.Log("Removed an officer card from  queue for Enemy ");
            }
        }

        public void DiscardOfficerCardPerturn(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;
            if (!PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo.Contains(info))
            {
                int turns = info.CardAssignedIncombat.secondaryAbilitynoOfTurns;
                // The lambda passes info through as args[0] to DiscardOfficerCard on each run.
                // enemy is false, so the entry only fires on passes where ApplyRepeatableProperty
                // gets Turn false.
                RepeatableCallsbacks call = new RepeatableCallsbacks(()=>DiscardOfficerCard(info), turns, false, info.CardAssignedIncombat.code, info.code);

                for (int i = 0; i < Repeatable_callbacks.Count; i++)
                {
                    // The match is on card code only, unlike AutoFireShip, which also compares the
                    // ship code. A repeat play adds its turns to the existing entry, e.g. 2 left +
                    // 3 = 5.
                    if (Repeatable_callbacks[i].cardCode == call.cardCode)
                    {
                        Repeatable_callbacks[i].numberofturns += turns;
                        return;
                    }
                }

                Utility.Log("Removes an officer card from  queue for Enemy " + turns);
                Repeatable_callbacks.Add(call);

            }
            else
            {
                Utility.Log("Removes an officer card from  queue " + info.CardAssignedIncombat.secondaryAbilitynoOfTurns);
            }

        }



        /// <summary>
        /// A coroutine that runs every entry whose enemy flag equals Turn and whose turn count is
        /// still above zero, lowering that count first. Each matching entry is followed by a 1
        /// second wait. Example: an entry with 2 turns runs on two passes, then is removed on the
        /// third pass without running.
        /// </summary>
        public IEnumerator ApplyRepeatableProperty(bool Turn)
        {
            List<RepeatableCallsbacks> Temp_Callbacks = new List<RepeatableCallsbacks>();
            for (int i = 0; i < Repeatable_callbacks.Count; i++)
            {
                if (Repeatable_callbacks[i].enemy != Turn)
                    continue;
                if (Repeatable_callbacks[i].numberofturns > 0)
                {
                    Repeatable_callbacks[i].numberofturns--;
                    Repeatable_callbacks[i].call_backs();
                }
                else

                    Temp_Callbacks.Add(Repeatable_callbacks[i]);
                yield return new WaitForSeconds(1.0f);
            }
            // Removal is deferred until after the loop so the index loop does not skip entries.
            // Count is re-read each step, so entries added during a wait are visited in the same
            // pass.
            for (int i = 0; i < Temp_Callbacks.Count; i++)
            {
                Repeatable_callbacks.Remove(Temp_Callbacks[i]);
            }
        }



        public void DeflectsAllDamages(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;
            // Both per-turn damage rates on the ship itself are set to zero; no target lookup is
            // done.
            info.DamageRatePerTurn_Shield = 0;
            info.DamageRatePerTurn_Health = 0;
            Utility.Log(info.label + " Has Deflected all damage ");

            GameObject deflect = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Deflect")) as GameObject;
            deflect.transform.parent = info.shipObject.transform;
            deflect.transform.localPosition = Vector3.zero;
            deflect.transform.localScale = Vector3.one;
        }




        public void ImmuneDamage(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;

            // Immunity length comes from the card's turn count, which DodgeDamage receives.
            info.DodgeDamage(info.CardAssignedIncombat.secondaryAbilitynoOfTurns);

            Utility.Log(info.label + " is immune to damage for " + info.CardAssignedIncombat.secondaryAbilitynoOfTurns + " Turns");

        }


        public void AddExtraDamage(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;
            ShipsInfo targetship = null;

            if (info.TargetShip != null)
            {
                targetship = PvPBattle.GetSharedInstance().GetShipInfoFromShipObject(info.TargetShip);
            }
            else
            {
                targetship = info;
            }

            // The card code is passed along with the value and turn count, for ShipsInfo's own
            // per-turn bookkeeping.
            targetship.AddPerTurnExtraDamage(info.CardAssignedIncombat.secondaryAbilityValue, info.CardAssignedIncombat.secondaryAbilitynoOfTurns,info.CardAssignedIncombat.code);

            // CardsAbility is not a MonoBehaviour, so the ShipHit coroutine is started through
            // PVP_MainDriver.
            PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PvPBattle.GetSharedInstance().ShipHit(targetship));

            Utility.Log("Extar damage is added for " + targetship.label + " of " + info.CardAssignedIncombat.secondaryAbilityValue + " for " + info.CardAssignedIncombat.secondaryAbilitynoOfTurns + " Turns");
        }

        public void ReduceHP(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;

            ShipsInfo Target_Ship = null;

            if (info.TargetShip != null)
            {
                Target_Ship = PvPBattle.GetSharedInstance().GetShipInfoFromShipObject(info.TargetShip);
            }
            else
            {
                Target_Ship = info;
            }

            int value = info.CardAssignedIncombat.secondaryAbilityValue;
            // Same flow as ReduceShield, but on hitPoints. The text shows the bare amount, and it
            // is destroyed after 2 seconds.
            Target_Ship.hitPoints -= value;
            Target_Ship.hitPoints = PVP_MainDriver.ClampMinvalue(Target_Ship.hitPoints, 0);
            GameObject Ship_Damage = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Text")) as GameObject;
            Ship_Damage.name = "Loss";
            Ship_Damage.transform.parent = Target_Ship.shipObject.transform;
            Ship_Damage.GetComponent<Renderer>().sortingLayerName = "UI";
            Ship_Damage.transform.localPosition = new Vector3(58, 103.0f, 0);
            Ship_Damage.transform.localScale = new Vector3(10, 10, 10);
            TextMesh txt = Ship_Damage.GetComponent<TextMesh>();
            txt.color = new Color32(100, 255, 25, 255);
            txt.text = "" + value;
            GameObject.Destroy(Ship_Damage, 2.0f);

            PvPBattle.GetSharedInstance().UpdateHitPoints(Target_Ship);
        }

        public void DeflectsEffect(params System.Object[] args)
        {

            ShipsInfo info = args[0] as ShipsInfo;

            ShipsInfo Target_Ship = null;

            // Always acts on the playing ship itself. The Deflect effect is removed after 2
            // seconds.
            Target_Ship = info;

            Target_Ship.DeflectDamage();
            Utility.Log("" + info.label + " has defelcted all damage");
            GameObject deflect = GameObject.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Deflect")) as GameObject;
            deflect.transform.parent = info.shipObject.transform;
            deflect.transform.localPosition = Vector3.zero;
            deflect.transform.localScale = Vector3.one;

            GameObject.Destroy(deflect, 2.0f);

        }


        public void AutoFireShip(params System.Object[] args)
        {

            ShipsInfo info = args[0] as ShipsInfo;

            // Records whether the ship belongs to the player. This becomes the enemy flag, so
            // ApplyRepeatableProperty fires it only on passes whose Turn matches.
            bool Playerholder = (PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo.Contains(info)) ? true : false;

            int turns = info.CardAssignedIncombat.secondaryAbilitynoOfTurns;
            RepeatableCallsbacks call = new RepeatableCallsbacks(info.ShootAtRandomShips, turns, Playerholder, info.CardAssignedIncombat.code,info.code);

            for (int i = 0; i < Repeatable_callbacks.Count; i++)
            {
                // The match is on both card and ship code, so the same card on two ships keeps
                // separate entries. A repeat play on one ship extends its count.
                if (Repeatable_callbacks[i].cardCode == call.cardCode && Repeatable_callbacks[i].shipcode == call.shipcode)
                {
                    Repeatable_callbacks[i].numberofturns += turns;
                    return;
                }
            }
            Repeatable_callbacks.Add(call);

            Debug.Log("" + info.label + " will auto fire for " + turns + " turns");

        }

        public void AddRecurringDamageHP(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;
            // Unlike ReduceShield, there is no fallback to the acting ship; the target always
            // comes from info.TargetShip.
            ShipsInfo targetship = PvPBattle.GetSharedInstance().GetShipInfoFromShipObject(info.TargetShip);
            targetship.AddPerTurnHpDamage(info.CardAssignedIncombat.secondaryAbilityValue, info.CardAssignedIncombat.secondaryAbilitynoOfTurns,info.CardAssignedIncombat.code);
            Utility.Log("" + targetship.label + " will reduce " + info.CardAssignedIncombat.secondaryAbilityValue + " hp for" + info.CardAssignedIncombat.secondaryAbilitynoOfTurns + " turns");
        }

        public void AddRecurringDamageShield(params System.Object[] args)
        {
            ShipsInfo info = args[0] as ShipsInfo;
            ShipsInfo targetship = PvPBattle.GetSharedInstance().GetShipInfoFromShipObject(info.TargetShip);
            targetship.AddPerTurnShieldDamage(info.CardAssignedIncombat.secondaryAbilityValue, info.CardAssignedIncombat.secondaryAbilitynoOfTurns,info.CardAssignedIncombat.code);
            Utility.Log("" + targetship.label + " will reduce " + info.CardAssignedIncombat.secondaryAbilityValue + " shield for" + info.CardAssignedIncombat.secondaryAbilitynoOfTurns + " turns");
        }


        public void Destory()
        {
            // Only the pending repeatable effects are dropped; the singleton itself stays.
            Repeatable_callbacks.Clear();
        }


        public void CallBackForGhostShipAbility()
        {
        }

    }


    /// <summary>
    /// One queued per-turn effect. numberofturns is how many more times call_backs will run. enemy
    /// is matched against ApplyRepeatableProperty's Turn, and cardCode/shipcode are used to merge
    /// repeat plays.
    /// </summary>
    public class RepeatableCallsbacks
    {

        public int numberofturns;
        public Call_backs call_backs;
        public bool enemy;
        public string cardCode;
        public string shipcode;

        public RepeatableCallsbacks(Call_backs call, int number_of_turns, bool Enemy, string code, string _shipcode)
        {
            call_backs = call;
            numberofturns = number_of_turns;
            enemy = Enemy;
            cardCode = code;
            shipcode = _shipcode;
        }

    }

}
