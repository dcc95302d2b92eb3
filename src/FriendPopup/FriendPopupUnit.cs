/*
 * Hosts the friend popup and routes it between six child views, only one active at a time. The
 * public Open methods store the mode, friend and finish callback, show the panel, and pick the
 * search view or the confirm view. OnExclusion initializes the search view and adds handlers to
 * the child views' events. Confirming sends a friend request whose status selects the success,
 * my-limit, target-limit or common failure view. The target-limit view can lead back to the
 * confirm view as a deny. Closing from success passes the current friend to the finish callback,
 * while every cancel or close passes null.
 */
using UnityEngine;
using System;

namespace FriendPopup
{
	public class FriendPopupUnit : AttachUnitBehaviour
	{
		[SerializeField] [Header( "Panel" )]
		UIPanel popupPanel;

		[Header( "Components" )]
		[SerializeField]
		FriendPopupSearchByIDView searchByIDView;
		[SerializeField]
		FriendPopupBeforeActionView beforeActionView;
		[SerializeField]
		FriendPopupSucceededView succeededView;
		[SerializeField]
		FriendPopupFailureCommonView failureCommonView;
		[SerializeField]
		FriendPopupFailureMyLimitView failureMyLimitView;
		[SerializeField]
		FriendPopupFailureTargetLimitView failureTargetLimitView;

		/// <summary>
		/// Replaced on each OpenPopupWithMode call; null means nobody is told when the popup
		/// closes.
		/// </summary>
		Action<DataHolder.FriendEntity> OnFinished;

		FriendPopupViewMode currentMode;
		DataHolder.FriendEntity currentFriendData;

		ApiRequest apiRequest; //通信
		string inviteCode;//ハコこのユーザーID
		bool eventFriendFlag = false;
		public long raidId;//レイド版のID

		/// <summary>
		/// フレンド検索ポップアップを開きます
		/// </summary>
		public void OpenSearchByIDPopup( string code, Action<DataHolder.FriendEntity> onFinished = null )
		{
			// Stored before opening because OpenPopupWithMode passes it to the search view's
			// Reset.
			this.inviteCode = code;
			// No friend is known yet; OnFoundUser sets currentFriendData once the server returns a
			// match.
			this.OpenPopupWithMode( FriendPopupViewMode.SEARCH_BY_ID, null, onFinished );
		}

		/// <summary>
		/// フレンド申請ポップアップを開く
		/// </summary>
		public void OpenApplyPopup( DataHolder.FriendEntity friendData, Action<DataHolder.FriendEntity> onFinished = null )
		{
			this.OpenPopupWithMode( FriendPopupViewMode.APPLY, friendData, onFinished );
		}
		/// <summary>
		/// フレンド申請取り消し
		/// </summary>
		public void OpenCancelApplyPopup( DataHolder.FriendEntity friendData, Action<DataHolder.FriendEntity> onFinished = null )
		{
			this.OpenPopupWithMode( FriendPopupViewMode.CANCEL_APPLY, friendData, onFinished );
		}
		/// <summary>
		/// フレンド申請承認
		/// </summary>
		public void OpenAcceptPopup( DataHolder.FriendEntity friendData, Action<DataHolder.FriendEntity> onFinished = null )
		{
			this.OpenPopupWithMode( FriendPopupViewMode.ACCEPT, friendData, onFinished );
		}
		/// <summary>
		/// フレンド却下ポップアップ
		/// </summary>
		public void OpenDenyPopup( DataHolder.FriendEntity friendData, Action<DataHolder.FriendEntity> onFinished = null )
		{
			this.OpenPopupWithMode( FriendPopupViewMode.DENY, friendData, onFinished );
		}
		/// <summary>
		/// フレンド削除ポップアップ
		/// </summary>
		public void OpenRemovePopup( DataHolder.FriendEntity friendData, Action<DataHolder.FriendEntity> onFinished = null )
		{
			this.OpenPopupWithMode( FriendPopupViewMode.REMOVE, friendData, onFinished );
		}
		/// <summary>
		/// 最大フレンド件数到達ポップアップ
		/// </summary>
		public void OpenMyLimitPopup( int currentFriendNum, int maxFriendNum )
		{
			// This path leaves OnFinished as the previous open set it, so closing this view calls
			// that earlier callback with null.
			this.OpenPopup();
			this.EnableOneView( this.failureMyLimitView );
			this.failureMyLimitView.Reset( currentFriendNum, maxFriendNum );
		}

		/// <summary>
		/// The request API choice reads these fields at send time, so they affect every later
		/// request. The search view takes them only in OnExclusion.
		/// </summary>
		public void setEventData( bool eventFriendFlag, long raidId )
		{
			this.eventFriendFlag = eventFriendFlag;
			this.raidId = raidId;
		}

		public override void OnExclusion()
		{
			base.OnExclusion();

			//◇○●フレンド検索OK
			this.searchByIDView.Init( this.inviteCode, eventFriendFlag, raidId );
			this.searchByIDView.OnFoundUser += ( DataHolder.FriendEntity friendData ) => {
				this.currentFriendData = friendData;
				this.EnableOneView( this.beforeActionView );
				// The confirm view keeps the SEARCH_BY_ID mode, so the following request and the
				// success texts use that mode.
				this.beforeActionView.Reset( FriendPopupViewMode.SEARCH_BY_ID, friendData, eventFriendFlag );
			};
			//◇○友だち申請別画面
			this.beforeActionView.OnTapExecButton += ( FriendPopupViewMode mode, DataHolder.FriendEntity friendData ) => {
				//着目したデータをメンバに覚えておく
				this.currentMode = mode;
				// Stored before the request because the response handler reads currentMode and
				// currentFriendData, not the arguments.
				this.currentFriendData = friendData;
				//通信を実行するメソッド
				this.DoRequestRequest( mode, friendData );
			};
			//◇○終了メソッド
			this.succeededView.OnTapOkButton += ( FriendPopupViewMode mode, DataHolder.FriendEntity friendData ) => {
				this.currentMode = mode;
				this.currentFriendData = friendData;

				//現在のデータをポップアップを閉じるメソッドへ受け渡し
				this.ClosePopupWithSuccess();
			};
			//◇○相手側が制限されている場合
			this.failureTargetLimitView.OnTapDenyButton += ( DataHolder.FriendEntity friendData ) => {
				//引数を書き換えて以下に表示内容を通す
				this.currentMode = FriendPopupViewMode.DENY;
				// The friend and the DENY mode are kept, so the confirm view's exec button next
				// sends a DENY request for the same friend.
				this.currentFriendData = friendData;

				//友だち申請別画面
				this.EnableOneView( this.beforeActionView );
				this.beforeActionView.Reset( this.currentMode, friendData,eventFriendFlag);
			};


			// Every cancel and close button ends through ClosePopupWithFailure, so the finish
			// callback receives null.
			this.searchByIDView.OnTapCancelButton += this.ClosePopupWithFailure;
			this.beforeActionView.OnTapCancelButton += this.ClosePopupWithFailure;
			this.failureCommonView.OnTapCloseButton += this.ClosePopupWithFailure;
			this.failureMyLimitView.OnTapCloseButton += this.ClosePopupWithFailure;
			this.failureTargetLimitView.OnTapCloseButton += this.ClosePopupWithFailure;

			// The panel starts hidden until one of the Open methods shows it.
			this.popupPanel.gameObject.SetActive( false );
			this.OffExclusion();
		}

		void DoRequestRequest(FriendPopupViewMode mode, DataHolder.FriendEntity friendData)
		{
			//●フレンド検索通信
			//渡すデータの指定
			var requestData = new FriendRequestRequestData( mode, friendData ,raidId);
			//API設定
			var apiName = string.Empty;
			if (eventFriendFlag)
				apiName = FriendRequestRequestData.RAID_API_NAME;
			else
				apiName = FriendRequestRequestData.API_NAME;
			//通信しに行くメソッド：この時点でのデータ、以後の挙動を叩いて入れている
			DoRequest( apiName, requestData, ( ApiRequest.Response response ) => {
				var responseData = TryGetJsonToObject<FriendRequestResponseData>( response.data );//バインド
				// An unparsable response leaves the confirm view showing and the popup open.
				if( responseData == null )
				{
					return;
				}

				//○●通信成功時の処理
				switch( responseData.request_status )
				{
				//●成功
				case FriendRequestResponseData.RequestStatusType.SUCCEEDED:
					this.EnableOneView( this.succeededView );
					// Passes the stored mode and friend so the success texts match what was
					// confirmed.
					succeededView.Reset( this.currentMode, this.currentFriendData, responseData,eventFriendFlag );
					break;

				//●○自分が制限されている（最大件数に到達）
				case FriendRequestResponseData.RequestStatusType.MY_LIMIT:
					this.EnableOneView( this.failureMyLimitView );
					failureMyLimitView.Reset( responseData.mate_count, responseData.mate_count_max );
					break;

				//○●相手が制限されている（最大件数に到達）
				case FriendRequestResponseData.RequestStatusType.TARGET_LIMIT:
					this.EnableOneView( this.failureTargetLimitView );
					failureTargetLimitView.Reset( this.currentFriendData,this.eventFriendFlag);
					break;

				//●通信成功だがregister（操作）result（成否）に失敗した場合
				default:
					this.EnableOneView( this.failureCommonView );
					failureCommonView.Reset( responseData );
					break;
				}
				return;
			} );
		}

		/// <summary>
		/// リセットした上でポップアップを開く
		/// </summary>
		void OpenPopupWithMode(FriendPopupViewMode mode, DataHolder.FriendEntity friendData, Action<DataHolder.FriendEntity> onFinished)
		{
			//引数データを保存
			this.currentMode = mode;
			this.currentFriendData = friendData;
			this.OnFinished = onFinished;

			//ポップアップを開く
			this.OpenPopup();

			// A mode not listed would show the panel with whichever child view was active before.
			switch( mode )
			{
			//◇友達ID検索　テキストボックス
			case FriendPopupViewMode.SEARCH_BY_ID:
				this.EnableOneView( this.searchByIDView );
				this.searchByIDView.Reset(this.inviteCode);
				break;

			//◇フレンド申請　・取り消し　・承認　・否認　・削除
			case FriendPopupViewMode.APPLY:
			case FriendPopupViewMode.CANCEL_APPLY:
			case FriendPopupViewMode.ACCEPT:
			case FriendPopupViewMode.DENY:
			case FriendPopupViewMode.REMOVE:
				this.EnableOneView( this.beforeActionView );
				this.beforeActionView.Reset( mode, friendData,eventFriendFlag );
				break;
			}
		}

		/// <summary>
		/// ポップアップを開きます
		/// </summary>
		void OpenPopup()
		{
			//表示する
			this.popupPanel.gameObject.SetActive( true );
		}

		/// <summary>
		/// ポップアップを閉じます
		/// </summary>
		void ClosePopup()
		{
			//非表示
			this.popupPanel.gameObject.SetActive( false );
		}

		/// <summary>
		/// ポップアップを終了し、失敗の結果を返します
		/// </summary>
		void ClosePopupWithFailure()
		{
			this.ClosePopup();

			if( this.OnFinished != null )
			{
				// Null tells the caller that no action completed.
				this.OnFinished( null );
			}
		}

		/// <summary>
		/// ポップアップを終了し、成功の結果を返します
		/// </summary>
		void ClosePopupWithSuccess()
		{
			this.ClosePopup();

			if( this.OnFinished != null )
			{
				// Passes the friend saved by the success view's OK handler.
				this.OnFinished( this.currentFriendData );
			}
		}

		/// <summary>
		/// 条件に一致する View を表示し、条件に一致しない View は隠します
		/// </summary>
		void EnableOneView(MonoBehaviour view)
		{
			//フレンド検索
			this.searchByIDView.gameObject.SetActive( view == this.searchByIDView );

			//友だち申請別画面
			this.beforeActionView.gameObject.SetActive( view == this.beforeActionView );

			//リクエスト成功
			this.succeededView.gameObject.SetActive( view == this.succeededView );

			//エラー画面
			//通信失敗
			this.failureCommonView.gameObject.SetActive( view == this.failureCommonView );

			//自分最大件数
			this.failureMyLimitView.gameObject.SetActive( view == this.failureMyLimitView );

			//相手最大件数
			this.failureTargetLimitView.gameObject.SetActive( view == this.failureTargetLimitView );
		}
	}
}
