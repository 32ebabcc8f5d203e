using UnityEngine;
using Xunit;

public class TouchTests
{
    const string Store = "GameUI/Camera/Anchor/EmptyRoomClickMenu";

    // A tap on the ship view goes through the game's own touch (InputManager, then ViewDrag on the main camera,
    // which finds the tile under the touch by its collider). In the tutorial's first step only the empty room
    // it points at takes touches, and a tap there opens the room store.
    [Fact]
    public void ATapOnTheEmptyRoomThatTheTutorialPointsAtOpensTheRoomStore()
    {
        using (var game = new GameSession())
        {
            game.ThroughTheNarration();
            Assert.Contains("Tap the empty room to build your first room.", game.Do("show GameUI"));
            // TileR28C5 is not the tile the tutorial points at, so the tap is ignored and the
            // store stays closed.
            game.Do("tap MapRootObject/Tiles/TileR28C5", "wait 1");
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Contains("No active object", game.Do("show " + Store));
            game.Do("tap MapRootObject/Tiles/TileR28C3", "wait 1");
            Assert.Equal(UIController.EUIState.EmptyRoomClickMenu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Contains("Command Center", game.Do("show " + Store));
        }
    }

    // Past the ship tutorial, the HUD's buttons (wired by the scene's view) open their screens, and each screen's exit
    // closes it again.
    [Theory]
    [InlineData("Anchor - Top/btn_Dilithium", UIController.EUIState.DilithiumMenu, "DilithiumPanel", "Purachase_Right/Rightpannel_04")]
    [InlineData("Anchor - Bottom/btn_Assignment", UIController.EUIState.AssignmentsScreen, "Assignments", "Center Anchor/ExitBG")]
    public void AHudButtonOpensItsScreenAndTheScreensExitClosesIt(string button, UIController.EUIState state, string panel, string exit)
    {
        using (var game = GameSession.PastTheTutorial())
        {
            game.Do("tap GameUI/Camera/Anchor/MainMenu/" + button, "wait 1");
            Assert.Equal(state, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.DoesNotContain("No active object", game.Do("show GameUI/Camera/Anchor/" + panel));
            game.Do("tap GameUI/Camera/Anchor/" + panel + "/" + exit, "wait 1");
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            // The exit must deactivate the panel as well as reset the UI state.
            Assert.Contains("No active object", game.Do("show GameUI/Camera/Anchor/" + panel));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }
}
