// Scene and prefab content of the download scene and the announcement popup.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddDownloads(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["INIT_DL"] = BuildDownload;
			prefabs["EvrelioCommon/AnywherePopup"] = AnywherePopup;
		}

		/// <summary>The image announcement: its controller, with the link and close buttons wired to it; the link button and the image wait hidden.</summary>
		static GameObject AnywherePopup()
		{
			GameObject prefab = GameObject.Placeholder("AnywherePopup", false);
			AnywherePopupController popup = prefab.AddComponent<AnywherePopupController>();
			OnClick(prefab.transform.Find("okButton"), popup.OnPositiveButton);
			OnClick(prefab.transform.Find("closeButton"), popup.OnCloseButton);
			prefab.transform.Find("okButton").gameObject.SetActive(false);
			prefab.transform.Find("texture").gameObject.SetActive(false);
			return prefab;
		}

		/// <summary>
		/// The download scene: the UI camera, the unit with its bar, tips (their button with a tap sound) and carousel (turned by a flick),
		/// the retry dialog with its message and tap-sound buttons.
		/// </summary>
		static void BuildDownload()
		{
			GameObject root = Root();
			root.ChildPlaceholder("Camera").AddComponent<UICamera>();
			Download.DownloadUnit unit = Unit<Download.DownloadUnit>(root, "DownloadUnit");
			unit.downloadSmallTipsController.transform.Find("smallTipsButton").gameObject.AddComponent<ButtonActionManager>();
			unit.carouselController.gameObject.AddComponent<Download.FlickController>();
			GameObject retry = root.ChildPlaceholder("DownloadRetry");
			retry.ChildPlaceholder("Message").AddComponent<UILabel>().text = "The download failed. Check the connection and retry.";
			retry.ChildPlaceholder("ButtonYes").AddComponent<ButtonActionManager>();
			retry.ChildPlaceholder("ButtonSupport").AddComponent<ButtonActionManager>();
			retry.AddComponent<DownloadRetryController>();
		}
	}
}
