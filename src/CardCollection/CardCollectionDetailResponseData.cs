/*
 * Detail screen response whose three fields stay as untyped LitJson JsonData, null until filled
 * from the response.
 */
using LitJson;

namespace CardCollection
{

	/// <summary>
	/// カードコレクション詳細表示画面のレスポンスデータ
	/// </summary>
	public class CardCollectionDetailResponseData
	{
		public JsonData card_list = null;							///< カードリスト配列
		public JsonData accessory_list = null;						///< アクセサリーリスト配列
		public JsonData exp_require_table = null;					///< 必要経験値テーブル
	}
}
