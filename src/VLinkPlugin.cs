// Plain stand-in for the device-id plug-in: the id is a GUID made once and kept in PlayerPrefs.
using System;
using UnityEngine;

/// <summary>
/// The device's unique id for this app, made once and kept in PlayerPrefs.
/// </summary>
public static class VLinkPlugin
{
	private const string KEY = "vlink_unique_id";

	public static string GetUniqueID()
	{
		string id = PlayerPrefs.GetString(KEY);
		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(KEY, id);
			PlayerPrefs.Save();
		}
		return id;
	}
}
