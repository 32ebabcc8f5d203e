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

    // Waits until a crew member under that object says that text in its speech bubble; answers the crew member's path
    // ("Crewman#2").
    static string CrewmanSaying(GameSession game, string speech, string root = Avatars)
    {
        // Polls once a second for up to 500 seconds; null means no crew member under the root said
        // the text in that time.
        for (int second = 0; second < 500; second++)
        {
            // Splits the shown tree at each child line indented two spaces that starts with
            // Crewman, so crew[0] is the root's own part and crew[i] is the i-th crew member,
            // answered as "Crewman#i".
            string[] crew = Regex.Split(game.Do("wait 1", "show " + root), "\n  (?=Crewman)");
            for (int i = 1; i < crew.Length; i++)
                if (Regex.IsMatch(crew[i], "QuickTaskNotification\\(Clone\\)[\\s\\S]*SpeechBubble[\\s\\S]*Message \\[text: " + speech))
                    return root + "/Crewman#" + i;
        }
        return null;
    }

    // With a Science Lab built, the idle crew of the Crew Quarters say its quick task; a tap on the bubble sends the
    // crew member to the lab, where the task runs with its loader ring, and its end credits its reward.
    [Fact]
    public void AnIdleCrewMembersQuickTaskSendsItToItsRoomByATapOnItsBubbleAndPaysItsReward()
    {
        using (var game = WithCrewQuarters())
        {
            Tile lab = Tile.getTilePtr(28, 5);
            game.Do("tap MapRootObject/Tiles/TileR28C5", "wait 1", "tap " + Store + "/Panel/btn_science", "wait 1",
                "tap " + Store + "/ScrollPanel/ScrollViewForScience/Grid/Science Lab", "wait 1", "tap " + Popup + "/Btn_Ok", "wait 125");
            Assert.Equal(Tile.ETileState.Occupied, lab.getTileState());
            // The crew member who built the lab is back in the Crew Quarters.
            string crewman = CrewmanSaying(game, "The lab sensors", "MapRootObject/Tiles/TileR28C3/Room");
            Assert.NotNull(crewman);
            // Find answers null when no avatar matches; the bubble check comes first so
            // GetQuickTask is read only on a crew member showing one.
            Avatar avatar = CharacterControl.SharedInstance().m_pszAvatarList.Find(a => a.GetSpeechBubble() != null && a.GetQuickTask().code == "o2102");
            Assert.NotSame(lab, avatar.GetCurrentOccupiedTile());
            int research = HUDdisplay.g_iResearch;
            string tapped = game.Do("tap " + crewman + "/QuickTaskNotification(Clone)", "wait 1", "show MapRootObject");
            Assert.Equal(1, Regex.Matches(tapped, "QuickTaskNotification").Count);
            Assert.DoesNotContain("QuickTaskLoader", tapped);
            Assert.Contains("QuickTaskLoader", game.Do("wait 20", "show MapRootObject"));
            Assert.Same(lab, avatar.GetCurrentOccupiedTile());
            // Nothing is paid while the loader runs; the 20 research comes only at the task's end.
            Assert.Equal(research, HUDdisplay.g_iResearch);
            Assert.DoesNotContain("QuickTaskLoader", game.Do("wait 120", "show MapRootObject"));
            Assert.Equal(research + 20, HUDdisplay.g_iResearch);
            game.Do("wait 20");
            Assert.Same(avatar.GetOriginTile(), avatar.GetCurrentOccupiedTile());
        }
    }

    // A quick task whose room the ship has not built is refused with the room-unavailable popup, and pays nothing, also
    // as the first popup of a run.
    [Fact]
    public void AQuickTaskWhoseRoomTheShipLacksIsRefused()
    {
        string saveDir;
        // The first session only builds the Crew Quarters and saves; the run reopened from that
        // save has no Science Lab, and this refusal is its first popup.
        using (var built = WithCrewQuarters()) saveDir = built.SaveDir;
        using (var game = new GameSession(saveDir))
        {
            string crewman = CrewmanSaying(game, "The lab sensors");
            Assert.NotNull(crewman);
            string popup = game.Do("tap " + crewman + "/QuickTaskNotification(Clone)", "wait 1", "show " + Popup);
            Assert.Contains("CANNOT COMPLETE QUICK TASK", popup);
            Assert.Contains("Science Lab rooms are either busy", popup);
            game.Do("tap " + Popup + "/Btn_Ok", "wait 70");
            Assert.Contains("QuickTaskNotification", game.Do("show " + crewman));
            // Still 450, the 500 start less the Crew Quarters' 50, so the refused task took
            // nothing.
            Assert.Contains("[text: 450]", game.Do("show " + Top));
        }
    }
}
