/*
 * Process-wide cache of asset bundles stored under caller-chosen keys. Both load coroutines skip a
 * key that is already stored or still loading, mark it in loadQueueKey while working, store the
 * bundle only if one was produced, and then clear the mark, so a failed load can be tried again.
 * One source is a local file, fetched first through a downloader prefab when missing; the other is
 * Unity's versioned WWW cache. Bundles can be looked up by key or by a secondary search key and
 * unloaded singly or all together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;


public sealed class AssetManager
{
    /// <summary>
    /// searchKey is a secondary tag matched by FindAssetBundle and FindUnloadAssetBundle; loads
    /// that give none use "none".
    /// </summary>
    private class AssetData
    {
        public AssetBundle	bundle;
        public string		searchKey;
    }

    // key:CreateKeyで作られる一意なキー, data:AssetData アセットデータのテーブル.
    private Dictionary<string, AssetData>	assetList;
    
    // ダウンロード中のURL.(Load中のキーを格納していき、assetListに格納されたら削除する).
    private List<string>	loadQueueKey;
    	
	
	// Singleton.
    private static AssetManager instance = new AssetManager();
    
    public static AssetManager GetInstance()
    {
        return instance;
    }

    public static AssetManager I { get { return instance; } }

    
    private AssetManager()
    {
        assetList = new Dictionary<string, AssetData>();
		loadQueueKey = new List<string>();
    }

	/// <summary>
	/// Joins URL and version, e.g. "ui.bundle" with version 3 gives "ui.bundle_3".
	/// </summary>
	public static string CreateKey( string url , int version )
	{
		return url + "_" + version.ToString();
	}

	/// <summary>
	/// The file's bytes are read into memory and opened with LoadFromMemoryAsync; when the file is
	/// absent it is first downloaded to localPath and then read again.
	/// </summary>
	public IEnumerator LoadAssetBundleFromLocal(string localPath, string url, int version, string key, string searchKey = "none")
	{	
		if(assetList.ContainsKey(key) || loadQueueKey.Contains(key))
		{
			yield break;
		}
		
		loadQueueKey.Add(key);
		
		byte[] tmpData = LocalFile.readBinary( localPath );
		if(tmpData!=null)//ファイルが既にあるなら
		{
			yield return null;
			
			Debug.Log("AssetManager:tmpData!=null");
			AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromMemoryAsync(tmpData);
			yield return bundleRequest;
			
			AssetManager.AssetData data = new AssetManager.AssetData();
			data.bundle = bundleRequest.assetBundle;
			data.searchKey = searchKey;
			if(data.bundle != null) assetList.Add(key, data);
			
			loadQueueKey.Remove(key);
		}
		else
		{
			Debug.Log("AssetManager:tmpData==null");
			
			//まずダウンローダインスタンスを作成し、ダウンロード開始。
			GameObject fileloader = (GameObject)GameObject.Instantiate(Resources.Load("EvrelioCommon/DataDownloader"), Vector3.zero, Quaternion.identity);
			EvrelioDataDownloader dounloader = fileloader.GetComponent<EvrelioDataDownloader>();
			dounloader.StartDownload(localPath,url);
			//ダウンロードが終了するまで処理を待つ
			while (!dounloader.isDone()){
				yield return null;
			}
			// On a download error the key leaves the queue with nothing stored, so IsDone stays
			// false for it.
			if(dounloader.isError()){
				Debug.Log("AssetManager:downloderError()");
				loadQueueKey.Remove(key);
			}else{
				tmpData = LocalFile.readBinary( localPath );
				yield return null;
				
				AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromMemoryAsync(tmpData);
				yield return bundleRequest;
				
				
				AssetManager.AssetData data = new AssetManager.AssetData();
				data.bundle = bundleRequest.assetBundle;
				data.searchKey = searchKey;
				if(data.bundle != null) assetList.Add(key, data);
				
				loadQueueKey.Remove(key);
			}
			Object.Destroy(dounloader);
			Object.Destroy(fileloader);
		}
	}	
	
	
	public IEnumerator LoadAssetBundleCacheOrDownload(string url, int version, string key, string searchKey = "none")
	{
		if(assetList.ContainsKey(key) || loadQueueKey.Contains(key))
		{
			yield break;
		}

		loadQueueKey.Add( key );

		Debug.Log("AssetManager:LoadFromCacheOrDownload");
		Debug.Log("url:"+url);
		
		//使われているバージョン (240) が host で構築されたバージョン (230) より新しいです と出たときには、WWW.LoadFromCacheOrDownload に渡す　version の値が大きすぎます。
			//version は０から始めてください。
		using( WWW www = WWW.LoadFromCacheOrDownload(url, version) )
		{
			yield return www;
			
			// The key is freed before throwing, so the exception ends the calling coroutine while
			// a later call can still load the same key.
			if (www.error != null)
			{
				// something went wrong!
				loadQueueKey.Remove(key);
				throw new UnityException("WWW download had an error:" + www.error);
			}
			
			AssetBundle bundleRequest = www.assetBundle;
			yield return bundleRequest;
			
			AssetManager.AssetData data = new AssetManager.AssetData();
			data.bundle = bundleRequest;
			data.searchKey = searchKey;
			if(data.bundle != null) assetList.Add(key, data);
			
			loadQueueKey.Remove(key);
		}
	}
	
	
	
	
	/// <summary>
	/// True only once a bundle is stored; a key still loading, or whose load failed, reports false.
	/// </summary>
	public bool IsDone( string key )
	{
		if( ( assetList != null ) && ( assetList.ContainsKey( key ) ) )
		{
			return true;
		}

		return false;
	}

	public AssetBundle GetAssetBundle( string key )
    {
		AssetData data = null;
        assetList.TryGetValue(key, out data);
        
        return data != null ? data.bundle : null;
    }
	
	/// <summary>
	/// Returns the first match met while enumerating the dictionary, or null when none matches.
	/// </summary>
	public AssetBundle FindAssetBundle( string searchKey )
    {		
		foreach(KeyValuePair<string, AssetData> pair in assetList)
		{
			AssetData data = pair.Value;
			if(data.searchKey == searchKey)
			{
				return data.bundle;
			}
		}
		
		return null;
	}

    public void	UnloadAssetBundle( string key, bool bAllObject = false )
    {
		AssetBundle assetBundle = GetAssetBundle(key);
		if(	assetBundle != null )
		{
		    assetBundle.Unload( bAllObject );
		    assetList.Remove( key );
		}
    }

	/// <summary>
	/// Only the first matching entry is unloaded; breaking right after Remove keeps the loop from
	/// going on over a changed dictionary.
	/// </summary>
	public void FindUnloadAssetBundle(string searchKey, bool bAllObject = false)
	{
		foreach(KeyValuePair<string, AssetData> pair in assetList)
		{
			AssetData data = pair.Value;
			if(data.searchKey == searchKey)
			{
				data.bundle.Unload( bAllObject );
				assetList.Remove( pair.Key );
                break;
            }
        }
    }

    /// <summary>
    /// Keys still in loadQueueKey are not touched, so a load in progress can still add its bundle
    /// after this.
    /// </summary>
    public void UnloadAssetBundleAll(bool bAllObject = false)
    {
		Debug.Log("UnloadAssetBundleAll --------");
        foreach (KeyValuePair<string, AssetData> pair in assetList)
        {
            AssetData data = pair.Value;
            data.bundle.Unload(bAllObject);
        }
		
		assetList.Clear();
    }
    
    /// <summary>
    /// Clears Unity's download cache that LoadFromCacheOrDownload uses and returns Unity's result.
    /// </summary>
    public static bool CleanCache ()
	{
		return Caching.CleanCache();		
	}
}
