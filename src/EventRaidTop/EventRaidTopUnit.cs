/*
 * Runs the raid event's top scene. It reads the scene parameters to choose which of five child
 * panels opens first and queues the matching server request. Each response is checked for event
 * closure, then the shared header and status bar are refreshed and exactly one panel is shown with
 * its background music. Child panels call back into the public Show methods; each queues one API
 * call with AddPreRequest and runs it at once with ExecuteAddedRequest, so every panel switch
 * waits for a server round trip. The raid id kept in EventRaidTopSharedData is sent with every
 * request and passed on to every scene this unit opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DataHolder;
using EventRaidHeader;
using EventRaidBattle;
using Sound;

namespace EventRaidTop
{
    public class EventRaidTopUnit : AttachUnitBehaviour
    {
        /// <summary>
        /// ShowStory passes this as the last argument of GotoStoryPlay.
        /// </summary>
        private const int SPECIAL_STORY_TYPE = 1; //特殊ストーリーを呼び出すための値

        [SerializeField, HeaderAttribute("Panels")]
        private EventRaidTopView topView;

        [SerializeField]
        private EventRaidTopAreaListView areaListView;

        [SerializeField]
        private EventRaidTopEncounterEffectView encounterEffectView;

        [SerializeField]
        private EventRaidTopEncounterView encounterView;

        [SerializeField]
        private EventRaidTopRescueListView rescueListView;

        [SerializeField, HeaderAttribute("Popup")]
        private EventRaidTopBattleConfirmPopup battleConfirmPopup;

        [SerializeField, HeaderAttribute("Background")]
        private UITexture bgTexture;

        /// <summary>
        /// Stored by PreRequest. Every later Add*Request queues onto this same object, so
        /// PreRequest must have run before any Show method is used.
        /// </summary>
        private ApiRequest apiRequest;
        private EventRaidHeaderView headerView;
        private EventRaidCommonStatusView commonStatusView;

        /// <summary>
        /// Chosen in OnExclusion from the "view" scene parameter and read by PreRequest to decide
        /// which request to queue first.
        /// </summary>
        private MonoBehaviour initialView;
        /// <summary>
        /// Boss list target taken from the "enemyUserId" parameter. A value of 0 means none was
        /// given and makes PreRequest ask for the first-encounter effect.
        /// </summary>
        private long initialBossListEnemyUserId = 0;
        private long initialEncountAreaId = 0;
        /// <summary>
        /// Relative page from the "webview" parameter. It is opened once in a web popup after the
        /// top panel has loaded and is then cleared.
        /// </summary>
        private string initialWebViewURL;
        /// <summary>
        /// Holds the last non-null header passed to UpdateHeader. It is handed to the battle
        /// confirm popup, so the popup reflects whichever response last refreshed the header.
        /// </summary>
        private EventRaidHeaderEntity lastHeaderData = null;

        /// <summary>
        /// Both flags are copied from each top response. The top panel's special rescue button
        /// reads them when it opens the deck scene.
        /// </summary>
        public bool raidOnlyDeckFlag = false;
        public bool costFreeFlag = false;

        /// <summary>
        /// Creates the header and status views and initialises every child panel with this unit. It
        /// also installs the back button and decodes the scene parameters, all before any request
        /// is queued. OffExclusion is called only after the initial panel has been enabled.
        /// </summary>
        public override void OnExclusion()
        {
            base.OnExclusion();

            // ヘッダー表示の初期化
            headerView = EventRaidHeaderView.Create(this.BaseUiPanel.gameObject, 99);
            commonStatusView = EventRaidCommonStatusView.Create(this.BaseUiPanel.gameObject, 98);

            headerView.SetTitle(EventRaidHeaderView.TitleType.EVENT_TOP);

            // 子viewの初期化
            topView.Initialize(this);
            areaListView.Initialize(this);
            encounterEffectView.Initialize(this);
            encounterView.Initialize(this);
            rescueListView.Initialize(this);
            battleConfirmPopup.Initialize(this);

            // 戻るボタンをセット
            headerView.OnTapBackButton = () =>
            {
                // トップ画面なら通常通り戻る
                if (this.topView.gameObject.activeSelf == true)
                {
                    this.Controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
                }
                // トップ画面以外ならトップ画面に戻る
                else
                {
                    // ShowTopView issues a fresh top request rather than just toggling visibility,
                    // so the header and panel data are reloaded.
                    this.ShowTopView();
                }
            };

            // イベントIDがSceneParamSetに入っていたら設定
            if (this.Controller.SceneParamSet != null)
            {
                if (this.Controller.SceneParamSet.ContainsKey("raid_id"))
                {
                    // long.Parse reads the value's string form, so the id may arrive as a number
                    // or as numeric text. ShowStory, GotoBattle and the other exits write the id
                    // back under this same key, so the scene reopens for the same raid.
                    EventRaidTopSharedData.Instance.raidId = long.Parse(this.Controller.SceneParamSet["raid_id"].ToString());
                }
            }

            // 最初に表示する画面を調べる
            this.initialView = this.topView; // デフォルトはトップ
            // A missing or unrecognised "view" value leaves the top panel as the initial view.
            if (this.Controller.SceneParamSet != null && this.Controller.SceneParamSet.ContainsKey("view"))
            {
                Dictionary<string, object> sceneParamSet = this.Controller.SceneParamSet;
                string viewType = sceneParamSet["view"].ToString();
                if ("areaList".Equals(viewType))
                {
                    initialView = this.areaListView;
                }
                else if ("encounter".Equals(viewType))
                {
                    initialView = this.encounterView;

                    // Reset to 0 first so that only an explicit enemyUserId targets a specific
                    // boss. For example, a request without that key yields 0 and the
                    // first-encounter flag.
                    this.initialBossListEnemyUserId = 0;
                    if(sceneParamSet.ContainsKey("enemyUserId"))
                    {
                        this.initialBossListEnemyUserId = long.Parse(sceneParamSet["enemyUserId"].ToString());
                    }
                }
                else if ("encounterEffect".Equals(viewType))
                {
                    initialView = this.encounterEffectView;

                    // Without areaId, initialEncountAreaId stays 0 and 0 is sent to the area
                    // select API.
                    if (sceneParamSet.ContainsKey("areaId"))
                    {
                        this.initialEncountAreaId = long.Parse(sceneParamSet["areaId"].ToString());
                    }
                }
                else if ("webview".Equals(viewType))
                {
                    // The web view case still opens the top panel. The URL is only shown after the
                    // top data and images have loaded in AddTopRequest.
                    initialView = this.topView;

                    if (sceneParamSet.ContainsKey("url"))
                    {
                        this.initialWebViewURL = sceneParamSet["url"].ToString();
                    }
                }
            }
            // Enabled before any data arrives, so the right panel and its music are already active
            // while the first request runs.
            this.EnableOneView(this.initialView);

            this.OffExclusion();
        }

        public override void PreRequest(ApiRequest request)
        {
            this.apiRequest = request;

            // Only the top path sets RequirePreloadImage. Its response handler is the one that
            // registers card and background images for predownload.
            if (this.initialView == this.topView)
            {
                this.Controller.RequirePreloadImage = true;
                this.AddTopRequest();
            }
            else if (this.initialView == this.areaListView)
            {
                this.AddAreaListRequest();
            }
            else if (this.initialView == this.encounterEffectView)
            {
                this.AddAreaSelectRequest(this.initialEncountAreaId);
            }
            else if (this.initialView == this.encounterView)
            {
                // バトル開始後にencounter()APIを挟まない場合はつりだし演出を再生する
                // 対象はバトルからの戻り、ヘルプから戻り、トップから対象無し時の戻り
                bool firstEncountFlag = (0 == this.initialBossListEnemyUserId);
                // Example: with no enemyUserId the id is 0, so the flag is true; with 12345 the
                // flag is false and that boss is requested.
                this.AddBossListRequest(this.initialBossListEnemyUserId, firstEncountFlag, 
                                        (responseData) => 
                                        {
                                            this.ShowEncounterViewWithResponseData(responseData);
                                        }
                );
            }
        }

        /// <summary>
        /// The header and status views receive the data even when it is null. Only non-null data is
        /// remembered in lastHeaderData and can change the background, so a null header leaves the
        /// previous background and popup data in place. showEarlyReward is true only on the top
        /// response path.
        /// </summary>
        private void UpdateHeader(EventRaidHeaderEntity headerData, bool showEarlyReward)
        {
            this.headerView.SetData(headerData);
            this.commonStatusView.SetData(headerData, showEarlyReward);

            if (headerData == null)
            {
                return;
            }
            lastHeaderData = headerData;

            if (headerData.bg_image_file_name != null)
            {
                ImageLoader.Instance.LoadGeneralImage(this.bgTexture, headerData.bg_image_file_name);
            }
        }

        /// <summary>
        /// イベント終了確認
        /// </summary>
        /// <param name="headerData"></param>
        /// <returns></returns>
        private bool CheckEventEnd(EventRaidHeaderEntity headerData, bool checkClosedAllOnly)
        {
            // Missing header data is treated as still open, so the caller goes on.
            if (headerData == null)
            {
                return false;
            }

            if(headerData.raid_open_status == EventRaidHeaderEntity.OpenStatusType.CLOSED_ALL)
            {
                EventRaidTopPopupUtility.ShowEventEndPopup(() => {
                    this.Controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
                });
                return true;
            }
            else if(checkClosedAllOnly)
            {
                return false;
            }
            else if(headerData.raid_open_status == EventRaidHeaderEntity.OpenStatusType.CLOSED_PARTIAL)
            {
                EventRaidTopPopupUtility.ShowEventEndPopup(() => {
                    this.ShowTopView();
                });
                return true;

            }
            return false;
        }

        #region Add Request API

        /// <summary>
        /// Queues the top API. The handler first sets the global point name, falling back to a
        /// localised default when it is empty, and stores the two rescue flags. It then stops on
        /// full closure. Otherwise it either leaves for an automatic story or predownloads images
        /// before showing the top panel.
        /// </summary>
        private void AddTopRequest()
        {
            var requestData = new EventRaidTopRequestData(EventRaidTopSharedData.Instance.raidId);
            this.AddPreRequest(this.apiRequest, "raid_top_api", requestData, (response) =>
            {
                EventRaidTopResponseData responseData = TryGetJsonToObject<EventRaidTopResponseData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                // ポイント名を置き換え専用のグローバル変数に代入
                if (string.IsNullOrEmpty(responseData.raid_common.point_name))
                {
                    var ect = ExternalTextController.Instance;
                    GlobalData.Instance.raidPointName = ect.GetText("eventraid_commonstatus_label_event_point_name");
                }
                else
                {
                    GlobalData.Instance.raidPointName = responseData.raid_common.point_name;
                }

                // 「特殊救助依頼のみ挑戦可」と「救助時にTP消費無し」をフィールドに代入
                raidOnlyDeckFlag = responseData.raid_only_deck_flag;
                costFreeFlag = responseData.cost_free_flag;

                // The flags are assigned before this check, so they update even when the event
                // turns out to be fully closed.
                if(CheckEventEnd(responseData.raid_common, true))
                {
                    return;
                }

                // An automatic story leaves the scene through ShowStory; in that branch no panel
                // or header is updated.
                if (responseData.story_info != null && responseData.story_info.story_play_type == StoryPlayTimingType.AUTOMATIC)
                {
                    // 自動再生であればストーリー再生
                    this.ShowStory(responseData.story_info.special_story_id.ToString(), false);
                }
                else
                {
                    // 通常時
                    // 画像DL登録
                    List<string> storyCardList;
                    Nullable<long> cardId = responseData.display_card_id;
                    // display_card_idがNullまたは0の場合
                    if (cardId == null || responseData.display_card_id == 0)
                    {
                        // cardImageのDLは実施しない
                    }
                    // display_card_idが存在する場合
                    else
                    {
                        // cardImageのDLを実施する
                        storyCardList = new List<string>();
                        // Only one id, the display card, is queued as a full character image. The
                        // top panel later loads the same id into its background texture.
                        storyCardList.Add(responseData.display_card_id.Value.ToString());
                        ImageLoader.Instance.AddPreDownloadCardList(ImageLoader.CardImageType.CHARA_FULL, storyCardList);
                    }

                    EventRaidHeaderEntity headerData = responseData.raid_common;
                    if (headerData.bg_image_file_name != null)
                    {
                        ImageLoader.Instance.AddPreDownloadGeneralImage(headerData.bg_image_file_name);
                    }

                    // The panel is enabled, the header refreshed and the data set only inside this
                    // callback, so the panel appears once the queued images are available.
                    this.StartPreDownloadImage(() =>
                    {
                        this.EnableOneView(this.topView);
                        UpdateHeader(responseData.raid_common, true);
                        this.topView.SetData(responseData);

                        if (!string.IsNullOrEmpty(this.initialWebViewURL))
                        {
                            // Example: "page.php" gains "?ns={0}&pfid={1}", while "page.php?x=1"
                            // gains "&ns={0}&pfid={1}". string.Format then fills the placeholders
                            // with the stored player prefs value and the platform id.
                            string nextSeparator;
                            if (this.initialWebViewURL.IndexOf("?") == -1) {
                                nextSeparator = "?";
                            } else {
                                nextSeparator = "&";
                            }
                            string url = "https://game.example/" + this.initialWebViewURL +
                                nextSeparator + "ns={0}&pfid={1}";

                            url = string.Format(url,
                                                PlayerPrefs.GetString("dlap_uid"),
                                                PlatformPlugin.GetPlatformID()
                                               );

                            PopupUtility.ShowWebViewPopup(url);
                            // Cleared so that later top reloads, from the back button or BP
                            // recovery, do not reopen the popup.
                            this.initialWebViewURL = null;
                        }
                    }, true);
                }
            });
        }

        /// <summary>
        /// After the closure check, the handler shows the area list panel with the response's area
        /// entries. The early-reward display is turned off outside the top panel.
        /// </summary>
        private void AddAreaListRequest()
        {
            var requestData = new EventRaidAreaListRequestData(EventRaidTopSharedData.Instance.raidId);
            this.AddPreRequest(this.apiRequest, "raid_area_list_api", requestData, (response) =>
            {
                EventRaidAreaListResponseData responseData = TryGetJsonToObject<EventRaidAreaListResponseData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                if(CheckEventEnd(responseData.raid_common, false))
                {
                    return;
                }

                this.EnableOneView(this.areaListView);
                UpdateHeader(responseData.raid_common, false);
                areaListView.SetAreaDataList(responseData.area_info);
            });
        }

        /// <summary>
        /// The handler shows the encounter effect panel and plays the effect with the header and
        /// enemy data. Unlike the other handlers it does not call UpdateHeader, so the header and
        /// lastHeaderData keep whatever the previous response set.
        /// </summary>
        public void AddAreaSelectRequest(long areaId)
        {
            var requestData = new EventRaidAreaSelectRequestData(EventRaidTopSharedData.Instance.raidId, areaId);
            this.AddPreRequest(this.apiRequest, "raid_area_select_api", requestData, (response) =>
            {
                EventRaidAreaSelectResponseData responseData = TryGetJsonToObject<EventRaidAreaSelectResponseData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                if (CheckEventEnd(responseData.raid_common, false))
                {
                    return;
                }

                this.EnableOneView(this.encounterEffectView);
                encounterEffectView.PlayEffect(responseData.raid_common, responseData.encount_enemy_info);
            });
        }

        /// <summary>
        /// Shared by the initial encounter path and both encounter Show methods; each caller's
        /// callback shows the encounter panel. The header is refreshed before the callback runs, so
        /// the encounter panel and lastHeaderData agree. A null callback still updates the header.
        /// </summary>
        private void AddBossListRequest(long enemyUserId, bool firstEncountFlag, System.Action<EventRaidBossListResponseData> succeededCallback)
        {
            var requestData = new EventRaidBossListRequestData(EventRaidTopSharedData.Instance.raidId, enemyUserId, firstEncountFlag);
            this.AddPreRequest(this.apiRequest, "raid_boss_list_api", requestData, (response) =>
            {
                EventRaidBossListResponseData responseData = this.TryGetJsonToObject<EventRaidBossListResponseData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                if (CheckEventEnd(responseData.raid_common, false))
                {
                    return;
                }

                UpdateHeader(responseData.raid_common, false);

                if (succeededCallback != null)
                {
                    succeededCallback(responseData);
                }
            });
        }

        /// <summary>
        /// After the closure check, the handler shows the rescue list panel with the help entries
        /// and the is_play_battle flag.
        /// </summary>
        private void AddHelpListRequest()
        {
            var requestData = new EventRaidHelpListRequestData(EventRaidTopSharedData.Instance.raidId);
            this.AddPreRequest(this.apiRequest, "raid_help_list_api", requestData, (response) =>
            {
                EventRaidHelpListResponseData responseData = TryGetJsonToObject<EventRaidHelpListResponseData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                if (CheckEventEnd(responseData.raid_common, false))
                {
                    return;
                }

                this.EnableOneView(this.rescueListView);
                UpdateHeader(responseData.raid_common, false);
                this.rescueListView.SetRescueDataList(responseData.help_enemy_info, responseData.is_play_battle);
            });
        }

        /// <summary>
        /// Starts a battle on the server. The response is parsed as raw JsonData, and the success
        /// callback forwards it to the battle scene. A closure found in raid_common also closes the
        /// confirm popup before the closure popup handles navigation.
        /// </summary>
        public void AddBattlePlayBeginRequest(long enemy_user_id, long self_deck_id, int play_type, System.Action<JsonData> succeededCallback)
        {
            var requestData = new EventRaidBattlePlayAPIData(self_deck_id, enemy_user_id, play_type, EventRaidTopSharedData.Instance.raidId);
            this.AddPreRequest(this.apiRequest, "raid_battle_play_api", requestData, (response) =>
            {
                JsonData responseData = this.TryGetJsonToObject<JsonData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                JsonData raidCommonData = null;
                if (responseData != null && responseData.TryGetValue("raid_common", out raidCommonData))
                {
                    EventRaidHeaderEntity commonStatus = this.TryGetJsonToObject<EventRaidHeaderEntity>(raidCommonData);
                    if (commonStatus != null && this.CheckEventEnd(commonStatus, false))
                    {
                        this.battleConfirmPopup.ClosePopup();
                        return;
                    }
                }

                if (responseData["request_status"] != null)
                {
                    // The request_status text is converted to an EventRaidBattlePlayStatus member
                    // by Enum.Parse. NONE is the only success path. TIME_UP and CRUSH get their
                    // own popups, and every other status shows the rescue-full popup. Each failure
                    // popup closes the confirm popup and reloads the top panel.
                    EventRaidBattlePlayStatus status = (EventRaidBattlePlayStatus)System.Enum.Parse(typeof(EventRaidBattlePlayStatus), responseData["request_status"].ToString());

                    switch (status)
                    {
                        case EventRaidBattlePlayStatus.NONE:
                            {
                                if (succeededCallback != null)
                                {
                                    // response.data is passed on as received, not the parsed copy.
                                    succeededCallback(response.data);
                                }
                            }
                            break;
                        case EventRaidBattlePlayStatus.TIME_UP:
                            {
                                EventRaidTopPopupUtility.ShowEnemyTimeoutPopup(() =>
                                {
                                    this.battleConfirmPopup.ClosePopup();
                                    this.ShowTopView();
                                });
                            }
                            break;
                        case EventRaidBattlePlayStatus.CRUSH:
                            {
                                EventRaidTopPopupUtility.ShowEnemyDefeatedPopup(() =>
                                {
                                    this.battleConfirmPopup.ClosePopup();
                                    this.ShowTopView();
                                });
                            }
                            break;
                        default:
                            {
                                EventRaidTopPopupUtility.ShowRescueFullPopup(() =>
                                {
                                    this.battleConfirmPopup.ClosePopup();
                                    this.ShowTopView();
                                });
                            }
                            break;
                    }
                }
            }
            );
        }

        #endregion

        /// <summary>
        /// Each Show method queues exactly one request and executes it immediately. The panel
        /// switch happens in that request's handler, so on closure or a parse failure the current
        /// panel stays.
        /// </summary>
        public void ShowTopView()
        {
            this.AddTopRequest();
            this.ExecuteAddedRequest();
        }

        public void ShowAreaListView()
        {
            this.AddAreaListRequest();
            this.ExecuteAddedRequest();
        }

        public void ShowEncounterEffectView(long areaId)
        {
            this.AddAreaSelectRequest(areaId);
            this.ExecuteAddedRequest();
        }

        /// <summary>
        /// Makes no request; it is used when a boss list response is already at hand.
        /// </summary>
        public void ShowEncounterViewWithResponseData(EventRaidBossListResponseData responseData)
        {
            this.EnableOneView(this.encounterView);
            this.encounterView.SetData(responseData);
        }

        public void ShowEncounterViewWithBattleId(long battleId)
        {
            // encounter()の直後にboss_list()を呼ぶとNGのためboss_list()のみ叩く
            // つりだし演出を再生しない
            this.AddBossListRequest(battleId, false,
                                    (responseData) =>
                                    {
                                        this.ShowEncounterViewWithResponseData(responseData);
                                    }
            );
            this.ExecuteAddedRequest();
        }

        /// <summary>
        /// Used after the appearance effect. It passes 0 with the first-encounter flag set, and
        /// restores full BGM volume before the encounter panel appears.
        /// </summary>
        public void ShowEncounterViewAfterAppearEffect()
        {
            this.AddBossListRequest(0, true,
                                    (responseData) =>
                                    {
                                        SceneSoundManager.instance.SetBGMVolume(1.0f);
                                        this.ShowEncounterViewWithResponseData(responseData);
                                    }
            );
            this.ExecuteAddedRequest();
        }

        public void ShowRescueListView()
        {
            this.AddHelpListRequest();
            this.ExecuteAddedRequest();
        }

        public void ShowBattlePlayView(long enemy_user_id, long self_deck_id, int play_type, int enemy_type)
        {
            this.AddBattlePlayBeginRequest(enemy_user_id, self_deck_id, play_type, (responseData) =>
                {
                    this.GotoBattle(responseData, enemy_type, play_type);
                });
            this.ExecuteAddedRequest();
        }

        /// <summary>
        /// Uses the last stored header, which is still null if no non-null header has arrived yet.
        /// </summary>
        public void ShowBattleConfirmPopupWithBossData(EventRaidBossInfoEntity bossData, float restSeconds, bool showDetailButtonFlag)
        {
            this.battleConfirmPopup.OpenPopup(lastHeaderData, bossData, restSeconds, showDetailButtonFlag);
        }

        /// <summary>
        /// Leaves for story playback with EVENT_RAID_TOP as the return scene. With
        /// returnToAreaList, the added view=areaList makes OnExclusion open the area list on
        /// return. storyId must parse as an int.
        /// </summary>
        public void ShowStory(string storyId, bool returnToAreaList)
        {
            Dictionary<string, object> sceneParamSet = new Dictionary<string, object>()
            {
                {"raid_id", EventRaidTopSharedData.Instance.raidId},
            };
            if(returnToAreaList)
            {
                sceneParamSet.Add("view", "areaList");
            }

            this.Controller.GotoStoryPlay(int.Parse(storyId), SceneNameType.EVENT_RAID_TOP, sceneParamSet, SPECIAL_STORY_TYPE);
        }

        /// <summary>
        /// A REPLAY play type becomes "EventResult" and every other play type becomes "EventRaid".
        /// With null response JSON, the battle scene gets no parameters at all. This transition is
        /// immediate rather than a fade.
        /// </summary>
        public void GotoBattle(JsonData battlePlayResponseJson,int enemy_type , int battlePlayType)
        {
            Dictionary<string, object> sceneParamSet = null;

            string type = string.Empty;
            if (battlePlayType == (int)EventRaidBattlePlayType.REPLAY)
            {
                type = "EventResult";
            }
            else
            {
                type = "EventRaid";
            }

            if (battlePlayResponseJson != null)
            {
                sceneParamSet = new Dictionary<string, object>();
                sceneParamSet.Add("type", type);
                sceneParamSet.Add("response", battlePlayResponseJson);
                sceneParamSet.Add("enemyType", enemy_type);
                sceneParamSet.Add("raid_id", EventRaidTopSharedData.Instance.raidId);
            }

            this.Controller.GotoScene(SceneNameType.BATTLE, sceneParamSet, true, SceneTransition.FadeAnimationType.IMMEDIATE);
        }

        /// <summary>
        /// Opens the exchange scene for the current raid.
        /// </summary>
        public void GotoEventOffer()
        {
            var sceneParamSet = new Dictionary<string, object>()
            {
                {"raid_id", EventRaidTopSharedData.Instance.raidId},
            };

            this.Controller.GotoScene(SceneNameType.EVENT_RAID_GACHA, sceneParamSet, true, SceneTransition.FadeAnimationType.FADE_BLACK);
        }

        #region Utility

        /// <summary>
        /// Activates only the panel that equals activeView and hides the other four; a view
        /// matching none of them hides all five. Music changes only for the top, area list,
        /// encounter and rescue list panels, so the encounter effect panel keeps whatever is
        /// already playing. Example: for the area list, the scene name plus "/AreaList" is looked
        /// up, and an empty result leaves the BGM unchanged.
        /// </summary>
        private void EnableOneView(MonoBehaviour activeView)
        {
            this.topView.gameObject.SetActive(this.topView == activeView);
            this.areaListView.gameObject.SetActive(this.areaListView == activeView);
            this.encounterEffectView.gameObject.SetActive(this.encounterEffectView == activeView);
            this.encounterView.gameObject.SetActive(this.encounterView == activeView);
            this.rescueListView.gameObject.SetActive(this.rescueListView == activeView);

            string bgmName = null;
            string sceneFolder = SceneNameUtility.GetSceneNameByType(SceneNameType.EVENT_RAID_TOP) + "/";
            if (activeView == this.topView)
            {
                bgmName = sceneFolder + "Top";
            }
            else if (activeView == this.areaListView)
            {
                bgmName = sceneFolder + "AreaList";
            }
            else if (activeView == this.encounterView)
            {
                bgmName = sceneFolder + "Encounter";
            }
            else if (activeView == this.rescueListView)
            {
                bgmName = sceneFolder + "RescueList";
            }

            if (bgmName != null)
            {
                var sstc = SingletonBehaviour<SceneSoundTextController>.Instance;
                string bgmId = sstc.GetBgmText(bgmName);
                if (!string.IsNullOrEmpty(bgmId))
                {
                    // The track name is the looked-up id with ".mp3" appended.
                    Sound.SceneSoundManager.instance.SetBGM(bgmId + ".mp3");
                }
            }
        }

        #endregion
    }
}
