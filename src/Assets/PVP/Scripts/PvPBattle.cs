/*
 * Ends a PvP battle and shows each attack's damage on screen for the PvPBattle class.
 * Checkforgameover runs from ResetTurnDetails when more than two cards remain. It checks both
 * fleets' hit points and starts ShowVictoryScreenAfterDelay, which calls ShowVictoryScreen. That
 * method saves ships, updates rank and win or loss counters, wires the result screen's buttons,
 * logs analytics and sets m_gameover so later calls do nothing. The attack methods store the
 * attacker and defender in the shared m_AttackShip and m_DefenseShip fields and pass
 * ComputeDamage's Hashtable to ProcessCombat. ProcessCombat spawns floating damage text, and that
 * step reads m_DefenseShip to decide whether the shield-destroyed effect may play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class PvPBattle : IEventListener
{
	public void ShowVictoryScreen(string text, string message, bool disconnetnetwork = true, bool win = false, bool returnToMainGame = false)
	{
		if(m_gameover)
			return;

		OfficerAbilites.GetSharedInstance().Gamecompleted();
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("Alert").GetComponent<UILabel>().text = string.Empty;
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.Hide);
		TurnTimer = null;
		OpponentTimer = null;
		
		RemoveAllOpponentCards();
		shipdetails = null;

		Transform victoryScreen = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("VictoryScreen");
		victoryScreen.FindChild("Result").GetComponent<UILabel>().text = text;
		// The coroutine waits 0.5 seconds before it shows the panel and disconnects, so the rest
		// of this method, including ClearShipdata, runs first.
		PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(ShowvictoryScreen());
		
		// Clears the Accept button's listeners before either branch adds its own delegate, so
		// handlers from an earlier result screen do not stack up.
		if(!m_gameover)
			victoryScreen.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<UIButton>().onClick.Clear();
		
		// Saves each non-empty ship before the officer and passive bonuses are removed further
		// down and before ClearShipdata runs.
		for(int i = 0 ; i < m_pszPlayerShipsInfo.Count; i++)
		{
			if(!m_pszPlayerShipsInfo[i].isEmptyShip)
				SessionManager.SharedInstance().SaveShipInformation(m_pszPlayerShipsInfo[i]);
		}
		PowerhourPVP.GetSharedInstance().Battleended(win);
		if(win)
		{
			if(!m_gameover)
			{
				SessionManager.SharedInstance().BattleWin(1);
				
				// The rewards panel starts hidden on a win; the Accept button is wired to
				// ShowRewards below.
				victoryScreen.transform.FindChild("Anchor - Left/Rewards").gameObject.SetActive(false);
				PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_Victory");
				victoryScreen.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel>().text = message;
				victoryScreen.transform.FindChild("Anchor - Left/Rewards/Badges/Resource_Sprite").gameObject.SetActive(false);
				EventDelegate continueDelegate = new EventDelegate(PVP_MainDriver.GetSharedInstance().ShowRewards);
				EventDelegate shareVictoryDelegate = new EventDelegate(PVP_MainDriver.GetSharedInstance().OnClickShareVictory);
				
				// On a win the Reject button becomes a Share button; its old listeners are cleared
				// so only the share handler remains.
				victoryScreen.transform.FindChild("Anchor - Right/btn_Reject/Text_Share").GetComponent<UILabel>().text = "SHARE";
				UIButton rejectBtn = victoryScreen.transform.FindChild("Anchor - Right/btn_Reject").GetComponent<UIButton>();
				rejectBtn.onClick.Clear();
				rejectBtn.onClick.Add(shareVictoryDelegate);
				victoryScreen.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<UIButton>().onClick.Add(continueDelegate);
				
				// Realuser is "1" when BattleWithAi is true and "0" otherwise; this mapping
				// repeats in the other two analytics blocks.
				Hashtable hashTable = new Hashtable();
				hashTable.Add("Rankpoints", PVP_MainDriver.GetSharedInstance().CurrentRank.ToString());
				hashTable.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
				hashTable.Add("Guildname", MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label);
				hashTable.Add("Username", PVP_MainDriver.GetSharedInstance().Profile_Manger.GetProfileName());
				hashTable.Add("Deckname", PVP_MainDriver.GetSharedInstance().DeckName);
				string RealUser = "0";
				if(PvPBattle.GetSharedInstance().BattleWithAi)
					RealUser = "1";
				else
					RealUser = "0";
				hashTable.Add("Realuser",RealUser);
				hashTable.Add("Total_Battle_Win", SessionManager.m_Instance.GetBattleWinCount().ToString());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Battles_Success", hashTable);
				UIController.GetSharedInstance().AddDeviceBackbuttondelegate(null);
				
				if(PVP_MainDriver.ChallengeMode)
					ChallengeManger.GetSharedInstance().Challengewon();
				
				// The reward save runs through MainDriver's coroutine runner, while the
				// result-screen coroutine uses PVP_MainDriver's.
				MainDriver.GetSharedInstance().StartExternalCoroutine(SaveBattleRewards());

				// In challenge mode, if the selected system has more PvP decks than completed
				// tasks, the label reads "OK"; for example 3 decks with 1 completed gives "OK",
				// and 3 with 3 gives "REWARDS".
				if(PVP_MainDriver.ChallengeMode && ChallengeManger.GetSharedInstance().selectedsystem.PVPDecks.Count > SessionManager.SharedInstance().Getcompletedtasklist(ChallengeManger.GetSharedInstance().selectedchallenge.ID, ChallengeManger.GetSharedInstance().selectedsystem.code))
					victoryScreen.transform.FindChild("Anchor - Right/btn_Accept/Text_Accept").GetComponent<UILabel>().text = "OK";
				else
					victoryScreen.transform.FindChild("Anchor - Right/btn_Accept/Text_Accept").GetComponent<UILabel>().text = "REWARDS";
			}
		}
		else
		{
			if(!m_gameover)
			{
				// Rank points are deducted only outside challenge mode, and the loss is capped at
				// the current rank. For example, rank 5 with a guild ranklost of 8 gives Ranklost
				// 5, rank 0 and a label of "-5".
				int Ranklost = 0;
				if(!PVP_MainDriver.ChallengeMode)
				{
					MyRank = SessionManager.SharedInstance().GetRank();
					Ranklost = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].ranklost;
					if(Ranklost > MyRank)
					{
						Ranklost = MyRank;
					}
					MyRank -= Ranklost;
					MyRank = PVP_MainDriver.ClampMinvalue(MyRank, 0);
					SessionManager.SharedInstance().SetRank(MyRank);
				}
				// The rewards panel shows only when points were actually lost; in challenge mode
				// Ranklost stays 0, so it is hidden.
				if(Ranklost <= 0)
					victoryScreen.transform.FindChild("Anchor - Left/Rewards").gameObject.SetActive(false);
				else
					victoryScreen.transform.FindChild("Anchor - Left/Rewards").gameObject.SetActive(true);

				PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Misc_Defeat");
				victoryScreen.transform.FindChild("Anchor - Center/DraggablePanel/Text_Log").GetComponent<UILabel>().text = message;
				victoryScreen.transform.FindChild("Anchor - Left/Rewards/Badges/Text_Resource").GetComponent<UILabel>().text = "0";
				victoryScreen.transform.FindChild("Anchor - Left/Rewards/RankPoints/Text_Resource").GetComponent<UILabel>().text = "-"+Ranklost;
				victoryScreen.transform.FindChild("Anchor - Left/Rewards").GetComponent<UILabel>().text = string.Empty;
				EventDelegate exitDelegate = new EventDelegate(PVP_MainDriver.GetSharedInstance().ExitGame);
				// When returnToMainGame is set, Accept calls Challengeclosed by method name
				// instead of ExitGame; Checkforgameover always passes false.
				if(returnToMainGame)
					exitDelegate = new EventDelegate(PVP_MainDriver.GetSharedInstance(), "Challengeclosed");
				
				victoryScreen.transform.FindChild("Anchor - Right/btn_Accept/Text_Accept").GetComponent<UILabel>().text = "EXIT";
				// Share text is emptied and Reject's listeners are cleared, so on a defeat Reject
				// does nothing.
				victoryScreen.transform.FindChild("Anchor - Right/btn_Reject/Text_Share").GetComponent<UILabel>().text = string.Empty;
				
				victoryScreen.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<UIButton>().onClick.Add(exitDelegate);
				victoryScreen.transform.FindChild("Anchor - Right/btn_Reject").GetComponent<UIButton>().onClick.Clear();
				SessionManager.SharedInstance().BattleLost(1);
				
				
				Hashtable hashTable = new Hashtable();
				hashTable.Add("Rankpoints", PVP_MainDriver.GetSharedInstance().CurrentRank.ToString());
				hashTable.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
				hashTable.Add("Guildname", MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label);
				hashTable.Add("Username", PVP_MainDriver.GetSharedInstance().Profile_Manger.GetProfileName());
				hashTable.Add("Deckname", PVP_MainDriver.GetSharedInstance().DeckName);
				string RealUser = "0";
				if(PvPBattle.GetSharedInstance().BattleWithAi)
					RealUser = "1";
				else
					RealUser = "0";
				hashTable.Add("Realuser",RealUser);
				hashTable.Add("Total_Battle_Lost",SessionManager.m_Instance.GetBattleLostCount().ToString());
				Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Battles_lost", hashTable);
				// The device back button is bound to the same exit delegate as Accept, while the
				// win branch clears it with null.
				UIController.GetSharedInstance().AddDeviceBackbuttondelegate(exitDelegate);
				if(PVP_MainDriver.ChallengeMode)
					ChallengeManger.GetSharedInstance().LivesManger.Decreaselifes();
			}
		}
		
		// Shared cleanup for both outcomes, run once per battle.
		if(!m_gameover)
		{
			if(PVP_MainDriver.ChallengeMode)
				ChallengeManger.GetSharedInstance().BattleEnded();

			// RemovePassiveBonus sits inside the card loop, so it runs once per selected card:
			// three times for a ship with three cards and never for a ship with none.
			for(int i = 0; i < m_pszPlayerShipsInfo.Count; i++)
			{
				for(int j = 0; j < m_pszPlayerShipsInfo[i].selectedcards.Count; j++)
				{
					m_pszPlayerShipsInfo[i].selectedcards[j].RemoveOfficersBonus();
					m_pszPlayerShipsInfo[i].RemovePassiveBonus();
				}
			}
			
			Hashtable hashTable = new Hashtable();
			hashTable.Add("Rankpoints", PVP_MainDriver.GetSharedInstance().CurrentRank.ToString());
			hashTable.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
			hashTable.Add("Guildname", MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label);
			hashTable.Add("Username", PVP_MainDriver.GetSharedInstance().Profile_Manger.GetProfileName());
			hashTable.Add("Deckname", PVP_MainDriver.GetSharedInstance().DeckName);
			string RealUser = "0";
			if(PvPBattle.GetSharedInstance().BattleWithAi)
				RealUser = "1";
			else
				RealUser = "0";
			hashTable.Add("Realuser",RealUser);
			// Total_Battle is read and logged before AddBattleCount(1) is called.
			hashTable.Add("Total_Battle",SessionManager.m_Instance.GetTotalBattle().ToString());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Number_of_Battles", hashTable);
			SessionManager.SharedInstance().AddBattleCount(1);
			PVP_MainDriver.GetSharedInstance().ResetBattle();
		}
		
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.Hide);
		// From here on this method, ShowVictoryScreenAfterDelay and the guard above treat the
		// battle as finished.
		m_gameover = true;
        NumberofShuffles = 0;
		Cards_Ability.CardsAbility.GetSharedInstance().Destory();
		PVP_MainDriver.GetSharedInstance().UpdateUserDetails();
		ClearShipdata();
		
		if(PVP_MainDriver.ChallengeMode)
			ChallengeManger.GetSharedInstance().Updateallchallenges();
	}


	/// <summary>
	/// Waits half a second, then activates the result panel, releases the PvP card and combat
	/// bundles (outside challenge mode) and tears down networking.
	/// </summary>
	IEnumerator ShowvictoryScreen()
	{
		yield return new WaitForSeconds(0.5f);
	
		m_FleetShield = null;
		Transform victoryScreen = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("VictoryScreen");
		victoryScreen.gameObject.SetActive(true);
		
		if(!PVP_MainDriver.ChallengeMode)
		{
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, true);
			BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT, true);
		}
		
		// Buffered RPCs for the opponent are removed only in a human-versus-human match, before
		// the disconnect below.
		if(!BattleWithAi)
		{
			Network.RemoveRPCs(m_OpponentPlayer);
			BattleWithAi = false;
		}
		
		Network.Disconnect();
		MasterServer.UnregisterHost();
		Destroy(m_FleetShield);
		
		// If the tutorial was running, it is stopped and the colliders and main-game state are
		// restored before the battle object is destroyed.
		if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			PVPTutorialController.GetSharedInstance().StopPVPTutorial();
			PVP_MainDriver.GetSharedInstance().EnableColliders();
			MainDriver.GetSharedInstance().OnClickNo();
		}

		// The battle object is destroyed last, after networking and tutorial cleanup.
		Destroy(m_battle);
	}
	
	
	/// <summary>
	/// Returns early when the ship has no scene object, so data-only ships are skipped.
	/// </summary>
	public void UpdateSheildhud(ShipsInfo _ship)
	{
		if(_ship.shipObject == null)
			return;

		// Fill is the fraction of shield left, for example 30 / 120 = 0.25. A maxShieldValue of 0
		// gives infinity or NaN under float division rather than an exception.
		float perc = (float)_ship.shieldValue / (float)_ship.maxShieldValue;
		_ship.shipObject.transform.FindChild("HealthBar/Shield").GetComponent<UISprite>().fillAmount = perc;
		
		_ship.shipObject.transform.FindChild("HealthBar/Shield_n").GetComponent<UILabel>().text = _ship.shieldValue.ToString();
	}
	
	/// <summary>
	/// Ship GameObjects and ShipsInfo lists are parallel by index, and IndexOf maps each object
	/// back to its info entry. Visible, alive, uncloaked ships are tinted white if their hit points
	/// are above 0 and gray otherwise.
	/// </summary>
	void Checkforgameover()
	{
		bool isWin = true;
		bool isLose = true;
		m_pszShipsArray.ForEach(delegate (GameObject obj)
		{
			int index = m_pszShipsArray.IndexOf(obj);
			if(m_pszPlayerShipsInfo[index].isEmptyShip == false && m_pszPlayerShipsInfo[index].isAlive && m_pszPlayerShipsInfo[index].Isclocked == false)
				obj.transform.FindChild(obj.name).GetComponent<SpriteRenderer>().color = m_pszPlayerShipsInfo[index].hitPoints > 0  || m_pszPlayerShipsInfo[index].isEmptyShip? Color.white : Color.gray;
			// isLose stays true only if every player slot, empty ones included, has 0 or fewer hit
			// points.
			if(m_pszPlayerShipsInfo[index].hitPoints > 0)
				isLose = false;
		});
		
		m_pszEnemyShipsArray.ForEach(delegate (GameObject obj)
		{
			int index = m_pszEnemyShipsArray.IndexOf(obj);
			if((m_pszEnemyShipsInfo[index].isEmptyShip == false) && (m_pszEnemyShipsInfo[index].isAlive == true) && m_pszEnemyShipsInfo[index].Isclocked == false)
			{
				obj.transform.FindChild(obj.name).GetComponent<SpriteRenderer>().color = m_pszEnemyShipsInfo[index].hitPoints > 0 || m_pszEnemyShipsInfo[index].isEmptyShip ? Color.white : Color.gray;
			}
			// isWin likewise needs every enemy slot at 0 or fewer hit points.
			if(m_pszEnemyShipsInfo[index].hitPoints > 0)
				isWin = false;	
		});

		// The win is checked first, so if both fleets reach zero in the same check the result is
		// VICTORY.
		if(isWin)
		{
			string Message = MasterValuesController.GetSharedInstance().GetPvPVictoryMessageFromMasterValues();

			// Both branches start the same delayed victory; the tutorial branch also removes the
			// tutorial arrow popup first.
			if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning()) 
			{
				PVPTutorialController.GetSharedInstance().DestroyTutorialArrowPopUp();
				MainDriver.GetSharedInstance().StartExternalCoroutine(ShowVictoryScreenAfterDelay("VICTORY!", Message, true, true));
			}
			else
				MainDriver.GetSharedInstance().StartExternalCoroutine(ShowVictoryScreenAfterDelay("VICTORY!", Message, true, true));
		}
	
		else if(isLose)
		{
			string Message = MasterValuesController.GetSharedInstance().GetPvPDefeatMessageFromMasterValues();
			// Defeat passes iswin false, which sends ShowVictoryScreen into its rank-loss branch.
			MainDriver.GetSharedInstance().StartExternalCoroutine(ShowVictoryScreenAfterDelay("DEFEAT!", Message, true, false));
		}
	}

	/// <summary>
	/// MyTurn is cleared at once even when the game is already over. After two seconds,
	/// ShowVictoryScreen runs its own m_gameover guard in case another path finished the battle
	/// during the wait.
	/// </summary>
	public IEnumerator ShowVictoryScreenAfterDelay(string status, string Messgae, bool Disconnet, bool iswin)
	{
		MyTurn = false;
		if(!m_gameover)
		{
			yield return new WaitForSeconds(2f);
			ShowVictoryScreen(status, Messgae, Disconnet, iswin, false);
		}
	}

	public void ResetTurnDetails()
	{
        // Resets per-turn state: no ship in process, and no officer assigned in combat on either
        // side.
        m_CurrentShipsInProcess = -1;
        m_pszPlayerShipsInfo.ForEach(delegate (ShipsInfo obj)
		{
			obj.officerAssignedInCombat = null;
		});
		
		m_pszEnemyShipsInfo.ForEach(delegate (ShipsInfo obj)
		{
			obj.officerAssignedInCombat = null;
		});
		
		// With two or fewer cards left, the hand is refilled instead; the game-over check and the
		// shuffle below are not reached on this path.
		if(m_Cards.Count <= 2 )
		{
			PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(CreateNewCards());
		}
		else
		{
			Checkforgameover();
            if (MyTurn)
                PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(ShuffleCards(true));
		}
	}
	
	/// <summary>
	/// Acts only on the local player's turn. The short waits space out card creation and the
	/// following shuffle, which runs only when shuffle is true.
	/// </summary>
	IEnumerator CreateNewCards(bool shuffle = true)
	{
		if(MyTurn)
		{
			yield return new WaitForSeconds(0.05f);
			CreateBattlecards();
			if(shuffle == true)
			{
				yield return new WaitForSeconds(0.1f);
                PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(ShuffleCards(true));
			}
		}
	}

	/// <summary>
	/// In a human match, the card code, both indices (as strings) and the officer bonus are sent by
	/// RPC before the damage is computed. The computed damage is written back through the ref
	/// parameter for the caller.
	/// </summary>
	public void StartAttack(ref Hashtable damage, int Playerindex, int EnemyIndex, bool sendcarddetails = true)
	{
		if(!BattleWithAi && sendcarddetails)
			PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendCardDetails",m_OpponentPlayer, 
			                                                      m_pszPlayerShipsInfo[Playerindex].CardAssignedIncombat.code,
			                                                      Playerindex.ToString(),EnemyIndex.ToString(),
			                                                      m_pszPlayerShipsInfo[Playerindex].CardAssignedIncombat.OfficersBonus.ToString());
		
		m_AttackShip = m_pszPlayerShipsInfo[Playerindex].shipObject;
		m_DefenseShip = m_pszEnemyShipsInfo[EnemyIndex].shipObject;

        m_pszPlayerShipsInfo[Playerindex].TargetShip = m_DefenseShip;

        damage = ComputeDamage(m_pszPlayerShipsInfo[Playerindex], m_pszEnemyShipsInfo[EnemyIndex]);
        ProcessCombat(damage);
	}

    /// <summary>
    /// Invokes each non-null secondary ability on the shared CardsAbility instance with the ship as
    /// the only argument; a ship without a card in combat is skipped.
    /// </summary>
    public void AddSecoundaryCardAbilty(ShipsInfo _ship)
    {
        if (_ship.CardAssignedIncombat == null)
            return;
        for(int i = 0; i <_ship.CardAssignedIncombat.secondaryAbilityProperty.Count;i++ )
        {
            if(_ship.CardAssignedIncombat.secondaryAbilityProperty[i] != null)
            {
                Cards_Ability.CardsAbility cards = Cards_Ability.CardsAbility.GetSharedInstance();
                _ship.CardAssignedIncombat.secondaryAbilityProperty[i].CallGenericMethod(cards, new object[] { _ship });
            }
        }
    }

	public void CheckSecoundaryAbilityAndApply(ShipsInfo _ship)
	{
		if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
			return;
		
		// Random.Range with ints returns 0 to 99, so a probability of 25 matches 26 values (26%)
		// and a probability of 0 still matches 1%.
		if(Random.Range(0, 100) <= _ship.CardAssignedIncombat.secondaryAbilitityProbability)
		{
			AddSecoundaryCardAbilty( _ship);
			if(!BattleWithAi)
			{
				int Playerindex = m_pszPlayerShipsInfo.IndexOf(_ship);
				// The target index is looked up in the enemy ship array, so IndexOf returns -1 if
				// TargetShip is not an enemy ship.
				PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("AddSecoundaryCardAbilty_Opponent",m_OpponentPlayer, 
				                                                      Playerindex, m_pszEnemyShipsArray.IndexOf(_ship.TargetShip),
				                                                      true, _ship.CardAssignedIncombat.code);
			}
		}
	}

	/// <summary>
	/// Mirror of StartAttack for the opponent's attack. Here Playerindex indexes the enemy list and
	/// EnemyIndex indexes the player list. A supplied card becomes the enemy ship's combat card and
	/// is removed from the AI's enemy cards.
	/// </summary>
	public void StartAttackOnclient(ref Hashtable damage, int Playerindex, int EnemyIndex, CardsInfo _card = null)
	{
		if(_card != null)
		{
			m_pszEnemyShipsInfo[Playerindex].CardAssignedIncombat = _card;
			AISelectMenuAction.GetSharedInstance().RemoveEnemycard(_card);
		}
		// The returned timer is stored in m_CurrentProcessTimer, lasting attackprocesstime.
		m_CurrentProcessTimer = TimerController.SharedInstance().AddTimer(attackprocesstime, Const.NOTIFICATION_TYPE.NONE);
		m_AttackShip = m_pszEnemyShipsInfo[Playerindex].shipObject;
		m_DefenseShip = m_pszPlayerShipsInfo[EnemyIndex].shipObject;

        m_pszEnemyShipsInfo[Playerindex].TargetShip = m_DefenseShip;

        damage = ComputeDamage(m_pszEnemyShipsInfo[Playerindex], m_pszPlayerShipsInfo[EnemyIndex]);
        ProcessCombat(damage);
		
		// Against the AI, the bot shows a phaser message for beam cards and a torpedo message
		// otherwise, for 2.5 seconds.
		if(BattleWithAi)
		{
			if(m_pszEnemyShipsInfo[Playerindex].CardAssignedIncombat.IsBeam == true)
				PVP_MainDriver.GetSharedInstance()
					.StartExternalCoroutine(m_botBehaviour.ShowMessage(Message_Category.FirePhaser,2.5f));
			else
				PVP_MainDriver.GetSharedInstance()
					.StartExternalCoroutine(m_botBehaviour.ShowMessage(Message_Category.FireTorpedo,2.5f));
		}
	}

    /// <summary>
    /// The attacker is passed directly; isEnemy selects which list EnemyIndex indexes (true means
    /// the enemy list). The process timer is fixed at one second.
    /// </summary>
    public void StartAttackwithcodes(ref Hashtable damage, ShipsInfo _ship, int EnemyIndex, bool isEnemy)
    {
        m_CurrentProcessTimer = TimerController.SharedInstance().AddTimer(1f, Const.NOTIFICATION_TYPE.NONE);
        m_AttackShip = _ship.shipObject;

        if (isEnemy)
        {
            m_DefenseShip = m_pszEnemyShipsInfo[EnemyIndex].shipObject;
            _ship.TargetShip = m_DefenseShip;
            damage = ComputeDamage(_ship, m_pszEnemyShipsInfo[EnemyIndex]);
        }
        else
        {
            m_DefenseShip = m_pszPlayerShipsInfo[EnemyIndex].shipObject;
            _ship.TargetShip = m_DefenseShip;
            damage = ComputeDamage(_ship, m_pszPlayerShipsInfo[EnemyIndex]);
        }
        ProcessCombat(damage);
    }
	
	/// <summary>
	/// A null damage table does nothing. The two shield flags are reset here because
	/// CreateDamageText may set m_CanPlayShieldDestroyed for this hit.
	/// </summary>
	public void ProcessCombat(Hashtable _damage = null)
	{
        Hashtable damage = _damage;
        if (damage == null)
            return;
        m_CanPlayShieldDestroyed = false;
        m_ShieldDestroyedPlayed = false;
        // A Multiphaser hit shows damage on every non-empty ship on the defender's side. Only on
        // the enemy side are the hit points and shield HUD also refreshed here.
        if (damage.ContainsKey("FireAnimation") && damage["FireAnimation"].ToString() == "Multiphaser")
        {
            if (m_pszShipsArray.Contains(m_DefenseShip))
            {
                m_pszShipsArray.ForEach(delegate(GameObject obj)
                {
                    int index = m_pszShipsArray.IndexOf(obj);
                    if (!m_pszPlayerShipsInfo[index].isEmptyShip)
                        CreateDamageText(damage, false, obj.transform);
                });
            }
            else
            {
                m_pszEnemyShipsArray.ForEach(delegate(GameObject obj)
                {
                    int index = m_pszEnemyShipsArray.IndexOf(obj);
                    if (!m_pszEnemyShipsInfo[index].isEmptyShip)
                    {
                        CreateDamageText(damage, true, obj.transform);
                        UpdateHitPoints(m_pszEnemyShipsInfo[index]);
                        UpdateSheildhud(m_pszEnemyShipsInfo[index]);
                    }
                });
            }
        }
        else
        {
            // A single-target hit shows text over m_DefenseShip on whichever side contains it; if
            // neither list holds it, nothing is shown.
            if (m_pszShipsArray.Contains(m_DefenseShip))
                CreateDamageText(damage, false, m_DefenseShip.transform);
            if (m_pszEnemyShipsArray.Contains(m_DefenseShip))
                CreateDamageText(damage, true, m_DefenseShip.transform);
        }
	}
	
	public void CreateDamageText(Hashtable damage, bool isEnemy, Transform parent)
	{
		// A Shield or HP entry of 0 suppresses all text, even if the other value is non-zero; for
		// example {Shield:0, HP:12} shows nothing. int.Parse throws on a non-numeric value.
		if(damage.ContainsKey("Shield") && int.Parse(damage["Shield"].ToString()) == 0)
			return;
		if(damage.ContainsKey("HP") && int.Parse(damage["HP"].ToString()) == 0)
			return;
		
		GameObject Text = (GameObject)Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Text"));
		Text.name = "Loss";
		Text.transform.parent = parent;
		Text.GetComponent<Renderer>().sortingLayerName = "UI";
		float defaultHeight = 0;
		string damageText = string.Empty;
		if(damage.ContainsKey("Shield"))
		{
			damageText += "-" + damage["Shield"].ToString();
            // The shield-destroyed flag reads the shield of m_DefenseShip, not of parent, so in a
            // Multiphaser hit every text checks the same ship.
            if ((!isEnemy && m_pszPlayerShipsInfo[m_pszShipsArray.IndexOf(m_DefenseShip)].shieldValue <= 0) ||
                (isEnemy && m_pszEnemyShipsInfo[m_pszEnemyShipsArray.IndexOf(m_DefenseShip)].shieldValue <= 0))
                m_CanPlayShieldDestroyed = true;
			Text.GetComponent<TextMesh>().color = new Color32(0,200,255,255);
		}
		// HP-only damage is shown in green and raised 40 units above the base position.
		if(damage.ContainsKey("HP") && !damage.ContainsKey("Shield"))
		{
			damageText += "-" + damage["HP"].ToString();
			Text.GetComponent<TextMesh>().color = new Color32(100,255,25,255);			
			defaultHeight += 40;
		}
		// When both Shield and HP are present, HP gets its own green text raised 80 units, above
		// the cyan shield text at the base position.
		if(damage.ContainsKey("HP") && damage.ContainsKey("Shield"))
		{
			GameObject HPText = (GameObject)Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Text"));
			HPText.name = "Loss";
			HPText.transform.parent = parent;
			HPText.GetComponent<Renderer>().sortingLayerName = "UI";
			HPText.GetComponent<TextMesh>().text = "-" + damage["HP"].ToString();
			HPText.GetComponent<TextMesh>().color = new Color32(100,255,25,255);
			HPText.transform.localScale = new Vector3(10, 10, 10);
			float defaultHeight2 = 80;
			if(!isEnemy)
				HPText.transform.localPosition = new Vector3(232,-52 + defaultHeight2,0);
			else
				HPText.transform.localPosition = new Vector3(-129,-172 + defaultHeight2,0);
			Destroy(HPText,3);
		}
		
		Text.GetComponent<TextMesh>().text = damageText;
		
		// Player ships use a base of (232, -52) and enemy ships (-129, -172); for example HP-only
		// damage on an enemy ends at (-129, -132).
		if(!isEnemy)
		{
			Text.transform.localPosition = new Vector3(232,-52 + defaultHeight,0);
		}
		else
		{
			Text.transform.localPosition = new Vector3(-129,-172 + defaultHeight,0);
		}
		Text.transform.localScale = new Vector3(10, 10, 10);
		// Each text object is destroyed after three seconds.
		Destroy(Text,3);
	}
	
	/// <summary>
	/// Chooses the animation and sound by flag, and allrepair takes precedence over isSheild. The
	/// glow is parented under the ship's child named after its code and is destroyed after 2.8
	/// seconds.
	/// </summary>
	public void AddGlowEffectToShip(ShipsInfo _ship, Color glowcolor, bool isSheild = false, bool allrepair = false)
	{
		GameObject glowObj = new GameObject("Glow");
		SpriteRenderer renderer  = glowObj.AddComponent<SpriteRenderer>();
		renderer.sortingOrder = 1;
		if(allrepair)
		{
			glowObj.AddComponent<Animator>().runtimeAnimatorController = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath+ "Animation/sheild-hitpoint-repair") as RuntimeAnimatorController;
			PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Repair_DeflectorPulse");
		}
		else if(isSheild)
		{
			glowObj.AddComponent<Animator>().runtimeAnimatorController = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath+ "Animation/shieldrepair") as RuntimeAnimatorController;
			PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Repair_DeflectorPulse");
		}
		else
		{
			glowObj.AddComponent<Animator>().runtimeAnimatorController = Resources.Load(MainDriver.GetSharedInstance().PVPResourcePath + "Animation/hit-point-repair") as RuntimeAnimatorController;
			PVP_MainDriver.GetSharedInstance().m_pvpsoundmanger.PlayAudioClip("Repair_BravoSixManeuver");
		}
		glowObj.transform.parent = _ship.shipObject.transform.FindChild(_ship.code).transform;
		glowObj.transform.localPosition = Vector3.zero;
		glowObj.transform.localScale = Vector3.one;
		Destroy(glowObj,2.8f);
		// During the tutorial, the card the arrow points to is enabled again half a second later
		// via EnableCrad.
		if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			MainDriver.GetSharedInstance().StartExternalCoroutine(EnableCrad());
		}
	}
	
	IEnumerator EnableCrad()
	{
		yield return new WaitForSeconds(0.5f);
		PVPTutorialController.GetSharedInstance().EnableCardPointedByArrow();
	}
}
