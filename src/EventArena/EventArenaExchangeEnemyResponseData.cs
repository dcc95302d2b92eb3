/*
 * Enemy reload reply: common arena data, whether the reload succeeded, and an
 * ExchangeEnemyErrorType describing why it failed.
 */
using LitJson;

using DataHolder;

namespace EventArena
{
    /// <summary>
    /// 闘技場の対戦相手リロード 受信データ.
    /// </summary>
    public class EventArenaExchangeEnemyResponseData
    {
        public EventArenaCommonEntity arena_common;  /// 共通データ
        public bool result;                             // リロード結果（true：リロード成功、false：リロード失敗）
        public ExchangeEnemyErrorType error_type;         // エラー種別
    }

}
