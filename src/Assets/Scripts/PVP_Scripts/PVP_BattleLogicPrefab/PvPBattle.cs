using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PvPBattle : IEventListener
{ 
	//function for ships creation
	public void ShipsForBattleCreation(List<ShipsInfo>shipsSelected,bool isEnemy, int shipsMaxCount ) //call many times
    {
		int xPositionShipsBehind = 3800; //constant 
		int xShipsPosition = 2000; //constant 
		Vector3 vTempScale = new Vector3(5,5,0); //constant 
		int shipCountMiniShips = 0; //ticker
		int shipCount = 0; //ticker
		// Picks the first slot of this group size's block in
		// PlayerShipsPositions/EnemyShipsPositions. Each block is one slot bigger than the last
		// (1→0, 2→1, 3→3, 4→6, 5→10), so 3 ships use slots 3, 4 and 5. Any other count leaves it
		// at 0.
		switch (shipsSelected.Count) {
			case 1:
				shipCount = 0;
				break;
			case 2:
				shipCount = 1;
				break;
		   case 3:
				shipCount = 3;
				break;
		  case 4:
				shipCount = 6;
				break;
		  case 5:
				shipCount = 10;
				break;
		
		}
		if(!isEnemy) //if not enemy that means its player
		{
			xPositionShipsBehind = -3850; //constant
			xShipsPosition = -2000; //constant
			vTempScale = new Vector3(5,5,0); //constant
		}
		// Played once per call, not once per ship.
		PVP_SoundManger.GetsharedInstance().PlayAudioClip("Ship warp in");
		//call for each ship in the group. shipsMaxCount=5 max is for normal so for each ship incoming call this per call function
		for(int shipCounter = 0; shipCounter < shipsMaxCount;shipCounter++)
		{	
			GameObject objShipCloak = new GameObject(); //empty game object. create final object using this
			
			if(shipCounter < shipsSelected.Count)//see if the ships are there
			{
				GameObject objShipImage = new GameObject(); //empty object. ship image render is here
				objShipImage.AddComponent<SpriteRenderer>();
				objShipImage.name = shipsSelected[shipCounter].code;
				objShipCloak.name = shipsSelected[shipCounter].code;
				//creating sprite and loading corresponding to ship id
				string strSpriteID = shipsSelected[shipCounter].code;
				if(!string.IsNullOrEmpty(shipsSelected[shipCounter].imageLinkCode))
			    {
					strSpriteID = shipsSelected[shipCounter].imageLinkCode; //get id 
				}
				//*****this code loads ship image !!
				objShipImage.GetComponent<SpriteRenderer>().sprite = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT,strSpriteID + "_1", 0);
			   	
				//****this is for when the ships are going in the screen
				//make the ship image and empty object as child of bg image
				objShipCloak.transform.parent = m_battle.transform;
				objShipImage.transform.parent = objShipCloak.transform;
				
				objShipImage.GetComponent<SpriteRenderer>().sortingOrder = 1; //rendering
				objShipCloak.transform.localScale = vTempScale;
				objShipImage.transform.localScale = Vector3.one * 1.5f; //multiple by because to collider
				
				float fWidthTexture = objShipImage.GetComponent<SpriteRenderer>().sprite.texture.width; //calculate the size of the obj
				float fHeightTexture = objShipImage.GetComponent<SpriteRenderer>().sprite.texture.height;
				
				objShipCloak.AddComponent<BoxCollider>();
				// The collider is sized from the texture's pixel size in the cloak's local space.
				// For example, a 200x100 texture gives 260x150. The enemy sprite is swapped to
				// "_3" later, but this size comes from the "_1" texture.
				objShipCloak.GetComponent<BoxCollider>().size = new Vector3(fWidthTexture * 1.3f, fHeightTexture * 1.5f,0);//add box collider acc to the ship image obj siz
				//****create the ship *************ENDs 
				
			
				//***Create hp bar for each ship
				GameObject hpbar = (GameObject)Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/HealthBar"));
				hpbar.name = "HealthBar";
				hpbar.transform.parent = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform; //create hp bar under gui
				NGUITools.SetLayer(hpbar, 13); //change layer to below environment for UI to collider
				// This is only a temporary anchor 85 units above the ship.
				// NGUIMath.OverlayPosition reads it further down, and then it is destroyed.
				GameObject objTemp1 = new GameObject(); //empty game obejct to feed to anchor position
				objTemp1.transform.parent = objShipCloak.transform;
				objTemp1.transform.localScale = Vector3.one;
				objTemp1.transform.localPosition = new Vector3(0,85,0);
				// calculate hp bar pos relative to the ship
					
				GameObject eTemp = (GameObject)Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/Text"));
				eTemp.transform.parent = objShipCloak.transform;
				eTemp.name = "Bonus";
				eTemp.transform.localScale = new Vector3(10,10,0); /* visible stuff */
				eTemp.transform.localPosition = new Vector3(140,40,1);
				eTemp.SetActive(false); //disable bonus
				// hp bar created ---
			
				//make the attack effect
				GameObject m_attck = (GameObject)Object.Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/attack"));
				m_attck.name = "Attack";
				m_attck.transform.parent = objShipCloak.transform;
				m_attck.GetComponent<Renderer>().sortingLayerName = "UI";
				m_attck.transform.localPosition = new Vector3(150,50,0);
				m_attck.transform.localScale = Vector3.one;
				m_attck.GetComponent<Renderer>().enabled = false; //rendering
				objShipCloak.layer = LayerMask.NameToLayer("BattleShips");
			
			// The first five slots fly in to the layout slots. Any further ships go into a single
			// column counted by shipCountMiniShips.
			if(shipCounter < 5) //logic for first round of cards
			{
				if(!isEnemy) //player side
				{
					// The player ship starts 1200 units left of and below its slot and flies in.
					// The enemy ship starts 1200 units right of and above its slot.
					objShipCloak.transform.localPosition = new Vector3(PlayerShipsPositions[shipCount].x - 1200.0f, PlayerShipsPositions[shipCount].y - 1200.0f, 0);
					movetowards moveObj = objShipCloak.AddComponent<movetowards>();
					moveObj.target = PlayerShipsPositions[shipCount]; //movetowards script to take it to positionPlayerShipsPositions
					moveObj.speed = 2500;
					GameObject ethrust = new GameObject();
					ethrust.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(MainDriver.GetSharedInstance().PVPResourcePath + "Images/ship-trail");
					ethrust.transform.parent = objShipImage.transform;
					ethrust.transform.localPosition = new Vector3(-187,-90,0);
					ethrust.transform.localScale = new Vector3(1.5f, 1.31f, 0);
					FadeInFadeout fadestuff = ethrust.AddComponent<FadeInFadeout>();
					fadestuff.fadespeed = 0.8f;
					fadestuff.fadeamount = 0.6f;
					// The trail is destroyed after 0.8 s, the same as its fade speed.
					Object.Destroy(ethrust, 0.8f);
					//hp hud is transposed and given the angle according to map
					hpbar.transform.localPosition = new Vector3(78.0f, -82.5f, 0);
					hpbar.transform.eulerAngles = new Vector3(0, 0, 26);
				}
				else
				{
					objShipCloak.transform.localPosition = new Vector3(EnemyShipsPositions[shipCount].x + 1200.0f, EnemyShipsPositions[shipCount].y + 1200.0f, 0);
					movetowards moveObj = objShipCloak.AddComponent<movetowards>();
					moveObj.target = EnemyShipsPositions[shipCount];
					moveObj.speed = 1500;
					GameObject ethrust  = new GameObject();
					ethrust.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(MainDriver.GetSharedInstance().PVPResourcePath + "Images/ship-trail");
					ethrust.transform.parent = objShipImage.transform;
					ethrust.transform.localPosition = new Vector3(127,56,0);
					ethrust.transform.localScale = new Vector3(1.5f,1.31f,0);
					FadeInFadeout fadestuff = ethrust.AddComponent<FadeInFadeout>();
					fadestuff.fadespeed = 0.8f;
					fadestuff.fadeamount = 0.6f;
					Object.Destroy(ethrust, 0.8f);
					
					Transform bonus = objShipCloak.transform.FindChild("Bonus").transform;
					bonus.localScale = new Vector3(-bonus.localScale.x, bonus.localScale.y, bonus.localScale.z);
					
					//for enemy face thrust in REVERSE
					objShipImage.GetComponent<SpriteRenderer>().sprite = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT,strSpriteID + "_3", 0);
				}
				// Moves to the next slot of the same block.
				shipCount++; //player or enemy is done
			}
			else //round of cards are done
			{
				if(!isEnemy) //player
				{
					// Column y is -950 per ship from 1750, so 1750, 800, -150 and so on. The
					// player ship starts at x -7200 and slides to xShipsPosition. The enemy ship
					// is placed directly.
					objShipCloak.transform.localPosition = new Vector3(-7200,(-950*shipCountMiniShips + 1750),0);
					movetowards moveObj = objShipCloak.AddComponent<movetowards>();
					moveObj.target = new Vector3(xShipsPosition, -950 * shipCountMiniShips + 1750, 0);
					moveObj.speed = 2000;
					GameObject ethrust = new GameObject();
					ethrust.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(MainDriver.GetSharedInstance().PVPResourcePath + "Images/ship-trail");
					ethrust.transform.parent = objShipCloak.transform;
					ethrust.transform.localPosition = new Vector3(-250, 0,0);
					ethrust.transform.localScale = new Vector3(2, 1.4f, 0);
					Object.Destroy(ethrust, 1.3f);
				}
				else //enemy 
				{
					objShipCloak.transform.localPosition = new Vector3(xShipsPosition, (-950*shipCountMiniShips + 1750), 0);
					Transform bonus = objShipCloak.transform.FindChild("Bonus").transform;
					bonus.localScale = new Vector3(-bonus.localScale.x, bonus.localScale.y, bonus.localScale.z);
				}
				shipCountMiniShips++;
			}
			// Runs while hpbar is still under the GUI root, so the ship anchor is mapped into UI
			// space before hpbar is reparented.
			NGUIMath.OverlayPosition(hpbar.transform, objTemp1.transform);
			Object.Destroy(objTemp1);
			
			if(!isEnemy) //player side
			{
				hpbar.transform.parent = objShipCloak.transform;
				// With the cloak at scale 5, the bar ends up at 0.0004 × 5 = 0.002 relative to
				// m_battle.
				hpbar.transform.localScale = new Vector3(0.0004f, 0.0004f, 0.0004f);
				// The list is indexed by shipCounter right after this Add. That works only if
				// m_pszPlayerShipsInfo held exactly shipCounter entries before, which means it
				// must be empty when the call starts. The same holds for m_pszEnemyShipsInfo.
				m_pszPlayerShipsInfo.Add(new ShipsInfo(shipsSelected[shipCounter])); //add to Player list
				hpbar.GetComponent<Fixuiposition>().offset = new Vector3(58.4f, -109.3f, 0);
				hpbar.transform.localPosition = new Vector3(78.0f, -115.5f, 0);
				hpbar.transform.eulerAngles = new Vector3(0, 0, 26);
				
				hpbar.transform.FindChild("Level").GetComponent<UILabel>().text = shipsSelected[shipCounter].GuildNumber.ToString();//set guild number
				m_pszPlayerShipsInfo[shipCounter].shipObject = objShipCloak; //ship reference is set to play
				m_pszPlayerShipsInfo[shipCounter].uniqueID = shipsSelected[shipCounter].uniqueID; //set the id
				
				m_pszShipsArray.Add(objShipCloak); //adding to the battle array. used to play these ships
				
				//make the ships bobble
				var eFloat = objShipCloak.transform.FindChild(objShipCloak.name).gameObject.AddComponent<TweenPosition>();
				eFloat.from = new Vector3(0,0,0);
				eFloat.to = new Vector3(0, Random.Range(-10,-20),0);
				eFloat.style = UITweener.Style.PingPong;
				eFloat.duration = Random.Range(1.0f, 2.0f);
				eFloat.worldSpace = false;
				

				UpdateHitPoints(m_pszPlayerShipsInfo[shipCounter]); //set the hp bar
				UpdateSheildhud(m_pszPlayerShipsInfo[shipCounter]); //set the shield bar
				// Player cards come from selectedcards, not associatedCard.
				m_pszPlayerShipsInfo[shipCounter].associatedCard.Clear(); 	
				//if the ships are above zero hp
				if(m_pszPlayerShipsInfo[shipCounter].hitPoints > 0)
				{
					for(int selectedcardCounter = 0 ; selectedcardCounter < m_pszPlayerShipsInfo[shipCounter].selectedcards.Count ; selectedcardCounter ++)
					{
						// currentship is set before either bonus call.
						m_pszPlayerShipsInfo[shipCounter].selectedcards[selectedcardCounter].currentship = m_pszPlayerShipsInfo[shipCounter];
						m_pszPlayerShipsInfo[shipCounter].selectedcards[selectedcardCounter].ApplyOfficersBonus();
						m_pszPlayerShipsInfo[shipCounter].selectedcards[selectedcardCounter].AddShipBonus(m_pszPlayerShipsInfo[shipCounter]); //info reference goes to player
						Abilitycards.Add(m_pszPlayerShipsInfo[shipCounter].selectedcards[selectedcardCounter]);
					}
				}
				
				//if the officer is above 0
				for(int officercounter = 0; officercounter < m_pszPlayerShipsInfo[shipCounter].assignedOfficers.Count; officercounter++)
				{
					// Every officer goes into AllOfficersCards. Only rare officers also get an
					// officer card.
					if(m_pszPlayerShipsInfo[shipCounter].assignedOfficers[officercounter].classification == EOfficerClassification.rare) // if its rare we have a list that maps cards to officers for UI
					{
						CreateOfficerCard(m_pszPlayerShipsInfo[shipCounter].assignedOfficers[officercounter]);
					}
					AllOfficersCards.Add(m_pszPlayerShipsInfo[shipCounter].assignedOfficers[officercounter]);
				}
				
			}
			else // enemy side
			{
				hpbar.transform.parent = objShipCloak.transform;
				hpbar.transform.localScale = new Vector3(0.0004f, 0.0004f, 0.0004f);
				Fixuiposition pref = hpbar.GetComponent<Fixuiposition>();
				pref.offset = new Vector3(58.4f, -109.3f, 0);
				hpbar.transform.localPosition = new Vector3(72.6f, -99.8f, 0);
				hpbar.transform.eulerAngles = new Vector3(0, 0, 26);
				
				if(shipsSelected[shipCounter] != null)
				{
					m_pszEnemyShipsInfo.Add(new ShipsInfo(shipsSelected[shipCounter])); // add to enemy list
				}
				
				m_pszEnemyShipsInfo[shipCounter].shipObject = objShipCloak; // add game object
				// A GuildNumber of 0 or below shows the selected challenge's recommended
				// battlegroup instead.
				if(shipsSelected[shipCounter].GuildNumber>0)
					hpbar.transform.FindChild("Level").GetComponent<UILabel>().text = shipsSelected[shipCounter].GuildNumber.ToString();
				else
					hpbar.transform.FindChild("Level").GetComponent<UILabel>().text = ChallengeManger.GetSharedInstance().selectedchallenge.RecommendedBattlegroup.ToString();
				
				// Created on demand so it exists before GetAllEnemyShipsCards runs at the end of
				// this call.
				if(AISelectMenuAction.GetSharedInstance().m_EnemyOfficersCards == null)
				{
					AISelectMenuAction.GetSharedInstance().m_EnemyOfficersCards = new List<OfficerInfo>();
				}
				
				m_pszEnemyShipsArray.Add(objShipCloak); //battle array

				var eFloat = objShipCloak.transform.FindChild(objShipCloak.name).gameObject.AddComponent<TweenPosition>();
				eFloat.from = new Vector3(0,0,0);
				eFloat.to = new Vector3(0, Random.Range(-10,-20),0);
				eFloat.style = UITweener.Style.PingPong;
				eFloat.duration = Random.Range(1.0f, 2.0f);
				eFloat.worldSpace = false;
				
				// The tutorial forces 10/10 HP and shield. This happens before the HP check and
				// the HUD update, so both see these values.
				if(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
				{
					m_pszEnemyShipsInfo[shipCounter].maxHitPoints = 10;
					m_pszEnemyShipsInfo[shipCounter].hitPoints = 10;
					m_pszEnemyShipsInfo[shipCounter].maxShieldValue = 10;
					m_pszEnemyShipsInfo[shipCounter].shieldValue = 10;
				}
				// Enemy cards are assigned only to a live ship with no assigned officers.
				if(m_pszEnemyShipsInfo[shipCounter].hitPoints > 0 && m_pszEnemyShipsInfo[shipCounter].assignedOfficers.Count < 1)
				{
					for(int cardcounter = 0 ; cardcounter < m_pszEnemyShipsInfo[shipCounter].associatedCard.Count ; cardcounter ++)
					{
						m_pszEnemyShipsInfo[shipCounter].AssignCard(m_pszEnemyShipsInfo[shipCounter].associatedCard[cardcounter],false);
						m_pszEnemyShipsInfo[shipCounter].associatedCard[cardcounter].ApplyOfficersBonus();
						m_pszEnemyShipsInfo[shipCounter].associatedCard[cardcounter].AddShipBonus(m_pszEnemyShipsInfo[shipCounter]);
						//assigns and apply cards with the ship
					}
				}
				
				UpdateHitPoints(m_pszEnemyShipsInfo[shipCounter]);
				UpdateSheildhud(m_pszEnemyShipsInfo[shipCounter]);
			}
			}
			else //if there are no ships
			{
				// The placeholder still sits on the BattleShips layer and has a ShipsInfo entry,
				// but its sprite is disabled so nothing is drawn.
				objShipCloak.AddComponent<SpriteRenderer>();
				objShipCloak.name = "EmptyShip";
				objShipCloak.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(MainDriver.GetSharedInstance().PVPResourcePath + "Images/EmptyShip");
				objShipCloak.transform.parent = m_battle.transform;
				objShipCloak.GetComponent<SpriteRenderer>().sortingOrder = 1;
				objShipCloak.transform.localScale = vTempScale * 1.5f;

				float fWidthTexture = objShipCloak.GetComponent<SpriteRenderer>().sprite.texture.width;
				float fHeightTexture = objShipCloak.GetComponent<SpriteRenderer>().sprite.texture.height;
				
				objShipCloak.GetComponent<SpriteRenderer>().enabled = false;
				objShipCloak.layer = LayerMask.NameToLayer("BattleShips");

                if(shipCounter < 5) //create empty object very similar to second part for ships
				{
					// Uses shipCounter directly instead of the layout slots. For example, slot 0
					// is at y 2270 and slot 4 is at -1530.
					objShipCloak.transform.localPosition = new Vector3(xPositionShipsBehind,(-950*shipCounter + 2270),0);
				}
				else
				{
					// Shares shipCountMiniShips with real extra ships, so placeholders and ships
					// stack in one column. The base y is 1790 here versus 1750.
					objShipCloak.transform.localPosition = new Vector3(xShipsPosition,(-950*shipCountMiniShips + 1790),0);
					shipCountMiniShips++;
				}
				if(!isEnemy)
				{
					m_pszPlayerShipsInfo.Add(new ShipsInfo(null,true)); //add the info as null. no need
					m_pszPlayerShipsInfo[shipCounter].shipObject = objShipCloak;
					m_pszShipsArray.Add(objShipCloak);
				}
				else
				{
					m_pszEnemyShipsInfo.Add(new ShipsInfo(null, true));
					// Enemy placeholders start at full HP and shield.
					m_pszEnemyShipsInfo[shipCounter].hitPoints = m_pszEnemyShipsInfo[shipCounter].maxHitPoints;
					m_pszEnemyShipsInfo[shipCounter].shieldValue = m_pszEnemyShipsInfo[shipCounter].maxShieldValue;
					m_pszEnemyShipsInfo[shipCounter].shipObject = objShipCloak;
					m_pszEnemyShipsArray.Add(objShipCloak);
				}
			}
		}
		// side unspecific part
		//the cards are created again in intervals for the player side
		if(!isEnemy)
		{
			// Battle cards are built and shuffled only on the player's call.
			CreateBattlecards();
            PVP_MainDriver.GetSharedInstance().StartExternalCoroutine(ShuffleCards(true, 0));
        }
		//create battle scroll logs
		battlelog.text=string.Empty;
		battlelog.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		if(BattleWithAi)
		{
			AISelectMenuAction.GetSharedInstance().GetAllEnemyShipsCards();
		}
        ShuffleCardsTimer = null; //reset the shuffle card timer
        //move the clip panel to its own layer
        Transform transform = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Player/Clip").transform;
		PVP_MainDriver.SetLayer(transform, "ClipPanel");
		// << binds tighter than |, so the main camera renders only the Default and NGUI layers.
		// ClipPanel, set just above, is left out.
		UIController.camera_main.cullingMask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("NGUI");
		PVP_BattleLogs.GetSharedInstance().RegisterEvents(); //register battle log
    }
		
	
	
	private void ShowShipInfo(ShipsInfo ship) //shows the ship stats
	{
		shipInfoScreen.SetActive(true);
		shipInfoScreen.transform.FindChild("ShipName").GetComponent<UILabel>().text = ship.label;
		shipInfoScreen.transform.FindChild("HitPoints/Label").GetComponent<UILabel>().text = ship.hitPoints.ToString();
		shipInfoScreen.transform.FindChild("Shield/Label").GetComponent<UILabel>().text = ship.shieldValue.ToString();
		shipInfoScreen.transform.FindChild("PassiveHealth/Label").GetComponent<UILabel>().text = ship.PassiveHealth.ToString();
		shipInfoScreen.transform.FindChild("PassiveAttack/Label").GetComponent<UILabel>().text = ship.PassiveAttack.ToString();
	}
	
	/// <summary>
	/// Keep this list the same as UnRegisterEvents. Otherwise a listener stays registered after
	/// teardown.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener (EventId.EVENT_TOUCH_START, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_TOUCH_MOVING, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_TOUCH_END, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_OFFICER_DRAG_BEGIN, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_OFFICER_DRAG_END, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_FIRST, this);
	}
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_TOUCH_START, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_TOUCH_MOVING, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_TOUCH_END, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_OFFICER_DRAG_BEGIN, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_OFFICER_DRAG_END, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_FIRST, this);
		
	}

    
	/// <summary>
	/// Hides the card and, when its parent has a "Name" child, that label as well.
	/// </summary>
	void MoveCardToCenter(GameObject card) //disabling the image in card
	{
		card.SetActive(false);
		if(card.transform.parent.FindChild("Name") != null)
		{
			card.transform.parent.FindChild("Name").gameObject.SetActive(false);
		}
	}
	public void ResetCard() //when the cards are reset to normal state
	{
        // During the tutorial the selected card and the info panel are left as they are.
        if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
        {
            return;
        }
        if (m_CurrentSelectedCard != null)
		{
			m_CurrentSelectedCard.SetActive(true);
			cardInfo.SetActive(false);
			m_CurrentSelectedCard.transform.parent.FindChild("Name").gameObject.SetActive(true);
			if(m_OfficerCards.ContainsKey(m_CurrentSelectedCard))
			{
				m_CurrentSelectedCard.transform.parent.GetComponent<UITexture>().color = new Color(255,255,255,255);
			}
			m_CurrentSelectedCard = null;
		}
		// Runs even when no card was selected.
		cardInfo.SetActive(false);
	}

    /// <summary>
    /// Unpauses the battle when the active card panel is empty. Otherwise it unpauses only while
    /// enemy card turns remain, using up one turn each time.
    /// </summary>
    IEnumerator Checkforcards() // checking the number of cards left in the active panel
    {
        // Unity removes destroyed children only at the end of the frame. The delay keeps
        // childCount from counting cards that were destroyed just before.
        yield return new WaitForSeconds(0.2f); // wait briefly before checking the cards
        if (m_CardsPanelActivePanel.transform.childCount <= 0)
        {
            PVP_MainDriver.GetSharedInstance().PausePvPBattle(false);
            yield break;
        }

        if (numberofcardsforenemy > 0)
        {
            PVP_MainDriver.GetSharedInstance().PausePvPBattle(false);
            numberofcardsforenemy--;
        }
    }
}
