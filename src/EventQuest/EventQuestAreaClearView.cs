using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sound;

namespace EventQuest
{
	/// <summary>
	/// Area clear event of the quest top: the clear banner, then one popup after another (area
	/// clear rewards, the lottery box popup with its drinks and queen ticket, the complete rewards,
	/// the bonus area), then the top is loaded again.
	/// </summary>
	public class EventQuestAreaClearView : AttachUnitChildBehaviour
	{
		/// <summary>Time the clear banner stays before the first popup.</summary>
		private const float CLEAR_EFFECT_TIME = 1.5f;

		/// <summary>「エリアクリア」演出</summary>
		[SerializeField]
		private GameObject clearEffectObject;

		/// <summary>抽選報酬ポップアップ</summary>
		[SerializeField]
		private EventQuestAreaClearRewardPopup rewardPopup;

		private EventQuestAreaProgressResponseData progressData;

		/// <summary>Popups still to show, in order; each one ends with NextPopupCheck.</summary>
		private readonly Queue<Action> popupQueue = new Queue<Action>();

		public void StartAreaClearEvent(EventQuestAreaProgressResponseData progressData)
		{
			this.progressData = progressData;
			gameObject.SetActive(true);
			rewardPopup.gameObject.SetActive(false);
			StartCoroutine(AreaClearCoroutine());
		}

		private IEnumerator AreaClearCoroutine()
		{
			clearEffectObject.SetActive(true);
			SceneSoundManager.instance.SetSE("SE_quest_area_clear");

			yield return new WaitForSeconds(CLEAR_EFFECT_TIME);

			clearEffectObject.SetActive(false);
			BuildPopupQueue();
			NextPopupCheck();
		}

		private void BuildPopupQueue()
		{
			popupQueue.Clear();

			resultRewardInfo reward = progressData.result_reward_info;
			if (reward != null)
			{
				if (reward.area_clear_reward != null)
				{
					foreach (var clearReward in reward.area_clear_reward)
					{
						var item = clearReward;
						popupQueue.Enqueue(() => ShowRewardMessagePopup(item.reward_name, item.reward_message));
					}
				}

				if ((reward.lot_reward != null && reward.lot_reward.Count > 0) ||
					(reward.drink_reward != null && reward.drink_reward.Count > 0) ||
					reward.queen_ticket_reward != null)
				{
					popupQueue.Enqueue(() => ShowLotRewardPopup(reward));
				}

				if (reward.complete_reward != null)
				{
					foreach (var completeReward in reward.complete_reward)
					{
						var item = completeReward;
						popupQueue.Enqueue(() => ShowRewardMessagePopup(item.reward_name, item.reward_message));
					}
				}
			}

			if (progressData.bonus_area_info != null && progressData.bonus_area_info.open_flag)
			{
				popupQueue.Enqueue(() => ShowBonusAreaPopup(progressData.bonus_area_info));
			}
		}

		/// <summary>
		/// Shows the next popup; with none left, closes the view and loads the top again.
		/// </summary>
		public void NextPopupCheck()
		{
			if (popupQueue.Count > 0)
			{
				popupQueue.Dequeue()();
				return;
			}

			gameObject.SetActive(false);
			var questUnit = ParentUnit as EventQuestTopUnit;
			if (questUnit != null)
			{
				questUnit.ShowTopView();
			}
		}

		private void ShowRewardMessagePopup(string title, string message)
		{
			PopupUtility.ShowOKOnlyMessagePopup(title, message, (button) => NextPopupCheck());
		}

		private void ShowLotRewardPopup(resultRewardInfo reward)
		{
			if (reward.drink_reward != null)
			{
				rewardPopup.setDrinkData(reward.drink_reward);
			}
			if (reward.queen_ticket_reward != null)
			{
				rewardPopup.setQueenTicketData(reward.queen_ticket_reward);
			}

			// The BGM is lowered while the boxes open; the popup sets it back when the last box
			// is done. The OK button appears at that point.
			SceneSoundManager.instance.SetBGMVolume(0.3f);
			List<LotReward> lotReward = reward.lot_reward != null && reward.lot_reward.Count > 0 ? reward.lot_reward : null;
			rewardPopup.OnStart(this, progressData.limited_lot_flag, progressData.complete_flag, lotReward, () =>
			{
				rewardPopup.okButton.gameObject.SetActive(true);
			});
		}

		private void ShowBonusAreaPopup(BonusAreaInfo bonusAreaInfo)
		{
			var externalText = ExternalTextController.Instance;
			string message = string.Format(externalText.GetText("quest_area_clear_template_bonus_area_open"), bonusAreaInfo.total_time);
			if (bonusAreaInfo.limited_flag)
			{
				message += "\n" + string.Format(externalText.GetText("quest_area_clear_template_bonus_area_limited"),
					bonusAreaInfo.limited_member_count, bonusAreaInfo.limited_add_time);
			}
			ShowRewardMessagePopup(externalText.GetText("quest_area_clear_label_bonus_area_title"), message);
		}
	}
}
