/*
 * Request body asking to unlock the opponent in the given arena.
 */
using LitJson;

namespace EventArena
{
    /// <summary>
    /// イベント闘技場の対戦相手開放用 送信データ.
    /// </summary>
    public class EventArenaOpenEnemyRequestData
    {
        public long arena_id;       // 対象のアリーナID

        public EventArenaOpenEnemyRequestData(long arenaId)
        {
            this.arena_id = arenaId;
        }
    }
}
