/*
 * Shows battle points as a bar filled by current over max, with current as plain text and max
 * through an external text template.
 */
using UnityEngine;

namespace BattleCommon
{
	public class BattleBpBarController : BattleBarBaseController
	{
		public void SetBp(int current, int max)
		{
			//--- BattlePointBar ---//
			SetProgressBar(current, max);

			string strNowPoint = current.ToString(); //intをstringに修正
			string strMaxPoint = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_label_bp_max"), max);
			SetLabel(strNowPoint, strMaxPoint);
		}
	}
}
