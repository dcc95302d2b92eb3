/*
 * Internal popup view modes, visible only inside this assembly; SEARCH_BY_ID is 0.
 */
using UnityEngine;

namespace FriendPopup
{
	internal enum FriendPopupViewMode
	{
		SEARCH_BY_ID, 
		APPLY, 
		CANCEL_APPLY, 
		ACCEPT,
		DENY,
		REMOVE
	}
}
