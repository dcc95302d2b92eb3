using System.Collections.Generic;
using UnityEngine;

namespace EventQuest
{
	/// <summary>
	/// The deck list of the team popup: one cell per deck, a tap on a cell selects that deck. The
	/// deck it starts on is the one selected.
	/// </summary>
	public class EventQuestSelfDeckController : MonoBehaviour
	{
		[SerializeField]
		private UILabel deckNameLabel;

		/// <summary>選択中デッキのリーダースキル名</summary>
		[SerializeField]
		private UILabel leaderSkillLabel;

		/// <summary>デッキ一覧のGrid</summary>
		[SerializeField]
		private UIGrid deckGrid;

		/// <summary>デッキ1つ分のCellPrefab（Label_DeckName, Label_TotalHp, Texture_Leader, Sprite_Selected を持つボタン）</summary>
		[SerializeField]
		private GameObject deckCellPrefab;

		private int selectDeckId;
		private List<EventQuestUserCardDeckList> deckList;
		private readonly Dictionary<int, GameObject> cellList = new Dictionary<int, GameObject>();

		public void OnStart(List<EventQuestUserCardDeckList> deckList, int firstDeckId)
		{
			this.deckList = deckList;

			// 前回のCellを削除する. Detached first so the grid lays out only the new cells.
			foreach (var cell in cellList.Values)
			{
				cell.transform.parent = null;
				Destroy(cell);
			}
			cellList.Clear();

			if (deckList != null)
			{
				foreach (var deck in deckList)
				{
					var cell = NGUITools.AddChild(deckGrid.gameObject, deckCellPrefab);
					cell.name = "Deck_" + deck.deck_id;
					cell.transform.Find("Label_DeckName").GetComponent<UILabel>().text = deck.deck_name;
					cell.transform.Find("Label_TotalHp").GetComponent<UILabel>().text =
						string.Format(ExternalTextController.Instance.GetText("quest_team_template_total_hp"), deck.total_hp);
					if (deck.leader_data != null && deck.leader_data.card_id != 0)
					{
						ImageLoader.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cell.transform.Find("Texture_Leader").GetComponent<UITexture>(), deck.leader_data.card_id);
					}

					int deckId = deck.deck_id;
					EventDelegate.Set(cell.GetComponent<UIButton>().onClick, () => SelectDeck(deckId));
					cellList[deckId] = cell;
				}
			}
			deckGrid.Reposition();

			SelectDeck(firstDeckId);
		}

		private void SelectDeck(int deckId)
		{
			selectDeckId = deckId;
			EventQuestUserCardDeckList deck = deckList == null ? null : deckList.Find(d => d.deck_id == deckId);
			deckNameLabel.text = deck != null ? deck.deck_name : string.Empty;
			leaderSkillLabel.text = deck != null && deck.leader_data != null ? deck.leader_data.skill_name : string.Empty;

			foreach (var pair in cellList)
			{
				pair.Value.transform.Find("Sprite_Selected").gameObject.SetActive(pair.Key == deckId);
			}
		}

		public int GetSelectDeckId()
		{
			return selectDeckId;
		}
	}
}
