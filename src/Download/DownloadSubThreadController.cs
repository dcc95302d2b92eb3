/*
 * Downloads a list of DLC files one after another inside a coroutine and shows progress in the
 * download UI. StartDownloadThread must be called first: it fills dlList, the save path and the
 * MD5 check count, then starts the coroutine. The coroutine only writes shared fields: status,
 * progress, file counts, pending save info and MD5 error details. Update reads those fields each
 * frame to drive the progress bar, PlayerPrefs, the retry dialog, error reports and the final
 * hand-off to DownloadUnit. A retry starts the coroutine again, and it skips every item already
 * marked downloaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;

namespace Download
{
	public class DownloadSubThreadController : MonoBehaviour {
		/// <summary>
		/// Each item's dlc_download_path is appended to this base to form the request address.
		/// </summary>
		private const string DOWNLOAD_URL = "https://img.game.example/";

		private List<DlcItem> dlList = new List<DlcItem> ();

		private Thread dlThread;
		private DownloadStatusType dlStatus;
		/// <summary>
		/// Stays true from the start of a run until Update has handled completion, so completion is
		/// handled once.
		/// </summary>
		private bool isDownloadingFlag = false;
		private bool saveFlag = false;
		private string saveFileName;
		private float saveFileSize;
		private float currentSize = 0;
		private int maxSize;
		private int downloadedFileCount = 0;
		/// <summary>
		/// Fixed at the list size when the download starts; the coroutine loops over this many
		/// items.
		/// </summary>
		internal int allFileCount;
		private string savePath;
		private string lastRetryURL = string.Empty;
		private int retryCount = 0;
		private int md5CheckCount = 0;
		private bool md5CheckErrorTrigger = false;
		private string md5ErrorFilePath;
		private string checkingLocalMD5Text;
		private string checkingServerMD5Text;

		void OnDestroy() 
		{
			if (dlThread != null) {
				dlThread.Abort ();
			}
		}

		/// <summary>
		/// Every copied item is reset to not downloaded, so the first run fetches all of them.
		/// </summary>
		public void StartDownloadThread(List<DlcItem> itemList) 
		{
			for (int i = 0; i < itemList.Count; i++) {
				dlList.Add (itemList [i]);
				dlList [i].downloaded = false;
			}
			allFileCount = dlList.Count;

			savePath = PlatformPlugin.GetPersistentDataPath ();

			// MD5のチェック回数を取得する
			string md5Count = SingletonBehaviour<ExternalTextController>.Instance.GetText("download_md5_check_count");
			// An empty or unparseable count becomes 0, which means each file is downloaded once
			// and never hashed.
			if(!string.IsNullOrEmpty(md5Count)) {
				if(!Int32.TryParse(md5Count, out md5CheckCount)) {
					md5CheckCount = 0;
				}
			} else {
				md5CheckCount = 0;
			}
			StartCoroutine (DownloadThread());
		}
			
		private IEnumerator DownloadThread() {
			BeginDownloadThread ();
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
			string url = null;
			for (int i = 0; i < allFileCount; i++) {
				// Items finished in an earlier run are counted again but not fetched again; this
				// is how a retry resumes.
				if (dlList [i].downloaded) {
					downloadedFileCount++;
					continue;
				}
				string relativePath = dlList[i].dlc_download_path;
				url = DOWNLOAD_URL + relativePath;

				string localPath = dlList [i].save_key_name;
				string localMD5Text = null;
				string serverMD5Text = null;
				bool sameMD5Flag = false;

				// A count of 0 still gives one attempt; a count of 3 allows up to three downloads
				// of a file whose hash keeps mismatching.
				int trialCount = Math.Max(md5CheckCount, 1);
				for(int k = 0; k < trialCount; k++) {
					string path = savePath + localPath;
					// A fresh request is made for each attempt, and it writes to the same local
					// path.
					VHttp req = new VHttp (url);
					StartCoroutine (req.ExecDownload (path));
					// ダウンロード完了を待つ
					while (!req.isDone) {
						yield return null;
						currentSize = req.progress;
					}

					// Kept so that SaveDownloadFileInfo can turn the progress value into a size.
					maxSize = req.dataLength;

					// Update reads the Retry status and shows the dialog. lastRetryURL goes into
					// the report sent on the third retry. The run stops here; the dialog's retry
					// starts it again from the first file not yet downloaded.
					if (req.code != 200) {
						// Update reads the Retry status and shows the dialog.
						dlStatus = DownloadStatusType.Retry;
						lastRetryURL = url;
						yield break;
					} else {
						// Waits one frame before the saved file is opened for hashing.
						yield return null;
					}

					// MD5のチェック回数が0の場合はMD5チェックは行わず、ループを抜ける
					if(md5CheckCount == 0 || string.IsNullOrEmpty(dlList[i].md5)) {
						sameMD5Flag = true;
					}
					if(sameMD5Flag == true) {
						break;
					}

					// BitConverter gives dash-separated uppercase hex; the dashes are removed, and
					// the result is compared without regard to case.
					using (FileStream fileStream = new FileStream (savePath + localPath, FileMode.Open, FileAccess.Read)) {
						byte[] byteHash = md5.ComputeHash (fileStream);
						serverMD5Text = dlList [i].md5;
						localMD5Text = BitConverter.ToString (byteHash).Replace ("-", string.Empty);
						if (localMD5Text.Equals (serverMD5Text, StringComparison.OrdinalIgnoreCase)) {
							sameMD5Flag = true;
							break;
						}
					}

					// Reached only after a hash mismatch; it queues the file name and size for
					// Update to store before the next attempt.
					SaveDownloadFileInfo (localPath);
				}

				// When every attempt mismatches, the error is only reported; the file is still
				// counted as done and the loop moves on.
				if(md5CheckCount > 0 && sameMD5Flag == false) {
					md5CheckErrorTrigger = true;
					md5ErrorFilePath = localPath;
					checkingLocalMD5Text = localMD5Text;
					checkingServerMD5Text = serverMD5Text;
				}

				downloadedFileCount++;
				dlList[i].downloaded = true;

				// Resetting here means retryCount in Update counts only the failures since the
				// last file that finished.
				retryCount = 0;
			}
			CompleteDownloadThread ();
		}
			
		private void BeginDownloadThread() {
			isDownloadingFlag = true;
			dlStatus = DownloadStatusType.Progress;
		}

		private void CompleteDownloadThread() {
			dlStatus = DownloadStatusType.Complete;
		}

		private void SaveDownloadFileInfo(string name) 
		{
			saveFileName = name;
			// The size is the data length times the last progress value, for example 2000 × 0.5 =
			// 1000.
			saveFileSize = maxSize * currentSize;
			saveFlag = true;
		}

		/// <summary>
		/// Runs on the main loop and reacts to whatever status the coroutine last set; nothing
		/// happens while no download is active.
		/// </summary>
		private void Update ()
		{
			if (!isDownloadingFlag) {
				return;
			}
			if (dlStatus == DownloadStatusType.Progress) {
				// The queued name and size are written to PlayerPrefs once and then cleared;
				// DownloadUnit deletes these keys when the download completes.
				if (saveFlag) {
					PlayerPrefs.SetString ("downloadingFileName", saveFileName );
					PlayerPrefs.SetFloat ("downloadingFileSize", saveFileSize );
					saveFileName = null;
					saveFileSize = 0.0f;
					saveFlag = false;
				}

				DownloadUnit.downloadUnit.downloadProgressBarController.SetProgressBar (currentSize);

				DownloadUnit.downloadUnit.downloadProgressBarController.SetProgressFileCount (
					downloadedFileCount, 
					allFileCount
				);

			} else if (dlStatus == DownloadStatusType.Complete)
			{
				DownloadUnit.downloadUnit.downloadProgressBarController.SetProgressBarComplete ();

				DownloadUnit.downloadUnit.downloadProgressBarController.SetProgressFileCount (
					downloadedFileCount, 
					allFileCount
				);
				// Clearing the flag stops Update at once, so the finish call is scheduled only
				// once, half a second later.
				isDownloadingFlag = false;
				Invoke ("OnFinishDownload", 0.5f);
			} 
			else if (dlStatus == DownloadStatusType.Retry)
			{
				DownloadRetryController retryController = DownloadRetryController.Singleton ();

				// While the dialog is open, nothing more is done, so each failed request raises
				// retryCount only once.
				if (retryController.IsShown ()) {
					return;
				}

				++retryCount;

				// The support button appears from the third failure on, and the report is sent
				// exactly on the third.
				retryController.Show (new DownloadRetryController.EnableButtons () { Yes = true, Support = retryCount > 2}, OnPressRetry);
				if (retryCount == 3) {
					StringBuilder sb = new StringBuilder();
					sb.Append("error:File download retry 3 times (DownloadUnit)\n");
					sb.Append("url:");
					sb.Append(lastRetryURL);
					sb.Append("\n");

					SingletonBehaviour<ErrorCallController>.Instance.DoErrorCallAPI(sb.ToString());
				}
			}
			else if( dlStatus == DownloadStatusType.SaveError)
			{
				PopupUtility.ShowOKOnlyMessagePopup (
					string.Empty,
					SingletonBehaviour<ExternalTextController>.Instance.GetText("dl_label_save_error"),
					(ScriptPopupButton button) => {
						UnityEngine.SceneManagement.SceneManager.LoadScene("UnitBoot");
					},
					true
				);
			}

			// Sends one report per flagged file, with the local hash in lowercase, and then clears
			// the details.
			if(md5CheckErrorTrigger == true) {
				StringBuilder sb = new StringBuilder();
				sb.Append("error:MD5 check error(DownloadUnit)\n");

				if(!string.IsNullOrEmpty(md5ErrorFilePath)) {
					sb.Append("file_name:");
					sb.Append(md5ErrorFilePath);
					sb.Append("\n");
				}
				if(!string.IsNullOrEmpty(checkingLocalMD5Text)) {
					sb.Append("md5_local:");
					sb.Append(checkingLocalMD5Text.ToLower());
					sb.Append("\n");
				}
				if(!string.IsNullOrEmpty(checkingServerMD5Text)) {
					sb.Append("md5_server:");
					sb.Append(checkingServerMD5Text);
					sb.Append("\n");
				}

				SingletonBehaviour<ErrorCallController>.Instance.DoErrorCallAPI(sb.ToString());

				md5CheckErrorTrigger = false;
				md5ErrorFilePath = null;
				checkingLocalMD5Text = null;
				checkingServerMD5Text = null;
			}
		}

		/// <summary>
		/// The count restarts at zero because the new run counts the files that are already done
		/// again as it skips them.
		/// </summary>
		private void OnPressRetry() {
			downloadedFileCount = 0;
			StartCoroutine (DownloadThread ());
		}

		/// <summary>
		/// Called by name through Invoke after completion.
		/// </summary>
		private void OnFinishDownload()
		{
			DownloadUnit.downloadUnit.OnDownloadComplete ();
		}
	}
}
