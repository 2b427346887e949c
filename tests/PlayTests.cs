/*
 * Drives the play scene from the home screen through the test base, by name: Send or Call fires a
 * handler, Host.Run or Engine.Frame moves time on, and the asserts read back shown objects, texts
 * and the shared Data. Most tests begin with the play click, which builds the level. Later steps
 * rely on what that click sets up: the level elements, the player's start point and its counters.
 * The element lists, positions and counts asserted here are those of the loaded level data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Looks the player up by name on each access rather than holding a reference.
    /// </summary>
    PlayerController Player { get { return Get<PlayerController>("player"); } }

    static string[] Elements()
    {
        // Gives the names of the transforms under eleNode in hierarchy order, leaving out inactive
        // ones. Skip(1) drops eleNode itself, which GetComponentsInChildren returns first.
        return Find("eleNode").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.gameObject.name).ToArray();
    }

    [Fact]
    public void PlayBuildsTheLevelFromItsFile()
    {
        Call("LayerHome", "OnPlayClick");
        // Call runs the click handler directly, and the asserts before and after Host.Run show
        // that the build is spread over time rather than finished inside the click.
        Assert.True(Shown("block"));
        Host.Run(2);
        Assert.False(Shown("block"));
        Assert.False(Shown("LayerHome"));
        Assert.True(Shown("sceneCanvas"));
        Assert.Equal(new[] { "hook(Clone)", "hook(Clone)", "hook(Clone)", "terrain(Clone)", "wall(Clone)", "killer(Clone)", "killer(Clone)", "finish(Clone)" }, Elements());
        // The pause replay test expects the player back at this same start point after a restart.
        Assert.Equal(new Vector3(0, 300), Player.transform.localPosition);
        Assert.Equal(new Vector3(1700, 200), Find("finish(Clone)").transform.localPosition);
        Assert.Equal("0", Text("LayerPlay", "text_lastLv"));
        Assert.Equal("1", Text("LayerPlay", "text_curLv"));
        Assert.Equal(0, Child("LayerPlay", "img_bar_bar").GetComponent<Image>().fillAmount);
        Assert.True(Shown("guideNode"));

        // The terrain (200,-400) (900,-400) (900,-200) (640,-50) is drawn from its corner (200,-400).
        var texture = (Texture2D)Get<RawImage>("terrain(Clone)").texture;
        Assert.Equal(new Vector3(200, -400), Find("terrain(Clone)").transform.localPosition);
        // Pixel (600,100) maps to (800,-300) once offset by the corner, which lies between the
        // slanted left edge (near x=326 at that height) and the right edge at x=900, so it is
        // filled.
        Assert.Equal((Color32)new Color32(0xA0, 0x66, 0x17, 0xFF), (Color32)texture.GetPixel(600, 100));
        // Pixel (50,300) maps to (250,-100), left of the edge from (200,-400) to (640,-50), which
        // crosses y=-100 near x=577, so it stays transparent.
        Assert.Equal(0, texture.GetPixel(50, 300).a);

        Player.transform.localPosition = new Vector3(850, 300);
        Host.Run(0.1f);
        // The half-full bar matches the player's share of the way from its start at x=0 to the
        // finish at x=1700: 850 / 1700 = 0.5.
        Assert.Equal(0.5f, Child("LayerPlay", "img_bar_bar").GetComponent<Image>().fillAmount, 3);

        // A scene change destroys the level without its event, and leaves no listener of it behind.
        SceneManager.LoadScene("Play");
        // A handler whose Unity Object target compares equal to null belongs to a destroyed
        // object, so finding one means a listener outlived its level.
        Assert.DoesNotContain(Events.Values.OfType<System.Delegate>().SelectMany(d => d.GetInvocationList()), h => h.Target is Object o && o == null);
    }

    [Fact]
    public void TouchHooksTheNearestHookAndReleaseLetsGo()
    {
        // Send packs the object, the handler and an optional object-name argument into one string,
        // while Call passes real objects.
        Send("LayerHome OnPlayClick");
        Send("player onTouchDown");
        DistanceJoint2D joint = Get<DistanceJoint2D>("player");
        Assert.True(joint.enabled && Player.isOnLine);
        // From the start point (0,300) the nearest hook is the one at (300,600), and the rope is
        // placed on that same hook.
        Assert.Equal(new Vector3(300, 600), joint.connectedBody.transform.localPosition);
        Assert.Equal(new Vector3(300, 600), Find("rope").transform.localPosition);
        Assert.True(Get<Image>("rope").enabled);
        Send("player onTouchUp");
        Assert.False(joint.enabled || Player.isOnLine);
        Assert.False(Get<Image>("rope").enabled);
    }

    [Fact]
    public void KillerEndsTheTryAndThreeDeathsShowTheSkipButton()
    {
        Send("LayerHome OnPlayClick");
        for (int i = 1; i <= 3; i++)
        {
            // Each pass kills the player and checks several things: only the failure panel type0
            // is shown, a touch while dead does not hook, and replay revives it. failCount keeps
            // counting across replays.
            Send("player OnTriggerEnter2D killer(Clone)");
            Assert.False(Player.alive);
            Assert.Equal(i, Player.failCount);
            Assert.True(Shown("type0") && !Shown("type1") && !Shown("type2"));
            Assert.False(Shown("trail"));
            Send("player onTouchDown");
            Assert.False(Player.isOnLine);
            Assert.False(Shown("img_btn_skip"));
            Send("PanelResult onReplayClick");
            Assert.True(Player.alive && Shown("trail"));
            Assert.False(Shown("PanelResult"));
        }
        // The skip button appears only once the third death has been counted.
        Assert.True(Shown("img_btn_skip"));
        // Tip returns the tip text raised by the handler; with no ad to play, skipping only shows
        // this text.
        Assert.Equal("暂无广告", Tip("LayerPlay", "OnSkipClick"));
    }

    [Fact]
    public void FinishShowsTheResultAndNextBuildsTheFollowingLevel()
    {
        Send("LayerHome OnPlayClick");
        // A death and replay come first so that the reset of failCount on the next level is
        // checked.
        Send("player OnTriggerEnter2D killer(Clone)");
        Send("PanelResult onReplayClick");
        Call("player", "OnTriggerEnter2D", Get<Collider2D>("finish(Clone)"));
        Host.Run(0.5f);
        Assert.True(Player.success);
        // Half a second after the finish the camera has begun to zoom in, but the result panel is
        // not yet shown.
        Assert.True(Get<Camera>("camera").fieldOfView < 75);
        Assert.False(Shown("PanelResult"));
        Host.Run(1.5f);
        // By two seconds the success panel type1 is up, the level has advanced and the first task
        // entry is set.
        Assert.True(Shown("type1"));
        Assert.Equal(2, Data.curLv);
        Assert.Equal(1, Data.taskList[0]);

        Send("PanelResult onNextClick");
        Assert.Equal(0, Player.failCount);
        Assert.Equal("2", Text("LayerPlay", "text_curLv"));
        Assert.Contains("jumper(Clone)", Elements());
        Send("player OnTriggerEnter2D jumper(Clone)");
        // Touching the jumper sets the player's upward velocity to 1200.
        Assert.Equal(1200, Get<Rigidbody2D>("player").velocity.y);

        // The success effect plays again after it has been hidden.
        Call("LayerPlay", "hideSuccessEffect");
        Call("player", "OnTriggerEnter2D", Get<Collider2D>("finish(Clone)"));
        Host.Run(0.1f);
        Assert.True(Shown("successEffect"));
        // The particle system must be playing again, not merely shown.
        Assert.False(Get<ParticleSystem>("successEffect").isStopped);
    }

    [Fact]
    public void PauseFreezesThePlayUntilContinueAndReplayRestarts()
    {
        Send("LayerHome OnPlayClick");
        Send("LayerPlay OnPauseClick");
        Assert.True(Shown("PanelPause"));
        // Pausing stops time, and a touch while paused does not hook.
        Assert.Equal(0, Time.timeScale);
        Send("player onTouchDown");
        Assert.False(Player.isOnLine);
        Send("PanelPause onGoonClick");
        Assert.False(Shown("PanelPause"));
        Assert.Equal(1, Time.timeScale);
        Send("player onTouchDown");
        Assert.True(Player.isOnLine);

        // The player is moved first so that the replay visibly restores the start point.
        Player.transform.localPosition = new Vector3(500, 0);
        Send("LayerPlay OnPauseClick");
        Send("PanelPause onReplayClick");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Player.isOnLine);
        Assert.Equal(new Vector3(0, 300), Player.transform.localPosition);
    }

    [Fact]
    public void RewardLevelCoinsReachTheCoinTotal()
    {
        // Level 5 builds a reward level, whose effect shows for about two seconds and whose coin
        // counter starts at zero.
        Data.curLv = 5;
        Call("LayerHome", "OnPlayClick");
        Host.Run(1);
        Assert.True(Shown("rewardEffect"));
        Assert.True(Child("LayerPlay", "coinNode").gameObject.activeSelf);
        Assert.Equal("<b>0</b>", Text("LayerPlay", "coinNode/text_coin"));
        Host.Run(1.1f);
        Assert.False(Shown("rewardEffect"));

        // A touch spawns a gold object drawn at sorting order 10, and it is gone two seconds
        // later.
        Call("player", "onTouchDown");
        Host.Run(0.1f);
        Assert.Equal(10, Get<Renderer>("gold(Clone)").sortingOrder);
        Host.Run(2);
        Assert.False(Shown("gold(Clone)"));
        Send("player onTouchUp");
        Send("player onTouchDown");
        // By the next touch the collected coin has reached the counter.
        Assert.Equal("<b>1</b>", Text("LayerPlay", "coinNode/text_coin"));
        Send("player OnTriggerEnter2D finish(Clone)");
        Host.Run(1);
        Assert.False(Child("LayerPlay", "coinNode").gameObject.activeSelf);
        // The reward result panel type2 offers the collected coins or their double.
        Assert.Equal("1", Text("type2", "text_btn_coin"));
        Assert.Equal("2", Text("type2", "text_btn_double"));
        Assert.Equal("暂无广告", Tip("PanelResult", "onDoubleClick"));
        // Taking the coins adds them to Data.coin and moves on to level 6.
        Send("PanelResult onCoinClick");
        Host.Run(0.5f);
        Assert.Equal(1, Data.coin);
        Assert.Equal(6, Data.curLv);
        Assert.Equal("6", Text("LayerPlay", "text_curLv"));
        Assert.False(Shown("PanelResult"));
    }

    [Fact]
    public void HomeClearsTheLevelAndShowsTheHomeScreen()
    {
        Send("LayerHome OnPlayClick");
        Send("LayerPlay OnPauseClick");
        Send("PanelPause onHomeClick");
        // No hook object is left after going home.
        Assert.DoesNotContain(Engine.All(false), g => g.name == "hook(Clone)");
        Assert.False(Shown("LayerPlay") || Shown("sceneCanvas") || Shown("PanelPause"));
        Assert.True(Shown("LayerHome"));
        // Home restores normal time even though it was reached from the pause state.
        Assert.Equal(1, Time.timeScale);
    }

    [Theory]
    [InlineData(13)]
    [InlineData(101)]
    public void LevelsPastMaxLvWrapLikeThePicker(int curLv)
    {
        Data.curLv = curLv;
        Send("LayerHome OnPlayClick");
        // Levels past the fixed ones wrap into the range starting at 10 by lv = curLv % (maxLv -
        // 10) + 10. Each level's finish lies at 1600 + 100 * lv, which gives 1700 for level 1.
        int lv = curLv % (GlobalConst.maxLv - 10) + 10;
        Assert.Equal(1600 + lv * 100, Find("finish(Clone)").transform.localPosition.x);
    }

    [Fact]
    public void ContainsCountsTheLeftEdgeInAndTheRightEdgeOut()
    {
        var square = new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10), new Vector2(0, 10) };
        Assert.True(TerrainGraphicDrawing.Contains(square, new Vector2(5, 5)));
        Assert.False(TerrainGraphicDrawing.Contains(square, new Vector2(15, 5)));
        // A point on the left edge counts as inside and one on the right edge as outside, which
        // pins down the boundary rule.
        Assert.True(TerrainGraphicDrawing.Contains(square, new Vector2(0, 5)));
        Assert.False(TerrainGraphicDrawing.Contains(square, new Vector2(10, 5)));
    }

    [Theory]
    [InlineData(45, 5)]
    [InlineData(200, 20)]
    [InlineData(410, 21)]
    public void CoinFlightsSplitTheRewardAndAddUpToIt(int count, int flights)
    {
        Send("LayerHome OnPlayClick");
        var seen = new HashSet<GameObject>();
        // play is called directly, and 180 frames give every flight time to land. The set counts
        // each fly object once across frames; the flight count grows slower than the amount, so
        // 410 coins take 21 flights.
        Get<LayerPlay>("LayerPlay").play(1, count, Vector3.zero);
        for (int i = 0; i < 180; i++)
        {
            Engine.Frame(Host.frameTime);
            seen.UnionWith(Engine.All(false).Where(g => g.name == "fly(Clone)"));
        }
        Assert.Equal(flights, seen.Count);
        Assert.Equal(count, Data.coin);
    }
}
