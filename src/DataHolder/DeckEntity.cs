using System.Collections.Generic;

namespace DataHolder
{
	/// <summary>
	/// デッキ１つの情報。deck_card_list holds card collect_ids, with 0 for an empty slot.
	/// </summary>
	public class DeckEntity
	{
		public int deck_num;
		public string deck_name;
		public List<long> deck_card_list;
	}
}
