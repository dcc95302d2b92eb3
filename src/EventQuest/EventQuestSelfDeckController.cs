using System.Collections.Generic;
using UnityEngine;

namespace EventQuest
{
	/// <summary>
	/// The deck list of the team popup; the deck it starts on is the one selected.
	/// </summary>
	public class EventQuestSelfDeckController : MonoBehaviour
	{
		[SerializeField]
		private UILabel deckNameLabel;

		private int selectDeckId;

		public void OnStart(List<EventQuestUserCardDeckList> deckList, int firstDeckId)
		{
			selectDeckId = firstDeckId;
			EventQuestUserCardDeckList deck = deckList == null ? null : deckList.Find(d => d.deck_id == firstDeckId);
			deckNameLabel.text = deck != null ? deck.deck_name : string.Empty;
		}

		public int GetSelectDeckId()
		{
			return selectDeckId;
		}
	}
}
