using UnityEngine;

namespace DataHolder
{
	/// <summary>
	/// Data shared by every scene: the common sections of the last API replies.
	/// </summary>
	public class GlobalData : SingletonBehaviour<GlobalData>
	{
		public APICommonDataHolder apiCommon = new APICommonDataHolder();

		/// <summary>What the current raid calls its points; set from the raid top reply.</summary>
		public string raidPointName;

		/// <summary>The raid reward button's new badge, kept between raid screens.</summary>
		public bool raidRewardNewBadgeFlag;
	}
}
