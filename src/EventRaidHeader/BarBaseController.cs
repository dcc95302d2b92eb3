/*
 * Fills a shared sprite as a progress bar from a current/max pair for derived bars. A non-positive
 * max leaves the fill unchanged, and ratios above one are clamped, so 150 of 100 shows full.
 */
using UnityEngine;

namespace EventRaidHeader
{
    public class BarBaseController : MonoBehaviour
	{
		#region バー部関係
		[SerializeField, Header("BarObject")]
		protected UISprite barSprite;

		/// <summary>
		/// プログレスバーの更新
		/// </summary>
		/// <param name="current">現在の値</param>
		/// <param name="max">最大値</param>
		protected void SetProgressBar(int current, int max)
		{
			if (0 < max)
			{
				var progressRate = (float)current / (float)max;
				if (1.0f < progressRate)
				{
					progressRate = 1.0f;
				}
				
				if (progressRate <= 1.0f)
				{
					barSprite.fillAmount = progressRate;
				}
			}
		}
		#endregion
	}
}
