/*
 * Opponent unlock reply: common arena data and a success flag.
 */
using LitJson;

namespace EventArena
{
    public class EventArenaOpenEnemyResponseData
    {
        public EventArenaCommonEntity arena_common;  /// 共通データ
        public bool result;                             // 開放の結果（true：開放成功、false：開放失敗）
    }
}
