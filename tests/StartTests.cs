/*
 * Checks the first screen after launch: home is shown, play is hidden and the current level label
 * is on screen.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LauncherOpensThePlaySceneOnTheHomeScreen()
    {
        Assert.True(Shown("LayerHome"));
        Assert.False(Shown("LayerPlay"));
        Assert.Equal("<b>第1关</b>", Text("LayerHome", "text_curLv"));
        Assert.Contains("text_curLv: <b>第1关</b>", Host.Screen());
    }
}
