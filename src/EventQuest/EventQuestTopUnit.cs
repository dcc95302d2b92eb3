using System.Collections;
using UnityEngine;

namespace EventQuest
{
	/// <summary>
	/// The event quest top scene's unit. It loads the top (quest_top_api) and hands the reply to
	/// the header, the status view, the top view and the area list; proceed, area select and team
	/// select each send their API and show the reply.
	/// </summary>
	public class EventQuestTopUnit : AttachUnitBehaviour
	{
		private const string TOP_API = "quest_top_api";
		private const string AREA_PROGRESS_API = "quest_area_progress_api";
		private const string AREA_SELECT_API = "quest_area_select_api";
		private const string DECK_SELECT_API = "quest_deck_select_api";

		[SerializeField, Header("Views")]
		private EventQuestTopView topView;

		[SerializeField]
		private EventQuestTopAreaListView areaListView;

		[SerializeField]
		private EventQuestHeaderView headerView;

		[SerializeField]
		public EventQuestCommonStatusView commonStatusView;

		/// <summary>AP（クエストスタミナ）表示</summary>
		[SerializeField, Header("Quest Stamina")]
		private UILabel questStaminaLabel;

		/// <summary>Full-screen collider that swallows taps while tapping is disabled.</summary>
		[SerializeField, Header("Tap Block")]
		private GameObject tapBlocker;

		private ApiRequest apiRequest;

		/// <summary>The last top reply; the area list opens with its areas.</summary>
		private EventQuestTopResponseData lastTopResponseData;

		/// <summary>The spot the player stands on, as the last reply gave it.</summary>
		private int currentSpotNumber;

		/// <summary>
		/// Reads quest_id from the scene parameters; without it the quest of the previous visit is
		/// kept.
		/// </summary>
		public override void OnExclusion()
		{
			base.OnExclusion();

			if (Controller.SceneParamSet != null && Controller.SceneParamSet.ContainsKey("quest_id"))
			{
				EventQuestTopSharedData.Instance.questId = long.Parse(Controller.SceneParamSet["quest_id"].ToString());
			}

			topView.Initialize(this);
			// The bonus countdown reaching zero changes the map, so the top is loaded again.
			topView.OnTimeout = (timeout) => { ShowTopView(); };
			areaListView.Initialize(this);
			areaListView.gameObject.SetActive(false);
			commonStatusView.Initialize(this);

			// The back button closes the area list first, and leaves for HOME from the top.
			headerView.OnTapBackButton = () =>
			{
				if (areaListView.gameObject.activeSelf)
				{
					areaListView.gameObject.SetActive(false);
				}
				else
				{
					Controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
				}
			};

			SetTapEnabled(true);

			OffExclusion();
		}

		public override void PreRequest(ApiRequest request)
		{
			apiRequest = request;
			AddTopRequest();
		}

		private void AddTopRequest()
		{
			var requestData = new EventQuestTopRequestData(EventQuestTopSharedData.Instance.questId);
			AddPreRequest(apiRequest, TOP_API, requestData, (response) =>
			{
				var responseData = TryGetJsonToObject<EventQuestTopResponseData>(response.data);
				if (responseData == null || responseData.quest_common == null)
				{
					return;
				}
				lastTopResponseData = responseData;
				currentSpotNumber = responseData.current_spot_number;

				headerView.SetVisible(true);
				headerView.SetData(responseData.quest_common);
				commonStatusView.SetData(responseData.quest_common);
				SetQuestStamina(responseData.quest_common);

				// Initialize hides every action button again, so a reload shows only the one the
				// new reply asks for.
				topView.Initialize(this);
				topView.SetData(responseData);

				areaListView.SetAreaDataList(responseData.area_list_info);
				areaListView.ShowAreaGroupButton(responseData.area_group_button_display_flag);
			});
		}

		/// <summary>
		/// Loads the top again and shows it.
		/// </summary>
		public void ShowTopView()
		{
			AddTopRequest();
			ExecuteAddedRequest(apiRequest);
		}

		/// <summary>
		/// A reply handler must not send the next request itself: the request is only free again
		/// once every handler has run, so the reload waits a frame.
		/// </summary>
		private IEnumerator ShowTopViewNextFrame()
		{
			yield return null;
			ShowTopView();
		}

		/// <summary>
		/// Opens the area list with the areas of the last top reply.
		/// </summary>
		public void ShowAreaListView()
		{
			if (lastTopResponseData != null)
			{
				areaListView.SetAreaDataList(lastTopResponseData.area_list_info);
				areaListView.ShowAreaGroupButton(lastTopResponseData.area_group_button_display_flag);
			}
			areaListView.gameObject.SetActive(true);
			areaListView.ResetListPosition();
		}

		/// <summary>
		/// The quest can be played while it is open; an unset status counts as open.
		/// </summary>
		public bool IsDuringEvent(EventQuestCommonEntity commonData)
		{
			if (commonData == null)
			{
				return false;
			}
			return commonData.quest_open_status == EventQuestCommonEntity.OpenStatusType.OPEN ||
				commonData.quest_open_status == EventQuestCommonEntity.OpenStatusType.NONE;
		}

		/// <summary>
		/// False, after showing the event end popup, when the quest can no longer be played: a
		/// quest closed for all leads HOME, a partly closed one reloads the top. With
		/// checkClosedAllOnly a partly closed quest still counts as playable. A missing status
		/// never counts as ended.
		/// </summary>
		public bool WrapCheckEventPlayable(EventQuestCommonEntity commonData, bool checkClosedAllOnly)
		{
			if (commonData == null || IsDuringEvent(commonData))
			{
				return true;
			}

			if (commonData.quest_open_status == EventQuestCommonEntity.OpenStatusType.CLOSED_ALL)
			{
				EventQuestPopupUtility.ShowEventEndPopup(() =>
				{
					Controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
				});
				return false;
			}

			if (checkClosedAllOnly)
			{
				return true;
			}

			EventQuestPopupUtility.ShowEventEndPopup(() =>
			{
				ShowTopView();
			});
			return false;
		}

		/// <summary>
		/// While disabled, the tap blocker covers the screen, e.g. during the walk on the map.
		/// </summary>
		public void SetTapEnabled(bool isEnabled)
		{
			tapBlocker.SetActive(!isEnabled);
		}

		/// <summary>
		/// Shows the quest stamina (AP) as current / max.
		/// </summary>
		public void SetQuestStamina(EventQuestCommonEntity commonData)
		{
			if (commonData == null || commonData.user_data == null)
			{
				return;
			}
			questStaminaLabel.text = string.Format(ExternalTextController.Instance.GetText("quest_top_template_quest_stamina"),
				commonData.user_data.quest_stamina, commonData.user_data.quest_stamina_max);
		}

		/// <summary>
		/// Proceeds in the current area: the map walks spot by spot to the spot of the reply, and
		/// the spot reached decides what follows (area clear, or AP recovery).
		/// </summary>
		public void ExecuteAreaProgress()
		{
			var requestData = new EventQuestTopRequestData(EventQuestTopSharedData.Instance.questId);
			DoRequest(AREA_PROGRESS_API, requestData, (response) =>
			{
				var responseData = TryGetJsonToObject<EventQuestAreaProgressResponseData>(response.data);
				if (responseData == null)
				{
					return;
				}

				if (!WrapCheckEventPlayable(responseData.quest_common, false))
				{
					return;
				}

				commonStatusView.SetData(responseData.quest_common);
				SetQuestStamina(responseData.quest_common);

				int stepNum = Mathf.Max(0, responseData.current_spot_number - currentSpotNumber);
				currentSpotNumber = responseData.current_spot_number;
				topView.ProceedMap(stepNum, (spotData) =>
				{
					if (spotData != null)
					{
						topView.CheckAreaSpot(spotData, responseData);
					}
				});
			});
		}

		/// <summary>
		/// Makes the area the one being played, then loads the top with its map.
		/// </summary>
		public void ExecuteAreaSelect(int areaId)
		{
			var requestData = new EventQuestAreaSelectRequestData(EventQuestTopSharedData.Instance.questId, areaId);
			DoRequest(AREA_SELECT_API, requestData, (response) =>
			{
				var responseData = TryGetJsonToObject<EventQuestAreaSelectResponseData>(response.data);
				if (responseData == null)
				{
					return;
				}

				if (!WrapCheckEventPlayable(responseData.quest_common, false))
				{
					return;
				}

				commonStatusView.SetData(responseData.quest_common);
				StartCoroutine(ShowTopViewNextFrame());
			});
		}

		/// <summary>
		/// Makes the deck the quest team and shows the status the server returns.
		/// </summary>
		public void ExecuteDeckSelect(int deckId)
		{
			var requestData = new EventQuestDeckSelectRequestData(EventQuestTopSharedData.Instance.questId, deckId);
			DoRequest(DECK_SELECT_API, requestData, (response) =>
			{
				var responseData = TryGetJsonToObject<EventQuestDeckSelectResponseData>(response.data);
				if (responseData == null)
				{
					return;
				}

				if (!WrapCheckEventPlayable(responseData.quest_common, false))
				{
					return;
				}

				commonStatusView.SetData(responseData.quest_common);
			});
		}
	}
}
