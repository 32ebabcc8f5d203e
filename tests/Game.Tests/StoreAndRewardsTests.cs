using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreAndRewardsTests
{
    const string Hud = "GameUI/Camera/Anchor/MainMenu/Anchor - Top/Panel";
    const string Popups = "GameUI/Camera/Anchor/PopUpPanel";
    const string Panel = "GameUI/Camera/Anchor/DilithiumPanel";

    /// <summary>
    /// Each test starts past the tutorial, where the HUD buttons and tiles take touches.
    /// </summary>
    static GameSession StartPastTheTutorial()
    {
        return GameSession.PastTheTutorial();
    }

    [Fact]
    public void ADilithiumPackIsNotPaidUnlessTheStoreApprovesItAndThenItIsCredited()
    {
        using (var game = StartPastTheTutorial())
        {
            // The HUD's dilithium button opens the store, whose packs carry the master values' 20% bonus offer.
            string pack = game.Do("tap GameUI/Camera/Anchor/MainMenu/Anchor - Top/btn_Dilithium", "wait 1", "show " + Panel + "/Purachase_Center/Btn_25Dilithium");
            // 25 with the 20% bonus shows as 30.
            Assert.Contains("DilithiumCount [text: 30]", pack);
            Assert.Contains("Bonus_Tag\n    TextBonus [text: 20%\\nMORE]", pack);
            // No price list from the store: the first attempt asks for it and reports the error.
            game.Do("tap " + Panel + "/Purachase_Center/Btn_25Dilithium");
            Assert.Contains("error connecting to the Google Play Store", game.Do("wait 1", "show " + Popups));
            // The next one reaches the store, which answers not paid.
            game.Do("tap " + Panel + "/Purachase_Center/Btn_25Dilithium");
            Assert.Contains("Your transaction was unsuccessful", game.Do("wait 1", "show " + Popups));
            // An unpaid answer leaves the starting 25 untouched.
            Assert.Equal(25, HUDdisplay.g_iDilithium);
            // Paid: the server checks the purchase and the pack is credited, with its bonus.
            GoogleIAB.ApproveNextPurchase();
            game.Do("tap " + Panel + "/Purachase_Center/Btn_25Dilithium");
            Assert.Contains("You have successfully purchased 25 Dilithium.", game.Do("wait 2", "show " + Popups));
            // Closes the store before the HUD is read.
            game.Do("tap " + Panel + "/Purachase_Right/Rightpannel_04");
            // The bonus is credited too: 25 + 30 = 55.
            Assert.Contains("Text_DilithiumNo [text: 55]", game.Do("wait 1", "show " + Hud));
        }
    }

    [Fact]
    public void AnAchievementProgressesWithTheCommandHeldCompletesAndStaysCompletedOnTheNextRun()
    {
        string saveDir;
        using (var game = StartPastTheTutorial())
        {
            // Kept for the second run, which must reopen this save.
            saveDir = game.SaveDir;
            // The data's achievement: hold 550 command. The player has 500; collecting 25 makes 95%.
            HUDdisplay.ChangeCostValues(true, 25, 0, 0, 0);
            game.Do("wait 1");
            Hashtable progress = (Hashtable)SessionManager.SharedInstance().GetAchievementsDetails()["o1720"];
            // 525 of 550 command gives 95.
            Assert.Equal(95, progress["CompletedPercentage"]);
            // Nothing is queued below 100%.
            Assert.Empty(AchievementManager.GetSharedInstance().m_CompletedAchievementsQueue);
            // 25 more completes it, and its panel is queued.
            HUDdisplay.ChangeCostValues(true, 25, 0, 0, 0);
            game.Do("wait 1");
            progress = (Hashtable)SessionManager.SharedInstance().GetAchievementsDetails()["o1720"];
            // 550 of 550 gives 100, the first value that queues the panel.
            Assert.Equal(100, progress["CompletedPercentage"]);
            Assert.Equal("Command Reserve", AchievementManager.GetSharedInstance().m_CompletedAchievementsQueue[0]["Title"]);
        }
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            // Restored as completed: it is not announced again.
            Assert.Single(AchievementManager.GetSharedInstance().m_CompletedAchievements);
            // More command after a restored completion must not queue the achievement a second
            // time.
            HUDdisplay.ChangeCostValues(true, 100, 0, 0, 0);
            Assert.Empty(AchievementManager.GetSharedInstance().m_CompletedAchievementsQueue);
        }
        Directory.Delete(saveDir, true);
    }
    /// <summary>
    /// Screens ends with a slash and Tabs starts with one. The paths below are built by plain
    /// concatenation and rely on both.
    /// </summary>
    const string Screens = "GameUI/Camera/Anchor/";

    const string Tabs = "/Pannel/CenterPannel/DraggablePanel/";

    [Fact]
    public void TheStoreSellsASecondHullForDilithiumWhichIsFlownAndRefusesOneTooDear()
    {
        const string Hull = "show MapRootObject/CompleteShip_New";
        string saveDir;
        using (var game = StartPastTheTutorial())
        {
            saveDir = game.SaveDir;
            // The hull flown is on the ship view from the start.
            Assert.Contains("Ship_TOS_EXT(Clone)", game.Do(Hull));
            game.Do("tap " + Screens + "MainMenu/Anchor - Bottom/btn_Store", "wait 1", "tap " + Screens + "Store/StoreScreen_Center/btn_Special", "wait 1");
            game.Do("tap " + Screens + "SpecialUniformScreen/Pannel/btn_Ships", "wait 1");
            string tng = Screens + "ShipsScreen" + Tabs + "SecondTab/Centerpannel_010";
            Assert.Contains("[text: ACTIVE]", game.Do("show " + Screens + "ShipsScreen" + Tabs + "FirstTab/Centerpannel_09"));
            // Its info, then the purchase asked for and confirmed: 20 of the 25 dilithium.
            game.Do("tap " + tng.Substring(0, tng.LastIndexOf('/')) + "/Info", "wait 1");
            Assert.Contains("Text_Message [text: The Galaxy-class hull of The Next Generation.]", game.Do("show " + Screens + "NextGenerationInfoScreen"));
            game.Do("tap " + Screens + "NextGenerationInfoScreen/Anchor_Bottom/btn_Back", "wait 1", "tap " + tng, "wait 1");
            Assert.Contains("Do you want to purchase Next Generation Ship Hull?", game.Do("show " + Popups));
            // The confirmed purchase takes 20 of the 25 dilithium, leaving 5.
            game.Do("tap " + Popups + "/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok", "wait 1");
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            Assert.Contains("[text: EQUIP]", game.Do("show " + tng));
            // Owned, it is flown, not bought again.
            game.Do("tap " + tng, "wait 1");
            Assert.Contains("[text: ACTIVE]", game.Do("show " + tng));
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            Assert.Equal("Ship_TNG_EXT(Clone)", ShipSelectionManager.GetSharedInstance().m_ptrShip.name);
            // Voyager costs 150: refused.
            game.Do("tap " + Screens + "ShipsScreen" + Tabs + "ThirdTab/Centerpannel_011", "wait 1");
            Assert.Contains("Insufficient Dilithium", game.Do("show " + Popups));
            Assert.Equal(5, HUDdisplay.g_iDilithium);
            // A refused purchase must not add the hull's code to the owned list.
            Assert.False(((ArrayList)SessionManager.SharedInstance().RetrieveHUDDetailsValue()["PurchasedShipCodes"]).Contains("USS"));
            Assert.DoesNotContain("Exception", game.Output);
        }
        // On the next run the hull flown is there from the start.
        using (var game = new GameSession(saveDir))
            Assert.Contains("Ship_TNG_EXT(Clone)", game.Do("wait 5", Hull));
        Directory.Delete(saveDir, true);
    }
    // The uniform container that each crew member's body on the ship view is drawn from.
    static string[] CrewUniforms()
    {
        // Only children named "Crewman" count. A body with no sprite container yields "", so a
        // StartsWith or EndsWith check fails rather than throwing.
        return GameObject.Find("MapRootObject/Avatars").transform.Cast<Transform>().Where(a => a.name == "Crewman")
            .Select(a => a.FindChild("Body/BodySprite").GetComponent<OTAnimatingSprite>().spriteContainer?.name ?? "").ToArray();
    }

    [Fact]
    public void UniformAndSeriesPacksAreAnsweredUnpaidCreditingNothingAndAnApprovedUniformPackIsWornByTheCrew()
    {
        const string Build = Screens + "EmptyRoomClickMenu/Anchor - Bottom/";
        string saveDir;
        using (var game = StartPastTheTutorial())
        {
            saveDir = game.SaveDir;
            Hashtable hud = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
            // Crew Quarters bring two crew members aboard.
            game.Do("tap MapRootObject/Tiles/TileR28C3", "wait 1", "tap " + Build + "Panel/btn_personnel", "wait 1", "tap " + Build + "ScrollPanel/ScrollViewForPersonnel/Grid/Crew Quarters",
                "wait 1", "tap " + Popups + "/Anchor - Center/PopupType1(Clone)/InsufficientFund_Center/Btn_Ok", "wait 3");
            Assert.Equal(2, CrewUniforms().Length);
            game.Do("tap " + Screens + "MainMenu/Anchor - Bottom/btn_Store", "wait 1", "tap " + Screens + "Store/StoreScreen_Center/btn_Special", "wait 1");
            Assert.Contains("[text: ACTIVE]", game.Do("show " + Screens + "SpecialUniformScreen" + Tabs + "FirstTab/Centerpannel_09"));
            string tng = Screens + "SpecialUniformScreen" + Tabs + "ThirdTab/Centerpannel_011";
            Assert.Contains("[text: $1.99]", game.Do("show " + tng));
            // No price list: the first attempt reports the store's error; the next is answered unpaid.
            game.Do("tap " + tng, "wait 1", "tap " + tng, "wait 1");
            Assert.Contains("Your transaction was unsuccessful", game.Do("show " + Popups));
            Assert.False(((ArrayList)hud["GenerationCodes"]).Contains("o932"));
            // The series packs, one's info, and its purchase: unpaid, nothing credited.
            game.Do("tap " + Screens + "SpecialUniformScreen/Pannel/btn_SeriesPack", "wait 1");
            string pack = Screens + "ShipsSeriesScreen" + Tabs + "FirstTab/Centerpannel_09";
            // Two packs fill two tabs; the third is not shown.
            Assert.Contains("No active object", game.Do("show " + Screens + "ShipsSeriesScreen" + Tabs + "ThirdTab"));
            game.Do("tap " + pack.Substring(0, pack.LastIndexOf('/')) + "/Info", "wait 1");
            string info = game.Do("show " + Screens + "NextGenerationPackScreen");
            Assert.Contains("Text_Next Generation Pack [text: The Next Generation Pack]", info);
            Assert.Contains("[text: $4.99]", info);
            // BottomPanel_04 is the purchase button on the info screen. With no approval queued,
            // this attempt is unpaid too.
            game.Do("tap " + Screens + "NextGenerationPackScreen/Anchor_Bottom/BottomPanel_04", "wait 1");
            game.Do("tap " + Screens + "NextGenerationPackScreen/Anchor_Bottom/btn_Back", "wait 1", "tap " + pack, "wait 1");
            // None of the unpaid attempts credits a pack, dilithium or a hull.
            Assert.Empty((ArrayList)hud["PurchasedPacks"]);
            Assert.Equal(25, HUDdisplay.g_iDilithium);
            Assert.False(((ArrayList)hud["PurchasedShipCodes"]).Contains("TNG"));
            // Paid: the uniform pack is credited and worn.
            GoogleIAB.ApproveNextPurchase();
            // Goes back to the uniforms screen so that tng points at the uniform entry again.
            game.Do("tap " + Screens + "ShipsSeriesScreen/Pannel/btn_Uniforms", "wait 1", "tap " + tng, "wait 1");
            Assert.True(((ArrayList)hud["GenerationCodes"]).Contains("o932"));
            Assert.Equal("o932", hud["officersDressCode"]);
            Assert.Contains("[text: ACTIVE]", game.Do("show " + tng));
            // Every crew member's body must come from the TNG_ containers once the pack is active.
            Assert.All(CrewUniforms(), body => Assert.StartsWith("TNG_", body));
            Assert.DoesNotContain("Exception", game.Output);
        }
        // On the next run the crew are aboard in it.
        using (var game = new GameSession(saveDir))
        {
            game.Do("wait 5");
            Assert.Equal(2, CrewUniforms().Length);
            Assert.All(CrewUniforms(), body => Assert.StartsWith("TNG_", body));
            // The Original Series, owned from the start, is worn again at once.
            game.Do("tap " + Screens + "MainMenu/Anchor - Bottom/btn_Store", "wait 1", "tap " + Screens + "Store/StoreScreen_Center/btn_Special", "wait 1");
            game.Do("tap " + Screens + "SpecialUniformScreen" + Tabs + "FirstTab/Centerpannel_09", "wait 1");
            // Selecting the first tab switches the crew back to the Original Series containers at
            // once.
            Assert.All(CrewUniforms(), body => Assert.EndsWith("officer_body", body));
            Assert.DoesNotContain("Exception", game.Output);
        }
        Directory.Delete(saveDir, true);
    }
    [Fact]
    public void TheNextDaysBonusCompletesAnAchievementWhoseBannerShowsAndGoesAndTheAchievementsScreenListsIt()
    {
        const string Bottom = Screens + "MainMenu/Anchor - Bottom/";
        // A save dated one day back, so the daily bonus is due on load.
        string saveDir = BonusAndOffersTests.SavedDaysAgo(1, "0");
        using (var game = new GameSession(saveDir))
        {
            // The day's bonus of 100 command brings the player past the 550 that "Command Reserve" asks.
            game.Do("wait 5", "tap " + Bottom + "btn_Exploration", "wait 2", "tap " + Screens + "DailyBonus/BottomAnchor/btn_Continue", "wait 0.5");
            // The banner is held back while the daily bonus and the exploration map are up.
            Assert.Contains("No active object", game.Do("show " + Screens + "AchievementPanel"));
            // Back on the exploration map its banner shows, and goes once its animation has ended.
            game.Do("tap " + Screens + "Assignments/Center Anchor/ExitBGExploration", "wait 0.3");
            string banner = game.Do("show " + Screens + "AchievementPanel");
            Assert.Contains("Title [text: Command Reserve]", banner);
            Assert.Contains("subTitle [text: Hold 550 Command.]", banner);
            // After 2 more seconds the banner's animation has ended and the panel is inactive
            // again.
            Assert.Contains("No active object", game.Do("wait 2", "show " + Screens + "AchievementPanel"));
            // The menu's achievements button lists it, completed.
            game.Do("tap " + Bottom + "btn_ShipView", "wait 1", "tap " + Bottom + "btn_Menu", "wait 1");
            string list = game.Do("tap GameUI/MenuScreen(Clone)/Menu_Center/Btn_Achievements", "wait 1", "show " + Screens + "Achievements");
            Assert.Contains("Text_Title [text: Command Reserve]", list);
            Assert.Contains("Text_Percentage [text: 100%]", list);
            // A completed achievement shows all of its points.
            Assert.Contains("Text_Gained_Points [text: 10/10]", list);
            game.Do("tap " + Screens + "Achievements/btn_Back", "wait 1");
            Assert.Equal(UIController.EUIState.Menu, UIController.GetSharedInstance().GetCurrentUIState());
            Assert.DoesNotContain("Exception", game.Output);
        }
        Directory.Delete(saveDir, true);
    }
}
