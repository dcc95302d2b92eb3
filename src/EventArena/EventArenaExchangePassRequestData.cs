/*
 * Pass exchange request carrying the arena ID and the numbers of free and stocked passes the
 * player holds, each copied straight from the constructor arguments.
 */
using LitJson;
using DataHolder;

namespace EventArena
{
    /// <summary>
    /// イベント闘技場のパス交換 送信データ.
    /// </summary>
    public class EventArenaExchangePassRequestData
    {
        public long arena_id;       // 対象トーナメントのアリーナID
        public int free_pass_num;             // 所持無料パス数
        public int stock_pass_num;            // 所持ストックパス数

        public EventArenaExchangePassRequestData(long arenaId, int freePassNum, int stockPassNum)
        {
            arena_id = arenaId;
            free_pass_num = freePassNum;
            stock_pass_num = stockPassNum;
        }
    }
}
