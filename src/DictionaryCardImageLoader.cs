using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 発掘カードの画像ローダー
/// </summary>
public class DictionaryCardImageLoader
{
	public DictionaryCardImageLoader()
	{
		loaders = new Dictionary<ImageLoader.DictionaryCardImageType, SingleTypeImageLoader>();
		// The server folder is "chara" but the local folder is "long" for CHARACTER. Only
		// THUMB_SQUARE uses the same relative path on both sides.
		loaders.Add(ImageLoader.DictionaryCardImageType.THUMB_SQUARE, new SingleTypeImageLoader(
					  ImageLoader.IMAGE_SERVER_ROOT + "/Card/thumb/{0:D3}.png",
					  ImageLoader.IMAGE_CACHE_ROOT + "/Card/thumb/{0:D3}.png", 0, 0));

		loaders.Add(ImageLoader.DictionaryCardImageType.CHARACTER, new SingleTypeImageLoader(
					  ImageLoader.IMAGE_SERVER_ROOT + "/Card/chara/{0:D3}.png",
					  ImageLoader.IMAGE_CACHE_ROOT + "/Card/long/{0:D3}.png", 0, 0));
	}

	/// <summary>
	/// 発掘の画像読み込み
	/// </summary>
	/// <param name="imageType">画像の種類</param>
	/// <param name="targetTexture">使うテクスチャコンポーネント</param>
	/// <param name="cardId">カードID</param>
	/// <param name="complateCallback">完了コールバック</param>
	public IEnumerator LoadImage(ImageLoader.DictionaryCardImageType imageType, 
		UITexture targetTexture, string cardId, Action<bool> completeCallback)
	{
		// The ID is passed on without any check, so empty or zero IDs are not filtered here.
		// Throws for a type with no registered loader.
		SingleTypeImageLoader loader = loaders[imageType];
		IEnumerator iter = loader.LoadTexture(targetTexture, cardId, completeCallback);
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}

	/// <summary>
	/// 発掘カード画像プリダウンロード用ダウンロードリストに追加
	/// </summary>
	/// <param name = "downloader">ダウンローダ</param>
	/// <param name = "charaId">キャラクターID</param>
	public void AddDownloadList(ImagePreDownloader downloader, ImageLoader.DictionaryCardImageType imageType,
		List<object> cardIdList)
	{
		SingleTypeImageLoader loader = loaders[imageType];
		// cardIdList must not be null, and each entry must be non-null for ToString(). The queue
		// formats the id as a string, where {0:D3} does not pad, so a numeric id is padded here
		// ("7" becomes "007") to name the same file as LoadImage.
		foreach (object charaId in cardIdList)
		{
			int charaIdInt;
			loader.AddDownloadList(downloader, int.TryParse(charaId.ToString(), out charaIdInt) ? charaIdInt.ToString("D3") : charaId.ToString());
		}
	}

	private Dictionary<ImageLoader.DictionaryCardImageType, SingleTypeImageLoader> loaders;
}
