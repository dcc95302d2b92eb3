/*
 * Shows the target friend's info when that player's friend limit is reached. The deny button
 * raises OnTapDenyButton with the friend stored by Reset, and the close button raises
 * OnTapCloseButton.
 */
using System;
using UnityEngine;

namespace FriendPopup
{
	public 	class FriendPopupFailureTargetLimitView : MonoBehaviour
	{
		[Header ("Compoenents")]
		[SerializeField] private FriendPopupFriendInfoView friendInfoView;

		[Header ("Buttons")]
		[SerializeField] private UIButton denyButton;
		[SerializeField] private UIButton closeButton;

		private DataHolder.FriendEntity friendData;

		internal event Action<DataHolder.FriendEntity> OnTapDenyButton;
		internal event Action OnTapCloseButton;

		private void Start ()
		{
			EventDelegate.Set (denyButton.onClick, () => {
				if (OnTapDenyButton != null) {
					OnTapDenyButton (friendData);
				}
			});

			EventDelegate.Set (closeButton.onClick, () => {
				if (OnTapCloseButton != null) {
					OnTapCloseButton ();
				}
			});
		}

		/// <summary>
		/// Must run before a deny tap, or the event carries no friend or an old one.
		/// </summary>
		internal void Reset (DataHolder.FriendEntity friendData, bool eventFriendFlag)
		{
			this.friendData = friendData;

			friendInfoView.Init (friendData, eventFriendFlag);
		}
	}
}
