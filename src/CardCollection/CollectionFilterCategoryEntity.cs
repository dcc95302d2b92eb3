/*
 * A named group of character filters; the popup skips any category whose chara_list is null or
 * empty.
 */
using System.Collections.Generic;

namespace CardCollection
{
	/// <summary>
	/// カードコレクションフィルターカテゴリエンティティ
	/// 		フィルターのカテゴリ(分類名)とキャラクターリスト
	/// </summary>
	public class CollectionFilterCategoryEntity
	{
		public string category_name;
		public List<CollectionFilterCharaEntity> chara_list = null;
	}
}
