/*
 * Fills a confirmation popup with localized raid point text for either the normal or the premium
 * exchange gacha, hooks up its two buttons and shows it. The two Set...PopupLabel methods are
 * identical except for the title text key. Each one ends by wiring the buttons and activating the
 * popup. A button press first raises OnPositive or OnNegative, then hides the popup and clears the
 * labels and both event subscriptions, so callers must subscribe again before every showing.
 */
using System;
using UnityEngine;

namespace EventRaidGacha
{
    /// <summary>
    /// レイドガシャ ポップアップ
    /// </summary>
    public class EventRaidGachaPopupController : MonoBehaviour
    {
        // ポップアップ
        [Header("Popup")]
        [SerializeField]
        private GameObject popup;

        // ラベル
        [SerializeField]
        [Header("Label")]
        private UILabel titleLabel;
        [SerializeField]
        private UILabel messageLabel;
        [SerializeField]
        private UILabel needTitleLabel;
        [SerializeField]
        private UILabel needCountLabel;
        [SerializeField]
        private UILabel haveTitleLabel;
        [SerializeField]
        private UILabel haveCountLabel;
        [SerializeField]
        private UILabel positiveButtonLabel;
        [SerializeField]
        private UILabel negativeButtonLabel;

        // ボタン
        [SerializeField]
        [Header("Button")]
        private UIButton positiveButton;
        [SerializeField]
        private UIButton negativeButton;

        // ポップアップ OK押下
        public event Action OnPositive;
        // ポップアップ NG押下
        public event Action OnNegative;

        /// <summary>
        /// レイドPt交換ガシャ ポップアップ表示
        /// </summary>
        public void SetNormalPopupLabel(string title, int playCount, int needCount, int haveCount)
        {
            // 通常レイドPt交換ガチャと表示
            titleLabel.text = ExternalTextController.Instance.GetText("eventraid_gacha_label_normal_title");
            // XXXにつき、いくつ以上のレイドPtが必要です。
            messageLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_raid_confirm_name"), DataHolder.GlobalData.Instance.raidPointName, title, playCount);
            // 必要なレイドPt：
            needTitleLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_need_raid_pt_name"), DataHolder.GlobalData.Instance.raidPointName);
            // 持っているレイドPt：
            haveTitleLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_have_raid_pt_name"), DataHolder.GlobalData.Instance.raidPointName);
            // template_pt
            needCountLabel.text = string.Format(ExternalTextController.Instance.GetText("gacha_user_status_offer_pt"), needCount);
            // template_pt
            haveCountLabel.text = string.Format(ExternalTextController.Instance.GetText("gacha_user_status_offer_pt"), haveCount);

            // OK
            positiveButtonLabel.text = ExternalTextController.Instance.GetText("common_button_ok");
            // 戻る
            negativeButtonLabel.text = ExternalTextController.Instance.GetText("common_button_back");

            SetButtonAction();
            // Activating last means the popup appears with every label already filled in.
            popup.SetActive(true);
        }

        /// <summary>
        /// レイドガチャ ポップアップ表示
        /// </summary>
        public void SetPremiumPopupLabel(string title, int playCount, int needCount, int haveCount)
        {
            // レイドPt交換ガチャと表示
            titleLabel.text = ExternalTextController.Instance.GetText("eventraid_gacha_label_premium_title");
            // XXXにつき、いくつ以上のレイドPtが必要です。
            messageLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_raid_confirm_name"), DataHolder.GlobalData.Instance.raidPointName, title, playCount);
            // 必要なレイドPt：
            needTitleLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_need_raid_pt_name"), DataHolder.GlobalData.Instance.raidPointName);
            // 持っているレイドPt：
            haveTitleLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_have_raid_pt_name"), DataHolder.GlobalData.Instance.raidPointName);
            // template_pt
            needCountLabel.text = string.Format(ExternalTextController.Instance.GetText("gacha_user_status_offer_pt"), needCount);
            // template_pt
            haveCountLabel.text = string.Format(ExternalTextController.Instance.GetText("gacha_user_status_offer_pt"), haveCount);

            // OK
            positiveButtonLabel.text = ExternalTextController.Instance.GetText("common_button_ok");
            // 戻る
            negativeButtonLabel.text = ExternalTextController.Instance.GetText("common_button_back");

            // The wiring matches the normal popup; only the title key set above differs between
            // the two methods.
            SetButtonAction();
            popup.SetActive(true);
        }

        /// <summary>
        /// ボタンの処理
        /// </summary>
        private void SetButtonAction()
        {
            // The positive handler raises OnPositive if anything subscribed, then closes the
            // popup.
            EventDelegate.Add(positiveButton.onClick, () =>
            {
                if (OnPositive != null)
                {
                    OnPositive();
                }
                // Closing must come after the callback: ClosePopup nulls OnPositive, so closing
                // first would make the null check above skip the subscriber.
                ClosePopup();
            });

            // The negative handler mirrors the positive one, using OnNegative.
            EventDelegate.Add(negativeButton.onClick, () =>
            {
                if (OnNegative != null)
                {
                    OnNegative();
                }
                ClosePopup();
            });
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        private void ClosePopup()
        {
            popup.SetActive(false);
            // Resetting after hiding leaves the popup blank for its next showing.
            InitPopup();
        }
        /// <summary>
        /// Clears the six text labels and both events. The button labels are left as they are,
        /// since every showing sets them from the same keys.
        /// </summary>
        private void InitPopup()
        {
            titleLabel.text = null;
            messageLabel.text = null;
            needTitleLabel.text = null;
            needCountLabel.text = null;
            haveTitleLabel.text = null;
            haveCountLabel.text = null;
            // Dropping the subscribers here means a later showing never fires callbacks that were
            // registered for an earlier one.
            OnNegative = null;
            OnPositive = null;
        }
    }
}
