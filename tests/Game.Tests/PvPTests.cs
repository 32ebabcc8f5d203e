using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PvPTests
{
    const string PvPUI = "GameUI/Camera/Root/GameUI";

    // The player past the ship tutorial presses the HUD's Arena button.
    static void EnterArena(GameSession game)
    {
        game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Arena", "wait 2");
    }

    static GameSession PastTheShipTutorial()
    {
        GameSession game = GameSession.PastTheTutorial();
        // ... and past the PvP tutorial, as its last step leaves it (-1: completed).
        PVPTutorialController.GetSharedInstance().UpdateTutorialStatus(-1);
        // ... with the PvP profile that its screen's OK saves.
        SessionManager.SharedInstance().SavePlayerDetails("Admiral", "", "1", 0);
        game.Do("wait 1");
        return game;
    }

    [Fact]
    public void TheArenaButtonOpensThePvPPartOnTheDeckScreenWithThePlayersResources()
    {
        using (var game = PastTheShipTutorial())
        {
            EnterArena(game);
            Assert.True(MainDriver.m_bisPVP);
            Assert.Equal(UIController.EUIState.PVPBattle, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            string menu = game.Do("show " + PvPUI + "/MainMenuPanel");
            Assert.Contains("Text_DilithiumNo [text: 25]", menu);
            Assert.DoesNotContain("No active object", game.Do("show " + PvPUI + "/DeckCreationScreen"));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    const string Tutorial = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/Tutorial_PopUp_Type_Top(Clone)/Anchor/Text-Tap";

    [Fact]
    public void ANewPlayerEnteringTheArenaGetsTheIntroAndTheTutorialsStepsFromTheDownloadedGameInfo()
    {
        string saveDir;
        using (var game = GameSession.PastTheTutorial())
        {
            saveDir = game.SaveDir;
            // A ship of the fleet, so that the arena lets the player in, and the four cards the tutorial has the player put on it.
            SessionManager.SharedInstance().AddSelectedship(new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-o3001")));
            foreach (string card in new[] { "o3201", "o3202", "o3203", "o3204" })
                SessionManager.SharedInstance().AddCardToDeck(new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-" + card)));
            EnterArena(game);
            game.Do("wait 2");
            Assert.True(SessionManager.SharedInstance().IsUserEnteredIntoArena());
            Assert.Contains("MESSAGE FROM STARFLEET", game.Do("show PvPIntroPopUp"));
            // Two taps on the intro (each once its text has stood three seconds) start the tutorial, whose steps the
            // PvP part has downloaded with its game info and image versions meanwhile.
            game.Do("tap PvPIntroPopUp", "wait 4", "tap PvPIntroPopUp", "wait 1");
            Assert.Contains("Image Versions Completly Downloaded", game.Output);
            Assert.Contains("Tap the first slot and pick a ship.", game.Do("show " + Tutorial));
            game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", "tap " + PvPUI + "/ShipSelectionScreen/UIGrid/1", "wait 1");
            Assert.Contains("Tap your ship in its slot to see its details.", game.Do("show " + Tutorial));
            game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1");
            Assert.Contains("Tap ASSIGN CARDS.", game.Do("show " + Tutorial));
            game.Do("tap " + PvPUI + "/ShipDetails/Anchor - Bottom/PanelStaticRooms/Assigncards", "wait 1");
            Assert.Equal(3, SessionManager.SharedInstance().GetCurrentPVPTutorialStatus());
            // The cards one at a time, the first of the list: a tap on another is not taken.
            string cards = PvPUI + "/OfficerSelectionPanel/BoxPanel/CardsScrollView/UIGrid/";
            game.Do("tap " + cards + "*", "wait 1", "tap " + cards + "*#2", "wait 1");
            Assert.Equal(4, SessionManager.SharedInstance().GetCurrentPVPTutorialStatus());
            game.Do("tap " + cards + "*", "wait 1", "tap " + cards + "*", "wait 1", "tap " + cards + "*", "wait 1");
            Assert.Contains("Tap the OFFICERS tab.", game.Do("show " + Tutorial));
            game.Do("tap " + PvPUI + "/OfficerSelectionPanel/OfficersTab", "wait 1",
                "tap " + PvPUI + "/OfficerSelectionPanel/BoxPanel/OfficersScrollView/UIGrid/o1001", "wait 1");
            Assert.Contains("Your ship is ready. Tap DONE.", game.Do("show " + Tutorial));
            game.Do("tap " + PvPUI + "/OfficerSelectionPanel/Done", "wait 1");
            Assert.Contains("Tap FIND MATCH to meet an opponent.", game.Do("show " + Tutorial));
            game.Do("tap " + PvPUI + "/DeckCreationScreen/FindMatch", "wait 32");
            Assert.Equal(PVP_UIController.EUIState.BattleScreen, PVP_UIController.GetSharedInstance().GetState());
            string battleTip = "show GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/Tutorial_PopUp_Type_Bottom(Clone)/Anchor/Text-Tap";
            Assert.Contains("The battle begins. Tap a weapon card.", game.Do(battleTip));
            Assert.Equal(11, SessionManager.SharedInstance().GetCurrentPVPTutorialStatus());
            // The bot's tutorial fleet has two ships; the tutorial lets the first be fired at.
            Assert.Equal(2, PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo.Count);
            game.Do("tap " + PvPUI + "/BattleScreenPanel/UIGrid2/*/*", "wait 1");
            Assert.Contains("Tap the enemy ship the arrow points at to fire.", game.Do(battleTip));
            Assert.DoesNotContain("Exception", game.Output);
        }
        // Back in the arena on the next start: the game info comes again, the art of the same image versions does not;
        // the tutorial, left in its battle, goes on from the deck's Find Match.
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            EnterArena(game);
            Assert.Contains("GameInfo Downloaded.", game.Output);
            Assert.DoesNotContain("Image Versions Completly Downloaded", game.Output);
            Assert.True(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning());
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            Assert.Contains("Tap FIND MATCH to meet an opponent.", game.Do("show " + Tutorial));
        }
        System.IO.Directory.Delete(saveDir, true);
    }

    [Fact]
    public void ADamagedShipIsRepairedOnItsTimerForFleetBadges()
    {
        using (var game = PastTheShipTutorial())
        {
            // A ship of the fleet came back from a battle with 60 hit points lost (its 40 of shield gone first).
            ShipsInfo damaged = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-o3001"));
            damaged.TakeDamage(100);
            SessionManager.SharedInstance().AddSelectedship(damaged);
            EnterArena(game);
            int badges = HUDdisplay.g_iFleetBadges;
            ShipsInfo ship = ShipSelection.m_AllShips.Single(x => x.uniqueID == damaged.uniqueID);
            Assert.Equal(40, ship.hitPoints);
            // Tapped in the fleet's list, a damaged ship asks for its repair.
            TapShipInTheFleetList(game, ship);
            // The confirmation asks 6 badges: 60% of the ship's repair cost of 10.
            Assert.Contains("lbl_cost [text: 6]", game.Do("show " + PvPUI + "/PopupType1(Clone)"));
            game.Do("tap " + PvPUI + "/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok");
            Assert.Equal(badges - 6, HUDdisplay.g_iFleetBadges);
            Assert.True(ship.inRepair);
            // 60 hit points at 10 a minute: six minutes.
            game.Do("wait 300");
            Assert.True(ship.inRepair);
            game.Do("wait 65");
            Assert.False(ship.inRepair);
            Assert.Equal(100, ship.hitPoints);
            Hashtable saved = SessionManager.SharedInstance().GetShipInfoFromSession(ship.uniqueID);
            Assert.Equal("100", saved["hitPoints"].ToString());
            Assert.Equal("False", saved["inRepair"].ToString());
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    const string StoreShips = "GameUI/Camera/Anchor/EmptyRoomClickMenu_PVP/Anchor - Bottom/ScrollPanel/ScrollViewForShips/Grid/";
    const string PopUp = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupType1(Clone)";

    // The HUD's store, its Fleet (the PvP store), then its ships' tab.
    static void OpenThePvPStoresShips(GameSession game)
    {
        game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Store", "wait 2", "tap GameUI/Camera/Anchor/Store/StoreScreen_Center/btn_Fleet", "wait 2",
            "tap GameUI/Camera/Anchor/EmptyRoomClickMenu_PVP/Anchor - Bottom/Panel/btn_ships", "wait 2");
    }

    // A ship ticket of the store's ships tapped, and its screen's purchase.
    static string BuyShipTicketInTheStore(GameSession game, string ticket)
    {
        game.Do("tap " + StoreShips + ticket, "wait 2", "tap GameUI/Camera/Anchor/PvPStoreShipsScreen/LabBottom/BottomPannel_03", "wait 2");
        return game.Do("show " + PopUp);
    }

    [Fact]
    public void AShipTicketIsBoughtInThePvPStoreByTapsAndItsShipJoinsTheFleet()
    {
        using (var game = PastTheShipTutorial())
        {
            OpenThePvPStoresShips(game);
            int badges = HUDdisplay.g_iFleetBadges;
            // Each Cadet ticket gives a ship of the battle group not yet owned: both of its ships in two purchases.
            for (int purchase = 1; purchase <= 2; purchase++)
            {
                Assert.Contains("purchase Cadet Ticket for 100 badges?", BuyShipTicketInTheStore(game, "Cadet Ticket"));
                game.Do("tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 5", "tap GameUI/Camera/Anchor/PvPStoreShipsScreen/LabBottom/BottomPannel_04", "wait 2");
                Assert.Equal(purchase, SessionManager.SharedInstance().GetAllShips().Count);
            }
            Assert.Equal(badges - 200, HUDdisplay.g_iFleetBadges);
            Assert.True(SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode("o3001"));
            Assert.True(SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode("o3002"));
            // The Veteran ticket costs more badges than the player has.
            Assert.Contains("purchase Veteran Ticket for 5000 badges?", BuyShipTicketInTheStore(game, "Veteran Ticket"));
            game.Do("tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 2");
            Assert.Contains("Please acquire more Badges to purchase this Veteran Ticket ticket.", game.Do("show " + PopUp));
            Assert.Equal(badges - 200, HUDdisplay.g_iFleetBadges);
            Assert.Equal(2, SessionManager.SharedInstance().GetAllShips().Count);
            game.Do("tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 2", "tap GameUI/Camera/Anchor/PvPStoreShipsScreen/LabBottom/BottomPannel_04", "wait 2");
            // A ship's own info: the item's info button shows it, its back the ship's details.
            game.Do("tap " + StoreShips + "IKS Bortas/Exclamation", "wait 2");
            Assert.Contains("Text_Name [text: IKS Bortas]", game.Do("show GameUI/Camera/Anchor/RoomScreenInfo"));
            game.Do("tap GameUI/Camera/Anchor/RoomScreenInfo/Pannel/LabBottom/BottomPannel_04", "wait 2");
            Assert.Contains("value [text: 90]", game.Do("show GameUI/Camera/Anchor/PvPStoreShipInfo"));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void AShipIsNotSoldOnItsOwnInTheStoreOnlyByTickets()
    {
        using (var game = PastTheShipTutorial())
        {
            OpenThePvPStoresShips(game);
            int badges = HUDdisplay.g_iFleetBadges;
            // The ship's info screen keeps its purchase off (RoomScreenInfo's EnableUnUsed(false) for ships): its tap sells nothing.
            game.Do("tap " + StoreShips + "USS Reliant/Exclamation", "wait 1", "tap GameUI/Camera/Anchor/RoomScreenInfo/Pannel/LabBottom/BottomPannel_06", "wait 1");
            Assert.Contains("No active object", game.Do("show " + PopUp));
            Assert.Equal(badges, HUDdisplay.g_iFleetBadges);
            Assert.False(SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode("o3001"));
        }
    }

    // The player taps the deck's first slot, then the ship in the fleet's list.
    static string TapShipInTheFleetList(GameSession game, ShipsInfo ship)
    {
        game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1");
        Assert.Equal(PVP_UIController.EUIState.ShipSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
        return game.Do("tap " + PvPUI + "/ShipSelectionScreen/UIGrid/" + ship.GuildNumber, "wait 1");
    }

    [Fact]
    public void AShipChosenForTheDeckStaysInTheArenaDeckAndTheDeckAsksForCardsBeforeAMatch()
    {
        string saveDir;
        ShipsInfo ship = null;
        using (var game = PastTheShipTutorial())
        {
            saveDir = game.SaveDir;
            ship = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-o3001"));
            SessionManager.SharedInstance().AddSelectedship(ship);
            EnterArena(game);
            TapShipInTheFleetList(game, ship);
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            Assert.Contains("lable [text: 0/4]", game.Do("show " + PvPUI + "/DeckCreationScreen/Slots/Slot1"));
            Assert.True(SessionManager.SharedInstance().GetAllShipsInArena().ContainsKey(ship.uniqueID));
            // A ship with no cards cannot fight: the match is not searched.
            game.Do("tap " + PvPUI + "/DeckCreationScreen/FindMatch", "wait 1");
            Assert.Contains("Assign cards to your ships before a battle.", game.Do("show " + PvPUI + "/PopupType1(Clone)"));
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            Assert.DoesNotContain("Exception", game.Output);
        }
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            EnterArena(game);
            Assert.Equal(ship.uniqueID, Assert.Single(DeckCreationMenuAction.m_ShipsList).uniqueID);
        }
        System.IO.Directory.Delete(saveDir, true);
    }

    // A ship and two weapon cards bought.
    static GameSession PlayerWithAShipAndTwoCards()
    {
        GameSession game = PastTheShipTutorial();
        SessionManager.SharedInstance().AddSelectedship(new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-o3001")));
        SessionManager.SharedInstance().AddCardToDeck(new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-o3201")));
        SessionManager.SharedInstance().AddCardToDeck(new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-o3202")));
        return game;
    }

    // The deck built by hand: the ship into the first slot, then from its details both cards onto it.
    static ShipsInfo BuildTheDeckByHand(GameSession game)
    {
        ShipsInfo ship = Assert.Single(ShipSelection.m_AllShips);
        TapShipInTheFleetList(game, ship);
        string cards = PvPUI + "/OfficerSelectionPanel/BoxPanel/CardsScrollView/UIGrid/";
        game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1",
            "tap " + PvPUI + "/ShipDetails/Anchor - Bottom/PanelStaticRooms/Assigncards", "wait 1",
            "tap " + cards + "Attack", "wait 1", "tap " + cards + "Attack#2", "wait 1",
            "tap " + PvPUI + "/OfficerSelectionPanel/Done", "wait 1", "tap " + PvPUI + "/ShipDetails/Btn_close", "wait 1");
        Assert.Equal(2, ship.selectedcards.Count);
        Assert.Contains("lable [text: 2/4]", game.Do("show " + PvPUI + "/DeckCreationScreen/Slots/Slot1"));
        return ship;
    }

    [Fact]
    public void AShipOfTheFleetIsMarkedFavouriteShownAndSoldByTapsOnItsListItem()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            EnterArena(game);
            ShipsInfo ship = Assert.Single(ShipSelection.m_AllShips);
            string item = PvPUI + "/ShipSelectionScreen/UIGrid/" + ship.GuildNumber;
            game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", "tap " + item + "/favourite", "wait 1");
            Assert.Equal("True", SessionManager.SharedInstance().GetShipInfoFromSession(ship.uniqueID)["isfavourite"].ToString());
            game.Do("tap " + item + "/InfoIcon", "wait 1");
            Assert.Equal(PVP_UIController.EUIState.ShipDetails, PVP_UIController.GetSharedInstance().GetState());
            Assert.Contains("ShipName [text: USS Reliant]", game.Do("show " + PvPUI + "/ShipDetails"));
            game.Do("tap " + PvPUI + "/ShipDetails/Btn_close", "wait 1", "tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1");
            int badges = HUDdisplay.g_iFleetBadges;
            // Sold for half its repair cost of 10.
            Assert.Contains("Do you want to sell the ship, USS Reliant?", game.Do("tap " + item + "/Sell", "wait 1", "show " + PvPUI + "/PopupType1(Clone)"));
            game.Do("tap " + PvPUI + "/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok", "wait 1");
            Assert.Empty(ShipSelection.m_AllShips);
            Assert.Null(SessionManager.SharedInstance().GetShipInfoFromSession(ship.uniqueID));
            Assert.Equal(badges + 5, HUDdisplay.g_iFleetBadges);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void ABattleAgainstTheBotIsWonByTappingCardsAndEnemyShipsAndPaysItsRewards()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            EnterArena(game);
            BuildTheDeckByHand(game);
            int badges = HUDdisplay.g_iFleetBadges;
            game.Do("tap " + PvPUI + "/DeckCreationScreen/FindMatch", "wait 32");
            Assert.Equal(PVP_UIController.EUIState.BattleScreen, PVP_UIController.GetSharedInstance().GetState());
            // Each turn: a weapon card, then the enemy ship it fires at; the cards come back once both are played.
            for (int turn = 0; turn < 8 && !PvPBattle.GetSharedInstance().m_gameover; turn++)
                game.Do("tap " + PvPUI + "/BattleScreenPanel/UIGrid2/o3201/o3201", "wait 1", "tap " + PvPUI + "/BattleRoot/o3002", "wait 3",
                    "tap " + PvPUI + "/BattleScreenPanel/UIGrid2/o3202/o3202", "wait 1", "tap " + PvPUI + "/BattleRoot/o3002", "wait 15");
            Assert.Contains("Result [text: VICTORY!]", game.Do("show " + PvPUI + "/VictoryScreen"));
            // The guild's 20 badges, give or take the master values' offset of 5, on the reward screen; no power hour runs, no bonus.
            string rewards = game.Do("tap " + PvPUI + "/VictoryScreen/Anchor - Right/btn_Accept", "wait 1", "show " + RewardScreen);
            Assert.InRange(BadgesOnTheRewardScreen(rewards, ""), 15, 25);
            Assert.DoesNotContain("Power Hour Bonus", rewards);
            game.Do("wait 8");
            Assert.Equal(BadgesOnTheRewardScreen(rewards, ""), HUDdisplay.g_iFleetBadges - badges);
            // Back on the deck, whose Find Match seeks the next match.
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            Assert.NotNull(GameHost.FindActive(PvPUI + "/DeckCreationScreen/FindMatch"));
            Assert.Equal(1, SessionManager.SharedInstance().GetBattleWinCount());
            Assert.DoesNotContain("Exception", game.Output);
            Assert.DoesNotContain("LineRenderer", game.Output);
        }
    }

    [Fact]
    public void ABattleAgainstTheBotIsPlayedToItsEndAndCountedInTheSession()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            EnterArena(game);
            ShipsInfo ship = BuildTheDeckByHand(game);
            int rank = SessionManager.SharedInstance().GetRank();
            game.Do("tap " + PvPUI + "/DeckCreationScreen/FindMatch");
            Assert.Equal(PVP_UIController.EUIState.BackGroundAnimations, PVP_UIController.GetSharedInstance().GetState());
            // No other player: once the wait is over the bot takes the match.
            game.Do("wait 31");
            Assert.True(MainDriver.GetSharedInstance().m_bIsBattleRunning);
            Assert.Equal(PVP_UIController.EUIState.BattleScreen, PVP_UIController.GetSharedInstance().GetState());
            // The player plays no card: each turn runs out, the bot fires until the player's fleet is lost.
            game.Do("wait 60");
            Assert.True(PvPBattle.GetSharedInstance().m_gameover);
            Assert.False(MainDriver.GetSharedInstance().m_bIsBattleRunning);
            Assert.Contains("Result [text: DEFEAT!]", game.Do("show " + PvPUI + "/VictoryScreen"));
            Assert.Equal(1, SessionManager.SharedInstance().GetTotalBattle());
            Assert.Equal(1, SessionManager.SharedInstance().GetBattleLostCount());
            Assert.Equal(0, SessionManager.SharedInstance().GetBattleWinCount());
            Assert.True(SessionManager.SharedInstance().GetRank() < rank);
            Assert.Equal("0", SessionManager.SharedInstance().GetShipInfoFromSession(ship.uniqueID)["hitPoints"].ToString());
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void ANewPlayerGetsTheDefaultFleetAndPlaysThePvPTutorialToItsVictoryByTaps()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // No ship of their own: the arena gives a new player the master values' default ship and cards.
            EnterArena(game);
            Assert.Equal(1, SessionManager.SharedInstance().GetAllShips().Count);
            string cards = PvPUI + "/OfficerSelectionPanel/BoxPanel/CardsScrollView/UIGrid/";
            game.Do("wait 2", "tap PvPIntroPopUp", "wait 4", "tap PvPIntroPopUp", "wait 1",
                "tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", "tap " + PvPUI + "/ShipSelectionScreen/UIGrid/1", "wait 1",
                "tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", "tap " + PvPUI + "/ShipDetails/Anchor - Bottom/PanelStaticRooms/Assigncards", "wait 1",
                "tap " + cards + "*", "wait 1", "tap " + cards + "*", "wait 1", "tap " + cards + "*", "wait 1", "tap " + cards + "*", "wait 1",
                "tap " + PvPUI + "/OfficerSelectionPanel/OfficersTab", "wait 1", "tap " + PvPUI + "/OfficerSelectionPanel/BoxPanel/OfficersScrollView/UIGrid/o1001", "wait 1",
                "tap " + PvPUI + "/OfficerSelectionPanel/Done", "wait 1", "tap " + PvPUI + "/DeckCreationScreen/FindMatch", "wait 32");
            string card = "tap " + PvPUI + "/BattleScreenPanel/UIGrid2/*/*", tip = "show GameUI/Camera/Anchor/PopUpPanel/Anchor - Center";
            // The first turn's three weapon cards at the first enemy ship, which the third shot destroys.
            for (int shot = 0; shot < 3; shot++)
                game.Do(card, "wait 1", "tap " + PvPUI + "/BattleRoot/o3002", "wait 3");
            Assert.Equal(0, PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[0].hitPoints);
            // The enemy's turn, then the defence card on the player's ship and the two weapon cards at the other enemy ship.
            Assert.Contains("Tap the defence card", game.Do("wait 20", tip));
            game.Do(card, "wait 1", "tap " + PvPUI + "/BattleRoot/o3001", "wait 3",
                card, "wait 1", "tap " + PvPUI + "/BattleRoot/o3002#2", "wait 3", card, "wait 1");
            Assert.Equal(21, SessionManager.SharedInstance().GetCurrentPVPTutorialStatus());
            // Its hits burn on at the turn's end: the last enemy ship goes, the battle is won and the tutorial completed.
            game.Do("tap " + PvPUI + "/BattleRoot/o3002#2", "wait 10");
            Assert.Contains("Result [text: VICTORY!]", game.Do("show " + PvPUI + "/VictoryScreen"));
            Assert.True(PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted());
            Assert.False(PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning());
            // Past its rewards, back on the deck, the player makes the profile that a match shows.
            game.Do("tap " + PvPUI + "/VictoryScreen/Anchor - Right/btn_Accept", "wait 10");
            Assert.NotNull(GameHost.FindActive(Profile));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void ACardsPackIsBoughtAndOpenedByTapsAndItsCardsJoinThePlayersOnesButADearOneIsRefused()
    {
        using (var game = PastTheShipTutorial())
        {
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Store", "wait 2", "tap GameUI/Camera/Anchor/Store/StoreScreen_Center/btn_Fleet", "wait 2",
                "tap GameUI/Camera/Anchor/EmptyRoomClickMenu_PVP/Anchor - Bottom/Panel/btn_cards", "wait 2");
            string packs = "GameUI/Camera/Anchor/EmptyRoomClickMenu_PVP/Anchor - Bottom/ScrollPanel/ScrollViewForCards/Grid/";
            int badges = HUDdisplay.g_iFleetBadges;
            Assert.Contains("purchase Cadet Pack for 50 badges?", game.Do("tap " + packs + "Cadet Pack", "wait 2", "show " + PopUp));
            Assert.Contains("Cadet Pack has been added to your deck.", game.Do("tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 2", "show " + PopUp));
            Assert.Equal(badges - 50, HUDdisplay.g_iFleetBadges);
            // Its four cards: two weapons, a repair and a defence card, each of level 1.
            Assert.Equal(4, PVP_SessionManager.instance.GetAllcards().Count);
            // OK opens the pack: once its animation is over, its cards show, and its close button closes them.
            game.Do("tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 5");
            string cards = game.Do("show GameUI/Camera/Anchor/ShowCardsInCardPack/Anchor - Center/Panel/CardsPanel");
            Assert.Contains("Deflector Screen", cards);
            Assert.Contains("Shield Boost", cards);
            game.Do("tap GameUI/Camera/Anchor/ShowCardsInCardPack/Anchor - Center/Panel/CloseButton", "wait 2");
            Assert.Contains("No active object", game.Do("show GameUI/Camera/Anchor/ShowCardsInCardPack"));
            // The Admiral pack costs more badges than the player has.
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Store", "wait 2", "tap GameUI/Camera/Anchor/Store/StoreScreen_Center/btn_Fleet", "wait 2",
                "tap GameUI/Camera/Anchor/EmptyRoomClickMenu_PVP/Anchor - Bottom/Panel/btn_cards", "wait 2",
                "tap " + packs + "Admiral Pack", "wait 2", "tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 2");
            Assert.Contains("Please acquire more Badges to purchase this cards pack.", game.Do("show " + PopUp));
            Assert.Equal(badges - 50, HUDdisplay.g_iFleetBadges);
            Assert.Equal(4, PVP_SessionManager.instance.GetAllcards().Count);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    const string Profile = PvPUI + "/ProfileScreen";

    [Fact]
    public void APlayerPastThePvPTutorialMakesItsProfileOnEnteringTheArena()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            PVPTutorialController.GetSharedInstance().UpdateTutorialStatus(-1);
            EnterArena(game);
            Assert.Equal(PVP_UIController.EUIState.Hide, PVP_UIController.GetSharedInstance().GetState());
            // The heads atlas's four pictures to choose from.
            Assert.Equal(4, GameHost.FindActive(Profile + "/Menu_Center/BG_InputProfilePic/UIScrollView/UIGrid").transform.childCount);
            // No name: refused.
            game.Do("tap " + Profile + "/Menu_Right/MenuRightPannel_03", "wait 1");
            Assert.Contains("Player name is mandatory.", game.Do("show " + PopUp));
            Assert.Null(SessionManager.SharedInstance().GetPlayerDetails());
            game.Do("tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 1");
            game.Do("tap " + Profile + "/Menu_Center/BG_InputName", "type Kirk",
                "tap " + Profile + "/Menu_Center/BG_InputProfilePic/UIScrollView/UIGrid/2", "wait 1",
                "tap " + Profile + "/Menu_Right/MenuRightPannel_03", "wait 2");
            Assert.Equal("Kirk", SessionManager.SharedInstance().GetPlayerName());
            Assert.Equal("2", SessionManager.SharedInstance().GetPlayerDpName());
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            Assert.Null(GameHost.FindActive(Profile));
            // The back key on the deck goes back to the ship view, whose Arena opens the deck again.
            game.Do("back", "wait 1");
            Assert.False(MainDriver.m_bisPVP);
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            EnterArena(game);
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            // From the PvP menu the profile is changed: the name as it was, typed on at its end.
            game.Do("tap " + PvPUI + "/MainMenuPanel/Profile", "wait 1");
            Assert.Contains("Label [text: Kirk]", game.Do("show " + Profile + "/Menu_Center/BG_InputName"));
            game.Do("tap " + Profile + "/Menu_Center/BG_InputName", "type son", "tap " + Profile + "/Menu_Right/MenuRightPannel_03", "wait 2");
            Assert.Equal("Kirkson", SessionManager.SharedInstance().GetPlayerName());
            Assert.Equal(1, SessionManager.SharedInstance().GetPlayerDetails()["isNameModified"]);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void AnEmoteIsSentFromThePlayersListInABattle()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            EnterArena(game);
            BuildTheDeckByHand(game);
            game.Do("tap " + PvPUI + "/DeckCreationScreen/FindMatch", "wait 32");
            string profiles = PvPUI + "/BattleScreenPanel/PlayerProfile/";
            // The profile's name, and the emotes of oc138 in the player's list; a tap sends one and slides the list away.
            Assert.Contains("Name [text: Admiral]", game.Do("show " + profiles + "Player"));
            Assert.Contains("Label [text: Our ship is lost.]", game.Do("show " + profiles + "Player/Clip"));
            UITweener list = GameHost.FindActive(profiles + "Player/Clip/Panel").GetComponent<TweenPosition>();
            int slid = 0;
            list.onFinished.Add(new EventDelegate(() => slid++));
            game.Do("tap " + profiles + "Player/Clip/Panel/Scrollview/Grid/o3801", "wait 1");
            Assert.Equal(1, slid);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void RandomCardsSetsUpTheDeckAutomaticallyFromTheFleetAndTheCardsAndSaysWhenNothingIsLeftToAdd()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            SessionManager.SharedInstance().AddSelectedship(new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-o3002")));
            EnterArena(game);
            ShipsInfo reliant = ShipSelection.m_AllShips.Single(x => x.code == "o3001");
            // The first ship by hand into the first slot; from its details, Random Cards does the rest.
            TapShipInTheFleetList(game, reliant);
            string randomCards = "tap " + PvPUI + "/ShipDetails/Anchor - Bottom/PanelStaticRooms/Randomcards";
            game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", randomCards, "wait 1", "tap " + PvPUI + "/ShipDetails/Btn_close", "wait 1");
            Assert.Equal(new[] { "o3001", "o3002" }, DeckCreationMenuAction.m_ShipsList.Select(x => x.code).OrderBy(x => x));
            // Each ship takes one of the two weapon cards, the best level first.
            Assert.All(DeckCreationMenuAction.m_ShipsList, x => Assert.Single(x.selectedcards));
            Assert.Contains("lable [text: 1/4]", game.Do("show " + PvPUI + "/DeckCreationScreen/Slots/Slot2"));
            Assert.True(SessionManager.SharedInstance().GetAllShipsInArena().ContainsKey(reliant.uniqueID));
            // Asked again, with every ship and card in the deck: nothing to add.
            game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", randomCards, "wait 1");
            Assert.Contains("You don't have enough ships/cards to fill all the slots.", game.Do("show " + PvPUI + "/PopupType1(Clone)"));
            Assert.Equal(2, DeckCreationMenuAction.m_ShipsList.Count);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void AnOfficersAbilityIsUsedInABattleByTapsAndTheBattleLogShowsBothSidesMoves()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            EnterArena(game);
            // The deck set up by Random Cards puts the captain, a rare officer, on the ship with both cards.
            ShipsInfo ship = Assert.Single(ShipSelection.m_AllShips);
            TapShipInTheFleetList(game, ship);
            game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", "tap " + PvPUI + "/ShipDetails/Anchor - Bottom/PanelStaticRooms/Randomcards",
                "wait 1", "tap " + PvPUI + "/ShipDetails/Btn_close", "wait 1", "tap " + PvPUI + "/DeckCreationScreen/FindMatch", "wait 32");
            // The officer's card, then the player's ship: its ability raises the shields by 30% (40 to 52).
            game.Do("tap " + PvPUI + "/BattleScreenPanel/UIGrid2/o1001/o1001", "wait 1", "tap " + PvPUI + "/BattleRoot/o3001", "wait 2");
            Assert.Contains("Shield_n [text: 52]", game.Do("show " + PvPUI + "/BattleRoot/o3001"));
            Assert.Contains("Name [text: Officer]", game.Do("show " + PvPUI + "/Battle_Logs/PlayerTab"));
            // The turn runs out; the bot's two shots stand in the enemy's log.
            game.Do("wait 30", "tap " + PvPUI + "/Battle_Logs/Tabs/EnemyLog", "wait 1");
            Assert.Equal(2, Regex.Matches(game.Do("show " + PvPUI + "/Battle_Logs/EnemyTab"), "BattleCard\\(Clone\\)").Count);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void TheStatisticsFromThePvPMenuCountTheBattlesFoughtAndLost()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            EnterArena(game);
            BuildTheDeckByHand(game);
            // A battle lost: the player plays no card.
            game.Do("tap " + PvPUI + "/DeckCreationScreen/FindMatch", "wait 95", "tap " + PvPUI + "/VictoryScreen/Anchor - Right/btn_Accept", "wait 3");
            game.Do("tap " + PvPUI + "/MainMenuPanel/Statistics", "wait 1");
            string statistics = Regex.Replace(game.Do("show GameUI/Camera/Root/Statistics(Clone)"), "\\s+", " ");
            Assert.Contains("Battles Fought: ] TextNumber [text: 1]", statistics);
            Assert.Contains("Battles Won: ] TextNumber [text: 0]", statistics);
            Assert.Contains("Battles Lost: ] TextNumber [text: 1]", statistics);
            game.Do("tap GameUI/Camera/Root/Statistics(Clone)/Menu_Center/Btn_Exit", "wait 1");
            Assert.Contains("No active object", game.Do("show GameUI/Camera/Root/Statistics(Clone)"));
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void APvPAssignmentIsAcceptedFromThePvPMenuAndCompletedByAssigningACard()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            EnterArena(game);
            // Listed in the PvP menu's assignments, not among the ship's.
            Assert.DoesNotContain(AssignmentManager.GetSharedInstance().GetCurrentLevelAssignments(1), x => x.code == "o3901");
            string initiate = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/AssignmentInitiatePopup(Clone)";
            game.Do("tap " + PvPUI + "/MainMenuPanel/Assignments", "wait 1", "tap GameUI/Camera/Root/PvPAssignmentsScreen(Clone)/o3901", "wait 1");
            Assert.Contains("Text_Title [text: ASSIGN A CARD]", game.Do("show " + initiate));
            game.Do("tap " + initiate + "/Right/btn_Accept", "wait 1");
            Assert.Null(Object.FindObjectOfType<PVPAssignmentsAction>());
            int command = HUDdisplay.g_iCommand;
            BuildTheDeckByHand(game);
            Assert.Contains("ASSIGNMENT COMPLETE", game.Do("show " + initiate));
            game.Do("tap " + initiate + "/Right/btn_Accept", "wait 8");
            Assert.Equal(command + 150, HUDdisplay.g_iCommand);
            Assert.True(SessionManager.SharedInstance().IsPvPAssignmentComplete("o3901"));
            // After the reward the player is on the deck, with no ship's HUD over it, and its taps answer.
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            Assert.Contains("No active object", game.Do("show GameUI/Camera/Anchor/MainMenu"));
            game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1");
            Assert.Contains("ShipName [text: USS Reliant]", game.Do("show " + PvPUI + "/ShipDetails"));
            game.Do("tap " + PvPUI + "/ShipDetails/Btn_close", "wait 1", "tap " + PvPUI + "/DeckCreationScreen/FindMatch");
            Assert.Equal(PVP_UIController.EUIState.BackGroundAnimations, PVP_UIController.GetSharedInstance().GetState());
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void ThePowerHourOfTheServersScheduleRunsFromTheTutorialsEndAndCountsTheBattlesWonInIt()
    {
        // A schedule whose power hour (every two hours, for one) began ten and a half minutes ago.
        GameSession.WithSchedule(PowerHourSchedule(630, 7200, 3600), () =>
        {
            using (var game = PlayerWithAShipAndTwoCards())
            {
                EnterArena(game);
                Assert.Null(PowerhourPVP.GetSharedInstance().powerhourobj);
                // The PvP tutorial's end starts its timer, on the deck screen.
                PVPTutorialController.GetSharedInstance().StopPVPTutorial();
                game.Do("wait 1");
                string hour = PvPUI + "/DeckCreationScreen/Powerhour(Clone)";
                string shown = game.Do("show " + hour);
                Assert.Contains("Status [text: ENDS IN]", shown);
                Assert.Contains("Time [text: 49:", shown);
                Assert.Contains("lbl_Expansion [text: POWER HOUR]", game.Do("tap " + hour + "/Center", "wait 1", "show " + PopUp));
                game.Do("tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 1");
                BuildTheDeckByHand(game);
                int badges = HUDdisplay.g_iFleetBadges;
                game.Do("tap " + PvPUI + "/DeckCreationScreen/FindMatch", "wait 32");
                for (int turn = 0; turn < 8 && !PvPBattle.GetSharedInstance().m_gameover; turn++)
                    game.Do("tap " + PvPUI + "/BattleScreenPanel/UIGrid2/o3201/o3201", "wait 1", "tap " + PvPUI + "/BattleRoot/o3002", "wait 3",
                        "tap " + PvPUI + "/BattleScreenPanel/UIGrid2/o3202/o3202", "wait 1", "tap " + PvPUI + "/BattleRoot/o3002", "wait 15");
                // The reward screen adds the power hour's bonus: its rewards (50) percent of the battle's badges.
                string rewards = game.Do("tap " + PvPUI + "/VictoryScreen/Anchor - Right/btn_Accept", "wait 1", "show " + RewardScreen);
                int won = BadgesOnTheRewardScreen(rewards, "");
                Assert.Equal(won * 50 / 100, BadgesOnTheRewardScreen(rewards, "PowerHour"));
                game.Do("wait 8");
                Assert.Equal(won + won * 50 / 100, HUDdisplay.g_iFleetBadges - badges);
                // The battle is counted among the power hour's.
                Assert.Equal(1, SessionManager.SharedInstance().GettotalbattlesForpowerhour());
                Assert.Equal(1, SessionManager.SharedInstance().GettotalBattlewinForpowerhour());
                Assert.DoesNotContain("Exception", game.Output);
            }
        });
    }

    [Fact]
    public void APowerHoursCountdownsFollowTheServersScheduleAfterTheFirstHourEndsAndTheNextBegins()
    {
        // A schedule whose power hour (every two minutes, for one) began 26 seconds ago.
        GameSession.WithSchedule(PowerHourSchedule(26, 120, 60), () =>
        {
            using (var game = PlayerWithAShipAndTwoCards())
            {
                EnterArena(game);
                PVPTutorialController.GetSharedInstance().StopPVPTutorial();
                // That hour ends, the next one starts, and it is seconds old.
                string shown = game.Do("wait 90", "show " + PvPUI + "/DeckCreationScreen/Powerhour(Clone)");
                Assert.Contains("Status [text: ENDS IN]", shown);
                Assert.Matches(@"Time \[text: 00:[45]\d", shown);
                Assert.DoesNotContain("Exception", game.Output);
            }
        });
    }

    // A server schedule of one power hour, begun that many seconds ago, every interval seconds for duration seconds.
    static string PowerHourSchedule(int secondsAgo, int interval, int duration)
    {
        long start = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - secondsAgo;
        return "{\"announcements\": [], \"tournaments\": [{\"fields\": {\"code\": \"ph\", \"eventType\": \"2\", \"startDate\": \"" + start
            + "\", \"endDate\": \"" + (start + 86400) + "\", \"interval\": \"" + interval + "\", \"duration\": \"" + duration + "\", \"rewards\": \"50\"}}]}";
    }

    const string RewardScreen = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/CongratulationScreen(Clone)";

    // The badges that a panel of the reward screen shows ("" the battle's, "PowerHour" the power hour's bonus).
    static int BadgesOnTheRewardScreen(string shown, string panel)
    {
        return int.Parse(Regex.Match(shown, "FleetBadgesPanel" + panel + "\\s+Text_Count \\[text: \\+(\\d+) Badges").Groups[1].Value);
    }

    [Fact]
    public void TheFleetsSortPanelOpensFromItsButtonAndItsFavouritesShowOnlyTheFavouriteShips()
    {
        using (var game = PlayerWithAShipAndTwoCards())
        {
            SessionManager.SharedInstance().AddSelectedship(new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-o3002")));
            EnterArena(game);
            game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", "tap " + PvPUI + "/ShipSelectionScreen/UIGrid/1/favourite", "wait 1",
                "tap " + PvPUI + "/MainMenuPanel/SortButton", "wait 1");
            Assert.Contains("Favourites", game.Do("show " + PvPUI + "/SortingPanel"));
            game.Do("tap " + PvPUI + "/SortingPanel/Favourites", "wait 1");
            Assert.Contains("No active object", game.Do("show " + PvPUI + "/SortingPanel"));
            Assert.Equal(new[] { true, false }, ShipSelection.GetsharedInstance().m_ship.OrderByDescending(x => x.Value.isFavourite).Select(x => x.Key.activeSelf));
            Assert.Contains("Label [text: FAVOURITES]", game.Do("show " + PvPUI + "/MainMenuPanel/SortButton"));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void ATicketsScreenListsItsShipsTakesNoTapWhileItsPurchaseIsAskedAndTheArenaOpensAfterItsReward()
    {
        using (var game = PastTheShipTutorial())
        {
            OpenThePvPStoresShips(game);
            const string Screen = "GameUI/Camera/Anchor/PvPStoreShipsScreen";
            game.Do("tap " + StoreShips + "Cadet Ticket", "wait 2", "tap " + Screen + "/ShipsScrollView/UIGrid/IKS Bortas/Exclamation", "wait 2");
            Assert.Contains("value [text: 90]", game.Do("show GameUI/Camera/Anchor/PvPStoreShipInfo"));
            game.Do("tap GameUI/Camera/Anchor/PvPStoreShipInfo/LabBottom/BottomPannel_04", "wait 2");
            Assert.Contains("itemName [text: USS Reliant]", game.Do("show " + Screen + "/ShipsScrollView"));
            // While the purchase is asked its buttons are off: its back does nothing; after the ship's congratulation they answer again.
            game.Do("tap " + Screen + "/LabBottom/BottomPannel_03", "wait 1", "tap " + Screen + "/LabBottom/BottomPannel_04", "wait 1");
            Assert.Contains("ShipName [text: Cadet Ticket]", game.Do("show " + Screen));
            game.Do("tap " + PopUp + "/InsufficientFund_Center/Btn_Ok", "wait 6", "tap " + Screen + "/LabBottom/BottomPannel_04", "wait 2");
            Assert.Contains("No active object", game.Do("show " + Screen));
            Assert.Equal(1, SessionManager.SharedInstance().GetAllShips().Count);
            // The reward screen over, the HUD's Arena opens again.
            game.Do("tap GameUI/Camera/Anchor/EmptyRoomClickMenu_PVP/Anchor - Bottom/Panel/btn_exit", "wait 2");
            EnterArena(game);
            Assert.True(MainDriver.m_bisPVP);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void AShipsInfoFromTheStoresListGoesBackThroughTheShipsDetailsToTheList()
    {
        using (var game = PastTheShipTutorial())
        {
            // No ticket screen opened: the ship's info, its back (the ship's details), and their back to the store's list.
            OpenThePvPStoresShips(game);
            game.Do("tap " + StoreShips + "IKS Bortas/Exclamation", "wait 2", "tap GameUI/Camera/Anchor/RoomScreenInfo/Pannel/LabBottom/BottomPannel_04", "wait 2");
            Assert.Contains("ShipName [text: IKS Bortas]", game.Do("show GameUI/Camera/Anchor/PvPStoreShipInfo"));
            game.Do("tap GameUI/Camera/Anchor/PvPStoreShipInfo/LabBottom/BottomPannel_04", "wait 2");
            Assert.Contains("No active object", game.Do("show GameUI/Camera/Anchor/PvPStoreShipInfo"));
            Assert.Contains("itemName [text: IKS Bortas]", game.Do("show " + StoreShips));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }
}
