/*
 * Drives the home screen: coin, power and level labels, the power regeneration countdown, the
 * level-choice buttons, the settings fan-out animation, and buttons that broadcast events to open
 * other panels or start a game. Listeners for coin, power and background color are added in Awake
 * and removed in OnDestroy, so the labels keep updating while the object is disabled. Once a
 * second, Update reads the remaining regeneration time from UserDataMgr and broadcasts
 * refreshPower. That event comes back into refreshPower here, which animates the power label.
 * Level, flag and resource values live in the UserDataMgr singleton; this class reads them, flips
 * flags and redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class LayerHome : MonoBehaviour {
    public Image testImage;
    public Text tex_coin;
    public Text tex_power;
    public Text tex_time;
    public Text text_curLv;
    public Transform img_power;
    public GameObject img_btn_add;
    public Transform btn_setting;
    public GameObject btn_shock;
    public GameObject btn_music;
    public GameObject btn_shockGray;
    public GameObject btn_musicGray;
    /// <summary>
    /// Seconds left until the next once-per-second refresh in Update; starting at 0 makes the first
    /// frame refresh at once.
    /// </summary>
    float timer = 0;
    /// <summary>
    /// Power units missing from the maximum as of the last refreshPower call; Update compares it
    /// with the count implied by the remaining time to detect regeneration.
    /// </summary>
    int nullPowerCount = 0;

    /// <summary>
    /// Built once in initSettingAnim and kept alive so it can be replayed in both directions.
    /// </summary>
    Sequence settingSeq1;
    Sequence settingSeq2;
    Tween powerTween;

    public Text text_chooseLv;
    public Text text_chooseState;
    public GameObject[] btn;
    public Text text_testNum;
    // Use this for initialization
    void Awake () {
        // Listeners are added before Start sends the first refreshCoin broadcast, so showCoin
        // receives it.
        registerEvent();
        AudioSourceManager.getInstance().PlayAudio("bgm", 1, false);
        // Level choice starts closed each time this screen wakes, whatever was set before.
        UserDataMgr.getInstance().openChooseLv = false;
        showChooseState();
	}

    void showChooseLv()
    {
        text_chooseLv.text = "" + UserDataMgr.getInstance().chooseLv;
    }

    private void showChooseState()
    {
        if(UserDataMgr.getInstance().openChooseLv)
        {
            text_chooseState.text = "点我关闭选关";
            for (int i = 0; i < btn.Length; i++)
            {
                btn[i].GetComponent<Image>().color = Color.cyan;
            }
        }else
        {
            text_chooseState.text = "选关未开启";
            for (int i = 0; i < btn.Length; i++)
            {
                btn[i].GetComponent<Image>().color = Color.gray;
            }
        }
        showChooseLv();
    }

    public void openChoose()
    {
        if(UserDataMgr.getInstance().openChooseLv)
        {
            UserDataMgr.getInstance().openChooseLv = false;
        }else
        {
            UserDataMgr.getInstance().openChooseLv = true;
        }
        showChooseState();
    }
    public void addOne()
    {
        // Steps forward by one, wrapping past maxLv into a range that starts at 10 rather than at
        // 1; e.g. with maxLv 100, level 100 gives 101 % 90 + 10 = 21. Any change also opens level
        // choice.
        UserDataMgr.getInstance().chooseLv = (UserDataMgr.getInstance().chooseLv + 1) > GlobalConst.maxLv ? ((UserDataMgr.getInstance().chooseLv + 1) % (GlobalConst.maxLv - 10) + 10) : (UserDataMgr.getInstance().chooseLv + 1);
        UserDataMgr.getInstance().openChooseLv = true;
        showChooseState();
    }
    public void addTen()
    {
        // Same wrap as addOne with a step of ten; with maxLv 100, level 95 gives 105 % 90 + 10 =
        // 25.
        UserDataMgr.getInstance().chooseLv = (UserDataMgr.getInstance().chooseLv + 10) > GlobalConst.maxLv ? ((UserDataMgr.getInstance().chooseLv + 10) % (GlobalConst.maxLv - 10) + 10) : (UserDataMgr.getInstance().chooseLv + 10);
        UserDataMgr.getInstance().openChooseLv = true;
        showChooseState();
    }
    public void reduceOne()
    {
        // Clamps at 1, so level 1 stays 1 and never reaches 0 or below.
        UserDataMgr.getInstance().chooseLv = (UserDataMgr.getInstance().chooseLv - 1) > 0 ? (UserDataMgr.getInstance().chooseLv - 1) : 1;
        UserDataMgr.getInstance().openChooseLv = true;
        showChooseState();
    }
    public void reduceTen()
    {
        // Drops by ten but never below 1, so level 7 becomes 1 rather than wrapping.
        UserDataMgr.getInstance().chooseLv = (UserDataMgr.getInstance().chooseLv - 10) > 0 ? (UserDataMgr.getInstance().chooseLv - 10) : 1;
        UserDataMgr.getInstance().openChooseLv = true;
        showChooseState();
    }

    void Start () {
        initSettingAnim();
        initSetting();
        initPowerAnim();
        // Fills the coin label through the listener added in Awake.
        EventCenter.Broadcast(EventType.refreshCoin);
    }

    private void OnEnable()
    {
        // Maps the current level to a color pair that changes every ten levels and repeats every
        // hundred: levels 1-10 give 0, 11-20 give 1, 95 gives 9, and 101 gives 0 again. colorList
        // holds top and bottom colors at even and odd indices, up to index 19.
        int level = (UserDataMgr.getInstance().curLv - 1) % 100 / 10 ;
        refreshCurLv();
        refreshBg(UserDataMgr.getInstance().colorList[level * 2], UserDataMgr.getInstance().colorList[level * 2 + 1]);
        showChooseState();

    }

    void registerEvent()
    {
        EventCenter.AddListener(EventType.refreshCoin, showCoin);
        EventCenter.AddListener<int>(EventType.refreshPower, refreshPower);
        EventCenter.AddListener<string, string>(EventType.refreshBgColor, refreshBg);
    }

    void removeEvent()
    {
        EventCenter.RemoveListener(EventType.refreshCoin, showCoin);
        EventCenter.RemoveListener<int>(EventType.refreshPower, refreshPower);
        EventCenter.RemoveListener<string, string>(EventType.refreshBgColor, refreshBg);
    }

    void refreshCurLv()
    {
        text_curLv.text = "<b>第" + UserDataMgr.getInstance().curLv + "关</b>";
    }

    void initSettingAnim()
    {
        settingSeq1 = DOTween.Sequence();
        // Over 0.3 s the settings button turns to -90 degrees while the music and shock buttons
        // fade in one after the other, starting at 0.1 s and 0.2 s.
        settingSeq1.Append(btn_setting.DOLocalRotate(new Vector3(0, 0, -90), 0.3f));
        settingSeq1.Insert(0.1f, btn_music.GetComponent<CanvasGroup>().DOFade(1, 0.1f));
        settingSeq1.Insert(0.2f, btn_shock.GetComponent<CanvasGroup>().DOFade(1, 0.1f));
        settingSeq1.Pause();
        // With auto-kill off, the sequence stays reusable for PlayForward and PlayBackwards in
        // OnSettingClick.
        settingSeq1.SetAutoKill(false);

    }

    void initPowerAnim()
    {
        // Scales the power label to 1.5 over 0.2 s and back with Yoyo, 0.4 s in all; showPower
        // swaps the text at the peak.
        powerTween = tex_power.transform.DOScale(new Vector3(1.5f, 1.5f), 0.2f).SetLoops(2, LoopType.Yoyo);
        powerTween.Pause();
        powerTween.SetAutoKill(false);
    }

    void initSetting()
    {
        // A setting value of 1 shows its gray overlay; the click handlers keep the same mapping.
        btn_musicGray.SetActive(UserDataMgr.getInstance()._music == 1);
        btn_shockGray.SetActive(UserDataMgr.getInstance()._shock == 1);
    }

    void refreshBg(string topColor, string bottomColor)
    {
        Color colorTop;
        ColorUtility.TryParseHtmlString(topColor, out colorTop);
        Color colorBottom;
        ColorUtility.TryParseHtmlString(bottomColor, out colorBottom);
        // The parsed bottom color goes to the background Image and the top color to its ColorExt
        // component; the child is looked up by name on each call.
        transform.Find("img_bg").GetComponent<Image>().color = colorBottom;
        transform.Find("img_bg").GetComponent<ColorExt>().color = colorTop;
    }

    private void Update()
    {
       timer -= Time.deltaTime;
       if(timer <= 0)
        {
            // Resetting to 1 limits the work below to once per second.
            timer = 1;
            float needSecond = UserDataMgr.getInstance().getTargetSecond();
            if (needSecond > 0)
            {
                float cycleSecond = needSecond % (5 * 60);
                // Shows the time left in the current five-minute cycle; e.g. 430 s remaining gives
                // cycleSecond 130, shown as 02:10, and 305 s gives 5, shown as 00:05.
                tex_time.text = "0" + Mathf.Floor(cycleSecond / 60) + ":" + ((cycleSecond % 60) >= 10 ? "" + (cycleSecond % 60) : "0" + (cycleSecond % 60));
                
                // Ceil(needSecond / 300) is how many power units are still missing, and a value
                // below nullPowerCount means one has regenerated. For example, 430 s left implies
                // 2 missing, so a stored 3 triggers a broadcast of maxPower - 2.
                if(nullPowerCount > Mathf.Ceil(needSecond / (5 * 60)))
                {
                    int curPower = GlobalConst.maxPower - (int)Mathf.Ceil(needSecond / (5 * 60));
                    EventCenter.Broadcast<int>(EventType.refreshPower, curPower);
                }
            }else
            {
                // No time remains, so power counts as full; the broadcast is sent only when power
                // was last known to be short.
                tex_time.text = "";
                if (nullPowerCount > 0)
                {
                    EventCenter.Broadcast<int>(EventType.refreshPower, GlobalConst.maxPower);
                }
            }
            
        }
   
    }

    void refreshPower(int powerCount)
    {
        // The add button appears only while power is below maximum.
        if(powerCount >= GlobalConst.maxPower)
        {
            img_btn_add.SetActive(false);
        }else
        {
            img_btn_add.SetActive(true);
        }
        // Animates only when the shown number differs; showPower replaces the text 0.2 s later
        // using UserDataMgr.curPower, not powerCount.
        if ("" + powerCount != tex_power.text)
        {
            powerTween.PlayForward();
            Invoke("showPower", 0.2f);
        }
        // Recorded for the comparison in Update.
        nullPowerCount = GlobalConst.maxPower - powerCount;
    }

    void showPower()
    {
        tex_power.text = "" + UserDataMgr.getInstance().curPower;
    }


    void showCoin()
    {
        tex_coin.text = "<b>" + UserDataMgr.getInstance().coin + "</b>";
    }

    public void OnAddPowerClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        EventCenter.Broadcast(EventType.showPower);
    }

    
    public void OnSettingClick()
    {
        print("点击设置");
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        // Clicks during the animation are ignored. Otherwise the music button's alpha tells
        // whether the buttons are shown, which decides between folding them back and fanning them
        // out.
        if (!settingSeq1.IsPlaying())
        {
            if (btn_music.GetComponent<CanvasGroup>().alpha > 0)
            {
                settingSeq1.PlayBackwards();
            }else
            {
                settingSeq1.PlayForward();
            }
            
        }
    }

    public void OnMusicClick()
    {
        print(UserDataMgr.getInstance()._music);
        // Toggles between 0 and 1 and mirrors the value in the gray overlay; the click sound plays
        // only when switching back to 0.
        if (UserDataMgr.getInstance()._music == 0)
        {
            UserDataMgr.getInstance()._music = 1;
            btn_musicGray.gameObject.SetActive(true);
        }else
        {
            AudioSourceManager.getInstance().PlayAudio("click", 1, false);
            UserDataMgr.getInstance()._music = 0;
            btn_musicGray.gameObject.SetActive(false);
        }
        // The first argument tells listeners which setting changed: 0 for music here, 1 for shock
        // in OnShockClick.
        EventCenter.Broadcast<int, int>(EventType.refreshSetting, 0, UserDataMgr.getInstance()._music);
    }

    public void howtoPlayClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        EventCenter.Broadcast(EventType.showGuide);
    }

    public void OnShockClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        if (UserDataMgr.getInstance()._shock == 0)
        {
            UserDataMgr.getInstance()._shock = 1;
            btn_shockGray.gameObject.SetActive(true);

        }else
        {
            UserDataMgr.getInstance()._shock = 0;
            btn_shockGray.gameObject.SetActive(false);

        }
        EventCenter.Broadcast<int, int>(EventType.refreshSetting, 1, UserDataMgr.getInstance()._shock);
    }

    public void OnTaskClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        // Sends an analytics event, a pattern the sign-in and skin handlers repeat.
        SDK.UMEvent("mission_enter");
        EventCenter.Broadcast(EventType.showTask);
    }

    public void OnSigninClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        SDK.UMEvent("sign_enter");
        EventCenter.Broadcast(EventType.showSignin);
    }

    public void OnSkinClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        SDK.UMEvent("skin_enter");
        EventCenter.Broadcast(EventType.showSkin);
    }

    public void OnPlayClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        // The coroutine is started by name, so the method must stay named toPlay.
        StartCoroutine("toPlay");
    }

    public void addTestnum()
    {
        // Test value stepped in 0.01 increments with no bounds.
        UserDataMgr.getInstance().testNum1 += 0.01f;
        showTestNum();
    }

    public void reduceTestNum()
    {
        UserDataMgr.getInstance().testNum1 -= 0.01f;
        showTestNum();
    }

    void showTestNum()
    {
        text_testNum.text = "" + UserDataMgr.getInstance().testNum1;
    }


    IEnumerator toPlay()
    {
        // Blocks input, waits one frame (WaitForSeconds(0) resumes on the next frame), then
        // unblocks and asks listeners to enter the game.
        EventCenter.Broadcast<int>(EventType.block, 1);
        yield return new WaitForSeconds(0);
        Debug.Log("点击开始:" + GlobalConst.GetCurTime());
        EventCenter.Broadcast<int>(EventType.block, 0);
        EventCenter.Broadcast(EventType.toGame);
        
    }

    void OnDestroy()
    {
        // Removes the listeners added in Awake so a destroyed object is not called back.
        removeEvent();
    }
    
}
