namespace Friend
{
	/// <summary>
	/// Body of mate_list_api and raid_mate_list_api. Field names are the keys sent.
	/// </summary>
	public class FriendTopRequestData
	{
		public int mate_list_type;
		public long raid_id;

		public FriendTopRequestData(FriendListType listType, long raidId)
		{
			mate_list_type = (int)listType;
			raid_id = raidId;
		}
	}
}
