using System.Collections.Generic;

namespace Download
{
	/// <summary>
	/// The DLC list: the data of the dlc_list_api reply, and the local file list saved after a
	/// download. JsonMapper fills the fields by name.
	/// </summary>
	public class DownloadItem
	{
		public DlcData dlc_data = new DlcData();
	}

	public class DlcData
	{
		public List<DlcItem> dlc_list = new List<DlcItem>();

		/// <summary>What the download screen shows while the files come in.</summary>
		public DownloadDisplayInfo download_display_info = new DownloadDisplayInfo();
	}

	/// <summary>
	/// Large tips images (general image names) win over the text tips when both are sent.
	/// </summary>
	public class DownloadDisplayInfo
	{
		public List<string> image_path;
		public List<DlTipsData> tips;
	}
}
