/*
 * Shows one skin in the shop grid, with a frame for not owned, owned or equipped. Clicking an
 * owned skin broadcasts refreshSkinName, so every cell redraws its selection and the name is
 * saved. Clicking an unowned one broadcasts refreshSelectSkin for the panel to preview and price
 * it. The listener is added in Awake, at instantiation, and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;


public class skinCell : MonoBehaviour {


    public Image img_icon;

    public Image img_frame;

    /// <summary>
    /// Frames by state: 0 not owned, 1 owned, 2 equipped.
    /// </summary>
    public Sprite[] frameSpList;



    public Text text_desc;
    public Text text_select;
    public Text text_selected;

    //数据相关
    SkinData data;
    bool selected;
    bool owned;





    private void Awake() {
        RegisterEvent();
    }


    private void RegisterEvent() {
        EventCenter.AddListener<SkinData>(EventType.refreshSkinName, refreshSkinName);
    }


    private void RemoveEvent() {
        EventCenter.RemoveListener<SkinData>(EventType.refreshSkinName, refreshSkinName);

    }

    /// <summary>
    /// owned must be set before refreshShow, and selected before refreshSelectedState reads both.
    /// </summary>
    public void init(SkinData data, bool own) {
        this.data = data;
        owned = own;
        refreshShow();
        if (data.name == UserDataMgr.getInstance().skinName) {
            selected = true;
        } else {
            selected = false;
        }
        refreshSelectedState();
    }

    private void refreshShow() {
        text_desc.text = data.desc;
        // The icon is the sprite named 3 in the skin's own Resources folder.
        img_icon.overrideSprite = Resources.Load("skin/" + data.name + "/3", typeof(Sprite)) as Sprite;
    }

    private void refreshSelectedState() {
        if (owned) {
            if (selected) {
                img_frame.overrideSprite = frameSpList[2];
                text_selected.gameObject.SetActive(true);
                text_select.gameObject.SetActive(false);
                text_desc.gameObject.SetActive(false);
            } else {
                img_frame.overrideSprite = frameSpList[1];
                text_selected.gameObject.SetActive(false);
                text_select.gameObject.SetActive(true);
                text_desc.gameObject.SetActive(false);
            }

        } else {

            img_frame.overrideSprite = frameSpList[0];
            text_selected.gameObject.SetActive(false);
            text_select.gameObject.SetActive(false);
            text_desc.gameObject.SetActive(true);
        }

    }




    public void onClick() {
        if (owned) {
            selected = true;

            EventCenter.Broadcast<SkinData>(EventType.refreshSkinName, data);
            return;
        }
            // Unowned skins are not selected here; PanelSkin decides whether they can be bought.
            EventCenter.Broadcast<SkinData>(EventType.refreshSelectSkin, data);

    }



    private void refreshSkinName(SkinData sd) {
        Debug.Log(data.name + "收到消息");
        // The matching cell becomes owned as well as selected, which is how a purchase shows on
        // its cell, and it stores the name as the equipped skin; every other cell drops its
        // selection.
        if (data.name == sd.name) {
            selected = true;
            owned = true;
            UserDataMgr.getInstance().skinName = data.name;
        } else {
            selected = false;
        }

        refreshSelectedState();
    }






    private void OnDestroy() {
        RemoveEvent();
    }


}
