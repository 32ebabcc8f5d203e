using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class ChallengesTests
{
    const string Sector1 = "GameUI/Camera/Anchor/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001";
    const string Unexplored = "GameUI/Camera/Anchor/ExplorationMapPanel/PanelUnexplored";
    const string Popups = "GameUI/Camera/Anchor";
    const string Initiate = Popups + "/PopUpPanel/Anchor - Center/AssignmentInitiatePopup(Clone)";
    const string Challenge = Popups + "/Challenge_1_4_1_Panel(Clone)";

    // A player past the ship tutorial accepts the assignment from the HUD's assignments panel.
    static GameSession PastTheTutorialWithAssignment(string assignment)
    {
        GameSession game = GameSession.PastTheTutorial();
        // Opens the HUD's assignments, picks the one named, then accepts it in the initiate popup.
        game.Do("tap " + Popups + "/MainMenu/Anchor - Bottom/btn_Assignment", "wait 1", "tap " + Popups + "/Assignments/Center Anchor/Grid/" + assignment, "wait 1");
        game.Do("tap " + Initiate + "/Right/btn_Accept", "wait 1");
        return game;
    }

    // The system is probed and its report accepted; tapping it again starts its task.
    static void ExploreAndTap(GameSession game, string system)
    {
        game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Sector1 + "/" + system);
        // The probe runs during the 125-second wait. The system is then tapped again to open its
        // report.
        game.Do("tap " + Unexplored + "/BottomPannel_04", "wait 125", "tap " + Sector1 + "/" + system, "wait 1");
        // Accepting the report marks the system explored. Only the tap after that starts the
        // system's task.
        game.Do("tap GameUI/Camera/Anchor/ExplorationMapPanel/PanelProbing/BottomPannel_04", "wait 1", "tap " + Sector1 + "/" + system, "wait 1");
    }

    // Vorn's red alert engaged and its crew challenge started.
    internal static GameSession StartVornsChallenge()
    {
        GameSession game = PastTheTutorialWithAssignment("o3002");
        ExploreAndTap(game, "Vorn");
        game.Do("tap " + Popups + "/RedAlert/Rightpannel/btn_Engage");
        StartTheChallenge(game);
        return game;
    }

    // The crew challenge (oc10-o1201, scenario oc111-o1832): its start story plays, its start overlay waits
    // for the player, who starts it.
    static void StartTheChallenge(GameSession game)
    {
        // Ten seconds let the start story play. The challenge then sits PAUSED until the overlay's
        // accept button is tapped.
        game.Do("wait 10");
        Assert.Equal(EChallengeState.PAUSED, ChallengeControl.SharedInstance().GetCurrentChallenge().GetState());
        Assert.Contains("Label [text: ENGINEER SOLUTION!]", game.Do("show " + Challenge));
        game.Do("tap " + Challenge + "/Anchor - Center/Panel/btn_Accept", "wait 1");
        Assert.Equal(EChallengeState.IN_CHALLENGE, ChallengeControl.SharedInstance().GetCurrentChallenge().GetState());
    }

    // The energy cubes come over the challenge's time; six collected pay for two attacks of 3 cubes and 50%
    // progress each: the bar is full, the success story plays and the challenge reports back.
    internal static void WinTheChallenge(GameSession game)
    {
        CubeManager cubes = ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager();
        // At most 60 taps of half a second each, which is 30 seconds or half of the challenge's
        // 60. The loop stops as soon as six cubes are held.
        for (int i = 0; i < 60 && cubes.GetNeutralCubesCount() < 6; i++) game.Do("tap ChallengeRoot/CubeRoot/NeutralCubes/YellowCubes", "wait 0.5");
        Assert.Equal(6, cubes.GetNeutralCubesCount());
        // The first attack spends 3 of the 6 cubes and fills half the bar.
        game.Do("tap " + Challenge + "/Anchor - Bottom/Panel/Button1", "wait 0.5");
        Assert.Equal(3, ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount());
        // The second attack fills the bar. Ten seconds cover the success story, after which no
        // challenge is current.
        game.Do("tap " + Challenge + "/Anchor - Bottom/Panel/Button1", "wait 10");
        Assert.Null(ChallengeControl.SharedInstance().GetCurrentChallenge());
    }

    [Fact]
    public void ARedAlertsChallengeWonWithItsEnergyCubesCompletesTheAcceptedAssignmentAndPaysItsReward()
    {
        string saveDir;
        using (var game = PastTheTutorialWithAssignment("o3002"))
        {
            saveDir = game.SaveDir;
            ExploreAndTap(game, "Vorn");
            Assert.Contains("Text_Title [text: RED ALERT: RAIDERS]", game.Do("show " + Popups + "/RedAlert"));
            game.Do("tap " + Popups + "/RedAlert/Rightpannel/btn_Engage");
            StartTheChallenge(game);
            WinTheChallenge(game);
            string popup = game.Do("show " + Popups + "/RedAlertSuccess");
            Assert.Contains("Text_SuccessDescription [text: The raiders are driven off; the colony is safe.]", popup);
            Assert.Contains("Text_PlanetName [text: VORN]", popup);
            // Read before the accept, so the check below counts only what the assignment and the
            // red alert pay.
            int command = HUDdisplay.g_iCommand;
            game.Do("tap " + Popups + "/RedAlertSuccess/Anchor - Right/btn_Accept", "wait 1");
            Assert.Null(RedAlertControl.SharedInstance().GetCurrentRedAlert());
            // Winning the red alert was what the assignment asked: its rewards pay the data's 200 command, and the
            // red alert's own income its 100.
            Assert.Contains("Text_Title [text: ASSIGNMENT COMPLETE]", game.Do("show " + Initiate));
            // Twenty seconds let both rewards be credited before the totals are read.
            game.Do("tap " + Initiate + "/Right/btn_Accept", "wait 20");
            Assert.Contains("o3002", AssignmentManager.GetSharedInstance().m_pszCompletedAssignments);
            Assert.Equal(command + 200 + 100, HUDdisplay.g_iCommand);
        }
        // On the next run Vorn's red alert is done: a tap on Vorn offers it no more.
        using (var again = new GameSession(saveDir))
        {
            again.Do("wait 5", "tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Sector1 + "/Vorn", "wait 1");
            // FindActive answers null when the popup is not active.
            Assert.Null(GameHost.FindActive(Popups + "/RedAlert"));
        }
        Directory.Delete(saveDir, true);
    }

    // Each tap on SpendDilithium pays 2 dilithium for 10 energy cubes, recorded against the challenge's mission;
    // below 2 dilithium the button turns grey and refuses.
    [Fact]
    public void DilithiumSpentInAChallengeBuysEnergyCubesUntilTooLittleIsLeft()
    {
        using (var game = StartVornsChallenge())
        {
            Transform cubes = GameHost.FindActive("ChallengeRoot/CubeRoot/NeutralCubes").transform;
            int dilithium = HUDdisplay.g_iDilithium, before = cubes.childCount;
            game.Do("tap " + Challenge + "/Anchor - Top/Panel/SpendDilithium");
            // One tap costs exactly 2 dilithium.
            Assert.Equal(dilithium - 2, HUDdisplay.g_iDilithium);
            // The 10 bought cubes are new children of NeutralCubes.
            Assert.Equal(before + 10, cubes.childCount);
            // The cubes bought, all made during that tap, are collected by taps.
            for (int i = 0; i < 10; i++) game.Do("tap ChallengeRoot/CubeRoot/NeutralCubes/YellowCubes");
            Assert.Equal(10, ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().GetNeutralCubesCount());
            // After one tap every mission entry records the 2 dilithium, stored as the string "2".
            foreach (Hashtable mission in SessionManager.SharedInstance().getDilithiumUsedForMissions().Values) Assert.Equal("2", mission["badges"]);
            while (HUDdisplay.g_iDilithium >= 2) game.Do("tap " + Challenge + "/Anchor - Top/Panel/SpendDilithium");
            int left = HUDdisplay.g_iDilithium;
            // With under 2 dilithium the tap neither charges nor gives cubes.
            game.Do("tap " + Challenge + "/Anchor - Top/Panel/SpendDilithium");
            Assert.Equal(left, HUDdisplay.g_iDilithium);
            Assert.False(GameHost.FindActive(Challenge + "/Anchor - Top/Panel/SpendDilithium").GetComponent<UIButton>().enabled);
        }
    }

    // A run closed in the middle of a challenge in which dilithium was spent: the next run shows the roll-back
    // popup and returns that dilithium, once.
    [Fact]
    public void DilithiumSpentInAChallengeTheGameClosedOnReturnsOnTheNextRun()
    {
        string saveDir;
        int dilithium;
        using (var first = StartVornsChallenge())
        {
            saveDir = first.SaveDir;
            // Read before spending. The next run must bring the total back to exactly this.
            dilithium = HUDdisplay.g_iDilithium;
            // Two taps at 2 each make the 4 the roll-back popup later returns.
            first.Do("tap " + Challenge + "/Anchor - Top/Panel/SpendDilithium", "tap " + Challenge + "/Anchor - Top/Panel/SpendDilithium");
            Assert.Equal(dilithium - 4, HUDdisplay.g_iDilithium);
        }
        const string RollBack = Popups + "/PopUpPanel/Anchor - Center/PopupTypeUnlockHolodeck(Clone)/InsufficientFund_Center";
        // Disposing the first session mid-challenge is the improper close the popup reports.
        using (var game = new GameSession(saveDir))
        {
            string popup = game.Do("wait 5", "show " + RollBack);
            Assert.Contains("lbl_Expansion [text: DILITHIUM ROLL BACK]", popup);
            Assert.Contains("There was an improper close of Raiders at Vorn RedAlert", popup);
            Assert.Contains("lbl_Commd [text: 4]", popup);
            Assert.Equal(dilithium, HUDdisplay.g_iDilithium);
            game.Do("tap " + RollBack + "/Btn_Ok", "wait 1");
            Assert.Null(GameHost.FindActive(RollBack));
        }
        // A third run checks that the dilithium is returned once and the popup does not come back.
        using (var again = new GameSession(saveDir))
        {
            again.Do("wait 5");
            Assert.Null(GameHost.FindActive(RollBack));
            Assert.Equal(dilithium, HUDdisplay.g_iDilithium);
        }
        Directory.Delete(saveDir, true);
    }

    [Fact]
    public void ARedAlertsChallengeLostWhenItsTimeRunsOutEndsWithTheFailurePopupAndLeavesTheAssignmentOpen()
    {
        using (var game = StartVornsChallenge())
        {
            // No cube is spent: the challenge's 60 seconds run out and its failure story plays.
            game.Do("wait 55");
            Assert.Equal(EChallengeState.IN_CHALLENGE, ChallengeControl.SharedInstance().GetCurrentChallenge().GetState());
            game.Do("wait 15");
            Assert.Null(ChallengeControl.SharedInstance().GetCurrentChallenge());
            string popup = game.Do("show " + Popups + "/RedAlertFailure");
            Assert.Contains("Text_Description [text: The raiders broke through and struck the ship.]", popup);
            game.Do("tap " + Popups + "/RedAlertFailure/RightPanel/btn_Exit", "wait 1");
            Assert.Null(RedAlertControl.SharedInstance().GetCurrentRedAlert());
            Assert.Equal(UIController.EUIState.ExplorationMap, UIController.GetSharedInstance().GetCurrentUIState());
            // A lost red alert leaves the assignment accepted but not completed.
            Assert.Contains("o3002", AssignmentManager.GetSharedInstance().m_pszAcceptedAssignments);
            Assert.DoesNotContain("o3002", AssignmentManager.GetSharedInstance().m_pszCompletedAssignments);
        }
    }

    [Fact]
    public void AnEpisodesChallengeWonThroughItsCaptainsLogEndsTheEpisodeWithItsSuccessPopup()
    {
        string saveDir;
        using (var first = new GameSession())
        {
            saveDir = first.SaveDir;
            // The first run only marks the tutorial done. The episode is played on the next run.
            first.Do("wait 5");
            TutorialController.getSharedInstance().shipTutorialCompleted();
        }
        // On the next run the captain is on the bridge: the episode's log is his.
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            ExploreAndTap(game, "Dorra");
            Assert.Contains("Text_EpisodeDescription [text: The relay station at Dorra has gone dark. Find out why.]", game.Do("show " + Popups + "/StartEpisode"));
            // Engage: the episode's cutscene plays, then the captain's log opens.
            game.Do("tap " + Popups + "/StartEpisode/Anchor - Right/btn_Accept", "wait 6");
            string log = game.Do("show " + Popups + "/CaptainsLog");
            Assert.Contains("Text_Captain [text: CAPTAIN]", log);
            Assert.Contains("Text_Log [text: Captain's log: we approach the silent relay at Dorra.]", log);
            // While the log is open no challenge has started yet. Accepting the log leads to the
            // start overlay.
            Assert.Null(ChallengeControl.SharedInstance().GetCurrentChallenge());
            game.Do("tap " + Popups + "/CaptainsLog/Anchor - Right/btn_Accept");
            StartTheChallenge(game);
            WinTheChallenge(game);
            // The episode's only behaviour is done: its success popup, then the map again.
            Assert.Contains("Text_EpisodeDescription [text: The relay is back on line; Dorra can call for help again.]", game.Do("show " + Popups + "/EpisodeSuccess"));
            game.Do("tap " + Popups + "/EpisodeSuccess/Anchor - Right/btn_Accept", "wait 1");
            Assert.Null(EpisodeControl.SharedInstance().GetCurrentEpisode());
            Assert.Equal(UIController.EUIState.ExplorationMap, UIController.GetSharedInstance().GetCurrentUIState());
        }
        Directory.Delete(saveDir, true);
    }

    const string Combat = Popups + "/Challenge_1_5_0_Panel(Clone)";

    // Kessik's red alert (oc12-o2102) is a space combat (oc10-o1202, scenario oc127-o2497): its start overlay
    // waits for the player, who starts it.
    static void StartKessiksCombat(GameSession game)
    {
        game.ThroughTheNarration();
        TutorialController.getSharedInstance().shipTutorialCompleted();
        ExploreAndTap(game, "Kessik");
        Assert.Contains("Text_Title [text: RED ALERT: BLOCKADE]", game.Do("show " + Popups + "/RedAlert"));
        // Ten seconds bring up the combat's start overlay.
        game.Do("tap " + Popups + "/RedAlert/Rightpannel/btn_Engage", "wait 10");
        Assert.Contains("TextAbortMission [text: START MISSION]", game.Do("show " + Combat + "/ChallengeOverlay"));
        game.Do("tap " + Combat + "/ChallengeOverlay/CenterAnchor/StartMissionButton", "wait 1");
        Assert.Equal(EChallengeState.IN_CHALLENGE, ChallengeControl.SharedInstance().GetCurrentChallenge().GetState());
    }

    // Attack cubes come over time; five collected arm the crosshair, and each shot takes 10 of the warship's 20
    // points. With fewer than five the crosshair does nothing.
    [Fact]
    public void ASpaceCombatIsWonByCollectingAttackCubesAndFiringTwiceOnTheWarship()
    {
        using (var game = new GameSession())
        {
            StartKessiksCombat(game);
            STChallenge combat = ChallengeControl.SharedInstance().GetCurrentChallenge();
            // With fewer than five attack cubes the crosshair fires nothing, so the warship keeps
            // its 20 points.
            game.Do("tap " + Combat + "/RightAnchor/CrossHair", "wait 0.5");
            Assert.Equal(20, combat.GetAllEnemiesHealthList()[0]);
            // A cube held down while more come: those made during that touch are collected by later taps too.
            var before = new System.Collections.Generic.List<ChallengeCube>(combat.GetCubeManager().GetChallengeAttackCubesList());
            // Cubes made during the 6-second hold are found below as those not in the list taken
            // before it.
            game.Do("wait 2", "hold ChallengeRoot/CubeRoot/AttackCubes/RedCubes 6");
            var made = new System.Collections.Generic.List<ChallengeCube>(combat.GetCubeManager().GetChallengeAttackCubesList());
            made.RemoveAll(before.Contains);
            Assert.NotEmpty(made);
            // Up to 30 taps of half a second, stopping at 10 cubes: enough for two shots of five.
            for (int i = 0; i < 30 && combat.GetCubeManager().GetAttackCubesCount() < 10; i++) game.Do("tap ChallengeRoot/CubeRoot/AttackCubes/RedCubes", "wait 0.5");
            Assert.Contains(made, cube => cube.m_IsCollected);
            // One shot takes the warship from 20 to 10 points and the cubes from 10 to 5.
            game.Do("tap " + Combat + "/RightAnchor/CrossHair", "wait 2");
            Assert.Equal(10, combat.GetAllEnemiesHealthList()[0]);
            Assert.Equal(5, combat.GetCubeManager().GetAttackCubesCount());
            // The second shot takes the last 10 points. Ten seconds cover the success story.
            game.Do("tap " + Combat + "/RightAnchor/CrossHair", "wait 10");
            Assert.Null(ChallengeControl.SharedInstance().GetCurrentChallenge());
            string popup = game.Do("show " + Popups + "/RedAlertSuccess");
            Assert.Contains("Text_SuccessDescription [text: The blockade is broken; Kessik is free.]", popup);
            game.Do("tap " + Popups + "/RedAlertSuccess/Anchor - Right/btn_Accept", "wait 1");
            Assert.Null(RedAlertControl.SharedInstance().GetCurrentRedAlert());
        }
    }

    // Left alone, the warship fires every 6 seconds for a quarter of the officer's health: the combat is lost.
    [Fact]
    public void ASpaceCombatIsLostWhenTheWarshipsFireWearsTheOfficerDown()
    {
        using (var game = new GameSession())
        {
            StartKessiksCombat(game);
            // Shots at 6, 12 and 18 seconds take three quarters of the officer's health, so at 20
            // seconds the combat still runs. The fourth shot at 24 ends it, and by 35 the failure
            // story is done.
            game.Do("wait 20");
            Assert.Equal(EChallengeState.IN_CHALLENGE, ChallengeControl.SharedInstance().GetCurrentChallenge().GetState());
            game.Do("wait 15");
            Assert.Null(ChallengeControl.SharedInstance().GetCurrentChallenge());
            Assert.Contains("Text_Description [text: The warship drove the ship off.]", game.Do("show " + Popups + "/RedAlertFailure"));
            game.Do("tap " + Popups + "/RedAlertFailure/RightPanel/btn_Exit", "wait 1");
            Assert.Null(RedAlertControl.SharedInstance().GetCurrentRedAlert());
        }
    }

    const string PvPUI = "GameUI/Camera/Root/GameUI";

    // A player past the PvP tutorial, with its profile and a ship with two cards, presses the HUD's events (or arena) button.
    static GameSession EnterTheEvents(System.Action before = null)
    {
        return EnterThePvP("btn_Challenge", before);
    }

    static GameSession EnterThePvP(string button, System.Action before = null)
    {
        GameSession game = GameSession.PastTheTutorial();
        // The set-up given here runs after the tutorial but before the PvP status is set and the
        // button is pressed.
        before?.Invoke();
        PVPTutorialController.GetSharedInstance().UpdateTutorialStatus(-1);
        // "Admiral" is the name the leaderboard test looks for.
        SessionManager.SharedInstance().SavePlayerDetails("Admiral", "", "1", 0);
        SessionManager.SharedInstance().AddSelectedship(new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc130-o3001")));
        // These two cards are the ones the deck building picks as Attack and Attack#2, and that
        // the battle plays.
        SessionManager.SharedInstance().AddCardToDeck(new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-o3201")));
        SessionManager.SharedInstance().AddCardToDeck(new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-o3202")));
        game.Do("wait 1", "tap " + Popups + "/MainMenu/Anchor - Bottom/" + button, "wait 2");
        return game;
    }

    const string Systems = PvPUI + "/Challengesystems";
    const string Lives = Systems + "/Anchor - Bottom/PanelStaticRooms/nextlife_button";
    const string SystemStory = "GameUI/Camera/MissionSuccessPopUp(Clone)";

    // The event of the server's schedule: its story accepted, the ship and its two cards put into the event's deck.
    static void AcceptTheEventAndBuildItsDeck(GameSession game)
    {
        game.Do("tap " + PvPUI + "/ChallengeTab/Scrollview/Grid/ChallengeCell(Clone)", "wait 1", "tap " + SystemStory + "/Anchor - Right/btn_Accept", "wait 1");
        string cards = PvPUI + "/OfficerSelectionPanel/BoxPanel/CardsScrollView/UIGrid/";
        // The ship's cell is named after the first listed ship's GuildNumber.
        game.Do("tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", "tap " + PvPUI + "/ShipSelectionScreen/UIGrid/" + ShipSelection.m_AllShips[0].GuildNumber, "wait 1",
            "tap " + PvPUI + "/DeckCreationScreen/Slots/Slot1", "wait 1", "tap " + PvPUI + "/ShipDetails/Anchor - Bottom/PanelStaticRooms/Assigncards", "wait 1",
            "tap " + cards + "Attack", "wait 1", "tap " + cards + "Attack#2", "wait 1",
            "tap " + PvPUI + "/OfficerSelectionPanel/Done", "wait 1", "tap " + PvPUI + "/ShipDetails/Btn_close", "wait 1");
    }

    [Fact]
    public void APvPEventIsEnteredALostBattleSpendsALifeAndTheLifeComesBackOnItsTimer()
    {
        using (var game = EnterTheEvents())
        {
            // The server's event, with its systems from the event's data.
            Assert.Contains("Name [text: Klingon Border Patrol]", game.Do("show " + PvPUI + "/ChallengeTab"));
            AcceptTheEventAndBuildItsDeck(game);
            string systems = game.Do("show " + Systems + "/Subsystems");
            Assert.Contains("Name [text: Kessik]", systems);
            Assert.Contains("Name [text: Gamma Hromi]", systems);
            Lives lives = ChallengeManger.GetSharedInstance().LivesManger;
            Assert.Equal(3, lives.numberoflifes);
            Assert.Contains("LIVES ARE FULL", game.Do("show " + Lives));
            // Kessik's story, then its battle against the system's bot deck, lost by playing no card.
            game.Do("tap " + Systems + "/Subsystems/1/o4001", "wait 2");
            Assert.Contains("A Klingon scout guards the Kessik system.", game.Do("show " + SystemStory));
            // No card is played for 92 seconds, so the battle runs to its defeat.
            game.Do("tap " + SystemStory + "/Anchor - Right/btn_Accept", "wait 92");
            Assert.Contains("Result [text: DEFEAT!]", game.Do("show " + PvPUI + "/VictoryScreen"));
            Assert.Equal(2, lives.numberoflifes);
            game.Do("tap " + PvPUI + "/VictoryScreen/Anchor - Right/btn_Accept", "wait 1");
            Assert.Equal(PVP_UIController.EUIState.ChallengeTaskSelection, PVP_UIController.GetSharedInstance().GetState());
            Assert.Contains("NEXT LIFE IN", game.Do("show " + Lives));
            Assert.Equal(2, SessionManager.SharedInstance().GetchallengeLifes());
            // The master values' two minutes after the loss the life is back.
            int left = lives.timer.totalsecounds;
            Assert.InRange(left, 30, 120);
            // With 100 seconds left, the life is still missing at 95 and back by 105. The 5
            // seconds on each side absorb timing slack.
            game.Do("wait " + (left - 5));
            Assert.Equal(2, lives.numberoflifes);
            game.Do("wait 10");
            Assert.Equal(3, lives.numberoflifes);
            Assert.Contains("LIVES ARE FULL", game.Do("show " + Lives));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    // An event the game has no data for comes first in the server's schedule: it gets no cell, and the next
    // event's cell counts down its own two hours.
    [Fact]
    public void AnEventAfterOneWithoutDataShowsItsOwnCountdown()
    {
        var shipped = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(GameServer.Schedule.File));
        var e1 = shipped["tournaments"][0];
        // Cloned before the end date is set below, so the unknown event keeps the shipped end
        // date.
        var unknown = e1.DeepClone();
        unknown["fields"]["code"] = "e0";
        unknown["fields"]["associatedChallenge"] = "oc139-o9999";
        // Two hours from now: 7200 seconds. The clone below carries this end date because it is
        // taken after the change.
        e1["fields"]["endDate"] = (System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 7200).ToString();
        shipped["tournaments"] = new System.Text.Json.Nodes.JsonArray(unknown, e1.DeepClone());
        // Emptied so that no launch announcement covers the PvP screen.
        shipped["announcements"] = new System.Text.Json.Nodes.JsonArray();
        GameSession.WithSchedule(shipped.ToJsonString(), () =>
        {
            using (var game = EnterTheEvents())
            {
                string cell = game.Do("show " + PvPUI + "/ChallengeTab/Scrollview/Grid/ChallengeCell(Clone)");
                Assert.Contains("Name [text: Klingon Border Patrol]", cell);
                // Two hours less the seconds the run took read 01:59. Matching only the prefix
                // leaves the last digit of the minutes free.
                Assert.Contains("Numbers_Text [text: 01:5", cell);
            }
        });
    }

    // An event whose schedule gives no end date is open-ended: its story accepted, the player stays in the event.
    [Fact]
    public void AnEventWithoutAnEndDateKeepsThePlayerInIt()
    {
        var shipped = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(GameServer.Schedule.File));
        // Remove is a JsonObject member, hence AsObject.
        shipped["tournaments"][0]["fields"].AsObject().Remove("endDate");
        shipped["announcements"] = new System.Text.Json.Nodes.JsonArray();
        GameSession.WithSchedule(shipped.ToJsonString(), () =>
        {
            using (var game = EnterTheEvents())
            {
                game.Do("tap " + PvPUI + "/ChallengeTab/Scrollview/Grid/ChallengeCell(Clone)", "wait 1", "tap " + SystemStory + "/Anchor - Right/btn_Accept", "wait 2");
                Assert.Equal(PVP_UIController.EUIState.ChallengeTaskSelection, PVP_UIController.GetSharedInstance().GetState());
            }
        });
    }

    // Kessik's battle won with the deck's two weapons: the system is done, and no life is spent.
    [Fact]
    public void AnEventsBattleWonWithTheDecksWeaponsCountsItsSystemDone()
    {
        using (var game = EnterTheEvents())
        {
            AcceptTheEventAndBuildItsDeck(game);
            game.Do("tap " + Systems + "/Subsystems/1/o4001", "wait 2", "tap " + SystemStory + "/Anchor - Right/btn_Accept", "wait 8");
            // At most eight turns, each playing both cards at the o3002 target, stopping once the
            // battle is over.
            for (int turn = 0; turn < 8 && !PvPBattle.GetSharedInstance().m_gameover; turn++)
                game.Do("tap " + PvPUI + "/BattleScreenPanel/UIGrid2/o3201/o3201", "wait 1", "tap " + PvPUI + "/BattleRoot/o3002", "wait 3",
                    "tap " + PvPUI + "/BattleScreenPanel/UIGrid2/o3202/o3202", "wait 1", "tap " + PvPUI + "/BattleRoot/o3002", "wait 15");
            Assert.Contains("Result [text: VICTORY!]", game.Do("show " + PvPUI + "/VictoryScreen"));
            game.Do("tap " + PvPUI + "/VictoryScreen/Anchor - Right/btn_Accept", "wait 10");
            Assert.Contains("Count [text: 1/1]", game.Do("show " + Systems + "/Subsystems/1/o4001"));
            // A won battle spends no life.
            Assert.Equal(3, ChallengeManger.GetSharedInstance().LivesManger.numberoflifes);
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    const string OutOfLives = PvPUI + "/PopupTypeExpansion(Clone)/InsufficientFund_Center";

    // A player whose event lives were all spent just now (by the spent dilithium given) taps the event's first system.
    static GameSession OutOfLivesAtTheFirstSystem(int dilithiumSpent)
    {
        GameSession game = EnterTheEvents(() =>
        {
            // Set inside before, so the event opens with its lives already spent.
            SessionManager.SharedInstance().AddTimestampforchallengelifes((int)GameServer.Backend.Now, 0, true);
            // Spending 20 of the 25 held leaves 5, below the refill's cost of 10.
            HUDdisplay.ChangeCostValues(false, 0, 0, 0, dilithiumSpent, 0, 0);
        });
        AcceptTheEventAndBuildItsDeck(game);
        Assert.Equal(0, ChallengeManger.GetSharedInstance().LivesManger.numberoflifes);
        game.Do("tap " + Systems + "/Subsystems/1/o4001", "wait 2");
        Assert.Contains("Please wait for lives to regenerate or instantly refill with  Dilithium", game.Do("show " + OutOfLives));
        Assert.Contains("lbl_cost [text: 10]", game.Do("show " + OutOfLives));
        return game;
    }

    [Fact]
    public void WithNoLivesLeftAnEventsBattleIsRefusedUntilTheLivesAreBoughtForDilithium()
    {
        using (var game = OutOfLivesAtTheFirstSystem(0))
        {
            // Refused: the system's story never opens.
            Assert.Null(GameHost.FindActive(SystemStory));
            int dilithium = HUDdisplay.g_iDilithium;
            game.Do("tap " + OutOfLives + "/Btn_Ok", "wait 1");
            Assert.Equal(3, ChallengeManger.GetSharedInstance().LivesManger.numberoflifes);
            Assert.Equal(dilithium - 10, HUDdisplay.g_iDilithium);
            Assert.Equal(3, SessionManager.SharedInstance().GetchallengeLifes());
            // Now the system's story and its battle.
            game.Do("tap " + Systems + "/Subsystems/1/o4001", "wait 2");
            Assert.Contains("A Klingon scout guards the Kessik system.", game.Do("show " + SystemStory));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void LivesAreNotBoughtWithoutTheDilithiumTheyCost()
    {
        using (var game = OutOfLivesAtTheFirstSystem(20))
        {
            game.Do("tap " + OutOfLives + "/Btn_Ok", "wait 1");
            Assert.Contains("You do not have the required amount of dilithium to speed up.", game.Do("show " + PvPUI + "/PopupType1(Clone)"));
            Assert.Equal(0, ChallengeManger.GetSharedInstance().LivesManger.numberoflifes);
            // A refused refill takes nothing: 25 - 20 = 5 remain.
            Assert.Equal(5, HUDdisplay.g_iDilithium);
        }
    }

    [Fact]
    public void TheLeaderBoardOpensFromThePvPMenuWithThePlayersTheServerRanks()
    {
        // The shipped schedule, its power hour too (less its launch announcement, which would greet the player first).
        var shipped = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(GameServer.Schedule.File));
        // Removes only the launch announcement. The rest of the shipped schedule, its power hour
        // included, stays.
        shipped["announcements"] = new System.Text.Json.Nodes.JsonArray();
        GameSession.WithSchedule(shipped.ToJsonString(), () =>
        {
            using (var game = EnterThePvP("btn_Arena"))
            {
                // Another player's scores, as its device sent them; the player's own were sent on entering the arena.
                GameServer.Users.AddPlayer("kor", new System.Collections.Generic.Dictionary<string, string>
                    { ["shipname"] = "Kor", ["level"] = "9", ["guild"] = "o3402", ["guildrankpoints"] = "250", ["imageindex"] = "3" });
                string board = PvPUI + "/LeaderBoard";
                game.Do("tap " + PvPUI + "/MainMenuPanel/LeaderBoard", "wait 2");
                string ranks = game.Do("show " + board + "/Menu_Center/DraggablePanel/Grid");
                Assert.Contains("NameText [text: Kor]", ranks);
                Assert.Contains("RankPoints [text: 250]", ranks);
                Assert.Contains("NameText [text: Admiral]", ranks);
                // Kor, with 250 rank points, must be listed before the player.
                Assert.True(ranks.IndexOf("Kor") < ranks.IndexOf("Admiral"));
                // My rank: the players near the player's own rank, the player among them.
                game.Do("tap " + board + "/Menu_Top/MenuTopPannel_13", "wait 2");
                Assert.Contains("NameText [text: Admiral]", game.Do("show " + board + "/Menu_Center/DraggablePanel/Grid"));
                // The events' tab: the server's event, none has finished it yet.
                game.Do("tap " + board + "/Menu_Top/MenuTopPannel_15", "wait 2");
                string events = game.Do("show " + board);
                Assert.Contains("Name [text: Klingon Border Patrol]", events);
                // No one has finished the event yet, so its tab lists no player.
                Assert.Contains("Event in Progress...", events);
                Assert.DoesNotContain("NameText [text: Kor]", events);
                // Leaving the events' tab brings the players' ranks back.
                game.Do("tap " + board + "/Menu_Top/MenuTopPannel_12", "wait 2");
                Assert.Contains("NameText [text: Kor]", game.Do("show " + board));
                game.Do("tap " + board + "/Menu_Right/Back", "wait 1");
                Assert.Null(GameHost.FindActive(board));
                // Back closes the leaderboard and returns to the deck selection the arena opened
                // on.
                Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
                Assert.DoesNotContain("Exception", game.Output);
            }
        });
    }
}
