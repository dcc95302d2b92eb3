/*
 * Shows the completion screen after a friend action succeeds. Reset stores the mode and friend,
 * picks a title and message for that mode from external text, and fills the embedded friend info
 * card. SEARCH_BY_ID gets the same texts as APPLY. The OK button hands the stored mode and friend
 * back through OnTapOkButton, so Reset has to run before the button is used.
 */
using UnityEngine;
using System;

namespace FriendPopup
{
	public class FriendPopupSucceededView : MonoBehaviour
	{
		[SerializeField]
		[Header( "Compoenents" )]
		FriendPopupFriendInfoView friendInfoView;

		[SerializeField]
		[Header( "Labels" )]
		UILabel titleLabel;
		[SerializeField]
		UILabel messageLabel;

		[SerializeField]
		[Header( "Buttons" )]
		UIButton okButton;

		FriendPopupViewMode currentMode;
		DataHolder.FriendEntity friendData;

		internal event Action<FriendPopupViewMode, DataHolder.FriendEntity > OnTapOkButton;

		/// <summary>
		/// Modes outside the six listed get an empty title.
		/// </summary>
		string GetTitleString(FriendPopupViewMode mode)
		{
			var extText = SingletonBehaviour<ExternalTextController>.Instance;

			switch( mode )
			{
			case FriendPopupViewMode.SEARCH_BY_ID:
			case FriendPopupViewMode.APPLY:
				return extText.GetText( "friend_popup_label_before_action_title_friend_apply_confirm_complete" );
			case FriendPopupViewMode.CANCEL_APPLY:
				return extText.GetText( "friend_popup_label_before_action_title_friend_apply_stop_complete" );
			case FriendPopupViewMode.ACCEPT:
				return extText.GetText( "friend_popup_label_before_action_title_friend_ok_complete" );
			case FriendPopupViewMode.DENY:
				return extText.GetText( "friend_popup_label_before_action_title_friend_deny_complete" );
			case FriendPopupViewMode.REMOVE:
				return extText.GetText( "friend_popup_label_before_action_title_friend_remove_complete" );
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// The template arguments depend on the mode. CANCEL_APPLY uses the friend's names, ACCEPT
		/// and DENY use the response's friend counts, and REMOVE uses both, as last name, first
		/// name, count, max. responseData is read only in the ACCEPT, DENY and REMOVE cases;
		/// friendData only in CANCEL_APPLY and REMOVE.
		/// </summary>
		string GetMessageString(FriendPopupViewMode mode, DataHolder.FriendEntity friendData, FriendRequestResponseData responseData)
		{
			var extText = SingletonBehaviour<ExternalTextController>.Instance;

			switch( mode )
			{
			case FriendPopupViewMode.SEARCH_BY_ID:
			case FriendPopupViewMode.APPLY:
				return extText.GetText( "friend_popup_label_apply_message_complete" );
			case FriendPopupViewMode.CANCEL_APPLY:
				return string.Format( extText.GetText( "friend_popup_template_apply_stop_message" ), friendData.last_name, friendData.first_name );
			case FriendPopupViewMode.ACCEPT:
				// With mate_count 12 and mate_count_max 30, the template's {0} gets 12 and {1}
				// gets 30.
				return string.Format( extText.GetText( "friend_popup_template_apply_ok_message" ), responseData.mate_count, responseData.mate_count_max );
			case FriendPopupViewMode.DENY:
				return string.Format( extText.GetText( "friend_popup_template_apply_deny_message" ), responseData.mate_count, responseData.mate_count_max );
			case FriendPopupViewMode.REMOVE:
				return string.Format( extText.GetText( "friend_popup_template_remove_message" ), friendData.last_name, friendData.first_name, responseData.mate_count, responseData.mate_count_max );
			default:
				return string.Empty;
			}
		}

		void Start()
		{
			//● 確認ボタン
			EventDelegate.Set( this.okButton.onClick, () => {
				if( this.OnTapOkButton != null )
				{
					// Passes back the values saved by the last Reset, not anything read from the
					// labels.
					this.OnTapOkButton( this.currentMode, this.friendData );
				}
				return;
			} );
		}

		internal void Reset(FriendPopupViewMode mode, DataHolder.FriendEntity friendData, FriendRequestResponseData responseData,bool eventFriendFlag)
		{
			//引数保存
			this.currentMode = mode;
			this.friendData = friendData;

			titleLabel.text = GetTitleString( mode );
			messageLabel.text = GetMessageString( mode, friendData, responseData );
			// The flag selects the rank or event layout of the friend card, as in the confirm
			// view.
			friendInfoView.Init( friendData , eventFriendFlag );
		}
	}
}
