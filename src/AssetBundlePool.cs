using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads a prefab from the asset bundle of the same name and hands over an instance of it.
/// Permanent bundles stay loaded for later calls; Temporary ones are unloaded after use.
/// </summary>
public class AssetBundlePool : MonoBehaviour
{
	public enum StayType
	{
		Permanent,
		Temporary,
	}

	private static AssetBundlePool _Instance;

	private readonly Dictionary<string, AssetBundleLoader> permanent = new Dictionary<string, AssetBundleLoader>();

	public static AssetBundlePool Singleton()
	{
		if (_Instance == null)
		{
			_Instance = FindObjectOfType<AssetBundlePool>();
		}
		if (_Instance == null)
		{
			GameObject obj = new GameObject("AssetBundlePool");
			DontDestroyOnLoad(obj);
			_Instance = obj.AddComponent<AssetBundlePool>();
		}
		return _Instance;
	}

	/// <summary>
	/// Calls onLoaded with a new instance of the prefab, or with null when it cannot be loaded.
	/// </summary>
	public IEnumerator Load(string name, StayType stayType, Action<GameObject> onLoaded)
	{
		AssetBundleLoader loader;
		if (!permanent.TryGetValue(name, out loader))
		{
			loader = gameObject.AddComponent<AssetBundleLoader>();
			yield return StartCoroutine(loader.LoadAssetBundle(name));
			if (stayType == StayType.Permanent)
			{
				permanent[name] = loader;
			}
		}

		GameObject prefab = loader.LoadPrefab(name);
		GameObject obj = prefab != null ? (GameObject)Instantiate(prefab) : null;
		if (stayType == StayType.Temporary)
		{
			loader.Unload();
			Destroy(loader);
		}
		onLoaded(obj);
	}
}
