using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's data, saved in PlayerPrefs as one JSON string and loaded on first use.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class UserDataMgr
{
    private static UserDataMgr instance;
    private const string saveKey = "userData";
    // One point of power comes back every 300 s.
    private const int powerSecond = 5 * 60;
    private const int daySecond = 24 * 60 * 60;

    [JsonProperty] public int curLv = 1;
    [JsonProperty] public int coin;
    [JsonProperty] public int curPower = GlobalConst.maxPower;
    //体力回满的时间
    [JsonProperty] public int powerFullTime;
    [JsonProperty] private int music;
    [JsonProperty] private int shock;
    [JsonProperty] private string skin;
    //按皮肤序号：1 已拥有
    [JsonProperty] public int[] ownList1;
    //按任务类型记录的进度
    [JsonProperty] public int[] taskList = new int[3];
    //按格子记录的领取状态：2 已领取
    [JsonProperty] public int[] taskClaimList = new int[3];
    [JsonProperty] public int taskTimeType;
    [JsonProperty] public int taskTargetTime;
    [JsonProperty] public int lastSigninTime;
    [JsonProperty] public int signinDayCount;

    //选关测试
    public bool openChooseLv;
    public int chooseLv = 1;
    public float testNum1;

    //每十关一对背景色：上 下
    public string[] colorList = {
        "#8FD3FE", "#2A7FD4",
        "#FFD59E", "#E0703A",
        "#C9F29B", "#3E9A4B",
        "#F7B5D0", "#B0417A",
        "#B5E8E0", "#2F8F8A",
        "#D8C8F5", "#6546A8",
        "#FFF0A8", "#C9A227",
        "#C7D6E8", "#4A5F7A",
        "#F5C6B8", "#A3503A",
        "#A8E0F0", "#1F5C8C",
    };

    public UserDataMgr()
    {
        SkinData[] skinList = ConfigDataMgr.getInstance().skinList;
        ownList1 = new int[skinList.Length];
        ownList1[0] = 1;
        skin = skinList[0].name;
        EventCenter.AddListener<int>(EventType.refreshPower, refreshPower);
        EventCenter.AddListener<int>(EventType.refreshPowerTargetTime, refreshPowerTargetTime);
        EventCenter.AddListener(EventType.refreshLv, refreshLv);
    }

    public static UserDataMgr getInstance()
    {
        if (instance == null)
        {
            string json = PlayerPrefs.GetString(saveKey, "");
            instance = json == "" ? new UserDataMgr() : JsonConvert.DeserializeObject<UserDataMgr>(json,
                new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            // Time away refills: the power is what the clock says is still missing.
            instance.curPower = GlobalConst.maxPower - (int)Mathf.Ceil(instance.getTargetSecond() / (float)powerSecond);
            if (GlobalConst.GetCurTime() >= instance.taskTargetTime)
            {
                instance.getTaskTargetTime();
            }
        }
        return instance;
    }

    public int _music
    {
        get { return music; }
        set { music = value; save(); }
    }

    public int _shock
    {
        get { return shock; }
        set { shock = value; save(); }
    }

    public string skinName
    {
        get { return skin; }
        set { skin = value; save(); }
    }

    public Sprite[] iconDanceList
    {
        get { return getSkinDanceList(skinName); }
    }

    public void save()
    {
        PlayerPrefs.SetString(saveKey, JsonConvert.SerializeObject(this));
        PlayerPrefs.Save();
    }

    public void refreshCoin(int count)
    {
        coin += count;
        save();
        EventCenter.Broadcast(EventType.refreshCoin);
    }

    private void refreshPower(int powerCount)
    {
        curPower = powerCount;
        save();
    }

    /// <summary>
    /// Moves the time at which power is full by count points, from now if that time is past.
    /// </summary>
    private void refreshPowerTargetTime(int count)
    {
        powerFullTime = Mathf.Max(powerFullTime, GlobalConst.GetCurTime()) + count * powerSecond;
        save();
    }

    /// <summary>
    /// Seconds until power is full, 0 once that time is past.
    /// </summary>
    public int getTargetSecond()
    {
        return Mathf.Max(powerFullTime - GlobalConst.GetCurTime(), 0);
    }

    private void refreshLv()
    {
        curLv++;
        save();
        int level = (curLv - 1) % 100 / 10;
        EventCenter.Broadcast<string, string>(EventType.refreshBgColor, colorList[level * 2], colorList[level * 2 + 1]);
    }

    public void setTaskData(int type)
    {
        taskList[type]++;
        save();
    }

    public void setTaskClaimData(int index, int state)
    {
        taskClaimList[index] = state;
        save();
    }

    /// <summary>
    /// Moves to the time block of now, with fresh progress and claims. The day is cut into as many
    /// blocks as the config has sets of three tasks.
    /// </summary>
    public int getTaskTargetTime()
    {
        int blockCount = ConfigDataMgr.getInstance().taskList.Length / 3;
        int blockSecond = daySecond / blockCount;
        int dayTime = GlobalConst.GetCurDayTime();
        taskTimeType = Mathf.Min((GlobalConst.GetCurTime() - dayTime) / blockSecond, blockCount - 1);
        taskTargetTime = dayTime + (taskTimeType + 1) * blockSecond;
        taskList = new int[3];
        taskClaimList = new int[3];
        save();
        return taskTargetTime;
    }

    /// <summary>
    /// Records the day claimed; the next day's cell opens at the start of tomorrow.
    /// </summary>
    public void setSigninDayCount(int id)
    {
        signinDayCount = id + 1;
        lastSigninTime = GlobalConst.GetCurDayTime() + daySecond;
        save();
    }

    public void refreshOwnList1(int id)
    {
        ownList1[id] = 1;
        save();
    }

    public Sprite[] getSkinDanceList(string name)
    {
        Sprite[] list = new Sprite[4];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = Resources.Load("skin/" + name + "/" + i, typeof(Sprite)) as Sprite;
        }
        return list;
    }

    /// <summary>
    /// Plays the frames on the image at fps, in place of any animation it had.
    /// </summary>
    public void addSpriteAnim(Image image, Sprite[] frames, int fps, bool loop, bool unscaled, bool playNow)
    {
        SpriteAnim anim = image.GetComponent<SpriteAnim>();
        if (anim == null)
        {
            anim = image.gameObject.AddComponent<SpriteAnim>();
        }
        anim.frames = frames;
        anim.fps = fps;
        anim.loop = loop;
        anim.unscaled = unscaled;
        anim.time = 0;
        anim.enabled = playNow;
        image.overrideSprite = frames[0];
    }

    private class SpriteAnim : MonoBehaviour
    {
        public Sprite[] frames;
        public int fps;
        public bool loop;
        public bool unscaled;
        public float time;

        void Update()
        {
            time += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            int index = (int)(time * fps);
            GetComponent<Image>().overrideSprite = frames[loop ? index % frames.Length : Mathf.Min(index, frames.Length - 1)];
        }
    }
}
