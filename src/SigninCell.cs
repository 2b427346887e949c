/*
 * Represents one day of the seven-day sign-in, with a fixed reward and a claim state derived from
 * stored sign-in progress. init takes the day index, sets the title and reward, and derives the
 * state; onClaim advances the state and records the day in UserDataMgr.
 */
using UnityEngine;
using UnityEngine.UI;

public class SigninCell : MonoBehaviour {

    /// <summary>
    /// Reward per day index 0 to 6; init indexes it directly.
    /// </summary>
    private int[] rewardList = {50,60,70,80,90,90,100};
    private Text text_title;
    private Text text_reward;
    private Image img_mask;
    private Image img_mask1;

    private int id;
    [HideInInspector]
    public int reward;
    public int claimState;
    // 0未开启 1可领取 2已领取
    // Use this for initialization
    void Awake () {
        text_title = transform.Find("text_title").GetComponent<Text>();
        text_reward = transform.Find("text_reward").GetComponent<Text>();
        img_mask = transform.Find("img_mask").GetComponent<Image>();
        img_mask1 = transform.Find("img_mask1").GetComponent<Image>();
    }

    public void init(int id)
    {
        //0 1 2 3 4 5 6
        this.id = id;
        text_title.text = GlobalString.signinCellTitleList[id];
        text_reward.text = "<b>X" + rewardList[id] + "</b>";
        this.reward = rewardList[id];
        refreshClaimState();
    }

    void refreshClaimState()
    {
        // Whole days since the last sign-in. Integer division truncates, so any gap shorter than a
        // day, including a negative one, gives 0.
        int nowDays = (GlobalConst.GetCurDayTime() - UserDataMgr.getInstance().lastSigninTime) / 60 / 60 / 24;
        // With signinDayCount 3, days 0 to 2 are claimed with masks shown, day 3 is claimable when
        // nowDays is at least 0, and days 4 to 6 stay locked.
        if (id < UserDataMgr.getInstance().signinDayCount)
        {
            claimState = 2;
            img_mask.gameObject.SetActive(true);
            img_mask1.gameObject.SetActive(true);
        }
        else if (id == UserDataMgr.getInstance().signinDayCount && nowDays >= 0)
        {
            claimState = 1;
            img_mask.gameObject.SetActive(false);
            img_mask1.gameObject.SetActive(false);
        }
        else
        {
            claimState = 0;
            img_mask.gameObject.SetActive(false);
            img_mask1.gameObject.SetActive(false);
        }      
    }
    public void onClaim()
    {
        // Only a claimable cell changes, so repeated calls record the day once.
        if(claimState == 1)
        {
            claimState = 2;
            img_mask.gameObject.SetActive(true);
            img_mask1.gameObject.SetActive(true);
            UserDataMgr.getInstance().setSigninDayCount(this.id);
        }
     
    }

    public void addCoin(int type)
    {
        // type is a multiplier; e.g. 2 doubles the day's reward.
        UserDataMgr.getInstance().refreshCoin(rewardList[id] * type);
    }

    public void OnClaimClick()
    {
        
    }

}
