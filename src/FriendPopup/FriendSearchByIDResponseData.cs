/*
 * Reply to an invite code search, holding the list of matching friend entities.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FriendPopup
{
	public class FriendSearchByIDResponseData
	{
		public List<DataHolder.FriendEntity> mate_list;
	}
}
