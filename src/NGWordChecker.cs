/*
 * Reads the NG word list once in Start from Text/ng_word.txt under the persistent data path and
 * checks strings against it through TextFormatCheck; null or empty input is never reported.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class NGWordChecker : MonoBehaviour
{
	private ArrayList ngWordList;

	private void Start()
	{
		string path =
			Path.Combine(
				PlatformPlugin.GetPersistentDataPath(), "Text/ng_word.txt");

		CSVReader reader = new CSVReader();
		reader.Load(path, "UTF-8");
		ngWordList = reader.getCSVData();
	}

	public bool ContainsNGWord(string word)
	{
		if (string.IsNullOrEmpty(word))
		{
			return false;
		}
		return TextFormatCheck.GetInstance().checkNGWordsListContaining(word, ngWordList);
	}
}
