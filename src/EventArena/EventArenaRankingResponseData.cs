using System.Collections.Generic;

namespace EventArena
{
    /// <summary>
    ///  特別報酬.
    /// </summary>
    public class NextRewardInfo
    {
        /// <summary>
        /// Carries both a card ID and an accessory ID, plus an image file name and display text.
        /// </summary>
        public long card_id;              ///< カードID
        public long accessory_id;         ///< アクセサリID
        public string item_image_file_name;    ///< アイテムサムネファイル名
        public string detail;                  ///< 表示用テキスト
    }

    /// <summary>
    /// 自分のアリーナ情報.
    /// </summary>
    public class SelfInfo
    {
        /// <summary>
        /// Same fields as RankingInfo except ranking position and medal type; the player's own
        /// position is sent separately as self_ranking.
        /// </summary>
        public string last_name;               ///< プレイヤー名（姓）
        public string first_name;              ///< プレイヤー名（名）
        public int player_rank;                ///< プレイヤーランク
        public long card_id;               ///< 選択カードID
        public string current_rank_name;       ///< 今いるクラス名
        public int arena_point;                ///< トロフィーポイント
    }

    /// <summary>
    /// ランキングのアリーナ情報.
    /// </summary>
    public class RankingInfo
    {
        public int ranking_position;           ///< ランキング順位
        public int medal_type;                 ///< メダル種別
        public string last_name;               ///< プレイヤー名（姓）
        public string first_name;              ///< プレイヤー名（名）
        public int player_rank;                ///< プレイヤーランク
        public long card_id;               ///< 選択カードID
        public string current_rank_name;       ///< 今いるクラス名
        public int arena_point;                ///< トロフィーポイント
    }

    /// <summary>
    /// イベント闘技場のランキング表示 受信データ.
    /// </summary>
    public class EventArenaRankingResponseData
    {
        /// <summary>
        /// Starts as an empty list, so a response without this key leaves it empty rather than
        /// null.
        /// </summary>
        public List<NextRewardInfo>next_reward_info = new List<NextRewardInfo>(); // 次の特別報酬

        public int self_ranking;              // 自身の順位
        public SelfInfo self_info;               //       自分のアリーナ情報
        /// <summary>
        /// Starts as an empty list, so a response without this key leaves it empty rather than
        /// null.
        /// </summary>
        public List<RankingInfo>ranking_info = new List<RankingInfo>(); // ランキング情報
    }
}
