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
            game.Do("wait 5");
            Assert.Contains("Tap the empty room to build your first room.", game.Do("show GameUI"));
            game.Do("tap MapRootObject/Tiles/TileR28C5", "wait 1");
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Contains("No active object", game.Do("show " + Store));
            game.Do("tap MapRootObject/Tiles/TileR28C3", "wait 1");
            Assert.Equal(UIController.EUIState.EmptyRoomClickMenu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Contains("Command Center", game.Do("show " + Store));
        }
    }
}
