using System.Collections.Generic;
using System.Linq;
using EventArena;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests.Events
{
	public class EventArenaTests : EventTest
	{
		const string API = "arena_battle_play_api";
		const string UNIT = "UI Root/EventArenaResultUnit/";
		const string TOP = UNIT + "topView/";
		const string PAIRS = TOP + "pairGrid/";

		/// <summary>
		/// Filled by the captured top scene when it loads and empty until then, so
		/// ContainsKey("loaded") tells whether the result scene has moved on.
		/// </summary>
		Dictionary<string, object> arenaTop;

		/// <summary>
		/// change edits the reply's data section before it is served; null serves the example reply
		/// as it stands.
		/// </summary>
		void StartResult(System.Action<JsonData> change = null)
		{
			// Registered before the load, because a reply can send the result scene straight on to
			// the top during StartResult itself, as the no-battle-results test expects.
			arenaTop = Capture("EVENT_ARENA_TOP");
			Serve(API, change);
			var sceneParams = new Dictionary<string, object> { { "arena_id", "3" }, { "battle_type", "1" } };
			// Keys deck_card_id_list_1 to deck_card_id_list_9 get "501" to "509"; the first test
			// expects them back in that order as the form array deck_card_id_list[].
			for (int i = 1; i <= 9; i++) sceneParams["deck_card_id_list_" + i] = (500 + i).ToString();
			Load("EVENT_ARENA_RESULT", sceneParams);
			// Runs 100 frames beyond the settle that Load already does, before any test reads the
			// screen.
			Frames(100);
		}

		void Close(string popup)
		{
			Click(UNIT + popup + "/okButton");
			Frames(30);
		}

		static bool Active(string path)
		{
			// GameObject.Find returns only active objects, so a hidden object and an absent one
			// both read as false.
			return Shown(path) != null;
		}

		[Fact]
		public void TheResultSendsTheDeckAndShowsThePlayersAndEachBattlePair()
		{
			StartResult();

			GameServer.ReceivedRequest sent = Sent(API)[0];
			Assert.Equal("3", Field(sent, "arena_id"));
			Assert.Equal("1", Field(sent, "battle_type"));
			// Enumerable.Range(501, 9) yields 501 to 509, the same ids the loop in StartResult put
			// into the scene parameters.
			Assert.Equal(Enumerable.Range(501, 9).Select(id => id.ToString()), sent.Form["deck_card_id_list[]"]);
			Assert.True(Active(TOP + "feverMark"));
			Assert.True(Fetched("fever_bg.png"));
			Assert.Equal("Kato", Text(TOP + "selfPlayerNameLabel"));
			Assert.Equal("Rival", Text(TOP + "enemyPlayerNameLabel"));
			Assert.Equal(9, Shown(TOP + "pairGrid").transform.childCount);
			Assert.Equal("object_char_arena_order_1", Shown(PAIRS + "BattlePair_1/battleNumberImage").GetComponent<UISprite>().spriteName);
			Assert.True(Active(PAIRS + "BattlePair_1/resultWinImage"));
			// The grey colour marks the losing side's card: pair 1 is a win and greys the enemy
			// card, pair 3 is a loss and greys the player card.
			Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 1f), Shown(PAIRS + "BattlePair_1/enemyCardView/cardImage").GetComponent<UITexture>().color);
			Assert.NotEqual(new Color(0.4f, 0.4f, 0.4f, 1f), Shown(PAIRS + "BattlePair_1/playerCardView/cardImage").GetComponent<UITexture>().color);
			Assert.True(Shown(PAIRS + "BattlePair_1/playerLeaderLabel").GetComponent<UILabel>().enabled);
			Assert.False(Shown(PAIRS + "BattlePair_1/enemyLeaderLabel").GetComponent<UILabel>().enabled);
			Assert.True(Active(PAIRS + "BattlePair_1/playerCardView/criticalImage"));
			Assert.False(Active(PAIRS + "BattlePair_1/playerCardView/skillContainer"));
			Assert.Equal("×1", Text(PAIRS + "BattlePair_2/playerCardView/skillContainerLabel"));
			Assert.True(Active(PAIRS + "BattlePair_3/resultLoseImage"));
			Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 1f), Shown(PAIRS + "BattlePair_3/playerCardView/cardImage").GetComponent<UITexture>().color);
			Assert.Equal("object_char_arena_result_win", Shown(TOP + "totalResultImage").GetComponent<UISprite>().spriteName);
			// The count covers all nine pairs, 6 + 3 = 9, the same as the grid's child count.
			Assert.Equal("6 won / 3 lost", Text(TOP + "winLoseCountLabel"));
			Assert.True(Active(TOP + "nextButton"));
		}

		[Fact]
		public void ThePopupsFollowInTheCodesOrderAndEndAtTheArenaTop()
		{
			StartResult();

			Click(TOP + "nextButton");
			Frames(30);
			Assert.Equal("Reached Floor 3!", Text(UNIT + "arenaResultRewardPopup/titleLabel"));
			Assert.Equal("Gems x10", Text(UNIT + "arenaResultRewardPopup/itemNameLabel"));
			Close("arenaResultRewardPopup");
			Assert.Equal("Full battle is now open in Arena!", Text(UNIT + "arenaResultReleaseFullBattlePopup/messageLabel"));
			Close("arenaResultReleaseFullBattlePopup");
			Assert.Equal("5 wins in a row!", Text(UNIT + "arenaResultRewardPopup/titleLabel"));
			Close("arenaResultRewardPopup");
			Assert.Equal("Aya", Text("UI Root/GetItemEffect/labelName"));
			Click("UI Root/GetItemEffect/buttonOk");
			Frames(30);
			Assert.Equal("Aya", Text("UI Root/CardDetailUnit/detailRoot/nameLabel"));
			Click("UI Root/CardDetailUnit/detailRoot/closeButton");
			Frames(30);
			Assert.Equal("Trophy reward: 1", Text(UNIT + "arenaResultRewardPopup/titleLabel"));
			Assert.Equal("Ring", Text(UNIT + "arenaResultRewardPopup/itemNameLabel"));
			Close("arenaResultRewardPopup");
			Assert.Equal("Victory", Text(UNIT + "arenaResultDetailPopup/resultLabel"));
			Assert.Equal("120 pt", Text(UNIT + "arenaResultDetailPopup/getPointLabel"));
			Assert.Equal("Fever bonus 60 pt (x1.5)", Text(UNIT + "arenaResultDetailPopup/feverBonusLabel"));
			Assert.True(Active(UNIT + "arenaResultDetailPopup/treasureNotice"));
			Close("arenaResultDetailPopup");
			// The treasure popup is checked only after these extra frames, by which time the
			// detail popup must be gone.
			Frames(60);
			Assert.False(Active(UNIT + "arenaResultDetailPopup"));
			Assert.Equal("Gold box", Text(UNIT + "arenaResultTresurePopup/itemNameLabel"));
			Assert.True(Active(UNIT + "arenaResultTresurePopup/retrySuccessBanner"));
			// The top scene must not have loaded while the last popup is still open; it loads only
			// once that popup is closed.
			Assert.False(arenaTop.ContainsKey("loaded"));
			Close("arenaResultTresurePopup");

			// The top receives arena_id as the long 3, not as the string "3" that was handed to
			// the result scene.
			Assert.Equal(3L, arenaTop["arena_id"]);
		}

		[Fact]
		public void AFloorChangeThenTheCardBoxAndTheFeverStartBeforeTheArenaTop()
		{
			// Empties battle_reward_info, clears the first-up, full-battle and retry flags, sets
			// fever_start_flag and makes the win reward a card; the test expects the floor change,
			// detail, treasure and fever popups in that order.
			StartResult(data =>
			{
				data["arena_rank_info"][0]["first_up_flag"] = false;
				data["arena_rank_info"][0]["arena_rank_result"] = 3;
				data["battle_reward_info"] = JsonMapper.ToObject("[]");
				data["full_battle_popup_flag"] = false;
				data["fever_start_flag"] = true;
				data["reward_retry_flag"] = false;
				data["win_reward_info"] = JsonMapper.ToObject("{\"item_type\":\"card\",\"card_id\":1001,\"accessory_id\":0,\"thumbnail_image_file_name\":\"\",\"item_name\":\"\",\"collect_id\":501,\"rare\":3}");
			});
			Assert.False(Active(TOP + "feverMark"));
			Assert.True(Fetched("arena_bg.png"));

			Click(TOP + "nextButton");
			Frames(30);
			Assert.Equal("Floor down", Text(UNIT + "arenaResultFloorChangePopup/titleLabel"));
			Assert.Equal("Floor 3", Text(UNIT + "arenaResultFloorChangePopup/newRankLabel"));
			Assert.Equal("Win 3", Text(UNIT + "arenaResultFloorChangePopup/conditionLabel"));
			Close("arenaResultFloorChangePopup");
			Assert.Equal("Victory", Text(UNIT + "arenaResultDetailPopup/resultLabel"));
			Close("arenaResultDetailPopup");
			Frames(60);
			Assert.Equal("Aya", Text(UNIT + "arenaResultTresurePopup/itemNameLabel"));
			Assert.True(Active(UNIT + "arenaResultTresurePopup/newMark"));
			Assert.False(Active(UNIT + "arenaResultTresurePopup/retrySuccessBanner"));
			Close("arenaResultTresurePopup");
			Assert.Equal("20:00 - 21:00", Text(UNIT + "arenaResultStartFeverPopup/periodLabel"));
			Assert.Equal("Points x1.5", Text(UNIT + "arenaResultStartFeverPopup/bonusRateLabel"));
			Assert.False(arenaTop.ContainsKey("loaded"));
			Close("arenaResultStartFeverPopup");

			Assert.Equal(3L, arenaTop["arena_id"]);
		}

		[Fact]
		public void AReplyWithoutBattleResultsGoesStraightBackToTheArenaTop()
		{
			// No tap follows: with card_battle_result_info null, the top scene has already loaded
			// by the time StartResult returns.
			StartResult(data => data["card_battle_result_info"] = null);

			Assert.Equal(3L, arenaTop["arena_id"]);
		}

		[Fact]
		public void AReplyWithoutTheArenaCommonStillShowsTheResultAndItsDetail()
		{
			StartResult(data =>
			{
				// With arena_common null and the rank and reward lists empty, the nine pairs still
				// show, and the detail popup hides its fever bonus container.
				data["arena_common"] = null;
				data["arena_rank_info"] = JsonMapper.ToObject("[]");
				data["battle_reward_info"] = JsonMapper.ToObject("[]");
				data["win_reward_open_flag"] = false;
			});
			Assert.Equal(9, Shown(TOP + "pairGrid").transform.childCount);
			Assert.False(Active(TOP + "feverMark"));

			Click(TOP + "nextButton");
			Frames(30);
			Assert.Equal("Victory", Text(UNIT + "arenaResultDetailPopup/resultLabel"));
			Assert.False(Active(UNIT + "arenaResultDetailPopup/feverBonusContainer"));
			Close("arenaResultDetailPopup");

			Assert.Equal(3L, arenaTop["arena_id"]);
		}

		[Fact]
		public void TheAlertPopupsShowTheirTextsAndCallBackOnOk()
		{
			var alerts = new (System.Action<System.Action> show, string title, string body)[]
			{
				(EventArenaPopupUtility.ShowEventEndPopup, "Event over", "This arena event has ended."),
				(EventArenaPopupUtility.ShowNotEnoughMemberPopup, "Not enough members", "Your deck needs nine members."),
				(EventArenaPopupUtility.ShowNotEnoughLevelPopup, "Level too low", "Your level is too low for this arena."),
				(EventArenaPopupUtility.ShowIncorrectDeckPopup, "Deck error", "This deck cannot be used."),
				(EventArenaPopupUtility.ShowNotifyAutoEditDeckPopup, "Deck edited", "Your deck was edited automatically."),
			};
			// No scene is loaded in this test, so a bare UI Root with a UIRoot component is made
			// for the popups.
			new GameObject("UI Root").AddComponent<UIRoot>();
			foreach (var alert in alerts)
			{
				bool tapped = false;
				// The callback only sets tapped; the assert after the click checks that it ran on
				// Button_1.
				alert.show(() => tapped = true);
				Host.Program.Settle();
				Assert.Equal(alert.title, PopupText("TitleLabel"));
				Assert.Equal(alert.body, PopupText("BodyLabel"));
				Click("Button_1");
				Assert.True(tapped);
				// No popup may be left after each click, so every alert starts from an empty
				// screen.
				Assert.Null(Popup());
			}
		}
	}
}
