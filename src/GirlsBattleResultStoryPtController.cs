using System.Collections;
using UnityEngine;

/// <summary>
/// Story point panel of the girls battle result: the points got and the points towards the next
/// story, with its bar.
/// </summary>
public class GirlsBattleResultStoryPtController : MonoBehaviour
{
	[SerializeField][Header("Label")] UILabel labelGetStoryPoint;
	[SerializeField] UILabel labelStoryPoint;
	[SerializeField][Header("Bar")] UIProgressBar barStoryPoint;

	public void Init()
	{
		StopAllCoroutines();
		labelGetStoryPoint.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_default_rise");
		labelStoryPoint.text = string.Empty;
		barStoryPoint.value = 0f;
	}

	/// <summary>
	/// The bar fills from the points before the battle to the points now.
	/// </summary>
	public void PlayResultStoryPt()
	{
		StartCoroutine(Play());
	}

	public void AfterPlayResultStoryPt()
	{
		StopAllCoroutines();
		SetLabels();
		barStoryPoint.value = Rate(Info().story_point_now);
	}

	private IEnumerator Play()
	{
		BattlePlay.ResultDisplayInfo info = Info();
		SetLabels();
		float from = Rate(info.story_point_now - info.get_story_point);
		float to = Rate(info.story_point_now);
		for (float rate = from; rate < to; rate += 0.03f)
		{
			barStoryPoint.value = rate;
			yield return null;
		}
		barStoryPoint.value = to;
		if (info.get_story_point > 0)
		{
			Sound.SceneSoundManager.instance.SetSE("SE_battle_reward", 1.0f);
		}
	}

	private void SetLabels()
	{
		BattlePlay.ResultDisplayInfo info = Info();
		string key = info.get_story_point <= 0 ? "battleresult_label_get_zero" : "girls_battle_result_label_get_story_point";
		labelGetStoryPoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText(key), info.get_story_point);
		labelStoryPoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("girls_battle_result_label_story_point"), info.story_point_now, info.story_point_to_open);
	}

	/// <summary>
	/// Example: 30 of 120 gives 0.25; with nothing to open the bar is full.
	/// </summary>
	private float Rate(int point)
	{
		int max = Info().story_point_to_open;
		if (max <= 0)
		{
			return 1f;
		}
		return Mathf.Clamp01((float)point / (float)max);
	}

	private BattlePlay.ResultDisplayInfo Info()
	{
		return GirlsBattleResultUnit.girlsBattleResult.result_display_info;
	}
}
