/*
 * Data shapes for a single draw call. The request carries only the chosen play pattern id. The
 * response carries updated play patterns, the card count and its limit, and the drawn cards with
 * per-card options. The ticket variant carries ticket info and has no card list. Field names are
 * kept in snake case as they stand.
 */
using System.Collections.Generic;

namespace Gacha
{
    public class GachaPlayApiRequest
    {
        public int play_pattern_id;

        public GachaPlayApiRequest(int play_pattern_id)
        {
            this.play_pattern_id = play_pattern_id;
        }
    }

    public class GachaPlayApiResponse
    {
        /// <summary>
        /// Replaces the play patterns held for the series after the draw.
        /// </summary>
        public List<PlayPattern> play_pattern;
        public int card_count;
        public int card_count_max;
        public string extra_item_info;
        public string direction_name;
        /// <summary>
        /// The drawn cards, and the marks of each at the same position.
        /// </summary>
        public List<GetCardListData> get_card_list;
        public List<GachaOptions> gacha_options;
  
    }

	/// <summary>
	/// Unlike GachaPlayApiResponse, this shape has no drawn-card or option list.
	/// </summary>
	public class GachaTicketPlayApiResponse
	{
		public List<PlayPattern> play_pattern;
		public int card_count;
		public int card_count_max;
		public string extra_item_info;
		public string direction_name;
		public TicketInfoData ticket_info;
	}

	/// <summary>
	/// One drawn card: its id, its rolled stats and its card data, described by the shapes in
	/// GachaTopApi.
	/// </summary>
	public class GetCardListData
	{
        public int card_id;
        public StatusData status;
        public CardListData m_card_list;
	}
    
    public class GachaOptions
    {
        public bool is_new_mark;
        public bool is_to_present_box;
    }
}
