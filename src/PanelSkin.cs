/*
 * Drives the skin shop panel: it lists skins with lockType 0 as cells, previews the chosen skin's
 * dance animation, and buys or equips it. The cells reach it only through EventCenter. An unowned
 * cell sends refreshSelectSkin, which stores the choice and shows the buy or gray button according
 * to the price. refreshSkinName, sent on equip or purchase, swaps the preview and hides both
 * buttons. Listeners are added in Awake and removed in OnDestroy, and the coin label is rewritten
 * on every refreshCoin broadcast.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelSkin : MonoBehaviour {

    [HideInInspector]
    public int type;
    [HideInInspector]
    public Image img_icon_anim;
    [HideInInspector]
    public Text text_coin;

    public Text text_desc;
    public GameObject img_btn_buy;
    public GameObject img_btn_gray;

    public SkinData selectedSkinData;

    public Transform view1;


    private void Awake() {
        RegisterEvent();
        img_icon_anim = transform.Find("topNode/img_icon_anim").GetComponent<Image>();
        UserDataMgr.getInstance().addSpriteAnim(img_icon_anim, UserDataMgr.getInstance().iconDanceList, 10, true, true, true);
        text_coin = transform.Find("topNode/text_coin").GetComponent<Text>();
        // Runs after RegisterEvent and after text_coin is found, so this panel's own refreshCoin
        // can fill the label straight away.
        EventCenter.Broadcast(EventType.refreshCoin);
    }

    private void OnEnable() {
        // Picks a background colour pair for each block of ten levels, repeating every hundred:
        // curLv 35 gives (34 % 100) / 10 = 3, so entries 6 and 7 of colorList are used.
        int colorIndex = (UserDataMgr.getInstance().curLv - 1) % 100 / 10;
        refreshBg(UserDataMgr.getInstance().colorList[colorIndex * 2], UserDataMgr.getInstance().colorList[colorIndex * 2 + 1]);
    }


    private void RegisterEvent() {
        EventCenter.AddListener(EventType.refreshCoin, refreshCoin);
        EventCenter.AddListener<SkinData>(EventType.refreshSelectSkin, refreshSelectedSkin);
        EventCenter.AddListener<SkinData>(EventType.refreshSkinName, refreshSkinName);
    }


    private void RemoveEvent() {
        EventCenter.RemoveListener(EventType.refreshCoin, refreshCoin);
        EventCenter.RemoveListener<SkinData>(EventType.refreshSelectSkin, refreshSelectedSkin);
        EventCenter.RemoveListener<SkinData>(EventType.refreshSkinName, refreshSkinName);
    }

    private void refreshBg(string topColor, string bottomColor) {
        Color top;
        ColorUtility.TryParseHtmlString(topColor, out top);
        Color bottom;
        ColorUtility.TryParseHtmlString(bottomColor, out bottom);
        // The bottom colour goes to the Image and the top colour to the ColorExt on the same
        // img_bg object.
        transform.Find("img_bg").GetComponent<Image>().color = bottom;
        transform.Find("img_bg").GetComponent<ColorExt>().color = top;
    }

    private void refreshSelectedSkin(SkinData data) {
        UserDataMgr.getInstance().addSpriteAnim(img_icon_anim, UserDataMgr.getInstance().getSkinDanceList(data.name), 10, true, true, true);
        // Buying is offered only when the current coins cover the price in data.num; otherwise the
        // gray button is shown.
        if (UserDataMgr.getInstance().coin >= data.num) {
            img_btn_buy.SetActive(true);
            img_btn_gray.SetActive(false);
        } else {
            img_btn_buy.SetActive(false);
            img_btn_gray.SetActive(true);
        }
        // Kept for onBuyClick, which reads its price, name and id.
        selectedSkinData = data;
    }

    private void refreshSkinName(SkinData data) {
        UserDataMgr.getInstance().addSpriteAnim(img_icon_anim, UserDataMgr.getInstance().getSkinDanceList(data.name), 10, true, true, true);
        img_btn_buy.SetActive(false);
        img_btn_gray.SetActive(false);
    }

    private void Start() {
        loadCell1(ConfigDataMgr.getInstance().skinList);
    }

    private void refreshCoin() {
        text_coin.text = "<b>" + UserDataMgr.getInstance().coin + "</b>";
    }

    private void loadCell1(SkinData[] list) {
        for (int i = 0; i < list.Length; i++) {
            // Only skins with lockType 0 get a cell, but ownList1 is read at the skin's position i
            // in the full list, so that list must line up with skinList.
            if (list[i].lockType == 0) {
                GameObject cellObj = Instantiate(Resources.Load("prefab/skin/skinCell", typeof(GameObject)) as GameObject);
                skinCell cell = cellObj.GetComponent<skinCell>();
                SkinData skin = list[i];
                cell.init(skin, UserDataMgr.getInstance().ownList1[i] == 1);
                cellObj.transform.SetParent(view1);
                // SetParent keeps the world transform by default, so the scale is reset to one
                // after moving under view1.
                cellObj.transform.localScale = Vector3.one;
            }
        }
    }

    public void onToHomeClick() {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        gameObject.SetActive(false);
    }

    public void onBuyClick() {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
        // selectedSkinData is set only by refreshSelectedSkin, so a skin must have been picked
        // before this runs.
        if (UserDataMgr.getInstance().coin >= selectedSkinData.num) {
            UserDataMgr.getInstance().skinName = selectedSkinData.name;
            // The broadcast goes first so every cell and this panel redraw the newly equipped
            // skin; then the coins are taken, ownership is recorded by skin id and task progress
            // goes to setTaskData.
            EventCenter.Broadcast<SkinData>(EventType.refreshSkinName, selectedSkinData);
            UserDataMgr.getInstance().refreshCoin(-selectedSkinData.num);
            UserDataMgr.getInstance().refreshOwnList1(selectedSkinData.id);
            UserDataMgr.getInstance().setTaskData(1);
        }
    }

    public void onLeftClick() {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
    }

    public void onRightClick() {
        AudioSourceManager.getInstance().PlayAudio("click", 1, false);
    }


    private void OnDestroy() {
        RemoveEvent();
    }
}
