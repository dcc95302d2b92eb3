/*
 * Builds two lookup tables of display text, one for BGM and one for SE, each held as a parsed JSON
 * tree. Awake parses the bundled resources first and then calls ReloadJson, which overlays the
 * JSON files from the persistent data folder, so a downloaded entry replaces the bundled entry
 * with the same top-level key. GetSEText and GetBgmText resolve a slash-separated key path against
 * the matching tree.
 */
using System.IO;
using LitJson;
using UnityEngine;

public class SceneSoundTextController : SingletonBehaviour<SceneSoundTextController>
{
	/// <summary>
	/// Starts as an empty JsonData so lookups still have a tree to search when the bundled asset is
	/// missing.
	/// </summary>
	private JsonData bgmTextJson = new JsonData();
	private JsonData seTextJson = new JsonData();

	public const string LOCAL_BGM_JSON_PATH = "DummyText/bgm_text";
	public const string LOCAL_SE_JSON_PATH = "DummyText/se_text";

	public string DOWNLOAD_BGM_JSON_PATH
	{
		get
		{
			return Path.Combine(PlatformPlugin.GetPersistentDataPath(), "Text/bgm_text");
		}
	}

	public string DOWNLOAD_SE_JSON_PATH
	{
		get
		{
			return Path.Combine(PlatformPlugin.GetPersistentDataPath(), "Text/se_text");
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// LocalJsonのロード
		TextAsset bgmAsset = Resources.Load(LOCAL_BGM_JSON_PATH) as TextAsset;
		if (bgmAsset != null)
		{
			this.bgmTextJson = JsonMapper.ToObject(bgmAsset.text);
		}
		TextAsset seAsset = Resources.Load(LOCAL_SE_JSON_PATH) as TextAsset;
		if (seAsset != null)
		{
			this.seTextJson = JsonMapper.ToObject(seAsset.text);
		}

		// DownloadJsonのロード
		ReloadJson();
	}

	/// <summary>
	/// テキストの再ロードを行う
	/// </summary>
	public void ReloadJson()
	{
		// Can be called again at any time. Only top-level keys are copied, so a downloaded nested
		// object replaces the whole bundled subtree instead of merging into it.
		if (File.Exists(DOWNLOAD_BGM_JSON_PATH))
		{
			JsonData bgmJson = JsonMapper.ToObject(File.ReadAllText(DOWNLOAD_BGM_JSON_PATH));
			foreach (string key in bgmJson.Keys)
			{
				this.bgmTextJson[key] = bgmJson[key];
			}
		}

		if (File.Exists(DOWNLOAD_SE_JSON_PATH))
		{
			JsonData seJson = JsonMapper.ToObject(File.ReadAllText(DOWNLOAD_SE_JSON_PATH));
			foreach (string key in seJson.Keys)
			{
				this.seTextJson[key] = seJson[key];
			}
		}
	}

	/// <summary>
	/// SE文章テキストを取得
	/// </summary>
	/// <param name="key">欲しいキー</param>
	/// <returns>文章</returns>
	public string GetSEText(string key)
	{
		return this.GetText(key, this.seTextJson);
	}

	/// <summary>
	/// BGM文章テキストを取得
	/// </summary>
	/// <param name="key">欲しいキー</param>
	/// <returns>文章</returns>
	public string GetBgmText(string key)
	{
		return this.GetText(key, this.bgmTextJson);
	}

	/// <summary>
	/// Jsonからテキストを取得
	/// </summary>
	/// <param name="key">Json階層を/で区切ったキー</param>
	/// <param name="targetJson">読み込み対象のJson</param>
	/// <returns>テキスト</returns>
	private string GetText(string key, JsonData targetJson)
	{
		if (targetJson == null)
		{
			DebugMenu.LogError("SceneSoundTextController:定義ファイルのロードに失敗しています.");
			return string.Empty;
		}

		// Example: "title/01" splits into "title" and "01". The loop descends into the "title"
		// node and returns the text stored under "01".
		string[] hierarchyKeys = key.Split('/');
		JsonData textJson = targetJson;
		JsonData temp = null;
		// KeyはHierarchy構造になっているので、先頭から順にデータを取得して、存在確認していく
		for (int i = 0; i < hierarchyKeys.Length; i++) {
			// Jsonから存在チェック
			if (textJson.TryGetValue(hierarchyKeys[i], out temp) && temp != null) {
				// 最終Key
				if (i == hierarchyKeys.Length - 1) {
					return temp.ToString();
				}
				else {
					textJson = temp;
				}
			} else {
				// A missing or null node at any level stops the walk, logs the full key and
				// returns an empty string.
				DebugMenu.LogError(string.Format("SceneSoundTextController:キー\"{0}\"が見つかりませんでした", key));
				return string.Empty;
			}
		}

		// Split always returns at least one part, so the loop returns before reaching this line.
		return string.Empty;
	}
}
