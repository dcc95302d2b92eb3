/*
 * Craft filter, sort and panel enums. Both filter enums start HP at 1, so 0 names no filter, and
 * SortCraftRecipeType's extra none at 0 moves latestGet to 1.
 */
namespace Craft
{
	public enum FilterCraftType
	{
		HP = 1,
		Pow,
		Tec,
		Spd,
		Other,
		Skill,
	}

	public enum FilterCraftRecipeType
	{
		HP = 1,
		Pow,
		Tec,
		Spd,
		Other,
		Skill,
	}

	public enum SortCraftType
	{
		latestGet,

		pastGet,

		rareliryHigh,

		rarelityLow,
	}

	public enum SortCraftRecipeType
	{
		none,

		latestGet,

		pastGet,

		rareliryHigh,

		rarelityLow,
	}

	public enum PanelType
	{
		None,

		ChangeScene,

		ChoiceEquipCard,

		ChoiceEquipCell,

		ChoiceEquipCraft,

		CraftList,

		ChoiceRecipe,
	}
}
