/*
 * Drives the game through GameSession's host commands (tap, wait, show, type, back) and asserts on
 * the object tree that show prints and on the game's static state. Most tests start from a save
 * past the ship tutorial, so the HUD and its menus answer at once. They cover the HUD's conversion
 * panels and their popups, a probe's speed-up, settings that survive a restart, the menu's
 * screens, the screenshot gallery, the hint loop, level-ups with the rating prompt, and the back
 * key. Object paths come from the shared constants, so a renamed UI object fails every test that
 * builds a path from it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test holds its GameSession in a using block, so the host is stopped and its environment
/// variables cleared even when an assertion throws; the game's static state is why the assembly
/// runs these tests one at a time.
/// </summary>
public class HudAndMenusTests
{
    const string Anchor = "GameUI/Camera/Anchor";
    /// <summary>
    /// The popup panel's centre anchor: when a show of it prints nothing but "Anchor - Center", no
    /// popup is open, which several tests assert after closing one.
    /// </summary>
    const string Popups = Anchor + "/PopUpPanel/Anchor - Center";
    /// <summary>
    /// Trexel Prime on the exploration map; tapping it opens the unexplored panel before probing
    /// and the probing panel while a probe is out.
    /// </summary>
    const string Trexel = Anchor + "/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/Trexelian Sector 001/Trexel Prime";
    /// <summary>
    /// The probing panel's action button, which asks to speed the probe up.
    /// </summary>
    const string Probing = Anchor + "/ExplorationMapPanel/PanelProbing/BottomPannel_04";
    const string Top = Anchor + "/MainMenu/Anchor - Top";
    /// <summary>
    /// The conversion panel is cloned under GameUI, not under the camera's anchor, so its paths
    /// start there.
    /// </summary>
    const string Packs = "GameUI/ResourcePurchasePanel(Clone)";
    /// <summary>
    /// The body shared by PopupType1 popups: Btn_Ok confirms, and Btn_Empty is the other answer
    /// (No, Later).
    /// </summary>
    const string Popup = Popups + "/PopupType1(Clone)/InsufficientFund_Center";

    // A HUD top button's conversion panel: the pack tapped, its conversion confirmed and congratulated, the panel left.
    static void Convert(GameSession game, string hudButton, string pack, string leave = "tap " + Packs + "/Purachase_Right/Rightpannel_04")
    {
        // Opens the panel behind the HUD button and taps the pack in the panel's centre column.
        game.Do("tap " + Top + "/" + hudButton, "wait 1", "tap " + Packs + "/Purachase_Center/" + pack, "wait 1");
        // The first Btn_Ok confirms the conversion; the second closes the congratulation that
        // replaces it at the same path.
        game.Do("tap " + Popup + "/Btn_Ok", "wait 1", "tap " + Popup + "/Btn_Ok", "wait 1");
        // Leaves by the panel's right-hand button by default; the back-key test passes "back"
        // instead.
        game.Do(leave, "wait 1");
    }

    [Fact]
    public void DilithiumConvertedOnTheHudsPanelsIsTakenAndCreditsTheResourceOfThePack()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // The command panel's first pack is priced at 5 dilithium before anything is spent;
            // the panel is left again so that Convert starts from the HUD.
            Assert.Contains("RequiredDilithium [text: CONVERT 5 DILITHIUM]", game.Do("tap " + Top + "/btn_Command", "wait 1", "show " + Packs));
            game.Do("tap " + Packs + "/Purachase_Right/Rightpannel_04", "wait 1");
            // 25 dilithium: 5 for oc79's 2000 command, then 10 for oc80's 2000 research.
            Convert(game, "btn_Command", "Btn_One");
            // The research panel's second pack is the 10-dilithium one: 5 + 10 = 15 of the
            // starting 25 are spent, leaving the 10 asserted below.
            Convert(game, "btn_Research", "Btn_Two");
            string hud = game.Do("show " + Top + "/Panel");
            // Dilithium: 25 − 5 − 10 = 10.
            Assert.Contains("Text_DilithiumNo [text: 10]", hud);
            // Command: the starting 500 plus the pack's 2000.
            Assert.Contains("Text_CommandNo [text: 2500]", hud);
            // Research: 300 before plus the pack's 2000.
            Assert.Contains("Text_ResearchNo [text: 2300]", hud);
            // Leaving the panel destroys its clone rather than only hiding it.
            Assert.DoesNotContain("ResourcePurchasePanel", game.Do("show GameUI"));
        }
    }

    [Fact]
    public void TheBackKeyClosesTheCommandPanelAfterItsConversionIsCongratulated()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // Here the back key, not the panel's button, closes the panel once the congratulation
            // is closed.
            Convert(game, "btn_Command", "Btn_One", "back");
            // 500 + 2000 = 2500: the conversion went through before the panel was closed.
            Assert.Equal(2500, HUDdisplay.g_iCommand);
            Assert.DoesNotContain("ResourcePurchasePanel", game.Do("show GameUI"));
            // The back key closed the panel and left no popup behind.
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            // With the panel gone, a second back reaches the ship view, where it asks to quit;
            // this shows the first back was spent on the panel alone.
            Assert.Contains("Do you want to quit Star Trek Trexels?", game.Do("back", "wait 1", "show " + Popups));
        }
    }

    [Fact]
    public void APackDearerThanTheDilithiumHeldIsRefused()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // The power panel's fourth pack costs more than the 25 dilithium held.
            game.Do("tap " + Top + "/btn_Power", "wait 1", "tap " + Packs + "/Purachase_Center/Btn_Four", "wait 1");
            // The refusal reuses the shared popup, with its own title.
            Assert.Contains("lbl_Expansion [text: INSUFFICIENT DILITHIUM]", game.Do("show " + Popups));
            game.Do("tap " + Popup + "/Btn_Ok", "wait 1");
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            // Neither side moved: dilithium stays at its starting 25 and power at 200.
            Assert.Equal(25, HUDdisplay.g_iDilithium);
            Assert.Equal(200, HUDdisplay.g_iPower);
        }
    }

    [Fact]
    public void AProbingSpeedUpPopupComesAloneAndLeavesNothingBehind()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // Opens the map and taps Trexel Prime, whose unexplored panel opens.
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Exploration", "wait 1", "tap " + Trexel, "wait 1");
            // Engage sends the only probe; Trexel Prime tapped again now opens the probing panel.
            game.Do("tap " + Anchor + "/ExplorationMapPanel/PanelUnexplored/BottomPannel_04", "wait 1", "tap " + Trexel, "wait 1");
            // The speed-up asks alone, over the probing panel; no is answered, and the panel stays.
            string popup = game.Do("tap " + Probing, "wait 1", "show " + Popups);
            Assert.Contains("lbl_Expansion [text: Finish exploring Trexel Prime now?]", popup);
            // The quoted price for the remaining time; paying it below takes the 25 to 19.
            Assert.Contains("lbl_toReachLevel [text: 6 dilithium]", popup);
            // No expansion confirmation is opened alongside the speed-up question.
            Assert.DoesNotContain("EXPANSION CONFIRMATION", popup);
            // Exactly one cloned popup is in the panel's printout, so the speed-up was not asked
            // twice.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(popup, @"\(Clone\)"));
            // Btn_Empty answers no: the probe keeps running.
            game.Do("tap " + Popups + "/PopupType1(Clone)/InsufficientFund_Center/Btn_Empty", "wait 1");
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            // The probing panel is still open under the closed popup.
            Assert.Contains("PanelProbing", game.Do("show " + Anchor + "/ExplorationMapPanel"));
            // Yes pays the price quoted and ends the probing; again nothing stays on the popup panel.
            game.Do("tap " + Probing, "wait 1", "tap " + Popups + "/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok", "wait 1");
            // The yes is followed by nothing: no congratulation stays open.
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            // 25 − 6 = 19, the price the popup quoted.
            Assert.Equal(19, HUDdisplay.g_iDilithium);
            Assert.Equal(ESystemStatus.REPORT_READY, ExplorationMapMenuAction.g_ptrClickedPlanet.GetSystemStatus());
        }
    }

    /// <summary>
    /// The menu and its settings screen are clones under GameUI.
    /// </summary>
    const string Menu = "GameUI/MenuScreen(Clone)";
    const string Settings = "GameUI/MenuSettings(Clone)";

    [Fact]
    public void MusicAndSoundTurnedOffInTheMenusSettingsStayOffAfterARestart()
    {
        string saveDir;
        using (var game = GameSession.PastTheTutorial())
        {
            // The HUD's menu button, then the menu's settings.
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Menu", "wait 1", "tap " + Menu + "/Menu_Center/Btn_Settings", "wait 1");
            // Each tap toggles its setting, from on to off here.
            game.Do("tap " + Settings + "/Menu_Center/Music_Status", "wait 1", "tap " + Settings + "/Menu_Center/SoundEffects_Status", "wait 1");
            Assert.False(SoundManager.SharedInstance.isMusicEnable);
            // Back to the menu, and back to the ship with its HUD.
            game.Do("tap " + Settings + "/Menu_Right/Btn_Back", "wait 1");
            // The settings' Back returns to the menu, whose Settings button is shown again.
            Assert.Contains("Btn_Settings", game.Do("show " + Menu));
            // The menu's Back returns to the ship view, whose HUD shows the dilithium count.
            game.Do("tap " + Menu + "/Menu_Right/Btn_Back", "wait 2");
            Assert.Contains("Text_DilithiumNo", game.Do("show " + Anchor + "/MainMenu"));
            // The save folder is kept so that the second session, started after this one is
            // disposed, loads what was saved.
            saveDir = game.SaveDir;
        }
        // A new session on the same save: the settings must come from the save, not from this
        // run's memory.
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5", "tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Menu", "wait 1", "tap " + Menu + "/Menu_Center/Btn_Settings", "wait 1");
            string settings = game.Do("show " + Settings + "/Menu_Center");
            // Each status label is printed on the line after its toggle, indented four spaces;
            // carriage returns are removed so the match holds on either line ending.
            Assert.Contains("Music_Status\n    Text_Status [text: STATUS:OFF]", settings.Replace("\r", ""));
            Assert.Contains("SoundEffects_Status\n    Text_Status [text: STATUS:OFF]", settings.Replace("\r", ""));
            // The door sound, never tapped, keeps its ON status, so the two offs above are not a
            // blanket reset.
            Assert.Contains("DoorSound_Status\n    Text_Status [text: STATUS:ON]", settings.Replace("\r", ""));
            // The loaded sound manager has sound effects off as well as the label.
            Assert.False(SoundManager.SharedInstance.isSFXEnable);
        }
    }

    // The menu's credits list their entries (name, designation, organization) and scroll them; Back goes back to the menu.
    [Fact]
    public void TheMenusCreditsListTheirEntriesAndBackGoesBackToTheMenu()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            const string Credits = Anchor + "/CreditsPanel(Clone)";
            // Two seconds let the credits panel open and start scrolling.
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Menu", "wait 1", "tap " + Menu + "/Menu_Center/Btn_Credits", "wait 2");
            string credits = game.Do("show " + Credits + "/Credits_Draggable");
            Assert.Contains("Designation [text: ENGINEERING]", credits);
            Assert.Contains("Name [text: The Trexels engineering team]", credits);
            // Exactly three entries name the organization.
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(credits, "Organization \\[text: Star Trek Trexels\\]").Count);
            // The list's height before scrolling; two seconds later it must be higher, so the list
            // moves up on its own.
            float y = GameHost.FindActive(Credits + "/Credits_Draggable").transform.localPosition.y;
            game.Do("wait 2");
            Assert.True(GameHost.FindActive(Credits + "/Credits_Draggable").transform.localPosition.y > y);
            game.Do("tap " + Credits + "/Menu_Right/Btn_Back", "wait 1");
            Assert.Contains("Btn_Credits", game.Do("show " + Menu));
            // The credits panel is gone, not merely behind the menu.
            Assert.Contains("No active object", game.Do("show " + Credits));
        }
    }

    // A message to Contact Us that the server can't take: an error popup says so, and the form, opened again, keeps the message.
    [Fact]
    public void AContactUsMessageTheServerCannotTakeShowsAnErrorAndKeepsTheMessage()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            const string Contact = "GameUI/ContactUsPanel(Clone)";
            // The backend is set offline before the send so that the send fails.
            GameServer.Backend.Offline = true;
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Menu", "wait 1", "tap " + Menu + "/Menu_Center/Btn_ContactUs", "wait 1");
            // Each field is tapped to focus it before type enters its text.
            game.Do("tap " + Contact + "/Menu_Center/BG_Email", "type kirk@example.com", "tap " + Contact + "/Menu_Center/BG_Message", "type Warp drive is down");
            // Send opens the error popup on the shared popup path.
            string popup = game.Do("tap " + Contact + "/Menu_Right/Btn_Send", "wait 1", "show " + Popups);
            Assert.Contains("lbl_Expansion [text: Error Connecting to Server]", popup);
            Assert.Contains("lbl_OK [text: Try Again]", popup);
            // Try Again is the popup's Btn_Ok; it closes the popup, and the form is opened again
            // from the menu.
            game.Do("tap " + Popup + "/Btn_Ok", "wait 1", "tap " + Menu + "/Menu_Center/Btn_ContactUs", "wait 1");
            // The reopened form's message input still holds what was typed.
            Assert.Equal("Warp drive is down", GameHost.FindActive(Contact + "/Menu_Center/BG_Message").GetComponent<UIInput>().value);
        }
    }

    // The HUD's free dilithium asks to connect to Facebook and invite friends (not the paid store); Later closes it, and
    // the next Facebook popup, the social screen's, asks in its own words.
    [Fact]
    public void TheHudsFreeDilithiumAsksToInviteFriendsThroughFacebook()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // The whole anchor is shown so that the asserts can see no dilithium store opened
            // beside the popup.
            string popup = game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_FreeDilithium", "wait 1", "show " + Anchor);
            Assert.Contains("lbl_toReachLevel [text: Connect to Facebook and invite friends to join your Fleet.]", popup);
            Assert.Contains("lbl_OK [text: Later]", popup);
            Assert.DoesNotContain("DilithiumPanel", popup);
            // Btn_Empty is Later here: it closes the popup and nothing else.
            game.Do("tap " + Popup + "/Btn_Empty", "wait 1");
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            // The menu's Social screen, a clone under GameUI.
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Menu", "wait 1", "tap " + Menu + "/Menu_Center/Btn_Social", "wait 1");
            // The social screen's Facebook button asks with its own question, not the
            // invitation's.
            Assert.Contains("[text: Would you like to connect to Facebook?]", game.Do("tap GameUI/MenuSocial(Clone)/Menu_Center/Btn_Facebook", "wait 1", "show " + Popups));
        }
    }

    /// <summary>
    /// The gallery sits under the camera's anchor; Captured is the popup asking whether to keep a
    /// captured frame.
    /// </summary>
    const string Gallery = Anchor + "/Gallery";
    const string Captured = Popups + "/Confirmation PopUp/InsufficientFund_Center";

    [Fact]
    public void TwoScreenshotsKeptFromTheHudAreSavedAndShownInTheMenusGalleryEachFullSizeByATapAndOneIsDeleted()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // The HUD's camera captures the frame (also after the Assignments screen, which turns it off, is left); the
            // player keeps it and the gallery shows it.
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Assignment", "wait 1", "tap " + Anchor + "/Assignments/Center Anchor/ExitBG", "wait 1");
            // Visiting and leaving the Assignments screen first checks that the camera still
            // captures after that screen has turned it off.
            Assert.Contains("Captured Photo", game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Camera", "wait 2", "show " + Popups));
            // Keeping the photo opens the gallery, where it is the first saved screen.
            Assert.Contains("SavedScreen1", game.Do("tap " + Captured + "/Btn_Ok", "wait 1", "show " + Gallery + "/CenterAnchor/DraggablePanel"));
            // TopPanel06 leaves the gallery, back to where it was opened from, here the HUD.
            game.Do("tap " + Gallery + "/TopAnchor/TopPanel06", "wait 1");
            // A second frame kept, which becomes SavedScreen2.
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Camera", "wait 2", "tap " + Captured + "/Btn_Ok", "wait 1");
            game.Do("tap " + Gallery + "/TopAnchor/TopPanel06", "wait 1");
            // One not kept is not saved.
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Camera", "wait 2", "tap " + Captured + "/Btn_Empty", "wait 1");
            // Files are numbered in the order frames are kept, under the save folder's
            // ScreenShots; the third, declined, has no file.
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(game.SaveDir, "ScreenShots", "SavedScreen2.png")));
            Assert.False(System.IO.File.Exists(System.IO.Path.Combine(game.SaveDir, "ScreenShots", "SavedScreen3.png")));
            // The menu's gallery shows the two.
            game.Do("tap " + Anchor + "/MainMenu/Anchor - Bottom/btn_Menu", "wait 1", "tap " + Menu + "/Menu_Center/Btn_Gallery", "wait 1");
            string gallery = game.Do("show " + Gallery + "/CenterAnchor/DraggablePanel");
            Assert.Contains("SavedScreen1", gallery);
            Assert.Contains("SavedScreen2", gallery);
            // A tap on the second picture shows it full size (the second of two); Back goes back to the pictures.
            string full = game.Do("tap " + Gallery + "/CenterAnchor/DraggablePanel/SavedScreen2", "wait 2", "show " + Gallery);
            // The large view counts the picture among all of them: the second of two.
            Assert.Contains("TextGallery [text: 2/2]", full);
            Assert.Contains("DraggablePanel_Horizontal", full);
            // The large view has its own UI state.
            Assert.Equal(UIController.EUIState.Gallery_ImageClick, UIController.GetSharedInstance().GetCurrentUIState());
            // TopPanel07 leaves the large view for the thumbnails, titled GALLERY again.
            Assert.Contains("TextGallery [text: GALLERY]", game.Do("tap " + Gallery + "/TopAnchor/TopPanel07", "wait 1", "show " + Gallery));
            // Then the first: the large view moves to it.
            Assert.Contains("TextGallery [text: 1/2]", game.Do("tap " + Gallery + "/CenterAnchor/DraggablePanel/SavedScreen1", "wait 2", "show " + Gallery));
            // The large view now shows the first picture, the one the delete below removes.
            Assert.Equal("SavedScreen1", GalleryScreenAction.GetCurrentImageName());
            // Its Delete asks; no keeps it, yes deletes it (its file too) and the gallery numbers the one left.
            const string Delete = Popups + "/PopupType1(Clone)/InsufficientFund_Center";
            // BottomPanel07 is Delete; it asks first, on the shared popup.
            Assert.Contains("Do you want to delete this image?", game.Do("tap " + Gallery + "/BottomAnchor/BottomPanel07", "wait 1", "show " + Popups));
            // No (Btn_Empty) keeps the picture in the gallery.
            Assert.Contains("SavedScreen1", game.Do("tap " + Delete + "/Btn_Empty", "wait 1", "show " + Gallery + "/CenterAnchor"));
            // Yes (Btn_Ok) deletes it; two seconds let the gallery rebuild.
            string left = game.Do("tap " + Gallery + "/BottomAnchor/BottomPanel07", "wait 1", "tap " + Delete + "/Btn_Ok", "wait 2", "show " + Gallery);
            Assert.Contains("TextGallery [text: 1/1]", left);
            Assert.DoesNotContain("SavedScreen1", left);
            // The picture's file is removed as well as its thumbnail.
            Assert.False(System.IO.File.Exists(System.IO.Path.Combine(game.SaveDir, "ScreenShots", "SavedScreen1.png")));
            // TopPanel07 leaves the large view, then TopPanel06 the gallery, back to the menu it
            // was opened from.
            game.Do("tap " + Gallery + "/TopAnchor/TopPanel07", "wait 1");
            game.Do("tap " + Gallery + "/TopAnchor/TopPanel06", "wait 1");
            Assert.Contains("Btn_Gallery", game.Do("show " + Menu));
        }
    }

    [Fact]
    public void TheHudsHintLoopShowsTheHintsTheExplorationQueuesInTurn()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            string bottom = Anchor + "/MainMenu/Anchor - Bottom";
            // The only probe sent: the hint to build another waits for the exploration map.
            game.Do("tap " + bottom + "/btn_Exploration", "wait 1", "tap " + Trexel, "wait 1");
            // Engage sends the only probe, so no probe is left to send.
            game.Do("tap " + Anchor + "/ExplorationMapPanel/PanelUnexplored/BottomPannel_04", "wait 1");
            // BottomPannel_05 closes the unexplored panel, and ShipView leaves the map; the hint
            // is queued but not shown off the map.
            game.Do("tap " + Anchor + "/ExplorationMapPanel/PanelUnexplored/BottomPannel_05", "wait 1", "tap " + bottom + "/btn_ShipView", "wait 1");
            // No hint text is printed while on the ship view.
            Assert.DoesNotContain("[text:", game.Do("show " + Anchor + "/HintLoop"));
            // Back on the map, 12 seconds are enough for the queued hint to show.
            game.Do("tap " + bottom + "/btn_Exploration", "wait 12");
            Assert.Contains("Lbl_HintText [text: All probes are out: build another to explore more systems.]", game.Do("show " + Anchor + "/HintLoop"));
            // Its animation over, the next hint comes when the probe is back.
            game.Do("wait 50");
            Assert.Contains("Lbl_HintText [text: Send a probe to explore a system.]", game.Do("show " + Anchor + "/HintLoop"));
        }
    }

    // Defending Vorn (assignment o3002) pays 80 XP besides its command, and each level asks 20 more (Levels in the data):
    // on the tutorial's 20 XP its rewards take the player up level by level, through 5, where the game asks to be rated
    // (levelLimitForAppRating), to 6, past the threshold of level 5 and short of the last level's: each level-up shows once.
    [Fact]
    public void AJobsXpTakesThePlayerUpTheLevelsToWhereTheGameAsksToBeRatedAndFiveStarsOpenTheStore()
    {
        using (var game = ChallengesTests.StartVornsChallenge())
        {
            // The tutorial's episode paid 20 XP, which its level-up turned into level 2 (PastTheTutorial skips them).
            HUDdisplay.g_iXP = 20;
            HUDdisplay.g_icurrentLevel = 2;
            // Winning the challenge completes Vorn's defence.
            ChallengesTests.WinTheChallenge(game);
            // The red alert's success popup is accepted, which brings up the assignment's
            // completion popup.
            game.Do("tap " + Anchor + "/RedAlertSuccess/Anchor - Right/btn_Accept", "wait 1");
            // Accepting the completion pays its rewards; what every later round prints is added to
            // screens.
            string screens = game.Do("tap " + Popups + "/AssignmentInitiatePopup(Clone)/Right/btn_Accept"), rate = "";
            int ratedAt = 0;
            // Sixty rounds of two seconds give the level-ups time to show one after another; each
            // round prints the level text of any Level Up popup then open.
            for (int i = 0; i < 60; i++)
            {
                screens += game.Do("wait 2", "show " + Popups + "/Level Up(Clone)/Text-Level27");
                // Only the first time the rating screen offers five stars is it answered, and the
                // level at that moment is noted.
                if (rate == "" && game.Do("show " + Anchor + "/RateTheApp").Contains("Btn_5Stars"))
                {
                    ratedAt = HUDdisplay.GetCurrentLevel();
                    rate = game.Do("tap " + Anchor + "/RateTheApp/Screen_1/Btn_5Stars", "wait 1");
                }
            }
            // One popup is printed over several rounds, so consecutive repeats are dropped: the
            // levels left must be 3, 4, 5 and 6, in that order, each once.
            var levels = System.Text.RegularExpressions.Regex.Matches(screens, @"\[text: Level (\d+)\]");
            Assert.Equal("3456", string.Concat(levels.Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value)
                .Where((level, i) => i == 0 || level != levels[i - 1].Groups[1].Value)));
            // 20 XP before plus the assignment's 80.
            Assert.Equal(100, HUDdisplay.g_iXP);
            Assert.Equal(6, HUDdisplay.GetCurrentLevel());
            Assert.DoesNotContain("Exception", game.Output);
            // The rating screen appeared at level 5.
            Assert.Equal(5, ratedAt);
            // Five stars open the store's page, which the host prints as an OpenURL line.
            Assert.Contains("OpenURL https://play.google.com/store/apps/details", rate);
            // Once rated, the game records it.
            Assert.True(MainDriver.GetSharedInstance().IsGameRatedAlredy());
        }
    }

    [Fact]
    public void TheBackKeyClosesAScreenAndAPopupAsksToQuitOnTheShipViewAndLeavesTheArena()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            string bottom = Anchor + "/MainMenu/Anchor - Bottom";
            // The HUD's Officers button opens the officers screen and its UI state.
            game.Do("tap " + bottom + "/btn_Officers", "wait 2");
            Assert.Equal(UIController.EUIState.OfficersScreen, UIController.GetSharedInstance().GetCurrentUIState());
            // The back key closes the screen and returns the UI state to the main menu.
            game.Do("back", "wait 2");
            Assert.Contains("No active object", game.Do("show " + Anchor + "/OfficersScreen"));
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            // A popup over the HUD's power panel: the back key closes it, the panel stays.
            game.Do("tap " + Top + "/btn_Power", "wait 1", "tap " + Packs + "/Purachase_Center/Btn_Four", "wait 1");
            Assert.Contains("INSUFFICIENT DILITHIUM", game.Do("show " + Popups));
            // The back key closes only the popup: the panel is still there to be left by its
            // button below.
            game.Do("back", "wait 1");
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            // The panel's right-hand button closes it, leaving the ship view.
            game.Do("tap " + Packs + "/Purachase_Right/Rightpannel_04", "wait 1");
            // On the ship view it asks to quit; No keeps the game.
            Assert.Contains("Do you want to quit Star Trek Trexels?", game.Do("back", "wait 1", "show " + Popups));
            // Btn_Empty answers No to the quit question.
            game.Do("tap " + Popup + "/Btn_Empty", "wait 1");
            Assert.Equal("Anchor - Center", game.Do("show " + Popups).Trim());
            // No quit was requested of the engine loop.
            Assert.False(EngineLoop.QuitRequested);
            // In the arena (past its tutorial, with a profile) the back key on the deck goes back to the ship view, whose Arena opens it again.
            PVPTutorialController.GetSharedInstance().UpdateTutorialStatus(-1);
            SessionManager.SharedInstance().SavePlayerDetails("Admiral", "", "1", 0);
            // The Arena button switches to the arena's own UI, on its deck selection screen.
            game.Do("tap " + bottom + "/btn_Arena", "wait 2");
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            // The back key on the deck leaves the arena and returns to the ship view.
            game.Do("back", "wait 1");
            Assert.False(MainDriver.m_bisPVP);
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            // The arena's root under the camera is removed, not left behind.
            Assert.Contains("No active object", game.Do("show GameUI/Camera/Root"));
            Assert.Contains("btn_Arena", game.Do("show " + bottom));
            // An Officers screen opened and closed in between, so Arena is reopened from an
            // ordinary ship-view state.
            game.Do("tap " + bottom + "/btn_Officers", "wait 2", "back", "wait 2");
            game.Do("tap " + bottom + "/btn_Arena", "wait 2");
            // The second visit enters the arena again, on the same deck selection screen.
            Assert.True(MainDriver.m_bisPVP);
            Assert.Equal(PVP_UIController.EUIState.DeckSelectionScreen, PVP_UIController.GetSharedInstance().GetState());
            // No exception was printed by any of the steps.
            Assert.DoesNotContain("Exception", game.Output);
        }
    }
}
