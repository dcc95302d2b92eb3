namespace DataHolder
{
	/// <summary>
	/// Per-card display options of a battle reply (card_detail_list.battle_options), keyed by the
	/// card's collect id.
	/// </summary>
	public class BattleOptions
	{
		/// <summary>初めて手に入れたカードか（「新登場」表示）</summary>
		public bool is_new_mark;
	}
}
