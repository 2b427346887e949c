/*
 * Acts as the Play scene's hub. It registers its handlers with EventCenter in Awake and removes
 * them in OnDestroy. The flow runs from toGame, which spends power and shows layerPlay, to onNext
 * and then initLevel. initLevel clears the previous level, reads the level's JSON, creates hooks,
 * terrain, walls, killers, jumpers and the finish under eleNode, and resets the player and the
 * HUD. eleList, spawnPos and rewardCoin are shared with PlayerController. PlayerController picks
 * its hook from eleList and pays rewardCoin, and Update feeds the progress bar from the player's
 * position.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the Play scene's canvas root: routes the screens' events to the layers and panels, and
/// builds each level from its data file under Resources/level.
/// </summary>
public class SceneController : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, never created on demand: getInstance returns null to any caller that runs
    /// before this Awake, such as another object's Awake that Unity happens to call first.
    /// </summary>
    private static SceneController instance;
    // The thickness of a wall, killer or jumper segment.
    private const float segmentWidth = 20;

    public GameObject layerHome;
    public GameObject layerPlay;
    public GameObject sceneCanvas;
    public GameObject panelPause;
    public GameObject panelPower;
    public GameObject panelResult;
    public GameObject panelSignin;
    public GameObject panelSkin;
    public GameObject panelGuide;
    public GameObject blockNode;
    public GameObject tipNode;
    public Text text_tip;
    public PreLoad preLoad;
    //关卡元素的父节点
    public Transform eleNode;
    public PlayerController player;

    [HideInInspector]
    public Vector3 spawnPos;
    //本关收集的金币
    [HideInInspector]
    public int rewardCoin;
    //本关的所有元素
    [HideInInspector]
    public List<GameObject> eleList = new List<GameObject>();
    /// <summary>
    /// Only its x is read, as the end of the progress bar.
    /// </summary>
    private Vector3 finishPos;

    public static SceneController getInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        // Each listener here is removed by the matching call in removeEvent; the type arguments
        // must be the same in both, or the removal misses.
        registerEvent();
    }

    void Start()
    {
        preLoad.init();
        // LayerHome builds its power pulse in Start, so the power goes out after every Start.
        Invoke("refreshPower", 0);
    }

    void registerEvent()
    {
        EventCenter.AddListener(EventType.showGuide, showGuide);
        EventCenter.AddListener<int>(EventType.block, block);
        EventCenter.AddListener<string, Vector3>(EventType.showTip, showTip);
        EventCenter.AddListener(EventType.showPower, showPower);
        EventCenter.AddListener(EventType.showTask, showTask);
        EventCenter.AddListener(EventType.showSignin, showSignin);
        EventCenter.AddListener(EventType.showSkin, showSkin);
        EventCenter.AddListener(EventType.showPause, showPause);
        EventCenter.AddListener(EventType.toGame, toGame);
        EventCenter.AddListener(EventType.toHome, toHome);
        EventCenter.AddListener<int>(EventType.onPause, onPause);
        EventCenter.AddListener(EventType.onReplay, onReplay);
        EventCenter.AddListener(EventType.onNext, onNext);
        EventCenter.AddListener(EventType.onSkip, onSkip);
        EventCenter.AddListener<int>(EventType.refreshRewardCoin, refreshRewardCoin);
    }

    void removeEvent()
    {
        EventCenter.RemoveListener(EventType.showGuide, showGuide);
        EventCenter.RemoveListener<int>(EventType.block, block);
        EventCenter.RemoveListener<string, Vector3>(EventType.showTip, showTip);
        EventCenter.RemoveListener(EventType.showPower, showPower);
        EventCenter.RemoveListener(EventType.showTask, showTask);
        EventCenter.RemoveListener(EventType.showSignin, showSignin);
        EventCenter.RemoveListener(EventType.showSkin, showSkin);
        EventCenter.RemoveListener(EventType.showPause, showPause);
        EventCenter.RemoveListener(EventType.toGame, toGame);
        EventCenter.RemoveListener(EventType.toHome, toHome);
        EventCenter.RemoveListener<int>(EventType.onPause, onPause);
        EventCenter.RemoveListener(EventType.onReplay, onReplay);
        EventCenter.RemoveListener(EventType.onNext, onNext);
        EventCenter.RemoveListener(EventType.onSkip, onSkip);
        EventCenter.RemoveListener<int>(EventType.refreshRewardCoin, refreshRewardCoin);
    }

    void refreshPower()
    {
        // Sends the stored value unchanged so the home screen shows it; UserDataMgr's own listener
        // saves the same number again.
        EventCenter.Broadcast<int>(EventType.refreshPower, UserDataMgr.getInstance().curPower);
    }

    void showGuide()
    {
        panelGuide.SetActive(true);
    }

    void block(int state)
    {
        // Only 1 shows the blocker; any other value hides it.
        blockNode.SetActive(state == 1);
    }

    void showTip(string str, Vector3 pos)
    {
        text_tip.text = str;
        tipNode.transform.localPosition = pos;
        tipNode.SetActive(true);
        // The tip hides 1.5 s after it is shown, by Invoke.
        Invoke("hideTip", 1.5f);
    }

    void hideTip()
    {
        tipNode.SetActive(false);
    }

    void showPower()
    {
        panelPower.SetActive(true);
    }

    void showTask()
    {
        // A new panel is made on every call rather than reused; it is centred on this canvas.
        GameObject panel = Instantiate(Resources.Load(PanelTask.prefabPath)) as GameObject;
        panel.transform.SetParent(transform);
        panel.transform.localPosition = Vector3.zero;
    }

    void showSignin()
    {
        panelSignin.SetActive(true);
    }

    void showSkin()
    {
        panelSkin.SetActive(true);
    }

    void showPause()
    {
        panelPause.SetActive(true);
    }

    /// <summary>
    /// Spends one point of power and starts curLv; with no power left, opens the power panel.
    /// </summary>
    void toGame()
    {
        UserDataMgr data = UserDataMgr.getInstance();
        // With power at 0 or below no level starts.
        if (data.curPower <= 0)
        {
            panelPower.SetActive(true);
            return;
        }
        // Both updates go through UserDataMgr's listeners. For example, with 30 power and a full
        // time already past, power is saved as 29 and full time as now plus 300 s.
        EventCenter.Broadcast<int>(EventType.refreshPower, data.curPower - 1);
        EventCenter.Broadcast<int>(EventType.refreshPowerTargetTime, 1);
        // While the test level picker is open, Play starts the chosen level.
        if (data.openChooseLv)
        {
            // curLv itself is overwritten and saved, so the chosen level stays as progress after
            // the picker is closed.
            data.curLv = data.chooseLv;
            data.save();
        }
        layerHome.SetActive(false);
        layerPlay.SetActive(true);
        // onNext builds curLv here and refreshes the play HUD in LayerPlay.
        EventCenter.Broadcast(EventType.onNext);
    }

    void toHome()
    {
        // Turning sceneCanvas off also stops Update from sending progress.
        destoryAllEle();
        layerPlay.SetActive(false);
        sceneCanvas.SetActive(false);
        layerHome.SetActive(true);
    }

    void onPause(int state)
    {
        if (state == 0)
        {
            // State 0 pauses; any other value resumes.
            PauseController.Pause();
        }
        else
        {
            PauseController.Resume();
        }
    }

    void onReplay()
    {
        // Unlike onNext, failCount is kept, so deaths add up over replays of one level.
        initLevel();
    }

    void onNext()
    {
        player.failCount = 0;
        initLevel();
    }

    /// <summary>
    /// Counts the level as passed and goes on to the next.
    /// </summary>
    void onSkip()
    {
        // refreshLv raises and saves curLv first; in the other order onNext would rebuild the same
        // level.
        EventCenter.Broadcast(EventType.refreshLv);
        EventCenter.Broadcast(EventType.onNext);
    }

    void refreshRewardCoin(int count)
    {
        // Coins add up over the level until initLevel sets the total back to 0.
        rewardCoin += count;
        EventCenter.Broadcast<int>(EventType.showRewardCoin, rewardCoin);
    }

    void destoryAllEle()
    {
        // Terrain and walls destroy themselves on this event; the rest are destroyed here.
        EventCenter.Broadcast(EventType.destoryAllEle);
        foreach (GameObject ele in eleList)
        {
            Destroy(ele);
        }
        // Destroy takes effect only at the end of the frame, so the list is emptied here to keep
        // the hook search in PlayerController away from dying objects.
        eleList.Clear();
    }

    void initLevel()
    {
        destoryAllEle();
        int lv = UserDataMgr.getInstance().curLv;
        // Past maxLv the levels wrap as LayerHome.addOne does.
        if (lv > GlobalConst.maxLv)
        {
            // With maxLv 12 this is lv % 2 + 10: level 13 loads 11, 14 loads 10, 15 loads 11, so
            // play past 12 alternates between the last two files.
            lv = lv % (GlobalConst.maxLv - 10) + 10;
        }
        // Resources.Load gives null for a missing file, and text.text then throws.
        TextAsset text = Resources.Load("level/" + lv, typeof(TextAsset)) as TextAsset;
        SceneData data = JsonConvert.DeserializeObject<SceneData>(text.text);
        spawnPos = new Vector3(data.SpawnX, data.SpawnY);
        finishPos = new Vector3(data.FinishLineX, data.FinishLineY);
        // Each list may be absent from the JSON and deserialize to null.
        if (data.Hooks != null)
        {
            foreach (HookData hook in data.Hooks)
            {
                addEle("hook", hook.X, hook.Y);
            }
        }
        if (data.Terrain != null)
        {
            foreach (TerrainData terrain in data.Terrain)
            {
                // Each terrain shape becomes a filled polygon through the points that getPoints
                // computes.
                addTerrain(getPoints(terrain.X, terrain.Y, terrain.Elements));
            }
        }
        if (data.Obstacle != null)
        {
            foreach (ObstacleData obstacle in data.Obstacle)
            {
                addSegments("wall", obstacle.X, obstacle.Y, obstacle.Elements);
            }
        }
        if (data.Killer != null)
        {
            foreach (KillerData killer in data.Killer)
            {
                addSegments("killer", killer.X, killer.Y, killer.Elements);
            }
        }
        if (data.Jumper != null)
        {
            foreach (JumperData jumper in data.Jumper)
            {
                addSegments("jumper", jumper.X, jumper.Y, jumper.Elements);
            }
        }
        // The finish goes into eleList like the rest, so destoryAllEle removes it too.
        addEle("finish", data.FinishLineX, data.FinishLineY);

        rewardCoin = 0;
        // resetPlayer also clears the hooks already grabbed, so a reward level pays each hook's
        // coin again after a replay.
        player.resetPlayer(spawnPos);
        EventCenter.Broadcast(EventType.resetCamera);
        EventCenter.Broadcast(EventType.refreshNowLv);
        EventCenter.Broadcast<int>(EventType.refreshDeadCount, player.failCount);
        EventCenter.Broadcast<float>(EventType.refreshLvBar, 0);
        // Tested against the real curLv, not the wrapped lv, so the tip shows on level 1 only.
        EventCenter.Broadcast<bool>(EventType.showGuideTip, UserDataMgr.getInstance().curLv == 1);
        SDK.UMStartLevel(UserDataMgr.getInstance().curLv);
    }

    /// <summary>
    /// The shape's start and the end of each element: a segment of Length at Rotation degrees from
    /// the end of the one before.
    /// </summary>
    Vector2[] getPoints(float x, float y, ElementData[] elements)
    {
        // n elements give n+1 points. Rotation is absolute, not added to the previous angle. For
        // example, from (0,0), Length 100 at 90° reaches about (0,100), then Length 50 at 0°
        // reaches about (50,100).
        Vector2[] points = new Vector2[elements.Length + 1];
        points[0] = new Vector2(x, y);
        for (int i = 0; i < elements.Length; i++)
        {
            float angle = elements[i].Rotation * Mathf.Deg2Rad;
            points[i + 1] = points[i] + new Vector2(elements[i].Length * Mathf.Cos(angle), elements[i].Length * Mathf.Sin(angle));
        }
        return points;
    }

    GameObject addEle(string name, float x, float y)
    {
        GameObject ele = Instantiate(Resources.Load("prefab/element/" + name)) as GameObject;
        ele.transform.SetParent(eleNode);
        // Coordinates are in eleNode's local space.
        ele.transform.localPosition = new Vector3(x, y);
        eleList.Add(ele);
        return ele;
    }

    void addSegments(string name, float x, float y, ElementData[] elements)
    {
        Vector2[] points = getPoints(x, y, elements);
        for (int i = 0; i < elements.Length; i++)
        {
            // Each segment is placed at its own start point, points[i], and turned to its
            // Rotation.
            GameObject ele = addEle(name, points[i].x, points[i].y);
            ele.transform.localRotation = Quaternion.Euler(0, 0, elements[i].Rotation);
            ele.GetComponent<RectTransform>().sizeDelta = new Vector2(elements[i].Length, segmentWidth);
            // The collider is sized to match the drawn segment, Length by segmentWidth.
            ele.GetComponent<BoxCollider2D>().size = new Vector2(elements[i].Length, segmentWidth);
        }
    }

    /// <summary>
    /// The polygon through the points, drawn on a texture that covers its bounds.
    /// </summary>
    void addTerrain(Vector2[] points)
    {
        // The bounds are rounded outward to whole units. For example, x from 3.2 to 10.7 gives
        // minX 3 and maxX 11, a width of 8.
        int minX = (int)Mathf.Floor(points.Min(p => p.x));
        int minY = (int)Mathf.Floor(points.Min(p => p.y));
        int maxX = (int)Mathf.Ceil(points.Max(p => p.x));
        int maxY = (int)Mathf.Ceil(points.Max(p => p.y));
        GameObject terrain = addEle("terrain", minX, minY);
        terrain.GetComponent<RectTransform>().sizeDelta = new Vector2(maxX - minX, maxY - minY);
        terrain.GetComponent<TerrainGraphicDrawing>().init(points, minX, minY, maxX, maxY);
    }

    void Update()
    {
        // While a level is played, the bar follows the player from spawn to the finish line.
        if (sceneCanvas.activeSelf && player.alive && !player.success)
        {
            // For example, with spawn at x 0, finish at x 1000 and the player at 250, the bar is
            // 0.25. Clamp01 keeps it at 0 behind the spawn and at 1 past the finish.
            float progress = (player.transform.localPosition.x - spawnPos.x) / (finishPos.x - spawnPos.x);
            EventCenter.Broadcast<float>(EventType.refreshLvBar, Mathf.Clamp01(progress));
        }
    }

    void OnDestroy()
    {
        // This unhooks every handler, so the static EventCenter keeps no delegates to this
        // destroyed scene.
        removeEvent();
    }
}
