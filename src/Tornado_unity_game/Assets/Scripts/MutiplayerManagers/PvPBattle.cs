/*
 * Handles battle input and timer expiry for a ship card game. Event_Handler_Callback takes touches
 * as EventId.EVENT_FIRST with a screen position, and runs them through three stages: the ship info
 * popup, choosing a weapon or officer card from the hand, and applying the chosen card to a tapped
 * ship. Ship GameObject lists and ShipsInfo lists are parallel, so one index links a model to its
 * data. In online play each card play goes to the opponent by RPC. The receiving handlers apply
 * those plays to the enemy list on m_Instance. EVENT_TIMER_DESTROYED ends turns, clears attack
 * state and lifts the touch debounce.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PvPBattle : IEventListener
{
	/// <summary>
	/// Dispatches on the event type. For EVENT_FIRST, data is unboxed as a Vector2 screen point.
	/// For EVENT_TIMER_DESTROYED it is compared against each tracked Timer.
	/// </summary>
	public void Event_Handler_Callback(EventId type, System.Object data)
	{ 
		switch (type)
		{                
	        // Debounce: while the 0.1 second TimegapbetweenCards timer exists, every touch is
	        // ignored. The timer-destroyed branch below clears the field, which lets touches
	        // through again.
	        case EventId.EVENT_FIRST:
				if (TimegapbetweenCards!=null)
					break;
				TimegapbetweenCards = TimerController.SharedInstance().AddTimer(0.1f, Const.NOTIFICATION_TYPE.NONE, null);
				RemoveAllOpponentCards();
				RaycastHit FingerHit;
				int mask;
				// The popup part runs only on the battle screen with no card chosen, and it runs
				// whether or not it is this player's turn. A tap while the popup is open only
				// closes it.
				if(PVP_UIController.GetSharedInstance().GetState() == PVP_UIController.EUIState.BattleScreen && m_CurrentSelectedCard == null)
				{
					GameObject shipinfoobj = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("ShipInfo").gameObject;
					if(shipinfoobj.activeSelf)
					{
						shipinfoobj.SetActive(false);
						shipdetails = null;
					}
					else
					{
						// Unboxing fails with an InvalidCastException if data is not a Vector2.
						var pos = (Vector2)data;
						var r = Camera.main.ScreenPointToRay (pos);
						// Shifting 1 by the layer index builds a mask, so the raycast can hit only
						// colliders on the BattleShips layer.
						mask = 1 << LayerMask.NameToLayer("BattleShips");
						if (Physics.Raycast (r, out FingerHit,100000.0f, mask) && FingerHit.collider!=null )
						{
							ShipsInfo shipdetailstoshow = null;
							// The index of the hit GameObject in the ship object list picks the
							// entry at the same index in the matching info list. The same holds
							// for enemy ships.
							if(m_pszShipsArray.Contains(FingerHit.collider.gameObject))
							{
								int index = m_pszShipsArray.IndexOf(FingerHit.collider.gameObject);
								shipdetailstoshow = m_pszPlayerShipsInfo[index];
						
							}
							else if(m_pszEnemyShipsArray.Contains(FingerHit.collider.gameObject))
							{
								int index = m_pszEnemyShipsArray.IndexOf(FingerHit.collider.gameObject);
								shipdetailstoshow = m_pszEnemyShipsInfo[index];
							}
					
							// Empty ship slots never open the popup, and neither does any tap made
							// while a card is chosen.
							if(shipdetailstoshow!=null && !shipdetailstoshow.isEmptyShip && m_CurrentSelectedCard==null)
							{
								shipinfoobj.SetActive(true);
								shipdetails = shipdetailstoshow;
								PVP_SoundManger.GetsharedInstance().PlayAudioClip("Misc_CardTap");
							}
						}
					}
				}
				// Everything past this point needs the player's turn. Otherwise a close sound
				// plays and the touch ends.
				if (!MyTurn)
				{
					SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false);
					break;
				}
				
				Hashtable feedback = data as Hashtable;
				
				// Cards are found with the UI camera and the NGUI layer, using Input.mousePosition
				// rather than the position passed in data.
				Ray FingerRay = PVP_UIController.m_ptrUICamera.ScreenPointToRay (Input.mousePosition);
				mask = 1 << LayerMask.NameToLayer("NGUI");
				if (Physics.Raycast (FingerRay, out FingerHit,100000.0f, mask)) 
				{
					// m_Cards maps a weapon card's collider object to its CardsInfo.
					// m_OfficerCards does the same for officers, mapping to OfficerInfo.
					if(m_Cards.ContainsKey(FingerHit.collider.gameObject))//	selects card
					{
						// A card whose parent shows an active Lock child cannot be chosen, so the
						// touch is dropped.
						if(FingerHit.collider.transform.parent.transform.FindChild("Lock").gameObject.activeInHierarchy)
						{
							break;
						}
						PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
						// The previous card is reset before the new one is centred, so only one
						// card is raised at a time.
						if(m_CurrentSelectedCard != null)
							ResetCard();
						
						m_CurrentSelectedCard = FingerHit.collider.gameObject;
						MoveCardToCenter(m_CurrentSelectedCard);
						cardInfo.SetActive(true);
						cardInfo.transform.FindChild("Name").GetComponent<UILabel>().text = m_Cards[m_CurrentSelectedCard].label;
						
						cardInfo.SetActive(true);
						cardInfo.transform.FindChild("Name").GetComponent<UILabel>().text = m_Cards[m_CurrentSelectedCard].label;
						// In the tutorial, choosing a Repair card moves to the next step, turns
						// hand cards off and makes only player ships clickable.
						if(m_Cards[m_CurrentSelectedCard].cardAttacktype == CardsInfo.CardType.Repair && PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
						{
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
							PVPTutorialController.GetSharedInstance().GetBattleCard(m_Cards[m_CurrentSelectedCard].cardAttacktype);
							PVP_UIController.GetSharedInstance().EnableCardsInBattle(false);
							PVPTutorialController.GetSharedInstance().EnableShipsInBattle(m_pszEnemyShipsInfo,false);
							PVPTutorialController.GetSharedInstance().EnableShipsInBattle(m_pszPlayerShipsInfo,true);
									
						}
						if(m_Cards[m_CurrentSelectedCard].cardAttacktype == CardsInfo.CardType.Attack&& PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
						{
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
							PVPTutorialController.GetSharedInstance().GetBattleCard(m_Cards[m_CurrentSelectedCard].cardAttacktype);
							PVP_UIController.GetSharedInstance().EnableCardsInBattle(false);
							PVPTutorialController.GetSharedInstance().EnableShipsInBattle(m_pszPlayerShipsInfo,false);
							// On tutorial steps 17, 19 and 21 only the second enemy ship's
							// collider stays active, and on every other step only the first. Step
							// 19, for example, leaves only index 1 clickable. At least two enemy
							// ships must exist.
							if(PVPTutorialController.GetSharedInstance().GetTutorialCurrentStep()==17||PVPTutorialController.GetSharedInstance().GetTutorialCurrentStep()==19 
								||PVPTutorialController.GetSharedInstance().GetTutorialCurrentStep()==21)
							{
								
								m_pszEnemyShipsArray[0].GetComponent<BoxCollider>().enabled = false;
								m_pszEnemyShipsArray[1].GetComponent<BoxCollider>().enabled = true;
							}
							else
							{
								m_pszEnemyShipsArray[0].GetComponent<BoxCollider>().enabled = true;
								m_pszEnemyShipsArray[1].GetComponent<BoxCollider>().enabled = false;
							}
									
						}
						// The large card preview shows the attack animation child and hides the
						// shield, hit point and officer children.
						cardInfo.transform.FindChild("attack").gameObject.SetActive(true);
						cardInfo.transform.FindChild("Sheild").gameObject.SetActive(false);
						cardInfo.transform.FindChild("Hitponits").gameObject.SetActive(false);
						cardInfo.transform.FindChild("officers").gameObject.SetActive(false);
						cardInfo.transform.FindChild("SheildHitpoints").gameObject.SetActive(false);
						PVP_MainDriver.GetSharedInstance().m_cardSelection.SetCardanimation(cardInfo.transform.FindChild("attack").gameObject,m_Cards[m_CurrentSelectedCard]);
						CardsSelection.SetLargeCardColor(cardInfo,m_Cards[m_CurrentSelectedCard]);
						cardInfo.transform.FindChild("Info").GetComponent<UILabel>().text = m_Cards[m_CurrentSelectedCard].Description;
						break;
					}
					else if(m_OfficerCards.ContainsKey(FingerHit.collider.gameObject))//	selects officer
					{
						if(FingerHit.collider.transform.parent.transform.FindChild("Lock").gameObject.activeInHierarchy)
						{
							break;
						}
						PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
						if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
						{
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
							PVPTutorialController.GetSharedInstance().GetBattleCard();
							PVP_UIController.GetSharedInstance().EnableCardsInBattle(false);
						}
						
						if(m_CurrentSelectedCard != null)
							ResetCard();
						
						m_CurrentSelectedCard = FingerHit.collider.gameObject;
						
						MoveCardToCenter(m_CurrentSelectedCard);
						cardInfo.SetActive(true);
						// Officer preview: a fixed texture is loaded under PVPResourcePath, and
						// all weapon stat children are hidden.
						cardInfo.GetComponent<UITexture>().mainTexture = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath +"images/temp/purple_off") as Texture;
						cardInfo.transform.FindChild("attack").gameObject.SetActive(false);
						cardInfo.transform.FindChild("Sheild").gameObject.SetActive(false);
						cardInfo.transform.FindChild("Hitponits").gameObject.SetActive(false);
						cardInfo.transform.FindChild("SheildHitpoints").gameObject.SetActive(false);
						cardInfo.transform.FindChild("Primary").gameObject.SetActive(false);
						cardInfo.transform.FindChild("Secoundary").gameObject.SetActive(false);
						
						// The hand slot is made fully transparent while the officer is shown in
						// the centre.
						m_CurrentSelectedCard.transform.parent.GetComponent<UITexture>().color = new Color (0,0,0,0);
						
						// Each officer's animator controller is loaded by its trimmed code under
						// Animation/. Resources.Load returns null when no such asset exists, and
						// then the shared "officers" controller is used.
						RuntimeAnimatorController anim = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Animation/"+m_OfficerCards[m_CurrentSelectedCard].code.Trim ()) as RuntimeAnimatorController;
						if(anim!=null)
						{
							cardInfo.transform.FindChild("officers").GetComponent<Animator>().runtimeAnimatorController = anim;
						}
						else
						{
							cardInfo.transform.FindChild("officers").GetComponent<Animator>().runtimeAnimatorController = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Animation/officers") as RuntimeAnimatorController;
						}
						cardInfo.transform.FindChild("officers").gameObject.SetActive(true);
						
						cardInfo.transform.FindChild("Name").GetComponent<UILabel>().text = m_OfficerCards[m_CurrentSelectedCard].label;
						cardInfo.transform.FindChild("Info").GetComponent<UILabel>().text = m_OfficerCards[m_CurrentSelectedCard].AbiltyDescription;
						break;
					}
				}
				
				// Stage three: any touch that did not end at a card selection is cast against the
				// ship layer, to apply the chosen card.
				var pos1 = (Vector2)data;
				var r1 = Camera.main.ScreenPointToRay (pos1);
				var mask1 = 1 << LayerMask.NameToLayer("BattleShips");
				RaycastHit FingerHit1;
				if (Physics.Raycast (r1, out FingerHit1,100000.0f, mask1)) 
				{
					// Tapping a ship with no card chosen only plays the close sound.
					if(m_CurrentSelectedCard==null)
					{
						SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false);
						break;
					}
					
					// Officer assignment skips colliders named "EmptyShip". The enemy attack test
					// below still runs for them.
					if(FingerHit1.collider!=null&&FingerHit1.collider.name!="EmptyShip")
					{
						// This path is for a chosen card that is not a weapon card, so an officer,
						// tapped onto a ship that is not an enemy.
						if(!m_Cards.ContainsKey(m_CurrentSelectedCard)&&!m_pszEnemyShipsArray.Contains(FingerHit1.collider.gameObject))
						{

							int ShipIndex = m_pszShipsArray.IndexOf(FingerHit1.collider.gameObject);
							
							// Only officers classified as rare are attached. Other officers skip
							// straight to the sound and the reset below.
							if(m_OfficerCards[m_CurrentSelectedCard].classification==EOfficerClassification.rare)
							{
								if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
								{
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
									PVP_UIController.GetSharedInstance().EnableCardsInBattle(false);
									PVPTutorialController.GetSharedInstance().EnableCardPointedByArrow();
								}
								// A ship with no hit points left refuses the officer. The
								// selection is reset and the card stays in the hand.
								if(m_pszPlayerShipsInfo[ShipIndex].hitPoints>0)
								{
									m_pszPlayerShipsInfo[ShipIndex].officerAssignedInCombat = 
										m_OfficerCards[m_CurrentSelectedCard];
									// The ability is applied at once. Online, the officer code and
									// the ship index go to the opponent through the
									// "SendOfficersDetails" RPC.
									OfficerAbilites.GetSharedInstance().ApplyOfficerAbility(m_pszPlayerShipsInfo[ShipIndex],null);
									if(!BattleWithAi)
									{
										Hashtable SendDataToEnemy = new Hashtable();
										PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendOfficersDetails", m_OpponentPlayer, m_OfficerCards[m_CurrentSelectedCard].code, ShipIndex.ToString());
									}
									if(m_CurrentSelectedCard!=null && m_OfficerCards.ContainsKey(m_CurrentSelectedCard))
									{
										// The dictionary entry is removed before its parent object
										// is destroyed, so the map never keeps a key to a
										// destroyed object.
										m_OfficerCards.Remove(m_CurrentSelectedCard);
										UnityEngine.Object.DestroyImmediate(m_CurrentSelectedCard.transform.parent.gameObject);
									}
								}
								else
								{
									ResetCard();
									break;
								}
								
							}
							PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Officer assigned");
							
							if(m_CurrentSelectedCard!=null)
								ResetCard();
							
							if(m_CurrentSelectedCard!=null&&m_Cards.ContainsKey(m_CurrentSelectedCard))
							{
								m_Cards.Remove(m_CurrentSelectedCard);
								UnityEngine.Object.DestroyImmediate(m_CurrentSelectedCard.transform.parent.gameObject);
							}
							
							ResetCard();
							// Coroutines are started through PVP_MainDriver's
							// StartExternalCoroutine.
							PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(Checkforcards());
							// With an empty hand, handling stops here. Otherwise
							// numberofcardsforenemy is counted down, but never below zero.
							if(m_CardsPanelActivePanel.transform.childCount<=0)
								break;
							if(numberofcardsforenemy>0)
							{
								numberofcardsforenemy--;
							}
							break;
						}
					}
				// Attack path: an enemy ship tapped while the chosen card is a weapon card rather
				// than an officer.
				if(m_pszEnemyShipsArray.Contains(FingerHit1.collider.gameObject)&&!m_OfficerCards.ContainsKey(m_CurrentSelectedCard))
					{
						
						if(m_Cards[m_CurrentSelectedCard].cardAttacktype == CardsInfo.CardType.Attack)
						{
							
							int EnemyShipIndex = m_pszEnemyShipsArray.IndexOf(FingerHit1.collider.gameObject);
							// The target must be alive and not cloaked (Isclocked), or nothing
							// happens.
							if(m_pszEnemyShipsArray.Contains(FingerHit1.collider.gameObject)&&m_pszEnemyShipsInfo[EnemyShipIndex].isAlive
								&&!m_pszEnemyShipsInfo[EnemyShipIndex].Isclocked)
							{
								// The card's currentship is the player ship that owns it, and its
								// index in the player info list identifies the attacker for the
								// attack calls.
								int PlayerShipIndex = m_pszPlayerShipsInfo.IndexOf(m_Cards[m_CurrentSelectedCard].currentship);//will be used to access the ship inside the battle
								m_Cards[m_CurrentSelectedCard].currentship.isAttacker = true;
		                        m_Cards[m_CurrentSelectedCard].currentship.attackership = m_Cards[m_CurrentSelectedCard].currentship.shipObject;
								m_Cards[m_CurrentSelectedCard].currentship.TargetShip = m_pszEnemyShipsArray[m_pszEnemyShipsArray.IndexOf(FingerHit1.collider.gameObject)];
								m_Cards[m_CurrentSelectedCard].currentship.CardAssignedIncombat = m_Cards[m_CurrentSelectedCard];
								m_pszPlayerShipsInfo[PlayerShipIndex].TargetShip = m_pszEnemyShipsArray[EnemyShipIndex];
								
								// The attacker's secondary ability is applied only when the target
								// has no ReflectDamage set.
								if(m_pszEnemyShipsInfo[EnemyShipIndex].ReflectDamage==null)
									CheckSecoundaryAbilityAndApply(m_pszPlayerShipsInfo[PlayerShipIndex]);
											
								// if ships is connected to others ships
								if(AttackAdjacentships>0)
								{
									// Each positive AttackAdjacentships charge makes one play hit
									// the target and its neighbours through the coroutine, and
									// uses one charge. With no charges, a single attack starts
									// with its own process timer.
									PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(AttackAdjacentShips(m_Cards[m_CurrentSelectedCard],PlayerShipIndex,EnemyShipIndex));
		

									AttackAdjacentships--;
								}
								else
								{
									// When this timer expires, the timer branch destroys the fire
									// effects, clears the attack and defense ships and advances
									// m_CurrentShipsInProcess.
									m_CurrentProcessTimer = TimerController.SharedInstance().AddTimer(attackprocesstime, Const.NOTIFICATION_TYPE.NONE, null);
									Hashtable sendtoEnemy = null;
									StartAttack(ref sendtoEnemy, PlayerShipIndex, EnemyShipIndex, true);

								}
								// Each play uses up one life of the card.
								CheckCardsLife(m_Cards[m_CurrentSelectedCard]);

								m_Cards[m_CurrentSelectedCard].currentship.isAttacker = false;
								// Reuse counters: Weaponcards turns are spent first, then
								// Allcards_Resuable. The card is destroyed only when both are at
								// zero. Weaponcards at 2 drops to 1 and the card stays. At 1 it
								// drops to 0 and, with Allcards_Resuable at 0, the card is
								// destroyed. With both already at 0, nothing is decremented and
								// the card is destroyed.
								if(OfficerAbilites.GetSharedInstance().Weaponcards.numberofturns>0)
								{
									OfficerAbilites.GetSharedInstance().Weaponcards.numberofturns--;
								}
								else if(OfficerAbilites.GetSharedInstance().Allcards_Resuable.numberofturns>0)
								{
									OfficerAbilites.GetSharedInstance().Allcards_Resuable.numberofturns--;
								}
								if(OfficerAbilites.GetSharedInstance().Weaponcards.numberofturns<=0 && OfficerAbilites.GetSharedInstance().Allcards_Resuable.numberofturns<=0)
								{
									m_Cards.Remove(m_CurrentSelectedCard);
									UnityEngine.Object.DestroyImmediate(m_CurrentSelectedCard.transform.parent.gameObject);
								}

								ResetCard();
								
								// Once the hand is empty, the tutorial overlay is dismissed and
								// PausePvPBattle(false) is called.
								if(m_CardsPanelActivePanel.transform.childCount<=0)
								{
									if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
									{
										PVPTutorialController.GetSharedInstance().DismissTutorialView();
									}
									PVP_MainDriver.GetSharedInstance().PausePvPBattle(false);
								}
								else
								{
									if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
									{
										EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
										PVP_UIController.GetSharedInstance().EnableCardsInBattle(false);
										PVPTutorialController.GetSharedInstance().EnableCardPointedByArrow();
									}
								}
								// While numberofcardsforenemy is positive, each play also calls
								// PausePvPBattle(false) and counts it down by one.
								if(numberofcardsforenemy>0)
								{
									PVP_MainDriver.GetSharedInstance().PausePvPBattle(false);
									numberofcardsforenemy--;
								}
								break;
							}
						}
					}
				else if(m_pszShipsArray.Contains(FingerHit1.collider.gameObject)&&m_Cards.ContainsKey(m_CurrentSelectedCard))
					{
						// Support path: a weapon dictionary card used on one of the player's own
						// ships.
						int ShipIndex = m_pszShipsArray.IndexOf(FingerHit1.collider.gameObject);
						
						if(m_Cards[m_CurrentSelectedCard].cardAttacktype == CardsInfo.CardType.Repair
							||m_Cards[m_CurrentSelectedCard].cardAttacktype == CardsInfo.CardType.Defense)
						{
							
							
							// Ships with no hit points cannot be repaired or shielded. The touch
							// ends without resetting the selection.
							if(m_pszPlayerShipsInfo[ShipIndex].hitPoints<=0)
								break;
							// targetAttribute picks what is restored: hit points, shields or both.
							// Each branch sends "SendCardDetails" with the card code, the ship
							// index, "0" and OfficersBonus.
							if(m_Cards[m_CurrentSelectedCard].targetAttribute == CardsInfo.TargetAttribute.HitPoints)
							{
								m_pszPlayerShipsInfo[ShipIndex].CardAssignedIncombat = m_Cards[m_CurrentSelectedCard];
								CheckSecoundaryAbilityAndApply(m_pszPlayerShipsInfo[ShipIndex]);
								RestoreHitPoints(m_pszPlayerShipsInfo[ShipIndex]);
								if(!BattleWithAi)
								{
									PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendCardDetails", m_OpponentPlayer, m_Cards[m_CurrentSelectedCard].code,
										ShipIndex.ToString(),"0",m_Cards[m_CurrentSelectedCard].OfficersBonus.ToString());
								}

								abilitycardspanel.GetComponent<UIGrid>().repositionNow = true;
								// While RepairAdjacentships is positive, live neighbours that are
								// not empty slots get the same effect, and each one is sent with
								// its own index. One charge is used per card play, not per
								// neighbour.
								if(RepairAdjacentships>0)
								{
									List<ShipsInfo> AdjacentShipsList= null;
									AdjacentShipsList = GetAdjacentShips(m_pszPlayerShipsInfo[ShipIndex]);
									for(int j=0;j<AdjacentShipsList.Count;j++)
									{
										if(!AdjacentShipsList[j].isEmptyShip&&AdjacentShipsList[j].hitPoints>0)
										{
											AdjacentShipsList[j].CardAssignedIncombat = m_Cards[m_CurrentSelectedCard];
											RestoreHitPoints(AdjacentShipsList[j]);
											if(!BattleWithAi)
											{
												PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendCardDetails", m_OpponentPlayer, m_Cards[m_CurrentSelectedCard].code,
													m_pszPlayerShipsInfo.IndexOf(AdjacentShipsList[j]).ToString(),"0",m_Cards[m_CurrentSelectedCard].OfficersBonus.ToString());
											}
										}
									}
									RepairAdjacentships--;
								}
							}
							// The shields branch also refreshes each neighbour's shield HUD after
							// restoring it.
							if(m_Cards[m_CurrentSelectedCard].targetAttribute == CardsInfo.TargetAttribute.Shields)
							{
								m_pszPlayerShipsInfo[ShipIndex].CardAssignedIncombat = m_Cards[m_CurrentSelectedCard];
								CheckSecoundaryAbilityAndApply(m_pszPlayerShipsInfo[ShipIndex]);
								bool gotActivated = false;
								gotActivated = RestoreShields(m_pszPlayerShipsInfo[ShipIndex]);
								abilitycardspanel.GetComponent<UIGrid>().repositionNow = true;
								if(!BattleWithAi)
								{
									PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendCardDetails", m_OpponentPlayer, m_Cards[m_CurrentSelectedCard].code,
										ShipIndex.ToString(),"0",m_Cards[m_CurrentSelectedCard].OfficersBonus.ToString());
								}
								if(RepairAdjacentships>0)
								{
									List<ShipsInfo> AdjacentShipsList= null;
									AdjacentShipsList = GetAdjacentShips(m_pszPlayerShipsInfo[ShipIndex]);
									for(int j=0;j<AdjacentShipsList.Count;j++)
									{
										if(!AdjacentShipsList[j].isEmptyShip&&AdjacentShipsList[j].hitPoints>0)
										{
											AdjacentShipsList[j].CardAssignedIncombat = m_Cards[m_CurrentSelectedCard];
											RestoreShields(AdjacentShipsList[j]);
											UpdateSheildhud(AdjacentShipsList[j]);
											if(!BattleWithAi)
											{
												PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendCardDetails", m_OpponentPlayer, m_Cards[m_CurrentSelectedCard].code,
													m_pszPlayerShipsInfo.IndexOf(AdjacentShipsList[j]).ToString(),"0",m_Cards[m_CurrentSelectedCard].OfficersBonus.ToString());
											}
										}
									}
									RepairAdjacentships--;
								}
							}
							if(m_Cards[m_CurrentSelectedCard].targetAttribute == CardsInfo.TargetAttribute.All)
							{
								m_pszPlayerShipsInfo[ShipIndex].CardAssignedIncombat = m_Cards[m_CurrentSelectedCard];
								CheckSecoundaryAbilityAndApply(m_pszPlayerShipsInfo[ShipIndex]);
								RestorHitpointsAndSheld(m_pszPlayerShipsInfo[ShipIndex]);
								abilitycardspanel.GetComponent<UIGrid>().repositionNow = true;
								if(!BattleWithAi)
								{
									PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendCardDetails", m_OpponentPlayer, m_Cards[m_CurrentSelectedCard].code,
										ShipIndex.ToString(),"0",m_Cards[m_CurrentSelectedCard].OfficersBonus.ToString());
								}
								if(RepairAdjacentships>0)
								{
									List<ShipsInfo> AdjacentShipsList= null;
									AdjacentShipsList = GetAdjacentShips(m_pszPlayerShipsInfo[ShipIndex]);
									for(int j=0;j<AdjacentShipsList.Count;j++)
									{
										if(!AdjacentShipsList[j].isEmptyShip&&AdjacentShipsList[j].hitPoints>0)
										{
											AdjacentShipsList[j].CardAssignedIncombat = m_Cards[m_CurrentSelectedCard];
											RestorHitpointsAndSheld(AdjacentShipsList[j]);
											if(!BattleWithAi)
											{
												PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendCardDetails", m_OpponentPlayer, m_Cards[m_CurrentSelectedCard].code,
													m_pszPlayerShipsInfo.IndexOf(AdjacentShipsList[j]).ToString(),"0",m_Cards[m_CurrentSelectedCard].OfficersBonus.ToString());
											}
										}
									}
									RepairAdjacentships--;
								}
							}
							CheckCardsLife(m_Cards[m_CurrentSelectedCard]);
							// Support reuse works like weapon reuse, except that RepairCards turns
							// are spent before Allcards_Resuable.
							if(OfficerAbilites.GetSharedInstance().RepairCards.numberofturns>0)
							{
								OfficerAbilites.GetSharedInstance().RepairCards.numberofturns--;
							}
							else if(OfficerAbilites.GetSharedInstance().Allcards_Resuable.numberofturns>0)
							{
								OfficerAbilites.GetSharedInstance().Allcards_Resuable.numberofturns-=1;
							}
							if(OfficerAbilites.GetSharedInstance().RepairCards.numberofturns<=0 && OfficerAbilites.GetSharedInstance().Allcards_Resuable.numberofturns<=0)
							{
								m_Cards.Remove(m_CurrentSelectedCard);
								UnityEngine.Object.DestroyImmediate(m_CurrentSelectedCard.transform.parent.gameObject);
							}
							
							if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
							{
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
								PVP_UIController.GetSharedInstance().EnableCardsInBattle(false);
								PVPTutorialController.GetSharedInstance().EnableCardPointedByArrow();
							}

							// With an empty hand, the battle is unpaused and the touch ends before
							// the reset below.
							if(m_CardsPanelActivePanel.transform.childCount<=0)
							{
								PVP_MainDriver.GetSharedInstance().PausePvPBattle(false);
								break;
							}
						}
						ResetCard();
						if(numberofcardsforenemy>0)
						{
							PVP_MainDriver.GetSharedInstance().PausePvPBattle(false);
							numberofcardsforenemy--;
						}
						break;
					}
				}
				// A touch that matched nothing applicable drops any chosen card.
				if(m_CurrentSelectedCard!=null)
					ResetCard();
				break;
			case EventId.EVENT_TIMER_DESTROYED:
				// When the player's own turn timer ends against the AI, the battle is only
				// unpaused. The break leaves the switch and skips the other timer checks. Online,
				// the turn passes to the opponent.
				if(TurnTimer == (Timer)data)
				{
					if(BattleWithAi)
					{
						PVP_MainDriver.GetSharedInstance().PausePvPBattle(false);
						break;
					}
					else
					{
						ShiftTurn();
					}	
				}
				// When the opponent's timer ends, the turn also shifts.
				if(OpponentTimer == (Timer)data)
				{
					ShiftTurn();
				}
				if(ShuffleCardsTimer == (Timer)data)
				{
					ShuffleCardsTimer = null;
				}
				if(m_CurrentProcessTimer == (Timer)data)
				{
					m_CurrentProcessTimer = null;
					// Fire effects are destroyed from the front of the list until it is empty.
					while(m_Fire.Count>0)
					{
						m_Fire[0].Destroy();
						m_Fire.RemoveAt(0);
					}
					m_AttackShip = null;
					m_DefenseShip = null;
					// m_CurrentShipsInProcess goes up once for each finished attack process.
					m_CurrentShipsInProcess++;
				}
				if(TimegapbetweenCards!=null && TimegapbetweenCards == (Timer)data)
				{
					TimegapbetweenCards = null;
				}
				break;
				
		}
	}

	/// <summary>
	/// With more than one enemy ship, the targets are the defender's neighbours with the defender
	/// added last. Each target is attacked 1.3 seconds apart, and each attack restarts
	/// m_CurrentProcessTimer. A defender with two neighbours takes three attacks, the last 2.6
	/// seconds after the first. With a single enemy ship, one attack starts at once.
	/// </summary>
	IEnumerator AttackAdjacentShips(CardsInfo card, int attackerindex, int defenderindex)
	{
		if(m_pszEnemyShipsInfo.Count>1)
		{
		List<ShipsInfo> Adjacentships = null;
		Adjacentships = GetAdjacentShips(m_pszEnemyShipsInfo[defenderindex]);
		Adjacentships.Add(m_pszEnemyShipsInfo[defenderindex]);
		
		for (int i =0;i<Adjacentships.Count;i++)
		{
			m_CurrentProcessTimer = TimerController.SharedInstance().AddTimer(attackprocesstime, Const.NOTIFICATION_TYPE.NONE, null);
			Hashtable damage = null;
			// The card and the attacker ship are linked again before each attack in the loop.
			m_pszPlayerShipsInfo[attackerindex].CardAssignedIncombat = card;
			card.currentship = m_pszPlayerShipsInfo[attackerindex];
			StartAttack(ref damage, attackerindex, m_pszEnemyShipsInfo.IndexOf(Adjacentships[i]), true);
			yield return new WaitForSeconds(1.3f);
		}
		}
		else
		{
			m_CurrentProcessTimer = TimerController.SharedInstance().AddTimer(attackprocesstime, Const.NOTIFICATION_TYPE.NONE, null);
			Hashtable damage = null;
			StartAttack(ref damage, attackerindex, defenderindex, true);
		}
	}

	/// <summary>
	/// A card's currentlife drops by one per use unless it is unlimited, and it is never taken
	/// below zero. A limited card at zero or less is removed from Abilitycards. Life 1 becomes 0
	/// and the card is removed.
	/// </summary>
	private void CheckCardsLife(CardsInfo card)
	{
		if(card.currentlife>0&&!card.UnlimitedCard)
		{
			card.currentlife--;
		}
		if(Abilitycards.Contains(card)&&card.currentlife<=0&&!card.UnlimitedCard)
		{
			Abilitycards.Remove(card);
		}
	}

	/// <summary>
	/// Receiving side of an officer play. args[0] is a Hashtable holding an int "ShipIndex" and an
	/// OfficerInfo "Card". The sender's own ship is an enemy ship here, and an out-of-range index
	/// is ignored.
	/// </summary>
	public void SendAssignedOfficerDetailsToOpponent(params object[] args)
	{
		Hashtable datatoopponent = args[0] as Hashtable;
		
		int ShipIndex = (int)datatoopponent["ShipIndex"];
		OfficerInfo Officerdata = datatoopponent["Card"] as OfficerInfo;
		if(!IsValidShipIndex(m_Instance.m_pszEnemyShipsInfo, ShipIndex))
			return;
		m_Instance.m_pszEnemyShipsInfo[ShipIndex].officerAssignedInCombat = Officerdata;

		
		OfficerAbilites.GetSharedInstance().ApplyOfficerAbility(m_Instance.m_pszEnemyShipsInfo[ShipIndex],null);

	}
	
	public void SendCardDetailsToOpponent(params object[] args)
	{
		Hashtable datatoopponent = args[0] as Hashtable;
		
		// The received card code is joined to a fixed prefix and looked up to rebuild the full
		// card data.
		CardsInfo CardToChangeShip =  new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-"+datatoopponent["Card"].ToString()));
		int ShipIndex = (int)datatoopponent["ShipIndex"];
		int AttackerIndex = (int)datatoopponent["AttackerIndex"];
		
		
		
		
		// For Repair and Defense, ShipIndex is the sender's own ship, so it is looked up in the
		// enemy list.
		if(CardToChangeShip.cardAttacktype==CardsInfo.CardType.Repair
			||CardToChangeShip.cardAttacktype==CardsInfo.CardType.Defense)
		{
			if(!IsValidShipIndex(m_Instance.m_pszEnemyShipsInfo, ShipIndex))
				return;
			m_Instance.m_pszEnemyShipsInfo[ShipIndex].CardAssignedIncombat = CardToChangeShip;
		
			if(CardToChangeShip.targetAttribute == CardsInfo.TargetAttribute.HitPoints)
			{
				m_Instance.RestoreHitPoints(m_Instance.m_pszEnemyShipsInfo[ShipIndex]);
			}
			if(CardToChangeShip.targetAttribute == CardsInfo.TargetAttribute.Shields)
			{
				m_Instance.RestoreShields(m_Instance.m_pszEnemyShipsInfo[ShipIndex]);
				m_Instance.UpdateSheildhud(m_Instance.m_pszEnemyShipsInfo[ShipIndex]);
			}
			if(CardToChangeShip.targetAttribute == CardsInfo.TargetAttribute.All)
			{
				m_Instance.RestorHitpointsAndSheld(m_Instance.m_pszEnemyShipsInfo[ShipIndex]);
			}
		}
		
		// For Attack, AttackerIndex is an enemy ship and ShipIndex is one of this player's ships.
		// Both are checked before StartAttackOnclient runs with a new process timer.
		if(CardToChangeShip.cardAttacktype == CardsInfo.CardType.Attack)
		{
			if(!IsValidShipIndex(m_Instance.m_pszEnemyShipsInfo, AttackerIndex)
				|| !IsValidShipIndex(m_Instance.m_pszPlayerShipsInfo, ShipIndex))
				return;
			
			Hashtable damage = null;
			m_Instance.m_CurrentProcessTimer = TimerController.SharedInstance().AddTimer(attackprocesstime, Const.NOTIFICATION_TYPE.NONE, null);
			CardToChangeShip.currentship = m_Instance.m_pszEnemyShipsInfo[AttackerIndex];
			m_Instance.m_pszEnemyShipsInfo[AttackerIndex].CardAssignedIncombat = CardToChangeShip;
			m_Instance.StartAttackOnclient(ref damage, AttackerIndex,ShipIndex);
		}

	}

	/// <summary>
	/// Returns false for a null list or an index outside it. With Count 3, indices 0 to 2 pass,
	/// while -1 and 3 fail.
	/// </summary>
	private static bool IsValidShipIndex(List<ShipsInfo> ships, int index)
	{
		return ships != null && index >= 0 && index < ships.Count;
	}
}
