/*
 * Looks up sound text through SceneSoundTextController and turns it into a file name with the .mp3
 * extension. An empty result means no sound should play.
 */
using System;

public class AudioConfig
{
	public const string EXT = ".mp3";

	public static float DecayRate = 0.3f;

	/// <summary>
	/// Missing text and "none" both give an empty string. "same" is passed through with no
	/// extension. Any other text gets EXT appended, so "title" becomes "title.mp3".
	/// </summary>
	public static string GetBgmName(SceneNameType sceneType)
	{
		string sceneNameByType = SceneNameUtility.GetSceneNameByType(sceneType);
		string bgmText = SingletonBehaviour<SceneSoundTextController>.Instance.GetBgmText(sceneNameByType);
		if (string.IsNullOrEmpty(bgmText))
		{
			return string.Empty;
		}
		if (bgmText.Equals("none"))
		{
			return string.Empty;
		}
		if (bgmText.Equals("same"))
		{
			return "same";
		}
		return bgmText + ".mp3";
	}

	public static string GetSeNameWithJsonKey(string jsonKey)
	{
		string sEText = SingletonBehaviour<SceneSoundTextController>.Instance.GetSEText(jsonKey);
		if (string.IsNullOrEmpty(sEText))
		{
			return string.Empty;
		}
		return sEText + ".mp3";
	}
}
