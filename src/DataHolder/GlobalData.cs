using UnityEngine;

namespace DataHolder
{
	/// <summary>
	/// Data shared by every scene: the common sections of the last API replies.
	/// </summary>
	public class GlobalData : SingletonBehaviour<GlobalData>
	{
		public APICommonDataHolder apiCommon = new APICommonDataHolder();
	}
}
