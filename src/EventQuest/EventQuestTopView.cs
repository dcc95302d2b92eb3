/*
 * Drives the event quest top screen for an EventQuestTopUnit. Initialize wires the buttons to the
 * unit and to web-view popups, hides the area action buttons and disables the help, reward and
 * ranking buttons. SetData then fills the screen from a server response, choosing between a
 * running-event layout and an ended layout. During play, ProceedMap moves along the map step by
 * step with taps blocked. CheckAreaSpot then either starts the area clear view or switches to the
 * action point recovery button, and ChangeButton switches back. Initialize must run before
 * SetData, which reads questUnit.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace EventQuest
{
	public class EventQuestTopView : AttachUnitChildBehaviour
	{
		[Header("Container")]
		[SerializeField]
		private GameObject endEventContainer;
		
		[Header("Buttons")]
		[SerializeField]
		private UIButton proceedAreaButton;
		
		[SerializeField]
		private UIButton apRecoveryButton;

		[SerializeField]
		private UIButton voteButton;

		[SerializeField]
		private UIButton selectAreaButton;
		
		[SerializeField]
		private UILabel consumeStaminaLabel;
	
		[SerializeField]
		private UIButton howToPlayButton;

		[SerializeField]
		private UIButton rewardButton;
		
		[SerializeField]
		private UIButton rankingButton;
		
		[Header("Components")]
		[SerializeField]
		private BannerController bannerController;
		
		[SerializeField]
		private QuestMapManager mapManager;
		
		[SerializeField]
		private UISprite bonusAreaLockSprite;
		
		[SerializeField]
		private UITexture jewelTexture;
		
		[SerializeField]
		private UITexture limitedTexture;
		
		[Header("Timer")]
		[SerializeField]
		private CountdownTimer restTimer;
		
		[Header("View")]
		[SerializeField]
		private EventQuestAreaClearView eventQuestAreaClearView;
		
		/// <summary>
		/// Raised with true when the bonus countdown reaches zero.
		/// </summary>
		public Action<bool> OnTimeout;
		
		// Set by Initialize to the unit that owns the view, so it is not serialized.
		[System.NonSerialized]
		public EventQuestTopUnit questUnit;

		/// <summary>
		/// Latest accepted response; the recovery button handler reads it at click time, so it uses
		/// the recovery item list from the most recent SetData.
		/// </summary>
		private EventQuestTopResponseData lastResponseData;
		
		public void Initialize(EventQuestTopUnit questUnit_)
		{
			questUnit = questUnit_;
			lastResponseData = null;
			
			mapManager.Initialize();
			
			// EventDelegate.Set replaces any earlier handler, so calling Initialize again does not
			// stack handlers.
			EventDelegate.Set(proceedAreaButton.onClick, () => { questUnit.ExecuteAreaProgress(); });
			EventDelegate.Set(selectAreaButton.onClick, () => { questUnit.ShowAreaListView(); });
			// Each web-view button formats its address with a value saved in PlayerPrefs and the
			// platform id, then opens it in a popup.
			EventDelegate.Set(voteButton.onClick, () =>
			{
				string webviewUrl = string.Format(
					"https://game.example/webview/quest_vote_list.php?ns={0}&pfid={1}",
					PlayerPrefs.GetString("dlap_uid"),
					PlatformPlugin.GetPlatformID());
				
				PopupUtility.ShowWebViewPopup(webviewUrl, true);
			});
			EventDelegate.Set(howToPlayButton.onClick, () =>
			{
				string webviewUrl = string.Format(
					"https://game.example/webview/quest_user_setting_help.php?ns={0}&pfid={1}",
					PlayerPrefs.GetString("dlap_uid"),
					PlatformPlugin.GetPlatformID());
				
				PopupUtility.ShowWebViewPopup(webviewUrl, true);
			});
			EventDelegate.Set(rewardButton.onClick, () =>
			{
				string webviewUrl = string.Format(
					"https://game.example/webview/quest_reward_list.php?ns={0}&pfid={1}",
					PlayerPrefs.GetString("dlap_uid"),
					PlatformPlugin.GetPlatformID());
				
				PopupUtility.ShowWebViewPopup(webviewUrl, true);
			});
			EventDelegate.Set(rankingButton.onClick, () =>
			{
				string webviewUrl = string.Format(
					"https://game.example/webview/quest_ranking.php?ns={0}&pfid={1}",
					PlayerPrefs.GetString("dlap_uid"),
					PlatformPlugin.GetPlatformID());
				
				PopupUtility.ShowWebViewPopup(webviewUrl, true);
			});
			
			// The timeout is forwarded only when someone has subscribed to OnTimeout.
			restTimer.TimeoutCallback = () =>
			{
				if (OnTimeout != null) { OnTimeout(true); }
			};
			
			// Action buttons stay hidden and the help, reward and ranking buttons stay disabled
			// until SetData decides the layout.
			proceedAreaButton.gameObject.SetActive(false);
			selectAreaButton.gameObject.SetActive(false);
			apRecoveryButton.gameObject.SetActive(false);
			howToPlayButton.isEnabled = false;
			rewardButton.isEnabled = false;
			rankingButton.isEnabled = false;
		}
		
		public void SetData(EventQuestTopResponseData response)
		{
			// A null response, or one without quest_common, is ignored entirely, leaving the
			// previous layout and lastResponseData in place.
			if (response == null) { return; }
			if (response.quest_common == null) { return; }
			lastResponseData = response;
			
			var textController = ExternalTextController.Instance;
			
			EventDelegate.Set(apRecoveryButton.onClick, () =>
			{
				ShowAPRecoveryPopup(lastResponseData.quest_common.recovery_item_list);
			});
			
			ImageLoader.Instance.LoadGeneralImage(jewelTexture, response.extension_image_file_name);
			
			// Running event: the map, bonus timer, banners and an action button are shown.
			if (questUnit.IsDuringEvent(response.quest_common))
			{
				mapManager.gameObject.SetActive(true);
				endEventContainer.SetActive(false);
				
				if (response.area_info != null)
				{
					// The map is rebuilt only when area_info is present; the bonus flag is passed
					// along with the spot list.
					mapManager.CreateNewMap(response.area_info.area_spot_list, response.current_spot_number, response.quest_common.user_data.display_card_id, response.quest_bonus_info != null && response.quest_bonus_info.bonus_flag);
				}
				
				// With an active bonus, the lock sprite hides and the countdown starts from
				// limit_bonus_time seconds; otherwise the lock shows and the timer is hidden.
				if (response.quest_bonus_info != null && response.quest_bonus_info.bonus_flag)
				{
					bonusAreaLockSprite.gameObject.SetActive(false);
					restTimer.gameObject.SetActive(true);
					restTimer.SetRestSecond(response.quest_bonus_info.limit_bonus_time);
				}
				else
				{
					bonusAreaLockSprite.gameObject.SetActive(true);
					restTimer.gameObject.SetActive(false);
				}
				
				var bannerList = response.banner_info;
				
				// Banners are loaded and started only when the list has entries; SetInitData must
				// come before Init so that Init can show the first banner.
				if (null == bannerList || 0 >= bannerList.Count)
				{
					bannerController.gameObject.SetActive(false);
				}
				else
				{
					bannerController.gameObject.SetActive(true);
					bannerController.SetInitData(bannerList);
					bannerController.Init();
					bannerController.isStartFlag = true;
				}
				
				// One action button is turned on, chosen in priority order: area selection when
				// the area is cleared or the list display flag is set, else action point recovery
				// when flagged, else proceed with the stamina cost in its label.
				if (	(response.area_info != null && (response.area_info.area_clear_flag || response.area_list_display_flag))
				     )
				{
					selectAreaButton.gameObject.SetActive(true);
				}
				else
				if (response.quest_common.ap_recovery_display_flag)
				{
					apRecoveryButton.gameObject.SetActive(true);
				}
				else
				{
					proceedAreaButton.gameObject.SetActive(true);
					consumeStaminaLabel.text =
						string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("quest_top_template_area_progress"),
						              response.quest_common.current_area_info.consume_stamina.ToString());
				}
				
				if (response.show_limited_image_flag && !string.IsNullOrEmpty(response.show_limited_image_file_name))
				{
					ImageLoader.Instance.LoadGeneralImage(limitedTexture, response.show_limited_image_file_name);
				}
				
				voteButton.gameObject.SetActive(true);
				howToPlayButton.isEnabled = true;
				rankingButton.isEnabled = true;
				rewardButton.isEnabled = true;
			}
			else
			{
				// Ended event: the end container replaces the banners and action buttons, while
				// help, ranking and reward stay usable.
				bannerController.gameObject.SetActive(false);
				endEventContainer.SetActive(true);
				voteButton.gameObject.SetActive(false);
				proceedAreaButton.gameObject.SetActive(false);
				apRecoveryButton.gameObject.SetActive(false);
				selectAreaButton.gameObject.SetActive(false);
				howToPlayButton.isEnabled = true;
				rankingButton.isEnabled = true;
				rewardButton.isEnabled = true;
			}
		}
		
		public float GetRestSeconds()
		{
			// Seconds left on the bonus countdown, as reported by the timer.
			return restTimer.RestSecond;
		}
		
		public void ProceedMap(int stepNum, Action<QuestMapSpotEntity> onEndProceed)
		{
			// Taps stay disabled for the whole multi-step move; ProceedMap_rec enables them again
			// when it ends.
			questUnit.SetTapEnabled(false);
			ProceedMap_rec(stepNum, onEndProceed, null);
		}
		
		private void ProceedMap_rec(int stepNum, Action<QuestMapSpotEntity> onEndProceed, QuestMapSpotEntity tmpSpotData)
		{
			// Example: with stepNum 3, three MoveToNextSpot calls chain through their callbacks
			// and onEndProceed receives the third spot reached; with stepNum 0 it receives null at
			// once.
			if (stepNum == 0)
			{
				questUnit.SetTapEnabled(true);
				if (onEndProceed != null) { onEndProceed(tmpSpotData); }
			}
			else
			{
				mapManager.MoveToNextSpot((arrivedSpotData) =>
				{
					// A null arrival ends the walk early and reports the last spot reached, or
					// null if none was.
					if (arrivedSpotData == null)
					{
						questUnit.SetTapEnabled(true);
						if (onEndProceed != null) { onEndProceed(tmpSpotData); }
						return;
					}

					ProceedMap_rec(stepNum - 1, onEndProceed, arrivedSpotData);
				});
			}
		}
		
		public void CheckAreaSpot(QuestMapSpotEntity spotData, EventQuestAreaProgressResponseData eventQuestAreaProgressResponseData)
		{
			// エリア終了判定
			if (spotData.spot_type == QuestMapSpotEntity.SpotType.GOAL)
			{
				// Reaching the goal hands the progress response to the area clear view.
				eventQuestAreaClearView.StartAreaClearEvent(eventQuestAreaProgressResponseData);
			}
			else
			{
			    // Stopping anywhere else swaps the proceed button for the recovery button and
			    // opens the recovery popup at once.
			    proceedAreaButton.gameObject.SetActive(false);
				apRecoveryButton.gameObject.SetActive(true);
				ShowAPRecoveryPopup(eventQuestAreaProgressResponseData.quest_common.recovery_item_list);
			}
		}
		
		private void ShowAPRecoveryPopup(List<ActionPointRecovery.RecoveryItemList> item_list)
		{
			// A new popup is created on each call and destroyed in its close callback.
			var apRecoveryPopup = ActionPointRecovery.ActionPointRecoveryPopupController.Create();
			apRecoveryPopup.DisplayPopup(
				this,
				item_list,
				26,
				EventQuestTopSharedData.Instance.questId,
				() =>
				{
					GameObject.Destroy(apRecoveryPopup.gameObject);
				});
		}

		public void ChangeButton(int consume_stamina)
		{
			
			// Reverses the swap made in CheckAreaSpot and refreshes the stamina cost shown on the
			// proceed button.
			apRecoveryButton.gameObject.SetActive(false);
			proceedAreaButton.gameObject.SetActive(true);
			consumeStaminaLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText ("quest_top_template_area_progress"),
			                                         consume_stamina.ToString());
		}
	}
}
