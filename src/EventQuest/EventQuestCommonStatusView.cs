/*
 * Status panel shared by the quest screens. Initialize must run first: it registers the view in
 * the static field, hands the quest unit to the team popup, and wires the team and AP exchange
 * buttons. SetData then fills the labels from a server EventQuestCommonEntity. This includes the
 * early bonus countdown, current area, AP recovery, vote tickets, deck name and the five ornament
 * counts. It also passes the deck list on to the team popup and shows the team button only while
 * the unit reports the event as running. ChangeTicketLabel refreshes just the ticket count between
 * full updates.
 */
using EventQuest;
using System.Collections.Generic;
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// 全Viewに共通して存在する、スタミナ表示ViewのController
    /// ・AP
    /// ・TP
    /// ・編成
    /// ・現在のエリア
    /// の表示・操作機能を持つ
    /// 各画面でスタミナ表示が必要になったら、Prefabを配置して呼び出して使ってください。
    /// </summary>
    public class EventQuestCommonStatusView : AttachUnitChildBehaviour
    {
        /// <summary>
        /// Filled by SetData from user_data.ap_recovery through a text template.
        /// </summary>
        [Header("User Info")]
        /// <summary>AP回復時間表示ラベル</summary>
        [SerializeField]
        private UILabel currentApRecoveryLabel;

        /// <summary>
        /// Shown only when exchange_ap_recovery_flag is set. A tap switches to the shop scene in
        /// the AP recovery popup mode.
        /// </summary>
        [SerializeField]
        private UIButton exchangeApRecoveryButton;

        /// <summary>現在の投票チケット枚数表示ラベル</summary>
        [SerializeField]
        private UILabel currentVoteTicketLabel;

        /// <summary>現在の編成名表示ラベル</summary>
        [SerializeField]
        private UILabel currentTeamLabel;

        /// <summary>編成選択ボタン</summary>
        [SerializeField]
        private UIButton teamSettingButton;

        /// <summary>編成選択画面のコントローラー</summary>
        [SerializeField]
        private EventQuestSelectTeamPopup teamSettingController;

        /// <summary>
        /// The area number is stored as a string in QuestCurrentAreaInfo and is written to its
        /// label unchanged.
        /// </summary>
        [Header("Area Info")]
        /// <summary>現在エリア名</summary>
        [SerializeField]
        private UILabel currentAreaName;

        /// <summary>現在エリア番号</summary>
        [SerializeField]
        private UILabel currentAreaNumber;

        /// <summary>
        /// Shown only while early_bonus_reward is present with display_flag set.
        /// </summary>
        [Header("Early Bonus")]
        /// <summary>エリアクリアした場合のボーナス期限表示オブジェクトのルート</summary>
        [SerializeField]
        private GameObject earlyRewardContainer;

        /// <summary>ボーナスの期限が終了するまでのカウントダウン表示</summary>
        [SerializeField]
        private CountdownTimer earlyRewardRestTimer;

        /// <summary>オーナメントの所持数表示</summary>
        [Header("User Ornament Info")]
        [SerializeField]
        private UILabel countOrnamentType1;
        /// <summary>
        /// Each of these five labels matches one ornament type, 1 to 5, in user ornament counts.
        /// </summary>
        [SerializeField]
        private UILabel countOrnamentType2;
        [SerializeField]
        private UILabel countOrnamentType3;
        [SerializeField]
        private UILabel countOrnamentType4;
        [SerializeField]
        private UILabel countOrnamentType5;


        /// <summary>できるだけ参照しやすくするためのstatic領域</summary>
        internal static EventQuestCommonStatusView eventQuestCommonStatusView;

        /// <summary>
        /// Used by SetData to decide whether the team setting button is shown.
        /// </summary>
        private EventQuestTopUnit questUnit;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="questUnit_"></param>
        public void Initialize(EventQuestTopUnit questUnit_)
        {
            // Initialize is the only place this is set. It holds the latest initialized instance,
            // so it stays unset until then.
            eventQuestCommonStatusView = this;
            questUnit = questUnit_;

            // The popup needs the unit to send the chosen deck. Its deck list arrives later
            // through SetData.
            teamSettingController.Initialize(questUnit_);

            // Opens the popup with the deck list and current deck id from the last SetData.
            EventDelegate.Set(teamSettingButton.onClick, () =>
            {
                teamSettingController.ShowDeckSetting();
            });

            EventDelegate.Set(exchangeApRecoveryButton.onClick, () =>
            {
                // Passed to the shop scene so that it opens in this mode.
                var sceneParams = new Dictionary<string, object> { { "mode", "ApRecoveryDrinkPopup" } };
                // dontStack is passed as true, and a black fade is used for the transition.
                ParentUnit.Controller.GotoScene(SceneNameType.SHOP, sceneParams, dontStack: true, transitionType: SceneTransition.FadeAnimationType.FADE_BLACK);
            });
        }

        /// <summary>
        /// チケットを使用した時に、表示を更新する。
        /// </summary>
        /// <param name="count"></param>
        public void ChangeTicketLabel(int count)
        {
            // Uses the same template as SetData, so a partial update looks like the full one.
            currentVoteTicketLabel.text = string.Format(ExternalTextController.Instance.GetText("quest_common_template_vote_ticket"),
                                                        count.ToString());
        }

        /// <summary>
        /// サーバーから取得した内容で、stamina情報View表示内容を更新する
        /// </summary>
        /// <param name="commonData"></param>
        public void SetData(EventQuestCommonEntity commonData)
        {
            // A null response leaves every field as it was.
            if (commonData == null)
            {
                return;
            }

            var externalTextController = ExternalTextController.Instance;

            // ボーナス有効期限表示欄
            if (commonData.early_bonus_reward != null && commonData.early_bonus_reward.display_flag)
            {
                earlyRewardContainer.SetActive(true);
                // early_clear_limit_time is the remaining time passed to the countdown.
                earlyRewardRestTimer.SetRestSecond(commonData.early_bonus_reward.early_clear_limit_time, true);
            }
            else
            {
                earlyRewardContainer.SetActive(false);
                // Resets the countdown to zero with the flag off, so no earlier remaining time
                // stays set while the container is hidden.
                earlyRewardRestTimer.SetRestSecond(0f, false);
            }

            // 現在エリア・次に挑戦するエリア
            currentAreaNumber.text = commonData.current_area_info.area_number;
            currentAreaName.text = commonData.current_area_info.area_name;

            //AP回復時間の表示
            currentApRecoveryLabel.text = string.Format(ExternalTextController.Instance.GetText("quest_common_template_ap_recovery"),
                                                        commonData.user_data.ap_recovery.ToString());

            // ChangeTicketLabel can later replace this count without a full refresh.
            currentVoteTicketLabel.text = string.Format(ExternalTextController.Instance.GetText("quest_common_template_vote_ticket"),
                                                        commonData.user_data.vote_ticket.ToString());



            // 編成とオーナメント
            teamSettingController.SetData(commonData.user_card_deck_list, commonData.current_deck_id);

            // The name comes from current_deck_name, not from a lookup in the deck list.
            currentTeamLabel.text = string.Format(ExternalTextController.Instance.GetText("quest_common_template_current_team"),
                                                 commonData.current_deck_name);

            // Types outside 1 to 5 are skipped. If a type appears twice, the last entry wins. A
            // type missing from the list keeps its previous text.
            foreach (var ornamentData in commonData.quest_item_info)
            {
                if (ornamentData.quest_item_type == 1)
                {
                    countOrnamentType1.text = ornamentData.have_count.ToString();
                }
                if (ornamentData.quest_item_type == 2)
                {
                    countOrnamentType2.text = ornamentData.have_count.ToString();
                }
                if (ornamentData.quest_item_type == 3)
                {
                    countOrnamentType3.text = ornamentData.have_count.ToString();
                }
                if (ornamentData.quest_item_type == 4)
                {
                    countOrnamentType4.text = ornamentData.have_count.ToString();
                }
                if (ornamentData.quest_item_type == 5)
                {
                    countOrnamentType5.text = ornamentData.have_count.ToString();
                }
            }

            // Outside the event period the deck cannot be changed from here, because the button is
            // hidden.
            if(questUnit.IsDuringEvent(commonData))
            {
                teamSettingButton.gameObject.SetActive(true);
            }
            else
            {
                teamSettingButton.gameObject.SetActive(false);
            }

            //APを回復ボタンを表示するか
            exchangeApRecoveryButton.gameObject.SetActive(commonData.exchange_ap_recovery_flag);
        }


    }
}
