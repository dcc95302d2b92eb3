namespace DataHolder
{
	/// <summary>
	/// One player in a friend list, a search result or a friend request. Filled by JsonMapper by
	/// field name.
	/// </summary>
	public class FriendEntity
	{
		public int dlap_uid;
		/// <summary>The pending request, for accept, deny and cancel.</summary>
		public long u_mate_request_id;
		public string last_name;
		public string first_name;
		/// <summary>The leader card shown as the player's thumbnail.</summary>
		public long card_id;
		public int player_rank;
		public int mate_count;
		public string last_login;
		public string introduction_str;
		/// <summary>Raid event: total points and the play-style tag.</summary>
		public int individual_total_point;
		public string play_style_message;
	}
}
