/*
 * Data shapes for the gacha top screen. The gacha list holds series per category, and ticket
 * series also carry a TicketInfoData. Each PlayPattern describes one draw button. StatusData and
 * CardListData describe a drawn card. GachaControllerBase.Init counts a page per entry in either
 * the plain or the ticket series list. PlayWithJudgement compares a pattern's use_item_count with
 * the user's cost, and its play_count with the free card space.
 */
using System.Collections.Generic;
using DataHolder;

namespace Gacha
{
    public class StatusData
    {
        public int level;
        public int hp;
        public int pow;
        public int tec;
        public int spd;
		public int skill_level;
 
	}

	public class CardListData
    {
        public string name;
        public int cost;
        public int type;
        public int max_level;
        public string skill;
		public int max_skill_level;
		public string l_skill;
		public int rarity;
		public string chara_image_path;
		public string back_image_path;
    }

	public class GachaTopApiResponse {
		public GachaList gacha_list;
		/// <summary>
		/// PlayWithJudgement compares these with a pattern's play_count.
		/// </summary>
		public int card_count;
		public int card_count_max;
	}
	
	public class GachaList {
		/// <summary>
		/// Each list starts empty, so a new instance can be counted and iterated without null
		/// checks.
		/// </summary>
		public List<GachaListTypeData> premium_gacha = new List<GachaListTypeData>();
		public List<GachaListTypeTicketData> ticket_gacha = new List<GachaListTypeTicketData>();
		public List<GachaListTypeData> normal_gacha = new List<GachaListTypeData>();
	}
	
	public class GachaListTypeData {
		public int m_gacha_series_id;
		public string title;
		public string introduction_image_path;
        public string detail_url;
        public List<PlayPattern> play_pattern = new List<PlayPattern>();
	}
	
	public class GachaListTypeTicketData {
		public int m_gacha_series_id;
		public string title;
		public string introduction_image_path;
        public string detail_url;
        public TicketInfoData ticket_info;
        public List<PlayPattern> play_pattern = new List<PlayPattern>();
	}
	
	/// <summary>
	/// A pattern is refused when use_item_count exceeds the user's cost, or when card count plus
	/// play_count exceeds the limit. For example, 95 cards with a limit of 100 and play_count 10
	/// gives 105, which shows the card-over notice.
	/// </summary>
	public class PlayPattern {
		public int play_pattern_id;
		public int play_count;
		public int? position_number;
		public int use_item_type;
		public int use_item_count;
		public string button_image_path;
		public string button_message;
		public string shoulder_image_path;
		public string shoulder_message;
        public bool extra_item_flag;
    }
    
    /// <summary>
    /// Shared by ticket series on the top screen and by the ticket draw response.
    /// </summary>
    public class TicketInfoData
    {
        public int ticket_count;
        public string ticket_limit_notice;
    }
}
