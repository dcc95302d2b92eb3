/*
 * Plays the end-of-battle result screen for a raid event battle, one animated step after another,
 * and then offers the buttons that leave the scene. When BattleManagerUnit raises
 * OnEventResultStart, the screen waits for the battle atlas and copies the server response into
 * local fields. It then builds a queue of effect steps: the point result always comes first,
 * followed by level-up, rewards, member growth and drop rewards, each only when its flag or data
 * calls for it. Each step's animated coroutine or its immediate "after" function ends by calling
 * playEffectAnimation, which drops the head of the queue and starts the next step. Once the queue
 * is empty, CheckResultAnimationAfter shows either the boss support list or the win/lose finish
 * panel, whose buttons change scene.
 */
using Battle;
using BattlePlay;
using CardDetail;
using DataHolder;
using GetItemEffect;
using Sound;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EventRaidBattle
{
	/// <summary>
	/// クリスタルレイド　ボス戦
	/// </summary>
	public class EventRaidBossResultUnit : AttachUnitChildBehaviour
	{
		/// <summary>
		/// クリスタルレイド　ボス戦
		/// </summary>
		internal static EventRaidBossResultUnit eventRaidBossResult;
		
		/// <summary>
		/// カード詳細
		/// </summary>
		public CardDetail.CardDetailUnit cardDetailUnit;

		/// <summary>
		/// result画像の親
		/// </summary>
		[SerializeField, Header("Reult")]
		private GameObject parent_result;

		#region Panel_Result
		/// <summary>
		/// Panel_Result
		/// </summary>
		[SerializeField, Header("Panel_Result")]
		private GameObject Panel_Result;
		/// <summary>
		/// Sprite_Result
		/// </summary>
		[SerializeField]
		private UISprite Sprite_Result;
		/// <summary>
		/// 縦型専用探索リザルト
		/// </summary>
		[SerializeField]
		private ParticleSystem resultShine;
		#endregion

		#region Panel_Main
		/// <summary>
		/// objectTotalDamage
		/// バトル合計ダメージ
		/// </summary>
		[SerializeField, Header("Panel_Main")]
		private GameObject objectTotalDamage;
		/// <summary>
		/// labelTotalDamage
		/// バトル合計ダメージ
		/// </summary>
		[SerializeField]
		private UILabel labelTotalDamage;
		/// <summary>
		/// objectDamage
		/// ダメージボーナス
		/// </summary>
		[SerializeField]
		private GameObject objectDamage;
		/// <summary>
		/// labelDamage
		/// ダメージボーナス
		/// </summary>
		[SerializeField]
		private UILabel labelDamage;
		/// <summary>
		/// objectDiscoverer
		/// 最初の見つけたボーナス
		/// </summary>
		[SerializeField]
		private GameObject objectDiscoverer;
		/// <summary>
		/// labelDiscoverer
		/// 最初の見つけたボーナス
		/// </summary>
		[SerializeField]
		private UILabel labelDiscoverer;
		/// <summary>
		/// objectTotalCrush
		/// ダメージボーナス
		/// </summary>
		[SerializeField]
		private GameObject objectTotalCrush;
		/// <summary>
		/// labelTotalCrush
		/// ダメージボーナス
		/// </summary>
		[SerializeField]
		private UILabel labelTotalCrush;
		/// <summary>
		/// objectCrush
		/// 撃破ボーナス
		/// </summary>
		[SerializeField]
		private GameObject objectCrush;
		/// <summary>
		/// labelCrush
		/// 撃破ボーナス
		/// </summary>
		[SerializeField]
		private UILabel labelCrush;
		/// <summary>
		/// objectMvp
		/// MVP
		/// </summary>
		[SerializeField]
		private GameObject objectMvp;
		/// <summary>
		/// labelMvp
		/// MVP
		/// </summary>
		[SerializeField]
		private UILabel labelMvp;
		/// <summary>
		/// objectTotalPoint
		/// 獲得ポイント
		/// </summary>
		[SerializeField]
		private GameObject objectTotalPoint;
		/// <summary>
		/// labelTotalPoint
		/// 獲得ポイント
		/// </summary>
		[SerializeField]
		private UILabel labelTotalPoint;
		/// <summary>
		/// ラベルタイトル
		/// </summary>
		[SerializeField]
		private UILabel labelTitle;
		/// <summary>
		/// ポイント名
		/// </summary>
		[SerializeField]
		private UILabel pointNameLabel;
		/// <summary>
		/// 特別撃破ポイント
		/// </summary>
		[SerializeField]
		private GameObject objectSpecialCrushPoint;
		/// <summary>
		/// 特別撃破ポイント
		/// </summary>
		[SerializeField]
		private UILabel labelSpecialCrushPoint;
		/// <summary>
		/// 経験値
		/// </summary>
		[SerializeField]
		private UILabel label_exp;
		/// <summary>
		/// 経験値バー
		/// </summary>
		[SerializeField]
		private UIProgressBar bar_exp;
		#endregion

		#region LevelUP
		/// <summary>
		/// レベルアップのマスク
		/// </summary>
		[SerializeField, Header("LevelUP")]
		private GameObject Panel_Levelup;
		/// <summary>
		/// レベルアップのバー
		/// </summary>
		[SerializeField]
		private GameObject Sprite_Bar;
		#endregion

		#region LevelUpPopup
		/// <summary>
		/// 開放情報カテゴリー
		/// </summary>
		[SerializeField, Header("LevelUpPopup")]
		private GameObject LevelUpPopup;
		/// <summary>
		/// レベル数
		/// </summary>
		[SerializeField]
		private UILabel Label_Level;
		/// <summary>
		/// レベル退避数
		/// </summary>
		[SerializeField]
		private UILabel Label_Level_Rise;
		/// <summary>
		/// デッキコスト数
		/// </summary>
		[SerializeField]
		private UILabel Label_DeckCost;
		/// <summary>
		/// デッキコスト数退避数
		/// </summary>
		[SerializeField]
		private UILabel Label_DeckCost_Rise;
		/// <summary>
		/// デッキ所持数数
		/// </summary>
		[SerializeField]
		private UILabel Label_DeckNumber;
		/// <summary>
		/// デッキ所持数退避数
		/// </summary>
		[SerializeField]
		private UILabel Label_DeckNumber_Rise;
		/// <summary>
		/// カード使用数数
		/// </summary>
		[SerializeField]
		private UILabel Label_CardCost;
		/// <summary>
		/// カード使用数退避数
		/// </summary>
		[SerializeField]
		private UILabel Label_CardCost_Rise;
		/// <summary>
		/// フレンド数
		/// </summary>
		[SerializeField]
		private UILabel Label_Friend;
		/// <summary>
		/// フレンド退避数
		/// </summary>
		[SerializeField]
		private UILabel Label_Friend_Rise;
		/// <summary>
		/// 情報ラベル
		/// </summary>
		[SerializeField]
		private UILabel Label_Info;
		#endregion

		#region Panel_SupportMemberList
		/// <summary>
		/// Panel_SupportMemberList
		/// </summary>
		[SerializeField, Header("Panel_SupportMemberList")]
		private EventRaidBossSupportController supportController;
		/// <summary>
		/// フレンド一覧パネル
		/// </summary>
		[SerializeField]
		private GameObject panelSupportList;
		/// <summary>
		/// フレンドいないQP
		/// </summary>
		[SerializeField]
		private UILabel Label_NoSupport;
		/// <summary>
		/// 決定（ボタン下）
		/// </summary>
		[SerializeField]
		private UIButton buttonPositiveUnder;
		/// <summary>
		/// 決定（ボタン上）
		/// </summary>
		[SerializeField]
		private UIButton buttonPositiveTop;
		/// <summary>
		/// タッチスクリーン
		/// </summary>
		[SerializeField]
		private GameObject touchScreen;
		#endregion

		#region Panel_Finish
		/// <summary>
		/// パネル_完了
		/// </summary>
		[SerializeField, Header("Panel_Finish")]
		private GameObject panelFinish;
		/// <summary>
		/// ボタン_現在位置
		/// </summary>
		[SerializeField]
		private UIButton buttonBossSearch;
		/// <summary>
		/// ボタン_エリア選択
		/// </summary>
		[SerializeField]
		private UIButton buttonArea;
		/// <summary>
		/// ラベル_エリア名
		/// </summary>
		[SerializeField]
		private UILabel labelAreaName;
		/// <summary>
		/// パネル_勝利
		/// </summary>
		[SerializeField]
		private GameObject panelWin;
		/// <summary>
		/// パネル_敗北
		/// </summary>
		[SerializeField]
		private GameObject panelLose;
		/// <summary>
		/// ボタン_決定（手下戦敗北）
		/// </summary>
		[SerializeField]
		private UIButton buttonPositiveMob;
		/// <summary>
		/// ボタン_クエストトップ
		/// </summary>
		[SerializeField]
		private UIButton buttonRaidTop;
		#endregion

		#region Panel_MemberPowerupPopup
		/// <summary>
		/// Panel_成長ポップアップ
		/// </summary>
		[SerializeField, Header("Panel_MemberPowerupPopup")]
		private GameObject memberPowerupPopup;
		/// <summary>
		/// 成長ポップアップコントローラー
		/// </summary>
		[SerializeField]
		private BattleMemberPowerupPopupController memberPowerupPopupController;
		/// <summary>
		/// タッチスクリーン
		/// </summary>
		[SerializeField]
		private UIEventTrigger skipMember;
		/// <summary>
		/// is成長ポップスキップ
		/// </summary>
		private bool isMemberNoSkip = false;
		#endregion

		#region Panel_DropRewardPopup
		/// <summary>
		/// Panel_DropRewardPopup
		/// </summary>
		[Header("Panel_DropRewardPopup")]
		[SerializeField]
		private GameObject dropRewardPopup;
		/// <summary>
		/// キャラ会話
		/// </summary>
		[SerializeField]
		private EventRaidBossRewardPopupController rewardPopupController;
		#endregion

		#region Mask
		/// <summary>
		/// Mask
		/// </summary>
		[SerializeField, Header("Mask")]
		private GameObject Panel_TouchScreen;
		/// <summary>
		/// タッチイベント
		/// </summary>
		[SerializeField]
		private UIEventTrigger TouchScreen;
		#endregion

		#region Skip
		/// <summary>
		/// Skip
		/// </summary>
		[SerializeField, Header("Skip")]
		private GameObject Panel_Skip;
		/// <summary>
		/// タッチイベント
		/// </summary>
		[SerializeField]
		private UIEventTrigger Skip;
		#endregion

		#region Particle
		/// <summary>
		/// Particle
		/// </summary>
		[SerializeField, Header("Particle")]
		private GameObject Particle;
		/// <summary>
		/// パーティクル
		/// </summary>
		[SerializeField]
		private ParticleSystem effectShine;
		#endregion

		#region BackGround
		/// <summary>
		/// textureBackGround
		/// </summary>
		[SerializeField, Header("BackGround")]
		private UITexture textureBackGround;
		#endregion

		#region Panel_Effect
		/// <summary>
		/// Panel_Effect
		/// </summary>
		[SerializeField, Header("Panel_Effect")]
		private GameObject panelEffect;
		/// <summary>
		/// エンカウントエフェクト
		/// </summary>
		[SerializeField]
		private EventRaidBossResultEncounterEffectView resultEffect;
		#endregion

		private int item_count;

		/// <summary>
		/// Experience span of the level the player had before the battle, computed in GetData as
		/// before_change_experience + before_change_next_rank_experience; every pre-battle bar
		/// ratio divides by it.
		/// </summary>
		private int total_before_exp;

		/// <summary>
		/// Holds the response's effect flags (level up, member growth, drop reward, boss battle,
		/// rare boss); GetData replaces a null response value with a default instance so later flag
		/// reads need no null check.
		/// </summary>
		BattlePlay.PerformEffectsFlagData performEffectsFlagData = new BattlePlay.PerformEffectsFlagData();
		/// <summary>
		/// Queue of result rewards. DisplayRewardPopup shows entry 0 and removes it when the popup
		/// closes, so the list shrinks to empty as rewards are shown.
		/// </summary>
		List<GetRewordList> get_reward_list = new List<GetRewordList>();
		/// <summary>
		/// Level-up details from the response; its before_change_* fields drive the starting bar
		/// value, and its *_number / *_rise_number pairs fill the level-up popup.
		/// </summary>
		LevelUpInfo levelUpInfo = new LevelUpInfo();
		/// <summary>
		/// Point breakdown, win flag (result == 1), enemy and area data for this battle, replaced
		/// in GetData by the response's result_info when present.
		/// </summary>
		EventRaidResultDisplayInfo result_display_info = new EventRaidResultDisplayInfo();
		/// <summary>
		/// Support members shown in the boss-battle support list; GetData replaces null with an
		/// empty list.
		/// </summary>
		List<EventRaidFriendInfo> friend_info_list = new List<EventRaidFriendInfo>();
		/// <summary>
		/// Encounter data handed to resultEffect.PlayEffect when the rare-boss effect runs after
		/// the support list is confirmed.
		/// </summary>
		EventRaidRareBossInfo rare_boss_info = new EventRaidRareBossInfo();

		/// <summary>
		/// Passed to memberPowerupPopupController both for the animated gauges and for
		/// SkipAnimation, so both paths show the same growth data.
		/// </summary>
		public List<MemberGrowthData> member_growth_data = new List<MemberGrowthData>();//!< キャラ成長結果

		/// <summary>
		/// Handed to rewardPopupController.OnStart in the drop-reward step; GetData replaces null
		/// with an empty list.
		/// </summary>
		public List<EventDropRewordInfo> drop_reward_data = new List<EventDropRewordInfo>();//!< ドロップ報酬結果

		List<GameObject> RewardItemList = new List<GameObject>();
		private int exp_bar_count;
		/// <summary>
		/// Player's experience after the battle, from menuEntity.player_info; the final bar value
		/// is currentExp divided by totalRankExp after a level-up, or by total_before_exp
		/// otherwise.
		/// </summary>
		private int currentExp;
		private int nextRankExp;
		/// <summary>
		/// Experience span of the player's current level: currentExp + nextRankExp. For example,
		/// 300 gained into the level with 700 still needed gives 1000, so the bar ends at 0.3.
		/// </summary>
		private int totalRankExp;
		private int overExp;

		private bool RewardPlayFlag;

		/// <summary>
		/// Stays false until DisplayResult reaches the experience line, so checkPlaySe plays the
		/// reward sound for each point row shown before then; DisplayResult_after reads it to play
		/// the sound once when the animation was skipped before that point.
		/// </summary>
		bool isRewardPlaySe = false;

		/// <summary>
		/// One queue entry pairing a step's animated coroutine (func_ef) with its immediate
		/// finisher (func_ef_after); skip calls the finisher, which jumps the step to its end state
		/// and advances the queue.
		/// </summary>
		private struct S_BATTLE_RESULT_EFFECT
		{
			public EffectFunction func_ef;
			public EffectAfterFunction func_ef_after;
			public S_BATTLE_RESULT_EFFECT( EffectFunction k_func, EffectAfterFunction k_func_after )
			{
				func_ef = k_func;
				func_ef_after = k_func_after;
			}
		}
		/// <summary>
		/// Queue of pending result steps; index 0 is always the step on screen. It is rebuilt in
		/// DisplayStartResult and consumed by playEffectAnimation.
		/// </summary>
		List<S_BATTLE_RESULT_EFFECT> funcResultList;
		/// <summary>
		/// Animated form of a step, run as a coroutine by EffectResultPlay.
		/// </summary>
		private delegate IEnumerator EffectFunction();
		/// <summary>
		/// Immediate form of a step, called at the end of the animation or by Button_Skip; it must
		/// lead, directly or after a tap, to playEffectAnimation or the queue stops.
		/// </summary>
		private delegate void EffectAfterFunction();

		/// <summary>
		/// Publishes this instance through the static field and subscribes OnStart, so the result
		/// screen only reacts to the battle manager's result event while it is enabled.
		/// </summary>
		void OnEnable()
		{
			eventRaidBossResult  = this;
			BattleManagerUnit.OnEventResultStart += OnStart;
		}

		/// <summary>
		/// Clears the static reference and removes the subscription, so a disabled screen is never
		/// started and no handler piles up across enable cycles.
		/// </summary>
		void OnDisable()
		{
			eventRaidBossResult  = null;
			BattleManagerUnit.OnEventResultStart -= OnStart;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void OnStart()
		{
			// OnStart itself returns at once; all setup runs in the coroutine because it has to
			// wait frames for the atlas to load.
			StartCoroutine(OnStartCoroutine());
		}

		/// <summary>
		/// Stops any iTween started on the level-up bar by DisplayLevelUpAnimation when this
		/// component is destroyed.
		/// </summary>
		public void OnDestroy()
		{
			if(Sprite_Bar)
			{
				iTween.Stop(Sprite_Bar);
			}
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		private IEnumerator OnStartCoroutine()
		{
			// 表示位置調整
			transform.localPosition = new Vector3( 2000.0f, 0.0f, 0.0f );

			// バトル画像読み込みを待つ
			InstatiateController instantiateController = SingletonBehaviour<InstatiateController>.Instance;
			// Polls once per frame until the battle atlas finishes loading; meanwhile the screen
			// sits at x = 2000 so unloaded sprites stay out of view.
			while( instantiateController.IsLoadFinished("battle_atlas") == false ){
				yield return null;
			}
			// Moves the screen back into view only after the atlas is ready.
			transform.localPosition = Vector3.zero;

			// Must run before SetImage, SetLabel and SetSupportMember, since all of them read the
			// fields that GetData fills from the battle response.
			GetData();

			SetImage();

			//表示テキスト
			SetLabel();
			// Only acts for boss battles; the support panel is turned on here but the touch screen
			// that leads to its buttons is only shown by CheckResultAnimationAfter once every step
			// has finished.
			SetSupportMember();

			//画面タッチ
			Panel_TouchScreen.SetActive( false );
			Panel_Skip.SetActive( false );

			// Builds the step queue and starts the first step; both touch masks were switched off
			// just above so nothing is tappable until a step enables it.
			DisplayStartResult();
		}

		/// <summary>
		//画像のセット
		/// </summary>
		private void SetImage()
		{
			//背景
			if (textureBackGround.mainTexture == null)
			{
				// Loads the background only when the texture has not been set already, so a reused
				// screen does not load it again; the path comes from external text.
				string path = SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_result_background_image_path");
				SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(textureBackGround, path, null, ImageLoader.SaveDirectoryType.PERSISTENT);
			}

			// ポイント名
			ExternalTextController externalText = SingletonBehaviour<ExternalTextController>.Instance;
			// The label text is an external-text format string with the raid point name from
			// GlobalData filled into its placeholder.
			pointNameLabel.text = string.Format(externalText.GetText("eventraid_label_event_point_name"), SingletonBehaviour<DataHolder.GlobalData>.Instance.raidPointName);

			// With no result sprite assigned, the early return skips only the win/lose art; the
			// point name above has already been set.
			if (Sprite_Result == null) { return; }

			// 勝利敗北で切り替え
			if (result_display_info.result == 1)
			{
				// A result value of 1 is a win throughout this class: here it shows the win
				// sprite, and in CheckResultAnimationAfter it picks panelWin.
				Sprite_Result.spriteName = "object_char_result_win";
			}
			else
			{
				// On any other result the sprite name is cleared and the shine particle is
				// stopped, so only a win shows result art.
				Sprite_Result.spriteName = string.Empty;
				resultShine.Stop();
			}
		}

		/// <summary>
		/// 文言セット
		/// </summary>
		void SetLabel()
		{
			labelTitle.text = result_display_info.enemy_name;

			// When both the pre-battle experience and its span are zero the bar is shown full
			// instead of dividing 0 by 0.
			if(levelUpInfo.before_change_experience == 0 && total_before_exp == 0 ){
				bar_exp.value = 1.0f;
			}else{
				// Starting fill before the bar animates, for example 200 of a 1000 span gives 0.2.
				bar_exp.value = (float)levelUpInfo.before_change_experience / (float)total_before_exp;
			}

			label_exp.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_default_rise");

			//バトル合計ダメージ
			if ( result_display_info.attack_damage <= 0 ) {
				// The total-damage row stays hidden for zero or negative damage.
				objectTotalDamage.SetActive( false );
			} else {
				objectTotalDamage.SetActive( true );
				labelTotalDamage.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_total_damage" ), result_display_info.attack_damage );
			}
		}

		//_____________________________________Event
		void GetData()
		{
			// Every value shown on this screen comes from this response and from menuEntity on the
			// same battle manager.
			var battlePlayResponseData = BattleManagerUnit.battleManager.battlePlayResponseData;

			//エフェクト情報
			if( battlePlayResponseData.perform_effects_flag_data == null ) {
				// Each null part of the response is swapped for an empty object or list, so the
				// display code can read fields and Count without null checks.
				performEffectsFlagData = new BattlePlay.PerformEffectsFlagData();
			} else {
				performEffectsFlagData = battlePlayResponseData.perform_effects_flag_data;
			}

			//リザルト情報(表示用の戦闘結果)
			if( battlePlayResponseData.level_up_info == null ) {
				levelUpInfo = new LevelUpInfo();
			} else {
				levelUpInfo = battlePlayResponseData.level_up_info;
			}
			
			if( battlePlayResponseData.result_info == null ) {
				result_display_info = new EventRaidResultDisplayInfo();
			} else {
				result_display_info = battlePlayResponseData.result_info;
				// get_reward_list is only replaced when result_info exists; with no result_info it
				// keeps its earlier value, which starts as an empty list.
				if( result_display_info.reward_list == null ) {
					get_reward_list = new List<GetRewordList>();
				} else {
					get_reward_list = result_display_info.reward_list;
				}
			}
			//フレンド情報
			if( battlePlayResponseData.friend_info == null ) {
				friend_info_list = new List<EventRaidFriendInfo>();
			} else {
				friend_info_list = battlePlayResponseData.friend_info;
			}
			//レアボス情報
			if ( battlePlayResponseData.encount_enemy_info == null ){
				rare_boss_info = new EventRaidRareBossInfo();
			} else {
				rare_boss_info = battlePlayResponseData.encount_enemy_info;
			}

			//メンバー成長情報
			if (battlePlayResponseData.member_growth_data == null) {
				member_growth_data = new List<MemberGrowthData>();
			} else {
				member_growth_data = battlePlayResponseData.member_growth_data;
			}

			//クリスタルレイド宝箱情報
			if (battlePlayResponseData.drop_reward_info == null) {
				drop_reward_data = new List<EventDropRewordInfo>();
			} else {
				drop_reward_data = battlePlayResponseData.drop_reward_info;
			}

			// Player experience is taken from the menu entity after the battle, while the before
			// values come from level_up_info; the bar animation moves between the two.
			currentExp = BattleManagerUnit.battleManager.menuEntity.player_info.now_experience;
			nextRankExp = BattleManagerUnit.battleManager.menuEntity.player_info.next_rank_experience;
			// Span of the level reached after the battle, used to place the bar once a level-up
			// has happened.
			totalRankExp = currentExp + nextRankExp;
			// Span of the level held before the battle. For example, 200 experience with 800 still
			// needed gives 1000.
			total_before_exp = levelUpInfo.before_change_next_rank_experience + levelUpInfo.before_change_experience;
		}

		/// <summary>
		/// フレンド一覧の設定
		/// </summary>
		void SetSupportMember()
		{
			// Non-boss battles leave the support panel alone and go to the finish panel instead.
			if(performEffectsFlagData.boss_battle_flag){

				EventDelegate.Set( buttonPositiveUnder.onClick, new EventDelegate.Callback(GoToBattleAfter) );
				EventDelegate.Set( buttonPositiveTop.onClick, new EventDelegate.Callback(GoToBattleAfter) );

				panelSupportList.SetActive(true);

				// A null or empty support list shows the no-support label and skips
				// supportController.OnStart; only a non-empty list is passed on.
				if( friend_info_list != null ){
					if( friend_info_list.Count > 0 ){
						Label_NoSupport.gameObject.SetActive(false);
						supportController.OnStart( friend_info_list );
					}
					else {
						Label_NoSupport.gameObject.SetActive(true);
					}
				}else {
					Label_NoSupport.gameObject.SetActive(true);
				}
			}
		}

		//_____________________________________EFFECT

		private void DisplayStartResult()
		{
			// 各リザルトで必ず実行するもの
			funcResultList = new List<S_BATTLE_RESULT_EFFECT>();
			{
				// The point result step always runs first; each conditional step below is appended
				// only when its flag or data applies, in the fixed order level-up, rewards,
				// growth, drop rewards.
				funcResultList.Add( new S_BATTLE_RESULT_EFFECT( new EffectFunction(DisplayResult), new EffectAfterFunction(DisplayResult_after)) );

				if (performEffectsFlagData.up_level_flag){
					funcResultList.Add( new S_BATTLE_RESULT_EFFECT( new EffectFunction(DisplayLevelUp), new EffectAfterFunction(DisplayLevelUp_after)) );
				}

				// The reward step is queued only when the response carried at least one reward, so
				// DisplayRewardPopup always has an entry 0 the first time it runs.
				if (get_reward_list.Count > 0){
					funcResultList.Add( new S_BATTLE_RESULT_EFFECT( new EffectFunction(DisplayReward), new EffectAfterFunction(DisplayReward_after)) );
				}

				if (performEffectsFlagData.member_growth_flag){
					funcResultList.Add( new S_BATTLE_RESULT_EFFECT( new EffectFunction(DisplayPowerupPopup), new EffectAfterFunction(DisplayPowerupPopup_after)) );
				}

				// ドロップ報酬取得演出
				if (performEffectsFlagData.drop_reward_flag){
					funcResultList.Add( new S_BATTLE_RESULT_EFFECT( new EffectFunction(DisplayDropRewardPopup), new EffectAfterFunction(DisplayDropRewardPopup_after)) );
				}
			}

			// The skip panel is live from the start; later steps whose popups must not be skipped
			// switch it off themselves.
			Panel_Skip.SetActive(true);
			EventDelegate.Set(Skip.onClick, new EventDelegate.Callback(Button_Skip));
			// Only the first step is started here; each later step is started by
			// playEffectAnimation when the one before it finishes.
			StartCoroutine( EffectResultPlay( funcResultList ) );
		}

		/// <summary>
		/// Starts the queue's head step, or finishes the result screen when the queue is empty; a
		/// null queue does nothing.
		/// </summary>
		private void checkEffectList( List<S_BATTLE_RESULT_EFFECT> List ){
			if (List == null)
			{
				return;
			}

			if (List.Count > 0){
				StartCoroutine(EffectResultPlay(List));
			}else{
				CheckResultAnimationAfter();
			}
		}

		/// <summary>
		/// Final state after all steps: boss battles show the tap screen for the support list,
		/// other battles show the finish panel with buttons for the win or loss case.
		/// </summary>
		private void CheckResultAnimationAfter(){
			if (performEffectsFlagData.boss_battle_flag){
				panelFinish.SetActive(false);
				touchScreen.SetActive(true);
			}else{
				panelFinish.SetActive(true);
				// A win wires three destinations (boss search in the same area, area list, event
				// top) and shows the area name; a loss only offers the event top.
				if (result_display_info.result == 1) {
					labelAreaName.text = result_display_info.area_title;
					EventDelegate.Set(buttonBossSearch.onClick, new EventDelegate.Callback(GoToSearchBoss));
					EventDelegate.Set(buttonArea.onClick, new EventDelegate.Callback(GoToChoiceArea));
					EventDelegate.Set(buttonRaidTop.onClick, new EventDelegate.Callback(GoToEventTop));
					panelWin.SetActive(true);
				}
				else{
					EventDelegate.Set(buttonPositiveMob.onClick, new EventDelegate.Callback(GoToEventTop));
					panelLose.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Runs only effectList[0]; the queue advances through the after functions calling
		/// playEffectAnimation, not through this coroutine.
		/// </summary>
		private IEnumerator EffectResultPlay( List<S_BATTLE_RESULT_EFFECT> effectList )
		{
			yield return StartCoroutine( effectList[0].func_ef() );//effectList[0].func_efで演出再生
		}

		//最初の要素を消し、次要素の判定に移す
		private void playEffectAnimation(){
			// Removing the head marks the current step as done; the Count guard keeps RemoveAt(0)
			// from throwing when the queue is already empty.
			if( funcResultList.Count > 0 ){
				funcResultList.RemoveAt( 0 );//リストの最初の要素を削除
			}
			// Uses the same funcResultList that Button_Skip reads, so skip always targets
			// whichever step is now at index 0.
			checkEffectList( funcResultList );
		}

		//_____________________________________Reward

		/// <summary>
		/// 報酬獲得演出
		/// </summary>
		private IEnumerator DisplayReward()
		{
			// The reward step's animation is only a 0.3 second pause before the popup sequence
			// starts.
			yield return new WaitForSeconds( 0.3f );

			DisplayReward_after();
		}

		/// <summary>
		/// 報酬獲得アニメーション
		/// </summary>
		private void DisplayRewardPopup()
		{
			// A fresh popup controller is created for each reward and destroyed in its close
			// callback.
			var getItemEffect = GetItemEffect.GetItemEffectController.Create();
			getItemEffect.TitleText = get_reward_list[0].reward_title;

			// The type string picks the popup style; every branch, including unknown types,
			// removes entry 0 and calls TapReward, so the list shrinks by one per pass.
			switch( get_reward_list[0].item_type ) {
				// カード
				case "card":
				{
					getItemEffect.ShowGetCardEffectPopupOnly( get_reward_list[0].card_id, get_reward_list[0].item_name, null, delegate() {
						// The popup object is destroyed before the list moves on so that only one
						// reward popup exists at a time.
						Destroy( getItemEffect.gameObject );
						//取得したら見られなくする
						if( get_reward_list.Count > 0 ){
							get_reward_list.RemoveAt( 0 );
						}
						TapReward();
					}, GetItemEffect.GetItemEffectController.PopupTitleType.FREE_TEXT );
				}
				break;

				// アイテム
				case "item":
				{
					getItemEffect.ShowGetItemEffect( get_reward_list[0].thumbnail_image_file_name, get_reward_list[0].item_name, null, delegate() {
						Destroy( getItemEffect.gameObject );
						//取得したら見られなくする
						if( get_reward_list.Count > 0 ){
							get_reward_list.RemoveAt( 0 );
						}
						TapReward();
					}, GetItemEffect.GetItemEffectController.PopupTitleType.FREE_TEXT );
				}
				break;

				// せんせブースト
				case "accessory":
				{
					getItemEffect.ShowGetAccessoryEffect( get_reward_list[0].accessory_id, get_reward_list[0].item_name, null, delegate() {
						Destroy( getItemEffect.gameObject );
						//取得したら見られなくする
						if( get_reward_list.Count > 0 ){
							get_reward_list.RemoveAt( 0 );
						}
						TapReward();
					}, GetItemEffect.GetItemEffectController.PopupTitleType.FREE_TEXT );
				}
				break;
				
				// 秘章
				case "craft":
				{
					getItemEffect.ShowGetCraftEffect( get_reward_list[0].thumbnail_image_file_name, get_reward_list[0].item_name, null, delegate() {
						Destroy( getItemEffect.gameObject );
						//取得したら見られなくする
						if( get_reward_list.Count > 0 ){
							get_reward_list.RemoveAt( 0 );
						}
						TapReward();
					}, GetItemEffect.GetItemEffectController.PopupTitleType.FREE_TEXT );
				}
				break;
				
				// An unrecognized item type is dropped without a popup and the loop continues with
				// the next reward.
				default:
				{
					//取得したら見られなくする
					if( get_reward_list.Count > 0 ){
						get_reward_list.RemoveAt( 0 );
					}
					TapReward();
				}
				break;
			}
		}

		//報酬を獲得タップ後
		private void TapReward()
		{
			// A coroutine is used so there is a 0.3 second gap before the next reward popup or the
			// next step.
			StartCoroutine( TapButtonOk() );
		}

		private IEnumerator TapButtonOk()
		{
			// After the gap, DisplayReward_after either shows the next reward or advances the
			// queue.
			yield return new WaitForSeconds( 0.3f );

			DisplayReward_after();
		}

		/// <summary>
		/// 報酬獲得後処理
		/// </summary>
		private void DisplayReward_after()
		{
			// コルーチンがあればすべて止める
			StopAllCoroutines();

			// コインアイテムポップアップ表示
			if (get_reward_list == null) { //nullなら飛ばす
				playEffectAnimation();
				return;
			}
			// Loop over rewards: while entries remain, each pass shows one popup whose close
			// removes it and comes back here; an empty list advances to the next step. With two
			// rewards this runs three times: popup, popup, advance.
			if (get_reward_list.Count > 0) { //get_reward_listから情報を取り出し、カード関係か、アイテム関係かの判定をしながら、exp効果を利用する
				DisplayRewardPopup();
			}
			else {
				playEffectAnimation();
			}
		}

		/// <summary>
		/// スキップ
		/// </summary>
		public void Button_Skip()
		{
			// Stops the running step's coroutine so its remaining waits and bar animation do not
			// run after the jump to the end state.
			StopAllCoroutines();

			// Skip before DisplayStartResult has built the queue does nothing.
			if( funcResultList == null ) { return; }
			// Calls the current step's finisher, which shows its end state and moves on; with no
			// step left, skip closes itself and shows the finish state.
			if( funcResultList.Count > 0 ) {
				funcResultList[0].func_ef_after();
			}else {
				Panel_Skip.SetActive( false );
				CheckResultAnimationAfter();
			}
		}

		//_____________________________________Result

		/// <summary>
		/// リザルト演出
		/// </summary>
		private IEnumerator DisplayResult()
		{
			// Turns on the result group before the first wait so any tween on it can play during
			// the half-second pause.
			parent_result.SetActive( true );

			yield return new WaitForSeconds( 0.5f );

			// ダメージボーナス
			if( result_display_info.get_damage_point <= 0 ) {
				// Each bonus row is shown only for a positive value; a shown row plays the reward
				// sound and adds 0.3 seconds, so rows appear one by one and hidden rows add no
				// delay.
				objectDamage.SetActive( false );
			} else {
				objectDamage.SetActive( true );
				labelDamage.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_damage_bonus" ), result_display_info.get_damage_point );
				checkPlaySe("SE_battle_reward", isRewardPlaySe );
				yield return new WaitForSeconds( 0.3f );
			}

			// 最初のボーナス
			if( result_display_info.get_invent_point <= 0 ) {
				objectDiscoverer.SetActive( false );
			} else {
				objectDiscoverer.SetActive( true );
				labelDiscoverer.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_discover_bonus" ), result_display_info.get_invent_point );
				checkPlaySe("SE_battle_reward", isRewardPlaySe );
				yield return new WaitForSeconds( 0.3f );
			}

			// 累計ダメージ達成ボーナス
			if( result_display_info.get_crush_point <= 0 ) {
				objectTotalCrush.SetActive( false );
			} else {
				objectTotalCrush.SetActive( true );
				labelTotalCrush.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_total_crush_bonus" ), result_display_info.get_crush_point );
				checkPlaySe("SE_battle_reward", isRewardPlaySe );
				yield return new WaitForSeconds( 0.3f );
			}

			// 累計ダメージ達成ボーナス
			if( result_display_info.get_last_attack_point <= 0 ) {
				objectCrush.SetActive( false );
			} else {
				objectCrush.SetActive( true );
				labelCrush.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_crush_bonus" ), result_display_info.get_last_attack_point );
				checkPlaySe("SE_battle_reward", isRewardPlaySe );
				yield return new WaitForSeconds( 0.3f );
			}

			// MVP
			if( result_display_info.get_mvp_point <= 0 ) {
				objectMvp.SetActive( false );
			} else {
				objectMvp.SetActive( true );
				labelMvp.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_mvp_bonus" ), result_display_info.get_mvp_point );
				checkPlaySe("SE_battle_reward", isRewardPlaySe );
				yield return new WaitForSeconds( 0.3f );
			}

			// 総合獲得ポイント
			objectTotalPoint.SetActive( true );
			labelTotalPoint.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_discover_bonus" ), result_display_info.total_get_raid_point );
			checkPlaySe("SE_battle_reward", isRewardPlaySe );
			yield return new WaitForSeconds( 0.3f );

			//特別撃破ポイント
			if( result_display_info.get_special_crush_point <= 0 ) {
				objectSpecialCrushPoint.SetActive( false );
			} else {
				objectSpecialCrushPoint.SetActive( true );
				labelSpecialCrushPoint.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_special_crush_point" ), result_display_info.get_special_crush_point );
				checkPlaySe("SE_battle_reward", isRewardPlaySe );
				yield return new WaitForSeconds( 0.3f );
			}

			// プレイヤー経験値
			string expPointLabel = null;
			// Zero or negative experience uses a separate text key from a positive gain; the value
			// is passed to either format string.
			if( result_display_info.exp <= 0 ) {
				expPointLabel = "eventraid_label_get_exp_zero";
			} else {
				expPointLabel = "eventraid_label_get_exp";
			}
			yield return new WaitForSeconds( 0.3f );
			label_exp.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( expPointLabel ), result_display_info.exp );
			checkPlaySe("SE_battle_reward", isRewardPlaySe );
			// Set right after the experience sound so that DisplayResult_after does not play the
			// reward sound again for this result.
			isRewardPlaySe = true;
			yield return new WaitForSeconds( 0.3f );

			//経験値バーが動く演出
			if( performEffectsFlagData.up_level_flag ){

				//バーが上がると同時にその都度　そのレベルのMaxまで到達したらリトライ100%サイズに再度戻してあげる演出
				yield return StartCoroutine( progress( (float)levelUpInfo.before_change_experience / (float)total_before_exp, (float)total_before_exp / (float)total_before_exp, bar_exp ) );

				// Worked example with level_rise_number 3: the bar first fills from the old ratio
				// to 1, this loop then runs two full fills from 0 to 1, and the call below draws
				// the final partial fill, for three levels in all.
				for(int i = 0; i < levelUpInfo.level_rise_number - 1; i++){
					// Dividing total_before_exp by itself gives 1.0, a full bar.
					yield return StartCoroutine( progress( 0f, (float)total_before_exp / (float)total_before_exp, bar_exp ) );
					
				}

				//次のランクへ上がった時のバー現在値
				yield return StartCoroutine( progress( 0f, (float)currentExp / (float)totalRankExp, bar_exp ) );

			}else{
				// Without a level-up the bar only moves within the old level's span, from
				// before_change_experience to currentExp over total_before_exp.
				yield return StartCoroutine( progress( (float)levelUpInfo.before_change_experience / (float)total_before_exp, (float)currentExp / (float)total_before_exp, bar_exp ) );

			}

			yield return new WaitForSeconds( 0.5f );

			DisplayResult_after();
		}

		/// <summary>
		/// An empty key plays nothing; otherwise the sound plays only when the flag passed in is
		/// false.
		/// </summary>
		private void checkPlaySe( string seKeyName, bool isPlayFlag ) {
			if ( string.IsNullOrEmpty(seKeyName) ) {
				return;
			}
			if ( isPlayFlag == false ) {
				SceneSoundManager.instance.SetSE(seKeyName, 1.0f );
			}
		}

		/// <summary>
		/// リザルト演出(後処理)
		/// </summary>
		private void DisplayResult_after()
		{
			// Removes the TweenScale on the result group and forces scale 1, so a skipped result
			// shows the group at its final size instead of mid-tween.
			Destroy( parent_result.GetComponent<TweenScale>() );
			parent_result.SetActive( true );
			parent_result.transform.localScale = Vector3.one;

			// ダメージボーナス
			if( result_display_info.get_damage_point <= 0 ) {
				objectDamage.SetActive( false );
			} else {
				objectDamage.SetActive( true );
				labelDamage.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_damage_bonus" ), result_display_info.get_damage_point );
			}
			// 最初のボーナス
			if( result_display_info.get_invent_point <= 0 ) {
				objectDiscoverer.SetActive( false );
			} else {
				objectDiscoverer.SetActive( true );
				labelDiscoverer.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_discover_bonus" ), result_display_info.get_invent_point );
			}

			// 累計ダメージ達成ボーナス
			if( result_display_info.get_crush_point <= 0 ) {
				objectTotalCrush.SetActive( false );
			} else {
				objectTotalCrush.SetActive( true );
				labelTotalCrush.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_total_crush_bonus" ), result_display_info.get_crush_point );
			}
			// 累計ダメージ達成ボーナス
			if( result_display_info.get_last_attack_point <= 0 ) {
				objectCrush.SetActive( false );
			} else {
				objectCrush.SetActive( true );
				labelCrush.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_crush_bonus" ), result_display_info.get_last_attack_point );
			}
			// MVP
			if( result_display_info.get_mvp_point <= 0 ) {
				objectMvp.SetActive( false );
			} else {
				objectMvp.SetActive( true );
				labelMvp.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_mvp_bonus" ), result_display_info.get_mvp_point );
			}
			// 特別撃破ポイント
			if( result_display_info.get_special_crush_point <= 0 ) {
				objectSpecialCrushPoint.SetActive( false );
			} else {
				objectSpecialCrushPoint.SetActive( true );
				labelSpecialCrushPoint.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_special_crush_point" ), result_display_info.get_special_crush_point );
			}
			// 総合獲得ポイント
			objectTotalPoint.SetActive( true );
			labelTotalPoint.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_label_discover_bonus" ), result_display_info.total_get_raid_point );

			// プレイヤー経験値
			string expPointLabel = null;
			if( result_display_info.exp <= 0 ) {
				expPointLabel = "eventraid_label_get_exp_zero";
			} else {
				expPointLabel = "eventraid_label_get_exp";
			}
			label_exp.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( expPointLabel ), result_display_info.exp );

			//攻略進捗バー
			if ( performEffectsFlagData.up_level_flag ){ //レベルアップ演出があったら
				// Sets the bar to the same end value that DisplayResult animates toward, so
				// skipping gives the same final bar.
				bar_exp.value = (float)currentExp / (float)totalRankExp;
			}else{
				bar_exp.value = (float)currentExp / (float)total_before_exp;
			}
			//リザルトスキップで進む時も鳴らすために、isRewardPlaySeがfalseなら最終的に実行する。
			if( isRewardPlaySe == false ){
				// Makes sure a skipped result still plays the reward sound once; the flag then
				// blocks further plays.
				SceneSoundManager.instance.SetSE("SE_battle_reward", 1.0f );
				isRewardPlaySe = true;
			}
			// Advances the queue; this is the only place the result step moves on, whether it
			// ended by animation or by skip.
			playEffectAnimation();
		}

		//_____________________________________LevelUp

		/// <summary>
		/// リザルトレベルアップアニメーション(溜め)
		/// </summary>
		private IEnumerator DisplayLevelUp()
		{
			// The level-up step starts the bar rotation and sound, waits a second, then hands over
			// to the finisher.
			DisplayLevelUpAnimation();

			yield return new WaitForSeconds( 1.0f );

			// Level-up ends in a popup that waits for a tap; the queue only advances from
			// TapLevelUpMask.
			DisplayLevelUp_after();

			yield return null;
		}

		/// <summary>
		/// リザルトレベルアップアニメーション後処理
		/// </summary>
		private void DisplayLevelUp_after()
		{
			// Called from skip or from DisplayLevelUp; stopping coroutines here ends the
			// one-second wait so the popup is not shown twice.
			StopAllCoroutines();

			//タップマスクを用意
			Panel_Levelup.SetActive( true );

			//レベルアップアニメーション
			DisplayLevelUpPopup();
			//スクリーンタップを用意
			DisplayLevelUpTouchScreen();
		}

		/// <summary>
		/// リザルトレベルアップアニメーション(バーが動く演出に再設定)
		/// </summary>
		private void DisplayLevelUpAnimation()
		{
			Panel_Levelup.SetActive( true );
			//経験値バー
			iTween.RotateTo( Sprite_Bar, iTween.Hash( "x", 0, "time", 0.5f ) );

			// The level-up sound plays from the animated path only; a skip goes straight to the
			// finisher and plays no sound.
			SceneSoundManager.instance.SetSE("SE_battle_levelup_popup", 1.0f );
		}

		/// <summary>
		/// リザルトレベルアップ演出
		/// </summary>
		private void DisplayLevelUpPopup()
		{
			// The bar object is hidden when the popup opens.
			if( Sprite_Bar.activeSelf ) {
				Sprite_Bar.SetActive( false );
			}

			LevelUpPopup.SetActive( true );
			Particle.SetActive( true );

			// レベル
			if( levelUpInfo.level_rise_number != 0 ) {
				int level = 0;
				// Shows the value before the level-up next to the new value: with level_number 12
				// and level_rise_number 2 the label reads 10 and the rise label is formatted with
				// 12. A zero rise shows the current value and an empty rise label; the four rows
				// below follow the same rule.
				level = levelUpInfo.level_number - levelUpInfo.level_rise_number;
				Label_Level.text = level.ToString();
				Label_Level_Rise.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "battleresult_label_level_up_rise_param" ), levelUpInfo.level_number );
			} else {
				Label_Level.text = levelUpInfo.level_number.ToString();
				Label_Level_Rise.text = string.Empty;
			}
			// デッキコスト数
			if( levelUpInfo.deck_cost_rise_number != 0 ) {
				int deck_cost_number = 0;
				// Same before and after display for deck cost.
				deck_cost_number = levelUpInfo.deck_cost_number - levelUpInfo.deck_cost_rise_number;
				Label_DeckCost.text = deck_cost_number.ToString();
				Label_DeckCost_Rise.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "battleresult_label_level_up_rise_param" ), levelUpInfo.deck_cost_number );
			} else {
				Label_DeckCost.text = levelUpInfo.deck_cost_number.ToString();
				Label_DeckCost_Rise.text = string.Empty;
			}
			// デッキ所持数
			if( levelUpInfo.deck_num_rise_number != 0 ) {
				int deck_number = 0;
				deck_number = levelUpInfo.deck_num_number - levelUpInfo.deck_num_rise_number;
				Label_DeckNumber.text = deck_number.ToString();
				Label_DeckNumber_Rise.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "battleresult_label_level_up_rise_param" ), levelUpInfo.deck_num_number );
			} else {
				Label_DeckNumber.text = levelUpInfo.deck_num_number.ToString();
				Label_DeckNumber_Rise.text = string.Empty;
			}
			// カード使用数
			if( levelUpInfo.card_count_rise_number != 0 ) {
				int card_count = 0;
				// Card count uses card_count_max as the after value, minus its rise number for the
				// before value.
				card_count = levelUpInfo.card_count_max - levelUpInfo.card_count_rise_number;
				Label_CardCost.text = card_count.ToString();
				Label_CardCost_Rise.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "battleresult_label_level_up_rise_param" ), levelUpInfo.card_count_max );
			} else {
				Label_CardCost.text = levelUpInfo.card_count_max.ToString();
				Label_CardCost_Rise.text = string.Empty;
			}
			// フレンド申請数
			if( levelUpInfo.friend_rise_number != 0 ) {
				int friend_number = 0;
				friend_number = levelUpInfo.friend_number - levelUpInfo.friend_rise_number;
				Label_Friend.text = friend_number.ToString();
				Label_Friend_Rise.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "battleresult_label_level_up_rise_param" ), levelUpInfo.friend_number );
			} else {
				Label_Friend.text = levelUpInfo.friend_number.ToString();
				Label_Friend_Rise.text = string.Empty;
			}
		}

		/// <summary>
		/// タッチスクリーン用意
		/// </summary>
		private void DisplayLevelUpTouchScreen()
		{
			// Opens the tap mask and points its click handler at closing the level-up popup;
			// EventDelegate.Set replaces any handler left from an earlier step.
			Panel_TouchScreen.SetActive( true );
			EventDelegate.Set(TouchScreen.onClick, new EventDelegate.Callback( TapLevelUpMask ));
		}

		/// <summary>
		/// リザルトレベルアップタップマスク終了
		/// </summary>
		private void TapLevelUpMask()
		{
			// Closes the mask and the popup, then either runs the level-up rewards or, with none,
			// advances the queue.
			if( Panel_TouchScreen.activeSelf ) {
				Panel_TouchScreen.SetActive( false );
			}

			if( LevelUpPopup.activeSelf ) {
				LevelUpPopup.SetActive( false );
				Particle.SetActive( false );
			}
			// Level-up rewards come from levelUpInfo.reward_list, a separate list from the battle
			// rewards in get_reward_list.
			if( levelUpInfo.reward_list != null ) {
				if( levelUpInfo.reward_list.Count > 0 ) {
					CheckUpReward( levelUpInfo.reward_list );
				}
				else {
					playEffectAnimation();
				}
			}
			else {
				playEffectAnimation();
			}
		}

		/// <summary>
		/// リザルトご褒美台詞表示
		/// </summary>
		private void CheckUpReward( List<GetRewordList> reward_list )
		{
			// Each level-up reward popup is chained through NextCheckUpRewardLoop, which removes
			// entry 0 and calls back here until the list is empty.
			StopAllCoroutines();

			//報酬演出時にスキップボタンを非表示にする。報酬演師をスキップするとバグになるため
			Panel_Skip.SetActive( false );

			// A null list advances the queue at once.
			if( reward_list == null ) {
				playEffectAnimation();
				return;
			}
			//リストが空になるまでループ処理させポップアップを出し続ける
			if( reward_list.Count > 0 ) {
				//報酬種類がカードなら
				if( reward_list[ 0 ].item_type == "card" ) {
					// Card rewards get a card popup plus card detail; accessory and craft rewards
					// get their own popups; any other type uses the item popup.
					DisplayUpRewardCardPopup( reward_list );
				}
				else if( reward_list[ 0 ].item_type == "accessory" ) {
					DisplayUpRewardAccessoryPopup( reward_list );
				}
				else if( reward_list[ 0 ].item_type == "craft" ) {
					DisplayUpRewardCraftPopup( reward_list );
				}
				else {
					DisplayUpRewardItemPopup( reward_list );
				}
			}
			else {
				playEffectAnimation();
			}
		}

		#region ---------報酬演出（リサルトの結果表示後）------------
		/// <summary>
		/// リザルトご褒美表示（レベルアップでカード報酬があった場合）
		/// </summary>
		/// <param name="popup_info">Popup info.</param>
		private void DisplayUpRewardCardPopup( List<GetRewordList> reward_list )
		{
			//カード情報持ってるか
			if( reward_list == null ) {
				// Each early exit still consumes entry 0 and continues, so a card that cannot be
				// shown does not stall the loop.
				NextCheckUpRewardLoop( reward_list );
				return;
			}
			//カード詳細のために取得してるのかな
			if( BattleManagerUnit.battleManager.cardDataHolder == null ) {
				NextCheckUpRewardLoop( reward_list );
				return;
			}
			//bminfo:引き継いでいるcardDataHolderからCardListを取得
			var card_array = BattleManagerUnit.battleManager.cardDataHolder.GetCardList();

			//bminfo;CardEntity型のcardDataにcard_arrayの中から一致するコードのものを保管する
			CardEntity cardData =null;
			// The card is looked up by the reward's collect_id in the battle manager's card data;
			// no match skips this reward.
			cardData = BattleManagerUnit.battleManager.cardDataHolder.GetCardByCollectId( reward_list[ 0 ].collect_id );
			if( cardData == null ) {
				NextCheckUpRewardLoop( reward_list );
				return;
			}

			var getItemEffect = GetItemEffectController.Create();
			// The new mark is read from battleOptions keyed by collect_id as a string, so that key
			// must be present for every card reward.
			getItemEffect.ShowGetCardEffect( cardData.Item.card_id, cardData.Item.name, null, cardData.Item.rare,
				BattleManagerUnit.battleManager.battleOptions[ reward_list[ 0 ].collect_id.ToString() ].is_new_mark, reward_list[ 0 ].chara_comment, () => {
				Destroy( getItemEffect.gameObject );
				// After the card popup closes, the card detail view is shown; the loop advances
				// from the detail's close callback, not here.
				ShowCardDetail( cardData, reward_list );

				Panel_TouchScreen.SetActive( false );
				Particle.SetActive( false );
			}, GetItemEffectController.PopupTitleType.GET_CARD, false );
		}

		/// <summary>
		/// リザルトご褒美表示（レベルアップでせんせブースト報酬があった場合）
		/// </summary>
		/// <param name="popup_info">Popup info.</param>
		private void DisplayUpRewardAccessoryPopup( List<GetRewordList> reward_list )
		{
			//情報取得しているか
			if( reward_list == null ) {
				NextCheckUpRewardLoop( reward_list );
				return;
			}

			// Accessory, item and craft rewards share one pattern: show a popup, destroy it on
			// close, then advance the loop and hide the mask and particles.
			var getItemEffect = GetItemEffectController.Create();
			getItemEffect.ShowGetAccessoryEffect( reward_list[ 0 ].accessory_id, reward_list[ 0 ].item_name, null, () => {
				Destroy( getItemEffect.gameObject );
				// Advancing before hiding the mask is harmless because the next popup is created
				// in the same call.
				NextCheckUpRewardLoop( reward_list );

				Panel_TouchScreen.SetActive( false );
				Particle.SetActive( false );
			},GetItemEffectController.PopupTitleType.SPECIAL_BONUS );
		}

		/// <summary>
		/// リザルトご褒美表示（レベルアップで秘伝書報酬があった場合）
		/// </summary>
		/// <param name="popup_info">Popup info.</param>
		private void DisplayUpRewardItemPopup( List<GetRewordList> reward_list )
		{
			//情報取得しているか
			if( reward_list == null ) {
				NextCheckUpRewardLoop( reward_list );
				return;
			}

			var getItemEffect = GetItemEffectController.Create();
			getItemEffect.ShowGetItemEffect( reward_list[ 0 ].thumbnail_image_file_name, reward_list[ 0 ].item_name, null, () => {
				Destroy( getItemEffect.gameObject );
				NextCheckUpRewardLoop( reward_list );

				Panel_TouchScreen.SetActive( false );
				Particle.SetActive( false );
			},GetItemEffectController.PopupTitleType.SPECIAL_BONUS );
		}

		/// <summary>
		/// リザルトご褒美台詞表示（レベルアップで秘章報酬があった場合）
		/// </summary>
		/// <param name="popup_info">Popup info.</param>
		private void DisplayUpRewardCraftPopup( List<GetRewordList> reward_list )
		{
			//情報取得しているか
			if( reward_list == null ) {
				NextCheckUpRewardLoop( reward_list );
				return;
			}

			var getItemEffect = GetItemEffectController.Create();
			getItemEffect.ShowGetCraftEffect( reward_list[ 0 ].thumbnail_image_file_name, reward_list[ 0 ].item_name, null, () => {
				Destroy( getItemEffect.gameObject );
				NextCheckUpRewardLoop( reward_list );

				Panel_TouchScreen.SetActive( false );
				Particle.SetActive( false );
			},GetItemEffectController.PopupTitleType.SPECIAL_BONUS );
		}
        #endregion
		/// <summary>
		/// 報酬獲得ループ用
		/// </summary>
		/// <param name="popup_info">Popup info.</param>
		private void NextCheckUpRewardLoop( List<GetRewordList> reward_list )
		{
			// Consumes the reward just shown; CheckUpReward then shows the next one or advances
			// the queue.
			reward_list.RemoveAt( 0 );

			CheckUpReward( reward_list );
		}



        //-------アニメーション処理---------
		//経験値バーが移動する時の処理
		IEnumerator progress( float before, float after, UIProgressBar bar )
		{
			// Moves the bar by 0.03 each frame until it reaches after, then snaps to after
			// exactly. From 0.2 to 1.0 that takes 27 frames; when before is already at or past
			// after, the bar is set at once.
			float tmp = before;
			while( tmp < after )
			{
				tmp += 0.03f;
				bar.value = tmp;
				yield return null;
			}
			bar.value = after;
		}

		/// <summary>
		/// カード詳細
		/// </summary>
		/// <param name="popup_info">Popup info.</param>
		private void ShowCardDetail( CardEntity cardData, List<GetRewordList> reward_list )
		{
			// A null list is replaced with an empty one before it is captured by the close
			// callback below.
			if( reward_list == null ) {
				reward_list = new List<GetRewordList>();
			}

			if( null == cardDetailUnit )
			{
				// Falls back to searching the scene when no card detail unit was assigned.
				cardDetailUnit = FindObjectOfType<CardDetailUnit>();
			}
			
			// The detail view and the advance of the reward loop both need a detail unit and a
			// card.
			if( null != cardDetailUnit && cardData != null ) {
				cardDetailUnit.Show(
					cardData,
					CardDetailUnit.ViewType.BATTLE_RESULT,
					delegate {
						Invoke( string.Empty, 0.5f );
						// Closing the detail view consumes the card reward and continues the
						// level-up reward loop.
						NextCheckUpRewardLoop( reward_list );
					}
				);
			}
		}
		/// <summary>
		/// 成長ポップアップ表示
		/// </summary>
		/// <returns>The result.</returns>
		private IEnumerator DisplayPowerupPopup()
		{
			// Skip is hidden for the growth popup; its own tap target, skipMember, handles
			// skipping instead.
			Panel_Skip.SetActive( false );
			yield return new WaitForSeconds( 0.2f );

			memberPowerupPopup.SetActive( true );

			// The trigger is disabled while its click handler is replaced and then enabled again.
			skipMember.enabled = false;
			isMemberNoSkip = false;

			// A tap on skipMember jumps the growth gauges to their end through
			// DisplayPowerupPopup_after.
			EventDelegate.Set( skipMember.onClick, new EventDelegate.Callback( DisplayPowerupPopup_after ) );
			skipMember.enabled = true;

			// The callback runs when the gauges finish animating on their own; it records that
			// there is nothing left to skip.
			memberPowerupPopupController.OnStart( member_growth_data, delegate{
				// ゲージの動きが終わった後
				isMemberNoSkip = true;

				// Hides the skip target once the gauges are done, so only the later touch screen
				// can close the popup.
				skipMember.gameObject.SetActive( false );
				// Invoke finds the method by its name string, so renaming OnEnableTapPowerupPopup
				// breaks this call without a compile error; the one-second delay keeps an early
				// tap from closing the popup.
				Invoke( "OnEnableTapPowerupPopup", 1.0f );
			} );

			yield return null;
		}
		
		/// <summary>
		/// 成長ポップアップを飛ばす後処理
		/// </summary>
		private void DisplayPowerupPopup_after()
		{
			// Hides the skip target so a second tap cannot skip again.
			skipMember.gameObject.SetActive(false);

			StopAllCoroutines();
			
			// While the gauges are still running, SkipAnimation finishes them before the close tap
			// is enabled; if they have already finished, only the delayed tap enable remains.
			if (!isMemberNoSkip) {
				// ゲージアニメーション途中であれば飛ばす
				memberPowerupPopupController.SkipAnimation( member_growth_data, delegate{
					Invoke( "OnEnableTapPowerupPopup", 1.0f );
				} );
			}
			else {
				Invoke( "OnEnableTapPowerupPopup", 1.0f );
			}
		}
		
		/// <summary>
		/// 成長ポップアップのタップを許可
		/// </summary>
		private void OnEnableTapPowerupPopup()
		{
			// Replaces the shared TouchScreen handler with the growth popup's close handler and
			// shows the mask.
			EventDelegate.Set( TouchScreen.onClick,  new EventDelegate.Callback( TapPowerupPopup ) );
			Panel_TouchScreen.SetActive( true );
		}
		
		/// <summary>
		/// 成長ポップアップをタップして閉じる
		/// </summary>
		private void TapPowerupPopup()
		{
			// Closing the growth popup advances the queue to the next step.
			if( memberPowerupPopup.activeSelf ){
				memberPowerupPopup.SetActive( false );
			}
			
			if( Panel_TouchScreen.activeSelf ){
				Panel_TouchScreen.SetActive( false );
			}
			
			playEffectAnimation();
		}

		/// <summary>
		/// ドロップ報酬取得演出
		/// </summary>
		private IEnumerator DisplayDropRewardPopup()
		{
			// The drop-reward step has no separate animation; the coroutine and skip both run the
			// same finisher.
			DisplayDropRewardPopup_after();
			yield return null;
		}

		private void DisplayDropRewardPopup_after()
		{
			// Skip is hidden so the drop-reward popup can only be closed by the tap enabled below.
			Panel_Skip.SetActive( false );
			dropRewardPopup.SetActive (true);

			// BGM音量を下げる
			SceneSoundManager.instance.SetBGMVolume( 0.3f );

			// BGM volume is lowered while the popup plays; the close tap is enabled half a second
			// after the controller reports it is done, through a name-string Invoke.
			rewardPopupController.OnStart( drop_reward_data, delegate{
				Invoke( "OnEnableTapDropRewardPopup", 0.5f );
			} );
		}
		
		/// <summary>
		/// ドロップ報酬取得のタップを許可
		/// </summary>
		private void OnEnableTapDropRewardPopup()
		{
			// Same shared TouchScreen pattern as the growth popup, now pointing at the drop-reward
			// close handler.
			EventDelegate.Set( TouchScreen.onClick,  new EventDelegate.Callback( TapDropRewardPopup ) );
			Panel_TouchScreen.SetActive( true );
		}
		
		/// <summary>
		/// ドロップ報酬取得ポップアップをタップして閉じる
		/// </summary>
		private void TapDropRewardPopup()
		{
			if( dropRewardPopup.activeSelf ){
				dropRewardPopup.SetActive( false );
			}
			
			if( Panel_TouchScreen.activeSelf ){
				Panel_TouchScreen.SetActive( false );
			}
			
			// Closing the drop-reward popup advances the queue; as the last possible step, an
			// empty queue then reaches CheckResultAnimationAfter.
			playEffectAnimation();
		}

		//_____________________________________OtherSkip

		/// <summary>
		/// ボス敵に派遣ボタンアニメーター
		/// </summary>
		public void GoToBattleAfter()
		{
			//ボス敵は派遣ボタンを押すと5秒動画演出
			if(performEffectsFlagData.rare_boss_flag){ //レアボス出現演出
				// With a rare boss flagged, the support buttons are hidden and the encounter
				// effect plays in place of leaving the scene.
				StartCoroutine(StartAnimation( ));
			}
			else{
				// Otherwise the tap screen is hidden and the scene returns to the raid event top.
				touchScreen.SetActive(false);
				GoToEventTop();
			}
		}

		/// <summary>
		/// エンカウントエフェクト(ボタンオフ)
		/// </summary>
		private IEnumerator OffButton()
		{
			// Both support confirm buttons are hidden before the effect so neither can be pressed
			// again.
			buttonPositiveUnder.gameObject.SetActive(false);
			buttonPositiveTop.gameObject.SetActive(false);
			yield return null;
		}

		/// <summary>
		/// エンカウントエフェクト
		/// </summary>
		private IEnumerator StartAnimation()
		{
			yield return StartCoroutine(OffButton());
			// The effect panel is shown before PlayEffect runs, and the rare-boss data gathered in
			// GetData is passed in.
			panelEffect.SetActive(true);
			resultEffect.PlayEffect(rare_boss_info);
		}

		// クリスタルレイド　トップ
		private void GoToEventTop()
		{
			// Every exit goes to EVENT_RAID_TOP with the raid id and a black fade; the other two
			// exits only add a view argument and, for boss search, the area id.
			Dictionary<string, object> args = new Dictionary<string, object>{
				{ "raid_id", BattleManagerUnit.battleManager.raidId },
			};
			BattleManagerUnit.battleManager.Controller.GotoScene( SceneNameType.EVENT_RAID_TOP, args, true, SceneTransition.FadeAnimationType.FADE_BLACK );
		}

		// クリスタルレイド　ボス検索シーンへ
		public void GoToSearchBoss()
		{
			// Adds the area id from this result so the boss search view opens for the same area.
			Dictionary<string, object> args = new Dictionary<string, object>{
				{ "view", "encounterEffect" },
				{ "areaId", result_display_info.area_id },
				{ "raid_id", BattleManagerUnit.battleManager.raidId },
			};
			BattleManagerUnit.battleManager.Controller.GotoScene( SceneNameType.EVENT_RAID_TOP, args, true, SceneTransition.FadeAnimationType.FADE_BLACK );
		}

		// クリスタルレイド　エリア選択
		public void GoToChoiceArea()
		{
			// Opens the area list view of the raid event top.
			Dictionary<string, object> args = new Dictionary<string, object>{
				{ "view", "areaList" },
				{ "raid_id", BattleManagerUnit.battleManager.raidId },
			};
			BattleManagerUnit.battleManager.Controller.GotoScene( SceneNameType.EVENT_RAID_TOP, args, true, SceneTransition.FadeAnimationType.FADE_BLACK );
		}
	}
}
