/*
 * Raid top status enums. EventRaidBattlePlayType starts at 1 with no 0 member, and
 * StoryPlayTimingType jumps from 1 to 99 for AUTOMATIC.
 */
namespace EventRaidTop
{
	public enum HelpRequestStatusType
	{
		NONE,
		DISABLE,
		ENABLE,
		DONE,
	}

	public enum EnemyStatusType
	{
		NORMAL,
		TIME_UP,
		DEFEATED
	}

	public enum EventRaidBattlePlayStatus
	{
		NONE,
		TIME_UP,
		CRUSH
	}

	public enum EventRaidBattlePlayType
	{
		NOMAL = 1,
		FULL_POWER,
		SP_RESCUE,
		REPLAY
	}

	public enum StoryPlayTimingType
	{
		NONE = 0,
		AREA_LIST = 1,
		AUTOMATIC = 99
	}
}
