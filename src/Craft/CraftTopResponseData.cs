/*
 * Response of the top API as read in CraftUnit.PreRequest. It holds card, deck, accessory,
 * experience and craft data as raw JSON, plus the recipe dictionary and a turn-off list.
 */
using DataHolder;
using LitJson;
using System.Collections.Generic;

namespace Craft
{
	/// <summary>
	/// カードトップレスポンスデータ
	/// </summary>
	public class CraftTopResponseData
	{
		public JsonData card_list;
        public JsonData deck_list;
        public JsonData accessory_list;
        public JsonData exp_require_table;
        public JsonData craft_list;
        public Dictionary<string, CraftRecipeEntity> recipe_list;
        public JsonData turn_off_list;
	}
}
