using System;
using DataHolder;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class AnnouncementTests : DownloadsTest
	{
		int chained;

		public AnnouncementTests()
		{
			LoadQuietScene();
			PlayerPrefs.SetString("dlap_uid", "4711");
			AnywherePopupManager.nextPopup = () => chained++;
		}

		static bool Show(PopupEntity entity)
		{
			bool shown = new AnywherePopupManager().Init(entity);
			Host.Program.Settle();
			return shown;
		}

		static WebViewObject WebView { get { return UnityEngine.Object.FindObjectOfType<WebViewObject>(); } }

		[Fact]
		public void ATextAnnouncementShowsItsTextsItsButtonOpensTheLinkAndClosingChainsToTheNext()
		{
			Assert.True(Show(new PopupEntity { category_type = 1, popup_size = "middle", title = "News", detail = "A new event starts.", next_url = "https://portal.example/event", close_button_flag = true }));

			Assert.Equal("News", PopupText("TitleLabel"));
			Assert.Equal("A new event starts.", PopupText("BodyLabel"));
			Click("Button_1");
			Assert.Equal("https://portal.example/event", WebView.url);
			Assert.Equal(1, chained);
		}

		[Fact]
		public void AWebAnnouncementOpensThePortalPageWithTheIdsAndChainsOnClose()
		{
			Assert.True(Show(new PopupEntity { category_type = 2, popup_size = "big", webview_url = "http://portal.example/news?id=3", close_button_flag = true }));

			Assert.Equal("https://portal.example/news?id=3&ns=4711&pfid=2", WebView.url);
			Click("WebViewCloseButton");
			Assert.Null(Popup());
			Assert.Equal(1, chained);
		}

		[Fact]
		public void AnImageAnnouncementShowsTheImageItsButtonOpensTheLinkAndCloseChains()
		{
			Assert.True(Show(new PopupEntity { category_type = 3, popup_size = "small", image_url = "https://img.game.example/news/spring.png", next_url = "https://portal.example/spring", close_button_flag = false }));

			GameObject popup = GameObject.Find("AnywherePopup");
			Assert.Equal(1, popup.transform.Find("texture").GetComponent<UITexture>().mainTexture.width);
			Assert.False(popup.transform.Find("closeButton").gameObject.activeSelf);
			Click("okButton");
			Assert.Equal("https://portal.example/spring", WebView.url);

			popup.GetComponent<AnywherePopupController>().OnCloseButton();
			Host.Program.Settle();
			Assert.Null(GameObject.Find("AnywherePopup"));
			Assert.Equal(1, chained);
		}

		[Fact]
		public void ExpiredEmptyOrUnknownAnnouncementsAreSkipped()
		{
			string past = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
			string future = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");

			Assert.False(Show(new PopupEntity { category_type = 1, popup_size = "middle", detail = "Over.", end_date = past }));
			Assert.False(Show(new PopupEntity { category_type = 1, detail = "No size." }));
			Assert.False(Show(new PopupEntity { category_type = 2, popup_size = "middle" }));
			Assert.False(Show(new PopupEntity { category_type = 9, popup_size = "middle", detail = "?" }));
			Assert.Null(Popup());

			Assert.True(Show(new PopupEntity { category_type = 1, popup_size = "middle", detail = "Still on.", end_date = future }));
			Assert.Equal("Still on.", PopupText("BodyLabel"));
		}
	}
}
