/*
 * Handles the opponent's cards in a PvP battle: applying an opponent card to an enemy ship,
 * swapping active card lists over Unity network RPCs, and showing and clearing the opponent card
 * panel. SendCardDetails packs the names of the local active cards into one string, and
 * ReadOpponnetcardDetails builds a dimmed backdrop plus one panel entry per code through
 * ShowCardDetails or ShowOfficerDetails. RemoveAllOpponentCards takes that display down again.
 */
using UnityEngine;

using System.Collections;
public partial class PvPBattle : IEventListener
{
    /// <summary>
    /// Assigns the card to the attacking enemy ship, applies officer and ship bonuses, and points
    /// that ship at the defending player ship. The card type then decides the outcome: Repair and
    /// Defense cards restore the attacker's own stats, and Attack cards start a timed attack on the
    /// client.
    /// </summary>
    public void ReadCardDetails(CardsInfo card,int AttackerIndex,int DefenceIndex)
    {
        m_Instance.m_pszEnemyShipsInfo[AttackerIndex].CardAssignedIncombat = card;
        card.ApplyOfficersBonus();
        card.AddShipBonus(m_Instance.m_pszEnemyShipsInfo[AttackerIndex]);
        m_pszEnemyShipsInfo[AttackerIndex].TargetShip = m_pszShipsArray[DefenceIndex];
        if (card.cardAttacktype == CardsInfo.CardType.Repair || card.cardAttacktype == CardsInfo.CardType.Defense)
        {
            if (card.targetAttribute == CardsInfo.TargetAttribute.HitPoints)
            {
                m_Instance.RestoreHitPoints(m_Instance.m_pszEnemyShipsInfo[AttackerIndex], null);
            }
            else
            {
                m_Instance.RestoreShields(m_Instance.m_pszEnemyShipsInfo[AttackerIndex], null);
                m_Instance.UpdateSheildhud(m_Instance.m_pszEnemyShipsInfo[AttackerIndex]);
            }
            // A card targeting All is not HitPoints, so the else branch above has already restored
            // shields and refreshed the shield HUD before this combined restore runs.
            if (card.targetAttribute == CardsInfo.TargetAttribute.All)
            {
                m_Instance.RestorHitpointsAndSheld(m_Instance.m_pszEnemyShipsInfo[AttackerIndex], null);
            }
            
        }
        
        if (card.cardAttacktype == CardsInfo.CardType.Attack)
        {

            Hashtable BattleLogData = null;
            // The process timer is stored on the shared instance, and the card is tied to its
            // ship, before StartAttackOnclient receives both indexes and a null log table by
            // reference.
            m_Instance.m_CurrentProcessTimer = TimerController.SharedInstance().AddTimer(attackprocesstime, Const.NOTIFICATION_TYPE.NONE, null);
            card.currentship = m_Instance.m_pszEnemyShipsInfo[AttackerIndex];
            m_Instance.m_pszEnemyShipsInfo[AttackerIndex].CardAssignedIncombat = card;
            m_Instance.StartAttackOnclient(ref BattleLogData, AttackerIndex, DefenceIndex, null);

        }
    }
	public void GetOpponetCardsDetails()
	{
		// The RPC goes only to m_OpponentPlayer and carries no arguments.
		PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("GetCardDetailsFromOpponent",m_OpponentPlayer);
	}
    public void SendCardDetails()
    {
        // Every child name is followed by a comma, so panel children A and B give "A,B," with a
        // trailing comma.
        string str = string.Empty;
        foreach (Transform T in m_CardsPanelActivePanel.transform)
        {
            str = str + T.name+",";
        }
        PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("ReadOpponnetcardDetails", m_OpponentPlayer,str);
        
    }
    public void ReadOpponnetcardDetails(string[] Cards)
    {
        GameObject DefaultCardPnale = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("UIGrid2").gameObject;
        
        // A dimming backdrop named BG_1, placed at x 3500 with a very large scale;
        // RemoveAllOpponentCards finds it by that name to destroy it.
        GameObject BG = new GameObject();
        BG.name = "BG_1";
        BG.transform.localScale = Vector3.one * 25073;
        BG.transform.position = new Vector3(3500, 0, 0);
        SpriteRenderer Spren = BG.AddComponent<SpriteRenderer>();
        Spren.sprite = Resources.Load<Sprite>(MainDriver.GetSharedInstance().PVPResourcePath + "Images/emptycard");
        Spren.color = new Color32(66, 61, 61, 232);
        Spren.sortingOrder = 1;
        for (int i = 0; i < Cards.Length; i++)
        {
            
            // Each code is first looked up with the card prefix; a null table means it is not a
            // card, and it is then read as an officer with the other prefix.
            Hashtable CardTable = HashTableRetrieval.GetHashTableFromStringCode("oc132-" + Cards[i]);
			if (CardTable != null)
			{
            
                CardsInfo Card = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-" + Cards[i]));
			    
				Debug.Log(Card.label);
			    ShowCardDetails(Card);
			}
			else
			{
				OfficerInfo Officer = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode("oc110-" + Cards[i]));
				ShowOfficerDetails(Officer);
			}
        }
        
    }
    public void ShowCardDetails(CardsInfo Card)
    {
	    GameObject opponentCardDetails = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("OpponnetCardDetails").gameObject;
	    GameObject DeafultCard = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("CardsInfo").gameObject;
	    DeafultCard.SetActive(true);
	    // The template is switched on only while it is cloned, so the copy starts active and the
	    // template goes back to hidden.
	    GameObject card = Instantiate(DeafultCard) as GameObject;
	    DeafultCard.SetActive(false);
	    // Moves the whole opponent panel so it shares a parent with the battle screen panel.
	    opponentCardDetails.transform.parent = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.parent;
	    card.transform.parent = opponentCardDetails.transform;
	    card.transform.FindChild ("Name").GetComponent<UILabel> ().text = Card.label;
        CardsSelection.SetLargeCardColor(card, Card);
	    PVP_MainDriver.GetSharedInstance().m_cardSelection.SetCardanimation(card.transform.FindChild("attack").gameObject,Card);
	    card.transform.FindChild ("attack").gameObject.SetActive (true);
	    card.transform.FindChild ("Sheild").gameObject.SetActive (false);
	    card.transform.FindChild ("Hitponits").gameObject.SetActive (false);
	    card.transform.FindChild ("officers").gameObject.SetActive (false);
	    card.transform.FindChild ("Info").GetComponent<UILabel> ().text = Card.Description;
	    card.transform.localScale = Vector3.one;
	    // Tells the NGUI table to lay out its children again, including the new entry.
	    opponentCardDetails.GetComponent<UITable> ().repositionNow = true;
    }
    public void ShowOfficerDetails(OfficerInfo Card)
    {
	    GameObject opponentCardDetails = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("OpponnetCardDetails").gameObject;
	    GameObject DeafultCard = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("CardsInfo").gameObject;
	    DeafultCard.SetActive(true);
	    GameObject card = Instantiate(DeafultCard) as GameObject;
	    DeafultCard.SetActive(false);
	    card.transform.parent = opponentCardDetails.transform;
	    card.transform.FindChild ("Name").GetComponent<UILabel> ().text = Card.label;
	    card.GetComponent<UITexture>().mainTexture = Resources.Load<Texture>(MainDriver.GetSharedInstance().PVPResourcePath + "images/temp/purple_off");
	    card.transform.FindChild ("attack").gameObject.SetActive (false);
	    card.transform.FindChild ("Sheild").gameObject.SetActive (false);
	    card.transform.FindChild ("Hitponits").gameObject.SetActive (false);
	    card.transform.FindChild ("SheildHitpoints").gameObject.SetActive (false);
	    // Uses an animator controller named after the officer's trimmed code when Resources has
	    // one, otherwise the shared officers controller.
	    if(Resources.Load (MainDriver.GetSharedInstance().PVPResourcePath+"Animation/"+Card.code.Trim()) as RuntimeAnimatorController!= null)
		card.transform.FindChild ("officers").GetComponent<Animator> ().runtimeAnimatorController = Resources.Load (MainDriver.GetSharedInstance().PVPResourcePath+"Animation/"+Card.code.Trim()) as RuntimeAnimatorController;
	    else
		card.transform.FindChild ("officers").GetComponent<Animator> ().runtimeAnimatorController = Resources.Load (MainDriver.GetSharedInstance().PVPResourcePath+"Animation/officers") as RuntimeAnimatorController;

	    card.transform.FindChild ("officers").gameObject.SetActive (true);
	    card.transform.FindChild ("Name").GetComponent<UILabel> ().text = Card.label;
	    card.transform.FindChild ("Info").GetComponent<UILabel> ().text = Card.AbiltyDescription;
	    card.transform.localScale = Vector3.one;
	    opponentCardDetails.GetComponent<UITable> ().repositionNow = true;
    }
    public void RemoveAllOpponentCards()
    {
		GameObject opponentCardDetails = PVP_UIController.GetSharedInstance( ).m_ptrGameUI.transform.FindChild( "OpponnetCardDetails" ).gameObject;
        // The backdrop is only destroyed when the panel holds at least one entry.
        if (opponentCardDetails.transform.childCount > 0)
        {
            GameObject BG = GameObject.Find("BG_1");
            Destroy(BG);
		    foreach (Transform T in opponentCardDetails .transform )
		    {
			    Destroy(T.gameObject);
		    }
        }
		// Once the game is over, the battle screen panel is left as it is.
		if (!m_gameover) {

			PVP_UIController.GetSharedInstance ().m_BattleScreenPanel.SetActive (true);
		}
    }
    


	public void BattleLog(string Message,ShipsInfo _ship)
    {
        ShipsInfo ship = ((_ship.TargetShip == null ? _ship : GetShipInfoFromShipObject(_ship.TargetShip)));
		bool userShip = false;
		// The log entry is marked as the user's when the ship is in the player's own ship list.
		if(m_pszPlayerShipsInfo.Contains (_ship))
		{
			userShip = true;
		}
		else
		{
			userShip = false;
		}
		PVP_BattleLogs.GetSharedInstance().AddLog(_ship,userShip);
		cardInfo.SetActive(false);
    }

    void Fadeoutbattlelable()
    {
        TweenColor Tw = m_TimerLabel.gameObject.AddComponent<TweenColor>();
        Tw.from = new Color32(255, 255, 255, 255);
        Tw.to = new Color32(255, 255, 255, 0);
        Tw.duration = 2;
        Tw.PlayForward();

        // Destroying the tween after 3 seconds lets the 2-second fade finish first.
        Destroy(Tw, 3f);
    }

	
}
