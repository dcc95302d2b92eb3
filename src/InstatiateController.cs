/*
 * Loads NGUI atlases from asset bundles on demand and swaps them into the sprites of freshly
 * instantiated objects. Instantiate clones a prefab and starts PreparingSprites, which starts one
 * LoadAtlas coroutine per atlas name not yet known, then waits for each load and assigns the
 * loaded UIAtlas to the sprite. All load state lives in _Atlases, keyed by atlas name, moving from
 * None to Loading to Loaded or Error. Refresh, ClearAtlasCacheByName and AtlasDictionaryClear
 * destroy cached atlases so they load again, and bundles are read from persistent storage after
 * being downloaded when absent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class InstatiateController : SingletonBehaviour<InstatiateController>
{
    /// <summary>
    /// When true, sprites whose atlas ended in Error are skipped silently instead of logging a
    /// warning.
    /// </summary>
    public bool IgnoreIfAtlasNotFound = false;

	private enum LoadStatus
	{
		None,
		Loading,
		Loaded,
		Error
	}

	private class AtlasItem
	{
		public UIAtlas Atlas;
		public LoadStatus Status;
	}

	/// <summary>
	/// Atlas names that AtlasDictionaryClear keeps unless it is asked to destroy protected ones
	/// too.
	/// </summary>
	private List<string> _ProtectedAtlasNames = new List<string>();
	/// <summary>
	/// Atlas names that are never loaded or swapped and are left out of the usingPrefabNames list.
	/// </summary>
	private List<string> _IgnoreAtlasNames = new List<string>();
    /// <summary>
    /// Atlas names LoadAtlas never downloads; for these it goes straight to reading the local
    /// bundle path.
    /// </summary>
    private List<string> _NotDownloadOnDemandAtlasNames = new List<string>();
	private Dictionary<string, AtlasItem> _Atlases = new Dictionary<string, AtlasItem>();

	/// <summary>
	/// Creates the entry on first use; a null atlas argument keeps any atlas already stored, so a
	/// status change alone never drops a loaded atlas.
	/// </summary>
	private void SetAtlasStatus(string name, LoadStatus s, UIAtlas atlas = null)
	{
		if( ! _Atlases.ContainsKey( name ) )
		{
			_Atlases[name] = new AtlasItem();
			_Atlases[name].Status = s;
		}
		else
		{
			_Atlases[name].Status = s;
		}

		if( atlas != null )
		{
			_Atlases[name].Atlas = atlas;
		}
	}

	private LoadStatus GetAtlasStatus(string name)
	{
		if (! _Atlases.ContainsKey(name))
		{
			return LoadStatus.None;
		}
		else
		{
			return _Atlases[name].Status;
		}
	}

	private UIAtlas GetAtlas(string name)
	{
		if (! _Atlases.ContainsKey(name))
		{
			return null;
		}
		else
		{
			return _Atlases[name].Atlas;
		}
	}

	/// <summary>
	/// Estimates memory at 4 bytes per pixel over loaded textures; e.g. one 1024x1024 texture gives
	/// 4194304 bytes, reported as 4096 KB.
	/// </summary>
	private string GetAtlasesInfo()
	{
		int usedByte = 0;
		int count = 0;
		foreach( AtlasItem a in _Atlases.Values )
		{
			if( a.Atlas == null || a.Atlas.texture == null )
			{
				continue;
			}

			count++;
			usedByte += a.Atlas.texture.width * a.Atlas.texture.height * 4;
		}
		return "Count=" + count + ", Used=" + usedByte / 1024 + " KB";
	}

	// Asset Bundle
	private string PlatformExtention
	{
		get
		{
			if (PlatformPlugin.GetPlatformID() == PlatformPlugin.Platform.AmazonAppStore)
			{
				return "app";
			}
			return "ggl";
		}
	}

	/// <summary>
	/// The name is lowercased and mapped to a bundle file name by AtlasUtility, then placed at the
	/// persistent data path under Asset with extension ggl, or app when the platform is
	/// AmazonAppStore.
	/// </summary>
	private string GetAtlasPath(string atlasName)
	{
		string atlasNameLowerCase = atlasName.ToLower();
		string assetBundleName = AtlasUtility.GetAssetBundleFileNameByAtlasName(atlasNameLowerCase);
		return string.Format("{0}/Asset/{1}.{2}", PlatformPlugin.GetPersistentDataPath(), assetBundleName, PlatformExtention);
	}

	/// <summary>
	/// Same layout as GetAtlasPath but rooted at the image server, so a download lands at the path
	/// LoadAtlas later reads.
	/// </summary>
	private string GetAtlasURL(string atlasName)
	{
		string atlasNameLowerCase = atlasName.ToLower();
		string assetBundleName = AtlasUtility.GetAssetBundleFileNameByAtlasName(atlasNameLowerCase);
		return string.Format("{0}/Asset/{1}.{2}", ImageLoader.IMAGE_SERVER_ROOT, assetBundleName, PlatformExtention);
	}

	protected override void Awake ()
	{
		base.Awake ();

		_ProtectedAtlasNames.Add("main_menu_atlas");
		_ProtectedAtlasNames.Add("main_menu_effect_atlas");
		_ProtectedAtlasNames.Add("status_bar_atlas");		// 必ず上と一緒にロードされるためいらない？

		_IgnoreAtlasNames.Add ("boot_atlas");
		_IgnoreAtlasNames.Add ("top_atlas");
		_IgnoreAtlasNames.Add("scene_transition_atlas");
		_IgnoreAtlasNames.Add("common_popup_atlas");

        _NotDownloadOnDemandAtlasNames.Add("main_menu_atlas");
        _NotDownloadOnDemandAtlasNames.Add("main_menu_effect_atlas");
        _NotDownloadOnDemandAtlasNames.Add("status_bar_atlas");
        // ホームはよくonDemand対象になっていたため、NG対象に追加しておく
        _NotDownloadOnDemandAtlasNames.Add("home_atlas");
        _NotDownloadOnDemandAtlasNames.Add("download_atlas");
    }

	/// <summary>
	/// Atlas swapping runs after this returns, so the caller gets the clone while its sprites may
	/// still show their prefab atlases for some frames.
	/// </summary>
	public GameObject Instantiate(Object obj)
	{
		GameObject go = Object.Instantiate(obj) as GameObject;

		UISprite[] sprites = go.GetComponentsInChildren<UISprite> (true);
		StartCoroutine (PreparingSprites (sprites));

		return go;
	}

	/// <summary>
	/// Also reports each distinct non-ignored atlas name used by the clone's sprites, in first-seen
	/// order; sprites without an atlas are skipped.
	/// </summary>
	public GameObject Instantiate(Object obj, out List<string> usingPrefabNames)
	{
		GameObject go = Object.Instantiate(obj) as GameObject;

		UISprite[] sprites = go.GetComponentsInChildren<UISprite> (true);

		usingPrefabNames = new List<string>();
		foreach( UISprite sprite in sprites )
		{
			if (null == sprite.atlas) continue;
			string targetAtlasName = sprite.atlas.name;

			if (( ! usingPrefabNames.Contains( targetAtlasName )) && ( ! _IgnoreAtlasNames.Contains( targetAtlasName )))
			{
				usingPrefabNames.Add( targetAtlasName );
			}
		}

		StartCoroutine (PreparingSprites (sprites));

		return go;
	}

	/// <summary>
	/// Forces a reload of one atlas: the cached copy is destroyed first, then every sprite under
	/// obj, except those in ignoreChildObjects, gets the reloaded atlas whatever atlas it had
	/// before.
	/// </summary>
	public void Refresh(GameObject obj, string atlasName, List<UISprite> ignoreChildObjects = null)
	{
		ClearAtlasCacheByName(atlasName);
		UISprite[] sprites = obj.GetComponentsInChildren<UISprite> (true);
		List<UISprite> sprltList = new List<UISprite> (sprites);
		if (ignoreChildObjects != null)
		{
			foreach (UISprite sprite in ignoreChildObjects)
			{
				if (null != sprite)
				{
					sprltList.Remove(sprite);
				}
			}
		}
		StartCoroutine (PreparingSprites (sprltList.ToArray(), atlasName));
	}

	/// <summary>
	/// Does nothing while the atlas is still Loading or was never requested, so an in-flight
	/// LoadAtlas keeps its entry; after removal the status reads None and the next request loads
	/// again.
	/// </summary>
	public void ClearAtlasCacheByName(string atlasName)
	{
        if (!IsLoadFinished(atlasName))
        {
            return;
        }
		if (_Atlases.ContainsKey(atlasName))
		{
			AtlasItem atlasItem = _Atlases[atlasName];
			if (atlasItem.Atlas != null && atlasItem.Atlas.texture != null)
			{
				DestroyImmediate (atlasItem.Atlas.texture,true);
			}

			if (atlasItem.Atlas != null)
			{
				DestroyImmediate (atlasItem.Atlas, true);
			}

			_Atlases.Remove(atlasName);
		}
	}

	/// <summary>
	/// Error counts as finished, so callers waiting on this also stop for failed loads.
	/// </summary>
	public bool IsLoadFinished(string atlasName)
	{
		LoadStatus ls = GetAtlasStatus(atlasName);
		return (ls == LoadStatus.Loaded || ls == LoadStatus.Error);
	}

	/// <summary>
	/// The first pass starts all needed loads so several atlases load in parallel; the second pass
	/// waits on each in turn and assigns it.
	/// </summary>
	private IEnumerator PreparingSprites(UISprite[] sprites, string manualAtlasName = null)
	{
		foreach (UISprite sprite in sprites)
		{
			if (manualAtlasName == null)
			{
				if( sprite.atlas == null )
				{
					continue;
				}
				
				string atlasName = sprite.atlas.name;
				if( _IgnoreAtlasNames.Contains( atlasName ) )
				{
					continue;
				}
				
				if (GetAtlasStatus(atlasName) == LoadStatus.None)
				{
					// LoadAtlas sets Loading before its first yield, so a later sprite with the
					// same atlas sees Loading and starts no duplicate load.
					StartCoroutine(LoadAtlas(atlasName));
				}
			}
			else
			{
				if (GetAtlasStatus(manualAtlasName) == LoadStatus.None)
				{
					StartCoroutine(LoadAtlas(manualAtlasName));
				}
			}
		}
		
		foreach (UISprite sprite in sprites)
		{
			string atlasName = null;
			if (manualAtlasName == null)
			{
				if( sprite.atlas == null )
				{
					continue;
				}

				atlasName = sprite.atlas.name;
				if( _IgnoreAtlasNames.Contains( atlasName ) )
				{
					continue;
				}
			}
			else
			{
				atlasName = manualAtlasName;
			}
			
			// Polls once per frame until the load coroutine sets Loaded or Error.
			while (GetAtlasStatus(atlasName) == LoadStatus.Loading)
			{
				yield return null;
			}
			
			if (GetAtlasStatus(atlasName) != LoadStatus.Loaded)
			{
				if ( ! IgnoreIfAtlasNotFound )
				{
					DebugMenu.LogWarning("CAN NOT attach Atlas: " + atlasName + "(" + sprite.gameObject.name + ")");
				}
				continue;
			}
			else
			{
				UIAtlas loaded = GetAtlas(atlasName);
				sprite.atlas = loaded;

			}
		}
	}

	private IEnumerator LoadAtlas(string atlasName)
	{
		// Guards against a second coroutine for the same name.
		if (GetAtlasStatus(atlasName) != LoadStatus.None)
		{
			yield break;
		}
		SetAtlasStatus(atlasName, LoadStatus.Loading);

		string path = GetAtlasPath(atlasName);
		// The local file is used when present or when the name is in the no-download list;
		// otherwise it is downloaded to path first, and a failed download leaves this false so the
		// status ends as Error.
		bool existsFile = false;
		// ここから先はUNITY_EDITORも実機と同じバイナリダウンロード
		if (! System.IO.File.Exists(path) && ! _NotDownloadOnDemandAtlasNames.Contains(atlasName) )
		{
			Downloader dd = new Downloader();
			string url = GetAtlasURL(atlasName);
			IEnumerator it = dd.StartDownload(url, path, 8f, 3);
			while (it.MoveNext()) yield return null;
			
			if (dd.Status == Downloader.Result.OK && dd.bytes != null)
			{
				existsFile = true;
			}
		}
		else
		{
			existsFile = true;
		}

		AssetBundleCreateRequest req = null;
		UIAtlas atlas = null;
		if( existsFile )
		{
			int retryCount = 0;
			// Up to three attempts; a bundle that opens but lacks a GameObject named after the
			// atlas carrying a UIAtlas is unloaded before the next try.
			while( retryCount < 3 )
			{
				req = null;
				atlas = null;
				// プリロード
				req = AssetBundle.LoadFromFileAsync(path);
				while (! req.isDone)
				{
					yield return null;
				}
				if (req != null && req.assetBundle != null)
				{
					// main atlas
					GameObject atlasObj = req.assetBundle.LoadAsset<GameObject>(atlasName);
					if (null != atlasObj)
					{
						atlas = atlasObj.GetComponent<UIAtlas>();
					}
				}
				if( atlas != null )
				{
					break;
				}
				else if (req != null && req.assetBundle != null)
				{
					req.assetBundle.Unload(false);
				}
				retryCount++;
			}
		}

		if (atlas == null)
		{
			SetAtlasStatus(atlasName, LoadStatus.Error);
		}
		else
		{
			SetAtlasStatus(atlasName, LoadStatus.Loaded, atlas);
		}

		// Unload(false) frees the bundle but keeps the atlas already loaded from it, which stays
		// referenced in _Atlases.
		if (req != null && req.assetBundle != null)
		{
			req.assetBundle.Unload(false);
		}
	}

	/// <summary>
	/// Entries without an atlas, still Loading or in Error, are dropped too, so those names load
	/// again next time; protected entries are re-added under their atlas object's name with their
	/// status unchanged.
	/// </summary>
	public void AtlasDictionaryClear( bool destoryProteced = false )
	{
		List<AtlasItem> protectList = new List<AtlasItem> ();
		foreach( AtlasItem a in _Atlases.Values )
		{
			if( a.Atlas == null )
			{
				continue;
			}
			
			if( ! destoryProteced && _ProtectedAtlasNames.Contains( a.Atlas.name ) )
			{
				protectList.Add( a );
			}
			else
			{
				a.Status = LoadStatus.None;

				if( a.Atlas != null && a.Atlas.texture != null )
				{
					DestroyImmediate (a.Atlas.texture,true);
				}
				if(a.Atlas != null )
				{
					DestroyImmediate (a.Atlas, true);
				}
			}
		}
		
		_Atlases.Clear();
		
		foreach( AtlasItem a in protectList )
		{
			_Atlases.Add( a.Atlas.name, a );
		}
	}
}
