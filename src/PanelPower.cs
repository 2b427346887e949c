/*
 * Runs a stamina panel showing the current count out of GlobalConst.maxPower, a coin price of 10
 * per missing point, and a countdown to the next point. It also offers refills paid with coins or
 * a rewarded video. Awake caches the child widgets and subscribes to events, and Update polls
 * UserDataMgr about once a second. The coin, ad and correction paths all broadcast refreshPower,
 * which this panel also hears, so each ends in refreshPower and then showPower.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class PanelPower : MonoBehaviour
{
    private Text text_coin;
    private Text text_time;
    private Text text_count;
    private Image img_icon;
    private GameObject img_btn_coin;
    private GameObject img_img_gray;

    private int needCoin;
    private float timer;
    private int nullPowerCount;
    private Tween powerTween;


    void Awake()
    {
        text_coin = transform.Find("img_bg/text_coin").GetComponent<Text>();
        text_time = transform.Find("img_bg/text_time").GetComponent<Text>();
        text_count = transform.Find("img_bg/text_count").GetComponent<Text>();
        img_icon = transform.Find("img_bg/img_img_icon").GetComponent<Image>();
        img_btn_coin = transform.Find("img_bg/img_btn_coin").gameObject;
        img_img_gray = transform.Find("img_bg/img_img_gray").gameObject;

        EventCenter.AddListener<int>(EventType.refreshPower, refreshPower);
        EventCenter.AddListener(EventType.onAddPowerCB, onAddPowerCB);
        SDK.IsReady_RewardedVideo("addPower");
    }


    void Start()
    {
        // Each missing point costs 10 coins, so three missing points give a price of 30.
        needCoin = (GlobalConst.maxPower - UserDataMgr.getInstance().curPower) * 10;
        text_count.text = UserDataMgr.getInstance().curPower + "/" + GlobalConst.maxPower;
        text_coin.text = "<b>" + needCoin + "</b>";
        initPowerAnim();
    }

    private void initPowerAnim()
    {
        powerTween = img_icon.transform.DOScale(new Vector3(1.2f, 1.2f), 0.2f).SetLoops(2, LoopType.Yoyo);
        powerTween.Pause();
        // Auto-kill is off so the paused tween stays alive and refreshPower can reuse it on every
        // change.
        powerTween.SetAutoKill(false);
    }

    private void refreshBtn()
    {
        if (UserDataMgr.getInstance().coin >= needCoin)
        {
            img_btn_coin.SetActive(true);
            img_img_gray.SetActive(false);
        }
        else
        {
            img_btn_coin.SetActive(false);
            img_img_gray.SetActive(true);
        }
    }


    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            // The timer starts at 0, so the first frame runs this block. It is then reset to run
            // about once per second.
            timer = 1;

            float targetSecond = UserDataMgr.getInstance().getTargetSecond();
            refreshBtn();
            if (targetSecond > 0)
            {
                // A point regains every 300 seconds, so the remainder is the time left on the
                // current point. For example, 425 gives 125, which shows as "02:05". The leading
                // "0" is enough because the remainder is always under 300.
                float yu = targetSecond % 300;
                text_time.text = "0" + Mathf.Floor(yu / 60) + ":" + (yu % 60 >= 10 ? (yu % 60).ToString() : "0" + yu % 60);

                //处理体力异常不补充的情况
                if (nullPowerCount > Mathf.Ceil(targetSecond / 300))
                {
                    // With 425 seconds left, ceil gives 2 points still to regain, so the price
                    // becomes 20 and the count is set to maxPower minus 2.
                    needCoin = (int)(Mathf.Ceil(targetSecond / 300) * 10);
                    int curPowerCount = GlobalConst.maxPower - (int)Mathf.Ceil(targetSecond / 300);
                    EventCenter.Broadcast<int>(EventType.refreshPower, curPowerCount);
                }
            }
            else
            {
                text_time.text = "";
                // Once the countdown has ended, any missing points are filled by a full refresh.
                if (nullPowerCount > 0)
                {
                    EventCenter.Broadcast<int>(EventType.refreshPower, GlobalConst.maxPower);
                }
            }
        }
    }

    private void refreshPower(int powerCount)
    {
        // As on the home screen: the icon pulses and the new count shows at the peak, 0.2 s later.
        powerTween.PlayForward();
        Invoke("showPower", 0.2f);
        // This remembers how many points were missing, for the correction check in Update.
        nullPowerCount = GlobalConst.maxPower - powerCount;
    }

    private void showPower()
    {
        // The count is read from UserDataMgr, not from the broadcast value.
        needCoin = (GlobalConst.maxPower - UserDataMgr.getInstance().curPower) * 10;
        text_count.text = UserDataMgr.getInstance().curPower + "/" + GlobalConst.maxPower;
        text_coin.text = "<b>" + needCoin + "</b>";
    }

    public void onCoinAddClick()
    {
        if (UserDataMgr.getInstance().coin >= needCoin)
        {
            UserDataMgr.getInstance().refreshCoin(-needCoin);
            EventCenter.Broadcast(EventType.refreshPower, GlobalConst.maxPower);
            // This sends minus the number of points just bought (needCoin / 10) along with the
            // full refill.
            EventCenter.Broadcast(EventType.refreshPowerTargetTime, -(needCoin / 10));
        }
    }
	
	public void onAdAddClick()
    {
		if(SDK.IsReady_RewardedVideo("addPower")){
			//广告相关
			SDK.Show_RewardedVideo("addPower");
		}else{
			EventCenter.Broadcast<string,Vector3>(EventType.showTip,"暂无广告",Vector3.zero);
		}
    }

    private void onAddPowerCB()
    {
        // The ad reward adds 10 points, capped at maxPower.
        EventCenter.Broadcast(EventType.refreshPower, UserDataMgr.getInstance().curPower + 10 > GlobalConst.maxPower ? GlobalConst.maxPower : UserDataMgr.getInstance().curPower + 10);
        EventCenter.Broadcast(EventType.refreshPowerTargetTime, -10);
    }

    public void onCloseClick()
    {
        // Hiding the panel stops Update, but the event listeners stay registered until OnDestroy.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // These removals match the Awake subscriptions, so later broadcasts no longer reach this
        // destroyed panel.
        EventCenter.RemoveListener<int>(EventType.refreshPower, refreshPower);
        EventCenter.RemoveListener(EventType.onAddPowerCB, onAddPowerCB);

    }
}
