using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameTool.EventSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    static Color Parse(string html)
    {
        Color color;
        Assert.True(ColorUtility.TryParseHtmlString(html, out color));
        return color;
    }

    [Fact]
    public void HomeShowsCoinsLevelAndTheStageColoursThatFollowPassedLevels()
    {
        Data.refreshCoin(120);
        Assert.Equal("<b>120</b>", Text("LayerHome", "coinNode/text_coin"));
        Transform bg = Child("LayerHome", "img_bg");
        Assert.Equal(Parse(Data.colorList[1]), bg.GetComponent<Image>().color);
        Assert.Equal(Parse(Data.colorList[0]), bg.GetComponent<ColorExt>().color);

        Data.curLv = 10;
        EventCenter.Broadcast(EventType.refreshLv);
        Assert.Equal(11, Data.curLv);
        Assert.Equal(Parse(Data.colorList[3]), bg.GetComponent<Image>().color);
        Assert.Equal(Parse(Data.colorList[2]), bg.GetComponent<ColorExt>().color);
    }

    [Fact]
    public void SettingsButtonFadesTheTogglesInAndOut()
    {
        Send("LayerHome OnSettingClick");
        Assert.Equal(1, Get<CanvasGroup>("btn_music").alpha);
        Assert.Equal(1, Get<CanvasGroup>("btn_shock").alpha);
        Assert.Equal(-90, Find("btn_setting").transform.localRotation.eulerAngles.z);
        Send("LayerHome OnSettingClick");
        Assert.Equal(0, Get<CanvasGroup>("btn_music").alpha);
        Assert.Equal(0, Find("btn_setting").transform.localRotation.eulerAngles.z);
    }

    [Fact]
    public void MusicAndShockFlagsToggleStopTheBgmAndSurviveAReload()
    {
        AudioSource bgm = Find("AudioSourceManager").GetComponentsInChildren<AudioSource>().Single(s => s.clip.name == "music/bgm");
        Assert.True(bgm.isPlaying);
        Send("LayerHome OnMusicClick");
        Send("LayerHome OnShockClick");
        Assert.False(bgm.isPlaying);
        Assert.True(Shown("btn_musicGray") && Shown("btn_shockGray"));
        Reload();
        Assert.Equal(1, Data._music);
        Assert.Equal(1, Data._shock);

        Send("LayerHome OnMusicClick");
        Assert.True(bgm.isPlaying);
        Assert.False(Shown("btn_musicGray"));
    }

    [Fact]
    public void LevelPickerWrapsAboveMaxLvFloorsAtOneAndPlaysTheChosenLevel()
    {
        Send("LayerHome openChoose");
        Assert.Equal("点我关闭选关", Text("LayerHome", "chooseNode/text_chooseState"));
        Send("LayerHome addTen");
        Send("LayerHome addOne");
        Assert.Equal("12", Text("LayerHome", "chooseNode/text_chooseLv"));
        Send("LayerHome addOne");
        Assert.Equal(13 % (GlobalConst.maxLv - 10) + 10, Data.chooseLv);
        Send("LayerHome reduceTen");
        Send("LayerHome reduceOne");
        Assert.Equal(1, Data.chooseLv);
        Send("LayerHome addOne");
        Send("LayerHome addOne");

        Send("LayerHome addTestnum");
        Assert.Equal("0.01", Text("LayerHome", "chooseNode/text_testNum"));

        Send("LayerHome OnPlayClick");
        Assert.Equal(3, Data.curLv);
        Assert.Equal("3", Text("LayerPlay", "text_curLv"));
    }

    [Fact]
    public void HowToPlayOpensTheGuideAndItsCloseHidesIt()
    {
        Send("LayerHome howtoPlayClick");
        Assert.True(Shown("PanelGuide"));
        Send("PanelGuide onClose");
        Assert.False(Shown("PanelGuide"));
    }

    [Fact]
    public void EventCenterCallsMatchingListenersUntilRemoved()
    {
        int calls = 0;
        string text = null;
        CallBack none = () => calls++;
        CallBack<int> one = n => calls += n;
        CallBack<string, Vector3> two = (s, v) => text = s + v.x;
        EventCenter.AddListener(EventType.hidePause, none);
        EventCenter.AddListener(EventType.showRewardCoin, one);
        EventCenter.AddListener(EventType.showTip, two);
        EventCenter.Broadcast(EventType.hidePause);
        EventCenter.Broadcast(EventType.showRewardCoin, 5);
        EventCenter.Broadcast(EventType.showTip, "tip", new Vector3(2, 0));
        Assert.Equal(6, calls);
        Assert.Equal("tip2", text);
        Assert.Equal("tip", Text("tip", "text_tip"));

        EventCenter.RemoveListener(EventType.hidePause, none);
        EventCenter.RemoveListener(EventType.showRewardCoin, one);
        EventCenter.Broadcast(EventType.hidePause);
        EventCenter.Broadcast(EventType.showRewardCoin, 5);
        EventCenter.Broadcast(EventType.onDoubleCB);
        Assert.Equal(6, calls);
        Assert.ThrowsAny<System.Exception>(() => EventCenter.AddListener<int>(EventType.showTip, n => { }));
    }

    static UIVertex Vertex(float x, float y, Color color)
    {
        return new UIVertex { position = new Vector3(x, y), color = color };
    }

    [Fact]
    public void ColorExtSplitsQuadsAtTheMiddleOrBlendsAlongTheDirection()
    {
        ColorExt ext = new GameObject("bg").AddComponent<ColorExt>();
        ext.color = Color.white;
        Color black = new Color(0, 0, 0);
        var vh = new VertexHelper();
        // leftTop, rightBottom, rightTop, leftBottom, as ModifyMesh reads a quad.
        vh.AddUIVertexStream(new List<UIVertex> { Vertex(0, 10, black), Vertex(10, 0, black), Vertex(10, 10, black), Vertex(0, 0, black) },
            new List<int> { 0, 1, 2, 2, 3, 0 });
        ext.ModifyMesh(vh);
        Assert.Equal(6, vh.currentVertCount);
        UIVertex mid = new UIVertex();
        vh.PopulateUIVertex(ref mid, 2);
        Assert.Equal(new Vector3(10, 5), mid.position);
        Assert.Equal((Color32)Color.white, mid.color);
        vh.PopulateUIVertex(ref mid, 5);
        Assert.Equal(new Vector3(0, 5), mid.position);
        var stream = new List<UIVertex>();
        vh.GetUIVertexStream(stream);
        Assert.Equal(12, stream.Count);

        typeof(ColorExt).GetField("isMid", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ext, false);
        vh.Clear();
        vh.AddUIVertexTriangleStream(new List<UIVertex> { Vertex(0, 0, black), Vertex(0, 10, Color.cyan), Vertex(10, 5, Color.cyan) });
        ext.ModifyMesh(vh);
        vh.GetUIVertexStream(stream);
        Assert.Equal(new byte[] { 0, 255, 128 }, stream.Select(v => v.color.r).ToArray());
    }
}
