using Xunit;

public class TutorialTests
{
    const string Anchor = "GameUI/Camera/Anchor";
    const string Store = Anchor + "/EmptyRoomClickMenu/Anchor - Bottom";
    const string Dilithium = "tap " + Anchor + "/MainMenu/Anchor - Top/btn_Dilithium";

    const string Narration = "ChallengeIntroPanel(Clone)/Anchor - Center/CenterPanel";

    // A new player first sees the intro narration (the blast sequence's end starts it); each tap shows its next message,
    // and the last starts the ship tutorial. The player builds the room the ship tutorial points at; its placement ends
    // the tutorial's last step, and the HUD and the other tiles, untouchable during it, answer taps after it.
    [Fact]
    public void ANewPlayerGoesThroughTheNarrationAndTheShipTutorialByTapsAndThenHasTheHudAndTiles()
    {
        using (var game = new GameSession())
        {
            string first = game.Do("wait 5", "show " + Narration);
            Assert.Contains("lbl_Title [text: INCOMING MESSAGE]", first);
            Assert.Contains("lbl_Info [text: Greetings, Admiral.", first);
            Assert.Contains("lbl_Info [text: You have been selected", game.Do("tap " + Narration + "/lbl_Info", "show " + Narration));
            Assert.Contains("No active object", game.Do("show " + Anchor + "/MainMenu"));
            Assert.Contains("lbl_Info [text: But be warned", game.Do("tap " + Narration + "/lbl_Info", "tap " + Narration + "/lbl_Info", "tap " + Narration + "/lbl_Info", "show " + Narration));
            game.Do("tap " + Narration + "/lbl_Info", "wait 1");
            Assert.True(SessionManager.SharedInstance().getOpeningMissionStatus());
            Assert.Contains("No active object", game.Do("show " + Narration));
            Assert.Contains("Tap the empty room to build your first room.", game.Do("show " + Anchor + "/PopUpPanel"));
            // During the tutorial the HUD's buttons and the other tiles do nothing.
            Assert.Contains("No active object", game.Do(Dilithium, "wait 1", "show " + Anchor + "/DilithiumPanel"));
            Assert.Contains("No active object", game.Do("tap MapRootObject/Tiles/TileR28C4", "wait 1", "show " + Anchor + "/EmptyRoomClickMenu"));
            BuildTheTutorialsRoom(game);
            Assert.False(MainDriver.g_bIsShipTutorialRunning);
            Assert.Equal(-1, SessionManager.SharedInstance().getCurrentTutorialStatus());
            Assert.DoesNotContain("Tutorial_PopUp", game.Do("show " + Anchor + "/PopUpPanel"));
            Assert.Contains("Btn_25Dilithium", game.Do(Dilithium, "wait 1", "show " + Anchor + "/DilithiumPanel"));
            game.Do("tap " + Anchor + "/DilithiumPanel/Purachase_Right/Rightpannel_04", "wait 1");
            Assert.Contains("Row: 28 Col: 4", game.Do("tap MapRootObject/Tiles/TileR28C4", "wait 1"));
        }
    }
    // The room the ship tutorial points at, built by taps: its placement ends the tutorial.
    static void BuildTheTutorialsRoom(GameSession game)
    {
        game.Do("tap MapRootObject/Tiles/TileR28C3", "wait 1", "tap " + Store + "/Panel/btn_personnel", "wait 1",
            "tap " + Store + "/ScrollPanel/ScrollViewForPersonnel/Grid/Crew Quarters", "wait 1",
            "tap " + Anchor + "/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok", "wait 2");
    }

    // In the tutorial's run the captain waits in the reserve, off the bridge; Dorra's episode, probed and engaged, takes
    // him to the bridge for its captain's log.
    [Fact]
    public void AnEpisodeEngagedInTheShipTutorialsRunOpensItsCaptainsLogWithTheCaptain()
    {
        using (var game = new GameSession())
        {
            game.ThroughTheNarration();
            BuildTheTutorialsRoom(game);
            Assert.Null(Avatar.GetAssignedOfficerAtRank(EOfficerRank.captain));
            const string Dorra = Anchor + "/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001/Dorra";
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Dorra,
                "tap " + Anchor + "/ExplorationMapPanel/PanelUnexplored/BottomPannel_04", "wait 125", "tap " + Dorra, "wait 1",
                "tap " + Anchor + "/ExplorationMapPanel/PanelProbing/BottomPannel_04", "wait 1", "tap " + Dorra, "wait 1",
                "tap " + Anchor + "/StartEpisode/Anchor - Right/btn_Accept", "wait 6");
            Assert.Contains("Text_Log [text: Captain's log: we approach the silent relay at Dorra.]", game.Do("show " + Anchor + "/CaptainsLog"));
            Assert.Equal("Captain Tarik", Avatar.GetAssignedOfficerAtRank(EOfficerRank.captain).GetOfficerInfo().label);
        }
    }
}
