namespace CardCollection
{
	/// <summary>
	/// カードコレクションレアリティフィルターエンティティ
	/// </summary>
	public class CollectionRarityEntity
	{
		/// <summary>
		/// Also picks the check's sprite, object_char_rare followed by this value.
		/// </summary>
		public int rare;					// フィルタリングする値
		public string rare_name;			// 表示する名前
	}
}
