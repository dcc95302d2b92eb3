/*
 * Top panel of the raid event. Initialize wires every button and both boss views to navigation on
 * the owning EventRaidTopUnit. SetData stores the latest top response and lays out labels, images,
 * badge, banners and button visibility. Most handlers read that stored response, so they act only
 * after SetData has run. While the event counts as running, Update re-evaluates the battle buttons
 * each frame against the status bar's current BP, so they switch as BP recovers.
 */
using System.Collections.Generic;
using UnityEngine;
using DataHolder;
using EventRaidHeader;
using EventRaidBattle;
using EventQuest;

namespace EventRaidTop
{
    public class EventRaidTopView : AttachUnitChildBehaviour
    {
        [SerializeField, HeaderAttribute("Background")]
        private UITexture bgCharaTexture; // カード画像

        [SerializeField, HeaderAttribute("Buttons")]
        private UIButton eventFriendButton; // 協力者引き連れボタン

        [SerializeField]
        private UIButton selectAreaButton; // エリアを選ぶボタン

        [SerializeField]
        private UIButton restartBattleButton; // 続きから戦闘するボタン

        [SerializeField]
        private UIButton recoverBpButton; // BP回復ボタン

        [SerializeField]
        private UIButton rescueListButton; // 救助するボタン

        [SerializeField]
        private UIButton eventGachaButton; // 交換するボタン

        [SerializeField]
        private UIButton specialRescueButton; // 特殊救助編成ボタン

        [SerializeField]
        private UIButton howToPlayButton; // 遊び方ボタン（Ｈｅｌｐ）

        [SerializeField]
        private UILabel gachaPointLabel; // 交換ポイントラベル

        [SerializeField, HeaderAttribute("Boss View")]
        private EventRaidTopMyBossCell myBossView; // 研究員状態表示ビュー

        [SerializeField]
        private EventRaidTopRescuingCellList rescuingCellListView; // 救助中研究員状態リスト

        [SerializeField, HeaderAttribute("Banner")]
        private BannerController bannerController; // スライドバナー

        [SerializeField, HeaderAttribute("Badge")]
        private GameObject rescueBadge; // 救助発生バッジ

        [SerializeField, HeaderAttribute("Label")]
        private UILabel pointNameLabel;

        /// <summary>
        /// The owning unit, set in Initialize. All navigation except the friend, deck and help
        /// buttons goes through it.
        /// </summary>
        private EventRaidTopUnit topUnit;
        /// <summary>
        /// Cleared in Initialize and replaced by each non-null SetData call.
        /// </summary>
        private EventRaidTopResponseData lastResponseData = null;

        public void Initialize(EventRaidTopUnit topUnit)
        {
            this.topUnit = topUnit;
            this.lastResponseData = null;

            EventDelegate.Set(this.eventFriendButton.onClick, () =>
            {
                // Sent as the string "true", not as a bool, under the key exactly as written.
                string evnet_friend_flag = "true";
                var sceneParamSet = new Dictionary<string, object>()
                {
                    {"evnent_friend_flag", evnet_friend_flag},
                    {"raid_id", EventRaidTopSharedData.Instance.raidId},
                };

                this.ParentUnit.Controller.GotoScene(SceneNameType.FRIEND, sceneParamSet, true, SceneTransition.FadeAnimationType.FADE_BLACK);
            });

            EventDelegate.Set(this.selectAreaButton.onClick, () =>
            {
                this.ShowStoryOrAreaList();
            });

            // Does nothing until a response with enemy info is stored. A boss at 0 HP starts a
            // REPLAY battle with the player's deck; otherwise the encounter panel opens for that
            // boss.
            EventDelegate.Set(this.restartBattleButton.onClick, () =>
            {
                if (this.lastResponseData != null && this.lastResponseData.enemy_info != null)
                {
                    if (this.lastResponseData.enemy_info.hp == 0)
                    {
                        // self_deck_id is converted to a long through its string form.
                        long self_deck_id = long.Parse(this.lastResponseData.raid_common.self_deck_id.ToString());
                        this.topUnit.ShowBattlePlayView(this.lastResponseData.enemy_info.enemy_user_id, self_deck_id, (int)EventRaidBattlePlayType.REPLAY, this.lastResponseData.enemy_info.enemy_type);
                    }
                    else
                    {
                        this.topUnit.ShowEncounterViewWithBattleId(this.lastResponseData.enemy_info.enemy_user_id);
                    }
                }
            });

            EventDelegate.Set(this.recoverBpButton.onClick, () =>
            {
                if (this.lastResponseData == null || this.lastResponseData.raid_common == null)
                {
                    return;
                }

                // When the popup finishes, it is destroyed and the whole top panel is reloaded
                // from the server, so BP and buttons reflect the recovery.
                var bpRecoveryPopup = BattlePointRecovery.BattlePointRecoveryPopupController.Create();
                bpRecoveryPopup.DisplayPopup(
                    this.lastResponseData.raid_common.recovery_count, 
                    this.lastResponseData.raid_common.recovery_crystal_category_id,
                    () =>
                    {
                        Destroy(bpRecoveryPopup.gameObject);
                        this.topUnit.ShowTopView();
                    }
                );
            });

            EventDelegate.Set(this.rescueListButton.onClick, () =>
            {
                this.topUnit.ShowRescueListView();
            });

            EventDelegate.Set(this.eventGachaButton.onClick, () =>
            {
                this.topUnit.GotoEventOffer();
            });

            EventDelegate.Set(this.specialRescueButton.onClick, () =>
            {
                // A false flag is sent as an empty string and a true flag as "true".
                string raidOnlyDeck = string.Empty;
                string costFree = string.Empty;

                if(this.topUnit.raidOnlyDeckFlag)
                {
                    raidOnlyDeck = "true";
                }
                if (this.topUnit.costFreeFlag)
                {
                    costFree = "true";
                }

                var sceneParamSet = new Dictionary<string, object>()
                {
                    { "raid_only_deck", raidOnlyDeck }, // 特殊救助依頼のためのデッキ用
                    { "cost_free", costFree }, // TP消費しない救助依頼
                    { "raid_id", EventRaidTopSharedData.Instance.raidId },
                };

                this.ParentUnit.Controller.GotoScene(SceneNameType.CARD_DECK, sceneParamSet, true, SceneTransition.FadeAnimationType.FADE_BLACK);
            });

            EventDelegate.Set(this.howToPlayButton.onClick, () =>
            {
                // The three placeholders are filled with the stored player prefs value, the
                // platform id and the raid id.
                string url = "https://game.example/webview/raid_user_setting_help.php" +
                                    "?ns={0}&pfid={1}&raid_id={2}";

                url = string.Format(url,
                                    PlayerPrefs.GetString("dlap_uid"),
                                    PlatformPlugin.GetPlatformID(),
                                    EventRaidTopSharedData.Instance.raidId
                                   );

                PopupUtility.ShowWebViewPopup(url);
            });

            this.myBossView.Initialize();
            // Follows the restart button's hp rule, reading lastResponseData for the deck id. An
            // absent boss leads to the story or the area list instead.
            this.myBossView.OnSelected = (bossData, existBossFlag, restSeconds) =>
            {
                // 研究員非存在時はエリア総なめorストーリー
                if (!existBossFlag)
                {
                    this.ShowStoryOrAreaList();
                }
                else
                {
                    // 撃破していれば戦闘ゲームへ
                    if (bossData.hp == 0)
                    {
                        long self_deck_id = long.Parse(lastResponseData.raid_common.self_deck_id.ToString());
                        this.topUnit.ShowBattlePlayView(bossData.enemy_user_id, self_deck_id, (int)EventRaidBattlePlayType.REPLAY, bossData.enemy_type);
                    }
                    else
                    {
                        // 撃破していないのでencounter()へ
                        this.topUnit.ShowEncounterViewWithBattleId(bossData.enemy_user_id);
                    }
                }
            };

            this.rescuingCellListView.Initialize();
            // Same hp rule as the own boss view, but an absent boss leads to the rescue list.
            this.rescuingCellListView.OnSelectedBoss = (bossData, existBossFlag, restSeconds) =>
            {
                // 救助中研究員非存在時は救助一覧へ
                if (!existBossFlag)
                {
                    this.topUnit.ShowRescueListView();
                }
                else
                {
                    // 撃破していれば戦闘ゲームへ
                    if (bossData.hp == 0)
                    {
                        long self_deck_id = long.Parse(lastResponseData.raid_common.self_deck_id.ToString());
                        this.topUnit.ShowBattlePlayView(bossData.enemy_user_id, self_deck_id, (int)EventRaidBattlePlayType.REPLAY, bossData.enemy_type);
                    }
                    else
                    {
                        // 撃破していないのでencounter()へ
                        this.topUnit.ShowEncounterViewWithBattleId(bossData.enemy_user_id);
                    }
                }
            };
        }

        /// <summary>
        /// A story set for area-list timing plays first and, through ShowStory's flag, returns to
        /// the area list afterwards. Otherwise the area list opens directly.
        /// </summary>
        private void ShowStoryOrAreaList()
        {
            if (this.lastResponseData != null && this.lastResponseData.story_info != null &&
                this.lastResponseData.story_info.story_play_type == StoryPlayTimingType.AREA_LIST)
            {
                this.topUnit.ShowStory(this.lastResponseData.story_info.special_story_id.ToString(), true);
            }
            else
            {
                this.topUnit.ShowAreaListView();
            }
        }

        public void SetData(EventRaidTopResponseData response)
        {
            // A null response is ignored, leaving the previous data and layout in place.
            if (response == null)
            {
                return;
            }

            this.lastResponseData = response;

            var ect = ExternalTextController.Instance;

            // Uses the global point name, which the top request handler sets before this call.
            this.pointNameLabel.text = string.Format(
                ect.GetText("eventraid_top_label_event_offer_point_name"),
                GlobalData.Instance.raidPointName);

            // display_card_idがNullまたは0の場合
            if (response.display_card_id == null || response.display_card_id == 0)
            {
                // cardImageのDLは実施しない
            }
            // display_card_idが存在する場合
            else
            {
                // 背景画像をセット
                ImageLoader.Instance.LoadCardImage(ImageLoader.CardImageType.CHARA_FULL,
                                                     this.bgCharaTexture,
                                                     response.display_card_id.Value);
            }

            // 交換ポイント
            if (response.raid_common != null)
            {
                gachaPointLabel.text = response.raid_common.raid_point.ToString();
            }

            if (response.help_request_flag)
            {
                this.rescueBadge.SetActive(true);
            }
            else
            {
                this.rescueBadge.SetActive(false);
            }

            // 研究員ビュー
            this.myBossView.SetData(response.enemy_info);
            // myBossView.SetData runs before UpdateButtons below, which reads
            // myBossView.ExistBossFlag, so the button choice uses the new boss data.
            this.rescuingCellListView.SetBossDataList(response.help_enemy_info);

            // バナー
            List<BannerInfoData> infoList = response.banner_info;
            // A missing or empty banner list hides the banner entirely.
            if (infoList == null || infoList.Count <= 0)
            {
                this.bannerController.gameObject.SetActive(false);
            }
            else
            {
                this.bannerController.gameObject.SetActive(true);
                this.bannerController.SetInitData(infoList);
                this.bannerController.Init();
                this.bannerController.isStartFlag = true;
            }

            // 救助受付期間かどうか
            bool checkEvent = this.IsDuringEvent();

            // ボタン表示状態
            if (checkEvent)
            {
                this.UpdateButtons(response);

                // 特殊救助依頼編成ボタン
                if(response.display_deck_edit_button)
                {
                    this.specialRescueButton.gameObject.SetActive(true);
                }
                else
                {
                    this.specialRescueButton.gameObject.SetActive(false);
                }
            }
            else
            {
                // Outside the event, the area, restart, recovery and special rescue buttons are
                // all hidden. Update also stops refreshing them.
                this.selectAreaButton.gameObject.SetActive(false);
                this.restartBattleButton.gameObject.SetActive(false);
                this.recoverBpButton.gameObject.SetActive(false);
                this.specialRescueButton.gameObject.SetActive(false);
            }

            this.howToPlayButton.gameObject.SetActive(checkEvent); // 期間中に遊び方パネル表示
            this.rescueListButton.gameObject.SetActive(checkEvent); // 期間中に救助ボタン表示

            this.myBossView.gameObject.SetActive(checkEvent); // 期間中に現在の研究員ビュー表示
            this.rescuingCellListView.gameObject.SetActive(checkEvent); // 期間中に救助中の研究員ビュー表示

            // 研究員ビューはタップで遷移／ボスの状態に従い移動先を切り替える
            this.myBossView.SetTapEnabled(checkEvent);
            this.rescuingCellListView.SetTapEnabled(checkEvent);

            // 協力プレイ中はHomeからの指定なので他のボタンを表示してはならない
            if (response.display_mate_button)
            {
                // This overrides the buttons set above. UpdateButtons also checks
                // display_mate_button, so the per-frame refresh keeps them hidden.
                this.eventFriendButton.gameObject.SetActive(true);
                this.selectAreaButton.gameObject.SetActive(false);
                this.restartBattleButton.gameObject.SetActive(false);
                this.recoverBpButton.gameObject.SetActive(false);
            }
            else
            {
                this.eventFriendButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs every frame, so button state follows live BP without a new request.
        /// </summary>
        private void Update()
        {
            if (this.lastResponseData != null && this.IsDuringEvent())
            {
                this.UpdateButtons(this.lastResponseData);
            }
        }

        /// <summary>
        /// While display_mate_button is false, exactly one of the three buttons is visible, chosen
        /// by whether a boss exists and whether current BP covers a challenge. Example: a boss
        /// exists but BP is short, so only the recovery button shows; with no boss, only area
        /// select shows. When the flag is true, all three are hidden.
        /// </summary>
        private void UpdateButtons(EventRaidTopResponseData response)
        {
            if (response == null)
            {
                return;
            }

            int currentBp = this.ParentUnit.Controller.statusBar.GetCurrentBp();

            bool existBossFlag = this.myBossView.ExistBossFlag;
            // Without enemy info this is false, which only matters when a boss is flagged as
            // existing.
            bool hasBpToBattle = (response.enemy_info != null && response.enemy_info.hasBpToBattle(currentBp));

            this.selectAreaButton.gameObject.SetActive(!existBossFlag && !response.display_mate_button); // 研究員が存在しない
            this.restartBattleButton.gameObject.SetActive(existBossFlag && hasBpToBattle && !response.display_mate_button); // 研究員が存在しているかつ挑戦に必要なBPがある
            this.recoverBpButton.gameObject.SetActive(existBossFlag && !hasBpToBattle && !response.display_mate_button); // 研究員が存在しているかつ挑戦に必要なBPがない
        }

        /// <summary>
        /// Reads the stored response rather than an argument, so SetData stores it before calling
        /// this. An OPEN or NONE status counts as during the event.
        /// </summary>
        private bool IsDuringEvent()
        {
            if (this.lastResponseData == null)
            {
                return false;
            }

            if (this.lastResponseData.raid_common == null)
            {
                return false;
            }

            return (this.lastResponseData.raid_common.raid_open_status == EventRaidHeaderEntity.OpenStatusType.OPEN || 
                    this.lastResponseData.raid_common.raid_open_status == EventRaidHeaderEntity.OpenStatusType.NONE);
        }
    }
}
