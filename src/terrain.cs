/*
 * Ties a game object's lifetime to the destoryAllEle event. It subscribes in Start, and when the
 * event fires it unsubscribes and destroys its own game object. OnDestroy also unsubscribes.
 */
using UnityEngine;
using GameTool.EventSystem;
using UnityEngine.UI;
using DG.Tweening;


public class Terrain : MonoBehaviour
{
    // Use this for initialization
    public void Start()
    {
        RegisterEvent();
    }

    void RegisterEvent()
    {
        EventCenter.AddListener(EventType.destoryAllEle, destorySelf);
    }
    void RemoveEvent()
    {
        EventCenter.RemoveListener(EventType.destoryAllEle, destorySelf);
    }
    void destorySelf()
    {
        RemoveEvent();
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        RemoveEvent();
    }
}
