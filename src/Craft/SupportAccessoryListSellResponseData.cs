/*
 * Response of the accessory sell call, holding the points gained and an accessory count.
 */
namespace Craft
{
    /// <summary>
    /// サポートアクセサリ売却レスポンスデータ
    /// </summary>
    public class SupportAccessoryListSellResponseData
    {
        public int acquire_appli_point;

        public int accessory_count;
    }
}
