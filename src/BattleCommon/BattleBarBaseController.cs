/*
 * Shared bar widget base: derived bars call SetProgressBar or SetRecoveryProgressBar to set the
 * sprite's fill fraction, and SetLabel to set the two labels.
 */
using UnityEngine;

namespace BattleCommon
{
	public class BattleBarBaseController : MonoBehaviour
	{
		[SerializeField]
		[Header("BarObject")]
		protected UISprite barSprite;
		[SerializeField] protected UILabel barLabel;
		[SerializeField] protected UILabel barMaxLabel;

		/*
		 * バーの設定
		 * 
		 * int current  :  現在のポイント
		 * int max      :  次のポイント
		 */
		protected void SetProgressBar(int current, int max)
		{
			//バーを設定
			if (0 < max)
			{
				// 30 of 40 gives 0.75 and 50 of 40 is clamped to 1. A max of 0 or less returns
				// early, leaving the fill as it was.
				float progress = (float)current / (float)max;
				if (1.0f < progress)
				{
					progress = 1.0f;
				}

				if (progress <= 1.0f)
				{
					barSprite.fillAmount = progress;
				}
			}
		}

		protected void SetRecoveryProgressBar(int totalPoint, int max)
		{
			//バーを設定
			if (0 < totalPoint)
			{
				// A totalPoint of 0 or less leaves the fill unchanged. A max of 0 with a positive
				// total gives an infinite ratio, which the clamp turns into a full bar.
				float progress = (float)totalPoint / (float)max;
				if (1.0f < progress)
				{
					progress = 1.0f;
				}

				if (progress <= 1.0f)
				{
					barSprite.fillAmount = progress;
				}
			}
		}


		/*
		 * ラベルの設定
		 * 
		 * string strCurrent  :  現在の値（右上の数）
		 * string strMax      :  マックスの値（右下の数）
		 */
		protected void SetLabel(string stringCurrent, string stringMax)
		{
			barLabel.text = stringCurrent;
			barMaxLabel.text = stringMax;
		}
	}
}
