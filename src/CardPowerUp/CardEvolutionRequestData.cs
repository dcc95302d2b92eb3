/*
 * Request body for evolving a card: the base card's collect id, plus the collect id of each
 * material card in materialList order. The list holds one entry per card, so two copies of a
 * material give two ids.
 */
using System.Collections.Generic;
using DataHolder;

namespace CardPowerUp
{
    /// <summary>
    /// 進化リクエストデータ
    /// </summary>
    public class CardEvolutionRequestData
    {
        public static readonly string API_NAME = "card_evolution_api";

        public long target_collect_id;

        public List<long> material_collect_ids;

        public CardEvolutionRequestData(long targetCollectId, List<CardEntity> materialList)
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
