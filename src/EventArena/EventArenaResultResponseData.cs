using System.Collections.Generic;

namespace EventArena
{
    /// <summary>
    /// イベント闘技場のバトル実行 受信データ. card_detail_list is read from the raw reply.
    /// </summary>
    public class EventArenaResultResponseData
    {
        public EventArenaCommonEntity arena_common;                 /// 共通データ
        public TotalBattleResultInfo total_battle_result_info;      // トータルバトル結果情報
        public List<ArenaRankInfo> arena_rank_info;                 // エリアランク情報
        public List<BattleRewardInfo> battle_reward_info;           // 個別バトル報酬情報
        public ResultRewardInfo result_reward_info;                 // リザルト報酬情報
        public WinRewardInfo win_reward_info;                       // トータル勝利報酬情報（宝箱）
        public List<CardBattleResultInfo> card_battle_result_info;  // カードバトルリザルト情報
        public bool win_reward_open_flag;                           // 宝箱を開けるか
        public bool full_battle_popup_flag;                         // フルバトル解禁ポップアップを出すか
        public bool fever_start_flag;                               // フィーバー開始演出を出すか
        public bool reward_retry_flag;                              // 宝箱のリトライに成功したか
        public RewardRetryData reward_retry_data;                   // 宝箱のリトライ情報
        public string self_player_name;                             // プレイヤー名
        public string enemy_player_name;                            // 対戦相手名
    }

    /// <summary>
    /// トータルバトル結果. battle_result is 1 for a victory and 2 for a lost game.
    /// </summary>
    public class TotalBattleResultInfo
    {
        public int battle_result;   // バトル結果
        public int win_count;       // 勝利数
        public int lose_count;      // 敗北数
    }

    /// <summary>
    /// フロア進退情報. A first_up_flag entry is a first promotion reward; any other entry shows
    /// the floor change.
    /// </summary>
    public class ArenaRankInfo
    {
        public bool first_up_flag;                  // 初回昇格か
        public bool limited_reward_flag;            // 限定報酬か
        public int limited_reward_number;           // 限定報酬の残り人数
        public string item_type;                    // 報酬アイテム種別（item/card/accessory/craft）
        public long card_id;
        public long accessory_id;
        public long item_id;
        public string thumbnail_image_file_name;
        public string item_name;
        public long collect_id;
        public int arena_rank_result;               // フロア進退（1：昇格、2：残留、3：降格）
        public string new_arena_rank;               // 新しいフロア名
        public string next_arena_rank_condition;    // 次のフロアへの条件
    }

    /// <summary>
    /// 個別バトル報酬. reward_type is one of EventArenaResultUnit.RewardType.
    /// </summary>
    public class BattleRewardInfo
    {
        public int reward_type;
        public string item_type;
        public long card_id;
        public long accessory_id;
        public long item_id;
        public string thumbnail_image_file_name;
        public string item_name;
        public long collect_id;
        public string target_number;                // 報酬の条件値（連勝数など）
    }

    /// <summary>
    /// リザルト詳細に出すポイント.
    /// </summary>
    public class ResultRewardInfo
    {
        public int get_arena_point;         // 獲得ポイント
        public int win_bonus_point;         // 勝利ボーナス
        public int fever_bonus_point;       // フィーバーボーナス
        public int total_arena_point;       // 累計ポイント
    }

    /// <summary>
    /// 勝利報酬の宝箱. rare is the box's rarity before any retry.
    /// </summary>
    public class WinRewardInfo
    {
        public string item_type;
        public long card_id;
        public long accessory_id;
        public string thumbnail_image_file_name;
        public string item_name;
        public long collect_id;
        public int rare;
    }

    /// <summary>
    /// 宝箱リトライ情報: the box rarity before and after the retry.
    /// </summary>
    public class RewardRetryData
    {
        public int before_rare;
        public int after_rare;
    }

    /// <summary>
    /// 1戦分のカードバトル結果. battle_result is 1 when the player's card wins.
    /// </summary>
    public class CardBattleResultInfo
    {
        public int battle_result;
        public long self_card_id;
        public long enemy_card_id;
        public long motion_type;
        public int self_skill_count;
        public bool self_critical_flag;
        public int enemy_skill_count;
        public bool enemy_critical_flag;
        public bool self_leader_flag;
        public bool enemy_leader_flag;
    }
}
