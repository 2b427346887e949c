/*
 * Sets up a wall piece on Start. It moves its box collider right by half the collider's width,
 * loads a sprite for the current level group, and destroys itself on destoryAllEle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameTool.EventSystem;

public class wall : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

        gameObject.GetComponent<BoxCollider2D>().offset = new Vector3(gameObject.GetComponent<BoxCollider2D>().size.x / 2, 0);

        // curLv 1–10 loads texture/lv1/w and 11–20 loads texture/lv2/w, and the pattern repeats
        // every 100 levels.
        string path = "texture/lv" + (((UserDataMgr.getInstance().curLv - 1)%100) / 10 + 1) + "/w";
        Debug.Log(path);
        gameObject.GetComponent<Image>().overrideSprite = Resources.Load(path, typeof(Sprite)) as Sprite;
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
