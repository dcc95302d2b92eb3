namespace DataHolder
{
	/// <summary>
	/// NONE is pinned to 0, so HP is 1 and SPD is 4.
	/// </summary>
	public enum CardParamType
	{
		NONE = 0,
		HP,		//HP
		POW,	//攻撃力
		TEC,	//技術力
		SPD,	//速さ
	}
}
