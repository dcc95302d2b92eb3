/*
 * Plays the gacha scene on the example top and play replies and the example effect bundle, with
 * the points, card count and offer list changed per test. StartScene copies the bundle into the
 * data path, serves both replies and loads the scene. The tests then press draw buttons and read
 * the notice or confirmation popup, the request sent to gacha_play_api, the effect's frames and
 * the result rows. The last test runs the raid gacha the same way on a copy of all example data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gacha;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	/// <summary>The gacha scene from its start, on the example replies.</summary>
	public class GachaTests : Events.EventTest
	{
		const string UNIT = "UI Root/GachaUnit/";
		const string TOP = UNIT + "topPanel/";
		const string POPUP = UNIT + "popupController/popup/";
		const string RESULT = UNIT + "resultPanel/gachaResultViewController/";
		const string EFFECT = "GachaRoot/EffectController/";

		/// <summary>Starts the scene with the example effect bundle and replies: the top with the points and cards held.</summary>
		void StartScene(int gachaPoint = 450, int cardCount = 41, System.Action<JsonData> changeList = null)
		{
			Directory.CreateDirectory(Path.Combine(DataPath, "Asset"));
			// The effect bundle goes under Asset in the data path, where the scene looks for it.
			File.Copy(Path.Combine(Examples, "..", "data", "Asset", "gacha_effect.ggl"), Path.Combine(DataPath, "Asset", "gacha_effect.ggl"));
			Serve("gacha_play_api");
			JsonData top = Example("gacha_top_api");
			// Points and card count are set in the example top reply; the defaults of 450 and 41
			// leave room to draw.
			top["user"]["gacha_point"] = gachaPoint;
			top["data"]["card_count"] = cardCount;
			// The hook receives gacha_list, so a test can empty one tab's series, as the first
			// test does for premium.
			if (changeList != null) changeList(top["data"]["gacha_list"]);
			Reply("gacha_top_api", top.ToJson());
			Load("GACHA");
		}

		static int Dots()
		{
			// Counts only the active carousel dots, one per shown series page.
			return GachaUnit.gachaUnit.carouselList.Count(dot => dot.gameObject.activeInHierarchy);
		}

		/// <summary>The shown series pages: the title, then each draw button's message and shoulder message.</summary>
		static string[] Pages()
		{
			// Joins each page's labels with " | " in child order, for example "Spring point offer
			// | Draw 1 (100 Pt)".
			return Object.FindObjectsOfType<GachaTypeManager>().Select(page => string.Join(" | ", page.GetComponentsInChildren<UILabel>().Select(label => label.text))).ToArray();
		}

		[Fact]
		public void EachTabShowsAPageAndADotPerSeriesAndATabWithNoneTheNothingMessage()
		{
			StartScene(changeList: list => list["premium_gacha"].Clear());

			Assert.Equal(new[] { "Point offer | Draw 1 (100 Pt) | Draw 10 (1000 Pt) | Bonus item", "Spring point offer | Draw 1 (100 Pt)",
				"Summer point offer | Draw 1 (100 Pt) | Draw 10 (1000 Pt) | Bonus item" }, Pages());
			Assert.Equal(3, Dots());
			Assert.True(Fetched("normal2.png"));
			Click(TOP + "TicketTabButton");
			Assert.Equal(new[] { "Ticket offer | Use 1 ticket", "Festival ticket offer | Use 1 ticket" }, Pages());
			Assert.Equal(2, Dots());

			Click(TOP + "PremiumTabButton");
			Assert.Empty(Pages());
			Assert.Equal(0, Dots());
			Assert.Equal("No offers right now.", Text(TOP + "premiumGacha/gachaTypeNothingMessage/nothingLabel"));
		}

		[Fact]
		public void TooLittleCostOrAFullCardListShowsItsNoticeAndSendsNothing()
		{
			// 999 points is one short of the 1000 Pt draw, and 200 cards fill the list, as the
			// 200/200 in the notice shows.
			StartScene(999, 200);

			Click("PlayButton#2");
			Assert.Equal("Not enough to draw", PopupText("TitleLabel"));
			Click("Button_1");
			// The 100 Pt draw is affordable, but the full card list stops it.
			Click("PlayButton#1");
			Assert.Equal("Your members are full (200/200). Make room before drawing.", PopupText("BodyLabel"));
			Assert.Null(Shown(POPUP + "titleLabel"));
			// Neither notice sends a draw.
			Assert.Empty(Sent("gacha_play_api"));
		}

		[Fact]
		public void TheExactCostAndCardRoomAskToConfirmBackClosesAndOkDrawsTheSeriesPatternOnce()
		{
			// Exactly 100 points and one free card slot both pass, so a confirmation opens.
			StartScene(100, 199);

			Click("PlayButton#1");
			Assert.Equal("Point Offer", Text(POPUP + "titleLabel"));
			Assert.Equal("Draw Point offer 1 time(s)?", Text(POPUP + "messageLabel"));
			Assert.Equal(new[] { "100 Pt", "100 Pt" }, new[] { Text(POPUP + "needCountLabel"), Text(POPUP + "haveCountLabel") });
			// Cancelling closes the popup without sending a draw.
			Click(POPUP + "negativeButton");
			Assert.Null(Shown(POPUP + "titleLabel"));
			Assert.Empty(Sent("gacha_play_api"));

			Click("PlayButton#3");
			Click(POPUP + "positiveButton");
			// One confirmed draw sends one request, carrying that button's play pattern id from
			// the example reply.
			Assert.Equal(new[] { "21" }, Sent("gacha_play_api").Select(r => Field(r, "play_pattern_id")));
		}

		[Fact]
		public void ADrawWithAnExtraItemNotesItAndOneWithoutDoesNot()
		{
			StartScene(1000);

			Click("PlayButton#2");
			// Only the draw that comes with a bonus item shows the extra-item line.
			Assert.Equal("A bonus item comes with this draw.", Text(POPUP + "extraItemLabel"));
			Click(POPUP + "negativeButton");
			Click("PlayButton#1");
			Assert.Null(Shown(POPUP + "extraItemLabel"));
		}

		[Fact]
		public void ThePremiumAndTicketDrawsAskWithTheirOwnLabels()
		{
			StartScene();

			Click(TOP + "PremiumTabButton");
			Click("PlayButton#1");
			Assert.Equal("Premium Offer", Text(POPUP + "titleLabel"));
			Assert.Equal("Crystals held:", Text(POPUP + "haveTitleLabel"));
			// Premium draws are paid in crystals: 50 needed against 120 held in the example reply.
			Assert.Equal(new[] { "50", "120" }, new[] { Text(POPUP + "needCountLabel"), Text(POPUP + "haveCountLabel") });
			Click(POPUP + "negativeButton");

			Click(TOP + "TicketTabButton");
			Click("PlayButton#2");
			Assert.Equal("Use a ticket on Festival ticket offer?", Text(POPUP + "messageLabel"));
			Assert.Equal("5", Text(POPUP + "haveCountLabel"));
			Click(POPUP + "positiveButton");
			Assert.Equal("61", Field(Sent("gacha_play_api")[0], "play_pattern_id"));
		}

		[Fact]
		public void TheEffectShowsTheDrawnCardsThenARowEachOpensItsDetailAndDrawAgainAsksAgain()
		{
			StartScene();
			Click("PlayButton#1");
			Click(POPUP + "positiveButton");

			Assert.Equal("Airi, first day", Text(EFFECT + "nameLabel"));
			Assert.Null(Shown(EFFECT + "newIcon"));
			// Stepping 45 frames without settling moves the effect to the second card, which is
			// new; the result panel is not shown yet.
			EngineLoop.Step(45);
			Assert.Equal("Rena, on duty", Text(EFFECT + "nameLabel"));
			Assert.NotNull(Shown(EFFECT + "newIcon"));
			Assert.Null(Shown(RESULT));
			// Frames also settles the host, so after 60 more frames the effect is gone and the
			// result rows are built.
			Frames(60);

			Assert.Null(Shown("GachaRoot"));
			GachaResultController[] rows = Object.FindObjectsOfType<GachaResultController>();
			Assert.Equal(new[] { "Airi, first day", "Rena, on duty" }, rows.Select(row => row.transform.Find("nameLabel").GetComponent<UILabel>().text));
			Transform rena = rows[1].transform;
			// Rena's stats and her rarity-5 background come from the example play reply.
			Assert.Equal(new[] { "1", "Max Lv.60", "200", "50", "41", "33" },
				new[] { "levelLabel", "maxLevelLabel", "hpLabel", "powLabel", "tecLabel", "spdLabel" }.Select(label => rena.Find(label).GetComponent<UILabel>().text));
			Assert.Equal("bg_gacha_result_rare5", rena.Find("backSprite").GetComponent<UISprite>().spriteName);
			Assert.Equal(new[] { false, true }, rows.Select(row => row.transform.Find("newIcon").gameObject.activeSelf));
			Assert.True(Fetched("1005_thumb_square.png"));

			Tap(rows[1]);
			Assert.Equal("Rena, on duty", Text("UI Root/CardDetailUnit/detailRoot/nameLabel"));
			Click("UI Root/CardDetailUnit/detailRoot/closeButton");
			Assert.DoesNotContain("CardDetailUnit/", Host.Program.Screen());

			Click(RESULT + "playAgainButton");
			Assert.Equal("Draw Point offer 1 time(s)?", Text(POPUP + "messageLabel"));
			// Drawing again asks with the points left: 450 minus the 100 Pt just spent is 350.
			Assert.Equal("350 Pt", Text(POPUP + "haveCountLabel"));
		}

		[Fact]
		public void TheSkipButtonEndsTheEffectAtOnce()
		{
			StartScene();
			Click("PlayButton#1");
			Click(POPUP + "positiveButton");

			// Skipping ends the effect with no frame steps and shows both result rows.
			Click(EFFECT + "skipButton");

			Assert.Null(Shown("GachaRoot"));
			Assert.Equal(2, Object.FindObjectsOfType<GachaResultController>().Length);
		}

		[Fact]
		public void TheRaidGachaDrawFromTheExampleStartPlaysTheEffectAndListsTheCards()
		{
			foreach (string file in Directory.GetFiles(Path.Combine(Examples, "..", "data"), "*", SearchOption.AllDirectories))
			{
				// Each file keeps its path relative to the example data folder, and existing
				// copies are overwritten.
				string copy = Path.Combine(DataPath, Path.GetRelativePath(Path.Combine(Examples, "..", "data"), file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy, true);
			}
			Serve("raid_gacha_top_api");
			Serve("raid_gacha_play_api");
			Load("EVENT_RAID_GACHA", new Dictionary<string, object> { { "raid_id", "4" } });

			// The left button asks for a raid draw, which the popup then confirms.
			Click("leftButton");
			Click("UI Root/EventRaidGachaUnit/popupController/popup/positiveButton");
			Assert.Equal("Airi, first day", Text(EFFECT + "nameLabel"));
			// 120 frames with settling run the effect to its end and show the result list.
			Frames(120);

			Assert.Null(Shown("GachaRoot"));
			Assert.Equal("Airi, first day", Text("UI Root/EventRaidGachaUnit/resultPanel/resultController/grid/ResultListObject(Clone)/nameLabel"));
		}
	}
}
