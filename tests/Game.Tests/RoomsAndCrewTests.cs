using System.Collections;
using UnityEngine;
using Xunit;

public class RoomsAndCrewTests
{
    const string Top = "GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel";
    const string CrewCount = "GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06";
    const string Popup = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center";

    // A player past the ship tutorial, on the ship view.
    static GameSession Start()
    {
        return GameSession.PastTheTutorial();
    }

    const string Store = "GameUI/Camera/Anchor/EmptyRoomClickMenu/Anchor - Bottom";

    // Taps the empty tile (as the ship view's touch does), then the store's category button (whose onClick, set in the
    // scene, calls the store's OnClick<Category>) and the room's scroll item, and says yes to the place popup; answers
    // the popup as shown.
    static string BuildFromStore(GameSession game, Tile tile, string category, string roomName)
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK, tile);
        game.Do("wait 1", "tap " + Store + "/Panel/btn_" + category.ToLowerInvariant(), "wait 1");
        string popup = game.Do("tap " + Store + "/ScrollPanel/ScrollViewFor" + category + "/Grid/" + roomName, "wait 1", "show " + Popup);
        game.Do("tap " + Popup + "/Btn_Ok", "wait 1");
        return popup;
    }

    [Fact]
    public void CrewQuartersPickedInTheRoomStoreArePaidAndBringTheirCrewAboard()
    {
        using (var game = Start())
        {
            Tile tile = Tile.getTilePtr(28, 3);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK, tile);
            Assert.Contains("Crew Quarters", game.Do("wait 1", "show GameUI/Camera/Anchor/EmptyRoomClickMenu"));
            string popup = BuildFromStore(game, tile, "Personnel", "Crew Quarters");
            Assert.Contains("Build Crew Quarters here?", popup);
            Assert.Contains("lbl_toReachLevel [text: 50 command]", popup);
            Assert.Contains("Text_CommandNo [text: 450]", game.Do("show " + Top));
            game.Do("wait 2");
            Assert.Equal(Tile.ETileState.Occupied, tile.getTileState());
            // oc113's crew quarters house two crew members.
            Assert.Contains("Text_ActiveCrewReq [text: 2/2]", game.Do("show " + CrewCount));
            Assert.Equal(2, CharacterControl.SharedInstance().GetFreeCrewAvatarList().Count);
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(game.Do("show MapRootObject/Avatars"), "Crewman").Count);
        }
    }

    [Fact]
    public void ARoomIsBuiltByTheFreeCrewMemberWhoWalksThereAndIsFreedWhenItIsDone()
    {
        using (var game = Start())
        {
            BuildFromStore(game, Tile.getTilePtr(28, 3), "Personnel", "Crew Quarters");
            game.Do("wait 2");
            Tile lab = Tile.getTilePtr(28, 5);
            Assert.Contains("Build Command Center here?", BuildFromStore(game, lab, "Operations", "Command Center"));
            Assert.Contains("Text_CommandNo [text: 350]", game.Do("show " + Top));
            Assert.Equal(Tile.ETileState.Constructing, lab.getTileState());
            Avatar builder = lab.getAssignedAvatar();
            Assert.NotNull(builder);
            Assert.Contains("Text_ActiveCrewReq [text: 1/2]", game.Do("show " + CrewCount));
            // The builder walks from the crew quarters (column 3) along the deck to the new room (column 5).
            Assert.Same(Tile.getTilePtr(28, 3), builder.GetCurrentOccupiedTile());
            game.Do("wait 20");
            Assert.Same(lab, builder.GetCurrentOccupiedTile());
            Assert.True(builder.GetAvatarGameObject().transform.position.x > Tile.getTilePtr(28, 4).getPosition().x);
            // o1601 takes a minute to build.
            game.Do("wait 35");
            Assert.Equal(Tile.ETileState.Constructing, lab.getTileState());
            game.Do("wait 10");
            Assert.Equal(Tile.ETileState.Occupied, lab.getTileState());
            Assert.Contains(builder, CharacterControl.SharedInstance().GetFreeCrewAvatarList());
            Assert.Contains("Text_ActiveCrewReq [text: 2/2]", game.Do("show " + CrewCount));
        }
    }

    [Fact]
    public void WithNoFreeCrewARoomStaysUnderConstruction()
    {
        using (var game = Start())
        {
            Tile lab = Tile.getTilePtr(28, 5);
            BuildFromStore(game, lab, "Operations", "Command Center");
            Assert.Null(lab.getAssignedAvatar());
            game.Do("wait 70");
            Assert.Equal(Tile.ETileState.Constructing, lab.getTileState());
        }
    }

    // Crew quarters at (28,3), then a Command Center at (28,5) built by one of their crew.
    static Tile BuildCommandCenter(GameSession game)
    {
        BuildFromStore(game, Tile.getTilePtr(28, 3), "Personnel", "Crew Quarters");
        game.Do("wait 2");
        Tile room = Tile.getTilePtr(28, 5);
        BuildFromStore(game, room, "Operations", "Command Center");
        game.Do("wait 65");
        Assert.Equal(Tile.ETileState.Occupied, room.getTileState());
        return room;
    }

    [Fact]
    public void SpeedingUpAConstructionWithDilithiumFinishesItAtThePriceQuoted()
    {
        using (var game = Start())
        {
            BuildFromStore(game, Tile.getTilePtr(28, 3), "Personnel", "Crew Quarters");
            game.Do("wait 2");
            Tile room = Tile.getTilePtr(28, 5);
            BuildFromStore(game, room, "Operations", "Command Center");
            // The HUD's speed-up button of the clicked room (MainMenuAction.OnClickSpeedUptask).
            Hashtable speedUp = new Hashtable { ["tile"] = room, ["roomId"] = "o1601", ["dil"] = UIController.GetSharedInstance().GetDilithiumCnt(), ["id"] = 0 };
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, speedUp);
            // A minute left at ten minutes a dilithium (boostMinperDC_Build): 6 dilithium.
            string popup = game.Do("wait 1", "show " + Popup);
            Assert.Contains("Finish building Command Center now?", popup);
            Assert.Contains("lbl_toReachLevel [text: 6 dilithium]", popup);
            game.Do("tap " + Popup + "/Btn_Ok", "wait 1");
            Assert.Contains("Text_DilithiumNo [text: 19]", game.Do("show " + Top));
            game.Do("wait 5");
            Assert.Equal(Tile.ETileState.Occupied, room.getTileState());
        }
    }

    [Fact]
    public void AnUpgradeIsPaidAndTakesTheRoomUpALevelWhenItsTimerEnds()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            Assert.Equal(1, room.getUpgradeLevel());
            // The room info screen's upgrade button: upgradec1 costs 200 command and two minutes.
            UIController.GetSharedInstance().m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>().OnClickUpgrade();
            game.Do("wait 1");
            Assert.Contains("Text_CommandNo [text: 150]", game.Do("show " + Top));
            Assert.Equal(Tile.ETileState.Upgrading, room.getTileState());
            game.Do("wait 110");
            Assert.Equal(1, room.getUpgradeLevel());
            game.Do("wait 15");
            Assert.Equal(2, room.getUpgradeLevel());
            Assert.Equal(Tile.ETileState.Occupied, room.getTileState());
        }
    }

    [Fact]
    public void AResourceRoomProducesWhileCrewedAndItsIncomeIsCollected()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            // The HUD's assign button for the clicked room: a free crew member works there for the income's time (a minute).
            Assert.Same(room, Map.GetClickedTile());
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOM_ASSIGN_YES);
            game.Do("wait 1");
            Assert.Equal(Tile.ETileState.ResourceAssign, room.getTileState());
            Assert.Contains("Text_ActiveCrewReq [text: 1/2]", game.Do("show " + CrewCount));
            game.Do("wait 65");
            Assert.Contains("Command(Clone)", game.Do("show MapRootObject/Tiles/TileR28C5/Room"));
            // A tap on the finished room collects its 50 command.
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_COLLECT_RESOURCES, room);
            game.Do("wait 1");
            Assert.Contains("Text_CommandNo [text: 400]", game.Do("show " + Top));
            Assert.Equal(Tile.ETileState.Occupied, room.getTileState());
            Assert.Contains("Text_ActiveCrewReq [text: 2/2]", game.Do("show " + CrewCount));
        }
    }
}
