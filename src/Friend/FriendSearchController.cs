using System;
using UnityEngine;

namespace Friend
{
	/// <summary>
	/// Search page of the friend screen: the recommended players, or in the raid event the players
	/// looking for friends. Every row offers a friend request.
	/// </summary>
	public class FriendSearchController : AttachUnitChildBehaviour
	{
		#region Inspector
		[SerializeField, Header("Labels")] private UILabel titleLabel;
		[SerializeField, Header("Components")] private FriendListView friendListView;
		#endregion Inspector

		public event Action<DataHolder.FriendEntity, FriendListItem.ButtonType> OnTapFriendListButton;

		#region Public Methods
		public void Initialize(bool evnentFriendFlag, long raidId)
		{
			friendListView.Initialize(FriendListType.RECOMMENDED);
			friendListView.OnTapButton += (DataHolder.FriendEntity friendData, FriendListItem.ButtonType buttonType) => {
				if (OnTapFriendListButton != null) {
					OnTapFriendListButton(friendData, buttonType);
				}
			};
		}

		/// <summary>
		/// friendSearchFlag true asks for the players looking for friends (FOR_FRIEND), false for
		/// the recommended players.
		/// </summary>
		public void Reload(bool evnentFriendFlag, long raidId, bool friendSearchFlag)
		{
			FriendListType listType = friendSearchFlag ? FriendListType.FOR_FRIEND : FriendListType.RECOMMENDED;
			titleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText(
				friendSearchFlag ? "friend_label_search_friend_title" : "friend_label_search_recommended_title");

			string apiName = evnentFriendFlag ? "raid_mate_list_api" : "mate_list_api";
			DoRequest(apiName, new FriendTopRequestData(listType, raidId), (ApiRequest.Response response) => {
				FriendTopResponseData responseData = TryGetJsonToObject<FriendTopResponseData>(response.data);
				if (responseData == null) {
					return;
				}
				friendListView.SetFriendEntities(responseData.mate_list,
					new FriendListItem.ButtonType[] { FriendListItem.ButtonType.APPLY },
					listType, evnentFriendFlag, raidId);
				friendListView.ResetScrollPosition();
			});
		}
		#endregion Public Methods
	}
}
