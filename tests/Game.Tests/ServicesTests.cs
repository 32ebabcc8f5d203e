using System;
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
}
