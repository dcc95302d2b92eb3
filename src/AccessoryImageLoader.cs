/*
 * Loads accessory images by numeric ID through one SingleTypeImageLoader per image type, held in a
 * dictionary built in the constructor. Both LoadImage overloads check the ID first. They then look
 * up the loader for the requested type and pass up every value that loader's iterator yields, so
 * whichever coroutine runs them drives the inner load step by step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装飾品画像のローダー
/// </summary>
public class AccessoryImageLoader
{
	public AccessoryImageLoader()
	{
		loaders = new Dictionary<ImageLoader.AccessoryImageType, SingleTypeImageLoader>();
		// Only THUMB_SQUARE is registered, so the loaders[imageType] lookup throws
		// KeyNotFoundException for any other value cast to AccessoryImageType.
		loaders.Add(ImageLoader.AccessoryImageType.THUMB_SQUARE, new SingleTypeImageLoader(
				 ImageLoader.CARD_IMAGE_SERVER_ROOT + "/accessory_item_image/{0}_accessory.png",
				 ImageLoader.IMAGE_CACHE_ROOT + "/accessory_item_image/{0}_accessory.png", 0, 0));
	}
	
	/// <summary>
	/// 装飾品の画像読み込み
	/// </summary>
	/// <param name="imageType">画像の種類</param>
	/// <param name="targetTexture">使うテクスチャコンポーネント</param>
	/// <param name="accessoryId">装飾品ID</param>
	/// <param name="complateCallback">完了コールバック</param>
	/// <returns></returns>
	public IEnumerator LoadImage(ImageLoader.AccessoryImageType imageType, 
		UITexture targetTexture, string accessoryId, Action<bool> completeCallback)
	{
		// Because this is an iterator, these checks run only on the first MoveNext, and each early
		// yield break ends it without calling completeCallback.
		if (String.IsNullOrEmpty(accessoryId))
		{
			DebugMenu.LogWarning("AccessoryImageLoader:IDが空です.");
			yield break;
		}
		int parsedId = 0;
		// TryParse accepts "007", " 12 " or a negative number; "abc" and "99999999999", which
		// overflows Int32, go to the else branch. The original string, not parsedId, is what
		// reaches the loader.
		if (Int32.TryParse(accessoryId, out parsedId))
		{
			if (parsedId == 0)
			{
				DebugMenu.LogWarning(
						String.Format("AccessoryImageLoader:IDに0を指定しています."));
				yield break;
			}
		}
		else
		{
			DebugMenu.LogWarning(
					String.Format("AccessoryImageLoader:ID{0}が数値ではありません.", accessoryId));
			yield break;
		}

		SingleTypeImageLoader loader = loaders[imageType];
		IEnumerator iter = loader.LoadTexture(targetTexture, accessoryId, completeCallback);
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}

	public IEnumerator LoadImage(ImageLoader.AccessoryImageType imageType,
		string accessoryId, Action<Texture2D> completeCallback)
	{
		if (String.IsNullOrEmpty(accessoryId))
		{
			DebugMenu.LogWarning("AccessoryImageLoader:IDが空です.");
			yield break;
		}
		int parsedId = 0;
		if (Int32.TryParse(accessoryId, out parsedId))
		{
			if (parsedId == 0)
			{
				DebugMenu.LogWarning(
						String.Format("AccessoryImageLoader:IDに0を指定しています."));
				yield break;
			}
		}
		else
		{
			DebugMenu.LogWarning(
					String.Format("AccessoryImageLoader:ID{0}が数値ではありません.", accessoryId));
			yield break;
		}
		
		SingleTypeImageLoader loader = loaders[imageType];
		IEnumerator iter = loader.LoadTexture(accessoryId, completeCallback);
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}

	private Dictionary<ImageLoader.AccessoryImageType, SingleTypeImageLoader>
			loaders;
}
