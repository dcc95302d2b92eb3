/*
 * Screen unit for the friend feature. In OnExclusion it reads the event flag and raid id from the
 * scene parameters, picks the header, wires the top, search, edit-profile and deny-all
 * controllers, and sets up the back button. Lists come from a server call queued by
 * AddListApiRequest on the ApiRequest kept in PreRequest. Its callback stores the parsed response
 * and hands it to the top controller. Friend actions from the top list or the search page open
 * popups, and when they finish the visible page reloads. An action on the search page also marks
 * the top list to reload when the user goes back.
 */
using System.Collections.Generic;
using UnityEngine;
using DataHolder;

namespace Friend
{
    public class FriendUnit : AttachUnitBehaviour
    {
        #region Inspecter
        [Header("Header")]
        [SerializeField] private UIButton backButton;

        [SerializeField, Header("Components")] private FriendTopController topController;
        [SerializeField] private FriendSearchController searchController;
        [SerializeField] private FriendEditProfileController editProfileController;
        [SerializeField] private FriendDenyAllController denyAllController;
        [SerializeField, Header("image")] private UISprite normalHeader;
		[SerializeField] private UISprite eventHeader;

		#endregion Inspecter

		#region Private Fields
		/// <summary>
		/// Set only in PreRequest; every later reload queues its call on this same request.
		/// </summary>
		private ApiRequest apiRequest;
		/// <summary>
		/// The last parsed list response. The ID search, deny-all and accept handlers read its
		/// invite code, list and counts. A failed parse sets it to null.
		/// </summary>
		private FriendTopResponseData lastTopResponseData;
		private FriendPopup.FriendPopupUnit friendPopupUnit;
		private FriendListType currentListType;
		/// <summary>
		/// Set when an action finishes on the search page. Going back from search then reloads the
		/// top list once and clears it.
		/// </summary>
		private bool applyOnSearchPageFlag = false;
        private bool evnentFriendFlag;
        private long raidId;
        /// <summary>
        /// True when the friend-search button opened the search page, false for the recommended
        /// one. It is passed to every searchController.Reload, including the reload after a
        /// finished action.
        /// </summary>
        private bool friendSearchFlag;

        #endregion Private Fields

        #region Unity Lifecycle
        public override void OnExclusion()
        {
            base.OnExclusion();
            if (controller.SceneParamSet != null && controller.SceneParamSet.ContainsKey("evnent_friend_flag"))
            {
                // Only a string form of exactly "true" turns event mode on. Without the key, the
                // field keeps its current value.
                evnentFriendFlag = (controller.SceneParamSet["evnent_friend_flag"].ToString() == "true") ? true : false;
            }
            if (evnentFriendFlag) {
				normalHeader.gameObject.SetActive(false);
				eventHeader.gameObject.SetActive(true);
			} else {
				normalHeader.gameObject.SetActive(true);
				eventHeader.gameObject.SetActive(false);
			}

            if (controller.SceneParamSet != null && controller.SceneParamSet.ContainsKey("raid_id"))
            {
                // long.Parse throws if the parameter's string form is not a whole number.
                raidId = long.Parse(controller.SceneParamSet["raid_id"].ToString());
            }

            // Matches the initial type InitTopController passes, so reloads start on the friend
            // list.
            currentListType = FriendListType.FRIEND_LIST;
			
			InitTopController();
			InitSearchController();
			InitEditProfileController();
			InitDenyAllController();

			// From the search page, back returns to the top list and reloads it only if an action
			// happened there. From the top list it leaves the scene: to the raid scene with
			// raid_id in event mode, otherwise to home.
			EventDelegate.Add(backButton.onClick, new EventDelegate.Callback(() => {
				if (searchController.gameObject.activeSelf) {
					EnableOneController(topController);
					if (applyOnSearchPageFlag) {
						applyOnSearchPageFlag = false;
						ReloadListApi();
					}
				} else {
                    if (evnentFriendFlag)
                    {
                        Dictionary<string, object> nextEventInfo = new Dictionary<string, object>(){
                            {"raid_id", raidId}
                        };
                        controller.GotoScene(SceneNameType.EVENT_RAID_DL, nextEventInfo, true, SceneTransition.FadeAnimationType.FADE_BLACK);
                    }
                    else
                    {
                        controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
                    }
				}
			}));
			
			EnableOneController(topController);

			// The popup unit is found in the loaded scene and given the event flag and raid id
			// before any popup opens.
			friendPopupUnit = FindObjectOfType<FriendPopup.FriendPopupUnit>();
            friendPopupUnit.setEventData(evnentFriendFlag, raidId);
            applyOnSearchPageFlag = false;

			OffExclusion();
		}
		#endregion Unit Lifecycle

		#region Private Methods
		private void InitTopController()
		{
			topController.Initialize(FriendListType.FRIEND_LIST, evnentFriendFlag, raidId);
			topController.OnTapChangeStanceButton += () =>
			{
                // The web view address carries a value stored in PlayerPrefs, the platform id and
                // the current raid id as query parameters. The record button below builds its
                // address the same way.
                string raidPlay_URL = 
                        "https://game.example/webview/raid_play_style.php" +
                        "?ns=" + PlayerPrefs.GetString("dlap_uid") +
                        "&pfid=" + PlatformPlugin.GetPlatformID() +
                        "&dlap_uid=" + 0 +
                        "&raid_id=" + raidId;
                PopupUtility.ShowWebViewPopup(raidPlay_URL);
            };
			topController.OnTapMyRecordButton += () =>
			{
                string raidRecord_URL =
                        "https://game.example/webview/raid_record.php" +
                        "?ns=" + PlayerPrefs.GetString("dlap_uid") +
                        "&pfid=" + PlatformPlugin.GetPlatformID() +
                        "&dlap_uid=" + 0 +
                        "&raid_id=" + raidId;
                PopupUtility.ShowWebViewPopup(raidRecord_URL);
            };
			topController.OnTapSearchFriendButton += () =>
			{
                friendSearchFlag = true;
				EnableOneController(searchController);
				searchController.Reload(evnentFriendFlag, raidId , friendSearchFlag);
			};
			topController.OnTapSearchRecommendedButton += () =>
			{
                friendSearchFlag = false;
                EnableOneController(searchController);
				searchController.Reload(evnentFriendFlag, raidId, friendSearchFlag);
			};
			topController.OnTapSearchIDButton += () =>
			{
				// The popup gets the player's own invite code from the last response. The list
				// reloads only when the popup hands back a friend.
				friendPopupUnit.OpenSearchByIDPopup(lastTopResponseData.invite_code, (FriendEntity friendData) => {
					if (friendData != null) {
						ReloadListApi();
					}
				});
			};
			topController.OnTapEditProfileButton += () =>
			{
				// The popup opens with the locally held self-introduction. That text is refreshed
				// by each list response and overwritten when an edit finishes.
				editProfileController.OpenPopup(FriendUnitShardData.Instance.selfIntroductionStr, evnentFriendFlag, raidId);
			};
			topController.OnTapDenyAllButton += () =>
			{
				denyAllController.OpenPopup(lastTopResponseData.mate_list, lastTopResponseData.mate_count, lastTopResponseData.mate_count_max, evnentFriendFlag, raidId);
			};
			// The chosen type is stored so later reloads ask for the same tab, then that list is
			// queued and sent at once.
			topController.OnSelectTab += (FriendListType listType) =>
			{
				currentListType = listType;
				AddListApiRequest(listType);
				ExecuteAddedRequest(apiRequest);
			};
			topController.OnTapFriendListButton += (FriendEntity friendData, FriendListItem.ButtonType buttonType) =>
			{
				ShowFriendPopupByItemButtonType(friendData, buttonType);
			};
		}
		
		private void InitSearchController()
		{
			searchController.Initialize(evnentFriendFlag, raidId);
			searchController.OnTapFriendListButton += (FriendEntity friendEntity, FriendListItem.ButtonType buttonType) =>
			{
                ShowFriendPopupByItemButtonType(friendEntity, buttonType);
			};
		}
		
		private void InitEditProfileController()
		{
			editProfileController.OnFinishEditProfile += (string profileText) => {
				FriendUnitShardData.Instance.selfIntroductionStr = profileText;
			};
		}
		
		private void InitDenyAllController()
		{
			// Denying everyone can change the counts, so the current tab is fetched again.
			denyAllController.OnFinishDenyAll += (List<FriendEntity> deniedFriendList) => {
				// フレンド数が変わっている可能性があるので再度ロードして更新する
				ReloadListApi();
			};
		}

		/// <summary>
		/// Queues the friend list on the screen's request, so the first list arrives together with
		/// it.
		/// </summary>
		public override void PreRequest(ApiRequest request)
		{
			apiRequest = request;
			AddListApiRequest(FriendListType.FRIEND_LIST);
		}
		
		/// <summary>
		/// Event mode calls the raid list endpoint, and normal mode the regular one. The callback
		/// captures listType, so each response is drawn for the tab it was asked for. It also
		/// copies the self-introduction and the request flag into shared data before drawing.
		/// </summary>
		private void AddListApiRequest(FriendListType listType)
        {
            FriendTopRequestData newReq = new FriendTopRequestData(listType, raidId);
            string url;
            if (evnentFriendFlag)
            {
                url = "raid_mate_list_api";
			} else {
                url = "mate_list_api";
			}

            AddPreRequest(apiRequest, url, newReq, (ApiRequest.Response response) =>
			{
				lastTopResponseData = TryGetJsonToObject<FriendTopResponseData>(response.data);
				if (lastTopResponseData == null) {
					return;
				}
				// セルフイントロの文字列について、リクエストせずにローカルに保持している値を参照しているのでこのタイミングで値を保持する
				FriendUnitShardData.Instance.selfIntroductionStr = lastTopResponseData.self_inftroduction_str;
				MenuEntity menuEntity = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetMenuData();
				// Keeps the cached menu data's request flag in step with the newest list response.
				menuEntity.icon_info.mate_request_flag = lastTopResponseData.mate_request_flag;
                topController.SetResponseData(lastTopResponseData, listType , evnentFriendFlag);
			});
		}
		
		/// <summary>
		/// Fetches the tab stored in currentListType, not the tab set's CurrentType.
		/// </summary>
		private void ReloadListApi() {
			AddListApiRequest(currentListType);
			ExecuteAddedRequest(apiRequest);
		}
		
		/// <summary>
		/// Only the top and search controllers are toggled; edit-profile and deny-all are left as
		/// they are. Passing any other controller hides both.
		/// </summary>
		private void EnableOneController(MonoBehaviour activeController)
		{
			topController.gameObject.SetActive(activeController == topController);
			searchController.gameObject.SetActive(activeController == searchController);
		}
		
		/// <summary>
		/// Maps each item button to its popup, and each popup reports back to
		/// OnFinishFriendRequest. ACCEPT is refused when the list is full: with mate_count 50 and
		/// mate_count_max 50, the limit popup opens instead. With no response held yet, it goes
		/// straight to the accept popup.
		/// </summary>
		private void ShowFriendPopupByItemButtonType(FriendEntity friendData, FriendListItem.ButtonType buttonType)
		{
			switch (buttonType) {
				case FriendListItem.ButtonType.APPLY:
					friendPopupUnit.OpenApplyPopup(friendData, OnFinishFriendRequest);
					break;
				case FriendListItem.ButtonType.CANCEL_APPLY:
					friendPopupUnit.OpenCancelApplyPopup(friendData, OnFinishFriendRequest);
					break;
				case FriendListItem.ButtonType.ACCEPT:
					// 自分のフレンド数が最大数で満杯だったらエラーポップアップ
					if (lastTopResponseData != null && lastTopResponseData.mate_count >= lastTopResponseData.mate_count_max) {
						friendPopupUnit.OpenMyLimitPopup(lastTopResponseData.mate_count, lastTopResponseData.mate_count_max);
					} else {
						friendPopupUnit.OpenAcceptPopup(friendData, OnFinishFriendRequest);
					}
					break;
				case FriendListItem.ButtonType.DENY:
					friendPopupUnit.OpenDenyPopup(friendData, OnFinishFriendRequest);
					break;
				case FriendListItem.ButtonType.REMOVE:
					friendPopupUnit.OpenRemovePopup(friendData, OnFinishFriendRequest);
					break;
			}
		}
		
		/// <summary>
		/// A null friend means the popup changed nothing, so nothing reloads. Otherwise, whichever
		/// page is visible reloads. The search page reloads in the same search mode and marks the
		/// top list for a reload on going back.
		/// </summary>
		private void OnFinishFriendRequest(FriendEntity friendData)
		{
			if (friendData != null) {
				// 処理対象が存在した場合のみリロードする
				if (topController.gameObject.activeSelf) {
					ReloadListApi();
				} else if (searchController.gameObject.activeSelf) {
                    searchController.Reload(evnentFriendFlag, raidId, friendSearchFlag);
					applyOnSearchPageFlag = true;
				}
			}
		}
        #endregion Private Methods
    }

}
