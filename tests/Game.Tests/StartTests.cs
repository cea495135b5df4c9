/*
 * Boots the runtime into its first scene, which must be Splash, and checks that the splash loading
 * bar starts filling within half a second.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashFillsItsBarAndLoadsMain()
    {
        GameRuntime.Start();
        Engine.LoadFirstScene();
        Engine.Step();
        Assert.Equal("Splash", Application.loadedLevelName);
        var fill = GameRuntime.Find("SplashManager").GetComponent<SplashManager>()._loadingFill;
        Engine.Run(0.5f);
        Assert.True(fill.fillAmount > 0);

        // Two more seconds must be enough for Main to load, with GameManager and its screen
        // handler in place.
        Engine.Run(2f);

        Assert.Equal("Main", Application.loadedLevelName);
        Assert.NotNull(GameManager.Instance);
        Assert.NotNull(GameRuntime.Find<MainScreenHandler>());
    }
}
