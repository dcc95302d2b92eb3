using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FriendPopup;

namespace Friend
{
	/// <summary>
	/// Popup that denies every received friend request at once. OK sends one deny request per
	/// player, one after another, then closes and reports the players denied.
	/// </summary>
	public class FriendDenyAllController : AttachUnitChildBehaviour
	{
		#region Inspector
		[SerializeField, Header("Popup")] private GameObject popup;
		[SerializeField, Header("Labels")] private UILabel messageLabel;
		[SerializeField, Header("Buttons")] private UIButton executeButton;
		[SerializeField] private UIButton cancelButton;
		#endregion Inspector

		public event Action<List<DataHolder.FriendEntity>> OnFinishDenyAll;

		private void Awake()
		{
			popup.SetActive(false);
		}

		#region Public Methods
		/// <summary>
		/// mateList is copied, so a list reload while the requests run does not change the targets.
		/// </summary>
		public void OpenPopup(List<DataHolder.FriendEntity> mateList, int mateCount, int mateCountMax, bool evnentFriendFlag, long raidId)
		{
			List<DataHolder.FriendEntity> targetList = (mateList != null) ? new List<DataHolder.FriendEntity>(mateList) : new List<DataHolder.FriendEntity>();
			messageLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_popup_template_deny_all_message"),
				targetList.Count, mateCount, mateCountMax);
			executeButton.isEnabled = true;

			EventDelegate.Set(executeButton.onClick, new EventDelegate.Callback(() => {
				executeButton.isEnabled = false;
				StartCoroutine(DenyAll(targetList, evnentFriendFlag, raidId));
			}));
			EventDelegate.Set(cancelButton.onClick, new EventDelegate.Callback(ClosePopup));

			popup.SetActive(true);
		}

		public void ClosePopup()
		{
			popup.SetActive(false);
		}
		#endregion Public Methods

		#region Private Methods
		private IEnumerator DenyAll(List<DataHolder.FriendEntity> targetList, bool evnentFriendFlag, long raidId)
		{
			string apiName = evnentFriendFlag ? FriendRequestRequestData.RAID_API_NAME : FriendRequestRequestData.API_NAME;
			List<DataHolder.FriendEntity> deniedList = new List<DataHolder.FriendEntity>();
			foreach (DataHolder.FriendEntity friendData in targetList) {
				var requestData = new FriendRequestRequestData(FriendRequestRequestData.RequestType.DENY, friendData.dlap_uid, friendData.u_mate_request_id);
				requestData.raid_id = raidId;
				bool answered = false;
				DoRequest(apiName, requestData, (ApiRequest.Response response) => {
					var responseData = TryGetJsonToObject<FriendRequestResponseData>(response.data);
					if (responseData != null && responseData.request_status == FriendRequestResponseData.RequestStatusType.SUCCEEDED) {
						deniedList.Add(friendData);
					}
					answered = true;
				});
				while (!answered) {
					yield return null;
				}
				// The reply handler runs while its request is still pending, and the same API
				// cannot be queued twice, so the next request waits a frame.
				yield return null;
			}
			ClosePopup();
			if (OnFinishDenyAll != null) {
				OnFinishDenyAll(deniedList);
			}
		}
		#endregion Private Methods
	}
}
