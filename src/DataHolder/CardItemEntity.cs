namespace DataHolder
{
	/// <summary>
	/// カードの基本情報(マスタ)。
	/// </summary>
	public class CardItemEntity
	{
		public long card_id;
		public int chara_id;
		
		public string name;
		public string description;
		
		public int rare;
		public int cost;
		
		/// <summary>
		/// 属性
		/// </summary>
		public int type;
		
		public int max_level;
		public int max_skill_level;
		public int max_limit_over_level;
		public int max_accessory;
		public int max_craft;
		
		/// <summary>
		/// 0 のとき進化先なし
		/// </summary>
		public long evolution_id;
		
		public long skill_id;
		public long l_skill_id;
		
		/// <summary>
		/// "0": 通常, "1": 経験値アイテム(モブ), "2": 進化アイテム(モブ), "4", "5": 限界突破アイテム
		/// </summary>
		public string option_01;
		
		public string option_02;
	}
}
