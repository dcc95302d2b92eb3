using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads files saved on the device. Each reader yields SUCCESS_ID last when it succeeded.
/// </summary>
public static class LocalFile2
{
	public static readonly object SUCCESS_ID = new object();
	public static readonly object FAILURE_ID = new object();

	public static IEnumerator ReadTexture(string path, Texture2D texture, bool markNonReadable)
	{
		byte[] data = null;
		try
		{
			data = File.ReadAllBytes(path);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		yield return data != null && texture.LoadImage(data) ? SUCCESS_ID : FAILURE_ID;
	}
}
