using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BonusAndOffersTests
{
    [Fact]
    public void APlayerWhoEnteredTheArenaAndHasNoShipLeftBeforeThePvPTutorialsEndIsNotLetIn()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // A new player is given the default fleet on the first entry (PvPTests); one who came in before is not.
            SessionManager.SharedInstance().SetIsUserEnteredIntoArena(1);
            // The message is matched word for word as the popup shows it, so any change to its
            // text breaks this test.
            Assert.Contains("You have to own atleast one ship to enter into Arena.", game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Arena", "wait 1", "show GameUI/Camera/Anchor/PopUpPanel"));
            // Refused entry leaves the player on the main menu with no fleet handed out and PvP
            // mode never switched on.
            Assert.Equal(UIController.EUIState.MainMenu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Empty(SessionManager.SharedInstance().GetAllShips());
            Assert.False(MainDriver.m_bisPVP);
        }
    }

    const string Hud = "GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel";
    const string DailyBonus = "GameUI/Camera/Anchor/DailyBonus";

    // A first run past the tutorial, whose daily-bonus count is then dated that many days back at that day, as a run
    // of an earlier day would have left it; answers the save folder.
    internal static string SavedDaysAgo(int days, string day)
    {
        using (var game = new GameSession())
        {
            // Five seconds let the first run load before the tutorial is marked done.
            game.Do("wait 5");
            TutorialController.getSharedInstance().shipTutorialCompleted();
            game.Do("wait 1");
            // The first run starts the count: day 0 from now.
            Hashtable bonus = SessionManager.SharedInstance().GetDailyBonusDetail();
            Assert.Equal("0", bonus["BONUS_DAY"]);
            Assert.Equal(0, DailyBonusManager.GetSharedInstance().day);
            // For days 1 the reference time moves back 86,400 + 60 = 86,460 seconds. The extra
            // minute puts the next run past the day's boundary rather than on it.
            int then = int.Parse(bonus["BONUS_REF_TIME"].ToString()) - days * 86400 - 60;
            SessionManager.SharedInstance().AddDailyBonusDetails(new Hashtable { ["BONUS_DAY"] = day, ["BONUS_REF_TIME"] = then.ToString() });
            return game.SaveDir;
        }
    }

    [Fact]
    public void TheNextDaysRunShowsTheDailyBonusAndCreditsItsReward()
    {
        string saveDir = SavedDaysAgo(1, "0");
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            Assert.Equal(1, DailyBonusManager.GetSharedInstance().day);
            // The bonus shows once the player is on the exploration map.
            game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Bottom/btn_Exploration", "wait 2");
            string panel = game.Do("show " + DailyBonus);
            Assert.Contains("[text: DAY 1]", panel);
            // oc125's first day: 100 command.
            Assert.Contains("CommandText [text: 100]", panel);
            Assert.DoesNotContain("ResearchText", panel);
            // The panel's continue button credits it.
            game.Do("tap " + DailyBonus + "/BottomAnchor/btn_Continue", "wait 1");
            // The 500 command a player has after the tutorial, as the two-days-away test finds,
            // plus the day's 100 makes 600.
            Assert.Contains("Text_CommandNo [text: 600]", game.Do("show " + Hud));
            Assert.Contains("No active object", game.Do("show " + DailyBonus));
            Assert.Equal("1", SessionManager.SharedInstance().GetDailyBonusDetail()["BONUS_DAY"]);
            Assert.DoesNotContain("Exception", game.Output);
        }
        // The folder is removed only once the session that used it is disposed.
        Directory.Delete(saveDir, true);
    }

    [Fact]
    public void AfterTwoDaysAwayTheDailyBonusStartsOverWithNoReward()
    {
        // The player was at day 3 two days ago.
        string saveDir = SavedDaysAgo(2, "3");
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            Assert.Equal(0, DailyBonusManager.GetSharedInstance().day);
            Assert.Empty(DailyBonusManager.m_bonusInfoList);
            Assert.Contains("No active object", game.Do("show " + DailyBonus));
            Assert.Equal("0", SessionManager.SharedInstance().GetDailyBonusDetail()["BONUS_DAY"]);
            // Nothing was credited, so command stays at the 500 held after the tutorial.
            Assert.Contains("Text_CommandNo [text: 500]", game.Do("show " + Hud));
        }
        Directory.Delete(saveDir, true);
    }

    const string Announcement = "GameUI/Camera/Anchor/Announcement";

    [Fact]
    public void TheScheduledAnnouncementIsShownAtLaunchItsDilithiumCreditedOnContinueAndNotShownAgain()
    {
        string saveDir;
        // The server stand-in's schedule (the shipped data file) announces 10 dilithium.
        Environment.SetEnvironmentVariable("GAME_SERVER_SCHEDULE", GameServer.Schedule.File);
        using (var game = GameSession.PastTheTutorial())
        {
            saveDir = game.SaveDir;
            string shown = game.Do("show " + Announcement);
            Assert.Contains("Title [text: Welcome Aboard]", shown);
            Assert.Contains("Description [text: Starfleet sends 10 dilithium for your first command, Admiral.]", shown);
            Assert.Contains("Dilithium [text: 10]", shown);
            Assert.Equal(UIController.EUIState.AnnouncementShow, UIController.GetSharedInstance().GetCurrentUIState());
            game.Do("tap " + Announcement + "/btn_Continue", "wait 1");
            // The 10 announced dilithium on top of the 25 held before make 35.
            Assert.Equal(35, HUDdisplay.g_iDilithium);
            Assert.Contains("No active object", game.Do("show " + Announcement));
            Assert.True(OfferManager.GetSharedInstance().IsOfferUsed("welcome1"));
            Assert.DoesNotContain("Exception", game.Output);
        }
        using (var game = new GameSession(saveDir))
        {
            // The server still lists it: used, it is not shown again.
            game.Do("wait 6");
            Assert.True(MainDriver.g_bIsAnnouncementDownloaded);
            Assert.Contains("No active object", game.Do("show " + Announcement));
            Assert.NotEqual(UIController.EUIState.AnnouncementShow, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.Equal(35, HUDdisplay.g_iDilithium);
        }
        // Cleared so that later sessions in this process start without the schedule.
        Environment.SetEnvironmentVariable("GAME_SERVER_SCHEDULE", null);
        Directory.Delete(saveDir, true);
    }
}
