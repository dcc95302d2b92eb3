using System.Collections;

/// <summary>
/// Checks of text the player enters.
/// </summary>
public class TextFormatCheck
{
	private static readonly TextFormatCheck instance = new TextFormatCheck();

	public static TextFormatCheck GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// True when the text holds any word of the list (rows of CSV fields). A null list holds no
	/// words.
	/// </summary>
	public bool checkNGWordsListContaining(string text, ArrayList ngWordList)
	{
		if (ngWordList == null)
		{
			return false;
		}
		foreach (string[] row in ngWordList)
		{
			foreach (string word in row)
			{
				string trimmed = word.Trim();
				if (trimmed.Length > 0 && text.Contains(trimmed))
				{
					return true;
				}
			}
		}
		return false;
	}
}
