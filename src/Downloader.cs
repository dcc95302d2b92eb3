using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads one file with a timeout and retries, and saves it when a save path is given.
/// </summary>
public class Downloader
{
	public enum Result
	{
		OK,
		Timeout,
		Error,
	}

	public Result Status { get; private set; }
	public byte[] bytes { get; private set; }

	public IEnumerator StartDownload(string url, string savePath, float timeout, int tries)
	{
		WWW www = null;
		IEnumerator it = RequestExtension.WithTimoutAndTries(() => www = new WWW(url), timeout, tries);
		while (it.MoveNext())
		{
			yield return it.Current;
		}

		RequestExtension.Result result = RequestExtension.GetResult(it);
		Status = result == RequestExtension.Result.OK ? Result.OK : result == RequestExtension.Result.Timeout ? Result.Timeout : Result.Error;
		if (Status != Result.OK)
		{
			yield break;
		}

		bytes = www.bytes;
		if (!string.IsNullOrEmpty(savePath))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(savePath));
			File.WriteAllBytes(savePath, bytes);
		}
	}
}
