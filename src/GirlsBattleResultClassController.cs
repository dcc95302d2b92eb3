using System.Collections;
using UnityEngine;

/// <summary>
/// Class rank panel of the girls battle result: the class, the condition and the wins to the next
/// class, and the class-up popup with its reward. Each Play sets isResultClassFinished when done;
/// the unit clears it again.
/// </summary>
public class GirlsBattleResultClassController : MonoBehaviour
{
	[SerializeField][Header("Label")] UILabel labelClass;
	[SerializeField] UILabel labelNextCondition;
	[SerializeField] UILabel labelNextWinCount;
	[SerializeField][Header("Object")] GameObject classMaxObject;
	[SerializeField][Header("ClassUp")] GameObject classUpPopup;
	[SerializeField] UILabel labelClassUp;

	/// <summary>
	/// The current Play step is over.
	/// </summary>
	public bool isResultClassFinished;

	/// <summary>
	/// A class-up reward popup or its card detail is open; the unit clears it when they close.
	/// </summary>
	public bool isPopup;

	public void Init()
	{
		StopAllCoroutines();
		isResultClassFinished = false;
		isPopup = false;
		classUpPopup.SetActive(false);
	}

	/// <summary>
	/// The class before the battle (before the class-up when there is one).
	/// </summary>
	public void PlayResultClass_Param()
	{
		StartCoroutine(ShowParam(BeforeClass()));
	}

	public void AfterPlayResultClass_Param()
	{
		StopAllCoroutines();
		SetParam(BeforeClass());
	}

	/// <summary>
	/// Shows the class-up popup, then the class-up reward; finished once the reward popups have
	/// closed.
	/// </summary>
	public void PlayResultClass_ClassUp()
	{
		StartCoroutine(ClassUp());
	}

	/// <summary>
	/// The class after the class-up.
	/// </summary>
	public void PlayResultClass_NewParam()
	{
		StartCoroutine(ShowParam(GirlsBattleResultUnit.girlsBattleResult.classUpInfo.after_class));
	}

	public void AfterPlayResultClass_NewParam()
	{
		StopAllCoroutines();
		classUpPopup.SetActive(false);
		SetParam(GirlsBattleResultUnit.girlsBattleResult.classUpInfo.after_class);
	}

	private string BeforeClass()
	{
		GirlsBattleResultUnit unit = GirlsBattleResultUnit.girlsBattleResult;
		if (unit.performEffectsFlagData.up_class_flag && !string.IsNullOrEmpty(unit.classUpInfo.before_class))
		{
			return unit.classUpInfo.before_class;
		}
		return unit.result_display_info.battle_class;
	}

	private IEnumerator ShowParam(string className)
	{
		SetParam(className);
		yield return new WaitForSeconds(0.5f);
		isResultClassFinished = true;
	}

	private void SetParam(string className)
	{
		BattlePlay.ResultDisplayInfo info = GirlsBattleResultUnit.girlsBattleResult.result_display_info;
		labelClass.text = className;
		classMaxObject.SetActive(info.class_max_flag);
		labelNextCondition.text = info.next_class_condition;
		labelNextWinCount.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("girls_battle_result_label_next_win_count"), info.next_class_win_count);
	}

	private IEnumerator ClassUp()
	{
		BattlePlay.BattleClassUpInfo classUpInfo = GirlsBattleResultUnit.girlsBattleResult.classUpInfo;
		classUpPopup.SetActive(true);
		labelClassUp.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_class_up"), classUpInfo.before_class, classUpInfo.after_class);
		Sound.SceneSoundManager.instance.SetSE("SE_battle_rankup_popup", 1.0f);
		yield return new WaitForSeconds(1.0f);

		isPopup = true;
		GirlsBattleResultUnit.girlsBattleResult.CheckClassUpNewCard();
		while (isPopup)
		{
			yield return null;
		}
		classUpPopup.SetActive(false);
		isResultClassFinished = true;
	}
}
