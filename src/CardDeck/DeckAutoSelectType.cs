/*
 * Lists auto deck selection criteria; NONE is 0, the default value.
 */
namespace CardDeck
{
	public enum DeckAutoSelectType
	{
		NONE,
		TOTAL_STATUS,
		HP,
		POW,
		TEC,
		SPD,
	}
}
