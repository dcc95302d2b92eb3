using System.Collections.Generic;

namespace EventRaidGacha
{
    /// <summary>
    /// Body of raid_gacha_top_api. Field names are the keys sent.
    /// </summary>
    public class RaidGachaTopApiRequest
    {
        public long raid_id;

        public RaidGachaTopApiRequest(long raid_id)
        {
            this.raid_id = raid_id;
        }
    }

    /// <summary>
    /// Reply of raid_gacha_top_api. A null auto_sale_opt means the event has no auto-sell, and its
    /// setting button is hidden.
    /// </summary>
    public class RaidGachaTopApiResponse
    {
        public RaidGachaList gacha_list;
        public EventRaidHeader.EventRaidHeaderEntity raid_common;
        public RaidGachaAutoSaleOption auto_sale_opt;
        /// <summary>Page of the draw rates, opened by the rates button.</summary>
        public string reward_url;
    }

    /// <summary>
    /// The lists start empty instead of null, so code reading them gets Count 0 when nothing
    /// replaces them.
    /// </summary>
    public class RaidGachaList
    {
        public List<RaidGachaListTypeData> raid_gacha = new List<RaidGachaListTypeData>();
        public List<RaidGachaListTypeData> raid_premium_gacha = new List<RaidGachaListTypeData>();
    }

    public class RaidGachaListTypeData
    {
        public int m_gacha_series_id;
        public string title;
        public string introduction_image_path;
        public List<RaidGachaPlayPattern> play_pattern = new List<RaidGachaPlayPattern>();
    }

    /// <summary>
    /// One way to draw a series: play_count cards for use_item_count raid points.
    /// </summary>
    public class RaidGachaPlayPattern
    {
        public int play_pattern_id;
        public int play_count;
        public int use_item_count;
        public bool is_playable;
    }

    /// <summary>
    /// The auto-sell setting: when is_auto_sale is on, drawn cards of rarity sale_rare or lower
    /// are sold at once for appli points.
    /// </summary>
    public class RaidGachaAutoSaleOption
    {
        public bool is_auto_sale;
        public int sale_rare;
    }
}
