/*
 * Carries the arena battle request: the arena, the battle type and the deck's card IDs, all set
 * once through the constructor.
 */
using System.Collections.Generic;

namespace EventArena
{
    /// <summary>
    /// イベント闘技場のバトル実行 送信データ.
    /// </summary>
    public class EventArenaResultRequestData
    {
        public long arena_id;                   // 対象のアリーナID
        public int battle_type;                 // バトル種別
        public List<long> deck_card_id_list;    // 9個デッキのカードID

        /// <summary>
        /// Keeps the caller's list itself, not a copy, so later changes to that list show in the
        /// request.
        /// </summary>
        public EventArenaResultRequestData(long arenaId, int battleType, List<long> deckCardIdList)
        {
            arena_id = arenaId;
            battle_type = battleType;
            deck_card_id_list = deckCardIdList;
        }
    }
}
