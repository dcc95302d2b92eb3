/*
 * Shows one server-defined popup according to category_type. Category 1 is a text popup, 2 a web
 * view at a normalized URL, and 3 the image prefab under "UI Root", configured through static
 * events handled by AnywherePopupController. Each variant's close path calls the static nextPopup,
 * which lets a caller chain popups. Init returns false for missing fields, a passed deadline or an
 * unknown category.
 */
using MiniJSON;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using DataHolder;

public class AnywherePopupManager
{
	private string POPUP_PATH = "EvrelioCommon/AnywherePopup";
	public static Action nextPopup;
	public static Action changeScene;

	public static event Action<string> OnSetPopupSize;
	public static event Action<string> OnSetImage;
	public static event Action<string> OnSetOKButton;
	public static event Action OnInActiveCloseButton;

	private GameObject popup;

	#region Init
	public bool Init(PopupEntity popupData)
	{
		// popup_size is only checked for presence. An end_date, when given, must not be earlier
		// than the platform's current time.
		if (popupData.popup_size == null) {
			return false;
		}

		//表示期限が設定されている場合
		if (popupData.end_date != null && !CheckTime(popupData.end_date)) {
			return false;
		}


		switch (popupData.category_type) {
		default:
			return false;

		case 1:
			if (popupData.detail == null) {
				return false;
			}

			// The lambda reads nextPopup when the popup closes, so a callback assigned after Init
			// still runs.
			CreatePopupParam noOption = new CreatePopupParam ()
				{
					name = "anywherepopup",
					bodySpaceY = 5,
					showIcon = true,
					panelDepth = 9999,
					bottomAnchor = -224,
					topAnchorOffset = -195,
					closeBtn = popupData.close_button_flag,
					closeEndCallBack = () =>
					{
						if(nextPopup != null)
						{
							nextPopup();
						}
					}
				};

			if (popupData.title != null) {
				noOption.title = popupData.title;
				noOption.body = popupData.detail;
				noOption.bg = ScriptPopupController.PopupBG.BOADER;
			} else {
				noOption.title = null;
				noOption.body = popupData.detail;
			}

			// Only Button_1 navigates. Without a next_url, the popup has no buttons.
			if (popupData.next_url != null) {
				noOption.callback = (ScriptPopupButton popupButton) =>
				{
					switch (popupButton) {
					default:
						break;
					case ScriptPopupButton.Button_1:
						SingletonBehaviour<TransitionController>.Instance.GotoURL(popupData.next_url, null, null);
						break;
					}
				};

				PopupUtility.ShowMiddleButton1Popup(noOption,
					SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_ok"),
					ScriptPopupController.TextColor.White,
					ButtonActionManager.SoundType.Tap);
			} else {
				PopupUtility.ShowMiddleNoButtonPopup (noOption);
			}

			break;

		case 2:
			if (popupData.webview_url == null) {
				return false;
			}

			// Picks the separator for the ns and pfid values, e.g. "a/b" becomes "a/b?ns=..." and
			// "a/b?x=1" becomes "a/b?x=1&ns=...".
			string addUrlParameter = ((popupData.webview_url.IndexOf ("?") == -1) ? "?" : "&");
			string webUrl = string.Format (popupData.webview_url + addUrlParameter + "ns={0}&pfid={1}", PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID());

			if (webUrl.StartsWith ("https://portal.example/")) {
				//NormalUrl
			} else if (webUrl.StartsWith ("http://portal.example")) {
				string httpUrl = "http://portal.example";
				webUrl = "https://portal.example/" + webUrl.Substring (httpUrl.Length + 1);
			} else if (webUrl.StartsWith ("/")) {
				webUrl = "https://portal.example/" + webUrl;
			} else {
				webUrl = "https://portal.example//" + webUrl;
			}

			PopupUtility.ShowWebViewPopup(
				webUrl, popupData.close_button_flag,
				null,
				() =>
				{
					if (nextPopup != null) {
						nextPopup ();
					}
				});
			break;

		case 3:
			if (popupData.image_url == null) {
				return false;
			}

			// The prefab's controller subscribes in OnEnable during AddChild, so the events raised
			// below reach it.
			GameObject uiRoot = GameObject.Find ("UI Root");
			popup = NGUITools.AddChild (uiRoot, Resources.Load (POPUP_PATH) as GameObject);

			if (!popupData.close_button_flag) {
				OnInActiveCloseButton ();
			}

			if (popupData.next_url != null) {
				OnSetOKButton (popupData.next_url);
			}

			OnSetImage (popupData.image_url);
			break;
		}
		return true;
	}
	#endregion

	#region validUntil
	private bool CheckTime(string date)
	{
		DateTime endTime = DateTime.Parse (date);
		DateTime nowTime = DateTime.Parse (PlatformPlugin.GetNowTime ());
		if (endTime < nowTime) {
			return false;
		}
		return true;
	}
	#endregion

	#region public methods
	/// <summary>
	/// popup is only assigned by category 3.
	/// </summary>
	private void DestoyPopup()
	{
		AnywherePopupController apc = popup.GetComponent<AnywherePopupController> ();
		apc.DestroyPopup (popup);
	}
	#endregion
}
