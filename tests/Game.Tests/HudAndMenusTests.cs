using UnityEngine;
using Xunit;

public class HudAndMenusTests
{
    const string Anchor = "GameUI/Camera/Anchor";
    const string Popups = Anchor + "/PopUpPanel/Anchor - Center";
    const string Trexel = Anchor + "/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001/Trexel Prime";
    const string Probing = Anchor + "/ExplorationMapPanel/PanelProbing/BottomPannel_04";

    [Fact]
    public void AProbingSpeedUpPopupComesAloneAndLeavesNothingBehind()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Trexel, "wait 1");
            game.Do("tap " + Anchor + "/ExplorationMapPanel/PanelUnexplored/BottomPannel_04", "wait 1", "tap " + Trexel, "wait 1");
            // The speed-up asks alone, over the probing panel; no is answered, and the panel stays.
            string popup = game.Do("tap " + Probing, "wait 1", "show " + Popups);
            Assert.Contains("lbl_Expansion [text: Finish exploring Trexel Prime now?]", popup);
            Assert.Contains("lbl_toReachLevel [text: 6 dilithium]", popup);
            Assert.DoesNotContain("EXPANSION CONFIRMATION", popup);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(popup, @"\(Clone\)"));
            game.Do("tap " + Popups + "/PopupType1(Clone)/InsufficientFund_Center/Btn_Empty", "wait 1");
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            Assert.Contains("PanelProbing", game.Do("show " + Anchor + "/ExplorationMapPanel"));
            // Yes pays the price quoted and ends the probing; again nothing stays on the popup panel.
            game.Do("tap " + Probing, "wait 1", "tap " + Popups + "/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok", "wait 1");
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            Assert.Equal(19, HUDdisplay.g_iDilithium);
            Assert.Equal(ESystemStatus.REPORT_READY, ExplorationMapMenuAction.g_ptrClickedPlanet.GetSystemStatus());
        }
    }
}
