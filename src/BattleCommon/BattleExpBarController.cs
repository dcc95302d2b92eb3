using UnityEngine;

namespace BattleCommon
{
	public class BattleExpBarController : BattleBarBaseController
	{
		/// <summary>
		/// next is the experience still needed (next_rank_experience), as the result screens read
		/// it. A next value of 0 or less means the level is capped: the bar shows the max label and
		/// fills fully (1 / 1). Otherwise the label shows next; for example, 120 held and 80 needed
		/// fills 0.6 and shows 80.
		/// </summary>
		public void SetExp(int current, int next)
		{
			//次のLvまでコスト
			if (0 >= next)
			{
				current = 1;
				next = 0;
				barLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_user_level_max");
			}
			else
			{
				barLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("statusbar_template_exp"), next);
			}

			SetProgressBar(current, current + next);
		}
	}
}
