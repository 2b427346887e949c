/*
 * Covers the power points spent to start a level: each play costs one point from a full 30, and
 * Data keeps a countdown to the next refill. Coins can buy the missing points, and a stored full
 * time is turned back into points on load. Tests set up state through EventCenter broadcasts or
 * Data, then save and Reload to check what a fresh start reads.
 */
using UnityEngine;
using Xunit;

public class PowerTests : GameTest
{
    [Fact]
    public void PlaySpendsAPointAndStartsTheRefillCountdown()
    {
        Assert.Equal("30", Text("LayerHome", "powerNode/text_power"));
        Assert.False(Shown("img_btn_add"));
        Send("LayerHome OnPlayClick");
        Assert.Equal(29, Data.curPower);
        // The countdown starts near 300 seconds; the range allows for time passing between the
        // click and the read.
        Assert.InRange(Data.getTargetSecond(), 297, 300);
        Send("LayerPlay OnPauseClick");
        Send("PanelPause onHomeClick");
        Send("LayerHome OnAddPowerClick");
        Assert.Equal("29", Text("LayerHome", "powerNode/text_power"));
        Assert.Matches(@"^0\d:\d\d$", Text("LayerHome", "powerNode/text_time"));
        Assert.Equal("29/30", Text("PanelPower", "img_bg/text_count"));
    }

    [Fact]
    public void PlayWithNoPowerOpensThePowerPanelInstead()
    {
        // Empty power with a pending refill makes play unaffordable.
        EventCenter.Broadcast(EventType.refreshPower, 0);
        EventCenter.Broadcast(EventType.refreshPowerTargetTime, 30);
        Send("LayerHome OnPlayClick");
        Assert.True(Shown("PanelPower"));
        Assert.False(Shown("LayerPlay"));
        Assert.True(Shown("LayerHome"));
        Assert.Equal(0, Data.curPower);
    }

    [Fact]
    public void CoinsBuyTheMissingPowerOnlyWhenTheyCoverIt()
    {
        EventCenter.Broadcast(EventType.refreshPower, 25);
        EventCenter.Broadcast(EventType.refreshPowerTargetTime, 5);
        Data.refreshCoin(40);
        Send("LayerHome OnAddPowerClick");
        // Five missing points cost 50 coins, 10 per point, so 40 coins fall short: the button is
        // grayed and the click changes nothing.
        Assert.Equal("<b>50</b>", Text("PanelPower", "img_bg/text_coin"));
        Assert.True(Shown("img_img_gray"));
        Send("PanelPower onCoinAddClick");
        Assert.Equal(40, Data.coin);
        Assert.Equal(25, Data.curPower);

        // 60 coins cover the 50, leaving 10, filling power and clearing the countdown.
        Data.refreshCoin(20);
        Send("PanelPower onCoinAddClick");
        Assert.Equal(10, Data.coin);
        Assert.Equal(30, Data.curPower);
        Assert.Equal(0, Data.getTargetSecond());
        Assert.Equal("30/30", Text("PanelPower", "img_bg/text_count"));
        Assert.Equal("30", Text("LayerHome", "powerNode/text_power"));
    }

    [Fact]
    public void AdButtonWithNoAdShowsTheTipAndCloseHidesThePanel()
    {
        Send("LayerHome OnAddPowerClick");
        Assert.Equal("暂无广告", Tip("PanelPower", "onAdAddClick"));
        Send("PanelPower onCloseClick");
        Assert.False(Shown("PanelPower"));
        Host.Run(0.5f);
        Assert.False(Shown("tip"));
    }

    [Fact]
    public void PowerOnLoadIsWhatTheClockSaysIsStillMissing()
    {
        Data.powerFullTime = GlobalConst.GetCurTime() + 650;
        Data.save();
        Reload();
        // 650 seconds to full leaves three points missing, which fits 300 seconds per point
        // rounded up: 30 - 3 = 27.
        Assert.Equal(27, Data.curPower);
        Assert.InRange(Data.getTargetSecond(), 649, 650);

        // A full time already in the past loads as full power.
        Data.powerFullTime = GlobalConst.GetCurTime() - 10;
        Data.save();
        Reload();
        Assert.Equal(30, Data.curPower);
        Assert.Equal(0, Data.getTargetSecond());
    }

    [Fact]
    public void TheLastPointComesBackWhenTheWaitEndsWhileTheGameRuns()
    {
        Data.powerFullTime = GlobalConst.GetCurTime() + 3;
        Data.save();
        Reload();
        Host.Boot();
        Send("LayerHome OnAddPowerClick");
        Assert.Equal("29/30", Text("PanelPower", "img_bg/text_count"));
        while (Data.getTargetSecond() > 0) System.Threading.Thread.Sleep(100);
        Host.Run(1.5f);
        Assert.Equal("30", Text("LayerHome", "powerNode/text_power"));
        Assert.False(Shown("img_btn_add"));
        Assert.Equal("30/30", Text("PanelPower", "img_bg/text_count"));
        // The restored point is also saved into userData.
        Assert.Contains("\"curPower\":30", PlayerPrefs.GetString("userData"));
    }
}
