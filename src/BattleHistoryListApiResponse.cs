using System.Collections.Generic;

/// <summary>
/// Reply of battle_training_history_list_api: the past battles, newest first, as the server sends
/// them. LitJson maps JSON keys onto these field names.
/// </summary>
public class BattleHistoryListApiResponse
{
    public List<BattleTrainingHistoryListData> battle_training_history_list = new List<BattleTrainingHistoryListData>();

    public class CardId
    {
        public int card_id;
    }

    /// <summary>
    /// One past battle. battle_result_type 1 is a win and 2 a loss.
    /// </summary>
    public class BattleTrainingHistoryListData
    {
        public string battle_date;
        public int battle_result_type;
        /// <summary>カード一覧に出す相手のリーダー</summary>
        public int card_id;
        public bool help_use_flag;
        public UserInfo self_info;
        public UserInfo enemy_info;
        public HelpInfo help_info;
        public BattleDetail battle_detail;
        public List<ExecSkillList> exec_skill_list = new List<ExecSkillList>();

        public class UserInfo
        {
            public string player_name;
            public int level;
            public int card_id;
            public int total_hp;
            public string leader_skill_name;
            public int exec_card_skill_number;
            public int exec_deck_skill_number;
        }

        public class HelpInfo
        {
            public string player_name;
            public int level;
            public int card_id;
            public string leader_skill_name;
            public bool is_friend_flag;
            public DataHolder.FriendEntity friend_request_info;
        }

        public class BattleDetail
        {
            public int battle_training_detail_id;
            public int total_turn_number;
        }

        /// <summary>
        /// The skills used in one turn, in order.
        /// </summary>
        public class ExecSkillList
        {
            public string turn_name;
            public List<SkillDetail> skill_detail = new List<SkillDetail>();

            /// <summary>
            /// skill_type 1 is a card skill, 2 a deck skill, 3 a leader skill; side_type 1 is the
            /// own side and 2 the enemy.
            /// </summary>
            public class SkillDetail
            {
                public int skill_type;
                public int side_type;
                public string skill_name;
                public string skill_effect;
                public string exec_condition;
                public int card_id;
                public List<CardId> card_list = new List<CardId>();
            }
        }
    }
}
