using System.Collections.Generic;

namespace Battle {
    /// <summary>
    /// Reply of battle_boss_list_api and battle_guerrilla_list_api. LitJson maps JSON keys onto
    /// these field names. return_transit_scene and return_webview_url tell where the back button
    /// of a guerrilla boss leads.
    /// </summary>
    public class BattleStoryBossTopResponseData {
        public BattleSelfData battle_self_data;
        public BattleStoryBossList battle_list;
        public List<StoryBossUserCardDeckList> user_card_deck_list = new List<StoryBossUserCardDeckList>();
        public List<StoryBossEnemyList> enemy_list = new List<StoryBossEnemyList>();
        public string return_transit_scene;
        public string return_webview_url;
    }

    public class BattleStoryBossList {
        /// <summary>
        /// BP needed to start the boss battle.
        /// </summary>
        public int battle_cost;
    }

    public class StoryBossUserCardDeckList {
        public string deck_name;
        public int deck_id;
        public int total_hp;
        public LeaderData leader_data;
        public List<StoryBossDeckData> deck_data = new List<StoryBossDeckData>();
    }

    public class StoryBossDeckData {
        /// <summary>
        /// 0 is the leader and 1–4 are members.
        /// </summary>
        public int card_position;
        public int card_id;
        public int type;
    }

    /// <summary>
    /// enemy_limit_time is the time left in seconds, counted down by the lobby.
    /// </summary>
    public class StoryBossEnemyList {
        public float enemy_limit_time;
        public StoryBossEnemyDeckData enemy_deck_data;
        public StoryBossEnemyUserData enemy_user_data;
    }

    public class StoryBossEnemyUserData {
        public int enemy_user_id;
        public string boss_banner;
    }
}
