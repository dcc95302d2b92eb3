/*
 * Shows four OK-only message popups for the raid event top screen: enemy timeout, enemy defeated,
 * rescue slots full, and event end. Each static method looks up a title and a message by key from
 * the ExternalTextController singleton and passes them to PopupUtility.ShowOKOnlyMessagePopup. The
 * caller's action is wrapped in the popup's button callback. The methods share no state and need
 * no particular call order.
 */
using System;

namespace EventRaidTop
{
    /// <summary>
    /// Only static methods are declared here, so callers use the class name and need no instance of
    /// this MonoBehaviour.
    /// </summary>
    public class EventRaidTopPopupUtility : UnityEngine.MonoBehaviour
    {
        /// <summary> Timeoutの確認表示演出(共通) </summary>
        public static void ShowEnemyTimeoutPopup(Action onTapOKButton)
        {
            // Title and message are fetched from the text controller each time the popup is shown,
            // not cached in this class.
            PopupUtility.ShowOKOnlyMessagePopup(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_top_label_timeout_popup_title"),
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_top_label_timeout_popup_message"),
                    (button) =>
                    {
                        //ポップアップが閉じられた時
                        if (onTapOKButton != null)
                        {
                            // The null check lets callers pass null when nothing should follow the
                            // popup, and the tapped button argument is ignored.
                            onTapOKButton();
                        }
                    });
        }


        /// <summary> 倒した時の確認表示演出(共通) </summary>
        public static void ShowEnemyDefeatedPopup(Action onTapOKButton)
        {
            // Same flow as the timeout popup; only the two text keys differ.
            PopupUtility.ShowOKOnlyMessagePopup(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_top_label_defeated_popup_title"),
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_top_label_defeated_popup_message"),
                    (button) =>
                    {
                        //ポップアップが閉じられた時
                        if (onTapOKButton != null)
                        {
                            onTapOKButton();
                        }
                    });
        }


        /// <summary> 救助枠が最大になった時の表示演出(共通) </summary>
        public static void ShowRescueFullPopup(Action onTapOKButton)
        {
            // Uses the rescue-full title and message keys and the same callback wrapping.
            PopupUtility.ShowOKOnlyMessagePopup(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_top_label_rescue_full_popup_title"),
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_top_label_rescue_full_popup_message"),
                    (button) =>
                    {
                        //ポップアップが閉じられた時
                        if (onTapOKButton != null)
                        {
                            onTapOKButton();
                        }
                    });
        }

        /// <summary> イベント終了の表示演出(共通) </summary>
        public static void ShowEventEndPopup(Action onTapOKButton)
        {
            // The event-end popup reads keys that carry the rescue_event_end prefix, used as
            // written.
            PopupUtility.ShowOKOnlyMessagePopup(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_top_label_rescue_event_end_title"),
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_top_label_rescue_event_end_message"),
                    (button) =>
                    {
                        //ポップアップが閉じられた時
                        if (onTapOKButton != null)
                        {
                            // Whatever the caller does after the popup, such as leaving the
                            // screen, happens only in this callback.
                            onTapOKButton();
                        }
                    });
        }

    }
}
