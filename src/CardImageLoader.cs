/*
 * Maps each card image type to its own SingleTypeImageLoader, built from a server URL template and
 * a local cache path template that share one relative file name. The three LoadImage overloads
 * share IsValidCardId and then drain the chosen loader's iterator into their own, so the coroutine
 * that runs them drives the inner load. The two list methods hand card IDs to an
 * ImagePreDownloader through the same per-type loaders, so a queued file and a later load use one
 * mapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カードの画像ローダー
/// </summary>
public class CardImageLoader
{
	public CardImageLoader()
	{
		// Each of the seven CardImageType values gets an entry below, so the loaders[imageType]
		// lookups throw only for a value cast outside the enum.
		loaders = new Dictionary<ImageLoader.CardImageType, SingleTypeImageLoader>();
		loaders.Add(ImageLoader.CardImageType.THUMB_SQUARE, new SingleTypeImageLoader(
				 ImageLoader.CARD_IMAGE_SERVER_ROOT + "/card_item_image/{0}_thumb_square.png",
				 ImageLoader.IMAGE_CACHE_ROOT + "/card_item_image/{0}_thumb_square.png", 0, 0));

		loaders.Add(ImageLoader.CardImageType.THUMB_TALL, new SingleTypeImageLoader(
				 ImageLoader.CARD_IMAGE_SERVER_ROOT + "/card_item_image/{0}_thumb_rect.png",
				 ImageLoader.IMAGE_CACHE_ROOT + "/card_item_image/{0}_thumb_rect.png", 0, 50));

		loaders.Add(ImageLoader.CardImageType.CARD_LARGE, new SingleTypeImageLoader(
				 ImageLoader.CARD_IMAGE_SERVER_ROOT + "/card_item_image/{0}_chara.jpg",
				 ImageLoader.IMAGE_CACHE_ROOT + "/card_item_image/{0}_chara.jpg", 0, 1));

		loaders.Add(ImageLoader.CardImageType.HOME, new SingleTypeImageLoader(
				 ImageLoader.CARD_IMAGE_SERVER_ROOT + "/card_item_image/{0}_chara_bustup.png",
				 ImageLoader.IMAGE_CACHE_ROOT + "/card_item_image/{0}_chara_bustup.png", 0, 10));

		loaders.Add(ImageLoader.CardImageType.CUTIN_FACE, new SingleTypeImageLoader(
				 ImageLoader.CARD_IMAGE_SERVER_ROOT + "/card_item_image/{0}_chara_cutin.png",
				 ImageLoader.IMAGE_CACHE_ROOT + "/card_item_image/{0}_chara_cutin.png", 0, 10));

		loaders.Add(ImageLoader.CardImageType.CUTIN_BUSTUP, new SingleTypeImageLoader(
				 ImageLoader.CARD_IMAGE_SERVER_ROOT + "/card_item_image/{0}_chara_bustup_cutin.png",
				 ImageLoader.IMAGE_CACHE_ROOT + "/card_item_image/{0}_chara_bustup_cutin.png", 0, 10));

		loaders.Add(ImageLoader.CardImageType.CHARA_FULL, new SingleTypeImageLoader(
				 ImageLoader.CARD_IMAGE_SERVER_ROOT + "/card_item_image/{0}_chara_full.png",
				 ImageLoader.IMAGE_CACHE_ROOT + "/card_item_image/{0}_chara_full.png", 0, 1));
	}
	
	/// <summary>
	/// カードの画像読み込み
	/// </summary>
	/// <param name="imageType">画像の種類</param>
	/// <param name="targetTexture">テクスチャに設定するコンポーネント</param>
	/// <param name="cardId">カードID</param>
	/// <param name="complateCallback">完了コールバック</param>
	public IEnumerator LoadImage(ImageLoader.CardImageType imageType, 
		UITexture targetTexture, string cardId, Action<bool> completeCallback)
	{
		// The check runs on the first MoveNext of this iterator, not at call time; on an invalid
		// ID the iterator ends without yielding and completeCallback is never called.
		if (!IsValidCardId(cardId))
		{
			yield break;
		}
		SingleTypeImageLoader loader = loaders[imageType];
		IEnumerator iter = loader.LoadTexture(targetTexture, cardId, completeCallback);
		// Each value the loader yields is passed up unchanged, so whatever it returns to the
		// coroutine scheduler reaches it through this outer iterator too.
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}

	/// <summary>
	/// カードの画像読み込み
	/// </summary>
	/// <param name="imageType">画像の種類</param>
	/// <param name="targetTexture">テクスチャに設定するコンポーネント</param>
	/// <param name="cardId">カードID</param>
	/// <param name="complateCallback">完了コールバック</param>
	public IEnumerator LoadImage(ImageLoader.CardImageType imageType, 
		MeshRenderer targetTexture, string cardId, Action<bool> completeCallback)
	{
		if (!IsValidCardId(cardId))
		{
			yield break;
		}
		
		SingleTypeImageLoader loader = loaders[imageType];
		IEnumerator iter = loader.LoadTexture(targetTexture, cardId, completeCallback);
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}
	
	public IEnumerator LoadImage(ImageLoader.CardImageType imageType, 
		string cardId, Action<Texture2D> completeCallback)
	{
		if (!IsValidCardId(cardId))
		{
			yield break;
		}
		
		SingleTypeImageLoader loader = loaders[imageType];
		IEnumerator iter = loader.LoadTexture(cardId, completeCallback);
		while (iter.MoveNext())
		{
			yield return iter.Current;
		}
	}

	/// <summary>
	/// カード画像プリダウンロード用ダウンロードリストに追加
	/// </summary>
	/// <param name = "downloader">ダウンローダ</param>
	/// <param name = "imageType">カードの画像タイプ</param>
	/// <param name = "cardIdList">カードIDのリスト</param>
	public void AddDownloadList(ImagePreDownloader downloader,
		ImageLoader.CardImageType imageType, List<string> cardIdList)
	{
		// Unlike LoadImage, IDs here go to the loader without IsValidCardId, and a null cardIdList
		// makes the foreach throw NullReferenceException; ToString on a string returns the same
		// value.
		SingleTypeImageLoader loader = loaders[imageType];
		foreach (string cardId in cardIdList)
		{
			loader.AddDownloadList(downloader, cardId.ToString());
		}
	}

	/// <summary>[カード画像]マルチタイプ用のダウンロードリストに追加</summary>
	public void AddMultiDownloadList(ImagePreDownloader downloader, List<ImageLoader.ImageDownloadeList> cardIdList)
	{
		// A null list is ignored, but a null entry inside it would throw when its cardType is
		// read. Each entry picks its own loader, so one call can queue, for example, a
		// THUMB_SQUARE file for one card and a CARD_LARGE file for another.
		if (cardIdList == null)
		{
			return;
		}
		for (int i = 0; i < cardIdList.Count; i++)
		{
			SingleTypeImageLoader loader = loaders[cardIdList[i].cardType];
			loader.AddDownloadList(downloader, cardIdList[i].cardId.ToString());
		}
	}

	/// <summary>
	/// 指定のキャッシュを削除する
	/// </summary>
	public void ClearTextureCacheAll(ImageLoader.CardImageType imageType)
	{
		// Clears only the loader mapped to imageType; the caches of the other types are left
		// alone.
		SingleTypeImageLoader loader = loaders[imageType];
		loader.ClearTextureCacheAll();
	}
	
	/// <summary>
	/// 無効なカードIDでないか調べる
	/// </summary>
	/// <param name="cardId">カードID</param>
	/// <returns>有効だったらtrue</returns>
	private bool IsValidCardId(string cardId)
	{
		if (String.IsNullOrEmpty(cardId))
		{
			DebugMenu.LogWarning("CardImageLoader:IDが空です.");
			return false;
		}
		int parsedId = 0;
		// Traced cases: null or "" fails the first check; "0" or "000" parses to 0 and is refused;
		// "12a" does not parse; "42" and "-5" pass, since zero is the only number refused.
		if (Int32.TryParse(cardId, out parsedId))
		{
			if (parsedId == 0)
			{
				DebugMenu.LogWarning(
						String.Format("CardImageLoader:IDに0を指定しています."));
				return false;
			}
		}
		else
		{
			DebugMenu.LogWarning(
					String.Format("CardImageLoader:ID{0}が数値ではありません.", cardId));
			return false;
		}
		return true;
	}

	private Dictionary<ImageLoader.CardImageType, SingleTypeImageLoader>
			loaders;
}
