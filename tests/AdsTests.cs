using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    static void Result(string json) { Send("AdsMgr HandleRewardResult " + json); }

    [Fact]
    public void SuccessfulResultsCountAVideoAndPayByName()
    {
        Data.curLv = 5;
        Send("LayerHome OnPlayClick");
        Send("player onTouchDown");
        Send("player OnTriggerEnter2D finish(Clone)");
        Send("wait 1");
        Result("{\"successful\":true,\"name\":\"double\"}");
        Send("wait 1");
        Assert.Equal(2, Data.coin);
        Assert.Equal(6, Data.curLv);
        Assert.False(Shown("PanelResult"));
        Assert.Equal(1, Data.taskList[2]);

        EventCenter.Broadcast(EventType.onPause, 0);
        Result("{\"successful\":true,\"name\":\"skipGame\"}");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(7, Data.curLv);
        Assert.Equal("7", Text("LayerPlay", "text_curLv"));

        Send("LayerPlay OnPauseClick");
        Result("{\"successful\":true,\"name\":\"skipPause\"}");
        Assert.False(Shown("PanelPause"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(8, Data.curLv);

        Send("LayerPlay OnPauseClick");
        Send("PanelPause onHomeClick");
        EventCenter.Broadcast(EventType.refreshPower, 15);
        EventCenter.Broadcast(EventType.refreshPowerTargetTime, 14);
        Send("LayerHome OnAddPowerClick");
        Result("{\"successful\":true,\"name\":\"addPower\"}");
        Assert.Equal(25, Data.curPower);
        Result("{\"successful\":true,\"name\":\"addPower\"}");
        Assert.Equal(30, Data.curPower);
        Assert.Equal(0, Data.getTargetSecond());
        Send("PanelPower onCloseClick");

        Send("LayerHome OnSigninClick");
        Result("{\"successful\":true,\"name\":\"signin\"}");
        Send("wait 1");
        Assert.Equal(2 + 100, Data.coin);
        Assert.Equal(2, Get<SigninCell>("signinCell0").claimState);
        Assert.Equal(6, Data.taskList[2]);
    }

    [Fact]
    public void UnsuccessfulOrUnmarkedResultsChangeNothing()
    {
        Send("LayerHome OnSigninClick");
        Result("{\"successful\":false,\"name\":\"signin\"}");
        Result("{\"name\":\"signin\"}");
        Assert.Equal(0, Data.coin);
        Assert.Equal(0, Data.taskList[2]);
        Assert.Equal(1, Get<SigninCell>("signinCell0").claimState);
    }
}
