/*
 * Request for opening the deck edit screen; it keeps a reference to the caller's deck list rather
 * than a copy, so changes made to that list before sending show up in the request.
 */
using System.Collections.Generic;

namespace EventArena
{
    /// <summary>
    /// イベント闘技場のデッキ編集画面表示 送信データ.
    /// </summary>
    public class EventArenaShowEditDeckRequestData
    {
        public long arena_id;       // 対象のアリーナID
        public List<long> deck_card_id_list; 

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="arenaId">アリーナID.</param>
        /// <param name="deck_card_id_list">デッキのカードIDリスト.</param>
        public EventArenaShowEditDeckRequestData(long arenaId, List<long> deck_card_id_list)
        {
            this.arena_id = arenaId;
            this.deck_card_id_list = deck_card_id_list;
        }
    }
}
