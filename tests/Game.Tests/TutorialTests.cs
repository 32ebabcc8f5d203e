using Xunit;

public class TutorialTests
{
    const string Anchor = "GameUI/Camera/Anchor";
    const string Dilithium = "tap " + Anchor + "/MainMenu/Anchor - Top/btn_Dilithium";

    const string Narration = "ChallengeIntroPanel(Clone)/Anchor - Center/CenterPanel";

    // A new player first sees the intro narration (the blast sequence's end starts it); each tap shows its next message,
    // and the last starts the ship tutorial. The player goes through every group of it by taps: the crew quarters, then a
    // Command Center built, sped up, crewed and collected; Trexel Prime probed; its episode, whose captain's log the
    // captain (off the bridge in the tutorial's run) reads, its away mission and crew challenge, where the new-challenge
    // tutorial shows its steps; the level-up; and the Assignments button, which ends it. The HUD and the other tiles,
    // untouchable during it, answer taps after it.
    [Fact]
    public void ANewPlayerGoesThroughTheNarrationAndTheShipTutorialByTapsAndThenHasTheHudAndTiles()
    {
        // Captured inside the first session so that a second session can reopen the same save
        // after the first is disposed.
        string saveDir;
        using (var game = new GameSession())
        {
            saveDir = game.SaveDir;
            // Five seconds gives the blast sequence time to end, so the first message is on screen
            // when shown.
            string first = game.Do("wait 5", "show " + Narration);
            Assert.Contains("lbl_Title [text: INCOMING MESSAGE]", first);
            Assert.Contains("lbl_Info [text: Greetings, Admiral.", first);
            Assert.Contains("lbl_Info [text: You have been selected", game.Do("tap " + Narration + "/lbl_Info", "show " + Narration));
            // The main menu stays inactive while the narration runs.
            Assert.Contains("No active object", game.Do("show " + Anchor + "/MainMenu"));
            // Three taps after the second message bring up the fifth, which opens with this
            // warning.
            Assert.Contains("lbl_Info [text: But be warned", game.Do("tap " + Narration + "/lbl_Info", "tap " + Narration + "/lbl_Info", "tap " + Narration + "/lbl_Info", "show " + Narration));
            // This tap on the last message ends the narration and starts the ship tutorial; the
            // wait lets that happen before the status check.
            game.Do("tap " + Narration + "/lbl_Info", "wait 1");
            Assert.True(SessionManager.SharedInstance().getOpeningMissionStatus());
            Assert.Contains("No active object", game.Do("show " + Narration));
            // During the tutorial the HUD's buttons and the other tiles do nothing.
            Assert.Contains("No active object", game.Do(Dilithium, "wait 1", "show " + Anchor + "/DilithiumPanel"));
            // This tile is tapped again after the tutorial, where the same tap reports its row and
            // column.
            Assert.Contains("No active object", game.Do("tap MapRootObject/Tiles/TileR28C4", "wait 1", "show " + Anchor + "/EmptyRoomClickMenu"));
            string steps = game.ThroughTheTutorial(true);
            foreach (string step in new[] { "Tap the empty room to build your first room.", "build a Command Center from Operations.",
                "Tap the command it made to collect it.", "Tap Exploration, then Trexel Prime", "Tap ENGAGE to send a probe.",
                "Tap Trexel Prime and speed the probe up", "Tap ENERGIZE to beam down.", "Tap the crash site",
                "Tap Reroute Power to use Energy to fill the Progress bar", "Only 20 seconds left!", "Tap Assignments to see Starfleet's orders." })
                Assert.Contains(step, steps);
            Assert.Contains("Text_Log [text: Captain's log: we enter orbit of Trexel Prime", steps);
            Assert.Equal(2, HUDdisplay.g_icurrentLevel);
            Assert.False(MainDriver.g_bIsShipTutorialRunning);
            // The tutorial status reads -1 once the last group is done.
            Assert.Equal(-1, SessionManager.SharedInstance().getCurrentTutorialStatus());
            Assert.DoesNotContain("Tutorial_PopUp", game.Do("show " + Anchor + "/PopUpPanel"));
            Assert.Contains("Btn_25Dilithium", game.Do(Dilithium, "wait 1", "show " + Anchor + "/DilithiumPanel"));
            game.Do("tap " + Anchor + "/DilithiumPanel/Purachase_Right/Rightpannel_04", "wait 1");
            Assert.Contains("Row: 28 Col: 4", game.Do("tap MapRootObject/Tiles/TileR28C4", "wait 1"));
        }
        // The next start reads the tutorial's finished episode among its system's completed tasks.
        using (var next = new GameSession(saveDir))
            Assert.DoesNotContain("Exception", next.Do("wait 5"));
    }
}
