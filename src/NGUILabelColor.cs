/// <summary>
/// NGUI colour tags for label texts. A colour code is an NGUI tag such as "[ffd300]", and "[-]"
/// closes it.
/// </summary>
public static class NGUILabelColor
{
	private const string COLOR_END = "[-]";

	/// <summary>
	/// Colours for a black background.
	/// </summary>
	private const string COLOR_UP_BLACK_BG = "[39c300]";
	private const string COLOR_DOWN_BLACK_BG = "[f40783]";

	/// <summary>
	/// "[00ff06]", "abc" gives "[00ff06]abc[-]".
	/// </summary>
	public static string GetColoredString(string colorCode, string text)
	{
		return colorCode + text + COLOR_END;
	}

	/// <summary>
	/// The value param + buff, followed by the change diff in brackets when it is not 0: green
	/// when up, pink when down. 100, 20, 0 gives "100[39c300](+20)[-]".
	/// </summary>
	public static string GetParamStringBlackBg(int param, int diff, int buff)
	{
		string text = (param + buff).ToString();
		if (diff > 0)
		{
			text += GetColoredString(COLOR_UP_BLACK_BG, "(+" + diff + ")");
		}
		else if (diff < 0)
		{
			text += GetColoredString(COLOR_DOWN_BLACK_BG, "(" + diff + ")");
		}
		return text;
	}
}
