namespace DataHolder
{
	/// <summary>
	/// 所持しているカード１枚の情報。JsonMapper fills the fields by their JSON names.
	/// </summary>
	public class CardCollectEntity
	{
		public long collect_id;
		public long card_id;
		
		public int level;
		
		/// <summary>
		/// 累積経験値
		/// </summary>
		public int exp;
		
		public int hp;
		public int pow;
		public int tec;
		public int spd;
		
		public int skill_level;
		
		/// <summary>
		/// 限界突破を含めた現在の最大レベル
		/// </summary>
		public int total_current_level;
		
		/// <summary>
		/// 限界突破した回数
		/// </summary>
		public int limit_over_count;
		
		/// <summary>
		/// 限界突破の素材にしたとき上がる最大レベル
		/// </summary>
		public int up_limit_over_count;
		
		public int limit_over_image_type;
		
		/// <summary>
		/// 限界突破の素材にしたときの消費育成ポイント
		/// </summary>
		public int use_appli_point;
		
		/// <summary>
		/// ロックしているとき1
		/// ロックしていないとき0
		/// </summary>
		public int is_protect;
		
		public long sort_number;
	}
}
