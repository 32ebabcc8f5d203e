/*
 * Runs officer abilities in PvP battles and tracks the turn counters and timed effects they leave
 * behind. ApplyOfficerAbility works out which side the ship's assigned officer belongs to, shows a
 * marker, applies the effect picked by the officer's AbilityCode, and then clears the assignment.
 * Most player-side officers go into Discardofficers, which ability "8" draws from. ResetTurn
 * counts down the turn counters and removes card locks. Ability "31" queues a repeatable
 * ghost-ship attack that ApplyRepeatableProperty replays, and coroutines run through
 * PVP_MainDriver because this class is not a MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;


public class OfficerAbilites
{
	/// <summary>
	/// Created lazily by GetSharedInstance. All counters below live on this one shared object, so
	/// ApplyOfficerAbility, ResetTurn and Gamecompleted all act on the same state.
	/// </summary>
	public static OfficerAbilites m_Instance;
		
		public Officer_Turn_Structure Weaponcards =new Officer_Turn_Structure(0);
		public Officer_Turn_Structure RepairCards =new Officer_Turn_Structure(0);
		public Officer_Turn_Structure Allcards_Resuable =new Officer_Turn_Structure(0);
		public Officer_Turn_Structure DisableDefencecards =new Officer_Turn_Structure(0);
		public Officer_Turn_Structure DisableDefencecards_Bots =new Officer_Turn_Structure(0);
		public Officer_Turn_Structure StuntEnemys =new Officer_Turn_Structure(0);
		/// <summary>
		/// Officers used by the player side. Enemy officers are never added. Ability "8" recreates
		/// a random entry as a new officer card.
		/// </summary>
		public List<OfficerInfo> Discardofficers=new List<OfficerInfo>();
		public Officer_Turn_Structure ExtraDamage =new Officer_Turn_Structure(0);
		
		/// <summary>
		/// Added to the card count by abilities "12" and "7", and set back to 0 by each ResetTurn
		/// and Gamecompleted.
		/// </summary>
		public 	int extracards;
		public ShipsInfo GhostShip ;
		public List<Cards_Ability.RepeatableCallsbacks> Repeatable_callbacks =new List<Cards_Ability.RepeatableCallsbacks>();
		/// <summary>
		/// Together with isenemyShip, this holds the guild ship code and side picked by the latest
		/// ability "31". GhostShipShootRepeatability reads these fields rather than values stored
		/// in the callback, so a later activation replaces them.
		/// </summary>
		string shipCode=string.Empty;
		private bool isenemyShip;
	
		
		public OfficerAbilites ()
		{
		}
	
	public static OfficerAbilites GetSharedInstance ()
	{
		if (m_Instance == null) {
			m_Instance = new OfficerAbilites ();
		}
	
		return m_Instance;
	}
	
	/// <summary>
	/// Clears the discard pile, the listed turn counters and extracards between games.
	/// </summary>
	public void Gamecompleted()
	{
		
		Discardofficers.Clear();
		RepairCards.Reset();
		Weaponcards.Reset();
		Allcards_Resuable.Reset();
		DisableDefencecards.Reset();
		DisableDefencecards_Bots.Reset();
		StuntEnemys.Reset();
		extracards=0;
	}
	
	public void ApplyOfficerAbility(ShipsInfo _ship, GameObject _card=null)
	{
		// A ship that is not in the player's ship list is treated as the enemy's, and this flag
		// picks which side each effect targets.
		bool _IsEnemy = (!PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo.Contains(_ship));
		if(_ship.officerAssignedInCombat!=null)
		{
			PvPBattle.GetSharedInstance().BattleLog(_ship.officerAssignedInCombat.label+"> + [00FF00][-] >"+_ship.label,_ship);
			GameObject go=UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath+"Prefabs/Officerassign")) as GameObject;
			float x=0;
			// The marker sits 43 units to the left of enemy ships and to the right of player
			// ships, and is destroyed after 3.2 seconds.
			if(_IsEnemy)
			{
				x=-43;
			}
			else
			{
				x=43;
			}
			go.transform.parent =_ship.shipObject.transform;
			go.transform.localPosition=new Vector3(x,0,0);
			go.transform.localScale=new Vector3(0.9f,10,0);
			UnityEngine.Object.Destroy(go,3.2f);
			OfficerInfo _officer = _ship.officerAssignedInCombat;

				switch(_ship.officerAssignedInCombat.AbilityCode)
				{
					//shields and damages
					case "17":
						GameObject abilityobj=new GameObject("sheild");
						// The shield sprite is placed over the officer's own side. A negative x
						// scale mirrors it for the enemy.
						if(!_IsEnemy)
						{
							abilityobj.transform.position=new Vector3(2499,1310,-1);
							abilityobj.transform.localScale=new Vector3(10,7.85f,7.85f);
						}
						else
						{
							abilityobj.transform.position=new Vector3(7187,4471,-1);
							abilityobj.transform.localScale=new Vector3(-10,7.85f,7.85f);
						}

						abilityobj.AddComponent<SpriteRenderer>().sprite=Resources.Load<Sprite>(MainDriver.GetSharedInstance().PVPResourcePath+"Images/shield 2");
						abilityobj.AddComponent<FadeInFadeout>();
						PVP_MainDriver.GetSharedInstance ().m_pvpsoundmanger.PlayAudioClip("All shield and HP repair");
						UnityEngine.Object.Destroy(abilityobj,3);
						
						List<ShipsInfo> allfriendlyship = _IsEnemy?PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo:PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo;
						for(int j=0; j<allfriendlyship.Count; j++)
						{
							// Only non-empty ships with hit points left get their shields restored
							// to maximum.
							if(!allfriendlyship[j].isEmptyShip && allfriendlyship[j].hitPoints>0)
							{
								allfriendlyship[j].shieldValue=allfriendlyship[j].maxShieldValue;
								PvPBattle.GetSharedInstance().AddGlowEffectToShip(allfriendlyship[j], new Color32(0,202,255,231), true, false);
								PvPBattle.GetSharedInstance().UpdateHitPoints(allfriendlyship[j]);
							}
							
						}
						break;
					case "20":

						if(!_IsEnemy)
						{
							Allcards_Resuable.AddTurns(_officer.abilityOccurrenceNo);
							Discardofficers.Add(_officer);

						}
						break;
					case "24":
						if(!_IsEnemy)
						{
							PvPBattle.GetSharedInstance().RepairAdjacentships++;
							Discardofficers.Add(_officer);
						}
						break;
					case "23":
						if(!_IsEnemy)
						{
							PvPBattle.GetSharedInstance().AttackAdjacentships++;
							Discardofficers.Add(_officer);
						}
						break;
						
						//Stop shields
					case "14":
						// Targets the opposing side: enemy ships when the player uses it, player
						// ships when the enemy does.
						List<ShipsInfo> _enemoyship = _IsEnemy?PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo:PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo;
						for(int j=0; j<_enemoyship.Count; j++)
						{
							if(!_enemoyship[j].isEmptyShip && _enemoyship[j].isAlive)
							{
								
								_enemoyship[j].DisableSheild(_officer.abilityOccurrenceNo);
								PvPBattle.GetSharedInstance().UpdateSheildhud(_enemoyship[j]);
								
							}
							
						}
						
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
						
						//disable intake damage
					case "19":
						List<ShipsInfo> _friendlyship = (!_IsEnemy)?PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo:PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo;
						for(int j=0; j<_friendlyship.Count; j++)
						{
							if(!_friendlyship[j].isEmptyShip && _friendlyship[j].isAlive)
							{
								_friendlyship[j].DodgeDamage(2);
								
							}
							
						}
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
						
					case "15":
						if(!_IsEnemy)
						{
							// Creates an officer card for every rare officer in AllOfficersCards
							// that is not already shown in m_OfficerCards. Then it removes this
							// officer from AllOfficersCards.
							for(int j=0; j<PvPBattle.GetSharedInstance().AllOfficersCards.Count; j++)
							{
								if(!PvPBattle.GetSharedInstance().m_OfficerCards.ContainsValue(PvPBattle.GetSharedInstance().AllOfficersCards[j]) && PvPBattle.GetSharedInstance().AllOfficersCards[j].classification==EOfficerClassification.rare)
								{
									PvPBattle.GetSharedInstance().CreateOfficerCard(PvPBattle.GetSharedInstance().AllOfficersCards[j]);
								}
							}
							
							PvPBattle.GetSharedInstance().AllOfficersCards.Remove(_ship.officerAssignedInCombat);
							Discardofficers.Add(_officer);
						}
						break;
					case "12":
						if(!_IsEnemy)
						{
							// Cards dealt = abilityOccurrenceNo + extracards. For example, 2 + 0
							// gives 2 cards of any type. Case "7" below does the same.
							PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PvPBattle.GetSharedInstance().AddExtraCards(_officer.abilityOccurrenceNo+extracards,CardsInfo.CardType.None));
							Discardofficers.Add(_officer);
						}
						break;
					case "13":
						if(_IsEnemy)
						{
							PvPBattle.GetSharedInstance().DisableEnemycards=true;
						}
						else
						{
							Discardofficers.Add(_officer);
						}
						break;
					case "16":
					Debug.Log("used");
						if(_IsEnemy)
						{
							// abilityOccurrenceNo is added to DisableEnemyWeaponAndRepairCard, and
							// all cards are locked. Only the enemy side does this.
							PvPBattle.GetSharedInstance().DisableEnemyWeaponAndRepairCard +=(_officer.abilityOccurrenceNo);
						PvPBattle.GetSharedInstance().ActivatedLocksoncards(CardsInfo.CardType.All);
						}
						else
						{
							Discardofficers.Add(_officer);
						}
						// This runs in AI battles whichever side used the officer. For an enemy
						// officer with abilityOccurrenceNo 2, the counter gains 2 above and 3
						// here, 5 in all.
						if (PvPBattle.GetSharedInstance().BattleWithAi) {
			
							AISelectMenuAction.GetSharedInstance().totalcardsforbot=0;
							PvPBattle.GetSharedInstance().DisableEnemyWeaponAndRepairCard +=(_officer.abilityOccurrenceNo+1);
						}
						break;
					case "18":
							// In multiplayer the player asks for the opponent's card details. In
							// AI battles the cards and officers filled by ShuffleAICards are shown
							// locally instead.
							if(!_IsEnemy && !PvPBattle.GetSharedInstance().BattleWithAi)
							{
									PvPBattle.GetSharedInstance().GetOpponetCardsDetails();
							}
							if(PvPBattle.GetSharedInstance().BattleWithAi && !_IsEnemy)
							{
										List<CardsInfo> cards=new List<CardsInfo>();
										List<OfficerInfo> Officer=new List<OfficerInfo>();
										int r=UnityEngine.Random.Range(0,1);

									
											AISelectMenuAction.GetSharedInstance().ShuffleAICards(cards,Officer,3,0);
									  

										foreach(CardsInfo c in cards)
										{
												PvPBattle.GetSharedInstance().ShowCardDetails(c);
												
										}
										foreach(OfficerInfo off in Officer)
										{
											
											PvPBattle.GetSharedInstance().ShowOfficerDetails(off);
											
										}
										// A darkened backdrop at scale 25073 and sortingOrder 1
										// sits behind the shown details, and the battle panel is
										// hidden.
										GameObject bg=new GameObject();
											bg.name="BG_1";
											bg.transform.localScale=Vector3.one*25073;
											bg.transform.position=new Vector3(3500,0,0);
										SpriteRenderer sp=bg.AddComponent<SpriteRenderer>();
										sp.sprite=Resources.Load<Sprite>(MainDriver.GetSharedInstance().PVPResourcePath+"Images/emptycard");
										sp.color=new Color32(66,61,61,232);
										sp.sortingOrder=1;
											PVP_UIController.GetSharedInstance().m_BattleScreenPanel.SetActive(false);
									
								
							}
							if(!_IsEnemy)
							{
								Discardofficers.Add(_officer);
							}
						break;
					case "7":
						if(!_IsEnemy)
						{
							PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PvPBattle.GetSharedInstance().AddExtraCards(_officer.abilityOccurrenceNo+extracards,CardsInfo.CardType.None));
							Discardofficers.Add(_officer);
						}
						break;
					case "6":
						// Acts on the officer's own ship for either side.
						_ship.ClockShip(_officer.abilityOccurrenceNo);
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
					case "2":
						if(!_IsEnemy)
						{
							Weaponcards.AddTurns(_officer.abilityOccurrenceNo);
							Discardofficers.Add(_officer);
						}
						break;
					case "3":
						if(!_IsEnemy)
						{
							RepairCards.AddTurns(_officer.abilityOccurrenceNo);
							Discardofficers.Add(_officer);
						}
						break;
						//Repair adjacent
					case "9":
						// Resets shields, not hit points, to maximum on the adjacent ships and on
						// the officer's own ship.
						List<ShipsInfo> _Ships = PvPBattle.GetSharedInstance().GetAdjacentShips(_ship);
						for(int j=0; j<_Ships.Count; j++)
						{
							_Ships[j].shieldValue=_Ships[j].maxShieldValue;
							PvPBattle.GetSharedInstance().UpdateHitPoints(_Ships[j]);
						}
						_ship.shieldValue=_ship.maxShieldValue;
						PvPBattle.GetSharedInstance().UpdateHitPoints(_ship);
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
						
						//stop defence
					case "5":
						// Only an enemy officer adds defence-lock turns and locks defence cards.
						// In AI battles the bot counter gains the same turns whatever the side.
						if(_IsEnemy)
						{
							DisableDefencecards.AddTurns(_officer.abilityOccurrenceNo);
							PvPBattle.GetSharedInstance().ActivatedLocksoncards(CardsInfo.CardType.AllDefence);
						}
						if(PvPBattle.GetSharedInstance().BattleWithAi)
						{
								DisableDefencecards_Bots.AddTurns(_officer.abilityOccurrenceNo);
						}
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
						
					case "10":
						// Calls ReduceDamgeIntake_Sheild with 100 and 0 and the officer's code as
						// a tag. Case "11" calls the hit-point version the same way.
						_ship.ReduceDamgeIntake_Sheild(100,0,_ship.officerAssignedInCombat.code);
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
					case "11":
						_ship.ReduceDamgeIntake_Health(100,0,_ship.officerAssignedInCombat.code);
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
						
					case "8":
						// Ability "8" is not put in the discard pile itself. With an empty pile it
						// only removes this officer from AllOfficersCards.
						if(!_IsEnemy)
						{
							
							PvPBattle.GetSharedInstance().AllOfficersCards.Remove(_ship.officerAssignedInCombat);
							if(Discardofficers.Count>=1)
							{
								
								int _rand = UnityEngine.Random.Range(0,Discardofficers.Count);
								PvPBattle.GetSharedInstance().CreateOfficerCard(Discardofficers[_rand]);
								
							}
						}
						break;
						
					case "4":
						_ship.AddRefectDamage(1,_ship.officerAssignedInCombat.code);
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
					case "1":
						// Uses the same AI bot adjustment as case "16": it zeroes the bot's card
						// total and adds abilityOccurrenceNo + 1.
						if (PvPBattle.GetSharedInstance().BattleWithAi) {
							AISelectMenuAction.GetSharedInstance().totalcardsforbot=0;
							PvPBattle.GetSharedInstance().DisableEnemyWeaponAndRepairCard +=(_officer.abilityOccurrenceNo+1);
						}

						if (_IsEnemy)
						{
							// An enemy officer stuns for abilityOccurrenceNo turns and locks
							// officer cards and all cards. ResetTurn counts the stun down and
							// removes the locks.
							StuntEnemys.numberofturns +=(_officer.abilityOccurrenceNo);
						PvPBattle.GetSharedInstance().ActivateLockonofficerCards();
						PvPBattle.GetSharedInstance().ActivatedLocksoncards(CardsInfo.CardType.All);
							Debug.LogError("Stutn emeny");
						}
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}

						break;
						
					case "29": 
						List<ShipsInfo> _ally = (!_IsEnemy)?PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo:PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo;
						// Every ship on the officer's side gains 30% of its current shield, using
						// integer maths. Empty and destroyed ships are included. For example, 200
						// becomes 200 + 200*30/100 = 260.
						for(int j=0; j<_ally.Count; j++)
						{
							_ally[j].shieldValue +=(_ally[j].shieldValue*30/100);
							PvPBattle.GetSharedInstance().UpdateSheildhud(_ally[j]);
							
						}
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
					case "30":
						List<ShipsInfo> _allyShiphit = (!_IsEnemy)?PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo:PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo;
						for(int j=0; j<_allyShiphit.Count; j++)
						{
							// Only the first destroyed ship is revived, to full hit points and
							// shields. The break below stops the loop. For the player side, that
							// ship's selected cards go back into Abilitycards.
							if(_allyShiphit[j].hitPoints<=0)
							{
								_allyShiphit[j].hitPoints=_allyShiphit[j].maxHitPoints;
								_allyShiphit[j].shieldValue=_allyShiphit[j].maxShieldValue;
								_allyShiphit[j].isAlive=true;
								PvPBattle.GetSharedInstance().UpdateHitPoints(_allyShiphit[j]);
								for(int l=0; l<_allyShiphit[j].selectedcards.Count;l++)
								{
					
									if(!_IsEnemy)
									{
										PvPBattle.GetSharedInstance().Abilitycards.Add(_allyShiphit[j].selectedcards[l]);
									}

								}
								break;
							}
							
						}
					
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
					case "32":		GameObject temp=null;					
							if(!_IsEnemy)
								{

									// Each side gets its own meteor prefab and start position. The
									// object is destroyed after 5 seconds whatever happens to the
									// explosion coroutine.
									temp = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath+"Prefabs/meteorites/Meteros")) as GameObject;
									temp.transform.position = new Vector3(3753,6673,0);
									Discardofficers.Add(_officer);
								}
								else
								{
									temp = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath+"Prefabs/meteorites/Meteros_01")) as GameObject;
									temp.transform.position = new Vector3(4841,6005,0);
								}
							UnityEngine.Object.Destroy(temp,5);

							PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(StartExplosionAnimation(temp,_IsEnemy));
						// Despite its name, this list is the opposing side. Each ship loses 20% of
						// its current hit points with integer division, for example 150 becomes
						// 150 - 30 = 120.
						List<ShipsInfo> _friendlyShiphit = (_IsEnemy)?PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo:PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo;
								for(int j=0; j<_friendlyShiphit.Count; j++)
								{
									_friendlyShiphit[j].hitPoints-=((_friendlyShiphit[j].hitPoints*20)/100);
							    		PvPBattle.GetSharedInstance().UpdateHitPoints(_friendlyShiphit[j]);
								}
						break;
						
					case "33":
						// This list is the officer's own side, and each ship gains 30% of its
						// current hit points. For example, 90 becomes 90 + 27 = 117.
						List<ShipsInfo> _EnemyShiphp = (_IsEnemy)?PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo:PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo;
						for(int j=0; j<_EnemyShiphp.Count; j++)
						{
							_EnemyShiphp[j].hitPoints+=((_EnemyShiphp[j].hitPoints*30)/100);
							PvPBattle.GetSharedInstance().UpdateHitPoints(_EnemyShiphp[j]);
						}
						
						if(!_IsEnemy)
						{
							Discardofficers.Add(_officer);
						}
						break;
						
					case "26":
						if(!_IsEnemy)
						{
							PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PvPBattle.GetSharedInstance().AddExtraCards(1,CardsInfo.CardType.Attack));
							Discardofficers.Add(_officer);
						}
						break;
					case "28":
						if(!_IsEnemy)
						{
							PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PvPBattle.GetSharedInstance().AddExtraCards(1,CardsInfo.CardType.AllDefence));
							Discardofficers.Add(_officer);
						}
						break;
						
					case "25":
						List<ShipsInfo> _EnemyShipextradamge = (_IsEnemy)?PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo:PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo;
						for(int j=0; j<_EnemyShipextradamge.Count; j++)
						{
							// Calls AddExtraDamgeforCards on each ship of the officer's own side
							// with abilityOccurrenceNo - 1 and 50.
							_EnemyShipextradamge[j].AddExtraDamgeforCards(_officer.abilityOccurrenceNo-1, 50);
							
						}
						break;
					case "27":
						if(PvPBattle.GetSharedInstance().BattleWithAi)
						{
							if(_IsEnemy)
							{
								// Picks a random player ability card. Random.Range with int bounds
								// excludes the maximum, so the index is valid. An empty list gives
								// Range(0,0) = 0, and indexing it throws.
								CardsInfo _stolenCard = PvPBattle.GetSharedInstance().Abilitycards[UnityEngine.Random.Range(0,PvPBattle.GetSharedInstance().Abilitycards.Count)];
								Debug.LogError("Enemy removed card ="+_stolenCard.code);
								
								// The card's on-screen object is found by value in m_Cards, and
								// its parent is destroyed.
								if(PvPBattle.GetSharedInstance().m_Cards.ContainsValue(_stolenCard))
								{
								GameObject key = PvPBattle.GetSharedInstance().m_Cards.FirstOrDefault (pair=>pair.Value==_stolenCard).Key;
									Debug.LogError(key.name);
									
									UnityEngine.Object.Destroy(key.transform.parent.gameObject);
								}

								ShipsInfo _aliveShip = PvPBattle.GetSharedInstance().Getaliveship(true);
								// The stolen card is not moved across. A fresh CardsInfo is built
								// from its code and given to a living enemy ship, then added to
								// the AI's card list.
								CardsInfo Card = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-"+_stolenCard.code));
								_aliveShip.AssignCard(Card);
								PvPBattle.GetSharedInstance().Createcard(Card);
								AISelectMenuAction.GetSharedInstance().m_Enemycards.Add(Card);
								Debug.LogError("Enemy card  added ="+Card.code+" to ship ="+_aliveShip.label);

							}
							else
							{

								// The player steals from the AI's list: a random card is removed,
								// and a copy built from its code goes to a living player ship and
								// to Abilitycards.
								CardsInfo _stolenCard =  AISelectMenuAction.GetSharedInstance ().m_Enemycards [UnityEngine.Random.Range (0, AISelectMenuAction.GetSharedInstance ().m_Enemycards.Count)];

								if (AISelectMenuAction.GetSharedInstance ().m_Enemycards.Contains(_stolenCard)) {
									AISelectMenuAction.GetSharedInstance ().m_Enemycards.Remove (_stolenCard);
									Debug.LogError ("Player removed card =" + _stolenCard.code + " Cards Count: " + AISelectMenuAction.GetSharedInstance ().m_Enemycards.Count);
								}
								
								ShipsInfo _aliveShip = PvPBattle.GetSharedInstance().Getaliveship(false);
								CardsInfo Card = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-"+_stolenCard.code));
								_aliveShip.AssignCard(Card);
								PvPBattle.GetSharedInstance().Createcard(Card);
								PvPBattle.GetSharedInstance().Abilitycards.Add(Card);
								Debug.LogError("Player card  added ="+Card.code+" to ship ="+_aliveShip.label);
							}
						}
						else
						{
							if(!_IsEnemy)
							{
								// In multiplayer only the player sends the steal request, to the
								// opponent.
								PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("Stealcard",PvPBattle.GetSharedInstance().m_OpponentPlayer);
							}
						}

						break;
					case "31":
						// Builds a ShipsInfo for every entity in the PvP ships category and keeps
						// those whose belongsToGuild equals "oc134-" plus the current guild's
						// code. At least one must match, or the random pick below indexes an empty
						// list.
						Hashtable EnemyShipHash = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups[Const.PVP_SHIPS_CATEGORY_CODE])["entities"];
						List<ShipsInfo> LstGhostShipDefenders = new List<ShipsInfo>(); 	
						string mGuildCode		 = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].code;
						foreach (string EnemyShipHashKey in EnemyShipHash.Keys)
						{	
							ShipsInfo EnemyShip = new global::ShipsInfo( EnemyShipHash[EnemyShipHashKey] as Hashtable ,false, null);
							
						if (EnemyShip.belongsToGuild ==("oc134-"+mGuildCode)) {
								LstGhostShipDefenders.Add(EnemyShip);
							}
						}
						 shipCode= LstGhostShipDefenders[UnityEngine.Random.Range(0, LstGhostShipDefenders.Count)].code;
					
						Cards_Ability.RepeatableCallsbacks callbacks=new Cards_Ability.RepeatableCallsbacks(GhostShipShootRepeatability, 2 ,_IsEnemy,"31",shipCode);
					
						Repeatable_callbacks.Add(callbacks);
						
						// These shared fields must be set before the repeatable loop starts,
						// because the callback reads them when it fires.
						isenemyShip=_IsEnemy;
						PVP_MainDriver.GetSharedInstance ().StartExternalCoroutine(ApplyRepeatableProperty(_IsEnemy));

						break;
				

				}
			// Clearing the assignment means each assigned officer's ability runs only once per
			// assignment.
			_ship.officerAssignedInCombat=null;
		}
	}
	

	
	/// <summary>
	/// Waits 1 second for a player meteor or 1.5 seconds for an enemy one. It then stops the root
	/// and both child particle systems from looping, so they finish and fade.
	/// </summary>
	private IEnumerator StartExplosionAnimation(GameObject _meterosObj, bool _isEnemy)
	{
		float delay = 1f;
		if(_isEnemy)
			delay = 1.5f;
		yield return new WaitForSeconds(delay);
		_meterosObj.GetComponent<ParticleSystem>().loop=false;
		_meterosObj.transform.FindChild("Meteros_01").GetComponent<ParticleSystem>().loop=false;
		_meterosObj.transform.FindChild("Meteros_02").GetComponent<ParticleSystem>().loop=false;

		// The opposing side explodes, matching the ships damaged in case "32". Explosions start
		// with the last ship in the list and come 0.15 seconds apart.
		List<ShipsInfo> shipsList = (!_isEnemy)? PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo: PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo;
		for (int i = shipsList.Count-1; i >= 0; i--) {
			PVP_MainDriver.GetSharedInstance ().StartExternalCoroutine(ShowExplosion(shipsList[i].shipObject));
			yield return new WaitForSeconds(0.15f);
		}

	}

	private IEnumerator ShowExplosion(GameObject _shipObj)
	{
		// Waits one frame before playing the hit sound and spawning a one-second explosion at the
		// ship's position.
		yield return null;
		string explosionname = "Prefabs/ExtraDamageExplosion";
		PVP_MainDriver.GetSharedInstance ().m_pvpsoundmanger.PlayAudioClip("Shield Hit");
		GameObject Explosion = UnityEngine.Object.Instantiate ( Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath+explosionname)) as GameObject;
		Explosion.transform.position = _shipObj.transform.position;
		UnityEngine.Object.Destroy (Explosion, 1f);
	}

	/// <summary>
	/// Picks a random card from _actualCards and destroys the parent of its card object when
	/// _removableCards holds it. The key is looked up in PvPBattle.m_Cards, not in _removableCards.
	/// Neither list is changed.
	/// </summary>
	public void RemoveCardFromDeck(List<CardsInfo> _actualCards, Dictionary<GameObject, CardsInfo> _removableCards)
	{
		CardsInfo _card = _actualCards[UnityEngine.Random.Range(0,_actualCards.Count)];
		Debug.LogError("Enemy removed card ="+_card.code);
		
		if(_removableCards.ContainsValue(_card))
		{
			GameObject key= PvPBattle.GetSharedInstance().m_Cards.FirstOrDefault (x=>x.Value==_card).Key;
			Debug.LogError(key.name);
			
			UnityEngine.Object.Destroy(key.transform.parent.gameObject);
		}
		
		

	}
	
	/// <summary>
	/// Copies a random card from _actualCards by code, gives it to a living ship of the chosen side
	/// with AssignCard(Card, false), creates its card object and appends it to _cardsList.
	/// </summary>
	public void AddCardToDeck(bool _isEnemy, List<CardsInfo> _actualCards, List<CardsInfo> _cardsList)
	{
		CardsInfo _card =  _actualCards [UnityEngine.Random.Range (0, _actualCards.Count)];
		ShipsInfo _ship = PvPBattle.GetSharedInstance().Getaliveship(_isEnemy);
		CardsInfo Card = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-"+_card.code));
		_ship.AssignCard(Card,false);
		PvPBattle.GetSharedInstance().Createcard(Card);
		_cardsList.Add(Card);
		Debug.LogError("Enemy card  added ="+Card.code+" to ship ="+_ship.label);

	}

	public void GhostShipShootRepeatability()
	{
		bool _IsEnemy=isenemyShip;
		string ship = shipCode;
		

		ShipsInfo _ship = new ShipsInfo (HashTableRetrieval.GetHashTableFromStringCode("oc130-"+ship),false, null);
		
		
		// Candidates are attack cards whose level equals the ghost ship's first slot card level.
		// If none match, the random pick throws on an empty list.
		Hashtable CardsHash = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc132"])["entities"];
		List<CardsInfo> cardslist = new List<CardsInfo>();
		foreach(string CardHashKey in CardsHash.Keys)
		{
			CardsInfo Card = new CardsInfo (CardsHash[CardHashKey] as Hashtable);
			if(Card.cardLevel ==_ship.Slots[0].cardlevel	 &&	Card.cardAttacktype==CardsInfo.CardType.Attack)
			{
				cardslist.Add(Card);
			}
		}
		CardsInfo card = cardslist[UnityEngine.Random.Range (0, cardslist.Count)];
		int _target = PvPBattle.GetSharedInstance().GetRandomALiveShip(true);
		
		// On the player side the ghost ship is created locally, and the same codes and target go
		// to the opponent by RPC. The target is sent as a string, which is why CreateGhostShip
		// takes one.
		if(!_IsEnemy)
		{
			CreateGhostShip(_ship.code,card.code,_target.ToString(),true);
			PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("CreateGhostship",PvPBattle.GetSharedInstance().m_OpponentPlayer,_ship.code,card.code,_target.ToString());
		}
		
		// An enemy ghost ship is only simulated locally in AI battles, and its target is picked
		// again with false instead of true.
		if(_IsEnemy && PvPBattle.GetSharedInstance().BattleWithAi)
		{
			_target = PvPBattle.GetSharedInstance().GetRandomALiveShip(false);
			CreateGhostShip(_ship.code,card.code,_target.ToString(),false);
		}
	}
	
		public void CreateGhostShip(string  shipcode , string cardcode, string enemy,bool Isemeny)
		{
		
			PVP_MainDriver.GetSharedInstance ().StartExternalCoroutine(CreateGhostShipandshoot(shipcode,cardcode,enemy,Isemeny));
		
		
	}

	
	/// <summary>
	/// Timing: the ship fades in over 1 second, attacks the target index parsed from the string,
	/// fades out 0.5 seconds later over 1 second, and is destroyed 3 seconds after that. GhostShip
	/// keeps the latest ghost ship.
	/// </summary>
	private IEnumerator CreateGhostShipandshoot(string  shipcode , string cardcode, string enemy,bool Isemeny)
	{
		int fadeintime=1;
		ShipsInfo _ship = new ShipsInfo (HashTableRetrieval.GetHashTableFromStringCode("oc130-"+shipcode),false, null);
		CardsInfo card = new CardsInfo (HashTableRetrieval.GetHashTableFromStringCode("oc132-"+cardcode));

		GameObject ship = PvPBattle.GetSharedInstance().createShip(_ship ,Isemeny);
		GhostShip=_ship;
		_ship.CardAssignedIncombat=card;
		Hashtable damage = null;
		ship.transform.FindChild("Image").GetComponent<SpriteRenderer>().color= new Color32(255,255,255,0);
		TweenColor.Begin(ship.transform.FindChild("Image").gameObject, fadeintime ,Color.white );
	
		
		
		yield return new WaitForSeconds(fadeintime);

		PvPBattle.GetSharedInstance().StartAttackwithcodes(ref damage ,_ship,int.Parse(enemy),Isemeny);
		yield return new WaitForSeconds(0.5f);
		
		TweenColor.Begin(ship.transform.FindChild("Image").gameObject, fadeintime ,new Color32(255,255,255,0) );
		
		UnityEngine.Object.Destroy(ship,3);
	}



 


	/// <summary>
	/// The lock checks run before the counters are decremented. A stun counter at 1 keeps the locks
	/// during this call and drops to 0, so the locks come off on the next call. The stun and bot
	/// counters drop on every call, while the defence-lock and extra-damage counters drop only on
	/// the local player's turn.
	/// </summary>
	public void ResetTurn()
	{
		if(DisableDefencecards.numberofturns<=0 && StuntEnemys.numberofturns<=0)
		{
		PvPBattle.GetSharedInstance().DeactivateLocksOncard();
		}

		if(DisableDefencecards_Bots.numberofturns>0)
		{
			DisableDefencecards_Bots.numberofturns--;
		}

		if(StuntEnemys!=null)
		{
			if(StuntEnemys.numberofturns<=0)
			{
			PvPBattle.GetSharedInstance().DeactivateLockonofficerCards();
			PvPBattle.GetSharedInstance().DeactivateLocksOncard();
			}
		}
		if(StuntEnemys.numberofturns>0)
		{
			StuntEnemys.numberofturns--;
		}
		
		if(DisableDefencecards.numberofturns>0 && PvPBattle.GetSharedInstance().MyTurn)
		{
			DisableDefencecards.numberofturns--;
		}
		
		
		if(ExtraDamage.numberofturns>0 && PvPBattle.GetSharedInstance().MyTurn)
		{
			ExtraDamage.numberofturns--;
		}
		extracards=0;
	}



	/// <summary>
	/// Only callbacks whose enemy flag matches Turn are processed, with a 3-second wait after each
	/// step. Because of i--, an entry is revisited until its count is used up. For example,
	/// numberofturns 2 fires twice, and on the third visit the entry is queued for removal. Removal
	/// happens after the loop so the indices stay valid while iterating.
	/// </summary>
	public IEnumerator ApplyRepeatableProperty (bool Turn)
	{
		List<Cards_Ability.RepeatableCallsbacks> Temp_Callbacks = new List<global::Cards_Ability.RepeatableCallsbacks> ();
		for(int i=0; i<Repeatable_callbacks.Count;i++)
		{
			if(Repeatable_callbacks[i].enemy!=Turn)
			{
				continue;
			}
			if(Repeatable_callbacks[i].numberofturns>0)
			{
				Repeatable_callbacks[i].numberofturns--;
				Repeatable_callbacks[i].call_backs();
				i--;
			}
			else
			{
				Temp_Callbacks.Add(Repeatable_callbacks[i]);
			}
			yield return new WaitForSeconds(3);
		}
		for(int j=0; j<Temp_Callbacks.Count; j++)
		{
			Repeatable_callbacks.Remove(Temp_Callbacks[j]);
		}
	}
}
