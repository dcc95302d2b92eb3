/*
 * Scene controller that gathers the scene's UnitBehaviour objects at Start, lets itself and then
 * each unit add calls to one shared ApiRequest, and sends them while the units and itself are
 * disabled and a loading icon shows. OnResultReceived restores the retry budget on success, maps
 * failure codes to popups that retry, change scene or open the store, and otherwise calls
 * OnJsonParsed, re-enables everything and hides the loading icon. Update shows an Android
 * back-button quit popup, hiding web views while it is open. Loading icon and scene changes go
 * through a cast to AttachSceneController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class SceneController : MonoBehaviour
{
  [SerializeField] bool doDownload;
  protected UnitBehaviour[] units;
  protected ApiRequest apiRequest = null;

  bool continuousRequest;
  /// <summary>
  /// Retry-only popups left before the two-button popup; set to 3 in Awake and on each success, and
  /// to -1 once the failure report has been sent.
  /// </summary>
  int retryRestCount = 0;
  protected GameObject windowMaskObject = null;
  GameObject commonPopupInstance = null;

  private UIRootScale rootScale;
  /// <summary>
  /// Looked up on first use and cached; while none exists in the scene, the search repeats on each
  /// access.
  /// </summary>
  protected UIRootScale RootScale
  {
	  get
	  {
		  if (rootScale == null)
		  {
			  rootScale = FindObjectOfType<UIRootScale>();
		  }
		  return rootScale;
	  }
  }

  /// <summary>
  /// Set by a retry button handler; the failure path of OnResultReceived waits for it before
  /// ending.
  /// </summary>
  bool IsRetry;
  /// <summary>
  /// Assigned at the start of OnResultReceived and read later by popup button handlers to change
  /// scene.
  /// </summary>
  AttachSceneController controller;

  protected virtual void Awake ()
  {
    // Created in Awake so this controller and the units can add requests to it during Start,
    // before it is sent.
    apiRequest = CreateDefaultApiRequest ();
    retryRestCount = 3;
  }

  protected virtual void OnEnable ()
  {
  }

  protected virtual void OnDisable ()
  {
  }

  protected virtual void Start()
  {
    Application.targetFrameRate = 30;

    if (doDownload)
    {
      // FindObjectsOfType skips inactive objects, so switching this object off first keeps units
      // on it and its children out of the list; the toggle also runs OnDisable and OnEnable.
      gameObject.SetActive( false );

      List<UnitBehaviour> uList = new List<UnitBehaviour> (FindObjectsOfType<UnitBehaviour> ());

      gameObject.SetActive( true );

      units = uList.ToArray();

      Debug.Log("SceneController.Start.Download");
    }
    else
    {
      units = FindObjectsOfType<UnitBehaviour>();
    }

    if (apiRequest != null)
    {
      // The scene's own PreRequest runs before each unit's, and each unit gets the shared request
      // before adding to it.
      PreRequest (apiRequest);

      foreach (UnitBehaviour unit in units)
      {
        if(unit)
        {
          unit.SetDefaultApiRequest(apiRequest);
          unit.PreRequest (apiRequest);
        }
      }

      // Subscribed after all PreRequest calls and before sending, so the handler is in place when
      // results arrive.
      apiRequest.ResultReceived += OnResultReceived;

      // With nothing to send the scene appears at once, except the free-memory and story-finish
      // scenes, which are only marked ready; both branches need this object to be an
      // AttachSceneController.
      if (!apiRequest.IsEmpty)
      {
        SendRequests ();
      }
      else
      {
        // Free Memory Scene 遷移判定
        SceneNameType sceneName = SceneNameUtility.GetSceneTypeByName(Application.loadedLevelName);
        // Story Finish Scene 遷移判定
        if(sceneName != SceneNameType.FREE_MEMORY && sceneName != SceneNameType.STORY_FINISH)
        {
          (this as AttachSceneController).AppearScene ();
          HideLoadingIconAnime();
        }
        else
        {
          (this as AttachSceneController).SetReadyGotoScene();
        }
      }
    }
  }

  protected bool SendRequests ()
  {
    if (apiRequest == null)
    {
      return false;
    }

    ShowLoadingIconAnime();

    // PreRequest is finished

    // Disable units
    foreach (UnitBehaviour unit in units)
    {
      if(unit)
      {
        unit.enabled = false;
      }
    }

    // Units and this controller stay disabled until OnResultReceived re-enables them, so their
    // Update calls, including the back-button check here, stop while requests run. The method
    // returns false only when there is no request object.
    enabled = false;

    StartCoroutine(apiRequest.SendRequests ());

    return true;
  }

  protected bool InvalidResponse { get; private set; }

  // Prepare your requests
  protected virtual void PreRequest (ApiRequest request)
  {

  }

  // Get default ApiRequest
  protected ApiRequest CreateDefaultApiRequest ()
  {
    return new ApiRequest (Application.loadedLevelName);
  }

  protected virtual void OnApplicationPause (bool pauseStatus)
  {
  }

  protected virtual IEnumerator OnResultReceived(ApiRequest.ReceiveEvent e)
  {
    // Kept in a field because popup callbacks created below use it after this method has yielded.
    controller = this as AttachSceneController;
    string title = string.Empty;
    string message = string.Empty;
    string errorString = string.Empty;

    if(e.Status == ApiRequest.ReceiveEvent.State.Succeeded)
    {
      // A success restores the full budget of three retry-only popups.
      retryRestCount = 3;
    }
    else if(e.Status == ApiRequest.ReceiveEvent.State.Failed)
    {
      IsRetry = false;
      HideLoadingIconAnime();
			// ['Data']['result'] を参照しても未知のエラーについては対応できないので
      // 現状、ハンドリング対象としているエラーコードのみで分岐して切り分け

      // 合致しなかったエラー（上記ifの条件を抜けてきたもの)
      if (!System.Enum.IsDefined(typeof(Config.ERROR_CODE), e.ErrorCode))
      {
        if (e.ErrorCode == 0)
        {
          errorString = e.ErrorText;
        }

        // Codes outside Config.ERROR_CODE always get a popup whose button goes to the boot scene,
        // and the handler ends without waiting for a retry.
        title = string.Empty;
				message = string.Format(ExternalTextController.Instance.GetText("common_template_error"), e.ErrorCode);
				message += GetErrorDetailMessageByCode(e.ErrorCode);
        commonPopupInstance = GotoBootPopup(title, message);
        yield break;
      }
      else
      {
				// Only the default case offers a retry; the other cases send the user to the boot,
				// home or accessory scene or to the store.
				switch((Config.ERROR_CODE)e.ErrorCode)
				{
				case Config.ERROR_CODE.NO_USER_ERROR:
						title = string.Empty;
						message = string.Format(ExternalTextController.Instance.GetText("common_template_error"), e.ErrorCode);
						message += GetErrorDetailMessageByCode(e.ErrorCode);
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.NO_DLAP_UID_ERROR:
						title = string.Empty;
						message = string.Format(ExternalTextController.Instance.GetText("common_template_error"), e.ErrorCode);
						message += GetErrorDetailMessageByCode(e.ErrorCode);
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.STOP_ACCOUNT_ID:
						title = string.Empty;
						message = string.Format(ExternalTextController.Instance.GetText("common_template_error"), e.ErrorCode);
						message += GetErrorDetailMessageByCode(e.ErrorCode);
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.TRANSFER_USER_ERROR:
						title = ExternalTextController.Instance.GetText("top_label_transfered_user_title");
						message = ExternalTextController.Instance.GetText("top_label_transfered_user_message");
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.ALL_MAINTENANCE_MODE:
						title = ExternalTextController.Instance.GetText("common_label_maintenance");
						message = e.ErrorText;
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.PARTIAL_MAINTENANCE_MODE:
						title = ExternalTextController.Instance.GetText("common_label_maintenance");
						message = e.ErrorText;
						commonPopupInstance = GotoHomePopup(title, message);
						break;

				case Config.ERROR_CODE.FORCE_UPDATE_VERSION:
						title = string.Empty;
						message = ExternalTextController.Instance.GetText("common_label_update");
						commonPopupInstance = GotoStorePopup(title, message);
						break;

				case Config.ERROR_CODE.EXISTS_UPDATE_VERSION:
						title = string.Empty;
						message = ExternalTextController.Instance.GetText("common_label_update");
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.PARTIAL_FORCE_UPDATE_VERSION:
						title = string.Empty;
						message = ExternalTextController.Instance.GetText("common_label_function_update");
						commonPopupInstance = GotoStoreOrHomePopup(title, message);
						break;

				case Config.ERROR_CODE.NO_TRANSITION_ERROR:
						title = string.Empty;
						message = ExternalTextController.Instance.GetText("common_label_no_transition");
						commonPopupInstance = GotoHomePopup(title, message);
						break;

				case Config.ERROR_CODE.CRITICAL_ERROR:
						title = string.Empty;
						message = ExternalTextController.Instance.GetText("common_label_critical_error");
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.NO_RETRY_ERROR:
						title = string.Empty;
						message = ExternalTextController.Instance.GetText("common_label_no_retry_error");
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.INCONSISTENT_DATA_ERROR:
						title = string.Empty;
						message = string.Format(ExternalTextController.Instance.GetText("common_template_error"), e.ErrorCode);
						commonPopupInstance = GotoBootPopup(title, message);
						break;

				case Config.ERROR_CODE.WPOST_ERROR:
						break;

					//モノポーネ対応未完了エラーハンドリング
					case Config.ERROR_CODE.INCONSISTENT_DATA_ERROR_ACCESSORY:
						title = string.Empty;
						message = string.Format(ExternalTextController.Instance.GetText("common_template_error_accessory"), e.ErrorCode);
						// Both accessory case groups return to the accessory support scene when OK
						// is pressed.
						commonPopupInstance = PopupUtility.ShowOKOnlyMessagePopup(title, message,(ScriptPopupButton popupButton) => {
							controller.GotoScene(SceneNameType.SUPPORT_ACCESSORY, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
						});
						break;

					case Config.ERROR_CODE.INCONSISTENT_DATA_ERROR_ACCESSORY_EDIT:
					case Config.ERROR_CODE.POST_DATA_ERROR_ACCESSORY_EDIT:
					case Config.ERROR_CODE.DB_QUERY_FAILED_ACCESSORY_EDIT:
						title = string.Empty;
						message = string.Format(ExternalTextController.Instance.GetText("accessory_template_error_edit_api"), e.ErrorCode);
						commonPopupInstance = PopupUtility.ShowOKOnlyMessagePopup(title, message,(ScriptPopupButton popupButton) => {
							controller.GotoScene(SceneNameType.SUPPORT_ACCESSORY, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
						});
						break;

				case Config.ERROR_CODE.OVER_DAY:
					title = string.Empty;
					message = ExternalTextController.Instance.GetText("common_label_over_day");
					commonPopupInstance = GotoHomePopup(title, message);
					break;

						// 接続エラー
				default:
						if(e.ErrorText != null)
						{
							errorString = e.ErrorText;
						}

						title = ExternalTextController.Instance.GetText("common_label_connection_error");
						// Code 0 gets a message without a number; other codes are filled into the
						// template, and detail text for the code is appended.
						if(e.ErrorCode == 0)
						{
						  message = ExternalTextController.Instance.GetText("common_label_connection_no_error_code");
						}
						else
						{
						  message = string.Format(ExternalTextController.Instance.GetText("common_template_connection"), e.ErrorCode);
						}

						message += GetErrorDetailMessageByCode(e.ErrorCode);

						// Example with no success in between: the first three failures show a
						// retry-only popup and each press lowers the count 3, 2, 1, 0; the fourth
						// failure sees 0, sends the report once, sets -1 and shows
						// retry-and-report, as do later failures until a success resets the count.
						if(retryRestCount > 0)
						{
						  commonPopupInstance = RetryOnlyPopup(title, message, e);
						}
						else
						{
						  if(retryRestCount == 0)
						  {
						    retryRestCount = -1;
						    DoErrorCallAPI(e);
						  }

						  commonPopupInstance = RetryTwoButtonPopup(title, message, e);
						}

						break;
				} // switch

        // ScriptPopup のボタンが押されて、IsRetryがtrueになるまで待つ
        while(!IsRetry || commonPopupInstance)
        {
          // The loop ends only once a retry button has set IsRetry and the popup object no longer
          // exists; handlers of the other popups never set IsRetry, so for those it keeps waiting.
          // The failure path never reaches the re-enable step below.
          yield return null;
        }
        yield break;
      } // if Enum.IsDefined
    } // if e.Status

    // continuousRequest is never set in this class, so this block runs after each successful
    // result.
    if (!continuousRequest)
    {
      try
      {
        // A KeyNotFoundException from the parsing step is only logged, so units and the controller
        // are still re-enabled afterwards.
        OnJsonParsed();
      }
      catch (KeyNotFoundException ex)
      {
        Debug.LogException(ex);
      }

      foreach (UnitBehaviour unit in units)
      {
        if(unit)
        {
          unit.enabled = true;
        }
      }

      enabled = true;
      HideLoadingIconAnime();
    }
  }

	/// <summary>
	/// エラーコードから詳細メッセージを取得する
	/// 該当テキストが存在しない場合はエラーステートメントを返さない
	/// </summary>
	/// <param name="errorCode">エラーコード</param>
	private string GetErrorDetailMessageByCode(int errorCode)
	{
		// Example: code 500 looks up key common_label_error_detail_code_500; if that has text the
		// result is two newlines plus the text, otherwise an empty string.
		var key = string.Format("common_label_error_detail_code_{0}", errorCode);
		var entity = ExternalTextController.Instance.GetText(key);
    	if (!string.IsNullOrEmpty(entity))
			return "\n\n" + entity;
    	return string.Empty;
  	}

  private void DoErrorCallAPI(ApiRequest.ReceiveEvent e)
  {
    // Nothing is reported without response data; otherwise a line-based text with the code, API
    // name, post parameters and response JSON is passed to ErrorCallController.
    if(e.ResponseData == null) return;

    StringBuilder sb = new StringBuilder();
    sb.Append("error:API retry 3 times\n");
    sb.Append("error_status:");
    sb.Append(e.ErrorCode);
    sb.Append("\n");
    if(e.ResponseData.requestData != null)
    {
      sb.Append("api_name:");
      sb.Append(e.ResponseData.requestData.apiName);
      sb.Append("\n");
      if(!string.IsNullOrEmpty(e.ResponseData.requestData.postStr))
      {
        sb.Append("param:");
        sb.Append(e.ResponseData.requestData.postStr);
        sb.Append("\n");
      }
    }
    if(e.ResponseData.data != null)
    {
      sb.Append("response:");
      sb.Append(e.ResponseData.data.ToJson());
      sb.Append("\n");
    }

    SingletonBehaviour<ErrorCallController>.Instance.DoErrorCallAPI(sb.ToString());
  }

	/// <summary>
	/// レスポンス処理
	/// </summary>
	/// <param name="response">Response.</param>
	/// <returns>処理対象ならばtrueを返す</returns>
  protected virtual bool ProcResponse(ApiRequest.Response response)
  {
    return false;
  }

  protected virtual void OnJsonParsed()
  {
    // Overrides that skip the base call leave units without OnRequestCompleted; destroyed units
    // are skipped by the null test.
    foreach (UnitBehaviour unit in units)
    {
      if(unit)
      {
        unit.OnRequestCompleted();
      }
    }
  }

  protected virtual void Update()
  {
    // Android終了メッセージウインドウ表示
    if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape) && !showAndroidFinishPopupFlag) {

      // 相対的にバトル中ならおしゃないようにする対応
      if (FindObjectOfType<BattlePlay.BattleGameUnit>() != null) {
        // While a battle unit or a card power-up effect object exists, the back key is ignored.
        return;
      }

      // 相対的にカード合成中はおさないようにする対応
      if (FindObjectOfType<CardPowerUp.Effect.EffectController>() != null
        || FindObjectOfType<CardPowerUp.Effect.EffectController_Awake>() != null) {
        return;
      }

      // WEBVIEWの非表示化
      WebViewObject[] webviewObjects = FindObjectsOfType<WebViewObject>();
      // Web views are hidden and web-view popups deactivated while the quit popup is open; the
      // callback captures these arrays so it restores the same objects.
      if (webviewObjects != null) {
        // 該当するオブジェクトをリストから一つ一つ処理する
        foreach (WebViewObject webview in webviewObjects) {
          webview.SetVisibility (false);
        }
      }

      // scriptWebViewPopup(ポップアップ内の)WEBVIEWも非表示にせねばならぬ時が来たようだ
      ScriptPopupController[] scriptPopup = FindObjectsOfType<ScriptPopupController> ();
      if (scriptPopup != null) {
        for (int i = 0; i < scriptPopup.Length; i++) {
          if (scriptPopup [i].name == "scriptWebViewPopup") {
            // WEBVIEWは自分自身のスクリプトで消すのができないようだ。
            scriptPopup [i].gameObject.SetActive (false);
          }
        }
      }

      // GetKey stays true on every frame the key is held, so this flag keeps to one popup; only
      // the first button clears it, since the second quits.
      showAndroidFinishPopupFlag = true;

      // Button_1 resumes by reactivating and reshowing what was hidden above; Button_2 quits the
      // application.
      AppliFinishPopup (ExternalTextController.Instance.GetText("android_back_button_popup_title"),
        ExternalTextController.Instance.GetText("android_back_button_popup_message"),
        ExternalTextController.Instance.GetText("android_back_button_popup_negative"),
        ExternalTextController.Instance.GetText("android_back_button_popup_positive"),
        (ScriptPopupButton popupButton) => {

          switch (popupButton) {
            case ScriptPopupButton.Button_1:
              showAndroidFinishPopupFlag = false;

              // リジューム処理

              // ポップアップでのWEBVIEWを操作する為元に戻す 
              if (scriptPopup != null) {
                for (int i = 0; i < scriptPopup.Length; i++) {
                  if (scriptPopup [i].name == "scriptWebViewPopup") {
                    scriptPopup [i].gameObject.SetActive (true);
                  }
                }
              }
              // WEBVIEWの操作可能化
              if (webviewObjects != null) {
                // 該当するオブジェクトをリストから一つ一つ処理する
                foreach (WebViewObject webview in webviewObjects) {
                  webview.SetVisibility (true);
                }
              }
              break;

            case ScriptPopupButton.Button_2:
              Application.Quit ();
              break;
            }       
      });
    }


  }

  bool showAndroidFinishPopupFlag;

  /// <summary>
  /// loading 画像を表示する
  /// </summary>
  public virtual void ShowLoadingIconAnime()
  {
    // Does nothing unless this object is an AttachSceneController with a sceneTransition; the hide
    // method below follows the same rule.
    AttachSceneController controller = this as AttachSceneController;

    if(null != controller && null != controller.sceneTransition)
    {
      controller.sceneTransition.ShowNowLoadingAnimation ();
    }
  }
    
  /// <summary>
  /// loading 画像を非表示にする
  /// </summary>
  public virtual void HideLoadingIconAnime()
  {
    AttachSceneController controller = this as AttachSceneController;

    if(null != controller && null != controller.sceneTransition)
    {
      controller.sceneTransition.HideNowLoadingAnimation ();
    }
  }

  GameObject RetryOnlyPopup(string title, string message, ApiRequest.ReceiveEvent e)
  {
    // The press shows the loading icon, retries the request and uses up one retry from the count.
    return ShowTransitionError1ButtonPopup(title, message, (ScriptPopupButton popupButton) =>
      {
        ShowLoadingIconAnime();
        e.Retry();
        retryRestCount--;
        IsRetry = true;
      });
  }

  GameObject RetryTwoButtonPopup(string title, string message, ApiRequest.ReceiveEvent e)
  {
    // Neither button lowers the count; the report button also opens a support web view built from
    // the stored user id and platform id, then retries.
    return ShowTransitionError2ButtonPopup(title, message, ExternalTextController.Instance.GetText("common_button_retry"),
      ExternalTextController.Instance.GetText("common_button_report"), (ScriptPopupButton popupButton) =>
    {
      switch (popupButton) {
      case ScriptPopupButton.Button_1:
        ShowLoadingIconAnime();
        e.Retry();
        IsRetry = true;
				break;

			case ScriptPopupButton.Button_2:
        // リポート内容をwebviewで表示
        string reportUrl = string.Format("https://support.example/inquire.php?ns={0}&pfid={1}",
				  	PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID());
        PopupUtility.ShowWebViewPopup(reportUrl, true);

				ShowLoadingIconAnime();
				e.Retry();

        IsRetry = true;
        break;
      }
    });
  }

  GameObject GotoBootPopup(string title, string message)
  {
    // Relies on the controller field set by OnResultReceived; the home popup below does the same.
    return ShowTransitionError1ButtonPopup(title, message, (ScriptPopupButton popupButton) =>
      {
        controller.GotoScene(SceneNameType.BOOT, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
      });
  }

  GameObject GotoHomePopup(string title, string message)
  {
    return ShowTransitionError1ButtonPopup(title, message, (ScriptPopupButton popupButton) =>
      {
        controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
      });
  }

  GameObject GotoStorePopup(string title, string message)
  {
    return ShowTransitionError1ButtonPopup(title, message,(ScriptPopupButton popupButton) =>
      {
        // ポップアップを閉じ、ストアにリダイレクト
        // ポップアップを閉じた時点でListController#PopupButtonControllerCancelClicked()の中で
        // ストアを開く処理が走ってしまうため毎回ポップアップ生成
        // 将来接続エラーも含めポップアップは1つだけにバリデートするのでその時は生成処理を見直す。
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        // Each press opens the store and shows a fresh copy of this popup, so it cannot be
        // dismissed and the error stays on screen.
        commonPopupInstance = GotoStorePopup(title, message);
      });
  }

  GameObject GotoStoreOrCancelPopup(string title, string message)
  {
    return ShowTransitionError2ButtonPopup(title, message,
      ExternalTextController.Instance.GetText("common_button_store"),
      ExternalTextController.Instance.GetText("common_button_cancel"), (ScriptPopupButton popupButton) =>
      {
        switch (popupButton) {
          case ScriptPopupButton.Button_1:
            // ポップアップを閉じ、ストアにリダイレクト
            // ポップアップを閉じた時点でListController#PopupButtonControllerCancelClicked()の中で
            // ストアを開く処理が走ってしまうため毎回ポップアップ生成
            // 将来接続エラーも含めポップアップは1つだけにバリデートするのでその時は生成処理を見直す。
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
            // Works like the store popup, except that the second button only closes it.
            commonPopupInstance = GotoStoreOrCancelPopup(title, message);
            break;

          case ScriptPopupButton.Button_2:
            break;
          }
        });
  }

  GameObject GotoStoreOrHomePopup(string title, string message)
  {
    return ShowTransitionError2ButtonPopup(title, message,
      ExternalTextController.Instance.GetText("common_button_store"),
      ExternalTextController.Instance.GetText("common_button_home"), (ScriptPopupButton popupButton) =>
      {
        switch (popupButton) {
        case ScriptPopupButton.Button_1:
          // ポップアップを閉じ、ストアにリダイレクト
          // ポップアップを閉じた時点でListController#PopupButtonControllerCancelClicked()の中で
          // ストアを開く処理が走ってしまうため毎回ポップアップ生成
          // 将来接続エラーも含めポップアップは1つだけにバリデートするのでその時は生成処理を見直す。
          Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
          // Unlike the store-or-cancel popup, the second button leaves for the home scene.
          commonPopupInstance = GotoStoreOrHomePopup(title, message);
          break;
  
        case ScriptPopupButton.Button_2:
          controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
          break;
        }
      });
  }

  GameObject ShowTransitionError1ButtonPopup(string title, string body, ScriptPopupButtonHandler callback = null)
  {
    // All error popups share the name error and panel depth 9999, with the same layout and OK
    // label.
    return PopupUtility.ShowMiddleButton1Popup(
      new CreatePopupParam {
        name = "error",
        title = title,
        body = body,
        bodySpaceY = 5,
        showIcon = true,        
        panelDepth = 9999,
        bottomAnchor = -224,
        topAnchorOffset = -195,
        bg = ScriptPopupController.PopupBG.BOADER,
        callback = callback},     
      ExternalTextController.Instance.GetText("common_button_ok"),
      ScriptPopupController.TextColor.White, ButtonActionManager.SoundType.Tap
    );
  }

  GameObject ShowTransitionError2ButtonPopup(string title, string body, string button1, string button2, ScriptPopupButtonHandler callback = null)
  {
    return PopupUtility.ShowMiddleButton2Popup(
      new CreatePopupParam {
        name = "error",
        title = title,
        body = body,
        bodySpaceY = 5,
        showIcon = true,        
        panelDepth = 9999,
        bottomAnchor = -224,
        topAnchorOffset = -195,
        bg = ScriptPopupController.PopupBG.BOADER,
        callback = callback},     
      button1, button2,
      ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, ButtonActionManager.SoundType.Tap, ButtonActionManager.SoundType.Tap
    );
  }

  GameObject AppliFinishPopup(string title, string body, string button1, string button2, ScriptPopupButtonHandler callback = null)
  {
    // Uses panel depth 10001, above the error popups' 9999, and the name android.
    return PopupUtility.ShowMiddleButton2Popup (
      new CreatePopupParam {
        name = "android",
        title = title,
        body = body,
        bodySpaceY = 5,
        showIcon = true,
        panelDepth = 10001,
        bottomAnchor = -224,
        topAnchorOffset = -195,
        bg = ScriptPopupController.PopupBG.BOADER,
        callback = callback },    
      button1, button2,
      ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, ButtonActionManager.SoundType.Tap, ButtonActionManager.SoundType.Tap
      );
  }
}
