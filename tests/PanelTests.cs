using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : GameTest
{
    static int ClaimState(string cell) { return Get<SigninCell>(cell).claimState; }

    [Fact]
    public void SigninClaimsTodayOnceAndLeavesTheNextDayShut()
    {
        Send("LayerHome OnSigninClick");
        Assert.Equal("第1天", Text("signinCell0", "text_title"));
        Assert.Equal(1, ClaimState("signinCell0"));
        Send("PanelSignin onClaimClick");
        Assert.Equal(50, Data.coin);
        Assert.Equal(2, ClaimState("signinCell0"));
        Assert.Equal(0, ClaimState("signinCell1"));
        Assert.True(Shown("img_img_claimed"));
        Assert.False(Shown("img_btn_claim"));
        Send("PanelSignin onClaimClick");
        Assert.Equal(50, Data.coin);
        Assert.Equal("暂无广告", Tip("PanelSignin", "onDoubleClick"));
    }

    [Fact]
    public void SigninDayOpensOnceTheNextDayHasCome()
    {
        Data.setSigninDayCount(0);
        Data.lastSigninTime -= 24 * 60 * 60;
        Send("LayerHome OnSigninClick");
        Assert.Equal(2, ClaimState("signinCell0"));
        Assert.Equal(1, ClaimState("signinCell1"));
        Assert.Equal(0, ClaimState("signinCell2"));
    }

    [Fact]
    public void SkinShopPreviewsBuysWithEnoughCoinsAndWearsOwnedSkins()
    {
        Send("LayerHome OnSkinClick");
        skinCell[] cells = Find("view1").GetComponentsInChildren<skinCell>();
        Assert.Equal(4, cells.Length);
        Assert.True(cells[0].text_selected.gameObject.activeSelf);
        Send("skinCell(Clone)#1 onClick");
        Assert.True(Shown("img_btn_gray") && !Shown("img_btn_buy"));
        Assert.StartsWith("skin/skin2/", Child("PanelSkin", "topNode/img_icon_anim").GetComponent<Image>().overrideSprite.name);
        Send("PanelSkin onBuyClick");
        Assert.Equal("skin1", Data.skinName);

        Data.refreshCoin(300);
        Send("skinCell(Clone)#1 onClick");
        Assert.True(Shown("img_btn_buy") && !Shown("img_btn_gray"));
        Send("PanelSkin onBuyClick");
        Assert.Equal(100, Data.coin);
        Assert.Equal(1, Data.ownList1[1]);
        Assert.Equal("skin2", Data.skinName);
        Assert.Equal(1, Data.taskList[1]);
        Assert.True(cells[1].text_selected.gameObject.activeSelf);
        Assert.True(cells[0].text_select.gameObject.activeSelf);
        Assert.False(Shown("img_btn_buy"));

        Send("skinCell(Clone)#0 onClick");
        Assert.Equal("skin1", Data.skinName);
        Assert.True(cells[0].text_selected.gameObject.activeSelf);
    }

    [Fact]
    public void TaskPanelCapsProgressPaysEachClaimOnceAndRefreshesWhenTheBlockEnds()
    {
        Data.taskList[0] = 9;
        Data.taskList[1] = 1;
        Send("LayerHome OnTaskClick");
        TaskCell cell = Get<TaskCell>("taskCell1");
        Assert.Equal(0, cell.data.taskType);
        Assert.Equal("<b>" + cell.data.num + "/" + cell.data.num + "</b>", Text("taskCell1", "text_bar"));
        Assert.Equal(1, cell.claimState);
        Assert.Equal(1, Get<TaskCell>("taskCell2").claimState);
        Assert.Equal(0, Get<TaskCell>("taskCell3").claimState);
        Assert.Matches(@"^距离刷新: \d\d:\d\d:\d\d$", Text("PanelTask(Clone)", "img_bg/text_time"));

        int reward = cell.data.reward + Get<TaskCell>("taskCell2").data.reward;
        Call("PanelTask(Clone)", "OnClaimClick");
        Assert.Equal(2, cell.claimState);
        Assert.Equal(2, Data.taskClaimList[0]);
        Assert.True(Shown("img_img_claimgray"));
        // Closed before the coins land: both bursts, each with its own values, still pay.
        Call("PanelTask(Clone)", "OnCloseClick");
        Host.Run(3);
        Assert.Equal(reward, Data.coin);
        Assert.DoesNotContain(Engine.All(false), g => g.name == "PanelTask(Clone)");

        Send("LayerHome OnTaskClick");
        Assert.Equal(2, Get<TaskCell>("taskCell1").claimState);
        Data.taskTargetTime = GlobalConst.GetCurTime() - 1;
        Host.Run(1.1f);
        Assert.True(Data.taskTargetTime > GlobalConst.GetCurTime());
        Assert.Equal(new int[3], Data.taskList);
        Assert.Equal(new int[3], Data.taskClaimList);
        // The open panel shows the new block's tasks.
        Assert.Equal(0, Get<TaskCell>("taskCell1").claimState);
        Send("PanelTask(Clone) OnCloseClick");
        Assert.False(Shown("PanelTask(Clone)"));
    }
}
