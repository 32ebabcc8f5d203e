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

    static string TileAt(Tile tile)
    {
        // Row 28, column 5 gives "MapRootObject/Tiles/TileR28C5".
        return "MapRootObject/Tiles/TileR" + tile.getRow() + "C" + tile.getCol();
    }

    // Taps the empty tile, then the store's category button and the room's scroll item, and says yes to the place
    // popup; answers the popup as shown.
    static string BuildFromStore(GameSession game, Tile tile, string category, string roomName)
    {
        // The button name takes the category in lower case ("Personnel" gives btn_personnel); the
        // scroll view below keeps its case (ScrollViewForPersonnel).
        game.Do("tap " + TileAt(tile), "wait 1", "tap " + Store + "/Panel/btn_" + category.ToLowerInvariant(), "wait 1");
        // The popup is shown before its OK is tapped, because the tap closes it; a refusal popup
        // is answered the same way.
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
            Assert.Contains("Crew Quarters", game.Do("tap " + TileAt(tile), "wait 1", "show GameUI/Camera/Anchor/EmptyRoomClickMenu"));
            string popup = BuildFromStore(game, tile, "Personnel", "Crew Quarters");
            Assert.Contains("Build Crew Quarters here?", popup);
            // 50 command for the quarters: the 500 start less 50 leaves the 450 checked next.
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

    // With 50 command left, a 150-command Science Lab is refused with the game's own popup and not built.
    [Fact]
    public void ARoomThePlayerCannotAffordIsRefused()
    {
        using (var game = Start())
        {
            // False takes the amounts away: 500 less 450 leaves the 50 command of this test.
            HUDdisplay.ChangeCostValues(false, 450, 0, 0, 0);
            string popup = BuildFromStore(game, Tile.getTilePtr(28, 4), "Science", "Science Lab");
            Assert.Contains("lbl_toReachLevel [text: You don't have enough resources to place Room.]", popup);
            // Still 50, so the refusal took nothing.
            Assert.Equal(50, HUDdisplay.g_iCommand);
            Assert.Equal(Tile.ETileType.Empty, Tile.getTilePtr(28, 4).getTileType());
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    // oc114's Starfleet Academy has a limit of one: the store marks it, and a second one is refused.
    [Fact]
    public void ARoomOverItsLimitIsRefused()
    {
        using (var game = Start())
        {
            BuildFromStore(game, Tile.getTilePtr(28, 3), "Personnel", "Crew Quarters");
            game.Do("wait 2");
            BuildFromStore(game, Tile.getTilePtr(28, 5), "Personnel", "Starfleet Academy");
            game.Do("wait 2");
            string popup = BuildFromStore(game, Tile.getTilePtr(28, 4), "Personnel", "Starfleet Academy");
            Assert.Contains("lbl_Expansion [text: MAX LIMIT REACHED]", popup);
            Assert.Equal(Tile.ETileType.Empty, Tile.getTilePtr(28, 4).getTileType());
            // 500 less 50 for the quarters and 100 for the first academy; the refused second takes
            // nothing.
            Assert.Equal(350, HUDdisplay.g_iCommand);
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
            // The builder is busy, so one of the two crew members is free.
            Assert.Contains("Text_ActiveCrewReq [text: 1/2]", game.Do("show " + CrewCount));
            // The builder walks from the crew quarters (column 3) along the deck to the new room (column 5).
            Assert.Same(Tile.getTilePtr(28, 3), builder.GetCurrentOccupiedTile());
            // Time for the walk from column 3 to column 5.
            game.Do("wait 20");
            Assert.Same(lab, builder.GetCurrentOccupiedTile());
            // Past column 4's x, so the builder crossed the middle tile rather than appearing in
            // the room.
            Assert.True(builder.GetAvatarGameObject().transform.position.x > Tile.getTilePtr(28, 4).getPosition().x);
            // o1601 takes a minute to build.
            game.Do("wait 35");
            // About 56 seconds after the order the minute has not run out; ten seconds more and it
            // has.
            Assert.Equal(Tile.ETileState.Constructing, lab.getTileState());
            game.Do("wait 10");
            Assert.Equal(Tile.ETileState.Occupied, lab.getTileState());
            Assert.Contains(builder, CharacterControl.SharedInstance().GetFreeCrewAvatarList());
            Assert.Contains("Text_ActiveCrewReq [text: 2/2]", game.Do("show " + CrewCount));
        }
    }

    // With no crew aboard a room is refused with FREE CREW REQUIRED and nothing is taken; crew quarters build
    // themselves, and their crew then build it.
    [Fact]
    public void ARoomOrderedWithNoFreeCrewIsRefusedUntilACrewMemberIsFree()
    {
        using (var game = Start())
        {
            Tile room = Tile.getTilePtr(28, 5);
            Assert.Contains("lbl_Expansion [text: FREE CREW REQUIRED]", BuildFromStore(game, room, "Operations", "Command Center"));
            Assert.Equal(Tile.ETileType.Empty, room.getTileType());
            // The exit closes the store; 500 shows the refusal took no command.
            Assert.Contains("Text_CommandNo [text: 500]", game.Do("tap " + Store + "/Panel/btn_exit", "wait 1", "show " + Top));
            BuildCommandCenter(game);
        }
    }

    // Crew quarters at (28,3), then a Command Center at (28,5) built by one of their crew.
    static Tile BuildCommandCenter(GameSession game)
    {
        BuildFromStore(game, Tile.getTilePtr(28, 3), "Personnel", "Crew Quarters");
        game.Do("wait 2");
        Tile room = Tile.getTilePtr(28, 5);
        BuildFromStore(game, room, "Operations", "Command Center");
        // The minute's build plus the builder's walk from the quarters.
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
            // With 5 dilithium the 6-dilithium speed-up is refused and nothing is taken.
            HUDdisplay.ChangeCostValues(false, 0, 0, 0, 20);
            game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/ConstructRoomsMenu/btn_SpeedUp");
            Assert.Contains("INSUFFICIENT DILITHIUM", game.Do("wait 1", "show " + Popup));
            game.Do("tap " + Popup + "/Btn_Ok", "wait 1");
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            Assert.Equal(Tile.ETileState.Constructing, room.getTileState());
            // Gives the 20 back, so the player again holds 25.
            HUDdisplay.ChangeCostValues(true, 0, 0, 0, 20);
            // A tap on the room under construction shows the construction panel; its speed-up button asks the price.
            game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/ConstructRoomsMenu/btn_SpeedUp");
            // A minute left at ten minutes a dilithium (boostMinperDC_Build): 6 dilithium.
            string popup = game.Do("wait 1", "show " + Popup);
            Assert.Contains("Finish building Command Center now?", popup);
            Assert.Contains("lbl_toReachLevel [text: 6 dilithium]", popup);
            game.Do("tap " + Popup + "/Btn_Ok", "wait 1");
            // 25 less the 6 quoted.
            Assert.Contains("Text_DilithiumNo [text: 19]", game.Do("show " + Top));
            game.Do("wait 5");
            Assert.Equal(Tile.ETileState.Occupied, room.getTileState());
        }
    }

    // Two rooms under construction when the game closes, started again 40 seconds after they were begun (the save's times set
    // back): each gets a free crew member as its builder and goes on for its time left; the lab sped up finishes at once.
    [Fact]
    public void RoomsUnderConstructionWhenTheGameClosedFinishOnTheirTimeLeftAfterARestart()
    {
        string saveDir;
        using (var game = Start())
        {
            saveDir = game.SaveDir;
            BuildFromStore(game, Tile.getTilePtr(28, 3), "Personnel", "Crew Quarters");
            game.Do("wait 2");
            BuildFromStore(game, Tile.getTilePtr(28, 4), "Science", "Science Lab");
            BuildFromStore(game, Tile.getTilePtr(28, 5), "Operations", "Command Center");
        }
        // Sets every saved timer's start 40 seconds before now, as if the game had been closed
        // that long.
        SetSavedStartsBack(saveDir, 40);
        using (var game = new GameSession(saveDir))
        {
            // Both crew members are builders again after the restart.
            Assert.Contains("Text_ActiveCrewReq [text: 0/2]", game.Do("wait 3", "show " + CrewCount));
            // Each has its "room has been built" notification once, for its time left; the quarters built before, none.
            var left = System.Text.RegularExpressions.Regex.Matches(game.Output, @"\(ROOM_CONSTRUCTION\) scheduled in (\d+) s");
            Assert.Equal(2, left.Count);
            // The lab's two minutes less 40 is 80 s, the Command Center's minute less 40 is 20 s;
            // the lower bounds allow a few seconds lost around the restart.
            Assert.InRange(int.Parse(left[0].Groups[1].Value), 75, 80);
            Assert.InRange(int.Parse(left[1].Groups[1].Value), 15, 20);
            Tile lab = Tile.getTilePtr(28, 4), center = Tile.getTilePtr(28, 5);
            Assert.NotNull(lab.getAssignedAvatar());
            Assert.NotNull(center.getAssignedAvatar());
            game.Do("tap " + TileAt(lab), "wait 1", "tap " + Anchor + "/ConstructRoomsMenu/btn_SpeedUp");
            Assert.Contains("Finish building Science Lab now?", game.Do("wait 1", "show " + Popup));
            game.Do("tap " + Popup + "/Btn_Ok", "wait 2");
            Assert.Equal(Tile.ETileState.Occupied, lab.getTileState());
            // The Command Center's minute, begun 40 seconds before the restart, ends well before a new minute would.
            Assert.Equal(Tile.ETileState.Constructing, center.getTileState());
            game.Do("wait 20");
            Assert.Equal(Tile.ETileState.Occupied, center.getTileState());
            Assert.Contains("Text_ActiveCrewReq [text: 2/2]", game.Do("show " + CrewCount));
        }
    }

    // The save's timers set back: they were begun that many seconds before the game starts again.
    static void SetSavedStartsBack(string saveDir, int seconds)
    {
        // Only this file's timeStamp entries are changed; all of them get the same start.
        string file = System.IO.Path.Combine(saveDir, "Session", "SessionDetails.plist");
        // Unix seconds in UTC, the form the regex replaces.
        long begun = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - seconds;
        // "${1}" rather than "$1": followed by the digits of the time, "$1" would be read as a
        // larger group number.
        System.IO.File.WriteAllText(file, System.Text.RegularExpressions.Regex.Replace(System.IO.File.ReadAllText(file), @"(<key>timeStamp</key>\s*<string>)\d+", "${1}" + begun));
    }

    // A Command Center upgrading when the game closes, started again 100 seconds into its two minutes: the upgrade goes on
    // for its time left and takes the room to level 2; the rooms built long ago schedule no "room has been built" notification.
    [Fact]
    public void AnUpgradeUnderWayWhenTheGameClosedEndsOnItsTimeLeftAfterARestart()
    {
        string saveDir;
        using (var game = Start())
        {
            saveDir = game.SaveDir;
            Upgrade(game, BuildCommandCenter(game));
        }
        // 100 seconds into the two-minute upgrade leaves about 20 s.
        SetSavedStartsBack(saveDir, 100);
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            Tile room = Tile.getTilePtr(28, 5);
            // Five seconds in, about 15 s of the upgrade are left, so the room is still upgrading.
            Assert.Equal(Tile.ETileState.Upgrading, room.getTileState());
            game.Do("wait 20");
            Assert.Equal(2, room.getUpgradeLevel());
            // The finished rooms schedule no build notification after a restart.
            Assert.DoesNotContain("(ROOM_CONSTRUCTION) scheduled", game.Output);
        }
    }

    // A crew member working the Command Center when the game closes, started again 40 seconds into its minute: the room
    // keeps a crew member at work, and its income is collected when its time is up.
    [Fact]
    public void ACrewAssignmentUnderWayWhenTheGameClosedIsCollectedOnItsTimeLeftAfterARestart()
    {
        string saveDir;
        using (var game = Start())
        {
            saveDir = game.SaveDir;
            // The assignment starts as soon as the Command Center is built; its minute is what the
            // restart sets 40 seconds on.
            game.Do("tap " + TileAt(BuildCommandCenter(game)), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Assign", "wait 1");
        }
        SetSavedStartsBack(saveDir, 40);
        using (var game = new GameSession(saveDir))
        {
            // One crew member is still at work after the restart.
            Assert.Contains("Text_ActiveCrewReq [text: 1/2]", game.Do("wait 5", "show " + CrewCount));
            Tile room = Tile.getTilePtr(28, 5);
            Assert.Equal(Tile.ETileState.ResourceAssign, room.getTileState());
            // The 20 seconds left run out within this wait; the tap collects.
            game.Do("wait 20", "tap " + TileAt(room), "wait 1");
            // 350 plus the room's 50 command.
            Assert.Contains("Text_CommandNo [text: 400]", game.Do("show " + Top));
            Assert.Contains("Text_ActiveCrewReq [text: 2/2]", game.Do("show " + CrewCount));
        }
    }

    [Fact]
    public void AnUpgradeIsPaidAndTakesTheRoomUpALevelWhenItsTimerEnds()
    {
        using (var game = Start())
        {
            BuildFromStore(game, Tile.getTilePtr(28, 3), "Personnel", "Crew Quarters");
            game.Do("wait 2");
            Tile room = Tile.getTilePtr(28, 5);
            BuildFromStore(game, room, "Science", "Science Lab");
            game.Do("wait 125");
            Assert.Equal(1, room.getUpgradeLevel());
            // The room's move menu, its info button, and the info screen's upgrade button: upgradec1 costs 200 command and two minutes.
            Upgrade(game, room);
            // 300 less the upgrade's 200.
            Assert.Contains("Text_CommandNo [text: 100]", game.Do("show " + Top));
            Assert.Equal(Tile.ETileState.Upgrading, room.getTileState());
            // Two minutes: still level 1 at about 110 seconds, level 2 by about 125.
            game.Do("wait 110");
            Assert.Equal(1, room.getUpgradeLevel());
            game.Do("wait 15");
            Assert.Equal(2, room.getUpgradeLevel());
            Assert.Equal(Tile.ETileState.Occupied, room.getTileState());
            // At its last level its info screen (upgradec2) says so and closes; crew assigned there bring its level-2 income (upgrade1).
            Assert.Contains("Text_Upgrade [text: FULLY UPGRADED]", game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Info", "wait 1", "show " + LevelScreen));
            // BottomPannel_04 closes the level screen; the 65-second wait covers the minute's work
            // before the collecting tap.
            game.Do("tap " + LevelScreen + "/UpgradeDetail_Bottom/BottomPannel_04", "wait 1", "tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Assign", "wait 65", "tap " + TileAt(room), "wait 1");
            // +80 is the level-2 income, not the 50 of level 1.
            Assert.Contains("Lbl_AddedReward [text: +80]", game.Do("show " + Top));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    const string Anchor = "GameUI/Camera/Anchor";

    const string LevelScreen = Anchor + "/SpecialRoomScreenInfo/Pannel";

    // Taps the finished room (its move menu), the menu's info button (the resource room's level screen) and its upgrade button.
    static string Upgrade(GameSession game, Tile room)
    {
        // The move menu's info button opens the level screen of a resource room.
        game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Info", "wait 1");
        // The upgrade area is shown before the upgrade button is tapped, so the text answered is
        // the price or refusal as it stood.
        return game.Do("show " + LevelScreen + "/UpgradeDetail_Bottom", "tap " + LevelScreen + "/UpgradeDetail_Bottom/BottomPannel_03", "wait 1");
    }

    // The Command Center goes up two levels (oc112's upgradeUnlockLevels 1,1,5); its third upgrade needs level 5.
    [Fact]
    public void ARoomUpgradedTwiceIsRefusedItsThirdUpgradeBelowTheLevelItNeeds()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            // First upgrade: 350 less 200 leaves 150.
            Upgrade(game, room);
            game.Do("wait 125");
            // The second upgrade's price is 100, leaving the 50 checked next.
            Assert.Contains("Numeric [text: 100]", Upgrade(game, room));
            Assert.Contains("Text_CommandNo [text: 50]", game.Do("show " + Top));
            // Long enough for the second upgrade, whose time is longer than the first's two
            // minutes.
            game.Do("wait 185");
            Assert.Equal(3, room.getUpgradeLevel());
            // At level 3 the next upgrade needs level 5, so the tap is refused and the room keeps
            // its level and state.
            Assert.Contains("Text_Upgrade [text: REQUIRES LEVEL 5]", Upgrade(game, room));
            Assert.Equal(3, room.getUpgradeLevel());
            Assert.Equal(Tile.ETileState.Occupied, room.getTileState());
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    // A tap on the room being upgraded opens its level screen, whose upgrade button now speeds the upgrade up.
    [Fact]
    public void AnUpgradeIsSpedUpFromTheRoomsLevelScreen()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            Upgrade(game, room);
            Assert.Equal(Tile.ETileState.Upgrading, room.getTileState());
            // Once its worker is there (the game offers no speed-up while a crew member walks to the room).
            game.Do("wait 30", "tap " + TileAt(room), "wait 1", "tap " + LevelScreen + "/UpgradeDetail_Bottom/BottomPannel_03", "wait 1");
            Assert.Contains("Finish upgrading Command Center now?", game.Do("show " + Popup));
            game.Do("tap " + Popup + "/Btn_Ok", "wait 5");
            Assert.Equal(2, room.getUpgradeLevel());
            // The player started with 25 dilithium, so any price paid brings it below 25.
            Assert.True(HUDdisplay.g_iDilithium < 25);
        }
    }

    // The move menu's move button lifts the room; the empty tile tapped next takes it.
    [Fact]
    public void ARoomIsMovedToTheEmptyTileTappedAfterItsMoveButton()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            Tile to = Tile.getTilePtr(29, 3);
            game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Move", "wait 1", "tap " + TileAt(to), "wait 2");
            // The room's code moves to the new tile, and the old tile becomes empty.
            Assert.Equal("o1601", to.m_RoomData.roomCode);
            Assert.Equal(Tile.ETileType.Empty, room.getTileType());
            Assert.Contains("\n  Room", game.Do("show " + TileAt(to)));
        }
    }

    // The lifted room dragged onto a room's tile stays where it was; dragged onto an empty tile, it stands there. The view stays still.
    [Fact]
    public void ALiftedRoomIsDraggedOntoAnEmptyTileButNotOntoARoom()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            Tile to = Tile.getTilePtr(29, 3);
            Vector3 view = Camera.main.transform.position;
            // (28,3) holds the crew quarters, so this drag must leave the room on its own tile.
            game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Move", "wait 1", "drag " + TileAt(room) + "/Room onto " + TileAt(Tile.getTilePtr(28, 3)), "wait 1");
            Assert.Equal("o1601", room.m_RoomData.roomCode);
            game.Do("drag " + TileAt(room) + "/Room onto " + TileAt(to), "wait 2");
            Assert.Equal("o1601", to.m_RoomData.roomCode);
            Assert.Equal(Tile.ETileType.Empty, room.getTileType());
            // Dragging a lifted room must not pan the view.
            Assert.Equal(view, Camera.main.transform.position);
        }
    }

    // The level screen's room info, its deconstruct button and the deconstruction screen's yes: the room goes and its tile takes a new one.
    [Fact]
    public void ADeconstructedRoomLeavesItsTileFree()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            // Level screen, then its room info button.
            game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Info", "wait 1", "tap " + LevelScreen + "/UpgradeDetail_Right/btn_RoomInfo", "wait 1");
            // LabRight is the room info screen's deconstruct button.
            game.Do("tap " + Anchor + "/RoomScreenInfo/Pannel/LabRight", "wait 1");
            // BottomPanel09 is the deconstruction screen's yes.
            game.Do("tap " + Anchor + "/RoomDestruction/BottomAnchor/BottomPanel09", "wait 1");
            Assert.Equal(Tile.ETileType.Empty, room.getTileType());
            Assert.DoesNotContain("\n  Room", game.Do("show " + TileAt(room)));
            // The room count loses the code, so the room's limit is freed.
            Assert.False(Map.m_pszRoomcount.ContainsKey("o1601"));
            // The freed tile opens the room store again.
            Assert.Contains("btn_operations", game.Do("tap " + TileAt(room), "wait 1", "show " + Store));
        }
    }

    // oc8's first expansion (100 command) opens the Expand tiles of level 1, kept in the session; the next needs level 5.
    [Fact]
    public void AnExpansionBoughtOnAnExpandTileOpensItsTilesAndTheNextWaitsForItsLevel()
    {
        string saveDir;
        using (var game = Start())
        {
            saveDir = game.SaveDir;
            Tile tile = Tile.getTilePtr(28, 6);
            Assert.Equal(Tile.ETileType.Expand, tile.getTileType());
            // The expansion popup's OK buys it for 100: 500 less 100 leaves 400.
            game.Do("tap " + TileAt(tile), "wait 1", "tap " + Anchor + "/PopUpPanel/Anchor - Center/PopupTypeExpansion(Clone)/InsufficientFund_Center/Btn_Ok", "wait 1");
            Assert.Equal(400, HUDdisplay.g_iCommand);
            Assert.Equal(Tile.ETileType.Empty, tile.getTileType());
            // The expansion also opens (29,6), the level's other Expand tile.
            Assert.Equal(Tile.ETileType.Empty, Tile.getTilePtr(29, 6).getTileType());
            Assert.Contains("You have to reach Level 5 to Unlock.", game.Do("tap " + TileAt(Tile.getTilePtr(30, 6)), "wait 1", "show " + Anchor + "/PopUpPanel"));
        }
        // A new session from the same save checks that the expansion was kept.
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            Assert.Equal(Tile.ETileType.Empty, Tile.getTilePtr(28, 6).getTileType());
            Assert.Equal(Tile.ETileType.Expand, Tile.getTilePtr(30, 6).getTileType());
        }
    }

    // A resource room's info screen goes back to its level screen, and the level screen back to the ship view.
    [Fact]
    public void TheRoomInfoScreenGoesBackThroughTheLevelScreenToTheShipView()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Info", "wait 1", "tap " + LevelScreen + "/UpgradeDetail_Right/btn_RoomInfo", "wait 1");
            Assert.Contains("Text_Premium [text: Assign crew to collect command.]", game.Do("show " + Anchor + "/RoomScreenInfo"));
            game.Do("tap " + Anchor + "/RoomScreenInfo/Pannel/LabBottom/BottomPannel_04", "wait 1");
            Assert.Contains("Text_Upgrade [text: UPGRADE - LEVEL 1]", game.Do("show " + LevelScreen));
            game.Do("tap " + LevelScreen + "/UpgradeDetail_Bottom/BottomPannel_04", "wait 1");
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            // The tap log gives the tapped tile's row and column, so the room answers taps again.
            Assert.Contains("Row: 28 Col: 5", game.Do("tap " + TileAt(room), "wait 1"));
            // The crew quarters' info button opens their info screen (oc113's upgradec1 gives its upgrade cost), which closes to the ship view.
            game.Do("tap " + Anchor + "/MoveMenu/btn_Close", "wait 1", "tap " + TileAt(Tile.getTilePtr(28, 3)), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Info", "wait 1");
            Assert.Contains("Text_Premium [text: Each crew quarters houses two crew members.]", game.Do("show " + Anchor + "/RoomScreenInfo"));
            game.Do("tap " + Anchor + "/RoomScreenInfo/Pannel/LabBottom/BottomPannel_04", "wait 1");
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void AResourceRoomProducesWhileCrewedAndItsIncomeIsCollected()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            // The idle room's move menu offers Assign: a free crew member works there for the income's time (a minute).
            game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Assign", "wait 1");
            Assert.Equal(Tile.ETileState.ResourceAssign, room.getTileState());
            // One of the two crew members is now working, leaving one free.
            Assert.Single(CharacterControl.SharedInstance().GetFreeCrewAvatarList());
            // A second assign takes no more crew, and the working room's menu has no Assign.
            game.Do("tap " + Anchor + "/MoveMenu/btn_Assign", "wait 1");
            Assert.Single(CharacterControl.SharedInstance().GetFreeCrewAvatarList());
            Assert.DoesNotContain("btn_Assign", game.Do("tap " + TileAt(room), "wait 1", "show " + Anchor + "/MoveMenu"));
            game.Do("tap " + Anchor + "/MoveMenu/btn_Close", "wait 65");
            // The collect icon shows once the minute's work is done.
            Assert.Contains("Command(Clone)", game.Do("show MapRootObject/Tiles/TileR28C5/Room"));
            // A tap on the finished room collects its 50 command.
            game.Do("tap " + TileAt(room), "wait 1");
            // 350 plus the 50 collected.
            Assert.Contains("Text_CommandNo [text: 400]", game.Do("show " + Top));
            Assert.Equal(Tile.ETileState.Occupied, room.getTileState());
            Assert.Contains("Text_ActiveCrewReq [text: 2/2]", game.Do("show " + CrewCount));
        }
    }

    // An officer hurt on a failed mission lies in the sick bay (a tap on its tile opens it) and shows on the officers'
    // sick screen with what healing him now costs; the heal is refused while the player lacks that dilithium, and paid
    // once the time left makes it cheap enough.
    [Fact]
    public void AnOfficerHurtOnAMissionIsHealedFromTheSickScreenForDilithiumAndRefusedWithoutIt()
    {
        using (var game = WithCrewQuarters())
        {
            const string A = "GameUI/Camera/Anchor";
            const string Sector = A + "/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001/Orvane";
            const string Sick = A + "/SickOfficersScreen";
            game.Do("tap MapRootObject/Tiles/TileR31C5", "wait 1");
            // Row 31, column 5 holds the sick bay; its tap opens the sick crew screen.
            Assert.IsType<MedicalRoomInfo>(Tile.getTilePtr(31, 5).m_RoomData);
            Assert.Equal(UIController.EUIState.SickCrewScreen, UIController.GetSharedInstance().GetCurrentUIState());
            game.Do("tap " + A + "/SickCrew/btn_Exit", "wait 1");
            // Explores, probes and engages the sector's mission with officer o1001; the mission's
            // failure hurts him.
            game.Do("tap " + A + "/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Sector,
                "tap " + A + "/ExplorationMapPanel/PanelUnexplored/BottomPannel_04", "wait 125", "tap " + Sector, "wait 1",
                "tap " + A + "/ExplorationMapPanel/PanelProbing/BottomPannel_04", "wait 1", "tap " + Sector, "wait 1",
                "tap " + A + "/StartMission/Anchor - Right/btn_Accept", "wait 1", "tap " + A + "/MissionInfo/OfficersGrid/o1001", "wait 1",
                "tap " + A + "/MissionInfo/BottomAnchor/Menu/Engage", "wait 125", "tap " + A + "/MissionFailure/Anchor - Right/btn_Accept", "wait 1");
            string screen = game.Do("tap " + A + "/MainMenu/Anchor - Bottom/btn_ShipView", "wait 1", "tap " + A + "/MainMenu/Anchor - Bottom/btn_Officers", "wait 1",
                "tap " + A + "/OfficersScreen/BottomPanel/btn_Sick", "wait 1", "show " + Sick);
            Assert.Contains("Code [text: o1001]", screen);
            // The heal costs 60 dilithium at this point, more than the player holds.
            Assert.Contains("Text_Dilithium [text: 60 DILITHIUM]", screen);
            int dilithium = HUDdisplay.g_iDilithium;
            Assert.Contains("Insufficient Dilithium", game.Do("tap " + Sick + "/MiddlePannel/DilithiumPannel", "wait 1", "show " + Popup));
            // Six minutes of healing lower the price to what the player can pay.
            game.Do("tap " + Popup + "/Btn_Ok", "wait 360");
            string heal = game.Do("tap " + Sick + "/MiddlePannel/DilithiumPannel", "wait 1", "show " + Popup);
            Assert.Contains("Heal the injured officers now?", heal);
            int cost = int.Parse(System.Text.RegularExpressions.Regex.Match(heal, @"text: (\d+) dilithium").Groups[1].Value);
            // The price must be above zero and no more than the dilithium held.
            Assert.InRange(cost, 1, dilithium);
            game.Do("tap " + Popup + "/Btn_Ok", "wait 1");
            Assert.Empty(Avatar.GetAllSickOfficers());
            Assert.Equal(dilithium - cost, HUDdisplay.g_iDilithium);
            Assert.Contains("Text_NoOfficers", game.Do("show " + Sick));
        }
    }

    // A new player from a fresh save in the run of the intro narration, past the ship tutorial (not the job here), with
    // Crew Quarters placed by taps.
    static GameSession WithCrewQuarters()
    {
        var game = new GameSession();
        game.ThroughTheNarration();
        TutorialController.getSharedInstance().shipTutorialCompleted();
        game.Do("tap MapRootObject/Tiles/TileR28C3", "wait 1", "tap " + Store + "/Panel/btn_personnel", "wait 1",
            "tap " + Store + "/ScrollPanel/ScrollViewForPersonnel/Grid/Crew Quarters", "wait 1", "tap " + Popup + "/Btn_Ok", "wait 3");
        return game;
    }

    // A red alert lost makes a free crew member sick (one, as Vorn's raiders say); the sick bay's tile opens the sick
    // crew panel, whose heal puts it on its five-minute heal timer. Its speed-up is refused to a player whose dilithium
    // went on the exploration's speed-up and the challenge; the timer's end makes the crew member well.
    [Fact]
    public void ACrewMemberMadeSickByALostRedAlertIsHealedFromTheSickBayAndItsSpeedUpRefusedWithoutDilithium()
    {
        using (var game = WithCrewQuarters())
        {
            const string A = "GameUI/Camera/Anchor", Vorn = A + "/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001/Vorn";
            const string Challenge = A + "/Challenge_1_4_1_Panel(Clone)", Panel = A + "/SickCrew";
            game.Do("tap " + A + "/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Vorn, "tap " + A + "/ExplorationMapPanel/PanelUnexplored/BottomPannel_04",
                "wait 11", "tap " + Vorn, "wait 1", "tap " + A + "/ExplorationMapPanel/PanelProbing/BottomPannel_04", "wait 1", "tap " + Popup + "/Btn_Ok", "wait 1",
                "tap " + Vorn, "wait 1", "tap " + A + "/ExplorationMapPanel/PanelProbing/BottomPannel_04", "wait 1", "tap " + Vorn, "wait 1",
                "tap " + A + "/RedAlert/Rightpannel/btn_Engage", "wait 10", "tap " + Challenge + "/Anchor - Center/Panel/btn_Accept", "wait 1");
            // Seven taps on the challenge's dilithium spend leave none, so the speed-up later must
            // be refused.
            for (int i = 0; i < 7; i++) game.Do("tap " + Challenge + "/Anchor - Top/Panel/SpendDilithium", "wait 0.5");
            Assert.Equal(0, HUDdisplay.g_iDilithium);
            // Seventy seconds lets the challenge run out and the red alert be lost.
            Assert.Contains("[text: 1 Crew Sick]", game.Do("wait 70", "show " + A + "/RedAlertFailure"));
            game.Do("tap " + A + "/RedAlertFailure/RightPanel/btn_Exit", "wait 1", "tap " + A + "/MainMenu/Anchor - Bottom/btn_ShipView", "wait 1");
            string count = game.Do("tap " + A + "/MainMenu/Anchor - Bottom/btn_ActiveCrew", "wait 1", "show " + CrewCount);
            // The counts are shown with two digits.
            Assert.Contains("Text_SickCount [text: 01]", count);
            Assert.Contains("Text_FreeCount [text: 01]", count);
            Assert.Contains("Text_BusyCount [text: 00]", count);
            // Row 31, column 5 is the sick bay; its panel shows the one sick crew member of one.
            Assert.Contains("Text_Count [text: 1/1]", game.Do("tap MapRootObject/Tiles/TileR31C5", "wait 1", "show " + Panel));
            // Five minutes less about 5 seconds is 295 s, shown as 00:04:55.
            Assert.Contains("Text_Time [text: 00:04:5", game.Do("tap " + Panel + "/btn_Heal", "wait 5", "show " + Panel));
            Assert.Contains("INSUFFICIENT DILITHIUM", game.Do("tap " + Panel + "/btn_SpeedUp", "wait 1", "show " + Popup));
            // The rest of the five minutes.
            game.Do("tap " + Popup + "/Btn_Ok", "wait 300");
            Assert.Empty(Avatar.GetSickCrewList());
            Assert.Contains("Text_NoCrew", game.Do("show " + Panel));
            // The healed crew member is free again beside the other.
            Assert.Equal(2, CharacterControl.SharedInstance().GetFreeCrewAvatarList().Count);
            count = game.Do("tap " + Panel + "/btn_Exit", "wait 1", "tap " + A + "/MainMenu/Anchor - Bottom/btn_ActiveCrew", "wait 1", "show " + CrewCount);
            Assert.Contains("Text_FreeCount [text: 02]", count);
            Assert.Contains("Text_SickCount [text: 00]", count);
        }
    }

    // A Command Boost, bought in the store's Operations and built beside a Command Center, adds a tenth to the
    // command collected there.
    [Fact]
    public void ACommandBoostBuiltBesideACommandCenterAddsATenthToTheCommandCollected()
    {
        using (var game = Start())
        {
            Tile room = BuildCommandCenter(game);
            Tile boost = Tile.getTilePtr(28, 4);
            // The boost costs 50 command: 350 less 50 leaves 300 once built.
            Assert.Contains("50 command", BuildFromStore(game, boost, "Operations", "Command Boost"));
            game.Do("wait 65");
            Assert.IsType<BoostRoom>(boost.m_ptrICurrentRoom);
            Assert.Contains("Text_CommandNo [text: 300]", game.Do("show " + Top));
            game.Do("tap " + TileAt(room), "wait 1", "tap " + Anchor + "/MoveMenu/btn_Assign", "wait 1", "tap " + Anchor + "/MoveMenu/btn_Close", "wait 65");
            // 300 plus the Command Center's 50 and a tenth of it, 5.
            Assert.Contains("Text_CommandNo [text: 355]", game.Do("tap " + TileAt(room), "wait 1", "show " + Top));
        }
    }

    const string VipInfo = "GameUI/Camera/Anchor/CharacterInfoPanel";
    const string VipPopup = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center";

    // The transporter room's tile opens the VIP officers screen, whose Starbase button opens the starbase (oc123);
    // its embassy (oc124) shows its VIP locked, and a tap on it shows the VIP's info with its dilithium cost.
    static string OpenEmbassyVip(GameSession game)
    {
        // Row 31, column 3 is the transporter room; Bottom Panel08 is the VIP screen's Starbase
        // button.
        game.Do("tap MapRootObject/Tiles/TileR31C3", "wait 1", "tap " + Anchor + "/VIPOfficers/BottomAnchor/Bottom Panel08", "wait 1");
        Assert.Contains("Name [text: Federation Embassy]", game.Do("show " + Anchor + "/StarBase"));
        // o2001 is the starbase's embassy.
        game.Do("tap " + Anchor + "/StarBase/o2001", "wait 1");
        Assert.Contains("o1100_Locked", game.Do("show " + Anchor + "/FederationRoom"));
        string info = game.Do("tap " + Anchor + "/FederationRoom/Sprites/o1100_Locked", "wait 1", "show " + VipInfo);
        Assert.Contains("Text_CharacterName [text: Ambassador Velan]", info);
        return info;
    }

    static void SetDilithium(int dilithium)
    {
        // A signed difference: positive adds, negative takes away its size, zero changes nothing.
        // Holding 25 and asking for 20 takes away 5.
        int more = dilithium - HUDdisplay.g_iDilithium;
        HUDdisplay.ChangeCostValues(more > 0, 0, 0, 0, System.Math.Abs(more));
    }

    [Fact]
    public void AVipOfTheStarbasesRoomIsBeamedAboardForDilithium()
    {
        using (var game = Start())
        {
            SetDilithium(20);
            Assert.Contains("Numeric [text: 15]", OpenEmbassyVip(game));
            string popup = game.Do("tap " + VipInfo + "/CharacterVIPInfoScreen_Bottom/CIBAssign_Pannel", "wait 1", "show " + VipPopup);
            Assert.Contains("Do you want to beam aboard VIP for 15 Dilithium?", popup);
            game.Do("tap " + VipPopup + "/Btn_Ok", "wait 1");
            // 20 less the VIP's 15.
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            // After payment the VIP shows as o1100, no longer locked.
            Assert.Contains("o1100", game.Do("show " + Anchor + "/FederationRoom/Sprites"));
            Assert.DoesNotContain("o1100_Locked", game.Do("show " + Anchor + "/FederationRoom/Sprites"));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    [Fact]
    public void AVipIsNotBeamedAboardWithoutTheDilithium()
    {
        using (var game = Start())
        {
            SetDilithium(10);
            OpenEmbassyVip(game);
            string popup = game.Do("tap " + VipInfo + "/CharacterVIPInfoScreen_Bottom/CIBAssign_Pannel", "wait 1", "show " + VipPopup);
            // 10 dilithium is below the VIP's 15, so nothing is paid and the VIP is not added.
            Assert.Contains("Please purchase more Dilithium to unlock this VIP.", popup);
            Assert.Equal(10, HUDdisplay.g_iDilithium);
            Assert.False(CharacterControl.SharedInstance().m_VIPStoryDict.ContainsKey("o1100"));
        }
    }

    // The bridge's tile opens the static rooms menu, whose close button goes back to the ship view.
    [Fact]
    public void TheBridgesMenuClosesBackToTheShipView()
    {
        using (var game = Start())
        {
            // Row 29, column 1 is the bridge; its tap opens the static rooms menu, not the move
            // menu.
            Assert.Contains("btn_Close", game.Do("tap MapRootObject/Tiles/TileR29C1", "wait 1", "show " + Anchor + "/StaticRoomsMenu"));
            Assert.Equal(UIController.EUIState.StaticRoomsMenu, UIController.GetSharedInstance().GetCurrentUIState());
            game.Do("tap " + Anchor + "/StaticRoomsMenu/btn_Close", "wait 1");
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
        }
    }
}
