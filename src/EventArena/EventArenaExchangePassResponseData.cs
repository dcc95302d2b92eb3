/*
 * Pass exchange reply: common arena data, a success flag, the free and stocked pass counts after
 * the exchange, and the resulting battle ticket count.
 */
using LitJson;
using DataHolder;

namespace EventArena
{
    /// <summary>
    /// イベント闘技場のパス交換 受信データ.
    /// </summary>
    public class EventArenaExchangePassResponseData
    {
        public EventArenaCommonEntity arena_common;  /// 共通データ
        public bool result;                             // 交換の結果（true：交換成功、false：交換失敗）
        public int free_pass_num;            // 無料パス交換後の所持数
        public int stock_pass_num;           // ストックされたパス交換後の所持数
        public int battle_ticket_num;        // バトルチケット数
    }
}
