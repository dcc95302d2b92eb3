/*
 * Response of the accessory protect API, carrying the updated accessory list as raw JSON.
 */
using LitJson;

namespace Craft
{
    /// <summary>
    /// サポートアクセサリ詳細ロックレスポンスデータ
    /// </summary>
    public class SupportAccessoryDetailProtectResponseData
    {
        public JsonData accessory_list;
    }
}
