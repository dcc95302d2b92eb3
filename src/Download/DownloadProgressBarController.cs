using UnityEngine;

namespace Download
{
	/// <summary>
	/// The download screen's bar: the progress of the file in transfer, and the count of files
	/// done out of all.
	/// </summary>
	public class DownloadProgressBarController : MonoBehaviour
	{
		[SerializeField] private UIProgressBar progressBar;
		[SerializeField] private UILabel progressLabel;
		[SerializeField] private UILabel fileCountLabel;

		/// <summary>progress runs from 0 to 1; the label shows it in percent.</summary>
		public void SetProgressBar(float progress)
		{
			progressBar.value = progress;
			progressLabel.text = string.Format(ExternalTextController.Instance.GetText("dl_template_progress"), Mathf.FloorToInt(progressBar.value * 100f));
		}

		public void SetProgressBarComplete()
		{
			SetProgressBar(1f);
		}

		public void SetProgressFileCount(int downloadedCount, int allCount)
		{
			fileCountLabel.text = string.Format(ExternalTextController.Instance.GetText("dl_template_file_count"), downloadedCount, allCount);
		}
	}
}
