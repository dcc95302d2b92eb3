/*
 * Request body naming the arena whose top screen is loaded.
 */
namespace EventArena
{
    /// <summary>
    /// イベント闘技場のアリーナ初期表示 送信データ.
    /// </summary>
    public class EventArenaTopRequestData
    {
        public long arena_id;       // 対象トーナメントのアリーナID

        public EventArenaTopRequestData(long arenaId)
        {
            arena_id = arenaId;
        }
    }
}
