// Stand-in for Unity's Time, Application, Screen, Input and the attributes the game's code carries.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		/// <summary>
		/// Every frame lasts exactly a thirtieth of a second, scaled by timeScale, whatever real
		/// time passes; Unity measures the real frame time instead.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f * timeScale; } }
		public static float unscaledDeltaTime { get { return 1f / 30f; } }
		public static float unscaledTime { get; private set; }
		/// <summary>Real seconds since the start, as in Unity: network timeouts count these.</summary>
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			unscaledTime += 1f / 30f;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, WindowsPlayer, OSXEditor }

	public static class Application
	{
		internal static bool quitRequested;
		internal static readonly List<string> openedUrls = new List<string>();

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = 30;
		public static string loadedLevelName { get; internal set; } = "";
		public static string version { get { return "1.0.0"; } }

		public static string persistentDataPath { get { return Folder("GAME_DATA_PATH", "game-data"); } }
		public static string temporaryCachePath { get { return Folder("GAME_CACHE_PATH", "game-cache"); } }

		static string Folder(string setting, string fallback)
		{
			string path = Environment.GetEnvironmentVariable(setting);
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), fallback);
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// The URL is only recorded; nothing is opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { openedUrls.Add(url); }

		/// <summary>
		/// Only the request is recorded; Unity's Quit ends the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }

	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public enum KeyCode { None, Escape, Return, Space }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

		/// <summary>Holds the key down for the next frame (the host's part).</summary>
		internal static void Press(KeyCode key) { held.Add(key); }

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		internal static void EndFrame() { held.Clear(); }
		internal static void Reset() { EndFrame(); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { internal readonly Type type; public RequireComponent(Type type) { this.type = type; } }
}
