using UnityEngine;

/// <summary>
/// Player experience bar. current is the experience held in the rank and next the experience still
/// needed (next_rank_experience), so the fill is current / (current + next) and the label shows
/// next. A next value of 0 or less means the level is capped: the bar is full and the label shows
/// the max text.
/// </summary>
public class ExpBarController : MonoBehaviour
{
	[SerializeField]
	[Header("BarObject")]
	private UISprite barSprite;
	[SerializeField]
	private UILabel barLabel;

	public void SetExp(int current, int next)
	{
		if (0 >= next)
		{
			barSprite.fillAmount = 1.0f;
			barLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_user_level_max");
			return;
		}
		// For example 120 held and 80 still needed fills 0.6 and shows 80.
		barSprite.fillAmount = Mathf.Clamp01((float)current / (float)(current + next));
		barLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("statusbar_template_exp"), next);
	}
}
