/*
 * Top screen response. Its card list goes to TopView, and its filter categories, main character
 * filter and rarity list build the filter popup.
 */
using System.Collections.Generic;

namespace CardCollection
{
	/// <summary>
	/// カードコレクショントップ画面表示レスポンスデータ
	/// </summary>
	public class CardCollectionTopResponseData
	{
		public List<CollectionCardEntity> collection_list;			///< カード一覧
		public List<CollectionFilterCategoryEntity> filter_info;	///< フィルターカテゴリリスト
		public CollectionFilterCategoryEntity main_chara_filter_info;	///< マイキャラフィルターメニュー
		public List<CollectionRarityEntity> rarity_list;	///< レアリティフィルターリスト
	}
}
