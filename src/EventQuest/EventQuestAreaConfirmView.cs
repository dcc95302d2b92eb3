using System;
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// エリア選択確認画面. エリアリストView(EventQuestTopAreaListView.cs)から利用されます.
    /// OK reports the shown area through OnConfirm; cancel only closes the view.
    /// </summary>
    public class EventQuestAreaConfirmView : MonoBehaviour
    {
        /// <summary>エリア番号表示</summary>
        [SerializeField]
        private UILabel areaNumberLabel;

        /// <summary>エリア名表示</summary>
        [SerializeField]
        private UILabel areaNameLabel;

        /// <summary>消費スタミナ表示</summary>
        [SerializeField]
        private UILabel consumeStaminaLabel;

        /// <summary>決定ボタン</summary>
        [SerializeField]
        private UIButton okButton;

        /// <summary>キャンセルボタン</summary>
        [SerializeField]
        private UIButton cancelButton;

        /// <summary>表示中のエリア</summary>
        private EventQuestAreaEntity areaData;

        /// <summary>決定ボタンタップ時に呼ばれる</summary>
        public event Action<EventQuestAreaEntity> OnConfirm;

        /// <summary>
        /// Wires the buttons and hides the view until an area is chosen.
        /// </summary>
        public void Initialize()
        {
            EventDelegate.Set(okButton.onClick, () =>
            {
                if (OnConfirm != null)
                {
                    OnConfirm(areaData);
                }
            });

            EventDelegate.Set(cancelButton.onClick, () =>
            {
                this.gameObject.SetActive(false);
            });

            areaData = null;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 確認するエリアを表示する
        /// </summary>
        public void SetData(EventQuestAreaEntity areaData)
        {
            this.areaData = areaData;

            var externalText = ExternalTextController.Instance;
            areaNumberLabel.text = string.Format(externalText.GetText("quest_area_confirm_template_area_number"), areaData.area_number);
            areaNameLabel.text = areaData.area_name;
            consumeStaminaLabel.text = string.Format(externalText.GetText("quest_top_template_area_progress"), areaData.consume_stamina.ToString());
        }
    }
}
