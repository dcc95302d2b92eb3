namespace Download
{
	/// <summary>
	/// One downloadable file. It is fetched from dlc_download_path on the download server and
	/// saved at the persistent data path joined with save_key_name ("/Audio/bgm_home.mp3").
	/// </summary>
	public class DlcItem
	{
		public string save_key_name;
		public string dlc_download_path;

		/// <summary>Hex MD5 of the file; empty skips the hash check.</summary>
		public string md5;

		/// <summary>The download group (DownloadUnit's downloadGroup); 0 (DownloadGroup.All) belongs to every group.</summary>
		public int download_group;

		/// <summary>Set on the device: the file is present and current.</summary>
		public bool downloaded;
	}
}
