using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// The home scene's unit.
	/// </summary>
	public class HomeUnit : AttachUnitBehaviour
	{
		private const string HOME_API = "home_api";

		public static HomeUnit homeUnit;

		public InfoIconController infoIconController;

		public HomeTutorialController homeTutorialController;

		public CharaTalkController charaTalkController;

		public HomeMissionClearAnimation missionClearAnimation;

		public NewBadgeController newBadgeController;

		/// <summary>The last home reply; the tutorial guide reads its balloon type.</summary>
		public HomeApiResponse homeApiResponse;

		/// <summary>The announcements of the home reply, shown one after another.</summary>
		private List<DataHolder.PopupEntity> popupList;
		private int popupIndex;

		protected override void Awake()
		{
			base.Awake();
			homeUnit = this;
		}

		/// <summary>
		/// The scene's DownloadUnit sends this once the data download has ended: its panel hides,
		/// the home's music plays (the sound manager leaves HOME to its unit), and the home reply is asked for.
		/// </summary>
		public void OnDownloadFinished(bool downloaded)
		{
			Download.DownloadUnit.downloadUnit.Hide();
			Sound.SceneSoundManager.instance.SetBGM(SceneNameType.HOME);
			StartCoroutine(RequestHome());
		}

		/// <summary>
		/// The shared request carries one API at a time, so the home reply is asked for a frame
		/// later, once the download list's reply has been handled.
		/// </summary>
		private IEnumerator RequestHome()
		{
			yield return null;
			AddPreRequest(defaultApiRequest, HOME_API, null, OnHomeResponse);
			ExecuteAddedRequest(defaultApiRequest);
		}

		/// <summary>
		/// The banners, the guide balloon, the talk balloon, the mission-clear animation, the new
		/// badges, the page the scene was handed, then the announcements one after another.
		/// </summary>
		private void OnHomeResponse(ApiRequest.Response response)
		{
			homeApiResponse = TryGetJsonToObject<HomeApiResponse>(response.data);
			if (homeApiResponse == null)
			{
				return;
			}

			DataHolder.APICommonDataHolder apiCommon = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon;
			apiCommon.InitMenuBannerWithHomeData(homeApiResponse.crousel_banner_info, homeApiResponse.banner_info);
			MainMenu.BannerController bannerController = Controller.mainMenu.bannerController;
			bannerController.SetInitData(apiCommon.GetMenuBannerData(), apiCommon.GetMenuSingleBannerData());
			bannerController.Init();
			bannerController.isStartFlag = true;

			homeTutorialController.CheckHomeGuidePattern();

			if (homeApiResponse.display_card_info != null)
			{
				charaTalkController.GetDisplayCardData(homeApiResponse.display_card_info);
			}
			charaTalkController.PlayActivateTalkBalloon();

			newBadgeController.Init();

			popupList = apiCommon.GetPopupData();
			popupIndex = 0;
			AnywherePopupManager.nextPopup = ShowNextPopup;
			// A battle that leads home with a page to show hands its URL on; the page comes first.
			System.Action showPopups = ShowNextPopup;
			object url;
			if (Controller.SceneParamSet != null && Controller.SceneParamSet.TryGetValue("initial_webview_url", out url))
			{
				showPopups = () => PopupUtility.ShowWebViewPopup(url.ToString(), true, null, ShowNextPopup);
			}
			if (homeApiResponse.is_story_point_mission_clear)
			{
				missionClearAnimation.StartAnimation(showPopups);
			}
			else
			{
				showPopups();
			}

			OffExclusion();
		}

		/// <summary>Shows the next announcement; one that cannot be shown is skipped.</summary>
		private void ShowNextPopup()
		{
			while (popupIndex < popupList.Count)
			{
				if (new AnywherePopupManager().Init(popupList[popupIndex++]))
				{
					return;
				}
			}
			AnywherePopupManager.nextPopup = null;
		}
	}
}
