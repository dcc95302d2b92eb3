/*
 * Confirmation view shown before a friend action is sent. Reset stores the mode and the friend,
 * sets the title, message and button text for that mode from external text, and fills the friend
 * info view. Start wires the execute button to raise OnTapExecButton with the stored mode and
 * friend, and the cancel button to raise OnTapCancelButton. Reset must run before a tap so that
 * the event carries the friend being shown; the owner listens to these events and does the actual
 * request.
 */
using System;
using UnityEngine;

namespace FriendPopup
{
	public class FriendPopupBeforeActionView : MonoBehaviour
	{
		[Header ("Compoenents")]
		[SerializeField] private FriendPopupFriendInfoView friendInfoView;

		[Header ("Labels")]
		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel messageLabel;
		[SerializeField] private UILabel executeButtonLabel;

		[Header ("Buttons")]
		[SerializeField] private UIButton executeButton;
		[SerializeField] private UIButton cancelButton;

		private FriendPopupViewMode currentMode;
		private DataHolder.FriendEntity friendData;

		/// <summary>
		/// The events are raised only when they have subscribers, so a tap with no listener does
		/// nothing.
		/// </summary>
		internal event Action<FriendPopupViewMode, DataHolder.FriendEntity> OnTapExecButton;
		internal event Action OnTapCancelButton;

		/// <summary>
		/// Each of the six modes has its own title; any other mode gives an empty string.
		/// </summary>
		private string GetTitleString (FriendPopupViewMode mode)
		{
			switch (mode) {
			case FriendPopupViewMode.SEARCH_BY_ID:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_before_action_title_searchbyid");
			case FriendPopupViewMode.APPLY:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_before_action_title_friend_apply_confirm");
			case FriendPopupViewMode.CANCEL_APPLY:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_before_action_title_friend_apply_stop");
			case FriendPopupViewMode.ACCEPT:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_before_action_title_friend_ok");
			case FriendPopupViewMode.DENY:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_before_action_title_friend_deny");
			case FriendPopupViewMode.REMOVE:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_before_action_title_friend_remove_confirm");
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// SEARCH_BY_ID and APPLY share the apply message, because both send an application.
		/// </summary>
		private string GetMessageString (FriendPopupViewMode mode)
		{
			switch (mode) {
			case FriendPopupViewMode.SEARCH_BY_ID:
			case FriendPopupViewMode.APPLY:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_apply_message");
			case FriendPopupViewMode.CANCEL_APPLY:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_apply_stop_message");
			case FriendPopupViewMode.ACCEPT:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_apply_ok_message");
			case FriendPopupViewMode.DENY:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_apply_deny_message");
			case FriendPopupViewMode.REMOVE:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_remove_message");
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// The two apply modes use the apply label; the four other modes share the common OK label.
		/// </summary>
		private string GetButtonLabelString (FriendPopupViewMode mode)
		{
			switch (mode) {
			case FriendPopupViewMode.SEARCH_BY_ID:
			case FriendPopupViewMode.APPLY:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_button_apply");
			case FriendPopupViewMode.CANCEL_APPLY:
			case FriendPopupViewMode.ACCEPT:
			case FriendPopupViewMode.DENY:
			case FriendPopupViewMode.REMOVE:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_ok");
			default:
				return string.Empty;
			}
		}

		private void Start ()
		{
			// Set replaces any handlers already on the button, so each button runs only this
			// lambda.
			EventDelegate.Set (executeButton.onClick, () => {
				if (OnTapExecButton != null) {
					OnTapExecButton (currentMode, friendData);
				}
			});

			EventDelegate.Set (cancelButton.onClick, () => {
				if (OnTapCancelButton != null) {
					OnTapCancelButton ();
				}
			});
		}

		/// <summary>
		/// Stores the mode and friend that the execute event sends later, then refreshes every
		/// label for that mode.
		/// </summary>
		internal void Reset (FriendPopupViewMode mode, DataHolder.FriendEntity friendData, bool eventFriendFlag)
		{
			currentMode = mode;
			this.friendData = friendData;

			titleLabel.text = GetTitleString (mode);
			messageLabel.text = GetMessageString (mode);
			executeButtonLabel.text = GetButtonLabelString (mode);

			friendInfoView.Init (friendData, eventFriendFlag);
		}
	}
}
