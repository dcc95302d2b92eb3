using System;
using UnityEngine;

namespace Friend
{
	/// <summary>
	/// One row of a friend list: the player's info and the action buttons its list asks for. A
	/// tapped button reports the row's friend and the button's type.
	/// </summary>
	public class FriendListItem : MonoBehaviour
	{
		public enum ButtonType
		{
			APPLY,
			CANCEL_APPLY,
			ACCEPT,
			DENY,
			REMOVE,
		}

		#region Inspector
		[SerializeField, Header("Components")] private FriendPopup.FriendPopupFriendInfoView friendInfoView;

		[SerializeField, Header("Buttons")] private UIButton applyButton;
		[SerializeField] private UIButton cancelApplyButton;
		[SerializeField] private UIButton acceptButton;
		[SerializeField] private UIButton denyButton;
		[SerializeField] private UIButton removeButton;
		#endregion Inspector

		public event Action<DataHolder.FriendEntity, ButtonType> OnTapButton;

		public DataHolder.FriendEntity FriendData { get; private set; }

		#region Public Methods
		/// <summary>
		/// Only the buttons named in buttonTypes are shown; a null or empty array shows none.
		/// </summary>
		public void SetData(DataHolder.FriendEntity friendData, ButtonType[] buttonTypes, bool evnentFriendFlag)
		{
			FriendData = friendData;
			friendInfoView.Init(friendData, evnentFriendFlag);

			SetButton(applyButton, ButtonType.APPLY, buttonTypes);
			SetButton(cancelApplyButton, ButtonType.CANCEL_APPLY, buttonTypes);
			SetButton(acceptButton, ButtonType.ACCEPT, buttonTypes);
			SetButton(denyButton, ButtonType.DENY, buttonTypes);
			SetButton(removeButton, ButtonType.REMOVE, buttonTypes);
		}
		#endregion Public Methods

		#region Private Methods
		private void SetButton(UIButton button, ButtonType buttonType, ButtonType[] buttonTypes)
		{
			button.gameObject.SetActive(buttonTypes != null && Array.IndexOf(buttonTypes, buttonType) >= 0);
			EventDelegate.Set(button.onClick, new EventDelegate.Callback(() => {
				if (OnTapButton != null) {
					OnTapButton(FriendData, buttonType);
				}
			}));
		}
		#endregion Private Methods
	}
}
