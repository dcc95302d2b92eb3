using System.Collections.Generic;

namespace CardCollection {

	/// <summary>
	/// カードコレクションキャラクターフィルターエンティティ
	/// 　キャラクター名、アイコンなどの検索用情報
	/// </summary>
	public class CollectionFilterCharaEntity
	{
		public string chara_name;							// キャラクターの名前
		/// <summary>
		/// With chara_id 0 and a null option_01_list, the filter matches no card at all.
		/// </summary>
		public long chara_id = 0;							// キャラクターのID 0:option01配列を使用する
		public List<int> option_01_list = null;				// option01配列
		public string thumb_image_path;						// サムネイル画像の相対パス
	}
}
