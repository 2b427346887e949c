/*
 * Shows the seven-day sign-in panel, claims the current reward and animates coins flying to the
 * coin counter. Start finds the cells signinCell0 to signinCell6 and initializes each with its
 * index. It then shows either the claim buttons or the claimed marker, depending on whether a cell
 * is claimable. A normal claim flies the cell's reward; the double claim shows a rewarded video,
 * and when EventCenter delivers onSigninCB it flies twice the reward. play splits an amount into a
 * chain of fly objects spawned 0.05 s apart by Invoke on addFly, with the chain's parameters kept
 * in fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSignin : MonoBehaviour {

    private Text text_title;
    private GameObject img_btn_claim;
    private GameObject img_btn_claimdouble;
    private GameObject img_img_claimed;

    private Transform flyNode;
    private Transform tf_img_coin;
    private Text text_coin;

    private SigninCell[] cellList;
    /// <summary>
    /// Position of the next fly in the current chain; addFly resets it to 0 after the last one.
    /// </summary>
    private int flyIndex;
    private int maxFlyCount;
    private int type = 1;
    private int count;
    private Vector3 pos;
    /// <summary>
    /// Coin value carried by each fly; lastNum is the remainder added to the final fly, which
    /// counts as one extra in maxFlyCount.
    /// </summary>
    private int price;
    private int lastNum;
    void Awake()
    {
        text_title = transform.Find("img_bg/text_title").GetComponent<Text>();
        img_btn_claim = transform.Find("img_bg/img_btn_claim").gameObject;
        img_btn_claimdouble = transform.Find("img_bg/img_btn_claimdouble").gameObject;
        img_img_claimed = transform.Find("img_bg/img_img_claimed").gameObject;
        flyNode = transform.Find("coinNode");
        tf_img_coin = flyNode.Find("img_coin");
        text_coin = flyNode.Find("text_coin").GetComponent<Text>();
        registerEvent();
        // The result is unused here; onDoubleClick checks readiness again before showing the
        // video.
        SDK.IsReady_RewardedVideo("signin");
    }

    void registerEvent()
    {
        EventCenter.AddListener(EventType.refreshCoin, showCoin);
        EventCenter.AddListener(EventType.onSigninCB, onSigninCB);
    }

    void removeEvent()
    {
        EventCenter.RemoveListener(EventType.refreshCoin, showCoin);
        EventCenter.RemoveListener(EventType.onSigninCB, onSigninCB);
    }

    // Use this for initialization
    void Start () {

        cellList = new SigninCell[7];
        for (int i = 0; i < 7; i++)
        {
            cellList[i] = transform.Find("cellNode/signinCell" + i).GetComponent<SigninCell>();
        }
        initCell();

        refreshBtn();

        EventCenter.Broadcast(EventType.refreshCoin);
    }

    void showCoin()
    {
        text_coin.text = "<b>" + UserDataMgr.getInstance().coin + "</b>";
    }

    void initCell()
    {
        for (int i = 0; i < cellList.Length;i++)
        {
            cellList[i].init(i);
        }
    }
    
    void refreshBtn()
    {
        bool needClaim = false;
        for (int i = 0; i < cellList.Length; i++)
        {
            // Any claimable cell is enough to offer both claim buttons.
            if (cellList[i].claimState == 1)
                needClaim = true;
        }
        if (needClaim)
        {
            img_btn_claim.SetActive(true);
            img_img_claimed.SetActive(false);
            img_btn_claimdouble.SetActive(true);
        }
        else
        {
            img_btn_claim.SetActive(false);
            img_img_claimed.SetActive(true);
            img_btn_claimdouble.SetActive(false);
        }
    }

    public void onClaimClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        // Each SigninCell marks as claimable only the cell whose index equals signinDayCount, so
        // this loop claims at most one reward.
        for (int i = 0; i < cellList.Length; i++)
        {
            if(cellList[i].claimState == 1)
            {
                // onClaim moves the cell to claimed, so the refreshBtn call afterwards hides the
                // claim buttons.
                cellList[i].onClaim();
                play(1, cellList[i].reward, cellList[i].transform.localPosition);
                AudioSourceManager.getInstance().PlayAudio("claimcoin", 1, false);
            }
        }
        refreshBtn();
    }



    public void onDoubleClick()
    {
        SDK.UMEvent("reward_req");
        SDK.UMEvent("reward_sign_req");
        // The video is shown only when ready, and the doubled reward arrives later through
        // onSigninCB; otherwise a tip is broadcast.
        if (SDK.IsReady_RewardedVideo("signin"))
        {
            SDK.UMEvent("reward_sign_start");
            SDK.Show_RewardedVideo("signin");
            return;
        }
        EventCenter.Broadcast<string, Vector3>(EventType.showTip, "暂无广告", Vector3.zero);
    }

    void onSigninCB()
    {
        for (int i = 0; i < cellList.Length; i++)
        {
            if (cellList[i].claimState == 1)
            {
                cellList[i].onClaim();
                // Same claim as onClaimClick, but the flying amount is doubled.
                play(1, cellList[i].reward * 2, cellList[i].transform.localPosition);
                AudioSourceManager.getInstance().PlayAudio("claimcoin", 1, false);
            }

        }
        refreshBtn();
    }

    public void onDoubleCallBack()
    {
        // Claims without starting a coin flight.
        for (int i = 0; i < cellList.Length; i++)
        {
            if (cellList[i].claimState == 1)
            {
                cellList[i].onClaim();
                AudioSourceManager.getInstance().PlayAudio("claimcoin", 1, false);
            }

        }
        refreshBtn();
    }
    #region fly
    public void play(int type, int count, Vector3 pos)
    {
        this.type = type;
        this.count = count;
        this.pos = pos;
        switch (type)
        {
            case 1:
                // Up to 200 coins fly in units of 10: 65 gives six flies of 10 plus one carrying
                // the remaining 5, seven in all.
                if (count <= 200)
                {
                    price = 10;
                    lastNum = count % 10;
                    maxFlyCount = count / 10;
                }
                else
                {
                    // Above 200 the count is capped at 20 flies: 450 gives price 22 and remainder
                    // 10, so 21 flies.
                    price = count / 20;
                    lastNum = count % 20;
                    maxFlyCount = 20;
                }
                break;
            case 2:
                // Up to 20 flies of one unit each, with no remainder.
                if (count <= 20)
                {
                    price = 1;
                    lastNum = 0;
                    maxFlyCount = count;
                }
                else
                {
                    price = count / 20;
                    lastNum = count % 20;
                    maxFlyCount = 20;
                }
                break;
        }
        if (lastNum != 0)
        {
            maxFlyCount++;
        }
        addFly();
    }

    public void addFly()
    {
        // Each fly is a new prefab instance loaded from Resources, parented to flyNode and started
        // at the cell's local position.
        GameObject fly = Instantiate(Resources.Load("prefab/common/fly")) as GameObject;
        fly.transform.SetParent(flyNode);
        fly.transform.localPosition = pos;
        fly.transform.localScale = new Vector3(1, 1, 1);
        float offsetx = Random.Range(0f, 0.15f);
        switch (type)
        {
            case 1:
                // Only the last fly of a chain carries the remainder.
                if (flyIndex == maxFlyCount - 1 && lastNum != 0)
                {
                    fly.GetComponent<Fly>().flyToPos(type, price, tf_img_coin.position, offsetx, 0.2f, lastNum);
                }
                else
                {
                    fly.GetComponent<Fly>().flyToPos(type, price, tf_img_coin.position, offsetx, 0.2f, 0);
                }
                break;
            case 2:
                break;
        }
        // Schedules the next fly 0.05 s later until maxFlyCount flies exist, then resets the index
        // for the next chain. Because the parameters sit in fields, a play call during a running
        // chain changes the flies still to come.
        if (flyIndex < maxFlyCount - 1)
        {
            Invoke("addFly", 0.05f);
            flyIndex++;
        }
        else
        {
            flyIndex = 0;
        }
    }
    #endregion
    public void OnCloseClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        this.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Pairs with registerEvent in Awake.
        removeEvent();
    }
}
