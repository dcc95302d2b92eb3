using System.Collections.Generic;

namespace Friend
{
	/// <summary>
	/// Reply of mate_list_api and raid_mate_list_api: the asked list and the counts for the header
	/// and the badges.
	/// </summary>
	public class FriendTopResponseData
	{
		public List<DataHolder.FriendEntity> mate_list;
		public int mate_count;
		public int mate_count_max;
		/// <summary>Requests sent and waiting for an answer (the applying tab).</summary>
		public int mate_request_count;
		/// <summary>Requests received and waiting for this player (the accept tab).</summary>
		public int mate_wait_count;
		public bool mate_request_flag;
		public string invite_code;
		public string self_inftroduction_str;
	}
}
