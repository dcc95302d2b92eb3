/*
 * Deck edit screen reply: common arena data, the rank map, deck card IDs, banners, the opponent,
 * special story and rarity hints, plus raw card and accessory JSON.
 */
using System.Collections.Generic;

using LitJson;

using DataHolder;


namespace EventArena
{
    /// <summary>
    /// イベント闘技場のデッキ編集画面表示 受信データ.
    /// </summary>
    public class EventArenaShowEditDeckResponseData
    {
        public EventArenaCommonEntity arena_common;  /// 共通データ
        public ArenaRankMapEntity rank_map_info; // エリアランクマップ情報
        public List<long> deck_card_id_info; // デッキID情報

        public List<EventQuest.BannerInfoData> banner_info; // バナー情報.
        /// <summary>
        /// Card, accessory and experience table data stay as raw JsonData for the caller to parse.
        /// </summary>
        public JsonData card_list;

        public JsonData accessory_list;


        public JsonData exp_require_table;    // カード経験値テーブルデータ

        public ArenaEnemyEntity enemy_info; // 対戦相手情報

        public int special_story_id;                // バトル特例会話ID（0は特例なし）
        public int same_chara_upper_rare;           // デッキに入れているキャラの別カードの中で最も高いレアリティ(対象になる闘技場のイベントタイプが同キャラ複数枠推奨の場合のみ存在。)
    }
}
