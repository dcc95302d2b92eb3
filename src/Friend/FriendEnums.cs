/*
 * Friend sort and list enums; FriendListType starts at 1, so 0 names nothing.
 */
using UnityEngine;

namespace Friend
{
	public enum FriendSortType
	{
		NONE,
		LAST_LOGIN,
		LEVEL_HIGH,
		LEVEL_LOW,
		OLDER,
		NEWER,
	}
	
	public enum FriendListType
	{
		FRIEND_LIST = 1,
		RECOMMENDED,
		APPLYING,
		APPLIED,
		FOR_FRIEND
	}
}
