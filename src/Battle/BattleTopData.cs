/*
 * Holds the battle-top request and response payloads as plain field classes, plus the story-boss
 * enemy deck types. The request is the only class with logic: its constructor pulls two numeric
 * ids out of a string-keyed dictionary. The response nests self data, fever and mission state,
 * banners, enemies, help users and the user's decks. Each deck is a LeaderData plus a list of
 * DeckData entries, and each entry carries a card_position that the deck controllers match to
 * fixed slots. Collection fields start as empty lists, so a new instance can be iterated at once.
 */
using System.Collections.Generic;

namespace Battle {
    public class StoryBossEnemyDeckData {
        public int enemy_deck_id;
        public StoryBossEnemyLeaderData leader_data;
        public int total_hp;
        public int hp;
        /// <summary>
        /// Starts empty, so a StoryBossEnemyDeckData built with no cards iterates zero entries
        /// instead of failing.
        /// </summary>
        public List<StoryBossDeckData> deck_data = new List<StoryBossDeckData>();
    }

    public class StoryBossEnemyLeaderData {
        public int card_id;
        public string skill_name;
        public string skill_detail;
    }

    public class BattleTopRequestData {
        public long boss_battle_id;
        public long boss_strength_id;

        /// <summary>
        /// Missing keys never throw here: a request built from an empty dictionary ends up with
        /// both ids at 0.
        /// </summary>
        public BattleTopRequestData(Dictionary<string, object> data){
            boss_battle_id   = ReadLong(data, "boss_battle_id");
            boss_strength_id = ReadLong(data, "boss_strength_id");
        }

        // キーが無い、または値がnullなら0
        private static long ReadLong(Dictionary<string, object> data, string key){
            if (!data.ContainsKey(key) || data[key] == null)
                return 0L;
            // The value goes through ToString before parsing, so a boxed int, a boxed long or a
            // numeric string such as "42" all give 42. A non-numeric text or a number beyond the
            // long range makes long.Parse throw.
            return long.Parse(data[key].ToString());
        }
    }

    public class BattleTopResponseData {
        public BattleSelfData battle_self_data;
        public BattleGirlsList battle_girls_list;
        public FeverInfo fever_info;
        public StoryMissionInfo story_mission_info;
        public MemberMissionInfo member_mission_info;
        public BannerInfo banner_info;
        public bool card_full_flag;
        public UnlockEffectData unlock_effect_data;
        public bool unlock_effect_flag;
        /// <summary>
        /// The enemy deck controller reads a List&lt;EnemyList&gt; by index, so the list order
        /// decides which row a given index shows.
        /// </summary>
        public List<EnemyList> enemy_list = new List<EnemyList>();
        public List<HelpUserList> help_user_list = new List<HelpUserList>();
        public List<BannerInfo> carousel_banner_info = new List<BannerInfo>();
        public List<UserCardDeckList> user_card_deck_list = new List<UserCardDeckList>();
    }

    public class BattleGirlsList {
        public string battle_bg_image_file_name;
        public int battle_girls_cost;
    }

    public class BattleSelfData {
        /// <summary>
        /// Compared against each deck's deck_id to choose which deck the carousel starts on, so it
        /// is a deck id, not a list position.
        /// </summary>
        public int last_choose_deck_no;
        public string player_name;
        public string player_battle_class;
        public string next_class_condition;
        public string next_class_win_count;
        public List<BattlePointRecovery.RecoveryItemList> recovery_count;
        public int recovery_crystal_category_id;
        public NextClassRewardData next_class_reward_data;
        public bool class_max_flag;
    }

    public class NextClassRewardData {
        public int type;
        public string image_file_name;
        public int target_id;
        public string item_name;
    }

    public class UnlockEffectData {
        public string effect_prefab_name;
        public string popup_string;
    }

    public class BannerInfo {
        public string transit_url;
        public string image_path;
    }

    public class StoryMissionInfo {
        public bool mission_flag;
        public bool mission_clear_flag;
        public int story_point_now;
        public int story_point_to_open;
    }

    public class MemberMissionInfo {
        public bool mission_flag;
        public bool mission_clear_flag;
        public int rank_now;
        public int rank_to_open;
    }

    public class FeverInfo {
        public bool fever_start_flag;
        public string explanation_image_file_name;
        public bool fever_flag;
        public int fever_limit_time;
    }

    public class UserCardDeckList {
        public string deck_name;
        public int deck_id;
        /// <summary>
        /// Shown as the deck's HP figure in the deck displays.
        /// </summary>
        public int total_hp;
        public LeaderData leader_data;
        public List<DeckData> deck_data = new List<DeckData>();
    }

    public class LeaderData {
        public int collect_id;
        public int card_id;
        public string skill_name;
        public string skill_detail;
    }

    /// <summary>
    /// card_position picks the slot: the controllers match it against DeckConst.LEADER_POSITION and
    /// MEMBER_POSITION_1 to 4 and skip any other value. type is read only for the leader entry,
    /// where it selects the attribute sprite.
    /// </summary>
    public class DeckData {
        public int card_position;
        public int card_id;
        public int type;
        public int collect_id;
    }

    public class HelpUserList {
        public HelpUserData help_user_data;
        public HelpDeckData help_deck_data;
    }

    public class HelpUserData {
        public string name;
        public int level;
        public bool friend_flag;
        public int help_user_id;
    }

    public class HelpDeckData {
        public int help_deck_id;
        public string help_deck_name;
        public int total_hp;
        public LeaderData leader_data;
    }

    public class EnemyList {
        public EnemyDeckData enemy_deck_data;
        public EnemyUserData enemy_user_data;
    }

    public class EnemyUserData {
        public int level;
        public string name;
        public int enemy_user_id;
        public int enemy_type;
        /// <summary>
        /// Kept as text rather than a number, so any arithmetic on it needs parsing first.
        /// </summary>
        public string reward_effect_rate;
        public bool unlock_flag;
        public string unlock_condition;
    }

    public class EnemyDeckData {
        public string enemy_deck_name;
        public LeaderData leader_data;
        /// <summary>
        /// Rendered with a plain "{0}" format in the enemy list row, so 1200 shows as "1200".
        /// </summary>
        public int total_hp;
        public List<DeckData> deck_data = new List<DeckData>();
    }
}
