using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    const string NoNetworkPopup = "Root/Camera/Panel/Anchor - Center/PopupTypeNoNetwork(Clone)/InsufficientFund_Center";

    [Fact]
    public void TheNoNetworkPopupRetriesTheDownloadUntilTheServerAnswers()
    {
        using (var game = new GameSession())
        {
            game.Do("wait 0.15");
            GameServer.Backend.Offline = true;
            Assert.Contains("[text: Retry]", game.Do("wait 1", "show " + NoNetworkPopup));
            Assert.Contains("[text: Quit]", game.Do("tap " + NoNetworkPopup + "/Btn_Ok", "wait 1", "show " + NoNetworkPopup));
            Assert.Equal("Loader", EngineLoop.LoadedScene);
            GameServer.Backend.Offline = false;
            game.Do("tap " + NoNetworkPopup + "/Btn_Ok", "wait 3");
            Assert.Equal("UI", EngineLoop.LoadedScene);
            Assert.False(EngineLoop.QuitRequested);
        }
    }

    [Fact]
    public void AStartWithTheServerOfflineShowsTheNoNetworkPopupAndQuitQuits()
    {
        string saveDir;
        using (var first = new GameSession())
        {
            first.Do("wait 0.15");
            saveDir = first.SaveDir;
        }
        Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        try
        {
            using (var game = new GameSession(saveDir))
            {
                Assert.Contains("[text: No Network]", game.Do("wait 1", "show " + NoNetworkPopup));
                game.Do("tap " + NoNetworkPopup + "/Btn_Empty");
                Assert.True(EngineLoop.QuitRequested);
            }
            using (var fresh = new GameSession())
            {
                Assert.Contains("[text: Missing File!]", fresh.Do("wait 1", "show " + NoNetworkPopup));
                fresh.Do("tap " + NoNetworkPopup + "/Btn_Ok");
                Assert.True(EngineLoop.QuitRequested);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
        }
    }

    const string Hud = "GameUI/Camera/Anchor/MainMenu/";
    const string VideoAdButton = Hud + "Anchor - Left/Panel/HudLeftShape_04";

    static int Shown(GameSession game, string path)
    {
        string shown = game.Do("show " + path);
        Assert.True(Regex.IsMatch(shown, @"\[text: (\d+)"), shown);
        return int.Parse(Regex.Match(shown, @"\[text: (\d+)").Groups[1].Value);
    }

    [Fact]
    public void VideoAdRewardsAreCreditedUntilTheDaysCountIsUsedUp()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            Assert.Contains("No active object", game.Do("show " + VideoAdButton));
            game.Do("tap " + Hud + "Anchor - Bottom/btn_LcarsDisable", "wait 2");
            Assert.Equal(3, Shown(game, VideoAdButton + "/Bg/Index"));
            Assert.Contains("Watch a video once", game.Do("tap " + VideoAdButton, "wait 1", "show VideoAdPopup(Clone)"));
            game.Do("tap VideoAdPopup(Clone)/btn_Accept", "wait 2");
            game.Do("tap " + VideoAdButton, "wait 1", "tap VideoAdPopup(Clone)/btn_Reject", "wait 2");
            Assert.Equal(3, Shown(game, VideoAdButton + "/Bg/Index"));
            foreach (string resource in new[] { "Command", "Research", "Power" })
            {
                string popup = game.Do("tap " + VideoAdButton, "wait 1", "show VideoAdPopup(Clone)");
                Assert.Contains("[text: CLAIM REWARD]", popup);
                int reward = int.Parse(Regex.Match(popup, @"lbl_CurrentReward \[text: (\d+) " + resource).Groups[1].Value);
                string counter = Hud + "Anchor - Top/Panel/HudTopShape_0" + (Array.IndexOf(new[] { "Command", "Research", "Power" }, resource) + 1) + "/Text_" + resource + "No";
                int before = Shown(game, counter);
                game.Do("tap VideoAdPopup(Clone)/btn_Accept", "wait 5");
                Assert.Equal(before + reward, Shown(game, counter));
            }
            Assert.Equal(0, Shown(game, VideoAdButton + "/Bg/Index"));
            int command = Shown(game, Hud + "Anchor - Top/Panel/HudTopShape_01/Text_CommandNo");
            Assert.Contains("COME BACK LATER", game.Do("tap " + VideoAdButton, "wait 1", "show VideoAdPopup(Clone)"));
            game.Do("tap VideoAdPopup(Clone)/btn_Accept", "wait 5");
            Assert.Equal(command, Shown(game, Hud + "Anchor - Top/Panel/HudTopShape_01/Text_CommandNo"));
            Assert.Contains("reward_amount", game.Output);
        }
    }
}
