using System.IO;
using UnityEngine;
using Xunit;

public class ShipViewTests
{
    const string Hud = "GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel";

    [Fact]
    public void ANewPlayerReachesTheShipViewWithTheStartingResourcesAndIsRestoredOnTheNextRun()
    {
        // Declared outside the first session so the second run can reopen the same save and the
        // test can delete it at the end.
        string saveDir;
        using (var game = new GameSession())
        {
            saveDir = game.SaveDir;
            // The ship view only exists after the narration, so the HUD and map checks below must
            // follow this call.
            game.ThroughTheNarration();
            Assert.Equal("UI", EngineLoop.LoadedScene);
            Assert.Contains("Game started: level 1, 0 tiles, tutorial step 0", game.Output);
            Assert.Contains("Map created: 29 tiles", game.Output);
            string hud = game.Do("show " + Hud);
            // level0's income in the data: 500 command, 300 research, 200 power, 25 dilithium.
            Assert.Contains("Text_CommandNo [text: 500]", hud);
            Assert.Contains("Text_ResearchNo [text: 300]", hud);
            Assert.Contains("Text_PowerNo [text: 200]", hud);
            Assert.Contains("Text_DilithiumNo [text: 25]", hud);
            Assert.Contains("Text_LevelNo [text: 01]", hud);
            Assert.Contains("TileR28C3", game.Do("show MapRootObject"));
            Assert.Contains("Ship_TOS_EXT(Clone)", game.Do("show MapRootObject/CompleteShip_New"));
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            // The ship tutorial's first step, from the data.
            Assert.Contains("Welcome aboard, Admiral.", game.Do("show GameUI"));
            // The player starts building a Command Center and spends 120 command and 5 dilithium.
            Assert.True(Map.GetSharedInstance().PlaceRoom(Tile.getTilePtr(28, 3), "o1601"));
            // Charges the build. These numbers give the next run's HUD: 500 - 120 = 380 command
            // and 25 - 5 = 20 dilithium.
            HUDdisplay.ChangeCostValues(false, 120, 0, 0, 5);
            game.Do("wait 5");
            // ... and finishes the ship tutorial.
            TutorialController.getSharedInstance().shipTutorialCompleted();
        }
        // Same save directory, so this run restores the first run's state instead of starting new.
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            Assert.Contains("1 placed rooms restored", game.Output);
            // The first run began with 0 tiles and step 0. The save now restores all 29 tiles, and
            // step -1 is recorded once the tutorial is completed.
            Assert.Contains("Game started: level 1, 29 tiles, tutorial step -1", game.Output);
            // Past the tutorial, the default captain takes the bridge.
            Assert.Contains("Captain Tarik", game.Do("show MapRootObject/Avatars"));
            string hud = game.Do("show " + Hud);
            Assert.Contains("Text_CommandNo [text: 380]", hud);
            Assert.Contains("Text_DilithiumNo [text: 20]", hud);
            Assert.Contains("Text_LevelNo [text: 01]", hud);
            Assert.Equal("o1601", Tile.getTilePtr(28, 3).m_RoomData.roomCode);
            Assert.Equal(Tile.ETileState.Constructing, Tile.getTilePtr(28, 3).getTileState());
        }
        // Reached only if every assertion passes, so a failing run leaves its save directory
        // behind.
        Directory.Delete(saveDir, true);
    }

    // A drag on the ship view pans its camera (ViewDrag on the main camera), within the map's outer tiles, and opens nothing.
    [Fact]
    public void ADragPansTheShipView()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            Vector3 before = Camera.main.transform.position;
            // Drags 300 by 100 from an outer tile. The camera must move, but the UI state must
            // stay MainMenu.
            game.Do("drag MapRootObject/Tiles/TileR29C2 300 100", "wait 1");
            Vector3 after = Camera.main.transform.position;
            Assert.NotEqual(before, after);
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.DoesNotContain("Exception", game.Output);
        }
    }
}
