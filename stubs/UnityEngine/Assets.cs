// Stand-in for Unity's assets: Resources, TextAsset, textures, colliders, PlayerPrefs and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { this.bytes = bytes; text = System.Text.Encoding.UTF8.GetString(bytes); }
		public string text { get; }
		public byte[] bytes { get; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { ARGB32, RGBA32, RGB24 }

	public enum TextureWrapMode { Repeat, Clamp }

	/// <summary>Keeps the size and the encoded bytes it is given; pixels are not decoded beyond the PNG header.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		internal byte[] encoded;

		/// <summary>True for PNG or JPEG data; the size is read from a PNG header.</summary>
		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length > 24 && data[0] == 0x89 && data[1] == (byte)'P';
			bool jpg = data != null && data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8;
			if (!png && !jpg) return false;
			// Only a PNG header sets the size here; after a JPEG, width and height stay as they
			// were, while Unity resizes the texture to the image it decodes.
			if (png)
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			encoded = data;
			return true;
		}
	}

	/// <summary>An asset bundle file: prefabs inside it are blank placeholders named as asked.</summary>
	public class AssetBundle : Object
	{
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			var request = new AssetBundleCreateRequest { isDone = true };
			if (File.Exists(path)) request.assetBundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
			return request;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			// Any name gives a placeholder object, whereas Unity returns null for an asset the
			// bundle lacks.
			if (typeof(T) == typeof(GameObject)) return GameObject.Placeholder(name, false) as T;
			return Resources.Load<T>(name);
		}

		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			var request = new AssetBundleCreateRequest { isDone = true };
			if (binary != null && binary.Length > 0) request.assetBundle = new AssetBundle { name = "memory" };
			return request;
		}
	
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; }
	}

	/// <summary>Resources.Load: a text asset from Resources/ beside the build output; anything else is a blank placeholder.</summary>
	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			foreach (string ext in new[] { ".json", ".txt", ".bytes" })
			{
				string file = Path.Combine(Root, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			if (EngineLoop.prefabs.TryGetValue(path, out Func<GameObject> build)) return build();
			// The game keeps its sounds under Audio/: a sound that is not there is a blank clip.
			if (path.StartsWith("Audio/", StringComparison.Ordinal)) return new AudioClip { name = Path.GetFileName(path) };
			// A missing path gives a blank placeholder here, where Unity returns null.
			return GameObject.Placeholder(Path.GetFileName(path), false);
		}

		public static void UnloadAsset(Object asset) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) return Load(path) as T;
			if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture)) return new Texture2D(2, 2) { name = Path.GetFileName(path) } as T;
			// Other types get a new instance even when nothing is at the path, where Unity returns
			// null.
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	/// <summary>PlayerPrefs kept in memory and written as JSON under persistentDataPath on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				string file = FilePath;
				if (File.Exists(file))
				{
					JsonData data = JsonMapper.ToObject(File.ReadAllText(file));
					foreach (string key in data.Keys)
					{
						JsonData v = data[key];
						values[key] = v.IsInt ? (int)v : v.IsDouble ? (float)(double)v : (object)(string)v;
					}
				}
				return values;
			}
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		internal static void Reset() { values = new Dictionary<string, object>(); }

		public static void SetString(string key, string value) { Values[key] = value; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save()
		{
			var data = new JsonData();
			data.SetJsonType(JsonType.Object);
			foreach (var pair in Values)
				data[pair.Key] = pair.Value is float f ? new JsonData((double)f) : pair.Value is int i ? new JsonData(i) : new JsonData((string)pair.Value);
			File.WriteAllText(FilePath, data.ToJson());
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineLoop.pendingScene = sceneName; }

		/// <summary>An additive load builds the scene beside the current one and keeps what is there.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (mode == LoadSceneMode.Additive)
			{
				// The scene is built at once and the operation is done on return, while in Unity
				// an async load completes on a later frame.
				if (EngineLoop.scenes.TryGetValue(sceneName, out System.Action build)) build();
				return new AsyncOperation { isDone = true };
			}
			EngineLoop.pendingScene = sceneName;
			var op = new AsyncOperation();
			EngineLoop.loads.Add(op);
			return op;
		}
	}
}
