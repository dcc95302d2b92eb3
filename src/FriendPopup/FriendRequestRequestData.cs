/*
 * Body of a friend request call, with a name for the normal API and one for the raid API. One
 * constructor takes the request type, target and request id directly. The other maps a popup mode
 * to a request type and copies the target and request id from the friend entity.
 */
using UnityEngine;

namespace FriendPopup
{
	public class FriendRequestRequestData
	{
		public static readonly string API_NAME = "mate_request_api";
		public static readonly string RAID_API_NAME = "raid_mate_request_api";

		public enum RequestType
		{
			ACCEPT = 1,
			HOLD = 2,
			DENY = 3,
			CANCEL_APPLY = 4,
			REMOVE = 5,
			APPLY = 6,
		};

		public int mate_request_type;
		public int target_dlap_uid;
		// NOTE: 値が 18000000000000000000 とかになるので uint 64bit に対応させるまめだが面倒くさいので、こういうことにしておく
		public long u_mate_request_id;
		public long raid_id;
			
		/// <summary>
		/// raid_id stays at 0 with this constructor.
		/// </summary>
		public FriendRequestRequestData(RequestType type, int targetUID, long requestID)
		{
			mate_request_type = (int)type;
			target_dlap_uid = targetUID;
			u_mate_request_id = requestID;
		}

		/// <summary>
		/// SEARCH_BY_ID and APPLY both become APPLY, any unknown mode becomes ACCEPT, and HOLD is
		/// never produced.
		/// </summary>
		internal FriendRequestRequestData(FriendPopupViewMode mode, DataHolder.FriendEntity friendData, long raidId)
		{
			RequestType type;
			switch (mode) {
			case FriendPopupViewMode.SEARCH_BY_ID:
				type = RequestType.APPLY;
				break;
			case FriendPopupViewMode.ACCEPT:
				type = RequestType.ACCEPT;
				break;
			case FriendPopupViewMode.DENY:
				type = RequestType.DENY;
				break;
			case FriendPopupViewMode.CANCEL_APPLY:
				type = RequestType.CANCEL_APPLY;
				break;
			case FriendPopupViewMode.REMOVE:
				type = RequestType.REMOVE;
				break;
			case FriendPopupViewMode.APPLY:
				type = RequestType.APPLY;
				break;
			default:
				type = RequestType.ACCEPT;
				break;
			}

			mate_request_type = (int)type;
			target_dlap_uid = friendData.dlap_uid;
			u_mate_request_id = friendData.u_mate_request_id;
			raid_id = raidId;
		}
	}
}
