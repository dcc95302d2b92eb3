/*
 * Loads images by id for one kind of picture through two caches: an in-memory Texture2D dictionary
 * and image files on disk. LoadTexture_inner tries memory first, then the cached file, then a
 * download that Downloader saves to the cache path, and finally stores the texture in memory and
 * sets it on the target. textureAccessList orders ids from least to most recently used so the
 * memory cache can be trimmed to maxCacheTextureCount, while DeleteUnusedCacheFiles trims the disk
 * cache to maxSaveImageCount. A limit of zero disables that trimming.
 */
using UnityEngine;
using System.Collections;
using System.IO;


public class SingleTypeImageLoader
{
	/// <summary>
	/// Both formats take the image id as argument {0}; the cache directory is created up front so
	/// downloads can save into it.
	/// </summary>
	public SingleTypeImageLoader(
			string downloadPathFormat,
			string cachePathFormat,
			int maxSaveImageCount = 0,
			int maxCacheTextureCount = 0)
	{
		this.downloadURLFormat = downloadPathFormat;
		this.cachePathFormat = cachePathFormat;
		this.maxSaveImageCount = maxSaveImageCount;
		this.maxCacheTextureCount = maxCacheTextureCount;

		if (cachePathFormat != null)
		{
			cacheDirectoryName = Path.GetDirectoryName(cachePathFormat);
			if (!Directory.Exists(cacheDirectoryName))
			{
				Directory.CreateDirectory(cacheDirectoryName);
			}
		}

		textureDictionary = new System.Collections.Generic.Dictionary<string, Texture2D>();
		textureAccessList = new System.Collections.Generic.List<string>();
	}

	/// <summary>
	/// Deletes at most one file per call, the .png or .jpg with the oldest creation time; e.g. with
	/// a limit of 100 and 103 files, one call leaves 102.
	/// </summary>
	public void DeleteUnusedCacheFiles()
	{
		// キャッシュルールをもとにキャッシュ保存容量を超えているファイルを削除する.
		if (cachePathFormat != null && maxSaveImageCount > 0)
		{
			string[] files = Directory.GetFiles(cacheDirectoryName ,"*.*");
			string[] cacheFiles = System.Array.FindAll(files , name => { return name.EndsWith(".png") || name.EndsWith(".jpg"); });

			if (cacheFiles != null && cacheFiles.Length > maxSaveImageCount)
			{
				string oldCacheFile = null;
				long oldFileTimeTicks = long.MaxValue;
				foreach (string file in cacheFiles)
				{
					FileInfo info = new FileInfo(file);
					long fileTimeTicks = info.CreationTime.Ticks;
					if (fileTimeTicks < oldFileTimeTicks)
					{
						oldCacheFile = file;
						oldFileTimeTicks = fileTimeTicks;
					}
				}

				if (oldCacheFile != null)
				{
					File.Delete(oldCacheFile);
				}
			}
		}
	}

    public IEnumerator LoadTexture(UITexture targetTexture, string imageId, System.Action<bool> completeCallback )
    {
		return LoadTexture_inner(targetTexture, imageId, completeCallback, null);
    }

    public IEnumerator LoadTexture(MeshRenderer targetMeshRenderer, string imageId, System.Action<bool> completeCallback)
    {
		return LoadTexture_inner(targetMeshRenderer, imageId, completeCallback, null);
    }

	public IEnumerator LoadTexture(string imageId, System.Action<Texture2D> completeCallback)
	{
		return LoadTexture_inner(null, imageId, null, completeCallback);
	}

	/// <summary>
	/// Success callbacks get false on failure; the texture callback gets null for an empty id, or
	/// the empty unfilled texture when loading fails.
	/// </summary>
	private IEnumerator LoadTexture_inner(
				object target,
				string imageId,
				System.Action<bool> callbackWithSucceeded,
				System.Action<Texture2D> callbackWithTexture )
	{
		Texture2D tex2D = null;
		bool success = false;

		if (string.IsNullOrEmpty(imageId))
		{
		}
		else if (textureDictionary.ContainsKey(imageId))
		{
			tex2D = textureDictionary[imageId];
			success = true;
		}
		else
		{
			tex2D = new Texture2D(0, 0, TextureFormat.ARGB32, false);

			// check cache..
			string cachePath = null;
			if (!string.IsNullOrEmpty(cachePathFormat))
			{
				int imageIdInt = 0;
				// Numeric ids are formatted as int so numeric format specifiers in the pattern
				// apply.
				if (int.TryParse(imageId, out imageIdInt))
				{
					cachePath = string.Format(cachePathFormat, imageIdInt);
				}
				else
				{
					cachePath = string.Format(cachePathFormat, imageId);
				}
			}
			if ( cachePath != null && File.Exists(cachePath) )
			{
				IEnumerator load = LocalFile2.ReadTexture(cachePath, tex2D, true);
				while (load.MoveNext()) { yield return null; }
				
				success = (load.Current == LocalFile2.SUCCESS_ID);
				// An unreadable cache file is deleted so the download below replaces it.
				if (!success)
				{
					// failed to load...
					File.Delete(cachePath);
				}
			}

			// download image
			if( !success && !string.IsNullOrEmpty( downloadURLFormat ) )
			{
				string url = null;

				int imageIdInt = 0;
				if (int.TryParse(imageId, out imageIdInt))
				{
	                url = string.Format(downloadURLFormat, imageIdInt);
				}
				else
				{
					url = string.Format(downloadURLFormat, imageId);
				}

				Downloader dd = new Downloader();
				string savePath = (cachePathFormat != null) ? cachePath : null;
				IEnumerator it = dd.StartDownload(url, savePath, 8f, 3);
				while (it.MoveNext()) yield return null;

				if (dd.Status == Downloader.Result.OK && dd.bytes != null)
				{
					success = tex2D.LoadImage(dd.bytes);
				}

				// Runs after each download attempt to trim the disk cache.
				DeleteUnusedCacheFiles();
			}

			if (success)
			{
				tex2D.wrapMode = TextureWrapMode.Clamp;
				tex2D.anisoLevel = 4;
				textureDictionary[imageId] = tex2D;
			}
		}

		if (success)
		{
			if (target != null)
			{
				if (target is UITexture)
				{
					(target as UITexture).mainTexture = tex2D;
				}
				else if (target is MeshRenderer)
				{
					(target as MeshRenderer).material.mainTexture = tex2D;
				}
			}

			// update cache texture list
			int accessIndex = textureAccessList.IndexOf(imageId);
			// Moving the id to the end keeps the list least-recent first; e.g. with limit 3 and
			// list [a,b,c], loading d gives [a,b,c,d], so a's texture is destroyed and the list
			// becomes [b,c,d].
			if (accessIndex != -1)
			{
				textureAccessList.RemoveAt(accessIndex);
			}
			textureAccessList.Add(imageId);

			if (maxCacheTextureCount > 0 && textureAccessList.Count > maxCacheTextureCount)
			{
				// remove old texture objects.
				int removeCount = textureAccessList.Count - maxCacheTextureCount;
				for (int i = 0; i < removeCount; i++)
				{
					string targetImageId = textureAccessList[i];
					if (textureDictionary.ContainsKey(targetImageId))
					{
						Object.DestroyImmediate(textureDictionary[targetImageId]);
						textureDictionary.Remove(targetImageId);
					}
				}
				textureAccessList.RemoveRange(0, removeCount);
			}
		}

		if (callbackWithSucceeded != null)
		{
			callbackWithSucceeded.Invoke(success);
		}
		if (callbackWithTexture != null)
		{
			callbackWithTexture.Invoke(tex2D);
		}
	}

	public void ClearTextureCache( string imageId )
	{
		if (textureDictionary.ContainsKey(imageId))
		{
			Object.DestroyImmediate(textureDictionary[imageId]);
			textureDictionary.Remove(imageId);
		}

		// Also drops the id from the access order so it no longer counts toward the limit.
		textureAccessList.RemoveAll(str => { return str.Equals(imageId); });
	}

	public void ClearTextureCacheAll()
	{
		foreach (Texture2D t in textureDictionary.Values)
		{
			Object.DestroyImmediate(t);
		}
		textureDictionary.Clear();
		textureAccessList.Clear();
	}

	/// <summary>
	/// Queues a disk-cache prefetch; the id is formatted as given, without the int conversion
	/// LoadTexture_inner applies.
	/// </summary>
	public void AddDownloadList( ImagePreDownloader downloader, string imageId )
	{
		if( string.IsNullOrEmpty( downloadURLFormat ) || string.IsNullOrEmpty( cachePathFormat ) )
		{
			return;
		}
		string URL = string.Format(downloadURLFormat, imageId);
		string cachePath = string.Format(cachePathFormat, imageId);
		downloader.AddDownloadPath( URL, cachePath );
	}

    private string downloadURLFormat;
	private string cachePathFormat;
	private int maxSaveImageCount;
	private string cacheDirectoryName;
	private int maxCacheTextureCount;
	private System.Collections.Generic.Dictionary<string, Texture2D> textureDictionary;
	private System.Collections.Generic.List<string> textureAccessList;
}
