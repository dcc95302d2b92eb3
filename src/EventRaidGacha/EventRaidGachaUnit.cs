/*
 * Screen unit for the raid gacha: its pre-request to the top API loads the raid points, rates page
 * URL, auto-sell option and gacha list. OnExclusion reads the raid id from the scene parameters
 * and shows the list panel. A draw sends the play API and hands the parsed response to the result
 * controller, and StartCheckResultCompleted waits for the draw effect before the result popups
 * open. The static raidGachaUnit points at the last awoken instance and is how rows and
 * controllers reach it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gacha.Effect;

namespace EventRaidGacha
{
    /// <summary>
    /// レイドガシャ画面ユニット
    /// Loads the raid gacha list, and switches between the list and the draw result. Back from the
    /// result shows the list again; back from the list returns to the raid.
    /// </summary>
    public class EventRaidGachaUnit : AttachUnitBehaviour
    {
        public static EventRaidGachaUnit raidGachaUnit;

        // 各画面のコントローラ
        [Header("Controller")]
        public EventRaidGachaTopController topController;
        public EventRaidGachaResultController resultController;
        public EventRaidGachaPopupController popupController;
        public EventRaidGachaAutoSellPopupController autoSellPopupController;
        public EventRaidGachaAutoSellResultPopupController autoSellResultPopupController;

        // パネル
        [Header("Panel")]
        public GameObject topPanel;
        public GameObject resultPanel;

        // ボタン
        [Header("Button")]
        public UIButton backButton;

        // 現在のレイドPt
        public int raidPt;
        // 排出率ページのURL
        public string rewardUrl;
        public long raidId;

        protected override void Awake()
        {
            base.Awake();
            // Set in Awake so other components can reach this unit from their handlers through the
            // static field.
            raidGachaUnit = this;
        }

        public override void OnExclusion()
        {
            base.OnExclusion();
            if (controller.SceneParamSet != null && controller.SceneParamSet.ContainsKey("raid_id"))
            {
                // The parameter is turned into text and parsed, so any value whose ToString is a
                // number works. Without the key, raidId keeps its previous value, 0 at first.
                raidId = long.Parse(controller.SceneParamSet["raid_id"].ToString());
            }

            EventDelegate.Set(backButton.onClick, () =>
            {
                OnBackButton();
            });

            topPanel.SetActive(true);
            resultPanel.SetActive(false);
            OffExclusion();
        }

        public override void PreRequest(ApiRequest request)
        {
            AddTopRequest(request);
        }

        /// <summary>
        /// 戻るボタン
        /// </summary>
        public void OnBackButton()
        {
            // From the result the list comes back with the raid points of the last draw.
            if (resultPanel.activeSelf)
            {
                resultPanel.SetActive(false);
                topPanel.SetActive(true);
                topController.ptLabel.text = raidPt.ToString();
                return;
            }
            var nextEventInfo = new Dictionary<string, object>()
            {
                {"raid_id", raidId},
            };
            // From the list, back leaves for the EVENT_RAID_DL scene and passes the raid id on.
            controller.GotoScene(SceneNameType.EVENT_RAID_DL, nextEventInfo, true, SceneTransition.FadeAnimationType.FADE_BLACK);
        }

        /// <summary>
        /// ガチャを引く
        /// </summary>
        public void PlayGacha(RaidGachaPlayPattern playPattern, RaidGachaCategory category)
        {
            DoRequest("raid_gacha_play_api", new RaidGachaPlayApiRequest(playPattern.play_pattern_id, raidId), (response) =>
            {
                RaidGachaPlayApiResponse responseData = TryGetJsonToObject<RaidGachaPlayApiResponse>(response.data);
                // An unparsable response stops here and the result screen is not updated.
                if (responseData == null)
                {
                    return;
                }
                resultController.FinishPlayApi(responseData, category);
            });
        }

        public void InactivatePanel()
        {
            topPanel.SetActive(false);
            resultPanel.SetActive(false);
        }

        public void ActivateResultPanel()
        {
            resultPanel.SetActive(true);
        }

        /// <summary>
        /// Waits for the draw effect to come up and to end (its root is removed at the end), then
        /// runs onCompleted, then onShown, and opens the result popups.
        /// </summary>
        public void StartCheckResultCompleted(Action onCompleted, Action onShown)
        {
            StartCoroutine(CheckResultCompleted(onCompleted, onShown));
        }

        private IEnumerator CheckResultCompleted(Action onCompleted, Action onShown)
        {
            // The first loop waits for the effect's root to exist and the second for it to go;
            // without the first, a check made before the effect loads would end at once.
            while (GachaRootController.Singleton() == null)
            {
                yield return null;
            }
            while (GachaRootController.Singleton() != null)
            {
                yield return null;
            }
            // Both callbacks must be non-null; they run in this order before the popups.
            onCompleted();
            onShown();
            resultController.DisplayPopup();
        }

        private void AddTopRequest(ApiRequest request)
        {
            // Registered as a pre-request, so the list data arrives with the scene's top call;
            // raidId is sent as it stands when this runs.
            AddPreRequest(request, "raid_gacha_top_api", new RaidGachaTopApiRequest(raidId), (response) =>
            {
                RaidGachaTopApiResponse responseData = TryGetJsonToObject<RaidGachaTopApiResponse>(response.data);
                if (responseData == null)
                {
                    return;
                }
                // These values are what the back button, the confirm popup's point check and the
                // auto-sell popup later read.
                raidPt = responseData.raid_common.raid_point;
                rewardUrl = responseData.reward_url;
                autoSellPopupController.SetOption(responseData.auto_sale_opt, raidId);
                topController.CreateGachaTypeList(responseData);
            });
        }
    }
}
