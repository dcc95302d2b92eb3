/*
 * Record for one popup entry, filled by JsonMapper from the array passed to
 * APICommonDataHolder.InitPopupWithJson. end_date stays a string and is never parsed.
 */
using LitJson;
using DataHolder;

namespace DataHolder
{
	public class PopupEntity
	{
		/// <summary>News_type</summary>
		public int category_type;
		public string popup_size;
		public string webview_url;
		public string title;
		public string detail;
		public string next_url;
		public string image_url;
		/// <summary>お知らせ詳細画面でのみ使用します。　</summary>
		public bool close_button_flag;
		/// <summary>表示期限（２０１４-１２-３１　２３：５９：５９形式）</summary>
		public string end_date;

		public PopupEntity ()
		{
            ;
		}
	}
}
