/*
 * Request body for the accessory drop API. It lists the collect id of each accessory to sell.
 */
using System.Collections.Generic;

namespace Craft
{
    /// <summary>
    /// アクセサリ売却リクエストデータ
    /// </summary>
    public class SupportAccessoryListSellRequestData
    {
        public static readonly string API_NAME = "accessory_drop_api";

        public List<long> target_collect_ids;

        public SupportAccessoryListSellRequestData(List<DataHolder.AccessoryEntity> sellAccessoryList)
        {
            this.target_collect_ids = new List<long>();
            // The ids keep the input's order, and an empty input gives an empty id list.
            foreach (DataHolder.AccessoryEntity accessory in sellAccessoryList)
            {
                this.target_collect_ids.Add(accessory.Collect.collect_id);
            }
        }
    }
}
