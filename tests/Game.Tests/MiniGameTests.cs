using UnityEngine;
using Xunit;

public class MiniGameTests
{
    const string Hud = "GameUI/Camera/Anchor/MainMenu/Anchor - Bottom";
    const string Reward = "MinigameRewards/Command(Clone)";

    // The HUD's play button starts the asteroid field; a tapped asteroid (oc103-o1601, one hit) is shot by the
    // ship's laser and leaves its reward, 5 command. A tap on the reward does not bring it in; held, it is drawn to
    // the ship and credited to the HUD. The exit button ends the game. (The play button is there also after the
    // Assignments screen, which hides it, is left.)
    [Fact]
    public void AnAsteroidShotInTheMiniGameLeavesARewardThatIsCreditedOnlyWhenHeld()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // Leaving the Assignments screen must bring the play button back.
            game.Do("tap " + Hud + "/btn_Assignment", "wait 1", "tap GameUI/Camera/Anchor/Assignments/Center Anchor/ExitBG", "wait 1");
            game.Do("tap " + Hud + "/btn_MiniGamePlay", "wait 1");
            Assert.True(MainDriver.m_bisMiniGame);
            // Spawning is random: up to 60 s for o1601 to appear.
            for (int i = 0; i < 60 && GameHost.FindActive("Asteroids/o1601") == null; i++) game.Do("wait 1");
            // Eight seconds for the laser to reach it and the blast to play.
            game.Do("tap Asteroids/o1601", "wait 8");
            Assert.Contains("AsteroidBlast(Clone)", game.Do("show Asteroids"));
            int command = HUDdisplay.g_iCommand;
            game.Do("tap " + Reward, "wait 1");
            // A plain tap credits nothing.
            Assert.Equal(command, HUDdisplay.g_iCommand);
            game.Do("hold " + Reward + " 15", "wait 1");
            Assert.Equal(command + 5, HUDdisplay.g_iCommand);
            // A reward that has been credited is removed.
            Assert.Null(GameHost.FindActive(Reward));
            game.Do("tap " + Hud + "/btn_MiniGameExit", "wait 1");
            Assert.False(MainDriver.m_bisMiniGame);
            Assert.Null(GameHost.FindActive("Asteroids"));
        }
    }

    // The HUD's play button starts the asteroid field; spawning is random, so up to 200 s of it for that object to come.
    static GameObject PlayUntilItSpawns(GameSession game, string path)
    {
        game.Do("tap " + Hud + "/btn_MiniGamePlay", "wait 1");
        // Up to 200 polls of 1 s.
        for (int i = 0; i < 200 && GameHost.FindActive(path) == null; i++) game.Do("wait 1");
        return GameHost.FindActive(path);
    }

    // A comet (oc103-o1536/o1537/o1676, three hits) spawns under Comets and stands there; a laser hit leaves it whole,
    // the third tap's laser blasts it and leaves its reward, 10 research, credited when held.
    [Fact]
    public void ACometTakesItsThreeHitsThenLeavesItsReward()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            // The wildcards match a comet two levels under Comets, whatever the names of its
            // nodes.
            GameObject comet = PlayUntilItSpawns(game, "Comets/*/*");
            Assert.Equal("Comet", comet.tag);
            game.Do("tap Comets/*/*", "wait 10");
            // One hit leaves the collider enabled, so the comet can still be hit.
            Assert.True(comet.collider.enabled);
            Assert.DoesNotContain("CometBlast(Clone)", game.Do("show Asteroids"));
            // Two more taps make three hits.
            game.Do("tap Comets/*/*", "tap Comets/*/*", "wait 10");
            // Unity's == reports a destroyed object as null, which Assert.Null, checking the C#
            // reference, would not see.
            Assert.True(comet == null);
            Assert.Contains("CometBlast(Clone)", game.Do("show Asteroids"));
            int research = HUDdisplay.g_iResearch;
            game.Do("hold MinigameRewards/Research(Clone) 15", "wait 1");
            Assert.Equal(research + 10, HUDdisplay.g_iResearch);
        }
    }

    // A shot self-asteroid (oc103-o1652) is not blasted: it flies to the ship, and there leaves its reward, 5 power.
    [Fact]
    public void AShotSelfAsteroidFliesToTheShipAndPays()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            GameObject rock = PlayUntilItSpawns(game, "Asteroids/o1652");
            game.Do("tap Asteroids/o1652");
            // Up to 300 polls of 0.1 s, 30 s in all; the rock counts as gone once Unity reports it
            // destroyed.
            for (int i = 0; i < 300 && rock != null; i++) game.Do("wait 0.1");
            GameObject reward = GameHost.FindActive("MinigameRewards/Power(Clone)");
            // The reward is left where the rock reached the ship, within 50 units of its trigger.
            Assert.True(Vector3.Distance(reward.transform.position, Const.g_ptrSpaceShipTrigger.transform.position) < 50f);
            // No blast: this rock is not blown up.
            Assert.DoesNotContain("AsteroidBlast(Clone)", game.Do("show Asteroids"));
            int power = HUDdisplay.g_iPower;
            game.Do("hold MinigameRewards/Power(Clone) 15", "wait 1");
            Assert.Equal(power + 5, HUDdisplay.g_iPower);
        }
    }
}
