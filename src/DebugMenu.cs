using UnityEngine;

/// <summary>
/// Debug log that is written only in a debug build.
/// </summary>
public static class DebugMenu
{
	public static void Log(object message)
	{
		if (Debug.isDebugBuild) Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		if (Debug.isDebugBuild) Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		if (Debug.isDebugBuild) Debug.LogError(message);
	}
}
