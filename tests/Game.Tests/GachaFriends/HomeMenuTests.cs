using System.Collections.Generic;
using System.Linq;
using Home;
using LitJson;
using MainMenu;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	public class HomeMenuTests : GachaFriendsTest
	{
		static HomeTutorialController Guide(int balloonType)
		{
			HomeUnit unit = Make<HomeUnit>("HomeUnit");
			unit.homeApiResponse = JsonMapper.ToObject<HomeApiResponse>("{\"menu_ballon_type\":" + balloonType + "}");
			HomeTutorialController guide = Make<HomeTutorialController>("HomeTutorial");
			Set(guide, "balloonPrefab", Prefab("HomeBalloon"));
			return guide;
		}

		static string[] Variants(HomeTutorialController guide)
		{
			Transform balloon = guide.transform.Find("HomeBalloon(Clone)");
			return new[] { "startStory", "playTraining", "playBossBattle" }.Where(v => balloon.Find(v).gameObject.activeSelf).ToArray();
		}

		[Fact]
		public void TheGuideBalloonShowsTheStepTheHomeReplyNames()
		{
			HomeTutorialController guide = Guide(2);

			guide.CheckHomeGuidePattern();

			Assert.Equal(new[] { "playTraining" }, Variants(guide));
			Assert.Equal(new Vector3(-55, -400, 0), guide.transform.Find("HomeBalloon(Clone)").localPosition);
			guide.InactiveBalloon();
			Assert.False(Shown("HomeBalloon(Clone)"));
			guide.ActiveBalloon();
			Assert.True(Shown("HomeBalloon(Clone)"));
		}

		[Fact]
		public void GuideTypesOneAndThreePointAtTheStoryAndTheBossAndZeroAddsNone()
		{
			HomeTutorialController guide = Guide(3);
			guide.CheckHomeGuidePattern();
			Assert.Equal(new[] { "playBossBattle" }, Variants(guide));

			EngineLoop.Reset();
			guide = Guide(1);
			Tutorial.TutorialBalloon menuBalloon = Tutorial.TutorialBalloon.Attach(Placeholder("gachaButton"), Vector3.zero, 0f, Tutorial.TutorialBalloon.BallonType.TAP_DOWN);
			guide.CheckHomeGuidePattern();
			Assert.Equal(new[] { "startStory" }, Variants(guide));
			EngineLoop.Step();
			Assert.True(menuBalloon == null);

			EngineLoop.Reset();
			guide = Guide(0);
			guide.CheckHomeGuidePattern();
			guide.ActiveBalloon();
			Assert.False(Shown("HomeBalloon(Clone)"));
		}

		[Fact]
		public void TheCharacterSaysACommentFromTheReplyThenTheBalloonHides()
		{
			CharaTalkController talk = Make<CharaTalkController>("CharaTalk");
			talk.GetDisplayCardData(JsonMapper.ToObject<DisplayCardInfoData>("{\"card_id\":1001,\"comment_info\":[{\"comment\":\"Good morning!\",\"ballon_type\":1}]}"));
			GameObject balloon = Get<GameObject>(talk, "talkBalloon");
			balloon.SetActive(false);

			talk.PlayActivateTalkBalloon();
			EngineLoop.Step(2);

			Assert.True(balloon.activeSelf);
			Assert.Equal("Good morning!", Get<UILabel>(talk, "talkMessage").text);
			EngineLoop.Step(30);
			Assert.Equal(1f, Get<UISprite>(talk, "talkBalloonSprite").color.a, 2);

			talk.PlayActivateTalkBalloon();
			EngineLoop.Step(30 * 4);
			Assert.False(balloon.activeSelf);
		}

		[Fact]
		public void TheMissionClearAnimationPlaysThenCallsBackOnceAtItsEnd()
		{
			SoundManager();
			HomeMissionClearAnimation clear = Make<HomeMissionClearAnimation>("MissionClear");
			int calls = 0;
			int earlier = 0;

			clear.StartAnimation(() => earlier++);
			clear.StartAnimation(() => calls++);
			EngineLoop.Step(12);

			Assert.True(clear._Animator.GetCurrentAnimatorStateInfo(0).IsName("MissionClear"));
			Assert.Equal("object_storymap_char_mission_clear", clear._TextSprite.spriteName);
			clear.SendMessage("OnAnimationEnd");
			clear.SendMessage("OnAnimationEnd");
			Assert.Equal(1, calls);
			Assert.Equal(0, earlier);
			Assert.False(clear._Animator.GetCurrentAnimatorStateInfo(0).IsName("MissionClear"));
		}

		static BannerController Carousel(int count, string singleUrl = "https://game.example/single")
		{
			Make<UIRoot>("UI Root");
			MainMenuUnit menu = Make<MainMenuUnit>("MainMenu");
			BannerController banners = menu.bannerController;
			Set(banners, "carouselPrefab", Prefab("Dot"));
			var list = Enumerable.Range(0, count).Select(i => new DataHolder.MenuBannerEntity { image_path = "b" + i + ".png", transit_url = "https://game.example/news/" + i }).ToList();
			banners.SetInitData(list, new DataHolder.MenuBannerEntity { image_path = "single.png", transit_url = singleUrl });
			banners.Init();
			return banners;
		}

		static string Dots(BannerController banners)
		{
			return string.Concat(Get<List<UISprite>>(banners, "carouselList").Select(dot => dot.spriteName == "object_carousel_on" ? "o" : "."));
		}

		static void Press(BannerFlickController flick, float fromX, float toX, float toY = 0)
		{
			Input.mousePosition = new Vector3(fromX, 0, 0);
			flick.OnPress(true);
			Input.mousePosition = new Vector3(toX, toY, 0);
			flick.OnPress(false);
			EngineLoop.Step(20);
		}

		[Fact]
		public void TheBannerCarouselSlidesByArrowFlickAndTimeAndATapOpensTheShownBanner()
		{
			BannerController banners = Carousel(3);
			BannerFlickController flick = Make<BannerFlickController>("Flick");

			Assert.Equal("o..", Dots(banners));
			Assert.Equal(20f, Get<UIGrid>(banners, "carouselGrid").cellWidth);
			Assert.True(Get<GameObject>(banners, "arrowObject").activeSelf);

			banners.OnArrowRight();
			EngineLoop.Step(20);
			Assert.Equal(".o.", Dots(banners));
			banners.OnArrowLeft();
			EngineLoop.Step(20);
			banners.OnArrowLeft();
			EngineLoop.Step(20);
			Assert.Equal("..o", Dots(banners));

			Press(flick, 100, 40);
			Assert.Equal("o..", Dots(banners));
			Press(flick, 100, 160);
			Assert.Equal("..o", Dots(banners));

			banners.isStartFlag = true;
			EngineLoop.Step(30 * 3 + 20);
			Assert.Equal("o..", Dots(banners));

			Press(flick, 100, 110, 10);
			Assert.Equal("https://game.example/news/0", WebViewUrl());
			Assert.False(banners.isScrollFlag);
		}

		[Fact]
		public void AHeldTouchStopsTheAutoSlideAndALongVerticalMoveIsNoTap()
		{
			BannerController banners = Carousel(3);
			BannerFlickController flick = Make<BannerFlickController>("Flick");
			banners.isStartFlag = true;

			Input.mousePosition = Vector3.zero;
			flick.OnPress(true);
			EngineLoop.Step(30 * 4);
			Assert.Equal("o..", Dots(banners));

			Input.mousePosition = new Vector3(5, 80, 0);
			flick.OnPress(false);
			EngineLoop.Step(5);
			Assert.Null(WebViewUrl());
			Assert.False(banners.isScrollFlag);
		}

		[Fact]
		public void ASingleBannerHidesTheArrowsStaysStillAndItsOwnButtonOpensTheSingleLink()
		{
			BannerController banners = Carousel(1);
			banners.isStartFlag = true;

			Assert.False(Get<GameObject>(banners, "arrowObject").activeSelf);
			banners.OnArrowRight();
			EngineLoop.Step(30 * 4);
			Assert.Equal("o", Dots(banners));

			Tap(Get<UIButton>(banners, "singleBannerButton"));
			Assert.Equal("https://game.example/single", WebViewUrl());
		}
	}
}
