/*
 * Error and item enums for enemy exchange; NONE is 0 in both.
 */
namespace EventArena
{
	public enum ExchangeEnemyErrorType
	{
		NONE,
		LACK_OFFER_POINT,
		LACK_CRYSTAL,
		CHANGE_LIMIT,
	}

	public enum ExchangeEnemyItemType
	{
		NONE,
		OFFER_POINT,
		CRYSTAL
	}
}
