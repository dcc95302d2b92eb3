/*
 * Shows battle points as a fill bar and a current/max label. When a time label is wired, it also
 * shows a countdown that is hidden once current reaches max.
 */
using UnityEngine;
using System;

namespace EventRaidHeader
{
    public class BpBarController : BarBaseController
	{
		#region Inspectorで設定するオブジェクト
		
		#region バー部関係
		[SerializeField]
		protected UILabel barLabel;
		
		//今は非表示だけど
		[SerializeField]
		protected UILabel timeLabel;
		
		[SerializeField]
		protected UISprite timeBackground;
		#endregion

		#endregion

		public void SetBp(int current, int max, float remainTime)
		{
			//バー
			this.SetProgressBar(current, max);

			barLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("statusbar_template_par"), current, max);
			
			
			//今は非表示だけど
			if (null != this.timeLabel)
			{
				//非表示処理
				if (max <= current)
				{
					this.timeLabel.gameObject.SetActive(false);
					this.timeBackground.gameObject.SetActive(false);
				}
				else
				{
					this.timeLabel.gameObject.SetActive(true);
					this.timeBackground.gameObject.SetActive(true);
					
					// One second is added before formatting, so 59.4 remaining shows 01:00. Only
					// the minutes and seconds parts print, so 3700 seconds shows 01:41.
					System.TimeSpan timeSpan = System.TimeSpan.FromSeconds((float)remainTime + 1);
					timeLabel.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
				}
			}
		}
	}
}
