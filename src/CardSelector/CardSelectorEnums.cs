/*
 * Same enum names as in CardPowerUp, but NG_EMPTY_CRAFT_SLOT shifts later values: NG_IN_DECK is 5
 * here, 4 there.
 */
namespace CardSelector
{
	public enum CardSelectableType
	{
		OK,
		NG_SAME_CHARA,
		NG_EMPTY_LEADER_CARD,
		NG_EMPTY_ACCESSORY_SLOT,
		NG_EMPTY_CRAFT_SLOT,
		NG_IN_DECK,
		NG_EVENT_DECK,
		NG_COST_OVER,
		NG_LOCKED,
		NG_SAME_CARD,
	}

	public enum SortType
	{
		LATEST_GET,
		RARITY_HIGH,
		RARITY_LOW,
		COST_HIGH,
		COST_LOW,
		LEVEL_HIGH,
		HP_HIGH,
		POW_HIGH,
		TEC_HIGH,
		SPD_HIGH,
	}
}
