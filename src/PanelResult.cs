/*
 * Drives the end-of-level result panel. It caches three child layouts (failure, plain finish, coin
 * reward), shows one of them depending on whether the game calls initNormal or initReward, and
 * reports the outcome through SDK. In the reward layout the player either takes the coins or
 * watches a rewarded video for double. Both paths launch a burst of flying coin prefabs, block
 * input, and after 1.3 seconds broadcast onNext and hide the panel. Awake must run before either
 * init method, because it finds the transforms those methods toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelResult : MonoBehaviour
{
    Transform type0;
    Transform type1;
    Transform type2;

    Text text_btn_coin;
    Text text_btn_double;
    GameObject img_anim;

    Transform btn_coin;
    Transform btn_double;


    Transform flyNode;
    Transform tf_img_coin;
    Text text_coin;

    //当前关卡奖励
    int coinCount;

    
    /// <summary>
    /// Fly mode, set by play; addFly calls Fly.flyToPos only in mode 1.
    /// </summary>
    int type = 1;
    /// <summary>
    /// Index of the item being spawned in the current burst; it returns to 0 after the last one.
    /// </summary>
    int flyIndex = 0;
    int maxFlyCount;
    int count;
    Vector3 pos;
    /// <summary>
    /// Coins per flying item, with lastNum as the remainder passed to the final item.
    /// </summary>
    int price = 0;
    int lastNum = 0;


    void Awake()
    {
        type0 = transform.Find("type0");
        type1 = transform.Find("type1");
        type2 = transform.Find("type2");

        text_btn_coin = type2.Find("text_btn_coin").GetComponent<Text>();
        text_btn_double = type2.Find("text_btn_double").GetComponent<Text>();
        img_anim = type2.Find("img_btn_double/img_anim").gameObject;
        // Bobs the double-button marker 8 units down and back endlessly, since a loop count of -1
        // means infinite yoyo.
        img_anim.transform.DOLocalMoveY(-8, 0.4f).SetLoops(-1,LoopType.Yoyo);

        flyNode = type2.transform.Find("coinNode");
        tf_img_coin = flyNode.Find("img_coin");
        text_coin = flyNode.Find("text_coin").GetComponent<Text>();

        btn_coin = type2.Find("img_btn_coin/img_coin").transform;
        btn_double = type2.Find("img_btn_double/img_coin").transform;

        initAnim();
        registerEvent();

        SDK.IsReady_RewardedVideo("double");
        // Sent after registerEvent so that showCoin fills text_coin right away.
        EventCenter.Broadcast(EventType.refreshCoin);
    }

    void initAnim()
    {
        List<Image> imgs = new List<Image>();
        imgs.Add(type0.Find("img_skin_anim").GetComponent<Image>());
        imgs.Add(type1.Find("img_skin_anim").GetComponent<Image>());
        imgs.Add(type2.Find("img_skin_anim").GetComponent<Image>());

        for (int i = 0;i< imgs.Count;i++)
        {
            // Each of the three layouts plays the same looping sprite sequence on its
            // img_skin_anim image.
            UserDataMgr.getInstance().addSpriteAnim(imgs[i], UserDataMgr.getInstance().iconDanceList, 10, true, true, true);
        }
    }

    void registerEvent()
    {
        EventCenter.AddListener(EventType.refreshCoin, showCoin);
        EventCenter.AddListener(EventType.onDoubleCB, onDoubleCB);
    }

    void removeEvent()
    {
        EventCenter.RemoveListener(EventType.refreshCoin, showCoin);
        EventCenter.RemoveListener(EventType.onDoubleCB, onDoubleCB);
    }

    void showCoin()
    {
        text_coin.text = "<b>" + UserDataMgr.getInstance().coin + "</b>";
    }



    /// <summary>
    /// The type parameter shadows the field, so the fly mode is untouched. 0 shows the failure
    /// layout, 1 the finish layout with task progress, and any other value hides all three layouts.
    /// </summary>
    public void initNormal(int type)
    {
        EventCenter.Broadcast<bool>(EventType.hideTrail, false);
        EventCenter.Broadcast<bool>(EventType.showGuideTip, false);
       
        if (type == 0)
        {
            type0.gameObject.SetActive(true);
            type1.gameObject.SetActive(false);
            type2.gameObject.SetActive(false);

            SDK.UMFailLevel(UserDataMgr.getInstance().curLv);
        }
        else if (type == 1)
        {
            SDK.UMFinishLevel(UserDataMgr.getInstance().curLv);

            UserDataMgr.getInstance().setTaskData(0);
            EventCenter.Broadcast(EventType.refreshLv);

            type0.gameObject.SetActive(false);
            type1.gameObject.SetActive(true);
            type2.gameObject.SetActive(false);
        }
        else
        {
            type0.gameObject.SetActive(false);
            type1.gameObject.SetActive(false);
            type2.gameObject.SetActive(false);

            SDK.UMFinishLevel(UserDataMgr.getInstance().curLv);
        }

        EventCenter.Broadcast<bool>(EventType.hideSkip, false);

        // Level 5 triggers one extra SDK call on completion, for both init methods.
        if (UserDataMgr.getInstance().curLv == 5)
        {
            SDK.CrossLevel5();
        }
    }


    /// <summary>
    /// Stores the reward for onCoinClick and onDoubleCB to use later; the double button's label
    /// shows twice the amount.
    /// </summary>
    public void initReward(int coinCount)
    {
        EventCenter.Broadcast<bool>(EventType.showGuideTip, false);
        EventCenter.Broadcast<bool>(EventType.hideTrail, false);

        SDK.UMFinishLevel(UserDataMgr.getInstance().curLv);

        UserDataMgr.getInstance().setTaskData(0);
        EventCenter.Broadcast(EventType.refreshLv);

        type0.gameObject.SetActive(false);
        type1.gameObject.SetActive(false);
        type2.gameObject.SetActive(true);

        this.coinCount = coinCount;
        text_btn_coin.text = coinCount+"";
        text_btn_double.text = (coinCount * 2)+"";

        EventCenter.Broadcast<bool>(EventType.hideSkip, false);

        if (UserDataMgr.getInstance().curLv == 5)
        {
            SDK.CrossLevel5();
        }
    }



    //回到主页
    public void onHomeClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1);
        EventCenter.Broadcast(EventType.toHome);
        onClose();
    }

    //重新开始
    public void onReplayClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1);
        EventCenter.Broadcast(EventType.onReplay);
        onClose();

        // Reverses the hideSkip(false) sent by the init methods, since play is resuming.
        EventCenter.Broadcast<bool>(EventType.hideSkip, true);
    }

    //进入下一关
    public void onNextClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1);
        EventCenter.Broadcast(EventType.onNext);
        onClose();
    }

   


    void hideBlock()
    {
        EventCenter.Broadcast<int>(EventType.block, 0);
    }

    /// <summary>
    /// The 1.3 s delay covers the fly burst, which takes at most 20 × 0.05 = 1 s to spawn.
    /// </summary>
    public void onCoinClick()
    {
        print("普通领取");
        AudioSourceManager.getInstance().PlayAudio("click", 1);
        play(1,coinCount,btn_coin.transform.localPosition);
        EventCenter.Broadcast<int>(EventType.block, 1);
        Invoke("hideBlock", 1.3f);
        Invoke("onNext", 1.3f);
    }

    /// <summary>
    /// No coins are paid here; the doubled payout arrives through the onDoubleCB event. Without a
    /// ready video only a tip is shown.
    /// </summary>
    public void onDoubleClick()
    {
        print("双倍领取");
        SDK.UMEvent("reward_req");
        SDK.UMEvent("reward_coin_req");

        if (SDK.IsReady_RewardedVideo("double"))
        {
            //观看视频后回调双倍领取
            SDK.UMEvent("reward_coin_start");
            SDK.Show_RewardedVideo("double");
        }
        else
        {
            EventCenter.Broadcast<string, Vector3>(EventType.showTip, "暂无广告", Vector3.zero);
            return;
        }         
    }

    /// <summary>
    /// Runs when the rewarded-video flow broadcasts onDoubleCB, and repeats onCoinClick's sequence
    /// with twice the coins from the double button.
    /// </summary>
    void onDoubleCB()
    {
        EventCenter.Broadcast<int>(EventType.block, 1);
        play(1, coinCount * 2, btn_double.transform.localPosition);
        Invoke("hideBlock", 1.3f);
        Invoke("onNext", 1.3f);
    }


    public void play(int type,int count,Vector3 pos)
    {
        this.type = type;
        this.count = count;
        this.pos = pos;
               
        print("增加资源"+count);
        // For example, 155 coins gives price 10, lastNum 5 and 15 items, raised to 16 below. 510
        // coins gives price 25, lastNum 10 and 20 items, raised to 21. For 0 coins maxFlyCount is
        // 0, but addFly still spawns one item.
        switch (type)
        {
            case 1:
                if (count <= 200)
                {
                    price = 10;
                    lastNum = count % 10;
                    maxFlyCount = count / 10;
                }
                else
                {
                    price = count / 20;
                    lastNum = count % 20;
                    maxFlyCount = 20;
                }
                break;
            case 2:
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

    /// <summary>
    /// Spawns one item at pos on each call and re-invokes itself every 0.05 s until maxFlyCount
    /// items exist. Only the final item carries lastNum.
    /// </summary>
    public void addFly()
    {
        GameObject flyItem = Instantiate(Resources.Load("prefab/common/fly")) as GameObject;
        flyItem.transform.SetParent(flyNode);
        flyItem.transform.localPosition = pos;
        flyItem.transform.localScale = new Vector3(1, 1, 1);

        // Random horizontal spread handed to Fly, so coins don't overlap exactly.
        float offsetx = Random.Range(0f, 0.15f);

        switch (type)
        {
            case 1:
                if(flyIndex == maxFlyCount-1 && lastNum != 0)
                {
                    flyItem.GetComponent<Fly>().flyToPos(type,price, tf_img_coin.position, offsetx, 0.2f,lastNum);
                }
                else
                {
                    flyItem.GetComponent<Fly>().flyToPos(type, price, tf_img_coin.position, offsetx, 0.2f, 0);
                }
                break;
            case 2:
                break;
        }              

        // The test uses flyIndex before the increment, so items get indices 0 to maxFlyCount-1.
        // Resetting the index lets the next burst start cleanly.
        if (flyIndex < maxFlyCount -1)
        {
            Invoke("addFly", 0.05f);                                             
            flyIndex++;
        }
        else
        {
            flyIndex = 0;
        }
    }


    /// <summary>
    /// Clears the input block too, so it does not depend on hideBlock running first.
    /// </summary>
    void onNext()
    {
        EventCenter.Broadcast<int>(EventType.block, 0);
        EventCenter.Broadcast(EventType.onNext);
        onClose();
    }

    /// <summary>
    /// Only deactivates the panel, so it can be reused; listeners stay registered while hidden.
    /// </summary>
    void onClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The only place where the listeners added in Awake are removed.
    /// </summary>
    void OnDestroy()
    {
        removeEvent();
    }
}
