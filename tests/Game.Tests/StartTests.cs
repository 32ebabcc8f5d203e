/*
 * Checks that a new session opens on the splash scene and, one second later, has moved on to the
 * loader scene.
 */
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
            Assert.Contains("MainDriver", game.Do("show"));
            // The recorded Java calls are joined into one string so that the check finds the
            // Android version query among them.
            Assert.Contains("com.fenrerio.unityplugins.PermissionGranter.getAndroidVersion", string.Join("\n", AndroidJavaObject.Calls));
        }
    }
}
