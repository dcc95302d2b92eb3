using System.Collections;
using UnityEngine;

/// <summary>
/// Experience, points, level-up and drop panel of the girls battle result. The Play methods set
/// isResultOtherFinished when done; the unit clears it again. The drop icons it builds are kept in
/// the unit's RewardItemList, index for index with the unit's get_reward_list.
/// </summary>
public class GirlsBattleResultOtherController : MonoBehaviour
{
	/// <summary>
	/// Depth the reward panel takes on the final screen, so its icons come in front.
	/// </summary>
	public int DEPTH_ACTIVE_SCROLL = 20;

	[SerializeField][Header("Exp")] UILabel labelExp;
	[SerializeField] UIProgressBar barExp;

	[SerializeField][Header("Point")] UILabel labelAppliPoint;
	[SerializeField] UILabel labelOfferPoint;
	[SerializeField] UILabel labelMissionPoint;

	[SerializeField][Header("LevelUp")] GameObject panelLevelup;
	[SerializeField] GameObject levelUpPopup;
	[SerializeField] UILabel labelLevel;
	[SerializeField] UILabel labelLevelRise;
	[SerializeField] UIButton buttonLevelUpClose;

	[SerializeField][Header("Reward")] public UIPanel panel_reward;
	[SerializeField] UIGrid gridReward;
	[SerializeField] GameObject rewardItemPrefab;

	/// <summary>
	/// The current Play step is over.
	/// </summary>
	public bool isResultOtherFinished;

	private GirlsBattleResultUnit Unit
	{
		get { return GirlsBattleResultUnit.girlsBattleResult; }
	}

	public void Init()
	{
		StopAllCoroutines();
		isResultOtherFinished = false;
		string defaultText = SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_default_rise");
		labelExp.text = defaultText;
		labelAppliPoint.text = defaultText;
		labelOfferPoint.text = defaultText;
		labelMissionPoint.text = defaultText;
		panelLevelup.SetActive(false);
		levelUpPopup.SetActive(false);
		barExp.value = BeforeRate();
	}

	#region Exp
	/// <summary>
	/// Same bar as the standard result: on a level-up it fills to the end once per level gained
	/// and then to the new ratio; otherwise it moves within the rank.
	/// </summary>
	public void PlayResultOther_Exp()
	{
		StartCoroutine(PlayExp());
	}

	public void AfterPlayResultOther_Exp()
	{
		StopAllCoroutines();
		SetExpLabel();
		barExp.value = AfterRate();
	}

	private IEnumerator PlayExp()
	{
		SetExpLabel();
		Unit.CheckPlaySe("SE_battle_reward", false);
		if (Unit.performEffectsFlagData.up_level_flag)
		{
			yield return StartCoroutine(Progress(BeforeRate(), 1f));
			for (int i = 0; i < Unit.levelUpInfo.level_rise_number - 1; i++)
			{
				yield return StartCoroutine(Progress(0f, 1f));
			}
			yield return StartCoroutine(Progress(0f, AfterRate()));
		}
		else
		{
			yield return StartCoroutine(Progress(BeforeRate(), AfterRate()));
		}
		yield return new WaitForSeconds(0.1f);
		isResultOtherFinished = true;
	}

	private void SetExpLabel()
	{
		int exp = Unit.result_display_info.get_experience;
		labelExp.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText(exp <= 0 ? "battleresult_label_get_zero" : "battleresult_label_get_experience"), exp);
	}

	/// <summary>
	/// A rank of 0 experience shows a full bar.
	/// </summary>
	private float BeforeRate()
	{
		if (Unit.total_before_exp == 0)
		{
			return 1f;
		}
		return (float)Unit.levelUpInfo.before_change_experience / (float)Unit.total_before_exp;
	}

	private float AfterRate()
	{
		int total = Unit.performEffectsFlagData.up_level_flag ? Unit.totalRankExp : Unit.total_before_exp;
		if (total == 0)
		{
			return 1f;
		}
		return (float)Unit.currentExp / (float)total;
	}

	private IEnumerator Progress(float before, float after)
	{
		for (float rate = before; rate < after; rate += 0.03f)
		{
			barExp.value = rate;
			yield return null;
		}
		barExp.value = after;
	}
	#endregion

	#region LevelUp
	public void DisplayLevelUpAnimation()
	{
		panelLevelup.SetActive(true);
		Sound.SceneSoundManager.instance.SetSE("SE_battle_levelup_popup", 1.0f);
	}

	/// <summary>
	/// Shows the new level; closing the popup hands over to the level-up rewards, which advance
	/// the unit's queue once they are all shown.
	/// </summary>
	public void DisplayLevelUpPopup()
	{
		BattlePlay.LevelUpInfo info = Unit.levelUpInfo;
		levelUpPopup.SetActive(true);
		Unit.Particle.SetActive(true);
		if (info.level_rise_number != 0)
		{
			labelLevel.text = (info.level_number - info.level_rise_number).ToString();
			labelLevelRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_level_up_rise_param"), info.level_number);
		}
		else
		{
			labelLevel.text = info.level_number.ToString();
			labelLevelRise.text = string.Empty;
		}
		EventDelegate.Set(buttonLevelUpClose.onClick, OnTapLevelUpClose);
	}

	private void OnTapLevelUpClose()
	{
		buttonLevelUpClose.onClick.Clear();
		levelUpPopup.SetActive(false);
		panelLevelup.SetActive(false);
		Unit.Particle.SetActive(false);
		Unit.CheckLevelUpReward();
	}
	#endregion

	#region Point
	public void PlayResultOther_Pt()
	{
		StartCoroutine(PlayPoint());
	}

	public void AfterPlayResultOther_Pt()
	{
		StopAllCoroutines();
		SetPointLabels();
	}

	private IEnumerator PlayPoint()
	{
		BattlePlay.ResultDisplayInfo info = Unit.result_display_info;
		yield return new WaitForSeconds(0.3f);
		SetPoint(labelAppliPoint, info.get_appli_point, "battleresult_label_get_applipoint");
		Unit.CheckPlaySe("SE_battle_reward", false);
		yield return new WaitForSeconds(0.3f);
		SetPoint(labelOfferPoint, info.get_gacha_point, "battleresult_label_get_offerpoint");
		Unit.CheckPlaySe("SE_battle_reward", false);
		yield return new WaitForSeconds(0.3f);
		SetPoint(labelMissionPoint, info.get_mission_point, "battleresult_label_get_mission_point");
		Unit.CheckPlaySe("SE_battle_reward", false);
		yield return new WaitForSeconds(0.1f);
		isResultOtherFinished = true;
	}

	private void SetPointLabels()
	{
		BattlePlay.ResultDisplayInfo info = Unit.result_display_info;
		SetPoint(labelAppliPoint, info.get_appli_point, "battleresult_label_get_applipoint");
		SetPoint(labelOfferPoint, info.get_gacha_point, "battleresult_label_get_offerpoint");
		SetPoint(labelMissionPoint, info.get_mission_point, "battleresult_label_get_mission_point");
	}

	/// <summary>
	/// Zero or less shows the "get_zero" text instead of the amount.
	/// </summary>
	private void SetPoint(UILabel label, int point, string key)
	{
		label.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText(point <= 0 ? "battleresult_label_get_zero" : key), point);
	}
	#endregion

	#region Reward
	/// <summary>
	/// One hidden icon per drop, in rows of five as the grid lays them out; each icon goes into
	/// the unit's RewardItemList.
	/// </summary>
	public void SetReward()
	{
		Unit.RewardItemList.Clear();
		Unit.RewardPlayFlag = false;
		foreach (BattlePlay.GetRewordList reward in Unit.get_reward_list)
		{
			GameObject item = SingletonBehaviour<InstatiateController>.Instance.Instantiate(rewardItemPrefab);
			gridReward.AddChild(item.transform);
			item.transform.localScale = Vector3.one;
			GameObject icon = item.transform.FindChild("Item_Img_under").gameObject;
			UITexture texture = icon.GetComponent<UITexture>();
			switch (reward.item_type)
			{
				case BattleConfig.CommonConst.REWARD_TYPE_ITEM:
					SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(texture, reward.thumbnail_image_file_name, null, ImageLoader.SaveDirectoryType.PERSISTENT);
					break;
				case BattleConfig.CommonConst.REWARD_TYPE_CARD:
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, texture, reward.card_id);
					break;
				case BattleConfig.CommonConst.REWARD_TYPE_ACCESSORY:
					SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(ImageLoader.AccessoryImageType.THUMB_SQUARE, texture, reward.accessory_id);
					break;
				case BattleConfig.CommonConst.REWARD_TYPE_CRAFT:
					SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(texture, reward.thumbnail_image_file_name, null, ImageLoader.SaveDirectoryType.PERSISTENT);
					break;
			}
			icon.SetActive(false);
			Unit.RewardItemList.Add(icon);
		}
		gridReward.maxPerLine = 5;
		gridReward.Reposition();
	}

	/// <summary>
	/// Reveals the head icon with its new mark, then lets the unit check it for the new-card
	/// popup. With no icon left, RewardPlayFlag is set and the unit's reward step ends.
	/// </summary>
	public void CheckRewardAnimation()
	{
		if (Unit.RewardItemList.Count > 0)
		{
			// Run on the unit, so its skip and its StopAllCoroutines also stop the reveal.
			Unit.StartCoroutine(DisplayRewardAnimation());
		}
		else
		{
			Unit.RewardPlayFlag = true;
			Unit.AfterDisplayReward();
		}
	}

	private IEnumerator DisplayRewardAnimation()
	{
		yield return new WaitForSeconds(0.3f);
		GameObject icon = Unit.RewardItemList[0];
		GameObject newIcon = icon.transform.FindChild("New_Icon").gameObject;
		newIcon.SetActive(false);
		if (Unit.get_reward_list[0].collect_id != 0)
		{
			newIcon.SetActive(Battle.BattleManagerUnit.battleManager.battleOptions[Unit.get_reward_list[0].collect_id.ToString()].is_new_mark);
		}
		icon.SetActive(true);
		Unit.CheckPlaySe("SE_battle_reward_drop", Unit.isRewardDropPlaySe);
		yield return new WaitForSeconds(0.5f);
		Unit.AfterCheckNewCard();
	}
	#endregion
}
