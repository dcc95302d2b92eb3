/*
 * Opens a popup reporting the auto-sold draws: the count in the message, the card names one per
 * line, the points gained and the point total after the sale. OK hides it and then calls onClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventRaidGacha
{
    /// <summary>
    /// 自動売却結果ポップアップ
    /// Lists the auto-sold cards with the appli points they brought; OK closes and runs the
    /// callback.
    /// </summary>
    public class EventRaidGachaAutoSellResultPopupController : MonoBehaviour
    {
        [Header("Popup")]
        [SerializeField]
        private GameObject popup;

        [Header("Label")]
        [SerializeField]
        private UILabel messageLabel;
        [SerializeField]
        private UILabel cardNameLabel;
        [SerializeField]
        private UILabel acquirePointLabel;
        [SerializeField]
        private UILabel afterPointLabel;

        [Header("Button")]
        [SerializeField]
        private UIButton okButton;

        private void Awake()
        {
            popup.SetActive(false);
        }

        /// <summary>
        /// ポップアップ表示
        /// </summary>
        public void OpenPopup(int acquireAppliPoint, int afterAppliPoint, List<RaidGachaItemListData> autoSales, Action onClose)
        {
            ExternalTextController ctrl = ExternalTextController.Instance;
            // autoSales must not be null; an empty list gives a count of 0 and an empty name
            // label.
            messageLabel.text = string.Format(ctrl.GetText("eventraid_gacha_template_auto_sell_result"), autoSales.Count);
            cardNameLabel.text = string.Join("\n", autoSales.ConvertAll(data => data.name).ToArray());
            acquirePointLabel.text = string.Format(ctrl.GetText("eventraid_gacha_template_auto_sell_acquire_point"), acquireAppliPoint);
            afterPointLabel.text = string.Format(ctrl.GetText("eventraid_gacha_template_auto_sell_after_point"), afterAppliPoint);

            // Set replaces the previous OK handler, so only the latest onClose runs.
            EventDelegate.Set(okButton.onClick, () =>
            {
                popup.SetActive(false);
                // Hiding comes first, so onClose may open this popup again and it stays shown.
                if (onClose != null)
                {
                    onClose();
                }
            });
            popup.SetActive(true);
        }
    }
}
