/*
 * Plain data shapes for the present box API: a request carrying present ids and a last-date
 * string, and a response holding current and history item arrays, a receive status, a date and a
 * page number. Item entries are what PresentBoxListController.SetListData renders.
 */
using System;

namespace EvrelioPresentBox
{
    public class PresentBoxApiRequestData
    {
        public int[] present_id;
        public string last_date;

        public PresentBoxApiRequestData(int[] present_id, string last_date)
        {
            this.present_id = present_id;
            this.last_date = last_date;
        }
    }

    public class PresentBoxApiResponseData
    {
        public PresentBoxItemListData[] item_list;
        public PresentBoxItemListData[] history_item_list;
        public PresentBoxReciveData receive_status;
        public DateTime last_date;
        public int page;
    }

    public class PresentBoxItemListData
    {
        public int present_id;
        public int category_type;
        public string img_url;
        public string name;
        public string detail;
        public int card_id;
        public int accessory_id;
        /// <summary>
        /// PresentBoxListController parses this with DateTime.Parse when it is non-null; a null
        /// value leaves the date inside the limit label empty.
        /// </summary>
        public string limit_date;
        public string send_date;
        public int limited_effect_rate;
        public bool limited_effect_flag;
        public string limited_effect_string;
    }

    public class PresentBoxReciveData
    {
        public bool result;
        public int count;
        public int type;
        public int[] error;
    }
}
