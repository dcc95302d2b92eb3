/*
 * Builds and shows in-game popups: each builder loads a prefab from Resources, parents the new
 * instance under the "UI Root" object, configures its ScriptPopupController (layout, texts, fonts,
 * buttons, panel depth) and hands it to Show. Show applies the text colors, subscribes the close
 * callback, then runs CalcPopup before ShowPopUp. Every builder returns the new GameObject, or
 * null when Utility.VERIFY rejects a missing prefab, root, instance or parameter object.
 * ShowWebViewPopup also attaches a WebViewObject and turns '&'/'='-encoded page messages into
 * scene changes, settings, server requests and account-transfer handling. All configuration must
 * happen before Show, because Show is the step that lays out and displays the popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using LitJson;

/// <summary>
/// ポップアップ表示機能のユトリリティ静的クラス.
/// コード上から簡単にポップアップを表示できるようにする.
/// 基本は自分の目の前に画面いっぱいに表示される.
/// その他の機能としては、バリエーションのポップアップ作成や中央に行とボタン数により大・中・小のボタンが使える.
/// ※ポップアップを閉じた後の処理はcallbackパラメータがデリゲート。詳細は調査して頂きたい。
/// </summary>
public static class PopupUtility {
	/// <summary>
	/// Name given to the instantiated GameObject of text popups; it is also the default name used
	/// by CreatePopupInstance.
	/// </summary>
	public const string scriptPopupName = "scriptpopup";

	/// <summary>
	/// Name given to the GameObject created by ShowWebViewPopup, which uses the same ScriptPopup
	/// prefab as the text popups.
	/// </summary>
	public const string webviewPopupName = "scriptWebViewPopup";

	/// <summary>
	/// ボタン配色種類
	/// </summary>
	public enum ButtonStyle {
		/// <summary>
		/// 白ボタン
		/// </summary>
		NORMAL,
		/// <summary>
		/// ピンクボタン
		/// </summary>
		ENPHASIS,
	}

	/// <summary>
	/// Shows a single localized OK button in the emphasised style (Positive background, white
	/// text); centering picks a centered or left-aligned body exactly as in
	/// ShowOneButtonMessagePopup.
	/// </summary>
	public static GameObject ShowOKOnlyMessagePopup(string title, string message, ScriptPopupButtonHandler callback = null, bool centering = true) {
		return ShowOneButtonMessagePopup(title, message, SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_ok"), ButtonStyle.ENPHASIS, callback, centering);
	}

	/// <summary>
	/// Button 0 is the emphasised Yes and button 1 the plain No; both labels come from
	/// ExternalTextController, and callback is forwarded unchanged.
	/// </summary>
	public static GameObject ShowYesNoMessagePopup(string title, string message, ScriptPopupButtonHandler callback = null) {
		string buttonLabel1 = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_yes");
		string buttonLabel2 = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_no");
		return ShowTwoButtonMessagePopup(title, message,
			buttonLabel1, ButtonStyle.ENPHASIS,
			buttonLabel2, ButtonStyle.NORMAL,
			callback);
	}

	/// <summary>
	/// ボタンが1つのポップアップを表示する.
	/// </summary>
	/// <param name="title">ポップアップのタイトル</param>
	/// <param name="message">ポップアップのメッセージ</param>
	/// <param name="buttonLabel">ボタンに表示するテキスト</param>
	/// <param name="buttonStyle">ボタンのスタイル</param>
	/// <param name="callback">ポップアップ終了時に運びたい処理。デリゲートを入れるとそのデリゲートのメソッドが終了時に実行される</param>
	public static GameObject ShowOneButtonMessagePopup(string title, string message, string buttonLabel, ButtonStyle buttonStyle, ScriptPopupButtonHandler callback = null, bool centering = true) {
		// CreatePopupInstance returns null when the prefab, the UI Root or the instantiation is
		// missing; the check below then returns null before any controller is touched.
		GameObject popupObj = CreatePopupInstance(scriptPopupName);
		if (Utility.VERIFY(popupObj != null) == false) {
			return null;
		}

		// Title and body are both drawn white in the message popups.
		ScriptPopupController.TextColor titleColor = ScriptPopupController.TextColor.White;
		ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.White;

		ScriptPopupController popupCtrl = popupObj.GetComponent<ScriptPopupController>();

		// インスタンスのパラメータをセット
		popupCtrl.SetMiddlePopup(false, false, ScriptPopupController.ButtonLayout.Middle_1, title, message);
		// Slot 0 is the only button of the Middle_1 layout. Its style maps to a background through
		// GetButtonBgColorByStyle, while the text is white for every style; font size 26 and no
		// button sound are fixed here.
		popupCtrl.SetButtonParam(
			0, buttonLabel,
			GetButtonBgColorByStyle(buttonStyle),
			GetButtonTextColorByStyle(buttonStyle),
			EScriptPopupFont.HeiseiMaruGothic,
			26, ButtonActionManager.SoundType.None);

		// Alignment is set after SetMiddlePopup and before Show, so it is already in place when
		// Show calls CalcPopup.
		if (centering) {
			popupCtrl.BodyAlignment = NGUIText.Alignment.Center;
		}
		else {
			popupCtrl.BodyAlignment = NGUIText.Alignment.Left;
		}

		// Applies the white colors, subscribes callback only when it is non-null, then lays out
		// and displays the popup.
		Show(popupCtrl, titleColor, bodyColor, callback);

		return popupObj;
	}

	/// <summary>
	/// ボタンが2つのポップアップを表示する.
	/// OK / NGのような場合に使用をお勧めする.
	/// </summary>
	/// <param name="title">ポップアップのタイトル</param>
	/// <param name="message">ポップアップのメッセージ</param>
	/// <param name="buttonLabel1">1つ目のボタンに表示するテキスト</param>
	/// <param name="buttonStyle1">1つ目のボタンのスタイル</param>
	/// <param name="buttonLabel2">2つ目のボタンに表示するテキスト</param>
	/// <param name="buttonStyle2">2つ目のボタンのスタイル</param>
	/// <param name="callback">ポップアップ終了時に運びたい処理。デリゲートを入れるとそのデリゲートのメソッドが終了時に実行される</param>
	public static GameObject ShowTwoButtonMessagePopup(string title, string message, string buttonLabel1, ButtonStyle buttonStyle1, string buttonLabel2, ButtonStyle buttonStyle2, ScriptPopupButtonHandler callback = null) {
		// Same creation and null check as the one-button popup.
		GameObject popupObj = CreatePopupInstance(scriptPopupName);
		if (Utility.VERIFY(popupObj != null) == false) {
			return null;
		}

		ScriptPopupController.TextColor titleColor = ScriptPopupController.TextColor.White;
		ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.White;

		ScriptPopupController popupCtrl = popupObj.GetComponent<ScriptPopupController>();

		// インスタンスのパラメータをセット
		popupCtrl.SetMiddlePopup(false, false, ScriptPopupController.ButtonLayout.Small_2, title, message);
		// The Small_2 layout takes two buttons: index 0 gets buttonLabel1 and index 1 gets
		// buttonLabel2, each styled on its own. There is no centering option here, so the body
		// keeps whatever alignment the controller already has.
		popupCtrl.SetButtonParam(
			0, buttonLabel1,
			GetButtonBgColorByStyle(buttonStyle1),
			GetButtonTextColorByStyle(buttonStyle1),
			EScriptPopupFont.HeiseiMaruGothic,
			26, ButtonActionManager.SoundType.None);
		popupCtrl.SetButtonParam(
			1, buttonLabel2,
			GetButtonBgColorByStyle(buttonStyle2),
			GetButtonTextColorByStyle(buttonStyle2),
			EScriptPopupFont.HeiseiMaruGothic,
			26, ButtonActionManager.SoundType.None);

		Show(popupCtrl, titleColor, bodyColor, callback);

		return popupObj;
	}

	/// <summary>
	/// Opens the ScriptPopup prefab as a web-view popup with no regular buttons and an empty title
	/// and body, overlays a WebViewObject loaded with url, and interprets the messages the page
	/// sends. When callback is given, every message goes only to it; otherwise the first
	/// '&amp;'-separated token selects a built-in action. closeButtonCallback runs when the popup's
	/// close button is pressed.
	/// </summary>
	public static GameObject ShowWebViewPopup(string url, bool isCloseButton = true, Action<string> callback = null, Action closeButtonCallback = null) {
		GameObject popupObj = CreatePopupInstance(webviewPopupName);
		if (!Utility.VERIFY(popupObj != null)) {
			return null;
		}

		// The title color is Positive, although the title passed below is empty.
		ScriptPopupController.TextColor titleColor = ScriptPopupController.TextColor.Positive;
		ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.White;

		// インスタンスからコンポーネントを取得し　～(略)
		ScriptPopupController ctrl = popupObj.GetComponent<ScriptPopupController>();
		// isCloseButton decides whether the close button is shown; ButtonLayout.None means no
		// regular buttons.
		ctrl.SetWebViewPopup(false,
			isCloseButton,
			ScriptPopupController.ButtonLayout.None,
			string.Empty,
			string.Empty);

		// Pressing close resets the stored Transfer_type to 0, undoing the 1 written by the
		// GoogleTransfer command. A later Transfer request therefore reports type 0 unless
		// GoogleTransfer runs again first.
		ctrl.OnButton += delegate (ScriptPopupButton buttonType) {
			if (buttonType.Equals(ScriptPopupButton.Close)) {
				PlayerPrefs.SetInt("Transfer_type", 0);
				if (closeButtonCallback != null) {
					closeButtonCallback();
				}
			}
		};

		// Webビュー設定
		WebViewObject webViewObject = popupObj.AddComponent<WebViewObject>();
		// Each message from the page arrives here as a query-style string such as
		// "Setting&soundValue=0.5": the first '&' token is the command and the later tokens are
		// key=value pairs.
		webViewObject.Init(
			(message) => {
			// A caller-supplied callback replaces all built-in command handling; the popup is
			// still hidden afterwards by the HidePopUp at the end of this handler.
			if (callback != null) {
				callback(message);
			}
			else {
				string scene = string.Empty;
				Dictionary<string, object> param = new Dictionary<string, object> ();
				// Worked example: "Transfer&exec_flag=true&input_type=2" splits into
				// ["Transfer","exec_flag=true","input_type=2"]. The command token has no '=' and
				// is skipped, so param becomes {exec_flag:"true", input_type:"2"}. A pair such as
				// "a=b=c" keeps only "b", and a key sent twice makes Dictionary.Add throw.
				string[] messageParams = message.Split ('&');
				foreach (string keyValue in messageParams) {
					string[] keyValueSeparate = keyValue.Split('=');
					if (keyValueSeparate.Length > 1) {
						param.Add(keyValueSeparate[0], keyValueSeparate[1]);
					}
				}
				// Looked up once per message; the server requests and scene changes below go
				// through this behaviour's DoRequest and Controller.
				AttachUnitBehaviour unit = UnityEngine.Object.FindObjectOfType<AttachUnitBehaviour>();

				// Commands are compared case-sensitively with Equals; an unmatched token falls
				// through to the final else, which tries it as a scene name.
				if (messageParams[0].Equals("Close")) {
					ctrl.HidePopUp();

				} else if (messageParams[0].Equals("Setting")) {
					ctrl.HidePopUp();

					// One volume value drives both the BGM and SE master volumes and is saved
					// under both PlayerPrefs keys. float.Parse throws if the text is not a number
					// in the current culture's format.
					if (param != null && param.ContainsKey("soundValue")) {
						float soundValue = float.Parse(param["soundValue"].ToString());
						Sound.SceneSoundManager.instance.bgmMasterVolume = soundValue;
						Sound.SceneSoundManager.instance.seMasterVolume = soundValue;
						PlayerPrefs.SetFloat("bgm_volume", soundValue);
						PlayerPrefs.SetFloat("se_volume", soundValue);
					}
					// The push setting changes only when both pushKey and pushValue were sent.
					// Only the exact lower-case "false" sends "off"; any other value, including
					// "False", sends "on".
					if (param != null && param.ContainsKey("pushKey") && param.ContainsKey("pushValue")) {
						string pushKey = param["pushKey"].ToString();
						string pushValue = param["pushValue"].ToString();
						UserPushSet.UserPushSetApiRequest req = new UserPushSet.UserPushSetApiRequest();
						if (pushValue.Equals("false")) {
							req.bp_recovery_push = "off";
						} else {
							req.bp_recovery_push = "on";
						}
						// The response handler runs later, after the popup has already been
						// hidden; param, pushKey and pushValue are captured by the lambda.
						unit.DoRequest("user_push_set_api", req, (response) => {
							UserPushSet.UserPushSetApiResponse res = new UserPushSet.UserPushSetApiResponse ();
							res = JsonMapper.ToObject<UserPushSet.UserPushSetApiResponse>(response.data.ToJson());
							// On success, the local push named by pushTag is cancelled only when
							// the push is being turned off. Then pushKey is stored with the raw
							// pushValue string and a completion popup is shown. On failure nothing
							// is saved and a separate not-complete popup appears.
							if (res.result == true) {
								if (pushValue.Equals("false")) {
									if (param.ContainsKey("pushTag") && param["pushTag"] != null) {
										// Convert.ToInt32 parses the pushTag text; non-numeric
										// text throws inside the response handler.
										PlatformPlugin.CancelLocalPush(Convert.ToInt32(param["pushTag"]));
									}
								}

								PlayerPrefs.SetString(pushKey, pushValue);
								ShowOKOnlyMessagePopup(SingletonBehaviour<ExternalTextController>.Instance.GetText("local_push_label_recovery_bp_complete_title"),
												SingletonBehaviour<ExternalTextController>.Instance.GetText("local_push_label_recovery_bp_complete_message"), null, true);
							} else {
								ShowOKOnlyMessagePopup(SingletonBehaviour<ExternalTextController>.Instance.GetText("local_push_label_recovery_bp_no_complete_title"),
												SingletonBehaviour<ExternalTextController>.Instance.GetText("local_push_label_recovery_bp_no_complete_message"), null, true);
							}
						});
					}
				} else if (messageParams[0].Equals("Transfer")) {
					ctrl.HidePopUp();
					// The whole transfer is skipped unless the page sent exec_flag. Every request
					// field starts from a default (false, empty, 0) and is overwritten only by
					// keys that are actually present.
					if (param != null && param.ContainsKey("exec_flag")) {
						Transfer.TransferApiRequest transferReq = new Transfer.TransferApiRequest();
						string newNsId = string.Empty;
						transferReq.exec_flag = false;
						transferReq.transfer_code = string.Empty;
						transferReq.set_password = string.Empty;
						transferReq.input_type = 0;
						if (param.ContainsKey("new_ns") && param["new_ns"] != null) {
							newNsId = param["new_ns"].ToString();
						}
						if (param.ContainsKey("exec_flag") && param["exec_flag"] != null) {
							// Convert.ToBoolean on a string accepts "true" or "false" in any
							// letter case and throws for other text such as "1".
							transferReq.exec_flag = Convert.ToBoolean(param["exec_flag"]);
						}
						if (param.ContainsKey("transfer_code") && param["transfer_code"] != null) {
							transferReq.transfer_code = param["transfer_code"].ToString();
						}
						if (param.ContainsKey("set_password") && param["set_password"] != null) {
							transferReq.set_password = param["set_password"].ToString();
						}
						if (param.ContainsKey("input_type") && param["input_type"] != null) {
							transferReq.input_type = Convert.ToInt32(param["input_type"]);
						}
						// Transfer_type comes from PlayerPrefs: it is 1 after a GoogleTransfer
						// command, 0 after the close button, and 0 when the key was never set.
						transferReq.transfer_type = PlayerPrefs.GetInt("Transfer_type");

						unit.DoRequest ("user_transfer_api", transferReq, (response) => {
							Transfer.TransferApiResponse res = new Transfer.TransferApiResponse ();
							res = JsonMapper.ToObject<Transfer.TransferApiResponse>(response.data.ToJson());
							// The public fields of AppConst.PlayerPrefsKeyType are read by
							// reflection; each field's static value is a PlayerPrefs key that is
							// cleared on both success and failure.
							FieldInfo[] onDeleteKeys = typeof(AppConst.PlayerPrefsKeyType).GetFields();

							// Only SUCCESS (1) with new_user_data present takes the success path.
							// CONFIRM (2), FAIL (3), any other status, and SUCCESS without new
							// user data all go to DiplayTransferFailPopup.
							switch (res.transfer_status) {
							case (int)TransferStatusType.SUCCESS:
								if (res.new_user_data != null) {
									// dlap_uid is written before the loop, and the loop skips that
									// key, so the new id is the only listed preference that
									// survives.
									PlayerPrefs.SetString("dlap_uid", newNsId);
									foreach (FieldInfo field in onDeleteKeys) {
										string key = field.GetValue(null).ToString();
										if (key != "dlap_uid") {
											PlayerPrefs.DeleteKey(key);
										}
									}
									ShowOKOnlyMessagePopup(SingletonBehaviour<ExternalTextController>.Instance.GetText("transfer_label_succeeded_title"),
													SingletonBehaviour<ExternalTextController>.Instance.GetText("transfer_label_succeeded_message"),
													(button) => {
														// Pressing OK returns to the BOOT scene with a black
														// fade.
														unit.Controller.GotoScene(SceneNameType.BOOT, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
													}, true);
								} else {
									DiplayTransferFailPopup(onDeleteKeys);
								}
								break;
							case (int)TransferStatusType.CONFIRM:
								DiplayTransferFailPopup(onDeleteKeys);
								break;
							case (int)TransferStatusType.FAIL:
								DiplayTransferFailPopup(onDeleteKeys);
								break;
							default:
								DiplayTransferFailPopup(onDeleteKeys);
								break;
							}
						});
					}
				} else if (messageParams[0].Equals("UnitHomeBadgeUpdate")) {
					// Returns without hiding the popup: this command only updates home badges
					// while the web view stays open, and it does nothing when no HomeUnit instance
					// is set.
					if (param == null) {
						return;
					}
					if (Home.HomeUnit.homeUnit == null) {
						return;
					}

					// Each badge updates only when its keys are present, and the achievement badge
					// needs both w_count and w_sign. Convert.ToInt32 throws on non-numeric text.
					if (param.ContainsKey("p_count")) {
						int presentCount = Convert.ToInt32 (param ["p_count"]);
						Home.HomeUnit.homeUnit.infoIconController.AsyncUpdatePresentBadge (presentCount);
					}

					if (param.ContainsKey("w_count") && param.ContainsKey ("w_sign")) {
						int whiteCount = Convert.ToInt32 (param ["w_count"]);
						int whiteSign = Convert.ToInt32 (param ["w_sign"]);
						Home.HomeUnit.homeUnit.infoIconController.AsyncUpdateAchievementBadge (whiteCount, whiteSign);
					}

					if (param.ContainsKey("n_count")) {
						int infoCount = Convert.ToInt32 (param ["n_count"]);
						Home.HomeUnit.homeUnit.infoIconController.AsyncUpdateInfoBadge (infoCount);
					}
					return;
				} else if (messageParams[0].Equals("EventQuest")) {
					if (EventQuest.EventQuestCommonStatusView.eventQuestCommonStatusView != null && param.ContainsKey("ticket_count")) {
						int ticketCount = Convert.ToInt32(param["ticket_count"]);
						EventQuest.EventQuestCommonStatusView.eventQuestCommonStatusView.ChangeTicketLabel(ticketCount);
					}
					return;
				} else if (messageParams[0].Equals ("GuerrillaBoss")) {
					// Hides the popup, then enters BATTLE with type "GuerrillaBoss" plus
					// boss_strength_id when the id was sent; otherwise it enters with type
					// "Training" alone.
					ctrl.HidePopUp ();
					var eventData = new Dictionary<string, object> ();
					if (param.ContainsKey ("boss_strength_id") && param ["boss_strength_id"] != null) {
						eventData.Add ("boss_strength_id", param["boss_strength_id"]);
						eventData.Add ("type", "GuerrillaBoss");
					} else {
						eventData.Add ("type", "Training");
					}

					unit.Controller.GotoScene(SceneNameType.BATTLE, eventData, true, SceneTransition.FadeAnimationType.FADE_BLACK);
				} else if (messageParams[0].Equals("StoryPlay")) {
					//ストーリー再生
					if (unit != null && unit.Controller != null && param.ContainsKey ("story_file") && param["story_file"] != null) {
						// Defaults to HOME when next_scene is absent or when SceneNameUtility
						// returns NONE for an unrecognised name. Without unit, its Controller or
						// story_file, only the final HidePopUp runs.
						SceneNameType nextScene = SceneNameType.HOME;
						if (param.ContainsKey ("next_scene") && param["next_scene"] != null) {
							nextScene = SceneNameUtility.GetSceneTypeByName (Convert.ToString (param["next_scene"]));
							if (nextScene == SceneNameType.NONE) {
								nextScene = SceneNameType.HOME;
							}
						}
						Dictionary<string, object> nextSceneParams = null;
						if (param.ContainsKey ("next_scene_params") && param["next_scene_params"] != null) {
							// next_scene_params arrives URL-escaped and must be a JSON object
							// after UnEscapeURL. A parse failure is logged, and the story still
							// plays with null parameters.
							string nextSceneParamsJson = WWW.UnEscapeURL (Convert.ToString (param["next_scene_params"]));
							try {
								nextSceneParams = JsonMapper.ToObject<Dictionary<string, object>> (nextSceneParamsJson);
							} catch (Exception) {
								DebugMenu.LogWarning ("PopupUtility:シーン遷移パラメタのパースに失敗しました. next_scene_params=" + nextSceneParamsJson);
								nextSceneParams = null;
							}
						}
						unit.Controller.GotoStoryPlayWithFilePath (Convert.ToString (param["story_file"]), nextScene, nextSceneParams);
					}
				} else if (messageParams[0].Equals("GoogleSave")) {
					// Hides the web popup and instantiates GoogleTransferPopup under UI Root with
					// its panel alpha at 0. It then calls Init and SaveDataToCloud with
					// transfer_code, or with an empty code when none was sent.
					ctrl.HidePopUp();
					string transferCode = string.Empty;
					if (param != null && param.ContainsKey("transfer_code") && param["transfer_code"] != null) {	
						transferCode = param["transfer_code"].ToString();
					}
					GameObject objRoot = GameObject.Find("UI Root");
					GameObject obj = NGUITools.AddChild(objRoot, (GameObject)Resources.Load("EvrelioCommon/GoogleTransferPopup"));
					GoogleTransferController sript = obj.GetComponent<GoogleTransferController>();
					UIPanel ui = obj.GetComponent<UIPanel>();
					ui.alpha = 0f;
					sript.Init();
					sript.SaveDataToCloud(transferCode);
				} else if (messageParams[0].Equals("GoogleTransfer")) {
					ctrl.HidePopUp();
					// Records Transfer_type 1 before opening the Google transfer popup; a later
					// Transfer command reads this value into its request, and the close button
					// resets it to 0. Unlike GoogleSave, the popup is activated and its alpha is
					// left unchanged.
					PlayerPrefs.SetInt("Transfer_type", 1);
					GameObject objRoot = GameObject.Find("UI Root");
					GameObject obj = NGUITools.AddChild(objRoot, (GameObject)Resources.Load("EvrelioCommon/GoogleTransferPopup"));
					GoogleTransferController sript = obj.GetComponent<GoogleTransferController>();
					obj.SetActive(true);
					sript.Init();
				} else if (messageParams[0].Equals("IconChange")) {
					// Converts icon_id to int and passes it to the platform plugin; the early
					// return leaves the popup open.
					if (param.ContainsKey("icon_id") && param["icon_id"] != null) {
						int iconId = Convert.ToInt32(param["icon_id"]);
						PlatformPlugin.ChangeIcon(iconId);
					}
					return;
				} else if (messageParams[0].Equals("SetTimeout")) {
					// The "to" value is saved as a float under PlayerPrefs key "to", and
					// unparseable text is stored as 0. This branch also returns early, leaving the
					// popup open.
					if (param.ContainsKey("to") && param["to"] != null) {
						float timeout = 0f;
						if(!float.TryParse( param["to"].ToString(), out timeout ) ) {
							timeout = 0f;
						}
						PlayerPrefs.SetFloat( "to", timeout );
					}
					return;
				} else {
					// Any other command is tried as a scene name. A token recognised by
					// GetSceneTypeByName moves to that scene with param as its data, while an
					// unknown token only hides the popup.
					if (SceneNameUtility.GetSceneTypeByName(messageParams[0]) != SceneNameType.NONE) {
						unit.Controller.GotoScene(
							SceneNameUtility.GetSceneTypeByName(messageParams[0]),
							param, true, SceneTransition.FadeAnimationType.FADE_BLACK);
					} else {
						ctrl.HidePopUp();
					}
				}
			}

			// Reached after a custom callback and by every branch except those that return (badge
			// update, event status, icon change, timeout). Branches that already hid the popup
			// call HidePopUp again here.
			ctrl.HidePopUp();
		});
		webViewObject.LoadURL(url);

		float deviceHeight = (float) Screen.height;
		// The content width is derived from the height at 16:9, and Screen.height / 16 is integer
		// division done before the cast. With a 1920x1080 screen: 1080/16 = 67, times 9 = 603;
		// contentLeft = (1920 - 603) / 2 = 658.5.
		float contentHeight = (float)(Screen.height / 16 * 9);
		float contentLeft = (Screen.width - contentHeight) / 2f;
		
		//余白マージンを与える (WebViewはGLで直接描画してるのでちゃんと割合で計算して座標校正する)
		float contentHeightMarginTop = deviceHeight * 0.081f;
		// Continuing the 1920x1080 example: top margin 1080*0.081 = 87.48, bottom 1080*0.17 =
		// 183.6, side margin 603*0.0765 + 658.5 ≈ 704.63.
		float contentHeightMarginBottom = deviceHeight * 0.17f;
		float contentWidthMargin = contentHeight * 0.0765f + contentLeft;

		// Margins are truncated to int, giving left 704, top 87, right 704 and bottom 183 for that
		// screen. The same side value is used on both sides, so the view stays horizontally
		// centred.
		webViewObject.SetMargins((int)contentWidthMargin, (int)contentHeightMarginTop,
		                         (int)contentWidthMargin, (int)(contentHeightMarginBottom));
		// The WebViewObject's visibility follows the popup's openWebView and closeWebView events,
		// so it appears and disappears together with the popup.
		ctrl.openWebView += delegate() {
			webViewObject.SetVisibility (true);
		};
		ctrl.closeWebView += delegate() {
			webViewObject.SetVisibility (false);
		};

		// No callback is passed here; close handling is the OnButton subscription added earlier.
		Show(ctrl, titleColor, bodyColor, null);
		
		return popupObj;
	}

	/// <summary>
	/// チュートリアルポップアップを表示する.
	/// </summary>
	/// <param name="title">ポップアップのタイトル</param>
	/// <param name="message">ポップアップのメッセージ</param>
	/// <param name="callback">ポップアップ終了時に運びたい処理。デリゲートを入れるとそのデリゲートのメソッドが終了時に実行される</param>
	public static GameObject ShowTutorialPopup(string title, string message, Action callback = null) {
		// Uses the separate TutorialPopup prefab and its TutorialPopupController, which receives
		// title, message and callback directly instead of going through Show.
		GameObject popupObj = CreateTutorialInstance("tutorialpopup");
		if (Utility.VERIFY(popupObj != null) == false) {
			return null;
		}
		TutorialPopupController popupCtrl = popupObj.GetComponent<TutorialPopupController>();
		popupCtrl.Show(title, message, callback);

		return popupObj;
	}

	/// <summary>
	/// Every ScriptPopup-based builder goes through here; popupName only sets the GameObject's
	/// name.
	/// </summary>
	private static GameObject CreatePopupInstance(string popupName = scriptPopupName) {
		return CreateInstance("ScriptPopup", popupName);
	}

	private static GameObject CreateTutorialInstance(string popupName = "tutorialpopup") {
		return CreateInstance("TutorialPopup", popupName);
	}

	/// <summary>
	/// Loads the prefab from Resources, finds "UI Root", then instantiates and parents the copy;
	/// any missing piece fails VERIFY and yields null.
	/// </summary>
	private static GameObject CreateInstance(string prefabName, string popupName) {
		GameObject prefab = (GameObject)Resources.Load(prefabName);
		if (Utility.VERIFY(prefab != null) == false) {
			return null;
		}

		GameObject uiRoot = GameUtility.FindGameObject("UI Root");
		if (Utility.VERIFY(uiRoot != null) == false) {
			return null;
		}

		GameObject popupObj = GameUtility.GameInstantiate(prefab);
		if (Utility.VERIFY(popupObj != null) == false) {
			return null;
		}
		// SetParent keeps the world position by default, so the local position and scale are reset
		// afterwards to put the popup at the root's origin at unit scale.
		popupObj.transform.SetParent(uiRoot.transform);
		popupObj.name = popupName;
		popupObj.transform.localPosition = Vector3.zero;
		popupObj.transform.localScale = Vector3.one;

		return popupObj;
	}

	/// <summary>
	/// ポップアップをシーン上に表示する
	/// __本体メソッド
	/// </summary>
	/// <param name="popup">作成済みのポップアップのスクリプトスクリプトインスタンス</param>
	/// <param name="titleColor">タイトルのテキスト色のカテゴリ |
	/// 		ScriptPopupController.TextColor.Negative | ScritPopupController.TextColor.Positive | ScriptPopupController.TextColor.White</param>
	/// <param name="bodyColor">メッセージのテキスト色のカテゴリconst |
	/// 		ScriptPopupController.TextColor.Negative | ScritPopupController.TextColor.Positive | ScriptPopupController.TextColor.White</param>
	/// <param name="callback">ポップアップ終了コールバック</param>
	private static void Show(ScriptPopupController popup, ScriptPopupController.TextColor titleColor, ScriptPopupController.TextColor bodyColor, ScriptPopupButtonHandler callback) {
		// Colors and the callback are applied before CalcPopup so the built UI uses them. The
		// callback is added to OnButton, leaving any handlers already subscribed there, such as
		// the web view's close handler, in place.
		popup.TitleTextColor = titleColor;
		popup.BodyTextColor = bodyColor;
		if (callback != null) {
			popup.OnButton += callback;
		}
		popup.CalcPopup();	// ポップアップサイズを計算してUIを生成する
		popup.ShowPopUp();  // ポップアップを表示する
	}
	/// <summary>
	/// ポップアップの表示レイヤーをセットする.
	/// </summary>
	/// <param name="depth">Depth value to set.</param>
	private static void SetPanelDepth(ScriptPopupController ctrl, int depth) {
		// ポップアップ本体
		UIPanel panel = ctrl.gameObject.FindChildComponent<UIPanel>("ScriptPopupPanel");

		// ポップアップブロック
		UIPanel panel_block = ctrl.scriptBlock.GetComponent<UIPanel> ();

		// The block panel is placed one level below the body; for example depth 35 gives the block
		// 34, so it renders under the popup in NGUI's depth order. The ScriptPopupPanel child and
		// scriptBlock's UIPanel must both exist.
		panel.depth = depth;
		panel_block.depth = depth - 1;
	}

	/// <summary>
	/// Maps the public style to a background: NORMAL gives Negative and ENPHASIS gives Positive;
	/// any other value falls back to Negative.
	/// </summary>
	static ScriptPopupController.ButtonStyle GetButtonBgColorByStyle(ButtonStyle style) {
		switch (style) {
		case ButtonStyle.NORMAL: return ScriptPopupController.ButtonStyle.Negative;
		case ButtonStyle.ENPHASIS: return ScriptPopupController.ButtonStyle.Positive;
		default: return ScriptPopupController.ButtonStyle.Negative;
		}
	}

	/// <summary>
	/// Every style, including unknown values, yields white button text.
	/// </summary>
	static ScriptPopupController.TextColor GetButtonTextColorByStyle(ButtonStyle style) {
		switch (style) {
		case ButtonStyle.NORMAL: return ScriptPopupController.TextColor.White;
		case ButtonStyle.ENPHASIS: return ScriptPopupController.TextColor.White;
		default: return ScriptPopupController.TextColor.White;
		}
	}

	/// <summary>
	/// Server transfer_status codes: SUCCESS is 1, so CONFIRM is 2 and FAIL is 3.
	/// </summary>
	private enum TransferStatusType {
		SUCCESS = 1,
		CONFIRM,
		FAIL,
	}

	/// <summary>
	/// 再引継ぎ失敗時、ポップアップ起動処理
	/// 設定情報も削除する
	/// </summary>
	private static void DiplayTransferFailPopup(FieldInfo[] fields) {
		// unit is captured before the keys are cleared, and it is used when OK is pressed to go
		// back to BOOT.
		AttachUnitBehaviour unit = UnityEngine.Object.FindObjectOfType<AttachUnitBehaviour>();
		// 失敗時の処理
		foreach (FieldInfo field in fields) {
			// Unlike the success path, no key is kept: every listed preference is deleted,
			// dlap_uid included if it is one of them.
			var key = field.GetValue(null).ToString();
			PlayerPrefs.DeleteKey(key);
		}
		
		ShowOKOnlyMessagePopup(SingletonBehaviour<ExternalTextController>.Instance.GetText("transfer_label_fail_title"),
						SingletonBehaviour<ExternalTextController>.Instance.GetText("transfer_label_fail_message"),
						(button) => {
							unit.Controller.GotoScene(SceneNameType.BOOT, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
						}, true);
	}

	/// <summary>
	/// Small OK popup with a Positive title and a white body, forwarded to ShowSmallOkPopup with
	/// the default font size and depth.
	/// </summary>
	private static GameObject ShowPositiveSmallOkPopup(string name, string title, string body,
													   ScriptPopupButtonHandler callback = null) {
		return ShowSmallOkPopup(name, title, body, ScriptPopupController.TextColor.Positive, 
				ScriptPopupController.TextColor.White, callback);
	}

	private static GameObject ShowSmallOkPopup(string name, string title, string body,
											   ScriptPopupController.TextColor titleColor,
											   ScriptPopupController.TextColor bodyColor,
											   ScriptPopupButtonHandler callback,
											   int bodyFontSize = -1, int paneldepth = -1) {
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();

		// -1 keeps the prefab's depth; any other value moves both the body and block panels
		// through SetPanelDepth.
		if (paneldepth != -1) {
			SetPanelDepth(ctrl, paneldepth);
		}

		ctrl.SetSmallPopup(false, false, ScriptPopupController.ButtonLayout.OK, title, body);
		// -1 leaves the body font size set by SetSmallPopup untouched.
		if( bodyFontSize != -1 )
			ctrl.BodyFontSize = bodyFontSize;

		Show(ctrl, titleColor, bodyColor, callback);

		return popup;
	}

	/// <summary>
	/// Small popup with a caller-chosen button layout. All font, spacing and anchor settings come
	/// from param, using the Body-prefixed anchor properties rather than the TopAnchorOffset and
	/// BottomAnchor used by the middle popups.
	/// </summary>
	private static GameObject ShowSmallPopup(CreatePopupParam param, ScriptPopupController.ButtonLayout layout) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		if (param.panelDepth != -1) {
			SetPanelDepth(ctrl, param.panelDepth);
		}

		// パラメタセット
		ctrl.SetSmallPopup(param.showIcon, param.closeBtn, layout, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.BodyTopAnchorOffset = param.bodyTopAnchorOffset;
		ctrl.BodyBottomAnchor = param.bodyBottomAnchor;
		// param.closeEndCallBack goes to SetCloseEndCallBack, while param.callback is added to
		// OnButton by Show; the two are separate hooks.
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// Same as ShowSmallPopup but with the YesNo layout, the close button forced on and the icon
	/// off. The depth logic is written inline and matches SetPanelDepth.
	/// </summary>
	private static GameObject ShowSmallYesNoPopup(CreatePopupParam param) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			// ポップアップブロック
			panel.depth = param.panelDepth;
			UIPanel panel_block = ctrl.scriptBlock.GetComponent<UIPanel>();
			panel_block.depth = param.panelDepth - 1;
		}

		// パラメタセット
		ctrl.SetSmallPopup(false, true, ScriptPopupController.ButtonLayout.YesNo, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.BodyTopAnchorOffset = param.bodyTopAnchorOffset;
		ctrl.BodyBottomAnchor = param.bodyBottomAnchor;
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// Plain-argument YesNo small popup: only depth, texts and colors can be set, and the fonts
	/// keep the controller's defaults.
	/// </summary>
	private static GameObject ShowSmallYesNoPopup(string name, string title, string body,
												  ScriptPopupController.TextColor titleColor,
												  ScriptPopupController.TextColor bodyColor, 
												  ScriptPopupButtonHandler callback, int paneldepth = -1)
	{
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();

		if (paneldepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = paneldepth;

			// ポップアップブロック
			UIPanel panel_block = ctrl.scriptBlock.GetComponent<UIPanel> ();
			panel_block.depth = paneldepth - 1;
		}

		ctrl.SetSmallPopup(false, true, ScriptPopupController.ButtonLayout.YesNo, title, body);

		Show(ctrl, titleColor, bodyColor, callback);

		return popup;
	}

	private static GameObject ShowPositiveSmallClosePopup(string name, string title, string body,
														  int titleFontSize, int bodyFontSize,
														  ScriptPopupButtonHandler callback = null)
	{
		// Positive title and white body, with Meiryo for the title font and HeiseiMaruGothic for
		// the body font.
		return ShowSmallClosePopup(name, title, body, ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.White,
				EScriptPopupFont.Meiryo, EScriptPopupFont.HeiseiMaruGothic,
				titleFontSize, bodyFontSize,
				callback);
	}

	/// <summary>
	/// Small popup with no regular buttons, only the close button. Fonts and sizes are set after
	/// SetSmallPopup, so they override whatever it applied.
	/// </summary>
	private static GameObject ShowSmallClosePopup(string name, string title, string body,
												  ScriptPopupController.TextColor titleColor,
												  ScriptPopupController.TextColor bodyColor,
												  EScriptPopupFont titleType, EScriptPopupFont bodyType,
												  int titleFontSize, int bodyFontSize,
												  ScriptPopupButtonHandler callback)
	{
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();

		// ポップアップを小ポップアップの形にする。タイトルフォントタイプに小、本文に中を設定する
		ctrl.SetSmallPopup(false, true, ScriptPopupController.ButtonLayout.None, title, body);
		ctrl.TitleFontType = titleType;
		ctrl.BodyFontType = bodyType;
		ctrl.TitleFontSize = titleFontSize;
		ctrl.BodyFontSize = bodyFontSize;

		Show(ctrl, titleColor, bodyColor, callback);

		return popup;
	}

	/// <summary>
	/// Negative title with the icon shown; ShowPositiveMiddleYesNoPopup below is the same with a
	/// Positive title and no icon.
	/// </summary>
	private static GameObject ShowNegativeMiddleYesNoPopup(string name, string title, string body, ScriptPopupButtonHandler callback) {
		return ShowMiddleYesNoPopup(name, title, body, ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.White, callback, true);
	}

	private static GameObject ShowNegativeMiddleYesPopup(string name, string title, string body,
														 ScriptPopupController.TextColor titleColor =ScriptPopupController.TextColor.Negative,
														 ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.White,
														 ScriptPopupButtonHandler callback = null)
	{
		return ShowMiddleYesPopup(name, title, body, titleColor, bodyColor, callback, true);
	}

	private static GameObject ShowPositiveMiddleYesNoPopup(string name, string title, string body, ScriptPopupButtonHandler callback) {
		return ShowMiddleYesNoPopup(name, title, body, ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.White, callback, false);
	}

	/// <summary>
	/// When paneldepth is given, only the body panel moves and the block panel keeps its prefab
	/// depth, unlike ShowSmallYesNoPopup.
	/// </summary>
	private static GameObject ShowMiddleYesNoPopup(string name, string title, string body,
												   ScriptPopupController.TextColor titleColor,
												   ScriptPopupController.TextColor bodyColor, 
												   ScriptPopupButtonHandler callback, bool showIcon, int paneldepth = -1) {
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (paneldepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = paneldepth;
		}	

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		// The close button is always shown in this middle Yes/No popup.
		ctrl.SetMiddlePopup(showIcon, true, ScriptPopupController.ButtonLayout.YesNo, title, body);

		Show(ctrl, titleColor, bodyColor, callback);

		return popup;
	}

	/// <summary>
	/// Parameter-object version of the middle YesNo popup: showIcon and closeBtn come from param,
	/// and both the body and block panels take the depth.
	/// </summary>
	private static GameObject ShowMiddleYesNoPopup(CreatePopupParam param) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
			// ポップアップブロック
			UIPanel panel_block = ctrl.scriptBlock.GetComponent<UIPanel>();
			panel_block.depth = param.panelDepth - 1;
		}

		// パラメタセット
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.YesNo, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// Identical to the param-based YesNo builder except that it uses the single-button OK layout.
	/// </summary>
	private static GameObject ShowMiddleYesPopup(CreatePopupParam param) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
			// ポップアップブロック
			UIPanel panel_block = ctrl.scriptBlock.GetComponent<UIPanel>();
			panel_block.depth = param.panelDepth - 1;
		}

		// パラメタセット
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.OK, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// OK-only middle popup; as with its YesNo counterpart, only the body panel's depth changes.
	/// </summary>
	private static GameObject ShowMiddleYesPopup(string name, string title, string body,
												 ScriptPopupController.TextColor titleColor,
												 ScriptPopupController.TextColor bodyColor, 
												 ScriptPopupButtonHandler callback, bool showIcon, int paneldepth = -1) {
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (paneldepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = paneldepth;
		}	
		
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(showIcon, true, ScriptPopupController.ButtonLayout.OK, title, body);

		Show(ctrl, titleColor, bodyColor, callback);

		return popup;
	}


	/// <summary>
	/// Negative title, with white body and button text, forwarded to the name-based two-button
	/// builder.
	/// </summary>
	private static GameObject ShowNegativeMiddleButton2Popup(string name, string title, string body, 
															 string btn1, string btn2,
															 ScriptPopupButtonHandler callback, int paneldepth) 
	{
		return ShowMiddleButton2Popup(name, title, body, btn1, btn2,
				ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.White,
				ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White,
				callback, paneldepth);
	}


	private static GameObject ShowNegativeMiddleButton2Popup(string name, string title, string body,
															 string btn1, string btn2,
															 ScriptPopupButtonHandler callback) 
	{
		// Without an explicit depth, this overload uses panel depth 35.
		return ShowMiddleButton2Popup(name, title, body, btn1, btn2,
				ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.White,
				ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White,
				callback, 35);
	}

	/// <summary>
	/// Middle popup without regular buttons; besides the usual param settings, it applies param.bg
	/// as the background sprite. Only the body panel takes panelDepth.
	/// </summary>
	public static GameObject ShowMiddleNoButtonPopup(CreatePopupParam param) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
		}

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.None, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;
		ctrl.PopupBGSprite = param.bg;
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}
	
	/// <summary>
	/// One Positive button in slot 0 with a chosen text color and sound. Body alignment also comes
	/// from param, which no other middle builder here applies.
	/// </summary>
	public static GameObject ShowMiddleButton1Popup(CreatePopupParam param,
												    string btn1, ScriptPopupController.TextColor btn1Color,
												    ButtonActionManager.SoundType btn1SeType) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
		}

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.Middle_1, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;
		ctrl.PopupBGSprite = param.bg;
		ctrl.BodyAlignment = param.bodyAlignment;

		ctrl.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.Positive, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn1SeType);
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// Name-based two-button popup: icon and close button are forced on, the Small_2 layout is
	/// used, and the depth is always applied to the body panel. Button 0 is Positive and button 1
	/// Negative.
	/// </summary>
	public static GameObject ShowMiddleButton2Popup(string name, string title, string body,
												    string btn1, string btn2,
													ScriptPopupController.TextColor titleColor,
												    ScriptPopupController.TextColor bodyColor, 
												    ScriptPopupController.TextColor btn1Color,
												    ScriptPopupController.TextColor btn2Color,
												    ScriptPopupButtonHandler callback, int paneldepth) 
	{
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}

		// ポップアップ本体
		UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
		panel.depth = paneldepth;
		
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(true, true, ScriptPopupController.ButtonLayout.Small_2, title, body);
		ctrl.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.Positive, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 26, ButtonActionManager.SoundType.None);
		ctrl.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Negative, btn2Color, EScriptPopupFont.HeiseiMaruGothic, 26, ButtonActionManager.SoundType.None);

		Show(ctrl, titleColor, bodyColor, callback);

		return popup;
	}

	/// <summary>
	/// Parameter version using the Middle_2 layout. The styles are the reverse of the name-based
	/// overload: button 0 is Negative and button 1 Positive, each with its own sound.
	/// </summary>
	public static GameObject ShowMiddleButton2Popup(CreatePopupParam param,
													string btn1, string btn2,
													ScriptPopupController.TextColor btn1Color,
													ScriptPopupController.TextColor btn2Color,
													ButtonActionManager.SoundType btn1SeType,
													ButtonActionManager.SoundType btn2SeType) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
		}	

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.Middle_2, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;
		ctrl.PopupBGSprite = param.bg;
		ctrl.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.Negative, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn1SeType);
		ctrl.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Positive, btn2Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn2SeType);
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// Same as the previous overload, except that neither button plays a sound.
	/// </summary>
	public static GameObject ShowMiddleButton2Popup(CreatePopupParam param,
													string btn1, string btn2,
													ScriptPopupController.TextColor btn1Color,
													ScriptPopupController.TextColor btn2Color) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
		}	

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.Middle_2, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;
		ctrl.PopupBGSprite = param.bg;
		ctrl.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.Negative, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 26, ButtonActionManager.SoundType.None);
		ctrl.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Positive, btn2Color, EScriptPopupFont.HeiseiMaruGothic, 26, ButtonActionManager.SoundType.None);
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// Fully styled two-button popup: the caller chooses each button's style and font size, the
	/// layout defaults to Small_2, and both the body and block panels take the depth.
	/// </summary>
	public static GameObject ShowMiddleButton2Popup(CreatePopupParam param,
													string btn1, string btn2, int btn1FontSize, int btn2FontSize,
													ScriptPopupController.TextColor btn1Color,
													ScriptPopupController.TextColor btn2Color,
													ScriptPopupController.ButtonStyle btn1Style,
													ScriptPopupController.ButtonStyle btn2Style,
													ScriptPopupController.ButtonLayout btnLayout = ScriptPopupController.ButtonLayout.Small_2) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;

			// ポップアップブロック
			UIPanel panel_block = ctrl.scriptBlock.GetComponent<UIPanel>();
			panel_block.depth = param.panelDepth - 1;
		}	
		
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, btnLayout, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;	
		ctrl.PopupBGSprite = param.bg;
		ctrl.SetButtonParam(0, btn1, btn1Style, btn1Color, EScriptPopupFont.HeiseiMaruGothic, btn1FontSize, ButtonActionManager.SoundType.None);
		ctrl.SetButtonParam(1, btn2, btn2Style, btn2Color, EScriptPopupFont.HeiseiMaruGothic, btn2FontSize, ButtonActionManager.SoundType.None);
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}



	/// <summary>
	/// Three buttons in the Middle_3 layout: button 0 is Negative, buttons 1 and 2 are Positive,
	/// and none plays a sound.
	/// </summary>
	public static GameObject ShowMiddleButton3Popup(CreatePopupParam param,
													string btn1, string btn2, string btn3,
													ScriptPopupController.TextColor btn1Color,
													ScriptPopupController.TextColor btn2Color,
													ScriptPopupController.TextColor btn3Color) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
		}	

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.Middle_3, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;	
		ctrl.PopupBGSprite = param.bg;
		ctrl.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.Negative, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 26, ButtonActionManager.SoundType.None);
		ctrl.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Positive, btn2Color, EScriptPopupFont.HeiseiMaruGothic, 26, ButtonActionManager.SoundType.None);
		ctrl.SetButtonParam(2, btn3, ScriptPopupController.ButtonStyle.Positive, btn3Color, EScriptPopupFont.HeiseiMaruGothic, 26, ButtonActionManager.SoundType.None);
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// Same as the previous overload, with a sound type for each button.
	/// </summary>
	public static GameObject ShowMiddleButton3Popup(CreatePopupParam param,
													string btn1, string btn2, string btn3,
													ScriptPopupController.TextColor btn1Color,
													ScriptPopupController.TextColor btn2Color,
													ScriptPopupController.TextColor btn3Color,
													ButtonActionManager.SoundType btn1SeType,
													ButtonActionManager.SoundType btn2SeType,
													ButtonActionManager.SoundType btn3SeType) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
		}	

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.Middle_3, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;	
		ctrl.PopupBGSprite = param.bg;
		ctrl.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.Negative, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn1SeType);
		ctrl.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Positive, btn2Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn2SeType);
		ctrl.SetButtonParam(2, btn3, ScriptPopupController.ButtonStyle.Positive, btn3Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn3SeType);
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}


	/// <summary>
	/// Four buttons in the Middle_4 layout: buttons 0 to 2 are Positive and button 3 Negative. The
	/// background sprite is set after the buttons here, still before Show.
	/// </summary>
	public static GameObject ShowMiddleButton4Popup(CreatePopupParam param,
													string btn1, string btn2, string btn3, string btn4,
													ScriptPopupController.TextColor btn1Color,
													ScriptPopupController.TextColor btn2Color,
													ScriptPopupController.TextColor btn3Color,
													ScriptPopupController.TextColor btn4Color, ButtonActionManager.SoundType btn1SeType,
													ButtonActionManager.SoundType btn2SeType,
													ButtonActionManager.SoundType btn3SeType,
													ButtonActionManager.SoundType btn4SeType) {
		if (Utility.VERIFY(param != null) == false) {
			return null;
		}
		GameObject popup = CreatePopupInstance(param.name);
		if (Utility.VERIFY(popup != null) == false) {
			return null;
		}

		if (param.panelDepth != -1) {
			// ポップアップ本体
			UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
			panel.depth = param.panelDepth;
		}	

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.Middle_4, param.title, param.body);
		ctrl.TitleFontType = param.titleFont;
		ctrl.TitleFontSize = param.titleFontSize;
		ctrl.TitleSpaceX = param.titleSpaceX;
		ctrl.TitleSpaceY = param.titleSpaceY;
		ctrl.BodyFontType = param.bodyFont;
		ctrl.BodyFontSize = param.bodyFontSize;
		ctrl.BodySpaceX = param.bodySpaceX;
		ctrl.BodySpaceY = param.bodySpaceY;
		ctrl.TopAnchorOffset = param.topAnchorOffset;
		ctrl.BottomAnchor = param.bottomAnchor;	
		ctrl.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.Positive, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn1SeType);
		ctrl.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Positive, btn2Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn2SeType);
		ctrl.SetButtonParam(2, btn3, ScriptPopupController.ButtonStyle.Positive, btn3Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn3SeType);
		ctrl.SetButtonParam(3, btn4, ScriptPopupController.ButtonStyle.Negative, btn4Color, EScriptPopupFont.HeiseiMaruGothic, 26, btn4SeType);
		ctrl.PopupBGSprite = param.bg;
		ctrl.SetCloseEndCallBack(param.closeEndCallBack);

		Show(ctrl, param.titleColor, param.bodyColor, param.callback);

		return popup;
	}

	/// <summary>
	/// Auto-sized popup with only the close button; the title is a single full-width space, and the
	/// body font size is always set from bodyFontSize.
	/// </summary>
	private static GameObject ShowAutoPopup(string name, string body, int bodyFontSize,
											ScriptPopupButtonHandler callback) {
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}
		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();

		ctrl.SetAutoPopup(false, true, ScriptPopupController.ButtonLayout.None, "　", body);
		ctrl.BodyFontSize = bodyFontSize;

		Show(ctrl, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, callback);

		return popup;
	}

	/// <summary>
	/// Same as the overload above, but the body panel always takes paneldepth; there is no -1 value
	/// to keep the prefab depth.
	/// </summary>
	private static GameObject ShowAutoPopup(string name, string body, int bodyFontSize, int paneldepth,
											ScriptPopupButtonHandler callback) {
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}

		// ポップアップ本体
		UIPanel panel = popup.FindChildComponent<UIPanel>("ScriptPopupPanel");
		panel.depth = paneldepth;

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetAutoPopup(false, true, ScriptPopupController.ButtonLayout.None, "　", body);
		ctrl.BodyFontSize = bodyFontSize;

		Show(ctrl, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, callback);

		return popup;
	}

	/// <summary>
	/// 指定のテクスチャをはめた大ポップアップに「閉じる」ボタンがついたものを生成して、ポップアップを表示する
	/// </summary>
	/// <param name="name">Prefabの名前</param>
	/// <param name="texture">Texture.</param>
	private static GameObject ShowAllPopup(string name, Texture2D texture, ScriptPopupButtonHandler callback = null) {
		// Applies the texture first, then configures the popup through SetWebViewPopup with the
		// All layout, a full-width-space title and a single-space body.
		GameObject popup = CreatePopupInstance(name);
		if(Utility.VERIFY(popup != null) == false) {
			return null;
		}

		ScriptPopupController ctrl = popup.GetComponent<ScriptPopupController>();
		ctrl.SetTexture(texture);
		ctrl.SetWebViewPopup(false, true, ScriptPopupController.ButtonLayout.All, "　", " ");
		
		Show(ctrl, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, callback);
		
		return popup;
	}
}
