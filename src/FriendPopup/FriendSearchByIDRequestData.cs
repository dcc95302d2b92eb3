/*
 * Body of a search by invite code, sent to either the normal or the raid search API, together with
 * a raid id.
 */
using UnityEngine;

namespace FriendPopup
{
	public class FriendSearchByIDRequestData
	{
		public static readonly string API_NAME = "mate_id_search_api";
		public static readonly string RAID_API_NAME = "raid_mate_id_search_api";

		public string target_invite_code;
		// NOTE: 値が 18000000000000000000 とかになるので uint 64bit に対応させるまめだが面倒くさいので、こういうことにしておく
		public long raid_id;

		public FriendSearchByIDRequestData (string inviteCode, long raidId)
		{
			target_invite_code = inviteCode;
			raid_id = raidId;
		}
	}
}
