using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's state is static, as in Unity: tests that start it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host, as Program does, in a fresh save folder, and drives it
/// by the host's commands.</summary>
public sealed class GameSession : IDisposable
{
    readonly StringWriter m_output = new StringWriter();
    public readonly GameHost Host;
    public readonly string SaveDir;
    readonly string m_schedule;

    public GameSession(string saveDir = null)
    {
        // A fresh folder is made per session unless one is given; reopening a save passes the
        // first session's folder.
        SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        // Set before the host starts, and for the whole process, so tests run one at a time and
        // Dispose clears it.
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        // The shipped schedule's launch announcement would greet every fresh save: a session sees the schedule
        // without its announcements, unless its test names a schedule (GAME_SERVER_SCHEDULE) itself.
        if (Environment.GetEnvironmentVariable("GAME_SERVER_SCHEDULE") == null)
        {
            // The shipped schedule is copied to a temporary file and trimmed there; the shipped
            // file itself is never written.
            var schedule = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(GameServer.Schedule.File)).AsObject();
            schedule["announcements"] = new System.Text.Json.Nodes.JsonArray();
            // ... and without its power hours, which run or not by the clock.
            foreach (var hour in schedule["tournaments"].AsArray().Where(t => (string)t["fields"]["eventType"] == "2").ToList())
                schedule["tournaments"].AsArray().Remove(hour);
            m_schedule = Path.Combine(Path.GetTempPath(), "game-test-schedule-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(m_schedule, schedule.ToJsonString());
            // Set only when this session wrote the file; Dispose then clears the variable and
            // deletes the file.
            Environment.SetEnvironmentVariable("GAME_SERVER_SCHEDULE", m_schedule);
        }
        Host = new GameHost(m_output);
        Host.Start();
    }

    /// <summary>A player past the ship tutorial: a first run ends the tutorial (as its last step does), and the game
    /// is started again on that save.</summary>
    public static GameSession PastTheTutorial()
    {
        string saveDir;
        using (var first = new GameSession())
        {
            // Five seconds for the first run to load before the tutorial is marked done; the wait
            // after runs the game a second more before the session stops.
            first.Do("wait 5");
            TutorialController.getSharedInstance().shipTutorialCompleted();
            first.Do("wait 1");
            saveDir = first.SaveDir;
        }
        // Not disposed here: the caller owns the returned session.
        var game = new GameSession(saveDir);
        game.Do("wait 5");
        return game;
    }

    /// <summary>A new player's first screen: the intro narration's five messages, tapped through to the ship tutorial.</summary>
    public string ThroughTheNarration()
    {
        const string Tap = "tap ChallengeIntroPanel(Clone)/Anchor - Center/CenterPanel/lbl_Info";
        // One tap per narration message, five in all, then a second for the ship tutorial to show.
        return Do("wait 5", Tap, Tap, Tap, Tap, Tap, "wait 1");
    }

    /// <summary>A new player's whole ship tutorial by taps, from the narration to the Assignments button that ends
    /// it (past the narration already, if told); answers what it printed, with the tutorial's popup shown at each group.</summary>
    public string ThroughTheTutorial(bool pastTheNarration = false)
    {
        const string A = "GameUI/Camera/Anchor", Popup = "show " + A + "/PopUpPanel", Store = A + "/EmptyRoomClickMenu/Anchor - Bottom/";
        const string Ok = "tap " + A + "/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok";
        const string Trexel = "tap " + A + "/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001/Trexel Prime";
        const string Log = "tap " + A + "/CaptainsLog/Anchor - Right/btn_Accept", Challenge = A + "/Challenge_1_4_1_Panel(Clone)/Anchor - ";
        const string Cube = "tap ChallengeRoot/CubeRoot/NeutralCubes/YellowCubes", Ability = "tap " + Challenge + "Bottom/Panel/Button1";
        string output = (pastTheNarration ? "" : ThroughTheNarration()) + Do(Popup,
            // The crew quarters, then a Command Center beside them, which their crew builds, sped up, crewed and collected.
            "tap MapRootObject/Tiles/TileR28C3", "wait 1", "tap " + Store + "Panel/btn_personnel", "wait 1",
            "tap " + Store + "ScrollPanel/ScrollViewForPersonnel/Grid/Crew Quarters", "wait 1", Ok, "wait 3", Popup,
            "tap MapRootObject/Tiles/TileR28C5", "wait 1", "tap " + Store + "Panel/btn_operations", "wait 1",
            "tap " + Store + "ScrollPanel/ScrollViewForOperations/Grid/Command Center", "wait 1", Ok, "wait 3", Popup,
            "tap MapRootObject/Tiles/TileR28C5", "wait 1", "tap " + A + "/ConstructRoomsMenu/btn_SpeedUp", "wait 15",
            "tap MapRootObject/Tiles/TileR28C5", "tap " + A + "/MoveMenu/btn_Assign", "wait 2", Popup, "tap " + A + "/MoveMenu/btn_Close", "wait 1",
            "tap MapRootObject/Tiles/TileR28C5", "wait 2", Popup,
            // Trexel Prime probed, its probe sped up and its report accepted; its episode engaged.
            "tap " + A + "/MainMenu/Anchor - Bottom/btn_Exploration", "wait 2", Trexel, "wait 1", Popup,
            "tap " + A + "/ExplorationMapPanel/PanelUnexplored/BottomPannel_04", "wait 1", Popup, Trexel, "wait 1",
            "tap " + A + "/ExplorationMapPanel/PanelProbing/BottomPannel_04", "wait 1", Trexel, "wait 1",
            "tap " + A + "/ExplorationMapPanel/PanelProbing/BottomPannel_04", "wait 1", Trexel, "wait 1",
            "tap " + A + "/StartEpisode/Anchor - Right/btn_Accept", "wait 6", Popup, "show " + A + "/CaptainsLog", Log, "wait 8", Popup,
            // The away mission: its team energized, the crash site and the survivors' node, whose log starts the challenge.
            "tap " + A + "/AwayMissionCharacterSelection/BottomAnchor/btn_Accept", "wait 15", Popup,
            "tap AwayMissionRoot/PlanetBackground/o2403", "wait 1", Popup, Log, "wait 1",
            "tap AwayMissionRoot/PlanetBackground/o2404", "wait 1", Popup, Log, "wait 10", "tap " + Challenge + "Center/Panel/btn_Accept", "wait 1");
        // The crew challenge: the first energy cube shows the new-challenge tutorial's step, the ability spends it, and at
        // twenty seconds left its warning stops the timer until a tap.
        for (int i = 0; i < 20 && TutorialController.getSharedInstance().newChallengeStepCount < 14; i++) output += Do(Cube, "wait 0.5");
        output += Do(Popup, Ability, "wait 0.5");
        for (int i = 0; i < 60 && !TutorialController.getSharedInstance().isNewChallengeTimerPopUpEnabled; i++) output += Do(Cube, "wait 1");
        output += Do(Popup, "tap " + A + "/PopUpPanel", "wait 0.5");
        // Cube and ability are repeated until the challenge ends, at most ten rounds.
        for (int i = 0; i < 10 && ChallengeControl.SharedInstance().GetCurrentChallenge() != null; i++) output += Do(Cube, "wait 0.5", Ability, "wait 1");
        // Its success: the log, the episode's success and reward, the level-up, and the tutorial's last step.
        output += Do("wait 5", Log, "wait 1", "tap " + A + "/EpisodeSuccess/Anchor - Right/btn_Accept", "wait 5");
        // Waits up to 30 seconds for the Assignments button; the host answers "No active object"
        // until it exists.
        for (int i = 0; i < 30 && Do("show " + A + "/MainMenu/Anchor - Bottom/btn_Assignment").Contains("No active object"); i++) output += Do("wait 1");
        return output + Do(Popup, "tap " + A + "/MainMenu/Anchor - Bottom/btn_Assignment", "wait 1", "tap " + A + "/Assignments/Center Anchor/ExitBG", "wait 1");
    }

    public string Output { get { return m_output.ToString(); } }

    /// <summary>Runs commands, one a line, and answers what they printed.</summary>
    public string Do(params string[] commands)
    {
        // Only the output written from this length on is returned, so each call answers for its
        // own commands.
        int from = m_output.GetStringBuilder().Length;
        foreach (string command in commands) Host.Execute(command);
        return m_output.ToString().Substring(from);
    }

    /// <summary>Runs the body with the server's schedule (GAME_SERVER_SCHEDULE) set to this one, for the sessions it starts.</summary>
    public static void WithSchedule(string schedule, Action body)
    {
        // The variable is set before the body runs, so sessions started in the body keep this
        // schedule and write no trimmed copy.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, schedule);
        Environment.SetEnvironmentVariable("GAME_SERVER_SCHEDULE", file);
        try
        {
            body();
        }
        finally
        {
            // Cleared afterwards so that later sessions go back to the trimmed shipped schedule.
            Environment.SetEnvironmentVariable("GAME_SERVER_SCHEDULE", null);
            File.Delete(file);
        }
    }

    public void Dispose()
    {
        // The save folder is not deleted here, so a later session can reopen it.
        Host.Stop();
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
        // Only a schedule this session wrote is cleared and deleted; one set by WithSchedule is
        // left to WithSchedule.
        if (m_schedule != null)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_SCHEDULE", null);
            File.Delete(m_schedule);
        }
    }
}
