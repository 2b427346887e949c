/*
 * Pause panel that shows a skip button once the player has failed enough times, and turns button
 * clicks into event broadcasts. Awake caches the skip button and subscribes to two events, which
 * OnDestroy unsubscribes. OnEnable reads the current fail count from the player object each time
 * the panel opens. Home, continue, replay and hidePause all broadcast onPause before deactivating
 * the panel, while skip only requests a rewarded video.
 */
using UnityEngine;

public class PanelPause : MonoBehaviour
{
    GameObject go_btn_skip;
    private void Awake()
    {
        go_btn_skip = transform.Find("img_btn_skip").gameObject;
        EventCenter.AddListener<int>(EventType.refreshDeadCount, refreshDeadCount);
        EventCenter.AddListener(EventType.hidePause, hidePause);
        SDK.IsReady_RewardedVideo("skipPause");
    }
    private void OnEnable()
    {
        // Needs an object tagged "player" that has a PlayerController; if none exists, this throws
        // a NullReferenceException.
        PlayerController controller = GameObject.FindGameObjectWithTag("player").GetComponent<PlayerController>();
        refreshDeadCount(controller.failCount);
    }
    public void refreshDeadCount(int count)
    {
        // For example, a count of 2 hides the skip button, and a count of 3 or more shows it.
        if (count >= 3)
        {
            go_btn_skip.SetActive(true);
        }
        else
        {
            go_btn_skip.SetActive(false);
        }
    }
    public void onHomeClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        // Records the current level as failed before leaving for home.
        SDK.UMFailLevel(UserDataMgr.getInstance().curLv);
        EventCenter.Broadcast(EventType.toHome);
        EventCenter.Broadcast<int>(EventType.onPause, 1);
        onClose();
    }

    public void onSkipClick()
    {
        SDK.UMEvent("reward_req");
        SDK.UMEvent("reward_skip_req");
        // If no video is ready, a tip is shown and the panel stays open.
        if (SDK.IsReady_RewardedVideo("skipPause"))
        {
            SDK.UMEvent("reward_skip_start");
            SDK.Show_RewardedVideo("skipPause");
        }
        else
        {
            EventCenter.Broadcast<string, Vector3>(EventType.showTip, "暂无广告", Vector3.zero);
        }
    }

    public void onGoonClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);

        EventCenter.Broadcast<int>(EventType.onPause, 1);

        onClose();
    }

    public void onReplayClick()
    {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);

        EventCenter.Broadcast<int>(EventType.onPause, 1);
        EventCenter.Broadcast(EventType.onReplay);

        onClose();
    }

    void hidePause()
    {
        EventCenter.Broadcast<int>(EventType.onPause, 1);
        onClose();
    }
    void onClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unsubscribing stops later broadcasts from reaching this destroyed panel.
    /// </summary>
    private void OnDestroy()
    {
        EventCenter.RemoveListener<int>(EventType.refreshDeadCount, refreshDeadCount);
        EventCenter.RemoveListener(EventType.hidePause, hidePause);
    }
}
