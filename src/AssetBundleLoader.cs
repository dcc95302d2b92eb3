/*
 * Keeps one asset bundle loaded at a time. LoadAssetBundle unloads the previous bundle, downloads
 * the named file into persistent storage when it is not there yet, then opens it from disk, and
 * LoadPrefab reads prefabs from whichever bundle is current. Names found in the config map are
 * swapped for their file names, and the file extension depends on the store the app runs on.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class AssetBundleLoader : MonoBehaviour
{
	AssetBundle currentAssetBundle;

	/// <summary>
	/// Amazon builds use the "app" extension and every other platform "ggl", for both the local and
	/// the remote file.
	/// </summary>
	string PlatformExtention
	{
		get
		{
			if(PlatformPlugin.Platform.AmazonAppStore == PlatformPlugin.GetPlatformID())
			{
				return("app");
			}
			else
			{
				return("ggl");
			}
		}
	}

	// アセットバンドルファイルのローカルパスを返す.
	string GetFileLocalPath(string assetName)
	{
		string fileName = GetAssetBundleFileName(assetName);
		return string.Format("{0}/Asset/{1}.{2}" , PlatformPlugin.GetPersistentDataPath() , fileName , PlatformExtention);
	}

	// リモートのURLを返す.
	string GetFileURL(string assetName)
	{
		string fileName = GetAssetBundleFileName(assetName);
		return string.Format("{0}/Asset/{1}.{2}", ImageLoader.IMAGE_SERVER_ROOT, fileName, PlatformExtention); 
	}
	
	static string GetAssetBundleFileName(string assetName)
	{
		if (Config.ASSETBUNDLE_NAME_TO_FILE_MAP.ContainsKey(assetName))
		{
			return Config.ASSETBUNDLE_NAME_TO_FILE_MAP[assetName];
		}
		
		return assetName;
	}
	
	public IEnumerator LoadAssetBundle(string assetBundlePath)
	{
		if(null != currentAssetBundle)
		{
			Unload();	// 旧ファイルを消しておく.
		}
		
		// ローカルに格納しているフォルダ.
		string localPath = GetFileLocalPath(assetBundlePath);

		bool existsFile = false;
		if( !File.Exists(localPath) )
		{
			//	サーバからダウンロードしてキャッシュに保存.
			Downloader dd = new Downloader();
			string url = GetFileURL(assetBundlePath);

			IEnumerator it = dd.StartDownload(url, localPath, TIMEOUT, TRIES);
			// Each step of the download takes one frame; the inner value is not passed through.
			while(it.MoveNext())
			{
				yield return null;
			}

			if(dd.Status == Downloader.Result.OK && dd.bytes != null)
			{
				existsFile = true;
			}
		}
		else
		{
			existsFile = true;
		}

		AssetBundleCreateRequest request = null;

		if(existsFile)
		{
			int retryCount = 0;
			// Up to three attempts to open the file; the loop stops at the first one that yields a
			// bundle.
			while(retryCount < TRIES)
			{
				request = null;					// リセット.
				request = AssetBundle.LoadFromFileAsync( localPath );
				
				while( !request.isDone ) 
				{
					yield return null;
				}

				if(request != null && request.assetBundle != null)
				{
					break;		// ロード成功.
				}

				retryCount++;
			}			
		}

		// ロードに失敗した場合でも、ゲーム側のnullチェックを通すようにする.
		if(request != null)
		{
			// If every attempt failed this stores null, which leaves the loader in its unloaded
			// state.
			currentAssetBundle = request.assetBundle;
		}
	}
	
	public GameObject LoadPrefab(string prefabName)
	{
		if(null != currentAssetBundle)
		{
			GameObject prefab=currentAssetBundle.LoadAsset<GameObject>(prefabName);
			if(null != prefab)
			{
				return prefab;
			}
			else
			{
				return null;
			}
		}
		else
		{
			return null;
		}
	}
	
	public void Unload()
	{
		if(null != currentAssetBundle)
		{
			// false keeps objects already loaded from the bundle alive.
			currentAssetBundle.Unload(false);
		}
		currentAssetBundle=null;
	}
	
	private const float TIMEOUT = 8f; 
	private const int TRIES = 3;
}
