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
        SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        // The shipped schedule's launch announcement would greet every fresh save: a session sees the schedule
        // without its announcements, unless its test names a schedule (GAME_SERVER_SCHEDULE) itself.
        if (Environment.GetEnvironmentVariable("GAME_SERVER_SCHEDULE") == null)
        {
            var schedule = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(GameServer.Schedule.File)).AsObject();
            schedule["announcements"] = new System.Text.Json.Nodes.JsonArray();
            // ... and without its power hours, which run or not by the clock.
            foreach (var hour in schedule["tournaments"].AsArray().Where(t => (string)t["fields"]["eventType"] == "2").ToList())
                schedule["tournaments"].AsArray().Remove(hour);
            m_schedule = Path.Combine(Path.GetTempPath(), "game-test-schedule-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(m_schedule, schedule.ToJsonString());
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
            first.Do("wait 5");
            TutorialController.getSharedInstance().shipTutorialCompleted();
            first.Do("wait 1");
            saveDir = first.SaveDir;
        }
        var game = new GameSession(saveDir);
        game.Do("wait 5");
        return game;
    }

    /// <summary>A new player's first screen: the intro narration's five messages, tapped through to the ship tutorial.</summary>
    public string ThroughTheNarration()
    {
        const string Tap = "tap ChallengeIntroPanel(Clone)/Anchor - Center/CenterPanel/lbl_Info";
        return Do("wait 5", Tap, Tap, Tap, Tap, Tap, "wait 1");
    }

    public string Output { get { return m_output.ToString(); } }

    /// <summary>Runs commands, one a line, and answers what they printed.</summary>
    public string Do(params string[] commands)
    {
        int from = m_output.GetStringBuilder().Length;
        foreach (string command in commands) Host.Execute(command);
        return m_output.ToString().Substring(from);
    }

    public void Dispose()
    {
        Host.Stop();
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
        if (m_schedule != null)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_SCHEDULE", null);
            File.Delete(m_schedule);
        }
    }
}
