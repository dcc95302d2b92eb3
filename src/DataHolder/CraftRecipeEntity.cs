/*
 * Plain data for one craft recipe: ids, name, rarity, file name, description and sort number.
 */
namespace DataHolder
{
	/// <summary>
	/// クラフトのレシピ。
	/// </summary>
	public class CraftRecipeEntity
	{
		public long recipe_id;
		
		public long craft_id;
		
		public string name;
		
		public int rare;
		
		public string file_name;

		public string description;
		
		public long sort_number;
	}
}
