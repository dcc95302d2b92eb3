/*
 * Wraps one HTTP request run by an Android Java plugin. Callers set the timeout, headers and POST
 * parameters, then run ExecAPI or ExecDownload as a coroutine, which polls the plugin every frame
 * until it reports a status code and then copies the response bytes. Given a path, ExecDownload
 * also creates the directory, checks free space and writes the file on a worker thread, reporting
 * local failures as codes 1000 to 1003. Results are read through code, data, text and isDone.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Net;
using MiniJSON;

/// <summary>
/// VHTTPクラス
/// </summary>
public class VHttp
{
	/// <summary>
	/// Success and timeout reuse HTTP status values. The 1000-series codes mark local save failures
	/// and lie outside the standard HTTP range.
	/// </summary>
	public const int VHTTP_CODE_SUCCESS = (int)HttpStatusCode.OK;
	public const int VHTTP_CODE_TIMEOUT = (int)HttpStatusCode.RequestTimeout;
	public const int VHTTP_CODE_SAVE_PATH_ERROR = 1000;
	public const int VHTTP_CODE_SAVE_IO_ERROR = 1001;
	public const int VHTTP_CODE_SAVE_ACCESS_ERROR = 1002;
	public const int VHTTP_CODE_SAVE_STORAGE_ERROR = 1003;

	string mText = "";															// データのキャッシュ
	public string text {														// テキストデータ
		get {
			// Decodes the bytes once and caches the string. If decoding throws ArgumentException,
			// a fixed placeholder is cached instead.
			if (mText.Length == 0 && mData != null) {
				try {
					mText = System.Text.Encoding.UTF8.GetString(mData);			// テキストにして格納しておく
				}
				// 変換に失敗した時
				catch (System.ArgumentException) {
					mText = "Encoding Exception";
				}
			}
			return mText;
		}
	}

	bool mIsDone = false;														// 終了かどうか
	public bool isDone {														// 終了かどうか
		get {
			return mIsDone;
		}
	}

	int mStatusCode = 0;														// ステータスコード
	public int code {														// ステータスコード
		get {
			return mStatusCode;
		}
	}

	float mProgress = 0.0f;														// 進捗
	public float progress {														// 進捗
		get {
			return mProgress;
		}
	}

	byte[] mData = null;														// データ
	public byte[] data {														// データのバイト列
		get {
			return mData;
		}
	}

	public int dataLength {														// データのサイズ
		get {
			if (mData != null) {
				return mData.Length;
			}
			return 0;
		}
	}

	string mUrl = "";															// アクセス先

	int mTimeout = 8;												// タイムアウト秒

	Dictionary<string, string> mHeaderDic = null;							// ヘッダーパラメータ群

	Dictionary<string, string> mParamDic = null;							// POSTパラメータ群

	bool isExec = false;														// 実行済みかどうか

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="url">アクセス先URL</param>
	public VHttp(string url)
	{
		mUrl = url;
	}

	/// <summary>
	/// タイムアウト時間設定
	/// </summary>
	/// <param name="second">タイムオーバとなる時間指定（秒）</param>
	public void SetTimeout(int second)
	{
		mTimeout = second;
	}

	/// <summary>
	/// ヘッダーパラメータ追加
	/// </summary>
	/// <param name="key">ヘッダーパラメータ名</param>
	/// <param name="value">ヘッダーパラメータ値</param>
	public void SetHeader(string key, string value)
	{
		if (mHeaderDic == null) mHeaderDic = new Dictionary<string, string>();
		// Dictionary.Add throws ArgumentException if the same name is set twice. SetParam behaves
		// the same way.
		mHeaderDic.Add(key, value);
	}

	/// <summary>
	/// POSTパラメータ追加
	/// </summary>
	/// <param name="key">クエリID</param>
	/// <param name="value">クエリ値</param>
	public void SetParam(string key, string value)
	{
		if (mParamDic == null) mParamDic = new Dictionary<string, string>();
		mParamDic.Add(key, value);
	}

	/// <summary>
	/// 多重実行チェック
	/// </summary>
	/// <returns>実行可能なら真</returns>
	bool exec()
	{
		// Each instance runs once: a second Exec call logs an error, and that coroutine ends
		// without setting isDone.
		if (isExec) {
			Debug.LogError("[VHttp]1インスタンスで2回実行は不可");
			return false;
		}
		isExec = true;
		return true;
	}

	/// <summary>
	/// API用リクエスト実行処理
	/// </summary>
	/// <returns>実行処理（IEnumerator）</returns>
	public IEnumerator ExecAPI()
	{
		if (!exec()) yield break;

		// api実行
		for (var i = ExecThread(); i.MoveNext();) yield return null;

		mIsDone = true;
	}

	/// <summary>
	/// 画像ダウンロード用リクエスト実行処理
	/// </summary>
	/// <returns>実行処理（IEnumerator）</returns>
	public IEnumerator ExecDownload()
	{
		for (var i = ExecDownload(string.Empty); i.MoveNext();) yield return null;
	}

	/// <summary>
	/// ファイル保存用ダウンロードリクエスト実行処理
	/// </summary>
	/// <param name="savePath">保存するパス</param>
	/// <returns>実行処理（IEnumerator）</returns>
	public IEnumerator ExecDownload(string savePath)
	{
		if (!exec()) yield break;

		// ダウンロード実行
		for (var i = ExecThread(); i.MoveNext();) yield return null;

		// Saving is skipped for an empty path or any non-200 result, and isDone is still set at
		// the end.
		if (!string.IsNullOrEmpty(savePath) && mStatusCode == VHTTP_CODE_SUCCESS) {
			var directory = CreateDirectory(savePath);
			if (mStatusCode != VHTTP_CODE_SUCCESS) {
				mIsDone = true;
				yield break;
			}

			// ストレージの空き容量取得
			long freeSize = GetFreeSpace(directory);
			// The data must fit with room to spare: 100 bytes of data against exactly 100 free
			// bytes reports a storage error.
			if (freeSize <= mData.Length) {
				mStatusCode = VHTTP_CODE_SAVE_STORAGE_ERROR;
				mIsDone = true;
				yield break;
			}

			// データ保存
			var saveFileThread = new Thread(SaveFileThread);
			// The write runs off the main thread while the coroutine yields each frame until it
			// ends. The worker reports failures only through mStatusCode.
			saveFileThread.Start(savePath);
			while (saveFileThread.IsAlive) yield return null;
		}

		mIsDone = true;
	}

	/// <summary>
	/// ディレクトリ作成
	/// </summary>
	/// <param name="savePath">保存パス</param>
	/// <returns>ディレクトリのパス</returns>
	string CreateDirectory(string savePath)
	{
		// On an exception the status code is set, but the directory name, possibly still empty, is
		// returned anyway, so callers check mStatusCode.
		if (string.IsNullOrEmpty(savePath)) {
			mStatusCode = VHTTP_CODE_SAVE_PATH_ERROR;
			return string.Empty;
		}

		string directory = string.Empty;
		try {
			// 保存先を作成
			directory = Path.GetDirectoryName(savePath);
			if (!Directory.Exists(directory)) {
				Directory.CreateDirectory(directory);
			}
		}
		catch (ArgumentException) {
			mStatusCode = VHTTP_CODE_SAVE_PATH_ERROR;
		}
		catch (IOException) {
			mStatusCode = VHTTP_CODE_SAVE_IO_ERROR;
		}
		catch (UnauthorizedAccessException) {
			mStatusCode = VHTTP_CODE_SAVE_ACCESS_ERROR;
		}
		catch (NotSupportedException) {
			mStatusCode = VHTTP_CODE_SAVE_PATH_ERROR;
		}

		return directory;
	}

	/// <summary>
	/// 保存スレッド
	/// </summary>
	/// <param name="obj">object型savePath</param>
	void SaveFileThread(object obj)
	{
		if (string.IsNullOrEmpty((string)obj) || mData == null) {
			mStatusCode = VHTTP_CODE_SAVE_PATH_ERROR;
			return;
		}

		string savePath = (string)obj;
		try {
			// 保存先を作成し、保存を実行
			CreateDirectory(savePath);
			// CreateDirectory already ran in ExecDownload. Its errors here only change
			// mStatusCode, and the write is still attempted.
			File.WriteAllBytes(savePath, mData);
		}
		catch (ArgumentException) {
			mStatusCode = VHTTP_CODE_SAVE_PATH_ERROR;
		}
		catch (IOException) {
			mStatusCode = VHTTP_CODE_SAVE_IO_ERROR;
		}
		catch (UnauthorizedAccessException) {
			mStatusCode = VHTTP_CODE_SAVE_ACCESS_ERROR;
		}
		catch (NotSupportedException) {
			mStatusCode = VHTTP_CODE_SAVE_PATH_ERROR;
		}
	}

	/// <summary>
	/// Plugin処理用スレッド
	/// </summary>
	/// <returns>Plugin処理（IEnumerator）</returns>
	IEnumerator ExecThread()
	{
		using (AndroidJavaObject classInfo = new AndroidJavaObject ("com.voltage.VHttpPlugin")) {
			string jsonHeader = string.Empty;
			if (mHeaderDic != null) {
				jsonHeader = Json.Serialize (mHeaderDic);
			}

			string jsonParam = string.Empty;
			if (mParamDic != null) {
				jsonParam = Json.Serialize (mParamDic);
			}

			// Headers and parameters are passed as JSON object strings, or as empty strings when
			// none were set.
			classInfo.Call ("vhttpRequest", mUrl, mTimeout, jsonHeader, jsonParam); // 通信実行.

			// A status of 0 means still running, and any nonzero value ends polling. The loop
			// yields before its first poll, so state is read one frame after the request at the
			// earliest.
			while (mStatusCode == 0) {	// 終了ステータスコードが代入されるまで処理
				yield return null;
				mStatusCode = classInfo.Call<int> ("vhttpGetState");		// ステータスコード処理
				mProgress = classInfo.Call<float> ("vhttpGetProgress");		// 進捗.
			}

			// The response is fetched once a final status arrives, whatever that status is.
			mData = classInfo.Call<byte[]> ("vhttpGetResponse");			// データ取得処理
		}
	}

	/// <summary>
	/// ストレージの空き容量取得
	/// </summary>
	/// <param name="path">ディレクトリのパス</param>
	/// <returns>ストレージの空き容量</returns>
	long GetFreeSpace(string path)
	{
		using (AndroidJavaObject file = new AndroidJavaObject("java.io.File", path)) {
			// Returns the bytes java.io.File reports as free on the partition holding the
			// directory.
			return file.Call<long>("getFreeSpace");
		}
	}
}
