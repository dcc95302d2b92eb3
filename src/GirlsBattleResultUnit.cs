/*
 * Shows the battle result screen once the battle manager raises its result-start event. It copies
 * each part of the battle response into local fields, using an empty default where a part is null.
 * It then sets the images and either opens a tutorial popup or shows the first-clear and event
 * bonus popups, followed by a queued sequence of result steps. That queue holds pairs of a
 * coroutine that plays a step and a callback that jumps to the step's finished state. Only the
 * head runs, and a step moves on by removing the head and starting the next one, on its own, on a
 * screen tap, or when an auto-skip timer runs out. Once the queue is empty, a tap leads to the
 * friend request popup or to the scene change in GoToBattleTop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataHolder;
using FriendPopup;
using GetItemEffect;
using Battle;
using CardDetail;
using Sound;

public class GirlsBattleResultUnit : AttachUnitChildBehaviour
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable; DisplayReward reaches Controller_ResultOther
	/// through it instead of through this.
	/// </summary>
	internal static GirlsBattleResultUnit girlsBattleResult;
	/// <summary>
	/// Looked up with FindObjectOfType each time CheckApplyFriend opens the friend request popup.
	/// </summary>
	FriendPopupUnit friendPopupUnit;
	/// <summary>
	/// Found with FindObjectOfType on first use in ShowCardDetail and reused after that.
	/// </summary>
	CardDetailUnit cardDetailUnit;
	/// <summary>
	/// The battle manager this result reads, which is the static BattleManagerUnit.battleManager.
	/// </summary>
	BattleManagerUnit battleManager { get { return BattleManagerUnit.battleManager; } }

	[SerializeField][Header("Object_UI")] GameObject Object_UI;
	[SerializeField] UIPanel Panel_Result;
	[SerializeField] UISprite Sprite_Result;
	[SerializeField] UISprite Sprite_Result_Bg;
	[SerializeField] ParticleSystem Brilliant_Effect;
	[SerializeField] UIButton Button_Back;

	[SerializeField][Header("Object_Result")] GameObject Panel_Common;
	[SerializeField] GameObject Panel_Result_Class;
	[SerializeField] GameObject Panel_Result_StoryPt;
	[SerializeField] GameObject Panel_Result_Other;
	[SerializeField] UITexture Texture_BG;

	[SerializeField][Header("Panel_Common")] UITexture Texture_Chara;
	[SerializeField] GameObject Object_Balloon;
	[SerializeField] UILabel Label_Balloon;

	/// <summary>
	/// Full-screen tap catcher. Its onClick handler is swapped with EventDelegate.Set at each
	/// stage, which replaces the previous handler, so a tap does whatever stage was wired last:
	/// advance, next reward, friend check or leave.
	/// </summary>
	[SerializeField][Header("TouchScreen")] GameObject Panel_TouchScreen;
	[SerializeField] UIEventTrigger TouchScreen;

	/// <summary>
	/// The Skip button, wired to OnSkip in DisplayStartResult; steps show or hide this panel to
	/// control when skipping is allowed.
	/// </summary>
	[SerializeField][Header("Skip")] GameObject Panel_Skip;
	[SerializeField] UIEventTrigger Skip;

	[SerializeField][Header("Panel_MemberPowerupPopup")] GameObject memberPowerupPopup;
	[SerializeField] BattleMemberPowerupPopupController memberPowerupPopupController;
	[SerializeField] UIEventTrigger skipMember;
	/// <summary>
	/// Becomes true once the powerup popup has finished on its own, so that
	/// AfterDisplayPowerupPopup does not call SkipAnimation on an animation that is already over.
	/// </summary>
	private bool isMemberNoSkip = false;

	[Header("Particle")]
	public GameObject Particle;
	[SerializeField] ParticleSystem effectShine;

	[SerializeField][Header("Controller")] GirlsBattleResultClassController Controller_ResultClass;
	[SerializeField]GirlsBattleResultStoryPtController Controller_ResultStoryPt;
	[SerializeField]GirlsBattleResultOtherController Controller_ResultOther;
	public GirlsBattleResultAnimationController Controller_Animation;
	/// <summary>
	/// These response copies start as empty objects, and GetData replaces each one with the
	/// response value or a fresh empty instance, so later code can read Count and flags without
	/// null checks on the first access.
	/// </summary>
	public BattlePlay.PerformEffectsFlagData performEffectsFlagData = new BattlePlay.PerformEffectsFlagData ();
	public List<BattlePlay.FirstClearedRewordInfo> first_cleared_reword_info = new List<BattlePlay.FirstClearedRewordInfo> ();
	public List<BattlePlay.EventRewordInfo> event_reword_info = new List<BattlePlay.EventRewordInfo> ();
	public List<BattlePlay.GetRewordList> get_reward_list = new List<BattlePlay.GetRewordList> ();
	public BattlePlay.LevelUpInfo levelUpInfo = new BattlePlay.LevelUpInfo ();
	public BattlePlay.BattleClassUpInfo classUpInfo = new BattlePlay.BattleClassUpInfo ();
	public BattlePlay.ResultDisplayInfo result_display_info = new BattlePlay.ResultDisplayInfo();
	/// <summary>
	/// Consumed from the front together with get_reward_list by NextCheckLoop; AfterDisplayReward
	/// indexes get_reward_list with the same index i, so that list needs at least as many entries
	/// as this one.
	/// </summary>
	public List<GameObject> RewardItemList = new List<GameObject> ();
	public BattlePlay.StoryInfo storyInfo = new BattlePlay.StoryInfo();
	public DataHolder.FriendEntity friend_request_info = new FriendEntity ();
	public List<BattlePlay.MemberGrowthData> member_growth_data = new List<BattlePlay.MemberGrowthData> ();

	public int total_before_exp;
	/// <summary>
	/// Experience figures for the rank gauge: with now_experience 300 and next_rank_experience 200,
	/// totalRankExp becomes 500; total_before_exp is built the same way from the values before the
	/// level change.
	/// </summary>
	public int currentExp;
	private int nextRankExp;
	public int totalRankExp;

	/// <summary>
	/// isTutorial and step are set in OnStartCoroutine from the user's tutorial value, and
	/// CheckApplyFriend reads them again to choose the final tap action.
	/// </summary>
	private bool isTutorial = false;
	private int step = 0;

	public bool isAnimationPlaySe = false;
	public bool RewardPlayFlag = false;
	/// <summary>
	/// Set true here once the drop sound has been played in AfterDisplayReward.
	/// </summary>
	public bool isRewardDropPlaySe = false;

	private bool isRewardPlaySe = false;

	/// <summary>
	/// Seconds read from external text; zero makes CountAutoSkip return at once, so no automatic
	/// advance happens.
	/// </summary>
	private float autoSkipTime;
	/// <summary>
	/// Guards the tap panel against advancing twice. SetTouchScreen clears it, and the first tap or
	/// the expiry of the timer sets it, so the second one of the two does nothing.
	/// </summary>
	private bool isAutoSkip;

	#region Init
	/// <summary>
	/// Pairs a step's play coroutine with the callback Skip uses to finish the step at once; each
	/// after-callback is expected to leave the UI as the play coroutine would and then advance or
	/// open the tap panel.
	/// </summary>
	private struct S_BATTLE_RESULT_EFFECT
	{
		public EffectFunction func_ef;
		public EffectAfterFunction func_ef_after;

		public S_BATTLE_RESULT_EFFECT(
			EffectFunction k_func, EffectAfterFunction k_func_after
		)
		{
			this.func_ef = k_func;
			this.func_ef_after = k_func_after;
		}
	}

	/// <summary>
	/// Tells ShowCardDetail which loop to resume when the card detail view closes.
	/// </summary>
	private enum RewardType
	{
		CLASS_UP,
		LEVEL_UP,
		DROP,
	}

	/// <summary>
	/// Queue of result steps built by DisplayStartResult; the head is the step currently playing,
	/// and it is removed only when that step advances.
	/// </summary>
	List<S_BATTLE_RESULT_EFFECT> funcResultList;
	delegate IEnumerator EffectFunction();
	delegate void EffectAfterFunction();

	/// <summary>
	/// Subscribes to the battle manager's result-start event while enabled; OnDisable removes the
	/// handler, so a disabled unit does not start a result.
	/// </summary>
	private void OnEnable()
	{
		girlsBattleResult = this;
		BattleManagerUnit.OnBattleResultStart += OnStart;
	}
		
	private void OnDisable()
	{
		girlsBattleResult = null;
		BattleManagerUnit.OnBattleResultStart -= OnStart;
	}

	public void OnStart()
	{
		StartCoroutine (OnStartCoroutine ());
	}
	/// <summary>
	/// Keeps the unit off screen at x 2000 until the battle atlas has loaded, then brings it back.
	/// GetData has to run before SetImage because SetImage reads result_display_info. At tutorial
	/// step 41 the boss-end tutorial popup replaces the whole result animation.
	/// </summary>
	private IEnumerator OnStartCoroutine()
	{
		transform.localPosition = new Vector3 (2000f, 0f, 0f);
		InstatiateController instantiateController = InstatiateController.Instance;
		while (!instantiateController.IsLoadFinished ("battle_atlas"))
		{
			yield return null;
		}
		transform.localPosition = Vector3.zero;
		GetData ();
		SetImage ();
		InitPanelObject ();
		step = battleManager.userEntity.tutorial;
		isTutorial = battleManager.CheckTutorial (step);
		if (isTutorial && step == 41)
		{
			battleManager.battleTutorialController.ShowBossEndTutorialPopup ();
		}
		else 
		{
			//プレイアニメーション
			CheckBonus();	
		}
	}
	/// <summary>
	/// Resets all three result controllers and hides the result panels, the tap panel and the skip
	/// panel, so every step starts from a hidden state.
	/// </summary>
	private void InitPanelObject()
	{
		Controller_ResultClass.Init ();
		Controller_ResultStoryPt.Init ();
		Controller_ResultOther.Init ();
		Panel_Result_Class.SetActive (false);
		Panel_Result_StoryPt.SetActive (false);
		Panel_Result_Other.SetActive (false);
		Panel_TouchScreen.SetActive (false);
		Panel_Skip.SetActive (false);
		return;
	}

	/// <summary>
	/// Each block takes the response value if it is not null and otherwise a new empty instance.
	/// get_reward_list comes from result_display_info, so it depends on that block having run
	/// first.
	/// </summary>
	void GetData()
	{
		if (battleManager.battlePlayResponseData.perform_effects_flag_data == null) 
		{
			performEffectsFlagData = new BattlePlay.PerformEffectsFlagData ();
		}
		else
		{
			performEffectsFlagData = battleManager.battlePlayResponseData.perform_effects_flag_data;
		}
		if (battleManager.battlePlayResponseData.first_cleared_reword_info == null) 
		{
			first_cleared_reword_info = new List<BattlePlay.FirstClearedRewordInfo> ();
		}
		else
		{
			first_cleared_reword_info = battleManager.battlePlayResponseData.first_cleared_reword_info;
		}
		if (battleManager.battlePlayResponseData.event_reword_info == null) 
		{
			event_reword_info = new List<BattlePlay.EventRewordInfo>();
		}
		else
		{
			event_reword_info = battleManager.battlePlayResponseData.event_reword_info;
		}
		if (battleManager.battlePlayResponseData.level_up_info == null) 
		{
			levelUpInfo = new BattlePlay.LevelUpInfo();
		}
		else
		{
			levelUpInfo = battleManager.battlePlayResponseData.level_up_info;
		}
		if (battleManager.battlePlayResponseData.battle_class_up_info == null)
		{
			classUpInfo = new BattlePlay.BattleClassUpInfo ();
		} else 
		{
			classUpInfo = battleManager.battlePlayResponseData.battle_class_up_info;
		}
		if (battleManager.battlePlayResponseData.result_display_info == null)
		{
			result_display_info = new BattlePlay.ResultDisplayInfo ();
		} 
		else
		{
			result_display_info = battleManager.battlePlayResponseData.result_display_info;
		}
		if (result_display_info.get_reward_list == null) 
		{
			get_reward_list = new List<BattlePlay.GetRewordList> ();
		}
		else
		{
			get_reward_list = result_display_info.get_reward_list;
		}
		if (battleManager.battlePlayResponseData.story_info == null)
		{
			storyInfo = new BattlePlay.StoryInfo ();
		} 
		else
		{
			storyInfo = battleManager.battlePlayResponseData.story_info;
		}
		if (battleManager.battlePlayResponseData.friend_request_info == null)
		{
			friend_request_info = new DataHolder.FriendEntity ();
		} 
		else
		{
			friend_request_info = battleManager.battlePlayResponseData.friend_request_info;
		}
		if (battleManager.battlePlayResponseData.member_growth_data == null) 
		{
			member_growth_data = new List<BattlePlay.MemberGrowthData> ();
		}
		else
		{
			member_growth_data = battleManager.battlePlayResponseData.member_growth_data;
		}

		//経験値計算用
		currentExp = battleManager.menuEntity.player_info.now_experience;
		nextRankExp = battleManager.menuEntity.player_info.next_rank_experience;
		totalRankExp = currentExp + nextRankExp;
		total_before_exp = levelUpInfo.before_change_next_rank_experience + levelUpInfo.before_change_experience;

		// The text is passed through string.Format with "{0}" and then parsed as a float, for
		// example "3" gives an auto-skip of three seconds.
		string autoSkipTimeStr = string.Format("{0}", SingletonBehaviour<ExternalTextController>.Instance.GetText("girls_battle_result_label_auto_skip_time"));
		if(autoSkipTimeStr != null){
			autoSkipTime = float.Parse(autoSkipTimeStr);
		}else{
			autoSkipTime = 0;
		}
			

		//チャットバルーンのセット
		//カード
		if(battleManager.battlePlayResponseData.display_card_info != null)
		{
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (
				ImageLoader.CardImageType.CHARA_FULL, Texture_Chara, 
				battleManager.battlePlayResponseData.display_card_info.m_card_item_id
			);
		}else{
			Texture_Chara.mainTexture = null;
		}
	
		//表示判定
		if(battleManager.battlePlayResponseData.display_card_info != null){
			//コメント
			if(!string.IsNullOrEmpty(battleManager.battlePlayResponseData.display_card_info.comment))
			{
				Label_Balloon.text = string.Format(
					SingletonBehaviour<ExternalTextController>.Instance.GetText("girls_battle_result_template_balloon_text"),
					battleManager.battlePlayResponseData.display_card_info.comment
				);
				Object_Balloon.SetActive (true);
			}else{
				Label_Balloon.text = null;
				Object_Balloon.gameObject.SetActive (false);
			}
		}else{
			Label_Balloon.text = null;
			Object_Balloon.gameObject.SetActive (false);
		}
	

	}
	/// <summary>
	/// Loads the background only when no texture is set yet, so a result shown again reuses it. A
	/// result of 1 shows the win sign and 2 shows the lose sign; any other value clears the sprite
	/// name and hides the sign background. The brilliant effect is stopped in every case except a
	/// win.
	/// </summary>
	private void SetImage()
	{
		//背景image
		if(Texture_BG.mainTexture == null)
		{
			string bg = SingletonBehaviour<ExternalTextController> .Instance.GetText ("girls_battle_result_template_background_file_path");
			SingletonBehaviour<ImageLoader> .Instance.LoadGeneralImage (Texture_BG,bg);
		}

		//LOSE,WINのみのサイン
		//普通にSpriteにいれるだけだとサイン周りに絵が残り、月影のBGが二枚になる為SpriteNameをnullにした
		if(Sprite_Result == null)
		{
			return;
		}
		if (result_display_info.result == 1)
		{
			Sprite_Result.spriteName = "object_char_result_win";
			if (null != Sprite_Result_Bg) {
				Sprite_Result_Bg.gameObject.SetActive (true);
			}
		}
		else if(result_display_info.result == 2)
		{
			Sprite_Result.spriteName = "object_char_result_lose";
			Brilliant_Effect.Stop ();
			if (null != Sprite_Result_Bg) {
				Sprite_Result_Bg.gameObject.SetActive (true);
			}
		}
		else
		{
			Sprite_Result.spriteName = null;
			Brilliant_Effect.Stop ();
			if (null != Sprite_Result_Bg) {
				Sprite_Result_Bg.gameObject.SetActive (false);
			}
		}
	}

	#endregion

	#region DisplayAnimation
	/// <summary>
	/// Builds the queue in display order and starts its head. It always has at least six entries.
	/// For example, with no class up, a level up, two drops and no member growth, the queue is
	/// Param, NextAnimation_Auto, StoryPt, Exp, LevelUp, Pt, Reward, which is seven steps.
	/// </summary>
	void DisplayStartResult()
	{
		funcResultList = new List<S_BATTLE_RESULT_EFFECT>();

		funcResultList.Add(new S_BATTLE_RESULT_EFFECT(
			new EffectFunction(DisplayResultClass_Param),
			new EffectAfterFunction(AfterDisplayResultClass_Param)
		));

		// A class up adds the class-up step and the new-parameter step; otherwise an
		// auto-advancing tap wait takes their place after the parameter display.
		if (performEffectsFlagData.up_class_flag)
		{
			funcResultList.Add(new S_BATTLE_RESULT_EFFECT(
				new EffectFunction(DisplayResultClass_ClassUp),
				new EffectAfterFunction(AfterDisplayResultClass_ClassUp)
			));
			funcResultList.Add (new S_BATTLE_RESULT_EFFECT (
				new EffectFunction (DisplayResultClass_NewParam),
				new EffectAfterFunction (AfterDisplayResultClass_NewParam)
			));
		}else{
			funcResultList.Add(new S_BATTLE_RESULT_EFFECT(
				new EffectFunction(DisplayNextAnimation_Auto),
				new EffectAfterFunction(AfterDisplayNextAnimation_Auto)
			));
		}

		funcResultList.Add(new S_BATTLE_RESULT_EFFECT(
			new EffectFunction(DisplayResultStoryPt),
			new EffectAfterFunction(AfterDisplayResultStoryPt)
		));

		funcResultList.Add(new S_BATTLE_RESULT_EFFECT(
			new EffectFunction(DisplayResultOther_Exp),
			new EffectAfterFunction(AfterDisplayResultOther_Exp)
		));

		if(performEffectsFlagData.up_level_flag)
		{
			funcResultList.Add(new S_BATTLE_RESULT_EFFECT(
				new EffectFunction(DisplayResultOther_LevelUp),
				new EffectAfterFunction(AfterDisplayResultOther_LevelUp)
			));
		}

		funcResultList.Add(new S_BATTLE_RESULT_EFFECT(
			new EffectFunction(DisplayResultOther_Pt),
			new EffectAfterFunction(AfterDisplayResultOther_Pt)
		));

		//報酬機能
		if (get_reward_list.Count > 0) 
		{
			funcResultList.Add (new S_BATTLE_RESULT_EFFECT (
				new EffectFunction (DisplayReward),
				new EffectAfterFunction (AfterDisplayReward)
			));
		}else{
			funcResultList.Add(new S_BATTLE_RESULT_EFFECT(
				new EffectFunction(DisplayNextAnimation),
				new EffectAfterFunction(AfterDisplayNextAnimation)
			));
		}

		//キャラクター成長演出
		if(performEffectsFlagData.member_growth_flag)
		{
			funcResultList.Add (new S_BATTLE_RESULT_EFFECT (
				new EffectFunction (DisplayPowerupPopup),
				new EffectAfterFunction (AfterDisplayPowerupPopup)
			));
		}

		Panel_Skip.SetActive (true);
		EventDelegate.Set (Skip.onClick, OnSkip);
		StartCoroutine (EffectResultPlay (funcResultList));
	}
	/// <summary>
	/// Starts the new head if any steps remain. When the queue is empty it opens the final tap that
	/// leads to CheckApplyFriend.
	/// </summary>
	private void checkEffectList(List<S_BATTLE_RESULT_EFFECT> List)
	{
		if (List == null) {
			return;
		}
		//リストが一つでもあれば次へ
		if (List.Count > 0) {
			StartCoroutine (EffectResultPlay (List));
		} else {
			//リクエストでチェックしなおす
			CheckResultAnimationAfter();
		}
	}

	void CheckResultAnimationAfter()
	{
		//一旦
		Panel_TouchScreen.SetActive(true);
		EventDelegate.Set(TouchScreen.onClick, CheckApplyFriend);
	}

	/// <summary>
	/// Runs only the head of the list; callers make sure the list is not empty, since
	/// checkEffectList tests Count and DisplayStartResult always adds entries.
	/// </summary>
	IEnumerator EffectResultPlay(List<S_BATTLE_RESULT_EFFECT> effectList)
	{
		yield return StartCoroutine (effectList [0].func_ef ());
	}

	/// <summary>
	/// The single way a step advances: drop the finished head, then play the next one or go to the
	/// end of the result.
	/// </summary>
	void PlayEffectAnimation()
	{
		if(funcResultList.Count > 0)funcResultList.RemoveAt (0);
		checkEffectList (funcResultList);
	}

	/// <summary>
	/// StopAllCoroutines ends the head's play coroutine and any auto-skip countdown. The head's
	/// after-callback then shows its finished state and usually advances by itself. With an empty
	/// queue it hides Skip and opens the final tap.
	/// </summary>
	public void OnSkip(){
		StopAllCoroutines();
		if(funcResultList == null){
			return;
		}
		if(funcResultList.Count > 0){
			funcResultList[0].func_ef_after();
		}else{
			Panel_Skip.SetActive(false);
			CheckResultAnimationAfter();
		}

	}
		
	/// <summary>
	/// The first call wins: a tap and an expired timer can both reach here, and isAutoSkip makes
	/// the later one return. It closes the powerup popup and the tap panel before advancing.
	/// </summary>
	void OnTouchScreen()
	{
		if(isAutoSkip)
		{
			return;
		}

		isAutoSkip = true;
		//オートカウントストップ
		StopCoroutine(CountAutoSkip());
		//パネル解除
		if (memberPowerupPopup.activeSelf) 
		{
			memberPowerupPopup.SetActive (false);
		}
		if (Panel_TouchScreen.activeSelf) 
		{
			Panel_TouchScreen.SetActive (false);
		}

		//シークエンス確立
		PlayEffectAnimation ();
	}

	/// <summary>
	/// Wires the tap panel to OnTouchScreen and clears isAutoSkip; with autoSkip true it also
	/// starts the countdown that taps for the user.
	/// </summary>
	public void SetTouchScreen(bool autoSkip = false)
	{
		EventDelegate.Set (TouchScreen.onClick, OnTouchScreen);
		Panel_TouchScreen.SetActive (true);

		//スキップを有効にするかどうか
		isAutoSkip = false;
		if (autoSkip) 
		{
			StartCoroutine (CountAutoSkip ());
		}
	}

	/// <summary>
	/// Waits before offering the tap, so a tap made during a closing animation does not advance too
	/// early.
	/// </summary>
	IEnumerator SetTouchScreenCoroutine (bool autoSkip, float time)
	{
		yield return new WaitForSeconds (time);
		SetTouchScreen (autoSkip);
	}

	public void SetSkipPanel(bool active)
	{
		Panel_Skip.SetActive (active);
	}

	/// <summary>
	/// Counts autoSkipTime down by the frame delta. With 3 seconds it runs about three seconds of
	/// frames and then advances as a tap would, unless a tap or skip set isAutoSkip first.
	/// </summary>
	IEnumerator CountAutoSkip()
	{
		if(autoSkipTime == 0){
			yield break;
		}
		float timer = autoSkipTime;
		while(timer > 0f)
		{
			if (isAutoSkip) 
			{
				yield break;
			}
			timer -= Time.deltaTime;
			yield return null;
		}
		if (!isAutoSkip) 
		{
			OnTouchScreen ();
			isAutoSkip = true;
		}
	}



	#endregion

	#region SE関連

	/// <summary>
	/// Plays the sound only while isPlayFlag is false; callers are left to set their flag
	/// afterwards so it is not played again.
	/// </summary>
	public void CheckPlaySe(string seKeyName , bool isPlayFlag){
		if(string.IsNullOrEmpty(seKeyName)){
			return;
		}
		if (!isPlayFlag) {
			SceneSoundManager.instance.SetSE (seKeyName);
		}
	}

	#endregion

	/// <summary>
	/// At tutorial step 121 the battle type is forced to the tutorial case, which always returns to
	/// the battle scene with type Training. In the other cases an empty next_transit_scene also
	/// returns there; otherwise the named scene is loaded. The GIRLS_RESULT case and the default
	/// case run the same code.
	/// </summary>
	public void GoToBattleTop()
	{
		battleManager.ActiveMenu ();

		BattleConfig.NowBattleType now_type = battleManager.nowBattleType;
		int tutorial = battleManager.userEntity.tutorial;
		bool isTutorial = battleManager.CheckTutorial (tutorial);
		if (isTutorial && tutorial == 121) 
		{
			now_type = BattleConfig.NowBattleType.TURTRIAL;
		}

		var parameters = new Dictionary<string, object>{ { "type", "Training" } };
		switch (now_type) 
		{
		case BattleConfig.NowBattleType.GIRLS_RESULT:
		{
			if (string.IsNullOrEmpty (battleManager.battlePlayResponseData.next_transit_scene)) 
			{
				battleManager.Controller.GotoScene (SceneNameType.BATTLE, parameters, true,SceneTransition.FadeAnimationType.FADE_BLACK);
			} 
			else 
			{
				//ストーリー監督部分 //クリアミッションが入っていたら監督をチェンジする
				SceneNameType jumpScene = SceneNameUtility.GetSceneTypeByName (battleManager.battlePlayResponseData.next_transit_scene);
				// For the story map the Training parameters are dropped; they are replaced by
				// view, routeId and spotId only when the menu data has a cleared mission with a
				// non-zero route id, and are otherwise passed as null.
				if(jumpScene == SceneNameType.STORY_MAP){
					parameters = null;
					var menuData = GlobalData.Instance.apiCommon.GetMenuData ();
					if(menuData.clear_mission_info != null && menuData.clear_mission_info.route_id != 0){
						parameters = new Dictionary<string, object>(){ 
							{"view", "map"},  
							{"routeId",menuData.clear_mission_info.route_id},
							{"spotId",menuData.clear_mission_info.spot_id}
						};
					}
				}
				battleManager.Controller.GotoScene (jumpScene, parameters, true,SceneTransition.FadeAnimationType.FADE_BLACK);
			}
			break;
		}
		case BattleConfig.NowBattleType.TURTRIAL:
		{
			battleManager.Controller.GotoScene (SceneNameType.BATTLE, parameters, true,SceneTransition.FadeAnimationType.FADE_BLACK);
			break;
		}
		default:
		{
			if (string.IsNullOrEmpty (battleManager.battlePlayResponseData.next_transit_scene)) 
			{
				battleManager.Controller.GotoScene (SceneNameType.BATTLE, parameters, true,SceneTransition.FadeAnimationType.FADE_BLACK);
			} 
			else 
			{
				//ストーリー監督部分 //クリアミッションが入っていたら監督をチェンジする
				var jumpScene = SceneNameUtility.GetSceneTypeByName (battleManager.battlePlayResponseData.next_transit_scene);
				if(jumpScene == SceneNameType.STORY_MAP){
					parameters = null;
					var menuData = GlobalData.Instance.apiCommon.GetMenuData ();
					if(menuData.clear_mission_info != null && menuData.clear_mission_info.route_id != 0){
						parameters = new Dictionary<string, object>(){ 
							{"view", "map"},  
							{"routeId",menuData.clear_mission_info.route_id},
							{"spotId",menuData.clear_mission_info.spot_id}
						};
					}
				}
				battleManager.Controller.GotoScene (jumpScene, parameters, true,SceneTransition.FadeAnimationType.FADE_BLACK);
			}
			break;
		}
		}
	}
	#region クラスランク表示

	/// <summary>
	/// Slides in the class panel, waits one frame, then plays the parameter animation and polls the
	/// controller's finished flag. The flag is reset before advancing so the next wait on the same
	/// controller does not pass at once.
	/// </summary>
	private IEnumerator DisplayResultClass_Param()
	{
		Controller_Animation.SlideInResultPanel (Panel_Result_Class);
		yield return null;
		Panel_Skip.SetActive (true);
		Controller_ResultClass.PlayResultClass_Param ();

		while (!Controller_ResultClass.isResultClassFinished) 
		{
			yield return null;
		}
		Controller_ResultClass.isResultClassFinished = false;

		PlayEffectAnimation ();
	}

	/// <summary>
	/// Snaps the slide-in and the parameter display to their end state and shows only the class
	/// panel, then advances as the play coroutine would.
	/// </summary>
	private void AfterDisplayResultClass_Param()
	{
		Panel_Skip.SetActive (false);
		StopAllCoroutines ();

		Controller_Animation.SkipSlideInResultPanel (Panel_Result_Class);
		Panel_Result_Class.SetActive (true);
		Panel_Result_StoryPt.SetActive (false);
		Panel_Result_Other.SetActive (false);

		Controller_ResultClass.AfterPlayResultClass_Param ();
		Controller_ResultClass.isResultClassFinished = false;

		PlayEffectAnimation ();
	}
	#endregion

	#region クラス昇格

	/// <summary>
	/// Skip is hidden while the class-up animation plays, so it cannot be cut short by the Skip
	/// button.
	/// </summary>
	private IEnumerator DisplayResultClass_ClassUp()
	{
		Panel_Skip.SetActive (false);
		Controller_ResultClass.PlayResultClass_ClassUp ();

		while (!Controller_ResultClass.isResultClassFinished) 
		{
			yield return null;
		}
		Controller_ResultClass.isResultClassFinished = false;

		PlayEffectAnimation ();
		yield break;
	}

	private void AfterDisplayResultClass_ClassUp()
	{
		StopAllCoroutines ();
		Controller_ResultClass.isResultClassFinished = false;
		PlayEffectAnimation ();
	}


	/// <summary>
	/// Unlike the earlier steps this does not advance by itself: after a 0.3 second pause it opens
	/// the tap panel with auto skip.
	/// </summary>
	private IEnumerator DisplayResultClass_NewParam()
	{
		Panel_Skip.SetActive (true);
		Controller_ResultClass.PlayResultClass_NewParam ();

		while (!Controller_ResultClass.isResultClassFinished) 
		{
			yield return null;
		}
		Controller_ResultClass.isResultClassFinished = false;

		yield return new WaitForSeconds (0.3f);
		SetTouchScreen (true);
	}

	private void AfterDisplayResultClass_NewParam()
	{
		Panel_Skip.SetActive (false);
		StopAllCoroutines ();

		Controller_ResultClass.AfterPlayResultClass_NewParam ();
		Controller_ResultClass.isResultClassFinished = false;

		SetTouchScreen (true);
	}

	#endregion

	#region ストーリーポイント

	/// <summary>
	/// Waits a fixed 1.3 seconds instead of a finish flag from the controller, then offers an
	/// auto-skipping tap.
	/// </summary>
	private IEnumerator DisplayResultStoryPt()
	{
		Panel_Result_Class.SetActive (false);
		Panel_Result_StoryPt.SetActive (true);
		Panel_Result_Other.SetActive (false);
		yield return null;

		Panel_Skip.SetActive (true);
		Controller_ResultStoryPt.PlayResultStoryPt ();
		yield return new WaitForSeconds (1.3f);

		SetTouchScreen (true);
	}

	private void AfterDisplayResultStoryPt()
	{
		Panel_Skip.SetActive (false);
		StopAllCoroutines ();
		Panel_Result_Class.SetActive (false);
		Panel_Result_StoryPt.SetActive (true);
		Panel_Result_Other.SetActive (false);
		Controller_ResultStoryPt.AfterPlayResultStoryPt ();
		SetTouchScreen (true);
	}

	#endregion

	#region ExpPt

	/// <summary>
	/// Switches to the other-results panel and waits for the experience animation to report
	/// finished before advancing.
	/// </summary>
	private IEnumerator DisplayResultOther_Exp()
	{
		Panel_Result_Class.SetActive (false);
		Panel_Result_StoryPt.SetActive (false);
		Panel_Result_Other.SetActive (true);
		yield return null;

		Panel_Skip.SetActive (true);
		Controller_ResultOther.PlayResultOther_Exp ();

		while (!Controller_ResultOther.isResultOtherFinished) 
		{
			yield return null;
		}
		Controller_ResultOther.isResultOtherFinished = false;

		PlayEffectAnimation ();
	}

	private void AfterDisplayResultOther_Exp()
	{
		Panel_Skip.SetActive (false);
		StopAllCoroutines ();
		Panel_Result_Class.SetActive (false);
		Panel_Result_StoryPt.SetActive (false);
		Panel_Result_Other.SetActive (true);
		Controller_ResultOther.AfterPlayResultOther_Exp ();
		Controller_ResultOther.isResultOtherFinished = false;
		PlayEffectAnimation ();
	}

	#endregion

	#region LevelUP

	/// <summary>
	/// Plays the level-up animation and after one second the popup; this coroutine does not advance
	/// the queue itself. The level-up reward loop in CheckUpReward calls PlayEffectAnimation once
	/// its list is empty.
	/// </summary>
	private IEnumerator DisplayResultOther_LevelUp()
	{
		Panel_Skip.SetActive (false);
		yield return new WaitForSeconds (0.1f);
		Controller_ResultOther.DisplayLevelUpAnimation ();
		yield return new WaitForSeconds (1f);
		Controller_ResultOther.DisplayLevelUpPopup ();
		yield break;
	}

	private void AfterDisplayResultOther_LevelUp()
	{
		StopAllCoroutines ();
		PlayEffectAnimation ();
	}

	#endregion

	#region Pt

	/// <summary>
	/// Plays the point animation on the same panel and advances when the controller's finished flag
	/// is set.
	/// </summary>
	private IEnumerator DisplayResultOther_Pt()
	{
		Panel_Skip.SetActive (true);
		Controller_ResultOther.PlayResultOther_Pt ();
		while (!Controller_ResultOther.isResultOtherFinished) 
		{
			yield return null;
		}
		Controller_ResultOther.isResultOtherFinished = false;

		PlayEffectAnimation ();
	}

	private void AfterDisplayResultOther_Pt()
	{
		Panel_Skip.SetActive (false);
		StopAllCoroutines ();
		Controller_ResultOther.AfterPlayResultOther_Pt ();
		Controller_ResultOther.isResultOtherFinished = false;
		PlayEffectAnimation ();
	}

	/// <summary>
	/// Shows the member growth popup after 0.3 seconds with its skip button pointed at
	/// AfterDisplayPowerupPopup. The completion callback marks the popup as finished, hides that
	/// skip button and offers a tap one second later without auto skip.
	/// </summary>
	private IEnumerator DisplayPowerupPopup ()
	{
		Panel_Skip.SetActive (false);
		yield return new WaitForSeconds (0.3f);
		memberPowerupPopup.SetActive (true);
		skipMember.enabled = false;
		isMemberNoSkip = false;
		EventDelegate.Set(skipMember.onClick, AfterDisplayPowerupPopup);
		skipMember.enabled = true;
		memberPowerupPopupController.OnStart (member_growth_data, () => {
			isMemberNoSkip = true;
			skipMember.gameObject.SetActive(false);
			StartCoroutine(SetTouchScreenCoroutine(false, 1f));
		});
		yield return null;
	}

	/// <summary>
	/// If the popup has not finished yet, SkipAnimation jumps it to the end before the delayed tap
	/// is offered; otherwise the tap is offered directly.
	/// </summary>
	private void AfterDisplayPowerupPopup ()
	{
		skipMember.gameObject.SetActive (false);
		StopAllCoroutines ();
		if (!isMemberNoSkip) {
			memberPowerupPopupController.SkipAnimation (member_growth_data, () => {
				StartCoroutine (SetTouchScreenCoroutine (false, 1f));
			});
		} else {
			StartCoroutine (SetTouchScreenCoroutine (false, 1f));
		}
	}

	#endregion

	#region NextAnimation

	//次のアニメーションへのフラグ
	private IEnumerator DisplayNextAnimation()
	{
		SetTouchScreen (false);
		yield return null;
	}
	private void AfterDisplayNextAnimation()
	{
		SetTouchScreen(false);
	}

	//次のアニメーションへのフラグ
	private IEnumerator DisplayNextAnimation_Auto()
	{
		SetTouchScreen (true);
		yield return null;
	}
	private void AfterDisplayNextAnimation_Auto()
	{
		SetTouchScreen(true);
	}

	#endregion
	#region 報酬

	/// <summary>
	/// Bonus popups for first clear and event rewards come before the queued result steps; without
	/// either flag the queue starts at once.
	/// </summary>
	public void CheckBonus() 
	{
		if(performEffectsFlagData.get_first_clear_reword_flag || performEffectsFlagData.get_event_reword_flag)
		{
			CheckReward ();
		}else{
			DisplayStartResult ();
		}
	}

	/// <summary>
	/// Called again after each bonus popup closes. It drains the first-clear list, then the event
	/// list, then starts the result queue. For example, two first-clear entries and one event entry
	/// give three popups before DisplayStartResult.
	/// </summary>
	private void CheckReward()
	{
		if ( first_cleared_reword_info == null || event_reword_info == null )
		{
			DisplayStartResult ();
			return;
		}
		if (first_cleared_reword_info.Count > 0) 
		{
			DisplayFirstReward ();
		}else if (event_reword_info.Count > 0) 
		{
			DisplayEventReward ();
		}else{
			DisplayStartResult ();
		}
	}
		
	/// <summary>
	/// Shows the head of the first-clear list with the popup that fits its item_type. Closing the
	/// popup destroys it, removes the head and goes through TapReward back to CheckReward. An
	/// unknown type is destroyed and skipped without a popup.
	/// </summary>
	private void DisplayFirstReward()
	{
		GetItemEffectController GetItemEffect = GetItemEffectController.Create();
		switch (first_cleared_reword_info[0].item_type) 
		{
		case "card":
		{
			GetItemEffect.ShowGetCardEffectPopupOnly(
				first_cleared_reword_info[0].card_id,
				first_cleared_reword_info[0].item_name,
				null,
				() => {
					Destroy(GetItemEffect.gameObject);
					if(first_cleared_reword_info.Count > 0){
						first_cleared_reword_info.RemoveAt(0);
					}
					TapReward();
				},
				GetItemEffectController.PopupTitleType.SPECIAL_BONUS
			);
			break;
		}
		case "item":
		{
			GetItemEffect.ShowGetItemEffect(
				first_cleared_reword_info[0].item_thumbnail_image_file_name,
				first_cleared_reword_info[0].item_name,
				null,
				() => {
					Destroy(GetItemEffect.gameObject);
					if(first_cleared_reword_info.Count > 0){
						first_cleared_reword_info.RemoveAt(0);
					}
					TapReward();
				},
				GetItemEffectController.PopupTitleType.SPECIAL_BONUS
			);
			break;
		}
		case "accessory":
		{
			GetItemEffect.ShowGetAccessoryEffect(
				first_cleared_reword_info[0].accessory_id,
				first_cleared_reword_info[0].item_name,
				null,
				() => {
					Destroy(GetItemEffect.gameObject);
					if(first_cleared_reword_info.Count > 0){
						first_cleared_reword_info.RemoveAt(0);
					}
					TapReward();
				},
				GetItemEffectController.PopupTitleType.SPECIAL_BONUS
			);
			break;
		}
		case "craft":
		{
			GetItemEffect.ShowGetCraftEffect(
				first_cleared_reword_info[0].item_thumbnail_image_file_name,
				first_cleared_reword_info[0].item_name,
				null,
				() => {
					Destroy(GetItemEffect.gameObject);
					if(first_cleared_reword_info.Count > 0){
						first_cleared_reword_info.RemoveAt(0);
					}
					TapReward();
				},
				GetItemEffectController.PopupTitleType.SPECIAL_BONUS
			);
			break;
		}
		default:
		{
			Destroy(GetItemEffect.gameObject);
			//スキップ処理
			if(first_cleared_reword_info.Count > 0){
				first_cleared_reword_info.RemoveAt(0);
			}
			TapReward ();
			break;
		}
		}
	}
		
	/// <summary>
	/// Same as DisplayFirstReward but drains event_reword_info.
	/// </summary>
	private void DisplayEventReward()
	{
		GetItemEffectController GetItemEffect = GetItemEffectController.Create();
		switch (event_reword_info[0].item_type) 
		{
		case "card":
		{
			GetItemEffect.ShowGetCardEffectPopupOnly(
				event_reword_info[0].card_id,
				event_reword_info[0].item_name,
				null,
				() => {
					Destroy(GetItemEffect.gameObject);
					if(event_reword_info.Count > 0){
						event_reword_info.RemoveAt(0);
					}
					TapReward();
				},
				GetItemEffectController.PopupTitleType.SPECIAL_BONUS
			);
			break;
		}
		case "item":
		{
			GetItemEffect.ShowGetItemEffect(
				event_reword_info[0].item_thumbnail_image_file_name,
				event_reword_info[0].item_name,
				null,
				() => {
					Destroy(GetItemEffect.gameObject);
					if(event_reword_info.Count > 0){
						event_reword_info.RemoveAt(0);
					}
					TapReward();
				},
				GetItemEffectController.PopupTitleType.SPECIAL_BONUS
			);
			break;
		}
		case "accessory":
		{
			GetItemEffect.ShowGetAccessoryEffect(
				event_reword_info[0].accessory_id,
				event_reword_info[0].item_name,
				null,
				() => {
					Destroy(GetItemEffect.gameObject);
					if(event_reword_info.Count > 0){
						event_reword_info.RemoveAt(0);
					}
					TapReward();
				},
				GetItemEffectController.PopupTitleType.SPECIAL_BONUS
			);
			break;
		}
		case "craft":
		{
			GetItemEffect.ShowGetCraftEffect(
				event_reword_info[0].item_thumbnail_image_file_name,
				event_reword_info[0].item_name,
				null,
				() => {
					Destroy(GetItemEffect.gameObject);
					if(event_reword_info.Count > 0){
						event_reword_info.RemoveAt(0);
					}
					TapReward();
				},
				GetItemEffectController.PopupTitleType.SPECIAL_BONUS
			);
			break;
		}
		default:
		{
			Destroy(GetItemEffect.gameObject);
			//スキップ処理
			if(event_reword_info.Count > 0){
				event_reword_info.RemoveAt(0);
			}
			TapReward ();
			break;
		}
		}
	}
		
	/// <summary>
	/// ここは単純にReward表示
	/// </summary>
	private void TapReward()
	{
		StartCoroutine (TapButtonOk ());
	}
	//タップ後に読み込みに時間がかかるので
	private IEnumerator TapButtonOk()
	{
		yield return new WaitForSeconds (0.3f);
		//次へ
		CheckReward ();
	}

	/// <summary>
	/// Sets up the reward display and, after 0.3 seconds, asks the other-results controller to
	/// check the reward animation.
	/// </summary>
	private IEnumerator DisplayReward()
	{
		girlsBattleResult.Controller_ResultOther.SetReward ();
		yield return new WaitForSeconds (0.3f);
		Controller_ResultOther.CheckRewardAnimation ();
	}

	/// <summary>
	/// When RewardPlayFlag is false, all reward icons are shown at once. Each New badge comes from
	/// battleOptions keyed by the collect_id as a string, and a collect_id of 0 keeps the badge
	/// hidden. The drop sound plays once if any icons exist, then new cards are checked. When the
	/// flag is true the queue advances after half a second through Invoke.
	/// </summary>
	public void AfterDisplayReward()
	{
		//FLAGがfalseの時は演出を再生して次の演出に写る
		if (!RewardPlayFlag) 
		{
			if (RewardItemList != null) {
				for (int i = 0; i < RewardItemList.Count; i++) {
					RewardItemList [i].SetActive (true);
					GameObject newIcon = RewardItemList [i].transform.FindChild ("New_Icon").gameObject;
					newIcon.SetActive (false);
					if (get_reward_list != null && get_reward_list [i].collect_id != 0) {
						newIcon.SetActive (battleManager.battleOptions [get_reward_list [i].collect_id.ToString ()].is_new_mark);
					}
				}
				if (RewardItemList.Count > 0) {
					SceneSoundManager.instance.SetSE ("SE_battle_reward_drop");
					isRewardDropPlaySe = true;
				}
				AfterCheckNewCard ();
			}

		} else {	//演出後の処理
			Invoke("PlayEffectAnimation",0.5f);
		}

	}
	//リストを参照してポップアップ表示
	public void AfterCheckNewCard()
	{
		//死活処理
		StopAllCoroutines ();
		Panel_Skip.SetActive (false);

		//報酬が空だったら次行って
		if (get_reward_list == null) 
		{
			PlayEffectAnimation ();
			return;
		}

		if (get_reward_list.Count > 0) 
		{
			//カードかつドロップかつNewだった場合のみポップアップ表示
			bool newCard = false;
			if (get_reward_list[0].collect_id != 0) {
				newCard = battleManager.battleOptions[get_reward_list[0].collect_id.ToString()].is_new_mark;
			} 
			if (get_reward_list[0].item_type == "card" && newCard) {
				DisplayNewCard ();
			} 
			else 
			{
				NextCheckLoop ();
			}
		} else {
			Panel_TouchScreen.SetActive (true);
			EventDelegate.Set (TouchScreen.onClick, NextRewardAnimation);
		}
	}

	/// <summary>
	/// Removes the head from both reward lists in the same step so their indexes stay matched, then
	/// lets the controller handle the next entry.
	/// </summary>
	private void NextCheckLoop()
	{
		get_reward_list.RemoveAt (0);
		RewardItemList.RemoveAt (0);
		Controller_ResultOther.CheckRewardAnimation ();
	}
	/// <summary>
	/// Looks up the card by collect_id; without a card holder or a matching card the entry is
	/// skipped. Closing the popup opens the card detail view, whose own close resumes the drop
	/// loop.
	/// </summary>
	private void DisplayNewCard()
	{
		if (battleManager.cardDataHolder == null) {
			NextCheckLoop ();
			return;
		}
		List<CardEntity> cardEntityList = battleManager.cardDataHolder.GetCardList ();
		CardEntity cardData = null;
		cardData = battleManager.cardDataHolder.GetCardByCollectId(get_reward_list[0].collect_id);
		if (cardData == null) 
		{
			NextCheckLoop ();
			return;
		}
		GetItemEffectController GetItemEffect = GetItemEffectController.Create();
		GetItemEffect.ShowGetCardEffect(
			cardID: cardData.Item.card_id, name: cardData.Item.name,
			afterAction: null,
			rareNo: cardData.Item.rare, isNew: battleManager.battleOptions[get_reward_list[0].collect_id.ToString()].is_new_mark,
			comment: get_reward_list[0].chara_comment,
			buttonAction: () => {
				Destroy(GetItemEffect.gameObject);
				ShowCardDetail(cardData, RewardType.DROP, get_reward_list);
				Panel_TouchScreen.SetActive (false);
				Particle.SetActive (false);
			},
			titleType: GetItemEffectController.PopupTitleType.GET_CARD, soundType: true
		);
	}

	/// <summary>
	/// The card detail view is opened only when both the view and the card exist. Its close
	/// callback resumes the loop for the reward type: DROP runs NextCheckLoop, LEVEL_UP runs
	/// NextCheckUpRewardLoop on the same list, and CLASS_UP clears the class controller's isPopup
	/// flag.
	/// </summary>
	void ShowCardDetail(CardEntity cardData,RewardType rewardType,List<BattlePlay.GetRewordList> reward_list )
	{
		if (reward_list == null) {
			reward_list = new List<BattlePlay.GetRewordList> ();
		}
		if (null == cardDetailUnit) 
		{
			cardDetailUnit = GameObject.FindObjectOfType<CardDetailUnit> ();
		}
		if (null != cardDetailUnit && cardData != null) {
			// カード詳細表示
			cardDetailUnit.Show (cardData, CardDetailUnit.ViewType.BATTLE_RESULT, () => {
				// 閉じるとき
				if( rewardType == RewardType.DROP ){
					NextCheckLoop();
				}else if( rewardType == RewardType.LEVEL_UP ){
					
					NextCheckUpRewardLoop(reward_list);
				}else if( rewardType == RewardType.CLASS_UP ){
					Controller_ResultClass.isPopup = false;
				}else{
					PlayEffectAnimation();
				}
			});
		}
	}

	//報酬実行の為の分割アニメーション
	private void NextRewardAnimation()
	{
		if (Panel_TouchScreen.activeSelf) {
			Panel_TouchScreen.SetActive (false);
		}
		if (get_reward_list == null) {
			PlayEffectAnimation ();
			return;
		}

		if (get_reward_list.Count > 0) 
		{
			AfterCheckNewCard ();
		}else{
			PlayEffectAnimation ();
		}
	}
	#endregion

	#region アップレベル報酬
	/// <summary>
	/// Level-up card reward popup; a missing card holder or an unknown collect_id skips to the next
	/// entry. Closing the popup goes through the card detail view back into NextCheckUpRewardLoop.
	/// </summary>
	private void DisplayUpRewardCardPopup(List<BattlePlay.GetRewordList> reward_list)
	{
		if (reward_list == null) 
		{
			NextCheckUpRewardLoop (reward_list);
			return;
		}
		if (battleManager.cardDataHolder == null) 
		{
			NextCheckUpRewardLoop (reward_list);
			return;
		}
		List<CardEntity> cardEntityList = battleManager.cardDataHolder.GetCardList ();
		CardEntity cardData = null;
		cardData = battleManager.cardDataHolder.GetCardByCollectId(reward_list[0].collect_id);
		if (cardData == null) 
		{
			NextCheckUpRewardLoop (reward_list);
			return;
		}
		GetItemEffectController GetItemEffect = GetItemEffectController.Create();
		GetItemEffect.ShowGetCardEffect(
			cardID: cardData.Item.card_id, name: cardData.Item.name,
			afterAction: null,
			rareNo: cardData.Item.rare,isNew: battleManager.battleOptions[reward_list[0].collect_id.ToString()].is_new_mark,
			comment: reward_list[0].chara_comment,
			buttonAction: () => {
				Destroy(GetItemEffect.gameObject);
				ShowCardDetail(cardData,RewardType.LEVEL_UP,reward_list);
				Panel_TouchScreen.SetActive (false);
				Particle.SetActive (false);
			},
			titleType: GetItemEffectController.PopupTitleType.GET_CARD,soundType:false
		);

	}

	/// <summary>
	/// Accessory rewards show no card detail; closing the popup moves straight to the next entry.
	/// </summary>
	private void DisplayUpRewardAccessoryPopup(List<BattlePlay.GetRewordList> reward_list)
	{
		if (reward_list == null) 
		{
			NextCheckUpRewardLoop (reward_list);
			return;
		}
		GetItemEffectController GetItemEffect = GetItemEffectController.Create();
		GetItemEffect.ShowGetAccessoryEffect(
			reward_list[0].accessory_id,
			reward_list[0].item_name,
			null,
			() => {
				Destroy(GetItemEffect.gameObject);
				NextCheckUpRewardLoop(reward_list);
				Panel_TouchScreen.SetActive (false);
				Particle.SetActive (false);
			},
			GetItemEffectController.PopupTitleType.SPECIAL_BONUS
		);
	}

	private void DisplayUpRewardCraftPopup(List<BattlePlay.GetRewordList> reward_list)
	{
		if (reward_list == null) 
		{
			NextCheckUpRewardLoop (reward_list);
			return;
		}
		GetItemEffectController GetItemEffect = GetItemEffectController.Create();
		GetItemEffect.ShowGetCraftEffect(
			reward_list[0].thumbnail_image_file_name,
			reward_list[0].item_name,
			null,
			() => {
				Destroy(GetItemEffect.gameObject);
				NextCheckUpRewardLoop(reward_list);
				Panel_TouchScreen.SetActive (false);
				Particle.SetActive (false);
			},
			GetItemEffectController.PopupTitleType.SPECIAL_BONUS
		);
	}

	private void DisplayUpRewardItemPopup(List<BattlePlay.GetRewordList> reward_list)
	{
		if (reward_list == null) 
		{
			NextCheckUpRewardLoop (reward_list);
			return;
		}
		GetItemEffectController GetItemEffect = GetItemEffectController.Create();
		GetItemEffect.ShowGetItemEffect(
			reward_list[0].thumbnail_image_file_name,
			reward_list[0].item_name,
			null,
			() => {
				Destroy(GetItemEffect.gameObject);

				NextCheckUpRewardLoop(reward_list);
				Panel_TouchScreen.SetActive (false);
				Particle.SetActive (false);
			},
			GetItemEffectController.PopupTitleType.SPECIAL_BONUS
		);
	}

	/// <summary>
	/// Removes the head in place, so levelUpInfo.reward_list itself shrinks as its rewards are
	/// shown, and then checks the next entry.
	/// </summary>
	private void NextCheckUpRewardLoop(List<BattlePlay.GetRewordList> reward_list)
	{
		reward_list.RemoveAt (0);
		CheckUpReward (reward_list);
	}

	/// <summary>
	/// Dispatches on item_type. Anything that is not a card, accessory or craft is shown as a plain
	/// item. An empty list advances the result queue, which is how the level-up step ends.
	/// </summary>
	private void CheckUpReward(List<BattlePlay.GetRewordList> reward_list)
	{
		//死活処理
		StopAllCoroutines ();
		Panel_Skip.SetActive (false);

		if (reward_list == null) 
		{
			PlayEffectAnimation ();
			return;
		}

		if (reward_list.Count > 0) 
		{
			if (reward_list [0].item_type == "card") 
			{
				DisplayUpRewardCardPopup (reward_list);
			}
			else if (reward_list [0].item_type == "accessory") 
			{
				DisplayUpRewardAccessoryPopup (reward_list);
			}
			else if (reward_list [0].item_type == "craft") 
			{
				DisplayUpRewardCraftPopup (reward_list);
			} 
			else 
			{
				DisplayUpRewardItemPopup (reward_list);
			}
		}
		else 
		{
			PlayEffectAnimation ();
		}
	}
	//レベルアップの報酬チェック 参照するリストを変えるだけ
	public void CheckLevelUpReward()
	{
		CheckUpReward (levelUpInfo.reward_list);
	}

	#endregion
	#region クラスアップ報酬

	//クラスカードの場合
	private void DisplayClassUpNewCard()
	{
		if (classUpInfo.reward_list == null) 
		{
			Controller_ResultClass.isPopup = false;
			return;
		}
		if (battleManager.cardDataHolder == null) 
		{
			Controller_ResultClass.isPopup = false;
			return;
		}
		List<CardEntity> cardEntityList = battleManager.cardDataHolder.GetCardList ();
		CardEntity cardData = null;
		cardData = battleManager.cardDataHolder.GetCardByCollectId(classUpInfo.reward_list[0].collect_id);
		if (cardData == null) 
		{
			Controller_ResultClass.isPopup = false;
			return;
		}
		GetItemEffectController GetItemEffect = GetItemEffectController.Create();
		GetItemEffect.ShowGetCardEffect(
			cardID: cardData.Item.card_id, name: cardData.Item.name,
			afterAction: null,
			rareNo: cardData.Item.rare, isNew: battleManager.battleOptions[classUpInfo.reward_list[0].collect_id.ToString()].is_new_mark,
			comment: classUpInfo.reward_list[0].chara_comment,
			buttonAction: () => {
				Destroy(GetItemEffect.gameObject);
				ShowCardDetail(cardData,RewardType.CLASS_UP,classUpInfo.reward_list);
				Panel_TouchScreen.SetActive (false);
				Particle.SetActive (false);
			},
			titleType: GetItemEffectController.PopupTitleType.GET_CARD, soundType: true
		);
	}
	/// <summary>
	/// Looks only at the first class-up reward. Only a card with a new mark gets a popup; all other
	/// cases just clear isPopup.
	/// </summary>
	public void CheckClassUpNewCard()
	{

		if (classUpInfo.reward_list == null) 
		{
			Controller_ResultClass.isPopup = false;
			return;
		}

		if (classUpInfo.reward_list.Count > 0) 
		{
			//カードかつドロップかつNewだった場合のみポップアップ表示
			bool newCard = false;
			if (classUpInfo.reward_list[0].collect_id != 0) {
				newCard = battleManager.battleOptions[classUpInfo.reward_list[0].collect_id.ToString()].is_new_mark;
			} 
			if (classUpInfo.reward_list[0].item_type == "card" && newCard) {
				DisplayClassUpNewCard ();
			} 
			else 
			{
				Controller_ResultClass.isPopup = false;
			}
		} else {
			Controller_ResultClass.isPopup = false;
		}
	}

	#endregion

	#region 友達申請チェック

	/// <summary>
	/// The final step. Outside the tutorial, when friending is allowed, the friend request popup
	/// opens, and its close comes back through OnFinishFriendRequest. Otherwise the tap panel
	/// leaves the screen, at tutorial step 121 through the training-end tutorial popup, and the
	/// reward panel's depth is raised.
	/// </summary>
	private void CheckApplyFriend()
	{
		Panel_TouchScreen.SetActive (false);
		if(!isTutorial && performEffectsFlagData.can_be_friend_flag)
		{
			friendPopupUnit = GameObject.FindObjectOfType<FriendPopupUnit> ();
			friendPopupUnit.OpenApplyPopup (friend_request_info,OnFinishFriendRequest);
		}else{
			//マークしたオブジェクトのDepthを手前に持ってくる
			if (isTutorial) 
			{
				if (isTutorial && step == 121) 
				{
					EventDelegate.Set (TouchScreen.onClick, battleManager.battleTutorialController.ShowTrainingEndTutorialPopup);
				} 
				else 
				{
					EventDelegate.Set (TouchScreen.onClick, GoToBattleTop);
				}
			}else{
				EventDelegate.Set (TouchScreen.onClick, GoToBattleTop);
			}
			Panel_TouchScreen.SetActive (true);

			Controller_ResultOther.panel_reward.depth = Controller_ResultOther.DEPTH_ACTIVE_SCROLL;
		}
	}

	/// <summary>
	/// After the friend popup closes, the reward panel's depth is raised and the next tap leaves
	/// through GoToBattleTop.
	/// </summary>
	void OnFinishFriendRequest(FriendEntity friendEntity)
	{
		Panel_TouchScreen.SetActive (true);
		Controller_ResultOther.panel_reward.depth = Controller_ResultOther.DEPTH_ACTIVE_SCROLL;
		EventDelegate.Set (TouchScreen.onClick, GoToBattleTop);
	}
	#endregion
}
