/*
 * Gacha categories: Normal is 0, Ticket 1, Premium 2.
 */
namespace Gacha
{
	public enum GachaCategory
	{
		Normal,
		Ticket,
		Premium,
	}
	
}
