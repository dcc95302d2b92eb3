/*
 * Runs the event arena battle result screen. OnExclusion reads the arena ID, battle type and nine
 * deck card IDs from scene parameters; PreRequest sends them to arena_battle_play_api, stores the
 * reply in fields and starts ShowResult, which hands the per-card results to the top view. After
 * StartShowPopup, NextPopup waits for the open popup to close and picks one step by priority, and
 * each popup's close callback calls NextPopupCheck, which drops the list head just shown and
 * restarts NextPopup. The popup flags are the state these methods share, and the chain finishes in
 * GotoArenaTop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DataHolder;
using GetItemEffect;

namespace EventArena
{
    /// <summary>
    /// 個別バトルリザルト.
    /// </summary>
    public class EventArenaResultUnit : AttachUnitBehaviour
    {
        /// <summary>
        /// 実行種別.
        /// </summary>
        public enum IndividualBattleResultType
        {
            WIN  = 1, // バトル勝利
            LOSE = 2  // バトル敗北（ゲーム続行可能）
        }

        /// <summary>
        /// 報酬種別.
        /// </summary>
        public enum RewardType
        {
            /// <summary>
            /// Cast to int and passed as the reward kind to ShowRewadPopup; floor entries use
            /// FLOOR_UP or LIMITED_BONUS, while battle rewards pass the reply's own reward_type
            /// value.
            /// </summary>
            FLOOR_UP = 0,     // フロアアップ
            TROPHY = 1,       // 報酬（TROPHY獲得）
            CONTINUOUS_VICTORY = 2,
            EARLY_BONUS = 3,
            LIMITED_BONUS = 4,
        }

        /// <summary>
        /// 報酬アイテムの種類.
        /// </summary>
        public static class ItemType
        {
            /// <summary>
            /// Compared with item_type in ShowRewadPopup to choose which get effect plays; any
            /// other string shows nothing and advances the chain.
            /// </summary>
            public const string REWARD_TYPE_ITEM = "item"; // アイテム
            public const string REWARD_TYPE_CARD = "card"; // カード
            public const string REWARD_TYPE_ACCESSORY = "accessory"; // アクセサリ
            public const string REWARD_TYPE_CRAFT     = "craft";       // 冒険装備
        }

        /// <summary>
        /// トータルバトル結果の実行種別.
        /// </summary>
        public enum TotalBattleResultType
        {
            VICTORY  = 1, // バトル勝利
            LOSTGAME = 2  // バトル敗北（ゲームオーバー）
        }

        #region unity field

        /// <summary>
        /// Initialized in PreRequest with the period, backgrounds and player names, then given the
        /// per-card results in ShowResult.
        /// </summary>
        [Header("Panels")]
        [SerializeField] EventArenaResultTopView topView;

        /// <summary>
        /// Shared by all four reward kinds in ShowRewadPopup; each close callback deactivates its
        /// game object before the chain moves on.
        /// </summary>
        [SerializeField, Header("Popup")] ArenaResultRewardPopup arenaResultRewardPopup; // 報酬 POPUP
        [SerializeField] ArenaResultFloorChangePopup arenaResultFloorChangePopup; // フロア進退 POPUP

        [SerializeField] ArenaResultDetailPopup arenaResultDetailPopup; //  リザルト詳細画面 POPUP 
        [SerializeField] ArenaResultTresurePopup arenaResultTresurePopup; //  結果宝箱獲得ポップアップ 
        [SerializeField] ArenaResultStartFeverPopup arenaResultStartFeverPopup; // フィーバー開始ポップアップ
        [SerializeField] ArenaResultReleaseFullBattlePopup arenaResultReleaseFullBattlePopup; //  フルバトル解禁ポップアップ

        #endregion


        /// <summary>
        /// Copied from the reply: whether to offer the full battle unlock popup, whether to play
        /// the fever start popup (which also keeps the normal background), and whether the treasure
        /// popup allows a reward retry.
        /// </summary>
        bool full_battle_popup_flag;
        bool fever_start_flag;
        bool reward_retry_flag;
        /// <summary>
        /// Reply's common data; it may be null, so its members are read only after a null check.
        /// </summary>
        EventArenaCommonEntity commonData;        /// 共通データ
        long arenaId;                          /// アリーナID
        int battleType;                      /// バトル種別
        /// <summary>
        /// Holds nine entries once OnExclusion has run, with 0 wherever a slot parameter is
        /// missing.
        /// </summary>
        List<long> deck_card_id_list;       /// 9個デッキのカードID.
        TotalBattleResultInfo total_battle_result_info = new TotalBattleResultInfo(); /// トータルバトル結果情報.
        /// <summary>
        /// Shrunk from the head by NextPopupCheck as each floor popup closes; emptying it moves the
        /// chain to the full battle step.
        /// </summary>
        List<ArenaRankInfo> arena_rank_info = new List<ArenaRankInfo>(); /// エリアランク情報.
        /// <summary>
        /// Shrunk from the head by NextPopupCheck as each battle reward popup closes, once the
        /// floor step is marked done.
        /// </summary>
        List<BattleRewardInfo> battle_reward_info = new List<BattleRewardInfo>(); /// 個別バトル情報.
        ResultRewardInfo result_reward_info = new ResultRewardInfo(); /// リザルト報酬情報.
        WinRewardInfo win_reward_info = new WinRewardInfo(); /// トータル勝利報酬情報.
        List<CardBattleResultInfo> card_battle_result_info = new List<CardBattleResultInfo>(); /// カードバトルリザルト情報.
        ApiRequest apiRequest;      /// api通信エンジン.
        private string self_player_name = string.Empty;
        private string enemy_player_name = string.Empty;

        /// カード情報管理クラス
        internal CardDataHolder cardDataHolder;

        /// battle_options
        internal Dictionary<string, BattleOptions> battleOptions;

        private RewardRetryData reward_retry_data = new RewardRetryData();

        /// <summary>
        /// Found once with FindObjectOfType in ShowCardDetail and reused for later card rewards.
        /// </summary>
        private CardDetail.CardDetailUnit cardDetailUnit = null;

        #region popup trigger flag

        /// <summary>
        /// True while a popup is open; NextPopup polls it every frame and does not pick the next
        /// step until it turns false.
        /// </summary>
        private bool isPopup;                   /// 個別ポップアップ管理フラグ
        /// <summary>
        /// Once true, NextPopupCheck stops removing from arena_rank_info and removes from
        /// battle_reward_info instead.
        /// </summary>
        private bool isFloorChangePopupFinished; /// フロアイベントポップアップ終了フラグ
        /// <summary>
        /// When this and the floor flag are both true, NextPopupCheck leaves the lists alone and
        /// only restarts NextPopup.
        /// </summary>
        private bool isBattleRewardPopupFinished;/// 個別ポップアップ終了フラグ
        /// <summary>
        /// Set once the detail step is over; while true, NextPopup routes to the treasure popup
        /// instead of the detail popup.
        /// </summary>
        private bool isTresureRewardPopupFinished; /// 宝箱ポップアップ終了フラグ
        /// <summary>
        /// Taken from win_reward_open_flag; decides whether closing the detail popup leads to the
        /// treasure popup.
        /// </summary>
        private bool isRewardOpenFlag;
        /// <summary>
        /// Both triggers are checked first by NextPopup and cleared before their popup runs, so
        /// each fires at most once per setting.
        /// </summary>
        private bool startFeverPopupTrigger; /// フィーバータイム開始ポップアップ起動フラグ
        private bool releaseFullBattlePopupTrigger; /// フルバトル解禁ポップアップ起動フラグ

        #endregion

        /// <summary>
        /// Fills arenaId, battleType and the deck list that PreRequest sends; a missing key falls
        /// back to 0, and each value is parsed from its ToString form, so a non-numeric value makes
        /// Parse throw.
        /// </summary>
        public override void OnExclusion()
        {
            base.OnExclusion();

            deck_card_id_list = new List<long>();

            //飛んでくるパラメータからアリーナID、バトル種別、デッキを取得
            if (controller.SceneParamSet != null && controller.SceneParamSet.ContainsKey("arena_id"))
            {
                arenaId = long.Parse(controller.SceneParamSet["arena_id"].ToString());
            }
            else
            {
                arenaId = 0;
            }

            if (controller.SceneParamSet != null && controller.SceneParamSet.ContainsKey("battle_type"))
            {
                battleType = int.Parse(controller.SceneParamSet["battle_type"].ToString());
            }
            else
            {
                battleType = 0;
            }


            // Keys run from deck_card_id_list_1 to deck_card_id_list_9; with only _1 and _2
            // present the list is those two IDs followed by seven zeros.
            for (int i = 0; i < 9; i++)
            {
                if (controller.SceneParamSet != null && controller.SceneParamSet.ContainsKey("deck_card_id_list_" + (i+1)))
                {
                    deck_card_id_list.Add(int.Parse(controller.SceneParamSet["deck_card_id_list_" + (i+1)].ToString()));
                }
                else
                {
                    deck_card_id_list.Add(0);
                }
            }



            OffExclusion();
        }

        /// <summary>
        /// Hides the main menu and queues the battle play request; everything later on this screen
        /// starts from the response callback.
        /// </summary>
        public override void PreRequest(ApiRequest request)
        {
            controller.mainMenu.SetVisible(false);

            apiRequest = request;

            // Relies on the arena ID, battle type and nine-slot deck that OnExclusion filled in.
            EventArenaResultRequestData api_param = new EventArenaResultRequestData(arenaId, battleType, deck_card_id_list);
            AddPreRequest(apiRequest, "arena_battle_play_api", api_param, (ApiRequest.Response response) => {
                // Every result field is overwritten from the reply, including the two lists that
                // NextPopupCheck later shrinks.
                var responseData = TryGetJsonToObject<EventArenaResultResponseData>(response.data);  
                total_battle_result_info   = responseData.total_battle_result_info;
                arena_rank_info            = responseData.arena_rank_info;
                battle_reward_info         = responseData.battle_reward_info;
                result_reward_info         = responseData.result_reward_info;
                win_reward_info            = responseData.win_reward_info;
                card_battle_result_info    = responseData.card_battle_result_info;
                isRewardOpenFlag           = responseData.win_reward_open_flag;
                commonData                 = responseData.arena_common;
                full_battle_popup_flag     = responseData.full_battle_popup_flag;
                fever_start_flag           = responseData.fever_start_flag;
                reward_retry_flag          = responseData.reward_retry_flag;
                reward_retry_data          = responseData.reward_retry_data;
                self_player_name           = responseData.self_player_name;
                enemy_player_name          = responseData.enemy_player_name;

                JsonData jsonData = response.data;


                #region カード詳細データ.

                // Card details are optional: without them cardDataHolder and battleOptions keep
                // their earlier values (null on a fresh instance), and CheckNewCard then treats
                // every card as not new.
                if (APICommon.JsonCheck(jsonData, "card_detail_list"))
                {
                    cardDataHolder = new CardDataHolder();
                    cardDataHolder.InitWithJson(jsonData["card_detail_list"]);

                    // battleOptions becomes an empty map whenever battle_options is absent or
                    // null, so later lookups by collect ID just miss.
                    if (APICommon.JsonCheck(jsonData["card_detail_list"], "battle_options"))
                    {
                        if (jsonData[ "card_detail_list" ][ "battle_options" ] != null)
                        {
                            battleOptions = JsonMapper.ToObject<Dictionary<string, BattleOptions>>(
                                                               jsonData[ "card_detail_list" ][ "battle_options" ].ToJson() );
                        }
                        else
                        {
                            battleOptions = new Dictionary<string, BattleOptions>();
                        }
                    }
                    else
                    {
                        battleOptions = new Dictionary<string, BattleOptions>();
                    }

                    // Accessory and craft lists are added to the holder only when present and
                    // non-null.
                    if (APICommon.JsonCheck(jsonData["card_detail_list"], "accessory_list"))
                    {
                        if (jsonData[ "card_detail_list" ][ "accessory_list" ] != null)
                        {
                            cardDataHolder.SetAccessoryListJson(jsonData["card_detail_list"]["accessory_list"]);
                        }
                    }

                    if (APICommon.JsonCheck(jsonData["card_detail_list"], "craft_list"))
                    {
                        if (jsonData[ "card_detail_list" ][ "craft_list" ] != null)
                        {
                            cardDataHolder.SetCraftListJson(jsonData[ "card_detail_list" ][ "craft_list" ]);
                        }
                    }
                }


                #endregion

                // Null keeps the arena's own background; when fever_start_flag is set the fever
                // start popup plays near the end of the chain, so the fever background is held
                // back here.
                string feverBgName = null;

                // フィーバータイム中で、開始演出を再生しない場合はフィーバーの背景にする
                if (commonData != null &&
                    commonData.fever_info != null &&
                    commonData.fever_info.fever_flag &&
                    !fever_start_flag   )
                {
                    feverBgName = commonData.fever_info.background_image_file_name;
                }

                topView.Initialize(this, 
                                   commonData != null ? commonData.arena_open_period : null,
                                   commonData != null ? commonData.background_image_file_name : null, 
                                   feverBgName, 
                                   self_player_name, 
                                   enemy_player_name );

                // Started only after the reply is stored, so ShowResult sees the parsed fields.
                this.StartCoroutine("ShowResult");
            });

        }


        /// <summary>
        /// 結果表示
        /// </summary>
        IEnumerator ShowResult()
        {
            // Short pause before the results are handed to the top view.
            yield return new WaitForSeconds(0.3f);


            // If either result object is null, no popups are shown and the screen returns to the
            // arena top.
            if (this.card_battle_result_info != null && this.total_battle_result_info != null)
            {
                /// 対戦詳細を表示
                topView.SetData(card_battle_result_info, total_battle_result_info);
            }
            else
            {
                this.GotoArenaTop();
            }
        }

        /// <summary>
        /// ポップアップ開始.
        /// </summary>
        public void StartShowPopup()
        {
            // Public entry that starts the popup chain; later passes are started by NextPopupCheck
            // or checkFullBattlePopup.
            StartCoroutine(NextPopup());
        }

        /// <summary>
        /// 次のポップアップへ
        /// </summary>
        IEnumerator NextPopup()
        {
            // Polls each frame until the open popup closes, then waits half a second so popups do
            // not appear back to back.
            while(isPopup)
            {
                yield return null ;
            }
            yield return new WaitForSeconds(0.5f);


            // フィーバー開始
            if( startFeverPopupTrigger )
            {
                startFeverPopupTrigger = false;
                checkFeverPopup();
            }

            // フルバトル解禁
            else if( releaseFullBattlePopupTrigger )
            {
                releaseFullBattlePopupTrigger = false;
                checkFullBattlePopup();
            }

            // フロアアップ獲得
            else if (this.arena_rank_info != null && this.arena_rank_info.Count > 0 )
            {
                // Example with two entries, the first with first_up_flag set: the reward popup
                // shows, closing it removes entry 0, the next pass shows the floor change popup
                // for the remaining entry, and removing that one raises
                // releaseFullBattlePopupTrigger so the full battle step follows.
                if (this.arena_rank_info[0].first_up_flag == true)
                {
                    // 初回昇格報酬
                    if (this.arena_rank_info.Count > 0)
                    {
                        // LIMITED_BONUS (4) when limited_reward_flag is set, otherwise FLOOR_UP
                        // (0); new_arena_rank is passed as the displayed reward value.
                        var rewardType = (int)RewardType.FLOOR_UP;
                        if (this.arena_rank_info[0].limited_reward_flag == true)
                            rewardType = (int)RewardType.LIMITED_BONUS;
                        else
                            rewardType = (int)RewardType.FLOOR_UP;

                        ShowRewadPopup(
                            rewardType,
                            this.arena_rank_info[0].item_type,
                            this.arena_rank_info[0].card_id,
                            this.arena_rank_info[0].accessory_id,
                            this.arena_rank_info[0].item_id,
                            this.arena_rank_info[0].thumbnail_image_file_name,
                            this.arena_rank_info[0].item_name,
                            this.arena_rank_info[0].collect_id,
                            this.arena_rank_info[0].new_arena_rank,
                            this.arena_rank_info[0].limited_reward_number);
                    }
                }
                else
                {
                    // フロア進退

                    DisplayClassChangePopup();
                }
            }
            else if(this.battle_reward_info != null && this.battle_reward_info.Count > 0)
            {
                // Marking the floor step done makes NextPopupCheck remove from battle_reward_info
                // when this reward closes.
                isFloorChangePopupFinished = true;
                checkBattleRewardPopup();
            }

            // 詳細画面
            else if( this.result_reward_info != null && !isTresureRewardPopupFinished )
            {
                // Both list steps are marked done, so NextPopupCheck leaves the lists untouched
                // when the detail popup closes.
                isFloorChangePopupFinished = true;
                isBattleRewardPopupFinished = true;
                checkDetailPopup();
            }
            // 宝箱獲得
            else if( this.isTresureRewardPopupFinished )
            {
                isFloorChangePopupFinished = true;
                isBattleRewardPopupFinished = true;
                checkTresurePopup();
            }
            // 表示するものが無いので元画面へ戻る
            else
            {
                // Reached when no step applies, for example when result_reward_info is null and
                // the treasure flag is still false.
                this.GotoArenaTop();
            }
        }


        /// <summary>
        /// 次のポップアップへ進む.
        /// </summary>
        public void NextPopupCheck()
        {
            // Removes the entry just shown from the first unfinished list, then restarts
            // NextPopup; emptying the floor list also raises releaseFullBattlePopupTrigger so the
            // full battle check runs on the next pass.
            if (!isFloorChangePopupFinished)
            {
                if (this.arena_rank_info == null || this.arena_rank_info.Count == 0)
                {
                    isFloorChangePopupFinished = true;
                    releaseFullBattlePopupTrigger = true;
                }
                else
                {
                    // 先頭の要素を減らす
                    arena_rank_info.RemoveAt(0);

                    // 全部出し終わったら、他の報酬を出しに行く。
                    if (this.arena_rank_info.Count == 0)
                    {
                        isFloorChangePopupFinished = true;
                        releaseFullBattlePopupTrigger = true;
                    }
                }
            }
            else if(!isBattleRewardPopupFinished)
            {
                // A null or empty list marks the step done without removing anything.
                if (this.battle_reward_info == null || this.battle_reward_info.Count == 0)
                {
                    isBattleRewardPopupFinished = true;
                }
                else
                {
                    // 先頭の要素を減らす
                    battle_reward_info.RemoveAt(0);

                    // すべて出し終わったらダイアログを出しに行く
                    if (this.battle_reward_info.Count == 0)
                    {
                        isBattleRewardPopupFinished = true;
                    }
                }
            }

            // Always starts a new NextPopup pass, which waits for isPopup to clear.
            StartCoroutine(NextPopup());
        }


        /// <summary>
        /// フロア昇格or降格ポップアップ（常勝）を表示.
        /// </summary>
        void DisplayClassChangePopup()
        {
            // A null list counts as finished and advances the chain at once.
            if (this.arena_rank_info == null)
            {
                isFloorChangePopupFinished = true;
                this.NextPopupCheck();
                return;
            }
            if (this.arena_rank_info.Count > 0)
            {
                // isPopup holds the chain until the close callback clears it and calls
                // NextPopupCheck.
                isPopup = true;
                arenaResultFloorChangePopup.OpenPopup(
                    this.arena_rank_info[0].arena_rank_result,
                    this.arena_rank_info[0].new_arena_rank,
                    this.arena_rank_info[0].next_arena_rank_condition,
                    () =>
                    {
                        arenaResultFloorChangePopup.gameObject.SetActive(false);
                        isPopup = false;
                        this.NextPopupCheck();
                    });
            }
        }

        /// <summary>
        /// 個別バトル報酬ポップアップ表示.
        /// </summary>
        void checkBattleRewardPopup()
        {
            // ポップアップのパラメータをチェック.
            if (arena_rank_info == null)
            {
                // A null floor list counts as done, so the coming NextPopupCheck calls remove
                // battle rewards rather than floor entries.
                isFloorChangePopupFinished = true;
            }

            if (this.battle_reward_info != null && this.battle_reward_info.Count > 0)
            {
                if (this.battle_reward_info.Count > 0)
                {
                    // The head reward is shown with target_number as its displayed value and 0 as
                    // the limited reward number.
                    ShowRewadPopup(
                        this.battle_reward_info[0].reward_type,
                        this.battle_reward_info[ 0 ].item_type,
                        this.battle_reward_info[0].card_id,
                        this.battle_reward_info[0].accessory_id,
                        this.battle_reward_info[0].item_id,
                        this.battle_reward_info[0].thumbnail_image_file_name,
                        this.battle_reward_info[0].item_name,
                        this.battle_reward_info[0].collect_id,
                        this.battle_reward_info[0].target_number,
                    	0);
                }
            }
            else
            {
                // With no battle rewards the step ends here and goes straight to the detail popup,
                // without another NextPopup pass.
                isBattleRewardPopupFinished = true;
                this.checkDetailPopup();
            }
        }


        /// <summary>
        /// 詳細画面
        /// </summary>
        void checkDetailPopup()
        {
            if( this.result_reward_info != null )
            {
                this.isPopup = true;
                arenaResultDetailPopup.OpenPopup(this.isRewardOpenFlag, this.total_battle_result_info.battle_result, result_reward_info, fever_start_flag, commonData != null ? commonData.fever_info : null, 
                    () => {
                    arenaResultDetailPopup.gameObject.SetActive(false);
                        isPopup = false;

                        // After the detail popup: the treasure step if the win reward is open,
                        // otherwise the fever start popup if requested, otherwise back to the
                        // arena top.
                        if(this.isRewardOpenFlag)
                        {
                            this.isTresureRewardPopupFinished = true;
                            this.NextPopupCheck();
                        }
                        else if (fever_start_flag) {
                            this.startFeverPopupTrigger = true;
                            this.NextPopupCheck();
                        }
                        else {
                            this.GotoArenaTop();
                        }
                    }
                );
            }
            else
            {
                // Without result_reward_info the treasure flag is set, so the next pass goes
                // straight to the treasure step.
                isTresureRewardPopupFinished = true;
                this.NextPopupCheck();
            }

        }
        /// <summary>
        /// 宝箱ポップアップ
        /// </summary>
        void checkTresurePopup()
        {
            // 宝箱はあるのか
            if (this.win_reward_info != null)
            {
                // The treasure popup receives the card holder and battle options, which may be
                // null when the reply had no card details, along with the retry flag and retry
                // data.
                this.isPopup = true;

                arenaResultTresurePopup.OpenPopup(this.battleOptions, this.cardDataHolder, win_reward_info, this.reward_retry_flag, this.reward_retry_data,
                    () => {
                        arenaResultTresurePopup.gameObject.SetActive(false);
                        isPopup = false;

                        // Closing it leads to the fever start popup when requested, otherwise back
                        // to the arena top.
                        if (fever_start_flag)
                        {
                            this.startFeverPopupTrigger = true;
                            this.NextPopupCheck();
                        }
                        else
                        {
                            this.GotoArenaTop();
                        }
                    }
                );
            }
            else if( fever_start_flag )
            {
                this.startFeverPopupTrigger = true;
                this.NextPopupCheck();
            }
            else
            {
                this.GotoArenaTop();
            }
        }

        /// <summary>
        /// フィーバー開始ポップアップの確認
        /// </summary>
        void checkFeverPopup()
        {
            // The fever start popup is the last step; both paths end at the arena top.
            if (commonData != null && fever_start_flag)
            {
                this.isPopup = true;

                this.arenaResultStartFeverPopup.OpenPopup(this.commonData, () => {
                    arenaResultStartFeverPopup.gameObject.SetActive(false);
                    isPopup = false;
                    this.GotoArenaTop();
                });
            }
            else
            {
                this.GotoArenaTop();
            }
        }
        /// <summary>
        /// フルバトル解禁ポップアップの確認
        /// </summary>
        void checkFullBattlePopup()
        {
            // Shown only when the reply set full_battle_popup_flag; either way NextPopup is
            // restarted directly rather than through NextPopupCheck, so no list entry is removed.
            if (full_battle_popup_flag)
            {
                this.isPopup = true;

                this.arenaResultReleaseFullBattlePopup.OpenPopup(this.commonData, () => {
                    arenaResultReleaseFullBattlePopup.gameObject.SetActive(false);
                    isPopup = false;
                    // The chain goes on with NextPopup, which shows the battle rewards next,
                    // starting with the first.
                    this.StartCoroutine(this.NextPopup());
                });
            }
            else
            {
                this.StartCoroutine(this.NextPopup());
            }
        }

        void GotoArenaTop()
        {
            // Returns to the arena top with the same arena ID, fading through black.
            Dictionary<string, object> scene_params = new Dictionary<string, object>();
            scene_params.Add("arena_id", this.arenaId);

            controller.GotoScene(SceneNameType.EVENT_ARENA_TOP, scene_params, true, SceneTransition.FadeAnimationType.FADE_BLACK);
        }

        /// <summary>
        /// 報酬ポップアップの表示
        /// </summary>
        void ShowRewadPopup(int rewadType, string itemType, long cardID, long accessoryID, long itemID, string thumbnailImageFileName, string itemName, long collectID, string rewardValue,int limitedRewardNumber)
        {
            // Each known item type sets isPopup and plays its own get effect, and on close the
            // popup is hidden and the chain advances; an unknown type advances at once, which
            // still removes the current list entry.
            switch (itemType)
            {
                case ItemType.REWARD_TYPE_ITEM:     // アイテムなら
                    this.isPopup = true;
                    arenaResultRewardPopup.ShowGetItemEffect(rewadType, rewardValue, thumbnailImageFileName, itemName, limitedRewardNumber,
                        () =>
                        {
                            arenaResultRewardPopup.gameObject.SetActive(false);
                            this.isPopup = false;
                            this.NextPopupCheck();
                        }
                    );
                    break;
                // Cards go through CheckNewCard instead of advancing directly, so a new card can
                // show its entry effect and detail view first.
                case ItemType.REWARD_TYPE_CARD:     // カードなら
                    this.isPopup = true;
                    arenaResultRewardPopup.ShowGetCardEffect(rewadType, rewardValue, cardID, itemName, limitedRewardNumber,
                        () =>
                        {
                            this.isPopup = false;
                            arenaResultRewardPopup.gameObject.SetActive(false);
                            CheckNewCard(collectID);
                        }
                    );
                    break;
                case ItemType.REWARD_TYPE_ACCESSORY: // 装備
                    this.isPopup = true;
                    arenaResultRewardPopup.ShowGetAccessoryEffect(rewadType, rewardValue, accessoryID, itemName, limitedRewardNumber,
                        () =>
                        {
                            this.isPopup = false;
                            arenaResultRewardPopup.gameObject.SetActive(false);
                            this.NextPopupCheck();
                        }
                    );
                    break;
                case ItemType.REWARD_TYPE_CRAFT: // 冒険装備
                    this.isPopup = true;
                    arenaResultRewardPopup.ShowGetCraftEffect(rewadType, rewardValue, thumbnailImageFileName, itemName,limitedRewardNumber,
                        () =>
                        {
                            this.isPopup = false;
                            arenaResultRewardPopup.gameObject.SetActive(false);
                            this.NextPopupCheck();
                        }
                    );
                    break;
                default: // その他
                    this.isPopup = false;
                    this.NextPopupCheck();
                    break;
            }
        }

        /// <summary>
        /// アイテムを獲得した時にカード一覧に含まれているカードだったら新規カード獲得の表示やカード詳細の表示などを行う
        /// </summary>
        /// <param name="collectID"></param>
        void CheckNewCard(long collectID)
        {
            // Collect ID 0 or a missing battle_options entry counts as not new; otherwise
            // is_new_mark decides. Keys are the collect ID as a decimal string, so 12345 is looked
            // up as "12345".
            bool isNewCard = false;
            BattleOptions option;
            if( collectID != 0 && battleOptions != null && battleOptions.TryGetValue( collectID.ToString(), out option ) )		
            {
                isNewCard = this.battleOptions[collectID.ToString()].is_new_mark;
            }

            if (isNewCard)
            {
                this.ShowNewCardEffect(collectID);
            }
            else
            {
                NextPopupCheck();// ポップアップを次へ進める
            }
        }


        /// <summary>
        /// 初回カード入手エフェクトの表示
        /// </summary>
        /// <param name="collectID"></param>
        void ShowNewCardEffect(long collectID)
        {
            // Each early exit calls NextPopupCheck, so a missing holder, card or card name just
            // skips the effect and the chain carries on.
            if (cardDataHolder == null)
            {
                NextPopupCheck();
                return;
            }

            // 一旦リストを取得
            List<CardEntity> cardList = cardDataHolder.GetCardList();

            // コレクションIDのカードデータを探す
            CardEntity cardData = null;

            cardData = cardDataHolder.GetCardByCollectId(collectID);

            if (cardData == null)
            {
                NextPopupCheck();
                return;
            }

            // カード名が無いならスキップ
            if (string.IsNullOrEmpty(cardData.Item.name))
            {
                NextPopupCheck();
                return;
            }

            // 獲得エフェクトコントローラの表示
            GetItemEffectController getItemEffect = GetItemEffectController.Create(null);
            // 「新登場」の獲得エフェクト
            getItemEffect.ShowGetCardEffect(
                cardData.Item.card_id, cardData.Item.name, null, cardData.Item.rare,
                this.battleOptions[collectID.ToString()].is_new_mark, string.Empty,
                () =>
                {
                    Destroy(getItemEffect.gameObject);
                    ShowCardDetail(cardData);
                },
                    GetItemEffectController.PopupTitleType.GET_CARD, true);
        }


        /// <summary>
        /// カード詳細画面を表示
        /// </summary>
        void ShowCardDetail(CardEntity cardData)
        {
            if( null == cardDetailUnit )
            {
                // Looked up in the scene only on first use; when none exists the chain just
                // advances.
                cardDetailUnit = FindObjectOfType<CardDetail.CardDetailUnit>();
            }

            if( null != cardDetailUnit && null != cardData )
            {
                // The detail view's close callback is what advances the chain for card rewards.
                cardDetailUnit.Show( cardData, CardDetail.CardDetailUnit.ViewType.BATTLE_RESULT, () => {
                    NextPopupCheck();   // ポップアップを次へ進める
                });
            }
            else
            {
                NextPopupCheck();
            }
        }

    }

}
