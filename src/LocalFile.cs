using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads files saved on the device in one call.
/// </summary>
public static class LocalFile
{
	/// <summary>The whole file; null when it is missing or cannot be read.</summary>
	public static byte[] readBinary(string path)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			return File.ReadAllBytes(path);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			return null;
		}
	}
}
