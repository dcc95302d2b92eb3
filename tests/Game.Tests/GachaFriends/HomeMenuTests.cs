/*
 * Drives the home scene through canned server replies and checks what the player sees: the talk
 * balloon, the guide balloon, the mission-clear animation, the banner carousel and single banner,
 * the queued announcement popups, and the menu and info-icon badges. The constructor stores a
 * player id and a download list before any test loads a scene. ReplyHome builds the home_api reply
 * from a data fragment, an announcement array and a menu object. Each test writes its reply first
 * and only then loads or navigates, so the scene finds that reply when it requests home_api. Guide
 * and Dots read the shown state back as short values that are easy to compare.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	/// <summary>The home scene: the home reply, its balloons and animation, the menu's banners and badges, the announcements.</summary>
	public class HomeMenuTests : GachaFriendsTest
	{
		/// <summary>
		/// Scene path of the label with the talk balloon's text; Text and Shown take it to read the
		/// message and whether it is still visible.
		/// </summary>
		const string Talk = "UI Root/HomeUnit/charaTalkController/talkBalloon/talkMessage";
		/// <summary>
		/// Path of the carousel controller; Dots appends /carouselGrid and the single-banner test
		/// appends /arrowObject to it.
		/// </summary>
		const string Banners = "UI Root/SceneController/mainMenu/bannerController";
		/// <summary>
		/// A display-card field whose one comment is the text the talk balloon should show. It uses
		/// single quotes, which ReplyHome turns into double quotes, so it only works inside
		/// ReplyHome's data.
		/// </summary>
		const string Card = "'display_card_info':{'card_id':1001,'comment_info':[{'comment':'Good morning!','ballon_type':1}]}";
		/// <summary>
		/// Three carousel banners in the order a, b, c. The first is shown after loading, so Dots
		/// starts as o.. and a tap on the carousel at that point opens the first link.
		/// </summary>
		const string ThreeBanners = "'crousel_banner_info':[{'image_path':'a.png','transit_url':'https://game.example/a'},"
			+ "{'image_path':'b.png','transit_url':'https://game.example/b'},{'image_path':'c.png','transit_url':'https://game.example/c'}]";

		public HomeMenuTests()
		{
			// The player id that the link checks below expect to find in web view URLs as ns=4711.
			PlayerPrefs.SetString("dlap_uid", "4711");
			// Nothing of the home's group 1 to download.
			Reply("dlc_list_api", Ok("{'dlc_data':{'dlc_list':[{'save_key_name':'/Data/raid.txt','dlc_download_path':'dlc/raid.txt','md5':'','download_group':2}]}}".Replace('\'', '"')));
		}

		/// <summary>The home reply with the given data fields, announcements and menu.</summary>
		void ReplyHome(string data, string popup = "null", string menu = "{}")
		{
			// Every apostrophe in the assembled text becomes a double quote, so the fragments must
			// not hold apostrophes of their own. Every home reply fixes tutorial at 99 and a false
			// pending flag.
			Reply("home_api", ("{'result':true,'data':{" + data + "},'user':{'tutorial':99},'system':{'pending_flag':false},'popup':" + popup
				+ ",'menu':" + menu + "}").Replace('\'', '"'));
		}

		void LoadHome(string data, string popup = "null", string menu = "{}")
		{
			// The reply is written before loading because the scene requests home_api while it
			// loads; Load also settles, so the checks that follow see the finished home.
			ReplyHome(data, popup, menu);
			Load("HOME");
		}

		/// <summary>The guide balloon's shown texts.</summary>
		static string[] Guide()
		{
			// Keeps each screen-dump line that lies under a guide balloon clone and takes the text
			// after the first ": ", so a home with no balloon gives an empty array.
			return Host.Program.Screen().Split('\n').Where(line => line.Contains("/HomeBalloon(Clone)/")).Select(line => line.Substring(line.IndexOf(": ") + 2).Trim()).ToArray();
		}

		/// <summary>
		/// FindObjectOfType gives null when there is no such component, so reading this before the
		/// home has built its animation throws.
		/// </summary>
		static Animator MissionClear { get { return Object.FindObjectOfType<Home.HomeMissionClearAnimation>()._Animator; } }

		static string Dots()
		{
			// Makes one character per grid child, in child order: "o" for the child with the on
			// sprite, "." for any other. With three banners and the second one shown this gives
			// ".o.".
			Transform grid = GameObject.Find(Banners + "/carouselGrid").transform;
			return string.Concat(Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<UISprite>().spriteName == "object_carousel_on" ? "o" : "."));
		}

		[Fact]
		public void ThePageABattleHandsHomeOpensBeforeTheAnnouncements()
		{
			ReplyHome("'menu_ballon_type':0", "[{'category_type':1,'popup_size':'middle','detail':'News.','close_button_flag':true}]");
			// The scene is loaded with an initial_webview_url in its data instead of through Load,
			// and Settle then runs the load.
			Host.Scenes.Load("HOME", new System.Collections.Generic.Dictionary<string, object> { { "initial_webview_url", "https://game.example/boss_clear" } });
			Settle();

			// The page opens first and the announcement waits behind it.
			Assert.Equal("https://game.example/boss_clear", WebViewUrl());
			Click("WebViewCloseButton");
			// Only after the web view is closed does the queued announcement show.
			Assert.Equal("News.", PopupText("BodyLabel"));
		}

		[Fact]
		public void HomeSendsTheReplyOnceShowsTheTalkAndGuideBalloonsAndPlaysTheMissionClearBeforeTheAnnouncements()
		{
			// Guide type 2, the mission-clear flag and one announcement come in the same reply, so
			// their order can be checked.
			ReplyHome(Card + ",'menu_ballon_type':2,'is_story_point_mission_clear':true",
				"[{'category_type':1,'popup_size':'middle','detail':'After the clear.','close_button_flag':true}]");
			Host.Scenes.Load("HOME");
			// Runs the engine until the reply has been sent once and the animator is in
			// MissionClear, within the given limit. The && keeps MissionClear from being read
			// before the request has gone out.
			Assert.True(EngineLoop.RunUntil(() => Sent("home_api").Count == 1 && MissionClear.GetCurrentAnimatorStateInfo(0).IsName("MissionClear"), 3000));

			Assert.Single(Sent("home_api"));
			Assert.Equal("Good morning!", Text(Talk));
			Assert.Equal(new[] { "Try a training battle!" }, Guide());
			Assert.True(MissionClear.GetCurrentAnimatorStateInfo(0).IsName("MissionClear"));
			// While the animation plays, no announcement is up yet.
			Assert.Null(Popup());

			// Settling lets the animation end, and the announcement appears after it.
			Settle();
			Assert.False(MissionClear.GetCurrentAnimatorStateInfo(0).IsName("MissionClear"));
			Assert.Equal("After the clear.", PopupText("BodyLabel"));
			// After 30 * 2 more steps the talk balloon has hidden by itself.
			EngineLoop.Step(30 * 2);
			Assert.False(Shown(Talk));
		}

		[Fact]
		public void RegisteringANameOpensTheHomeWithItsReply()
		{
			// Registration replies with status 1. The home reply is written first because the name
			// flow goes on into the home scene.
			Reply("user_name_regist_api", Ok("{\"regist_status\":1,\"last_name\":\"Kato\",\"first_name\":\"Mio\"}"));
			ReplyHome(Card + ",'menu_ballon_type':1");
			Load("NAME");
			Host.Program.Command(new[] { "type", "LastNameInput", "Kato" });
			Host.Program.Command(new[] { "type", "FirstNameInput", "Mio" });
			// Confirming and then OK moves the game to HOME without any explicit Load.
			Click("ButtonConfirm");
			Click("ButtonOk");

			Assert.Equal("HOME", Application.loadedLevelName);
			// The chained flow still sends only one home_api request.
			Assert.Single(Sent("home_api"));
			Assert.Equal("Good morning!", Text(Talk));
			Assert.Equal(new[] { "Start the story!" }, Guide());
		}

		[Fact]
		public void TheGuideBalloonPointsAtTheStoryOrTheBossAndTypeZeroShowsNone()
		{
			// Each LoadHome rewrites the reply and reloads, so one test covers types 1, 3 and 0.
			LoadHome("'menu_ballon_type':1");
			Assert.Equal(new[] { "Start the story!" }, Guide());
			LoadHome("'menu_ballon_type':3");
			Assert.Equal(new[] { "Challenge the boss!" }, Guide());
			LoadHome("'menu_ballon_type':0");
			Assert.Empty(Guide());
		}

		[Fact]
		public void TheBannerCarouselSlidesByArrowFlickAndTimeAndATapOpensTheShownBanner()
		{
			LoadHome(ThreeBanners);
			Assert.Equal("o..", Dots());

			Click("ArrowRight");
			Assert.Equal(".o.", Dots());
			// Two lefts from the second banner go past the first to the last, so the carousel
			// wraps round.
			Click("ArrowLeft");
			Click("ArrowLeft");
			Assert.Equal("..o", Dots());
			// A left flick on the last banner wraps to the first; the right flick that follows
			// wraps back to the last.
			Host.Program.Command(new[] { "flick", "bannerController", "left" });
			Settle();
			Assert.Equal("o..", Dots());
			Host.Program.Command(new[] { "flick", "bannerController", "right" });
			Settle();
			Assert.Equal("..o", Dots());

			// 30 * 3 + 20 steps give one automatic slide, from the last banner round to the first.
			EngineLoop.Step(30 * 3 + 20);
			Assert.Equal("o..", Dots());
			// A tap opens the link of the banner shown now, which is the first.
			Click("bannerController");
			Assert.Equal("https://game.example/a", WebViewUrl());
		}

		[Fact]
		public void AHeldTouchStopsTheAutoSlideAndALongVerticalMoveIsNoTap()
		{
			LoadHome(ThreeBanners);
			GameObject banner = GameObject.Find(Banners);

			// The touch is held down, and 30 * 4 steps then pass without an automatic slide.
			banner.SendMessage("OnPress", true);
			EngineLoop.Step(30 * 4);
			Assert.Equal("o..", Dots());

			// The pointer is placed at (5, 80) before the release; the test expects this to count
			// as a vertical drag and open no web view.
			Input.mousePosition = new Vector3(5, 80, 0);
			banner.SendMessage("OnPress", false);
			Settle();
			Assert.Null(WebViewUrl());
			// Once released, the automatic slide runs again.
			EngineLoop.Step(30 * 3 + 20);
			Assert.NotEqual("o..", Dots());
		}

		[Fact]
		public void ASingleCarouselBannerStaysStillWithoutArrowsAndTheSingleBannerOpensItsOwnLink()
		{
			// One carousel banner plus a separate single banner, each with its own link.
			LoadHome("'crousel_banner_info':[{'image_path':'a.png','transit_url':'https://game.example/a'}],"
				+ "'banner_info':{'image_path':'s.png','transit_url':'https://game.example/single'}");

			// A lone carousel banner gets no arrows and never slides, so Dots is still a single
			// "o" after 30 * 4 steps.
			Assert.False(Shown(Banners + "/arrowObject"));
			EngineLoop.Step(30 * 4);
			Assert.Equal("o", Dots());
			Click("singleBannerButton");
			Assert.Equal("https://game.example/single", WebViewUrl());
		}

		[Fact]
		public void TheAnnouncementsShowOneAfterAnotherAndExpiredEmptyOrUnknownOnesAreSkipped()
		{
			// An end date one day ahead keeps that entry live whatever the clock reads; the other
			// entry's end date is long past.
			string future = System.DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
			// Nine entries: a text popup, an expired one, one with no popup_size, a web view with
			// a URL, a web view without one, an unknown category 9, an image popup, a live text
			// popup with a link, and an image popup with no close button. Only the first, fourth,
			// seventh, eighth and ninth are expected to show, in that order.
			LoadHome("'menu_ballon_type':0", "[{'category_type':1,'popup_size':'middle','title':'News','detail':'A new event starts.','close_button_flag':true},"
				+ "{'category_type':1,'popup_size':'middle','detail':'Over.','end_date':'2000-01-01 00:00:00'},"
				+ "{'category_type':1,'detail':'No size.'},"
				+ "{'category_type':2,'popup_size':'big','webview_url':'http://portal.example/news?id=3','close_button_flag':true},"
				+ "{'category_type':2,'popup_size':'big'},"
				+ "{'category_type':9,'popup_size':'middle','detail':'?'},"
				+ "{'category_type':3,'popup_size':'small','image_url':'https://img.game.example/news/spring.png','next_url':'https://portal.example/spring','close_button_flag':true},"
				+ "{'category_type':1,'popup_size':'middle','detail':'Still on.','next_url':'https://portal.example/event','end_date':'" + future + "'},"
				+ "{'category_type':3,'popup_size':'small','image_url':'https://img.game.example/news/summer.png','close_button_flag':false}]");

			Assert.Equal("News", PopupText("TitleLabel"));
			Assert.Equal("A new event starts.", PopupText("BodyLabel"));
			Click("CloseButton");
			// The player id goes in as ns, with a pfid value, after the URL's own query.
			Assert.Equal("https://portal.example/news?id=3&ns=4711&pfid=2", WebViewUrl());
			Click("WebViewCloseButton");
			// After the web view there is no script popup, because the next entry shown is an
			// image popup of another kind.
			Assert.Null(Popup());
			Assert.Contains("[popup] UI Root/AnywherePopup", Host.Program.Screen());
			Assert.Equal(1, GameObject.Find("AnywherePopup").transform.Find("texture").GetComponent<UITexture>().mainTexture.width);
			// OK opens the image popup's next_url, and the popup stays up until its own close
			// button is clicked.
			Click("okButton");
			Assert.Equal("https://portal.example/spring", WebViewUrl());
			Click("WebViewCloseButton");
			Click("closeButton");
			// Closing the image popup brings up the live text popup.
			Assert.Null(GameObject.Find("AnywherePopup"));
			Assert.Equal("Still on.", PopupText("BodyLabel"));
			Click("Button_1");
			Assert.Equal("https://portal.example/event", WebViewUrl());
			// With that web view still open, the last image popup is already up, and because its
			// close_button_flag is false it has no close button.
			Assert.True(Shown("AnywherePopup"));
			Assert.False(Shown("closeButton"));
		}

		[Fact]
		public void TheMenuBadgesFollowTheReplyAndTheHostsPageCommandUpdatesTheInfoIconBadges()
		{
			// The shop and battle badges are on, and the gacha and member badges are off.
			LoadHome(ThreeBanners, menu: "{'new_badge_info':{'shop':true,'gacha':false,'battle':true,'member':false}}");
			Transform badges = GameObject.Find("UI Root/HomeUnit/newBadgeController").transform;
			// Compares each badge's own active flag, in the order shop, gacha, battle, member.
			Assert.Equal(new[] { true, false, true, false }, new[] { "shopBadge", "gachaBadge", "battleBadge", "memberBadge" }.Select(b => badges.Find(b).gameObject.activeSelf));

			Click("bannerController");
			Assert.Contains("[web view] https://game.example/a", Host.Program.Screen());
			// The host's page command with p_count=3, w_count=0, w_sign=1 and n_count=0 is
			// expected to set the info-icon badges checked below; Settle lets the update run.
			Host.Program.Command(new[] { "page", "UnitHomeBadgeUpdate&p_count=3&w_count=0&w_sign=1&n_count=0" });
			Settle();

			Assert.Equal("3", Text("UI Root/HomeUnit/infoIconController/presentBadge"));
			Assert.True(Shown("UI Root/HomeUnit/infoIconController/achievementBadge"));
			Assert.False(Shown("UI Root/HomeUnit/infoIconController/infoBadge"));
			Assert.NotNull(Popup());
		}
	}
}
