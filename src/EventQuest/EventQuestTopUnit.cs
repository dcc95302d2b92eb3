using UnityEngine;

namespace EventQuest
{
	/// <summary>
	/// The event quest top scene's unit.
	/// </summary>
	public class EventQuestTopUnit : AttachUnitBehaviour
	{
		private const string DECK_SELECT_API = "quest_deck_select_api";

		private class DeckSelectRequestData
		{
			public int deck_id;
		}

		private class DeckSelectResponseData
		{
			public EventQuestCommonEntity quest_common;
		}

		[SerializeField]
		public EventQuestCommonStatusView commonStatusView;

		/// <summary>The player's quest stamina (AP) and its maximum, as the last reply gave them.</summary>
		public int QuestStamina { get; private set; }
		public int QuestStaminaMax { get; private set; }

		public void SetQuestStamina(EventQuestCommonEntity commonData)
		{
			QuestStamina = commonData.user_data.quest_stamina;
			QuestStaminaMax = commonData.user_data.quest_stamina_max;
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
		/// Makes the deck the quest team and shows the status the server returns.
		/// </summary>
		public void ExecuteDeckSelect(int deckId)
		{
			DoRequest(DECK_SELECT_API, new DeckSelectRequestData { deck_id = deckId }, (response) =>
			{
				var responseData = TryGetJsonToObject<DeckSelectResponseData>(response.data);
				if (responseData != null)
				{
					commonStatusView.SetData(responseData.quest_common);
				}
			});
		}
	}
}
