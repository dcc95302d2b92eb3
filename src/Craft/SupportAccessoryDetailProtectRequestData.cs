/*
 * Request body for the accessory protect API. It holds a list of collect ids and a protect flag
 * sent as 1 or 0.
 */
using System.Collections.Generic;

namespace Craft
{
    /// <summary>
    /// アクセサリ詳細ロックリクエストデータ
    /// </summary>
    public class SupportAccessoryDetailProtectRequestData
    {
        public static readonly string API_NAME = "accessory_protect_api";

        public int protect;

        public List<long> target_collect_ids;

        public SupportAccessoryDetailProtectRequestData(long accessoryCollectId, bool protect)
        {
            // The single-id form wraps the id in a one-element list.
            this.target_collect_ids = new List<long>(new long[] { accessoryCollectId });
            this.protect = protect ? 1 : 0;
        }

        public SupportAccessoryDetailProtectRequestData(List<long> accessoryCollectIdList, bool protect)
        {
            // The list is copied, so later changes to the caller's list do not alter the request.
            this.target_collect_ids = new List<long>(accessoryCollectIdList);
            this.protect = protect ? 1 : 0;
        }
    }
}
