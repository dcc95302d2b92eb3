using System;
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// Holds only static helpers, so it is called without an instance.
    /// </summary>
    public class EventQuestPopupUtility : MonoBehaviour
    {
        /// <summary>
        /// イベント終了アラートを表示
        /// </summary>
        /// <param name="onTapOKButton">ボタンをタップした時に実行するアクション</param>
        public static void ShowEventEndPopup(Action onTapOKButton)
        {
            // A null onTapOKButton is allowed, and the popup then just closes. centering centres
            // the message text.
            PopupUtility.ShowOKOnlyMessagePopup(
                ExternalTextController.Instance.GetText("quest_comon_label_event_end_title"),
                ExternalTextController.Instance.GetText("quest_comon_label_event_end_message"),
                (button) =>
                {
                    if (onTapOKButton != null)
                    {
                        onTapOKButton();
                    }
                }, centering: true);
        }
    }
}
