/*
 * Request body that locks or unlocks one owned card: its collect id is wrapped in a one-item list,
 * and the lock flag is sent as 1 for true and 0 for false.
 */
using System.Collections.Generic;

namespace CardDetail
{
    /// <summary>
    /// カードロックリクエストデータ
    /// </summary>
    public class CardDetailProtectRequestData
    {
        public static readonly string API_NAME = "card_protect_api";

        public int protect;

        public List<long> target_collect_ids;

        public CardDetailProtectRequestData(long cardCollectId, bool protect)
        {
            this.target_collect_ids = new List<long>(new long[] { cardCollectId });
            this.protect = protect ? 1 : 0;
        }
    }
}
