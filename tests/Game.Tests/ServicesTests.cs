/*
 * Drives whole game sessions through text commands to check the network-facing features: the
 * no-network popup, the daily video ad rewards, the Android permissions splash, the session repair
 * tool, the Facebook menus and the two ways to unlock the holodeck. Each test opens a GameSession
 * and feeds it commands such as wait, tap, show, type and press through Do. It then asserts on the
 * text Do returns or on static game state such as EngineLoop.LoadedScene and
 * HUDdisplay.g_iDilithium. Environment variables and GameServer.Backend.Offline are process-wide,
 * so tests that set them clear them in a finally block or before their session ends. Static
 * helpers build and upload zipped sessions and read back the one the server stored.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Centre panel of the no-network popup; its text names the failure, and Btn_Ok and Btn_Empty
    /// are the buttons the tests tap.
    /// </summary>
    const string NoNetworkPopup = "Root/Camera/Panel/Anchor - Center/PopupTypeNoNetwork(Clone)/InsufficientFund_Center";

    [Fact]
    public void TheNoNetworkPopupRetriesTheDownloadUntilTheServerAnswers()
    {
        using (var game = new GameSession())
        {
            // The backend is switched off only after 0.15 seconds of play, so this popup comes
            // from a session that started online; the second test covers a start that is offline
            // from the beginning.
            game.Do("wait 0.15");
            GameServer.Backend.Offline = true;
            Assert.Contains("[text: Retry]", game.Do("wait 1", "show " + NoNetworkPopup));
            // A retry while still offline fails again and relabels the button Quit, yet the Loader
            // scene stays loaded.
            Assert.Contains("[text: Quit]", game.Do("tap " + NoNetworkPopup + "/Btn_Ok", "wait 1", "show " + NoNetworkPopup));
            Assert.Equal("Loader", EngineLoop.LoadedScene);
            GameServer.Backend.Offline = false;
            // Once the backend answers, the button labelled Quit retries instead of quitting: the
            // UI scene loads and no quit is requested.
            game.Do("tap " + NoNetworkPopup + "/Btn_Ok", "wait 3");
            Assert.Equal("UI", EngineLoop.LoadedScene);
            Assert.False(EngineLoop.QuitRequested);
        }
    }

    [Fact]
    public void AStartWithTheServerOfflineShowsTheNoNetworkPopupAndQuitQuits()
    {
        // The first session runs only long enough to leave files in its save directory, which the
        // offline session below reuses.
        string saveDir;
        using (var first = new GameSession())
        {
            first.Do("wait 0.15");
            saveDir = first.SaveDir;
        }
        // Set before the session is created so the game starts offline; the finally block clears
        // it so a failing assert cannot leave later tests offline.
        Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        try
        {
            using (var game = new GameSession(saveDir))
            {
                // With saved files present the popup reads No Network and its Btn_Empty button
                // quits.
                Assert.Contains("[text: No Network]", game.Do("wait 1", "show " + NoNetworkPopup));
                game.Do("tap " + NoNetworkPopup + "/Btn_Empty");
                Assert.True(EngineLoop.QuitRequested);
            }
            using (var fresh = new GameSession())
            {
                // A fresh save directory with no files gives Missing File! instead, and there
                // Btn_Ok quits.
                Assert.Contains("[text: Missing File!]", fresh.Do("wait 1", "show " + NoNetworkPopup));
                fresh.Do("tap " + NoNetworkPopup + "/Btn_Ok");
                Assert.True(EngineLoop.QuitRequested);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
        }
    }

    const string Hud = "GameUI/Camera/Anchor/MainMenu/";
    const string VideoAdButton = Hud + "Anchor - Left/Panel/HudLeftShape_04";

    /// <summary>
    /// Reads the integer at the start of an object's text, e.g. "[text: 3 left" gives 3; the
    /// IsMatch assert passes the whole shown text as its message, so a failure prints what was
    /// actually displayed.
    /// </summary>
    static int Shown(GameSession game, string path)
    {
        string shown = game.Do("show " + path);
        Assert.True(Regex.IsMatch(shown, @"\[text: (\d+)"), shown);
        return int.Parse(Regex.Match(shown, @"\[text: (\d+)").Groups[1].Value);
    }

    [Fact]
    public void VideoAdRewardsAreCreditedUntilTheDaysCountIsUsedUp()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // The video ad button stays hidden until the bottom btn_LcarsDisable button is tapped,
            // after which it shows a count of 3.
            Assert.Contains("No active object", game.Do("show " + VideoAdButton));
            game.Do("tap " + Hud + "Anchor - Bottom/btn_LcarsDisable", "wait 2");
            Assert.Equal(3, Shown(game, VideoAdButton + "/Bg/Index"));
            // The first popup only explains the offer; accepting it and then rejecting the next
            // popup both leave the count at 3.
            Assert.Contains("Watch a video once", game.Do("tap " + VideoAdButton, "wait 1", "show VideoAdPopup(Clone)"));
            game.Do("tap VideoAdPopup(Clone)/btn_Accept", "wait 2");
            game.Do("tap " + VideoAdButton, "wait 1", "tap VideoAdPopup(Clone)/btn_Reject", "wait 2");
            Assert.Equal(3, Shown(game, VideoAdButton + "/Bg/Index"));
            // Each resource's reward is read from the popup label, e.g. "lbl_CurrentReward [text:
            // 20 Command" gives 20, and must be added to the matching top HUD counter.
            foreach (string resource in new[] { "Command", "Research", "Power" })
            {
                string popup = game.Do("tap " + VideoAdButton, "wait 1", "show VideoAdPopup(Clone)");
                Assert.Contains("[text: CLAIM REWARD]", popup);
                int reward = int.Parse(Regex.Match(popup, @"lbl_CurrentReward \[text: (\d+) " + resource).Groups[1].Value);
                // The shape number is the resource's position plus one, so Command maps to
                // HudTopShape_01/Text_CommandNo, Research to HudTopShape_02/Text_ResearchNo and
                // Power to HudTopShape_03/Text_PowerNo.
                string counter = Hud + "Anchor - Top/Panel/HudTopShape_0" + (Array.IndexOf(new[] { "Command", "Research", "Power" }, resource) + 1) + "/Text_" + resource + "No";
                int before = Shown(game, counter);
                game.Do("tap VideoAdPopup(Clone)/btn_Accept", "wait 5");
                Assert.Equal(before + reward, Shown(game, counter));
            }
            // Three claims use the count up to 0; a further popup says COME BACK LATER, and
            // accepting it leaves Command unchanged.
            Assert.Equal(0, Shown(game, VideoAdButton + "/Bg/Index"));
            int command = Shown(game, Hud + "Anchor - Top/Panel/HudTopShape_01/Text_CommandNo");
            Assert.Contains("COME BACK LATER", game.Do("tap " + VideoAdButton, "wait 1", "show VideoAdPopup(Clone)"));
            game.Do("tap VideoAdPopup(Clone)/btn_Accept", "wait 5");
            Assert.Equal(command, Shown(game, Hud + "Anchor - Top/Panel/HudTopShape_01/Text_CommandNo"));
            // reward_amount must appear somewhere in the session's accumulated output.
            Assert.Contains("reward_amount", game.Output);
        }
    }

    [Fact]
    public void OnAndroid6ThePermissionsSplashAsksThenGoesOnToTheLoader()
    {
        // Set before either session starts and cleared in finally; with it the game stops on the
        // permissions message in the Splash scene.
        Environment.SetEnvironmentVariable("GAME_ANDROID_VERSION", "23");
        try
        {
            string saveDir;
            using (var game = new GameSession())
            {
                Assert.Contains("Title [text: Permissions Required]", game.Do("wait 1", "show MNAndroidMessage"));
                Assert.Equal("Splash", EngineLoop.LoadedScene);
                // Tapping Ok on the message is what moves the game on from Splash to Loader.
                game.Do("tap MNAndroidMessage/Ok", "wait 1");
                Assert.Equal("Loader", EngineLoop.LoadedScene);
                saveDir = game.SaveDir;
            }
            // Granted once, the permissions are not asked for again.
            using (var again = new GameSession(saveDir))
            {
                again.Do("wait 1");
                // The second start reuses the first save directory, so no permissions text appears
                // and the Splash scene is left behind.
                Assert.DoesNotContain("Permissions Required", again.Output);
                Assert.NotEqual("Splash", EngineLoop.LoadedScene);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_ANDROID_VERSION", null);
        }
    }

    // A session as the repair tool reads it: its files, the rooms in PlacedObject.json at that level.
    static byte[] ToolSession(int level)
    {
        // Writes nine JSON entries: all but PlacedObject.json hold an empty object, and
        // PlacedObject.json holds one room at R28C1 with the given level_id. The archive is
        // disposed before ToArray so its central directory is written, and ToArray still works on
        // the MemoryStream after the archive has closed it.
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
            foreach (string name in new[] { "PlacedObject", "GamePlay", "Assignment", "AssignmentAddedToList", "StoryPendingList", "CompletedAssignment", "TutorialCompleted", "OpeningMissionStatus", "SessionDetails" })
                using (var writer = new StreamWriter(archive.CreateEntry(name + ".json").Open()))
                    writer.Write(name != "PlacedObject" ? "{}" : "{\"R28C1\": {\"code\": \"o301\", \"level_id\": " + level + ", \"roomUniqueID\": 1, \"TaskName\": 1, \"LowestPoint\": \"R28C1\"}}");
        return zip.ToArray();
    }

    static void Upload(string user, byte[] session)
    {
        // Posts the zip as the staticFile field of a multipart form to the add-static-session
        // endpoint for that username; a null WWW error counts as a successful upload.
        var form = new WWWForm();
        form.AddBinaryData("staticFile", session, user + ".zip");
        Assert.Null(new WWW("sessions.example/api/v1/star-trek-live-v1-5/users/add-static-session.json?username=" + user, form).error);
    }

    [Fact]
    public void TheSessionToolRepairsAUsersSessionFromItsBackupAndUploadsIt()
    {
        using (var tool = new GameSession())
        {
            // Starts the session tool scene instead of the game, then uploads a level 3 session
            // and after it a level 1 session for the same user; after the repair the stored rooms
            // must carry level_id 3.
            tool.Host.Start("SessionUpgradeTool");
            Upload("kirk", ToolSession(3));
            Upload("kirk", ToolSession(1));
            Assert.Contains("Button [text: Check Session]", tool.Do("wait 1", "show"));
            // Pressing Check Session with no username typed offers no upload; after the name is
            // typed it reports one room to upgrade for that user.
            Assert.DoesNotContain("Upload Session", tool.Do("press Check Session", "wait 1", "show"));
            string shown = tool.Do("type kirk", "press Check Session", "wait 1", "show");
            Assert.Contains("Label [text: Rooms To Upgrade1]", shown);
            Assert.Contains("Label [text: For User : kirk]", shown);
            Assert.Contains("Label [text: Session Uploaded Successfully]", tool.Do("press Upload Session", "wait 1", "show"));
            // Session strips every space from the stored JSON, so this match does not depend on
            // how the server spaces it.
            Assert.Contains("\"level_id\":3", Session(tool, "kirk"));
        }
    }

    static string Session(GameSession game, string user)
    {
        // The server stores each user's session as GameServer/sessions/<user>/session.zip under
        // the save directory.
        using (var archive = new ZipArchive(new MemoryStream(File.ReadAllBytes(Path.Combine(game.SaveDir, "GameServer", "sessions", user, "session.zip")))))
            return new StreamReader(archive.GetEntry("PlacedObject.json").Open()).ReadToEnd().Replace(" ", "");
    }

    /// <summary>
    /// The one-button popup that shows the Facebook link, post and sync messages and the dilithium
    /// refusal.
    /// </summary>
    const string Popup = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center";

    [Fact]
    public void FacebookSignInPostInviteAndSyncFromTheMenus()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // Menu, then Social, then Facebook; Ok on the confirmation popup links the account,
            // which the social menu shows as Linked.
            game.Do("tap " + Hud + "Anchor - Bottom/btn_Menu", "wait 1", "tap GameUI/MenuScreen(Clone)/Menu_Center/Btn_Social", "wait 1");
            game.Do("tap GameUI/MenuSocial(Clone)/Menu_Center/Btn_Facebook", "wait 1", "tap " + Popup + "/Btn_Ok", "wait 1");
            Assert.Contains("Text_link [text: Linked]", game.Do("show GameUI/MenuSocial(Clone)"));
            // A post from the send-message screen, printed, and the game's success message.
            game.Do("tap GameUI/MenuSocial(Clone)/Menu_Center/Btn_SendMessage", "wait 1");
            // One tap both prints the post and opens the popup with the success text.
            string post = game.Do("tap GameUI/SendMessagePanel(Clone)/Menu_Center/Btn_Facebook", "wait 1", "show " + Popup);
            Assert.Contains("[Facebook post] Star Trek Trexels", post);
            Assert.Contains("Message successfully transmitted to the Facebook Universe.", post);
            game.Do("tap " + Popup + "/Btn_Ok", "wait 1", "tap GameUI/SendMessagePanel(Clone)/Menu_Right/Btn_Back", "wait 1");
            // The fleet button invites friends through Facebook's friend selector.
            Assert.Contains("[Facebook request]", game.Do("tap GameUI/MenuSocial(Clone)/Menu_Center/Btn_Fleet", "wait 1"));
            // Sync from the settings: the game's player is linked to the Facebook account; a second sync is refused.
            game.Do("tap GameUI/MenuSocial(Clone)/Menu_Right/Btn_Back", "wait 1", "tap GameUI/MenuScreen(Clone)/Menu_Center/Btn_Settings", "wait 1");
            // The first sync asks for confirmation; after Ok the player's user id equals the local
            // Facebook user id, and a second tap on the same button is refused with already
            // synced.
            Assert.Contains("SYNC YOUR GAME", game.Do("tap GameUI/MenuSettings(Clone)/Menu_Center/Btn_MultipleDevices", "wait 1", "show " + Popup));
            Assert.Contains("successfully been synced", game.Do("tap " + Popup + "/Btn_Ok", "wait 2", "show " + Popup));
            Assert.Equal(SPFacebook.LOCAL_USER_ID, DownloadContentManager.getInstance().getSKUserID());
            game.Do("tap " + Popup + "/Btn_Ok", "wait 1");
            Assert.Contains("already synced", game.Do("tap GameUI/MenuSettings(Clone)/Menu_Center/Btn_MultipleDevices", "wait 1", "show " + Popup));
        }
    }

    const string Store = "GameUI/Camera/Anchor/EmptyRoomClickMenu/Anchor - Bottom";
    /// <summary>
    /// The holodeck row sits in the science scroll view of the room store opened from an empty
    /// room.
    /// </summary>
    const string Holodeck = Store + "/ScrollPanel/ScrollViewForScience/Grid/Holodeck";

    // The holodeck (oc119) is locked in the room store until the game's Facebook page is liked: its popup's Like signs the
    // player in, opens the page (printed) and keeps the like, and the store then offers the holodeck.
    [Fact]
    public void TheHolodeckPopupsLikeOpensTheGamesPageAndUnlocksTheHolodeck()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // Tapping tile R28C4 opens the empty-room store, and its science tab lists the
            // holodeck, locked behind the like.
            game.Do("tap MapRootObject/Tiles/TileR28C4", "wait 1", "tap " + Store + "/Panel/btn_science", "wait 1");
            Assert.Contains("'LIKE' TREXELS FACEBOOK PAGE", game.Do("show " + Holodeck));
            string popup = game.Do("tap " + Holodeck, "wait 1", "show GameUI/Camera/Anchor/PopUpPanel");
            Assert.Contains("Liking the \"Star Trek Trexels\" page", popup);
            string like = game.Do("tap GameUI/Camera/Anchor/PopUpPanel/Anchor - Center/PopupTypeHolodeck(Clone)/InsufficientFund_Center/Btn_Like", "wait 1");
            Assert.Contains("[Facebook] local player signed in", like);
            Assert.Contains("OpenURL https://www.facebook.com/", like);
            Assert.True(SessionManager.SharedInstance().GetFaceboolLikeStatus());
            // The store is closed and reopened before checking, so the row is drawn again and now
            // shows the o1925 sprite.
            game.Do("tap " + Store + "/Panel/btn_exit", "wait 1", "tap MapRootObject/Tiles/TileR28C4", "wait 1", "tap " + Store + "/Panel/btn_science", "wait 1");
            Assert.Contains("UIenable [spriteName: o1925]", game.Do("show " + Holodeck));
            Assert.True(SessionManager.SharedInstance().GetHolodeckunlockStatus());
        }
    }

    // Its 50 dilithium button asks to confirm the unlock at that cost; YES refuses (popup 31) while the player holds less,
    // and with enough it unlocks the holodeck and charges the 50.
    [Fact]
    public void TheHolodeckUnlockedWithDilithiumIsRefusedWhenShortAndChargedWhenHeld()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            const string Popups = "GameUI/Camera/Anchor/PopUpPanel/Anchor - Center";
            const string Confirm = Popups + "/PopupTypeUnlockHolodeck(Clone)/InsufficientFund_Center";
            // Taps the holodeck row and then its dilithium button (Btn_Ok), which replaces the
            // holodeck popup with the unlock confirmation.
            string[] unlock = { "tap " + Holodeck, "wait 1", "tap " + Popups + "/PopupTypeHolodeck(Clone)/InsufficientFund_Center/Btn_Ok", "wait 1" };
            game.Do("tap MapRootObject/Tiles/TileR28C4", "wait 1", "tap " + Store + "/Panel/btn_science", "wait 1");
            string confirm = game.Do(unlock.Concat(new[] { "show " + Popups }).ToArray());
            Assert.Contains("lbl_Expansion [text: UNLOCK HOLODECK]", confirm);
            Assert.Contains("lbl_Commd [text: 50]", confirm);
            Assert.DoesNotContain("PopupTypeHolodeck(Clone)", confirm);
            Assert.Contains("[text: Please acquire more Dilithium from Store to unlock the Holodeck.]", game.Do("tap " + Confirm + "/Btn_Ok", "wait 1", "show " + Popups));
            // The player holds 25 dilithium here, half the cost, and the refusal charges nothing.
            game.Do("tap " + Popups + "/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok", "wait 1");
            Assert.Equal(25, HUDdisplay.g_iDilithium);
            Assert.False(SessionManager.SharedInstance().GetHolodeckunlockStatus());
            // Brings the dilithium to 50, since the unlock below must leave exactly 0 after
            // charging its 50.
            HUDdisplay.ChangeCostValues(true, 0, 0, 0, 25);
            game.Do("tap " + Store + "/Panel/btn_science", "wait 1");
            game.Do(unlock.Concat(new[] { "tap " + Confirm + "/Btn_Ok", "wait 1", "tap " + Store + "/Panel/btn_science", "wait 1" }).ToArray());
            // 50 held minus the 50 cost leaves 0, and the store row shows the unlocked sprite.
            Assert.Equal(0, HUDdisplay.g_iDilithium);
            Assert.True(SessionManager.SharedInstance().GetHolodeckunlockStatus());
            Assert.Contains("UIenable [spriteName: o1925]", game.Do("show " + Holodeck));
        }
    }
}
