using UnityEngine;

/// <summary>
/// Slides the girls battle result panels in from the right.
/// </summary>
public class GirlsBattleResultAnimationController : MonoBehaviour
{
	/// <summary>
	/// Start of the slide, in local units to the right of the resting place.
	/// </summary>
	private static readonly Vector3 SLIDE_FROM = new Vector3(640f, 0f, 0f);
	private const float SLIDE_TIME = 0.3f;

	public void SlideInResultPanel(GameObject panel)
	{
		panel.SetActive(true);
		panel.transform.localPosition = SLIDE_FROM;
		TweenPosition tween = TweenPosition.Begin(panel, SLIDE_TIME, Vector3.zero);
		tween.from = SLIDE_FROM;
		tween.to = Vector3.zero;
	}

	/// <summary>
	/// Puts the panel at its resting place at once, stopping a slide in progress.
	/// </summary>
	public void SkipSlideInResultPanel(GameObject panel)
	{
		TweenPosition tween = panel.GetComponent<TweenPosition>();
		if (tween != null)
		{
			tween.enabled = false;
		}
		panel.transform.localPosition = Vector3.zero;
	}
}
