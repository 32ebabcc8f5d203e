using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class ExplorationAndMissionsTests
{
    /// <summary>
    /// The sector's node under GameUI: its systems are tapped as its children, by name.
    /// </summary>
    const string Sector1 = "GameUI/Camera/Anchor/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001";
    const string Unexplored = "GameUI/Camera/Anchor/ExplorationMapPanel/PanelUnexplored";
    const string Popups = "GameUI/Camera/Anchor";
    const string Hud = "GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel";

    /// <summary>
    /// Marks the ship tutorial done in this same run without playing it, unlike
    /// GameSession.PastTheTutorial, which restarts on the save.
    /// </summary>
    static void PastTheTutorial(GameSession game)
    {
        game.ThroughTheNarration();
        TutorialController.getSharedInstance().shipTutorialCompleted();
    }

    const string Probing = "GameUI/Camera/Anchor/ExplorationMapPanel/PanelProbing";
    const string SpeedUpPopup = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center";

    // Two systems probed by taps: the second's ENGAGE is refused while the only probe is out; the first is sped up for
    // dilithium, and each report is accepted by the probing panel's button.
    [Fact]
    public void TwoSystemsAreProbedAndTheirReportsAcceptedByTapsOneSpedUpAndEngageRefusedWithoutAProbe()
    {
        using (var game = new GameSession())
        {
            PastTheTutorial(game);
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 2");
            Assert.Contains("Trexel Prime [spriteName: o1552_1]", game.Do("show " + Sector1));
            game.Do("tap " + Sector1 + "/Trexel Prime", "wait 1");
            // g_ptrClickedPlanet is the last system tapped, so it is taken right after each tap,
            // before another tap replaces it.
            ExplorationMapMenuAction prime = ExplorationMapMenuAction.g_ptrClickedPlanet;
            Assert.Equal(UIController.EUIState.ExplorationProbe, UIController.GetSharedInstance().GetCurrentUIState());
            // Engage: the only probe leaves for the system's exploration time (60 seconds in the data).
            game.Do("tap " + Unexplored + "/BottomPannel_04", "wait 1");
            Assert.Equal(ESystemStatus.PROBING_SYSTEM, prime.GetSystemStatus());
            // The session keys systems by code: o1552 is Trexel Prime, and o1553 is Kelvar.
            Assert.Equal("statusExploring", SessionManager.SharedInstance().GetQuadrantSystemStatus("o1552")["Status"]);
            // No probe is left for Kelvar: its ENGAGE says so and sends nothing.
            Assert.Contains("Text_engage [text: PROBE REQUIRED]", game.Do("tap " + Sector1 + "/Kelvar", "wait 1", "show " + Unexplored));
            ExplorationMapMenuAction kelvar = ExplorationMapMenuAction.g_ptrClickedPlanet;
            game.Do("tap " + Unexplored + "/BottomPannel_04", "wait 1");
            Assert.Equal(ESystemStatus.NONE, kelvar.GetSystemStatus());
            // Trexel Prime's probe is sped up for the dilithium its remaining time costs.
            game.Do("tap " + Sector1 + "/Trexel Prime", "wait 1");
            Assert.Contains("Finish exploring Trexel Prime now?", game.Do("tap " + Probing + "/BottomPannel_04", "wait 1", "show GameUI/Camera/Anchor/PopUpPanel"));
            game.Do("tap " + SpeedUpPopup + "/Btn_Ok", "wait 2");
            // This is the dilithium left once the remaining time is paid for; a change to the
            // starting balance or to the price moves it.
            Assert.Equal(19, HUDdisplay.g_iDilithium);
            Assert.Equal(ESystemStatus.REPORT_READY, prime.GetSystemStatus());
            // Its report is accepted by the panel's button: the system is explored.
            game.Do("tap " + Sector1 + "/Trexel Prime", "wait 1", "tap " + Probing + "/BottomPannel_04", "wait 1");
            Assert.Equal("statusExplored", SessionManager.SharedInstance().GetQuadrantSystemStatus("o1552")["Status"]);
            Assert.Equal(ESystemStatus.MISSION_READY, prime.GetSystemStatus());
            // The probe is back: Kelvar is probed for its two minutes, and its report accepted the same way.
            Assert.Contains("Text_engage [text: ENGAGE]", game.Do("tap " + Sector1 + "/Kelvar", "wait 1", "show " + Unexplored));
            // 125 seconds outlasts Kelvar's two minutes with a few seconds to spare.
            game.Do("tap " + Unexplored + "/BottomPannel_04", "wait 125");
            Assert.Equal(ESystemStatus.REPORT_READY, kelvar.GetSystemStatus());
            game.Do("tap " + Sector1 + "/Kelvar", "wait 1", "tap " + Probing + "/BottomPannel_04", "wait 1");
            Assert.Equal("statusExplored", SessionManager.SharedInstance().GetQuadrantSystemStatus("o1553")["Status"]);
        }
    }

    [Fact]
    public void AProbeSentBeforeTheGameClosedIsStillOutOnTheNextRunAndReportsWhenItsTimeIsUp()
    {
        // Kept outside the first session so that the second can open the same save.
        string saveDir;
        using (var game = new GameSession())
        {
            saveDir = game.SaveDir;
            PastTheTutorial(game);
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Sector1 + "/Trexel Prime");
            // The session is closed twenty seconds into the probe's sixty, with the probe still
            // out.
            game.Do("tap " + Unexplored + "/BottomPannel_04", "wait 20");
        }
        using (var game = new GameSession(saveDir))
        {
            // Gives the second run time to load its save and build the map.
            game.Do("wait 5");
            // The map is built while loading: the system goes on probing, the probe still out.
            ExplorationMapMenuAction planet = GameObject.Find("GameUI").transform.FindChild(Sector1.Substring(7) + "/Trexel Prime").GetComponent<ExplorationMapMenuAction>();
            Assert.Equal(ESystemStatus.PROBING_SYSTEM, planet.GetSystemStatus());
            Assert.Equal(0, ExplorationControl.SharedInstance().m_AvailableProbes);
            // Timer durations are in milliseconds: 60000 is the system's sixty seconds.
            Assert.Equal(60000f, planet.GetSystemTimer().GetDuration());
            // (The engine's clock starts again from the real time: the saved end is a minute or so ahead.)
            game.Do("wait 75");
            // Once its time is up, the probe is counted back in among the available ones.
            Assert.Equal(ESystemStatus.REPORT_READY, planet.GetSystemStatus());
            Assert.Equal(1, ExplorationControl.SharedInstance().m_AvailableProbes);
        }
        // Dispose leaves the save folder so that it can be reopened; the test removes it when
        // done.
        Directory.Delete(saveDir, true);
    }

    // Opens the map, probes the system and accepts its report: the system's first task is ready.
    static ExplorationMapMenuAction ExploreSystem(GameSession game, string system)
    {
        game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Sector1 + "/" + system);
        ExplorationMapMenuAction planet = ExplorationMapMenuAction.g_ptrClickedPlanet;
        // 125 seconds covers a two-minute probe. The report is accepted on the probing panel,
        // which a second tap on the system opens.
        game.Do("tap " + Unexplored + "/BottomPannel_04", "wait 125", "tap " + Sector1 + "/" + system, "wait 1", "tap " + Probing + "/BottomPannel_04", "wait 1");
        Assert.Equal(ESystemStatus.MISSION_READY, planet.GetSystemStatus());
        return planet;
    }

    // Taps the system (its mission popup opens), accepts, assigns Captain Tarik and engages.
    static void EngageWithTheCaptain(GameSession game, string system)
    {
        game.Do("tap " + Sector1 + "/" + system, "wait 1", "tap " + Popups + "/StartMission/Anchor - Right/btn_Accept", "wait 1");
        // The officer count confirms that the mission popup opened with nobody chosen yet.
        Assert.Contains("Text-SelectedOfficers [text: SELECTED OFFICERS: 0/1]", game.Do("show " + Popups + "/MissionInfo"));
        game.Do("tap " + Popups + "/MissionInfo/OfficersGrid/o1001", "wait 1");
        Assert.Contains("Text_Engage [text: ENGAGE (1/1)]", game.Do("show " + Popups + "/MissionInfo"));
        game.Do("tap " + Popups + "/MissionInfo/BottomAnchor/Menu/Engage", "wait 1");
    }

    [Fact]
    public void AMissionWithAnOfficerSucceedsOnItsTimerRewardsTheOfficerAndFreesHimForTheNext()
    {
        using (var game = new GameSession())
        {
            PastTheTutorial(game);
            ExplorationMapMenuAction kelvar = ExploreSystem(game, "Kelvar");
            // Taken before the mission, to compare with the five points it awards.
            int science = OfficerScience("o1001");
            EngageWithTheCaptain(game, "Kelvar");
            // The mission costs 20 command and runs 120 seconds (its data).
            Assert.Equal(ESystemStatus.MISSION_ACTIVE, kelvar.GetSystemStatus());
            // 480 is 500 less the mission's 20; the assignments test's 650 grows from the same
            // 500.
            Assert.Contains("Text_CommandNo [text: 480]", game.Do("show " + Hud));
            // Checked on both sides of the 120 seconds: no popup at 100, and the success popup at
            // 125.
            game.Do("wait 100");
            Assert.DoesNotContain("MissionSuccess", game.Do("show " + Popups));
            game.Do("wait 25");
            string popup = game.Do("show " + Popups + "/MissionSuccess");
            Assert.Contains("Text_Title [text: Gas Giant Survey]", popup);
            // The label's newline comes back escaped, so the expected text holds a backslash and
            // an n.
            Assert.Contains("The survey charted the storms of Kelvar.\\n5 Science skill points awarded to officers.", popup);
            game.Do("tap " + Popups + "/MissionSuccess/Anchor - Right/btn_Accept", "wait 1");
            Assert.Empty(kelvar.GetRemainingTasks());
            Assert.Equal(science + 5, OfficerScience("o1001"));
            // With no task left, Kelvar tapped again shows the system completed.
            Assert.Contains("Text_Completed", game.Do("tap " + Sector1 + "/Kelvar", "wait 1", "show " + Probing));
            game.Do("tap " + Probing + "/BottomPannel_05", "wait 1");
            // The mission is over and its officer back: the same captain goes on Orvane's mission next.
            Assert.Empty(MissionControl.SharedInstance().m_pszMissionList);
            ExplorationMapMenuAction orvane = ExploreSystem(game, "Orvane");
            EngageWithTheCaptain(game, "Orvane");
            Assert.Equal(ESystemStatus.MISSION_ACTIVE, orvane.GetSystemStatus());
        }
    }

    [Fact]
    public void AMissionRunningWhenTheGameClosedGoesOnInTheNextRunAndEndsWithItsPopup()
    {
        string saveDir;
        using (var game = new GameSession())
        {
            saveDir = game.SaveDir;
            PastTheTutorial(game);
            ExploreSystem(game, "Kelvar");
            EngageWithTheCaptain(game, "Kelvar");
            // Closed twenty seconds into the mission's 120, so it has to go on from the save.
            game.Do("wait 20");
        }
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            ExplorationMapMenuAction kelvar = GameObject.Find("GameUI").transform.FindChild(Sector1.Substring(7) + "/Kelvar").GetComponent<ExplorationMapMenuAction>();
            Assert.Equal(ESystemStatus.MISSION_ACTIVE, kelvar.GetSystemStatus());
            // The reloaded mission is the only one running; it is not added a second time.
            Assert.Single(MissionControl.SharedInstance().m_pszMissionList);
            // It runs its 120 seconds from the saved start.
            Assert.Equal(120000f, kelvar.GetSystemTimer().GetDuration());
            // (The engine's clock starts again from the real time: the saved end is a few minutes ahead.)
            game.Do("wait 300");
            Assert.Contains("Text_Title [text: Gas Giant Survey]", game.Do("show " + Popups + "/MissionSuccess"));
        }
        Directory.Delete(saveDir, true);
    }

    [Fact]
    public void AMissionBeyondItsOfficersFailsOnItsTimerAndTheOfficerComesBackSick()
    {
        using (var game = new GameSession())
        {
            PastTheTutorial(game);
            // The distress call asks for combat skill beyond any officer's: its chance of success is nil.
            ExplorationMapMenuAction orvane = ExploreSystem(game, "Orvane");
            EngageWithTheCaptain(game, "Orvane");
            Assert.Equal(ESystemStatus.MISSION_ACTIVE, orvane.GetSystemStatus());
            // Waits past the mission's timer. A failure shows its own popup instead of the success
            // one.
            game.Do("wait 125");
            Assert.DoesNotContain("MissionSuccess", game.Do("show " + Popups));
            string popup = game.Do("show " + Popups + "/MissionFailure");
            Assert.Contains("Text_EpisodeDescription [text: The storm drove the away team back; an officer was hurt.]", popup);
            game.Do("tap " + Popups + "/MissionFailure/Anchor - Right/btn_Accept", "wait 1");
            // The mission is still to do; the officer it injured heals in the sick bay.
            Assert.Empty(MissionControl.SharedInstance().m_pszMissionList);
            Assert.Equal(ESystemStatus.MISSION_READY, orvane.GetSystemStatus());
            // The failed task is still the system's one remaining task, so the same popup offers
            // it again.
            Assert.Single(orvane.GetRemainingTasks());
            Assert.Contains("Text_Title [text: DISTRESS CALL]", game.Do("tap " + Sector1 + "/Orvane", "wait 1", "show " + Popups + "/StartMission"));
            // The officer is matched by avatar, because the sick list holds avatars, not codes.
            Assert.Contains(Avatar.GetAvatarByOfficerCode("o1001"), Avatar.GetAllSickOfficers());
        }
    }

    // The HUD's assignments button opens the panel with the level's assignments; a tap on an item opens its popup,
    // whose accept takes it on. Probing Kelvar completes the first: its rewards are paid, no popup stays behind and the
    // HUD is back.
    [Fact]
    public void TwoAssignmentsAcceptedFromThePanelOneCompletedAndPaidWithNoPopupLeftBehind()
    {
        // Starts on a save whose tutorial ended in an earlier run, with no narration to tap
        // through.
        using (var game = GameSession.PastTheTutorial())
        {
            const string Initiate = Popups + "/PopUpPanel/Anchor - Center/AssignmentInitiatePopup(Clone)";
            // Panel is a whole tap command, not a path, so it is passed to Do as it stands.
            const string Panel = "tap " + Popups + "/MainMenu/Anchor - Bottom/btn_Assignment";
            const string Grid = Popups + "/Assignments/Center Anchor/Grid";
            string list = game.Do(Panel, "wait 1", "show " + Grid);
            Assert.Contains("Text_Objective [text: EXPLORE KELVAR]", list);
            Assert.Contains("Text_Objective [text: DEFEND VORN]", list);
            Assert.Contains("Text_Title [text: EXPLORE KELVAR]", game.Do("tap " + Grid + "/o3001", "wait 1", "show " + Initiate));
            game.Do("tap " + Initiate + "/Right/btn_Accept", "wait 1", Panel, "wait 1", "tap " + Grid + "/o3002", "wait 1");
            Assert.Contains("Text_Title [text: DEFEND VORN]", game.Do("show " + Initiate));
            game.Do("tap " + Initiate + "/Right/btn_Accept", "wait 1");
            // Accepted assignments are kept in the order they were taken.
            Assert.Equal(new[] { "o3001", "o3002" }, AssignmentManager.GetSharedInstance().m_pszAcceptedAssignments.ToArray());
            // Probing Kelvar does what the first asks: the completed assignment shows its popup.
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Sector1 + "/Kelvar");
            // One second after ENGAGE is enough: sending the probe completes EXPLORE KELVAR,
            // without waiting for a report.
            game.Do("tap " + Unexplored + "/BottomPannel_04", "wait 1");
            string popup = game.Do("show " + Initiate);
            Assert.Contains("Text_Title [text: ASSIGNMENT COMPLETE]", popup);
            Assert.Contains("Text_Enagage [text: REWARDS]", popup);
            // The 20 seconds let the rewards show and close before anything is checked.
            game.Do("tap " + Initiate + "/Right/btn_Accept", "wait 20");
            Assert.Contains("o3001", AssignmentManager.GetSharedInstance().m_pszCompletedAssignments);
            Assert.Equal(new[] { "o3002" }, AssignmentManager.GetSharedInstance().m_pszAcceptedAssignments.ToArray());
            // The rewards' congratulation has paid the 150 command of the data; the screen it was asked from is back,
            // with no popup left; the completed one is no longer among those the panel lists.
            Assert.Equal(650, HUDdisplay.g_iCommand);
            string screen = game.Do("show " + Popups);
            Assert.Contains("Trexelian Sector 001", screen);
            // No node with "Popup" in its name may remain under the anchor.
            Assert.DoesNotContain("Popup", screen);
            // The HUD, off while the rewards showed, answers again there.
            Assert.Contains("Btn_Settings", game.Do("tap " + Popups + "/MainMenu/Anchor - Bottom/btn_Menu", "wait 1", "show GameUI/MenuScreen(Clone)"));
            // Level 1's list now leaves out the completed o3001 and holds o3002 alone.
            Assert.Equal("o3002", Assert.Single(AssignmentManager.GetSharedInstance().GetCurrentLevelAssignments(1)).code);
        }
    }

    /// <summary>
    /// Reads the Science held in the session's officer data, so the reward counts only once the
    /// session has it. The key is used as the session spells it.
    /// </summary>
    static int OfficerScience(string code)
    {
        Hashtable purchased = SessionManager.SharedInstance().GetOfficerDetailsSession()["PurchasedOfiicerCodes"] as Hashtable;
        return new OfficerInfo(purchased[code] as Hashtable).Science;
    }
}
