/*
 * Request body naming the arena whose card list is being fetched.
 */
namespace EventArena
{
    public class EventArenaCardListRequestData
    {
        public long arena_id;   // 対象のアリーナID

        public EventArenaCardListRequestData(long arenaId)
        {
            arena_id = arenaId;
        }
    }
}
