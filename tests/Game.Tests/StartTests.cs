using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheSplashSceneHandsOnToTheLoader()
    {
        using (var game = new GameSession())
        {
            Assert.Contains("Loading scene Splash", game.Output);
            game.Do("wait 1");
            Assert.Equal("Loader", EngineLoop.LoadedScene);
            // The splash object keeps itself across the scene change.
            Assert.Contains("PermissionGranter", game.Do("show"));
            Assert.Contains("com.fenrerio.unityplugins.PermissionGranter.getAndroidVersion", string.Join("\n", AndroidJavaObject.Calls));
        }
    }
}
