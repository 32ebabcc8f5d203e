using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class StoreAndRewardsTests
{
    const string Hud = "GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel";
    const string Popups = "GameUI/Camera/Anchor/PopUpPanel";
    const string Panel = "GameUI/Camera/Anchor/DilithiumPanel";

    static GameSession StartPastTheTutorial()
    {
        return GameSession.PastTheTutorial();
    }

    [Fact]
    public void ADilithiumPackIsNotPaidUnlessTheStoreApprovesItAndThenItIsCredited()
    {
        using (var game = StartPastTheTutorial())
        {
            // The HUD's dilithium button opens the store.
            Assert.Contains("DilithiumCount [text: 25]", game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Top/btn_Dilithium", "wait 1", "show " + Panel));
            // No price list from the store: the first attempt asks for it and reports the error.
            game.Do("tap " + Panel + "/Purachase_Center/Btn_25Dilithium");
            Assert.Contains("error connecting to the Google Play Store", game.Do("wait 1", "show " + Popups));
            // The next one reaches the store, which answers not paid.
            game.Do("tap " + Panel + "/Purachase_Center/Btn_25Dilithium");
            Assert.Contains("Your transaction was unsuccessful", game.Do("wait 1", "show " + Popups));
            Assert.Equal(25, HUDdisplay.g_iDilithium);
            // Paid: the server checks the purchase and the pack is credited.
            GoogleIAB.ApproveNextPurchase();
            game.Do("tap " + Panel + "/Purachase_Center/Btn_25Dilithium");
            Assert.Contains("You have successfully purchased 25 Dilithium.", game.Do("wait 2", "show " + Popups));
            game.Do("tap " + Panel + "/Purachase_Right/Rightpannel_04");
            Assert.Contains("Text_DilithiumNo [text: 50]", game.Do("wait 1", "show " + Hud));
        }
    }

    [Fact]
    public void AnAchievementProgressesWithTheCommandHeldCompletesAndStaysCompletedOnTheNextRun()
    {
        string saveDir;
        using (var game = StartPastTheTutorial())
        {
            saveDir = game.SaveDir;
            // The data's achievement: hold 650 command. The player has 500; collecting 100 makes 92%.
            HUDdisplay.ChangeCostValues(true, 100, 0, 0, 0);
            game.Do("wait 1");
            Hashtable progress = (Hashtable)SessionManager.SharedInstance().GetAchievementsDetails()["o1720"];
            Assert.Equal(92, progress["CompletedPercentage"]);
            Assert.Empty(AchievementManager.GetSharedInstance().m_CompletedAchievementsQueue);
            // 100 more completes it, and its panel is queued.
            HUDdisplay.ChangeCostValues(true, 100, 0, 0, 0);
            game.Do("wait 1");
            progress = (Hashtable)SessionManager.SharedInstance().GetAchievementsDetails()["o1720"];
            Assert.Equal(100, progress["CompletedPercentage"]);
            Assert.Equal("Command Reserve", AchievementManager.GetSharedInstance().m_CompletedAchievementsQueue[0]["Title"]);
        }
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            // Restored as completed: it is not announced again.
            Assert.Single(AchievementManager.GetSharedInstance().m_CompletedAchievements);
            HUDdisplay.ChangeCostValues(true, 100, 0, 0, 0);
            Assert.Empty(AchievementManager.GetSharedInstance().m_CompletedAchievementsQueue);
        }
        Directory.Delete(saveDir, true);
    }
}
