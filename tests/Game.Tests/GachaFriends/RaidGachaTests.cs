/*
 * Drives the raid gacha scene: the offer list built from raid_gacha_top_api, the confirmation
 * popup, the draw through raid_gacha_play_api and its result panel, the auto-sale result and
 * setting, the repeat buttons, and the rates link. Top and Play assemble successful replies from
 * play patterns and drawn cards. StartScene writes the top reply, loads the scene with raid id 31,
 * and then sets the points name that popup titles use. Draw taps, confirms and waits out the
 * effect, so each test writes its play reply before calling it.
 */
using System.Collections.Generic;
using System.Linq;
using EventRaidGacha;
using UnityEngine;
using Xunit;

namespace Game.Tests.GachaFriends
{
	public class RaidGachaTests : GachaFriendsTest
	{
		const string TOP = "raid_gacha_top_api";
		const string PLAY = "raid_gacha_play_api";
		const string UNIT = "UI Root/EventRaidGachaUnit/";
		const string RESULT = UNIT + "resultPanel/resultController/";
		const string POPUP = UNIT + "popupController/popup/";

		static string Pattern(int id, int count, int cost, bool playable = true)
		{
			// One play pattern: its id, the draws per play, its cost in points, and whether it can
			// be played now.
			return "{\"play_pattern_id\":" + id + ",\"play_count\":" + count + ",\"use_item_count\":" + cost + ",\"is_playable\":" + (playable ? "true" : "false") + "}";
		}

		static string Top(int raidPoint, string autoSale, string rewardUrl)
		{
			// The regular row has pattern 111 (1 draw for 100) and pattern 112 (10 draws for 1000,
			// not playable); the premium row has only pattern 121, which costs 0 and shows as
			// Free.
			return Ok("{\"gacha_list\":{\"raid_gacha\":[{\"title\":\"Raid offer\",\"play_pattern\":[" + Pattern(111, 1, 100) + "," + Pattern(112, 10, 1000, false) + "]}],"
				+ "\"raid_premium_gacha\":[{\"title\":\"Premium raid offer\",\"play_pattern\":[" + Pattern(121, 1, 0) + "]}]},"
				+ "\"raid_common\":{\"raid_point\":" + raidPoint + "},\"auto_sale_opt\":" + autoSale + ",\"reward_url\":\"" + rewardUrl + "\"}");
		}

		/// <summary>
		/// With auto_sale true the card was sold and is left out of the result list; with
		/// is_to_present_box true the draw ends in a present box notice.
		/// </summary>
		static string Drawn(long collectId, long cardId, string name, bool sold = false, bool toPresentBox = false)
		{
			return "{\"card_id\":" + cardId + ",\"card_collect_id\":" + collectId + ",\"name\":\"" + name + "\",\"rare\":3,\"is_new_mark\":true,"
				+ "\"is_to_present_box\":" + (toPresentBox ? "true" : "false") + ",\"auto_sale\":" + (sold ? "true" : "false") + "}";
		}

		static string Play(string patterns, params string[] drawn)
		{
			// Besides the drawn cards, the play reply carries the card tables for both ids, the
			// patterns for the next draw buttons, the member count, the points left after the draw
			// (350) and the points after the sale (530).
			return Ok("{\"title\":\"Raid offer\",\"direction_name\":\"GachaEffect\",\"get_list\":[" + string.Join(",", drawn) + "],"
				+ "\"card_list\":{\"collect\":{\"5001\":{\"collect_id\":5001,\"card_id\":1001},\"5002\":{\"collect_id\":5002,\"card_id\":1005}},"
				+ "\"items\":{\"1001\":{\"card_id\":1001,\"name\":\"Airi\",\"rare\":3},\"1005\":{\"card_id\":1005,\"name\":\"Rena\",\"rare\":2}}},"
				+ "\"play_pattern\":[" + patterns + "],\"card_count\":41,\"card_count_max\":200,\"raid_common\":{\"raid_point\":350},"
				+ "\"acquire_appli_point\":30,\"after_appli_point\":530}");
		}

		void StartScene(int raidPoint = 450, string autoSale = "{\"is_auto_sale\":true,\"sale_rare\":2}", string rewardUrl = "/webview/raid_rate.php")
		{
			EffectBundle();
			Reply(TOP, Top(raidPoint, autoSale, rewardUrl));
			Load("EVENT_RAID_GACHA", new Dictionary<string, object> { { "raid_id", "31" } });
			// Popups opened later read this name, so the confirmation title becomes "Raid Pt
			// Offer".
			DataHolder.GlobalData.Instance.raidPointName = "Raid Pt";
		}

		static List<EventRaidGachaTypeManager> Rows()
		{
			return All<EventRaidGachaTypeManager>();
		}

		static GameObject RowButton(int row, string side)
		{
			// Finds a row's left or right button by name; the premium row has no right button, so
			// for it this gives null.
			return Child(Rows()[row], side + "Button");
		}

		/// <summary>Draws from the row's button, confirms and lets the effect play out.</summary>
		void Draw(GameObject button)
		{
			// After the tap and the confirmation, 30 * 4 steps let the effect play, and Settle
			// brings up the result panel and any popups.
			Tap(button.transform);
			Click(POPUP + "positiveButton");
			EngineLoop.Step(30 * 4);
			Settle();
		}

		[Fact]
		public void TheListDrawsAfterConfirmingAndTheResultListsTheKeptCardsAndTheSale()
		{
			StartScene();

			// The top request carries the raid id that was passed in as scene data.
			Assert.Equal("31", Field(Sent(TOP)[0], "raid_id"));
			Assert.Equal("450", Text(UNIT + "topPanel/topController/ptLabel"));
			Assert.Equal(new[] { "Raid offer", "Premium raid offer" }, Rows().Select(r => ChildText(r, "titleLabel")));
			Assert.Equal("100 Pt", ChildText(Rows()[0], "leftLabel"));
			Assert.Equal("1000 Pt", ChildText(Rows()[0], "rightLabel"));
			// A pattern that cannot be played disables its button, a cost of 0 reads Free, and a
			// row with a single pattern has no right button.
			Assert.False(RowButton(0, "right").GetComponent<UIButton>().isEnabled);
			Assert.Equal("Free", ChildText(Rows()[1], "leftLabel"));
			Assert.Null(RowButton(1, "right"));
			// auto_sale_opt is present in the reply, so the setting button shows.
			Assert.True(Shown("autoSellSettingButton"));

			Tap(RowButton(0, "left").transform);
			Assert.Equal("Raid Pt Offer", Text(POPUP + "titleLabel"));
			Assert.Equal("100 Pt", Text(POPUP + "needCountLabel"));
			// The player has 450 points from the top reply.
			Assert.Equal("450 Pt", Text(POPUP + "haveCountLabel"));

			// Written before confirming, since confirming is what sends the play request.
			Reply(PLAY, Play(Pattern(111, 1, 100) + "," + Pattern(112, 10, 1000, false), Drawn(5001, 1001, "Airi"), Drawn(5002, 1005, "Rena", sold: true)));
			Click(POPUP + "positiveButton");
			// The request names the tapped button's pattern and the raid.
			Assert.Equal("111", Field(Sent(PLAY)[0], "play_pattern_id"));
			Assert.Equal("31", Field(Sent(PLAY)[0], "raid_id"));
			EngineLoop.Step(30 * 4);
			Settle();

			// The sold card is left out of the result list.
			Assert.Equal(new[] { "Airi" }, All<ResultListObjectManager>().Select(r => ChildText(r, "nameLabel")));
			// The points after the draw come from the play reply's raid_common, not from the top
			// reply.
			Assert.Equal("350", Text(RESULT + "ptLabel"));
			Assert.Equal("Members 41/200", Text(RESULT + "memberLabel"));
			Assert.Equal("100 Pt", Text(RESULT + "leftLabel"));
			// Pattern 112 is still not playable in the play reply, so the result's right button is
			// disabled.
			Assert.False(Get<UIButton>(EventRaidGachaUnit.raidGachaUnit.resultController, "rightButton").isEnabled);
			Assert.Equal("1 members were sold automatically.", Text(UNIT + "autoSellResultPopupController/popup/messageLabel"));
			Assert.Equal("Rena", Text(UNIT + "autoSellResultPopupController/popup/cardNameLabel"));
			Assert.Equal("Now 530", Text(UNIT + "autoSellResultPopupController/popup/afterPointLabel"));
		}

		[Fact]
		public void TooFewRaidPointsShowTheShortageInsteadOfTheConfirmation()
		{
			// 50 points is below the 100 that the first pattern costs.
			StartScene(50);

			Tap(RowButton(0, "left").transform);

			// The shortage uses a script popup, and the gacha confirmation stays hidden.
			Assert.Equal("Not enough points", PopupText("TitleLabel"));
			Assert.False(Shown(POPUP + "titleLabel"));
			Click("Button_1");
			// The premium pattern costs 0, so it still asks for confirmation; its title has no
			// points name in it.
			Tap(RowButton(1, "left").transform);
			Assert.Equal("Raid Offer", Text(POPUP + "titleLabel"));
			Click(POPUP + "negativeButton");
			Assert.False(Shown(POPUP + "titleLabel"));
			// Declining sends no play request.
			Assert.Empty(Sent(PLAY));
		}

		[Fact]
		public void AllCardsSoldLeavesTheListEmptyAndTheSaleClosesBeforeThePresentBoxNotice()
		{
			StartScene();
			// Both cards are sold, and one of them was also headed for the present box.
			Reply(PLAY, Play(Pattern(111, 1, 100), Drawn(5001, 1001, "Airi", sold: true), Drawn(5002, 1005, "Rena", toPresentBox: true, sold: true)));

			Draw(RowButton(0, "left"));

			// Nothing was kept, so the empty-result label shows.
			Assert.Empty(All<ResultListObjectManager>());
			Assert.True(Shown(RESULT + "noResultLabel"));
			// The sold names are joined with newlines.
			Assert.Equal("Airi\nRena", Text(UNIT + "autoSellResultPopupController/popup/cardNameLabel"));
			// The present box notice waits until the sale popup has closed.
			Assert.Null(Popup());
			Click(UNIT + "autoSellResultPopupController/popup/okButton");
			Assert.Equal("Present box", PopupText("TitleLabel"));
		}

		[Fact]
		public void TheRepeatButtonsFollowTheNextPatternsAndBackReturnsToTheListThenTheRaid()
		{
			StartScene();
			// After this draw the only next pattern is the 10-draw one, and the drawn card goes to
			// the present box.
			Reply(PLAY, Play(Pattern(112, 10, 1000), Drawn(5001, 1001, "Airi", toPresentBox: true)));

			Draw(RowButton(0, "left"));
			Assert.Equal("Present box", PopupText("TitleLabel"));
			Click("Button_1");
			// With only one next pattern, the left repeat button hides and the right one carries
			// the 10-draw cost.
			Assert.False(Shown(RESULT + "leftButton"));
			Assert.Equal("1000 Pt", Text(RESULT + "rightLabel"));
			Assert.Equal("object_char_offer_num_10", Get<UISprite>(EventRaidGachaUnit.raidGachaUnit.resultController, "rightNumSprite").spriteName);

			// The 350 points left are below 1000, so the repeat brings up the shortage popup.
			Click(RESULT + "rightButton");
			Assert.Equal("Not enough points", PopupText("TitleLabel"));
			Click("Button_1");

			// The first back returns to the offer list, now with the updated points; the second
			// leaves the scene for EVENT_RAID_DL.
			Click("backButton");
			Assert.True(Shown(UNIT + "topPanel"));
			Assert.Equal("350", Text(UNIT + "topPanel/topController/ptLabel"));
			Click("backButton");
			Assert.Equal("EVENT_RAID_DL", Application.loadedLevelName);
		}

		[Fact]
		public void AButtonGrayedForOneDrawLosesItsGrayWhenTheNextDrawCanPlayIt()
		{
			StartScene();
			// The first draw marks both next patterns as not playable; the second reply makes both
			// playable.
			Reply(PLAY, Play(Pattern(111, 1, 100, false) + "," + Pattern(112, 10, 1000, false), Drawn(5001, 1001, "Airi")));
			Draw(RowButton(0, "left"));
			Click("backButton");
			Reply(PLAY, Play(Pattern(111, 1, 100) + "," + Pattern(112, 10, 100), Drawn(5001, 1001, "Airi")));
			Draw(RowButton(0, "left"));

			// Labels grayed after the first result are white again after the second, so the color
			// is reset as well as set.
			Assert.Equal(Color.white, Get<UILabel>(EventRaidGachaUnit.raidGachaUnit.resultController, "leftLabel").color);
			Assert.Equal(Color.white, Get<UILabel>(EventRaidGachaUnit.raidGachaUnit.resultController, "rightLabel").color);
		}

		[Fact]
		public void ThePremiumRepeatAsksAgainWithTheSameTitle()
		{
			StartScene();
			// A premium draw whose next list adds a 5-draw pattern, 122.
			Reply(PLAY, Play(Pattern(121, 1, 0) + "," + Pattern(122, 5, 300), Drawn(5001, 1001, "Airi")));

			Draw(RowButton(1, "left"));
			Assert.Equal("Free", Text(RESULT + "leftLabel"));

			// The left repeat button is pattern 121 again; the confirmation names the row's title
			// and one draw.
			Click(RESULT + "leftButton");
			Assert.Equal("Raid Offer", Text(POPUP + "titleLabel"));
			Assert.Equal("Spend Raid Pt on Premium raid offer for 1 draw(s)?", Text(POPUP + "messageLabel"));
			Click(POPUP + "positiveButton");
			// The second play request is the repeat.
			Assert.Equal("121", Field(Sent(PLAY)[1], "play_pattern_id"));
		}

		[Fact]
		public void TheAutoSellSettingSavesTheToggledChoiceAndHidesWithoutAnOption()
		{
			StartScene();
			const string SELL = UNIT + "autoSellPopupController/popup/";
			Reply("raid_gacha_auto_sale_set_api", Ok("{\"result\":1}"));

			Click("autoSellSettingButton");
			// sale_rare 2 from the top reply appears in the message.
			Assert.Equal("Sell drawn members of rarity 2 or lower automatically", Text(SELL + "messageLabel"));
			// The check starts from the reply's true state; toggling it shows check01, and saving
			// sends is_auto_sale as False.
			Click(SELL + "checkButton");
			Assert.Equal("check01", GameObject.Find(SELL + "checkSprite").GetComponent<UISprite>().spriteName);
			Click(SELL + "okButton");
			Assert.Equal("False", Field(Sent("raid_gacha_auto_sale_set_api")[0], "is_auto_sale"));
			Assert.False(Shown(SELL + "messageLabel"));
			Click("autoSellSettingButton");
			// Reopening the popup keeps the saved state.
			Assert.Equal("check01", GameObject.Find(SELL + "checkSprite").GetComponent<UISprite>().spriteName);

			// The engine is reset and the scenes registered again, as the GameTest constructor
			// does, before starting with auto_sale_opt null, which hides the setting button.
			EngineLoop.Reset();
			Host.Scenes.RegisterAll();
			StartScene(450, "null");
			Assert.False(Shown("autoSellSettingButton"));
		}

		[Fact]
		public void TheRatesButtonOpensTheRatesPageOnTheSiteWithThePlayersIds()
		{
			// The player id is added to every rates URL as ns.
			PlayerPrefs.SetString("dlap_uid", "4711");
			StartScene();

			Click("RewardListButton");

			// A path with a leading slash is appended to the game site's base address.
			Assert.Equal("https://game.example/webview/raid_rate.php?ns=4711&pfid=2", WebViewUrl());
			// A path without a slash is joined to the base with one, and its own query is kept,
			// with & before ns and pfid.
			StartScene(rewardUrl: "webview/rate.php?event=3");
			Click("RewardListButton");
			Assert.Equal("https://game.example/webview/rate.php?event=3&ns=4711&pfid=2", WebViewUrl());
			// An absolute URL is used as given, with only the query added.
			StartScene(rewardUrl: "https://game.example/rate");
			Click("RewardListButton");
			Assert.Equal("https://game.example/rate?ns=4711&pfid=2", WebViewUrl());
			// An empty reward_url opens nothing.
			StartScene(rewardUrl: "");
			Click("RewardListButton");
			Assert.Null(WebViewUrl());
		}
	}
}
