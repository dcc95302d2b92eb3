/*
 * Holds the reply for the enhancement top screen. List and table data stay as raw LitJson
 * JsonData, while the arena deck ids, the point tables, the skill rates and the two caps are typed
 * fields.
 */
using System.Collections.Generic;
using LitJson;

namespace CardPowerUp
{
    /// <summary>
    /// 強化トップレスポンスデータ。Field names match the JSON keys.
    /// </summary>
    public class CardPowerUpTopResponseData
    {
        /// <summary>
        /// These stay untyped JsonData, so their shape is checked by the code that reads them, not
        /// here.
        /// </summary>
        public JsonData card_list;
        public JsonData deck_list;
        public JsonData accessory_list;
        public JsonData craft_list;
        public JsonData exp_param_table;
        public JsonData exp_require_table;
        public JsonData exp_acquire_table;

        /// <summary>
        /// アリーナデッキのカードの collect_id
        /// </summary>
        public List<long> arena_deck_info;

        public Dictionary<string, CardExperienceConsumePointTable> exp_appli_point;
        public Dictionary<string, CardExperienceConsumePointTable> evolve_appli_point;
        public Dictionary<string, double> skill_lv_up_rate;

        public int card_count_max;
        public int deck_cost_max;
    }
}
