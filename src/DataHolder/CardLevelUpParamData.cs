namespace DataHolder
{
	/// <summary>
	/// One row of the level-up parameter table: a card's stats at one level.
	/// </summary>
	public class CardLevelUpParamData
	{
		public long card_id;
		public int level;
		public int hp;
		public int pow;
		public int tec;
		public int spd;
	}
}
