/*
 * Deck save reply: common arena data, the saved deck card IDs, and leader lists for the player's
 * and the enemy's decks.
 */
using System.Collections.Generic;

namespace EventArena
{
    public class EventArenaDeckEditResponseData
    {
        public EventArenaCommonEntity arena_common;
        public List<long> deck_card_id_info; // デッキID情報
        public List<long> deck_leader_info;
        public List<long> deck_enemy_leader_info;
    }
}
