/*
 * Runs the computer opponent for PVP battles and fills the player's fleet automatically.
 * StartCombat picks a bot deck from the current guild and a difficulty from the player's win rate
 * and per-guild bot progress, builds both fleets, starts the battle and logs analytics. On each
 * bot turn the coroutine AssingRandomCardsToAiship draws cards through ShuffleAICards from the
 * pool in m_Enemycards. It gives them to alive enemy ships with targets, applies each with a
 * three-second pause, and then starts ApplyEnemyAbility. InstantDeckSetup and AssignShips put
 * healthy ships, the highest-level purchased cards and free officers into DeckCreationMenuAction's
 * slots. State is shared through the instance from GetSharedInstance and through static lists of
 * other classes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class AISelectMenuAction  {

	/// <summary>
	/// Chooses which branch AssingRandomCardsToAiship runs; StartCombat writes it on the shared
	/// instance and StarBot on this instance.
	/// </summary>
	public AiLevel m_Aidiffculty;
	/// <summary>
	/// Created on the first call to GetSharedInstance and returned by every later call.
	/// </summary>
	static AISelectMenuAction m_Instance;
	/// <summary>
	/// Deck size before the automatic setup; InstantDeckSetup compares the size afterwards against
	/// it to tell whether any ship was added.
	/// </summary>
	int assignships;

	/// <summary>
	/// Cards and officers picked for the current bot turn; cleared at the start of every
	/// AssingRandomCardsToAiship and refilled by ShuffleAICards.
	/// </summary>
	public List<CardsInfo> currentcardsForAI = new List<CardsInfo>();
	public List<OfficerInfo> currentOfficersForAi = new List<OfficerInfo>();
	/// <summary>
	/// How many cards the bot asks for each turn; Medium and Hard pass it through
	/// PVP_MainDriver.Clampvalue with 3 before use.
	/// </summary>
	public int totalcardsforbot = 3;
	/// <summary>
	/// Officer pool for the bot, reshuffled on each ShuffleAICards call; an officer placed on a
	/// ship is removed from it.
	/// </summary>
	public List<OfficerInfo> m_EnemyOfficersCards = new List<OfficerInfo>();

	/// <summary>
	/// Lazily creates one instance and returns that same object on later calls.
	/// </summary>
	public static AISelectMenuAction GetSharedInstance()
	{
		if(m_Instance == null)
		{
			m_Instance = new AISelectMenuAction();	
		}
		return m_Instance;
	}

	public void OnClickAIEnabled()
	{

	}

	static int selectedDeck = 0;
	/// <summary>
	/// Removes one occurrence of the card from the bot's pool, so ShuffleAICards can no longer draw
	/// it; a card not in the pool changes nothing.
	/// </summary>
	public void RemoveEnemycard(CardsInfo card)
	{
		if(m_Enemycards.Contains(card))
		{
			m_Enemycards.Remove(card);
		}

	}
	public void OnClickCounterAI()
	{

	}

	public void OnClickShipMovementDisabled()
	{

	}
	
	public void OnClickNoAI()
	{
		
	}
	
	
	/// <summary>
	/// The difficulty written here lasts only on the tutorial path, because outside the tutorial
	/// StartCombat recomputes m_Aidiffculty before using it.
	/// </summary>
	public void Easy()
	{
				GetSharedInstance().m_Aidiffculty = AiLevel.Easy;
				StartCombat();
		
	}
	
	/// <summary>
	/// Same sequence as Easy: sets the shared difficulty, then StartCombat, which overwrites it
	/// unless the PVP tutorial is running.
	/// </summary>
	public void Meduim()
	{
				GetSharedInstance().m_Aidiffculty = AiLevel.Easy;
				StartCombat();
		
	}
	
	
	/// <summary>
	/// Same sequence as Easy and Meduim, with the same override by StartCombat outside the
	/// tutorial.
	/// </summary>
	public void Hard()
	{
				GetSharedInstance().m_Aidiffculty = AiLevel.Easy;
				StartCombat();
		
	}
	/// <summary>
	/// Picks the bot deck and difficulty, then sets up the battle. The order is: battle screen,
	/// Init, the player's ships, StartCombat, the bot profile, then the bot's ships.
	/// </summary>
	public void StartCombat()
	{
		string selectedBotDeck = string.Empty;
		DecksInfo m_Botdeck = null;
		if(!PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			// Count of bots already faced in the current guild, kept in the session under the
			// guild code; it serves as the index of the next deck to play.
			int Botindex = SessionManager.SharedInstance().GetGuildBotPlayedIndex(MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].code);
			Debug.Log("Bot Index from Session : " + Botindex);

			// Win rate as a percentage, or 0 with no battles yet. Example: 3 wins of 20 battles
			// gives 15, which falls in the Medium band (10 up to below 30).
			float winrate = 0;
			if(SessionManager.SharedInstance().GetTotalBattle() > 0)
			{
				winrate = ((float)SessionManager.SharedInstance().GetBattleWinCount() / (float)SessionManager.SharedInstance().GetTotalBattle()) * 100;
			}
			if(winrate < 10)
			{
				GetSharedInstance().m_Aidiffculty = AiLevel.Easy;
			}else if(winrate < 30)
			{
				GetSharedInstance().m_Aidiffculty = AiLevel.Medium;
			}else
			{
				GetSharedInstance().m_Aidiffculty = AiLevel.Hard;
			}
			Debug.Log("AI Difficulty From Win Loss : " + GetSharedInstance().m_Aidiffculty);

			// Splits the guild's deck list into three equal bands by integer division. Example: 10
			// decks gives 3, so indices 0-2 are Easy, 3-5 Medium and 6-9 Hard. With fewer than 3
			// decks this is 0 and every index is Hard.
			int IndividualDiffculty = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].AssociatedDecks.Length / 3;
			AiLevel DiffcultytoApply = AiLevel.Hard;
			
			// While unplayed decks remain, the decks are faced in list order, and the stored index
			// moves on by one per battle whichever band it is in.
			if(Botindex < MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].AssociatedDecks.Length)
			{
				if(Botindex < IndividualDiffculty)
				{
					DiffcultytoApply = AiLevel.Easy;
					SessionManager.SharedInstance().SetGuildBotPlayedIndex(MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].code , (Botindex + 1));
				}
				else if(Botindex < IndividualDiffculty * 2)
				{
					DiffcultytoApply = AiLevel.Medium;
					SessionManager.SharedInstance().SetGuildBotPlayedIndex(MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].code , (Botindex + 1));
				}
				else
				{
					DiffcultytoApply = AiLevel.Hard;
					SessionManager.SharedInstance().SetGuildBotPlayedIndex(MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].code , (Botindex + 1));
				}
			}
			else
			{
				// Once every deck has been faced, a random deck is drawn from a window set by the
				// win-rate level. Example with 10 decks (band size 3): Easy is 0 to 4, Medium 2 to
				// 4, Hard 2 to 9, each clamped to 0..9.
				int TotalElements = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].AssociatedDecks.Length - 1;
				int			Minindex =0;
				int Maxindex = 0;
				
				switch(GetSharedInstance().m_Aidiffculty)
				{
				case AiLevel.Easy:
					Minindex = 0;
					Maxindex = IndividualDiffculty + (IndividualDiffculty / 2);
					break;
				case AiLevel.Medium:
					Minindex = IndividualDiffculty - (IndividualDiffculty / 2);
					Maxindex = IndividualDiffculty + (IndividualDiffculty / 2);
					break;
				case AiLevel.Hard:
					Minindex = IndividualDiffculty - (IndividualDiffculty / 2);
					Maxindex = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].AssociatedDecks.Length - 1;
					break;
				}
				
				Minindex = Mathf.Clamp(Minindex , 0 , TotalElements);
				Maxindex = Mathf.Clamp(Maxindex , 0 , TotalElements);

				// The integer overload of Random.Range excludes its upper bound, so Maxindex
				// itself is not picked; when Minindex equals Maxindex the result is Minindex.
				Botindex = Random.Range(Minindex , Maxindex);
			}


			// Keeps the lower of the two levels by enum value. Example: a 50% win rate gives Hard,
			// but Botindex 1 of 10 decks gives Easy, so Easy is used. In the random-window branch
			// DiffcultytoApply stays Hard, so the win-rate level stands.
			if(DiffcultytoApply < GetSharedInstance().m_Aidiffculty)
			{
				GetSharedInstance().m_Aidiffculty = DiffcultytoApply;
			}

			selectedBotDeck = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].AssociatedDecks[Botindex];


			

			Debug.Log(string.Format("Final Bot Details : {0} , {1} , {2}" , Botindex, GetSharedInstance().m_Aidiffculty , selectedBotDeck));

			List<shipInfo> PlayerDeck = new List<shipInfo>();
			// The deck is built from the hashtable that HashTableRetrieval returns for the chosen
			// deck code.
			m_Botdeck= new DecksInfo(HashTableRetrieval.GetHashTableFromStringCode(selectedBotDeck));
		}
		else
		{
			// The tutorial uses one fixed deck code and neither reads nor advances the session bot
			// index, so m_Aidiffculty keeps whatever value it already had.
			m_Botdeck= new DecksInfo(HashTableRetrieval.GetHashTableFromStringCode("oc131-o3700"));
		}
		PVP_MainDriver.GetSharedInstance().DeckName = m_Botdeck.DeckName;
		Debug.Log("number of ships="+m_Botdeck.assignedShips.Count);
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.BattleScreen);
		// MyTurn is set before Init and again after StartCombat, so the player moves first
		// whatever those calls leave in it.
		PvPBattle.GetSharedInstance().MyTurn = true;
		PvPBattle.GetSharedInstance().Init();
		PvPBattle.GetSharedInstance().BattleWithAi = true;
		// The player's ships come from the deck being built in DeckCreationMenuAction, with false
		// marking the player's side; the bot's ships follow with true.
		PvPBattle.GetSharedInstance().ShipsForBattleCreation(DeckCreationMenuAction.m_ShipsList,false,DeckCreationMenuAction.m_ShipsList.Count);
		PvPBattle.GetSharedInstance().StartCombat();
		PvPBattle.GetSharedInstance().MyTurn = true;
		// Runs asynchronously through the bundle loader, so the bot's name may arrive after the
		// battle has started.
		SetBotprofile();
		// Ordering by a fresh Guid per element shuffles the bot's ships, so their order differs
		// from battle to battle.
		m_Botdeck.assignedShips = m_Botdeck.assignedShips.OrderBy(x=>System.Guid.NewGuid()).ToList();
		PvPBattle.GetSharedInstance().ShipsForBattleCreation(m_Botdeck.assignedShips,true,m_Botdeck.assignedShips.Count);


		//Analytics
		Hashtable analyticsData = new Hashtable();
		analyticsData.Add("Rankpoints",PVP_MainDriver.GetSharedInstance().CurrentRank.ToString());
		analyticsData.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
		analyticsData.Add("Guildname",(MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label));
		analyticsData.Add("Username", PVP_MainDriver.GetSharedInstance().Profile_Manger.GetProfileName());
		analyticsData.Add("Deckname",PVP_MainDriver.GetSharedInstance().DeckName);
		string realUser = "0";
		// BattleWithAi is read after the ship creation and StartCombat calls; the flag is logged
		// as "1" when it is set, "0" otherwise.
		if(PvPBattle.GetSharedInstance().BattleWithAi)
		{
			realUser = "1";
		}
		else
		{
			realUser = "0";
		}
		analyticsData.Add("Realuser",realUser);
		analyticsData.Add("Ships_Per_Battle", DeckCreationMenuAction.m_ShipsList.Count.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Ships_Per_Battle", analyticsData);


		//Disconnect a network server that we're connected to as a client or host
		Network.Disconnect();
		// Also removes this host's entry from the master server list, so the finished lobby stops
		// being advertised while the bot match runs.
		MasterServer.UnregisterHost();
	}



	/// <summary>
	/// Once the BOT_NAMES bundle loads, picks a random name from it and cuts it to at most 13
	/// characters. For example, a 20-character entry keeps its first 13. It also sets a random
	/// number from 0 to 59 as the second profile value, then releases the bundle.
	/// </summary>
	public void SetBotprofile()
	{
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.BOT_NAMES, delegate
		                                                {
			StringHolder  holder = BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.BOT_NAMES).Load("BotNames") as StringHolder;
			string botdetail = holder.content[UnityEngine.Random.Range(0,holder.content.Length)];
			PVP_MainDriver.GetSharedInstance().Profile_Manger.Setprofile(botdetail.Substring(0, botdetail.Length < 13 ? botdetail.Length : 13),UnityEngine.Random.Range(  0, 60).ToString());
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.BOT_NAMES, true);
		});
	}
	public static void SetSelectedDeck(int _selectedDeck)
	{
		selectedDeck = _selectedDeck;
	}
	
	/// <summary>
	/// Pool of cards the bot can draw from; filled by GetAllOpponentCards or GetAllEnemyShipsCards,
	/// trimmed by RemoveEnemycard.
	/// </summary>
	public List<CardsInfo> m_Enemycards = new List<CardsInfo>();
	
	
	/// <summary>
	/// Parses entries split by ':' whose fields are split by ',': card code, officer bonus, enemy
	/// ship index. For example "a,5,2" builds card "oc132-a", applies bonus 5 and links it to enemy
	/// ship 2. The pool is cleared first, so it holds only the parsed cards. An entry with fewer
	/// than three fields, or a non-numeric bonus or index, throws.
	/// </summary>
	public void GetAllOpponentCards(string Cards)
	{
		
		char[] separator2 = { ':' };
		var cardcode = Cards.Split(separator2,System.StringSplitOptions.RemoveEmptyEntries);
		char[] separator = { ',' };
		m_Enemycards.Clear();
		for(int i=0;i<cardcode.Length;++i)
		{
			var cardInfo = cardcode[i].Split(separator,System.StringSplitOptions.RemoveEmptyEntries);
			CardsInfo  m_Card  = new  CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-"+cardInfo[0]));
			m_Card.OfficersBonus = int.Parse(cardInfo[1]);
			m_Card.ApplyOfficersBonus();
			m_Card.currentship = PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[int.Parse(cardInfo[2])];
			m_Enemycards.Add(m_Card);
		}
		
	}
	
	/// <summary>
	/// Acts only while the battle UI has a "BattleRoot" child; it hands the opponent side to the
	/// bot at Medium level from then on.
	/// </summary>
	public void StarBot()
	{
		if(PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("BattleRoot") != null)
		{
			m_Aidiffculty = AiLevel.Medium;
			PvPBattle.GetSharedInstance().BattleWithAi = true;
			// if its server battle pause it
			if(!PvPBattle.GetSharedInstance().MyTurn)
			{
				PVP_MainDriver.GetSharedInstance().PausePvPBattle(true);
			}
		}
	}

	/// <summary>
	/// Plays one bot turn as a coroutine. Game over ends it at once. A pending
	/// DisableEnemyWeaponAndRepairCard skips card play and goes straight to ApplyEnemyAbility.
	/// </summary>
	public IEnumerator AssingRandomCardsToAiship()
	{
		if(PvPBattle.GetSharedInstance().m_gameover)
		   yield break;
		if(PvPBattle.GetSharedInstance().DisableEnemyWeaponAndRepairCard > 0)
		{
			PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PvPBattle.GetSharedInstance().ApplyEnemyAbility());
			yield break;
		}
		currentcardsForAI.Clear();
		currentOfficersForAi.Clear();
		List<int> AliveEnemyShips  = new List<int>();
		List<int> AlivePlayerShips = new List<int>();
		// Fills both lists with ship indices once; later count checks see the state at the start
		// of the turn, while GetRandomALiveShip picks again on every call.
		PvPBattle.GetSharedInstance().GetAliveShips(AlivePlayerShips,AliveEnemyShips);
		switch(m_Aidiffculty)
		{
		case AiLevel.Easy :
		{
			int rand = UnityEngine.Random.Range(0,1);
			
			// With more than 2 cards in the pool, asks for totalcardsforbot cards. Otherwise asks
			// for the smaller of the pool size and totalcardsforbot, kept within 0..3. Example:
			// pool 2, total 3 gives 2. Officers are requested as 0.
			if(m_Enemycards.Count > 2)
			{
				ShuffleAICards(currentcardsForAI , currentOfficersForAi, totalcardsforbot , 0);
			}
			else
			{
				int enemycards = m_Enemycards.Count;
				
				if(totalcardsforbot > m_Enemycards.Count)
				{
					enemycards = m_Enemycards.Count;
				}
				else
				{
					enemycards = totalcardsforbot;	
				}
				
				
				enemycards = PVP_MainDriver.ClampMinvalue(enemycards, 0);
				enemycards = PVP_MainDriver.Clampvalue(enemycards,3);
				ShuffleAICards(currentcardsForAI , currentOfficersForAi, enemycards , 0);
				
			}
			
			// card part
			for(int i=0;i<currentcardsForAI.Count;++i)
			{
				if(PvPBattle.GetSharedInstance().m_gameover)
					yield break;
				int currentEnemyship = 0;
				if(AliveEnemyShips.Count >= 1)
				{
					currentEnemyship   = PvPBattle.GetSharedInstance().GetRandomALiveShip(true);
				}else
				{
					// yield break ends the whole coroutine, so ApplyEnemyAbility at the end is not
					// started on this path.
					yield break;
				}
				int currentPlayership = 0;
				
				// With no alive player ship the target index stays 0.
				if(AlivePlayerShips.Count >=1)
					currentPlayership = PvPBattle.GetSharedInstance().GetRandomALiveShip(false);
				if(currentcardsForAI[i]. cardAttacktype == CardsInfo.CardType.Attack)
				{
					if(PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].Isclocked || (PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].hitPoints <= 0 ))
					{
						continue;
					}
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].CardAssignedIncombat  = currentcardsForAI[i];
					
					
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].attackership = PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].isAttacker = true;
					
					PvPBattle.GetSharedInstance().ApplycardAbility(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship],0);
					
					// The three-second wait is taken only after a card is applied; skipped cards
					// cost no time.
					yield return new WaitForSeconds(3);
				}
				if(currentcardsForAI[i]. cardAttacktype == CardsInfo.CardType.Repair || currentcardsForAI[i].cardAttacktype == CardsInfo.CardType.Defense)
				{
					if(OfficerAbilites.GetSharedInstance().DisableDefencecards_Bots.numberofturns > 0)
					{
						continue;
					}
								
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].CardAssignedIncombat  = currentcardsForAI[i];
					
					PvPBattle.GetSharedInstance().ApplycardAbility(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship],0);
					
					yield return new WaitForSeconds(3);
				}
			}
			
				//officer part
			for(int i=0;i<currentOfficersForAi.Count;++i)
			{
				
						// Each officer goes to a random alive enemy ship with a random alive
						// player target and leaves the officer pool.
						int currentPlayership = AlivePlayerShips[UnityEngine.Random.Range(0,AlivePlayerShips.Count)];
						int currentEnemyship  = AliveEnemyShips[UnityEngine.Random.Range(0,AliveEnemyShips.Count)];
				
				
						PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
						PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].officerAssignedInCombat = currentOfficersForAi[i];
						m_EnemyOfficersCards.Remove(currentOfficersForAi[i]);
			}
			
		}
			break;
		case AiLevel.Medium :
		{
			int rand = UnityEngine.Random.Range(0,1);
			
			// Medium keeps one player target for the turn. It is chosen at random only when more
			// than one player ship is alive, and chosen again once the current one has no hit
			// points left.
			int currentPlayership = 0;
			totalcardsforbot =  PVP_MainDriver.Clampvalue(totalcardsforbot, 3);
			if(AlivePlayerShips.Count  > 1)
			{
				currentPlayership = PvPBattle.GetSharedInstance().GetRandomALiveShip(false);
			}
			
			if(m_Enemycards.Count > 2)
			{
				ShuffleAICards(currentcardsForAI , currentOfficersForAi, totalcardsforbot , 0);
			}
			else
			{
				int enemycards = m_Enemycards.Count;
				
				if(totalcardsforbot > m_Enemycards.Count)
				{
					enemycards = m_Enemycards.Count;
				}
				else
				{
					enemycards = totalcardsforbot;	
				}
				
				
				enemycards = PVP_MainDriver.ClampMinvalue(enemycards, 0);
				enemycards = PVP_MainDriver.Clampvalue(enemycards,3);
				ShuffleAICards(currentcardsForAI , currentOfficersForAi, enemycards , 0);
				
			}
			for(int i=0;i<currentcardsForAI.Count;++i)
			{
				if(PvPBattle.GetSharedInstance().m_gameover)
					yield break;
				int currentEnemyship = 0;
				if(AliveEnemyShips.Count >= 1)
				{
					currentEnemyship = PvPBattle.GetSharedInstance().GetRandomALiveShip(true);
				}else
				{
					yield break;
				}
				// Re-picks the target when its hit points have dropped to 0 or below, for example
				// after an earlier card in this turn sank it.
				if(PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].hitPoints <= 0)
				{
					currentPlayership = PvPBattle.GetSharedInstance().GetRandomALiveShip(false);
				}
				if(currentcardsForAI[i]. cardAttacktype == CardsInfo.CardType.Attack)
				{
					if(PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].Isclocked || (PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].hitPoints <= 0 ))
					{
						continue;
					}
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].CardAssignedIncombat  = currentcardsForAI[i];
					
					
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].attackership = PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].isAttacker = true;
					
					PvPBattle.GetSharedInstance().ApplycardAbility(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship],0);
					
					yield return new WaitForSeconds(3);
				}
				if(currentcardsForAI[i]. cardAttacktype == CardsInfo.CardType.Repair || currentcardsForAI[i].cardAttacktype == CardsInfo.CardType.Defense)
				{
					if(OfficerAbilites.GetSharedInstance().DisableDefencecards_Bots.numberofturns > 0)
					{
						continue;
					}
					
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].CardAssignedIncombat  = currentcardsForAI[i];
					
					PvPBattle.GetSharedInstance().ApplycardAbility(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship],0);
					
					yield return new WaitForSeconds(3);
				}
			}
			//Officer Part
			for(int i=0;i<currentOfficersForAi.Count;++i)
			{
				

				// The officer's target is the player ship last used by the card loop, or index 0
				// if no card changed it.
				int currentEnemyship  = AliveEnemyShips[UnityEngine.Random.Range(0,AliveEnemyShips.Count)];
				
				PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
				PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].officerAssignedInCombat = currentOfficersForAi[i];
				m_EnemyOfficersCards.Remove(currentOfficersForAi[i]);
			}
			
		}
			break;
		case AiLevel.Hard :
		{
			int rand = UnityEngine.Random.Range(0,1);
			
			// Hard aims every card at the ship GetWeakPlayerShip returns, asked again for each
			// card, and gives defensive cards to the enemy ship that needs them most.
			int currentPlayership = 0;
			totalcardsforbot =  PVP_MainDriver.Clampvalue(totalcardsforbot, 3);
			if(m_Enemycards.Count > 2)
			{
				ShuffleAICards(currentcardsForAI , currentOfficersForAi, totalcardsforbot , 0);
			}
			else
			{
				int enemycards = m_Enemycards.Count;
				
				if(totalcardsforbot > m_Enemycards.Count)
				{
					enemycards = m_Enemycards.Count;
				}
				else
				{
					enemycards = totalcardsforbot;	
				}
				
				
				enemycards = PVP_MainDriver.ClampMinvalue(enemycards, 0);
				enemycards = PVP_MainDriver.Clampvalue(enemycards,3);
				ShuffleAICards(currentcardsForAI , currentOfficersForAi, enemycards , 0);
				
			}
			for(int i=0;i<currentcardsForAI.Count;++i)
			{
				if(PvPBattle.GetSharedInstance().m_gameover)
					yield break;
				int currentEnemyship = 0;
				currentPlayership = PvPBattle.GetSharedInstance().GetWeakPlayerShip();
				
				if(AliveEnemyShips.Count >= 1)
				{
					currentEnemyship = PvPBattle.GetSharedInstance().GetRandomALiveShip(true);
				}else
				{
					yield break;
				}
				if(currentcardsForAI[i]. cardAttacktype == CardsInfo.CardType.Attack)
				{
					if(PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].Isclocked || (PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].hitPoints <= 0 ))
					{
						continue;
					}
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].CardAssignedIncombat  = currentcardsForAI[i];
					
					
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].attackership = PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].isAttacker = true;
					
					PvPBattle.GetSharedInstance().ApplycardAbility(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship],0);
					
					yield return new WaitForSeconds(3);
				}
				if(currentcardsForAI[i]. cardAttacktype == CardsInfo.CardType.Repair || currentcardsForAI[i].cardAttacktype == CardsInfo.CardType.Defense)
				{
					if(OfficerAbilites.GetSharedInstance().DisableDefencecards_Bots.numberofturns > 0)
					{
						continue;
					}
					
					// A card aimed at HitPoints goes to the enemy ship with the lowest hit points;
					// any other target attribute goes to the one with the lowest shield. This
					// replaces the random ship picked above.
					if(currentcardsForAI[i].targetAttribute == CardsInfo.TargetAttribute.HitPoints)
					{
						currentEnemyship  = PvPBattle.GetSharedInstance().GetShipwithlowHitpoints(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo);
					}
					else
					{
						currentEnemyship  = PvPBattle.GetSharedInstance().GetShipwithlowshield(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo);
					}
					
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
					PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].CardAssignedIncombat  = currentcardsForAI[i];
					
					PvPBattle.GetSharedInstance().ApplycardAbility(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship],0);
					
					yield return new WaitForSeconds(3);
				}
			}
			//Officer part
			for(int i=0;i<currentOfficersForAi.Count;++i)
			{
				// Officers target the player ship picked for the last card, or index 0 when there
				// were no cards.
				int currentEnemyship  = AliveEnemyShips[UnityEngine.Random.Range(0,AliveEnemyShips.Count)];
				
				PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].TargetShip = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[currentPlayership].shipObject;
				PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[currentEnemyship].officerAssignedInCombat = currentOfficersForAi[i];
				m_EnemyOfficersCards.Remove(currentOfficersForAi[i]);
			}
		}
			break;
		}
		
		// Runs after every card has been handled, even when every card was skipped; the yield
		// break exits above do not reach it.
		PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(PvPBattle.GetSharedInstance().ApplyEnemyAbility());
		
		
		AliveEnemyShips.Clear();
		AlivePlayerShips.Clear();
	}
	
	/// <summary>
	/// Shuffles both pools by random Guid ordering, then appends the first numberofcards cards and
	/// numberofofficers officers to the given lists. It does not clear them; the caller does. Drawn
	/// cards stay in m_Enemycards.
	/// </summary>
	public void ShuffleAICards(List<CardsInfo> cards,List<OfficerInfo> Officers, int numberofcards , int numberofofficers)
	{
		m_Enemycards        =  (from x in m_Enemycards        orderby System.Guid.NewGuid() select x).ToList();
		m_EnemyOfficersCards = (from x in m_EnemyOfficersCards orderby System.Guid.NewGuid() select x).ToList();
		
		// With no more officers in the pool than requested, the officer quota moves to cards.
		// Example: 1 officer requested with 1 in the pool gives one extra card and no officer.
		if(m_EnemyOfficersCards.Count <= numberofofficers)
		{
			numberofcards += numberofofficers;
			numberofofficers = 0;
		}
		
		// When the pool is not larger than the request, it is topped up from the enemy ships'
		// cards. The new cards are appended after the shuffle, so they come last in ship order.
		if(m_Enemycards.Count <= numberofcards)
		{
			GetAllEnemyShipsCards();
		}
		
		// Caps the request at the pool size. Example: 3 requested and 2 available after the top-up
		// gives 2.
		if(m_Enemycards.Count <= numberofcards)
		{
			numberofcards = m_Enemycards.Count;
		}
		
		for(int i=0;i<numberofcards;++i)
		{
			cards.Add(m_Enemycards[i]);
		}
		
		for(int i=0;i<numberofofficers;++i)
		{
			Officers.Add(m_EnemyOfficersCards[i]);
		}
		
	}
	
	/// <summary>
	/// Adds every non-null card attached to any enemy ship that the pool does not already contain.
	/// In the tutorial, each added card's BaseDamage, secondaryDamage and Percentange are set to 10
	/// on the card object itself. The tutorial then also disables the player's battle cards and
	/// shows its arrow.
	/// </summary>
	public void GetAllEnemyShipsCards()
	{
		for(int i=0;i<PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo.Count;++i)
		{
			for(int j=0;j<PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[i].associatedCard.Count;++j)
			{
				if(!m_Enemycards.Contains(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[i].associatedCard[j]) && PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[i].associatedCard[j] != null)
				{
					if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
					{
						PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[i].associatedCard[j].BaseDamage = 10;
						PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[i].associatedCard[j].secondaryDamage = 10;
						PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[i].associatedCard[j].Percentange = 10;
					}
					m_Enemycards.Add(PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[i].associatedCard[j]);

				}
			}
		}
		
		if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			PVP_UIController.GetSharedInstance().EnableCardsInBattle(false);
			PVPTutorialController.GetSharedInstance().EnableCardPointedByArrow();
		}
	}

	public void Destroy()
	{
		
	}
	
	void CreateAutoFleetSetupPopUps(string _title , string _description)
	{
		// Saves the back button's current first handler into Backevent before the popup is shown,
		// then wires both the OK button and the back button to DestroyPopUp.
		if(UIController.GetSharedInstance().m_ptrdeviceBackbutton.GetComponent<UIButton>().onClick.Count > 0)
		{
			PVP_MainDriver.GetSharedInstance().Backevent = UIController.GetSharedInstance().m_ptrdeviceBackbutton.GetComponent<UIButton>().onClick[0];
		}		
		EventDelegate myEvent = new EventDelegate(PVP_MainDriver.GetSharedInstance().DestroyPopUp);
		PVP_MainDriver.GetSharedInstance().CreatePopUp("PopupType1" ,_title ,string.Empty,_description,string.Empty,"OK" , myEvent);
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(myEvent);
	}
	
	/// <summary>
	/// Fills the player's deck automatically. It builds the list of owned ships, restricted by
	/// battle group in challenge mode, and removes sunk ships from the deck. It then runs
	/// AssignShips twice and warns when no ship was added.
	/// </summary>
	public void InstantDeckSetup()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization,1,false,1,0);
		//Analytics
		Hashtable analyticsData = new Hashtable();
		analyticsData.Add("Username",DownloadContentManager.getInstance().getSKUserID());
		analyticsData.Add("Current_level",HUDdisplay.g_icurrentLevel);
		analyticsData.Add("Guildname",SessionManager.SharedInstance().GetCurrentGuild() + 1);
		analyticsData.Add("RankPoints",SessionManager.SharedInstance().GetRank());
		
		
		List<ShipsInfo> ShipsInGame = new List<ShipsInfo>();
		if(PVP_MainDriver.ChallengeMode)
		{
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Challenge_AutoFleetSetup", analyticsData);
			// The loop bound is inclusive, so a RecommendedBattlegroup of 2 allows ships of guild
			// numbers 0, 1 and 2.
			for(int i = 0; i <= ChallengeManger.GetSharedInstance().selectedchallenge.RecommendedBattlegroup; i++)
			{
				ShipsInGame.AddRange(ShipSelection.m_AllShips.Where(j=>j.GuildNumber == i).ToList());
			}	

			if(ShipsInGame.Count <= 0)
			{
				string title = "Alert";
				string description = "This event only allows ships of a certain battle group or lower. Please buy ships belonging to the appropriate battle groups.";
				CreateAutoFleetSetupPopUps(title , description);
				return;
			}
		}
		else
		{
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Skirmish_AutoFleetSetup", analyticsData);
			ShipsInGame.AddRange(ShipSelection.m_AllShips);
		}
		if(ShipsInGame.Count <= 0)
		{
			string title = "No ship Left";
			string description = "There are no ships available in your fleet!";
			CreateAutoFleetSetupPopUps(title , description);
			return;
		}
		
		List<ShipsInfo> ShiphitpointTozero = new List<ShipsInfo>();
		// Iterates over a copy because RemoveSelectedShip changes
		// DeckCreationMenuAction.m_ShipsList while the loop runs.
		ShiphitpointTozero.AddRange(DeckCreationMenuAction.m_ShipsList);
		
		for(int k=0;k<ShiphitpointTozero.Count;++k)
		{
			if(ShiphitpointTozero[k].hitPoints <= 0)
			{
				DeckCreationMenuAction.CurrentSelectedShip = ShiphitpointTozero[k];
				DeckCreationMenuAction.RemoveSelectedShip(false , true);
			}
		}
		
		// A deck of 5 ships counts as full, matching the 5-ship cap in AssignShips.
		if(DeckCreationMenuAction.m_ShipsList.Count == 5)
		{
			string title = "Deck Full";
			string description = "Your deck is ready.";
			CreateAutoFleetSetupPopUps(title , description);
			return;
		}
		assignships = DeckCreationMenuAction.m_ShipsList.Count;
		// Assign ShipsInverse Sequence
		ShipsInGame.Sort((x , y) =>y.hitPoints.CompareTo(x.hitPoints));
		AssignShips(ShipsInGame);
		
		//Assigning those ships with cards rest
		
		ShipsInGame.Sort((x , y) =>y.selectedcards.Count.CompareTo(x.selectedcards.Count));
		AssignShips(ShipsInGame);
		

		
		int totalshipscountafterassing = DeckCreationMenuAction.m_ShipsList.Count;
		
		// True when the deck did not grow, for example when every owned ship lacks a usable attack
		// card.
		if(totalshipscountafterassing <= assignships)
		{
			string title = "Alert";
			string description = "You don't have enough ships/cards to fill all the slots. Please purchase additional ships/cards to get a full fleet.";
			CreateAutoFleetSetupPopUps(title , description);
		}
		

		DeckCreationMenuAction.UpdateDeckShipDetails();
	}
	
	/// <summary>
	/// Removes sunk and in-repair ships from the list it is given, which changes the caller's list
	/// too, so the second call starts already filtered. It places up to 5 ships, adds cards and
	/// officers in repeated passes, then drops ships without an attack card.
	/// </summary>
	void AssignShips(List<ShipsInfo> _ships)
	{
		List<CardsInfo> attackCards = PVP_MainDriver.GetSharedInstance().m_cardSelection.PurchasedCards.Where(j=>j.cardAttacktype == CardsInfo.CardType.Attack).ToList();
		List<CardsInfo> repairCards = PVP_MainDriver.GetSharedInstance().m_cardSelection.PurchasedCards.Where(j=>j.cardAttacktype == CardsInfo.CardType.Repair).ToList();
		
		List<ShipsInfo> toremove = new List<ShipsInfo>();
		List<ShipsInfo> torepair = new List<ShipsInfo>();
		for(int i=0;i<_ships.Count;++i)
		{
			if(_ships[i].hitPoints <= 0)
			{
				toremove.Add(_ships[i]);
			}
			if(_ships[i].inRepair)
			{
				torepair.Add(_ships[i]);
			}
		}
		
		for(int i=0;i<toremove.Count;++i)
		{
			if(_ships.Contains(toremove[i]))
			{
				_ships.Remove(toremove[i]);
			}
		}
		
		for(int i=0;i<torepair.Count;++i)
		{
			if(_ships.Contains(torepair[i]))
			{
				_ships.Remove(torepair[i]);
			}
		}
		
		if(_ships.Count <= 0)
		{
			string title = "No ships available to select.";
			string description = "- Please purchase some Ships[or] \n- Some ships need to be repaired to set up fleet [or] \n- Ships are damaged or under repair.";
			CreateAutoFleetSetupPopUps(title , description);
			return;
		}
		// Highest card level first, so each ship is offered the strongest card that AddCardtoship
		// will accept.
		attackCards.Sort((x , y) =>y.cardLevel.CompareTo(x.cardLevel));
		repairCards.Sort((x , y) =>y.cardLevel.CompareTo(x.cardLevel));
		
		// At most 5 ships are offered: the smaller of 5 and the number of usable ships.
		int selectedNoofShips =5;
		if(_ships.Count <= selectedNoofShips)
		{
			selectedNoofShips = _ships.Count;
		}
		
		
		for(int i=0;i<selectedNoofShips;++i)
		{
			for(int j = 0;j <DeckCreationMenuAction.ShipsSlots.Count;++j)
			{
				// SetSelectedShip is called once for each slot that is empty at that moment; which
				// slot ends up holding the ship is decided inside SetSelectedShip.
				if(DeckCreationMenuAction.ShipsSlots[j].m_shipInSlot == null)
				{
					DeckCreationMenuAction.SetSelectedShip(_ships[i] , false , true);
				}
			}
		}
		
		// Eleven passes (0 to 10). In each pass every filled slot gets at most one attack card and
		// one repair card, the first that AddCardtoship accepts. It also gets free officers while
		// it has open officer slots.
		for(int i = 0 ; i <= 10 ; i++)
		{
			for(int shipnumber = 0 ;shipnumber < DeckCreationMenuAction.ShipsSlots.Count;++shipnumber)
			{
				for(int index = 0 ;index < attackCards.Count ; ++index)
				{
					if(DeckCreationMenuAction.ShipsSlots[shipnumber].m_shipInSlot != null)
					{
						bool cardAdded = PVP_MainDriver.GetSharedInstance().m_cardSelection.AddCardtoship(attackCards[index] , DeckCreationMenuAction.ShipsSlots[shipnumber].m_shipInSlot);
						if(cardAdded)
						{
							break;
						}
					}
				}
				
				for(int index = 0 ;index < repairCards.Count ; ++index)
				{
					
					if(DeckCreationMenuAction.ShipsSlots[shipnumber].m_shipInSlot != null)
					{
						bool cardAdded = PVP_MainDriver.GetSharedInstance().m_cardSelection.AddCardtoship(repairCards[index] , DeckCreationMenuAction.ShipsSlots[shipnumber].m_shipInSlot);
						if(cardAdded)
						{
							break;
						}
					}
				}
				
				// Only officers whose assignedShip is null are offered, and a ship takes them
				// until assignedOfficers reaches MaxOfficersSlotSize.
				for(int index = 0 ;index < OfficerSelection.m_allOfficers.Count ; ++index)
				{
					if(OfficerSelection.m_allOfficers[index].assignedShip == null && DeckCreationMenuAction.ShipsSlots[shipnumber].m_shipInSlot != null)
					{
						if(DeckCreationMenuAction.ShipsSlots[shipnumber].m_shipInSlot.assignedOfficers.Count < DeckCreationMenuAction.ShipsSlots[shipnumber].m_shipInSlot.MaxOfficersSlotSize)
						{
							DeckCreationMenuAction.ShipsSlots[shipnumber].m_shipInSlot.AssignOfficer(OfficerSelection.m_allOfficers[index] , true);
						}
					}
				}
				
			}
		}
		// Works on a copy because RemoveSelectedShip changes m_ShipsList. A ship with no cards, or
		// with cards but no Attack card, is taken back out of the deck.
		List<ShipsInfo> toCheck = new List<ShipsInfo>();
		toCheck.AddRange(DeckCreationMenuAction.m_ShipsList);
		for(int i=0;i < toCheck.Count; ++i)
		{
			ShipsInfo _thisShip = toCheck[i];
			if(_thisShip.selectedcards.Count <= 0)
			{
				DeckCreationMenuAction.CurrentSelectedShip = _thisShip;
				DeckCreationMenuAction.RemoveSelectedShip(false , true);
			}
			else
			{
				int attackcount = 0;
				for(int j = 0 ; j < _thisShip.selectedcards.Count; ++j)
				{
					CardsInfo _card = _thisShip.selectedcards[j];
					if(_card.cardAttacktype == CardsInfo.CardType.Attack)
					{
						attackcount++;
					}
				}
				if(attackcount == 0)
				{
					DeckCreationMenuAction.CurrentSelectedShip = _thisShip;
					DeckCreationMenuAction.RemoveSelectedShip(false , true);
				}
			}
		}
		
	}
}
