/*
 * Card list reply: common arena data, deck collect IDs, and raw JsonData for owned cards,
 * accessories, crafts and the card experience table, left unparsed for the caller.
 */
using System.Collections.Generic;

using LitJson;

namespace EventArena
{
    public class EventArenaCardListResponseData
    {
        public EventArenaCommonEntity arena_common;  /// 共通データ
        public List<long> deck_collect_id_info; // デッキID情報

        public JsonData card_list;              // 持っているカードデータ
        public JsonData accessory_list;			//!< Accessory list
        public JsonData craft_list;			//!< Craft list
        public JsonData exp_require_table;          // カード経験値テーブルデータ
    }
}
