/*
 * Shows the failure for reaching the player's own friend limit and raises OnTapCloseButton on
 * close.
 */
using System;
using UnityEngine;

namespace FriendPopup
{
	public class FriendPopupFailureMyLimitView : MonoBehaviour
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

		internal void Reset (int currentFriendNum, int maxFriendNum)
		{
			// The template receives the current count as {0} and the maximum as {1}, for example
			// 50 and 50.
			messageLabel.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_template_failure_my_limit_message"), currentFriendNum, maxFriendNum);
		}
	}
}
