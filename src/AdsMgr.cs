/*
 * Turns a rewarded-ad result, received as a JSON string, into game actions. A successful result
 * records the completion, advances task 2 through UserDataMgr, and broadcasts an EventCenter event
 * chosen by the reward's name.
 */
using UnityEngine;

public class AdsMgr : MonoBehaviour
{
    void HandleRewardResult(string jsonStr)
    {
        RewardResult result = JsonUtility.FromJson<RewardResult>(jsonStr);
        // Failed results do nothing. For successful ones the shared steps run before the switch,
        // so a name with no case still counts as finished.
        if (result.successful)
        {
            SDK.UMEvent("reward_finish");
            UserDataMgr.getInstance().setTaskData(2);
            switch (result.name)
            {
                case "double":
                    {
                        SDK.UMEvent("reward_coin_finish");
                        EventCenter.Broadcast(EventType.onDoubleCB);
                    }
                    break;
                case "addPower":
                    {
                        EventCenter.Broadcast(EventType.onAddPowerCB);
                    }
                    break;
                case "signin":
                    {
                        SDK.UMEvent("reward_sign_finish");
                        EventCenter.Broadcast(EventType.onSigninCB);
                    }
                    break;
                case "skipGame":
                    {
                        SDK.UMEvent("reward_skip_finish");
                        // onPause goes out with argument 1 before onSkip, whereas skipPause sends
                        // onSkip first and hidePause after it.
                        EventCenter.Broadcast(EventType.onPause, 1);
                        EventCenter.Broadcast(EventType.onSkip);
                    }
                    break;
                case "skipPause":
                    {
                        SDK.UMEvent("reward_skip_finish");
                        EventCenter.Broadcast(EventType.onSkip);
                        EventCenter.Broadcast(EventType.hidePause);
                    }
                    break;
            }
        }
    }
}

/// <summary>
/// Fields match the JSON keys by name; orderId is parsed but HandleRewardResult never reads it.
/// </summary>
class RewardResult
{
    public bool successful;
    public string name;
    public string orderId;
}
