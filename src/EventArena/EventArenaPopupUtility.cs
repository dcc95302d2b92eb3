/*
 * Shows one-button arena notices. Each method fetches a localized title and message by text key
 * from the ExternalTextController singleton, then passes both to
 * PopupUtility.ShowOKOnlyMessagePopup. The caller's callback is wrapped so the popup's button
 * argument is dropped and a null callback is skipped. The methods share no state and can be called
 * in any order.
 */
using System;
using UnityEngine;

namespace EventArena
{
    /// <summary>
    /// Only static methods are declared, so callers use the class name and never need a component
    /// instance.
    /// </summary>
    public class EventArenaPopupUtility : MonoBehaviour
    {
        public static void ShowEventEndPopup(Action onTapOKButton)
        {
            var message = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_comon_label_event_end_message");
            var title = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_comon_label_event_end_title");
            // Every method here passes the same trailing true, so the popups differ only in their
            // two text keys.
            PopupUtility.ShowOKOnlyMessagePopup(title, message, (button) => { onTapOKButton?.Invoke(); }, true);
        }
        
        public static void ShowNotEnoughMemberPopup(Action onTapOKButton)
        {
            var message = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_comon_label_not_enough_member_message");
            var title = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_comon_label_not_enough_member_title");
            PopupUtility.ShowOKOnlyMessagePopup(title, message, (button) => { onTapOKButton?.Invoke(); }, true);
        }
        
        public static void ShowNotEnoughLevelPopup(Action onTapOKButton)
        {
            var message = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_comon_label_not_enough_level_message");
            var title = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_comon_label_not_enough_level_title");
            PopupUtility.ShowOKOnlyMessagePopup(title, message, (button) => { onTapOKButton?.Invoke(); }, true);
        }

        /// <summary>
        /// Unlike the other methods, this one reads its keys from the deck-edit text group rather
        /// than the common group.
        /// </summary>
        public static void ShowIncorrectDeckPopup(Action onTapOKButton)
        {
            var message = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_edit_deck_label_edit_error_message");
            var title = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_edit_deck_label_edit_error_title");
            PopupUtility.ShowOKOnlyMessagePopup(title, message, (button) => { onTapOKButton?.Invoke(); }, true);
        }

        public static void ShowNotifyAutoEditDeckPopup(Action onTapOKButton)
        {
            var message = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_comon_label_notify_auto_edit_deck_message");
            var title = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_comon_label_notify_auto_edit_deck_title");
            PopupUtility.ShowOKOnlyMessagePopup(title, message, (button) => { onTapOKButton?.Invoke(); }, true);
        }
    }
}
