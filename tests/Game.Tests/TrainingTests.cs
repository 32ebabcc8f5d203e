using System.Collections;
using UnityEngine;
using Xunit;

public class TrainingTests
{
    const string Hud = "GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel";
    const string Store = "GameUI/Camera/Anchor/EmptyRoomClickMenu/Anchor - Bottom";
    const string Popup = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center";

    // Taps the empty tile, the store's personnel category and the room's scroll item, and says yes to the place popup.
    static void BuildFromStore(GameSession game, Tile tile, string roomName)
    {
        // Raises the empty-room click directly with the tile as its argument, so only the store's
        // buttons are tapped.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK, tile);
        game.Do("wait 1", "tap " + Store + "/Panel/btn_personnel", "wait 1");
        // The 2-second wait after Btn_Ok lets the placement finish before the next build.
        game.Do("wait 1", "tap " + Store + "/ScrollPanel/ScrollViewForPersonnel/Grid/" + roomName, "wait 1", "tap " + Popup + "/Btn_Ok", "wait 2");
    }

    // A player past the ship tutorial builds crew quarters and a Starfleet Academy that their crew builds; the game goes
    // on in the next run (the tutorial's run leaves the tiles and some HUD buttons untouchable).
    static GameSession StartWithAcademy(out Tile academy)
    {
        string saveDir;
        using (var first = GameSession.PastTheTutorial())
        {
            saveDir = first.SaveDir;
            BuildFromStore(first, Tile.getTilePtr(28, 3), "Crew Quarters");
            BuildFromStore(first, Tile.getTilePtr(28, 5), "Starfleet Academy");
            // 30 seconds lets the crew finish building the academy, so it is Occupied before the
            // save is reopened.
            first.Do("wait 30");
            Assert.Equal(Tile.ETileState.Occupied, Tile.getTilePtr(28, 5).getTileState());
        }
        // The caller owns this session and disposes it. The first session is already closed at
        // this point.
        var game = new GameSession(saveDir);
        game.Do("wait 5");
        academy = Tile.getTilePtr(28, 5);
        Assert.Equal(Tile.ETileState.Occupied, academy.getTileState());
        // "TRAIN" here, against "STARFLEET ACADEMY BUSY" during a course, shows the academy is
        // free.
        Assert.Equal("TRAIN", Map.GetSharedInstance().SearchforStarfleetAcademy());
        return game;
    }

    // Taps the academy, the officer list's NEXT (its first officer, the captain, picked), the course in the training
    // screen's list (the engineering course is picked at first), TRAIN, and the confirmation's YES.
    static void Train(GameSession game, string training)
    {
        game.Do("tap MapRootObject/Tiles/TileR28C5", "wait 1", "tap GameUI/Camera/Anchor/OfficerTraining/CenterAnchor/btn_Next", "wait 1");
        string courses = game.Do("show GameUI/Camera/Anchor/CharacterTrainScreen/Center_Pannel/DraggablePanel");
        Assert.Contains("Text_CombatTraining [text: Engineering Course]", courses);
        Assert.Contains("Text_CombatTraining [text: Science Course]", courses);
        game.Do("tap GameUI/Camera/Anchor/CharacterTrainScreen/Center_Pannel/DraggablePanel/" + training, "wait 1", "tap GameUI/Camera/Anchor/CharacterTrainScreen/btn_Train", "wait 1");
        Assert.Contains("Do you want to train this officer?", game.Do("show GameUI/Camera/Anchor/PopUpPanel"));
        game.Do("tap " + Popup + "/Btn_Ok");
    }

    static Hashtable Record(string officer)
    {
        // The key spelling must match the saved officer details exactly, or the cast gets null.
        return (Hashtable)((Hashtable)SessionManager.SharedInstance().GetOfficerDetailsSession()["PurchasedOfiicerCodes"])[officer];
    }

    [Fact]
    public void AnOfficerTrainedInTheStarfleetAcademyIsPaidForBusyUntilItsTimerEndsAndThenReportsBack()
    {
        Tile academy;
        using (var game = StartWithAcademy(out academy))
        {
            int research = HUDdisplay.g_iResearch;
            // oc117's science course: 100 research and two minutes.
            Train(game, "o804");
            game.Do("wait 1");
            Assert.Equal(research - 100, HUDdisplay.g_iResearch);
            Assert.Equal(Tile.ETileState.UnderTraining, academy.getTileState());
            Avatar officer = Avatar.GetAvatarByOfficerCode("o1001");
            Assert.True(Map.GetSharedInstance().IsOfficerUnderTraining(officer));
            Assert.Equal("STARFLEET ACADEMY BUSY", Map.GetSharedInstance().SearchforStarfleetAcademy());
            // Compared through ToString, so the check holds whether the value is stored as a
            // number or a string.
            Assert.Equal("1", Record("o1001")["OfficerCurrentProcessType"].ToString());
            Assert.Equal("o804", Record("o1001")["trainingCode"]);
            // One second plus 110 gives 111, short of the course's 120 seconds.
            game.Do("wait 110");
            Assert.Equal(Tile.ETileState.UnderTraining, academy.getTileState());
            // 111 + 15 = 126 seconds, past the course's end.
            game.Do("wait 15");
            Assert.Equal(Tile.ETileState.TrainingCompleted, academy.getTileState());
            // A tap on the room: the captain's log reports the training and asks for its holographic test.
            game.Do("tap MapRootObject/Tiles/TileR28C5", "wait 1");
            string log = game.Do("show GameUI/Camera/Anchor/PopUpPanel");
            Assert.Contains("Training Success", log);
            // Accepted, the holographic test starts: a challenge for the trained officer, the only officer aboard.
            game.Do("tap GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/Captains Log(Clone)/Anchor - Right/btn_Accept", "wait 5");
            Assert.NotNull(ChallengeControl.SharedInstance().GetCurrentChallenge());
            // (The next run's load throws in AwayMissionCharacterSelect.OnDisable, outside training: only what follows counts.)
            Assert.DoesNotContain("Exception", game.Output.Substring(game.Output.IndexOf("Game started")));
        }
    }

    [Fact]
    public void ATrainingUnderWayWhenTheGameClosedGoesOnInTheNextRunAndEndsOnItsTimer()
    {
        Tile academy;
        string saveDir;
        int command;
        using (var game = StartWithAcademy(out academy))
        {
            saveDir = game.SaveDir;
            Train(game, "o803");
            // Closes the game 20 seconds into the course, with its cost already paid.
            game.Do("wait 20");
            // Read after payment, so an equal value on the next run means nothing was charged
            // again.
            command = HUDdisplay.g_iCommand;
        }
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            academy = Tile.getTilePtr(28, 5);
            Assert.Equal(Tile.ETileState.UnderTraining, academy.getTileState());
            Assert.True(Map.GetSharedInstance().IsOfficerUnderTraining(Avatar.GetAvatarByOfficerCode("o1001")));
            // Restored, it is not paid again; it runs its two minutes from the saved start
            // (the engine's clock starts again from the real time: the saved end is a minute or so ahead).
            Assert.Equal(command, HUDdisplay.g_iCommand);
            // 200 seconds covers the two-minute course plus the minute or so the saved end lies
            // ahead.
            game.Do("wait 200");
            Assert.Equal(Tile.ETileState.TrainingCompleted, academy.getTileState());
        }
        // Fully qualified because this file has no using for System.IO.
        System.IO.Directory.Delete(saveDir, true);
    }

    const string Sector1 = "GameUI/Camera/Anchor/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001";

    [Fact]
    public void AnOfficerStoryOfAnExploredSystemIsPaidSendsItsOfficerToTheRoomAndPaysItsRewardWhenItsTimeIsUp()
    {
        Tile academy;
        using (var game = StartWithAcademy(out academy))
        {
            // Varda is probed and its report accepted; tapped again, its task (the story s901) opens its popup.
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Sector1 + "/Varda");
            // Captured right after the tap, while the static field still holds Varda.
            ExplorationMapMenuAction varda = ExplorationMapMenuAction.g_ptrClickedPlanet;
            // 125 seconds lets the probe finish before Varda is tapped again.
            game.Do("tap GameUI/Camera/Anchor/ExplorationMapPanel/PanelUnexplored/BottomPannel_04", "wait 125", "tap " + Sector1 + "/Varda", "wait 1");
            game.Do("tap GameUI/Camera/Anchor/ExplorationMapPanel/PanelProbing/BottomPannel_04", "wait 1");
            game.Do("tap " + Sector1 + "/Varda", "wait 1");
            string popup = game.Do("show GameUI/Camera/Anchor/OfficerStory");
            Assert.Contains("Text_Title [text: The Captain's Studies]", popup);
            Assert.Contains("Text_OfficerName [text: Captain Tarik]", popup);
            Assert.Contains("Text_Description [text: Send the captain to the Starfleet Academy to study.]", popup);
            int command = HUDdisplay.g_iCommand;
            game.Do("tap GameUI/Camera/Anchor/OfficerStory/BottomAnchor/BottomPanel02", "wait 1");
            // The story costs 20 command up front.
            Assert.Equal(command - 20, HUDdisplay.g_iCommand);
            Assert.Equal(ESystemStatus.MISSION_ACTIVE, varda.GetSystemStatus());
            // The captain walks from the bridge to the academy and studies there for the entity's minute.
            game.Do("wait 30");
            Assert.Equal(ESystemStatus.MISSION_ACTIVE, varda.GetSystemStatus());
            Assert.Same(academy, Avatar.GetAvatarByOfficerCode("o1001").GetCurrentOccupiedTile());
            // 30 + 90 = 120 seconds, enough for the walk and the minute of study.
            game.Do("wait 90");
            Assert.Equal(ESystemStatus.COLLECT_REWARDS, varda.GetSystemStatus());
            // Back on the ship view, the captain tapped shows the story's reward; REWARDS pays its 100 command.
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_ShipView", "wait 2");
            string reward = game.Do("tap MapRootObject/Avatars/Captain Tarik", "wait 2", "show GameUI/Camera/Anchor/OfficerStory");
            Assert.Contains("Text_Item_Description [text: STORY REWARD]", reward);
            Assert.Contains("Text_Description [text: 100 command]", reward);
            command = HUDdisplay.g_iCommand;
            game.Do("tap GameUI/Camera/Anchor/OfficerStory/BottomAnchor/BottomPanel02", "wait 5");
            // The reward is paid only when REWARDS is tapped, not when the story's time is up.
            Assert.Equal(command + 100, HUDdisplay.g_iCommand);
        }
    }

    // A player past the ship tutorial, at level 1 with no XP, earns a mission's reward of that much XP.
    static GameSession StartAndEarnXp(int xp)
    {
        var game = GameSession.PastTheTutorial();
        // Every field is given as a string, and only points is non-zero, so the reward changes
        // nothing but XP.
        LevelManager.SharedInstance().MissionCompleted(new Cost(new Hashtable
        {
            ["badges"] = "0", ["cheatCost"] = "0", ["command"] = "0", ["crew"] = "0", ["crewCapacity"] = "0", ["points"] = xp.ToString(),
            ["power"] = "0", ["research"] = "0", ["stime"] = "0", ["time"] = "0", ["upgrademaxcount"] = "0",
        }));
        return game;
    }

    [Fact]
    public void XpThatReachesTheLevelsThresholdTakesThePlayerUpALevelAndPaysTheLevelsIncome()
    {
        // level1 asks 20 XP in the data's Levels, level2 40.
        using (var game = StartAndEarnXp(30))
        {
            string screen = game.Do("wait 10", "show GameUI/Camera/Anchor/PopUpPanel");
            // 30 XP passes level1's 20 but not level2's 40, so exactly one level is gained. The XP
            // itself is kept, not reset.
            Assert.Equal(2, HUDdisplay.GetCurrentLevel());
            Assert.Equal(30, HUDdisplay.g_iXP);
            Assert.Contains("Text-Level27 [text: Level 2]", screen);
            // Tapped on, the level up pays level1's income: 200 command, 150 research, 100 power, 5 dilithium.
            string hud = game.Do("tap GameUI/Camera/Anchor/PopUpPanel", "wait 10", "show " + Hud);
            // 500 + 200 = 700, 300 + 150 = 450, 200 + 100 = 300, 25 + 5 = 30.
            Assert.Contains("Text_CommandNo [text: 700]", hud);
            Assert.Contains("Text_ResearchNo [text: 450]", hud);
            Assert.Contains("Text_PowerNo [text: 300]", hud);
            Assert.Contains("Text_DilithiumNo [text: 30]", hud);
        }
    }

    [Fact]
    public void XpShortOfTheThresholdLeavesThePlayerAtTheirLevel()
    {
        using (var game = StartAndEarnXp(19))
        {
            // Taps where a level-up popup would be, so a wrongly shown one would be passed through
            // and its income paid.
            string screen = game.Do("wait 10", "tap GameUI/Camera/Anchor/PopUpPanel", "wait 10", "show GameUI/Camera/Anchor/PopUpPanel");
            Assert.Equal(19, HUDdisplay.g_iXP);
            // 19 is one short of level1's 20.
            Assert.Equal(1, HUDdisplay.GetCurrentLevel());
            Assert.DoesNotContain("Level Up", screen);
            // With no level gained, command stays at the starting 500.
            Assert.Contains("Text_CommandNo [text: 500]", game.Do("show " + Hud));
        }
    }
}
