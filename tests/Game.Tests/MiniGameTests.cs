using UnityEngine;
using Xunit;

public class MiniGameTests
{
    const string Hud = "GameUI/Camera/Anchor/MainMenu/Anchor - Bottom";
    const string Reward = "MinigameRewards/Command(Clone)";

    // The HUD's play button starts the asteroid field; a tapped asteroid (oc103-o1601, one hit) is shot by the
    // ship's laser and leaves its reward, 5 command. A tap on the reward does not bring it in; held, it is drawn to
    // the ship and credited to the HUD. The exit button ends the game.
    [Fact]
    public void AnAsteroidShotInTheMiniGameLeavesARewardThatIsCreditedOnlyWhenHeld()
    {
        using (var game = GameSession.PastTheTutorial())
        {
            game.Do("tap " + Hud + "/btn_MiniGamePlay", "wait 1");
            Assert.True(MainDriver.m_bisMiniGame);
            for (int i = 0; i < 60 && GameHost.FindActive("Asteroids/o1601") == null; i++) game.Do("wait 1");
            game.Do("tap Asteroids/o1601", "wait 8");
            Assert.Contains("AsteroidBlast(Clone)", game.Do("show Asteroids"));
            int command = HUDdisplay.g_iCommand;
            game.Do("tap " + Reward, "wait 1");
            Assert.Equal(command, HUDdisplay.g_iCommand);
            game.Do("hold " + Reward + " 15", "wait 1");
            Assert.Equal(command + 5, HUDdisplay.g_iCommand);
            Assert.Null(GameHost.FindActive(Reward));
            game.Do("tap " + Hud + "/btn_MiniGameExit", "wait 1");
            Assert.False(MainDriver.m_bisMiniGame);
            Assert.Null(GameHost.FindActive("Asteroids"));
        }
    }
}
