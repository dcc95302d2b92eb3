using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Download
{
	/// <summary>
	/// Lookups on a DLC list, the present-file check, and the start of the download of a group.
	/// </summary>
	public static class DownloadItemUtility
	{
		public static int Count(DownloadItem item)
		{
			if (item == null || item.dlc_data == null || item.dlc_data.dlc_list == null)
			{
				return 0;
			}
			return item.dlc_data.dlc_list.Count;
		}

		/// <summary>The entry saved under saveKeyName; null when the list has none.</summary>
		public static DlcItem Find(DownloadItem item, string saveKeyName)
		{
			if (Count(item) == 0)
			{
				return null;
			}
			return item.dlc_data.dlc_list.Find(dlc => dlc.save_key_name == saveKeyName);
		}

		/// <summary>Same file at the same source with the same hash; a missing local entry is never the same.</summary>
		public static bool IsSameDlcData(DlcItem remote, DlcItem local)
		{
			if (remote == null || local == null)
			{
				return false;
			}
			return remote.save_key_name == local.save_key_name
				&& remote.dlc_download_path == local.dlc_download_path
				&& string.Equals(remote.md5 ?? string.Empty, local.md5 ?? string.Empty, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The file is on the device and current: with checkMD5 its hash must match the remote one
		/// (an empty remote hash falls back to the list comparison); without, the local list entry
		/// must match the remote one.
		/// </summary>
		public static bool IsDownLoaded(DlcItem remote, DlcItem local, bool checkMD5)
		{
			string path = PlatformPlugin.GetPersistentDataPath() + remote.save_key_name;
			if (!File.Exists(path))
			{
				return false;
			}
			if (!checkMD5 || string.IsNullOrEmpty(remote.md5))
			{
				return IsSameDlcData(remote, local);
			}
			return remote.md5.Equals(FileMD5(path), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Files of the group (or of every group) still to download.</summary>
		public static int DownloadCount(DownloadItem item, int group)
		{
			if (Count(item) == 0)
			{
				return 0;
			}
			return item.dlc_data.dlc_list.FindAll(dlc => !dlc.downloaded && InGroup(dlc, group)).Count;
		}

		/// <summary>
		/// Starts the download unit's worker on the files of the group still to download; the
		/// worker saves them under path (the persistent data path) joined with their save keys.
		/// </summary>
		public static void LoadItem(string path, List<DlcItem> list, int group)
		{
			List<DlcItem> items = list.FindAll(dlc => !dlc.downloaded && InGroup(dlc, group));
			Directory.CreateDirectory(path);
			DownloadUnit.downloadUnit.downloadSubThreadController.StartDownloadThread(items);
		}

		private static bool InGroup(DlcItem item, int group)
		{
			return item.download_group == group || item.download_group == (int)DownloadGroup.All;
		}

		private static string FileMD5(string path)
		{
			using (MD5 md5 = MD5.Create())
			using (FileStream stream = File.OpenRead(path))
			{
				return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
			}
		}
	}
}
