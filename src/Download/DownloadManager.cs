using System;
using System.IO;
using LitJson;
using UnityEngine;

namespace Download
{
	/// <summary>
	/// Holds the DLC list of the last reply, and reads and writes the local file list: the list as
	/// it stood after the last download, which tells what is already on the device.
	/// </summary>
	public sealed class DownloadManager
	{
		public const string LOCAL_FILE_LIST_NAME = "dlc_file_list.json";

		private static DownloadManager instance = new DownloadManager();

		public static DownloadManager I { get { return instance; } }

		private DownloadManager()
		{
		}

		/// <summary>The DLC list of the last reply; null before the first.</summary>
		public DownloadItem GetDownloadItem { get; private set; }

		public void SetDownloadItem(DownloadItem item)
		{
			GetDownloadItem = item;
		}

		public static string LocalFileListPath
		{
			get { return Path.Combine(PlatformPlugin.GetPersistentDataPath(), LOCAL_FILE_LIST_NAME); }
		}

		/// <summary>
		/// The saved list; null when none was saved or it cannot be read.
		/// </summary>
		public static DownloadItem LoadLocalFileList()
		{
			if (!File.Exists(LocalFileListPath))
			{
				return null;
			}
			try
			{
				return JsonMapper.ToObject<DownloadItem>(File.ReadAllText(LocalFileListPath));
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
				return null;
			}
		}

		/// <summary>
		/// Saves the list; a null list writes nothing.
		/// </summary>
		public static void WriteLocalFileList(DownloadItem item)
		{
			if (item == null)
			{
				return;
			}
			File.WriteAllText(LocalFileListPath, JsonMapper.ToJson(item));
		}
	}
}
