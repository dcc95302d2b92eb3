/*
 * Data shapes for the present history list response; the history overload of
 * PresentBoxListController.SetListData renders each entry.
 */
namespace EvrelioPresentBox
{
    /// <summary>
    /// プレゼント履歴一覧取得API：通信データクラス
    /// </summary>
    public class PresentBoxHistoryApiResponseData
    {
        public PresentBoxHistoryListData[] item_list;
    }

    /// <summary>
    /// プレゼント履歴一覧取得API：通信データクラス
    /// </summary>
    public class PresentBoxHistoryListData
    {
        public int present_id;
        public int category_type;
        public string img_url;
        public string name;
        public string detail;
        public int card_id;
        public int accessory_id;
        public string receive_date;
    }
}
