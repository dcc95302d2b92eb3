using System.Collections.Generic;
using System.Linq;
using Gacha;
using Gacha.Effect;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	public class GachaTests : GachaFriendsTest
	{
		static List<DataHolder.CardEntity> Cards()
		{
			var holder = new DataHolder.CardDataHolder();
			holder.InitWithJson(JsonMapper.ToObject("{\"collect\":{"
				+ "\"5001\":{\"collect_id\":5001,\"card_id\":1001,\"level\":1,\"total_current_level\":40,\"hp\":120,\"pow\":30,\"tec\":25,\"spd\":18},"
				+ "\"5002\":{\"collect_id\":5002,\"card_id\":1005,\"level\":3,\"total_current_level\":60,\"hp\":200,\"pow\":50,\"tec\":41,\"spd\":33}},"
				+ "\"items\":{\"1001\":{\"card_id\":1001,\"name\":\"Airi, first day\",\"rare\":3},\"1005\":{\"card_id\":1005,\"name\":\"Rena, on duty\",\"rare\":5}}}"));
			return holder.GetCardList().OrderBy(c => c.Collect.collect_id).ToList();
		}

		static GachaControllerBase Carousel(GachaUnit unit)
		{
			GachaControllerBase carousel = Make<GachaControllerBase>("Carousel");
			Set(carousel, "carouselPrefab", Prefab("Dot"));
			return carousel;
		}

		static void Entries(GachaControllerBase carousel, int normal, int tickets)
		{
			carousel.gachaTypeObjectList = Enumerable.Range(0, normal).Select(i => new GachaListTypeData { title = "Series " + i }).ToList();
			carousel.gachaTypeObjectTicketList = Enumerable.Range(0, tickets).Select(i => new GachaListTypeTicketData { title = "Ticket " + i }).ToList();
		}

		static int ShownDots(GachaUnit unit)
		{
			return unit.carouselList.Count(dot => dot.gameObject.activeSelf);
		}

		[Fact]
		public void TheCarouselGrowsToTheEntriesAndShowsAsManyAsThere()
		{
			GachaUnit unit = Make<GachaUnit>("GachaUnit");
			GachaControllerBase carousel = Carousel(unit);
			Entries(carousel, 3, 0);

			carousel.Init();

			Assert.True(Get<GameObject>(carousel, "gachaTypePanel").activeSelf);
			Assert.False(Get<GameObject>(carousel, "gachaTypeNothingMessage").activeSelf);
			Assert.Equal(3, unit.carouselList.Count);
			Assert.Equal(3, ShownDots(unit));
			Assert.All(unit.carouselList, dot => Assert.Equal("carouselGrid", dot.transform.parent.name));

			Entries(carousel, 1, 0);
			carousel.Init();
			Assert.Equal(3, unit.carouselList.Count);
			Assert.Equal(1, ShownDots(unit));

			Entries(carousel, 5, 0);
			carousel.Init();
			Assert.Equal(5, unit.carouselList.Count);
			Assert.Equal(5, ShownDots(unit));
		}

		[Fact]
		public void TheTicketTabCountsTicketsAndNoEntriesShowTheNothingMessage()
		{
			GachaUnit unit = Make<GachaUnit>("GachaUnit");
			GachaControllerBase carousel = Carousel(unit);
			Entries(carousel, 4, 2);
			unit.currentTab = GachaCategory.Ticket;

			carousel.Init();
			Assert.Equal(2, ShownDots(unit));

			Entries(carousel, 4, 0);
			carousel.Init();
			Assert.False(Get<GameObject>(carousel, "gachaTypePanel").activeSelf);
			Assert.True(Get<GameObject>(carousel, "gachaTypeNothingMessage").activeSelf);

			unit.currentTab = GachaCategory.Premium;
			carousel.Init();
			Assert.True(Get<GameObject>(carousel, "gachaTypePanel").activeSelf);
			Assert.Equal(4, ShownDots(unit));
		}

		static string Label(Component owner, string field)
		{
			return Get<UILabel>(owner, field).text;
		}

		[Fact]
		public void TheConfirmPopupShowsItsArgumentsAndEachButtonAnswersOnceThenCloses()
		{
			GachaPopupController popup = Make<GachaPopupController>("GachaPopup");
			GameObject panel = Get<GameObject>(popup, "popup");
			int positive = 0, negative = 0;
			popup.OnPositive += () => positive++;
			popup.OnNegative += () => negative++;

			popup.SetNormalPopupLabel("Spring", 10, 300, 500, true);
			Assert.Equal("Point Offer", Label(popup, "titleLabel"));
			Assert.Equal("Draw Spring 10 time(s)?", Label(popup, "messageLabel"));
			Assert.Equal("300 Pt", Label(popup, "needCountLabel"));
			Assert.Equal("500 Pt", Label(popup, "haveCountLabel"));
			Assert.True(Get<UILabel>(popup, "extraItemLabel").gameObject.activeSelf);
			Assert.True(panel.activeSelf);

			Tap(Get<UIButton>(popup, "positiveButton"));
			Assert.Equal((1, 0), (positive, negative));
			Assert.False(panel.activeSelf);
			Assert.Empty(Label(popup, "messageLabel"));

			popup.OnNegative += () => negative++;
			popup.SetPremiumPopupLabel("Summer", 1, 0, 20, false, true);
			Assert.Equal("Premium Offer", Label(popup, "titleLabel"));
			Assert.Equal("Draw Summer 1 time(s)? This first draw is free.", Label(popup, "messageLabel"));
			Assert.Equal("Crystals needed:", Label(popup, "needTitleLabel"));
			Assert.False(Get<UILabel>(popup, "extraItemLabel").gameObject.activeSelf);
			Tap(Get<UIButton>(popup, "negativeButton"));
			Assert.Equal((1, 1), (positive, negative));
			Assert.False(panel.activeSelf);

			popup.SetTicketPopupLabel("Autumn", 1, 3, false);
			Assert.Equal("Use a ticket on Autumn?", Label(popup, "messageLabel"));
			Assert.Equal("Tickets held:", Label(popup, "haveTitleLabel"));
			Assert.Equal("3", Label(popup, "haveCountLabel"));
			Tap(Get<UIButton>(popup, "positiveButton"));
			Assert.Equal((1, 1), (positive, negative));
		}

		[Fact]
		public void TheCostAndCardCountChecksAllowTheExactLimit()
		{
			GachaControllerBase gacha = Make<GachaControllerBase>("Gacha");

			Assert.True(gacha.IsJudgementNeedCost(100, 100));
			Assert.False(gacha.IsJudgementNeedCost(101, 100));
			Assert.True(gacha.IsJudgementCardCount(90, 100, 10));
			Assert.False(gacha.IsJudgementCardCount(91, 100, 10));
		}

		[Fact]
		public void AResultRowShowsTheCardAndATapOpensItsDetail()
		{
			GachaUnit unit = Make<GachaUnit>("GachaUnit");
			unit.gachaResultViewController.resultCardList = Cards();
			CardDetail.CardDetailUnit detail = Make<CardDetail.CardDetailUnit>("CardDetailUnit");
			GachaResultController row = Make<GachaResultController>("ResultRow");
			row.transform.Find("DetailButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(row, "OnGachaCardDetail"));
			row.Init();

			row.SetListData(1, unit.gachaResultViewController.resultCardList[1], new GachaOptions { is_new_mark = true });
			Settle();

			Assert.Equal("Rena, on duty", Label(row, "nameLabel"));
			Assert.Equal("3", Label(row, "levelLabel"));
			Assert.Equal("Max Lv.60", Label(row, "maxLevelLabel"));
			Assert.Equal(new[] { "200", "50", "41", "33" }, new[] { "hpLabel", "powLabel", "tecLabel", "spdLabel" }.Select(f => Label(row, f)));
			Assert.Equal("bg_gacha_result_rare5", Get<UISprite>(row, "backSprite").spriteName);
			Assert.True(Get<GameObject>(row, "newIcon").activeSelf);
			Assert.Contains(Server.Received, r => r.Path == "/public_api/card_item_image/1005_thumb_square.png");

			Tap(row.transform.Find("DetailButton"));
			Assert.Equal("Rena, on duty", Label(detail, "nameLabel"));

			row.SetListData(0, unit.gachaResultViewController.resultCardList[0], new GachaOptions { is_new_mark = false });
			Assert.False(Get<GameObject>(row, "newIcon").activeSelf);
			Tap(row.transform.Find("DetailButton"));
			Assert.Equal("Airi, first day", Label(detail, "nameLabel"));
		}

		GachaEffectManager Effect()
		{
			EffectBundle();
			return Make<GachaEffectManager>("GachaEffectManager");
		}

		static List<GachaOptions> Options(params bool[] newMarks)
		{
			return newMarks.Select(mark => new GachaOptions { is_new_mark = mark }).ToList();
		}

		static string EffectText(string field)
		{
			return Get<UILabel>(EffectController.Singleton(), field).text;
		}

		[Fact]
		public void TheEffectLoadsItsSceneShowsEachDrawnCardAndRemovesItsRootAtTheEnd()
		{
			GachaEffectManager manager = Effect();

			manager.LoadEffect(Cards(), Options(false, true), "GachaEffect", false);
			EngineLoop.Step(3);

			Assert.NotNull(GachaRootController.Singleton());
			Assert.Equal("Airi, first day", EffectText("nameLabel"));
			Assert.Equal("object_char_rare3", Get<UISprite>(EffectController.Singleton(), "raritySprite").spriteName);
			Assert.False(Get<GameObject>(EffectController.Singleton(), "newIcon").activeSelf);
			Assert.True(Get<UIButton>(EffectController.Singleton(), "skipButton").gameObject.activeSelf);

			EngineLoop.Step(50);
			Assert.Equal("Rena, on duty", EffectText("nameLabel"));
			Assert.True(Get<GameObject>(EffectController.Singleton(), "newIcon").activeSelf);

			EngineLoop.Step(50);
			Assert.True(GachaRootController.Singleton() == null);
			Assert.False(Shown("GachaRoot"));
		}

		[Fact]
		public void TheSkipButtonEndsTheEffectAtOnceAndATutorialDrawHasNone()
		{
			GachaEffectManager manager = Effect();
			manager.LoadEffect(Cards(), Options(false, false), "GachaEffect", false);
			EngineLoop.Step(3);

			Tap(Get<UIButton>(EffectController.Singleton(), "skipButton"));
			EngineLoop.Step(2);
			Assert.False(Shown("GachaRoot"));

			manager.LoadEffect(Cards(), Options(false, false), "GachaEffect", true);
			EngineLoop.Step(3);
			Assert.False(Get<UIButton>(EffectController.Singleton(), "skipButton").gameObject.activeSelf);
		}
	}
}
