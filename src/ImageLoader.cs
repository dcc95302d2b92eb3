using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 各画像ローダーへ繋ぐハブのような役割を担うImageLoaderクラスです.
 */
public class ImageLoader : SingletonBehaviour<ImageLoader> {

	/** カードの画像タイプ. */
	public enum CardImageType {
		/** サムネイル画像(正方形) */
		THUMB_SQUARE = 0,
		/** サムネイル画像(縦長) */
		THUMB_TALL,
		/** 大きい画像 */
		CARD_LARGE,
		/** ホーム画面の小さい画像 */
		HOME,
		/** カットイン画像 */
		CUTIN_FACE,
		/** カットイン版:上半身 */
		CUTIN_BUSTUP,
		/** 全身画像 */
		CHARA_FULL,
	};

	/// <summary>
	/// 発掘の画像タイプ
	/// </summary>
	public enum DictionaryCardImageType
	{
		THUMB_SQUARE,
		CHARACTER
	}

	/// <summary>
	/// 装飾品の画像タイプ
	/// </summary>
	public enum AccessoryImageType
	{
		THUMB_SQUARE
	}
	
	/// <summary>
	/// 工房の画像タイプ
	/// </summary>
	public enum CraftImageType
	{
		THUMB_SQUARE
	}
	
	/// <summary>
	/// 画像の保存パス
	/// </summary>	
	public enum SaveDirectoryType {
		/// <summary>
		/// PERSISTENTフォルダ直下
		/// URL Scheme呼び出し時とサーバーからダウンロードしたのを裏側に保存したいときに使用
		/// アプリバージョンがアップしても削除しない
		/// </summary>
		PERSISTENT,
		/// <summary>
		/// Cachesフォルダ直下
		/// サーバー裏側でのみダウンロードのみに使う. アプリバージョンが上がると削除する
		/// </summary>
		CACHE
	}

	/// <summary>
	/// プリダウンロードリストで使用する要素クラス
	/// </summary>
	public class ImageDownloadeList{
		public string cardId;
		public CardImageType cardType;
		public ImageDownloadeList(string Id, CardImageType Type)
		{
			this.cardId = Id;
			this.cardType = Type;
		}
	}

// ==============================================================
// パブリック メソッド
// ==============================================================
	
	/// <summary>
	/// 各画像ローダーの生成
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// The loaders are built here, and their constructors read the server and cache roots once.
		// A change to the external text after this point does not reach loaders that already
		// exist. Any Load call made before Awake would find these fields null.
		cardImageLoader = new CardImageLoader();
		dictionaryCardImageLoader = new DictionaryCardImageLoader();
		accessoryImageLoader = new AccessoryImageLoader();
		generalImageLoader = new GeneralImageLoader();
		craftImageLoader = new CraftImageLoader();
		// The pre-downloader is added as a component of this GameObject, so its download coroutine
		// runs and stops with this object.
		imagePreDownloader = gameObject.AddComponent<ImagePreDownloader>();
	}

	/// <summary>
	/// カードの画像読み込み
	/// </summary>
	public void LoadCardImage(CardImageType imageType, object cardId,
		Action<Texture2D> completeCallback = null)
	{
		// cardId.ToString() throws on a null cardId before the coroutine starts. The loader's own
		// ID check only catches empty and invalid strings. The coroutine runs on this singleton,
		// so it stops if this object is disabled or destroyed.
		StartCoroutine(cardImageLoader.LoadImage(imageType, cardId.ToString(), completeCallback));
	}

	/// <summary>
	/// カードの画像読み込み
	/// オブジェクトにマテリアルがアタッチされていることが前提条件
	/// </summary>
	/// <param name="imageType">画像の種類</param>
	/// <param name="targetTexture">ターゲオブジェクト</param>
	/// <param name="cardId">カードID</param>
	/// <param name="completeCallback">完了コールバック</param>
	public void LoadCardImage(CardImageType imageType, MeshRenderer targetTexture, object cardId, Action<bool> completeCallback = null)
	{
		// cardId must not be null, as in the overload above. The MeshRenderer needs a material
		// already attached.
		StartCoroutine(cardImageLoader.LoadImage(imageType, targetTexture, cardId.ToString(), completeCallback));
	}

	/// <summary>
	/// カードの画像読み込み
	/// </summary>
	/// <param name="imageType">画像の種別</param>
	/// <param name="targetTexture">テクスチャに設定するコンポーネント</param>
	/// <param name="cardId">カードのID</param>
	/// <param name="completeCallback">読み込み完了時のコールバック</param>
	public void LoadCardImage(CardImageType imageType, UITexture targetTexture, object cardId, 
		Action<bool> completeCallback = null)
	{
		StartCoroutine(cardImageLoader.LoadImage(imageType, targetTexture, cardId.ToString(), completeCallback));
	}

	/// <summary>
	/// カードの画像の指定したキャッシュを削除する
	/// </summary>
	/// <param name="imageType">キャッシュを削除するタイプ</param>
	public void ClearCardImageCacheAll(CardImageType imageType)
	{
		cardImageLoader.ClearTextureCacheAll(imageType);
	}

	/// <summary>
	/// 発掘の画像読み込み
	/// </summary>
	/// <param name="imageType">ダウンロードする画像のタイプ</param>
	/// <param name="charaId">キャラクターID</param>
	/// <param name="callback">終了時のコールバック</param>
	public void LoadDictionaryCardImage(DictionaryCardImageType imageType, UITexture targetTexture, object charaId,
		Action<bool> completeCallback = null)
	{
		// charaId must not be null. Unlike card IDs, the dictionary loader passes this ID on
		// without checking it.
		StartCoroutine(dictionaryCardImageLoader.LoadImage(imageType, targetTexture, 
			charaId.ToString(), completeCallback));
	}
	
	/// <summary>
	/// 装飾品の画像読み込み
	/// </summary>
	/// <param name="imageType">ダウンロードする画像のタイプ</param>
	/// <param name="targetTexture">使うテクスチャコンポーネント</param>
	/// <param name="cardId">装飾品ID</param>
	/// <param name="callback">終了時のコールバック</param>
	public void LoadAccessoryImage(AccessoryImageType imageType, UITexture targetTexture, object accessoryId,
		Action<bool> completeCallback = null)
	{
		StartCoroutine(accessoryImageLoader.LoadImage(imageType, targetTexture, 
			accessoryId.ToString(), completeCallback));
	}
	
	/// <summary>
	/// 装飾品の画像をTexture2Dで受け取る
	/// </summary>
	/// <param name="imageType">ダウンロードする画像のタイプ</param>
	/// <param name="accessoryId">装飾品ID</param>
	/// <param name="callback">終了時のコールバック</param>
	public void LoadAccessoryImage(AccessoryImageType imageType, object accessoryId,
		Action<Texture2D> completeCallback = null)
	{
		// The Texture2D overloads hand back the texture instead of setting it on a component. The
		// callback is not called when the ID is rejected.
		StartCoroutine(accessoryImageLoader.LoadImage(imageType, accessoryId.ToString(), 
			completeCallback));
	}

	/// <summary>
	/// 工房の画像読み込み
	/// オブジェクトにマテリアルがアタッチされていることが前提条件
	/// </summary>
	/// <param name="targetTexture">ターゲオブジェクト</param>
	/// <param name="imageName">画像の名称</param>
	/// <param name="completeCallback">完了コールバック</param>
	/// <param name="saveType">保存フォルダタイプ</param>
	public void LoadCraftImage(MeshRenderer targetTexture, string imageName,
		Action<bool> completeCallback = null, SaveDirectoryType saveType = SaveDirectoryType.PERSISTENT)
	{
		// The MeshRenderer overload needs a material already attached. Without a saveType, the
		// image goes to the persistent folder.
		StartCoroutine(craftImageLoader.LoadImage(targetTexture, imageName, completeCallback, saveType));
	}

	/// <summary>
	/// 工房の画像読み込み
	/// </summary>
	/// <param name="targetTexture">テクスチャに設定するコンポーネント</param>
	/// <param name="imageName">画像の名称</param>
	/// <param name="completeCallback">読み込み完了時のコールバック</param>
	public void LoadCraftImage(UITexture targetTexture, string imageName,
		Action<bool> completeCallback = null, SaveDirectoryType saveType = SaveDirectoryType.PERSISTENT)
	{
		StartCoroutine(craftImageLoader.LoadImage(targetTexture, imageName, completeCallback, saveType));
	}

	/// <summary>
	/// 工房画像を2Dテクスチャで取得する
	/// </summary>
	/// <param name="imageType">ダウンロードする画像のタイプ</param>
	/// <param name="accessoryId">画像の名称</param>
	/// <param name="callback">終了時のコールバック</param>
	public void LoadCraftImage(string imageName, Action<Texture2D> completeCallback = null, 
		SaveDirectoryType saveType = SaveDirectoryType.PERSISTENT)
	{
		StartCoroutine(craftImageLoader.LoadImage(imageName, completeCallback, saveType));
	}

	/// <summary>
	/// 汎用画像読み込み
	/// </summary>
	/// <param name="targetTexture">ターゲオブジェクト</param>
	/// <param name="imageName">画像の名称</param>
	/// <param name="completeCallback">完了コールバック</param>
	/// <param name="saveType">保存フォルダタイプ</param>
	public void LoadGeneralImage(MeshRenderer targetTexture, string imageName, 
		Action<bool> completeCallback = null, SaveDirectoryType saveType = SaveDirectoryType.PERSISTENT)
	{
		StartCoroutine(generalImageLoader.LoadImage(targetTexture, imageName, completeCallback, saveType));
	}

	/// <summary>
	/// 汎用画像読み込み
	/// </summary>
	/// <param name="targetTexture">テクスチャに設定するコンポーネント</param>
	/// <param name="imageName">画像の名称</param>
	/// <param name="completeCallback">読み込み完了時のコールバック</param>
	public void LoadGeneralImage(UITexture targetTexture, string imageName, 
		Action<bool> completeCallback = null, SaveDirectoryType saveType = SaveDirectoryType.PERSISTENT)
	{
		StartCoroutine(generalImageLoader.LoadImage(targetTexture, imageName, completeCallback, saveType));
	}

	/// <summary>
	/// 汎用画像を2Dテクスチャで取得する
	/// </summary>
	/// <param name="imageType">ダウンロードする画像のタイプ</param>
	/// <param name="accessoryId">画像の名称</param>
	/// <param name="callback">終了時のコールバック</param>
	public void LoadGeneralImage(string imageName, Action<Texture2D> completeCallback = null, 
		SaveDirectoryType saveType = SaveDirectoryType.PERSISTENT)
	{
		StartCoroutine(generalImageLoader.LoadImage(imageName, completeCallback, saveType));
	}

	/// <summary>
	/// 汎用画像のキャッシュを削除する
	/// </summary>
	public void ClearGeneralImageCacheAll()
	{
		generalImageLoader.ClearTextureCacheAll();
	}

	/// <summary>
	/// 汎用画像のキャッシュを削除する
	/// </summary>
	public void ClearGeneralImageCache(string imageName)
	{
		// A null or empty name returns without touching either the persistent or the cache loader.
		if (string.IsNullOrEmpty(imageName))
			return;
		
		generalImageLoader.ClearTextureCache(imageName);
	}

	/// <summary>
	/// カード画像プリダウンロード用ダウンロードリストに追加
	/// </summary>
	/// <param name = "imageType">カードの画像タイプ</param>
	/// <param name = "cardIdList">カードIDのリスト</param>
	public void AddPreDownloadCardList(
		CardImageType imageType, List<string> cardIdList)
	{
		// cardIdList must not be null, because it is enumerated directly. The IDs are queued
		// without the numeric check that LoadCardImage applies.
		cardImageLoader.AddDownloadList(imagePreDownloader, imageType, cardIdList);
	}

	/// <summary>
	/// [カード画像]マルチタイプの画像をプリダウンロード用ダウンロードリストに追加
	/// </summary>
	/// <param name="cardIdList">カードIDとタイプをパックしたリスト</param>
	public void AddPreMultiDownloadCardList(List<ImageDownloadeList> cardIdList)
	{
		// A null list is ignored. Each entry may name a different image type.
		cardImageLoader.AddMultiDownloadList(imagePreDownloader, cardIdList);
	}

	/// <summary>
	/// 汎用画像プリダウンロード用ダウンロードリストに追加
	/// </summary>
	/// <param name = "imageName">汎用画像名</param>
	public void AddPreDownloadGeneralImage(string imageName, SaveDirectoryType saveType = SaveDirectoryType.PERSISTENT)
	{
		generalImageLoader.AddDownloadList(imagePreDownloader, imageName, saveType);
	}

	/// <summary>
	/// 対象リストに登録された画像が無いかどうかを取得する
	/// </summary>
	public bool IsPreDownloadRequired()
	{
		// True only when at least one local path is waiting in the queue.
		return imagePreDownloader.IsPreDownloadRequired();
	}

	/// <summary>
	/// プリダウンロードを開始する
	/// </summary>
	/// <param name = "finishedCallback">
	/// ダウンロード完了時の挙動を指定する
	/// 引数がtrueでダウンロード成功
	/// 引数がfalseで失敗したファイルのみがダウンロードリストに残る
	/// </param>
	public void StartPreDownload(Action<bool> finishedCallback)
	{
		// With an empty queue, finishedCallback(true) is called at once, before this method
		// returns. Otherwise it is called later from the download coroutine.
		imagePreDownloader.StartDownloadAll(finishedCallback);
	}

	/// <summary>
	/// プリダウンロード用のリストをクリアする
	/// </summary>
	public void ClearPreDownloadList()
	{
		imagePreDownloader.ClearDownloadList();
	}


// ==============================================================
// パブリック プロパティ
// ==============================================================

	/// <summary> 装備画像のサーバーのルートのURL </summary>
	public static string IMAGE_SERVER_ROOT
	{
		get
		{
			string currentRoot = null;
			// DLサーバーのパスをTextに求める
			if (ExternalTextController.Instance.GetText("dl_path_android") != null)
			{
				currentRoot = "https://assets.example/"
							+ ExternalTextController.Instance.GetText("dl_path_android");
			}
			else
			{
				// 未定義の場合は"本番配布のPath"とする
				currentRoot = "https://assets.example/src/download/android";
			}

			return currentRoot;
		}
	}

	/// <summary> 工房画像のサーバーのルートのURL </summary>
	public static string CRAFT_IMAGE_SERVER_ROOT
	{
		get
		{
			string currentRoot = null;
			// Craftのパスをテキストから取得する
			if (ExternalTextController.Instance.GetText("craft_dl_path_android") != null)
			{
				currentRoot = "https://assets.example/src/download/android/"
					+ ExternalTextController.Instance.GetText("craft_dl_path_android");
			}
			else
			{
				// 未定義の場合は"本番配布のPath"とする
				currentRoot = "https://assets.example/src/download/android/craft_item_image";
			}

			return currentRoot;
		}
	}

	/// <summary> カード画像のサーバーのルートのURL </summary>
	public static string CARD_IMAGE_SERVER_ROOT
	{
		get
		{
			string currentRoot = null;
			// テキストにパスが定義されているかどうか
			if (ExternalTextController.Instance.GetText("card_dl_path") != null)
			{
				currentRoot = "https://cards.assets.example/"
						+ ExternalTextController.Instance.GetText("card_dl_path");
			}
			else
			{
				// 未定義の場合は"本番配布のPath"とする
				currentRoot = "https://cards.assets.example/public_api";
			}

			return currentRoot;
		}
	}

	public static string IMAGE_CACHE_ROOT
	{
		get
		{
			// This is the persistent data path, not the temporary cache. Card, accessory and
			// dictionary images are always stored here, whatever SaveDirectoryType says.
			return PlatformPlugin.GetPersistentDataPath();
		}
	}

	CardImageLoader cardImageLoader;
	
	DictionaryCardImageLoader dictionaryCardImageLoader;

	AccessoryImageLoader accessoryImageLoader;
	
	CraftImageLoader craftImageLoader;

	GeneralImageLoader generalImageLoader;
	
	ImagePreDownloader imagePreDownloader;
}
