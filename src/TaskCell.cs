/*
 * Shows one task: its text, reward, progress bar and whether it can be claimed. initData loads the
 * task by config id, caps the stored progress at the target, and sets claimState from the saved
 * claim slot and the progress. PanelTask reads claimState and calls onClaim, which saves the claim
 * and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskCell : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the normal cell background and index 1 the claimed one.
    /// </summary>
    public Sprite[] bg;
    //组件
    private Image img_bg;
    private Text text_title;
    private Text text_bar;
    private Text text_reward;
    private Image img_bar;
    private Image img_coin;
    private Image img_claimed;

    //数据
    [HideInInspector]
    public TaskData data;
    /// <summary>
    /// Progress shown, capped at data.num.
    /// </summary>
    private int num;


    [HideInInspector]
    public int claimState;//0 不可领取  1可领取  2已领取



    private void Awake()
    {


        //自身图片  标题  奖励  进度条  进度文本

        text_title = transform.Find("text_title").GetComponent<Text>();
        text_bar = transform.Find("text_bar").GetComponent<Text>();
        text_reward = transform.Find("text_rewardCount").GetComponent<Text>();
        img_bar = transform.Find("img_bar").GetComponent<Image>();
        img_coin = transform.Find("img_coin").GetComponent<Image>();

        img_claimed = transform.Find("img_claimed").GetComponent<Image>();
        img_bg = transform.Find("img_cellbg").GetComponent<Image>();
    }


    public void initData(int id)
    {
        print(id);
        data = ConfigDataMgr.getInstance().taskList[id];
        // Progress is read by task type and capped at the target: a stored 7 against a target of 5
        // shows 5/5.
        num = UserDataMgr.getInstance().taskList[data.taskType] > data.num ? data.num : UserDataMgr.getInstance().taskList[data.taskType];
        refreshShow();
    }

    private void refreshShow()
    {
        print(data.desc);
        text_title.text = "<b>" + data.desc + "</b>";
        text_reward.text = "<b>" + data.reward + "</b>";
        text_bar.text = "<b>" + num + "/" + data.num + "</b>";
        // Multiplying by 1.0f first keeps the division in floats, so 3 of 5 fills 0.6 instead of
        // 0.
        img_bar.fillAmount = (1.0f) * num / data.num;
        refreshClaimState();
    }




    private void refreshClaimState()
    {
        // Claims are saved in three slots by id % 3, so ids 3, 4 and 5 use the same slots as 0, 1
        // and 2.
        if (UserDataMgr.getInstance().taskClaimList[data.id%3] == 2)
        {
            claimState = 2;
            //隐藏领取标志
            text_reward.gameObject.SetActive(false);
            img_coin.gameObject.SetActive(false);
            img_claimed.gameObject.SetActive(true);
            img_bg.sprite = bg[1];
        }
        else
        {
            // States 1 and 0 look the same here; only claimState tells PanelTask which cells can
            // be claimed.
            if (num >= data.num)
            {
                claimState = 1;
                //显示领取标志
                text_reward.gameObject.SetActive(true);
                img_coin.gameObject.SetActive(true);
                img_claimed.gameObject.SetActive(false);
                img_bg.sprite = bg[0];
            }
            else
            {
                claimState = 0;
                //隐藏领取标志
                text_reward.gameObject.SetActive(true);
                img_coin.gameObject.SetActive(true);
                img_claimed.gameObject.SetActive(false);
                img_bg.sprite = bg[0];
            }
        }
    }



    #region 领取
    public void onClaim()
    {
        // Only a ready cell can be claimed, so a second call does nothing.
        if (claimState == 1) {
            claimState = 2;
            UserDataMgr.getInstance().setTaskClaimData(data.id%3, 2);
            refreshShow();
        }
    }

    private void addCoin()
    {
        UserDataMgr.getInstance().refreshCoin(data.reward);
    }
    #endregion


}
