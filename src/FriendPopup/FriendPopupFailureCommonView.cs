/*
 * Shows a friend request failure message and a close button. Reset picks the text from
 * request_status, and Start makes the close button raise OnTapCloseButton.
 */
using System;
using UnityEngine;

namespace FriendPopup
{
	public class FriendPopupFailureCommonView : MonoBehaviour
	{
		[Header ("Labels")]
		[SerializeField] private UILabel messageLabel;

		[Header ("Buttons")]
		[SerializeField] private UIButton closeButton;

		internal event Action OnTapCloseButton;

		private void Start ()
		{
			EventDelegate.Set (closeButton.onClick, () => {
				if (OnTapCloseButton != null) {
					OnTapCloseButton ();
				}
			});
		}

		internal void Reset (FriendRequestResponseData response)
		{
			// Only ALREADY_FRIEND and REFRIEND_DENIED get their own text; every other status,
			// including SUCCEEDED, gets the generic message.
			switch (response.request_status) {
			case FriendRequestResponseData.RequestStatusType.ALREADY_FRIEND:
				messageLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_failure_already_friend");
				break;
			case FriendRequestResponseData.RequestStatusType.REFRIEND_DENIED:
				messageLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_failure_refriend_denied");
				break;
			default:
				messageLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_label_failure_common_message");
				break;
			}
		}
	}
}
