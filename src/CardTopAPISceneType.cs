/// <summary>
/// Lists card-screen scene kinds; NONE is 0 and CRAFT is last at 7.
/// </summary>
public enum CardTopAPISceneType
{
	NONE,
	CARD_EXPERIENCE,
	CARD_EVOLUTION,
	CARD_DECK,
	CARD_LIST,
	SUPPORT_ACCESSORY,
	CARD_LIMITOVER,
	CRAFT,
}
