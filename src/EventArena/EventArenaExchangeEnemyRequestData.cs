/*
 * Enemy reload request carrying the arena ID and the reload item, sent as the integer value of its
 * ExchangeEnemyItemType.
 */
using LitJson;
using DataHolder;

namespace EventArena
{
    /// <summary>
    /// イベント闘技場の対戦相手リロード 送信データ.
    /// </summary>
    public class EventArenaExchangeEnemyRequestData
    {
        public long arena_id;       // 対象のアリーナID
        public int reload_item_type;          // リロードアイテム種別

        public EventArenaExchangeEnemyRequestData(long arenaId, ExchangeEnemyItemType itemType)
        {
            arena_id = arenaId;
            reload_item_type = (int)itemType;
        }
    }
}
