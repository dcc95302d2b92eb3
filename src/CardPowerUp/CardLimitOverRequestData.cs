/*
 * Request body for a limit-over: the base card's collect id, plus the collect id of each material
 * card in materialList order. The list holds one entry per card, and an empty list yields an empty
 * id list.
 */
using System.Collections.Generic;
using DataHolder;

namespace CardPowerUp
{
    /// <summary>
    /// 限界突破リクエストデータ
    /// </summary>
    public class CardLimitOverRequestData
    {
        public static readonly string API_NAME = "card_limit_over_api";

        public long target_collect_id;

        public List<long> material_collect_ids;

        public CardLimitOverRequestData(long targetCollectId, List<CardEntity> materialList)
        {
            this.target_collect_id = targetCollectId;
            this.material_collect_ids = new List<long>();
            foreach (CardEntity material in materialList)
            {
                this.material_collect_ids.Add(material.Collect.collect_id);
            }
        }
    }
}
