/*
 * Shows the three tasks of the current time block, the claim button, a countdown to the next
 * block, and coins that fly from claimed tasks to the coin icon. Update calls refreshTimelb once a
 * second; when the target time passes, it asks UserDataMgr for a new one and reloads the cells.
 * OnClaimClick claims every ready cell and starts one fly burst per cell through play. play sets
 * the shared fields type, count, pos, price, lastNum and maxFlyCount, which addFly then reads as
 * it spawns one icon at a time, and bursts asked for while one is spawning wait in flyQueue.
 * Closing hides the panel and destroys it only once no icons are spawning or alive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelTask : MonoBehaviour
{
    public static string prefabPath = "prefab/ui/PanelTask";



    private GameObject img_btn_claim;
    private GameObject img_img_claimed;
    private GameObject img_img_claimgray;

    private Text text_time;

    private GameObject taskCell1;
    private GameObject taskCell2;
    private GameObject taskCell3;

    private TaskCell[] cellList;


    private Transform flyNode;
    private Transform tf_img_coin;    //金币图标
    private Text text_coin;
    /// <summary>
    /// Seconds until the countdown is redrawn; starting at 0 makes the first Update redraw at once.
    /// </summary>
    private float timer;


    /// <summary>
    /// Index of the next icon in the burst being spawned; 0 means no burst is in progress, which
    /// destroyWhenLanded relies on.
    /// </summary>
    private int flyIndex;
    /// <summary>
    /// Number of icons in the current burst, one more than count / price when there is a remainder.
    /// </summary>
    private int maxFlyCount;
    private int count; //加的金币总数
    private Vector3 pos;
    private int price;//每个金币/邮票价值
    private int type = 1;//1金币  2勾
    private int lastNum; //最后一个sprite数量
    private Queue<Tuple<int, int, Vector3>> flyQueue = new Queue<Tuple<int, int, Vector3>>(); //等待中的飞行

    private void Awake()
    {
        img_btn_claim = transform.Find("img_bg/img_btn_claim").gameObject;
        img_img_claimed = transform.Find("img_bg/img_img_claimed").gameObject;
        img_img_claimgray = transform.Find("img_bg/img_img_claimgray").gameObject;
        taskCell1 = transform.Find("cellNode/taskCell1").gameObject;
        taskCell2 = transform.Find("cellNode/taskCell2").gameObject;
        taskCell3 = transform.Find("cellNode/taskCell3").gameObject;
        text_time= transform.Find("img_bg/text_time").GetComponent<Text>();

        // refreshTask and refreshBtn index the first three entries, so cellNode needs at least
        // three active TaskCell children.
        cellList = transform.Find("cellNode").GetComponentsInChildren<TaskCell>();
        flyNode = transform.Find("coinNode");
        tf_img_coin = flyNode.Find("img_coin");
        text_coin = flyNode.Find("text_coin").GetComponent <Text>();

        registerEvent();
    }

    // Start is called before the first frame update
    void Start()
    {
        refreshTask();
        refreshBtn();
        EventCenter.Broadcast(EventType.refreshCoin);
    }

   private void registerEvent()
    {
        EventCenter.AddListener(EventType.refreshCoin, showCoin);
    }

    private void removeEvent()
    {
        EventCenter.RemoveListener(EventType.refreshCoin, showCoin);
    }



    private void showCoin()
    {
        if (text_coin!=null) {
            text_coin.text = "<b>" + UserDataMgr.getInstance().coin + "</b>";
        }
        
    }

    public void refreshTask()
    {
        for (int i=0;i<3;i++) {
            // Each time block uses three consecutive config entries: taskTimeType 2 gives ids 6, 7
            // and 8.
            cellList[i].initData(i+(UserDataMgr.getInstance().taskTimeType*3));
        }
    }

    public void OnCloseClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        // Coins still on their way pay when they land, so the hidden panel waits for them.
        gameObject.SetActive(false);
        destroyWhenLanded();
    }

    private void destroyWhenLanded()
    {
        // Fly children are counted with inactive ones included; while any exist or a burst is
        // still spawning, the check runs again every 0.1 s.
        if (flyIndex == 0 && flyNode.GetComponentsInChildren<Fly>(true).Length == 0)
        {
            Destroy(gameObject);
        }
        else
        {
            Invoke("destroyWhenLanded", 0.1f);
        }
    }

    public void OnClaimClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        for (int i=0;i<3;i++) {
            if (cellList[i].claimState==1) {
                cellList[i].onClaim();
                AudioSourceManager.getInstance().PlayAudio("claimcoin", 1, false);
                // Every claimable cell sends its own fly animation from its position, one after
                // another.
                play(1, cellList[i].data.reward, cellList[i].transform.localPosition);
            }
        }
        // Run after the claims so the button switches to gray or claimed.
        refreshBtn();
    }

    private void refreshBtn()
    {
        bool canClaim = false;
        bool isAllClaim = true;
        for (int i=0;i<3;i++) {
            if (cellList[i].claimState==1) {
                canClaim = true;
            }

            if (cellList[i].claimState!=2) {
                isAllClaim = false;
            }
        }

        // Claimed takes priority; otherwise the button is live when at least one cell is
        // claimable, and gray when none is.
        if (isAllClaim) {
            img_btn_claim.SetActive(false);
            img_img_claimgray.SetActive(false);
            img_img_claimed.SetActive(true);

        } else {
           
            if (canClaim) {
                img_btn_claim.SetActive(true);
                img_img_claimgray.SetActive(false);
                img_img_claimed.SetActive(false);
            } else {
                img_btn_claim.SetActive(false);
                img_img_claimgray.SetActive(true);
                img_img_claimed.SetActive(false);
            }
        }

    }


    private void Update()
    {
        timer -= Time.deltaTime;

        if (timer<=0) {
            timer = 1;
            refreshTimelb();
        }
    }

    private void refreshTimelb()
    {
        var curTime = GlobalConst.GetCurTime();

        // When the deadline passes, getTaskTargetTime is called to set a new target before the
        // remaining time is worked out, and the cells show the new block's tasks.
        if (curTime>= UserDataMgr.getInstance().taskTargetTime) {
            UserDataMgr.getInstance().getTaskTargetTime();
            refreshTask();
            refreshBtn();
        }

        var remainingTime = UserDataMgr.getInstance().taskTargetTime- curTime;

         // With 3725 seconds left this gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05
         // once values below 10 are padded with a zero.
         var hour =  (int)Mathf.Floor(remainingTime / 3600);

         var minutes = (int)Mathf.Floor((remainingTime % 3600) / 60);

        var seconds = (int)Mathf.Floor(remainingTime % 3600 % 60);

        hour =hour < 0 ? 0 : hour;

        minutes = minutes < 0 ? 0 : minutes;

        string hourValue = hour >= 10 ? "" + hour: "0"+hour;
        string minutesValue = minutes >= 10 ? "" + minutes : "0"+minutes;
        string secondsValue = seconds >= 10 ? "" + seconds : "0"+seconds;
        string str = "距离刷新: "+ hourValue +":"+ minutesValue+":"+ secondsValue;

        //设置倒计时的文本
        text_time.text = str;
    }


    public void play(int type, int count, Vector3 pos)
    {
        // While a burst is still spawning, this one waits its turn, so the two keep their own
        // values.
        if (flyIndex > 0)
        {
            flyQueue.Enqueue(Tuple.Create(type, count, pos));
            return;
        }
        this.type = type;
        this.count = count;
        this.pos = pos;
        // Splits count into icons. For coins up to 200 each icon is worth 10, so 125 gives 12
        // icons plus a 13th carrying the 5 left over. Above 200 there are 20 icons worth count /
        // 20 each, so 510 gives 20 icons of 25 plus one carrying 10.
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
            // For type 2 up to 20, each icon is worth 1 and there is no remainder; an unknown type
            // keeps the values from the previous burst.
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
            default:
                break;
        }
        // A coin count below 10 gives maxFlyCount 0 and a remainder, so one icon carries it all; a
        // count of 0 still spawns one icon, since addFly creates one before checking the count.
        if (lastNum != 0)
        {
            maxFlyCount++;
        }
        addFly();
    }


    public void addFly()
    {
        GameObject fly = Instantiate(Resources.Load("prefab/common/fly")) as GameObject;
        fly.transform.SetParent(flyNode);
        fly.transform.localPosition = pos;
        fly.transform.localScale = new Vector3(1, 1, 1);

        // Random horizontal offset between 0 and 0.15 for each icon.
        var offsetx = UnityEngine.Random.Range(0f, 0.15f);

        // Only type 1 calls flyToPos; icons of other types are created under flyNode without it.
        switch (type)
        {
            case 1:
                // The last icon of a burst with a remainder passes lastNum as well as price; every
                // other icon passes 0.
                if (flyIndex == maxFlyCount - 1 && lastNum != 0)
                {
                    fly.GetComponent<Fly>().flyToPos(type, price, tf_img_coin.position, offsetx, 0.2f, lastNum);
                }
                else
                {
                    fly.GetComponent<Fly>().flyToPos(type, price, tf_img_coin.position, offsetx, 0.2f, 0);
                }
                break;
            default:
                break;
        }

        // Spawns one icon every 0.05 s through Invoke until maxFlyCount is reached, then resets
        // flyIndex and starts the next waiting play.
        if (flyIndex < maxFlyCount - 1)
        {
            Invoke("addFly", 0.05f);
            flyIndex++;
        }
        else
        {
            flyIndex = 0;
            if (flyQueue.Count > 0)
            {
                var next = flyQueue.Dequeue();
                // flyIndex is already 0 here, so the queued burst starts at once instead of being
                // queued again.
                play(next.Item1, next.Item2, next.Item3);
            }
            return;
        }
    }




    private void OnDestroy()
    {
        removeEvent();
    }
}
