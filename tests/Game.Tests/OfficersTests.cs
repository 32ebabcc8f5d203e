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
        // The category button's name is lowercase, while the scroll view keeps the category's own
        // casing.
        game.Do("tap MapRootObject/Tiles/" + tile, "wait 1", "tap " + Store + "/Panel/btn_" + category.ToLowerInvariant(), "wait 1");
        game.Do("tap " + Store + "/ScrollPanel/ScrollViewFor" + category + "/Grid/" + roomName, "wait 1", "tap " + Popup + "/Btn_Ok", "wait 2");
    }

    static string Door(GameSession game, string tile) { return game.Do("show MapRootObject/Tiles/" + tile + "/Door1(Clone)"); }

    // Waits, a quarter of a second at a time, up to 15 s for both of the tile's doors to be seen opening.
    static bool Opens(GameSession game, string tile)
    {
        // 60 polls of 0.25 s, 15 s in all.
        for (int i = 0; i < 60; i++)
        {
            game.Do("wait 0.25");
            // Splitting on the marker gives three pieces only when it appears twice, once for each
            // door.
            if (Door(game, tile).Split("[animation: Open]").Length == 3) return true;
        }
        return false;
    }

    [Fact]
    public void ACrewMemberWalkingToARoomOpensTheDoorsOnTheWayAndTheyCloseAfterwards()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            BuildFromStore(game, "TileR28C3", "Personnel", "Crew Quarters");
            // Before anyone walks, this door has no animation at all.
            Assert.DoesNotContain("[animation", Door(game, "TileR28C4"));
            // The builder walks from the crew quarters (column 3) through column 4's door to column 5's.
            BuildFromStore(game, "TileR28C5", "Operations", "Command Center");
            Assert.True(Opens(game, "TileR28C4"));
            Assert.True(Opens(game, "TileR28C5"));
            // Two seconds after the walk both doors have closed and show no animation.
            game.Do("wait 2");
            Assert.DoesNotContain("[animation", Door(game, "TileR28C4") + Door(game, "TileR28C5"));
            // A door off the path never opens; this check waits the full 15 s.
            Assert.False(Opens(game, "TileR28C7"));
        }
    }

    const string Officers = "GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Officers";
    const string Avatars = "GameUI/Camera/Anchor/OfficersScreen/CenterPannel/Avatars";
    const string Info = "GameUI/Camera/Anchor/OfficersInfo";

    [Fact]
    public void TheOfficersScreenListsTheRosterAndAnOfficerTappedShowsTheInfoPanel()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            string roster = game.Do("tap " + Officers, "wait 2", "show " + Avatars);
            Assert.Contains("Label [text: C.Tarik]", roster);
            Assert.Contains("Label [text: Engineer]", roster);
            string info = game.Do("tap " + Avatars + "/Avatar_01/Text_Name", "wait 2", "show " + Info);
            Assert.Contains("Text_CharacterName [text: Captain Tarik]", info);
            Assert.Contains("Text_Captain [text: CAPTAIN]", info);
            Assert.Contains("Text_HumanMale [text: Human Male (TOS)]", info);
            // Back, and an engineer's category: the reserve holds none.
            game.Do("tap GameUI/Camera/Anchor/CharacterInfo/Bottom/CIBBack_Pannel", "wait 2", "tap " + Officers, "wait 2");
            // Avatar_04 is the engineer's category, which holds nobody in reserve.
            game.Do("tap " + Avatars + "/Avatar_04/Text_Rank", "wait 2");
            Assert.Equal(UIController.EUIState.NoOfficersScreen, UIController.GetSharedInstance().GetCurrentUIState());
            // The reserve button with no officer in reserve: the same screen.
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_ShipView", "wait 1", "tap " + Officers, "wait 2");
            game.Do("tap GameUI/Camera/Anchor/OfficersScreen/BottomPanel/btn_Reserve", "wait 2");
            Assert.Equal(UIController.EUIState.NoOfficersScreen, UIController.GetSharedInstance().GetCurrentUIState());
            // Its button leaves it for the HUD.
            Assert.Contains("Text_NoOfficers [text: No officers available.]", game.Do("show GameUI/Camera/Anchor/NoOfficers"));
            game.Do("tap GameUI/Camera/Anchor/NoOfficers/btn_Exit", "wait 2");
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Contains("btn_Officers", game.Do("show GameUI/Camera/Anchor/MainMenu/Anchor - Bottom"));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }

    const string RecruitButton = "GameUI/Camera/Anchor/OfficersScreen/BottomPanel/btn_Recruit";
    const string Buy = "GameUI/Camera/Anchor/CharacterInfo/Recruit/CIBDilithium_Pannel";
    const string ForHire = Info + "/CharacterInfoScreen_Left/Text_CharacterName";

    // From the officers screen, the recruit screen's first officer for hire, bought for dilithium.
    static string Recruit(GameSession game)
    {
        game.Do("tap " + Officers, "wait 2", "tap " + RecruitButton, "wait 2");
        return Purchase(game);
    }

    // The recruit screen's officer bought: the confirmation shown, and its YES.
    static string Purchase(GameSession game)
    {
        string popup = game.Do("tap " + Buy, "wait 1", "show GameUI/Camera/Anchor/PopUpPanel");
        game.Do("tap " + Popup + "/Btn_Ok", "wait 2");
        return popup;
    }

    [Fact]
    public void TwoOfficersForHireAreRecruitedForDilithiumIntoTheReserveAndOneIsAssignedToItsRank()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // The recruit screen's arrow goes from one officer for hire to the next, round the three.
            game.Do("tap " + Officers, "wait 2", "tap " + RecruitButton, "wait 2");
            string first = game.Do("show " + ForHire);
            game.Do("tap " + Info + "/CharacterInfoScreen_Left/RecruitArrows/OfficerInfoShape_05", "wait 1");
            Assert.NotEqual(first, game.Do("show " + ForHire));
            // A second press of the same arrow reaches Ressa.
            Assert.Contains("Lieutenant Ressa", game.Do("tap " + Info + "/CharacterInfoScreen_Left/RecruitArrows/OfficerInfoShape_05", "wait 1", "show " + ForHire));
            game.Do("tap " + Info + "/CharacterInfoScreen_Left/RecruitArrows/OfficerInfoShape_06", "wait 1");
            // The officer shown after the other arrow is bought; the popup text says which one.
            string popups = Purchase(game);
            // Past that purchase the popups still answer: the next confirmation's NO closes it, and so does its YES.
            game.Do("tap " + Officers, "wait 2", "tap " + RecruitButton, "wait 2", "tap " + Buy, "wait 1", "tap " + Popup + "/Btn_Empty", "wait 1");
            Assert.DoesNotContain("PopupType1", game.Do("show GameUI/Camera/Anchor/PopUpPanel"));
            popups += Purchase(game);
            Assert.DoesNotContain("PopupType1", game.Do("show GameUI/Camera/Anchor/PopUpPanel"));
            Assert.Contains("Do you want to purchase officer LIEUTENANT VARIS for 10 Dilithium?", popups);
            Assert.Contains("Do you want to purchase officer ENSIGN SOREN for 10 Dilithium?", popups);
            // Two officers at 10 each: 25 - 10 - 10 = 5 dilithium left.
            Assert.Contains("Text_DilithiumNo [text: 5]", game.Do("show GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel/HudTopShape_04"));
            // Bought officers go to the reserve, so neither rank has an officer assigned yet.
            Assert.Null(Avatar.GetAssignedOfficerAtRank(EOfficerRank.firstofficer));
            Assert.Null(Avatar.GetAssignedOfficerAtRank(EOfficerRank.comm));
            // The reserve shows one of the recruits; assigned, that officer stands in the place of their rank.
            string reserve = game.Do("tap " + Officers, "wait 2", "tap GameUI/Camera/Anchor/OfficersScreen/BottomPanel/btn_Reserve", "wait 2", "show " + Info);
            // Either recruit may be shown first, so both cases are handled.
            bool varis = reserve.Contains("Text_CharacterName [text: Lieutenant Varis]");
            Assert.True(varis || reserve.Contains("Text_CharacterName [text: Ensign Soren]"));
            game.Do("tap " + Info + "/CharacterInfoScreen_Bottom/CIBAssign_Pannel", "wait 2");
            // Varis is o1002 and takes the first-officer rank; Soren is o1003 and takes comm.
            Assert.Equal(varis ? "o1002" : "o1003", Avatar.GetAssignedOfficerAtRank(varis ? EOfficerRank.firstofficer : EOfficerRank.comm).GetOfficerInfo().code);
            Assert.Contains(varis ? "Label [text: L.Varis]" : "Label [text: E.Soren]", game.Do("tap " + Officers, "wait 2", "show " + Avatars + (varis ? "/Avatar_02" : "/Avatar_07")));
            // The third, alone for hire (the embassy's VIP is not among them), is refused for want of dilithium; its OK closes it.
            Assert.Contains("Text_CharacterName [text: Lieutenant Ressa]", game.Do("tap " + RecruitButton, "wait 2", "show " + Info));
            Assert.Contains("lbl_Expansion [text: Insufficient Dilithium]", game.Do("tap " + Buy, "wait 1", "show GameUI/Camera/Anchor/PopUpPanel"));
            Assert.DoesNotContain("PopupType1", game.Do("tap " + Popup + "/Btn_Ok", "wait 1", "show GameUI/Camera/Anchor/PopUpPanel"));
            // The refusal takes no dilithium.
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            game.Do("tap GameUI/Camera/Anchor/CharacterInfo/Recruit/CIBBack_Pannel", "wait 2");
            Assert.Contains("btn_Officers", game.Do("show GameUI/Camera/Anchor/MainMenu/Anchor - Bottom"));
        }
    }

    [Fact]
    public void AnOfficerForHireIsRefusedForWantOfDilithium()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // After this call the player holds 5 dilithium (asserted below), short of the 10 an
            // officer costs.
            HUDdisplay.ChangeCostValues(false, 0, 0, 0, 20);
            string popup = Recruit(game);
            Assert.Contains("lbl_Expansion [text: Insufficient Dilithium]", popup);
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            // A refused purchase must not mark either officer as bought.
            Assert.False(SessionManager.SharedInstance().GetIsOfficerPurchased("o1002"));
            Assert.False(SessionManager.SharedInstance().GetIsOfficerPurchased("o1003"));
        }
    }

    const string Anchor = "GameUI/Camera/Anchor";
    const string VipBottom = Anchor + "/CharacterInfoPanel/CharacterVIPInfoScreen_Bottom";

    // A VIP beamed aboard in the starbase's embassy has its introductory story (s902): from the VIP room, START STORY
    // opens it; engaged, it is paid, the VIP beams aboard and visits the crew quarters, and its reward is paid on its time.
    [Fact]
    public void AVipsStoryFromTheVipRoomRunsToItsReward()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // Crew quarters are built first, since the VIP's story visits them.
            BuildFromStore(game, "TileR28C3", "Personnel", "Crew Quarters");
            HUDdisplay.ChangeCostValues(true, 0, 0, 0, 20);
            game.Do("tap MapRootObject/Tiles/TileR31C3", "wait 1", "tap " + Anchor + "/VIPOfficers/BottomAnchor/Bottom Panel08", "wait 1");
            game.Do("tap " + Anchor + "/StarBase/o2001", "wait 1", "tap " + Anchor + "/FederationRoom/Sprites/o1100_Locked", "wait 1");
            // Accepting beams the VIP aboard and queues its story.
            game.Do("tap " + VipBottom + "/CIBAssign_Pannel", "wait 1", "tap " + Popup + "/Btn_Ok", "wait 1");
            Assert.Equal("902", CharacterControl.SharedInstance().m_VIPStoryDict["o1100"]);
            // The label holds a literal backslash-n, so the assertion escapes it.
            Assert.Contains("Text_Assign [text: START\\nSTORY]", game.Do("tap " + Anchor + "/FederationRoom/Sprites/o1100", "wait 1", "show " + VipBottom));
            string story = game.Do("tap " + VipBottom + "/CIBAssign_Pannel", "wait 1", "show " + Anchor + "/OfficerStory");
            Assert.Contains("Text_Title [text: The Ambassador's Tour]", story);
            Assert.Contains("Text_OfficerName [text: Ambassador Velan]", story);
            int command = HUDdisplay.g_iCommand;
            // Engaging pays for the story; 120 s cover its running time.
            game.Do("tap " + Anchor + "/OfficerStory/BottomAnchor/BottomPanel02", "wait 120");
            Assert.Equal(command - 20, HUDdisplay.g_iCommand);
            Assert.Equal("CollectReward", SessionManager.SharedInstance().GetStorySession("902")["Status"]);
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_ShipView", "wait 2");
            string reward = game.Do("tap MapRootObject/Avatars/Ambassador Velan", "wait 2", "show " + Anchor + "/OfficerStory");
            Assert.Contains("Text_Item_Description [text: STORY REWARD]", reward);
            game.Do("tap " + Anchor + "/OfficerStory/BottomAnchor/BottomPanel02", "wait 5");
            // The story cost 20 and the reward brings the total to command + 80, so the reward is
            // 100: command - 20 + 100 = command + 80.
            Assert.Equal(command + 80, HUDdisplay.g_iCommand);
            Assert.Equal("Completed", CharacterControl.SharedInstance().m_VIPStoryDict["o1100"]);
        }
    }
}
