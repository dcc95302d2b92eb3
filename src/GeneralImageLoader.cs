/*
 * Loads general-purpose images by a name relative to IMAGE_SERVER_ROOT and stores them under
 * either the persistent data path or the temporary cache path, with one SingleTypeImageLoader per
 * folder. Loads validate the name with IsValidImageName and choose a loader from SaveDirectoryType
 * via GetTargetImageLoader. They then pass up each value the loader's iterator yields, so the
 * outer coroutine drives the download. Queueing for pre-download uses the same choice of loader,
 * while both clear methods act on the two loaders together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 汎用画像のローダー
/// </summary>
public class GeneralImageLoader
{
	public GeneralImageLoader()
	{
		// Application.persitentDataPath使うために関数内でインスタンス生成する
		persistentPathLoader = new SingleTypeImageLoader(
				 ImageLoader.IMAGE_SERVER_ROOT + "{0}",
				 PlatformPlugin.GetPersistentDataPath() + "{0}", 0, 0);

		// The server template matches persistentPathLoader; the two differ only in local root, so
		// a name can end up in either folder.
		cachePathLoader = new SingleTypeImageLoader(
				 ImageLoader.IMAGE_SERVER_ROOT + "{0}",
				 PlatformPlugin.GetTemporaryCachePath() + "{0}", 0, 0);
	}
	
	/// <summary>
	/// 汎用画像の読み込み
	/// </summary>
	/// <param name="targetTexture">テクスチャに設定するコンポーネント</param>
	/// <param name="imageName">画像の名称</param>
	/// <param name="completeCallback">読み込み完了時のコールバック</param>
	public IEnumerator LoadImage(UITexture targetTexture, string imageName, 
		Action<bool> completeCallback, 
		ImageLoader.SaveDirectoryType saveType = ImageLoader.SaveDirectoryType.PERSISTENT)
	{
		// Because this is an iterator, validation waits for the first MoveNext; an invalid name
		// finishes it with no yield and no call to completeCallback.
		if (!IsValidImageName(imageName))
		{
			yield break;
		}
		
		SingleTypeImageLoader targetLoader = GetTargetImageLoader(saveType);
		IEnumerator iter = targetLoader.LoadTexture(targetTexture, imageName, completeCallback);
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}

	/// <summary>
	/// saveType has no default in this overload, unlike the UITexture and Texture2D ones.
	/// </summary>
	public IEnumerator LoadImage(MeshRenderer targetTexture, string imageName,
		Action<bool> completeCallback, ImageLoader.SaveDirectoryType saveType)
	{
		if (!IsValidImageName(imageName))
		{
			yield break;
		}
		
		SingleTypeImageLoader targetLoader = GetTargetImageLoader(saveType);
		IEnumerator iter = targetLoader.LoadTexture(targetTexture, imageName, completeCallback);
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}

	public IEnumerator LoadImage(string imageName, Action<Texture2D> completeCallback, 
		ImageLoader.SaveDirectoryType saveType = ImageLoader.SaveDirectoryType.PERSISTENT)
	{
		if (!IsValidImageName(imageName))
		{
			yield break;
		}
		
		SingleTypeImageLoader targetLoader = GetTargetImageLoader(saveType);
		IEnumerator iter = targetLoader.LoadTexture(imageName, completeCallback);
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}

	/// <summary>
	/// ダウンロード対象リストに画像名を追加
	/// </summary>
	/// <param name="downloader">先読みダウンローダー</param>
	/// <param name="imageName">画像名</param>
	/// <param name="saveType">画像の保存先</param>
	public void AddDownloadList(ImagePreDownloader downloader, string imageName,
		ImageLoader.SaveDirectoryType saveType)
	{
		// This path does no name validation, unlike LoadImage.
		SingleTypeImageLoader targetLoader = GetTargetImageLoader(saveType);
		targetLoader.AddDownloadList(downloader, imageName);
	}
	
	/// <summary>
	/// 全てのキャッシュを削除する
	/// </summary>
	public void ClearTextureCacheAll()
	{
		persistentPathLoader.ClearTextureCacheAll();
		cachePathLoader.ClearTextureCacheAll();
	}
	
	/// <summary>
	/// 指定のキャッシュを削除する
	/// </summary>
	public void ClearTextureCache(string imageName)
	{
		// Both loaders are told to clear, since either folder may hold the name.
		persistentPathLoader.ClearTextureCache(imageName);
		cachePathLoader.ClearTextureCache(imageName);
	}

	/// <summary>
	/// 無効な画像名でないか調べる
	/// </summary>
	/// <param name="imageName">画像の名</param>
	/// <returns>有効だったらtrue</returns>
	private bool IsValidImageName(string imageName)
	{
		if (String.IsNullOrEmpty(imageName))
		{
			DebugMenu.LogWarning("GeneralImageLoader:画像名が空です.");
			return false;
		}
		
		try
		{
			// Path.GetFileNameでディレクトリ操作の有無を確認する
			// ファイル名の無い、ディレクトリ指定だったら、空文字が返る. ex.(/WebView/)
			string fileName = System.IO.Path.GetFileName(imageName);
			// "/WebView/" yields "" from GetFileName and is refused as a folder; "banner/top.png"
			// yields "top.png" and is accepted with its subfolder intact.
			if (string.IsNullOrEmpty(fileName))
			{
				DebugMenu.LogWarning(
					"GeneralImageLoader:画像名にディレクトリを指定しています. imageName:" + imageName);
				return false;
			}

			// 拡張子なしのファイル名を渡されたときの確認
			if (fileName.Equals(".png") || fileName.Equals(".jpg"))
			{
				DebugMenu.LogWarning("GeneralImageLoader:画像名が無効です. imageName:" + imageName);
				return false;
			}
		}
		catch (System.ArgumentException)
		{
			// Path.GetFileName使った時の文字チェック
			DebugMenu.LogWarning(
				"GeneralImageLoader:画像名に無効な文字が含まれています. imageName:" + imageName);
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// ローダを保存先から選択
	/// </summary>
	/// <param name="saveType">保存先</param>
	/// <returns>ローダー</returns>
	private SingleTypeImageLoader GetTargetImageLoader(ImageLoader.SaveDirectoryType saveType)
	{
		// Unknown values fall back to persistentPathLoader, the same as PERSISTENT.
		SingleTypeImageLoader returnLoader = persistentPathLoader;
		switch (saveType)
		{
		case ImageLoader.SaveDirectoryType.PERSISTENT:
			returnLoader = persistentPathLoader;
			break;
		case ImageLoader.SaveDirectoryType.CACHE:
			returnLoader = cachePathLoader;
			break;
		default:
			returnLoader = persistentPathLoader;
			break;
		}
		
		return returnLoader;
	}

	private SingleTypeImageLoader persistentPathLoader;
	
	private SingleTypeImageLoader cachePathLoader;
}
