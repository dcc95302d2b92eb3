namespace Download
{
	/// <summary>
	/// One text tip shown while files download.
	/// </summary>
	public class DlTipsData
	{
		public string title;
		public string message;
	}
}
