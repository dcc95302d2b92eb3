/*
 * Drives the search-by-ID panel. Reset clears the input and error and shows the player's own
 * invite code. The search button checks the typed text before asking the server. Empty input and
 * the player's own code are rejected locally, with an error that replaces the ID display.
 * Otherwise the trimmed ID and raid id go to the raid or normal search API, chosen by the flag
 * given to Init. The first entry of a non-empty mate_list goes to OnFoundUser, and an empty or
 * missing list shows a not-found message chosen by the same flag.
 */
using UnityEngine;
using System;

namespace FriendPopup
{
	public class FriendPopupSearchByIDView : AttachUnitChildBehaviour
	{
		[SerializeField]
		UIInput idTextInput;  //友達検索のユーザーID入力箇所
		[SerializeField]
		UILabel errorMessageLabel; //INVALID_INPUTの場合のエラーメッセージ
		[SerializeField]
		UIButton searchButton;   //検索ボタン
		[SerializeField]
		UIButton cancelButton;   //キャンセルボタン
		[SerializeField]
		UILabel idLabel;  //自分のinvite_codeを親に持つ変数
		[SerializeField]
		GameObject idObject;

		/// <summary>
		/// Raised with only the first match the server returns; the cancel event carries no data.
		/// </summary>
		internal event Action<DataHolder.FriendEntity> OnFoundUser; //友だち検索
		internal event Action OnTapCancelButton; //キャンセル

		string myInviteCode; //自分のInvite_code
		private bool eventFriendFlag;//イベントフレンド有無。イベントフレンド検索：falseランク制友だちの検索
		private long raidId;

		/// <summary>
		/// Each text property calls GetText on every read, so the message follows the currently
		/// loaded external text rather than a cached copy.
		/// </summary>
		string NotFoundErrorEventString
		{
			get
			{
				var extText = SingletonBehaviour<ExternalTextController>.Instance;
				return extText.GetText( "friend_popup_label_searchbyid_message_event_error" );
			}
		}
        string NotFoundErrorString
        {
            get
            {
                var extText = SingletonBehaviour<ExternalTextController>.Instance;
                return extText.GetText("friend_popup_label_searchbyid_message_error");
            }
        }
		string SearchMyID
		{
			get
			{
				var extText = SingletonBehaviour<ExternalTextController>.Instance;
				return extText.GetText( "friend_popup_label_searchbyid_message_my_id_error" );
			}
		}
		string InvalidInputErrorString
		{
			get
			{
				var extText = SingletonBehaviour<ExternalTextController>.Instance;
				return extText.GetText( "friend_popup_label_searchbyid_message_id_error" );
			}
		}
		string DefaultInputString
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// EventDelegate.Set replaces whatever handlers the button's onClick already had, so
		/// running this again would not stack calls.
		/// </summary>
		void Start()
		{
			//●検索ボタン
			EventDelegate.Set( this.searchButton.onClick, () => { OnTapSearchButton(); return; } );

			//●キャンセルボタン
			EventDelegate.Set( this.cancelButton.onClick, () => {
				// The null check covers the case where no listener has subscribed yet.
				if( this.OnTapCancelButton != null )
				{
					this.OnTapCancelButton();
				}
				return;
			} );
		}

		internal void Init(string inviteCode, bool eventFriendFlag, long raidId)
		{
			this.eventFriendFlag = eventFriendFlag;
			this.raidId = raidId;
			this.Reset(inviteCode);
		}

		internal void Reset(string inviteCode)
		{
			this.idTextInput.label.text = this.DefaultInputString;
			this.errorMessageLabel.text = string.Empty;
			// The error paths hide idObject so the error message takes its place; Reset shows it
			// again before a new search.
			this.idObject.SetActive( true );

			idLabel.text = inviteCode;
			this.myInviteCode = inviteCode;
		}

		void OnTapSearchButton()
		{
			var result = string.Empty;
			//入力された値の判定
			if( !string.IsNullOrEmpty( this.idTextInput.label.text ) )
			{
				result = this.idTextInput.label.text.Trim();
				// Writing the trimmed value back makes the field show exactly what was searched.
				this.idTextInput.value = result;
			}
			else //入力されていない場合
			{
				idObject.SetActive( false );
				this.errorMessageLabel.text = this.InvalidInputErrorString;
				return;
			}

			// An ordinal, case-sensitive comparison: "ab12" does not match an own code of "AB12"
			// and is sent to the server.
			if( myInviteCode == result )
			{
				idObject.SetActive( false );
				this.errorMessageLabel.text = this.SearchMyID;
				return;
			}

			// raidId is sent in both modes; only the API name differs.
			var requestData = new FriendSearchByIDRequestData( result , raidId);
			var apiName = string.Empty;
			if (eventFriendFlag)
			{
				apiName = FriendSearchByIDRequestData.RAID_API_NAME;
			}
			else
			{
				apiName = FriendSearchByIDRequestData.API_NAME;
			}

			DoRequest( apiName, requestData, ( ApiRequest.Response response ) => {
				var responseData = TryGetJsonToObject<FriendSearchByIDResponseData>( response.data );
				// A response that cannot be parsed returns without changing the panel or showing a
				// message.
				if( responseData == null )
				{
					return;
				}
				if( ( responseData.mate_list != null ) && ( responseData.mate_list.Count != 0 ) )
				{
					if( this.OnFoundUser != null )
					{
						this.OnFoundUser( responseData.mate_list[0] );
					}
				}
				else //まだ友達が見つからない場合
				{
					//●エラーメッセージ
					idObject.SetActive( false );
					// idObject is hidden first so the not-found text replaces the ID display, as
					// in the local error cases.
					if (eventFriendFlag)
					{
						this.errorMessageLabel.text = NotFoundErrorEventString;
					}
					else 
					{
						this.errorMessageLabel.text = NotFoundErrorString;
					}
				}
				return;
			} );
		}
	}

}
