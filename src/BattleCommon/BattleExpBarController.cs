using UnityEngine;

namespace BattleCommon
{
	public class BattleExpBarController : BattleBarBaseController
	{
		/// <summary>
		/// A next value of 0 or less means the level is capped: the bar shows the max label and
		/// fills fully (1 / 1). Otherwise the label shows the points still needed; for example, 120
		/// of 200 gives 80.
		/// </summary>
		public void SetExp(int current, int next)
		{
			//次のLvまでコスト
			if (0 >= next)
			{
				current = 1;
				next = 1;
				barLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_user_level_max");
			}
			else
			{
				int progressPoint = next - current;
				barLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("statusbar_template_exp"), progressPoint);
			}

			SetProgressBar(current, next);
		}
	}
}
