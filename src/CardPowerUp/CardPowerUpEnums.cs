/*
 * Defines power-up panel, selectability, filter and sort enums, plus an effect-type enum in a
 * nested namespace. CardSelectableType and SortType share names with CardSelector's enums but are
 * separate types, so converting between them needs explicit mapping.
 */
namespace CardPowerUp
{
	public enum CardPowerUpPanelType
	{
		baseCardList,
		cardExperience,
		cardEvolution,
		cardLimitOver,
	}

	public enum CardSelectableType
	{
		OK,
		NG_SAME_CHARA,
		NG_EMPTY_LEADER_CARD,
		NG_EMPTY_ACCESSORY_SLOT,
		NG_IN_DECK,
		NG_EVENT_DECK,
		NG_COST_OVER,
		NG_LOCKED,
		NG_POWER_UP_FULL,
		NG_SKILL_LEVEL_FULL,
		NG_CAN_NOT_EVOLVE,
		NG_CAN_NOT_LIMIT_OVER,
	}

	public enum FilterCardType
	{
		SameAttr,
		SkillLvUp,
		LvOne,
		RarelityThree,
		ExperienceItem,
		NotEvolutionItem,
		NotLimitOverItem,
		PossibleEvolution,
		NotDeckCard,
		NotProtected,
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

namespace CardPowerUp.Effect
{
	public enum E_EFFECT_TYPE
	{
		Ikusei,
		Kakusei,
		LimitOver,
	}
}
