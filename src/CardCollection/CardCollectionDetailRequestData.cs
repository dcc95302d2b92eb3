/*
 * Request body for the collection detail screen, carrying only the id of the card to show.
 */
using UnityEngine;

namespace CardCollection
{
	/// <summary>
	/// カードコレクション詳細画面リクエストデータ
	/// </summary>
	public class CardCollectionDetailRequestData
	{
		public long card_id;			///< 表示するカードのカードID
		public CardCollectionDetailRequestData(long cardId) 
		{
			this.card_id = cardId;
		}
	}
}
