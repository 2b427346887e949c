using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player: hooks onto the nearest hook on touch, lets go on release, and meets killers,
/// jumpers and the finish line. The engine's physics moves it; nothing here does.
/// </summary>
public class PlayerController : GameStateBase
{
    // The upward speed a jumper gives.
    private const float jumpSpeed = 1200;

    [HideInInspector]
    public SceneController sceneCtrl;
    [HideInInspector]
    public int failCount;
    [HideInInspector]
    public bool success;
    [HideInInspector]
    public bool alive = true;
    [HideInInspector]
    public bool isOnLine;
    public GameObject trail;

    //奖励关里已经抓过的钩子
    private List<GameObject> grabbedList = new List<GameObject>();

    void Awake()
    {
        sceneCtrl = SceneController.getInstance();
        EventCenter.AddListener<bool>(EventType.hideTrail, hideTrail);
    }

    /// <summary>
    /// Back at the spawn point, alive and off the rope, for a new try.
    /// </summary>
    public void resetPlayer(Vector3 pos)
    {
        transform.localPosition = pos;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        alive = true;
        success = false;
        onTouchUp();
        grabbedList.Clear();
        hideTrail(true);
    }

    public void onTouchDown()
    {
        if (_isPause || !alive || success)
        {
            return;
        }
        GameObject hook = null;
        float distance = float.MaxValue;
        foreach (GameObject ele in sceneCtrl.eleList)
        {
            float d = Vector3.Distance(ele.transform.localPosition, transform.localPosition);
            if (ele.tag == "hook" && d < distance)
            {
                hook = ele;
                distance = d;
            }
        }
        if (hook == null)
        {
            return;
        }
        DistanceJoint2D joint = GetComponent<DistanceJoint2D>();
        joint.connectedBody = hook.GetComponent<Rigidbody2D>();
        joint.distance = distance;
        joint.enabled = true;
        isOnLine = true;
        // On a reward level the first grab of each hook flies a coin from it.
        if (UserDataMgr.getInstance().curLv % 5 == 0 && !grabbedList.Contains(hook))
        {
            grabbedList.Add(hook);
            EventCenter.Broadcast<Vector3>(EventType.showRewardCoinFly, hook.transform.localPosition);
        }
    }

    public void onTouchUp()
    {
        GetComponent<DistanceJoint2D>().enabled = false;
        isOnLine = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!alive || success)
        {
            return;
        }
        switch (other.tag)
        {
            case "killer":
                alive = false;
                onTouchUp();
                failCount++;
                EventCenter.Broadcast<int>(EventType.refreshDeadCount, failCount);
                SDK.PlayShock();
                showResult();
                break;
            case "finish":
                success = true;
                onTouchUp();
                sceneCtrl.layerPlay.GetComponent<LayerPlay>().showSuccessEffect();
                // The camera zooms in on the player before the result shows.
                Invoke("showResult", 1.5f);
                break;
            case "jumper":
                Rigidbody2D body = GetComponent<Rigidbody2D>();
                body.velocity = new Vector2(body.velocity.x, jumpSpeed);
                break;
        }
    }

    /// <summary>
    /// The fail view after a death; after success the plain view, or on a reward level (every
    /// fifth) the view that pays the coins collected in the level.
    /// </summary>
    void showResult()
    {
        sceneCtrl.panelResult.SetActive(true);
        PanelResult result = sceneCtrl.panelResult.GetComponent<PanelResult>();
        if (!success)
        {
            result.initNormal(0);
        }
        else if (UserDataMgr.getInstance().curLv % 5 == 0)
        {
            EventCenter.Broadcast(EventType.hidePlayCoinNode);
            result.initReward(sceneCtrl.rewardCoin);
        }
        else
        {
            result.initNormal(1);
        }
    }

    void hideTrail(bool state)
    {
        trail.SetActive(state);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener<bool>(EventType.hideTrail, hideTrail);
    }
}
