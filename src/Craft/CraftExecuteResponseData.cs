/*
 * Response of the craft execution API. It holds refreshed card, deck, accessory, experience and
 * craft data as raw JSON, the recipe dictionary, and a CraftCompleteData that describes the
 * crafted item for the completion popup.
 */
using DataHolder;
using LitJson;
using System.Collections.Generic;

namespace Craft
{
    /// <summary>
    /// クラフト実行レスポンスデータ
    /// </summary>
    public class CraftExecuteResponseData
    {
        public JsonData card_list;
        public JsonData deck_list;
        public JsonData accessory_list;
        public JsonData exp_require_table;
        public JsonData craft_list;
        public Dictionary<string, CraftRecipeEntity> recipe_list;
        public CraftCompleteData crafted_info;
    }

    public class CraftCompleteData
    {
        public string name;
        public int rare;
        public string file_name;
        public string description;
    }
}
