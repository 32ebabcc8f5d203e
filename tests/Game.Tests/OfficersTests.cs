using System.Collections;
using UnityEngine;
using Xunit;

public class OfficersTests
{
    const string Store = "GameUI/Camera/Anchor/EmptyRoomClickMenu/Anchor - Bottom";
    const string Popup = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center";

    // Taps the empty tile, the store's category and the room's scroll item, and says yes to the place popup.
    static void BuildFromStore(GameSession game, string tile, string category, string roomName)
    {
        game.Do("tap MapRootObject/Tiles/" + tile, "wait 1", "tap " + Store + "/Panel/btn_" + category.ToLowerInvariant(), "wait 1");
        game.Do("tap " + Store + "/ScrollPanel/ScrollViewFor" + category + "/Grid/" + roomName, "wait 1", "tap " + Popup + "/Btn_Ok", "wait 2");
    }

    static bool Opened(string tile)
    {
        Transform door = GameObject.Find("MapRootObject/Tiles/" + tile + "/Door1(Clone)").transform;
        return door.FindChild("L Door").GetComponent<Animator>().GetBool("Open") && door.FindChild("R Door").GetComponent<Animator>().GetBool("Open");
    }

    [Fact]
    public void ACrewMemberWalkingToARoomOpensTheDoorsOnTheWay()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            BuildFromStore(game, "TileR28C3", "Personnel", "Crew Quarters");
            Assert.False(Opened("TileR28C4"));
            // The builder walks from the crew quarters (column 3) through column 4's door to column 5's.
            BuildFromStore(game, "TileR28C5", "Operations", "Command Center");
            game.Do("wait 20");
            Assert.True(Opened("TileR28C4"));
            Assert.True(Opened("TileR28C5"));
            Assert.False(Opened("TileR28C7"));
        }
    }
}
