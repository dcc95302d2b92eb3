/*
 * Reply to a friend request: a status from 1 to 7, a display message, and the current and maximum
 * friend counts.
 */
using UnityEngine;

namespace FriendPopup
{
	public class FriendRequestResponseData
	{
		public enum RequestStatusType
		{
			SUCCEEDED = 1,
			NO_DATA = 2,
			ERROR = 3,
			MY_LIMIT = 4,
			TARGET_LIMIT = 5,
			ALREADY_FRIEND = 6,
			REFRIEND_DENIED = 7,
		}
		public RequestStatusType request_status;
		public string display_message;
		public int mate_count;
		public int mate_count_max;
	}
}
