/*
 * Resolves a card attack between two ships, writes the results straight into the defender's shield
 * and hit points, and returns the applied amounts in a Hashtable keyed "Shield", "HP",
 * "ExtraDamage" and "DecreaseDamage". The card-hand methods move card transforms between a reserve
 * grid (m_CardsPanel) and an active hand grid (m_CardsPanelActivePanel). Each card root has a
 * child with the same name, and the maps m_Cards and m_OfficerCards look up card data by game
 * object. ShuffleCards can call Getoptimumcards to bias the random order, and that method advances
 * the shared NumberofShuffles counter. createShip builds a ship's display object and links it back
 * to its ShipsInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class PvPBattle : IEventListener
{
	/// <summary>
	/// When the defender has reflect turns left, no damage is applied here. The attacker's card and
	/// ship are stored on the reflect object, the reflect coroutine is started, and zero Shield and
	/// HP come back. Otherwise only one of the three target branches runs, chosen by the card's
	/// targetAttribute. If the attacker has no card, the Hashtable comes back empty.
	/// </summary>
	public Hashtable ComputeDamage(ShipsInfo attacker,ShipsInfo defender,bool attackAdjacentship =false)
	{	
		Hashtable iValues = new Hashtable();
		if(defender.ReflectDamage!=null && defender.ReflectDamage.numberofturns > 0 )
		{
			defender.ReflectDamage._card = attacker.CardAssignedIncombat;
			defender.ReflectDamage._OpponentShip = attacker;
			iValues.Add("Shield",0);
			iValues.Add("HP",0);
			PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(defender.RefelectEnemyDamage());
			return iValues;
		}
		
		// Officers of the same classification cancel out: both are cleared before any damage is
		// worked out.
		if(defender.officerAssignedInCombat != null  && attacker.officerAssignedInCombat !=null ) 
		{
			if(attacker.officerAssignedInCombat.classification == defender.officerAssignedInCombat.classification)
			{
				defender.officerAssignedInCombat = null;
				attacker.officerAssignedInCombat = null;
			}
		}
			
		m_CanPlayFireAnimation =true;
		m_CanPlayExplosion =true;
		int actualDamage = 0;
		if(attacker.CardAssignedIncombat !=null) 
		{
			// Holds the part of a hit that the shield could not absorb. Only the Shields and All
			// branches set it; the spill-over blocks after them subtract it from hit points.
			int damage =0;
			if(attacker.CardAssignedIncombat.targetAttribute  == CardsInfo.TargetAttribute.Shields)//Shiled Targetted Card
			{
				if(defender.shieldValue > 0 && defender.DodgeAllDamage <= 0)
				{
					// Modifiers apply in this order: the defender's ExtraDamage percent, minus its
					// shield decrease percent, plus the attacker's card bonus percent. Example:
					// base 50 with ExtraDamage 20 gives 60, and a decrease of 10 takes off 6,
					// leaving 54.
					int BaseDamage = Mathf.RoundToInt(attacker.CardAssignedIncombat.BaseDamage);
					BaseDamage +=  Mathf.RoundToInt(((defender.ExtraDamage*BaseDamage)/100));					
					BaseDamage -= Mathf.RoundToInt(((defender.DecreaseDamageRate_sheild * BaseDamage)/100));
					BaseDamage +=  Mathf.RoundToInt(((attacker.ExtraDamageforcards.damageAmount*BaseDamage)/100));
					damage = BaseDamage;
					// With a shield of 30 and a hit of 54, the overflow is 24. The shield is still
					// reduced by the full 54 and then floored at 0.
					damage = damage -defender.shieldValue;//abosrb damage
					damage = PVP_MainDriver.ClampMinvalue(damage,0);
					defender.shieldValue = defender.shieldValue - BaseDamage;
					actualDamage = BaseDamage;
					if(defender.shieldValue < 0 )
					{
						defender.shieldValue = 0;
					}
					iValues.Add("Shield",BaseDamage);
					iValues.Add("ExtraDamage",defender.ExtraDamage);
					iValues.Add("DecreaseDamage",defender.DecreaseDamageRate_sheild);
					if(attacker.CardAssignedIncombat.IsRepeatable)
					{
						// A repeatable card also registers per-turn shield damage using the card's
						// raw BaseDamage, without the modifiers above.
						defender.AddPerTurnShieldDamage(attacker.CardAssignedIncombat.BaseDamage,attacker.CardAssignedIncombat.numberofturns,attacker.CardAssignedIncombat.code);
					}
				}	
				else if (defender.hitPoints > 0 && defender.DodgeAllDamage <= 0)
				{
					// An empty shield takes the card's secondaryDamage straight to hit points,
					// with the health decrease rate in place of the shield one. Hit points are
					// clamped to 0..1000.
					int secondaryDamage =Mathf.RoundToInt(attacker.CardAssignedIncombat.secondaryDamage);
					
					secondaryDamage += Mathf.RoundToInt(((defender.ExtraDamage*secondaryDamage)/100));
					secondaryDamage -= Mathf.RoundToInt(((defender.DecreaseDamageRate_health * secondaryDamage)/100));
					secondaryDamage +=  Mathf.RoundToInt(((attacker.ExtraDamageforcards.damageAmount*secondaryDamage)/100));
					defender.hitPoints = defender.hitPoints - secondaryDamage;//remove hp
					defender.hitPoints = Mathf.Clamp(defender.hitPoints,0,1000);
					iValues.Add("HP",secondaryDamage);
					iValues.Add("ExtraDamage",defender.ExtraDamage);
					iValues.Add("DecreaseDamage",defender.DecreaseDamageRate_sheild);
					actualDamage = secondaryDamage;
				}
				
				// Overflow from the shield hit goes to hit points, reduced by the health decrease
				// percent. Example: an overflow of 24 with a rate of 10 removes 22 HP. This never
				// happens while the PvP tutorial runs.
				if(damage > 0 && !PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
				{
					int plusdamage = damage;
					plusdamage -= Mathf.RoundToInt(((defender.DecreaseDamageRate_health * plusdamage)/100));
					defender.hitPoints = defender.hitPoints - plusdamage;//remove hp
					defender.hitPoints = Mathf.Clamp(defender.hitPoints,0,1000);
					iValues.Add("HP",plusdamage);
				}
				BattleLog(""+attacker.CardAssignedIncombat.label + "> + [FF0000]" + actualDamage + "[-] >"+attacker.label,attacker);
				// Against the AI, the bot shows a message whose category depends on whether the
				// attacker belongs to the enemy fleet.
				if(BattleWithAi)
				{
					if(m_pszEnemyShipsInfo.Contains(attacker))//Enmey-Sheild
					{
						PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(	m_botBehaviour.ShowMessage(Message_Category.OppShieldHit,2.5f));
					}
					else// Own-Shield
					{
						PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(	m_botBehaviour.ShowMessage(Message_Category.OwnShieldHit,2.5f));
					}
				}
			}
			
			
			
			// both Targetted Card
			if(attacker.CardAssignedIncombat.targetAttribute  == CardsInfo.TargetAttribute.All)
			{
				// In the All branch, ExtraDamage is added as a flat amount, not a percentage. The
				// shield and hit-point blocks are both checked, so one card can hit both.
				if(defender.shieldValue > 0 && defender.DodgeAllDamage <= 0)
				{
					int BaseDamage = Mathf.RoundToInt(attacker.CardAssignedIncombat.BaseDamage);
					BaseDamage +=  defender.ExtraDamage;					
					BaseDamage -= Mathf.RoundToInt(((defender.DecreaseDamageRate_sheild * BaseDamage)/100));
					BaseDamage +=  Mathf.RoundToInt(((attacker.ExtraDamageforcards.damageAmount*BaseDamage)/100));
					damage = BaseDamage;
					damage = damage -defender.shieldValue;//abosrb damage
					damage = PVP_MainDriver.ClampMinvalue(damage,0);
					defender.shieldValue = defender.shieldValue - BaseDamage;
					actualDamage = BaseDamage;
					defender.shieldValue = Mathf.Clamp(defender.shieldValue,0,1000);
					if(defender.shieldValue < 0 )
					{
						defender.shieldValue = 0;
					}	
					iValues.Add("Shield",BaseDamage);
					iValues.Add("ExtraDamage",defender.ExtraDamage );
					iValues.Add("DecreaseDamage",defender.DecreaseDamageRate_sheild);
				}
				// Hit-point damage here is worked out again from the base value and is separate
				// from the shield overflow. Hit points therefore lose this amount plus any
				// overflow from the block below. ExtraDamage and DecreaseDamage are overwritten
				// when the shield block already added them, so the health rate is the one
				// reported.
				if(defender.hitPoints > 0 && defender.DodgeAllDamage <= 0)
				{
					int BaseDamage = Mathf.RoundToInt(attacker.CardAssignedIncombat.BaseDamage);
					BaseDamage +=  defender.ExtraDamage;
					BaseDamage +=  Mathf.RoundToInt(((attacker.ExtraDamageforcards.damageAmount*BaseDamage)/100));
					BaseDamage -= Mathf.RoundToInt(((defender.DecreaseDamageRate_health * BaseDamage)/100));
					actualDamage = BaseDamage;
					defender.hitPoints = defender.hitPoints - BaseDamage;//remove hp
					defender.hitPoints = Mathf.Clamp(defender.hitPoints,0,1000);
					iValues.Add("HP",BaseDamage);
					if (iValues.ContainsKey("ExtraDamage"))
					{
						iValues["ExtraDamage"] = defender.ExtraDamage;
					}
					else
					{
						iValues.Add("ExtraDamage",defender.ExtraDamage);
					}
					if (iValues.ContainsKey("DecreaseDamage"))
					{
						iValues["DecreaseDamage"] = defender.DecreaseDamageRate_health;
					}
					else
					{
						iValues.Add("DecreaseDamage",defender.DecreaseDamageRate_health);
					}
				}
				
				// This overflow is subtracted from hit points but is not added to the "HP" entry,
				// which already holds the direct hit.
				if(damage > 0 && !PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
				{
					int plusdamage = damage;
					plusdamage -= Mathf.RoundToInt(((defender.DecreaseDamageRate_health * plusdamage)/100));
					defender.hitPoints = defender.hitPoints - plusdamage;//remove hp
					defender.hitPoints = Mathf.Clamp(defender.hitPoints,0,1000);
					
				}
				BattleLog(""+attacker.CardAssignedIncombat.label + "> + [FF0000]" + actualDamage + "[-] >"+attacker.label,attacker);
			}
			
			
			// Health Targetted Card
			if(attacker.CardAssignedIncombat.targetAttribute  == CardsInfo.TargetAttribute.HitPoints)
			{
				// Health cards use a flat ExtraDamage, then the health decrease percent, then the
				// attacker's card bonus. Repeatable cards also register per-turn HP damage from
				// the raw BaseDamage.
				if(defender.hitPoints > 0 && defender.DodgeAllDamage <= 0)
				{
					int BaseDamage = Mathf.RoundToInt(attacker.CardAssignedIncombat.BaseDamage);
					BaseDamage +=  defender.ExtraDamage;
					BaseDamage -= Mathf.RoundToInt(((defender.DecreaseDamageRate_health * BaseDamage)/100));
					BaseDamage +=  Mathf.RoundToInt(((attacker.ExtraDamageforcards.damageAmount*BaseDamage)/100));
					defender.hitPoints = defender.hitPoints - BaseDamage;//remove hp
					actualDamage = BaseDamage;
					defender.hitPoints = Mathf.Clamp(defender.hitPoints,0,1000);
					iValues.Add("HP",BaseDamage);
					iValues.Add("ExtraDamage",defender.ExtraDamage);
					iValues.Add("DecreaseDamage",defender.DecreaseDamageRate_sheild);
					if(attacker.CardAssignedIncombat.IsRepeatable)
					{
						defender.AddPerTurnHpDamage(attacker.CardAssignedIncombat.BaseDamage,attacker.CardAssignedIncombat.numberofturns,attacker.CardAssignedIncombat.code);
					}
				}
				if(damage > 0 && !PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
				{
					int plusdamage = damage;
					plusdamage -= Mathf.RoundToInt(((defender.DecreaseDamageRate_health * plusdamage)/100));
					defender.hitPoints = defender.hitPoints - plusdamage;//remove hp
					defender.hitPoints = Mathf.Clamp(defender.hitPoints,0,1000);
					iValues.Add("HP",damage);
				}
				BattleLog(""+attacker.CardAssignedIncombat.label + "> + [FF0000]" + actualDamage + "[-] >"+attacker.label,attacker);
				
				if(BattleWithAi)
				{
					if(m_pszEnemyShipsInfo.Contains(attacker))
					{
						PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(	m_botBehaviour.ShowMessage(Message_Category.OppHPHit,2.5f));
					}
					else
					{
						PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(	m_botBehaviour.ShowMessage(Message_Category.OwnHPHit,2.5f));
					}
				}
			}
		}
		
		return iValues;
	}
	public UIGrid GetCardsPanel()
	{
		return m_CardsPanel.GetComponent<UIGrid>();
	}
	/// <summary>
	/// Builds a hand card for an officer and parks it in the reserve grid. The inner "Officer"
	/// child is renamed to the officer code so it matches the root's name. The shuffle code relies
	/// on this when it finds a card's inner object with FindChild(card.name). The officer is
	/// registered in m_OfficerCards under that inner child.
	/// </summary>
	public GameObject CreateOfficerCard(OfficerInfo officer)
	{
		GameObject card = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath  +"Prefabs/" +"BattleCardItem")) as GameObject;
		card.transform.parent = m_CardsPanel.transform;
		card.transform.localScale = Vector3.one;
		card.transform.localPosition = Vector3.zero;
		card.name = officer.code;		
		card.transform.FindChild("Officer").name = officer.code;
		//name
		card.transform.FindChild("Name").GetComponent<UILabel>().text = "Officer";
		card.transform.FindChild(officer.code).GetComponent<UITexture>().mainTexture =  (Texture)Utility.getTextureFromBundle(BundleDownloader.BUNDLEID.PVP_OFFICERS,officer.code+"_1");
		m_OfficerCards.Add(card.transform.FindChild(officer.code).gameObject,officer);
		return card;
	}
	/// <summary>
	/// Redeals the hand: cards in the active grid go back to the reserve grid, and the first
	/// numbercards of a randomly ordered reserve list become the new hand. The hand size stays the
	/// same, or becomes 3 when ShuffleAllcards is set. A running ShuffleCardsTimer makes the
	/// coroutine end at once, so a second shuffle cannot start while the one-second timer exists.
	/// </summary>
	public IEnumerator ShuffleCards(bool ShuffleAllcards=false,int amountofcards =0)
	{
		if(ShuffleCardsTimer != null)
			yield break;
		
		ShuffleCardsTimer = TimerController.SharedInstance().AddTimer(1f , Const.NOTIFICATION_TYPE.NONE, null);
		
		ResetCard();
		// The reserve panel is switched on while cards are reparented and its grid repositioned.
		// Its earlier active state is put back afterwards.
		bool status = m_CardsPanel.activeInHierarchy;
		m_CardsPanel.SetActive(true);
		PVP_SoundManger.GetsharedInstance().PlayAudioClip("Misc_Shuffle1");
		
		ResetCard();
		int numbercards =  m_CardsPanelActivePanel.transform.childCount;
		List<Transform> cards =  new List<Transform>();
		List<Transform> usedcards =  new List<Transform>();
		
		
		if(ShuffleAllcards)
		{
			numbercards = 3;
		}
		for(int i=0;i<m_CardsPanelActivePanel.transform.childCount;i++)
		{
			usedcards.Add(m_CardsPanelActivePanel.transform.GetChild(i));
		}
		m_CardsPanelActivePanel.GetComponent<UIGrid>().Reposition();
		for(int i=0;i<m_CardsPanel.transform.childCount;i++)
		{
			cards.Add(m_CardsPanel.transform.GetChild(i));
		}
		
		m_CardsPanel.GetComponent<UIGrid>().Reposition();
		// Sorting by fresh Guids gives a random order. When every card is shuffled,
		// Getoptimumcards then reorders the front of the list.
		cards = cards.OrderBy(x => Guid.NewGuid()).ToList();
		if(ShuffleAllcards)
		{
			Getoptimumcards(cards);
		}		
		
		// If the reserve is too small, cards are taken back from the current hand, last index
		// first. Example: a hand size of 3, 1 reserve card and 3 hand cards give 2 missing cards.
		// usedcards[1] and then usedcards[0] are appended, and only usedcards[2] returns to the
		// reserve.
		if(cards.Count < numbercards)
		{
			int remaingcards = numbercards - cards.Count;
			if(remaingcards > usedcards.Count)
			{
				remaingcards = usedcards.Count;
			}			
			int tempindex = remaingcards - 1;
			for(int i=0;i<remaingcards;i++)
			{
				Transform  card = usedcards[tempindex];
				usedcards.Remove(card);
				cards.Add(card);
				tempindex--;
				
			}
		}
		
		
		// Cards in the hand respond through their inner child's collider, and reserve cards
		// through the root collider. Each move swaps which one is enabled.
		for(int i=0;i<cards.Count; ++i)
		{
			if(i >= numbercards)
			{
				cards[i].transform.SetParent(m_CardsPanel.transform);
				cards[i].transform.localPosition = Vector3.zero;
				cards[i].gameObject.GetComponent<Collider>().enabled = true;
				NGUITools.MarkParentAsChanged(cards[i].gameObject);
				cards[i].FindChild(cards[i].name).gameObject.GetComponent<Collider>().enabled =false;
			}
			else
			{
				cards[i].transform.SetParent(m_CardsPanelActivePanel.transform);			
				cards[i].FindChild(cards[i].name).gameObject.GetComponent<Collider>().enabled =true;
				cards[i].transform.localPosition = Vector3.zero;
				cards[i].gameObject.GetComponent<Collider>().enabled = false;
			}
		}
		
		// Hand cards that were not drawn back go to the reserve with the reserve collider setup.
		for(int i=0;i<usedcards.Count;++i)
		{
			usedcards[i].transform.SetParent(m_CardsPanel.transform);
			usedcards[i].transform.localPosition = Vector3.zero;
			usedcards[i].gameObject.GetComponent<Collider>().enabled = true;
			
			NGUITools.MarkParentAsChanged(usedcards[i].gameObject);
			usedcards[i].FindChild(usedcards[i].name).gameObject.GetComponent<Collider>().enabled =false;
		}
		
		m_CardsPanel.SetActive(status);
		m_CardsPanel.GetComponent<UIGrid>().Reposition();
		m_CardsPanelActivePanel.GetComponent<UIGrid>().repositionNow =true;
		m_CardsPanelActivePanel.GetComponent<UIGrid>().Reposition();

		// Turning each card off and on again runs OnDisable and OnEnable on its components after
		// it has been reparented.
		for(int i=0; i<cards.Count; i++)
		{
			cards[i].gameObject.SetActive(false);
			cards[i].gameObject.SetActive(true);
		}		
		if(!m_gameover)
		{
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.gameObject.SetActive(true);		
		}
		// A hand of three or fewer cards gets the narrow "Empty" backdrop and the matching anchor
		// offset for the deck button. The button's collider is enabled only outside the tutorial.
		if(m_CardsPanelActivePanel.transform.childCount <= 3)
		{
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("Empty").GetComponent<UISprite>().width = 263;
			if(ScreenResolution.g_bIsiPadResolution)
			{
				PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("showdeckcards").localScale = new Vector3(1.2f,1,1);
				PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("showdeckcards").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.25f,-0.085f);
			}
			else
			{
				PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("showdeckcards").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.245f,-0.085f);
			}
			if(!PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			{
				PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("showdeckcards").GetComponent<BoxCollider>().enabled =true;
			}		
		}
		cards.Clear();
		// After half a second both grids are flagged and repositioned again, once the reparented
		// cards have settled.
		yield return new WaitForSeconds(0.5f);
		m_CardsPanelActivePanel.GetComponent<UIGrid>().repositionNow =true;
		m_CardsPanelActivePanel.GetComponent<UIGrid>().Reposition();
		m_CardsPanel.GetComponent<UIGrid>().repositionNow =true;
	}
	/// <summary>
	/// Reorders the shuffled list in place so the first slots, which become the hand, favour
	/// Attack-type cards. Cards are sorted into officer cards, Attack cards
	/// (ChoosedOfficerCardsList) and all other known cards. The rule used depends on
	/// NumberofShuffles and on whether the tutorial is running.
	/// </summary>
	void Getoptimumcards(List<Transform> cards)
	{
		List<Transform> ChoosedOfficerCardsList = new List<Transform>();
		List<Transform>  ChoosedOtherCardsList = new List<Transform>();
		List<Transform>  OfficerCardList = new List<Transform>();		
		// Rounds 3 × Randomnessofcards / 100 up. Example: 50 gives 1.5, which is floored to 1 and
		// then raised to 2.
		int selectedcardcount = Mathf.FloorToInt(3*Randomnessofcards/100f);
		if(selectedcardcount < 3*Randomnessofcards/100f)
		{
			selectedcardcount++;
		}
		
		for(int i=0;i<cards.Count;i++)
		{
			if(m_OfficerCards.ContainsKey(cards[i].gameObject))
			{
				OfficerCardList.Add(cards[i]);
			}
			
			Transform tempgameobject = cards[i].transform.FindChild(cards[i].name)?cards[i].transform.FindChild(cards[i].name):null;
			if(tempgameobject!=null && m_Cards.ContainsKey(tempgameobject.gameObject))
			{
				if(m_Cards[tempgameobject.gameObject].cardAttacktype == CardsInfo.CardType.Attack)
				{
					ChoosedOfficerCardsList.Add(tempgameobject.transform.parent);
				}
				else
				{
					ChoosedOtherCardsList.Add(tempgameobject.transform.parent);
				}
			}
		}
		// On the very first shuffle, the first three Attack cards fill slots 0 to 2, but only if
		// more than two exist.
		if(NumberofShuffles == 0 && ChoosedOfficerCardsList.Count > 2)
		{
			for(int i=0;i<3;i++)
			{
				int index = cards.IndexOf(ChoosedOfficerCardsList[i]);
				cards.RemoveAt(index);
				cards.Insert(i,ChoosedOfficerCardsList[i]);
			}
		}
		
		//for the tutorial purpose ----------------------------------------------------STart
		if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning() && NumberofShuffles >= 1)
		{
			if(ChoosedOtherCardsList.Count >= 1)
			{
				int index = cards.IndexOf(ChoosedOtherCardsList[0]);
				Transform temp = cards[0];
				cards[index] = temp;
				cards[0] = ChoosedOtherCardsList[0];
			}
			if(ChoosedOfficerCardsList.Count >= 1)
			{
				for(int i=1;i<3 && i<ChoosedOfficerCardsList.Count;i++)
				{
					int index = cards.IndexOf(ChoosedOfficerCardsList[i]);
					Transform temp = cards[i];
					cards[index] = temp;
					cards[i] = ChoosedOfficerCardsList[i];
				}
			}			
			
			return;
		}		
		//for the tutorial purpose ----------------------------------------------------END
		
		
		if(NumberofShuffles >= 1)
		{
			// On even shuffles the first officer card is inserted at index 0, and the Attack-card
			// fill starts one slot later. With fewer than two Attack cards, the count is cut to
			// the number available.
			if(NumberofShuffles % 2 == 0)
			{
				int startindex = 0;
				if(OfficerCardList.Count > 0)
				{
					cards.Insert(0,OfficerCardList[0]);
					startindex = 1;
				}
				if(ChoosedOfficerCardsList.Count < 2)
				{
					selectedcardcount = ChoosedOfficerCardsList.Count;
				}
				
				for(int i=startindex;i<selectedcardcount && i-startindex<ChoosedOfficerCardsList.Count;i++)
				{
					int index = cards.IndexOf(ChoosedOfficerCardsList[i-startindex]);
					cards.RemoveAt(index);
					cards.Insert(i,ChoosedOfficerCardsList[i-startindex]);
				}
			}
			else
			{
				// On odd shuffles, up to selectedcardcount Attack cards go to the front. Example:
				// a count of 2 with five Attack cards fills slots 0 and 1, and slot 2 keeps its
				// random card.
				if(ChoosedOfficerCardsList.Count < selectedcardcount)
				{
					selectedcardcount = ChoosedOfficerCardsList.Count;
				}
				for(int i=0;i<selectedcardcount;i++)
				{
					int index = cards.IndexOf(ChoosedOfficerCardsList[i]);
					cards.RemoveAt(index);
					cards.Insert(i,ChoosedOfficerCardsList[i]);
				}
			}
		}
		
		NumberofShuffles++;
		
		for(int i=0; i< cards.Count; i++)
		{
			if(cards[i] == null)
			{
				UnityEngine.Debug.LogError("missing cards=="+i);
			}
		}
		
		ChoosedOfficerCardsList.Clear();
		ChoosedOtherCardsList.Clear();
	}
	/// <summary>
	/// After the frame ends and the deck view is closed, this adds up to Numberofcards reserve
	/// cards to the hand without taking any away. The card type filter decides which cards qualify:
	/// None takes any card, Attack takes attack cards only, and AllDefence takes Repair or Defense
	/// cards. The request is cut to the number of matching cards.
	/// </summary>
	public IEnumerator AddExtraCards(int Numberofcards,CardsInfo.CardType type = CardsInfo.CardType.None)
	{
		yield return new  WaitForEndOfFrame();
		PVP_MainDriver.GetSharedInstance().CloseDeck();
		
		List<Transform> cards =  new List<Transform>();
		if(type == CardsInfo.CardType.None)
		{
			for(int i=0;i<m_CardsPanel.transform.childCount;i++)
			{
				cards.Add(m_CardsPanel.transform.GetChild(i));
			}
		}
		if(type == CardsInfo.CardType.Attack)
		{
			for(int i=0;i<m_CardsPanel.transform.childCount;i++)
			{
				Debug.LogError("card name="+m_CardsPanel.transform.GetChild(i).name);
				if(m_CardsPanel.transform.GetChild(i).FindChild("abilitycard"))
				{
					Debug.Break();
				}
				if(m_Cards.ContainsKey(m_CardsPanel.transform.GetChild(i).FindChild(m_CardsPanel.transform.GetChild(i).name).gameObject))
				{
					if(m_Cards[m_CardsPanel.transform.GetChild(i).FindChild(m_CardsPanel.transform.GetChild(i).name).gameObject].cardAttacktype == CardsInfo.CardType.Attack)
					{
						cards.Add(m_CardsPanel.transform.GetChild(i));
					}
				}
			}
		}
		
		
		if(type == CardsInfo.CardType.AllDefence)
		{
			for(int i=0;i<m_CardsPanel.transform.childCount;i++)
			{
				Debug.LogError("card name="+m_CardsPanel.transform.GetChild(i).name);
				if(m_CardsPanel.transform.GetChild(i).FindChild("abilitycard"))
				{
					Debug.Break();
				}
				if(m_Cards.ContainsKey(m_CardsPanel.transform.GetChild(i).FindChild(m_CardsPanel.transform.GetChild(i).name).gameObject))
				{
					if((m_Cards[m_CardsPanel.transform.GetChild(i).FindChild(m_CardsPanel.transform.GetChild(i).name).gameObject].cardAttacktype == CardsInfo.CardType.Repair)
					   || 
					   (m_Cards[m_CardsPanel.transform.GetChild(i).FindChild(m_CardsPanel.transform.GetChild(i).name).gameObject].cardAttacktype == CardsInfo.CardType.Defense))
					{
						cards.Add(m_CardsPanel.transform.GetChild(i));
					}
				}
			}
		}
		
		if(Numberofcards> cards.Count)
		{
			Numberofcards = cards.Count;
		}
		// Each added card gets the hand collider setup: the root collider is off and the inner one
		// is on. It is then toggled so its components re-run OnEnable.
		for(int i=0;i<Numberofcards;++i)
		{
			cards[i].SetSiblingIndex(i);
			cards[i].transform.SetParent(m_CardsPanelActivePanel.transform);
			
			cards[i].gameObject.GetComponent<Collider>().enabled =false;
			
			cards[i].transform.localPosition = Vector3.zero;
			cards[i].FindChild(cards[i].name).gameObject.GetComponent<Collider>().enabled =true;
			
			cards[i].gameObject.SetActive(false);
			cards[i].gameObject.SetActive(true);
		}
		
		m_CardsPanelActivePanel.GetComponent<UIGrid>().repositionNow =true;
		m_CardsPanel.GetComponent<UIGrid>().repositionNow =true;
		// The backdrop grows 88 units for each hand card beyond two. Example: four cards give 176
		// + 2 × 88 = 352. The deck button moves to its wider-hand offset and its collider is
		// disabled.
		int cardscount = m_CardsPanelActivePanel.transform.childCount-2;
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("Empty").GetComponent<UISprite>().width = 176+(cardscount*88);
		if(ScreenResolution.g_bIsiPadResolution)
		{
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("showdeckcards").localScale = new Vector3(1.2f,1,1);
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("showdeckcards").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.46f,-0.085f);
		}
		else
		{
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("showdeckcards").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.455f,-0.085f);
		}
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("showdeckcards").GetComponent<BoxCollider>().enabled =false;
	}
	
	
	
	/// <summary>
	/// Builds a ship's scene object and stores it in _ship.shipObject. A container named after the
	/// ship code holds an "Image" sprite child and a hidden "Bonus" text child. When imageLinkCode
	/// is set, it replaces the code as the sprite name.
	/// </summary>
	public GameObject createShip(ShipsInfo _ship,bool isEnemy)
	{
		Vector3 scale = new Vector3(5,5,0);
		GameObject shipContainer = new GameObject();
		GameObject ship = new GameObject();
		ship.AddComponent<SpriteRenderer>();
		ship.name = "Image";
		shipContainer.name = _ship.code;
		string imagename = _ship.code;
		if(!string.IsNullOrEmpty(_ship.imageLinkCode))
		{
			imagename = _ship.imageLinkCode;
		}
		shipContainer.transform.parent = m_battle.transform;
		ship.transform.parent = shipContainer.transform;
		ship.GetComponent<SpriteRenderer>().sortingOrder = 1;
		shipContainer.transform.localScale = scale;
		ship.transform.localScale = Vector3.one*1.5f;
		GameObject bonus = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath  +"Prefabs/" +"Text")) as GameObject;
		bonus.transform.parent = shipContainer.transform;
		bonus.name = "Bonus";
		bonus.transform.localScale = new Vector3(10,10,0);
		bonus.transform.localPosition =  new Vector3(140,40,1);
		bonus.SetActive(false);
		
		// The player's ship and the enemy ship use different fixed positions and different sprite
		// suffixes from the combat ship bundle.
		if(!isEnemy)
		{
			
			shipContainer.transform.localPosition =  new Vector3(4915,3131,0);;
			ship.GetComponent<SpriteRenderer>().sprite =  Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT,imagename+"_3",0,1.0f);
		}
		else
		{
			shipContainer.transform.localPosition =  new Vector3(3795.16f,2571,0);;
			ship.GetComponent<SpriteRenderer>().sprite =  Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT,imagename+"_1",0,1.0f);
		}
		// The click box is sized from the sprite's texture, 1.3 times its width and 1.5 times its
		// height, in the container's scaled space.
		float xsize = ship.GetComponent<SpriteRenderer>().sprite.texture.width;
		float ysize = ship.GetComponent<SpriteRenderer>().sprite.texture.height;
		
		shipContainer.AddComponent<BoxCollider>();
		shipContainer.GetComponent<BoxCollider>().size = new Vector3(xsize*1.3f,ysize*1.5f,0);
		_ship.shipObject = shipContainer;
		return shipContainer;
	}
}
