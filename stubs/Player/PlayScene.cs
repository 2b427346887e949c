// Stand-in for the Unity assets that are not in the repository: the "Play" scene and the prefabs
// under Resources/prefab, with only the objects, components and inspector references that the
// scripts look up or bind. There is no art: images are blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class PlayScene
{
    public static void Register()
    {
        Engine.scenes["Play"] = Build;
        Engine.prefabs["prefab/common/fly"] = Fly;
        Engine.prefabs["prefab/effect/gold"] = () => Effect(null, "gold").AddComponent<ParticleAutoDestruction>().gameObject;
        Engine.prefabs["prefab/skin/skinCell"] = SkinCell;
        Engine.prefabs[PanelTask.prefabPath] = Task;
        Engine.prefabs["prefab/element/hook"] = () => Element("hook", "hook").AddComponent<Rigidbody2D>().gameObject;
        Engine.prefabs["prefab/element/wall"] = () => Element("wall", "Untagged").AddComponent<wall>().gameObject;
        Engine.prefabs["prefab/element/killer"] = () => Element("killer", "killer");
        Engine.prefabs["prefab/element/jumper"] = () => Element("jumper", "jumper");
        Engine.prefabs["prefab/element/finish"] = () => Element("finish", "finish");
        Engine.prefabs["prefab/element/terrain"] = Terrain;
    }

    /// <summary>The object at path under parent, made as needed.</summary>
    static GameObject Node(Transform parent, string path, bool active = true)
    {
        GameObject g = null;
        foreach (string name in path.Split('/'))
        {
            Transform found = parent == null ? null : parent.Find(name);
            g = found != null ? found.gameObject : new GameObject(name);
            if (found == null && parent != null) g.transform.SetParent(parent);
            parent = g.transform;
        }
        if (!active) g.SetActive(false);
        return g;
    }

    static T Add<T>(Transform parent, string path, bool active = true) where T : Component, new()
    {
        return Node(parent, path, active).AddComponent<T>();
    }

    static Sprite Art(string path)
    {
        return Resources.Load(path, typeof(Sprite)) as Sprite;
    }

    static void CoinNode(Transform parent, string path, bool active = true)
    {
        Add<Image>(Node(parent, path, active).transform, "img_coin");
        Add<Text>(parent, path + "/text_coin");
    }

    /// <summary>A particle effect drawn above the UI.</summary>
    static GameObject Effect(Transform parent, string name, bool active = true)
    {
        GameObject effect = Node(parent, name, active);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<Renderer>();
        UIDepth depth = effect.AddComponent<UIDepth>();
        depth.isUI = false;
        depth.order = 10;
        return effect;
    }

    static void Build()
    {
        Transform canvas = Node(null, "Canvas").transform;
        canvas.gameObject.AddComponent<Canvas>();
        SceneController ctrl = canvas.gameObject.AddComponent<SceneController>();

        // The level, shown by LayerPlay: camera, level elements, rope and player.
        ctrl.sceneCanvas = Node(canvas, "sceneCanvas", false);
        Transform level = ctrl.sceneCanvas.transform;
        Add<Camera>(level, "camera").gameObject.AddComponent<cameraMove>();
        ctrl.eleNode = Node(level, "eleNode").transform;
        Add<Image>(level, "rope").gameObject.AddComponent<lineMgr>();
        GameObject player = Node(level, "player");
        player.tag = "player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<DistanceJoint2D>().enabled = false;
        ctrl.player = player.AddComponent<PlayerController>();
        ctrl.player.trail = Node(player.transform, "trail");

        ctrl.layerHome = Node(canvas, "LayerHome");
        Transform home = ctrl.layerHome.transform;
        LayerHome layerHome = ctrl.layerHome.AddComponent<LayerHome>();
        Add<Image>(home, "img_bg").gameObject.AddComponent<ColorExt>();
        layerHome.testImage = Add<Image>(home, "img_test");
        layerHome.tex_coin = Add<Text>(home, "coinNode/text_coin");
        layerHome.img_power = Node(home, "powerNode/img_power").transform;
        layerHome.tex_power = Add<Text>(home, "powerNode/text_power");
        layerHome.tex_time = Add<Text>(home, "powerNode/text_time");
        layerHome.img_btn_add = Node(home, "powerNode/img_btn_add");
        layerHome.text_curLv = Add<Text>(home, "text_curLv");
        layerHome.btn_setting = Node(home, "settingNode/btn_setting").transform;
        layerHome.btn_music = Node(home, "settingNode/btn_music");
        layerHome.btn_music.AddComponent<CanvasGroup>().alpha = 0;
        layerHome.btn_musicGray = Node(home, "settingNode/btn_music/btn_musicGray", false);
        layerHome.btn_shock = Node(home, "settingNode/btn_shock");
        layerHome.btn_shock.AddComponent<CanvasGroup>().alpha = 0;
        layerHome.btn_shockGray = Node(home, "settingNode/btn_shock/btn_shockGray", false);
        layerHome.text_chooseLv = Add<Text>(home, "chooseNode/text_chooseLv");
        layerHome.text_chooseState = Add<Text>(home, "chooseNode/text_chooseState");
        layerHome.btn = new[] { "btn_addOne", "btn_addTen", "btn_reduceOne", "btn_reduceTen" }
            .Select(name => Add<Image>(home, "chooseNode/" + name).gameObject).ToArray();
        layerHome.text_testNum = Add<Text>(home, "chooseNode/text_testNum");

        ctrl.layerPlay = Node(canvas, "LayerPlay", false);
        Transform play = ctrl.layerPlay.transform;
        LayerPlay layerPlay = ctrl.layerPlay.AddComponent<LayerPlay>();
        Add<Image>(play, "img_bar_bar");
        Add<Text>(play, "text_lastLv");
        Add<Text>(play, "text_curLv");
        Node(play, "img_btn_skip", false);
        CoinNode(play, "coinNode", false);
        layerPlay.sceneCanvas = ctrl.sceneCanvas;
        layerPlay.rewardEffect = Effect(play, "rewardEffect", false);
        layerPlay.successEffect = Effect(play, "successEffect");
        layerPlay.successEffect.GetComponent<ParticleSystem>().playOnAwake = false;
        layerPlay.guideNode = Node(play, "guideNode", false);

        ctrl.panelPause = Add<PanelPause>(canvas, "PanelPause", false).gameObject;
        Node(ctrl.panelPause.transform, "img_btn_skip", false);

        ctrl.panelPower = Add<PanelPower>(canvas, "PanelPower", false).gameObject;
        Transform power = ctrl.panelPower.transform;
        foreach (string name in new[] { "text_coin", "text_time", "text_count" }) Add<Text>(power, "img_bg/" + name);
        Add<Image>(power, "img_bg/img_img_icon");
        Node(power, "img_bg/img_btn_coin");
        Node(power, "img_bg/img_img_gray");

        ctrl.panelResult = Add<PanelResult>(canvas, "PanelResult", false).gameObject;
        Transform result = ctrl.panelResult.transform;
        foreach (string type in new[] { "type0", "type1", "type2" }) Add<Image>(result, type + "/img_skin_anim");
        Add<Text>(result, "type2/text_btn_coin");
        Add<Text>(result, "type2/text_btn_double");
        Node(result, "type2/img_btn_double/img_anim");
        Node(result, "type2/img_btn_double/img_coin");
        Node(result, "type2/img_btn_coin/img_coin");
        CoinNode(result, "type2/coinNode");

        ctrl.panelSignin = Add<PanelSignin>(canvas, "PanelSignin", false).gameObject;
        Transform signin = ctrl.panelSignin.transform;
        Add<Text>(signin, "img_bg/text_title").text = "每日签到";
        foreach (string name in new[] { "img_btn_claim", "img_btn_claimdouble", "img_img_claimed" }) Node(signin, "img_bg/" + name);
        CoinNode(signin, "coinNode");
        for (int i = 0; i < 7; i++)
        {
            Transform cell = Add<SigninCell>(signin, "cellNode/signinCell" + i).transform;
            Add<Text>(cell, "text_title");
            Add<Text>(cell, "text_reward");
            Add<Image>(cell, "img_mask");
            Add<Image>(cell, "img_mask1");
        }

        ctrl.panelSkin = Node(canvas, "PanelSkin", false);
        Transform skin = ctrl.panelSkin.transform;
        PanelSkin panelSkin = ctrl.panelSkin.AddComponent<PanelSkin>();
        Add<Image>(skin, "img_bg").gameObject.AddComponent<ColorExt>();
        Add<Image>(skin, "topNode/img_icon_anim");
        Add<Text>(skin, "topNode/text_coin");
        panelSkin.text_desc = Add<Text>(skin, "text_desc");
        panelSkin.img_btn_buy = Node(skin, "img_btn_buy", false);
        panelSkin.img_btn_gray = Node(skin, "img_btn_gray", false);
        panelSkin.view1 = Node(skin, "view1").transform;

        ctrl.panelGuide = Add<PanelGuide>(canvas, "PanelGuide", false).gameObject;
        ctrl.tipNode = Node(canvas, "tip", false);
        ctrl.text_tip = Add<Text>(ctrl.tipNode.transform, "text_tip");
        ctrl.blockNode = Node(canvas, "block", false);

        // The object the ad service sends its results to.
        Node(null, "AdsMgr").AddComponent<AdsMgr>();
        ctrl.preLoad = Node(null, "PreLoad").AddComponent<PreLoad>();
        foreach (var field in typeof(PreLoad).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            field.SetValue(ctrl.preLoad, GameObject.Prefab(field.Name));
        ctrl.preLoad.audioList = new AudioClip[0];
    }

    static GameObject Fly()
    {
        GameObject fly = new GameObject("fly");
        fly.AddComponent<Rigidbody>();
        Fly flyItem = fly.AddComponent<Fly>();
        flyItem.icon = Add<Image>(fly.transform, "icon");
        flyItem.iconList = new[] { Art("texture/coin") };
        return fly;
    }

    static GameObject SkinCell()
    {
        GameObject cell = new GameObject("skinCell");
        skinCell c = cell.AddComponent<skinCell>();
        c.img_frame = cell.AddComponent<Image>();
        c.img_icon = Add<Image>(cell.transform, "img_icon");
        c.frameSpList = new[] { Art("texture/frame0"), Art("texture/frame1"), Art("texture/frame2") };
        c.text_desc = Add<Text>(cell.transform, "text_desc");
        c.text_select = Add<Text>(cell.transform, "text_select");
        c.text_select.text = "选择";
        c.text_selected = Add<Text>(cell.transform, "text_selected");
        c.text_selected.text = "使用中";
        return cell;
    }

    static GameObject Task()
    {
        GameObject panel = new GameObject("PanelTask");
        panel.AddComponent<PanelTask>();
        foreach (string name in new[] { "img_btn_claim", "img_img_claimed", "img_img_claimgray" }) Node(panel.transform, "img_bg/" + name);
        Add<Text>(panel.transform, "img_bg/text_time");
        for (int i = 1; i <= 3; i++)
        {
            TaskCell cell = Add<TaskCell>(panel.transform, "cellNode/taskCell" + i);
            cell.bg = new[] { Art("texture/taskbg0"), Art("texture/taskbg1") };
            foreach (string name in new[] { "text_title", "text_bar", "text_rewardCount" }) Add<Text>(cell.transform, name);
            foreach (string name in new[] { "img_bar", "img_coin", "img_claimed", "img_cellbg" }) Add<Image>(cell.transform, name);
        }
        CoinNode(panel.transform, "coinNode");
        return panel;
    }

    static GameObject Element(string name, string tag)
    {
        GameObject ele = new GameObject(name) { tag = tag };
        ele.AddComponent<Image>();
        ele.AddComponent<BoxCollider2D>();
        return ele;
    }

    static GameObject Terrain()
    {
        GameObject terrain = new GameObject("terrain");
        terrain.AddComponent<Terrain>();
        terrain.AddComponent<TerrainGraphicDrawing>().rawImg = terrain.AddComponent<RawImage>();
        return terrain;
    }
}
