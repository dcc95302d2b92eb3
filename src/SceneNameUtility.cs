using System;

/// <summary>
/// A scene is loaded under the name of its SceneNameType member.
/// </summary>
public static class SceneNameUtility
{
	/// <summary>NONE for a name that is no scene.</summary>
	public static SceneNameType GetSceneTypeByName(string sceneName)
	{
		SceneNameType type;
		if (string.IsNullOrEmpty(sceneName) || !Enum.TryParse(sceneName, false, out type) || !Enum.IsDefined(typeof(SceneNameType), type))
		{
			return SceneNameType.NONE;
		}
		return type;
	}

	public static string GetSceneNameByType(SceneNameType type)
	{
		return type.ToString();
	}
}
