using UnityEngine;

namespace Home
{
	/// <summary>
	/// The badges on the home screen's present, achievement and information icons. A badge shows
	/// its count and hides at zero.
	/// </summary>
	public class InfoIconController : MonoBehaviour
	{
		[SerializeField]
		private UILabel presentBadge;

		[SerializeField]
		private UILabel achievementBadge;

		[SerializeField]
		private UILabel infoBadge;

		public void AsyncUpdatePresentBadge(int count)
		{
			SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.SetPresentBadgeData(count);
			SetBadge(presentBadge, count);
		}

		/// <summary>sign marks an achievement that is ready even when the count is zero.</summary>
		public void AsyncUpdateAchievementBadge(int count, int sign)
		{
			SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.SetAchievementBadgeData(count);
			SetBadge(achievementBadge, count);
			achievementBadge.gameObject.SetActive(count > 0 || sign > 0);
		}

		public void AsyncUpdateInfoBadge(int count)
		{
			SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.SetInfoBadgeData(count);
			SetBadge(infoBadge, count);
		}

		private static void SetBadge(UILabel badge, int count)
		{
			badge.text = count.ToString();
			badge.gameObject.SetActive(count > 0);
		}
	}
}
