namespace SupportAccessory
{
	/// <summary>
	/// The filter enum starts at 1, so the default value 0 names no member.
	/// </summary>
	public enum FilterAccessoryType
	{
		HP = 1,
		Pow,
		Tec,
		Spd,
	}

	public enum SortAccessoryType
	{
		latestGet,

		pastGet,

		rareliryHigh,

		rarelityLow,
	}
}
