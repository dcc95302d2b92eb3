/***********************************************************************************************************************

	SceneNameType

***********************************************************************************************************************/
public enum SceneNameType{
	/// <summary>
	/// NONE is fixed at 0, so an unset field reads as no scene; each later member counts up by one.
	/// </summary>
	NONE = 0,
	BOOT,
	TOP,
	HOME,
	GACHA,
	SHOP,
	BATTLE,
	CARD_DECK,
	CARD_LIST,
	CARD_COLLECTION,
	FRIEND,
	SUPPORT_ACCESSORY,
	PRESENT_BOX,
	POWER_UP,
	NAME,
	ITEM_LIST,
	STORY_MAP,

	FREE_MEMORY,
	INIT_DL,
	STORY_ENGINE,
	STORY_FINISH,

	EVENT_RAID_TOP,
	EVENT_RAID_GACHA,

	EVENT_RAID_DL,

	EVENT_ARENA_TOP,
	EVENT_ARENA_RESULT,
	EVENT_ARENA_DL,

	EVENT_QUEST_TOP,

	EVENT_QUEST_DL,
	
	/// <summary>
	/// CRAFT is last at 29; adding members after it leaves every earlier value as is, while
	/// inserting above it shifts them.
	/// </summary>
	CRAFT,
}
