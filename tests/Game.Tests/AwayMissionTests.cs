using System.IO;
using UnityEngine;
using Xunit;

public class AwayMissionTests
{
    /// <summary>
    /// Full paths from the scene's root, as the tap and show commands take them. Challenge is the
    /// challenge panel that the game creates under the popups' anchor, which is why its name ends
    /// in "(Clone)".
    /// </summary>
    const string Sector1 = "GameUI/Camera/Anchor/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001";
    const string Unexplored = "GameUI/Camera/Anchor/ExplorationMapPanel/PanelUnexplored";
    const string Probing = "GameUI/Camera/Anchor/ExplorationMapPanel/PanelProbing";
    const string Popups = "GameUI/Camera/Anchor";
    const string Challenge = Popups + "/Challenge_1_4_1_Panel(Clone)";

    // Past the tutorial (the captain takes the bridge on the next run), the rest of the bridge crew joins the captain.
    static GameSession PlayerWithTheBridgeCrew()
    {
        string saveDir;
        // The first session is disposed before the second opens on the same save folder, so the
        // second run starts from what the first left there.
        using (var first = new GameSession())
        {
            saveDir = first.SaveDir;
            first.Do("wait 5");
            TutorialController.getSharedInstance().shipTutorialCompleted();
        }
        var game = new GameSession(saveDir);
        game.Do("wait 5");
        // Each of these seven officers is added as purchased and then assigned at its rank. That
        // fills the ranks around the captain.
        foreach (string code in new[] { "o1011", "o1012", "o1013", "o1014", "o1015", "o1016", "o1017" })
        {
            Avatar officer = CharacterControl.SharedInstance().InitAvatar("oc110-" + code);
            SessionManager.SharedInstance().AddPurchasedOfficers(officer);
            Avatar.SetAssignedOfficerAtRank(officer, true);
        }
        // The caller owns the session. It disposes it and then deletes its SaveDir, as the tests
        // below do.
        return game;
    }

    // Selka is probed and its report accepted; tapping it again opens its away mission, which is accepted: the
    // cutscene and the intro play, then the crew selection opens with the captain the mission names pre-selected.
    static ExplorationMapMenuAction OpenTheAwayMission(GameSession game)
    {
        game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Sector1 + "/Selka");
        // Read right after the first tap on Selka, while this still names that planet. The tests
        // later check its remaining tasks through it.
        ExplorationMapMenuAction selka = ExplorationMapMenuAction.g_ptrClickedPlanet;
        // The first BottomPannel_04 starts the probe. The 125 seconds let it finish before Selka
        // is tapped again and its report is accepted on the probing panel.
        game.Do("tap " + Unexplored + "/BottomPannel_04", "wait 125", "tap " + Sector1 + "/Selka", "wait 1", "tap " + Probing + "/BottomPannel_04", "wait 1");
        // With the report accepted, a third tap on Selka opens its away mission popup instead.
        game.Do("tap " + Sector1 + "/Selka", "wait 1");
        string popup = game.Do("show " + Popups + "/StartAwayMission");
        Assert.Contains("Text_EpisodeDescription [text: A beacon on Selka calls for help. Beam down and find its keepers.]", popup);
        // The 7 seconds cover the cutscene and the intro before the crew selection opens.
        game.Do("tap " + Popups + "/StartAwayMission/Anchor - Right/btn_Accept", "wait 7");
        Assert.Equal(UIController.EUIState.AwayMissionCharacterSelectionScreen, UIController.GetSharedInstance().GetCurrentUIState());
        Assert.Contains("Captain Tarik", game.Do("show " + Popups + "/AwayMissionCharacterSelection/Officers"));
        return selka;
    }

    // Energize: the away team beams down, the mission's story plays and the planet map shows its first node.
    // The landing site's log (tapped, then read) opens the way to the beacon, whose log starts the crew challenge.
    static void WalkToTheBeacon(GameSession game)
    {
        game.Do("tap " + Popups + "/AwayMissionCharacterSelection/BottomAnchor/btn_Accept", "wait 15");
        AwayMission mission = AwayMissionControl.SharedInstance().GetCurrentAwayMission();
        Assert.Equal(EAwayMissionStates.PlanetaryBackground, mission.m_CurrentState);
        // The beacon's node stays hidden until the landing site's log has been read.
        Assert.DoesNotContain("o2402", game.Do("show AwayMissionRoot/PlanetBackground"));
        game.Do("tap AwayMissionRoot/PlanetBackground/o2401", "wait 1");
        Assert.Contains("Text_Log [text: The away team finds the beacon's tracks leading into the jungle.]", game.Do("show " + Popups + "/CaptainsLog"));
        game.Do("tap " + Popups + "/CaptainsLog/Anchor - Right/btn_Accept", "wait 1");
        game.Do("tap AwayMissionRoot/PlanetBackground/o2402", "wait 1");
        Assert.Contains("Text_Log [text: The beacon's keepers are trapped behind a failing force field.]", game.Do("show " + Popups + "/CaptainsLog"));
        game.Do("tap " + Popups + "/CaptainsLog/Anchor - Right/btn_Accept", "wait 10");
        // The 10 seconds after the beacon's log let the mission reach its Mission state and open
        // the challenge.
        Assert.Equal(EAwayMissionStates.Mission, mission.m_CurrentState);
        // The crew challenge (oc10-o1201) waits at its start overlay for the player.
        Assert.Equal(EChallengeState.PAUSED, ChallengeControl.SharedInstance().GetCurrentChallenge().GetState());
        game.Do("tap " + Challenge + "/Anchor - Center/Panel/btn_Accept", "wait 1");
    }

    // A new player has the captain alone on the bridge: the crew selection shows the ranks with no officer empty,
    // a tap on one chooses no one, and Energize beams the captain down.
    [Fact]
    public void ANewPlayersCrewSelectionHasTheCaptainAloneAndEnergizeStartsTheMission()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // No security officer is assigned, so the selection holds the captain alone.
            Assert.Null(Avatar.GetAssignedOfficerAtRank(EOfficerRank.security));
            OpenTheAwayMission(game);
            const string Selection = Popups + "/AwayMissionCharacterSelection";
            Assert.Contains("Text_Name [text: C.Tarik]", game.Do("show " + Selection + "/OfficerPanels/Captain"));
            // ENERGIZE(1/1) after the tap on Security shows that the empty rank added no one to
            // the team.
            Assert.Contains("Text_Energize [text: ENERGIZE(1/1)]", game.Do("tap " + Selection + "/OfficerPanels/Security", "wait 1", "show " + Selection + "/BottomAnchor"));
            game.Do("tap " + Selection + "/BottomAnchor/btn_Accept", "wait 15");
            Assert.Equal(EAwayMissionStates.PlanetaryBackground, AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_CurrentState);
            Assert.Contains("o2401", game.Do("show AwayMissionRoot/PlanetBackground"));
        }
    }

    [Fact]
    public void AnAwayMissionWalkedNodeByNodeAndWonEndsWithItsSuccessPopupAndPaysItsReward()
    {
        // Declared outside the using, so its SaveDir can still be deleted after Dispose. A failed
        // assertion skips that delete.
        GameSession game = PlayerWithTheBridgeCrew();
        using (game)
        {
            ExplorationMapMenuAction selka = OpenTheAwayMission(game);
            // Read before the mission, so the 5-point gain is measured against it.
            int engineering = Avatar.GetAvatarByOfficerCode("o1001").GetOfficerInfo().Engineering;
            WalkToTheBeacon(game);
            // The energy cubes come over the challenge's time: six collected pay for two attacks that fill the bar.
            CubeManager cubes = ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager();
            // At most 60 taps half a second apart, which is 30 seconds. The loop stops at six
            // cubes, well inside the challenge's 60 seconds.
            for (int i = 0; i < 60 && cubes.GetNeutralCubesCount() < 6; i++) game.Do("tap ChallengeRoot/CubeRoot/NeutralCubes/YellowCubes", "wait 0.5");
            game.Do("tap " + Challenge + "/Anchor - Bottom/Panel/Button1", "wait 0.5", "tap " + Challenge + "/Anchor - Bottom/Panel/Button1", "wait 10");
            Assert.Null(ChallengeControl.SharedInstance().GetCurrentChallenge());
            string log = game.Do("show " + Popups + "/CaptainsLog");
            Assert.Contains("Text_Captain's Log [text: Challenge Success!]", log);
            Assert.Contains("Text_Log [text: The force field is down; the keepers walk free.]", log);
            // Every node explored: the mission's success popup.
            game.Do("tap " + Popups + "/CaptainsLog/Anchor - Right/btn_Accept", "wait 1");
            // The success text shows on the same AwayMissionFail panel that a failure uses.
            Assert.Contains("Text_EpisodeDescription [text: The beacon's keepers are safe and the signal is answered.]", game.Do("show " + Popups + "/AwayMissionFail"));
            // Read just before the accept, so the 450 counts only what the rewards' congratulation
            // pays.
            int command = HUDdisplay.g_iCommand;
            game.Do("tap " + Popups + "/AwayMissionFail/Anchor - Right/btn_Accept", "wait 20");
            Assert.Null(AwayMissionControl.SharedInstance().GetCurrentAwayMission());
            Assert.Equal(UIController.EUIState.ExplorationMap, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Empty(selka.GetRemainingTasks());
            // The rewards' congratulation pays the mission's 100 command and what its nodes' logs added: 50 at the
            // landing site, 150 at the beacon before the challenge and 150 on its success.
            Assert.Equal(command + 450, HUDdisplay.g_iCommand);
            // The captain learns the mission's 5 engineering points.
            Assert.Equal(engineering + 5, Avatar.GetAvatarByOfficerCode("o1001").GetOfficerInfo().Engineering);
        }
        Directory.Delete(game.SaveDir, true);
    }

    [Fact]
    public void AnAwayMissionWhoseChallengeIsLostEndsWithItsFailurePopupAndStaysToDo()
    {
        GameSession game = PlayerWithTheBridgeCrew();
        using (game)
        {
            ExplorationMapMenuAction selka = OpenTheAwayMission(game);
            WalkToTheBeacon(game);
            // No cube is spent: the challenge's 60 seconds run out.
            game.Do("wait 70");
            Assert.Null(ChallengeControl.SharedInstance().GetCurrentChallenge());
            Assert.Contains("Text_EpisodeDescription [text: The away team beamed back without the beacon's keepers.]", game.Do("show " + Popups + "/AwayMissionFail"));
            int command = HUDdisplay.g_iCommand;
            game.Do("tap " + Popups + "/AwayMissionFail/Anchor - Right/btn_Accept", "wait 20");
            Assert.Null(AwayMissionControl.SharedInstance().GetCurrentAwayMission());
            Assert.Equal(UIController.EUIState.ExplorationMap, UIController.GetSharedInstance().GetCurrentUIState());
            // Nothing is paid and the away mission is still Selka's task.
            Assert.Equal(command, HUDdisplay.g_iCommand);
            // The away mission, as an AwayMissionInfo, is the one task Selka still holds.
            Assert.IsType<AwayMissionInfo>(Assert.Single(selka.GetRemainingTasks()));
        }
        Directory.Delete(game.SaveDir, true);
    }
}
