/*
 * Request body for the craft execution API. It carries only the chosen recipe's id and is sent
 * under API_NAME.
 */
namespace Craft
{
    /// <summary>
    /// クラフト実行リクエストデータ
    /// </summary>
    public class CraftExecuteRequestData
    {
        public static readonly string API_NAME = "craft_exec_api";

        public long recipe_id;

        public CraftExecuteRequestData(DataHolder.CraftRecipeEntity recipe)
        {
            this.recipe_id = recipe.recipe_id;
        }
    }
}
