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
    const string Screens = "GameUI/Camera/Anchor/";

    // The tab of a store screen whose (hidden) code label names that code: the screens fill their tabs in the data's order.
    static string TabOf(string screen, string code)
    {
        foreach (string tab in new[] { "FirstTab", "SecondTab", "ThirdTab", "FourthTab" })
        {
            Transform t = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/" + screen + "/Pannel/CenterPannel/DraggablePanel/" + tab);
            foreach (UILabel label in t.GetComponentsInChildren<UILabel>(true))
                if (label.name.StartsWith("Label_") && label.text == code)
                    return Screens + screen + "/Pannel/CenterPannel/DraggablePanel/" + tab + "/" + label.transform.parent.name;
        }
        return null;
    }

    [Fact]
    public void TheStoreSellsASecondHullForDilithiumWhichIsFlownAndRefusesOneTooDear()
    {
        using (var game = StartPastTheTutorial())
        {
            game.Do("tap " + Screens + "MainMenu/Anchor - Bottom/btn_Store", "wait 1", "tap " + Screens + "Store/StoreScreen_Center/btn_Special", "wait 1");
            game.Do("tap " + Screens + "SpecialUniformScreen/Pannel/btn_Ships", "wait 1");
            string tng = TabOf("ShipsScreen", "TNG");
            Assert.Contains("[text: ACTIVE]", game.Do("show " + TabOf("ShipsScreen", "TOS")));
            // Its info, then the purchase asked for and confirmed: 20 of the 25 dilithium.
            game.Do("tap " + tng.Substring(0, tng.LastIndexOf('/')) + "/Info", "wait 1");
            Assert.Contains("Text_Message [text: The Galaxy-class hull of The Next Generation.]", game.Do("show " + Screens + "NextGenerationInfoScreen"));
            game.Do("tap " + Screens + "NextGenerationInfoScreen/Anchor_Bottom/btn_Back", "wait 1", "tap " + tng, "wait 1");
            Assert.Contains("Do you want to purchase Next Generation Ship Hull?", game.Do("show " + Popups));
            game.Do("tap " + Popups + "/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok", "wait 1");
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            Assert.Contains("[text: EQUIP]", game.Do("show " + tng));
            // Owned, it is flown, not bought again.
            game.Do("tap " + tng, "wait 1");
            Assert.Contains("[text: ACTIVE]", game.Do("show " + tng));
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            Assert.Equal("Ship_TNG_EXT(Clone)", ShipSelectionManager.GetSharedInstance().m_ptrShip.name);
            // Voyager costs 150: refused.
            game.Do("tap " + TabOf("ShipsScreen", "USS"), "wait 1");
            Assert.Contains("Insufficient Dilithium", game.Do("show " + Popups));
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            Assert.False(((ArrayList)SessionManager.SharedInstance().RetrieveHUDDetailsValue()["PurchasedShipCodes"]).Contains("USS"));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }
    [Fact]
    public void UniformAndSeriesPacksAreAnsweredUnpaidCreditingNothingAndAnApprovedUniformPackIsEquipped()
    {
        using (var game = StartPastTheTutorial())
        {
            Hashtable hud = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
            game.Do("tap " + Screens + "MainMenu/Anchor - Bottom/btn_Store", "wait 1", "tap " + Screens + "Store/StoreScreen_Center/btn_Special", "wait 1");
            Assert.Contains("[text: ACTIVE]", game.Do("show " + TabOf("SpecialUniformScreen", "o1")));
            string tng = TabOf("SpecialUniformScreen", "o932");
            Assert.Contains("[text: $1.99]", game.Do("show " + tng));
            // No price list: the first attempt reports the store's error; the next is answered unpaid.
            game.Do("tap " + tng, "wait 1", "tap " + tng, "wait 1");
            Assert.Contains("Your transaction was unsuccessful", game.Do("show " + Popups));
            Assert.False(((ArrayList)hud["GenerationCodes"]).Contains("o932"));
            // The series packs, one's info, and its purchase: unpaid, nothing credited.
            game.Do("tap " + Screens + "SpecialUniformScreen/Pannel/btn_SeriesPack", "wait 1");
            string pack = TabOf("ShipsSeriesScreen", "o1");
            game.Do("tap " + pack.Substring(0, pack.LastIndexOf('/')) + "/Info", "wait 1");
            string info = game.Do("show " + Screens + "NextGenerationPackScreen");
            Assert.Contains("Text_Next Generation Pack [text: The Next Generation Pack]", info);
            Assert.Contains("[text: $4.99]", info);
            game.Do("tap " + Screens + "NextGenerationPackScreen/Anchor_Bottom/BottomPanel_04", "wait 1");
            game.Do("tap " + Screens + "NextGenerationPackScreen/Anchor_Bottom/btn_Back", "wait 1", "tap " + pack, "wait 1");
            Assert.Empty((ArrayList)hud["PurchasedPacks"]);
            Assert.Equal(25, HUDdisplay.g_iDilithium);
            Assert.False(((ArrayList)hud["PurchasedShipCodes"]).Contains("TNG"));
            // Paid: the uniform pack is credited and worn.
            GoogleIAB.ApproveNextPurchase();
            game.Do("tap " + Screens + "ShipsSeriesScreen/Pannel/btn_Uniforms", "wait 1", "tap " + tng, "wait 1");
            Assert.True(((ArrayList)hud["GenerationCodes"]).Contains("o932"));
            Assert.Equal("o932", hud["officersDressCode"]);
            Assert.Contains("[text: ACTIVE]", game.Do("show " + tng));
            Assert.DoesNotContain("Exception", game.Output);
        }
    }
}
