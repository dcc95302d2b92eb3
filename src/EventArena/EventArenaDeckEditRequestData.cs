/*
 * Builds the deck save request for one arena, turning the caller's collect IDs into a fixed
 * nine-slot list.
 */
using System.Collections.Generic;

namespace EventArena
{
    public class EventArenaDeckEditRequestData
    {
        public long arena_id;   // 対象のアリーナID
        public List<long> deck_info; // 作成したデッキ情報（9個）

        public EventArenaDeckEditRequestData(long arenaId, List<long> collectIds)
        {
            arena_id = arenaId;

            this.deck_info = new List<long>();

            // A null list gives nine zeros, three IDs give those three then six zeros, and twelve
            // IDs keep only the first nine; an empty, non-null list skips every slot and leaves
            // deck_info empty.
            for (int i = 0; i < 9; i++)
            {
                if (collectIds != null && 0 == collectIds.Count)
                {
                    continue;
                }

                if (collectIds != null && collectIds.Count > i)
                {
                    this.deck_info.Add(collectIds[i]);
                }
                else
                {
                    this.deck_info.Add(0);
                }
            }
        }
    }
}
