using System.Text.RegularExpressions;
using Xunit;

public class QuickTaskTests
{
    const string Avatars = "MapRootObject/Avatars";
    const string Top = "GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel/HudTopShape_01/Text_CommandNo";
    const string Popup = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center";

    const string CrewCount = "GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06/Text_ActiveCrewReq";
    const string Store = "GameUI/Camera/Anchor/EmptyRoomClickMenu/Anchor - Bottom";

    // A player past the ship tutorial who has built Crew Quarters, whose two crew members stay idle there.
    static GameSession WithCrewQuarters()
    {
        GameSession game = GameSession.PastTheTutorial();
        game.Do("tap MapRootObject/Tiles/TileR28C3", "wait 1", "tap " + Store + "/Panel/btn_personnel", "wait 1",
            "tap " + Store + "/ScrollPanel/ScrollViewForPersonnel/Grid/Crew Quarters", "wait 1", "tap " + Popup + "/Btn_Ok", "wait 2");
        return game;
    }

    // Waits until a crew member's speech bubble says that text; answers the crew member's path ("Crewman#2").
    static string CrewmanSaying(GameSession game, string speech)
    {
        for (int second = 0; second < 300; second++)
        {
            string[] crew = Regex.Split(game.Do("wait 1", "show " + Avatars), "\n  (?=Crewman)");
            for (int i = 1; i < crew.Length; i++)
                if (Regex.IsMatch(crew[i], "QuickTaskNotification\\(Clone\\)[\\s\\S]*SpeechBubble[\\s\\S]*Message \\[text: " + speech))
                    return Avatars + "/Crewman#" + i;
        }
        return null;
    }

    // The idle crew of the Crew Quarters say the group's quick tasks over their room; a tap on the bubble of the
    // one whose room the ship has starts it with its loader ring, and its end credits its reward.
    [Fact]
    public void AnIdleCrewMembersQuickTaskStartsByATapOnItsBubbleAndPaysItsReward()
    {
        using (var game = WithCrewQuarters())
        {
            string crewman = CrewmanSaying(game, "(The bunks|Time to tidy)");
            Assert.NotNull(crewman);
            Assert.Contains("[text: 450]", game.Do("show " + Top));
            string tapped = game.Do("tap " + crewman + "/QuickTaskNotification(Clone)", "wait 1", "show " + crewman);
            Assert.Contains("QuickTaskLoader", tapped);
            Assert.Contains("[text: 1/2]", game.Do("show " + CrewCount));
            Assert.DoesNotContain("QuickTaskNotification", tapped);
            Assert.Contains("[text: 450]", game.Do("wait 50", "show " + Top));
            Assert.Contains("[text: 480]", game.Do("wait 15", "show " + Top));
            Assert.DoesNotContain("QuickTaskLoader", game.Do("show MapRootObject"));
            Assert.Contains("[text: 2/2]", game.Do("show " + CrewCount));
        }
    }

    // A quick task whose room the ship has not built is refused with the room-unavailable popup, and pays nothing.
    [Fact]
    public void AQuickTaskWhoseRoomTheShipLacksIsRefused()
    {
        using (var game = WithCrewQuarters())
        {
            string crewman = CrewmanSaying(game, "The lab sensors");
            Assert.NotNull(crewman);
            string popup = game.Do("tap " + crewman + "/QuickTaskNotification(Clone)", "wait 1", "show " + Popup);
            Assert.Contains("CANNOT COMPLETE QUICK TASK", popup);
            Assert.Contains("Science Lab rooms are either busy", popup);
            game.Do("tap " + Popup + "/Btn_Ok", "wait 70");
            Assert.Contains("QuickTaskNotification", game.Do("show " + crewman));
            Assert.Contains("[text: 450]", game.Do("show " + Top));
        }
    }
}
