using System.Collections.Generic;
using LitJson;

namespace EventRaidGacha
{
    /// <summary>
    /// Body of raid_gacha_play_api. Field names are the keys sent.
    /// </summary>
    public class RaidGachaPlayApiRequest
    {
        public int play_pattern_id;
        public long raid_id;

        public RaidGachaPlayApiRequest(int play_pattern_id, long raid_id)
        {
            this.play_pattern_id = play_pattern_id;
            this.raid_id = raid_id;
        }
    }

    /// <summary>
    /// Reply of raid_gacha_play_api. card_list holds the drawn cards in the usual card list form
    /// (collect and items); each get_list entry names its card by card_collect_id.
    /// play_pattern is what the repeat buttons offer next.
    /// </summary>
    public class RaidGachaPlayApiResponse
    {
        public string title;
        public string direction_name;
        public List<RaidGachaItemListData> get_list;
        public JsonData card_list;
        public List<RaidGachaPlayPattern> play_pattern;
        public int card_count;
        public int card_count_max;
        public EventRaidHeader.EventRaidHeaderEntity raid_common;
        /// <summary>Appli points the auto-sold cards brought, and the total after the sale.</summary>
        public int acquire_appli_point;
        public int after_appli_point;
    }

    /// <summary>
    /// One drawn card. An auto-sold card is left out of the result list; a card past the member
    /// limit goes to the present box.
    /// </summary>
    public class RaidGachaItemListData
    {
        public long card_id;
        public long card_collect_id;
        public string name;
        public int rare;
        public bool is_new_mark;
        public bool is_to_present_box;
        public bool auto_sale;
    }
}
