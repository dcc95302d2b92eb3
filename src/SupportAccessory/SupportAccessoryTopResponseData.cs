using System.Collections.Generic;
using LitJson;

namespace SupportAccessory
{
/// <summary>
/// サポートアクセサリー画面のカードトップレスポンスデータ。Field names match the JSON keys.
/// </summary>
public class SupportAccessoryTopResponseData
{
	public JsonData card_list;

	public JsonData accessory_list;

	public int accessory_count;

	public int accessory_count_max;

	/// <summary>
	/// 売却で得る育成ポイント。キーはレア度
	/// </summary>
	public Dictionary<string, int> drop_appli_point;
}

}
