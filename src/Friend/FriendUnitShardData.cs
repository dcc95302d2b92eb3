namespace Friend
{
	/// <summary>
	/// Friend scene data kept between its pages and popups.
	/// </summary>
	public class FriendUnitShardData
	{
		private static FriendUnitShardData instance;

		public static FriendUnitShardData Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new FriendUnitShardData();
				}
				return instance;
			}
		}

		/// <summary>The player's own profile text, as the last list reply or edit left it.</summary>
		public string selfIntroductionStr;
	}
}
