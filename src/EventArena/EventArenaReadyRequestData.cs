/*
 * Request body naming the arena to prepare a battle in.
 */
namespace EventArena
{
    public class EventArenaReadyRequestData
    {
        public long arena_id;

        public EventArenaReadyRequestData(long arenaId)
        {
            arena_id = arenaId;
        }
    }
}
