/*
 * Request body naming the arena whose ranking should be fetched.
 */
namespace EventArena
{
    /// <summary>
    /// イベント闘技場のランキング表示 送信データ.
    /// </summary>
    public class EventArenaRankingRequestData
    {
        public long arena_id;       // 対象トーナメントのアリーナID

        public EventArenaRankingRequestData(long arenaId)
        {
            arena_id = arenaId;
        }
    }
}
