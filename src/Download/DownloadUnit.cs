/*
 * Decides which DLC files this scene needs and reports to the unit controller when they are ready.
 * When the DLC list reply arrives, OnLoadedFile fixes each save key to start with "/". It compares
 * the list with the stored local list to mark files as downloaded, then counts the files still
 * needed for the scene's group. If any are needed, it sets up tips and music and starts loading;
 * otherwise OnComplete finishes at once. OnDownloadComplete, which the download controller calls,
 * stores the list, clears the resume keys and lifts the exclusion.
 */
using UnityEngine;
using System;

namespace Download
{
	// ダウンロードユニット
	public class DownloadUnit : AttachUnitBehaviour {
		/// <summary>
		/// Group of files to fetch; SetDownloadGroup maps the current scene to it, and any other
		/// scene keeps the previous value.
		/// </summary>
		private int downloadGroup = 1;

		private ApiRequest apiRequest;
		private DownloadItem downloadLocalFile;
		private int downloadFileCount;
		private bool downloading = false;

		public DownloadItem downloadItem;

		public GameObject loadingPanel;
		public DownloadSubThreadController downloadSubThreadController;
		public DownloadProgressBarController downloadProgressBarController;
		public DownloadLargeTipsController downloadLargeTipsController;
		public DownloadSmallTipsController downloadSmallTipsController;
		public CarouselController carouselController;

		/// <summary>
		/// Set in Awake and cleared in OnDestroy; the download controller and the flick handler
		/// reach the progress bar and carousel through it.
		/// </summary>
		internal static DownloadUnit downloadUnit;

		protected override void Awake () {
			base.Awake ();

			downloadUnit = this;

			InactivatePanel();
		}

		protected override void Start () {
			base.Start ();
		}

		protected override void OnDestroy() {
			base.OnDestroy ();

			downloadUnit = null;
		}

		public void ActivateLoadingPanel () {
			loadingPanel.SetActive(true);
		}

		public void SetDownloadGroup() {
			switch (controller.CurrentScene) {
			case SceneNameType.HOME:
				downloadGroup = 1;
				break;
			case SceneNameType.EVENT_RAID_DL:
				downloadGroup = 2;
				break;
			case SceneNameType.EVENT_ARENA_DL:
				downloadGroup = 3;
				break;
			case SceneNameType.EVENT_QUEST_DL:
				downloadGroup = 4;
				break;
			default:
				break;
			};
		}

		public bool IsDownLoading() {
			return downloading;
		}

		public override void OnExclusion () {
			base.OnExclusion ();
		}

		/// <summary>
		/// Asks for the DLC list. Its reply is kept on the DownloadManager and starts the check
		/// and the download of the files not yet on the device; the unit holds the exclusion
		/// until they are done.
		/// </summary>
		public override void PreRequest (ApiRequest request) {
			base.PreRequest (request);

			AddPreRequest (request, "dlc_list_api", null, (response) => {
				DownloadManager.I.SetDownloadItem (TryGetJsonToObject<DownloadItem> (response.data));
				OnLoadedFile (false);
				if (IsDownLoading ()) {
					ActivateLoadingPanel ();
				}
			});
		}

		public void OnLoadedFile(bool alwaysCheckMD5) 
		{
			// A call made while a download is running does nothing, so the list is not checked
			// twice at once.
			if (downloading) {
				return;
			}

			SetDownloadGroup ();

			DownloadItem remoteList = DownloadManager.I.GetDownloadItem;

			if (remoteList == null) {
				return;
			}

			// Keys are joined to the persistent path, so "a/b.dat" becomes "/a/b.dat"; keys that
			// already start with "/" are left as they are.
			for (int i = 0; i < remoteList.dlc_data.dlc_list.Count; i++) {
				string path = remoteList.dlc_data.dlc_list [i].save_key_name;
				string first = path.Substring (0, 1);
				if (first != "/") {
					remoteList.dlc_data.dlc_list [i].save_key_name = "/" + path;
				}
			}

			// Without a local list, the items keep the downloaded values they had in the reply.
			if (LocalFileLoad()) {
				CheckList (remoteList, downloadLocalFile, alwaysCheckMD5);
			}

			downloadFileCount = DownloadItemUtility.DownloadCount (remoteList, downloadGroup);

			// Large tips take priority whenever images are listed; small tips are used only when
			// there are no images and the tips list is not empty.
			if (0 < downloadFileCount) {
				downloading = true;

				// - Large Tips に設定された画像情報が API から返ってきた場合はそれを使う
				// - それ以外の場合は Small Tips を使う
				if(remoteList.dlc_data.download_display_info.image_path != null && remoteList.dlc_data.download_display_info.image_path.Count > 0) {
					downloadLargeTipsController.SetLoadingTexture(remoteList.dlc_data.download_display_info.image_path);
				}
				else if(remoteList.dlc_data.download_display_info.tips != null && remoteList.dlc_data.download_display_info.tips.Count > 0) {
					downloadSmallTipsController.SetLoadingMessage(remoteList.dlc_data.download_display_info.tips);
				}

				DownloadItemUtility.LoadItem (
                    PlatformPlugin.GetPersistentDataPath(),
                    remoteList.dlc_data.dlc_list,
                    downloadGroup
                );
				Sound.SceneSoundManager.instance.SetBGM(SceneNameType.INIT_DL, 1f);
			} else {
				OnComplete ();
			}
		}

		public void OnDownloadComplete() {
			// The local list is written first so that the next check sees these files as present;
			// the two deleted keys are the ones the download controller writes.
			DownloadManager.WriteLocalFileList (DownloadManager.I.GetDownloadItem);

            PlayerPrefs.DeleteKey("downloadingFileName");
            PlayerPrefs.DeleteKey("downloadingFileSize");
            downloading = false;

            OffExclusion ();
			// True here tells the listener that files were actually downloaded; OnComplete sends
			// false.
			controller.SendUnitMessage (this, "OnDownloadFinished", true);
		}

		public void OnComplete() {
            // WriteLocalFileListは呼ぶ必要はない気がするが念のため残しておく
            DownloadManager.WriteLocalFileList (DownloadManager.I.GetDownloadItem);
			OffExclusion ();
			controller.SendUnitMessage (this, "OnDownloadFinished", false);
		}

		public void Hide() {
			Invoke ("InactivatePanel", 0.2f);
		}

		private void InactivatePanel () {
			loadingPanel.SetActive (false);
		}

		private bool LocalFileLoad () {
			downloadLocalFile = DownloadManager.LoadLocalFileList ();
			return downloadLocalFile != null;
		}

		/// <summary>
		/// Sets each remote item's downloaded flag from the matching local record. If every item
		/// matches by IsSameDlcData and alwaysCheckMD5 is false, hashes are not checked; one
		/// difference turns hash checking on for all items.
		/// </summary>
		private void CheckList (DownloadItem dlItem, DownloadItem locItem, bool alwaysCheckMD5) {
			// Returns without marking anything when the remote list is null.
			if (!Utility.VERIFY_MESS (dlItem != null, "InValid Data")) {
				return;
			}
			if (locItem == null) {
				return;
			}

			int count = DownloadItemUtility.Count (dlItem);
			bool checkMD5 = true;

			if(alwaysCheckMD5 == false) {
				bool isEqual = true;
				for (int i = 0; i < count; i++) {
					DlcItem dlcItem = dlItem.dlc_data.dlc_list [i];
					DlcItem locItemData = DownloadItemUtility.Find (locItem, dlcItem.save_key_name);

					if (!DownloadItemUtility.IsSameDlcData (dlcItem, locItemData)) {
						isEqual = false;
						break;
					}
				}

				if(isEqual == true) {
					checkMD5 = false;
				}
			}

			DebugMenu.Log (string.Format ("--------check MD5:{0}-------------", checkMD5));

			for (int i = 0; i < count; i++) {
				
				DlcItem dlcItem = dlItem.dlc_data.dlc_list [i];
				DlcItem locItemData = DownloadItemUtility.Find (locItem, dlcItem.save_key_name);

				dlcItem.downloaded = DownloadItemUtility.IsDownLoaded (dlcItem, locItemData, checkMD5);
			}
		}
	}
}
