/*
 * Runs the in-play HUD: a level progress bar, the previous and current level labels, a skip
 * button, a guide tip, a success effect that follows the player, and a coin counter that flying
 * coins head toward. Awake finds child nodes by name and subscribes handlers to EventCenter, and
 * OnDestroy removes the same set, so the two lists must stay matched. Coin rewards go through
 * play, which splits an amount into a burst of fly objects that addFly spawns one at a time; a
 * play requested while a burst is spawning is queued and run afterwards in order.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LayerPlay : MonoBehaviour
{
	private Image img_bar;
	private Text text_lastLv;
	private Text text_curLv;

	GameObject go_btn_skip;
	public GameObject sceneCanvas;
	public GameObject rewardEffect;

	Transform flyNode;
	Transform tf_img_coin;
	Text text_coin;
	public GameObject successEffect;
	public GameObject guideNode;
	Sequence effSeq;

	/// <summary>
	/// These fields hold the burst now spawning; a flyIndex above zero means a burst is still in
	/// progress.
	/// </summary>
	int flyIndex;
	int maxFlyCount;
	int count;
	int type = 1;
	Vector3 pos;
	int price;
	int lastNum;
	/// <summary>
	/// Pending play arguments as (type, count, pos), taken in arrival order.
	/// </summary>
	Queue<Tuple<int, int, Vector3>> flyQueue = new Queue<Tuple<int, int, Vector3>>();

	void Awake()
	{
		// Each lookup needs that exact child name; if one is missing, Awake throws here and
		// RegisterEvent is never reached.
		img_bar = transform.Find ("img_bar_bar").GetComponent<Image> ();
		text_lastLv = transform.Find ("text_lastLv").GetComponent<Text> ();
		text_curLv = transform.Find ("text_curLv").GetComponent<Text> ();
		go_btn_skip = transform.Find ("img_btn_skip").gameObject;
		flyNode = transform.Find("coinNode");
		tf_img_coin = flyNode.Find("img_coin");
		text_coin = flyNode.Find("text_coin").GetComponent<Text>();
		RegisterEvent ();

		SDK.IsReady_RewardedVideo("skipGame");
		initEffect();
	}

	private void initEffect(){
	}

	private void OnEnable()
	{
		sceneCanvas.SetActive(true);
	}

	void Start()
	{
		refreshLv();

		EventCenter.Broadcast(EventType.refreshCoin);
	}

	private void refreshLv(){
		text_lastLv.text = (UserDataMgr.getInstance().curLv - 1).ToString();
		text_curLv.text = UserDataMgr.getInstance().curLv.ToString();
		// Every fifth level above zero shows rewardEffect for two seconds: curLv 10 shows it,
		// while 11 and 0 do not.
		if(UserDataMgr.getInstance().curLv % 5 == 0 && UserDataMgr.getInstance().curLv != 0){
			rewardEffect.SetActive(true);
			Invoke("hideEffect",2f);
		}
	}

	private void hideEffect(){
		rewardEffect.SetActive(false);
	}

	private void showCoinNode(){
		// Unlike refreshLv, there is no zero check here, so level 0 also shows the coin node, with
		// its counter reset to a bold 0.
		if(UserDataMgr.getInstance().curLv % 5 == 0){
			flyNode.gameObject.SetActive(true);
			text_coin.text = "<b>" + 0 + "</b>";
		}else {
			flyNode.gameObject.SetActive(false);
		}
	}

	private void hideCoinNode(){
		flyNode.gameObject.SetActive(false);
	}

	private void RegisterEvent()
	{
		EventCenter.AddListener<float>(EventType.refreshLvBar, refreshLvBar);
		EventCenter.AddListener<int>(EventType.refreshDeadCount, refreshDeadCount);
		// refreshLv also runs on onNext, so the labels and the fifth-level effect update whenever
		// the level advances.
		EventCenter.AddListener(EventType.onNext, refreshLv);
		EventCenter.AddListener<bool>(EventType.hideSkip, hideSkip);
		EventCenter.AddListener(EventType.hidePlayCoinNode, hideCoinNode);
		EventCenter.AddListener<bool>(EventType.showGuideTip, showGuideTip);
		EventCenter.AddListener<Vector3>(EventType.showRewardCoinFly, showRewardCoinFly);
		EventCenter.AddListener(EventType.refreshNowLv, showCoinNode);
		EventCenter.AddListener<int>(EventType.showRewardCoin, showCoin);
	}

	private void RemoveEvent()
	{
		EventCenter.RemoveListener<float>(EventType.refreshLvBar, refreshLvBar);
		EventCenter.RemoveListener<int>(EventType.refreshDeadCount, refreshDeadCount);
		EventCenter.RemoveListener(EventType.onNext, refreshLv);
		EventCenter.RemoveListener<bool>(EventType.hideSkip, hideSkip);
		EventCenter.RemoveListener(EventType.hidePlayCoinNode, hideCoinNode);
		EventCenter.RemoveListener<bool>(EventType.showGuideTip, showGuideTip);
		EventCenter.RemoveListener<Vector3>(EventType.showRewardCoinFly, showRewardCoinFly);
		EventCenter.RemoveListener(EventType.refreshNowLv, showCoinNode);
		EventCenter.RemoveListener<int>(EventType.showRewardCoin, showCoin);
	}

	private void showGuideTip(bool state){
		guideNode.SetActive(state);
	}

	private void showRewardCoinFly(Vector3 pos){
		// This is a single coin worth 1 (type 2, count 1), with a one-off gold effect at the same
		// local position under flyNode.
		play(2,1,pos);
		var fly = Instantiate(Resources.Load("prefab/effect/gold")) as GameObject;
		fly.transform.SetParent(flyNode);
		fly.transform.localPosition = pos;
		fly.transform.localScale = Vector3.one;
		fly.SetActive(true);
	}

	public void showSuccessEffect(){
		successEffect.SetActive(true);
		// The effect is placed at a fixed x of -240, 20 units below the player's local y; Update
		// repeats this while it is active so it keeps following the player.
		successEffect.transform.localPosition = new Vector3(-240f,GameObject.FindGameObjectWithTag("player").transform.localPosition.y - 20);
		successEffect.GetComponent<ParticleSystem>().Play();
	}

	void Update(){
		if(successEffect.activeSelf){
			successEffect.transform.localPosition = new Vector3(-240f,GameObject.FindGameObjectWithTag("player").transform.localPosition.y - 20);
		}
	}

	public void hideSuccessEffect(){
		successEffect.SetActive(false);
	}

	private void showCoin(int count){
		text_coin.text = "<b>" + count + "</b>";
	}

	void refreshLvBar(float i)
	{
		img_bar.fillAmount = i;
	}

	void refreshDeadCount(int deadCount){
		// The skip button shows from the third death on.
		if(deadCount >= 3){
			go_btn_skip.SetActive(true);
		}else {
			go_btn_skip.SetActive(false);
		}
	}

	void hideSkip(bool state){
		// hideSkip(true) does not force the button on; it checks the player's failCount against
		// the same threshold of 3.
		if(state){
			if(GameObject.FindGameObjectWithTag("player").GetComponent<PlayerController>().failCount >= 3){
				go_btn_skip.SetActive(true);
			}else {
				go_btn_skip.SetActive(false);
			}
		}else {
			go_btn_skip.SetActive(state);
		}
	}

	public void OnPauseClick()
	{
		EventCenter.Broadcast(EventType.showPause);
		EventCenter.Broadcast<int>(EventType.onPause, 0);
	}

	public void OnSkipClick()
	{
		SDK.UMEvent("reward_req");
		SDK.UMEvent("reward_skip_req");
		// Both analytics events are sent before the readiness check, so a request is counted even
		// when no video is available.
		if(SDK.IsReady_RewardedVideo("skipGame")){
			EventCenter.Broadcast<int>(EventType.onPause, 0);
			SDK.Show_RewardedVideo("skipGame");
			SDK.UMEvent("reward_skip_start");
		}else {
			EventCenter.Broadcast<string,Vector3>(EventType.showTip,"暂无广告",Vector3.zero);
		}
	}

	public void play(int type,int count,Vector3 pos){
		// While a burst is still spawning, this one waits its turn, so the two keep their own
		// values.
		if(flyIndex > 0){
			flyQueue.Enqueue(Tuple.Create(type, count, pos));
			return;
		}
		this.type = type;
		this.count = count;
		this.pos = pos;

		switch (type)
		{
			// Up to 200, each coin is worth 10 and count / 10 coins fly; above 200, 20 coins fly
			// worth count / 20 each. For example, 125 gives price 10, 12 coins and remainder 5,
			// and 450 gives price 22, 20 coins and remainder 10.
			case 1:{
					if(count <= 200)
					{
						price = 10;
						lastNum = count % 10;
						maxFlyCount = count / 10;
					}else {
						price = count / 20;
						lastNum = count % 20;
						maxFlyCount = 20;
					}
				}
				break;
			// Type 2 sends count coins worth 1 each, with no remainder.
			case 2:{
					price = 1;
					lastNum = 0;
					maxFlyCount = count;
				}
				break;
		}

		// A remainder adds one more coin, so 125 spawns 13 flies.
		if(lastNum != 0){
			maxFlyCount++;
		}

		addFly();
    }

    public void addFly()
    {
		// Each call spawns one coin at the burst's start position and sends it toward the counter
		// icon's world position, with a random horizontal offset from 0 to 0.15.
		var fly = Instantiate(Resources.Load("prefab/common/fly")) as GameObject;
		fly.transform.SetParent(flyNode);
		fly.transform.localPosition = pos;
		fly.transform.localScale = new Vector3(1,1,1);
		float offsetx = UnityEngine.Random.Range(0f,0.15f);

		switch (type)
		{
			case 1:{
					// Only the last coin of a type-1 burst carries the remainder. For 125, the
					// coin at flyIndex 12 gets 5 and the others get 0.
					if(flyIndex == maxFlyCount - 1 && lastNum != 0){
						fly.GetComponent<Fly>().flyToPos(type,price,tf_img_coin.position,offsetx,0.2f,lastNum);
					}else {
						fly.GetComponent<Fly>().flyToPos(type,price,tf_img_coin.position,offsetx,0.2f,0);
					}
				}
				break;
			case 2:{
					fly.GetComponent<Fly>().flyToPos(type,price,tf_img_coin.position,offsetx,0.2f,lastNum);
				}
				break;
		}

		// Spawns the next coin every 0.05 seconds until maxFlyCount coins exist, then resets
		// flyIndex and starts the next waiting play from zero.
		if(flyIndex < maxFlyCount - 1){
			Invoke("addFly",0.05f);
			flyIndex ++;
		}else {
			flyIndex = 0;
			// flyIndex is already back to 0, so play starts the dequeued burst at once instead of
			// queuing it again.
			if(flyQueue.Count > 0){
				var next = flyQueue.Dequeue();
				play(next.Item1, next.Item2, next.Item3);
			}
		}
    }

    void OnDestroy()
    {
        // This removes every handler that RegisterEvent added, so EventCenter no longer refers to
        // this component once it is destroyed.
        RemoveEvent();
    }
}
