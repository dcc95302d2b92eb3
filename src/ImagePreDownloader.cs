/*
 * Queues files to fetch, keyed by local cache path with the source URL as value, and downloads
 * them one after another in a coroutine. A path already queued or already on disk is not added.
 * The download stops at the first failure, and only a fully successful run clears the queue. A
 * failed run can therefore be restarted, and files already saved are skipped through File.Exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImagePreDownloader : MonoBehaviour
{
	private Dictionary<string, string> cachePathToURLDictionary = null;

	private void Awake()
	{
		if (this.cachePathToURLDictionary == null)
		{
			this.cachePathToURLDictionary = new Dictionary<string, string>();
		}
	}

	/// <summary>
	/// ダウンロードリストにDLファイルを追加する
	/// ダウンロード元URLとダウンロード先のspath
	/// </summary>
	public bool AddDownloadPath(string fileURL, string cachePath)
	{
		// 辞書がないときは用意しとく
		if (cachePathToURLDictionary == null)
		{
			// Covers calls that arrive before Awake has run.
			cachePathToURLDictionary = new Dictionary<string, string>();
		}
		// 保存先がすでにリストにあったら除外
		if (cachePathToURLDictionary.ContainsKey(cachePath) ||
			System.IO.File.Exists(cachePath))
		{
			return  false;
		}
		cachePathToURLDictionary.Add(cachePath, fileURL);
		return true;
	}

	/// <summary>
	/// 辞書に登録されたファイルがあるかどうかを調べる
	/// </summary>
	public bool IsPreDownloadRequired()
	{
		if (cachePathToURLDictionary == null)
		{
			return false;
		}
		
		if (cachePathToURLDictionary.Count == 0)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// ダウンロードするファイルがあるかどうかチェックして、ダウンロードを開始する
	/// </summary>
	public void StartDownloadAll(Action<bool> finishedCallback)
	{
		if (cachePathToURLDictionary == null ||
			cachePathToURLDictionary.Count == 0)
		{
			if (finishedCallback != null)
			{
				// With nothing queued, the callback fires synchronously with true before this
				// method returns.
				finishedCallback(true);
			}
			return;
		}
		StartCoroutine(DownloadCoroutine(finishedCallback));
	}

	/// <summary>
	/// ダウンロード対象のパスをクリアする
	/// </summary>
	public void ClearDownloadList()
	{
		cachePathToURLDictionary.Clear();
	}
	
	/// <summary>
	/// ダウンロードコルーチン
	/// </summary>
	private IEnumerator DownloadCoroutine(Action<bool> finishedCallback)
	{
		bool succeeded = true;
		// Adding or clearing entries while this coroutine is suspended changes the dictionary
		// under the foreach, whose next step then throws InvalidOperationException.
		foreach (KeyValuePair<string, string> pathPair in cachePathToURLDictionary)
		{
			if (System.IO.File.Exists(pathPair.Key))
			{
				continue;
			}
			
			Downloader dd = new Downloader();
			IEnumerator it = dd.StartDownload(pathPair.Value, pathPair.Key,
				8f, 3);
			while (it.MoveNext())
			{
				// yield return null discards whatever the download iterator yields and advances it
				// once per frame.
				yield return null;
			}
			if (dd.Status != Downloader.Result.OK)
			{
				succeeded = false;
				break;
			}
		}

		if (succeeded)
		{
			ClearDownloadList();
		}

		if (finishedCallback != null)
		{
			finishedCallback(succeeded);
		}
	}
}
